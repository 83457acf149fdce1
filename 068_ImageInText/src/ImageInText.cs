/*
 * Paint.NET effect that renders the image through a line of text: the chosen string is drawn once,
 * in black with anti-aliasing, onto a private surface the size of the canvas. Each output pixel
 * then keeps the source color and takes its alpha from that text surface. The property collection
 * and config UI define the text, font, style, offset and invert settings. OnSetRenderInfo copies
 * them into the Amount fields and draws the text, and OnRender applies the surface tile by tile
 * through Render. Render reads textSurface and the fields, so OnSetRenderInfo must run before any
 * OnRender call.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Collections.Generic;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System.Drawing;
using System.Drawing.Text;

namespace ImageInText
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Image in text")]
    public class ImageInText : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "ImageInText";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(ImageInText), "ImageInText.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Text Formations";
            }
        }

        public ImageInText()
            : base(ImageInText.StaticName, ImageInText.StaticIcon, ImageInText.SubmenuName, EffectFlags.Configurable)
        {
        }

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
            Amount9
        }

        /// <summary>
        /// These fields hold the values last read from the config token; the initial values here
        /// only last until the first OnSetRenderInfo call.
        /// </summary>
        string Amount1 = "";    // Text
        int Amount2 = 127;      // [127,127,1000] Font size
        FontFamily Amount3 = new FontFamily("Arial");    // [Arial] Font
        bool Amount4 = false;   // Bold
        bool Amount5 = false;   // Italic
        bool Amount6 = false;   // Underline
        bool Amount7 = false;   // Strikeout
        /// <summary>
        /// Offset as fractions of the selection's width and height, each axis limited to -1..1 by
        /// the property.
        /// </summary>
        Pair<double, double> Amount8 = Pair.Create(0.0, 0.0);   // [0,0,,-1,1] Offset
        bool Amount9 = false;   // Invert

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> list = new List<Property>();

            // The text property is empty by default and limited to 255 characters.
            list.Add(new StringProperty(ImageInText.PropertyNames.Amount1, "", 255));
            // The minimum and the default are both 127, so the font size can never go below 127;
            // the maximum is 1000.
            list.Add(new Int32Property(ImageInText.PropertyNames.Amount2, 127, 127, 1000));

            // Only families that offer a regular style are listed, in the order
            // InstalledFontCollection returns them. Default index 0 selects the first of these.
            FontFamily[] fontFamilies = new InstalledFontCollection().Families;
            List<FontFamily> families = new List<FontFamily>();
            foreach (FontFamily family in fontFamilies)
            {
                if (family.IsStyleAvailable(FontStyle.Regular)) families.Add(family);
            }
            FontFamily[] choices = families.ToArray();
            list.Add(new StaticListChoiceProperty(ImageInText.PropertyNames.Amount3, choices, 0, false));

            list.Add(new BooleanProperty(ImageInText.PropertyNames.Amount4, false));
            list.Add(new BooleanProperty(ImageInText.PropertyNames.Amount5, false));
            list.Add(new BooleanProperty(ImageInText.PropertyNames.Amount6, false));
            list.Add(new BooleanProperty(ImageInText.PropertyNames.Amount7, false));
            // The offset defaults to (0,0), with each axis clamped to the range -1..1.
            list.Add(new DoubleVectorProperty(ImageInText.PropertyNames.Amount8, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            list.Add(new BooleanProperty(ImageInText.PropertyNames.Amount9, false));

            return new PropertyCollection(list);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Text");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Font Size");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Font");

            PropertyControlInfo amount3Control = configUI.FindControlForPropertyName(ImageInText.PropertyNames.Amount3);

            // Display names are registered for every installed family, a superset of the filtered
            // choices, so each listed choice shows its family name.
            FontFamily[] fontFamilies = new InstalledFontCollection().Families;
            foreach (FontFamily family in fontFamilies)
            {
                amount3Control.SetValueDisplayName(family, family.Name);
            }

            // Each checkbox gets an empty DisplayName and carries its label in Description
            // instead.
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Bold");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Italic");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Underline");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Strikeout");
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Offset");
            // Slider steps of 0.05 and 0.25 and an up-down step of 0.01 on both axes, all within
            // the -1..1 range.
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            // The offset control's background shows the source pixels inside the selection's
            // bounding rectangle, the same area the text box is measured against when rendering.
            Rectangle r = EnvironmentParameters.GetSelection(this.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource image = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(r));
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount8, ControlInfoPropertyNames.StaticImageUnderlay, image);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(ImageInText.PropertyNames.Amount9, ControlInfoPropertyNames.Description, "Invert");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<StringProperty>(ImageInText.PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(ImageInText.PropertyNames.Amount2).Value;
            FontFamily tmp = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(ImageInText.PropertyNames.Amount3).Value;

            // A new FontFamily is built from the selected family's name and kept in Amount3, which
            // the Font below uses.
            Amount3 = new FontFamily(tmp.Name);
            Amount4 = newToken.GetProperty<BooleanProperty>(ImageInText.PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(ImageInText.PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(ImageInText.PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<BooleanProperty>(ImageInText.PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<DoubleVectorProperty>(ImageInText.PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<BooleanProperty>(ImageInText.PropertyNames.Amount9).Value;
            Rectangle r = EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();

            // The box keeps the selection's size and is shifted by the offset fraction times that
            // size. For example, a 200x100 selection at (10,20) with offset (0.5,0) gives a box at
            // (110,20) sized 200x100, which moves the text right by 100 pixels.
            RectangleF offset = new RectangleF((float)Amount8.First * r.Width + r.Left, (float)Amount8.Second * r.Height + r.Top, r.Width, r.Height);
            string text = Amount1;
            // The surface is allocated once, at the source size, and then reused. Clearing it to
            // transparent removes text drawn with earlier settings, so only the current string has
            // nonzero alpha.
            if (textSurface == null) textSurface = new Surface(srcArgs.Surface.Size);
            textSurface.Clear(ColorBgra.Transparent);

            using (RenderArgs tempArgs = new RenderArgs(textSurface))
            {
                Graphics gr = tempArgs.Graphics;
                // Anti-aliasing gives glyph edges partial alpha, which Render copies into the
                // output as soft edges.
                gr.TextRenderingHint = TextRenderingHint.AntiAlias;

                StringFormat strFormat = new StringFormat();
                // Centering on both axes inside the offset box places the text in the middle of
                // the selection when the offset is zero.
                strFormat.Alignment = StringAlignment.Center;
                strFormat.LineAlignment = StringAlignment.Center;
                // The brush color is irrelevant to the result, because Render reads only the alpha
                // of textSurface pixels.
                using (SolidBrush brush = new SolidBrush(Color.Black))
                {
                    using (Font font = new Font(Amount3, Amount2, fontStyles()))
                    {
                        gr.DrawString(text, font, brush, offset, strFormat);
                    }
                }
            }

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] renderRects, int startIndex, int length)
        {
            // Each call handles the slice of renderRects from startIndex to startIndex + length.
            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, renderRects[i]);
            }
        }

        Surface textSurface;

        /// <summary>
        /// Combines the four style checkboxes into one FontStyle flag value. For example, Bold and
        /// Underline checked gives a list count of 2 and the result Bold | Underline. With no boxes
        /// checked the result is Regular. Counts run from 0 to 4, so every case is covered.
        /// </summary>
        private FontStyle fontStyles()
        {
            List<FontStyle> list = new List<FontStyle>();

            if (Amount4) list.Add(FontStyle.Bold);
            if (Amount5) list.Add(FontStyle.Italic);
            if (Amount6) list.Add(FontStyle.Underline);
            if (Amount7) list.Add(FontStyle.Strikeout);
            FontStyle result;
            switch (list.Count)
            {
                case 0:
                    result = FontStyle.Regular;
                    break;
                case 1:
                    result = list[0];
                    break;
                case 2:
                    result = list[0] | list[1];
                    break;
                case 3:
                    result = list[0] | list[1] | list[2];
                    break;
                case 4:
                    result = list[0] | list[1] | list[2] | list[3];
                    break;
                default:
                    result = FontStyle.Regular;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes every pixel of rect in dst from the src color, with an alpha taken from the pixel
        /// at the same position in textSurface. Both surfaces must share coordinates, which holds
        /// because textSurface was created at the source size.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra pixel;
            // Invert: each pixel's alpha equals the text alpha, so the image is visible only
            // inside the glyphs and is transparent elsewhere.
            if (Amount9)
            {
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    // Cancellation is checked once per row. Returning early leaves the remaining
                    // rows of rect unwritten.
                    if(IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        ColorBgra pixelSrc = src[x, y];
                        pixel = textSurface[x, y];
                        pixelSrc.A = pixel.A;
                        dst[x, y] = pixelSrc;
                    }
                }
            }
            // Non-inverted case: the alpha is computed from the text pixel's alpha and clamped to
            // the byte range 0..255 before the pixel is stored.
            if (!Amount9)
            {
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        ColorBgra pixelSrc = src[x, y];
                        pixel = textSurface[x, y];
                        pixelSrc.A = Int32Util.ClampToByte((byte)ColorBgra.Transparent - pixel.A);
                        dst[x, y] = pixelSrc;
                    }
                }
            }
        }
    }
}
