/* Stand-in for the Windows kernel32 functions the parts call: debug output goes to stderr. */
#include <stdio.h>
#include <stdint.h>

/* OutputDebugStringW: the UTF-16 text, written to stderr (characters above 0x7F as '?'). */
void OutputDebugStringW(const uint16_t *text)
{
    if (!text) return;
    for (; *text; text++) fputc(*text < 0x80 ? (int)*text : '?', stderr);
    fputc('\n', stderr);
}

/* GetModuleHandle: there are no Windows modules here, so "not found" (0); callers take their fallback. */
void *GetModuleHandle(const void *moduleName) { return 0; }
