/*
 * Draws up to four lines of text over a copy of the source image, rotated by an angle around a
 * pivot point placed inside the selection. OnCreatePropertyCollection declares the settings and
 * OnCreateConfigUI labels and tunes their controls. OnSetRenderInfo copies the chosen values into
 * the private fields. OnRender then calls Render for each region of interest, and Render reads
 * only those fields. OnSetRenderInfo must therefore run before rendering, or Render falls back to
 * the field initializers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace RotateTextEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RotateText")]
    public class RotateTextEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "RotateText (Текст под углом)";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the icon from a resource embedded beside this type and returns a new
                // Bitmap on each call.
                return new Bitmap(typeof(RotateTextEffectPlugin), "Rotate Text.png");
            }
        }

        /// <summary>
        /// The first eight fields hold four text lines, each followed by its own horizontal pixel
        /// shift. The rest hold the font family, size, extra line spacing, bold and italic flags,
        /// the pivot vector and the angle in degrees.
        /// </summary>
        private string Amount1 = "";
        private int    Amount2;
        private string Amount3 = "";
        private int    Amount4;
        private string Amount5 = "";
        private int    Amount6;
        private string Amount7 = "";
        private int    Amount8;
        private FontFamily Amount9 = new FontFamily("Arial");
        private int Amount10 = 20;
        private int Amount11;
        private bool Amount12 = false;
        private bool Amount13 = false;
        private Pair<double, double> Amount14 = Pair.Create(0.0, 0.0);
        private double Amount15 = 45;
        /// <summary>
        /// Each member is the key of one property. The token lookups in OnSetRenderInfo and the
        /// control settings in OnCreateConfigUI must use the same member as the declaration.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
            Amount11,
            Amount12,
            Amount13,
            Amount14,
            Amount15
        }

        /// <summary>
        /// The Configurable flag makes Paint.NET open the dialog built from the properties below.
        /// The third argument names the submenu the effect appears under.
        /// </summary>
        public RotateTextEffectPlugin()
            : base(StaticName, StaticIcon, "Text Formations", EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Text lines are limited to 255 characters, and shifts range from -500 to +500 pixels.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 255));
            props.Add(new Int32Property(PropertyNames.Amount2, 0, -500, +500));
            props.Add(new StringProperty(PropertyNames.Amount3, "", 255));
            props.Add(new Int32Property(PropertyNames.Amount4, 0, -500, +500));
            props.Add(new StringProperty(PropertyNames.Amount5, "", 255));
            props.Add(new Int32Property(PropertyNames.Amount6, 0, -500, +500));
            props.Add(new StringProperty(PropertyNames.Amount7, "", 255));
            props.Add(new Int32Property(PropertyNames.Amount8, 0, -500, +500));
            // The choices are the installed families, and index 0 (the first family listed) is the
            // default.
            FontFamily[] fontFamilies = new InstalledFontCollection().Families;
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount9, fontFamilies, 0, false));
            // Size runs from 8 to 288 with a default of 20. Extra line spacing runs from 0 to 288,
            // so it can only widen the gap between lines.
            props.Add(new Int32Property(PropertyNames.Amount10, 20, 8, 288));
            props.Add(new Int32Property(PropertyNames.Amount11, 0, 0, 288));
            props.Add(new BooleanProperty(PropertyNames.Amount12, false));
            props.Add(new BooleanProperty(PropertyNames.Amount13, false));
            // The pivot is given on each axis in -1..1, with (0,0) as the default. Render maps
            // these values onto the selection, so (0,0) is its centre.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount14, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(+1.0, +1.0)));
            // The angle is in degrees, limited to ±180, with 45 as the default.
            props.Add(new DoubleProperty(PropertyNames.Amount15, 45, -180, +180));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "1-я строка");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "сдвиг");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "2-я строка");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "сдвиг");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "3-я строка");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "сдвиг");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "4-я строка");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "сдвиг");

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Шрифт");
            // Labels each font choice with its family name so the list shows readable names.
            PropertyControlInfo pci1 = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            foreach (FontFamily fontFamily in new InstalledFontCollection().Families)
            {
                pci1.SetValueDisplayName(fontFamily, fontFamily.Name);
            }

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Размер");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Междустрочный интервал");

            // The label goes in Description with an empty DisplayName, so it appears as the
            // checkbox caption with no heading above it. The same is done for the italic box.
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.Description, "Жирный");

            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "Курсив");

            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "Центр");
            // Sets the slider and up-down step sizes separately for the X and Y axes of the pivot
            // picker.
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // Shows the source image under the pivot picker so the point can be placed on the
            // picture.
            Surface S = EnvironmentParameters.SourceSurface;
            Bitmap image = S.CreateAliasedBitmap();
            ImageResource imageResource = ImageResource.FromImage(image);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);

            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, "Угол наклона");
            // Replaces the default slider with a dial for the angle.
            configUI.SetPropertyControlType(PropertyNames.Amount15, PropertyControlType.AngleChooser);
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads only these fields, so every value must be copied here before rendering.
            Amount1 =  newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;
            Amount2 =  newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 =  newToken.GetProperty<StringProperty>(PropertyNames.Amount3).Value;
            Amount4 =  newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            Amount5 =  newToken.GetProperty<StringProperty>(PropertyNames.Amount5).Value;
            Amount6 =  newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 =  newToken.GetProperty<StringProperty>(PropertyNames.Amount7).Value;
            Amount8 =  newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            {
                // Creates the family anew from the chosen family's name.
                FontFamily ft = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
                this.Amount9 = new FontFamily(ft.Name);
                string s1 = " You can not use Font-";
                string s2 = " . " + "\n" + " It does not support FontStyle-Regular." + "\n" + " Changes Font-Arial";
                // A family with no Regular style is replaced by Arial after a warning, because the
                // plain Font constructor in Render needs the Regular style.
                if (!this.Amount9.IsStyleAvailable(FontStyle.Regular))
                {
                    System.Windows.Forms.MessageBox.Show(s1 + Amount9.Name + s2, "Font Error");
                    this.Amount9 = new FontFamily("Arial");
                }
            }
            Amount10 =  newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
            Amount12 =  newToken.GetProperty<BooleanProperty>(PropertyNames.Amount12).Value;
            Amount13 =  newToken.GetProperty<BooleanProperty>(PropertyNames.Amount13).Value;
            Amount14 =  newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount14).Value;
            Amount15 =  newToken.GetProperty<DoubleProperty>(PropertyNames.Amount15).Value;
            // The base call must still run after the fields are filled.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Sets the dialog's window title.
            props[ControlInfoPropertyNames.WindowTitle].Value = "RotateText v1.1 (Текст под углом)";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns early, so no Graphics is created for it.
            if (length == 0)
                return;
            // Handles only this batch's slice of rois, from startIndex through startIndex + length
            // - 1.
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The pivot and the text origin are based on the selection's bounding box, not on the
            // region being drawn.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra c = EnvironmentParameters.PrimaryColor;
            SolidBrush text = new SolidBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            int width = selection.Right - selection.Left;
            int height = (selection.Bottom - selection.Top);
            // Maps the pivot from -1..1 to a 0..1 fraction of the selection. For a 200×100
            // selection with pivot (0.5, -1): proportionalX is 0.75, so offsetX is 150, and
            // proportionalY is 0, so offsetY is 0.
            double proportionalX = (Amount14.First + 1.0) / 2.0;
            double proportionalY = (Amount14.Second + 1.0) / 2.0;
            int offsetX = (int)Math.Round(proportionalX * width);
            int offsetY = (int)Math.Round(proportionalY * height);

            RenderArgs ra = new RenderArgs(dst);
            Graphics g = ra.Graphics;
            // Anti-aliased text rendering smooths the glyph edges.
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            // Clipping to rect limits drawing to the region this call owns, so parallel calls do
            // not draw over each other's pixels.
            using (Region clip = new Region(rect))
            {
                g.Clip = clip;
            }
            // Moves the origin to the pivot, which becomes the centre of rotation.
            g.TranslateTransform(selection.Left + offsetX, selection.Top + offsetY);
            // Copies the source pixels first so the text is drawn over the original image and not
            // over stale destination pixels.
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    dst[x, y] = src[x, y];
                }
            }

            // In GDI+ y points down and positive angles rotate clockwise. Negating the angle makes
            // positive settings turn the text counterclockwise; at the default 45, the text rises
            // to the right.
            float halfturn = (float)-this.Amount15;
            g.RotateTransform(halfturn);
            // Undoes the selection offset after rotating. A point drawn at (selection.Left,
            // selection.Top) therefore lands exactly on the pivot, and the first line's top-left
            // sits there when its shift is 0.
            g.TranslateTransform(-selection.Left, -selection.Top);

            // Starts with the regular style. At most one of the three branches below replaces it,
            // and only when the family has the requested style, so an unsupported choice silently
            // keeps the regular face.
            Font FontType = new Font(this.Amount9, (float)Amount10);
            if (!Amount12 && Amount13 && this.Amount9.IsStyleAvailable(FontStyle.Italic))
            {
                FontType.Dispose();
                FontType = new Font(this.Amount9, (float)Amount10, FontStyle.Italic);
            }
            if (Amount12 && !Amount13 && this.Amount9.IsStyleAvailable(FontStyle.Bold))
            {
                FontType.Dispose();
                FontType = new Font(this.Amount9, (float)Amount10, FontStyle.Bold);
            }
            if (Amount12 && Amount13 && this.Amount9.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            {
                FontType.Dispose();
                FontType = new Font(this.Amount9, (float)Amount10, FontStyle.Bold | FontStyle.Italic);
            }
            // Line pitch is the font's line height in pixels plus extra spacing; the size is in
            // points, so at 96 dpi a size-20 font with spacing 10 gives about 31 + 10 pixels.
            float Amount16 = (FontType.GetHeight(g) + this.Amount11);

            // All lines start at the pivot plus their own shift, stacked downward by the line
            // pitch in the rotated frame. With a pitch of 41, the tops fall at 0, 41, 82 and 123.
            // An empty line draws nothing but still keeps its slot.
            g.DrawString(this.Amount1, FontType, text, (selection.Left + this.Amount2), selection.Top);
            g.DrawString(this.Amount3, FontType, text, (selection.Left + this.Amount4), selection.Top + Amount16);
            g.DrawString(this.Amount5, FontType, text, (selection.Left + this.Amount6), selection.Top + Amount16 * 2);
            g.DrawString(this.Amount7, FontType, text, (selection.Left + this.Amount8), selection.Top + Amount16 * 3);
            // Disposes the font, brush and RenderArgs created for this call, since a new set is
            // made for each region.
            FontType.Dispose();
            text.Dispose();
            ra.Dispose();

        }
    }
}
