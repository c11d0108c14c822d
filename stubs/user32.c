/* Stand-in for the Windows window manager (user32.dll) so ME2 runs under Mono: no hook is ever set,
   so a MessageBox keeps its own button captions, and there is no dialog item to set text on. */
#include <stdint.h>

intptr_t SetWindowsHookEx(int idHook, void *lpfn, intptr_t hInstance, intptr_t threadId) { return 0; }
int UnhookWindowsHookEx(intptr_t hHook) { return 0; }
intptr_t CallNextHookEx(intptr_t hHook, int nCode, intptr_t wParam, intptr_t lParam) { return 0; }
int SetDlgItemText(intptr_t hDlg, int nIDDlgItem, const char *lpString) { return 0; }
