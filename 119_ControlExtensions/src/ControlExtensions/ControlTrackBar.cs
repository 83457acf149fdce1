/*
 * Extends the WinForms TrackBar with custom keyboard stepping, snapping to multiples of
 * LargeChange, and queries of the native thumb and channel rectangles. ProcessCmdKey takes over
 * the arrow and page keys while the static ExtendedKeyHandling flag is set. The mouse handlers
 * record a pressed button so OnScroll can snap drags, and the rectangle getters send trackbar
 * messages to the window handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ControlExtensions
{
    public class ControlTrackBar : TrackBar
    {
        // the control handler deviates from the .net implementation by allowing
        // the up and down keys to be used when the control is focused and by snapping
        // page up and page down to multiples of LargeChange while shift is pressed.
        // See ProcessCmdKey for the keyboard handling.
        public static bool ExtendedKeyHandling = true;

        [StructLayout(LayoutKind.Sequential)]
        // ReSharper disable InconsistentNaming
        private struct RECT
        {
            public int Left; // x position of upper-left corner
            public int Top; // y position of upper-left corner
            public int Right; // x position of lower-right corner
            public int Bottom; // y position of lower-right corner
        }
        // ReSharper restore InconsistentNaming

        private const uint TBM_GETTHUMBRECT = 0x419;
        private const uint TBM_GETCHANNELRECT = 0x41A;

        [DllImport("user32.dll")]
        private static extern void SendMessage(IntPtr hwnd, uint msg, IntPtr wp, ref RECT lp);


        protected override void WndProc(ref Message m)
        {
            // Erase-background messages are marked as handled and never reach the base class, so
            // the default background erase is skipped.
            if (m.Msg == 0x0014) /* WM_ERASEBKGND */
            {
                m.Result = (IntPtr)0;
                return;
            }
            base.WndProc(ref m);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ExtendedKeyHandling)
            {
                int newValue;

                switch (keyData & Keys.KeyCode)
                {
                    // Up and Right both add SmallChange, and Left and Down subtract it. Each
                    // result is clamped to Minimum..Maximum before Value is set, and returning
                    // true stops the base class from handling the key.
                    case Keys.Up:
                    case Keys.Right:
                        newValue = Value + SmallChange;
                        if (newValue > Maximum)
                            newValue = Maximum;
                        Value = newValue;
                        return true;
                    case Keys.Left:
                    case Keys.Down:
                        newValue = Value - SmallChange;
                        if (newValue < Minimum)
                            newValue = Minimum;
                        Value = newValue;
                        return true;
                    case Keys.PageUp:
                        newValue = Value + LargeChange;
                        // With Shift held, the new value rounds down to a multiple of LargeChange.
                        // Value 7 with LargeChange 5 gives 12, then 10. Value -8 gives -3, and
                        // because -3/5 truncates to 0, the negative branch subtracts one more step
                        // to reach -5.
                        if ((ModifierKeys & Keys.Shift) != 0 && newValue % LargeChange != 0)
                        {
                            if (newValue >= 0)
                                newValue = newValue / LargeChange * LargeChange;
                            else
                                newValue = (newValue / LargeChange - 1) * LargeChange;
                        }
                        if (newValue > Maximum)
                            newValue = Maximum;
                        Value = newValue;
                        return true;
                    case Keys.PageDown:
                        newValue = Value - LargeChange;
                        // With Shift held, the value rounds up instead. Value 13 with LargeChange
                        // 5 gives 8, then (1+1)*5 = 10. Value -2 gives -7, and -7/5 truncates to
                        // -1, which is already the upper multiple -5.
                        if ((ModifierKeys & Keys.Shift) != 0 && newValue % LargeChange != 0)
                        {
                            if (newValue >= 0)
                                newValue = (newValue / LargeChange + 1) * LargeChange;
                            else
                                newValue = newValue / LargeChange * LargeChange;
                        }
                        if (newValue < Minimum)
                            newValue = Minimum;
                        Value = newValue;
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool mouseIsDown;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseIsDown = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseIsDown = false;
            base.OnMouseUp(e);
        }

        protected override void OnScroll(EventArgs e)
        {
            // Snapping happens only while a mouse button is held and Shift or the right button is
            // down. Integer division truncates toward zero, so Value 23 with LargeChange 10
            // becomes 20 and -23 becomes -20, and the result is then clamped.
            if (mouseIsDown)
            {
                if ((ModifierKeys & Keys.Shift) != 0
                    || (Control.MouseButtons & MouseButtons.Right) != 0)
                {
                    int newValue = Value/LargeChange*LargeChange;
                    if (newValue < Minimum)
                        newValue = Minimum;
                    if (newValue > Maximum)
                        newValue = Maximum;
                    Value = newValue;
                }
            }
            base.OnScroll(e);
        }

        public Rectangle GetThumbRect()
        {
            RECT r = new RECT();
            SendMessage(Handle, TBM_GETTHUMBRECT, IntPtr.Zero, ref r);
            // A Win32 RECT holds edges, so width is right minus left and height is bottom minus
            // top.
            return new Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        }

        public Rectangle GetChannelRect()
        {
            RECT r = new RECT();
            SendMessage(Handle, TBM_GETCHANNELRECT, IntPtr.Zero, ref r);
            return new Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        }
    }
}
