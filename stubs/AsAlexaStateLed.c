/* Stand-in for the LED device's library AsAlexaStateLed.dll. There is no LED here, so each
 * call prints one line to standard output and returns TRUE. */
#include <stdio.h>

int InitializeAlexaLedDevice(void)
{
    printf("LED initialized\n");
    fflush(stdout);
    return 1;
}

int CallAlexaLedDevice(int uiState)
{
    printf("LED state %d\n", uiState);
    fflush(stdout);
    return 1;
}

int UninitializeAlexaLedDevice(void)
{
    printf("LED uninitialized\n");
    fflush(stdout);
    return 1;
}
