/* Stand-in for the Windows user32 functions the parts call. There are no native windows, menus
   or keyboard layouts here: calls on a window or menu do nothing and return 0, a lookup answers
   "not found". */
#include <stdint.h>

typedef void *HANDLE;

HANDLE GetSystemMenu(HANDLE hwnd, int revert) { return 0; }
int AppendMenu(HANDLE menu, int flags, intptr_t id, const void *text) { return 0; }
int InsertMenu(HANDLE menu, int position, int flags, intptr_t id, const void *text) { return 0; }
int ModifyMenu(HANDLE menu, int position, int flags, intptr_t id, const void *text) { return 0; }
int EnableMenuItem(HANDLE menu, int id, int enable) { return 0; }
int TrackPopupMenu(HANDLE menu, int flags, int x, int y, int reserved, HANDLE hwnd, void *rect) { return 0; }
intptr_t SendMessage(HANDLE hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t SendMessageW(HANDLE hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam) { return 0; }
int PostMessage(HANDLE hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam) { return 0; }
int GetWindowLong(HANDLE hwnd, int index) { return 0; }
HANDLE GetFocus(void) { return 0; }
int FlashWindowEx(void *info) { return 0; }
/* No key is down or toggled. */
short GetKeyState(int key) { return 0; }
/* No keyboard layout: no key produces the character. */
unsigned short VkKeyScanW(uint16_t ch) { return 0xFFFF; }
/* No string tables: LoadString finds nothing (0 characters copied), so callers use their default text. */
int LoadString(HANDLE instance, unsigned int id, void *buffer, int bufferMax) { return 0; }
