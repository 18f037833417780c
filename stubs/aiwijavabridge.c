/* Stand-in for the native bridge to the controller app on the device (libaiwijavabridge).
   getParameter reads the launch parameter from the environment; launchAIWI, which would start
   the controller app, only says so on standard error. */
#include <stdio.h>
#include <stdlib.h>

const char *getParameter(const char *sPara)
{
    const char *szValue = getenv(sPara);
    return szValue ? szValue : "";
}

int launchAIWI(const char *sPackageName, const char *sGameName)
{
    fprintf(stderr, "launchAIWI %s %s\n", sPackageName, sGameName);
    return 0;
}
