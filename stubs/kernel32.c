/*
 * Stand-in for kernel32.dll on machines without Windows: the one call that Utils.cs makes,
 * GetPrivateProfileString, reading the real ini file. The test project builds it with gcc as
 * libkernel32.so beside the test assembly, where Mono finds DllImport("kernel32").
 * Section and key names match ignoring case, and spaces around names and values are dropped.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
    {
        s++;
    }
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return s;
}

/* Copies src into the buffer, cut to fit with its null, and returns the length copied. */
static unsigned int copy(char *retVal, const char *src, unsigned int size)
{
    unsigned int len = (unsigned int)strlen(src);
    if (len >= size)
    {
        len = size - 1;
    }
    memcpy(retVal, src, len);
    retVal[len] = '\0';
    return len;
}

/*
 * With a null section, writes every section name in file order, each ending in a null, and returns
 * the count before the final null. Otherwise copies the key's value, or def when the key, section
 * or file is missing, and returns its length.
 */
unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                     char *retVal, unsigned int size, const char *filePath)
{
    char buffer[4096];
    unsigned int used = 0;
    int inSection = 0;
    FILE *file = fopen(filePath, "r");

    while (file != NULL && fgets(buffer, sizeof buffer, file) != NULL)
    {
        char *line = trim(buffer);
        char *end = strchr(line, ']');
        char *equal = strchr(line, '=');
        if (line[0] == '[' && end != NULL)
        {
            char *name;
            *end = '\0';
            name = trim(line + 1);
            if (section == NULL)
            {
                unsigned int len = (unsigned int)strlen(name);
                if (used + len + 1 >= size)
                {
                    break;
                }
                memcpy(retVal + used, name, len + 1);
                used += len + 1;
            }
            inSection = section != NULL && strcasecmp(name, section) == 0;
        }
        else if (inSection && equal != NULL)
        {
            *equal = '\0';
            if (strcasecmp(trim(line), key) == 0)
            {
                fclose(file);
                return copy(retVal, trim(equal + 1), size);
            }
        }
    }
    if (file != NULL)
    {
        fclose(file);
    }
    if (section == NULL)
    {
        retVal[used] = '\0';
        return used;
    }
    return copy(retVal, def == NULL ? "" : def, size);
}
