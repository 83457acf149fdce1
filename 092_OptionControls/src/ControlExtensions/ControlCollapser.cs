/*
 * Draws a clickable expand/collapse glyph followed by a single line of text, and toggles a
 * Collapsed flag on a left click or the Space key. Every change to Collapsed, focus or hover calls
 * Invalidate, and OnPaint redraws from that state, so painting never holds state of its own.
 * Sizing and painting share GetTextSize, so the glyph square, the preferred size and the text
 * offset all come from the same measurement. The glyph is drawn with the visual-style renderer
 * when available and otherwise by hand, with any failure in the styled path falling back to the
 * manual drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;

namespace ControlExtensions
{
    public sealed class ControlCollapser : UserControl
    {
        /// <summary>
        /// Shared by measuring and drawing so the measured size matches the text as painted: a
        /// single line, cut with an ellipsis, with '&amp;' shown literally and no extra padding.
        /// </summary>
        private const TextFormatFlags _textFormatFlags =
            TextFormatFlags.EndEllipsis
            | TextFormatFlags.HidePrefix
            | TextFormatFlags.NoPrefix
            | TextFormatFlags.SingleLine
            | TextFormatFlags.NoPadding;

        private bool _collapsed;

        public bool Collapsed
        {
            get => _collapsed;
            // Only a real change repaints and raises CollapsedChanged, so setting the current
            // value again does nothing.
            set
            {
                if (value != _collapsed)
                {
                    _collapsed = value;
                    Invalidate();
                    OnCollapsedChanged();
                }
            }
        }

        private void OnCollapsedChanged()
        {
            CollapsedChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler? CollapsedChanged;

        /// <summary>
        /// Set only by the mouse enter and leave handlers; it picks the hover form of the glyph
        /// when painting.
        /// </summary>
        public bool Hovered { get; private set; }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Hovered = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Hovered = false;
            Invalidate();
        }

        /// <summary>
        /// Only the left button toggles; a click anywhere in the control counts, not just on the
        /// glyph.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Left)
            {
                Collapsed = !Collapsed;
            }
        }

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int SetWindowTheme(IntPtr hWnd,
                                                [MarshalAs(UnmanagedType.LPWStr)] string? pszSubAppName,
                                                [MarshalAs(UnmanagedType.LPWStr)] string? pszSubIdList);

        /// <summary>
        /// SetWindowTheme needs the window handle, so the theme is applied here, each time the
        /// handle is created or recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // apply the Explorer theme on Windows Vista and later
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
            {
                SetWindowTheme(Handle, "explorer", null);
            }
        }

        /// <summary>
        /// Double buffering keeps the frequent Invalidate calls from flickering while the glyph and
        /// text repaint.
        /// </summary>
        public ControlCollapser()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Space toggles and is marked handled; every other key goes to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                Collapsed = !Collapsed;
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// An empty Text is measured as a single space so the height still matches one line of the
        /// font; the width is then set to 0, giving e.g. (0, lineHeight).
        /// </summary>
        private Size GetTextSize()
        {
            string text = String.IsNullOrEmpty(Text) ? " " : Text;
            var result = TextRenderer.MeasureText(text, Font, ClientSize, _textFormatFlags);

            if (String.IsNullOrEmpty(Text))
            {
                result.Width = 0;
            }

            return result;
        }

        /// <summary>
        /// The glyph square is at least 16 pixels; e.g. a text height of 13 and width of 40 gives
        /// max(16, 13) + 40 = 56.
        /// </summary>
        private int GetPreferredWidth()
        {
            var textSize = GetTextSize();
            int collapserDimension = Math.Max(16, textSize.Height);
            int preferredWidth = collapserDimension + textSize.Width;
            return preferredWidth;
        }

        /// <summary>
        /// Width never shrinks below the proposed width; height is the text height alone.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var textSize = GetTextSize();
            return new Size(Math.Max(proposedSize.Width, GetPreferredWidth()), textSize.Height);
        }

        /// <summary>
        /// The glyph square is placed relative to the bottom of the client area: with client height
        /// 20 and a square of 16, its top is at Y + 20 - 15 = Y + 5. The text starts right after
        /// the square.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var textSize = GetTextSize();
            int collapserDimension = Math.Max(16, textSize.Height);
            var collapserRect = new Rectangle(
                ClientRectangle.X,
                ClientRectangle.Y + ClientSize.Height - (collapserDimension - 1),
                collapserDimension,
                collapserDimension);

            DrawCollapser(e.Graphics, collapserRect, Collapsed, Hovered);

            TextRenderer.DrawText(
                e.Graphics,
                Text,
                Font,
                new Point(
                    ClientRectangle.X + collapserDimension,
                    ClientRectangle.Y),
                SystemColors.WindowText,
                _textFormatFlags);

            // The focus rectangle starts 2 pixels left of the text and spans the measured text
            // size, drawn only when the form shows focus cues.
            if (Focused && ShowFocusCues)
            {
                var textRect = new Rectangle(
                    ClientRectangle.X + collapserDimension - 2,
                    ClientRectangle.Y,
                    textSize.Width,
                    textSize.Height);

                ControlPaint.DrawFocusRectangle(e.Graphics, textRect);
            }
        }

        /// <summary>
        /// Any exception from the styled renderer drops to the manual drawing, so a missing or
        /// broken theme still shows a glyph.
        /// </summary>
        private static void DrawCollapser(Graphics g, Rectangle r, bool isCollapsed, bool isHovered)
        {
            bool styled = Application.RenderWithVisualStyles;

            if (styled)
            {
                try
                {
                    DrawCollapserStyled(g, r, isCollapsed, isHovered);
                }
                catch
                {
                    styled = false;
                }
            }

            if (!styled)
            {
                DrawCollapserManual(g, r, isCollapsed, isHovered);
            }
        }

        /// <summary>
        /// Hover selects part 4 instead of 2 and collapsed selects state 1 instead of 2 in the
        /// Explorer tree-view class; if that class cannot be loaded, the standard tree-view glyph
        /// is used, which has no hover form.
        /// </summary>
        private static void DrawCollapserStyled(Graphics g, Rectangle r, bool isCollapsed, bool isHovered)
        {
            int part = isHovered ? 4 : 2;
            int state = isCollapsed ? 1 : 2;

            VisualStyleRenderer renderer;

            try
            {
                renderer = new VisualStyleRenderer(
                    "Explorer::TreeView",
                    part,
                    state);
            }
            catch
            {
                renderer = new VisualStyleRenderer(isCollapsed
                    ? VisualStyleElement.TreeView.Glyph.Closed
                    : VisualStyleElement.TreeView.Glyph.Opened);
            }

            renderer.DrawBackground(g, r);
        }

        /// <summary>
        /// Draws a scaled 9x9 box centred in r (for r 16 wide, x = r.X + 3), filled white inside a
        /// ControlDark border with a horizontal bar; collapsed adds the vertical bar, giving a
        /// plus, while expanded stays a minus.
        /// </summary>
        private static void DrawCollapserManual(Graphics g, Rectangle r, bool isCollapsed, bool isHovered)
        {
            int width = Ui.ScaleWidth(9);
            int height = Ui.ScaleHeight(9);
            int x = r.X + (r.Width - width) / 2;
            int y = r.Y + (r.Height - height) / 2;

            g.FillRectangle(Brushes.White, x + 1, y + 1, width - 1, height - 1);
            g.DrawRectangle(new Pen(SystemBrushes.ControlDark), x, y, width - 1, height - 1);
            g.DrawLine(Pens.Black, x + Ui.ScaleWidth(2), y + height / 2, x + width - Ui.ScaleWidth(2) - 1, y + height / 2);

            if (isCollapsed)
            {
                g.DrawLine(Pens.Black, x + width / 2, y + Ui.ScaleHeight(2), x + width / 2, y + height - Ui.ScaleHeight(2) - 1);
            }
        }
    }
}
