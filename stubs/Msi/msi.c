/*
 * Stand-in for msi.dll, the Windows Installer API, for the bootstrapper (053_Bootstrapper) under
 * Mono: its exe.config maps "msi.dll" to this library. Only the functions these callers use.
 * Installed products are the files that the msiexec stand-in (Program.cs beside this file) writes
 * into the store folder ($MSI_STANDIN_STORE, else ~/.msi-standin), one key file per product code:
 *   [Product] UpgradeCode=, VersionString=, InstallLocation=, ...   [Features] <name>=<INSTALLSTATE>
 * Packages (.msi files) are read for real with libmsi (msitools). Features carry no parent here.
 * Also the session that WiX DTF (Installer.OpenPackage, Session) hands to the setup's custom actions
 * (005_Custom): properties, modes, log messages, the active database with views and records, and
 * feature and component states; the msiexec stand-in runs an action on it with "/ca".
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
#define ERROR_BAD_QUERY_SYNTAX 1615
#define ERROR_FUNCTION_FAILED 1627
#define ERROR_UNKNOWN_FEATURE 1606
#define ERROR_UNKNOWN_COMPONENT 1607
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

/* Handles are small numbers (DTF passes them as 32-bit ints) into a table of sessions, databases,
 * views and records. */
enum { H_SESSION = 1, H_DATABASE, H_VIEW, H_RECORD };
typedef struct { int type; gpointer obj; } Handle;
typedef struct { LibmsiDatabase *db; GHashTable *props; unsigned modes; } Session;
typedef struct { LibmsiQuery *query; LibmsiDatabase *db; char *sql; } View;
static GPtrArray *handles;
static char *log_path;

static unsigned new_handle(int type, gpointer obj)
{
    if (!handles)
        g_ptr_array_add(handles = g_ptr_array_new(), NULL);
    Handle *h = g_new(Handle, 1);
    h->type = type;
    h->obj = obj;
    g_ptr_array_add(handles, h);
    return handles->len - 1;
}

static gpointer get_handle(unsigned handle, int type)
{
    Handle *h = handles && handle && handle < handles->len ? handles->pdata[handle] : NULL;
    return h && h->type == type ? h->obj : NULL;
}

/* The rows of a query on the package, each a record; NULL when the table is missing. */
static GPtrArray *rows(LibmsiDatabase *db, const char *sql, const char *param)
{
    LibmsiQuery *query = libmsi_query_new(db, sql, NULL);
    LibmsiRecord *args = param ? libmsi_record_new(1) : NULL, *row;
    if (args)
        libmsi_record_set_string(args, 1, param);
    GPtrArray *result = NULL;
    if (query && libmsi_query_execute(query, args, NULL)) {
        result = g_ptr_array_new_with_free_func(g_object_unref);
        while ((row = libmsi_query_fetch(query, NULL)))
            g_ptr_array_add(result, row);
    }
    if (args)
        g_object_unref(args);
    if (query)
        g_object_unref(query);
    return result;
}

/* A session on the package: its properties are seeded from its Property table. The database is
 * opened for transactions that are never committed, so the session's tables change in memory only. */
static unsigned open_package(const WCHAR *packagePath, unsigned *handle)
{
    if (!packagePath || !handle)
        return ERROR_INVALID_PARAMETER;
    char *path = utf8(packagePath);
    LibmsiDatabase *db = libmsi_database_new(path, LIBMSI_DB_FLAGS_TRANSACT, NULL, NULL);
    g_free(path);
    if (!db)
        return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    Session *s = g_new0(Session, 1);
    s->db = db;
    s->props = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, g_free);
    GPtrArray *props = rows(db, "SELECT `Property`, `Value` FROM `Property`", NULL);
    for (guint i = 0; props && i < props->len; i++)
        g_hash_table_insert(s->props, libmsi_record_get_string(props->pdata[i], 1), libmsi_record_get_string(props->pdata[i], 2));
    if (props)
        g_ptr_array_free(props, TRUE);
    *handle = new_handle(H_SESSION, s);
    return ERROR_SUCCESS;
}

/* The bootstrapper's declaration (handle as IntPtr). */
unsigned MsiOpenPackageExW(const WCHAR *packagePath, unsigned options, intptr_t *handle)
{
    unsigned h = 0, result = open_package(packagePath, handle ? &h : NULL);
    if (handle)
        *handle = h;
    return result;
}

/* DTF's declaration (handle as int), found under this name first. */
unsigned MsiOpenPackageEx(const WCHAR *packagePath, unsigned options, unsigned *handle)
{
    return open_package(packagePath, handle);
}

unsigned MsiGetProductProperty(unsigned handle, const WCHAR *property, WCHAR *valueBuf, unsigned *len)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    if (!property || (valueBuf && !len))
        return ERROR_INVALID_PARAMETER;
    char *name = utf8(property), *value = NULL;
    GPtrArray *row = rows(s->db, "SELECT `Value` FROM `Property` WHERE `Property` = ?", name);
    if (row && row->len)
        value = libmsi_record_get_string(row->pdata[0], 1);
    /* A property the package does not define reads as an empty string. */
    unsigned result = len ? copy_out(value, valueBuf, len) : ERROR_SUCCESS;
    g_free(value);
    g_free(name);
    if (row)
        g_ptr_array_free(row, TRUE);
    return result;
}

unsigned MsiCloseHandle(unsigned handle)
{
    Handle *h = handles && handle && handle < handles->len ? handles->pdata[handle] : NULL;
    if (!h)
        return ERROR_INVALID_HANDLE;
    if (h->type == H_SESSION) {
        Session *s = h->obj;
        g_object_unref(s->db);
        g_hash_table_destroy(s->props);
        g_free(s);
    } else if (h->type == H_VIEW) {
        View *v = h->obj;
        g_object_unref(v->query);
        g_object_unref(v->db);
        g_free(v->sql);
        g_free(v);
    } else
        g_object_unref(h->obj);
    g_free(h);
    handles->pdata[handle] = NULL;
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

/* ---- What WiX DTF's Session calls for the setup's custom actions (005_Custom). ---- */

/* Messages go to the log that the run names, else to standard output. */
unsigned MsiEnableLog(unsigned mode, const WCHAR *logFile, unsigned attributes)
{
    g_free(log_path);
    log_path = utf8(logFile);
    return ERROR_SUCCESS;
}

unsigned MsiGetProperty(unsigned handle, const WCHAR *name, WCHAR *valueBuf, unsigned *len)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    if (!name || (valueBuf && !len))
        return ERROR_INVALID_PARAMETER;
    char *key = utf8(name);
    /* A property that is not set reads as an empty string. */
    unsigned result = len ? copy_out(g_hash_table_lookup(s->props, key), valueBuf, len) : ERROR_SUCCESS;
    g_free(key);
    return result;
}

unsigned MsiSetProperty(unsigned handle, const WCHAR *name, const WCHAR *value)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    if (!name)
        return ERROR_INVALID_PARAMETER;
    /* Setting a property to the empty string removes it. */
    char *key = utf8(name);
    if (!value || !*value) {
        g_hash_table_remove(s->props, key);
        g_free(key);
    } else
        g_hash_table_insert(s->props, key, utf8(value));
    return ERROR_SUCCESS;
}

int MsiGetMode(unsigned handle, unsigned mode)
{
    Session *s = get_handle(handle, H_SESSION);
    return s && mode < 32 && (s->modes >> mode & 1);
}

unsigned MsiSetMode(unsigned handle, unsigned mode, int state)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    if (mode >= 32)
        return ERROR_INVALID_PARAMETER;
    s->modes = state ? s->modes | 1u << mode : s->modes & ~(1u << mode);
    return ERROR_SUCCESS;
}

int MsiProcessMessage(unsigned handle, unsigned type, unsigned record)
{
    LibmsiRecord *rec = get_handle(record, H_RECORD);
    if (!get_handle(handle, H_SESSION) || !rec)
        return -1;
    /* Field 0 is the text; [n] stands for field n. */
    char *format = libmsi_record_get_string(rec, 0);
    GString *text = g_string_new(NULL);
    for (const char *p = format ? format : ""; *p; p++) {
        char *end;
        long field = *p == '[' ? strtol(p + 1, &end, 10) : 0;
        if (field > 0 && *end == ']') {
            char *value = libmsi_record_get_string(rec, field);
            g_string_append(text, value ? value : "");
            g_free(value);
            p = end;
        } else
            g_string_append_c(text, *p);
    }
    FILE *out = log_path ? fopen(log_path, "a") : stdout;
    if (out) {
        fprintf(out, "%s\n", text->str);
        if (out == stdout)
            fflush(out);
        else
            fclose(out);
    }
    g_string_free(text, TRUE);
    g_free(format);
    return 1; /* IDOK */
}

unsigned MsiGetActiveDatabase(unsigned handle)
{
    Session *s = get_handle(handle, H_SESSION);
    return s ? new_handle(H_DATABASE, g_object_ref(s->db)) : 0;
}

unsigned MsiDatabaseOpenView(unsigned handle, const WCHAR *query, unsigned *view)
{
    LibmsiDatabase *db = get_handle(handle, H_DATABASE);
    if (!db)
        return ERROR_INVALID_HANDLE;
    if (!query || !view)
        return ERROR_INVALID_PARAMETER;
    View *v = g_new0(View, 1);
    v->sql = utf8(query);
    v->query = libmsi_query_new(db, v->sql, NULL);
    if (!v->query) {
        g_free(v->sql);
        g_free(v);
        return ERROR_BAD_QUERY_SYNTAX;
    }
    v->db = g_object_ref(db);
    *view = new_handle(H_VIEW, v);
    return ERROR_SUCCESS;
}

unsigned MsiViewExecute(unsigned handle, unsigned record)
{
    View *v = get_handle(handle, H_VIEW);
    if (!v)
        return ERROR_INVALID_HANDLE;
    return libmsi_query_execute(v->query, get_handle(record, H_RECORD), NULL) ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

unsigned MsiViewFetch(unsigned handle, unsigned *record)
{
    View *v = get_handle(handle, H_VIEW);
    if (!v)
        return ERROR_INVALID_HANDLE;
    LibmsiRecord *rec = libmsi_query_fetch(v->query, NULL);
    *record = rec ? new_handle(H_RECORD, rec) : 0;
    return rec ? ERROR_SUCCESS : ERROR_NO_MORE_ITEMS;
}

unsigned MsiViewGetColumnInfo(unsigned handle, unsigned info, unsigned *record)
{
    View *v = get_handle(handle, H_VIEW);
    if (!v)
        return ERROR_INVALID_HANDLE;
    LibmsiRecord *rec = libmsi_query_get_column_info(v->query, info, NULL);
    *record = rec ? new_handle(H_RECORD, rec) : 0;
    return rec ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

/* Only the modes the custom actions use: Insert (1) and InsertTemporary (7), as an INSERT on the
 * view's table with the record's fields in the view's columns. */
unsigned MsiViewModify(unsigned handle, int mode, unsigned record)
{
    View *v = get_handle(handle, H_VIEW);
    LibmsiRecord *rec = get_handle(record, H_RECORD);
    if (!v || !rec)
        return ERROR_INVALID_HANDLE;
    if (mode != 1 && mode != 7)
        return ERROR_CALL_NOT_IMPLEMENTED;
    char *from = strstr(v->sql, "FROM "), table[256];
    if (!from || (sscanf(from + 5, " `%255[^`]`", table) != 1 && sscanf(from + 5, " %255[A-Za-z0-9_.]", table) != 1))
        return ERROR_FUNCTION_FAILED;
    LibmsiRecord *names = libmsi_query_get_column_info(v->query, LIBMSI_COL_INFO_NAMES, NULL);
    LibmsiRecord *types = libmsi_query_get_column_info(v->query, LIBMSI_COL_INFO_TYPES, NULL);
    if (!names || !types)
        return ERROR_FUNCTION_FAILED;
    /* As Windows Installer does, a number goes into a text column as its text, and text into a
     * number column as its number. */
    guint count = libmsi_record_get_field_count(names);
    LibmsiRecord *row = libmsi_record_new(count);
    for (guint i = 1; i <= count; i++) {
        char *type = libmsi_record_get_string(types, i), *text = libmsi_record_get_string(rec, i);
        if (libmsi_record_is_null(rec, i))
            ;
        else if (strchr("sSlL", type[0]))
            libmsi_record_set_string(row, i, text);
        else
            libmsi_record_set_int(row, i, libmsi_record_get_int(rec, i));
        g_free(text);
        g_free(type);
    }
    GString *sql = g_string_new(NULL), *values = g_string_new(NULL);
    g_string_printf(sql, "INSERT INTO `%s` (", table);
    for (guint i = 1; i <= count; i++) {
        char *name = libmsi_record_get_string(names, i);
        g_string_append_printf(sql, "%s`%s`", i > 1 ? ", " : "", name);
        g_string_append(values, i > 1 ? ", ?" : "?");
        g_free(name);
    }
    g_string_append_printf(sql, ") VALUES (%s)%s", values->str, mode == 7 ? " TEMPORARY" : "");
    LibmsiQuery *insert = libmsi_query_new(v->db, sql->str, NULL);
    gboolean done = insert && libmsi_query_execute(insert, row, NULL);
    if (insert)
        g_object_unref(insert);
    g_object_unref(row);
    g_object_unref(types);
    g_object_unref(names);
    g_string_free(values, TRUE);
    g_string_free(sql, TRUE);
    return done ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

unsigned MsiCreateRecord(unsigned count)
{
    return new_handle(H_RECORD, libmsi_record_new(count));
}

unsigned MsiRecordGetFieldCount(unsigned handle)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    return rec ? libmsi_record_get_field_count(rec) : (unsigned)-1;
}

int MsiRecordIsNull(unsigned handle, unsigned field)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    return !rec || libmsi_record_is_null(rec, field);
}

int MsiRecordGetInteger(unsigned handle, unsigned field)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    return rec ? libmsi_record_get_int(rec, field) : (int)LIBMSI_NULL_INT;
}

unsigned MsiRecordGetString(unsigned handle, unsigned field, WCHAR *valueBuf, unsigned *len)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    if (!rec)
        return ERROR_INVALID_HANDLE;
    char *value = libmsi_record_get_string(rec, field);
    unsigned result = len ? copy_out(value, valueBuf, len) : ERROR_SUCCESS;
    g_free(value);
    return result;
}

unsigned MsiRecordSetInteger(unsigned handle, unsigned field, int value)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    return !rec ? ERROR_INVALID_HANDLE : libmsi_record_set_int(rec, field, value) ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
}

unsigned MsiRecordSetString(unsigned handle, unsigned field, const WCHAR *value)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    char *text = utf8(value);
    unsigned result = !rec ? ERROR_INVALID_HANDLE : libmsi_record_set_string(rec, field, text) ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
    g_free(text);
    return result;
}

unsigned MsiRecordClearData(unsigned handle)
{
    LibmsiRecord *rec = get_handle(handle, H_RECORD);
    return rec && libmsi_record_clear(rec) ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

/* The installed state of a feature is its state in the store's record of the product (absent when
 * the product isn't installed); the requested one follows ADDLOCAL and REMOVE ("ALL" or a list). */
static int listed(Session *s, const char *property, const char *feature)
{
    const char *list = g_hash_table_lookup(s->props, property);
    char **names = g_strsplit(list ? list : "", ",", -1);
    int found = 0;
    for (char **n = names; *n; n++)
        found |= strcmp(*n, "ALL") == 0 || strcmp(*n, feature) == 0;
    g_strfreev(names);
    return found;
}

static void feature_state(Session *s, const char *feature, int *installed, int *action)
{
    GKeyFile *key = open_product(g_hash_table_lookup(s->props, "ProductCode"));
    GError *error = NULL;
    *installed = key ? g_key_file_get_integer(key, "Features", feature, &error) : 2;
    if (error) {
        *installed = 2;
        g_error_free(error);
    }
    *action = listed(s, "REMOVE", feature) ? 2 : listed(s, "ADDLOCAL", feature) ? 3 : INSTALLSTATE_UNKNOWN;
    if (key)
        g_key_file_free(key);
}

unsigned MsiGetFeatureState(unsigned handle, const WCHAR *feature, int *installed, int *action)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    char *name = utf8(feature);
    GPtrArray *row = rows(s->db, "SELECT `Feature` FROM `Feature` WHERE `Feature` = ?", name);
    unsigned result = row && row->len ? ERROR_SUCCESS : ERROR_UNKNOWN_FEATURE;
    if (result == ERROR_SUCCESS)
        feature_state(s, name, installed, action);
    if (row)
        g_ptr_array_free(row, TRUE);
    g_free(name);
    return result;
}

/* A component takes the states of the first feature that holds it. */
unsigned MsiGetComponentState(unsigned handle, const WCHAR *component, int *installed, int *action)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    char *name = utf8(component);
    GPtrArray *row = rows(s->db, "SELECT `Feature_` FROM `FeatureComponents` WHERE `Component_` = ?", name);
    unsigned result = row && row->len ? ERROR_SUCCESS : ERROR_UNKNOWN_COMPONENT;
    if (result == ERROR_SUCCESS) {
        char *feature = libmsi_record_get_string(row->pdata[0], 1);
        feature_state(s, feature, installed, action);
        g_free(feature);
    }
    if (row)
        g_ptr_array_free(row, TRUE);
    g_free(name);
    return result;
}

/* Not in msi.dll: the msiexec stand-in lists a session's properties with it, to print the ones an
 * action changed. Names come in sorted order. */
unsigned StandInEnumProperties(unsigned handle, unsigned index, WCHAR *nameBuf, unsigned *len)
{
    Session *s = get_handle(handle, H_SESSION);
    if (!s)
        return ERROR_INVALID_HANDLE;
    GList *names = g_list_sort(g_hash_table_get_keys(s->props), (GCompareFunc)strcmp);
    GList *name = g_list_nth(names, index);
    unsigned result = name ? copy_out(name->data, nameBuf, len) : ERROR_NO_MORE_ITEMS;
    g_list_free(names);
    return result;
}

/* The record of the last error: none is kept. */
unsigned MsiGetLastErrorRecord(void)
{
    return 0;
}

/* kernel32's FormatMessageW, which DTF asks for the text of an error code: none here, so DTF's
 * exceptions carry the code alone. */
unsigned FormatMessageW(unsigned flags, void *source, unsigned id, unsigned language, WCHAR *buf, unsigned size, void *args)
{
    return 0;
}
