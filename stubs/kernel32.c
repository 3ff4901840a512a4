/* Stand-in for Windows' kernel32.dll: only LoadLibrary, GetProcAddress and FreeLibrary, which
 * the plug-in imports, over dlopen, dlsym and dlclose. On Linux the plug-in's location has no
 * backslash, so only the bare name "AsAlexaStateLed.dll" reaches LoadLibrary; linked with
 * -Wl,-rpath,'$ORIGIN', dlopen finds it in this library's own folder, as Windows looks in the
 * program's folder first. */
#include <dlfcn.h>

void *LoadLibrary(const char *lpLibFileName)
{
    return dlopen(lpLibFileName, RTLD_NOW);
}

void *GetProcAddress(void *hModule, const char *procedureName)
{
    return dlsym(hModule, procedureName);
}

int FreeLibrary(void *hModule)
{
    return dlclose(hModule) == 0;
}
