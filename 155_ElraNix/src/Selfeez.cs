/*
 * Wraps the Windows video-capture API behind static methods that share one capture-window handle,
 * hCapture, and one device index, CamNum. CreateCaptureWindow makes a child window over a given
 * rectangle and connects the driver numbered CamNum. StartPreview, StopPreview, SetFormat and
 * GetFrame act on that window, and ReleaseCaptureWindow disconnects and destroys it. Every method
 * that sends to the window returns early while the handle is zero. GetVideoDevices lists driver
 * names in index order, so a list position can be used directly as CamNum.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElraNix
{
    public class Selfeez
    {
        #region variables
        // Constants
        const Int32 WS_CHILD = 1073741824;
        const Int32 WS_VISIBLE = 268435456;
        const Int32 SWP_SHOWWINDOW = 64;

        /// <summary>
        /// Capture-window messages are offsets from WM_USER (0x400); for example,
        /// WM_CAP_DRIVER_CONNECT is 0x400 + 10 = 0x40A.
        /// </summary>
        const int WM_USER = 0x400;
        const int WM_CAP_START = WM_USER;
        const int WM_CAP_STOP = WM_CAP_START + 68;
        const int WM_CAP_DRIVER_CONNECT = WM_CAP_START + 10;
        const int WM_CAP_DRIVER_DISCONNECT = WM_CAP_START + 11;
        const int WM_CAP_SAVEDIB = WM_CAP_START + 25;
        const int WM_CAP_GRAB_FRAME = WM_CAP_START + 60;
        const int WM_CAP_SEQUENCE = WM_CAP_START + 62;
        const int WM_CAP_FILE_SET_CAPTURE_FILEA = WM_CAP_START + 20;
        const int WM_CAP_SEQUENCE_NOFILE = WM_CAP_START + 63;
        const int WM_CAP_SET_OVERLAY = WM_CAP_START + 51;
        const int WM_CAP_SET_PREVIEW = WM_CAP_START + 50;
        const int WM_CAP_SET_CALLBACK_VIDEOSTREAM = WM_CAP_START + 6;
        const int WM_CAP_SET_CALLBACK_ERROR = WM_CAP_START + 2;
        const int WM_CAP_SET_CALLBACK_STATUSA = WM_CAP_START + 3;
        const int WM_CAP_SET_CALLBACK_FRAME = WM_CAP_START + 5;
        const int WM_CAP_SET_SCALE = WM_CAP_START + 53;
        const int WM_CAP_SET_PREVIEWRATE = WM_CAP_START + 52;
        const int WM_CAP_GET_VIDEOFORMAT = WM_CAP_START + 44;
        const int WM_CAP_DLG_VIDEOFORMAT = WM_CAP_START + 41;
        const int WM_CAP_DLG_VIDEOSOURCE = WM_CAP_START + 42;
        /// <summary>
        /// Zero means no capture window exists; ReleaseCaptureWindow sets it back to zero after
        /// destroying the window.
        /// </summary>
        public static IntPtr hCapture = IntPtr.Zero;
        public struct BITMAPINFO
        {
            [MarshalAs(UnmanagedType.Struct)]
            public BITMAPINFOHEADER bmiHeader;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public int[] bmiColors;
        }
        /// <summary>
        /// Field order and sizes follow the Win32 BITMAPINFOHEADER: nine 4-byte fields and two
        /// 2-byte fields, 40 bytes in all, which is the size GetVideoFormat stores in biSize.
        /// </summary>
        public struct BITMAPINFOHEADER
        {
            [MarshalAs(UnmanagedType.I4)]
            public int biSize;
            [MarshalAs(UnmanagedType.I4)]
            public int biWidth;
            [MarshalAs(UnmanagedType.I4)]
            public int biHeight;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 biPlanes;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 biBitCount;
            [MarshalAs(UnmanagedType.I4)]
            public Int32 biCompression;
            [MarshalAs(UnmanagedType.I4)]
            public int biSizeImage;
            [MarshalAs(UnmanagedType.I4)]
            public int biXPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)]
            public int biYPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)]
            public int biClrUsed;
            [MarshalAs(UnmanagedType.I4)]
            public int biClrImportant;
        }
        /// <summary>
        /// Frame size read from the driver by GetVideoFormat whenever a capture window is created.
        /// </summary>
        private static int capwidth = 0;
        private static int capheight = 0;
        /// <summary>
        /// Driver index passed as wParam on connect and disconnect; the dialog sets it from its
        /// device list position.
        /// </summary>
        public static int CamNum = 0;
        #endregion





        #region Declares
        /// <summary>
        /// Three lParam overloads bind to the same SendMessage: a 64-bit value for pointers, a ref
        /// BITMAPINFO for format queries and a plain int for flags.
        /// </summary>
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int wMsg, int wParam, Int64 lParam);
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int wMsg, int wParam, ref ElraNix.Selfeez.BITMAPINFO lParam);
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);
        [DllImport("User32", EntryPoint = "SetWindowPos")]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        [DllImport("User32", EntryPoint = "DestroyWindow")]
        private static extern int DestroyWindow(IntPtr hwnd);
        [DllImport("user32.dll", EntryPoint = "SendMessage", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SendVidMessage(IntPtr hWnd, int Msg, IntPtr wParam, int lParam);
        [DllImport("avicap32.dll", EntryPoint = "capCreateCaptureWindow")]
        private static extern IntPtr capCreateCaptureWindow(
        string lpszWindowName,
        int dwStyle,
        int x,
        int y,
        int nWidth,
        int nHeight,
        IntPtr hWnd,
        int nID);
        /// <summary>
        /// VBByRefStr lets the API write into the caller's padded string, with cbName and cbVer
        /// giving the buffer lengths.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capGetDriverDescriptionA")]
        protected static extern bool capGetDriverDescriptionA(
        short wDriverIndex,
        [MarshalAs(UnmanagedType.VBByRefStr)]
        ref String lpszName,
        int cbName,
        [MarshalAs(UnmanagedType.VBByRefStr)]
        ref String lpszVer,
        int cbVer
      );

        #endregion
        //end



        #region Functions
        public static bool CreateCaptureWindow(IntPtr hParent, Rectangle box)
        {
            try
            {
                // WS_CHILD | WS_VISIBLE embeds the preview inside the parent at the panel's
                // position.
                ElraNix.Selfeez.hCapture = capCreateCaptureWindow("", ElraNix.Selfeez.WS_CHILD | ElraNix.Selfeez.WS_VISIBLE, box.X, box.Y, box.Width, box.Height, hParent, 0);
                if (ElraNix.Selfeez.hCapture == (IntPtr)0) return false;
            }
            catch (Exception)
            {
                return false;
            }

         
            // Scaling is switched on so the preview fits the window, and the format is read once
            // the driver is connected.
            SendMessage(hCapture, WM_CAP_DRIVER_CONNECT, CamNum, 0);
            SendMessage(hCapture, WM_CAP_SET_SCALE, 1, 0);
            GetVideoFormat();
            SetWindowPos(hCapture, 0, box.X, box.Y, box.Width, box.Height, ElraNix.Selfeez.SWP_SHOWWINDOW);
            return true;
        }
        public static void ReleaseCaptureWindow()
        {
            if (ElraNix.Selfeez.hCapture != (IntPtr)0)
            {
                // Preview is stopped and messages are pumped before the disconnect, and again
                // before DestroyWindow, so the driver finishes between steps.
                StopPreview();
                Application.DoEvents();
                SendMessage(hCapture, WM_CAP_DRIVER_DISCONNECT, CamNum, 0);
                Application.DoEvents();
                DestroyWindow(hCapture);
                ElraNix.Selfeez.hCapture = (IntPtr)0;
            }
        }
        public static void StartPreview()
        {
            if (ElraNix.Selfeez.hCapture == (IntPtr)0) return;
            // The preview rate is in milliseconds per frame, so 15 ms asks for roughly 66 frames
            // per second.
            SendMessage(hCapture, WM_CAP_SET_PREVIEWRATE, 15, 0);
            SendMessage(hCapture, WM_CAP_SET_PREVIEW,1, 0);
        }
        public static void StopPreview()
        {
            if (ElraNix.Selfeez.hCapture == (IntPtr)0) return;
            SendMessage(hCapture, WM_CAP_SET_PREVIEW, 0, 0);
        }
        public static void SetFormat()
        {
            if (ElraNix.Selfeez.hCapture == (IntPtr)0) return;
            SendMessage(hCapture, WM_CAP_DLG_VIDEOFORMAT, 0, 0);
        }
        public static bool SetSource(IntPtr hParent, Rectangle box)
        {
            if (ElraNix.Selfeez.hCapture == (IntPtr)0) return false;
            // The source dialog is sent to the open window, before the release zeroes the
            // handle; the window is then made again.
            SendMessage(hCapture, WM_CAP_DLG_VIDEOSOURCE, 0, 0);
            ReleaseCaptureWindow();
            return CreateCaptureWindow(hParent, box);
        }
        public static void GetFrame()
        {
            if (ElraNix.Selfeez.hCapture == (IntPtr)0) return;
            // Same temp path that EffectPlugin.OnSetRenderInfo reads and then deletes.
            string filename=Path.GetTempPath()+"RalveMex.bmp";
            // The path is passed as an ANSI string in unmanaged memory. Because SendMessage waits
            // until the frame is saved, the memory can be freed right after.
            IntPtr ptrFile = Marshal.StringToHGlobalAnsi(filename);
            SendMessage(hCapture, WM_CAP_SAVEDIB, 0, ptrFile.ToInt64());
            Marshal.FreeHGlobal(ptrFile);
        }
        private static void GetVideoFormat()
        {
            BITMAPINFO strHeader = new BITMAPINFO();
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ElraNix.Selfeez.BITMAPINFOHEADER));
            strHeader.bmiHeader.biSize = size;
            // wParam carries the buffer size (40) so the driver knows how much of strHeader it may
            // fill.
            SendMessage(hCapture, WM_CAP_GET_VIDEOFORMAT, size, ref strHeader);
            capwidth = strHeader.bmiHeader.biWidth;
            capheight = strHeader.bmiHeader.biHeight;
        }
        public static String[] GetVideoDevices(IntPtr hParent)
        {
          
            ArrayList devices = new ArrayList();
            // 100-character buffers match the cbName and cbVer of 100 passed below, and Trim
            // removes the padding left after the name.
            String aszName = String.Empty.PadRight(100);
            String aszVer = String.Empty.PadRight(100);
            bool hasmore = false;
            Int16 videoDevice = 0;

            do
            {
                // Indices are tried from 0 up; the first index that reports no driver ends the
                // list.
                hasmore = capGetDriverDescriptionA(videoDevice, ref aszName, 100, ref aszVer, 100);

                if (hasmore)
                {
                    devices.Add(aszName.Trim());
                }
                videoDevice++;
            }
            while (hasmore);
            String[] videoDevices = (String[])devices.ToArray(typeof(String));
            return (videoDevices);
        }
        #endregion
        //end
    }
}
