/* Plain stand-in for Autodesk WebServices and WebServicesUI, the Autodesk sign-in. Login succeeds
   when a user is set (setting WEBSERVICES_USER): it keeps the user's id and tells each observer
   OnLogin; with no user it tells them OnLoginCanceled and fails. Logout forgets the user and
   tells them OnLogout. An observer is an object whose first pointer is its table of functions:
   OnLogin, OnLogout, OnLoginCanceled, OnUserChanged. */
#include <stdlib.h>
#include <string.h>
#include "stubs.h"

enum { ON_LOGIN, ON_LOGOUT, ON_LOGIN_CANCELED };

typedef void (*observer_function)(void *observer);

static char web_services, web_services_ui;
static char *user;
static void **observers;
static size_t observer_count;
static intptr_t parent;

void *GetWebServicesManager(void)
{
    return &web_services;
}

int32_t WebServicesGetUserId(void *manager, wch *buffer, int32_t size)
{
    wcopy_out(user, buffer, size);
    return (int32_t)wlen(buffer);
}

void *GetWebServicesUIManager(void)
{
    return &web_services_ui;
}

void WebServicesUIAddObserver(void *manager, void *observer)
{
    observers = realloc(observers, (observer_count + 1) * sizeof(void *));
    observers[observer_count++] = observer;
}

void WebServicesUIRemoveObserver(void *manager, void *observer)
{
    for (size_t index = 0; index < observer_count; index++) {
        if (observers[index] == observer) {
            memmove(observers + index, observers + index + 1, (observer_count - index - 1) * sizeof(void *));
            observer_count--;
            return;
        }
    }
}

intptr_t WebServicesUIGetParent(void *manager)
{
    return parent;
}

void WebServicesUISetParent(void *manager, intptr_t hwnd)
{
    parent = hwnd;
}

static void tell_observers(int function)
{
    size_t count = observer_count;
    void **copy = malloc((count + 1) * sizeof(void *));
    memcpy(copy, observers, count * sizeof(void *));
    for (size_t index = 0; index < count; index++)
        (*(observer_function **)copy[index])[function](copy[index]);
    free(copy);
}

uint8_t WebServicesUILogin(void *manager)
{
    const char *name = getenv("WEBSERVICES_USER");
    if (name == NULL || *name == 0) {
        tell_observers(ON_LOGIN_CANCELED);
        return 0;
    }
    free(user);
    user = strdup(name);
    tell_observers(ON_LOGIN);
    return 1;
}

uint8_t WebServicesUILogout(void *manager)
{
    free(user);
    user = NULL;
    tell_observers(ON_LOGOUT);
    return 1;
}
