/*
 * Extends a window's system menu with optional items and routes system commands for a form that
 * hosts a menu strip, which can stay hidden until a menu is activated. A form first calls
 * FormHandleCreated with a bit mask of SC_USER_* values to insert items, then passes its messages
 * through WndProcForm, which returns the command code for the form to act on, or 0.
 * InitSystemMenuPopup enables or greys the system-menu items according to full-screen state. In
 * full screen, TrackSystemMenu shows that menu itself and posts the choice back as WM_SYSCOMMAND.
 * An instance of the strip shows itself while a menu is active unless ShowPermanent is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ControlExtensions
{
    public class AppMenuStrip : MenuStrip
    {
        // constants
        private const int WM_NCLBUTTONDOWN = 161;			//164 = _NCRBUTTONDOWN
        private const int WM_NCLBUTTONUP = 162;				//165 = _NCRBUTTONUP
        private const int WM_NCRBUTTONDOWN = WM_NCLBUTTONDOWN + 3;
        private const int WM_NCRBUTTONUP = WM_NCLBUTTONUP + 3;
        private const int WM_COMMAND = 0x111;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENU = 0x116;
        private const int WM_INITMENUPOPUP = 0x117;
        private const int MF_STRING = 0x0;
        private const int MF_SEPARATOR = 0x800;
        private const int MF_BYPOSITION = 0x400;
        private const int MF_BYCOMMAND = 0x00000000;

        public const int MF_DISABLED = 0x0002;
        public const int MF_GRAYED = 0x0001;
        public const int MF_ENABLED = 0x0000;

        /// <summary>
        /// Custom command IDs 0x10, 0x20 and 0x40 are separate bits, so callers can combine them in
        /// the scs mask of FormHandleCreated. Each is a multiple of 16 below 0xF000, so masking
        /// wParam with SC_MASK keeps them intact and they never equal the SC_ system commands.
        /// </summary>
        public const int SC_USER_ABOUT = 0x000F + 1;				// ID of extension menu items
        public const int SC_USER_MENU = 0x0020;
        public const int SC_USER_FULLSCREEN = 0x0040;

        public const int SC_KEYMENU = 0xF100;
        public const int SC_SIZE = 0xF000;
        public const int SC_MOVE = 0xF010;
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_RESTORE = 0xF120;
        /// <summary>
        /// Clears the low four bits of a WM_SYSCOMMAND wParam, which the system uses internally;
        /// for example, 0xF012 masks to 0xF010, which is SC_MOVE.
        /// </summary>
        private const int SC_MASK = 0xFFF0;

        private const int GWL_STYLE = -16;
        private const int WS_BORDER = 0x00800000;
        private const int WS_THICKFRAME = 0x00040000;

        private const int TPM_LEFTBUTTON = 0x0000;
        private const int TPM_RECURSE = 0x0001;
        private const int TPM_RIGHTBUTTON = 0x0002;
        private const int TPM_LEFTALIGN = 0x0000;
        private const int TPM_CENTERALIGN = 0x0004;
        private const int TPM_RIGHTALIGN = 0x0008;
        private const int TPM_TOPALIGN = 0x0000;
        private const int TPM_VCENTERALIGN = 0x0010;
        private const int TPM_BOTTOMALIGN = 0x0020;
        private const int TPM_NONOTIFY = 0x0080;
        private const int TPM_RETURNCMD = 0x0100;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool AppendMenu(IntPtr hMenu,
                                         int uFlags,
                                         int uIDNewItem,
                                         string lpNewItem);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool InsertMenu(IntPtr hMenu,
                                         int uPosition,
                                         int uFlags,
                                         int uIDNewItem,
                                         string lpNewItem);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool ModifyMenu(IntPtr hMenu,
                                         int uPosition,
                                         int uFlags,
                                         int uIDNewItem,
                                         string lpNewItem);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool EnableMenuItem(IntPtr hMenu, int UIDEnabledItem, int uEnable);

        [DllImport("user32.dll")]
        public static extern int TrackPopupMenu(
            IntPtr hMenu,
            // handle to shortcut menu 
            int wFlags,
            // screen-coordinate position flags 
            int x,
            // horizontal position 
            int y,
            // vertical position 
            int nReserved,
            // reserved; must be zero 
            IntPtr hwnd,
            // handle to owner window 
            ref RECT lprc          // not used; must be NULL
            );

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SendMessage(IntPtr handle, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool PostMessage(IntPtr handle, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        public static bool NativeWindowHasBorder(IntPtr hWnd)
        {
            int nStyle = GetWindowLong(hWnd, GWL_STYLE);

            // True when either a thin border or a sizing frame is set, so a style with only
            // WS_THICKFRAME still counts as bordered.
            return ((nStyle & (WS_BORDER | WS_THICKFRAME)) != 0);
        }

        /// <summary>
        /// Reading form.Handle creates the handle if needed. As an example, scs = SC_USER_MENU |
        /// SC_USER_ABOUT (0x30) adds the show-menu item with its separator at the top and About at
        /// the bottom, but no full-screen item.
        /// </summary>
        public static void FormHandleCreated(Form/*from NativeWindow*/ form, int scs)
        {
            IntPtr hMenu = GetSystemMenu(form.Handle, false);

            // The full-screen item is inserted before the two top insertions, so position 5 counts
            // entries of the unmodified menu; once the show-menu item and its separator are added,
            // it sits at position 7.
            if ((scs & SC_USER_FULLSCREEN) != 0)
            {
                InsertMenu(hMenu, 5, MF_BYPOSITION, SC_USER_FULLSCREEN, Ui.MapKeyToText("Menu.System.Fullscreen") ?? "");
            }

            if ((scs & SC_USER_MENU) != 0)
            { // add Menu...submenu:
                // The tab in the item text makes the Alt hint appear in the menu's shortcut
                // column.
                InsertMenu(hMenu, 0, MF_BYPOSITION, SC_USER_MENU, Ui.MapKeyToText("Menu.System.ShowMenu") + "\tAlt");
                InsertMenu(hMenu, 1, MF_BYPOSITION | MF_SEPARATOR, 0, String.Empty);
            }

            // Appending puts the separator and About after everything the system menu already
            // holds, including the items inserted above.
            if ((scs & SC_USER_ABOUT) != 0)
            { // add About item:
                AppendMenu(hMenu, MF_SEPARATOR, 0, String.Empty);
                AppendMenu(hMenu, MF_STRING, SC_USER_ABOUT, Ui.MapKeyToText("Menu.System.About"));
            }
        }

        /// <summary>
        /// Returns the masked command for About, full screen, minimize, maximize and restore, and
        /// SC_USER_MENU after requesting the menu bar. Every other message returns 0, including
        /// SC_KEYMENU and WM_INITMENUPOPUP, which are acted on here instead.
        /// </summary>
        public static uint WndProcForm(ref Message m, bool isFullScreen)
        {
            switch (m.Msg)
            {
                case WM_SYSCOMMAND:
                    {
                        uint sc = (uint)(m.WParam.ToInt32() & SC_MASK);
                        switch (sc)
                        {
                            case SC_USER_ABOUT:
                            case SC_USER_FULLSCREEN:
                            case SC_MINIMIZE:
                            case SC_MAXIMIZE:
                            case SC_RESTORE:
                                return sc;
                            case SC_USER_MENU:
                                // The request is posted, so the menu bar opens only after the
                                // current system command has been processed.
                                ActivateMenu(m.HWnd);
                                return SC_USER_MENU;
                            case SC_KEYMENU:
                                Ui.Test("sc=SC_KEYMENU " + ((UInt32)m.WParam.ToInt32()).ToString("X8") + " " + ((UInt32)m.LParam.ToInt32()).ToString("X8"));
                                // In full screen, a key menu whose lParam equals SC_USER_MENU's
                                // value opens the system menu through TrackSystemMenu; in any
                                // other case nothing is done and 0 is returned.
                                if (m.LParam.ToInt32() == SC_USER_MENU)
                                {
                                    if (isFullScreen)
                                    {
                                        TrackSystemMenu(Control.FromHandle(m.HWnd), isFullScreen);
                                    }
                                }
                                break;
                        }
                        break;
                    }
                case WM_INITMENUPOPUP:
                    // A high word of 1 in lParam marks the system menu; TrackSystemMenu sends
                    // exactly 1 << 16, which passes this test.
                    if (m.LParam.ToInt32() >> 16 == 1)
                    { // system menu
                        Ui.Test("WM_INITMENUPOPUP of system menu isFullscreen=" + isFullScreen);
                        InitSystemMenuPopup(m.WParam, isFullScreen);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Pops up the system menu at the window's client origin in screen coordinates and waits
        /// for a choice. TPM_RETURNCMD makes the call return the chosen command ID, or 0 when the
        /// menu is dismissed, instead of sending it.
        /// </summary>
        public static void TrackSystemMenu(Control window, bool isFullScreen)
        {
            Ui.Test("TrackSystemMenu begin");
            IntPtr hMenu = GetSystemMenu(window.Handle, false);
            // Sent synchronously before tracking, so a WM_INITMENUPOPUP handler such as
            // WndProcForm's can update the items before the popup appears.
            SendMessage(window.Handle, WM_INITMENUPOPUP, hMenu, new IntPtr(1 << 16));

            RECT rt;
            rt = new RECT();

            Point p = window.PointToScreen(Point.Empty);

            int menuSelection = TrackPopupMenu(hMenu, TPM_RIGHTBUTTON | TPM_RETURNCMD, p.X, p.Y, 0, window.Handle, ref rt);

            if (menuSelection != 0)
            {
                // The choice goes through the window's usual WM_SYSCOMMAND handling, just like a
                // pick from the normal system menu; choosing full screen posts wParam 0x40.
                PostMessage(window.Handle, WM_SYSCOMMAND, new IntPtr(menuSelection), IntPtr.Zero);
            }
            Ui.Test("TrackSystemMenu end");
        }

        /// <summary>
        /// The flags leave out MF_BYPOSITION, so items are found by command ID. In full screen,
        /// both the full-screen and move items get MF_DISABLED | MF_GRAYED (3); otherwise they get
        /// MF_ENABLED (0).
        /// </summary>
        public static void InitSystemMenuPopup(IntPtr hMenu, bool isFullScreen)
        {
            EnableMenuItem(hMenu, SC_USER_FULLSCREEN, isFullScreen ? MF_DISABLED | MF_GRAYED : MF_ENABLED);
            EnableMenuItem(hMenu, SC_MOVE, isFullScreen ? MF_DISABLED | MF_GRAYED : MF_ENABLED);
        }

        /// <summary>
        /// SC_KEYMENU with lParam 0 is the command Windows issues when Alt is pressed and released
        /// on its own, so keyboard menu activation starts once the current message has been
        /// processed.
        /// </summary>
        public static void ActivateMenu(IntPtr HWnd)
        {
            // Activer le menu principal
            PostMessage(HWnd, WM_SYSCOMMAND, (IntPtr)SC_KEYMENU, IntPtr.Zero);
        }

        /// <summary>
        /// A zeroed instance is passed by reference to TrackPopupMenu, whose last argument is not
        /// used.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Backing field for ShowPermanent; while it is false, the activate and deactivate handlers
        /// toggle Visible around menu use.
        /// </summary>
        private bool MenuBarVisible;

        private void MenuStrip_MenuActivate(object sender, EventArgs e)
        {
            // IsActivated is set before showing; MenuStrip_MenuDeactivate hides the strip again
            // and clears the flag afterwards.
            IsActivated = true;
            if (!MenuBarVisible) Visible = true;
        }

        private void MenuStrip_MenuDeactivate(object sender, EventArgs e)
        {
            if (!MenuBarVisible) Visible = false;
            IsActivated = false;
        }

        public bool IsActivated
        {
            get;
            private set;
        }

        /// <summary>
        /// True keeps the strip shown; false shows it only while a menu is active.
        /// </summary>
        public bool ShowPermanent
        {
            get { return MenuBarVisible; }
            // The setting applies at once through Visible, so false hides the strip immediately
            // even while a menu is active.
            set
            {
                MenuBarVisible = value;
                Visible = value;
            }
        }

        /// <summary>
        /// The system commands that WndProcForm hands back to the form.
        /// </summary>
        public enum SystemCommandCodes
        {
            SC_MINIMIZE = AppMenuStrip.SC_MINIMIZE,
            SC_MAXIMIZE = AppMenuStrip.SC_MAXIMIZE,
            SC_CLOSE = 0xF060,
            SC_RESTORE = AppMenuStrip.SC_RESTORE,
            SC_FULLSCREEN = SC_USER_FULLSCREEN
        }

        /// <summary>
        /// Adds itself to the form as child index 0, the front of the z-order, with flow layout, no
        /// docking and no auto-size, and stays hidden until a menu is activated or ShowPermanent is
        /// set.
        /// </summary>
        public AppMenuStrip(Form form)
            : base()
        {
            ImageScalingSize = Ui.ScaleSize(new Size(16, 16));

            Renderer = new ToolStripExtensions.ToolStripRendererEx();

            Name = "ViewBarMenu";

            LayoutStyle = ToolStripLayoutStyle.Flow;
            Dock = DockStyle.None;
            AutoSize = false;
            // MenuBarVisible still holds its default false here, so the strip starts hidden.
            Visible = MenuBarVisible;
            Cursor = Cursors.Arrow;
            MenuBarVisible = false;

            MenuActivate += new EventHandler(MenuStrip_MenuActivate);
            MenuDeactivate += new EventHandler(MenuStrip_MenuDeactivate);

            form.Controls.Add(this);
            form.Controls.SetChildIndex(this, 0);
            form.MainMenuStrip = this; // ... so Alt+Space is disabled
        }
    }
}
