/*
 * Stand-in for Windows' advapi32.dll registry calls, so that 018's RegistryHelper lists a key's value names
 * under Mono: Telerik.CommonInstaller.Application.dll.config maps advapi32.dll to this library. Only the
 * three entry points RegistryHelper calls, with the signatures it declares (its VBByRefStr key path arrives
 * as a plain char*).
 * Build: gcc -shared -fPIC -o libadvapi32.so advapi32.c (the 018 project does it on Linux).
 *
 * It reads the store that Mono's own Microsoft.Win32.Registry keeps: HKEY_LOCAL_MACHINE in
 * $MONO_REGISTRY_PATH/LocalMachine (else /etc/mono/registry/LocalMachine), a folder per key (the key names
 * lower-cased, '\' as '/'), a key's value names in its values.xml (<value name="...">). Another hive or a
 * missing key: ERROR_FILE_NOT_FOUND. The WOW64 flags pick no other view (Mono's store has one).
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

enum { OK = 0, FILE_NOT_FOUND = 2, MORE_DATA = 234, NO_MORE_ITEMS = 259, LEN = 4096 };
#define HKEY_LOCAL_MACHINE 0x80000002u

struct key { char values[LEN]; };

int RegOpenKeyEx(unsigned int hive, const char *sub_key, int options, int sam, struct key **result)
{
    const char *store = getenv("MONO_REGISTRY_PATH");
    struct key *key;
    struct stat st;
    size_t n;

    *result = NULL;
    if (hive != HKEY_LOCAL_MACHINE)
        return FILE_NOT_FOUND;
    key = malloc(sizeof *key);
    n = snprintf(key->values, LEN, "%s/LocalMachine/", store ? store : "/etc/mono/registry");
    for (; sub_key && *sub_key && n + 12 < LEN; sub_key++)
        key->values[n++] = *sub_key == '\\' ? '/' : (char)tolower((unsigned char)*sub_key);
    key->values[n] = 0;
    if (stat(key->values, &st) != 0 || !S_ISDIR(st.st_mode)) {
        free(key);
        return FILE_NOT_FOUND;
    }
    strcat(key->values, "/values.xml");
    *result = key;
    return OK;
}

/* The index-th value name of values.xml, its XML entities read back; 0 when there is none. */
static int value_name(const char *path, unsigned int index, char *name, size_t size)
{
    static const char *entities[][2] = { { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" }, { "&apos;", "'" }, { "&amp;", "&" } };
    static const char tag[] = "<value name=\"";
    char text[1 << 16];
    const char *p = text;
    size_t n = 0, i;
    FILE *file = fopen(path, "r");

    if (!file)
        return 0;
    text[fread(text, 1, sizeof text - 1, file)] = 0;
    fclose(file);
    for (;; p += sizeof tag - 1) {
        if (!(p = strstr(p, tag)))
            return 0;
        if (index-- == 0)
            break;
    }
    for (p += sizeof tag - 1; *p && *p != '"' && n + 1 < size; n++) {
        for (i = 0; i < 5 && strncmp(p, entities[i][0], strlen(entities[i][0])); i++)
            ;
        if (i < 5) {
            name[n] = entities[i][1][0];
            p += strlen(entities[i][0]);
        } else
            name[n] = *p++;
    }
    name[n] = 0;
    return 1;
}

unsigned int RegEnumValue(struct key *key, unsigned int index, char *name, int *length,
                          void *reserved, void *type, void *data, void *data_length)
{
    char found[LEN];
    int needed;

    if (!key || !value_name(key->values, index, found, sizeof found))
        return NO_MORE_ITEMS;
    needed = (int)strlen(found) + 1;
    if (needed > *length) {
        *length = needed;
        return MORE_DATA;
    }
    memcpy(name, found, needed);
    *length = needed - 1;
    return OK;
}

int RegCloseKey(struct key *key)
{
    free(key);
    return OK;
}
