/* Stands in for the window calls of Windows' user32.dll that TeltaDex/WinApi.cs makes (GetForegroundWindow,
 * ShowWindow, SetForegroundWindow): a plain window manager that remembers which windows are shown and which one
 * was last brought to the front, and answers with them. Built into libuser32.so by TeltaDex.csproj. */
#include <stddef.h>

#define SW_HIDE 0
#define MAX_WINDOWS 256

static void *foreground;
static void *shown[MAX_WINDOWS];

static int find_shown(void *hwnd)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
    {
        if (shown[i] == hwnd)
        {
            return i;
        }
    }
    return -1;
}

void *GetForegroundWindow(void)
{
    return foreground;
}

int SetForegroundWindow(void *hwnd)
{
    if (hwnd == NULL)
    {
        return 0;
    }
    foreground = hwnd;
    return 1;
}

/* Returns whether the window was shown before the call. */
int ShowWindow(void *hwnd, int cmd)
{
    if (hwnd == NULL)
    {
        return 0;
    }
    int index = find_shown(hwnd);
    if (cmd == SW_HIDE)
    {
        if (index >= 0)
        {
            shown[index] = NULL;
        }
        if (foreground == hwnd)
        {
            foreground = NULL;
        }
    }
    else if (index < 0)
    {
        int free_slot = find_shown(NULL);
        if (free_slot >= 0)
        {
            shown[free_slot] = hwnd;
        }
    }
    return index >= 0;
}
