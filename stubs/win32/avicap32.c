/* Stand-in for the Windows video-capture functions (avicap32) the parts call: there is no capture
   driver here, so the device list is empty and no capture window is made. */
#include <stdint.h>

/* No driver at any index: the caller's name and version buffers are left as they are. */
int capGetDriverDescriptionA(short index, char *name, int nameMax, char *version, int versionMax) { return 0; }
/* No capture window. */
void *capCreateCaptureWindowA(const char *title, int style, int x, int y, int width, int height, void *parent, int id) { return 0; }
