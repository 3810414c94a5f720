/* Stand-in for the Windows DLL functions that the code imports (setupapi, CfgMgr32, kernel32, shell32, psapi),
 * for Mono on Linux: the <Assembly>.dll.config / <Program>.exe.config dllmaps send those DLL names here.
 * Devices come from the machine description (UPDATECENTER_MACHINE, [Device] sections); the INI functions work on
 * real INI files; strings arrive as UTF-8, paths with backslashes. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

static char *unix_path(const char *p)
{
    char *s = strdup(p ? p : ""), *c;
    for (c = s; *c; c++) if (*c == '\\') *c = '/';
    return s;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* ---- INI files, as GetPrivateProfileString / WritePrivateProfileString do them ---- */

typedef struct { char **lines; int n; } text_t;

static text_t read_lines(const char *file)
{
    text_t t = { 0, 0 };
    char buf[4096], *path = unix_path(file);
    FILE *f = fopen(path, "r");
    free(path);
    if (!f) return t;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        t.lines = realloc(t.lines, sizeof(char *) * (t.n + 1));
        t.lines[t.n++] = strdup(buf);
    }
    fclose(f);
    return t;
}

static void free_lines(text_t *t)
{
    for (int i = 0; i < t->n; i++) free(t->lines[i]);
    free(t->lines);
}

/* The section a line opens, or NULL. */
static char *section_of(const char *line, char *out, size_t size)
{
    char tmp[4096], *s, *e;
    snprintf(tmp, sizeof tmp, "%s", line);
    s = trim(tmp);
    if (*s != '[' || !(e = strchr(s, ']'))) return NULL;
    *e = 0;
    snprintf(out, size, "%s", trim(s + 1));
    return out;
}

/* Splits "key=value" into trimmed parts; 0 when the line has none. */
static int key_of(const char *line, char *key, char *value, size_t size)
{
    char tmp[4096], *eq, *s;
    snprintf(tmp, sizeof tmp, "%s", line);
    s = trim(tmp);
    if (*s == ';' || *s == '[' || !(eq = strchr(s, '='))) return 0;
    *eq = 0;
    snprintf(key, size, "%s", trim(s));
    snprintf(value, size, "%s", trim(eq + 1));
    return 1;
}

static int copy_out(char *ret, int size, const char *value)
{
    int n = (int)strlen(value);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(ret, value, n);
    ret[n] = 0;
    return n;
}

/* NULL section: the section names; NULL key: the keys of the section; each ends in a 0, the list in two. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    text_t t = read_lines(file);
    char cur[4096] = "", k[4096], v[4096];
    int insec = 0, pos = 0, found = -1;
    for (int i = 0; i < t.n && found < 0; i++) {
        if (section_of(t.lines[i], cur, sizeof cur)) {
            insec = section && !strcasecmp(cur, section);
            if (!section && pos + (int)strlen(cur) + 2 < size) { strcpy(ret + pos, cur); pos += strlen(cur) + 1; }
        } else if (insec && key_of(t.lines[i], k, v, sizeof k)) {
            if (!key) {
                if (pos + (int)strlen(k) + 2 < size) { strcpy(ret + pos, k); pos += strlen(k) + 1; }
            } else if (!strcasecmp(k, key)) {
                if (v[0] && (v[0] == '"' || v[0] == '\'') && v[strlen(v) - 1] == v[0] && strlen(v) > 1) {
                    v[strlen(v) - 1] = 0;
                    found = copy_out(ret, size, v + 1);
                } else found = copy_out(ret, size, v);
            }
        }
    }
    free_lines(&t);
    if (!section || !key) {
        if (size > 0) ret[pos] = 0;
        if (size > 1) ret[pos + (pos ? 0 : 1)] = 0;
        return pos;
    }
    return found >= 0 ? found : copy_out(ret, size, def ? def : "");
}

/* NULL value deletes the key, NULL key the whole section. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    text_t t = read_lines(file);
    char cur[4096], k[4096], v[4096], *path = unix_path(file);
    int insec = 0, done = 0, seen = 0;
    FILE *f;
    if (!section || !(f = fopen(path, "w"))) { free(path); free_lines(&t); return 0; }
    for (int i = 0; i < t.n; i++) {
        if (section_of(t.lines[i], cur, sizeof cur)) {
            if (insec && !done && key && value) { fprintf(f, "%s=%s\n", key, value); done = 1; }
            insec = !strcasecmp(cur, section);
            seen |= insec;
            if (insec && !key) continue;
        } else if (insec && (!key || (key_of(t.lines[i], k, v, sizeof k) && !strcasecmp(k, key)))) {
            if (key && value && !done) { fprintf(f, "%s=%s\n", key, value); done = 1; }
            continue;
        }
        fprintf(f, "%s\n", t.lines[i]);
    }
    if (!done && key && value) {
        if (!seen || !insec) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, value);
    }
    fclose(f);
    free(path);
    free_lines(&t);
    return 1;
}

/* No file-system redirection on Linux. */
int Wow64DisableWow64FsRedirection(void **old) { if (old) *old = 0; return 1; }
int Wow64RevertWow64FsRedirection(void *old) { (void)old; return 1; }

/* ---- setupapi / CfgMgr32: the devices of the machine description ---- */

typedef struct { char hwid[1024]; char cls[256], desc[512], friendly[512], driver[256], location[256]; unsigned status, problem; } device_t;
typedef struct { device_t *dev; int n; } devlist_t;
typedef struct { uint32_t cbSize; uint8_t classGuid[16]; intptr_t devInst; uint64_t reserved; } SP_DEVINFO_DATA;

static devlist_t *loaded;

void *SetupDiGetClassDevs(void *guid, const char *enumerator, void *hwnd, unsigned flags)
{
    devlist_t *l = calloc(1, sizeof *l);
    const char *file = getenv("UPDATECENTER_MACHINE");
    text_t t = read_lines(file ? file : "");
    char sec[4096], k[4096], v[4096];
    device_t *d = NULL;
    (void)guid; (void)enumerator; (void)hwnd; (void)flags;
    for (int i = 0; i < t.n; i++) {
        if (section_of(t.lines[i], sec, sizeof sec)) {
            d = NULL;
            if (!strcasecmp(sec, "Device")) {
                l->dev = realloc(l->dev, sizeof(device_t) * (l->n + 1));
                d = memset(&l->dev[l->n++], 0, sizeof(device_t));
            }
        } else if (d && key_of(t.lines[i], k, v, sizeof k)) {
            if (!strcasecmp(k, "HardwareID")) snprintf(d->hwid, sizeof d->hwid, "%s", v);
            else if (!strcasecmp(k, "Class")) snprintf(d->cls, sizeof d->cls, "%s", v);
            else if (!strcasecmp(k, "Description")) snprintf(d->desc, sizeof d->desc, "%s", v);
            else if (!strcasecmp(k, "FriendlyName")) snprintf(d->friendly, sizeof d->friendly, "%s", v);
            else if (!strcasecmp(k, "Driver")) snprintf(d->driver, sizeof d->driver, "%s", v);
            else if (!strcasecmp(k, "Location")) snprintf(d->location, sizeof d->location, "%s", v);
            else if (!strcasecmp(k, "Status")) d->status = (unsigned)strtoul(v, NULL, 0);
            else if (!strcasecmp(k, "Problem")) d->problem = (unsigned)strtoul(v, NULL, 0);
        }
    }
    free_lines(&t);
    loaded = l;
    return (void *)1; /* a small handle: the code reads it with IntPtr.ToInt32() */
}

int SetupDiDestroyDeviceInfoList(void *h)
{
    (void)h;
    if (loaded) { free(loaded->dev); free(loaded); loaded = NULL; }
    return 1;
}

int SetupDiEnumDeviceInfo(void *h, int index, SP_DEVINFO_DATA *data)
{
    devlist_t *l = loaded;
    (void)h;
    if (!l || index < 0 || index >= l->n) return 0;
    data->devInst = index + 1;
    return 1;
}

/* Strings as REG_SZ (1); the hardware ids as REG_MULTI_SZ (7). */
int SetupDiGetDeviceRegistryProperty(void *h, SP_DEVINFO_DATA *data, unsigned prop, unsigned *type, char *buf, unsigned size, unsigned *required)
{
    devlist_t *l = loaded;
    device_t *d;
    const char *v = NULL;
    unsigned n;
    (void)h;
    if (!l || data->devInst < 1 || data->devInst > l->n) return 0;
    d = &l->dev[data->devInst - 1];
    switch (prop) {
    case 0x00: v = d->desc; break;
    case 0x01: v = d->hwid; break;
    case 0x07: v = d->cls; break;
    case 0x09: v = d->driver; break;
    case 0x0C: v = d->friendly; break;
    case 0x0D: v = d->location; break;
    }
    /* A property the device lacks: FALSE, with an empty string in the buffer, which the code reads anyway. */
    if (!v || !*v) { if (size >= 2) buf[0] = buf[1] = 0; return 0; }
    n = strlen(v) + 2;
    *type = prop == 0x01 ? 7 : 1;
    *required = n;
    if (n > size) return 0;
    memset(buf, 0, n);
    strcpy(buf, v);
    if (prop == 0x01) for (char *c = buf; *c; c++) if (*c == ',') *c = 0;
    return 1;
}

int CM_Get_DevNode_Status(unsigned *status, unsigned *problem, intptr_t devInst, int flags)
{
    (void)flags;
    if (!loaded || devInst < 1 || devInst > loaded->n) return 13; /* CR_NO_SUCH_DEVINST */
    *status = loaded->dev[devInst - 1].status;
    *problem = loaded->dev[devInst - 1].problem;
    return 0;
}

int CM_Locate_DevNodeA(int *devInst, const char *id, int flags) { (void)id; (void)flags; *devInst = 0; return 0; }
int CM_Reenumerate_DevNode(int devInst, int flags) { (void)devInst; (void)flags; return 0; }

/* ---- shell32, psapi ---- */

/* Opens a file as Windows would: a .msi with msiexec.exe (on PATH), anything else by running it. Does not wait. */
void *ShellExecute(void *hwnd, const char *op, const char *file, const char *params, const char *dir, int show)
{
    char *path = unix_path(file), *cmd;
    size_t n = strlen(path);
    int msi = n > 4 && !strcasecmp(path + n - 4, ".msi");
    (void)hwnd; (void)op; (void)dir; (void)show;
    if (access(path, F_OK) != 0) { free(path); return (void *)2; } /* ERROR_FILE_NOT_FOUND */
    cmd = malloc(n + strlen(params ? params : "") + 64);
    sprintf(cmd, msi ? "msiexec.exe /i '%s' %s &" : "'%s' %s &", path, params ? params : "");
    if (system(cmd) != 0) { free(cmd); free(path); return (void *)31; } /* SE_ERR_NOASSOC */
    free(cmd);
    free(path);
    return (void *)42;
}

/* Mono's own answer for the Windows folders is ""; this one agrees. */
int SHGetSpecialFolderPath(void *hwnd, char *path, int csidl, int create) { (void)hwnd; (void)csidl; (void)create; path[0] = 0; return 1; }

int EmptyWorkingSet(void *process) { (void)process; return 1; }
