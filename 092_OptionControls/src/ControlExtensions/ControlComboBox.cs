/*
 * Draws an image beside each item's text in a combo box. A non-empty image size given to the
 * constructor switches the box to owner-drawn variable mode, sets the item height from that size,
 * and creates a bitmap list that Add keeps in step with Items. OnDrawItem paints the background,
 * then calls DrawItemImage, whose returned width becomes the indent DrawItemText uses. Under Aero
 * visual styles, highlighted rows get a gradient fill with a double border; otherwise the standard
 * background is drawn.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace ControlExtensions
{
    public class ControlComboBox : ComboBox
    {
        #region lists

        /// <summary>
        /// DrawItemImage looks up bitmaps by item index, so when images are in use every item must
        /// be added here to keep _images aligned with Items.
        /// </summary>
        public void Add(string text, Bitmap image)
        {
            Items.Add(text);

            // With no image size the list is null, so the bitmap is dropped and only the text is
            // stored.
            if (_images != null)
            {
                _images.Add(image);
            }
        }

        /// <summary>
        /// Index-aligned with Items; null unless a non-empty image size was given, in which case
        /// DrawMode is also left unchanged.
        /// </summary>
        private List<Bitmap>
            _images;

        #endregion

        #region Painting

        public Size ImageSize { get; private set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {

            base.OnDrawItem(e);

            // An index of -1 means there is no item to draw, such as an empty edit portion;
            // returning here keeps Items and _images from being read out of range.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }

            if (Ui.CurrentVisualStyleClass == Ui.VisualStyleClass.Aero
                && Application.RenderWithVisualStyles)
            {
                // The edit portion is filled with BackColor, or with SystemColors.Control when the
                // item is disabled.
                if ((e.State & DrawItemState.ComboBoxEdit) != 0) // edit field
                {
                    using (var fillBrush = new SolidBrush((e.State
                        & DrawItemState.Disabled) == 0
                        ? BackColor : SystemColors.Control))
                    {
                        e.Graphics.FillRectangle(fillBrush, e.Bounds);
                    }
                }
                else
                {
                    // Masking to Focus and Selected leaves four cases; only Selected and
                    // Focus|Selected get the highlight, and the rest fall to the default
                    // background.
                    switch (e.State
                        & (DrawItemState.Focus | DrawItemState.Selected))
                    {
                        case DrawItemState.Selected:
                            using (Brush fillBrush = new LinearGradientBrush(
                                e.Bounds,
                                ProfessionalColors.MenuItemSelectedGradientBegin,
                                ProfessionalColors.MenuItemSelectedGradientEnd,
                                LinearGradientMode.Vertical))
                            {
                                e.Graphics.FillRectangle(fillBrush, e.Bounds);
                            }

                            // DrawRectangle also covers the right and bottom edge pixels, so
                            // 100x20 bounds become a 99x19 outline; Inflate(-1, -1) then yields a
                            // 97x17 white inner border.
                            Rectangle rect = new Rectangle(e.Bounds.X,
                                e.Bounds.Y, e.Bounds.Width - 1,
                                e.Bounds.Height - 1);

                            using (var pen = new Pen(
                                ProfessionalColors.MenuItemBorder))
                            {
                                e.Graphics.DrawRectangle(pen, rect);
                            }

                            rect.Inflate(-1, -1);
                            e.Graphics.DrawRectangle(Pens.White, rect);

                            break;

                        case DrawItemState.Focus | DrawItemState.Selected:
                            using (Brush fillBrush = new LinearGradientBrush(
                                e.Bounds,
                                ProfessionalColors.MenuItemSelectedGradientBegin,
                                ProfessionalColors.MenuItemSelectedGradientEnd,
                                LinearGradientMode.Vertical))
                            {
                                e.Graphics.FillRectangle(fillBrush, e.Bounds);
                            }

                            rect = new Rectangle(e.Bounds.X,
                                e.Bounds.Y, e.Bounds.Width - 1,
                                e.Bounds.Height - 1);

                            using (var pen = new Pen(
                                ProfessionalColors.MenuItemBorder))
                            {
                                e.Graphics.DrawRectangle(pen, rect);
                            }

                            rect.Inflate(-1, -1);
                            e.Graphics.DrawRectangle(Pens.White, rect);

                            break;

                        default:
                            e.DrawBackground();

                            break;
                    }
                }

                // The returned image width is used as the indent even for items without a bitmap,
                // so text in every row starts at the same x position.
                int indent = DrawItemImage(e);
                DrawItemText(e, indent, SystemColors.MenuText);

                // Both bits must be set: the focus rectangle is drawn only on the edit portion
                // while it has focus.
                if ((e.State & (DrawItemState.ComboBoxEdit | DrawItemState.Focus))
                    == (DrawItemState.ComboBoxEdit | DrawItemState.Focus))
                {
                    e.DrawFocusRectangle();
                }
            }
            else
            {
                e.DrawBackground();
                int	indent = DrawItemImage(e);
                DrawItemText(e, indent, e.ForeColor);

                if ((e.State & DrawItemState.Focus) != 0 &&
                    (e.State & DrawItemState.NoFocusRect) == 0)
                {
                    e.DrawFocusRectangle();
                }
            }
        }

        private int DrawItemImage(DrawItemEventArgs e)
        {
            // With AutoScale on, the configured size is scaled through Ui so images keep their
            // proportions at other display settings.
            int width = AutoScale
                ? Ui.ScaleWidth(ImageSize.Width) : ImageSize.Width;
            int height = AutoScale
                ? Ui.ScaleHeight(ImageSize.Height) : ImageSize.Height;

            if (_images != null)
            {
                Bitmap image = _images[e.Index];

                if (image != null)
                {
                    if ((e.State & DrawItemState.Disabled) == 0)
                    {
                        e.Graphics.DrawImage(image,
                            new Rectangle(
                                e.Bounds.X + 1,
                                e.Bounds.Y + (e.Bounds.Height - height) / 2,
                                width, height));
                    }
                    else
                    {
                        // The disabled look is rendered onto a temporary bitmap at the image's own
                        // size over BackColor, then scaled into the same rectangle as an enabled
                        // image.
                        Bitmap bmp = new Bitmap(image.Width, image.Height);
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            ControlPaint.DrawImageDisabled(g, image, 0, 0,
                                BackColor);
                        }

                        e.Graphics.DrawImage(bmp,
                            new Rectangle(
                                e.Bounds.X + 1,
                                e.Bounds.Y + (e.Bounds.Height - height) / 2,
                                width, height));

                        bmp.Dispose();
                    }
                }
            }

            // Width is returned even when nothing was drawn, which keeps the text indent constant.
            return width;
        }

        private void DrawItemText(DrawItemEventArgs e, int indent,
            Color enabledTextColor)
        {
            using (var textBrush = new SolidBrush((e.State & DrawItemState.Disabled) == 0
                   ? enabledTextColor : SystemColors.GrayText))
            {
                StringFormat format = new StringFormat(
                    StringFormatFlags.NoWrap);
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;

                Rectangle itemTextLoc = e.Bounds;
                // Skips a 1 pixel margin, the image width, 1 more pixel and a 4 pixel gap; with a
                // 16 pixel image the text starts 22 pixels in and the width shrinks by the same
                // amount.
                itemTextLoc.X += 1 + indent + 1 + 4;
                itemTextLoc.Width -= 1 + indent + 1 + 4;

                e.Graphics.DrawString(Items[e.Index].ToString(), e.Font,
                    textBrush, itemTextLoc, format);
            }
        }

        #endregion

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            // Every valid item is given the same height, the ItemHeight the constructor derived
            // from the image size.
            if (e.Index > -1 && e.Index < Items.Count)
            {
                e.ItemHeight = ItemHeight;
            }
        }

        public bool AutoScale { get; private set; }

        public ControlComboBox()
            : this(Size.Empty, true)
        {
        }

        /// <summary>
        /// Uses the hiding Height below, so it includes any extra height added for images.
        /// </summary>
        public int Bottom
        {
            get { return Top + Height; }
        }

        /// <summary>
        /// Hides the base Height, so only callers typed as ControlComboBox see this value. With
        /// images it reports at least ItemHeight + 6: for an ItemHeight of 18 and a base height of
        /// 21, it returns 24.
        /// </summary>
        public new int Height
        {
            get
            {
                if (ImageSize != Size.Empty
                    && (ItemHeight + 6) > base.Height)
                {
                    return ItemHeight + 6;
                }
                else
                {
                    return base.Height;
                }
            }
            set { base.Height = value; }
        }

        public ControlComboBox(Size imageSize)
            : this(imageSize, true)
        {
        }

        public ControlComboBox(Size imageSize, bool autoScale)
        {
            // Double buffering reduces flicker while owner drawing repaints items.
            DoubleBuffered = true;
            AutoScale = autoScale;

            if (imageSize != Size.Empty)
            {
                ImageSize = imageSize;
                // Adds 2 for a one pixel border above and below: a 16 pixel image gives an
                // ItemHeight of 18.
                ItemHeight = (AutoScale
                    ? Ui.ScaleHeight(ImageSize.Height) : ImageSize.Height) + 2;
                                    // we need a border of one pixel

                DrawMode = DrawMode.OwnerDrawVariable;

                _images = new List<Bitmap>();
            }
        }
    }
}
