/*
 * Shows the chips of ColorPalette.Default in a grid and, when the OtherColor option is set, a
 * button under it. ChipBounds, IndexFromPoint, GetPreferredSize, OnLayout and OnPaint all take
 * their positions from the same ChipSize, Gap and Columns, so a change to one of these moves every
 * chip, the hit tests and the button together. A click is turned into a chip index by hit testing,
 * which sets Color (and so repaints) and raises ColorChanged. With HotFocus set, mouse moves keep
 * the hovered index in _hotIndex, and OnPaint frames that chip. The control sizes itself to its
 * preferred size when it is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// A grid of the default palette's colors, 8 to a row. Clicking a chip sets Color and raises
    /// ColorChanged; with ColorPaletteOption.OtherColor a button below the grid raises ChooseColor.
    /// The chip of the current color is drawn selected, the default color's chip is framed.
    /// </summary>
    public sealed class ControlColorPalette : Control
    {
        private const int Columns = 8;

        private readonly ColorPaletteOption _options;
        private readonly Color _defaultColor;
        private readonly Button _otherButton;
        private Color _color;
        /// <summary>
        /// Index of the hovered chip, or -1 for none; it only changes while HotFocus is set, or
        /// when the mouse leaves.
        /// </summary>
        private int _hotIndex = -1;

        public event ColorEventHandler ColorChanged;
        public event EventHandler ChooseColor;

        public ControlColorPalette(ColorPaletteOption options)
            : this(options, Color.Empty)
        {
        }

        public ControlColorPalette(ColorPaletteOption options, Color defaultColor)
            : this(options, defaultColor, Color.Empty)
        {
        }

        public ControlColorPalette(ColorPaletteOption options, Color defaultColor, Color color)
        {
            _options = options;
            _defaultColor = defaultColor;
            _color = color;
            DoubleBuffered = true;
            ResizeRedraw = true;

            _otherButton = new Button()
            {
                Name = "otherButton",
                Text = Ui.MapKeyToText("Color.Other"),
                Visible = (options & ColorPaletteOption.OtherColor) != 0,
            };
            // The button does not open anything itself; it only raises ChooseColor, with this
            // control as the sender.
            _otherButton.Click += (sender, e) => ChooseColor?.Invoke(this, EventArgs.Empty);
            Controls.Add(_otherButton);
            // This runs after the button exists because GetPreferredSize reads the button's
            // visibility and height.
            Size = GetPreferredSize(Size.Empty);
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                // The ARGB values are compared, so an equal color given under another name causes
                // no repaint; this setter raises no event.
                if (value.ToArgb() != _color.ToArgb())
                {
                    _color = value;
                    Invalidate();
                }
            }
        }

        private Size ChipSize { get { return Ui.ScaleSize(new Size(16, 16)); } }

        private int Gap { get { return Ui.ScaleWidth(3); } }

        /// <summary>
        /// Ceiling division, so a partial last row still counts: 20 colors give (20 + 7) / 8 = 3
        /// rows.
        /// </summary>
        private int Rows { get { return (ColorPalette.Default.Count + Columns - 1) / Columns; } }

        private Rectangle ChipBounds(int index)
        {
            Size chip = ChipSize;
            // Index 10 is column 10 % 8 = 2, row 10 / 8 = 1; with 16-pixel chips and a gap of 3, x
            // = 3 + 2 * 19 = 41 and y = 3 + 19 = 22.
            return new Rectangle(Gap + (index % Columns) * (chip.Width + Gap), Gap + (index / Columns) * (chip.Height + Gap), chip.Width, chip.Height);
        }

        private int IndexFromPoint(Point p)
        {
            // Points in the gaps between chips, or below the grid, match no chip and give -1.
            for (int i = 0; i < ColorPalette.Default.Count; i++)
            {
                if (ChipBounds(i).Contains(p))
                    return i;
            }
            return -1;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size chip = ChipSize;
            // With 16-pixel chips and a gap of 3, the width is 3 + 8 * 19 = 155; the height adds
            // the button's row only when the button is visible.
            int width = Gap + Columns * (chip.Width + Gap);
            int height = Gap + Rows * (chip.Height + Gap);
            if (_otherButton.Visible)
            {
                height += _otherButton.GetPreferredSize(Size.Empty).Height + Gap;
            }
            return new Size(width, height);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            Size chip = ChipSize;
            int top = Gap + Rows * (chip.Height + Gap);
            // The button's top is the same grid height that GetPreferredSize uses, and it spans
            // the client width less one gap on each side.
            _otherButton.Bounds = new Rectangle(Gap, top, ClientSize.Width - 2 * Gap, _otherButton.GetPreferredSize(Size.Empty).Height);
            base.OnLayout(levent);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // HotFocus frames the chip under the mouse.
            if ((_options & ColorPaletteOption.HotFocus) != 0)
            {
                int index = IndexFromPoint(e.Location);
                // The control repaints only when the hovered index changes, which includes moving
                // from a chip into a gap (-1).
                if (index != _hotIndex)
                {
                    _hotIndex = index;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hotIndex >= 0)
            {
                _hotIndex = -1;
                Invalidate();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = IndexFromPoint(e.Location);
            if (index >= 0)
            {
                // ColorChanged is raised on every chip click, even when the clicked color is
                // already the current one.
                Color = ColorPalette.Default[index].Color;
                ColorChanged?.Invoke(this, new ColorEventArgs(Color));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ColorPalette palette = ColorPalette.Default;
            int selected = palette.IndexOfColor(_color);
            int byDefault = palette.IndexOfColor(_defaultColor);
            for (int i = 0; i < palette.Count; i++)
            {
                Rectangle r = ChipBounds(i);
                using (SolidBrush brush = new SolidBrush(palette[i].Color))
                {
                    e.Graphics.FillRectangle(brush, r);
                }
                // DrawRectangle covers one pixel more than its width and height, so the border is
                // shrunk to stay inside the chip.
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                // A selected or hovered chip gets a frame 2 pixels outside the chip, drawn in the
                // gap; it takes priority over the 1-pixel frame of the default color.
                if (i == selected || i == _hotIndex)
                {
                    e.Graphics.DrawRectangle(SystemPens.Highlight, r.X - 2, r.Y - 2, r.Width + 3, r.Height + 3);
                }
                else if (i == byDefault)
                {
                    e.Graphics.DrawRectangle(SystemPens.ControlText, r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);
                }
            }
            base.OnPaint(e);
        }
    }
}
