/*
 * Implements a configurable Paint.NET effect that warps the selection by inverse mapping. For each
 * destination pixel it works out a normalized offset from the selection centre, bends that offset
 * with one of nineteen shape formulas, and takes a bilinear sample of the source at the resulting
 * point. OnSetupOptions builds the dialog controls, and OnAdaptOptions makes the shape list enable
 * or lock the controls that depend on it. OnSetRenderInfo copies the chosen values into instance
 * fields and turns the shape into a numeric code. OnRender hands each region of interest to
 * Render, which reads only those fields, so the codes set in OnSetRenderInfo and the cases in
 * Render must stay in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using OptionBased.Effects;
using OptionControls;

namespace ImageDistortionEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "ImageDistortion")]
    public class ImageDistortionEffectPlugin : OptionBasedEffect
    {
        /// <summary>
        /// Loaded once from the manifest resource named ImgDist.png in this type's namespace and
        /// handed to the base constructor as the effect's icon.
        /// </summary>
        static readonly Image StaticIcon = new Bitmap(typeof(ImageDistortionEffectPlugin), "ImgDist.png");

        public ImageDistortionEffectPlugin()
            : base(typeof(ImageDistortionEffectPlugin), StaticIcon, EffectFlags.Configurable)
        {
        }

        protected override ConfigurationOfUI OnCustomizeUI()
        {
            ConfigurationOfUI UIInfo = new ConfigurationOfUI();
            return UIInfo;
        }

        protected override ConfigurationOfDialog OnCustomizeDialog() => new ConfigurationOfDialog
        {
            IsSizable = true,
            WidthScale = 1.0,
            OptionFocusedOnActivation = OptionNames.DistortionList,
        };

        /// <summary>
        /// Shapes offered in the drop-down. Each member's position (Arch 0 through Zoom 18) equals
        /// the code OnSetRenderInfo stores in Amount5, and DistortionImg has an icon case for every
        /// member.
        /// </summary>
        public enum DistortionEnum
        {
            Arch,
            BulgePillow,
            DiagStretch,
            DoubleWave,
            Flag,
            Fly,
            Funel,
            Glass,
            Ribbon,
            Rise,
            Roof,
            Rotate,
            Tilt,
            Trumpet,
            Wave,
            Wiggless1,
            Wiggless2,
            Wing,
            Zoom,
        }

        /// <summary>
        /// Selects between the two branches that direction-aware shapes have in Render;
        /// OnSetRenderInfo stores it in Amount6 as 0 or 1.
        /// </summary>
        public enum RadioBtnEnum
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Intensity, -1 to 1 from the slider, scales each shape's offset and its sign flips the
        /// direction. At 0, every shape except Wiggless2 adds no offset.
        /// </summary>
        double Amount1 = 0;         //Intensity
        /// <summary>
        /// Width and Height are the 10–100 slider values. At 50 the scale along that axis is
        /// unchanged, while larger values sample closer to the centre and so magnify.
        /// </summary>
        int Amount2 = 0;            //Width
        int Amount3 = 0;            //Height
        /// <summary>
        /// Curvature, 1 to 100, is read only by Wave, DoubleWave and the two Wiggless shapes, as
        /// the frequency of their cosine.
        /// </summary>
        double Amount4 = 0;         //Curvature
        /// <summary>
        /// Shape code 0–18 that Render switches on.
        /// </summary>
        byte Amount5 = 0;           //Shape
        /// <summary>
        /// 0 for Horizontal, 1 for Vertical. The four shapes that lock the radio buttons never read
        /// it.
        /// </summary>
        byte Amount6 = 0;          //Horizontal/Vertical

        /// <summary>
        /// Keys that identify each control; they build the controls, read values back from the
        /// config token and look controls up in the change handler.
        /// </summary>
        enum OptionNames
        {
            IntensitySlider,
            WidthSlider,
            HeightSlider,
            CurvatureSlider,
            DistortionList,
            RadioBtnList,
        }

        /// <summary>
        /// Builds the six controls in display order. The defaults given here (intensity 0.33, width
        /// and height 33, curvature 3, shape Arch) are where the controls start.
        /// </summary>
        protected override OptionControlList OnSetupOptions(OptionContext optContext)
        {
            OptionControlList options = new OptionControlList()
            {
                new OptionDoubleSlider(OptionNames.IntensitySlider, optContext, 0.33, -1.0, 1.0)
                {
                    DisplayName = "",
                    Label = "Intensity",
                    ShowResetButton = true,
                    SliderSmallChange = 0.01,
                    DecimalPlaces = 2,
                    SliderLargeChange = 0.1,
                    UpDownIncrement = 0.01,
                    Indent = 1,
                },

                new OptionInt32Slider(OptionNames.WidthSlider, optContext, 33, 10, 100)
                {
                    DisplayName = "",
                    Label = "Width",
                    ShowResetButton = true,
                    Indent = 1,
                },

                new OptionInt32Slider(OptionNames.HeightSlider, optContext, 33, 10, 100)
                {
                    DisplayName = "",
                    Label = "Height",
                    ShowResetButton = true,
                    Indent = 1,
                },

                new OptionDoubleSlider(OptionNames.CurvatureSlider, optContext, 3.0, 1.0, 100.0, true)
                {
                    DisplayName = "",
                    Label = "Curvature",
                    ShowResetButton = true,
                    DecimalPlaces = 3,
                    SliderSmallChange = 0.001,
                    SliderLargeChange = 0.1,
                    UpDownIncrement = 0.01,
                    Indent = 1,
                },

                new OptionEnumRadioButtons<RadioBtnEnum>(OptionNames.RadioBtnList, optContext)
                {
                    DisplayName = "Distortions",
                    Label = "",
                    ShowResetButton = false,
                    Packed = true,
                },

                new OptionEnumDropDown<DistortionEnum>(OptionNames.DistortionList, optContext, DistortionEnum.Arch, new OptionEnumDropDown<DistortionEnum>.IdToBitmap(DistortionImg.DistorsionToSymbolImage))
                {
                    DisplayName = "",
                    Label = "Shapes",
                    ShowResetButton = true,
                    Indent = 1,
                    MaxDropDownItems = 22
                },
            };

            return options;
        }

        /// <summary>
        /// Copies the token's values into fields before the base call, so that Render reads plain
        /// fields instead of the token.
        /// </summary>
        protected override void OnSetRenderInfo(OptionBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = (OptionTypeSlider<double>)newToken.GetOptionValue(OptionNames.IntensitySlider);
            Amount2 = (OptionTypeSlider<int>)newToken.GetOptionValue(OptionNames.WidthSlider);
            Amount3 = (OptionTypeSlider<int>)newToken.GetOptionValue(OptionNames.HeightSlider);
            Amount4 = (OptionTypeSlider<double>)newToken.GetOptionValue(OptionNames.CurvatureSlider);

            // Turns the chosen shape into the code Render switches on. Each code is the member's
            // position in DistortionEnum; for example, Wave is the fifteenth member and gets 14.
            switch ((DistortionEnum)(OptionEnumDropDown<DistortionEnum>)newToken.GetOptionValue(OptionNames.DistortionList))
            {
                case DistortionEnum.Flag:
                    Amount5 = 4;
                    break;

                case DistortionEnum.Wave:
                    Amount5 = 14;
                    break;

                case DistortionEnum.DoubleWave:
                    Amount5 = 3;
                    break;

                case DistortionEnum.Wiggless1:
                    Amount5 = 15;
                    break;

                case DistortionEnum.Wiggless2:
                    Amount5 = 16;
                    break;

                case DistortionEnum.Wing:
                    Amount5 = 17;
                    break;

                case DistortionEnum.Arch:
                    Amount5 = 0;
                    break;

                case DistortionEnum.Rise:
                    Amount5 = 9;
                    break;

                case DistortionEnum.Roof:
                    Amount5 = 10;
                    break;

                case DistortionEnum.Funel:
                    Amount5 = 6;
                    break;

                case DistortionEnum.Fly:
                    Amount5 = 5;
                    break;

                case DistortionEnum.BulgePillow:
                    Amount5 = 1;
                    break;

                case DistortionEnum.Ribbon:
                    Amount5 = 8;
                    break;

                case DistortionEnum.Glass:
                    Amount5 = 7;
                    break;

                case DistortionEnum.Tilt:
                    Amount5 = 12;
                    break;

                case DistortionEnum.Trumpet:
                    Amount5 = 13;
                    break;

                case DistortionEnum.DiagStretch:
                    Amount5 = 2;
                    break;

                case DistortionEnum.Zoom:
                    Amount5 = 18;
                    break;

                case DistortionEnum.Rotate:
                    Amount5 = 11;
                    break;
            }

            // The value is stored even while the radio buttons are read-only; the shapes that lock
            // them do not read Amount6.
            switch ((RadioBtnEnum)(OptionEnumRadioButtons<RadioBtnEnum>)newToken.GetOptionValue(OptionNames.RadioBtnList))
            {
                case RadioBtnEnum.Horizontal:
                    Amount6 = 0;
                    break;

                case RadioBtnEnum.Vertical:
                    Amount6 = 1;
                    break;
            }
                
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnAdaptOptions()
        {                                                
            Option(OptionNames.DistortionList).ValueChanged += DistortionList_ValueChanged;
        }

        private void DistortionList_ValueChanged(object sender, EventArgs e)
        {
            // Curvature is enabled only for Wave, DoubleWave, Wiggless1 and Wiggless2, the four
            // cases in Render that read curvature.
            Option(OptionNames.CurvatureSlider).Enabled = ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.Wave || ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.DoubleWave || ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.Wiggless1 || ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.Wiggless2;
            
            // The radio buttons become read-only for DiagStretch, BulgePillow, DoubleWave and
            // Zoom, whose cases in Render have a single formula that ignores Amount6.
            Option(OptionNames.RadioBtnList).ReadOnly = ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.DiagStretch || ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.BulgePillow ||
                                                        ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.DoubleWave || ((OptionEnumDropDown<DistortionEnum>)Option(OptionNames.DistortionList)).Value == DistortionEnum.Zoom;
        }

        /// <summary>
        /// Called when the effect is rendering.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns at once. Otherwise the rectangles from startIndex through
            // startIndex + length - 1 are rendered one by one.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Maps each destination pixel of rect back to a source position and bilinearly samples it.
        /// All geometry is taken from the selection's bounding box rather than from rect, so
        /// separately rendered regions line up.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Fills rect with the source first, so any pixel the shape switch leaves unwritten
            // keeps its original colour.
            dst.CopySurface(src, rect.Location, rect);

            Rectangle selectionBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // The integer division happens before the conversion to float, so the centre is
            // truncated: a selection from 0 to 101 has its centre at 50, not 50.5.
            float middlex = (selectionBounds.Right - selectionBounds.Left) / 2 + selectionBounds.Left;
            float middley = (selectionBounds.Bottom - selectionBounds.Top) / 2 + selectionBounds.Top;
            float samplex = 0;
            float sampley = 0;

            ColorBgra sampledPixel;
            // Half the selection's extent. With the matching slider at 50, a normalized coordinate
            // of 1 lies on the selection edge.
            float height = (float)selectionBounds.Height * 0.5f;
            float width = (float)selectionBounds.Width * 0.5f;
            double curvature = Amount4;

            // The loop counters are floats so the offsets are computed in float; they are cast
            // back to int only to address the destination pixel.
            for (float y = rect.Top; y < rect.Bottom; y++)
            {
                for (float x = rect.Left; x < rect.Right; x++)
                {
                    float x2 = x - middlex;
                    float y2 = y - middley;

                    //Controles de la Anchura y la Altura
                    x2 /= width * Amount2 / 50f;
                    // Normalizes by half-size times slider/50. For example, a selection 200 wide
                    // gives width 100; with Amount2 50, x 150 and centre 100, x2 is 0.5, and with
                    // Amount2 100 it is 0.25.
                    y2 /= height * Amount3 / 50f;

                    //Posiciones con Anchura y Altura
                    samplex = x2 / 1f * width + middlex;
                    // Scales back to pixels around the centre, so with both sliders at 50 the
                    // sample lands on the pixel itself. In the Amount2 100 example samplex is 125,
                    // half as far out, which magnifies twice.
                    sampley = y2 / 1f * height + middley;

                    switch (Amount5)
                    {
                        case 4: //Flag
                            // Flag: the Horizontal branch shifts the sample's y by a sine of x2,
                            // whose period is 2 normalized units. At x2 0.5, intensity 0.33 and
                            // half-height 100, the sample is taken 33 pixels higher.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley - (Amount1 * height * Math.Sin(x2 * Math.PI)))) : src.GetBilinearSample((float)(samplex + (Amount1 * width * Math.Sin(y2 * Math.PI))), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 14: //Wave
                            // Wave: the peak shift is a third of Amount1 times half-size. At the
                            // default curvature 3 the cosine advances 12 radians per normalized
                            // unit, almost two full periods.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley - (Amount1 * 0.33 * height * Math.Cos(x2 * 4f * curvature)))) : src.GetBilinearSample((float)(samplex - (Amount1 * 0.33 * width * Math.Cos(y2 * 4f * curvature))), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 3: //DoubleWave
                            // DoubleWave displaces both coordinates at once: x by a cosine of y2
                            // scaled by half-height, and y by a cosine of x2 scaled by half-width.
                            sampledPixel = src.GetBilinearSample((float)(samplex - (Amount1 * 0.33 * height * Math.Cos(y2 * 4f * curvature))), (float)(sampley - (Amount1 * 0.33 * width * Math.Cos(x2 * 4f * curvature))));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 15: //Wiggless1
                            // Wiggless1 divides by a cosine of the absolute pixel y and x rather
                            // than the centred ones, so the ripple is tied to the image origin.
                            // With |Amount1| ≤ 1 the divisor stays between 0.5 and 1.5. samplex
                            // and sampley are already set, so the division changes only the offset
                            // term below.
                            x2 /= (float)((Math.Cos(Math.PI * curvature * y / 400) * (Amount1 / 2)) + 1);
                            y2 /= (float)((Math.Cos(Math.PI * curvature * x / 400) * (Amount1 / 2)) + 1);

                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley - (Amount1 * 0.33 * height * y2))) : src.GetBilinearSample((float)(samplex - (Amount1 * 0.33 * width * x2)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 16: //Wiggless2
                            // Wiggless2: for |Amount1| ≤ 1 the divisor stays between about 0.083
                            // and 1.417 (0.75 ± 0.667). At Amount1 0 it is 0.75, so x2 and y2 grow
                            // by a third even without intensity.
                            x2 /= (float)((Math.Cos(Math.PI * curvature * y / 400) * (Amount1 / 1.5)) + 0.75);
                            y2 /= (float)((Math.Cos(Math.PI * curvature * x / 400) * (Amount1 / 1.5)) + 0.75);

                            // Unlike Wiggless1, the chosen coordinate's base position is rebuilt
                            // from the divided value, so the ripple moves the sample itself as
                            // well as adding the offset.
                            switch (Amount6)
                            {
                                case 0:
                                    sampley = y2 * 1f * height + middley;
                                    sampledPixel = src.GetBilinearSample(samplex, (float)(sampley - (Amount1 * 0.25 * height * y2)));
                                    dst[(int)x, (int)y] = sampledPixel;
                                    break;

                                case 1:
                                    samplex = x2 * 1f * width + middlex;
                                    sampledPixel = src.GetBilinearSample((float)(samplex - (Amount1 * 0.25 * width * x2)), sampley);
                                    dst[(int)x, (int)y] = sampledPixel;
                                    break;
                            }
                            break;

                        case 17: //Wing
                            // Wing is like Flag but uses a cosine, so the centre column (x2 0)
                            // gets the full shift and x2 ±0.5 gets none.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley - (Amount1 * height * Math.Cos(x2 * Math.PI)))) : src.GetBilinearSample((float)(samplex - (Amount1 * width * Math.Cos(y2 * Math.PI))), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 0: //Arch
                            // Arch: the offset grows with the square of x2. At x2 0.5, Amount1
                            // 0.33 and half-height 100, the sample moves about 26 pixels.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley - Amount1 * height * x2 * x2 * Math.PI)) : src.GetBilinearSample((float)(samplex - Amount1 * width * y2 * y2 * Math.PI), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 9: //RISE
                            // Rise: the arctangent limits the offset to π/2 times Amount1 times
                            // the scale, so it levels off toward the edges. The horizontal branch
                            // scales its y offset by half-width, and the vertical branch scales
                            // its x offset by half-height.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * width * Math.Atan(x2 * Math.PI))) : src.GetBilinearSample((float)(samplex + Amount1 * height * Math.Atan(y2 * Math.PI)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 10: //ROOF
                            // Roof: the offset depends only on the product x2·y2 and is at most a
                            // quarter of Amount1 times half-size.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * 0.25 * height * Math.Cos(x2 * y2 * Math.PI))) : src.GetBilinearSample((float)(samplex + Amount1 * 0.25 * width * Math.Cos(x2 * y2 * Math.PI)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 6: //Funel
                            // Funel takes the arctangent of x2·y2 with no π factor.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * height * Math.Atan(x2 * y2))) : src.GetBilinearSample((float)(samplex + Amount1 * width * Math.Atan(x2 * y2)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 5: //FLY
                            // Fly: the cross-axis shift is a fixed 20 pixels times Amount1,
                            // independent of the selection size, while the main shift uses
                            // half-size.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample((float)(samplex + Amount1 * 20 * Math.Sin(x2 * Math.PI)), (float)(sampley + Amount1 * height * Math.Sin(x2 * x2 * Math.PI)))
                                              : src.GetBilinearSample((float)(samplex - Amount1 * width * Math.Sin(y2 * y2 * Math.PI)), (float)(sampley - Amount1 * 20 * Math.Sin(y2 * Math.PI)));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 1: //BulgePillow
                            // BulgePillow: at Amount1 0.33 and y2 0.5 the divisor is about 0.958,
                            // so the sample is taken about 4% farther from the centre.
                            samplex = x2 / (float)(Math.Sqrt(1 - (Amount1 * (y2 * y2)))) * (width) + middlex;
                            sampley = y2 / (float)(Math.Sqrt(1 - (Amount1 * (x2 * x2)))) * (height) + middley;
                            sampledPixel = src.GetBilinearSample(samplex, sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 8: //Ribbons
                            // Ribbons uses a cosine of the square of the normalized coordinate,
                            // with the shift scaled to 0.75 of Amount1 times half-size.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * 0.75 * height * Math.Cos(x2 * x2 * Math.PI))) : src.GetBilinearSample((float)(samplex - Amount1 * 0.75 * width * Math.Cos(y2 * y2 * Math.PI)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 7: //GLASS
                            // Glass is Funel with the product scaled by 10, so the offset levels
                            // off much closer to the axes.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * height * Math.Atan(x2 * y2 * 10))) : src.GetBilinearSample((float)(samplex + Amount1 * width * Math.Atan(x2 * y2 * 10)), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 12: //TILT
                            // Tilt shears the image: the Horizontal branch moves the sample's x in
                            // proportion to y2, and the Vertical branch moves its y in proportion
                            // to x2.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample((float)(samplex + Amount1 * width * y2), sampley) : src.GetBilinearSample(samplex, (float)(sampley + Amount1 * height * x2));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 13: //TRUMPET
                            // Trumpet: the offset is 10·Amount1·half-size·x2·y2/π². At x2 = y2 =
                            // 0.5, Amount1 0.33 and half-size 100, that is about 8.4 pixels.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample(samplex, (float)(sampley + Amount1 * height * 10 * ((x2 / Math.PI) * (y2 / Math.PI)))) : src.GetBilinearSample((float)(samplex + Amount1 * width * 10 * ((x2 / Math.PI) * (y2 / Math.PI))), sampley);
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 2: //STRETCH
                            // Stretch applies both shears at once, x by y2 and y by x2.
                            sampledPixel = src.GetBilinearSample((float)(samplex + (Amount1 * width * y2)), (float)(sampley + Amount1 * height * x2));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;

                        case 18: //ZOOM
                            // Zoom samples at (1 - Amount1) times the normal distance. Amount1
                            // 0.33 gives 0.67, about 1.5 times magnification, and negative values
                            // shrink the image.
                            sampledPixel = src.GetBilinearSample((float)(samplex - (Amount1 * width * x2)), (float)(sampley - Amount1 * height * y2));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;
                        case 11: //ROTATE TILT
                            // The Horizontal branch scales x by 1 + |Amount1| and shears y by the
                            // signed Amount1. The Vertical branch shears x by the signed Amount1
                            // and scales y by 1 + |Amount1|, because the nested conditional yields
                            // -|Amount1| before the subtraction.
                            sampledPixel = Amount6 == 0 ? src.GetBilinearSample((float)(samplex + ((Amount1 > 0) ? Amount1 : -Amount1) * width * x2), (float)(sampley + Amount1 * height * x2)) : src.GetBilinearSample((float)(samplex + Amount1 * width * y2), (float)(sampley - ((Amount1 > 0) ? -Amount1 : Amount1) * height * y2));
                            dst[(int)x, (int)y] = sampledPixel;
                            break;
                    }
                }
            }
        }
    }
}
