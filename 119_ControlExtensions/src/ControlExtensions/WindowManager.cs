/*
 * Connects an application's window commands to the form host passed to the constructor. It
 * registers each command with AppCommands, builds the Window drop-down from those command ids,
 * reports enabled and checked state, and forwards execution to the host. The host is what the
 * menu, state, execution and persistence methods read and change. SaveOptions and RestoreOptions
 * keep the bar toggles and, when asked, the normal window bounds in a registry key. The bounds are
 * stored under a name built from the current monitor layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Microsoft.Win32;

namespace ControlExtensions
{
    public class WindowManager
    {
        private AppFormHost _HostForm;

        /// <summary>
        /// Lazily creates a caption-button glyph. On the first call it fills the caller's backing
        /// field through ref with a flat-drawn bitmap sized from Ui.ScaleWidth(16) and
        /// Ui.ScaleHeight(16). Each later call returns that same bitmap without redrawing.
        /// </summary>
        private Bitmap WindowCaptionButton_Image(ref Bitmap image, CaptionButton button)
        {
            if (image == null)
            { // Look up a new one of this scale.
                image = new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));

                using (Graphics g = Graphics.FromImage(image))
                {
                    ControlPaint.DrawCaptionButton(g, new Rectangle(Point.Empty, image.Size), button, ButtonState.Flat);
                }
            }

            return image;
        }
        /// <summary>
        /// Cached glyphs, one per accessor below. Each stays null until its accessor first runs,
        /// and is then shared by every later caller.
        /// </summary>
        private Bitmap _WindowRestore_Image;
        private Bitmap WindowRestore_Image()
        {
            return WindowCaptionButton_Image(ref _WindowRestore_Image, CaptionButton.Restore);
        }
        private Bitmap _WindowMaximize_Image;
        private Bitmap WindowMaximize_Image()
        {
            return WindowCaptionButton_Image(ref _WindowMaximize_Image, CaptionButton.Maximize);
        }
        private Bitmap _WindowMinimize_Image;
        private Bitmap WindowMinimize_Image()
        {
            return WindowCaptionButton_Image(ref _WindowMinimize_Image, CaptionButton.Minimize);
        }

        /// <summary>
        /// Registers every window command with its resource key, primary shortcut and image. A
        /// command given null has no image.
        /// </summary>
        public void CommandWindow_CreateCommands(AppCommands commands, ResourceManager rm)
        {
            commands.Define(
                CommandWindowId.Window,
                "Command.Window",
                Keys.None,
                null);
            commands.Define(
                CommandWindowId.WindowSystemmenu,
                "Command.Window.Systemmenu",
                Keys.Space | Keys.Alt,
                null);
            // The close icon comes from the caller's resources. GetObject returns null when
            // FileExit16 is absent, and the cast then passes null as the image.
            commands.Define(
                CommandWindowId.WindowClose,
                "Command.Window.Close",
                Keys.F4 | Keys.Alt,
                (Image)rm.GetObject("FileExit16"));
            commands.Define(
                CommandWindowId.WindowRestore,
                "Command.Window.Restore",
                Keys.Back | Keys.Alt,
                WindowRestore_Image());
            // Restore, fullscreen toggle, minimize and maximize each get a second shortcut: the
            // same key with Control added to Alt.
            commands.AddKey(CommandWindowId.WindowRestore, Keys.Back | Keys.Control | Keys.Alt);
            commands.Define(
                CommandWindowId.WindowToggleFullscreen,
                "Command.Window.ToggleFullscreen",
                Keys.LButton | Keys.MButton | Keys.Back | Keys.Alt,
                null);
            commands.AddKey(CommandWindowId.WindowToggleFullscreen, Keys.LButton | Keys.MButton | Keys.Back | Keys.Control | Keys.Alt);
            commands.Define(
                CommandWindowId.WindowMinimize,
                "Command.Window.Minimize",
                Keys.F3 | Keys.Alt,
                WindowMinimize_Image());
            commands.AddKey(CommandWindowId.WindowMinimize, Keys.F3 | Keys.Control | Keys.Alt);
            commands.Define(
                CommandWindowId.WindowMaximize,
                "Command.Window.Maximize",
                Keys.F2 | Keys.Alt,
                WindowMaximize_Image());
            commands.AddKey(CommandWindowId.WindowMaximize, Keys.F2 | Keys.Control | Keys.Alt);
            commands.Define(
                CommandWindowId.WindowRememberBounds,
                "Command.Window.RememberBounds",
                Keys.None,
                null);
            // The caption, menu, tool and status bar toggles and narrow look all use Shift+Alt
            // plus a letter.
            commands.Define(
                CommandWindowId.WindowToggleCaptionBar,
                "Command.Window.ShowCaption",
                Keys.W | Keys.Shift | Keys.Alt,
                null);
            commands.Define(
                CommandWindowId.WindowToggleMenuBar,
                "Command.Window.ShowMenuBar",
                Keys.M | Keys.Shift | Keys.Alt,
                null);
            commands.Define(
                CommandWindowId.WindowToggleToolBar,
                "Command.Window.ShowToolBar",
                Keys.T | Keys.Shift | Keys.Alt,
                null);
            commands.Define(
                CommandWindowId.WindowToggleStatusBar,
                "Command.Window.ShowStatusBar",
                Keys.S | Keys.Shift | Keys.Alt,
                null);
            commands.Define(
                CommandWindowId.WindowToggleNarrowLook,
                "Command.Window.NarrowLook",
                Keys.N | Keys.Shift | Keys.Alt,
                null);
        }
        /// <summary>
        /// Builds the Window drop-down in three groups split by separators: close; window state and
        /// remembered bounds; bar and look toggles. The fullscreen toggle is added only when the
        /// host reports HasFullscreen. The system-menu and caption-bar commands are not placed in
        /// this menu.
        /// </summary>
        public void CreateMenu(AppCommands commands, MenuStrip menuStrip)
        {
            ToolStripMenuItem WindowMenu = commands.CommandId_AddDropDown(menuStrip, CommandWindowId.Window);

            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowClose);
            commands.CommandId_AddSeparator(WindowMenu);

            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowRestore);
            if (_HostForm.HasFullscreen) { commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowToggleFullscreen); }
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowMinimize);
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowMaximize);
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowRememberBounds);
            commands.CommandId_AddSeparator(WindowMenu);

            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowToggleMenuBar);
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowToggleToolBar);
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowToggleStatusBar);
            commands.CommandId_AddMenuItem(WindowMenu, CommandWindowId.WindowToggleNarrowLook);
        }
        /// <summary>
        /// Answers enablement per command. The window-state commands defer to the host's Can flags,
        /// and the toggles and close are always enabled. Any id not listed, such as the Window
        /// drop-down itself, is disabled.
        /// </summary>
        public bool IsCommandEnabled(CommandWindowId commandId)
        {
            switch (commandId)
            {
                case CommandWindowId.WindowSystemmenu:
                    return true;
                case CommandWindowId.WindowClose:
                    return true;
                case CommandWindowId.WindowRestore:
                    return _HostForm.CanRestore;
                case CommandWindowId.WindowMinimize:
                    return _HostForm.CanMinimize;
                case CommandWindowId.WindowMaximize:
                    return _HostForm.CanMaximize;
                case CommandWindowId.WindowFullscreen:
                    return _HostForm.CanFullscreen;
                // The toggle is enabled whenever the host supports fullscreen at all, while the
                // plain fullscreen command uses CanFullscreen.
                case CommandWindowId.WindowToggleFullscreen:
                    return _HostForm.HasFullscreen;
                case CommandWindowId.WindowRememberBounds:
                    return true;
                case CommandWindowId.WindowToggleCaptionBar:
                    return true;
                case CommandWindowId.WindowToggleMenuBar:
                    return true;
                case CommandWindowId.WindowToggleToolBar:
                    return true;
                case CommandWindowId.WindowToggleStatusBar:
                    return true;
                case CommandWindowId.WindowToggleNarrowLook:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Syncs a menu item's check mark with the host's current state. Tag must hold a boxed
        /// CommandWindowId or the cast throws. Ids without a case, such as close or minimize, leave
        /// Checked untouched.
        /// </summary>
        public void AdaptMenuItem(ToolStripMenuItem tsmi)
        {
            switch ((CommandWindowId)tsmi.Tag)
            {
                case CommandWindowId.WindowToggleFullscreen: tsmi.Checked = _HostForm.IsFullscreen; break;
                case CommandWindowId.WindowRememberBounds: tsmi.Checked = _HostForm.RememberBounds; break;
                case CommandWindowId.WindowToggleCaptionBar: tsmi.Checked = _HostForm.ShowCaptionBar; break;
                case CommandWindowId.WindowToggleMenuBar: tsmi.Checked = _HostForm.ShowMenuBar; break;
                case CommandWindowId.WindowToggleToolBar: tsmi.Checked = _HostForm.ShowToolBar; break;
                case CommandWindowId.WindowToggleStatusBar: tsmi.Checked = _HostForm.ShowStatusBar; break;
                case CommandWindowId.WindowToggleNarrowLook: tsmi.Checked = _HostForm.NarrowLook; break;
            }
        }
        /// <summary>
        /// Runs a command against the host and returns false only when the id has no case, so a
        /// caller can tell it was not handled. Otherwise it returns the host method's result where
        /// one exists. It returns true for close and for the bar toggles, whose host calls report
        /// nothing back.
        /// </summary>
        public bool Execute(CommandWindowId cid, bool key)
        {
            bool keep_close = true;
            switch (cid)
            {
                case CommandWindowId.WindowSystemmenu: keep_close = _HostForm.Command_WindowSystemmenu(cid); break;
                case CommandWindowId.WindowClose: _HostForm.Command_WindowClose(); break;
                case CommandWindowId.WindowRestore: keep_close = _HostForm.Command_WindowRestore(cid); break;
                case CommandWindowId.WindowFullscreen: keep_close = _HostForm.Command_WindowFullscreen(cid); break;
                case CommandWindowId.WindowToggleFullscreen: keep_close = _HostForm.Command_WindowToggleFullscreen(cid); break;
                case CommandWindowId.WindowMinimize: keep_close = _HostForm.Command_WindowMinimize(cid); break;
                case CommandWindowId.WindowMaximize: keep_close = _HostForm.Command_WindowMaximize(cid); break;
                case CommandWindowId.WindowRememberBounds: keep_close = _HostForm.Command_WindowRememberBounds(cid); break;
                // The caption bar is flipped through its property directly, while the other bars
                // go through host command methods.
                case CommandWindowId.WindowToggleCaptionBar: _HostForm.ShowCaptionBar = !_HostForm.ShowCaptionBar; break;
                case CommandWindowId.WindowToggleMenuBar: _HostForm.Command_WindowToggleMenuBar(); break;
                case CommandWindowId.WindowToggleToolBar: _HostForm.Command_WindowToggleToolBar(); break;
                case CommandWindowId.WindowToggleStatusBar: _HostForm.Command_WindowToggleStatusBar(); break;
                case CommandWindowId.WindowToggleNarrowLook: _HostForm.Command_WindowToggleNarrowLook(); break;

                default: return false; /* Not handled */
            }

            return keep_close;
        }
        /// <summary>
        /// Cached screen-layout name; null means it has not been built yet.
        /// </summary>
        private string screenName = null;
        /// <summary>
        /// Builds a key fragment from every connected screen's bounds. For example, one 1920x1080
        /// display at the origin gives Screen{0,0,1920,1080}, and a second monitor appends another
        /// brace group. Saved bounds are therefore kept per monitor layout, and a layout with no
        /// saved entry falls back to the form's current bounds on restore. The name is built on
        /// first use and reused afterwards.
        /// </summary>
        private string RegistryScreenName
        {
            get
            {
                if (screenName == null)
                {
                    screenName = "Screen";
                    foreach (System.Windows.Forms.Screen s in System.Windows.Forms.Screen.AllScreens)
                    {
                        screenName += "{" + s.Bounds.X + "," + s.Bounds.Y + "," + s.Bounds.Width + "," + s.Bounds.Height + "}";
                    }
                }
                return screenName;
            }
        }
        /// <summary>
        /// Writes the bar flags and the remember-bounds flag. SetValue stores the booleans as
        /// strings and the bound coordinates as DWORD integers. RestoreOptions relies on those
        /// types when it converts and casts them back.
        /// </summary>
        public void SaveOptions(RegistryKey rk)
        {
            rk.SetValue("Window.ShowCaptionBar", _HostForm.ShowCaptionBar);
            rk.SetValue("Window.ShowMenuBar", _HostForm.ShowMenuBar);
            rk.SetValue("Window.ShowToolBar", _HostForm.ShowToolBar);
            rk.SetValue("Window.ShowStatusBar", _HostForm.ShowStatusBar);
            rk.SetValue("Window.NarrowLook", _HostForm.NarrowLook);

            rk.SetValue("Window.ScreenRememberBounds", _HostForm.RememberBounds);
            if (_HostForm.RememberBounds)
            {
                // When the form is maximized or minimized, its Bounds describe that state, so
                // RestoreBounds is saved to keep the normal-state rectangle.
                Rectangle bounds = _HostForm.HostedForm.WindowState == FormWindowState.Normal 
                    ? _HostForm.HostedForm.Bounds 
                    : _HostForm.HostedForm.RestoreBounds;
                rk.SetValue("Window." + RegistryScreenName + ".Bounds.Left", bounds.Left);
                rk.SetValue("Window." + RegistryScreenName + ".Bounds.Top", bounds.Top);
                rk.SetValue("Window." + RegistryScreenName + ".Bounds.Width", bounds.Width);
                rk.SetValue("Window." + RegistryScreenName + ".Bounds.Height", bounds.Height);
            }
        }
        /// <summary>
        /// Reads the flags back with defaults for a fresh key: tool and status bars shown,
        /// everything else off. If bounds are remembered, it then places the form on the screen
        /// that best fits the saved rectangle.
        /// </summary>
        public void RestoreOptions(RegistryKey rk)
        {
            _HostForm.ShowCaptionBar = Convert.ToBoolean(rk.GetValue("Window.ShowCaptionBar", false));
            _HostForm.ShowMenuBar = Convert.ToBoolean(rk.GetValue("Window.ShowMenuBar", false));
            _HostForm.ShowToolBar = Convert.ToBoolean(rk.GetValue("Window.ShowToolBar", true));
            _HostForm.ShowStatusBar = Convert.ToBoolean(rk.GetValue("Window.ShowStatusBar", true));
            _HostForm.NarrowLook = Convert.ToBoolean(rk.GetValue("Window.NarrowLook", false));

            _HostForm.RememberBounds = Convert.ToBoolean(rk.GetValue("Window.ScreenRememberBounds", false));
            if (_HostForm.RememberBounds)
            {
                // Missing values default to the form's current geometry. The (int) cast expects
                // the DWORD values SaveOptions writes and throws on any other stored type.
                int left = (int)rk.GetValue("Window." + RegistryScreenName + ".Bounds.Left", _HostForm.HostedForm.Left);
                int top = (int)rk.GetValue("Window." + RegistryScreenName + ".Bounds.Top", _HostForm.HostedForm.Top);
                int width = (int)rk.GetValue("Window." + RegistryScreenName + ".Bounds.Width", _HostForm.HostedForm.Width);
                int height = (int)rk.GetValue("Window." + RegistryScreenName + ".Bounds.Height", _HostForm.HostedForm.Height);
                Rectangle bounds = new Rectangle(left, top, width, height);

                // Screen.FromRectangle picks the display holding the largest part of the
                // rectangle, or the nearest one if none holds it.
                Screen screen =
                    // Choose best display
                    Screen.FromRectangle(bounds);
                // Clamping runs in this order: shift left or up to pull an overflowing right or
                // bottom edge in, then pin the left and top edges, then shrink width and height to
                // what is left. Example on a 0,0,1920,1080 screen with saved 1800,100,2500,300: X
                // becomes 1920-2500=-580, is pinned to 0, then width shrinks to 1920, giving
                // 0,100,1920,300. A window that fits, such as 1800,100,400,300, only shifts to
                // X=1520.
                if (bounds.Right > screen.Bounds.Right)
                {
                    bounds.X = screen.Bounds.Right - width;
                }
                if (bounds.Bottom > screen.Bounds.Bottom)
                {
                    bounds.Y = screen.Bounds.Bottom - height;
                }
                if (bounds.Left < screen.Bounds.Left)
                {
                    bounds.X = screen.Bounds.Left;
                }
                if (bounds.Top < screen.Bounds.Top)
                {
                    bounds.Y = screen.Bounds.Top;
                }
                // width and height are separate locals, so these checks test the saved size
                // against the adjusted position. bounds takes the final size only below.
                if (bounds.Left + width > screen.Bounds.Right)
                {
                    width = screen.Bounds.Right - bounds.Left;
                }
                if (bounds.Top + height > screen.Bounds.Bottom)
                {
                    height = screen.Bounds.Bottom - bounds.Top;
                }
                bounds.Width = width; bounds.Height = height;

                _HostForm.HostedForm.Bounds = bounds;
            }
        }
        /// <summary>
        /// The host is stored without a null check, and every method that reads the form state
        /// dereferences it.
        /// </summary>
        public WindowManager(AppFormHost hf)
        {
            _HostForm = hf;
        }
    }
}
