/*
 * Builds a layered oil-paint look from three cached intermediate surfaces and then draws the
 * result. OnSetRenderInfo fills them in a fixed order: a hue-quantized pastel copy of an oil
 * painting of the source, a median of the source, and a pencil sketch of that median. Each is
 * rebuilt only when the slider it depends on changes. Render takes a larger median of the pastel
 * surface into the destination for each region, then multiplies the pencil sketch onto it Shadow
 * Amount times.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace OilPaintingPlusEffect
{
    #region PluginSupportInfo
    //Plugin support info
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                return ((AssemblyProductAttribute)customAttributes[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The version comes from the assembly name, so it follows the assembly's version
                // attribute.
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://ElvoZa.example/pdn");
            }
        }
    }
    #endregion

    //Plugin name
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Oil Painting+")]
    public class OilPaintingPlusEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Oil Painting+";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource named relative to this type's namespace and builds a
                // new Bitmap on every access.
                return new Bitmap(typeof(OilPaintingPlusEffectPlugin), "OilPaintingPlus.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Artistic;
            }
        }

        /// <summary>
        /// EffectFlags.Configurable makes the host show the property dialog built below before
        /// rendering.
        /// </summary>
        public OilPaintingPlusEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3
        }

        #region DestinationBasedEffects
        /// <summary>
        /// Intermediate surfaces are created once at the source size and reused by later
        /// OnSetRenderInfo calls: pas is the pastel base, med the median and top the pencil sketch.
        /// </summary>
        Surface med;
        Surface top;
        Surface pas;
        #endregion

        #region Amounts
        /// <summary>
        /// These initial values are overwritten from the token in OnSetRenderInfo before any
        /// render. A2Old and A3Old record the slider values the cached surfaces were built with,
        /// and -1 marks a surface as stale.
        /// </summary>
        int Amount1 = 6;
        int Amount2 = 3;
        int Amount3 = 4;
        int A2Old = -1;
        int A3Old = -1;
        #endregion

        // top = Pencil sketch, multiplied onto the result
        BinaryPixelOp multiplyOp = LayerBlendModeUtil.CreateCompositionOp(LayerBlendMode.Multiply, 255);

        #region Props
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new System.Collections.Generic.List<Property>();

            // Set the name and range of properties in the effect popup dialog
            props.Add(new Int32Property(PropertyNames.Amount1, 5, 1, 10));
            // Every slider spans 1 to 10; Amount2 later sets the brush size, the median radius
            // and, doubled, the final median radius.
            props.Add(new Int32Property(PropertyNames.Amount2, 5, 1, 10));
            props.Add(new Int32Property(PropertyNames.Amount3, 3, 1, 10));

            return new PropertyCollection(props);

        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Modify display names here
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Shadow Amount");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Brush Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Shadow Detail");

            return configUI;
        }


        /// <summary>
        /// Reads the sliders and refreshes only the caches whose inputs changed. Changing Brush
        /// Size rebuilds pastel and median and, by resetting A3Old, the sketch too, because the
        /// sketch is drawn from med. Changing only Shadow Detail rebuilds just the sketch.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            #region Pastel
            // Allocating the surface sets A2Old to -1, so the pastel pass below always runs on
            // first use.
            if (pas == null)
            {
                pas = new PaintDotNet.Surface(srcArgs.Size);
                A2Old = -1;
            }
            double H = 0;
            double S = 0;
            double V = 0;
            // With 36 colors each hue segment is 10 degrees. maxValue feeds the brightness lift
            // below.
            double numberOfColors = 36;
            double maxChroma = 1;
            double maxValue = 30;
            double segment = 360.0 / numberOfColors;
            // A2Old is set only after the median pass succeeds, so a cancelled run leaves both
            // passes to be redone next time.
            if (Amount2 != A2Old)
            {

                OilPaintingEffect oe = new OilPaintingEffect();
                PropertyBasedEffectConfigToken oet = new PropertyBasedEffectConfigToken(oe.CreatePropertyCollection());
                oet.SetPropertyValue(OilPaintingEffect.PropertyNames.BrushSize, Amount2);
                oet.SetPropertyValue(OilPaintingEffect.PropertyNames.Coarseness, 50);
                // The stock oil painting effect writes straight into pas from the source at brush
                // size Amount2, and the loop below then recolors pas in place.
                oe.SetRenderInfo(oet, new RenderArgs(pas), srcArgs);
                oe.Render(new Rectangle[] { pas.Bounds }, 0, 1);

                for (int y = pas.Bounds.Top; y < pas.Bounds.Bottom; ++y)
                {
                    if (IsCancelRequested)
                    {
                        A2Old = -1;
                        return;
                    }
                    for (int x = pas.Bounds.Left; x < pas.Bounds.Right; ++x)
                    {
                        ColorBgra color = pas[x, y];

                        #region RGBtoHSV
                        ObnozoRGBtoHSV(color.R, color.G, color.B, ref H, ref S, ref V);
                        #endregion

                        #region Pastel
                        // Snaps hue to the nearest 10 degree step, for example 47 becomes 50. 355
                        // becomes 360, which HSVtoRGB wraps to 0.
                        H = segment * Math.Round(H / segment);
                        S = S / maxChroma;
                        // These three lines give V/3 + 0.8. For example, V 0.3 becomes 0.9, and
                        // any V of 0.6 or more reaches 1 and is clamped, so every pixel comes out
                        // light.
                        V *= 100;
                        V /= (maxValue * 10);
                        V += 1d - (maxValue / 100d) + (1 / 10d);

                        if (V > 1)
                            V = 1;
                        #endregion

                        #region HSVtoRGB
                        // The color's own channels are passed by ref, so alpha is kept while R, G
                        // and B are replaced.
                        ObnozoHSVtoRGB(H, S, V, ref color.R, ref color.G, ref color.B);
                        #endregion

                        pas[x, y] = color;
                    }
                }
            }
            #endregion
            #region Median
            if (med == null)
            {
                med = new PaintDotNet.Surface(srcArgs.Size);
                A2Old = -1;
            }
            if (Amount2 != A2Old)
            {
                // A new median invalidates the pencil sketch, which is built from med.
                A3Old = -1;
                MedianEffect F = new MedianEffect();
                PropertyBasedEffectConfigToken FT = new PropertyBasedEffectConfigToken(F.CreatePropertyCollection());
                FT.SetPropertyValue(MedianEffect.PropertyNames.Radius, Amount2);
                FT.SetPropertyValue(MedianEffect.PropertyNames.Percentile, 50);
                F.SetRenderInfo(FT, new RenderArgs(med), srcArgs);
                // The median is taken of the original source, not the pastel surface.
                F.Render(new Rectangle[] { med.Bounds }, 0, 1);
                if (IsCancelRequested)
                {
                    A2Old = -1;
                    return;
                }
                A2Old = Amount2;
            }
            #endregion
            #region PencilSketch
            if (top == null)
            {
                top = new PaintDotNet.Surface(srcArgs.Size);
                A3Old = -1;
            }

            if (Amount3 != A3Old)
            {
                PencilSketchEffect FF = new PencilSketchEffect();
                PropertyBasedEffectConfigToken FFT = new PropertyBasedEffectConfigToken(FF.CreatePropertyCollection());
                FFT.SetPropertyValue(PencilSketchEffect.PropertyNames.PencilTipSize, Amount3);
                // Color range is twice the tip size, so Shadow Detail 3 gives tip 3 and range 6.
                FFT.SetPropertyValue(PencilSketchEffect.PropertyNames.ColorRange, Amount3 * 2);
                // The sketch uses med as its source, so it outlines the smoothed image rather than
                // the raw source.
                FF.SetRenderInfo(FFT, new RenderArgs(top), new RenderArgs(med));
                FF.Render(new Rectangle[] { top.Bounds }, 0, 1);
                if (IsCancelRequested)
                {
                    A3Old = -1;
                    return;
                }
                A3Old = Amount3;
            }

            #endregion

            // The base call runs after the caches are ready, so Render sees filled pas, med and
            // top.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        #region Pastel + Color Manipulation
        /// <summary>
        /// Standard six-sector HSV to RGB conversion with H in degrees and S and V in 0..1. It
        /// writes bytes by truncation, and the casts assume V is at most 1, as the pastel step
        /// ensures.
        /// </summary>
        private void ObnozoHSVtoRGB(double H, double S, double V, ref byte bR, ref byte bG, ref byte bB)
        {
            double fR, fG, fB, Hi, f, p, q, t;
            int R, G, B;

            // if no saturation then it is a shade of grey so return that
            if (S == 0 || H == -999)
            {
                // make byte
                byte b = (byte)(V * 255);
                bR = b;
                bG = b;
                bB = b;
                return;
            }

            // Hue at or above 360 is wrapped so the sector index below stays in 0..5.
            if (H >= 360)
                H = AngleConstrain(H);
            fR = fG = fB = V;
            // Hi picks the sector and f the position inside it. For H 50, Hi is 0 and f is about
            // 0.83, so red is V, green is t and blue is p.
            Hi = Math.Floor(H / 60);
            f = H / 60 - Hi;
            p = V * (1 - S);
            q = V * (1 - (f * S));
            t = V * (1 - ((1 - f) * S));

            if (Hi == 0)
            {
                fR = V;
                fG = t;
                fB = p;
            }
            else if (Hi == 1)
            {
                fR = q;
                fG = V;
                fB = p;
            }
            else if (Hi == 2)
            {
                fR = p;
                fG = V;
                fB = t;
            }
            else if (Hi == 3)
            {
                fR = p;
                fG = q;
                fB = V;
            }
            else if (Hi == 4)
            {
                fR = t;
                fG = p;
                fB = V;
            }
            else if (Hi == 5)
            {
                fR = V;
                fG = p;
                fB = q;
            }

            R = (int)(fR * 255);
            G = (int)(fG * 255);
            B = (int)(fB * 255);

            bR = (byte)(R);
            bG = (byte)(G);
            bB = (byte)(B);

        }

        /// <summary>
        /// Converts 0..255 channels to H in degrees [0,360) and S and V in 0..1. For example,
        /// 255,128,0 gives fD 1, H about 30.1, S 1 and V 1.
        /// </summary>
        private void ObnozoRGBtoHSV(int R, int G, int B, ref double outH, ref double outS, ref double outV)
        {
            double fR = (double)R / 255;
            double fG = (double)G / 255;
            double fB = (double)B / 255;

            double fMax = ObnozoMax3(fR, fG, fB);
            double fMin = ObnozoMin3(fR, fG, fB);
            double fD = (fMax - fMin);

            outV = fMax;

            // Pure black has no defined hue or saturation, so it returns the -999 marker with S 0.
            if (fMax == 0)
            {
                outH = -999;
                outS = 0;
                return;
            }
            else
                outS = fD / fMax;

            // Equal channels make fD zero, so hue is marked undefined before the divisions below.
            // S is already 0 here.
            if (fMax == fMin)
            {
                // shade of grey
                outH = -999;
                return;
            }

            // calculate hue
            if (fR == fMax)
            {
                outH = (fG - fB) / fD * 60;
            }
            else if (fG == fMax)
            {
                outH = (2 + (fB - fR) / fD) * 60;
            }
            else
            {
                outH = (4 + (fR - fG) / fD) * 60;
            }

            // A red-max pixel with more blue than green gives a negative angle, and this shifts it
            // into the 0..360 range.
            if (outH < 0)
                outH = outH + 360;

        }

        private double ObnozoMax3(double x, double y, double z)
        {
            double dResult = ((x > y) ? x : y);
            if (z > dResult)
                return z;
            return dResult;
        }

        private double ObnozoMin3(double x, double y, double z)
        {
            double dResult = ((x < y) ? x : y);
            if (z < dResult)
                return z;
            return dResult;
        }

        private double AngleConstrain(double MyAngle)
        {
            // Removes whole turns, so 725 becomes 5.
            if(MyAngle >= 360)
                MyAngle -= Math.Floor((double)(MyAngle / 360)) * 360;
            if (MyAngle < 0)
                MyAngle += 360;
            return (MyAngle);

        }
        #endregion

        #endregion

        #region Dialog Title
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Oil Painting+ v0.9";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        #region Main Render
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Nothing to draw for an empty slice; otherwise each region is rendered independently.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Draws one region: a median of the pastel surface with twice the brush radius goes into
        /// dst, then the pencil sketch darkens it.
        /// </summary>
        void Render(PaintDotNet.Surface dst, PaintDotNet.Surface src, Rectangle rect)
        {
            #region DestinationBasedEffects - median
            MedianEffect MM = new MedianEffect();
            PropertyBasedEffectConfigToken MMT = new PropertyBasedEffectConfigToken(MM.CreatePropertyCollection());
            MMT.SetPropertyValue(MedianEffect.PropertyNames.Radius, Amount2 * 2);
            MMT.SetPropertyValue(MedianEffect.PropertyNames.Percentile, 50);
            // The median reads pas but writes dst, so each region is fully rewritten and stays
            // independent of other regions' output.
            MM.SetRenderInfo(MMT, new RenderArgs(dst), new RenderArgs(pas));
            MM.Render(new Rectangle[] { rect }, 0, 1);


            #endregion

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra color = dst[x, y];
                    #region Pencil
                    // Multiplying repeatedly deepens the sketch lines, roughly by a power of the
                    // sketch value. For example, a sketch channel near 128 with Shadow Amount 2
                    // takes 200 down to about 50, while white sketch pixels leave the color
                    // unchanged.
                    for (int p = 0; p < Amount1; p++)
                        color = multiplyOp.Apply(color, top[x, y]);
                    #endregion
                    dst[x, y] = color;
                }
            }

        }
        #endregion
    }
}
