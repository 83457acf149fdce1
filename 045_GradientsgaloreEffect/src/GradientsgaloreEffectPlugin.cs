/*
 * Renders a two-colour gradient into the current selection as a Paint.NET effect. The property
 * collection and dialog code define the settings, and OnSetRenderInfo copies each one into an
 * instance field. OnRender then seeds a thread-static random generator for dithering and calls
 * Render for each rectangle in its batch. Render turns every pixel into a weight w between 0 and 1
 * using the chosen shape, reshapes w by the chosen mix method, and blends colour 1 (weight w) with
 * colour 2 (weight 1 - w), either directly, through HSV or through a spectrum formula. The enums
 * at the end supply the numeric codes that Render compares against.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using GradientsGalore.Properties;

namespace GradientsgaloreEffect
{
        /// <summary>
        /// Effect class with property-based settings; Render reads only the fields that
        /// OnSetRenderInfo fills, never the token itself.
        /// </summary>
        [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Gradientsgalore")]
        public class GradientsgaloreEffectPlugin : PropertyBasedEffect
        {
            /// <summary>
            /// ThreadStatic gives each rendering thread its own generator; each OnRender call
            /// replaces it with one seeded from its first rectangle, so the dither depends on the
            /// instance, the Reseed value and that rectangle's position, not on when the call
            /// happens.
            /// </summary>
            [ThreadStatic]
            static Random RandomNumber = null;
            /// <summary>
            /// Copied from the Reseed property in OnSetRenderInfo; pressing the reseed button
            /// changes it and with it the seed of every tile's generator.
            /// </summary>
            private int randomSeed;        // reseed dither every render call
            /// <summary>
            /// Set once from the clock in the constructor and mixed into every per-call seed.
            /// </summary>
            private int instanceSeed;      // keep same seed for all tiles in same render call

            public static string StaticName
            {
                get
                {
                    return "Gradients galore";
                }
            }

            /// <summary>
            /// Icon bitmap from the project resources, handed to the base constructor together with
            /// the name.
            /// </summary>
            public static Bitmap StaticImage
            {
                get
                {
                    return Resources.GradientsGalore;
                }
            }

            //initialise some settings

            private Pair<double, double> centreofgrad = Pair.Create(0.0, 0.0);
            /// <summary>
            /// The two end colours are stored opaque; their opacities are kept apart in 0..255 and
            /// only joined with them when Render blends the alpha.
            /// </summary>
            private ColorBgra colour1 = ColorBgra.FromBgr(0, 0, 0);
            private int colour1opacity = 255;
            private ColorBgra colour2 = ColorBgra.FromBgr(255, 255, 255);
            private int colour2opacity = 255;
            /// <summary>
            /// Decides whether colour 1, colour 2 or both are replaced per pixel by the source
            /// image, or whether both are taken from colour 1.
            /// </summary>
            private ColChoiceOptions colsrc;
            private bool swapcols;
            /// <summary>
            /// Holds the GradMethodOptions position (0..10) as a byte; Render compares it with the
            /// integer literals 1 to 10, so it depends on the enum's declared order.
            /// </summary>
            private byte mixmeth;
            /// <summary>
            /// GradShapeOptions position as a byte, matched by the switch in Render.
            /// </summary>
            private byte shape;
            /// <summary>
            /// Size slider in -1..1; Render turns it into the scale factor size and into the spiral
            /// and star repeat counts.
            /// </summary>
            private double expandcontract;
            /// <summary>
            /// Angle in degrees, -90..90, converted to radians in Render.
            /// </summary>
            private double angleui;
            private bool onobj;
            /// <summary>
            /// Largest dither offset in pixels, 0..50; 0 turns dithering off.
            /// </summary>
            private int dithmix;
            private byte dithreseed;



            /// <summary>
            /// Registers the effect as configurable under the Render submenu and fixes instanceSeed
            /// from the clock's tick count, truncated to int, so separate instances dither
            /// differently.
            /// </summary>
            public GradientsgaloreEffectPlugin()
                : base(StaticName, StaticImage, SubmenuNames.Render, EffectFlags.Configurable)
            {
                instanceSeed = (int)DateTime.Now.Ticks;
            }

            /// <summary>
            /// Builds the fourteen settings with their defaults and ranges, plus two rules that
            /// lock a colour wheel when its colour is supplied by another source.
            /// </summary>
            protected override PropertyCollection OnCreatePropertyCollection()
            {


                List<Property> props = new List<Property>();


                // Centre of the gradient as fractions of the selection: -1..1 on each axis, where
                // 0 is the middle, -1 the left or top edge and 1 the right or bottom edge (see xcn
                // and ycn in Render).
                props.Add(new DoubleVectorProperty(PropertyNames.CentreofG, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));

                props.Add(StaticListChoiceProperty.CreateForEnum<ColChoiceOptions>(PropertyNames.ColChoice, ColChoiceOptions.BothFromUI, false));
                // Defaults to the palette's primary colour with alpha forced to 255 and is stored
                // as an opaque int in 0x000000..0xFFFFFF; the opacity is a separate property.
                props.Add(new Int32Property(PropertyNames.PrimaryC, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.PrimaryColor.B, EnvironmentParameters.PrimaryColor.G, EnvironmentParameters.PrimaryColor.R, 255)), 0x000000, 0xffffff));
                props.Add(new Int32Property(PropertyNames.PrimaryA, 255, 0, 255));
                // Same encoding as colour 1, defaulting to the palette's secondary colour.
                props.Add(new Int32Property(PropertyNames.SecondaryC, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.SecondaryColor.B, EnvironmentParameters.SecondaryColor.G, EnvironmentParameters.SecondaryColor.R, 255)), 0x000000, 0xffffff));
                props.Add(new Int32Property(PropertyNames.SecondaryA, 255, 0, 255));
                props.Add(new BooleanProperty(PropertyNames.SwapPandS, false));
                props.Add(StaticListChoiceProperty.CreateForEnum<GradMethodOptions>(PropertyNames.GradMethod, GradMethodOptions.LinearD, false));
                props.Add(new DoubleProperty(PropertyNames.ExpCont, 0.0, -1.0, 1.0));
                props.Add(new DoubleProperty(PropertyNames.Angle, 0.0, -90.0, 90.0));
                props.Add(StaticListChoiceProperty.CreateForEnum<GradShapeOptions>(PropertyNames.GradShape, GradShapeOptions.One2Two, false));
                props.Add(new BooleanProperty(PropertyNames.ObjectOnly, false));
                props.Add(new Int32Property(PropertyNames.Dither, 0, 0, 50));
                // Reseed is only a counter in 0..255; its value goes into the random seed, so each
                // change gives a new dither pattern.
                props.Add(new Int32Property(PropertyNames.Reseed, 0, 0, 255));


                List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();

                // Colour 1's wheel becomes read-only when ColChoice is Col1FromSrc or BothFromSrc,
                // because Render then takes that colour from the image.
                rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.PrimaryC, PropertyNames.ColChoice, new object[] { ColChoiceOptions.Col1FromSrc, ColChoiceOptions.BothFromSrc }, false));
                // Colour 2's wheel is also locked for BothFromCol1, because in that mode Render
                // copies colour 1's RGB into both ends.
                rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.SecondaryC, PropertyNames.ColChoice, new object[] { ColChoiceOptions.Col2FromSrc, ColChoiceOptions.BothFromSrc, ColChoiceOptions.BothFromCol1 }, false));

                return new PropertyCollection(props, rules);

            }

            /// <summary>
            /// Starts from the default controls and relabels them: the centre picker gets the
            /// source image as its backdrop, the three list choices get readable item names, the
            /// two colour ints become colour wheels and Reseed becomes a button.
            /// </summary>
            protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
            {
                ControlInfo configUI = CreateDefaultConfigUI(props);

                // The centre control gets fine steps within its -1..1 range: 0.01 per up-down
                // click and 0.05 or 0.25 per slider step on each axis.
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.DisplayName, string.Empty);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

                // The source surface is wrapped as a bitmap and shown under the centre picker, so
                // the centre can be placed against the image.
                var surface = this.EnvironmentParameters.SourceSurface;
                var bmp = surface.CreateAliasedBitmap();

                ImageResource PreviewImg = ImageResource.FromImage(bmp);
                configUI.SetPropertyControlValue(PropertyNames.CentreofG, ControlInfoPropertyNames.StaticImageUnderlay, PreviewImg);




                // An empty display name leaves the item texts alone to describe the choice.
                configUI.SetPropertyControlValue(PropertyNames.ColChoice, ControlInfoPropertyNames.DisplayName, string.Empty);
                PropertyControlInfo colourInfo = configUI.FindControlForPropertyName(PropertyNames.ColChoice);
                colourInfo.SetValueDisplayName(ColChoiceOptions.BothFromUI, "Normal: Both colours from colour-wheels");
                colourInfo.SetValueDisplayName(ColChoiceOptions.BothFromSrc, "Transparency: Both colours from Image (use opacity sliders)");
                colourInfo.SetValueDisplayName(ColChoiceOptions.BothFromCol1, "Vignette: Both colours from Colour1 (use opacity sliders)");
                colourInfo.SetValueDisplayName(ColChoiceOptions.Col1FromSrc, "Colour1 = image, Colour2 = colour-wheel");
                colourInfo.SetValueDisplayName(ColChoiceOptions.Col2FromSrc, "Colour1 = colour-wheel, Colour2 = image");

                configUI.SetPropertyControlValue(PropertyNames.PrimaryC, ControlInfoPropertyNames.DisplayName, "Colour 1");
                configUI.SetPropertyControlType(PropertyNames.PrimaryC, PropertyControlType.ColorWheel);
                configUI.SetPropertyControlValue(PropertyNames.PrimaryA, ControlInfoPropertyNames.DisplayName, "Colour 1 opacity");

                configUI.SetPropertyControlValue(PropertyNames.SecondaryC, ControlInfoPropertyNames.DisplayName, "Colour 2");
                configUI.SetPropertyControlType(PropertyNames.SecondaryC, PropertyControlType.ColorWheel);
                configUI.SetPropertyControlValue(PropertyNames.SecondaryA, ControlInfoPropertyNames.DisplayName, "Colour 2 opacity");

                configUI.SetPropertyControlValue(PropertyNames.SwapPandS, ControlInfoPropertyNames.DisplayName, string.Empty);
                configUI.SetPropertyControlValue(PropertyNames.SwapPandS, ControlInfoPropertyNames.Description, "Swap colours/direction");


                configUI.SetPropertyControlValue(PropertyNames.GradMethod, ControlInfoPropertyNames.DisplayName, string.Empty);
                PropertyControlInfo methodInfo = configUI.FindControlForPropertyName(PropertyNames.GradMethod);
                methodInfo.SetValueDisplayName(GradMethodOptions.LinearD, "Mix: - Linear direct");
                methodInfo.SetValueDisplayName(GradMethodOptions.CosineD, "Mix: - Cosine direct (for concentric shapes)");
                methodInfo.SetValueDisplayName(GradMethodOptions.SinhD, "Mix: - Sinh direct");
                methodInfo.SetValueDisplayName(GradMethodOptions.CWhsv, "Mix: - Clockwise rainbow (HSV)");
                methodInfo.SetValueDisplayName(GradMethodOptions.ACWhsv, "Mix: - Anti-clockwise rainbow (HSV)");
                methodInfo.SetValueDisplayName(GradMethodOptions.Bgr, "Mix: - BGR spectrum");
                methodInfo.SetValueDisplayName(GradMethodOptions.Brg, "Mix: - BRG spectrum");
                methodInfo.SetValueDisplayName(GradMethodOptions.Grb, "Mix: - GRB spectrum");
                methodInfo.SetValueDisplayName(GradMethodOptions.Gbr, "Mix: - GBR spectrum");
                methodInfo.SetValueDisplayName(GradMethodOptions.Rbg, "Mix: - RBG spectrum");
                methodInfo.SetValueDisplayName(GradMethodOptions.Rgb, "Mix: - RGB spectrum");

                // The label puts "expand" at the slider's -1 end and "contract" at +1; Render's
                // size goes from 0 at -1 to about 58 at +1.
                configUI.SetPropertyControlValue(PropertyNames.ExpCont, ControlInfoPropertyNames.DisplayName, "expand......................Size...................contract");
                configUI.SetPropertyControlValue(PropertyNames.ExpCont, ControlInfoPropertyNames.SliderLargeChange, 0.1);
                configUI.SetPropertyControlValue(PropertyNames.ExpCont, ControlInfoPropertyNames.SliderSmallChange, 0.1);
                configUI.SetPropertyControlValue(PropertyNames.ExpCont, ControlInfoPropertyNames.UpDownIncrement, 0.01);

                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.DisplayName, "Angle");
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.SliderLargeChange, 0.25);
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.SliderSmallChange, 0.05);
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.UpDownIncrement, 0.01);

                configUI.SetPropertyControlValue(PropertyNames.GradShape, ControlInfoPropertyNames.DisplayName, string.Empty);
                PropertyControlInfo shapeInfo = configUI.FindControlForPropertyName(PropertyNames.GradShape);
                shapeInfo.SetValueDisplayName(GradShapeOptions.One2Two, "Shape: - 1 into 2");
                shapeInfo.SetValueDisplayName(GradShapeOptions.One2Two2One, "Shape: - 1 into 2 into 1");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SmallC, "Shape: - Circle small (from selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.BigC, "Shape: - Circle big (from selection long side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Ellipse, "Shape: - Ellipse (from selection aspect ratio)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Squirkle, "Shape: - 'Squirkle' (exp 2.5)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.RoundRect, "Shape: - Round rect/diag cross - (squirkle exp 10)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Cross, "Shape: - Cross/constricted diamond - (squirkle exp 0.5)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Diamond, "Shape: - Diamond - (squirkle exp 1)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Rectangle, "Shape: - Rectangle (from selection aspect ratio)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SmallSq, "Shape: - Square small (from selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.BigSq, "Shape: - Square big (from selection long side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SpiralArchReP, "Shape: - SpiralA (Archimedean) - repeated (use size slider)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SpiralArchRef, "Shape: - SpiralA (Archimedean) - Reflected (use size slider)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SpiralLogReP, "Shape: - SpiralL (Golden log) - repeated (use size slider)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.SpiralLogRef, "Shape: - SpiralL (Golden log) - Reflected (use size slider)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.RadialStarReP, "Shape: - Star - repeated (use size slider)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.RadialStarRef, "Shape: - Star - Reflected (use size slider, conical = -1)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Petal3, "Shape: - 3 petal flower (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Petal4, "Shape: - 4 petal flower (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Petal5, "Shape: - 5 petal flower (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Petal6, "Shape: - 6 petal flower (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Poly3, "Shape: - Triangle (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Poly4, "Shape: - Square (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Poly5, "Shape: - Pentagon (from half selection short side)");
                shapeInfo.SetValueDisplayName(GradShapeOptions.Poly6, "Shape: - Hexagon (from half selection short side)");

                configUI.SetPropertyControlValue(PropertyNames.ObjectOnly, ControlInfoPropertyNames.DisplayName, string.Empty);
                configUI.SetPropertyControlValue(PropertyNames.ObjectOnly, ControlInfoPropertyNames.Description, "On object only");

                configUI.SetPropertyControlValue(PropertyNames.Dither, ControlInfoPropertyNames.DisplayName, "Dither amount");
                configUI.SetPropertyControlValue(PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, string.Empty);
                // The increment button raises Reseed on each click, which changes randomSeed and
                // so the dither pattern.
                configUI.SetPropertyControlType(PropertyNames.Reseed, PropertyControlType.IncrementButton);
                configUI.SetPropertyControlValue(PropertyNames.Reseed, ControlInfoPropertyNames.ButtonText, "Dither reseed");

                return configUI;
            }

            /// <summary>
            /// Copies every setting out of the token into fields before rendering; Render reads
            /// only these fields, so a new property also needs a line here.
            /// </summary>
            protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
            {
                this.centreofgrad = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.CentreofG).Value;
                this.colsrc = (ColChoiceOptions)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.ColChoice).Value;
                this.colour1 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.PrimaryC).Value);
                this.colour1opacity = newToken.GetProperty<Int32Property>(PropertyNames.PrimaryA).Value;
                this.colour2 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.SecondaryC).Value);
                this.colour2opacity = newToken.GetProperty<Int32Property>(PropertyNames.SecondaryA).Value;
                this.swapcols = newToken.GetProperty<BooleanProperty>(PropertyNames.SwapPandS).Value;
                // List choices come back as a boxed enum value; unboxing to int first and then
                // narrowing gives the byte code matched in Render.
                this.mixmeth = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.GradMethod).Value;
                this.expandcontract = newToken.GetProperty<DoubleProperty>(PropertyNames.ExpCont).Value;
                this.angleui = newToken.GetProperty<DoubleProperty>(PropertyNames.Angle).Value;
                this.shape = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.GradShape).Value;
                this.onobj = newToken.GetProperty<BooleanProperty>(PropertyNames.ObjectOnly).Value;
                this.dithmix = newToken.GetProperty<Int32Property>(PropertyNames.Dither).Value;
                this.dithreseed = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Reseed).Value;
                randomSeed = dithreseed;
                base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
            }

            /// <summary>
            /// Sets only the title text of the settings window.
            /// </summary>
            protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
            {

                props[ControlInfoPropertyNames.WindowTitle].Value = "Gradients Galore           (update April'16)    Sample Author";

                base.OnCustomizeConfigUIWindowProperties(props);

            }

            /// <summary>
            /// Handles one batch of rectangles: an empty batch returns before any generator is
            /// made; otherwise one generator serves the whole batch, and each rectangle from
            /// startIndex onward is rendered in turn from SrcArgs into DstArgs.
            /// </summary>
            protected override void OnRender(Rectangle[] rois, int startIndex, int length)
            {
                if (length == 0) return;

                RandomNumber = GetRandomNumberGenerator(rois, startIndex);

                for (int i = startIndex; i < startIndex + length; ++i)
                {
                    Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
                }
            }

            /// <summary>
            /// XORs the instance seed, the Reseed value shifted 16 bits, the first rectangle's X
            /// shifted 8 bits and its Y. Example: instanceSeed 0, Reseed 1 and a rectangle at (2,
            /// 3) give 65536 ^ 512 ^ 3 = 66051.
            /// </summary>
            private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
            {
                Rectangle roi = rois[startIndex];
                return new Random((instanceSeed ^ (randomSeed << 16) ^ (roi.X << 8) ^ (roi.Y)));
            }

            /// <summary>
            /// Fills one rectangle of dst. It first sets up the end colours and every value that
            /// does not depend on the pixel, all relative to the selection's bounding box. Then,
            /// for each pixel, it computes a weight w from the rotated offset to the centre, blends
            /// the two colours by w and writes the clamped result.
            /// </summary>
            void Render(Surface dst, Surface src, Rectangle rect)
            {
                // Bounding box of the selection; the sizes and centre below come from it, not from
                // rect, so all tiles share the same geometry and the gradient runs on seamlessly
                // across them.
                Rectangle selRgn = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

                ColorBgra colW;

                //sort out colours and opacities in initial if block
                int col1B = colour1.B;
                int col2B = colour2.B;
                int col1G = colour1.G;
                int col2G = colour2.G;
                int col1R = colour1.R;
                int col2R = colour2.R;
                int col1o = colour1opacity;
                int col2o = colour2opacity;

                // Swapping exchanges both the RGB and the opacity of the two ends, so the gradient
                // runs the other way.
                if (swapcols)
                {
                    col1B = colour2.B;
                    col1G = colour2.G;
                    col1R = colour2.R;
                    col1o = colour2opacity;

                    col2B = colour1.B;
                    col2G = colour1.G;
                    col2R = colour1.R;
                    col2o = colour1opacity;
                }

                // Vignette mode: both ends get colour 1's RGB even after a swap, so only the two
                // opacities differ across the gradient.
                if (colsrc == ColChoiceOptions.BothFromCol1)
                {
                    col1B = colour1.B;
                    col1G = colour1.G;
                    col1R = colour1.R;
                    col2B = colour1.B;
                    col2G = colour1.G;
                    col2R = colour1.R;
                }

                //set up shape constants

                double pi = Math.PI;
                double tau = 2 * pi;
                double half_pi = pi / 2;
                // 8.9/9 of a right angle is 89 degrees (about 1.5533 rad); its tangent, about
                // 57.3, caps size when the slider is at +1.
                double e_v_r_d = 8.9 * (half_pi / 9);
                double half_qu = half_pi / 2;
                // Angular offsets added in some petal and polygon cases to rotate those shapes;
                // cos_half_qu, cos_ten and cos_12 are cos(pi/n) for n = 4, 5 and 6, the ratio of a
                // regular n-gon's inner radius to its outer radius.
                double oct_pi = pi - (pi / 10);
                double ten_pi = pi / 10;
                double p5 = 0.5;
                double cos_half_qu = Math.Cos(half_pi / 2);
                double cos_ten = Math.Cos(pi / 5);
                double cos_12 = Math.Cos(pi / 6);
                double inv_1_2_6 = 0.306349;

                //ensure that when expandcontract == -1 we fill the selection with 1 colour
                //else we bulge the gradient to have same effective stop as range decreases.

                double ec = expandcontract;
                // Below 0, size falls linearly: ec -0.5 gives 0.5, and ec -1 gives 0, which makes
                // every size-scaled weight 0 and leaves plain colour 2. Above 0 it rises through
                // the tangent: ec 0.5 gives about 1.98 and ec 1 about 58.3.
                double size = 1 + expandcontract;
                if (ec > 0)
                {
                    size = 1 + Math.Tan(ec * e_v_r_d);
                }

                //set up some gradient mixing variables outside of render loops

                double w = 1d;
                double rads;
                rads = angleui / 180 * Math.PI;
                double mixa;
                mixa = 1 - w;

                // opacityfade marks pixels in the fade band of the repeating spiral and star
                // shapes; those same shapes clear sign so that the cosine reshaping is skipped for
                // them.
                bool opacityfade = false;
                bool sign = true;

                double w1;
                double w2;
                double absw1;
                double absw2;

                // yy / 2 is integer division, so a selection 101 pixels high gives heightlim 50.
                int yy = selRgn.Height;
                double heightlim = yy / 2;
                // Centre in pixels relative to the selection: -1 maps to 0, 0 to half the size and
                // 1 to the full size. For example, height 200 with Second 0.5 gives ycn = 100 *
                // 1.5 = 150.
                double ycn = heightlim * (1 + centreofgrad.Second);
                int xx = selRgn.Width;
                double widthlim = xx / 2;
                double xcn = widthlim * (1 + centreofgrad.First);
                // Width over height; the shape cases multiply the rotated y by it so that outlines
                // follow the selection's proportions.
                double aspr = (double)xx / (double)yy;
                // Rotation coefficients: s2 equals cos(rads) and c2 equals sin(rads), so (w1, w2)
                // below is the pixel offset turned by the angle.
                double s1 = Math.Sin(rads);
                double s2 = Math.Sin(half_pi - rads);
                double c1 = Math.Cos(rads);
                double c2 = Math.Cos(half_pi - rads);
                // Absolute pixel position of the centre, truncated to int.
                int x0 = (int)(selRgn.Left + xcn);
                int y0 = (int)(selRgn.Top + ycn);
                // Scales that normalise the rotated coordinates: at angle 0, wcos is the box
                // height (2 * heightlim) and hsin is widthlim; at ±90 degrees they become 2 *
                // widthlim and heightlim.
                double wcos = 2 * (Math.Sqrt(c1 * heightlim * c1 * heightlim + s1 * widthlim * s1 * widthlim));
                double hsin = Math.Sqrt(s1 * heightlim * s1 * heightlim + c1 * widthlim * c1 * widthlim);

                //set up some more shape variables

                double m, l, r, secs, opp, slicer, math;
                double heightlimx = heightlim;
                double widthlimy = widthlim;
                // heightlimx ends up as half the shorter side and widthlimy as half the longer
                // side; the small and big circle and square shapes, the spirals, petals and
                // polygons are sized from them.
                if (yy > xx)
                {
                    heightlimx = widthlim;
                    widthlimy = heightlim;
                }

                // Slider-driven values for the spiral and star shapes: as ec goes from -1 to 1,
                // radqu runs 1..2001, spit 1..21 and spiri 1..83. innerx takes spit's fractional
                // part in steps of 1/20, halved: ec 0.05 gives spit 11.5, spitint 11 and innerx 1
                // - 10/40 = 0.75, while a whole spit keeps innerx at 1.
                double radqu = 1001 + (ec * 1000);
                double spit = 11 + (ec * 10);
                int spitint = (int)spit;
                int spiri = (int)(42 + (ec * 41));
                double innerx = 1 - (int)((spit - spitint) * 20) / 40d;
                // Default fade band; the repeating spiral and star cases recompute both values per
                // pixel.
                double ringspit = spit / heightlimx;
                double inrings = 1 - ringspit;

                for (int i = rect.Top; i < rect.Bottom; ++i)
                {
                    for (int j = rect.Left; j < rect.Right; ++j)
                    {
                        //rotate with origin at centre coords
                        int NDxypt = j - x0;
                        int NDxypt2 = -(i - y0);
                        // At angle 0, w1 is the horizontal offset and w2 the vertical one; w2 runs
                        // along the gradient direction of the linear shapes.
                        w1 = NDxypt * c1 + -NDxypt2 * c2; //x-rot
                        w2 = NDxypt * s1 + NDxypt2 * s2; //y-rot
                        double sign1 = Math.Sign(w2);
                        double sign2 = Math.Sign(w1);
                        double signs = Math.Sign(rads);
                        // Dither moves the rotated and the plain offsets by the same random
                        // amounts, drawn from -dithmix up to dithmix - 1 because Random.Next
                        // excludes its upper bound; this scatters pixels across the colour bands.
                        if (dithmix > 0)
                        {
                            for (int jx = 0; jx < RandomNumber.Next(20); ++jx);
                            int D11 = RandomNumber.Next(-dithmix, dithmix);
                            w1 = w1 + D11;
                            int D12 = RandomNumber.Next(-dithmix, dithmix);
                            w2 = w2 + D12;
                            NDxypt = NDxypt + D11;
                            NDxypt2 = NDxypt2 + D12;
                        }
                        absw1 = Math.Abs(w1);
                        absw2 = Math.Abs(w2);

                        // Source pixel; its RGB may replace one or both end colours just below.
                        colW = src[j, i];
                        int colB = colW.B;
                        int colG = colW.G;
                        int colR = colW.R;
                        int colA = colW.A;
                        // Image colour substitution, repeated for every pixel: Col1FromSrc feeds
                        // the image into colour 1, or into colour 2 when swapped; Col2FromSrc
                        // feeds colour 2, or colour 1 when swapped; BothFromSrc feeds both.
                        // Opacities still come from the sliders, which is how the transparency
                        // mode fades the image itself.
                        if (colsrc == ColChoiceOptions.BothFromSrc || colsrc == ColChoiceOptions.Col1FromSrc)
                        {
                            if (!swapcols)
                            {
                                col1B = colB;
                                col1G = colG;
                                col1R = colR;
                            }
                        }
                        if (colsrc == ColChoiceOptions.BothFromSrc || colsrc == ColChoiceOptions.Col1FromSrc)
                        {
                            if (swapcols)
                            {
                                col2B = colB;
                                col2G = colG;
                                col2R = colR;
                            }
                        }
                        if (colsrc == ColChoiceOptions.BothFromSrc || colsrc == ColChoiceOptions.Col2FromSrc)
                        {
                            if (!swapcols)
                            {
                                col2B = colB;
                                col2G = colG;
                                col2R = colR;
                            }
                            else
                            {
                                col1B = colB;
                                col1G = colG;
                                col1R = colR;
                            }
                        }



                        // Unrotated distance to the centre, dither included; the circle, spiral,
                        // star, petal and polygon shapes use it.
                        double dist = Math.Sqrt(NDxypt * NDxypt + NDxypt2 * NDxypt2);
                        double distw = dist;
                        // Rotated polar angle plus the UI angle; several cases recompute it in
                        // their own way.
                        double angle = Math.Atan2(w2, w1) + rads;




                        // Cleared for each pixel, so only the current pixel's shape case can turn
                        // the fade on.
                        opacityfade = false;

                        
                 

                        // Each case maps the pixel to w. Values outside 0..1 are clamped after the
                        // mix reshaping, so a weight above 1 simply shows colour 1.
                        switch (shape)
                        {
                            // w is 0 at w2 = -wcos/2 and size at w2 = +wcos/2. Example: angle 0,
                            // centred, a selection 200 high and size 1 give about 0 at the bottom
                            // row, 0.5 at the centre and 1 at the top row.
                            case (byte)GradShapeOptions.One2Two: //linear
                                w = size * (w2 + wcos / 2) / wcos;
                                break;

                            // Symmetric version: 0 along the centre line, reaching size at wcos/2
                            // on either side.
                            case (byte)GradShapeOptions.One2Two2One: //linear standing wave
                                w = size * absw2 * 2 / wcos;
                                break;

                            // Circle reaching w = size at half the shorter side. For a 400 x 200
                            // selection, a pixel 50 from the centre with size 1 gives 50 / 100 =
                            // 0.5.
                            case (byte)GradShapeOptions.SmallC: //circle small
                                w = size * (dist / heightlimx);
                                break;

                            // Same with half the longer side, so the 400 x 200 example gives 50 /
                            // 200 = 0.25.
                            case (byte)GradShapeOptions.BigC:  //circle big
                                w = size * (dist / widthlimy);
                                break;

                            // Scaling w2 by aspr stretches the circle to the selection's
                            // proportions: at angle 0, both (widthlim, 0) and (0, heightlim) give
                            // distw of about widthlim = hsin, so w reaches size at the midpoints
                            // of the box's edges.
                            case (byte)GradShapeOptions.Ellipse:  //ellipse
                                distw = Math.Pow(Math.Pow(absw1, 2) + Math.Pow(absw2 * aspr, 2), 0.5);
                                w = size * (distw / hsin);
                                break;

                            // This and the next three cases use the same aspect-scaled p-norm with
                            // exponents 2.5, 10, 0.5 and 1: higher exponents square off the
                            // outline, exponent 1 gives a diamond and exponents below 1 pinch it
                            // into a cross.
                            case (byte)GradShapeOptions.Squirkle:  //squircle - half way between circle and square
                                distw = Math.Pow(Math.Pow(absw1, 2.5) + Math.Pow(absw2 * aspr, 2.5), 0.4);
                                w = size * (distw / hsin);
                                break;

                            case (byte)GradShapeOptions.RoundRect:  //rounded rectangle
                                distw = Math.Pow(Math.Pow(absw1, 10) + Math.Pow(absw2 * aspr, 10), 0.1);
                                w = size * (distw / hsin);
                                break;

                            case (byte)GradShapeOptions.Cross:  //cross
                                distw = Math.Pow(Math.Pow(absw1, 0.5) + Math.Pow(absw2 * aspr, 0.5), 2);
                                w = size * (distw / hsin);
                                break;

                            case (byte)GradShapeOptions.Diamond:  //diamond
                                distw = absw1 + absw2 * aspr;
                                w = size * (distw / hsin);
                                break;

                            // Taking the larger of the two normalised offsets gives square
                            // contours; aspr makes them match the selection's aspect.
                            case (byte)GradShapeOptions.Rectangle:  //rectangle small side
                                r = absw2 * aspr / hsin;
                                secs = absw1 / hsin;
                                w = size * Math.Max(r, secs);
                                break;

                            // Square sized by half the shorter side, without aspect stretching;
                            // the next case uses half the longer side.
                            case (byte)GradShapeOptions.SmallSq:  //square
                                r = absw2 / heightlimx;
                                secs = absw1 / heightlimx;
                                w = size * Math.Max(r, secs);
                                break;

                            case (byte)GradShapeOptions.BigSq:  //square big
                                r = absw2 / widthlimy;
                                secs = absw1 / widthlimy;
                                w = size * Math.Max(r, secs);
                                break;

                            // Sawtooth Archimedean spiral: w is the fractional part of (1 +
                            // dist/distw + angle/tau) * spitint, so it wraps from near 1 back to 0
                            // spitint times per turn. The added 1 keeps the value positive, since
                            // angle/tau is at least -0.75, so % 1 stays in 0..1. Swap reverses the
                            // winding.
                            case (byte)GradShapeOptions.SpiralArchReP:  //spiral Archimedean reps
                                sign = false;
                                distw = heightlimx * innerx;
                                angle = Math.Atan2(w2, w1) + rads;
                                double archimag = dist / distw;
                                w = (1 + archimag + angle / tau) * spitint % 1;                // +ive spirals clockwise, -ive goes the other way
                                if (swapcols)
                                {
                                    w = (1 + archimag - angle / tau) * spitint % 1;
                                }

                                // Fade band before each wrap: the top ringspit of w is marked and
                                // later remapped to fall back toward colour 2. With spit 11,
                                // heightlimx 100 and dist 100, ringspit is 0.11 and inrings 0.89,
                                // and w 0.945 becomes 1 - 0.055 / 0.11 = 0.5.
                                ringspit = spit / ((dist + heightlimx) / 2);
                                inrings = 1 - ringspit;
                                if (w > inrings)
                                {
                                    opacityfade = true;
                                }
                                break;

                            // Reflected Archimedean spiral: a sine of the spiral phase scaled into
                            // 0..1, so the bands rise and fall smoothly and need no fade.
                            case (byte)GradShapeOptions.SpiralArchRef: //spiralA reflected reps
                                distw = heightlimx * innerx;
                                angle = Math.Atan2(w2, w1) + rads;
                                double archr = dist / distw * tau;
                                w = (Math.Sin((archr + angle) * spitint) + 1) / 2;
                                if (swapcols)
                                {
                                    w = (Math.Sin((archr - angle) * spitint) + 1) / 2;
                                }

                                break;

                            // Logarithmic-style sawtooth: dist is divided by heightlimx / radqu
                            // and raised to a fixed power before the turn fraction is added. As
                            // above, the leading 1 keeps the value positive for % 1, and swap
                            // reverses the winding.
                            case (byte)GradShapeOptions.SpiralLogReP:  //spiral golden log reps
                                sign = false;
                                distw = heightlimx / radqu;
                                angle = Math.Atan2(w2, w1) + rads;
                                double loggr = Math.Pow(dist / distw, inv_1_2_6);
                                w = (1 + loggr + angle / tau) % 1;
                                if (swapcols)
                                {
                                    w = (1 + loggr - angle / tau) % 1;
                                }
                                // The fade band here is spit / (dist + heightlimx), so it narrows
                                // with distance from the centre.
                                ringspit = spit / (dist + heightlimx);
                                inrings = 1 - ringspit;
                                if (w > inrings)
                                {
                                    opacityfade = true;
                                }
                                break;

                            // Reflected version: |sin(logg * pi)| turns the 0..1 sawtooth into a
                            // hump that is 0 at both ends and 1 in the middle.
                            case (byte)GradShapeOptions.SpiralLogRef:  // spiralL reflected reps
                                distw = heightlimx / radqu;
                                angle = Math.Atan2(w2, w1) + rads;
                                double loggrr = Math.Pow(dist / distw, inv_1_2_6);
                                double logg = (1 + loggrr + angle / tau) % 1;
                                if (swapcols)
                                {
                                    logg = 1 + loggrr - angle / tau % 1;
                                }
                                w = Math.Abs(Math.Sin(logg * pi));
                                break;

                            // Star of spiri rays: the angle is multiplied by spiri and brought
                            // into 0..tau, so w = angle / tau is a sawtooth around the centre; for
                            // example, an angle of -1 becomes tau - 1.
                            case (byte)GradShapeOptions.RadialStarReP:  // radial star repeated
                                sign = false;
                                angle = spiri * Math.Atan2(w2, w1) + rads;
                                if (angle < 0)
                                {
                                    angle = tau - (Math.Abs(angle % tau));
                                }
                                if (angle > tau)
                                {
                                    angle = angle % tau;
                                }
                                w = angle / tau;
                                distw = Math.Sqrt(NDxypt * NDxypt + NDxypt2 * NDxypt2);
                                // The fade band spit / (2 * distw) is wide near the centre and
                                // narrow far out, and covers everything where it exceeds 1.
                                ringspit = spit / (distw * 2);
                                inrings = 1 - ringspit;
                                if (w > inrings)
                                {
                                    opacityfade = true;
                                }

                                break;

                            // Mirrored star: the angle is made positive and folded into 0..tau,
                            // reflected on odd turn counts, so w forms a triangle wave. For
                            // example, 1.5 tau has angsign 1 and becomes tau - 0.5 tau, giving w =
                            // 0.5; 2.5 tau has angsign 2 and becomes 0.5 tau as well.
                            case (byte)GradShapeOptions.RadialStarRef: // radial star mirrored
                                angle = 2 * spiri * Math.Atan2(w2, w1) + rads;
                                int angsign = (int)Math.Abs(angle / tau);
                                if (angle < 0)
                                {
                                    angle = -angle;
                                }
                                if (angle > tau)
                                {
                                    angle = angsign % 2 >= 1 ? tau - (angle % tau) : angle % tau;
                                }
                                w = angle / tau;
                                break;

                            // Petals: m is the position inside one of opp equal sectors, and
                            // max(m, 1 - m) runs from 1 at the sector borders down to 0.5
                            // mid-sector. So w reaches 1 at heightlimx / size in the middle of a
                            // sector but at half that on its borders, giving opp rounded lobes.
                            // Adding tau keeps the angle positive for %, and the extra offsets
                            // rotate the lobes.
                            case (byte) GradShapeOptions.Petal3: // petals
                                opp = 3;
                                secs = tau / opp;
                                r = 2 * size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau + half_pi;
                                m = (angle % secs) / secs;
                                l = 1 - m;
                                w = r * Math.Max(m, l);
                                break;

                            // Same scheme with four sectors and no extra offset.
                            case (byte) GradShapeOptions.Petal4: // petals
                                opp = 4;
                                secs = tau / opp;
                                r = 2 * size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau;
                                m = (angle % secs) / secs;
                                l = 1 - m;
                                w = r * Math.Max(m, l);
                                break;

                            // Five sectors, with the lobes turned by oct_pi.
                            case (byte) GradShapeOptions.Petal5: // petals
                                opp = 5;
                                secs = tau / opp;
                                rads = rads / opp;
                                r = 2 * size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau + oct_pi;
                                m = (angle % secs) / secs;
                                l = 1 - m;
                                w = r * Math.Max(m, l);
                                break;

                            // Six sectors, no extra offset.
                            case (byte) GradShapeOptions.Petal6: // petals
                                opp = 6;
                                secs = tau / opp;
                                r = 2 * size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau;
                                m = (angle % secs) / secs;
                                l = 1 - m;
                                w = r * Math.Max(m, l);
                                break;

                            // Regular polygon: slicer is the angle from the middle of the current
                            // sector, so dist * cos(slicer) is the distance along that middle
                            // direction and w is constant along straight edges. Dividing by
                            // cos(pi/n), which is 0.5 for n = 3, puts w = size * dist / heightlimx
                            // at the corners, so the corners reach 1 at heightlimx / size.
                            case (byte) GradShapeOptions.Poly3: // 3 point star polygon
                                opp = 3;
                                secs = tau / opp;
                                r = size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + (tau - half_pi);
                                slicer = Math.Abs((angle % secs) - (secs / 2));
                                math = p5 / (Math.Cos(slicer));
                                w = r / math;
                                break;

                            case (byte) GradShapeOptions.Poly4: // 4 point star polygon
                                opp = 4;
                                secs = tau / opp;
                                r = size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau + half_qu;
                                slicer = Math.Abs((angle % secs) - (secs / 2));
                                math = cos_half_qu / (Math.Cos(slicer));
                                w = r / math;
                                break;

                            case (byte) GradShapeOptions.Poly5: // 5 point star polygon
                                opp = 5;
                                secs = tau / opp;
                                r = size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau - ten_pi;
                                slicer = Math.Abs((angle % secs) - (secs / 2));
                                math = cos_ten / (Math.Cos(slicer));
                                w = r / math;
                                break;

                            case (byte) GradShapeOptions.Poly6: // 6 point star polygon
                                opp = 6;
                                secs = tau / opp;
                                r = size * (dist / heightlimx);
                                angle = Math.Atan2(w2, w1) + tau;
                                slicer = Math.Abs((angle % secs) - (secs / 2));
                                math = cos_12 / (Math.Cos(slicer));
                                w = r / math;
                                break;

                        }


                        // Cosine ease: w 0.25 becomes 0.5 - cos(0.25 pi) / 2, about 0.146, while
                        // 0, 0.5 and 1 stay the same; it is skipped for shapes that cleared sign.
                        if (mixmeth == 1)   // apply some cosine shapes
                        {
                            if (sign)
                                w = 0.5 - Math.Cos((w * pi)) / 2;

                        }

                        // sinh(0.881373587) is about 1, so 0 and 1 stay in place while the middle
                        // sinks: 0.5 becomes about 0.455.
                        if (mixmeth == 2)  // apply some hyperbolic shapes
                        {
                            double hyper = 0.881373587;// arsinh
                            w = Math.Sinh(w * hyper);
                        }
                        // Clamping keeps w in 0..1, so shapes whose weight passed 1 show plain
                        // colour 1 and the blends below stay in range.
                        if (w > 1)
                            w = 1;
                        if (w < 0)
                            w = 0;
                        // Recomputed after the reshaping and clamping, because the HSV and
                        // spectrum blocks read mixa.
                        mixa = 1 - w; // reinit

                        int huel;
                        int huer;

                        HsvColor hsvc;
                        int hsvch;
                        int hsvcs;
                        int hsvcv;
                        HsvColor hsvch2;
                        int hsvc2h;
                        int hsvc2s;
                        int hsvc2v;
                        int diffh;
                        int diffs;
                        int diffv;

                        // HSV path, taken for every mode from 3 up: both end colours are converted
                        // through HsvColor. For modes 5 to 10, huel stays 0 and the colour built
                        // here is overwritten by the spectrum block; only colA from this block is
                        // kept.
                        if (mixmeth >= 3)
                        {
                            huel = 0;
                            huer = 100;
                            int satl = 50;
                            System.Drawing.Color y, z;
                            y = System.Drawing.Color.FromArgb(col1R, col1G, col1B);
                            z = System.Drawing.Color.FromArgb(col2R, col2G, col2B);

                            hsvc = HsvColor.FromColor(y);
                            hsvch = hsvc.Hue;
                            hsvcs = hsvc.Saturation;
                            hsvcv = hsvc.Value;

                            hsvch2 = HsvColor.FromColor(z);
                            hsvc2h = hsvch2.Hue;
                            hsvc2s = hsvch2.Saturation;
                            hsvc2v = hsvch2.Value;

                            diffh = hsvc2h - hsvch;
                            diffs = hsvc2s - hsvcs;
                            diffv = hsvc2v - hsvcv;

                            // Clockwise: colour 2's hue is raised by 360 when it is smaller, so
                            // the hue only increases from colour 1 (w = 1) toward colour 2. With
                            // hues 300 and 60, hsvc2h becomes 420, and mixa 0.75 gives 300 + 90 =
                            // 390, wrapped to 30.
                            if (mixmeth == 3)
                            {
                                if (hsvc2h < hsvch)
                                {
                                    hsvc2h += 360;
                                }
                                diffh = hsvc2h - hsvch;
                                huel = hsvch + (int)(mixa * diffh);
                            }

                            // Anti-clockwise mirrors this by raising colour 1's hue, so the hue
                            // only decreases toward colour 2; hues 60 and 300 run from 420 down to
                            // 300.
                            if (mixmeth == 4)
                            {
                                if (hsvc2h > hsvch)
                                {
                                    hsvch += 360;
                                }
                                diffh = hsvc2h - hsvch;
                                huel = hsvch + (int)(mixa * diffh);
                            }
                            if (huel > 360)
                            {
                                huel = huel - 360;
                            }
                            if (huel < 0)
                            {
                                huel = 360 - huel;
                            }
                            // huer and satl carry the saturation and value, blended linearly like
                            // the hue and clamped to 0..100 below.
                            huer = hsvcs + (int)(mixa * diffs);
                            satl = hsvcv + (int)(mixa * diffv);

                            if (huel > 360)
                            {
                                huel = 360;
                            }
                            if (huel < 0)
                            {
                                huel = 0;
                            }
                            if (huer > 100)
                            {
                                huer = 100;
                            }
                            if (huer < 0)
                            {
                                huer = 0;
                            }
                            if (satl > 100)
                            {
                                satl = 100;
                            }
                            if (satl < 0)
                            {
                                satl = 0;
                            }

                            HsvColor bg = new HsvColor(huel, huer, satl);
                            colW = ColorBgra.FromColor(bg.ToColor());
                            colB = colW.B;
                            colG = colW.G;
                            colR = colW.R;
                            // Alpha is blended by w in the same way as the colours.
                            colA = (int)((col1o * w) + (col2o * mixa));// reinit
                        }

                        double revw,revg, revb, reva, revrr, revrg, revrb, rgb, grb, gbr, rrr, rrg, rrb;
                        // Spectrum modes: revw, revg and revb start as the plain blend of the B, G
                        // and R channels, and each channel is then pushed toward 255 or 0 by one
                        // of three sine waves.
                        if (mixmeth >= 5)
                        {
                            revw = (w * col1B) + (mixa * col2B);
                            revg = (w * col1G) + (mixa * col2G);
                            revb = (w * col1R) + (mixa * col2R);
                            revrr = 0;
                            revrg = 0;
                            revrb = 0;
                            rgb = 0;
                            grb = 0;
                            gbr = 0;
                            // rrr = sin(mixa * pi) is 0 at both ends and 1 midway, so the ends
                            // keep the plain colours. The other three are each one full wave
                            // across the gradient, offset from each other by a third of a turn.
                            rrr = Math.Sin(mixa * pi);
                            rrg = Math.Sin(mixa * tau);
                            rrb = Math.Sin(mixa * tau + 2 * tau / 3);
                            reva = Math.Sin(mixa * tau + tau / 3);

                            // Each mode assigns the three waves differently to rgb, grb and gbr,
                            // which drive B, G and R in that order below.
                            if (mixmeth == 5)
                            {
                                rgb = rrg;
                                grb = rrb;
                                gbr = reva;
                            }
                            if (mixmeth == 6)
                            {
                                rgb = rrg;
                                gbr = rrb;
                                grb = reva;
                            }
                            if (mixmeth == 7)
                            {
                                grb = rrg;
                                gbr = rrb;
                                rgb = reva;
                            }
                            if (mixmeth == 8)
                            {
                                grb = rrg;
                                rgb = rrb;
                                gbr = reva;
                            }
                            if (mixmeth == 9)
                            {
                                gbr = rrg;
                                rgb = rrb;
                                grb = reva;
                            }
                            if (mixmeth == 10)
                            {
                                gbr = rrg;
                                grb = rrb;
                                rgb = reva;
                            }

                            // A positive wave moves the channel toward 255 and a negative one
                            // toward 0, by the wave times rrr of the remaining distance. With a
                            // blend of 100, wave 0.5 and rrr 1: 0.5 * 155 + 100 = 177; with wave
                            // -0.5: -0.5 * 100 + 100 = 50.
                            if (rgb > 0)
                                revrr = 255 - revw; //yellow
                            if (rgb < 0)
                                revrr = revw; // blue
                            colB = (int)((rgb * revrr * rrr) + revw);

                            if (grb > 0)
                                revrg = 255 - revg; // magenta
                            if (grb < 0)
                                revrg = revg; //green in normal mixing
                            colG = (int)((grb * revrg * rrr) + revg);


                            if (gbr > 0)
                                revrb = 255 - revb; // cyan
                            if (gbr < 0)
                                revrb = revb; //red in normal mixing
                            colR = (int)((gbr * revrb * rrr) + revb);
                        }

                        // Direct blend for modes 0 to 2, and for any mode on pixels in a spiral or
                        // star fade band, where it replaces the HSV or spectrum colour.
                        if (mixmeth < 3 || opacityfade) //regular mixing shapes
                        {
                            if (opacityfade) // maintain edge colours for opacity fade
                            {
                                // Inside the fade band, w falls linearly from 1 at inrings to 0 at
                                // w = 1, so the colour has returned to colour 2 by the time the
                                // sawtooth wraps.
                                w = 1 - ((w - inrings) / ringspit);
                            }

                            mixa = 1 - w;
                            colB = (int)((col1B * w) + (col2B * mixa));
                            colG = (int)((col1G * w) + (col2G * mixa));
                            colR = (int)((col1R * w) + (col2R * mixa));
                            colA = (int)((col1o * w) + (col2o * mixa));
                        }


                        //make sure the smallest assigned opacity acts as a global thing
                        opacityfade = false; // reinit
                        // The lower of the two opacities is a floor for every pixel: with
                        // opacities 255 and 100, no pixel gets an alpha below 100.
                        int alfl = Math.Min(col1o, col2o);
                        if (colA < alfl)
                            colA = alfl;

                        // On-object mode: the alpha never exceeds the source pixel's alpha, so
                        // fully transparent parts of the layer stay transparent.
                        if (onobj)
                        {
                            colA = Math.Min((int)src[j, i].A, colA);
                        }

                        // Channels are clamped to 0..255 because the blends and spectrum pushes
                        // above can leave that range.
                        colW = ColorBgra.FromBgra(Int32Util.ClampToByte(colB), Int32Util.ClampToByte(colG), Int32Util.ClampToByte(colR), Int32Util.ClampToByte(colA));
                        dst[j, i] = colW;
                    }
                }
            }

            #region UICode
            /// <summary>
            /// Keys for the settings; the same names tie together the properties, controls, rules
            /// and token lookups.
            /// </summary>
            public enum PropertyNames
            {
                CentreofG,
                ColChoice,
                PrimaryC,
                PrimaryA,
                SecondaryC,
                SecondaryA,
                SwapPandS,
                GradMethod,
                ExpCont,
                Angle,
                GradShape,
                ObjectOnly,
                Dither,
                Reseed
            }

            /// <summary>
            /// Sources of the end colours; used by the two read-only rules and by Render's
            /// substitution block.
            /// </summary>
            public enum ColChoiceOptions
            {
                BothFromUI,
                BothFromSrc,
                BothFromCol1,
                Col1FromSrc,
                Col2FromSrc
            }

            /// <summary>
            /// Render compares mixmeth with these positions as integers (CosineD = 1, SinhD = 2,
            /// CWhsv = 3, ACWhsv = 4, Bgr through Rgb = 5 to 10), so its behaviour depends on this
            /// order.
            /// </summary>
            public enum GradMethodOptions
            {
                LinearD,
                CosineD,
                SinhD,
                CWhsv,
                ACWhsv,
                Bgr,
                Brg,
                Grb,
                Gbr,
                Rbg,
                Rgb,
            }

            /// <summary>
            /// Render's switch casts these members to byte and matches them against the stored
            /// shape code, so the positions must match the order of the list in the dialog.
            /// </summary>
            public enum GradShapeOptions
            {
                One2Two,
                One2Two2One,
                SmallC,
                BigC,
                Ellipse,
                Squirkle,
                RoundRect,
                Cross,
                Diamond,
                Rectangle,
                SmallSq,
                BigSq,
                SpiralArchReP,
                SpiralArchRef,
                SpiralLogReP,
                SpiralLogRef,
                RadialStarReP,
                RadialStarRef,
                Petal3,
                Petal4,
                Petal5,
                Petal6,
                Poly3,
                Poly4,
                Poly5,
                Poly6,
            }

            #endregion
    }
}
