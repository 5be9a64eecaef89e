/* Stand-in for the file functions of Win32, the Shell's path functions and MFC's CFile status
   and CStdioFile. Paths are UTF-16 and are used as they are on this machine (both '/' and '\\'
   separate folders). A CFileStatus holds the times of creation, modification and access at +0,
   +8 and +16 in nanoseconds, and the size at +24. A CStdioFile keeps its file handle at +4
   (-1, CFile::hFileNull, when closed). */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include "stubs.h"

#define MODE_NO_TRUNCATE 0x2000

static FILE **files;
static int32_t file_count;

static int is_separator(wch character)
{
    return character == '/' || character == '\\';
}

int32_t PathFileExistsW(const wch *path)
{
    char *narrow = to_utf8(path);
    struct stat status;
    int exists = stat(narrow, &status) == 0;
    free(narrow);
    return exists;
}

int32_t PathAppendW(wch *path, const wch *more)
{
    size_t length = wlen(path);
    while (is_separator(*more))
        more++;
    if (length > 0 && !is_separator(path[length - 1]) && *more != 0)
        path[length++] = '/';
    memmove(path + length, more, (wlen(more) + 1) * sizeof(wch));
    return 1;
}

int32_t PathRemoveFileSpecW(wch *path)
{
    size_t length = wlen(path);
    while (length > 0 && !is_separator(path[length - 1]))
        length--;
    if (length == 0)
        return 0;
    path[length > 1 ? length - 1 : length] = 0;
    return 1;
}

static int make_folders(char *path)
{
    for (char *cursor = path + 1; *cursor != 0; cursor++) {
        if (*cursor == '/' || *cursor == '\\') {
            char saved = *cursor;
            *cursor = 0;
            mkdir(path, 0777);
            *cursor = saved;
        }
    }
    return mkdir(path, 0777) == 0 || errno == EEXIST ? 0 : errno;
}

int32_t SHCreateDirectoryExW(void *hwnd, const wch *path, void *attributes)
{
    char *narrow = to_utf8(path);
    struct stat status;
    int32_t result = stat(narrow, &status) == 0 ? 183 : make_folders(narrow);
    free(narrow);
    return result;
}

/* Copies the file and its modification time, as Windows does. */
int copy_file(const char *source, const char *target)
{
    struct stat status;
    int input = open(source, O_RDONLY);
    if (input < 0 || fstat(input, &status) != 0) {
        if (input >= 0)
            close(input);
        return 0;
    }
    int output = open(target, O_WRONLY | O_CREAT | O_TRUNC, 0666), ok = output >= 0;
    char buffer[65536];
    ssize_t count;
    while (ok && (count = read(input, buffer, sizeof buffer)) > 0)
        ok = write(output, buffer, (size_t)count) == count;
    close(input);
    if (output >= 0) {
        struct timespec times[2] = { status.st_atim, status.st_mtim };
        ok = futimens(output, times) == 0 && close(output) == 0 && ok;
    }
    return ok;
}

int32_t CopyFileW(const wch *source, const wch *target, int32_t fail_if_exists)
{
    if (fail_if_exists && PathFileExistsW(target))
        return 0;
    char *from = to_utf8(source), *to = to_utf8(target);
    int ok = copy_file(from, to);
    free(from);
    free(to);
    return ok;
}

int32_t DeleteFileW(const wch *path)
{
    char *narrow = to_utf8(path);
    int ok = unlink(narrow) == 0;
    free(narrow);
    return ok;
}

uint8_t FileGetStatus(const wch *path, int64_t *file_status)
{
    char *narrow = to_utf8(path);
    struct stat status;
    int ok = stat(narrow, &status) == 0 && S_ISREG(status.st_mode);
    free(narrow);
    if (!ok)
        return 0;
    file_status[0] = (int64_t)status.st_ctim.tv_sec * 1000000000 + status.st_ctim.tv_nsec;
    file_status[1] = (int64_t)status.st_mtim.tv_sec * 1000000000 + status.st_mtim.tv_nsec;
    file_status[2] = (int64_t)status.st_atim.tv_sec * 1000000000 + status.st_atim.tv_nsec;
    file_status[3] = (int64_t)status.st_size;
    return 1;
}

void *StdioFileConstruct(void *file)
{
    *(int32_t *)file = 0;
    *(int32_t *)((char *)file + 4) = -1;
    return file;
}

int32_t StdioFileOpen(void *file, const wch *path, uint32_t flags, void *exception)
{
    char *narrow = to_utf8(path);
    FILE *stream = fopen(narrow, flags & MODE_NO_TRUNCATE ? "a" : "w");
    free(narrow);
    if (stream == NULL)
        return 0;
    int32_t handle = 0;
    while (handle < file_count && files[handle] != NULL)
        handle++;
    if (handle == file_count) {
        files = realloc(files, (size_t)(file_count + 1) * sizeof(FILE *));
        file_count++;
    }
    files[handle] = stream;
    *(int32_t *)((char *)file + 4) = handle;
    return 1;
}

void StdioFileWriteString(void *file, const wch *text)
{
    int32_t handle = *(int32_t *)((char *)file + 4);
    if (handle < 0 || handle >= file_count || files[handle] == NULL)
        return;
    char *narrow = to_utf8(text);
    fputs(narrow, files[handle]);
    fflush(files[handle]);
    free(narrow);
}

void StdioFileClose(void *file)
{
    int32_t handle = *(int32_t *)((char *)file + 4);
    if (handle >= 0 && handle < file_count && files[handle] != NULL) {
        fclose(files[handle]);
        files[handle] = NULL;
    }
    *(int32_t *)((char *)file + 4) = -1;
}

void StdioFileDestruct(void *file)
{
    StdioFileClose(file);
}

uint32_t GetFullPathNameW(const wch *path, uint32_t size, wch *buffer, wch **file_part)
{
    char *narrow = to_utf8(path), folder[4096] = "";
    if (*narrow != '/' && getcwd(folder, sizeof folder - 1) != NULL)
        strcat(folder, "/");
    char *full = malloc(strlen(folder) + strlen(narrow) + 1);
    strcat(strcpy(full, folder), narrow);
    wcopy_out(full, buffer, (int)size);
    uint32_t length = (uint32_t)strlen(full);
    free(narrow);
    free(full);
    if (file_part != NULL)
        *file_part = NULL;
    return length;
}
