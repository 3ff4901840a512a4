/* Stand-in for the LED device's library AsAlexaStateLed.dll. There is no LED here, so each
 * call prints one line to standard output and returns TRUE. */
#include <stdio.h>

int InitializeAlexaLedDevice(void)
{
    printf("LED initialized\n");
    return fflush(stdout) == 0;
}

int CallAlexaLedDevice(int uiState)
{
    printf("LED state %d\n", uiState);
    return fflush(stdout) == 0;
}

int UninitializeAlexaLedDevice(void)
{
    printf("LED uninitialized\n");
    return fflush(stdout) == 0;
}
