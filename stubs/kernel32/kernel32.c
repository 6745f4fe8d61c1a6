/*
 * Stand-in for Windows' kernel32 GetShortPathName, for Mono on Linux. Linux has no 8.3 names, so the
 * short form of an existing path is the path itself; a path that does not exist gives 0, as on Windows.
 * Mono calls the Ansi entry point with UTF-8 text; Helpers.dll.config maps kernel32.dll to this library.
 */
#include <string.h>
#include <sys/stat.h>

unsigned int GetShortPathName(const char *longPath, char *shortPath, unsigned int bufferLength)
{
	struct stat status;
	size_t length;

	if (longPath == NULL || stat(longPath, &status) != 0)
		return 0;

	length = strlen(longPath);
	if (shortPath == NULL || length >= bufferLength)
		return (unsigned int) length + 1;

	memcpy(shortPath, longPath, length + 1);
	return (unsigned int) length;
}

unsigned int GetShortPathNameA(const char *longPath, char *shortPath, unsigned int bufferLength)
{
	return GetShortPathName(longPath, shortPath, bufferLength);
}
