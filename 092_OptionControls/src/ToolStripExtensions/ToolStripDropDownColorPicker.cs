/*
 * A dropdown showing a table of palette color buttons. When a non-empty otherColor is given, it
 * also adds an "other color" swatch, a Choose command and a default color swatch. Full-width user
 * items can be appended or inserted at the top. The selection is either a color (user item -1) or
 * a user item index, and AdaptSelection rechecks the buttons by the type of their Tag. Every click
 * first updates the selection and then raises ColorClicked with the selected color, the other
 * color and the user item index.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ControlExtensions;

namespace ToolStripExtensions
{
    public sealed class ToolStripDropDownColorPicker :
        ToolStripDropDown
    {
        /// <summary>
        /// Carries the picker's state at the moment of the click.
        /// </summary>
        public class ColorPickerEventArgs : EventArgs
        {
            public Color Color { get; private set; }
            public Color OtherColor { get; private set; }
            public int UserItem { get; private set; }

            public ColorPickerEventArgs(Color color, Color otherColor, int userItem)
            {
                this.Color = color;
                this.OtherColor = otherColor;
                this.UserItem = userItem;
            }
        }

        /// <summary>
        /// -1 means a color is selected rather than a user item.
        /// </summary>
        private int _selectedUserItem = -1;
        private int _userItemCount = 0;

        public int SelectedUserItem
        {
            get
            {
                return _selectedUserItem;
            }
            set
            {
                // The valid range is -1 to the user item count minus one, so with no user items
                // only -1 is allowed.
                if (value < -1 || value >= _userItemCount)
                {
                    throw new ArgumentException("Bad SelectedUserItem value!");
                }
                if (value != _selectedUserItem)
                {
                    _selectedUserItem = value;
                    AdaptSelection();
                }
            }
        }

        private Color _selectedColor;
        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                if (value != _selectedColor)
                {
                    _selectedColor = value;
                    AdaptSelection();
                }
            }
        }

        private void AdaptSelection()
        {
            foreach (object o in this.Items)
            {
                ToolStripButton item = o as ToolStripButton;
                if (item != null)
                {
                    if (item.Tag is Color)
                    {
                        // A color button is checked only when no user item is selected. Comparing
                        // ToArgb makes Color.Red match Color.FromArgb(255, 255, 0, 0), which Color
                        // equality would treat as different.
                        item.Checked = (_selectedUserItem < 0) && ((Color)item.Tag).ToArgb() == _selectedColor.ToArgb();
                    }
                    else if (item.Tag is int)
                    {
                        // A user item is checked when its index tag equals the selected index.
                        item.Checked = (int)item.Tag == _selectedUserItem;
                    }
                }
            }
        }

        private Color _otherColor;
        public Color OtherColor
        {
            get
            {
                return _otherColor;
            }
            set
            {
                // A picker built with an Empty otherColor has no other-color button, so this
                // setter refuses to run.
                if (_otherColor == Color.Empty)
                {
                    throw new Exception("ToolStripDropDownColorPicker has been created to ignore OtherColor");
                }
                if (value != _otherColor)
                {
                    _otherColor = value;
                    _otherColorItem.Tag = value;
                    ImageFill(_otherColorItem.Image, value);
                    // The text reads "name" plus "(#RRGGBB)" with alpha left out. For example, R
                    // 255, G 128, B 0 gives "#FF8000".
                    _otherColorItem.Text = Ui.MapKeyToText("Color.Other") + "\n" + "(#" + value.R.ToString("X2") + value.G.ToString("X2") + value.B.ToString("X2") + ")";
                    _otherColorItem.Checked = ((Color)_otherColorItem.Tag).ToArgb() == _selectedColor.ToArgb();
                    _otherColorItem.Invalidate();
                }
            }
        }

        private void ImageFill(Image image, Color fillColor)
        {
            using (Graphics g = Graphics.FromImage(image))
            {
                // Paints the bitmap in place. The border uses Width - 1 and Height - 1 because
                // DrawRectangle includes its right and bottom edges.
                g.Clear(fillColor);
                g.DrawRectangle(SystemPens.ControlLight, 0, 0, image.Width - 1, image.Height - 1);
            }
        }

        private ToolStripButton AddColorPaletteToolStripButton(ColorPaletteEntry cpe, Color selectedColor)
        {
            Bitmap image = new Bitmap(16, 16);
            Color color = cpe.Color;
            this.ImageFill(image, color);
            ToolStripButton result = (ToolStripButton)this.Items.Add(image);
            result.Text = cpe.Name + "\n" + "(#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2") + ")";
            result.DisplayStyle = ToolStripItemDisplayStyle.Image;
            result.Tag = color;
            // An Empty selection leaves every palette button unchecked.
            result.Checked = selectedColor != Color.Empty && (color.ToArgb() == selectedColor.ToArgb());
            result.Click += new EventHandler(this.ColorItem_Clicked);
            result.Padding = new Padding(0, 0, 0, 0);
            return result;
        }

        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(2);
            }
        }

        private void ColorItem_Clicked(object sender, EventArgs e)
        {
            // The color is set before the user item is cleared, so the event arguments show the
            // new state. AdaptSelection may run once for each of the two changes.
            this.SelectedColor = (Color)(((ToolStripItem)sender).Tag);
            this.SelectedUserItem = -1;
            this.OnColorClicked();
        }

        private void OtherColorSelectorItem_Clicked(object sender, EventArgs e)
        {
            // The dialog starts at the current other color. Cancelling changes nothing and raises
            // no event.
            using (ColorDialog cd = new ColorDialog())
            {
                cd.Color = this.OtherColor;
                cd.FullOpen = true;
                if (cd.ShowDialog(this.Parent) == DialogResult.OK)
                {
                    // This handler is attached only in other-color mode, so the OtherColor
                    // setter's Empty check cannot fail here.
                    this.OtherColor = cd.Color;
                    this.SelectedColor = cd.Color;
                    this.SelectedUserItem = -1;
                    this.OnColorClicked();
                }
            }
        }

        private void UserItem_Clicked(object sender, EventArgs e)
        {
            // The Tag holds the index that AddUserItem assigned. SelectedColor is left untouched,
            // so the event still carries the last color.
            this.SelectedUserItem = (int)((ToolStripItem)sender).Tag;
            this.OnColorClicked();
        }

        public event EventHandler<ColorPickerEventArgs> ColorClicked;
        private void OnColorClicked()
        {
            if (this.ColorClicked != null)
            {
                this.ColorClicked(this, new ColorPickerEventArgs(this.SelectedColor, this.OtherColor, this.SelectedUserItem));
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        public bool AddUserItemAtTop
        { get; set; }

        private ToolStripItem AddSeparatorItem()
        {
            // The separator is an etched line spanning every column. It is disabled so keyboard
            // navigation skips it.
            ToolStripItem separatorItem = new ToolStripControlHost(new ControlEtchedLine());
            if (AddUserItemAtTop)
            {
                this.Items.Insert(0, separatorItem);
            }
            else
            {
                this.Items.Add(separatorItem);
            }
            separatorItem.DisplayStyle = ToolStripItemDisplayStyle.None;
            separatorItem.Dock = DockStyle.Fill;
            TableLayoutSettings layoutSettings = (TableLayoutSettings)this.LayoutSettings;
            layoutSettings.SetColumnSpan(separatorItem, layoutSettings.ColumnCount);
            separatorItem.Enabled = false; // we must disable it manually to avoid navigation focus problems when pressing up/down
            return separatorItem;
        }

        public ToolStripButton AddUserItem(Image image, string text)
        {
            // The separator is added only before the first user item. With AddUserItemAtTop, the
            // separator is inserted at 0 and then the item at 0, so the item sits above it. Later
            // items, also inserted at 0, appear in reverse order of adding.
            if (_userItemCount == 0)
            {
                AddSeparatorItem();
            }
            if (image != null && text != null)
            {
                text = "   " + text; // hack to implement padding for image and text
            }

            ToolStripButton result = new ToolStripButton(text, image);
            if (AddUserItemAtTop)
            {
                this.Items.Insert(0, result);
            }
            else
            {
                this.Items.Add(result);
            }
            if (image == null)
            {
                // The display style follows which of image and text are non-null, and shows
                // nothing when both are null.
                result.DisplayStyle = (text == null) ? ToolStripItemDisplayStyle.None : ToolStripItemDisplayStyle.Text;
            }
            else
            {
                result.DisplayStyle = (text == null) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            }
            result.TextAlign = ContentAlignment.MiddleCenter;
            result.Dock = DockStyle.Fill;
            TableLayoutSettings layoutSettings = (TableLayoutSettings)this.LayoutSettings;
            layoutSettings.SetColumnSpan(result, layoutSettings.ColumnCount);
            result.AutoToolTip = false;
            result.Click += new EventHandler(this.UserItem_Clicked);
            // The index is the count before incrementing, so the first user item gets 0 and the
            // second gets 1.
            result.Tag = _userItemCount;
            _userItemCount++;

            // Recomputes the checks so the new button matches the current selection.
            AdaptSelection();

            return result;
        }

        /// <summary>
        /// Palette only: Empty selected, default and other colors mean no other-color, Choose or
        /// default buttons are added.
        /// </summary>
        public ToolStripDropDownColorPicker(System.ComponentModel.IContainer container, ColorPalette palette, int paletteColumns)
            : this(container, Color.Empty, Color.Empty, Color.Empty, palette, paletteColumns)
        {
        }

        /// <summary>
        /// Uses the default palette laid out in 8 columns.
        /// </summary>
        public ToolStripDropDownColorPicker(System.ComponentModel.IContainer container, Color selectedColor, Color defaultColor, Color otherColor)
            : this(container, selectedColor, defaultColor, otherColor, ColorPalette.Default, 8)
        {
        }

        public ToolStripDropDownColorPicker(
            System.ComponentModel.IContainer container,
            Color selectedColor, Color defaultColor, Color otherColor,
            ColorPalette palette, int paletteColumns)
        {
            if (container != null)
            {
                // Adding the picker to the container ties its disposal to the container's
                // disposal.
                container.Add(this);
            }

            _selectedColor = selectedColor;
            _otherColor = otherColor;

            this.SuspendLayout();

            this.LayoutStyle = ToolStripLayoutStyle.Table;
            TableLayoutSettings layoutSettings = this.LayoutSettings as TableLayoutSettings;
            this.ImageScalingSize = Ui.ScaleSize(new Size(16, 16));

            layoutSettings.ColumnCount = paletteColumns;
            // Ceiling division: 40 colors in 8 columns give (40 + 7) / 8 = 5 rows, and 42 colors
            // give 6. Zero columns throws DivideByZeroException.
            layoutSettings.RowCount = (palette.Count + layoutSettings.ColumnCount - 1) / layoutSettings.ColumnCount;

            foreach (ColorPaletteEntry cpe in palette)
            {
                this.AddColorPaletteToolStripButton(cpe, selectedColor);
            }

            // The extra row holds the other swatch (1 column), the Choose command (ColumnCount - 2
            // columns) and the default swatch (1 column), which together fill exactly one row.
            if (otherColor != Color.Empty)
            {
                _otherColorItem = AddColorPaletteToolStripButton(new ColorPaletteEntry(Ui.MapKeyToText("Color.Other"), otherColor), selectedColor);
                ToolStripItem currentColorItem = this.Items.Add(Ui.MapKeyToText("Color.Command.Choose"));
                currentColorItem.Click += new EventHandler(this.OtherColorSelectorItem_Clicked);
                currentColorItem.AutoToolTip = false;
                layoutSettings.SetColumnSpan(currentColorItem, layoutSettings.ColumnCount - 2);
                currentColorItem.Dock = DockStyle.Fill;
                currentColorItem.Padding = new Padding(0, 2, 0, 2);
                currentColorItem.Margin = new Padding(2, 0, 2, 0);

                AddColorPaletteToolStripButton(new ColorPaletteEntry(Ui.MapKeyToText("Color.Default"), defaultColor), selectedColor);
            }

            // Resumes layout and runs the layout that was held back while the items were added.
            this.ResumeLayout();
        }

        private ToolStripButton _otherColorItem;
    }
}
