/*
 * Stand-in for msi.dll, the Windows Installer API, for the bootstrapper (053_Bootstrapper) under
 * Mono: its exe.config maps "msi.dll" to this library. Only the functions the bootstrapper calls.
 * Installed products are the files that the msiexec stand-in (Program.cs beside this file) writes
 * into the store folder ($MSI_STANDIN_STORE, else ~/.msi-standin), one key file per product code:
 *   [Product] UpgradeCode=, VersionString=, InstallLocation=, ...   [Features] <name>=<INSTALLSTATE>
 * Packages (.msi files) are read for real with libmsi (msitools). Features carry no parent here.
 */
#include <glib.h>
#include <libmsi.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_CALL_NOT_IMPLEMENTED 120
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define MSIINSTALLCONTEXT_MACHINE 4
#define INSTALLSTATE_UNKNOWN (-1)

typedef gunichar2 WCHAR;

static char *utf8(const WCHAR *s) { return s ? g_utf16_to_utf8(s, -1, NULL, NULL, NULL) : NULL; }

static char *store_dir(void)
{
    const char *dir = getenv("MSI_STANDIN_STORE");
    return dir && *dir ? g_strdup(dir) : g_build_filename(g_get_home_dir(), ".msi-standin", NULL);
}

/* Copies a value into a caller's buffer of *len characters; *len gets the value's length. */
static unsigned copy_out(const char *value, WCHAR *buf, unsigned *len)
{
    glong n = 0;
    WCHAR *w = g_utf8_to_utf16(value ? value : "", -1, NULL, &n, NULL);
    unsigned result = ERROR_SUCCESS;
    if (buf && (glong)*len > n)
        memcpy(buf, w, (n + 1) * sizeof(WCHAR));
    else if (buf)
        result = ERROR_MORE_DATA;
    *len = (unsigned)n;
    g_free(w);
    return result;
}

static GKeyFile *open_product(const char *product)
{
    if (!product || strchr(product, '/'))
        return NULL;
    char *dir = store_dir(), *path = g_build_filename(dir, product, NULL);
    GKeyFile *key = g_key_file_new();
    if (!g_key_file_load_from_file(key, path, G_KEY_FILE_NONE, NULL)) {
        g_key_file_free(key);
        key = NULL;
    }
    g_free(path);
    g_free(dir);
    return key;
}

static gint by_name(gconstpointer a, gconstpointer b) { return strcmp(*(char **)a, *(char **)b); }

unsigned MsiEnumRelatedProducts(const WCHAR *upgradeCode, unsigned reserved, unsigned index, WCHAR *productBuf)
{
    if (!upgradeCode || reserved || !productBuf)
        return ERROR_INVALID_PARAMETER;
    char *upgrade = utf8(upgradeCode), *dir = store_dir();
    GPtrArray *names = g_ptr_array_new_with_free_func(g_free);
    GDir *d = g_dir_open(dir, 0, NULL);
    for (const char *name; d && (name = g_dir_read_name(d));)
        g_ptr_array_add(names, g_strdup(name));
    if (d)
        g_dir_close(d);
    g_ptr_array_sort(names, by_name);
    unsigned result = ERROR_NO_MORE_ITEMS, found = 0;
    for (guint i = 0; i < names->len && result == ERROR_NO_MORE_ITEMS; i++) {
        GKeyFile *key = open_product(names->pdata[i]);
        char *code = key ? g_key_file_get_string(key, "Product", "UpgradeCode", NULL) : NULL;
        if (code && g_ascii_strcasecmp(code, upgrade) == 0 && found++ == index) {
            unsigned len = 39;
            result = copy_out(names->pdata[i], productBuf, &len);
        }
        g_free(code);
        if (key)
            g_key_file_free(key);
    }
    g_ptr_array_free(names, TRUE);
    g_free(dir);
    g_free(upgrade);
    return result;
}

unsigned MsiGetProductInfo(const WCHAR *product, const WCHAR *property, WCHAR *valueBuf, unsigned *len)
{
    if (!product || !property || (valueBuf && !len))
        return ERROR_INVALID_PARAMETER;
    char *code = utf8(product), *name = utf8(property);
    GKeyFile *key = open_product(code);
    char *value = key ? g_key_file_get_string(key, "Product", name, NULL) : NULL;
    unsigned result = !key ? ERROR_UNKNOWN_PRODUCT : !value ? ERROR_UNKNOWN_PROPERTY : len ? copy_out(value, valueBuf, len) : ERROR_SUCCESS;
    g_free(value);
    if (key)
        g_key_file_free(key);
    g_free(name);
    g_free(code);
    return result;
}

unsigned MsiGetProductInfoEx(const WCHAR *product, const WCHAR *userSid, int context, const WCHAR *property, WCHAR *valueBuf, unsigned *len)
{
    /* The store holds per-machine installations only. */
    if (userSid || context != MSIINSTALLCONTEXT_MACHINE)
        return ERROR_UNKNOWN_PRODUCT;
    return MsiGetProductInfo(product, property, valueBuf, len);
}

unsigned MsiOpenPackageExW(const WCHAR *packagePath, unsigned options, intptr_t *handle)
{
    if (!packagePath || !handle)
        return ERROR_INVALID_PARAMETER;
    char *path = utf8(packagePath);
    LibmsiDatabase *db = libmsi_database_new(path, LIBMSI_DB_FLAGS_READONLY, NULL, NULL);
    g_free(path);
    *handle = (intptr_t)db;
    return db ? ERROR_SUCCESS : ERROR_INSTALL_PACKAGE_OPEN_FAILED;
}

unsigned MsiGetProductProperty(intptr_t handle, const WCHAR *property, WCHAR *valueBuf, unsigned *len)
{
    if (!handle)
        return ERROR_INVALID_HANDLE;
    if (!property || (valueBuf && !len))
        return ERROR_INVALID_PARAMETER;
    LibmsiQuery *query = libmsi_query_new((LibmsiDatabase *)handle, "SELECT `Value` FROM `Property` WHERE `Property` = ?", NULL);
    LibmsiRecord *param = libmsi_record_new(1), *row = NULL;
    char *name = utf8(property), *value = NULL;
    libmsi_record_set_string(param, 1, name);
    if (query && libmsi_query_execute(query, param, NULL) && (row = libmsi_query_fetch(query, NULL)))
        value = libmsi_record_get_string(row, 1);
    /* A property the package does not define reads as an empty string. */
    unsigned result = len ? copy_out(value, valueBuf, len) : ERROR_SUCCESS;
    g_free(value);
    g_free(name);
    if (row)
        g_object_unref(row);
    g_object_unref(param);
    if (query)
        g_object_unref(query);
    return result;
}

unsigned MsiCloseHandle(intptr_t handle)
{
    if (!handle)
        return ERROR_INVALID_HANDLE;
    g_object_unref((LibmsiDatabase *)handle);
    return ERROR_SUCCESS;
}

unsigned MsiConfigureProductEx(const WCHAR *product, int installLevel, int installState, const WCHAR *commandLine)
{
    char *code = utf8(product), *line = utf8(commandLine), *dir = store_dir(), *path = NULL;
    GKeyFile *key = open_product(code);
    unsigned result = ERROR_UNKNOWN_PRODUCT;
    if (key) {
        /* Only the removal of the whole product is carried out here. */
        char *upper = g_ascii_strup(line ? line : "", -1);
        result = strstr(upper, "REMOVE=ALL") ? ERROR_SUCCESS : ERROR_CALL_NOT_IMPLEMENTED;
        path = g_build_filename(dir, code, NULL);
        if (result == ERROR_SUCCESS)
            remove(path);
        g_free(upper);
        g_key_file_free(key);
    }
    g_free(path);
    g_free(dir);
    g_free(line);
    g_free(code);
    return result;
}

static char **features(const char *product, GKeyFile **key)
{
    *key = open_product(product);
    return *key ? g_key_file_get_keys(*key, "Features", NULL, NULL) : NULL;
}

unsigned MsiEnumFeatures(const WCHAR *product, unsigned index, WCHAR *featureBuf, WCHAR *parentBuf)
{
    if (!product || !featureBuf)
        return ERROR_INVALID_PARAMETER;
    char *code = utf8(product);
    GKeyFile *key;
    char **names = features(code, &key);
    unsigned result = !key ? ERROR_UNKNOWN_PRODUCT : !names || index >= g_strv_length(names) ? ERROR_NO_MORE_ITEMS : ERROR_SUCCESS;
    if (result == ERROR_SUCCESS) {
        unsigned len = 39;
        copy_out(names[index], featureBuf, &len);
        len = 39;
        if (parentBuf)
            copy_out("", parentBuf, &len);
    }
    g_strfreev(names);
    if (key)
        g_key_file_free(key);
    g_free(code);
    return result;
}

int MsiQueryFeatureState(const WCHAR *product, const WCHAR *feature)
{
    char *code = utf8(product), *name = utf8(feature);
    GKeyFile *key = open_product(code);
    GError *error = NULL;
    int state = key && name ? g_key_file_get_integer(key, "Features", name, &error) : INSTALLSTATE_UNKNOWN;
    if (error) {
        state = INSTALLSTATE_UNKNOWN;
        g_error_free(error);
    }
    if (key)
        g_key_file_free(key);
    g_free(name);
    g_free(code);
    return state;
}
