/* Stand-in for the two Windows profile functions of kernel32 that the ini code imports
 * (GetPrivateProfileStringW, WritePrivateProfileStringW), for Mono on Linux. Built into
 * libkernel32.so beside the script. Strings come as UTF-16; the file is read and written as
 * UTF-8 text; backslashes in the path count as separators, as on Windows. Section and key
 * names match without regard to case. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* UTF-16 to a new UTF-8 string; NULL stays NULL. */
static char *narrow(const uint16_t *w)
{
    if (!w) return NULL;
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00); }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

/* UTF-8 into a UTF-16 buffer of size units, cut to fit; returns the units written before the 0. */
static int widen(const char *s, uint16_t *out, int size)
{
    int n = 0;
    if (size <= 0) return 0;
    while (*s && n < size - 1) {
        unsigned char b = (unsigned char)*s;
        uint32_t c;
        int more = b < 0x80 ? 0 : b < 0xE0 ? 1 : b < 0xF0 ? 2 : 3;
        c = more == 0 ? b : more == 1 ? (b & 0x1F) : more == 2 ? (b & 0x0F) : (b & 0x07);
        s++;
        for (int k = 0; k < more && *s; k++, s++) c = c << 6 | ((unsigned char)*s & 0x3F);
        if (c >= 0x10000) {
            if (n + 2 > size - 1) break;
            c -= 0x10000;
            out[n++] = 0xD800 + (c >> 10);
            out[n++] = 0xDC00 + (c & 0x3FF);
        } else out[n++] = (uint16_t)c;
    }
    out[n] = 0;
    return n;
}

static char *unixpath(const uint16_t *w)
{
    char *p = narrow(w);
    for (char *c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* The file as lines, each without its line ending. */
typedef struct { char **line; int count; } lines;

static lines load(const char *path)
{
    lines l = { NULL, 0 };
    FILE *f = fopen(path, "rb");
    if (!f) return l;
    char buf[4096];
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        l.line = realloc(l.line, sizeof(char *) * (l.count + 1));
        l.line[l.count++] = strdup(buf);
    }
    fclose(f);
    return l;
}

static void release(lines *l)
{
    for (int i = 0; i < l->count; i++) free(l->line[i]);
    free(l->line);
}

/* Copies s without surrounding blanks into a new string. */
static char *trimmed(const char *s, size_t len)
{
    while (len && (*s == ' ' || *s == '\t')) { s++; len--; }
    while (len && (s[len - 1] == ' ' || s[len - 1] == '\t')) len--;
    char *t = malloc(len + 1);
    memcpy(t, s, len);
    t[len] = 0;
    return t;
}

/* The section name of a header line, or NULL. */
static char *header(const char *line)
{
    while (*line == ' ' || *line == '\t') line++;
    const char *end = strchr(line, ']');
    if (*line != '[' || !end) return NULL;
    return trimmed(line + 1, end - line - 1);
}

static int same(char *owned, const char *name)
{
    int r = owned && strcasecmp(owned, name) == 0;
    free(owned);
    return r;
}

/* The key of a key=value line, or NULL. */
static char *keyof(const char *line)
{
    const char *eq = strchr(line, '=');
    return eq ? trimmed(line, eq - line) : NULL;
}

/* Index of the header line of section, or -1; *end gets the index after its last line. */
static int findsection(lines *l, const char *section, int *end)
{
    for (int i = 0; i < l->count; i++) {
        if (same(header(l->line[i]), section)) {
            int j = i + 1;
            while (j < l->count) { char *h = header(l->line[j]); free(h); if (h) break; j++; }
            *end = j;
            return i;
        }
    }
    return -1;
}

static int findkey(lines *l, int from, int to, const char *key)
{
    for (int i = from; i < to; i++) if (same(keyof(l->line[i]), key)) return i;
    return -1;
}

int GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                             uint16_t *ret, int size, const uint16_t *path)
{
    char *s = narrow(section), *k = narrow(key), *d = narrow(def), *p = unixpath(path);
    lines l = load(p);
    char *value = NULL;
    int end, at = s && k ? findsection(&l, s, &end) : -1;
    int line = at < 0 ? -1 : findkey(&l, at + 1, end, k);
    if (line >= 0) {
        const char *eq = strchr(l.line[line], '=');
        value = trimmed(eq + 1, strlen(eq + 1));
    }
    int n = widen(value ? value : d ? d : "", ret, size);
    free(value); release(&l); free(s); free(k); free(d); free(p);
    return n;
}

int64_t WritePrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *value,
                                   const uint16_t *path)
{
    char *s = narrow(section), *k = narrow(key), *v = narrow(value), *p = unixpath(path);
    if (!s || !p) { free(s); free(k); free(v); free(p); return 0; }
    lines l = load(p);
    int end, at = findsection(&l, s, &end);
    /* Lines [cut, cutend) are dropped; extra, if any, is put in at insert. */
    int cut = 0, cutend = 0, insert = -1;
    char *extra = NULL;
    if (!k) { if (at >= 0) { cut = at; cutend = end; } }
    else {
        int line = at < 0 ? -1 : findkey(&l, at + 1, end, k);
        if (v) {
            extra = malloc(strlen(k) + strlen(v) + 2);
            sprintf(extra, "%s=%s", k, v);
        }
        if (line >= 0) { cut = line; cutend = line + 1; if (extra) insert = line; }
        else if (extra && at >= 0) {
            insert = end;
            while (insert > at + 1 && l.line[insert - 1][0] == 0) insert--;
        }
    }
    int change = cut < cutend || extra;
    FILE *f = change ? fopen(p, "wb") : NULL;
    int ok = !change || f;
    if (f) {
        for (int i = 0; i <= l.count; i++) {
            if (i == insert) fprintf(f, "%s\r\n", extra);
            if (i < l.count && (i < cut || i >= cutend)) fprintf(f, "%s\r\n", l.line[i]);
        }
        if (extra && insert < 0) fprintf(f, "[%s]\r\n%s\r\n", s, extra);
        fclose(f);
    }
    free(extra); release(&l); free(s); free(k); free(v); free(p);
    return ok;
}
