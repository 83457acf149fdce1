/*
 * Flashes a window's caption and/or taskbar button through the native FlashWindowEx call.
 * FlashWindow packs its arguments into a FLASHWINFO struct, laid out in the native field order,
 * and passes it by reference; the native result is returned unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace ControlExtensions
{
    /// <summary>
    /// General window helpers.
    /// </summary>
    public static class UiGeneral
    {
        /// <summary>
        /// Values combine bitwise: FLASHW_ALL (3) is FLASHW_CAPTION (1) | FLASHW_TRAY (2), and
        /// FLASHW_TIMERNOFG (12) contains the FLASHW_TIMER bit (4).
        /// </summary>
        [Flags]
        public enum FlashWindowFlags : uint
        {
            FLASHW_STOP = 0,
            FLASHW_CAPTION = 1,
            FLASHW_TRAY = 2,
            FLASHW_ALL = 3,
            FLASHW_TIMER = 4,
            FLASHW_TIMERNOFG = 12
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public FlashWindowFlags dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// Flashes the window's caption and/or taskbar button count times, timeout milliseconds
        /// apart (0: the cursor blink rate).
        /// </summary>
        public static bool FlashWindow(IntPtr handle, FlashWindowFlags flags, uint count, uint timeout)
        {
            // cbSize has to be the marshaled size of the struct, so the native side reads it with
            // the right length.
            FLASHWINFO fi = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                hwnd = handle,
                dwFlags = flags,
                uCount = count,
                dwTimeout = timeout
            };
            return FlashWindowEx(ref fi);
        }
    }
}
