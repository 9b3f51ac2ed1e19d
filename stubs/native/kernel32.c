/* Stand-in for kernel32's profile-string calls on Linux: GetPrivateProfileString and
   WritePrivateProfileString on an ini file, strings as UTF-8 (Mono's marshalling without CharSet.Unicode). */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

struct hit { const char *sec, *end, *last, *key, *keyend, *vb, *ve; };

static char *load(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    rewind(f);
    char *s = malloc(n + 1);
    s[fread(s, 1, n, f)] = 0;
    fclose(f);
    return s;
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b))
        (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1]))
        (*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(e - b) == n && strncasecmp(b, name, n) == 0;
}

/* Finds the section (header line to the next header), the end of its last non-blank line and the key's line. */
static void scan(const char *s, const char *section, const char *key, struct hit *h)
{
    int in = 0;
    memset(h, 0, sizeof *h);
    for (const char *l = s; *l;)
    {
        const char *nl = strchr(l, '\n'), *next = nl ? nl + 1 : l + strlen(l);
        const char *b = l, *e = nl ? nl : next;
        trim(&b, &e);
        if (b < e && *b == '[')
        {
            const char *nb = b + 1, *ne = memchr(b, ']', e - b);
            if (!ne)
                ne = e;
            trim(&nb, &ne);
            in = !h->sec && same(nb, ne, section);
            if (in)
                h->sec = l, h->last = next;
        }
        else if (in && b < e)
        {
            const char *eq = memchr(b, '=', e - b), *kb = b, *ke = eq;
            h->last = next;
            if (key && eq && !h->key && (trim(&kb, &ke), same(kb, ke, key)))
            {
                h->key = l, h->keyend = next, h->vb = eq + 1, h->ve = e;
                trim(&h->vb, &h->ve);
            }
        }
        if (in)
            h->end = next;
        l = next;
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *path)
{
    char *s = load(path);
    const char *b = def ? def : "", *e = b + strlen(b);
    struct hit h;
    if (s && section && key && (scan(s, section, key, &h), h.key))
        b = h.vb, e = h.ve;
    trim(&b, &e);
    if (e - b >= 2 && (*b == '"' || *b == '\'') && e[-1] == *b)
        b++, e--;
    int n = 0;
    if (size > 0)
    {
        n = e - b < size ? e - b : size - 1;
        while (n > 0 && n < e - b && (b[n] & 0xC0) == 0x80)
            n--;
        memcpy(buf, b, n);
        buf[n] = 0;
    }
    free(s);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section)
        return 0;
    char *s = load(path);
    if (!s && (!key || !value))
        return 1;
    if (!s)
        s = calloc(1, 1);
    struct hit h;
    scan(s, section, key, &h);
    const char *cut = NULL, *resume = NULL;
    char *ins = malloc(strlen(section) + (key ? strlen(key) : 0) + (value ? strlen(value) : 0) + 8), *p = ins;
    *ins = 0;
    if (!key)
        cut = h.sec, resume = h.end;
    else if (!value)
        cut = h.key, resume = h.keyend;
    else
    {
        if (h.key)
            cut = h.key, resume = h.keyend;
        else
            cut = resume = h.sec ? h.last : s + strlen(s);
        if (!h.sec)
            p += sprintf(p, "[%s]\r\n", section);
        sprintf(p, "%s=%s\r\n", key, value);
    }
    long ok = 1;
    if (cut)
    {
        FILE *f = fopen(path, "wb");
        if ((ok = f != NULL))
        {
            fwrite(s, 1, cut - s, f);
            if (*ins && cut > s && cut[-1] != '\n')
                fputs("\r\n", f);
            fputs(ins, f);
            fputs(resume, f);
            fclose(f);
        }
    }
    free(ins);
    free(s);
    return ok;
}
