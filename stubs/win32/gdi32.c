/* Stand-in for the Windows gdi32 functions the parts call. There is no Windows screen here:
   no display device context can be made (CreateDC answers NULL), so reading a pixel answers
   CLR_INVALID and deleting the context does nothing. */
#include <stdint.h>

typedef void *HANDLE;

HANDLE CreateDC(const char *driver, const char *device, const char *output, void *data) { return 0; }
unsigned int GetPixel(HANDLE hdc, int x, int y) { return 0xFFFFFFFFu; }
int DeleteDC(HANDLE hdc) { return 0; }
