/*
 * Renders a Sierpinski-style bit pattern into the selection as a Paint.NET effect. The host builds
 * the six properties and their dialog, then calls OnSetRenderInfo, which copies the chosen values
 * into the Amount fields. OnRender then passes each rectangle to Render, which reads only those
 * fields. Render maps every pixel to scaled integer coordinates around a chosen centre and picks
 * its colour with a bitwise test, optionally mirrored across the centre row. In colour mode,
 * pointval counts hits in a neighbourhood and the sine and cosine palettes turn that count into
 * colours.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SierpinskiEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Sierpinski triangle")]
    public class SierpinskiEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Sierpinski triangle";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded "Sierpinski.png" resource next to this type, creating a new
                // Bitmap on every access.
                return new Bitmap(typeof(SierpinskiEffectPlugin), "Sierpinski.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Texture";
            }
        }

        /// <summary>
        /// EffectFlags.Configurable makes the host show the dialog built by OnCreateConfigUI before
        /// rendering.
        /// </summary>
        public SierpinskiEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// These names key both the property collection and the token reads in OnSetRenderInfo, so
        /// renaming one member must stay consistent in both places.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6
        }

        /// <summary>
        /// These defaults match the property defaults, but OnSetRenderInfo overwrites them before
        /// any render.
        /// </summary>
        private int Amount1 = 10;
        private Pair<double, double> Amount2 = Pair.Create(0.0, 0.0);
        private bool Amount3;
        private bool Amount4;
        private int Amount5 = 15;
        private double Amount6 = 25;

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Zoom runs from 1 to 1000 and Render divides it by 10, giving a scale of 0.1 to 100
            // pixels per pattern unit.
            props.Add(new Int32Property(PropertyNames.Amount1, 10, 1, 1000));
            // Each origin axis runs from -1 to 1. Render maps -1 to the selection's left or top
            // edge, 0 to its middle and 1 to its right or bottom edge.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new BooleanProperty(PropertyNames.Amount3, false));
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));
            // The level is both the neighbourhood radius in pointval and a divisor in the
            // palettes. At 100, each pointval call makes 201 × 201 = 40401 tests, and colour mode
            // calls it twice per pixel.
            props.Add(new Int32Property(PropertyNames.Amount5, 15, 1, 100));
            // A colour adjustment of 40 adds 40π/20 = 2π to the palette phase, giving the same
            // colours as 0.
            props.Add(new DoubleProperty(PropertyNames.Amount6, 25, 0, 40));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Origine");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            // The selection bounds are captured as an image and shown under the origin picker, so
            // the chosen point can be placed on the actual content.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource imageResource = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);
            // An empty display name leaves only the description text beside the checkbox.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Reflect");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Use Color");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Level");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Color adjustment");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DecimalPlaces, 3);

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads these fields rather than the token, so this copy must run before any
            // OnRender call.
            Amount1 = ((Property<int>)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((Property<Pair<double, double>>)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((Property<bool>)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((Property<bool>)newToken.GetProperty(PropertyNames.Amount4)).Value;
            Amount5 = ((Property<int>)newToken.GetProperty(PropertyNames.Amount5)).Value;
            Amount6 = ((Property<double>)newToken.GetProperty(PropertyNames.Amount6)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Sierpinski triangle remastered";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            // The help text is plain text, so the "\n" sequences become line breaks.
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Sierpinski triangle v2,1\n" +
                                                            "Copyright ©2017 by Pat Sample\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Each rectangle in the given slice is rendered independently, so no state carries
            // over from one rectangle to the next.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        // convertit un double en couleur
        private ColorBgra DoubleToColorSin(double w)
        {
            int hot, coldB, coldG;

            // For example, with w = 0, level 15 and adjustment 25, factor is 1.25π. Then sin gives
            // −0.707, so hot = (int)38.2 = 38, green is also 38, and the π shift makes blue 217.
            // Each channel stays within 1..255 before clamping.
            double factor = (double)((double)w / System.Math.PI / Amount5);
            factor += Amount6 * System.Math.PI / 20;

            hot = (int)(128 + (127 * System.Math.Sin(factor)));
            coldG = (int)(128 + (127 * System.Math.Sin(System.Math.PI / 2 + factor)));
            coldB = (int)(128 + (127 * System.Math.Sin(System.Math.PI + factor)));
            return ColorBgra.FromBgr(Int32Util.ClampToByte(coldB), Int32Util.ClampToByte(coldG), Int32Util.ClampToByte(hot));
        }

        private ColorBgra DoubleToColorCos(double w)
        {
            int hot, coldB, coldG;

            double factor = (double)((double)w / System.Math.PI / Amount5);

            factor += Amount6 * System.Math.PI / 20;

            // Cos(f) equals sin(f + π/2), so this palette is the sine palette shifted a quarter
            // turn. This gives the reflected half a different hue from the same count.
            hot = (int)(128 + (127 * System.Math.Cos(factor)));
            coldG = (int)(128 + (127 * System.Math.Cos(factor + System.Math.PI / 2)));
            coldB = (int)(128 + (127 * System.Math.Cos(factor + System.Math.PI)));
            return ColorBgra.FromBgr(Int32Util.ClampToByte(coldB), Int32Util.ClampToByte(coldG), Int32Util.ClampToByte(hot));
        }

        private int pointval(int x, int y)
        {
            // The count ranges from 0 to (2·Amount5+1)². For example, with Amount5 = 1 at (0,0),
            // the rows h = −2, 0 and 2 score 2, 3 and 1 hits, which gives 6.
            int t = 0;
            for (int d = -Amount5; d <= Amount5; d++)
            {
                int h = 2 * y + d;
                for (int c = -Amount5; c <= Amount5; c++)
                {
                    int i = x + c;
                    // Integer division rounds h/2 toward zero; when h = 0 the test always passes.
                    if (((i - h / 2) & h) == 0) t++;
                }
            }
            return t;
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The selection is read again for every rectangle, so the centre and scale are
            // identical across all rectangles.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // For a selection from 0 to 200 with origin X 0, centreX = 100. With −1 it becomes 0,
            // and with 1 it becomes 200.
            int centerX = (int)(((1 + Amount2.First) * (selection.Right - selection.Left)) / 2) + selection.Left;
            int centerY = (int)(((1 + Amount2.Second) * (selection.Bottom - selection.Top)) / 2) + selection.Top;
            double factor = (double)Amount1 / 10;
            int c;
            int g = 0;
            ColorBgra c1 = EnvironmentParameters.PrimaryColor;
            ColorBgra c2 = EnvironmentParameters.SecondaryColor;
            ColorBgra c1p = c1;
            ColorBgra c2p = c2;
            ColorBgra s = c1;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row, so a cancelled render leaves the rest of
                // the rectangle unwritten.
                if (IsCancelRequested) return;
                // The (int) casts truncate toward zero, so the coordinates just on either side of
                // the centre both map to 0. ysd mirrors y about the centre row for the Reflect
                // option.
                double yd = (y - centerY) / factor;
                double ysd = (centerY - y) / factor;
                // Halving y makes each pattern row twice as tall as a column is wide.
                int yint = (int)(yd / 2);
                int ysint = (int)(ysd / 2);
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    double xd = (x - centerX) / factor;
                    int xint = (int)xd;
                    // Without colour mode, c1 and c1p keep the primary colour set before the loop,
                    // while c2p always stays the secondary colour.
                    if (Amount4)
                    {
                        c = pointval(xint, yint);
                        c1 = DoubleToColorSin(c);
                        c = pointval(xint, ysint);
                        c1p = DoubleToColorCos(c);
                    }
                    // g is always 0, so a pixel is filled when (x − y) & 2y is zero. For example,
                    // with yint = 1, xint values 1 and 2 give 0 and are filled, while 3 gives 2
                    // and is not.
                    if (g == ((xint - yint) & (2 * yint)))
                        s = c1;
                    else if (Amount3)
                        if (g == ((xint - ysint) & (2 * ysint)))
                            s = c1p;
                        else
                            s = c2p;
                    else
                        s = c2;

                    // Only the destination is written. The source surface is used for its bounds
                    // and never for its pixels.
                    dst[x, y] = s;
                }
            }
        }
    }
}
