/* Stand-in for Autodesk SyncServices, the Autodesk 360 sync folder. The root folder is a local
   folder (setting SYNCSERVICES_ROOT) and the cloud a second folder (SYNCSERVICES_CLOUD). SyncNow
   copies the newer file each way between them; a file that was in both after the last sync and
   is gone from one side is deleted from the other (the list of those files is kept in
   .syncservices in the root folder). IsConnected: the cloud folder exists. Quota: bytes from
   SYNCSERVICES_QUOTA (5 GiB when unset), used: the size of the cloud folder. Status: up to date
   after a sync, error when one failed. The service runs once started. */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include "stubs.h"

#define STATE_FILE ".syncservices"

enum { STATUS_UNKNOWN, STATUS_UP_TO_DATE, STATUS_SYNCING, STATUS_ERROR };

typedef struct {
    char **items;
    size_t count;
} list_t;

int copy_file(const char *source, const char *target);
int32_t SHCreateDirectoryExW(void *hwnd, const wch *path, void *attributes);

static char manager, service;
static int running;
static int32_t status;

void *GetSyncManager(void)
{
    return &manager;
}

void *SyncManagerGetService(void *sync_manager)
{
    return &service;
}

uint8_t SyncServiceIsRunning(void *sync_service)
{
    return (uint8_t)running;
}

uint8_t SyncServiceStart(void *sync_service)
{
    running = 1;
    return 1;
}

static const char *setting(const char *name)
{
    const char *value = getenv(name);
    return value != NULL ? value : "";
}

int32_t SyncManagerGetRootFolder(void *sync_manager, wch *buffer, int32_t size)
{
    wcopy_out(setting("SYNCSERVICES_ROOT"), buffer, size);
    return (int32_t)wlen(buffer);
}

static int is_folder(const char *path)
{
    struct stat status;
    return *path != 0 && stat(path, &status) == 0 && S_ISDIR(status.st_mode);
}

uint8_t SyncManagerIsConnected(void *sync_manager)
{
    return (uint8_t)is_folder(setting("SYNCSERVICES_CLOUD"));
}

/* The folders below the root folder are the synced ones. */
uint8_t SyncManagerIsFolderSynced(void *sync_manager, const wch *path, uint8_t *shared)
{
    const char *root = setting("SYNCSERVICES_ROOT");
    char *narrow = to_utf8(path);
    size_t length = strlen(root);
    while (length > 1 && root[length - 1] == '/')
        length--;
    int synced = length > 0 && strncmp(narrow, root, length) == 0 && (narrow[length] == 0 || narrow[length] == '/');
    free(narrow);
    return (uint8_t)synced;
}

static void list_add(list_t *list, const char *item)
{
    list->items = realloc(list->items, (list->count + 1) * sizeof(char *));
    list->items[list->count++] = strdup(item);
}

static int list_has(const list_t *list, const char *item)
{
    for (size_t index = 0; index < list->count; index++)
        if (strcmp(list->items[index], item) == 0)
            return 1;
    return 0;
}

static void list_free(list_t *list)
{
    for (size_t index = 0; index < list->count; index++)
        free(list->items[index]);
    free(list->items);
    list->items = NULL;
    list->count = 0;
}

static char *join(const char *folder, const char *name)
{
    char *path = malloc(strlen(folder) + strlen(name) + 2);
    sprintf(path, "%s/%s", folder, name);
    return path;
}

/* The files below `folder`, as paths relative to `base`; returns their total size. */
static long long collect(const char *base, const char *relative, list_t *list)
{
    char *folder = *relative != 0 ? join(base, relative) : strdup(base);
    DIR *directory = opendir(folder);
    struct dirent *entry;
    long long size = 0;
    while (directory != NULL && (entry = readdir(directory)) != NULL) {
        if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0 || strcmp(entry->d_name, STATE_FILE) == 0)
            continue;
        char *name = *relative != 0 ? join(relative, entry->d_name) : strdup(entry->d_name);
        char *path = join(base, name);
        struct stat status;
        if (stat(path, &status) != 0) {
            /* gone while listed */
        } else if (S_ISDIR(status.st_mode)) {
            size += collect(base, name, list);
        } else {
            size += status.st_size;
            if (list != NULL)
                list_add(list, name);
        }
        free(path);
        free(name);
    }
    if (directory != NULL)
        closedir(directory);
    free(folder);
    return size;
}

uint8_t SyncManagerGetQuota(void *sync_manager, int64_t *quota, int64_t *used)
{
    const char *limit = setting("SYNCSERVICES_QUOTA");
    *quota = *limit != 0 ? strtoll(limit, NULL, 10) : 5LL << 30;
    *used = collect(setting("SYNCSERVICES_CLOUD"), "", NULL);
    return 1;
}

static int copy_into(const char *from_base, const char *to_base, const char *name)
{
    char *source = join(from_base, name), *target = join(to_base, name);
    char *slash = strrchr(target, '/');
    *slash = 0;
    wch *folder = from_utf8(target);
    SHCreateDirectoryExW(NULL, folder, NULL);
    free(folder);
    *slash = '/';
    int ok = copy_file(source, target);
    free(source);
    free(target);
    return ok;
}

static int remove_from(const char *base, const char *name)
{
    char *path = join(base, name);
    int ok = unlink(path) == 0;
    free(path);
    return ok;
}

static void read_state(const char *root, list_t *state)
{
    char *path = join(root, STATE_FILE), line[4096];
    FILE *file = fopen(path, "r");
    while (file != NULL && fgets(line, sizeof line, file) != NULL) {
        line[strcspn(line, "\n")] = 0;
        if (*line != 0)
            list_add(state, line);
    }
    if (file != NULL)
        fclose(file);
    free(path);
}

static int write_state(const char *root, const char *cloud)
{
    list_t present = { 0 }, remote = { 0 };
    collect(root, "", &present);
    collect(cloud, "", &remote);
    char *path = join(root, STATE_FILE);
    FILE *file = fopen(path, "w");
    for (size_t index = 0; file != NULL && index < present.count; index++)
        if (list_has(&remote, present.items[index]))
            fprintf(file, "%s\n", present.items[index]);
    int ok = file != NULL && fclose(file) == 0;
    free(path);
    list_free(&present);
    list_free(&remote);
    return ok;
}

static long long modified(const char *base, const char *name)
{
    char *path = join(base, name);
    struct stat status;
    long long time = stat(path, &status) == 0 ? (long long)status.st_mtim.tv_sec * 1000000000 + status.st_mtim.tv_nsec : 0;
    free(path);
    return time;
}

uint8_t SyncManagerSyncNow(void *sync_manager)
{
    const char *root = setting("SYNCSERVICES_ROOT"), *cloud = setting("SYNCSERVICES_CLOUD");
    if (!running)
        return 0;
    if (!is_folder(root) || !is_folder(cloud)) {
        status = STATUS_ERROR;
        return 0;
    }
    status = STATUS_SYNCING;
    list_t state = { 0 }, local = { 0 }, remote = { 0 };
    read_state(root, &state);
    collect(root, "", &local);
    collect(cloud, "", &remote);
    int ok = 1;
    for (size_t index = 0; index < local.count; index++) {
        const char *name = local.items[index];
        if (list_has(&remote, name)) {
            long long here = modified(root, name), there = modified(cloud, name);
            if (here != there)
                ok &= here > there ? copy_into(root, cloud, name) : copy_into(cloud, root, name);
        } else {
            ok &= list_has(&state, name) ? remove_from(root, name) : copy_into(root, cloud, name);
        }
    }
    for (size_t index = 0; index < remote.count; index++) {
        const char *name = remote.items[index];
        if (!list_has(&local, name))
            ok &= list_has(&state, name) ? remove_from(cloud, name) : copy_into(cloud, root, name);
    }
    ok &= write_state(root, cloud);
    list_free(&state);
    list_free(&local);
    list_free(&remote);
    status = ok ? STATUS_UP_TO_DATE : STATUS_ERROR;
    return (uint8_t)ok;
}

uint8_t SyncManagerGetStatus(void *sync_manager, const wch *folder, int32_t *synchronization_status)
{
    *synchronization_status = status;
    return 1;
}
