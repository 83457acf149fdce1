using System;
using System.Windows.Forms;
using System.Drawing;
using ControlExtensions;
using System.ComponentModel;

namespace ToolStripExtensions
{
    /// <summary>
    /// Implements a drop-down for a color picker.
    /// </summary>
    public sealed class ToolStripDropDownColorPicker : ToolStripDropDown
    {
        /// <summary>
        /// Event data for ColorClicked. UserItem is -1 when a palette chip or the other colour was
        /// picked, otherwise the index of the clicked user item.
        /// </summary>
        public class ColorPickerEventArgs : EventArgs
        {
            public Color Color { get; private set; }
            public Color OtherColor { get; private set; }
            public int UserItem { get; private set; }
            public ColorPickerEventArgs(Color color, Color otherColor, int userItem)
            {
                Color = color;
                OtherColor = otherColor;
                UserItem = userItem;
            }
        }

        /// <summary>
        /// userItemCount holds the number of user items.
        /// </summary>
        private int _userItemCount = 0;
        private Color _selectedColor;
        /// <summary>
        /// Index of the checked user item, or -1 for none. Values below -1 or at or above the
        /// current user item count throw, so user items must be added before they can be selected.
        /// Setting the same value again skips AdaptSelection.
        /// </summary>
        public int SelectedUserItem
        {
            get { return _selectedUserItem; }
            set
            {
                if(value < -1 ||
                    value >= _userItemCount)
                {
                    throw new ArgumentException("Bad SelectedUserItem value!");
                }
                if(value != _selectedUserItem)
                {
                    _selectedUserItem = value;
                    AdaptSelection();
                } 
            }
        }

        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }

            set
            {
                if(value != _selectedColor)
                {
                    _selectedColor = value;
                    AdaptSelection();
                }
            }
        }

        /// <summary>
        /// Recomputes Checked on every button from the current selection. Colour chips are checked
        /// only while no user item is selected and their ARGB value matches. ToArgb is compared so
        /// that a named colour and an unnamed one with the same components still match. Buttons
        /// tagged with an int are user items.
        /// </summary>
        private void AdaptSelection()
        {
            foreach (object item in Items)
            {
                ToolStripButton tsb = item as ToolStripButton;
                if (tsb != null)
                {
                    if (tsb.Tag is Color)
                    {
                        tsb.Checked = (_selectedUserItem < 0) && (((Color)tsb.Tag).ToArgb() == _selectedColor.ToArgb());
                    }
                    else if (tsb.Tag is Int32)
                    {
                        tsb.Checked = (((int)tsb.Tag) == _selectedUserItem);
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
                // OtherColor can only be changed when the picker was built with a non-empty other
                // colour; otherwise there is no other-colour chip to update.
                if(_otherColor == Color.Empty)
                {
                    throw new Exception("ToolStripDropDownColorPicker has been created to ignore OtherColor");
                }

                if(value != _otherColor)
                {
                    _otherColor = value;
                    _otherColorItem.Tag = value;
                    ImageFill(_otherColorItem.Image, value);

                    // The label carries the hex RGB without alpha, e.g. R=255, G=0, B=128 gives
                    // "(#FF0080)".
                    _otherColorItem.Text = ControlExtensions.Ui.MapKeyToText(@"Color.Other") +
                        "\n(#" + value.R.ToString("X2") + value.G.ToString("X2") + value.B.ToString("X2") + ")";
                    _otherColorItem.Checked = ((Color)_otherColorItem.Tag).ToArgb() == _selectedColor.ToArgb();
                    _otherColorItem.Invalidate();
                }
            }
        }

        /// <summary>
        /// The border is drawn at Width-1 and Height-1 because DrawRectangle's right and bottom
        /// edges fall one pixel beyond the given size.
        /// </summary>
        private void ImageFill(Image image, Color fillColor)
        {
            // Fill in the image with the specified color.
            using(Graphics g = Graphics.FromImage(image))
            {
                g.Clear(fillColor);
                g.DrawRectangle(SystemPens.ControlLight, 0, 0, image.Width - 1, image.Height - 1);
            }
        }

        private ToolStripButton _otherColorItem;

        private ToolStripButton AddColorPaletteToolStripButton(ColorPaletteEntry cpe, Color selectedColor)
        {
            // Chips are created at 16x16. ImageScalingSize decides the size they are displayed at.
            Bitmap b = new Bitmap(16, 16); 
            Color cpeColor = cpe.Color;
            ImageFill(b, cpeColor);

            ToolStripButton tsb = (ToolStripButton)Items.Add(b);
            tsb.Text = cpe.Name + "\n(#" + cpeColor.R.ToString("X2") + cpeColor.G.ToString("X2") + cpeColor.B.ToString("X2") + ")";
            tsb.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsb.Tag = cpeColor;
            // An empty selected colour checks no chip.
            tsb.Checked = ((selectedColor != Color.Empty) && (cpeColor.ToArgb() == selectedColor.ToArgb()));
            tsb.Click += ColorItem_Clicked;
            tsb.Padding = new Padding(0);
            return tsb;
        }

        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(2);
            }
        }

        /// <summary>
        /// The user item is cleared after the colour is set, so the last AdaptSelection call sees
        /// both new values.
        /// </summary>
        private void ColorItem_Clicked(object sender, EventArgs e)
        {
            SelectedColor = (Color)((ToolStripItem)sender).Tag;
            SelectedUserItem = -1;
            OnColorClicked(); 
        }

        // This is the handler for clicking the "Other:" color selector box.
        private void OtherColorSelectorItem_Clicked(object sender, EventArgs e)
        {
            using (ColorDialog colorDlg = new ColorDialog())
            {
                colorDlg.Color = OtherColor;
                colorDlg.FullOpen = true;

                // The dialog is owned by the drop-down's parent.
                if (colorDlg.ShowDialog(Parent) == DialogResult.OK)
                {
                    // OtherColor is updated first so that the chip's tag and label are current
                    // when the selection is rechecked.
                    OtherColor = colorDlg.Color;
                    SelectedColor = colorDlg.Color;
                    SelectedUserItem = -1;
                    OnColorClicked();
                }
            }
        }

        private void UserItem_Clicked(object sender, EventArgs e)
        {
            SelectedUserItem = (int)((ToolStripItem)sender).Tag;
            OnColorClicked();
        }

        public event EventHandler<ColorPickerEventArgs> ColorClicked;

        private void OnColorClicked()
        {
            if (ColorClicked != null)
            {
                ColorClicked(this, new ColorPickerEventArgs(SelectedColor, OtherColor, SelectedUserItem));
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        /// <summary>
        /// Determines whether User Items should be inserted at the top of the list
        /// of color palette items.
        /// </summary>
        public bool AddUserItemAtTop { get; set; }

        /// <summary>
        /// Adds a line between the top user items and the palette area.
        /// </summary>
        private ToolStripItem AddSeparatorItem()
        {
            // The separator sits where user items go. At the top it is inserted at index 0 before
            // the first user item, so user items inserted later land above it.
            ToolStripItem tsi = new ToolStripControlHost(new ControlEtchedLine());
            if (AddUserItemAtTop)
            {
                Items.Insert(0, tsi);
            }
            else
            {
                Items.Add(tsi);
            }
            tsi.DisplayStyle = ToolStripItemDisplayStyle.None;   // Hide the text display
            tsi.Dock = DockStyle.Fill;
            TableLayoutSettings tableSettings = (TableLayoutSettings)LayoutSettings;
            tableSettings.SetColumnSpan(tsi, tableSettings.ColumnCount); // Span all the available columns

            tsi.Enabled = false; // If enabled, it will absorb mouse and keyboard events,
                                 // preventing the color dropdown from receiving them.
            return tsi;
        }

        /// <summary>
        /// Adds an item area at the top of the list of palette options, allowing for other, maybe
        /// user defined color choices to be inserted. This should be called after the
        /// constructor has been called. The dimensions of the palette area are determined
        /// based on the options passed in the constructor. 
        /// </summary>
        public ToolStripButton AddUserItem(Image image, string text)
        {
            // Only the first user item adds the separator.
            if (_userItemCount == 0)
            {
                AddSeparatorItem(); // Put a divider line between these items and the palette area
            }

            // Need some extra space between the color chip and the text label
            if((image != null) && (text != null))
            {
                text = "   " + text;
            }

            ToolStripButton tsb = new ToolStripButton(text, image);
            if (AddUserItemAtTop)
            {
                // Inserting at index 0 puts later user items above earlier ones, while their Tag
                // index still counts up.
                Items.Insert(0, tsb);
            }
            else
            {
                Items.Add(tsb);
            }
            
            if(image == null)
            {
                tsb.DisplayStyle = (text == null) ? ToolStripItemDisplayStyle.None : ToolStripItemDisplayStyle.Text; 
            }
            else
            {
                tsb.DisplayStyle = (text == null) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            } 
            tsb.TextAlign = ContentAlignment.MiddleCenter;

            tsb.Dock = DockStyle.Fill;
            TableLayoutSettings tableSettings = (TableLayoutSettings)LayoutSettings;
            tableSettings.SetColumnSpan(tsb, tableSettings.ColumnCount); // Span all the available columns
            tsb.AutoToolTip = false;
            tsb.Click += UserItem_Clicked;
            // The Tag holds the user item index that SelectedUserItem and ColorClicked report.
            tsb.Tag = _userItemCount;
            _userItemCount++;
            AdaptSelection();

            return tsb;
        }

        // Creates a dropdown menu to choose a color from the given ColorPalette 
        public ToolStripDropDownColorPicker(IContainer container, ColorPalette palette, int paletteColumns) : 
            this(container, Color.Empty, Color.Empty, Color.Empty, palette, paletteColumns)
        {
        }

        // Creates a dropdown menu to choose a color from the default palette plus
        // user-specified, default, and "other" colors
        public ToolStripDropDownColorPicker(IContainer container, Color selectedColor, Color defaultColor, Color otherColor) :
            this(container, selectedColor, defaultColor, otherColor, ColorPalette.Default, 8)
        {
        }

        private int _selectedUserItem = -1;

        public ToolStripDropDownColorPicker(IContainer container, Color selectedColor, Color defaultColor, Color otherColor, ColorPalette palette, int paletteColumns)
        {
            if (container != null)
            {
                container.Add(this);
            }

            _selectedColor = selectedColor;
            _otherColor = otherColor;

            // Layout is suspended while the table is filled and resumed once at the end.
            SuspendLayout();

            LayoutStyle = ToolStripLayoutStyle.Table;

            var layout = (LayoutSettings as TableLayoutSettings);
            ImageScalingSize = ControlExtensions.Ui.ScaleSize(new Size(16, 16));

            layout.ColumnCount = paletteColumns;
            // Rounding-up division: 40 colours in 8 columns give 5 rows, and 41 give 6.
            layout.RowCount = (palette.Count + layout.ColumnCount - 1) / layout.ColumnCount;

            // Fill in the matrix of color squares
            foreach (ColorPaletteEntry cpe in palette)
            {
                AddColorPaletteToolStripButton(cpe, selectedColor);
            }

            // The other and default row is only built when a non-empty other colour is given.
            // Otherwise OtherColor stays empty and its setter throws.
            if(otherColor != Color.Empty)
            {
                _otherColorItem = AddColorPaletteToolStripButton(
                    new ColorPaletteEntry(ControlExtensions.Ui.MapKeyToText("Color.Other"), otherColor), selectedColor);
                var tsi = Items.Add(Ui.MapKeyToText(@"Color.Command.Choose"));
                tsi.Click += OtherColorSelectorItem_Clicked;
                tsi.AutoToolTip = false;
                // With 8 columns the button spans 6, leaving two cells for the other-colour chip
                // before it and the default chip after it. The column count must exceed 2 for a
                // positive span.
                layout.SetColumnSpan(tsi, layout.ColumnCount - 2); // Span the columns left beside the two color entries
                tsi.Dock = DockStyle.Fill;
                tsi.Padding = new Padding(0, 2, 0, 2);
                tsi.Margin = new Padding(2, 0, 2, 0);

                // Fill in the bottom row with two color-picker entries, "Other" and... "Default."
                AddColorPaletteToolStripButton(
                    new ColorPaletteEntry(Ui.MapKeyToText("Color.Default"), defaultColor), selectedColor);
            }

            ResumeLayout();
        }
    } // class ToolStripDropDownColorPicker
} // namespace ToolStripExtensions
