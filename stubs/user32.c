/* Stand-in for the Windows window manager (user32.dll) so ME2 runs under Mono: no hook is ever set,
   so a MessageBox keeps its own button captions, and there is no dialog item to set text on.
   DestroyIcon frees an icon from the shell32 stand-in, which is a libgdiplus bitmap. */
#include <dlfcn.h>
#include <stdint.h>

intptr_t SetWindowsHookEx(int idHook, void *lpfn, intptr_t hInstance, intptr_t threadId) { return 0; }
int UnhookWindowsHookEx(intptr_t hHook) { return 0; }
intptr_t CallNextHookEx(intptr_t hHook, int nCode, intptr_t wParam, intptr_t lParam) { return 0; }
int SetDlgItemText(intptr_t hDlg, int nIDDlgItem, const char *lpString) { return 0; }
int DestroyIcon(void *hIcon)
{
    int (*dispose)(void *) = dlsym(dlopen("libgdiplus.so.0", RTLD_LAZY), "GdipDisposeImage");
    return dispose(hIcon) == 0;
}
