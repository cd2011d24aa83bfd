/*
 * Стенд-ин для PathCompactPathEx из Windows shlwapi.dll под Mono (Linux): его вызывает
 * StringUtils.getCompactPath через DllImport("shlwapi.dll", CharSet = CharSet.Auto).
 * Mono передаёт строки CharSet.Auto на Linux как UTF-8, StringBuilder - как буфер char,
 * bool - как 4-байтовое целое. cchMax считается в символах (не байтах) вместе с завершающим
 * нулём; символ UTF-8 никогда не режется; результат не длиннее 260 байт (StringBuilder(260)).
 * Сборка: gcc -shared -fPIC -O2 -o libshlwapi.so stubs/shlwapi/shlwapi.c
 */
#include <string.h>

#define ELLIPSIS "..."
#define ELLIPSIS_LEN 3
#define MAX_OUT_BYTES 260 /* MAX_PATH - 1 */

/* Число символов UTF-8 (байты продолжения 10xxxxxx не считаются). */
static size_t charCount(const char *s, size_t bytes)
{
    size_t n = 0;
    for (size_t i = 0; i < bytes; i++)
        if (((unsigned char)s[i] & 0xC0) != 0x80)
            n++;
    return n;
}

/* Длина в байтах первых nChars символов s (не больше bytes). */
static size_t charBytes(const char *s, size_t bytes, size_t nChars)
{
    size_t i = 0;
    while (i < bytes && nChars > 0) {
        i++;
        while (i < bytes && ((unsigned char)s[i] & 0xC0) == 0x80)
            i++;
        nChars--;
    }
    return i;
}

/* Пишет в dst (если не NULL) строку не длиннее limit символов; возвращает её длину в байтах. */
static size_t put(char *dst, size_t at, const char *src, size_t bytes)
{
    if (dst != NULL)
        memmove(dst + at, src, bytes);
    return at + bytes;
}

static size_t compact(char *dst, const char *src, size_t srcBytes, size_t limit)
{
    if (charCount(src, srcBytes) <= limit)
        return put(dst, 0, src, srcBytes);
    if (limit <= ELLIPSIS_LEN)
        return put(dst, 0, ELLIPSIS, limit);

    /* хвост: последний разделитель и имя файла */
    const char *tail = src;
    for (const char *c = src; *c; c++)
        if (*c == '/' || *c == '\\')
            tail = c;
    size_t tailBytes = srcBytes - (size_t)(tail - src);
    size_t tailChars = charCount(tail, tailBytes);
    size_t n;

    if (tail != src && ELLIPSIS_LEN + tailChars <= limit) {
        /* начало пути + "..." + "/имя" */
        n = put(dst, 0, src, charBytes(src, srcBytes, limit - ELLIPSIS_LEN - tailChars));
        n = put(dst, n, ELLIPSIS, ELLIPSIS_LEN);
        return put(dst, n, tail, tailBytes);
    }
    /* имя не помещается: его начало + "..." */
    const char *name = (*tail == '/' || *tail == '\\') ? tail + 1 : tail;
    n = put(dst, 0, name, charBytes(name, strlen(name), limit - ELLIPSIS_LEN));
    return put(dst, n, ELLIPSIS, ELLIPSIS_LEN);
}

int PathCompactPathEx(char *pszOut, const char *pszSrc, unsigned int cchMax, unsigned int dwFlags)
{
    (void)dwFlags;
    if (pszOut == NULL || pszSrc == NULL || cchMax == 0)
        return 0;

    size_t srcBytes = strlen(pszSrc);
    size_t limit = cchMax - 1;
    /* буфер StringBuilder(260) у Mono - 261 байт: многобайтовые символы не должны его переполнить */
    while (limit > 0 && compact(NULL, pszSrc, srcBytes, limit) > MAX_OUT_BYTES)
        limit--;
    pszOut[compact(pszOut, pszSrc, srcBytes, limit)] = '\0';
    return 1;
}
