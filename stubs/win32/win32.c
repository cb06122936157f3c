/*
 * Stand-in for the Windows kernel32/user32 functions that NordeRex.CommonBLL imports, for Mono on
 * Linux. NordeRex.CommonBLL.dll.config maps "kernel32", "Kernel32.dll" and "user32.dll" to the
 * library built from this file, so the DllImport lines stay as they are.
 *  - GetPrivateProfileString / WritePrivateProfileString: a real INI reader and writer (sections
 *    and keys match without case, values are trimmed and cut to the buffer).
 *  - GetLastInputInfo: the X server's idle time (XScreenSaver) on the CLOCK_MONOTONIC millisecond
 *    tick that Mono's Environment.TickCount uses.
 *  - SetLocalTime / GetLocalTime: a stand-in clock that never touches the machine's clock; it keeps
 *    the time it was set to and reports it advanced by the time since.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct { unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
typedef struct { unsigned int cbSize; unsigned int dwTime; } LASTINPUTINFO;

/* Offsets into the file text found for one section and key. */
struct hit { int section_found, key_found; long insert_at, key_start, key_end, val_start, val_end; };

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *text;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    rewind(f);
    text = malloc(n + 1);
    n = (long)fread(text, 1, n, f);
    text[n] = 0;
    fclose(f);
    return text;
}

static int same(const char *s, const char *e, const char *name)
{
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

static void trim(const char **s, const char **e)
{
    while (*s < *e && (**s == ' ' || **s == '\t'))
        (*s)++;
    while (*e > *s && ((*e)[-1] == ' ' || (*e)[-1] == '\t'))
        (*e)--;
}

/* The first section named section, and in it the first line "key = value". */
static void find(const char *text, const char *section, const char *key, struct hit *h)
{
    const char *p = text, *ls, *le, *ce, *s, *e;
    int in_section = 0;
    memset(h, 0, sizeof(*h));
    if (strncmp(p, "\xEF\xBB\xBF", 3) == 0)
        p += 3;
    for (; *p; p = *le ? le + 1 : le)
    {
        ls = p;
        le = strchr(p, '\n');
        if (!le)
            le = p + strlen(p);
        ce = (le > ls && le[-1] == '\r') ? le - 1 : le;
        s = ls;
        e = ce;
        trim(&s, &e);
        if (s < e && *s == '[')
        {
            if (h->section_found)
                return;
            e = memchr(s, ']', e - s);
            s++;
            if (!e)
                continue;
            trim(&s, &e);
            in_section = h->section_found = same(s, e, section);
        }
        else if (in_section && s < e && (e = memchr(s, '=', e - s)) != NULL)
        {
            const char *v = e + 1, *ve = ce;
            trim(&s, &e);
            if (same(s, e, key))
            {
                trim(&v, &ve);
                h->key_found = 1;
                h->key_start = s - text;
                h->key_end = ce - text;
                h->val_start = v - text;
                h->val_end = ve - text;
                return;
            }
        }
        else if (s == e)
            continue;
        if (in_section)
            h->insert_at = (*le ? le + 1 : le) - text;
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *file)
{
    char *text = read_all(file);
    const char *v = def ? def : "";
    size_t n = strlen(v);
    struct hit h;
    if (text)
    {
        find(text, section, key, &h);
        if (h.key_found)
        {
            v = text + h.val_start;
            n = h.val_end - h.val_start;
        }
    }
    if (size <= 0)
        n = 0;
    else
    {
        /* Cut to the buffer, at a character boundary. */
        if (n > (size_t)size - 1)
            for (n = size - 1; n > 0 && (v[n] & 0xC0) == 0x80; n--)
                ;
        memcpy(buf, v, n);
        buf[n] = 0;
    }
    free(text);
    return (int)n;
}

int WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char *text = read_all(file);
    struct hit h;
    FILE *f;
    size_t len;
    if (!text)
        text = calloc(1, 1);
    len = strlen(text);
    find(text, section, key, &h);
    f = fopen(file, "wb");
    if (!f)
    {
        free(text);
        return 0;
    }
    if (h.key_found)
    {
        fwrite(text, 1, h.key_start, f);
        fprintf(f, "%s=%s", key, val);
        fputs(text + h.key_end, f);
    }
    else if (h.section_found)
    {
        fwrite(text, 1, h.insert_at, f);
        if (h.insert_at > 0 && text[h.insert_at - 1] != '\n')
            fputs("\n", f);
        fprintf(f, "%s=%s\n", key, val);
        fputs(text + h.insert_at, f);
    }
    else
    {
        fputs(text, f);
        if (len > 0 && text[len - 1] != '\n')
            fputs("\n", f);
        fprintf(f, "[%s]\n%s=%s\n", section, key, val);
    }
    fclose(f);
    free(text);
    return 1;
}

static long long tick_ms(clockid_t clock)
{
    struct timespec ts;
    clock_gettime(clock, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

int GetLastInputInfo(LASTINPUTINFO *info)
{
    Display *display = XOpenDisplay(NULL);
    XScreenSaverInfo *saver;
    int ok = 0;
    if (!display)
        return 0;
    saver = XScreenSaverAllocInfo();
    if (saver && XScreenSaverQueryInfo(display, DefaultRootWindow(display), saver))
    {
        info->dwTime = (unsigned int)(tick_ms(CLOCK_MONOTONIC) - (long long)saver->idle);
        ok = 1;
    }
    XFree(saver);
    XCloseDisplay(display);
    return ok;
}

/* The stand-in clock: the time it was last set to (ms since the epoch) and the tick it was set at. */
static int clock_set;
static long long set_time_ms, set_at_tick;

int SetLocalTime(const SYSTEMTIME *st)
{
    struct tm tm;
    memset(&tm, 0, sizeof(tm));
    tm.tm_year = st->wYear - 1900;
    tm.tm_mon = st->wMonth - 1;
    tm.tm_mday = st->wDay;
    tm.tm_hour = st->wHour;
    tm.tm_min = st->wMinute;
    tm.tm_sec = st->wSecond;
    tm.tm_isdst = -1;
    set_time_ms = (long long)mktime(&tm) * 1000 + st->wMilliseconds;
    set_at_tick = tick_ms(CLOCK_MONOTONIC);
    clock_set = 1;
    return 1;
}

void GetLocalTime(SYSTEMTIME *st)
{
    long long ms = clock_set ? set_time_ms + tick_ms(CLOCK_MONOTONIC) - set_at_tick : tick_ms(CLOCK_REALTIME);
    time_t t = (time_t)(ms / 1000);
    struct tm tm;
    localtime_r(&t, &tm);
    st->wYear = tm.tm_year + 1900;
    st->wMonth = tm.tm_mon + 1;
    st->wDayOfWeek = tm.tm_wday;
    st->wDay = tm.tm_mday;
    st->wHour = tm.tm_hour;
    st->wMinute = tm.tm_min;
    st->wSecond = tm.tm_sec;
    st->wMilliseconds = (unsigned short)(ms % 1000);
}
