/*
 * Stand-in for the native DuCore.dll update engine, which is not part of this project, so that
 * DuCoreInterface runs on other systems. Built by the build as DuCore.dll.so, the name that .NET's
 * DllImport("DuCore.dll") looks for here. It checks, downloads and installs nothing:
 * - every command is answered {"GUID": <the request's GUID>, "Status": "Accepted", "ErrorCode": 0};
 * - GetCurrentProductID also answers a Product with this machine's OS name and architecture (uname)
 *   and its board, manufacturer and model where /sys/class/dmi/id is readable;
 * - InitializeInstance a second time in one process answers Status Error, ErrorCode 603.
 * Strings are BSTRs as .NET passes them on 64-bit Linux: UTF-16 text with its byte length in the 4
 * bytes before it, in a block that starts pointer-size bytes before the text and is freed with free().
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/utsname.h>

typedef uint16_t *BSTR;

static int initialized;

static BSTR alloc_bstr(const char *text)
{
	size_t length = strlen(text);
	char *block = malloc(sizeof(void *) + (length + 1) * sizeof(uint16_t));
	BSTR bstr = (BSTR)(block + sizeof(void *));
	size_t i;

	((uint32_t *)bstr)[-1] = (uint32_t)(length * sizeof(uint16_t));
	for (i = 0; i <= length; i++)
	{
		bstr[i] = (unsigned char)text[i];
	}
	return bstr;
}

/* The string value of "name" in the request, or an empty string. */
static void json_value(const char *json, const char *name, char *value, size_t size)
{
	char key[64];
	const char *start;
	size_t length = 0;

	snprintf(key, sizeof key, "\"%s\":\"", name);
	start = strstr(json, key);
	if (start != NULL)
	{
		start += strlen(key);
		while (start[length] != '"' && start[length] != '\0' && length + 1 < size)
		{
			length++;
		}
		memcpy(value, start, length);
	}
	value[length] = '\0';
}

/* Appends "name": "<line of the file>" as JSON, or null where the file cannot be read. */
static void append_dmi(char *json, size_t size, const char *name, const char *file)
{
	char path[128], line[256], escaped[512];
	FILE *f;
	size_t i, j = 0;

	snprintf(path, sizeof path, "/sys/class/dmi/id/%s", file);
	f = fopen(path, "r");
	if (f == NULL || fgets(line, sizeof line, f) == NULL)
	{
		snprintf(json + strlen(json), size - strlen(json), ", \"%s\": null", name);
		if (f != NULL)
		{
			fclose(f);
		}
		return;
	}
	fclose(f);
	for (i = 0; line[i] != '\0' && line[i] != '\n'; i++)
	{
		if (line[i] == '"' || line[i] == '\\')
		{
			escaped[j++] = '\\';
		}
		escaped[j++] = line[i];
	}
	escaped[j] = '\0';
	snprintf(json + strlen(json), size - strlen(json), ", \"%s\": \"%s\"", name, escaped);
}

void Execute(BSTR request, BSTR *response)
{
	char json[8192], command[128], guid[64], answer[4096];
	size_t i, length = request == NULL ? 0 : ((uint32_t *)request)[-1] / sizeof(uint16_t);
	struct utsname system;

	for (i = 0; i < length && i + 1 < sizeof json; i++)
	{
		json[i] = request[i] < 128 ? (char)request[i] : '?';
	}
	json[i] = '\0';
	json_value(json, "Command", command, sizeof command);
	json_value(json, "GUID", guid, sizeof guid);

	if (strcmp(command, "InitializeInstance") == 0 && initialized++)
	{
		snprintf(answer, sizeof answer, "{\"GUID\": \"%s\", \"Status\": \"Error\", \"ErrorCode\": 603, "
			"\"ErrorReason\": \"An instance of DuCore is already running in this process.\"}", guid);
	}
	else if (strcmp(command, "GetCurrentProductID") == 0)
	{
		uname(&system);
		snprintf(answer, sizeof answer, "{\"GUID\": \"%s\", \"Status\": \"Accepted\", \"ErrorCode\": 0, "
			"\"Product\": {\"OS\": \"%s\", \"Architecture\": \"%s\"", guid, system.sysname, system.machine);
		append_dmi(answer, sizeof answer, "Board", "board_name");
		append_dmi(answer, sizeof answer, "Manufacturer", "sys_vendor");
		append_dmi(answer, sizeof answer, "MarketingName", "product_name");
		append_dmi(answer, sizeof answer, "DisplayName", "product_name");
		strncat(answer, "}}", sizeof answer - strlen(answer) - 1);
	}
	else
	{
		snprintf(answer, sizeof answer, "{\"GUID\": \"%s\", \"Status\": \"Accepted\", \"ErrorCode\": 0}", guid);
	}

	if (*response != NULL)
	{
		free((char *)*response - sizeof(void *));
	}
	*response = alloc_bstr(answer);
}
