/*
 * Stand-in for Windows' newdev.dll, so that the Driver method runs on other systems. Built by the
 * build as newdev.dll.so, the name that .NET's DllImport("newdev.dll") looks for here.
 * DiInstallDriver succeeds when the .inf file exists, and never asks for a reboot; it installs nothing.
 */
#include <stdio.h>

int DiInstallDriver(void *hwndParent, const char *fullInfPath, unsigned int flags, int *needReboot)
{
	FILE *inf = fopen(fullInfPath, "r");

	*needReboot = 0;
	if (inf == NULL)
	{
		return 0;
	}
	fclose(inf);
	return 1;
}
