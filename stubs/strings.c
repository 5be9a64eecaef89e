/* Stand-in for ATL's CString and CStringArray, AutoCAD's AcString and the CRT's wide string
   functions. A CString is a 4-byte slot with a handle into the string table below; an AcString
   is 8 bytes with its handle at +4; a CStringArray keeps its count at +8, its capacity at +12
   and its CString slots at +16. */
#include <stdlib.h>
#include <string.h>
#include "stubs.h"

static wch **table;
static int32_t table_size;
static wch empty_text[1];

size_t wlen(const wch *text)
{
    size_t length = 0;
    while (text[length] != 0)
        length++;
    return length;
}

wch *wdup(const wch *text)
{
    size_t size = (wlen(text) + 1) * sizeof(wch);
    wch *copy = malloc(size);
    memcpy(copy, text, size);
    return copy;
}

int wcmp(const wch *left, const wch *right)
{
    while (*left != 0 && *left == *right) {
        left++;
        right++;
    }
    return (int)*left - (int)*right;
}

char *to_utf8(const wch *text)
{
    char *result = malloc(wlen(text) * 3 + 1), *out = result;
    for (; *text != 0; text++) {
        uint32_t code = *text;
        if (code >= 0xD800 && code < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000) {
            code = 0x10000 + ((code - 0xD800) << 10) + (text[1] - 0xDC00);
            text++;
        }
        if (code < 0x80) {
            *out++ = (char)code;
        } else if (code < 0x800) {
            *out++ = (char)(0xC0 | code >> 6);
            *out++ = (char)(0x80 | (code & 0x3F));
        } else if (code < 0x10000) {
            *out++ = (char)(0xE0 | code >> 12);
            *out++ = (char)(0x80 | (code >> 6 & 0x3F));
            *out++ = (char)(0x80 | (code & 0x3F));
        } else {
            *out++ = (char)(0xF0 | code >> 18);
            *out++ = (char)(0x80 | (code >> 12 & 0x3F));
            *out++ = (char)(0x80 | (code >> 6 & 0x3F));
            *out++ = (char)(0x80 | (code & 0x3F));
        }
    }
    *out = 0;
    return result;
}

wch *from_utf8(const char *text)
{
    wch *result = malloc((strlen(text) + 1) * sizeof(wch)), *out = result;
    const unsigned char *in = (const unsigned char *)text;
    while (*in != 0) {
        uint32_t code = *in++;
        int more = code >= 0xF0 ? 3 : code >= 0xE0 ? 2 : code >= 0xC0 ? 1 : 0;
        code &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        for (; more > 0 && (*in & 0xC0) == 0x80; more--)
            code = code << 6 | (*in++ & 0x3F);
        if (code >= 0x10000) {
            *out++ = (wch)(0xD800 + ((code - 0x10000) >> 10));
            *out++ = (wch)(0xDC00 + ((code - 0x10000) & 0x3FF));
        } else {
            *out++ = (wch)code;
        }
    }
    *out = 0;
    return result;
}

/* Copies UTF-8 text into a caller's UTF-16 buffer of `size` characters. */
void wcopy_out(const char *text, wch *buffer, int size)
{
    wch *converted = from_utf8(text != NULL ? text : "");
    size_t length = wlen(converted);
    if (size <= 0)
        length = 0;
    else if (length >= (size_t)size)
        length = (size_t)size - 1;
    memcpy(buffer, converted, length * sizeof(wch));
    if (size > 0)
        buffer[length] = 0;
    free(converted);
}

const wch *string_text(const int32_t *slot)
{
    return *slot > 0 && *slot < table_size && table[*slot] != NULL ? table[*slot] : empty_text;
}

void string_set(int32_t *slot, const wch *text)
{
    wch *copy = wdup(text != NULL ? text : empty_text);
    if (*slot > 0 && *slot < table_size && table[*slot] != NULL) {
        free(table[*slot]);
        table[*slot] = copy;
        return;
    }
    int32_t handle = 1;
    while (handle < table_size && table[handle] != NULL)
        handle++;
    if (handle >= table_size) {
        int32_t size = table_size == 0 ? 64 : table_size * 2;
        table = realloc(table, (size_t)size * sizeof(wch *));
        memset(table + table_size, 0, (size_t)(size - table_size) * sizeof(wch *));
        table_size = size;
    }
    table[handle] = copy;
    *slot = handle;
}

static void string_free(int32_t *slot)
{
    if (*slot > 0 && *slot < table_size) {
        free(table[*slot]);
        table[*slot] = NULL;
    }
    *slot = 0;
}

int32_t *StringConstruct(int32_t *slot)
{
    *slot = 0;
    return slot;
}

int32_t *StringConstructText(int32_t *slot, const wch *text)
{
    *slot = 0;
    string_set(slot, text);
    return slot;
}

void StringDestruct(int32_t *slot)
{
    string_free(slot);
}

void StringEmpty(int32_t *slot)
{
    string_free(slot);
}

int32_t *StringAssign(int32_t *slot, const int32_t *source)
{
    if (slot != source)
        string_set(slot, string_text(source));
    return slot;
}

int32_t *StringAssignText(int32_t *slot, const wch *text)
{
    string_set(slot, text);
    return slot;
}

int32_t *StringAppend(int32_t *slot, const int32_t *source)
{
    const wch *left = string_text(slot), *right = string_text(source);
    size_t length = wlen(left), more = wlen(right);
    wch *joined = malloc((length + more + 1) * sizeof(wch));
    memcpy(joined, left, length * sizeof(wch));
    memcpy(joined + length, right, (more + 1) * sizeof(wch));
    string_set(slot, joined);
    free(joined);
    return slot;
}

const wch *StringGetString(const int32_t *slot)
{
    return string_text(slot);
}

uint8_t StringIsEmpty(const int32_t *slot)
{
    return string_text(slot)[0] == 0;
}

int32_t StringGetLength(const int32_t *slot)
{
    return (int32_t)wlen(string_text(slot));
}

int32_t StringCompare(const int32_t *slot, const wch *text)
{
    return wcmp(string_text(slot), text);
}

wch *StringGetBuffer(int32_t *slot, int32_t minimum)
{
    const wch *text = string_text(slot);
    size_t length = wlen(text), size = (size_t)minimum > length ? (size_t)minimum : length;
    wch *buffer = calloc(size + 1, sizeof(wch));
    memcpy(buffer, text, length * sizeof(wch));
    if (*slot == 0)
        string_set(slot, empty_text);
    free(table[*slot]);
    table[*slot] = buffer;
    return buffer;
}

void StringReleaseBuffer(int32_t *slot, int32_t length)
{
    if (length >= 0 && *slot != 0)
        table[*slot][length] = 0;
}

void *AcStringConstruct(void *text)
{
    memset(text, 0, 8);
    return text;
}

void AcStringDestruct(void *text)
{
    string_free((int32_t *)((char *)text + 4));
}

void *AcStringAssign(void *text, const void *source)
{
    if (text != source)
        string_set((int32_t *)((char *)text + 4), string_text((const int32_t *)((const char *)source + 4)));
    return text;
}

void *AcStringAssignText(void *text, const wch *source)
{
    string_set((int32_t *)((char *)text + 4), source);
    return text;
}

const wch *AcStringGetPointer(const void *text)
{
    return string_text((const int32_t *)((const char *)text + 4));
}

void *StringArrayConstruct(void *array)
{
    memset(array, 0, 24);
    return array;
}

void StringArrayDestruct(void *array)
{
    int32_t count = *(int32_t *)((char *)array + 8);
    int32_t *slots = *(int32_t **)((char *)array + 16);
    for (int32_t index = 0; index < count; index++)
        string_free(&slots[index]);
    free(slots);
    memset(array, 0, 24);
}

void StringArraySetAtGrow(void *array, int32_t index, const wch *text)
{
    int32_t *count = (int32_t *)((char *)array + 8), *capacity = (int32_t *)((char *)array + 12);
    int32_t **slots = (int32_t **)((char *)array + 16);
    if (index >= *capacity) {
        int32_t size = index + 1 > *capacity * 2 ? index + 1 : *capacity * 2;
        *slots = realloc(*slots, (size_t)size * sizeof(int32_t));
        memset(*slots + *capacity, 0, (size_t)(size - *capacity) * sizeof(int32_t));
        *capacity = size;
    }
    if (index >= *count)
        *count = index + 1;
    string_set(&(*slots)[index], text);
}

int32_t lstrcmpW(const wch *left, const wch *right)
{
    int difference = wcmp(left, right);
    return difference < 0 ? -1 : difference > 0;
}

wch *lstrcpyW(wch *target, const wch *source)
{
    memmove(target, source, (wlen(source) + 1) * sizeof(wch));
    return target;
}

int32_t lstrlenW(const wch *text)
{
    return text == NULL ? 0 : (int32_t)wlen(text);
}

int32_t _wtol(const wch *text)
{
    char *narrow = to_utf8(text);
    int32_t value = (int32_t)strtol(narrow, NULL, 10);
    free(narrow);
    return value;
}

static int is_delimiter(wch character, const wch *delimiters)
{
    for (; *delimiters != 0; delimiters++)
        if (*delimiters == character)
            return 1;
    return 0;
}

wch *wcstok_s(wch *text, const wch *delimiters, wch **context)
{
    wch *start = text != NULL ? text : *context;
    while (*start != 0 && is_delimiter(*start, delimiters))
        start++;
    if (*start == 0) {
        *context = start;
        return NULL;
    }
    wch *end = start;
    while (*end != 0 && !is_delimiter(*end, delimiters))
        end++;
    if (*end != 0)
        *end++ = 0;
    *context = end;
    return start;
}
