/*
 * Stand-in for Windows Installer (msi.dll), so that the real Microsoft.Deployment.WindowsInstaller.dll
 * (wix 3.14.1) runs under Mono: Microsoft.Deployment.WindowsInstaller.dll.config maps msi.dll and
 * kernel32's FormatMessageW to this library. Only the entry points that parts 022, 023 and 025 reach.
 * Build: gcc -shared -fPIC -o libmsi.so msi.c (the 025 project does it on Linux).
 *
 * Product table: $MSI_STANDIN_DIR/products.txt (default $HOME/.msi-standin), one product a line,
 * tab-separated: product code, upgrade code, name, version, install location, local features (a,b).
 *
 * Package format: a text file of Key=Value lines:
 *   ProductCode={GUID}  UpgradeCode={GUID}  ProductName=...  ProductVersion=1.2.3
 *   InstallLocation=/path  Features=Core,Docs
 * ProductCode, ProductName and ProductVersion are required; a file without them can't be read (1603).
 * MsiInstallProduct adds the product (ADDLOCAL=a,b picks the features, else all); REMOVE=ALL or
 * MsiConfigureProductEx(..., INSTALLSTATE_ABSENT) takes it out. Each run writes the log set by
 * MsiEnableLog and sends progress, action-start and action-data messages to the external UI
 * handler; an IDCANCEL answer ends the run with 1602 and leaves the table as it was.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

typedef unsigned short WCHAR;
typedef int (*UIHANDLER)(void *context, unsigned int type, const WCHAR *message);

enum { OK = 0, MORE_DATA = 234, NO_MORE_ITEMS = 259, USEREXIT = 1602, FAILURE = 1603, UNKNOWN_PRODUCT = 1605,
       UNKNOWN_PROPERTY = 1608, BAD_PARAMETER = 87 };
enum { ACTIONSTART = 0x08000000, ACTIONDATA = 0x09000000, PROGRESS = 0x0A000000 };
enum { STATE_UNKNOWN = -1, STATE_ABSENT = 2, STATE_LOCAL = 3, STATE_DEFAULT = 5, IDCANCEL = 2, MAX = 64, LEN = 512 };

struct product { char code[LEN], upgrade[LEN], name[LEN], version[LEN], location[LEN], features[LEN]; };

static UIHANDLER ui_handler;
static unsigned int ui_filter;
static void *ui_context;
static unsigned int ui_level = 1;
static char log_path[LEN];
static int log_append;
static FILE *log_file;

static void narrow(const WCHAR *w, char *out, size_t size)
{
    size_t n = 0;
    for (; w && *w && n + 4 < size; w++) {
        unsigned int c = *w;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

static size_t widen(const char *s, WCHAR *out, size_t size)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p && n + 1 < size) {
        if (*p < 0x80) out[n++] = *p++;
        else if (*p < 0xE0 && p[1]) { out[n++] = (WCHAR)((*p & 0x1F) << 6 | (p[1] & 0x3F)); p += 2; }
        else if (p[1] && p[2]) { out[n++] = (WCHAR)((*p & 0x0F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F)); p += 3; }
        else break;
    }
    out[n] = 0;
    return n;
}

/* Copies a value to a caller's buffer the Windows Installer way: *size holds the room on entry and the length on return. */
static unsigned int give(const char *value, WCHAR *buffer, unsigned int *size)
{
    WCHAR wide[LEN];
    unsigned int length = (unsigned int)widen(value, wide, LEN);
    unsigned int room = size ? *size : 0;
    if (size) *size = length;
    if (!buffer) return OK;
    if (room <= length) return MORE_DATA;
    memcpy(buffer, wide, (length + 1) * sizeof(WCHAR));
    return OK;
}

static void table_path(char *path)
{
    const char *dir = getenv("MSI_STANDIN_DIR");
    if (dir && *dir) snprintf(path, LEN, "%s/products.txt", dir);
    else snprintf(path, LEN, "%s/.msi-standin/products.txt", getenv("HOME") ? getenv("HOME") : ".");
}

static void field(char **cursor, char *out)
{
    char *tab = strchr(*cursor, '\t');
    size_t n = tab ? (size_t)(tab - *cursor) : strcspn(*cursor, "\r\n");
    snprintf(out, LEN, "%.*s", (int)n, *cursor);
    *cursor += n + (tab ? 1 : 0);
}

static int load(struct product *products)
{
    char path[LEN], line[6 * LEN];
    int n = 0;
    table_path(path);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    while (n < MAX && fgets(line, sizeof line, f)) {
        char *c = line;
        struct product *p = &products[n];
        field(&c, p->code); field(&c, p->upgrade); field(&c, p->name);
        field(&c, p->version); field(&c, p->location); field(&c, p->features);
        if (*p->code) n++;
    }
    fclose(f);
    return n;
}

static int save(struct product *products, int n)
{
    char path[LEN];
    table_path(path);
    *strrchr(path, '/') = 0;
    mkdir(path, 0755);
    path[strlen(path)] = '/';
    FILE *f = fopen(path, "w");
    if (!f) return FAILURE;
    for (int i = 0; i < n; i++)
        fprintf(f, "%s\t%s\t%s\t%s\t%s\t%s\n", products[i].code, products[i].upgrade, products[i].name,
                products[i].version, products[i].location, products[i].features);
    fclose(f);
    return OK;
}

static int find(struct product *products, int n, const char *code)
{
    for (int i = 0; i < n; i++)
        if (strcasecmp(products[i].code, code) == 0) return i;
    return -1;
}

static int find_product(const WCHAR *wcode, struct product *out)
{
    struct product products[MAX];
    char code[LEN];
    narrow(wcode, code, LEN);
    int n = load(products), i = find(products, n, code);
    if (i >= 0) *out = products[i];
    return i >= 0;
}

static void write_log(const char *text)
{
    if (log_file) { fprintf(log_file, "%s\n", text); fflush(log_file); }
}

/* Logs a message and hands it to the external UI handler when its kind passes the filter; 1 when the handler cancels. */
static int post(unsigned int kind, const char *format, ...)
{
    char text[LEN];
    WCHAR wide[LEN];
    va_list args;
    va_start(args, format);
    vsnprintf(text, LEN, format, args);
    va_end(args);
    write_log(text);
    if (!ui_handler || !(ui_filter & (1u << (kind >> 24)))) return 0;
    widen(text, wide, LEN);
    return ui_handler(ui_context, kind, wide) == IDCANCEL;
}

static int action(const char *name, const char *description)
{
    time_t now = time(NULL);
    char clock[16];
    strftime(clock, sizeof clock, "%H:%M:%S", localtime(&now));
    return post(ACTIONSTART, "Action %s: %s. %s", clock, name, description);
}

/* The progress and action messages of one run over a product's features; 1 when cancelled. */
static int run_actions(const struct product *p, int removing)
{
    char features[LEN], *feature, *rest;
    int count = 0;
    snprintf(features, LEN, "%s", p->features);
    for (feature = features; *feature; feature++) count += *feature == ',';
    count += *p->features ? 1 : 0;
    if (post(PROGRESS, "1: 0 2: %d 3: 0 4: 0 ", 100 * (count + 1))) return 1;
    if (action(removing ? "RemoveFiles" : "InstallFiles", removing ? "Removing files" : "Copying new files")) return 1;
    if (post(PROGRESS, "1: 1 2: 100 3: 1 ")) return 1;
    for (feature = strtok_r(features, ",", &rest); feature; feature = strtok_r(NULL, ",", &rest))
        if (post(ACTIONDATA, "Feature: %s", feature)) return 1;
    if (action(removing ? "UnpublishProduct" : "PublishProduct", removing ? "Unpublishing product information" : "Publishing product information")) return 1;
    return post(PROGRESS, "1: 2 2: 100 3: 0 ");
}

static void open_log(void)
{
    if (*log_path) log_file = fopen(log_path, log_append ? "a" : "w");
    write_log("=== Logging started ===");
}

static unsigned int finish(const char *name, unsigned int result)
{
    if (result == OK) write_log("Installation completed successfully.");
    else if (result == USEREXIT) write_log("Installation was cancelled by the user.");
    else write_log("Installation failed.");
    char text[LEN];
    snprintf(text, LEN, "Product: %s -- exit code %u", name, result);
    write_log(text);
    write_log("=== Logging stopped ===");
    if (log_file) fclose(log_file);
    log_file = NULL;
    return result;
}

static unsigned int remove_product(const char *code)
{
    struct product products[MAX];
    open_log();
    int n = load(products), i = find(products, n, code);
    if (i < 0) return finish(code, UNKNOWN_PRODUCT);
    if (run_actions(&products[i], 1)) return finish(products[i].name, USEREXIT);
    char name[LEN];
    snprintf(name, LEN, "%s", products[i].name);
    products[i] = products[--n];
    return finish(name, save(products, n));
}

static void property(const char *commandLine, const char *key, char *out)
{
    const char *at = strstr(commandLine, key);
    *out = 0;
    if (at && (at == commandLine || at[-1] == ' '))
        snprintf(out, LEN, "%.*s", (int)strcspn(at + strlen(key), " "), at + strlen(key));
}

unsigned int MsiInstallProductW(const WCHAR *packagePath, const WCHAR *commandLine)
{
    char path[LEN], line[LEN], command[4 * LEN], value[LEN];
    struct product products[MAX], package;
    memset(&package, 0, sizeof package);
    narrow(packagePath, path, LEN);
    narrow(commandLine, command, sizeof command);
    FILE *f = fopen(path, "r");
    if (f) {
        while (fgets(line, LEN, f)) {
            char *eq = strchr(line, '=');
            if (!eq) continue;
            *eq = 0;
            line[strcspn(line, " \r")] = 0;
            eq[1 + strcspn(eq + 1, "\r\n")] = 0;
            char *target = !strcmp(line, "ProductCode") ? package.code : !strcmp(line, "UpgradeCode") ? package.upgrade
                : !strcmp(line, "ProductName") ? package.name : !strcmp(line, "ProductVersion") ? package.version
                : !strcmp(line, "InstallLocation") ? package.location : !strcmp(line, "Features") ? package.features : NULL;
            if (target) snprintf(target, LEN, "%s", eq + 1);
        }
        fclose(f);
    }
    property(command, "REMOVE=", value);
    if (!strcmp(value, "ALL") && *package.code) return remove_product(package.code);
    open_log();
    write_log(path);
    write_log(command);
    if (!*package.code || !*package.name || !*package.version) return finish(path, FAILURE);
    property(command, "ADDLOCAL=", value);
    if (*value) snprintf(package.features, LEN, "%s", value);
    if (run_actions(&package, 0)) return finish(package.name, USEREXIT);
    int n = load(products), i = find(products, n, package.code);
    products[i >= 0 ? i : n++] = package;
    return finish(package.name, save(products, n));
}

unsigned int MsiConfigureProductExW(const WCHAR *productCode, int installLevel, int installState, const WCHAR *commandLine)
{
    char code[LEN];
    narrow(productCode, code, LEN);
    return installState == STATE_ABSENT ? remove_product(code) : BAD_PARAMETER;
}

unsigned int MsiEnableLogW(unsigned int logMode, const WCHAR *logFile, unsigned int logAttributes)
{
    narrow(logFile, log_path, LEN);
    log_append = logAttributes & 1;
    return OK;
}

unsigned int MsiSetInternalUI(unsigned int level, void *window)
{
    unsigned int previous = ui_level;
    if (level) ui_level = level;
    return previous;
}

UIHANDLER MsiSetExternalUIW(UIHANDLER handler, unsigned int filter, void *context)
{
    UIHANDLER previous = ui_handler;
    ui_handler = handler;
    ui_filter = filter;
    ui_context = context;
    return previous;
}

int MsiQueryProductStateW(const WCHAR *productCode)
{
    struct product p;
    return find_product(productCode, &p) ? STATE_DEFAULT : STATE_UNKNOWN;
}

unsigned int MsiGetProductInfoW(const WCHAR *productCode, const WCHAR *propertyName, WCHAR *buffer, unsigned int *size)
{
    struct product p;
    char name[LEN];
    if (!find_product(productCode, &p)) return UNKNOWN_PRODUCT;
    narrow(propertyName, name, LEN);
    const char *value = !strcmp(name, "InstalledProductName") || !strcmp(name, "ProductName") ? p.name
        : !strcmp(name, "VersionString") ? p.version : !strcmp(name, "InstallLocation") ? p.location : NULL;
    return value ? give(value, buffer, size) : UNKNOWN_PROPERTY;
}

unsigned int MsiGetProductInfoExW(const WCHAR *productCode, const WCHAR *userSid, int context, const WCHAR *propertyName,
                                  WCHAR *buffer, unsigned int *size)
{
    return MsiGetProductInfoW(productCode, propertyName, buffer, size);
}

unsigned int MsiEnumRelatedProductsW(const WCHAR *upgradeCode, unsigned int reserved, unsigned int index, WCHAR *buffer)
{
    struct product products[MAX];
    char code[LEN];
    unsigned int size = 39;
    narrow(upgradeCode, code, LEN);
    int n = load(products);
    for (int i = 0; i < n; i++)
        if (strcasecmp(products[i].upgrade, code) == 0 && index-- == 0) return give(products[i].code, buffer, &size);
    return NO_MORE_ITEMS;
}

int MsiQueryFeatureStateW(const WCHAR *productCode, const WCHAR *feature)
{
    struct product p;
    char name[LEN], list[LEN + 2], item[LEN + 2];
    if (!find_product(productCode, &p)) return STATE_UNKNOWN;
    narrow(feature, name, LEN);
    snprintf(list, sizeof list, ",%s,", p.features);
    snprintf(item, sizeof item, ",%s,", name);
    return strstr(list, item) ? STATE_LOCAL : STATE_ABSENT;
}

int MsiGetLastErrorRecord(void)
{
    return 0;
}

/* kernel32's FormatMessageW, as the DTF asks it for a system message: the text for an error code. */
unsigned int FormatMessageW(unsigned int flags, void *source, unsigned int messageId, unsigned int languageId,
                            WCHAR *buffer, unsigned int size, void *arguments)
{
    char text[LEN];
    snprintf(text, LEN, "%s", messageId == USEREXIT ? "User cancelled installation."
        : messageId == FAILURE ? "Fatal error during installation."
        : messageId == UNKNOWN_PRODUCT ? "This action is only valid for products that are currently installed." : "");
    if (!*text) snprintf(text, LEN, "Windows Installer error %u.", messageId);
    return (unsigned int)widen(text, buffer, size);
}
