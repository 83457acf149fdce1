/*
 * Builds a Paint.NET displacement effect that warps the bitmap on the clipboard by the brightness
 * gradients of the selected source area. OnSetRenderInfo reads every setting from the token,
 * fetches the clipboard bitmap into clipSurface on an STA thread while that field is still null,
 * and renders the whole selection bounds into destSurface through Render, which calls srcwarpClip
 * for each pixel. OnRender then only copies the finished destSurface into the requested regions.
 * The two cached surfaces are shared by these calls and released in OnDispose. Without a clipboard
 * bitmap the selection is copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using ClipWarp.Properties;

namespace ClipWarp
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Sample Author (Jane Doe) & Helper42 using Coder77 clipboard code";
            }
        }

        public string Copyright
        {
            get
            {
                // Indexing [0] requires the assembly to declare an AssemblyCopyrightAttribute,
                // otherwise the getter throws.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Links the support info class to the effect so the host can show it for this plugin.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Clipwarp")]

    public class ClipwarpPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Used as the effect's menu name when passed to the base constructor.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Clipwarp";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Resources.ClipWarpIcon;
            }
        }

        // Enumerations /////////////////////////////////

        public enum PropertyNames
        {
            /// <summary>
            /// Keys shared by OnCreatePropertyCollection, OnCreateConfigUI and OnSetRenderInfo;
            /// each setting must use the same key in all three.
            /// </summary>
            OverallDisplacement,
            DisplacementRatio,
            CurvatureType,
            ReverseCurve,
            EdgeBehaviour,
            ReverseDisplacementX,
            ReverseDisplacementY,
            GradientDirection,
            Tones
        }

        /// <summary>
        /// Selects how srcwarpClip reshapes the brightness differences before they become a
        /// displacement.
        /// </summary>
        public enum CurvatureType
        {
            Linear,
            Flat,
            Squared,
            Rooted,
            Cosine
        }

        /// <summary>
        /// Selects how srcwarpClip folds a displaced sample coordinate that falls outside the
        /// selection size.
        /// </summary>
        public enum EdgeBehaviour
        {
            Reflect,
            Repeat,
            Clamp,
            None
        }

        /// <summary>
        /// Selects how the pixel's own brightness scales its displacement in srcwarpClip.
        /// </summary>
        public enum Tones
        {
            Darkness,
            Lightness,
            MidGrayDistance,
            Uniform
        }

        // Class variables declaration //////////////////////

        Surface clipSurface;
        /// <summary>
        /// Sized to the whole destination canvas and created only once, so selection coordinates
        /// index it directly; holds the complete rendered result that OnRender copies from.
        /// </summary>
        Surface destSurface;

        /// <summary>
        /// These defaults are overwritten from the token in OnSetRenderInfo before Render runs.
        /// </summary>
        double overallDisplacement = 100;
        double displacementRatio;
        CurvatureType curvatureType;
        bool reverseCurve;
        EdgeBehaviour edgeBehaviour = EdgeBehaviour.Repeat;
        bool reverseDisplacementX = true;
        bool reverseDisplacementY = true;
        bool gradientDirection = true;
        Tones tone;

        /// <summary>
        /// Registers under the "Tools" submenu; Configurable makes the host show the dialog built
        /// by OnCreateConfigUI.
        /// </summary>
        public ClipwarpPlugin()
            : base(StaticName, StaticImage, "Tools", EffectFlags.Configurable)
        {
            this.clipSurface = null;
            this.destSurface = null;
        }

        /// <summary>
        /// Releases the cached clip and destination surfaces and nulls them so a later check sees
        /// them as absent.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                if (clipSurface != null)
                {
                    clipSurface.Dispose();
                    clipSurface = null;
                }

                if (destSurface != null)
                {
                    destSurface.Dispose();
                    destSurface = null;
                }
            }

            base.OnDispose(disposing);
        }

        //Define properties and headings etc //////////////////////

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Displacement ranges 0 to 1000 with default 100; it is a direct multiplier in
            // srcwarpClip.
            props.Add(new DoubleProperty(PropertyNames.OverallDisplacement, 100, 0, 1000));
            // Ratio ranges -1 to 1: at -1 the horizontal factor (1 - ratio) is 2 and the vertical
            // factor (1 + ratio) is 0, at +1 the reverse, and 0 weights both equally.
            props.Add(new DoubleProperty(PropertyNames.DisplacementRatio, 0, -1, 1));
            props.Add(StaticListChoiceProperty.CreateForEnum<CurvatureType>(PropertyNames.CurvatureType, CurvatureType.Linear, false));
            props.Add(new BooleanProperty(PropertyNames.ReverseCurve, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<EdgeBehaviour>(PropertyNames.EdgeBehaviour, EdgeBehaviour.Reflect, false));
            props.Add(new BooleanProperty(PropertyNames.ReverseDisplacementX, true));
            props.Add(new BooleanProperty(PropertyNames.ReverseDisplacementY, true));
            props.Add(new BooleanProperty(PropertyNames.GradientDirection, true));
            props.Add(StaticListChoiceProperty.CreateForEnum<Tones>(PropertyNames.Tones, Tones.Darkness, false));
            PropertyCollection propColl = new PropertyCollection(props);
            return propColl;
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.OverallDisplacement, ControlInfoPropertyNames.DisplayName, "Overall displacement");
            configUI.SetPropertyControlValue(PropertyNames.OverallDisplacement, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.OverallDisplacement, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.OverallDisplacement, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // The padding spaces push X and Y toward the slider ends, matching negative ratios
            // favouring horizontal and positive ones vertical displacement.
            configUI.SetPropertyControlValue(PropertyNames.DisplacementRatio, ControlInfoPropertyNames.DisplayName, "X                      displacement ratio                       Y");
            configUI.SetPropertyControlValue(PropertyNames.DisplacementRatio, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.DisplacementRatio, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.DisplacementRatio, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.CurvatureType, ControlInfoPropertyNames.DisplayName, "curvature type");
            PropertyControlInfo curvatureControl = configUI.FindControlForPropertyName(PropertyNames.CurvatureType);
            curvatureControl.SetValueDisplayName(CurvatureType.Linear, "Linear");
            curvatureControl.SetValueDisplayName(CurvatureType.Flat, "Flat");
            curvatureControl.SetValueDisplayName(CurvatureType.Squared, "Squared");
            curvatureControl.SetValueDisplayName(CurvatureType.Rooted, "Square root");
            curvatureControl.SetValueDisplayName(CurvatureType.Cosine, "Cosine");

            // A blank display name leaves the description as the checkbox's only caption; the same
            // pattern is used for the other boolean settings.
            configUI.SetPropertyControlValue(PropertyNames.ReverseCurve, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.ReverseCurve, ControlInfoPropertyNames.Description, "reverse curve");



            configUI.SetPropertyControlValue(PropertyNames.EdgeBehaviour, ControlInfoPropertyNames.DisplayName, "edge behaviour");
            PropertyControlInfo edgeBehaviourControl = configUI.FindControlForPropertyName(PropertyNames.EdgeBehaviour);
            edgeBehaviourControl.SetValueDisplayName(EdgeBehaviour.Reflect, "reflect");
            edgeBehaviourControl.SetValueDisplayName(EdgeBehaviour.Repeat, "repeat");
            edgeBehaviourControl.SetValueDisplayName(EdgeBehaviour.Clamp, "clamp");
            edgeBehaviourControl.SetValueDisplayName(EdgeBehaviour.None, "none");

            configUI.SetPropertyControlValue(PropertyNames.ReverseDisplacementX, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.ReverseDisplacementX, ControlInfoPropertyNames.Description, "reverse horizontal displacement");

            configUI.SetPropertyControlValue(PropertyNames.ReverseDisplacementY, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.ReverseDisplacementY, ControlInfoPropertyNames.Description, "reverse vertical displacement");

            configUI.SetPropertyControlValue(PropertyNames.GradientDirection, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.GradientDirection, ControlInfoPropertyNames.Description, "direction from gradient");

            configUI.SetPropertyControlValue(PropertyNames.Tones, ControlInfoPropertyNames.DisplayName, "tones to use");
            PropertyControlInfo tonesControl = configUI.FindControlForPropertyName(PropertyNames.Tones);
            tonesControl.SetValueDisplayName(Tones.Darkness, "darkness");
            tonesControl.SetValueDisplayName(Tones.Lightness, "lightness");
            tonesControl.SetValueDisplayName(Tones.MidGrayDistance, "distance from mid-grey");
            tonesControl.SetValueDisplayName(Tones.Uniform, "uniform");
            return configUI;
        }

        /// <summary>
        /// Copies the token's settings into fields, then does all per-pixel work here so OnRender
        /// only has to copy; this runs again on every settings change.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            overallDisplacement = newToken.GetProperty<DoubleProperty>(PropertyNames.OverallDisplacement).Value;
            displacementRatio = newToken.GetProperty<DoubleProperty>(PropertyNames.DisplacementRatio).Value;
            curvatureType = (CurvatureType)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.CurvatureType).Value;
            reverseCurve = newToken.GetProperty<BooleanProperty>(PropertyNames.ReverseCurve).Value;
            edgeBehaviour = (EdgeBehaviour)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.EdgeBehaviour).Value;
            reverseDisplacementX = newToken.GetProperty<BooleanProperty>(PropertyNames.ReverseDisplacementX).Value;
            reverseDisplacementY = newToken.GetProperty<BooleanProperty>(PropertyNames.ReverseDisplacementY).Value;
            gradientDirection = newToken.GetProperty<BooleanProperty>(PropertyNames.GradientDirection).Value;
            tone = (Tones)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Tones).Value;

            // Clipboard access needs a single-threaded apartment, so a dedicated STA thread reads
            // it and Join blocks until it finishes. Any exception is swallowed, leaving
            // clipSurface null so Render copies the source, and the next call tries the clipboard
            // again.
            if (this.clipSurface == null)
            {
                //copes with running on a back ground thread with clipboard access
                Thread thr = new Thread(delegate()
                {
                    Bitmap clipImage = null;
                    try
                    {
                        IDataObject dataObject = Clipboard.GetDataObject();
                        // GetData yields null when the clipboard holds no bitmap, and then
                        // clipSurface stays null.
                        if (dataObject != null) clipImage = (Bitmap)dataObject.GetData(typeof(Bitmap));
                    }
                    catch (Exception)
                    {
                    }
                    if (clipImage != null) this.clipSurface = Surface.CopyFromBitmap(clipImage);
                });
                thr.SetApartmentState(ApartmentState.STA);
                thr.Start();
                thr.Join();
            }

            if (this.destSurface == null)
            {
                // Created from the destination size on the first call only.
                this.destSurface = new Surface(dstArgs.Surface.Width, dstArgs.Surface.Height);
            }

            // Render works on the bounding rectangle of the selection, and its width and height
            // drive the wrapping and the magnitude multiplier.
            Rectangle selectionBounds = (base.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds)).GetBoundsInt();

            // Rendering happens before the base call so destSurface is filled before any OnRender
            // copy.
            Render(this.destSurface, srcArgs.Surface, selectionBounds);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        //Grabs source img1 & img2 and determines in which direction to back calc changes to make img2 from img1
        private ColorBgra srcwarpClip(Surface src, Surface img, Rectangle rect, int x, int y, int W, int H)
        {

            // For one pixel this averages the brightness of the pixel and its left and upper
            // neighbours, turns the differences into an offset scaled by the settings, folds the
            // offset position by the edge rule, then bilinearly samples the clip image there while
            // keeping the source alpha. Fully transparent source pixels are returned unchanged.
            ColorBgra colorSrc = src.GetPointUnchecked(x, y);
            int blueSrc = colorSrc.B;
            int greenSrc = colorSrc.G;
            int redSrc = colorSrc.R;
            int alpha = colorSrc.A;

            // Defaulting all three to 1 makes both differences 0 on the first row and column of
            // the selection, where no neighbours are read; Linear then gives no offset, while
            // Cosine still gives 0.25 and reverse curve 0.1.
            double source1 = 1;
            double source2 = 1;
            double source3 = 1;

            ColorBgra colorLeft = colorSrc;
            ColorBgra colorSelf = colorSrc;
            ColorBgra colorAbove = colorSrc;

            if (alpha == 0)
            {
                return colorSrc;
            }

            if (y >= rect.Top + 1 && y < rect.Bottom &&
                x >= rect.Left + 1 && x < rect.Right)
            {
                colorLeft = src.GetPointUnchecked(x - 1, y);
                colorSelf = colorSrc;
                colorAbove = src.GetPointUnchecked(x, y - 1);

                // Brightness is the plain mean of B, G and R scaled to 0..1; pure blue gives
                // 255/765 = 0.333.
                source1 = (colorLeft.B + colorLeft.G + colorLeft.R) / (255.0 * 3); // horizontal
                source2 = (colorSelf.B + colorSelf.G + colorSelf.R) / (255.0 * 3); // self
                source3 = (colorAbove.B + colorAbove.G + colorAbove.R) / (255.0 * 3); // vertical
            }

            // diff1 is positive when the left neighbour is brighter than this pixel, diff2 when
            // the pixel above is.
            double diff1 = source1 - source2;
            double diff2 = source3 - source2;
            int diff1sign = Math.Sign(diff1);
            int diff2sign = Math.Sign(diff2);

            // Integer division: an 800x600 selection gives 80, and a selection under 10 pixels in
            // both directions gives 0, which removes all displacement.
            int magMultiplier = Math.Max(H, W) / 10; //dodgy magnitude multiplier as script runs repeatedly and edges quickly break echo

            // The initial value equals the Darkness case; MidGrayDistance gives 0 at brightness
            // 0.5 and 1 at black or white.
            double toneAdjustment = 1 - source2;
            if (tone == Tones.Darkness)
            {
                toneAdjustment = 1 - source2;
            }
            if (tone == Tones.Lightness)
            {
                toneAdjustment = source2;
            }
            if (tone == Tones.MidGrayDistance)
            {
                toneAdjustment = Math.Abs((0.5 - source2) * 2);
            }
            if (tone == Tones.Uniform)
            {
                toneAdjustment = 1;
            }

            // Linear keeps the raw difference in -1..1. Flat gives 0.025 or 0 with the sign;
            // Squared drops the sign, so -0.2 becomes 0.4; Rooted keeps it, so 0.04 becomes 0.005;
            // Cosine stays positive, so 0.2 becomes about 0.245.
            if (curvatureType == CurvatureType.Flat)
            {
                diff1 = 0.025 * diff1sign;
                diff2 = 0.025 * diff2sign;
            }
            if (curvatureType == CurvatureType.Squared)
            {
                diff1 = (diff1 * diff1) * 10;
                diff2 = (diff2 * diff2) * 10;
            }
            if (curvatureType == CurvatureType.Rooted)
            {
                diff1 = Math.Sqrt(Math.Abs(diff1)) * diff1sign * 0.025;
                diff2 = Math.Sqrt(Math.Abs(diff2)) * diff2sign * 0.025;
            }
            if (curvatureType == CurvatureType.Cosine)
            {
                diff1 = Math.Cos(diff1) * 0.25;
                diff2 = Math.Cos(diff2) * 0.25;
            }

            // Inverts the shaped value: a Linear 0.2 becomes 0.08 and 0 becomes 0.1, so flat areas
            // move most.
            if (reverseCurve == true)
            {
                diff1 = (1.0 - diff1) * 0.1;
                diff2 = (1.0 - diff2) * 0.1;
            }

            // The final offset is sign times diff. For Linear, where diff already carries the
            // sign, the original sign yields |diff|; forcing the sign to 1 lets diff's own sign
            // set the direction.
            if (gradientDirection == true)
            {
                diff1sign = 1;
                diff2sign = 1;
            }

            // Both reverse flags default to true, flipping whichever sign the previous steps left.
            if (reverseDisplacementX == true)
            {
                diff1sign *= -1;
            }

            if (reverseDisplacementY == true)
            {
                diff2sign *= -1;
            }

            // Example: diff1 0.2 with sign -1, displacement 100, tone 0.5, multiplier 80 and ratio
            // 0 give -1 * 0.2 * 100 * 0.5 * 80 * 1 = -800 pixels.
            double diffx1 = diff1sign * diff1 * overallDisplacement * toneAdjustment * magMultiplier * (1 - displacementRatio);
            double diffy1 = diff2sign * diff2 * overallDisplacement * toneAdjustment * magMultiplier * (1 + displacementRatio);

            // calculate pixel intensity at different positions

            double X = (x) + diffx1;
            // The vertical offset is subtracted, so a positive diffy1 samples higher up.
            double Y = (y) - diffy1;
            if (edgeBehaviour == EdgeBehaviour.Reflect)
            {
                //inside dest
                if (X < 0) { X = -X; }
                // Negative values are mirrored first so this line can fold them too. m counts
                // spans of W - 1, and odd counts mirror back: with W = 101, X = 150 gives m = 1
                // and 100 - 50 = 50, and X = 250 gives m = 2 and 50.
                if (X >= W - 1) { int m = (int)(X / (W - 1)); if ((m % 2) >= 1) { X = W - 1 - (X % (W - 1)); } else if ((m % 2) < 1) { X = X % (W - 1); } }
                if (Y < 0) { Y = -Y; }
                if (Y >= H - 1) { int m = (int)(Y / (H - 1)); if ((m % 2) >= 1) { Y = H - 1 - (Y % (H - 1)); } else if ((m % 2) < 1) { Y = Y % (H - 1); } }
            }
            if (edgeBehaviour == EdgeBehaviour.Repeat)
            {
                //inside dest
                if (X < 0) { X = (W) - ((Math.Abs(X)) % (W - 1)); }
                if (X >= W - 1) { X = X % (W - 1); }
                if (Y < 0) { Y = (H) - ((Math.Abs(Y)) % (H - 1)); }
                if (Y >= H - 1) { Y = Y % (H - 1); }
            }
            if (edgeBehaviour == EdgeBehaviour.Clamp)
            {
                //inside dest
                if (X < 0) { X = 0; }
                // Clamp pins the position to the last row or column, so every offset samples
                // inside the range.
                if (X >= W - 1) { X = W - 1; }
                if (Y < 0) { Y = 0; }
                if (Y >= H - 1) { Y = H - 1; }
            }

            // Coordinates outside 0..W and 0..H skip sampling and keep the source colour; with
            // None this happens for every offset that leaves the range.
            if (X >= 0 && X < W && Y >= 0 && Y < H)
            {
                // Casting truncates, which equals flooring because only non-negative coordinates
                // reach here.
                int fl_X = (int)(X);
                int fl_Y = (int)(Y);

                // The fractional parts become bilinear weights: X = 10.25 puts weight 0.25 on
                // column 11 and 0.75 on column 10.
                double weight_right = X - fl_X;
                double weight_left = 1.0 - weight_right;
                double weight_bottom = Y - fl_Y;
                double weight_top = 1.0 - weight_bottom;

                ColorBgra color00 = colorSrc;
                ColorBgra color10 = colorSrc;
                ColorBgra color01 = colorSrc;
                ColorBgra color11 = colorSrc;
                if (img != null)
                {
                    // Four integer-aligned samples around the position; the wrapped sampler
                    // handles positions beyond the clip image's own size.
                    color00 = img.GetBilinearSampleWrapped(fl_X, fl_Y);
                    color10 = img.GetBilinearSampleWrapped(fl_X + 1.0f, fl_Y);
                    color01 = img.GetBilinearSampleWrapped(fl_X, fl_Y + 1.0f);
                    color11 = img.GetBilinearSampleWrapped(fl_X + 1.0f, fl_Y + 1.0f);
                }

                // calculate bilinearly weighted average of the intensities
                blueSrc = (int)(((color00.B * weight_left) + (color10.B * weight_right)) * weight_top +
                    ((color01.B * weight_left) + (color11.B * weight_right)) * weight_bottom);
                // Example: weight_right 0.25 with top greens 100 and 200 gives 125 for the top row
                // before the vertical blend.
                greenSrc = (int)(((color00.G * weight_left) + (color10.G * weight_right)) * weight_top +
                    ((color01.G * weight_left) + (color11.G * weight_right)) * weight_bottom);
                redSrc = (int)(((color00.R * weight_left) + (color10.R * weight_right)) * weight_top +
                    ((color01.R * weight_left) + (color11.R * weight_right)) * weight_bottom);
                // Alpha always comes from the source pixel, so transparency follows the source
                // layer, not the clip image.
                alpha = colorSrc.A;
            }

            // Clamping keeps each channel inside 0..255 before packing the colour.
            return ColorBgra.FromBgra(
               Int32Util.ClampToByte(blueSrc),
               Int32Util.ClampToByte(greenSrc),
               Int32Util.ClampToByte(redSrc),
               Int32Util.ClampToByte(alpha));
        }

        //Run the virtual processing engine //////////////////////
        //Copies the pre-rendered destsurface into the destination

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // All warping happened in OnSetRenderInfo; this copies the rectangles in rois from the
            // pre-rendered destSurface.
            if (length == 0) return;
            base.DstArgs.Surface.CopySurface(destSurface, rois);
        }

        //pixel processor engine //////////////////////

        unsafe void Render(Surface dest, Surface src, Rectangle rect)
        {

            // Selection size used by srcwarpClip for wrapping and for the magnitude multiplier.
            int H = rect.Bottom - rect.Top;
            int W = rect.Right - rect.Left;

            // Without a clipboard bitmap the selection is copied unchanged, so the effect leaves
            // the image as it was.
            if (clipSurface == null)
            {
                dest.CopySurface(src, rect);
                return;
            }

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // The row pointer is fetched again for each row because rows are separated by the
                // surface stride, then advanced one pixel at a time.
                ColorBgra* dstP = dest.GetPointAddressUnchecked(rect.Left, y);
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    if (clipSurface != null)
                    {
                        *dstP = srcwarpClip(src, this.clipSurface, rect, x, y, W, H);
                    }
                    ++dstP;
                }
            }
        }


        /// <summary>
        /// Replaces the dialog's window title before the base class applies its own window
        /// properties.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Clipwarp               Jan 2013               Sample Author/Helper42";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
    }
}
