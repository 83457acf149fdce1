using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace TextureShaderEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Texture Shader")]
    public class TextureShaderEffectPlugin : PropertyBasedEffect
    {
        #region Constants

        // 24 bit green component only
        private const int zRange = 16777215;
        /// <summary>
        /// Multiplying a raw masked height by this gives a value in [0, 1].
        /// </summary>
        private const float zRescale = 1.0f / zRange;

        // convert degrees to radians
        private const double degToRad = Math.PI / 180.0;

        // color channels have value 0 ... 255
        private const int cRange = 255;

        // actual value * lRescale lies in [0, 1]
        private const float lRescale = 1.0f / cRange;

        // specularity 255 corresponds to total intensity in specular channel
        private const float specRescale = cRange;

        // alpha value 255 corresponds to actual alpha = 1
        private const float alphaRescale = 1.0f / cRange;

        /**
         *  The following change in nomenclature occurs in shading algorithm:
         *  The old code, which was rather unreadable, used A for the constant
         *  ambient light level that was added at the shading step. This is now
         *  amb because A+ is made to indicate alpha channel value added.
         *  Directional lighting is no longer C (C+ => R+).
         *  And the G and B coordinates are switched where previously they
         *  were sort of assigned to the wrong components.
         **/

        // smoothing function constants -- see SurfaceOffset2
        private const float smapB = 0.053f;
        /// <summary>
        /// These constants are kept only for reference. SurfaceOffset2 uses the precomputed smapC0
        /// to smapC3.
        /// </summary>
        private const float smapC = 1.298f;
        private const float smapD = 0.322f;

        // constants used to simplify polynomial expressions
        private const float smapC0 = 6.856231f;
        private const float smapC1 = 6.075472f;
        private const float smapC2 = 49.433964f;
        private const float smapC3 = 114.631546f;

        // needed in reflection with rereflection
        private const float maxNegIntercept = -100000.0f;
        /// <summary>
        /// This is a small negative bias that keeps the rereflection divisor away from zero.
        /// </summary>
        private const float negInterceptEpsilon = -0.00001f;

        // this must be short of max color value (255) to avoid having to
        // rescale all three color channels after detecting that one channel
        // went beyond the max
        //
        // after shading a component might all the way to its max value,
        // and specular highlighting might go so far as to double that
        // so this epsilon is provided so we don't have to carefully shunt
        // all out of range values to the max (which is what happens
        // implicitly in the implicit casting on ColorBgra struct assignment)
        private const float maxColor = 255.9f;

        #endregion


        #region Property Definitions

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
            Amount15,
            Amount16,
            Amount17,
            Amount18,
            Amount19,
            Amount20
        }

        // translate Amount1 to an image
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
            Amount1Option3,
            Amount1Option4,
            Amount1Option5,
            Amount1Option6,
            Amount1Option7
        }

        // indicates one of several height map to window mappings
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
            Amount7Option4,
            Amount7Option5,
            Amount7Option6,
            Amount7Option7,
            Amount7Option8,
            Amount7Option9,
            Amount7Option10,
        }

        #endregion


        // delegate of a function defining an image-to-image map
        delegate void GetDisplacement(float x, float y, float z, float dX, float dY, out float tx, out float ty);

        // delegate used for image sampling method
        delegate ColorBgra GetImageSample(float x, float y);

        byte Amount1;
        double Amount2 = 100;
        double Amount3;
        double Amount4;
        double Amount5;
        bool Amount6;
        byte Amount7;
        double Amount8 = 10;
        double Amount9 = 1;
        bool Amount10 = true;
        bool Amount11;
        ColorBgra Amount12 = ColorBgra.FromBgr(255, 255, 255);
        ColorBgra Amount13 = ColorBgra.FromBgr(0, 0, 0);
        Tuple<double, double, double> Amount14 = Tuple.Create(0d, 0d, 0d);
        double Amount15 = 1;
        double Amount16 = 0.2;
        double Amount17 = 8;
        bool Amount18;
        bool Amount19;
        int Amount20 = 4;

        Surface Src;

        bool antialias;

        float scale;            // scaling factor
        float scaleCos;         // transform components (after rotation is included)
        float scaleSin;         // incorporates image scale, rotation is optional
        float dScale;           // input displacement scale
        float nzScale;          // -0.5 texture z scale (inverted for backward sampling)
        float zScale;           // 0.5 texture z scale
        float offsetX;          // transform components (after rotation is included)
        float offsetY;          // incorporates image translation offset
        int zOffset;            // offset before scaling z value (different in different col spaces)
        int maxX;               // maximum x value for integer-valued surface coordinates
        int maxY;               // maximum y value for integer-valued surface coordinates
        float fMaxX;            // contains maxX as a floating-point number
        float fMaxY;            // contains maxY as a floating-point number
        bool useHeightMapAlpha; // should we adjust final image alpha value as a weighted sum of the two
        bool fixedColor;        // choice options 5 through 7 use 1 color only (ignore image)
        ColorBgra imageColor;   // but need a color for them
        GetDisplacement getDisplacement; // surface scoping function
        GetImageSample getImageSample;   // image sampling function
        float tileSizeX;        // period of tile pattern (corresponds to path along produced by moving 2 image widths)
                                // this is tileMaxX times two
        float tileSizeY;        // period of tile pattern (corresponds to path along produced by moving 2 image widths)
                                // this is tileMaxY times two
        float tileMaxX;         // maximum x value for integer-valued tile path coordinates
        float tileMaxY;         // maximum y value for integer-valued tile path coordinates
        int ssXSamples;         // number of subsamples in x axis
        int ssYSamples;         // number of subsamples in y axis
        int ssSamples;          // number of subsamples in total
        int ssTwiceSamples;     // number of subsamples in total times 2
        float ssXStart;         // initial x coordinate of subsamples
        float ssYStart;         // initial y coordinate of subsamples
        float ssXStep;          // distance between first samples in each row
        float ssYStep;          // distance between subsampled rows
        float ambB;             // normalized ambient blue level
        float ambG;             // normalized ambient green lavel
        float ambR;             // normalized ambient red level
        float dirB;             // normalized directional blue level
        float dirG;             // normalized directional green level
        float dirR;             // normalized directional red level
        float specB;            // normalized specular blue level
        float specG;            // normalized specular green level
        float specR;            // normalized specular red level
        bool specular;          // true if there is any specular highlighting
        double specExp;         // specular exponent (specular concentration)
        bool surfColorSpec;     // should the highlight contain the surface color
        float lX;               // normalized light x dir
        float lY;               // normalized light y dir
        float lZ;               // normalized light z dir

        // loads image from clipboard lazily
        Surface _img;
        private readonly object _imgLock = new object();
        protected Surface img
        {
            get
            {
                if (_img != null)
                {
                    return _img;
                }
                lock (_imgLock)
                {
                    if (_img != null)
                    {
                        return _img;
                    }
                    // Clipboard access in Windows Forms needs an STA thread, so the read runs on its
                    // own STA thread, and Join blocks the render until it ends. A null result is not
                    // cached, so later reads try the clipboard again.
                    Thread getImageFromClipboardThread = new Thread(new ThreadStart(GetImageFromClipboard));
                    getImageFromClipboardThread.SetApartmentState(ApartmentState.STA);
                    getImageFromClipboardThread.Start();
                    getImageFromClipboardThread.Join();
                    return _img;
                }
            }
        }
        void GetImageFromClipboard()
        {
            Bitmap imageAsBitmap = null;
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null)
                {
                    // PNG data is tried first because the "PNG" format can carry alpha. The plain
                    // Bitmap format is the fallback.
                    if (Clipboard.ContainsData("PNG"))
                    {
                        object imageFromClipboardObject = Clipboard.GetData("PNG");
                        if (imageFromClipboardObject is MemoryStream)
                        {
                            MemoryStream imageFromClipboardStream = imageFromClipboardObject as MemoryStream;
                            imageAsBitmap = (Bitmap)Image.FromStream(imageFromClipboardStream);
                        }
                    }
                    else if (data.GetDataPresent(DataFormats.Bitmap))
                    {
                        imageAsBitmap = (Bitmap)data.GetData(typeof(Bitmap));
                    }
                }
            }
            catch (Exception)
            {
            }
            if (imageAsBitmap != null)
            {
                _img = PaintDotNet.Surface.CopyFromBitmap(imageAsBitmap);
            }
            else
            {
                _img = null;
            }
        }

        // This property returns the string which is your effect's name as it
        // is displayed to the user on screen.
        public static string StaticName
        {
            get
            {
                return "Texture Shader";
            }
        }

        // You can return an Image that will act as the effect's icon/image
        // within the code. 16x16 pixels is most appropriate for an icon/image
        // although this isn't a requirement.
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(TextureShaderEffectPlugin), "TextureShader.png");
            }
        }

        // Determines which grouping of effects on the menu this effect will be placed in.
        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Distort;
            }
        }

        public TextureShaderEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        // Returns the collection of properties for storing configuration
        // for this effect.
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // The list index of this choice is cast to a byte and switched on in Render, so the
            // enum order is part of the behaviour.
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 100, 0, 1000));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 0, -100, 100));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 0, -100, 100));
            props.Add(new DoubleProperty(PropertyNames.Amount5, 0, -180, 180));

            props.Add(new BooleanProperty(PropertyNames.Amount6, false));
            // Its index selects the displacement function in Render, in the order the display
            // names are listed.
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount7, Amount7Options.Amount7Option1, false));
            props.Add(new DoubleProperty(PropertyNames.Amount8, 10, 0, 255));
            props.Add(new DoubleProperty(PropertyNames.Amount9, 1, 0, 50));
            props.Add(new BooleanProperty(PropertyNames.Amount10, true));
            props.Add(new BooleanProperty(PropertyNames.Amount11, false));

            Int32 colorDefaultPrimary = ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(
                EnvironmentParameters.PrimaryColor.B, EnvironmentParameters.PrimaryColor.G,
                EnvironmentParameters.PrimaryColor.R, (byte)cRange));

            Int32 colorDefaultSecondary = ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(
                EnvironmentParameters.SecondaryColor.B, EnvironmentParameters.SecondaryColor.G,
                EnvironmentParameters.SecondaryColor.R, (byte)cRange));

            // Colors are stored as opaque 24-bit ints, hence the range 0 to zRange. Alpha is
            // dropped and restored as 255 by FromOpaqueInt32.
            props.Add(new Int32Property(PropertyNames.Amount12, colorDefaultPrimary, 0, zRange));
            props.Add(new Int32Property(PropertyNames.Amount13, colorDefaultSecondary, 0, zRange));
            // Item3 is limited to 0 to 90, so the light never comes from below the surface plane.
            props.Add(new DoubleVector3Property(PropertyNames.Amount14, Tuple.Create(0d, 0d, 0d), Tuple.Create(-180d, -180d, 0d), Tuple.Create(180d, 180d, 90d)));
            props.Add(new DoubleProperty(PropertyNames.Amount15, 1, 0, 6));
            props.Add(new DoubleProperty(PropertyNames.Amount16, 0.2, 0, 1));
            props.Add(new DoubleProperty(PropertyNames.Amount17, 8, 1, 100));
            props.Add(new BooleanProperty(PropertyNames.Amount18, false));
            props.Add(new BooleanProperty(PropertyNames.Amount19, false));
            // This gives 2 to 6 subsamples per axis, used for both axes.
            props.Add(new Int32Property(PropertyNames.Amount20, 4, 2, 6));

            return new PropertyCollection(props);
        }

        /**
         * Define parameter configuration GUI layout and appearance.
         *
         * Uses indirect UI call-backs (or is it visitor pattern... this framework's indirection
         * is a bit obtuse).
         **/
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // set configuration labels
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Image");

            PropertyControlInfo amount1Config = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option1, "Clipboard");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option2, "Clipboard (Clamped)");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option3, "Clipboard (Tiled)");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option4, "Clipboard (Alternately Tiled)");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option5, "White");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option6, "Primary Color");
            amount1Config.SetValueDisplayName(Amount1Options.Amount1Option7, "Secondary Color");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Image Scale (Percent)");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Image X Offset");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Image Y Ofsset");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Image Rotation");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Offset Image Relative to Window (Not Selection)");

            
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Image Mapping Method");

            PropertyControlInfo amount7Config = configUI.FindControlForPropertyName(PropertyNames.Amount7);
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option1, "Surface Offset 1");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option2, "Surface Offset 2");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option3, "Gradient");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option4, "Gradient-Z");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option5, "Refraction");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option6, "Reflection");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option7, "Reflection (with Re-reflection)");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option8, "Reflection (Ignore Height)");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option9, "Faux Reflection");
            amount7Config.SetValueDisplayName(Amount7Options.Amount7Option10, "Faux Reflection (Ignore Height)");


            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Texture Height Scale");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Texture Displacement Scale");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Intensity Increases with Height"); 

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.Description, "Use Alpha from Texture");
 
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Ambient Light Color");
            configUI.SetPropertyControlType(PropertyNames.Amount12, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "Directional Light Color");
            configUI.SetPropertyControlType(PropertyNames.Amount13, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "Directional Light Direction");
            configUI.SetPropertyControlType(PropertyNames.Amount14, PropertyControlType.RollBallAndSliders);

            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, "Directional Light Intensity");
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.DisplayName, "Specularity");
            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount16, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.DisplayName, "Specular Concentration (Exponent)");
            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount17, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount18, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount18, ControlInfoPropertyNames.Description, "Apply Surface Color to Highlight");

            configUI.SetPropertyControlValue(PropertyNames.Amount19, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount19, ControlInfoPropertyNames.Description, "Antialias");

            configUI.SetPropertyControlValue(PropertyNames.Amount20, ControlInfoPropertyNames.DisplayName, "Antialias Quality");

            return configUI;
        }

        // gets properties from newToken
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount11).Value;
            Amount12 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount12).Value);
            Amount13 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount13).Value);
            Amount14 = newToken.GetProperty<DoubleVector3Property>(PropertyNames.Amount14).Value;
            Amount15 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount15).Value;
            Amount16 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount16).Value;
            Amount17 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount17).Value;
            Amount18 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount18).Value;
            Amount19 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount19).Value;
            Amount20 = newToken.GetProperty<Int32Property>(PropertyNames.Amount20).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(
                PropertyCollection props)
        {
            // Change the window title
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;

            base.OnCustomizeConfigUIWindowProperties(props);
        }


        // the rendering callback supposedly doesn't have to be threaded... Yeah, right!
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }
            // Every rectangle goes through Render, and Render recomputes all shared fields from
            // the current Amount values each time.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        // This function contains all of the code that actually renders the effect
        // once it has been configured. It will be called when the effect needs to
        // be rendered, but a change to the configuration has been made since the
        // last full render.
        // This should be re-entrant, the 'token' object will contain the
        // configuration data for this effect only.
        // @param dest The surface to render the results into.
        // @param src The original source image to use - you may not modify this.
        // @param rect Region to render
        //
        // Trim this method down and preferably have it call additional methods.
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            Src = src;

            // The assignment is intended: the field antialias takes Amount19 and also drives the
            // branch.
            if (antialias = Amount19)
            {
                // Amount20 is limited to 2 to 6, so a pixel takes 4 to 36 subsamples.
                SetupForSubpixels(Amount20, Amount20);
            }

            int dstWidth = dst.Width;
            int dstHeight = dst.Height;
            int rectTop = rect.Top;
            int rectRight = rect.Right;
            int rectBottom = rect.Bottom;
            int rectLeft = rect.Left;

            maxX = dstWidth - 1;
            maxY = dstHeight - 1;
            fMaxX = maxX;
            fMaxY = maxY;

            // get normalized color channels from control values
            float specInt = (float)Amount16;
            // With "Apply Surface Color" on, the highlight is later multiplied by a 0 to 255
            // surface channel, so alphaRescale brings it back to a 0 to 1 factor. Otherwise it
            // adds directly in 0 to 255 units. For example, specularity 0.2, intensity 1 and light
            // 255 add up to 51.
            float specT = (Amount18 ? alphaRescale * specInt : specInt) * (float)Amount15;
            specB = specT * Amount13.B;
            specG = specT * Amount13.G;
            specR = specT * Amount13.R;
            // Skipping Math.Pow for zero specularity also means an exponent of 0 can't produce
            // highlights when the specularity slider is at 0.
            specular = specInt != 0.0;
            specExp = Amount17;
            surfColorSpec = Amount18;

            // recalculation of directional light direction used in shade
            GetDirectionalLightDirection(Amount14);

            // intensity of non-specular light (directional light or ambient light under some definitions)
            float dirInt = (1.0f - specInt) * lRescale * (float)Amount15;
            dirB = dirInt * Amount13.B;
            dirG = dirInt * Amount13.G;
            dirR = dirInt * Amount13.R;

            // ambient light contribution in each channel
            ambB = lRescale * Amount12.B;
            ambG = lRescale * Amount12.G;
            ambR = lRescale * Amount12.R;

            // sets scalings depending on height scaling and whether lighter texture colors
            // are put in higher places in the image
            if (Amount10)
            {
                // The raw 24-bit height is divided by zRange, so a full-scale height equals
                // Amount8. For example, raw zRange with Amount8 = 10 gives z = 10.
                zScale = zRescale * (float)Amount8;
                zOffset = 0;
            }
            else
            {
                // For the inverted case the scale is negated and the offset is -zRange, so z = s *
                // (zRange - raw). It stays in [0, Amount8]: raw 0 becomes the highest point and
                // raw zRange becomes 0.
                zScale = -zRescale * (float)Amount8;
                zOffset = -zRange;
            }
            // nzScale is half of zScale because the centered differences span two pixels.
            // One-sided differences at the edges span one pixel and use zScale.
            nzScale = 0.5f * zScale;

            // dscale has a default coefficient of 1 and offset of 0,
            // but both depend on the height scale in the reflection methods
            float dScaleCoeff = 1.0f;
            float dScaleDefault = 0.0f;

            // don't want 1-color options to look at image
            fixedColor = Amount1 > 3;

            int x;
            int y;

            float scaleInv;
            float amount3;
            float amount4;
            int selRight;
            int selLeft;
            int selBottom;
            int selTop;
            Rectangle sel;
            float fWidth;
            float fHeight;
            float imageHalfWidth;
            float imageHalfHeight;
            float iX;
            float iY;
            float cosRot;
            float sinRot;
            float absCosRot;
            float absSinRot;
            float rotImageHalfWidth;
            float rotImageHalfHeight;
            float halfPictureOffsetX;
            float halfPictureOffsetY;
            double radRot;

            if (fixedColor)
            {
                switch (Amount1)
                {
                    case 4:
                        imageColor = ColorBgra.White;
                        break;
                    case 5:
                        imageColor = EnvironmentParameters.PrimaryColor;
                        break;
                    case 6:
                        imageColor = EnvironmentParameters.SecondaryColor;
                        break;
                }
            }
            else
            {
                // Reading img may run the clipboard thread. When no image can be read, the tile is
                // a plain copy of the source and the lighting is skipped too.
                if (img == null)
                {
                    for (y = rectTop; y < rectBottom; ++y)
                    {
                        for (x = rectLeft; x < rectRight; ++x)
                        {
                            dst[x, y] = src[x, y];
                        }
                    }
                    return;
                }

                // set image sampling method
                switch (Amount1)
                {
                    case 0:
                    default:
                        getImageSample = new GetImageSample(GetImageSampleNormal);
                        break;
                    case 1:
                        getImageSample = new GetImageSample(GetImageSampleClamped);
                        break;
                    case 2:
                        getImageSample = new GetImageSample(GetImageSampleTiled);
                        break;
                    case 3:
                        tileMaxX = img.Width - 1;
                        tileMaxY = img.Height - 1;
                        tileSizeX = 2 * tileMaxX;
                        tileSizeY = 2 * tileMaxY;
                        getImageSample = new GetImageSample(GetImageSampleAlternatelyTiled);
                        break;
                }

                // Map selected coordinate function to handle different options
                //
                switch (Amount7)
                {
                    case 0:
                    default:
                        getDisplacement = new GetDisplacement(SurfaceOffset1);
                        break;
                    case 1:
                        getDisplacement = new GetDisplacement(SurfaceOffset2);
                        break;
                    case 2:
                        getDisplacement = new GetDisplacement(Gradient);
                        break;
                    case 3:
                        getDisplacement = new GetDisplacement(GradientZ);
                        break;
                    case 4:
                        getDisplacement = new GetDisplacement(Refraction);
                        break;
                    case 5:
                        getDisplacement = new GetDisplacement(Reflection);
                        // The reflection modes offset dScale by the height scale, so dScale =
                        // Amount8 * (1 + 0.1 * Amount9). For example, 10 and 1 give 11. This keeps
                        // the reflecting plane above the tallest point, where z = Amount8.
                        dScaleDefault = (float)Amount8;
                        dScaleCoeff = 0.1f * dScaleDefault;
                        break;
                    case 6:
                        getDisplacement = new GetDisplacement(ReflectionRereflect);
                        dScaleDefault = (float)Amount8;
                        dScaleCoeff = 0.1f * dScaleDefault;
                        break;
                    case 7:
                        getDisplacement = new GetDisplacement(ReflectionNoZ);
                        // The NoZ modes get a dScale proportional to the height scale and negative
                        // in sign. For example, Amount8 = 10 and Amount9 = 1 give -2.
                        dScaleCoeff = -0.2f * (float)Amount8;
                        break;
                    case 8:
                        getDisplacement = new GetDisplacement(FauxReflection);
                        dScaleDefault = (float)Amount8;
                        dScaleCoeff = 0.1f * dScaleDefault;
                        break;
                    case 9:
                        getDisplacement = new GetDisplacement(FauxReflectionNoZ);
                        dScaleCoeff = -0.2f * (float)Amount8;
                        break;
                }

                // convert scale percent to a scale factor
                scaleInv = 0.01f * (float)Amount2;
                
                // this is a bad restriction, but it caused problems in nasty
                // ways that I did not have the
                // time or expertise to track down; scaling to infinity caused
                // a near infinite recursion loop
                if (scaleInv < 0.0005)
                {
                    // The clamp caps scale at 2000 so that near-zero percentages can't produce an
                    // unbounded sampling scale.
                    scaleInv = 0.0005f;
                }
                
                scale = 1.0f / scaleInv;

                amount3 = 0.01f * (float)Amount3;
                amount4 = 0.01f * (float)Amount4;

                // translation offset is as if surface were placed in the middle
                // of window, but if selection option is selected this is
                // determined by geometric center of selection
                if (Amount6)
                {
                    // This is the window-relative option: the whole surface stands in for the
                    // selection when centering the image.
                    selLeft = 0;
                    selRight = dstWidth;
                    selTop = 0;
                    selBottom = dstHeight;
                }
                else
                {
                    // Only the bounding rectangle of the selection is used, so non-rectangular
                    // selections center on their box.
                    sel = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
                    selLeft = sel.Left;
                    selRight = sel.Right;
                    selTop = sel.Top;
                    selBottom = sel.Bottom;
                }

                fWidth = 0.5f * (selRight - selLeft);
                fHeight = 0.5f * (selBottom - selTop);

                // form of translation offset to integral of translation offset over [0, scale]
                halfPictureOffsetX = 0.5f * (selRight + selLeft);
                halfPictureOffsetY = 0.5f * (selBottom + selTop);

                imageHalfWidth = 0.5f * img.Width;
                imageHalfHeight = 0.5f * img.Height;

                // scale box containing selection and use intersection of selections
                if (Amount5 == 0.0)
                {
                    rotImageHalfWidth = imageHalfWidth;
                    rotImageHalfHeight = imageHalfHeight;
                    scaleCos = scale;
                    scaleSin = 0.0f;
                }
                else
                {
                    // different order as it is more natural to think of the image being
                    // rotated than the selection box... or might need to change interface
                    // to see more clearly what is being rotated at any given time
                    radRot = degToRad * Amount5;
                    cosRot = (float)Math.Cos(radRot);
                    sinRot = (float)Math.Sin(radRot);
                    scaleCos = scale * cosRot;
                    scaleSin = scale * sinRot;

                    absCosRot = (float)Math.Abs(cosRot);
                    absSinRot = (float)Math.Abs(sinRot);
                    // These are the half extents of the rotated image's bounding box. For example,
                    // a 100x50 image at 90 degrees gives 25 by 50.
                    rotImageHalfWidth = (absCosRot * imageHalfWidth) + (absSinRot * imageHalfHeight);
                    rotImageHalfHeight = (absCosRot * imageHalfHeight) + (absSinRot * imageHalfWidth);
                }

                // compute translation offset
                iX = halfPictureOffsetX + (amount3 * ((scaleInv * rotImageHalfWidth) + fWidth));
                iY = halfPictureOffsetY + (amount4 * ((scaleInv * rotImageHalfHeight) + fHeight));
                // This solves the sampling transform for the offset, so that window point (iX, iY)
                // maps to image point (imageHalfWidth, imageHalfHeight).
                offsetX = imageHalfWidth - (scaleCos * iX) - (scaleSin * iY);
                offsetY = imageHalfHeight - (scaleCos * iY) + (scaleSin * iX);
            }

            // thereotically could be preset coefficient like the scales above
            useHeightMapAlpha = Amount11;
            dScale = dScaleCoeff * (float)Amount9 + dScaleDefault;

            // main loop
            for (y = rectTop; y < rectBottom; ++y)
            {
                // Cancellation is checked once per row. Rows already written stay in dst.
                if (base.IsCancelRequested) return;

                for (x = rectLeft; x < rectRight; ++x)
                {
                    dst[x, y] = antialias ? GetPixelAA(x, y) : GetPixel(x, y);
                }
            }
            return;
        }

        // computes the screen location to sample for a given window (x, y) point
        // and uses the given height displacement function to determine distance
        // to offset from screen location, then shades according to the surface
        // normal at the point
        ColorBgra GetPixel(int x, int y)
        {
            ColorBgra pixelColor;
            float dxSurface;
            float dySurface;

            GetSurfaceGradient(x, y, out dxSurface, out dySurface);

            // This is the inverse length of (dX, dY, 1). It is also the z component of the unit
            // normal and is passed to Shade as nZ. A flat surface gives 1.
            float surfaceNormalNormInv = 1.0f / (float)Math.Sqrt(1.0f + dxSurface * dxSurface + dySurface * dySurface);
            float nX = dxSurface * surfaceNormalNormInv;
            float nY = dySurface * surfaceNormalNormInv;
            
            if (fixedColor)
            {
                pixelColor = imageColor;
            }
            else
            {                
                float fx = x;
                float fy = y;
                float z = GetZ(x, y);
                float dxTex, dyTex;

                getDisplacement(fx, fy, z, dxSurface, dySurface, out dxTex, out dyTex);
                dxTex += fx;
                dyTex += fy;

                // This maps the displaced window point into the image: rotation by the angle,
                // scaling by scale, then the precomputed offset. It must stay identical to the
                // formula in GetSubpixel.
                float iX = (scaleCos * dxTex) + (scaleSin * dyTex) + offsetX;
                float iY = (scaleCos * dyTex) - (scaleSin * dxTex) + offsetY;

                // Get color value from image.
                pixelColor = getImageSample(iX, iY);
            }

            // 3rd parameter determines if image alpha
            if (useHeightMapAlpha)
            {
                int alpha = pixelColor.A;
                int hmAlpha = Src.GetPointUnchecked(x, y).A;

                // The texture alpha is multiplied by the height-map alpha and rounded. For
                // example, 128 and 255 give 128, and 128 and 128 give 64.
                alpha = (int)((alphaRescale * (alpha * hmAlpha)) + 0.5f);
                pixelColor = pixelColor.NewAlpha((byte)alpha);

                // don't light up transparent pixels... get junk trails
                if (alpha == 0)
                {
                    return pixelColor;
                }
            }
            return Shade(pixelColor, nX, nY, surfaceNormalNormInv);
        }

        ColorBgra GetPixelAA(int cx, int cy)
        {
            // starts out white until the first subpixel is sampled
            ColorBgra pixelColor = ColorBgra.White;

            // assume curx is an int valued place, then subtract low rounded off value
            // and add 0.5 (to help rounding)
            // no need for "+ 0.5f - numSamples" because half is taken out of additive component
            float curXSubsample = cx - ssXStart;
            float curYSubsample = cy - ssYStart;
            int red = 0;
            int green = 0;
            int blue = 0;
            int alpha = 0;
            int alphaComponent;
            float fX;

            // Color is averaged weighted by each subsample's alpha, so transparent subsamples
            // don't pull the color toward black.
            for (int j = 0; j < ssYSamples; ++j)
            {
                fX = curXSubsample;
                for (int i = 0; i < ssXSamples; ++i)
                {
                    pixelColor = GetSubpixel(fX, curYSubsample);
                    alphaComponent = pixelColor.A;
                    if (alphaComponent != 0)
                    {
                        blue += alphaComponent * pixelColor.B;
                        green += alphaComponent * pixelColor.G;
                        red += alphaComponent * pixelColor.R;
                        alpha += alphaComponent;
                    }
                    fX += ssXStep;
                }
                curYSubsample += ssYStep;
            }
            // When every subsample is transparent, the result is fully transparent black and the
            // division below is avoided.
            if (alpha == 0)
            {
                return ColorBgra.FromBgra(0, 0, 0, 0);
            }
            int alphaScaled = alpha << 1;
            // (2 * sum + alpha) / (2 * alpha) is a rounded integer division. For example, a sum of
            // 300 with alpha total 2 gives 602 / 4 = 150. At 36 samples the sums stay below 2.4
            // million, far from int overflow.
            blue = ((blue << 1) + alpha) / alphaScaled;
            green = ((green << 1) + alpha) / alphaScaled;
            red = ((red << 1) + alpha) / alphaScaled;
            // Alpha is the mean over all subsamples, rounded the same way. For example, an alpha
            // total of 510 over 4 samples gives (1020 + 4) / 8 = 128.
            alpha = (alphaScaled + ssSamples) / ssTwiceSamples;
            return ColorBgra.FromBgra((byte)blue, (byte)green, (byte)red, (byte)alpha);
        }

        ColorBgra GetSubpixel(float fX, float fY)
        {
            ColorBgra pixelColor;
            float dxSurface;
            float dySurface;

            GetSurfaceGradient(fX, fY, out dxSurface, out dySurface);

            // compute surface normal and renormalize
            float surfaceNormalNormInv = 1.0f / (float)Math.Sqrt(1.0f + dxSurface * dxSurface + dySurface * dySurface);
            float nX = dxSurface * surfaceNormalNormInv;
            float nY = dySurface * surfaceNormalNormInv;

            if (fixedColor)
            {
                pixelColor = imageColor;
            }
            else
            {
                float dxTex;
                float dyTex;
                float z = GetZ(fX, fY);

                getDisplacement(fX, fY, z, dxSurface, dySurface, out dxTex, out dyTex);
                dxTex += fX;
                dyTex += fY;

                float iX = scaleCos * dxTex + scaleSin * dyTex + offsetX;
                float iY = scaleCos * dyTex - scaleSin * dxTex + offsetY;

                // Get color value from image.
                pixelColor = getImageSample(iX, iY);
            }

            // 3rd parameter determines if image alpha
            if (useHeightMapAlpha)
            {
                int alpha = pixelColor.A;
                // The height-map alpha is bilinear here, matching the subpixel position, whereas
                // GetPixel reads the whole pixel.
                int hmAlpha = Src.GetBilinearSample(fX, fY).A;
                alpha = (int)((alphaRescale * (alpha * hmAlpha)) + 0.5f);
                pixelColor = pixelColor.NewAlpha((byte)alpha);

                // don't light up transparent pixels... get junk trails
                if (alpha == 0)
                {
                    return pixelColor;
                }
            }
            return Shade(pixelColor, nX, nY, surfaceNormalNormInv);
        }

        // set up some constants for the antialiasing subpixeling
        void SetupForSubpixels(int xSamples, int ySamples)
        {
            ssXSamples = xSamples;
            ssYSamples = ySamples;
            ssSamples = xSamples * ySamples;
            ssTwiceSamples = ssSamples << 1;
            ssXStep = 1.0f / xSamples;
            ssYStep = 1.0f / ySamples;
            // The subsamples are centered on the pixel. For n = 4 the step is 0.25 and the start
            // is 0.375, so the samples sit at -0.375, -0.125, 0.125 and 0.375 around the pixel
            // center.
            ssXStart = 0.5f * (1.0f - ssXStep);
            ssYStart = 0.5f * (1.0f - ssYStep);
        }

        // Calculate the partial derivatives. The normal is in the direction of the cross product between
        // the point to the right and the point above.
        // GetZUnchecked uses 24 bit color (alpha 8 bit), mask first to remove alpha
        // originally I thought of the image as being flipped, so this code looks odd
        // these mapping is with no scaling or rotation
        //
        // (-1, 1) (0, 1) (1, 1) 
        // (-1, 0) (0, 0) (1, 0)
        // (-1,-1) (0,-1) (1,-1)
        //
        // use one-sided approximations on boundaries and centered difference everywhere else
        //
        void GetSurfaceGradient(int x, int y, out float dX, out float dY)
        {
            // At the image borders a one-sided difference is used so neighbours outside the
            // surface are never read. This relies on maxX and maxY matching Src's size.
            if (x == 0)
            {
                dX = zScale * (GetRawZ(x + 1, y) - GetRawZ(x, y));
            }
            else if (x == maxX)
            {
                dX = zScale * (GetRawZ(x, y) - GetRawZ(x - 1, y));
            }
            else
            {
                dX = nzScale * (GetRawZ(x + 1, y) - GetRawZ(x - 1, y));
            }

            if (y == 0)
            {
                dY = zScale * (GetRawZ(x, y + 1) - GetRawZ(x, y));
            }
            else if (y == maxY)
            {
                dY = zScale * (GetRawZ(x, y) - GetRawZ(x, y - 1));
            }
            else
            {
                dY = nzScale * (GetRawZ(x, y + 1) - GetRawZ(x, y - 1));
            }
            return;
        }

        // all the same, but does bilinear interpolation instead of simply
        // sampling at the (x, y) point
        void GetSurfaceGradient(float x, float y, out float dX, out float dY)
        {
            try
            {
                // use centered differences in interior
                dX = nzScale * (GetRawZ(x + 1.0f, y) - GetRawZ(x - 1.0f, y));
                dY = nzScale * (GetRawZ(x, y + 1.0f) - GetRawZ(x, y - 1.0f));

            }
            catch
            {
                dX = dY = 0;
                MessageBox.Show("x = " + x + "y = " + y);
                throw;
            }

            return;
        }

        void SurfaceOffset1(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float surfaceNormalNorm = (float)Math.Sqrt(1.0f + dX * dX + dY * dY);
            // The offset is z * dScale / (dScale + |n|) times the gradient, where |n| = sqrt(1 +
            // slope^2). A flat surface has no offset, and steep slopes are damped by the growing
            // norm.
            surfaceNormalNorm = (z * dScale) / (dScale + surfaceNormalNorm);
            tX = surfaceNormalNorm * dX;
            tY = surfaceNormalNorm * dY;
        }

        void SurfaceOffset2(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float surfaceNormalNormSquared = dX * dX + dY * dY;

            // apply smoothing function, whose integral has a closed form solution
            surfaceNormalNormSquared = smapC0 * (surfaceNormalNormSquared + smapC1) / ((surfaceNormalNormSquared * (surfaceNormalNormSquared + smapC2)) + smapC3);
            surfaceNormalNormSquared *= dScale * z;
            tX = surfaceNormalNormSquared * dX;
            tY = surfaceNormalNormSquared * dY;
        }

        void Gradient(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            tX = dScale * dX;
            tY = dScale * dY;
        }

        void GradientZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float dScaleZ = dScale * z;
            tX = dScaleZ * dX;
            tY = dScaleZ * dY;
        }

        void Refraction(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float sq = dX * dX + dY * dY;
            // With s = slope^2, q = sqrt(dScale(1 + s) + 1). A flat surface gives no offset, and
            // dScale = 0 gives q = 1 and no offset.
            float q = (float)Math.Sqrt(dScale * (1.0f + sq) + 1.0f);
            sq = z * (q - 1.0f) / (q + sq);
            tX = sq * dX;
            tY = sq * dY;
        }

        void Reflection(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float offsetMagSq = 1.0f - dX * dX - dY * dY;
            // A negative denominator means a slope steeper than 45 degrees, and the reflected ray
            // never meets the plane. The offset becomes NaN, and NaN is what gets passed to the
            // image sampler.
            offsetMagSq = (offsetMagSq < 0.0f) ? float.NaN : -2.0f * (dScale - z) / offsetMagSq;
            tX = offsetMagSq * dX;
            tY = offsetMagSq * dY;
        }

        void ReflectionRereflect(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float oX = -2.0f * dX;
            float oY = -2.0f * dY;
            float offsetMagSq = 1.0f - dX * dX - dY * dY;
            float zNew;

            // At most two re-reflections run. i starts at 3 and is decremented before each extra
            // bounce, so the third failing test takes the far-intercept exit.
            for (int i = 3; true; )
            {
                if (offsetMagSq > 0)
                {
                    zNew = (dScale - z) / offsetMagSq;
                    break;
                }
                if (--i <= 0)
                {
                    // After two re-reflections the ray is sent to a far intercept. maxNegIntercept
                    // is negative, so zNew is 100000 * z, and the loop always ends.
                    zNew = -z * maxNegIntercept;
                    break;
                }
                // The ray still points into the surface. It travels to where it drops below the
                // plane. negInterceptEpsilon keeps the divisor below zero when offsetMagSq is
                // exactly 0.
                zNew = -z / (offsetMagSq + negInterceptEpsilon);

                x += zNew * oX;
                y += zNew * oY;

                GetSurfaceGradient(x, y, out dX, out dY);

                // simultaneously scale original ray and normal vector
                // cut down on vector multiplication operations
                // by taking a cross product between incident ray and normal
                // this is the 2D version
                float hC = 2 * (offsetMagSq - dX * oX - dY * oY);
                float normSq = 1.0f + dX * dX + dY * dY;

                oX = normSq * oX + hC * dX;
                oY = normSq * oY + hC * dY;
                offsetMagSq = normSq * offsetMagSq - hC;
            }

            tX = zNew * oX;
            tY = zNew * oY;
        }

        void ReflectionNoZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float oMagSq = 1.0f - dX * dX - dY * dY;
            // This is the same steep-slope rule as in Reflection: when dX^2 + dY^2 > 1 the offset
            // is NaN.
            oMagSq = (oMagSq < 0.0f) ? float.NaN : dScale / oMagSq;
            tX = oMagSq * dX;
            tY = oMagSq * dY;
        }

        void FauxReflection(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float smf = dX * dX + dY * dY;
            float smf2 = smf * smf;

            smf = -2.0f * (dScale - z) * (1.0f + smf) * (1.0f + smf2) * (1.0f + smf2 * smf2);
            tX = smf * dX;
            tY = smf * dY;
        }

        void FauxReflectionNoZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
        {
            float smf = dX * dX + dY * dY;
            float smf2 = smf * smf;

            // This uses the same polynomial as FauxReflection. The height is ignored, so only
            // dScale (negative, -0.2 * height scale) sets the magnitude.
            smf = dScale * (1.0f + smf) * (1.0f + smf2) * (1.0f + smf2 * smf2);
            tX = smf * dX;
            tY = smf * dY;
        }

        // no seams on tiled image alternative, only two functions
        // because assumes (x, y) passed is in range
        ColorBgra GetImageSampleNormal(float x, float y)
        {
            if (img != null)
            {
                return img.GetBilinearSample(x, y);
            }
            return ColorBgra.Transparent;
        }

        ColorBgra GetImageSampleClamped(float x, float y)
        {
            if (img != null)
            {
                return img.GetBilinearSampleClamped(x, y);
            }
            return ColorBgra.Transparent;
        }

        ColorBgra GetImageSampleTiled(float x, float y)
        {
            if (img != null)
            {
                return img.GetBilinearSampleWrapped(x, y);
            }
            return ColorBgra.Transparent;
        }

        ColorBgra GetImageSampleAlternatelyTiled(float x, float y)
        {
            // Mirror tiling with period 2 * (width - 1). For example, width 5 gives tileMax 4 and
            // size 8, so x = 6 folds to 2 and x = -3 to 3. Edge pixels aren't repeated at the
            // fold.
            x = Math.Abs(x) % tileSizeX;

            if (x > tileMaxX)
            {
                x = tileSizeX - x;
            }

            // Abs mirrors negative coordinates about 0, which matches the fold direction.
            y = Math.Abs(y) % tileSizeY;

            if (y > tileMaxY)
            {
                y = tileSizeY - y;
            }
            
            if (img != null)
            {
                return img.GetBilinearSample(x, y);
            }
            return ColorBgra.Transparent;
        }

        // shading function
        ColorBgra Shade(ColorBgra pixelColor, float nX, float nY, float nZ)
        {
            float blue = pixelColor.B;
            float green = pixelColor.G;
            float red = pixelColor.R;

            byte alpha = pixelColor.A;
            if (alpha == 0)
            {
                return pixelColor;
            }

            // (lX, lY, lZ) times (nX, nY, nZ) is the dot product of the two
            // for unit vectors defines the cos of the angle between them
            float cosAngle = nX * lX + nY * lY + nZ * lZ;

            // prevent negative colors
            if (cosAngle < 0.0f)
            {
                cosAngle = 0.0f;
            }

            // shade the corresponding image pixel color
            float shadedBlue = (ambB + (cosAngle * dirB)) * blue;
            float shadedGreen = (ambG + (cosAngle * dirG)) * green;
            float shadedRed = (ambR + (cosAngle * dirR)) * red;

            // angle between ray reflected about surface normal and its intersection point away from light source
            // light source direction is negated as it was written as being into surface instead of away from it
            if (specular)
            {
                // This is the z component of the light reflected about the normal, compared
                // against a viewer straight above at (0, 0, 1). It is positive only when the
                // reflection points toward the viewer.
                float intersectionFromRefl = (2.0f * cosAngle * nZ) - lZ;
                if (intersectionFromRefl > 0.0)
                {
                    float intersectionSpectralTerm = (float)Math.Pow(intersectionFromRefl, specExp);
                    if (surfColorSpec)
                    {
                        shadedBlue += intersectionSpectralTerm * specB * blue;
                        shadedGreen += intersectionSpectralTerm * specG * green;
                        shadedRed += intersectionSpectralTerm * specR * red;
                    }
                    else
                    {
                        shadedBlue += intersectionSpectralTerm * specB;
                        shadedGreen += intersectionSpectralTerm * specG;
                        shadedRed += intersectionSpectralTerm * specR;
                    }
                }
            }

            // cRange * 0.5 / specRescale is exactly 0.5. Adding it makes the byte casts below
            // round instead of truncate.
            shadedBlue += cRange * 0.5f / specRescale;
            shadedGreen += cRange * 0.5f / specRescale;
            shadedRed += cRange * 0.5f / specRescale;

            // rescale color coordinates if too large
            // need to rescale all of them because all need to be less or equal than original
            // maximum value, and changing one independently could result in a ratio
            // larger than white... partially
            if (shadedBlue >= cRange + 1 || shadedGreen >= cRange + 1 || shadedRed >= cRange + 1)
            {
                RescaleColor(ref shadedBlue, ref shadedGreen, ref shadedRed);
            }
            return ColorBgra.FromBgra((byte)shadedBlue, (byte)shadedGreen, (byte)shadedRed, alpha);
        }

        /**
         * helper function keeps color coordinates in valid range,
         * operates by reference on all three components because all are reduced even
         * if only one of them has to be rescaled
         */
        void RescaleColor(ref float b, ref float g, ref float r)
        {
            float maxComp = b;
            if (maxComp < g) maxComp = g;
            if (maxComp < r) maxComp = r;

            // epsilon included at compile time... code is a little obsucre here
            float scaleRatio = maxColor / maxComp;
            r = r * scaleRatio;
            g = g * scaleRatio;
            b = b * scaleRatio;
        }

        // return scaled and offset z values
        float GetZ(int x, int y)
        {
            return zScale * (GetRawZ(x, y) + zOffset);
        }

        // return scaled and offset z value (also good for bilinear sampling)
        float GetZ(float x, float y)
        {
            return zScale * (GetRawZ(x, y) + zOffset);
        }

        // masks alpha value & returns float for the height pixel at (x, y) -- integers
        float GetRawZ(int x, int y)
        {
            // The mask keeps the low 24 bits of Bgra, which are B, G and R, with R most
            // significant and alpha dropped. Heights therefore range from 0 to zRange, and red
            // dominates: one red step equals 65536 blue steps.
            return (float)(Src.GetPointUnchecked(x, y).Bgra & zRange);
        }

        // masks alpha value & returns float for the height achieved via bilinear sampling at (x, y) -- floats
        float GetRawZ(float x, float y)
        {
            int xLeftBound, xRightBound, yLowerBound, yUpperBound;
            float alphaX, alphaY;

            // Coordinates are clamped to the edge pixels. x < fMaxX guarantees that xLeftBound + 1
            // is still a valid column, so GetPointUnchecked never leaves the surface.
            if (x > 0)
            {
                if (x < fMaxX)
                {
                    xLeftBound = (int)x;
                    xRightBound = xLeftBound + 1;
                    alphaX = x - xLeftBound;

                }
                else
                {
                    // At or past the right edge both columns are the last one and the weight is 0,
                    // so the sample is constant beyond the edge.
                    xLeftBound = xRightBound = Src.Width - 1;
                    alphaX = 0;
                }
            }
            else
            {
                xLeftBound = xRightBound = 0;
                alphaX = 0;
            }


            if (y > 0)
            {
                if (y < fMaxY)
                {
                    yLowerBound = (int)y;
                    yUpperBound = yLowerBound + 1;
                    alphaY = y - yLowerBound;
                }
                else
                {
                    yLowerBound = yUpperBound = Src.Height - 1;
                    alphaY = 0;
                }
            }
            else
            {
                yLowerBound = yUpperBound = 0;
                alphaY = 0;
            }

            // raw z values and their interpolation weights
            int ll = (int)Src.GetPointUnchecked(xLeftBound, yLowerBound).Bgra & zRange;
            int lr = (int)Src.GetPointUnchecked(xRightBound, yLowerBound).Bgra & zRange;
            int ul = (int)Src.GetPointUnchecked(xLeftBound, yUpperBound).Bgra & zRange;
            int ur = (int)Src.GetPointUnchecked(xRightBound, yUpperBound).Bgra & zRange;
            float rowDiff0 = lr - ll;
            float rowDiff1 = ul - ll;
            // crossTerm is ur - ul - lr + ll, the bilinear twist term. At alphaX = alphaY = 0.5
            // with corners 0, 10, 20 and 40, the result is 0 + 5 + 0.5 * (20 + 0.5 * 10) = 17.5,
            // the mean of the four corners.
            float crossTerm = (float)ur - (float)ul - rowDiff0;

            // This is the standard bilinear form ll + ax(lr - ll) + ay((ul - ll) + ax * cross). It
            // is exact at the four corners.
            return ll + alphaX * rowDiff0 + alphaY * (rowDiff1 + alphaX * crossTerm);
        }

        void GetDirectionalLightDirection(Tuple<double, double, double> dir)
        {
            // Item2 is the compass angle and Item3 is the tilt from vertical in degrees (0 to 90).
            // A tilt of 0 puts the light straight overhead at (0, 0, 1), and 90 makes it
            // horizontal. x and y are negated so the vector points from the surface toward the
            // light.
            double horizontalRadians = degToRad * dir.Item2;
            double verticalRadians = degToRad * dir.Item3;
            double sinVertical = Math.Sin(verticalRadians);
            lX = (float)(-Math.Cos(horizontalRadians) * sinVertical);
            lY = (float)(-Math.Sin(horizontalRadians) * sinVertical);
            lZ = (float)Math.Cos(verticalRadians);
        }
    }
}
