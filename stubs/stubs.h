/* Shared declarations of the stand-ins for ATL/MFC/Win32/CRT and Autodesk's libraries that
   AcSettingSync calls. Strings are UTF-16 (the program's char), not the C library's wchar_t. */
#ifndef STUBS_H
#define STUBS_H

#include <stdint.h>
#include <stddef.h>

typedef uint16_t wch;

size_t wlen(const wch *text);
wch *wdup(const wch *text);
int wcmp(const wch *left, const wch *right);
char *to_utf8(const wch *text);
wch *from_utf8(const char *text);
void wcopy_out(const char *text, wch *buffer, int size);

/* CString: a 4-byte slot holding a handle into the string table (0 = empty). */
const wch *string_text(const int32_t *slot);
void string_set(int32_t *slot, const wch *text);

int32_t SendMessageW(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam);
int32_t PostMessageW(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam);

#endif
