/*
 * Declares native ntdll.dll imports that copy or fill raw memory, addressed through IntPtr or
 * unsafe byte pointers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Velnefen
{
    class Win32
    {
        [DllImport("ntdll.dll", SetLastError=false)]
        public static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);

        /// <summary>
        /// Pointer overload of memcpy; callers need an unsafe context.
        /// </summary>
        [DllImport("ntdll.dll", SetLastError=false)]
        public unsafe static extern byte* memcpy(byte* dst, byte* src, int count);

        [DllImport("ntdll.dll", SetLastError=false)]
        public static extern IntPtr memset(IntPtr dst, int filler, int count);
    }
}
