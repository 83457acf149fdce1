using System;
using System.Windows.Forms;


namespace PDNPalette
{
    // Wraps the native window handle.
    internal class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Native window handle, typically the host main window, used as a dialog owner.
        /// </summary>
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

    } // wraps native window handle


} // namespace PDNPalette
