/* Stand-in for Windows' user32 PostMessage: instead of posting to a window's message queue it prints
   the message on stderr. Matches [DllImport("user32.dll")] static extern bool PostMessage(IntPtr hWnd,
   uint Msg, IntPtr wParam, IntPtr lParam) under mono, which maps user32.dll to libuser32.so.
   Build: gcc -shared -fPIC -o libuser32.so user32.c */
#include <stdio.h>

int PostMessage(void *hWnd, unsigned int msg, void *wParam, void *lParam)
{
    fprintf(stderr, "PostMessage hwnd=0x%lx msg=0x%x wParam=%ld lParam=%ld\n",
            (unsigned long)hWnd, msg, (long)wParam, (long)lParam);
    fflush(stderr);
    return 1;
}
