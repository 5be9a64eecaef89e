/* Stand-in for the parts of Win32, the CRT and MFC that AcSettingSync calls: memory, encoded
   pointers, the command line, COM start-up, the window table with one thread's message queue
   and timers, and MFC's CWinApp/CFrameWnd. A window is created with the procedure that handles
   its messages (for an MFC window, the object comes along); a CWnd keeps its HWND at +0.
   HWNDs are small numbers. A MSG is { HWND at +0, message at +8, wParam at +12, lParam at +16,
   time at +20 }. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "stubs.h"

#define WM_CREATE 0x0001
#define WM_DESTROY 0x0002
#define WM_CLOSE 0x0010
#define WM_QUIT 0x0012
#define WM_TIMER 0x0113

typedef int32_t (*window_procedure)(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam);

typedef struct {
    void *hwnd;
    uint32_t message, wparam;
    int32_t lparam;
    uint32_t time;
} message_t;

typedef struct {
    int alive;
    wch *class_name;
    window_procedure procedure;
    void *object;
    uint32_t message, wparam;
    int32_t lparam;
} window_t;

typedef struct {
    intptr_t hwnd;
    uint32_t id, elapse;
    uint64_t due;
} timer_t_;

static window_t *windows;
static intptr_t window_count;
static message_t *queue;
static size_t queue_head, queue_tail, queue_size;
static timer_t_ *timers;
static size_t timer_count;
static wch *command_line;
static void *application, *main_window;
static int32_t quit_code;

void *new(uint32_t size)
{
    return malloc(size != 0 ? size : 1);
}

void delete(void *pointer)
{
    free(pointer);
}

void FreeMemory(void *pointer)
{
    free(pointer);
}

void *AcHeapAlloc(uint32_t size)
{
    return malloc(size != 0 ? size : 1);
}

void AcHeapFree(void *pointer)
{
    free(pointer);
}

void *EncodePointer(void *pointer)
{
    return pointer;
}

void *DecodePointer(void *pointer)
{
    return pointer;
}

void *_encoded_null(void)
{
    return EncodePointer(NULL);
}

static uint64_t now_ms(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (uint64_t)now.tv_sec * 1000 + (uint64_t)now.tv_nsec / 1000000;
}

uint32_t GetTickCount(void)
{
    return (uint32_t)now_ms();
}

int32_t CoInitialize(void *reserved)
{
    return 0;
}

void CoUninitialize(void)
{
}

/* Hosts set the line that GetCommandLineW returns; without one it is this process's own. */
void SetCommandLineW(const wch *line)
{
    free(command_line);
    command_line = wdup(line);
}

const wch *GetCommandLineW(void)
{
    if (command_line == NULL) {
        char line[8192];
        size_t length = 0;
        FILE *file = fopen("/proc/self/cmdline", "rb");
        if (file != NULL) {
            length = fread(line, 1, sizeof line - 1, file);
            fclose(file);
        }
        for (size_t index = 0; index < length; index++)
            if (line[index] == 0)
                line[index] = ' ';
        line[length] = 0;
        command_line = from_utf8(line);
    }
    return command_line;
}

static window_t *find_window(intptr_t hwnd)
{
    return hwnd > 0 && hwnd <= window_count && windows[hwnd - 1].alive ? &windows[hwnd - 1] : NULL;
}

int32_t IsWindow(intptr_t hwnd)
{
    return find_window(hwnd) != NULL;
}

/* The stand-in's RegisterClass and CreateWindow in one: the window gets WM_CREATE. */
intptr_t CreateWindowW(const wch *class_name, window_procedure procedure, void *object)
{
    windows = realloc(windows, (size_t)(window_count + 1) * sizeof(window_t));
    window_t *window = &windows[window_count++];
    memset(window, 0, sizeof *window);
    window->alive = 1;
    window->class_name = wdup(class_name);
    window->procedure = procedure;
    window->object = object;
    intptr_t hwnd = window_count;
    if (SendMessageW(hwnd, WM_CREATE, 0, 0) == -1) {
        windows[hwnd - 1].alive = 0;
        return 0;
    }
    return hwnd;
}

intptr_t FindWindowW(const wch *class_name, const wch *window_name)
{
    for (intptr_t index = window_count; index > 0; index--)
        if (windows[index - 1].alive && wcmp(windows[index - 1].class_name, class_name) == 0)
            return index;
    return 0;
}

int32_t SendMessageW(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam)
{
    window_t *window = find_window(hwnd);
    if (window == NULL)
        return 0;
    uint32_t saved_message = window->message, saved_wparam = window->wparam;
    int32_t saved_lparam = window->lparam;
    window->message = message;
    window->wparam = wparam;
    window->lparam = lparam;
    int32_t result = window->procedure(hwnd, message, wparam, lparam);
    window = &windows[hwnd - 1];
    window->message = saved_message;
    window->wparam = saved_wparam;
    window->lparam = saved_lparam;
    return result;
}

int32_t PostMessageW(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam)
{
    if (hwnd != 0 && find_window(hwnd) == NULL)
        return 0;
    if (queue_tail == queue_size) {
        if (queue_head > 0) {
            memmove(queue, queue + queue_head, (queue_tail - queue_head) * sizeof(message_t));
            queue_tail -= queue_head;
            queue_head = 0;
        }
        if (queue_tail == queue_size) {
            queue_size = queue_size == 0 ? 64 : queue_size * 2;
            queue = realloc(queue, queue_size * sizeof(message_t));
        }
    }
    message_t *entry = &queue[queue_tail++];
    entry->hwnd = (void *)hwnd;
    entry->message = message;
    entry->wparam = wparam;
    entry->lparam = lparam;
    entry->time = GetTickCount();
    return 1;
}

void PostQuitMessage(int32_t code)
{
    PostMessageW(0, WM_QUIT, (uint32_t)code, 0);
}

uint32_t SetTimer(intptr_t hwnd, uint32_t id, uint32_t elapse, void *procedure)
{
    timers = realloc(timers, (timer_count + 1) * sizeof(timer_t_));
    timers[timer_count].hwnd = hwnd;
    timers[timer_count].id = id;
    timers[timer_count].elapse = elapse;
    timers[timer_count].due = now_ms() + elapse;
    timer_count++;
    return id;
}

int32_t KillTimer(intptr_t hwnd, uint32_t id)
{
    for (size_t index = 0; index < timer_count; index++) {
        if (timers[index].hwnd == hwnd && timers[index].id == id) {
            timers[index] = timers[--timer_count];
            return 1;
        }
    }
    return 0;
}

int32_t DestroyWindow(intptr_t hwnd)
{
    if (find_window(hwnd) == NULL)
        return 0;
    SendMessageW(hwnd, WM_DESTROY, 0, 0);
    windows[hwnd - 1].alive = 0;
    for (size_t index = timer_count; index > 0; index--)
        if (timers[index - 1].hwnd == hwnd)
            timers[index - 1] = timers[--timer_count];
    return 1;
}

int32_t DefWindowProcW(intptr_t hwnd, uint32_t message, uint32_t wparam, int32_t lparam)
{
    if (message == WM_CLOSE)
        DestroyWindow(hwnd);
    return 0;
}

/* The earliest timer, or NULL. */
static timer_t_ *next_timer(void)
{
    timer_t_ *next = NULL;
    for (size_t index = 0; index < timer_count; index++)
        if (next == NULL || timers[index].due < next->due)
            next = &timers[index];
    return next;
}

static void timer_message(timer_t_ *timer, message_t *message)
{
    message->hwnd = (void *)timer->hwnd;
    message->message = WM_TIMER;
    message->wparam = timer->id;
    message->lparam = 0;
    message->time = GetTickCount();
}

int32_t PeekMessageW(message_t *message, intptr_t hwnd, uint32_t first, uint32_t last, uint32_t remove)
{
    if (queue_head < queue_tail) {
        *message = queue[queue_head];
        if (remove & 1)
            queue_head++;
        return 1;
    }
    timer_t_ *timer = next_timer();
    if (timer == NULL || timer->due > now_ms())
        return 0;
    timer_message(timer, message);
    if (remove & 1)
        timer->due = now_ms() + timer->elapse;
    return 1;
}

/* One thread: with nothing queued it sleeps until the next timer; with no timer either,
   nothing can ever arrive, and it fails (-1). */
int32_t GetMessageW(message_t *message, intptr_t hwnd, uint32_t first, uint32_t last)
{
    while (!PeekMessageW(message, hwnd, first, last, 1)) {
        timer_t_ *timer = next_timer();
        if (timer == NULL)
            return -1;
        uint64_t now = now_ms();
        if (timer->due > now) {
            struct timespec pause = { (time_t)((timer->due - now) / 1000), (long)((timer->due - now) % 1000) * 1000000 };
            nanosleep(&pause, NULL);
        }
    }
    if (message->message == WM_QUIT)
        quit_code = (int32_t)message->wparam;
    return message->message != WM_QUIT;
}

int32_t DispatchMessageW(const message_t *message)
{
    return SendMessageW((intptr_t)message->hwnd, message->message, message->wparam, message->lparam);
}

void *WinAppConstruct(void *app, const wch *name)
{
    application = app;
    main_window = NULL;
    return app;
}

void WinAppDestruct(void *app)
{
    if (application == app)
        application = NULL;
}

int32_t WinAppInitInstance(void *app)
{
    return 1;
}

int32_t WinAppOnIdle(void *app, int32_t count)
{
    return 0;
}

int32_t WinAppExitInstance(void *app)
{
    return quit_code;
}

void *FrameWndConstruct(void *frame)
{
    *(intptr_t *)frame = 0;
    return frame;
}

void FrameWndDestruct(void *frame)
{
    DestroyWindow(*(intptr_t *)frame);
    if (main_window == frame)
        main_window = NULL;
}

/* CFrameWnd::Create: the first frame of the application is its main window. */
int32_t FrameWndCreate(void *frame, const wch *class_name, window_procedure procedure)
{
    if (main_window == NULL)
        main_window = frame;
    *(intptr_t *)frame = CreateWindowW(class_name, procedure, frame);
    return *(intptr_t *)frame != 0;
}

int32_t FrameWndOnCreate(void *frame, void *create)
{
    return 0;
}

void FrameWndOnDestroy(void *frame)
{
    if (frame == main_window)
        PostQuitMessage(0);
}

void *WndFromHandle(intptr_t hwnd)
{
    window_t *window = find_window(hwnd);
    return window != NULL ? window->object : NULL;
}

/* CWnd::Default: the default handling of the message that the window is handling now. */
int32_t WndDefault(void *wnd)
{
    intptr_t hwnd = *(intptr_t *)wnd;
    window_t *window = find_window(hwnd);
    return window != NULL ? DefWindowProcW(hwnd, window->message, window->wparam, window->lparam) : 0;
}

/* The CRT's exit-time cleanup that does not end the process. */
void _cexit(void)
{
    fflush(NULL);
}
