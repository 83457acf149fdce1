/*
 * Renders concentric rings around the centre of the selection, with the ring edges bent by a tiled
 * random noise field. When the dialog changes a setting, OnSetRenderInfo copies every property
 * into fields, rebuilds the 128×128 noise table when needed, and opens the homepage for a new
 * info-button click. OnRender then hands each rectangle to RenderRI. For each pixel, RenderRI adds
 * scaled Turbulence noise to the pixel's distance from the centre, runs the result through the
 * chosen periodic wave, and blends the two colours or sets alpha from that wave value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace TurbulentCirclesEffect
{
    public sealed class TurbulentCirclesFx : PropertyBasedEffect
    {
        // Debug messages
        // true ... on
        // false ... off
        static bool PLUGIN_DEBUG = true;

        // Definition of the plugin-homepage address
        public const string PLUGIN_HOME_LINK = "http://forums.plugin-home.example/viewforum.php?title=Paint.NET Tools";

        // Definition of the plugin-name and the version
        public const string PLUGIN_FRIENDLY_NAME = "Turbulent Circles";
        public const string PLUGIN_FRIENDLY_VERSION = "v1.1";

        // Current user interface culture name
        public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

        /// <summary>
        /// Holds the list choice as an int, so the switch in RenderRI depends on the declaration
        /// order of LineTransitionChoiceList.
        /// </summary>
        private int ltLineTransitionChoice;

        /// <summary>
        /// Width and height of the square noise table. It also serves as the divisor that turns
        /// pixel offsets into table-sized units in RenderRI.
        /// </summary>
        private const int noiseWH = 128;
        /// <summary>
        /// Set when the dialog is built so that the next OnSetRenderInfo only records the info
        /// button's current value and does not treat it as a click.
        /// </summary>
        private bool resetButtons = false;
        /// <summary>
        /// False until GenerateNoise has filled the table. Because it starts false, the first
        /// OnSetRenderInfo always creates a pattern.
        /// </summary>
        private bool ltInit = false;
        /// <summary>
        /// Ring spacing in pixels, copied from LineDistance, whose range starts at 1, so the
        /// division in RenderRI never sees zero.
        /// </summary>
        private int ltDistance = 0;
        private double ltTurbulenceAmplitude = 2.0;
        private double ltTurbulencePeriod = 32.0;

        private bool ltLineTransitionInvert = false;
        /// <summary>
        /// Last seen reseed-button value. A different value from the token marks a click and forces
        /// a new noise table.
        /// </summary>
        private byte ltReseed = 0;
        private ColorBgra ltForegroundColor;
        private ColorBgra ltBackgroundColor;
        private bool ltAlphaBackground = false;

        /// <summary>
        /// Last seen info-button value. It is compared with the token's value to detect a click.
        /// </summary>
        private byte ltInfoButton = 0;

        /// <summary>
        /// Filled with values from NextDouble, each in [0,1). It stays unchanged between renders
        /// until a reseed, so the pattern is stable while other settings change.
        /// </summary>
        double[,] noise = new double[noiseWH, noiseWH];
        /// <summary>
        /// Created without a seed, so each effect instance starts a different sequence and each
        /// reseed draws fresh values from it.
        /// </summary>
        Random random = new Random();

        public TurbulentCirclesFx() : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        // The names of all of the properties which this effect takes
        public enum PropertyNames
        {
            LineDistance,
            LineTransitionChoice,
            LineTransitionInvert,
            TurbulenceAmplitude,
            TurbulencePeriod,
            ReseedButton,
            ForegroundColor,
            BackgroundColor,
            AlphaBackground,
            InfoButton
        }

        // The choices for the transition between lines
        public enum LineTransitionChoiceList
        {
            /// <summary>
            /// Declaration order gives the values 0 to 4 that RenderRI's switch uses: 1 triangle, 2
            /// sine, 3 sawtooth, 4 square, and anything else the half sine.
            /// </summary>
            FirstHalfSineWave,
            TriangleWave,
            SineWave,
	    SawToothWave,
	    SquareWave
        }

        public static string StaticName
        {
            get
            {
                // Exact string match on the culture's English name; otherwise the English plugin
                // name is returned.
                if (CICC == "German") {
                    return "Turbulente Kreise";
                } else {
                    return PLUGIN_FRIENDLY_NAME;
                }
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return TurbulentCircles.Resource.EffectMenuBitmap;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        /// <summary>
        /// Standard Debug-Message implementation
        /// </summary>
        /// <param name="lpOutputString">Debug message</param>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern void OutputDebugStringW([MarshalAs(UnmanagedType.LPWStr)][In] string lpOutputString);

        /// <summary>
        /// Set the debug messages
        /// </summary>
        /// <param name="message">Debug message</param>
        public static void Debug(string message)
        {
            if (PLUGIN_DEBUG) OutputDebugStringW(message);
        }

        /// <summary>
        /// Forces alpha to 255 before the conversion, so the default colour fits the 0..0xffffff
        /// range of the colour-wheel properties. OnSetRenderInfo turns the int back with
        /// FromOpaqueInt32, so alpha is lost both ways.
        /// </summary>
        private int ColorWheelBgra(ColorBgra bgra)
        {
            // Ignore alpha
            bgra.A = 255;
            return ColorBgra.ToOpaqueInt32(bgra);
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            Debug("Turbulent Circles: OnCreatePropertyCollection()");
            List<Property> props = new List<Property>();

            // Minimum of 1 pixel, which keeps 128 / ltDistance in RenderRI finite.
            props.Add(new Int32Property(PropertyNames.LineDistance, 50, 1, 1000));
            props.Add(StaticListChoiceProperty.CreateForEnum<LineTransitionChoiceList>(PropertyNames.LineTransitionChoice, LineTransitionChoiceList.FirstHalfSineWave, false));
            props.Add(new BooleanProperty(PropertyNames.LineTransitionInvert, false));
            // An amplitude of 0 turns off the noise term and leaves perfect circles.
            props.Add(new DoubleProperty(PropertyNames.TurbulenceAmplitude, 1.0, 0, 100.0));
            props.Add(new DoubleProperty(PropertyNames.TurbulencePeriod, 64.0, 1.0, 1000.0));
            // Shown as a button; only changes in its value matter, not the value itself.
            props.Add(new Int32Property(PropertyNames.ReseedButton, 0, 0, 255));
            // Defaults come from the host's primary and secondary colours at the moment the dialog
            // is built.
            props.Add(new Int32Property(PropertyNames.ForegroundColor, ColorWheelBgra(EnvironmentParameters.PrimaryColor), 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.BackgroundColor, ColorWheelBgra(EnvironmentParameters.SecondaryColor), 0, 0xffffff));
            props.Add(new BooleanProperty(PropertyNames.AlphaBackground, false));
            props.Add(new Int32Property(PropertyNames.InfoButton, 0, 0, 255));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Builds the default controls, then swaps in buttons and colour wheels and sets labels for
        /// the current culture. It finally arms resetButtons for the first token that follows.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            Debug("Turbulent Circles: OnCreateConfigUI()");
            ControlInfo configUI = CreateDefaultConfigUI(props);

            Surface s = EnvironmentParameters.SourceSurface;
            Bitmap bb = s.CreateAliasedBitmap();
            ImageResource srcImage = ImageResource.FromImage(bb);

            configUI.SetPropertyControlType(PropertyNames.ReseedButton, PropertyControlType.Button);
            configUI.SetPropertyControlType(PropertyNames.InfoButton, PropertyControlType.Button);

            if (CICC == "German") {
                configUI.SetPropertyControlValue(PropertyNames.LineDistance, ControlInfoPropertyNames.DisplayName, "Kreisabstand");
                configUI.SetPropertyControlValue(PropertyNames.TurbulenceAmplitude, ControlInfoPropertyNames.DisplayName, "Turbulenzamplitude");
                configUI.SetPropertyControlValue(PropertyNames.TurbulencePeriod, ControlInfoPropertyNames.DisplayName, "Turbulenzperiode");
                configUI.SetPropertyControlValue(PropertyNames.ReseedButton, ControlInfoPropertyNames.ButtonText, "Neue Turbulenz");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.DisplayName, "Informationen zum Effekt");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.ButtonText, "Gehe zu '" + PLUGIN_FRIENDLY_NAME + "' im Web");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.StaticText, "Installierte Version ist " + PLUGIN_FRIENDLY_NAME + " " + PLUGIN_FRIENDLY_VERSION);
            } else {
                configUI.SetPropertyControlValue(PropertyNames.LineDistance, ControlInfoPropertyNames.DisplayName, "Circle distance");
                configUI.SetPropertyControlValue(PropertyNames.LineTransitionChoice, ControlInfoPropertyNames.DisplayName, "Transition between lines");
                PropertyControlInfo lineTransitionChoiceChooser = configUI.FindControlForPropertyName(PropertyNames.LineTransitionChoice);
                lineTransitionChoiceChooser.SetValueDisplayName(LineTransitionChoiceList.FirstHalfSineWave, "First half of a sine wave");
                lineTransitionChoiceChooser.SetValueDisplayName(LineTransitionChoiceList.TriangleWave, "Triangle wave");
                lineTransitionChoiceChooser.SetValueDisplayName(LineTransitionChoiceList.SineWave, "Sine wave");
                lineTransitionChoiceChooser.SetValueDisplayName(LineTransitionChoiceList.SawToothWave, "Sawtooth wave");
                lineTransitionChoiceChooser.SetValueDisplayName(LineTransitionChoiceList.SquareWave, "Square wave");
                configUI.SetPropertyControlValue(PropertyNames.LineTransitionInvert, ControlInfoPropertyNames.Description, "Invert the transition wave between lines");
                configUI.SetPropertyControlValue(PropertyNames.TurbulenceAmplitude, ControlInfoPropertyNames.DisplayName, "Turbulence amplitude");
                configUI.SetPropertyControlValue(PropertyNames.TurbulencePeriod, ControlInfoPropertyNames.DisplayName, "Turbulence period");
                configUI.SetPropertyControlValue(PropertyNames.ReseedButton, ControlInfoPropertyNames.DisplayName, "Turbulence pattern");
                configUI.SetPropertyControlValue(PropertyNames.ReseedButton, ControlInfoPropertyNames.ButtonText, "Reseed");
                configUI.SetPropertyControlValue(PropertyNames.ForegroundColor, ControlInfoPropertyNames.DisplayName, "Primary color");
                configUI.SetPropertyControlValue(PropertyNames.BackgroundColor, ControlInfoPropertyNames.DisplayName, "Secondary color");
                configUI.SetPropertyControlValue(PropertyNames.AlphaBackground, ControlInfoPropertyNames.Description, "Set transparency instead of secondary color");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.DisplayName, "Information about effect");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.ButtonText, "Go to '" + PLUGIN_FRIENDLY_NAME + "' on the web");
                configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.StaticText, "Installed version is " + PLUGIN_FRIENDLY_NAME + " " + PLUGIN_FRIENDLY_VERSION);
            }

            configUI.SetPropertyControlValue(
                PropertyNames.LineDistance,
                ControlInfoPropertyNames.ShowUpDownControl,
                true);
            
            // An empty display name leaves only the description text beside the checkbox. The same
            // is done for AlphaBackground below.
            configUI.SetPropertyControlValue(
                PropertyNames.LineTransitionInvert,
                ControlInfoPropertyNames.DisplayName,
                string.Empty);

            configUI.SetPropertyControlValue(
                PropertyNames.TurbulenceAmplitude,
                ControlInfoPropertyNames.ShowUpDownControl,
                true);

            configUI.SetPropertyControlValue(
                PropertyNames.TurbulencePeriod,
                ControlInfoPropertyNames.ShowUpDownControl,
                true);

            configUI.SetPropertyControlType(
                PropertyNames.ForegroundColor,
                PropertyControlType.ColorWheel);
            configUI.SetPropertyControlType(
                PropertyNames.BackgroundColor,
                PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(
                PropertyNames.AlphaBackground,
                ControlInfoPropertyNames.DisplayName,
                string.Empty);

            // Stops the info button's stored value from opening the web page as soon as the dialog
            // appears.
            resetButtons = true;

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Debug("Turbulent Circles: OnSetRenderInfo()");
            // Each render setting is copied into a field here because RenderRI reads only these
            // fields, not the token.
            ltDistance = newToken.GetProperty<Int32Property>(PropertyNames.LineDistance).Value;
            ltLineTransitionChoice = (int) newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.LineTransitionChoice).Value;
            ltLineTransitionInvert = newToken.GetProperty<BooleanProperty>(PropertyNames.LineTransitionInvert).Value;
            ltTurbulenceAmplitude = newToken.GetProperty<DoubleProperty>(PropertyNames.TurbulenceAmplitude).Value;
            ltTurbulencePeriod = newToken.GetProperty<DoubleProperty>(PropertyNames.TurbulencePeriod).Value;
            ltForegroundColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.ForegroundColor).Value);
            ltBackgroundColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.BackgroundColor).Value);
            ltAlphaBackground = newToken.GetProperty<BooleanProperty>(PropertyNames.AlphaBackground).Value;

            // The cast to byte matches the 0..255 range of the property. A change since the last
            // call counts as a reseed and clears ltInit.
            byte reseed = (byte)newToken.GetProperty<Int32Property>(PropertyNames.ReseedButton).Value;
            if (ltReseed != reseed)
            {
                ltReseed = reseed;
                ltInit = false;
            }

            // Runs on the first call and after each reseed. Doing it here, before
            // base.OnSetRenderInfo, means the table is complete before any OnRender reads it.
            if (!ltInit)
            {
                Debug("Turbulent Circles: Clicked reseed " + ltReseed + " times");
                GenerateNoise();
                ltInit = true;
            }

            byte infoButton = (byte)newToken.GetProperty<Int32Property>(PropertyNames.InfoButton).Value;
            // A click counts only when resetButtons is clear and the value changed. Right after
            // the dialog is built, the value is just recorded.
            if (!resetButtons)
                if (ltInfoButton != infoButton)
                {
                    Debug("Turbulent Circles: Clicked info " + ltInfoButton + " times");
                    // Open plugin homepage
                    try
                    {
                        // Starting the link opens it with the shell's default handler. A
                        // Win32Exception, for example when no handler exists, is swallowed so
                        // rendering goes on.
                        System.Diagnostics.Process.Start(PLUGIN_HOME_LINK);
                    }
                    catch (Win32Exception)
                    {
                    }
                }

            // Stored on every call, armed or not, so the next comparison sees only later clicks.
            ltInfoButton = infoButton;
            resetButtons = false;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Handles only the slice [startIndex, startIndex + length) of the rectangle array,
            // leaving the other entries for other calls.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Rectangle rect = rois[i];
                RenderRI(DstArgs.Surface, SrcArgs.Surface, rect);
            }
        }

        /// <summary>
        /// Generate a new noise pattern
        /// </summary>
        private void GenerateNoise()
        {
            Debug("Turbulent Circles: GenerateNoise()");

            // Overwrites every cell, so the old pattern is lost entirely at each reseed.
            for (int x = 0; x < noiseWH; x++)
                for (int y = 0; y < noiseWH; y++)
                    noise[x, y] = random.NextDouble();
        }

        private double SmoothNoise(double x, double y)
        {
            // get fractional part of x and y
            double fractX = x - (int)(x);
            double fractY = y - (int)(y);

            // wrap around
            int x1 = ((int)(x) + noiseWH) % noiseWH;
            int y1 = ((int)(y) + noiseWH) % noiseWH;

            // neighbor values
            int x0 = (x1 + noiseWH - 1) % noiseWH;
            int y0 = (y1 + noiseWH - 1) % noiseWH;

            // smooth the noise with bilinear interpolation
            double value = 0.0;
            // The fractions weight the x1/y1 cells and their complements weight the x0/y0 cells.
            // The four weights sum to 1, so the result stays within [0,1). For example, fractX =
            // 0.25 and fractY = 0 give 0.25·noise[x1,y0] + 0.75·noise[x0,y0].
            value += fractX * fractY * noise[x1, y1];
            value += fractX * (1 - fractY) * noise[x1, y0];
            value += (1 - fractX) * fractY * noise[x0, y1];
            value += (1 - fractX) * (1 - fractY) * noise[x0, y0];

            return value;
        }

        /// <summary>
        /// Turbulence function, creating the noise-algorithm
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="size">size of the noise</param>
        /// <returns>noise value</returns>
        private double Turbulence(double x, double y, double size)
        {
            double value = 0.0;
            double initialSize = size;

            // Sums octaves at scales size, size/2, and so on, while size is at least 1. Each
            // octave is weighted by its scale. For size 64 that is 7 octaves with weights summing
            // to 127.
            while (size >= 1)
            {
                value += SmoothNoise(x / size, y / size) * size;
                size /= 2.0;
            }

            // Dividing by the first size leaves a sum below about 2 (127/64 ≈ 1.98 above). The
            // return expression equals value/2 − 0.5, so results fall roughly in [−0.5, 0.5).
            value /= initialSize;
            // Normal values
            return (((((double)(128) * value) - 128.0) / 256.0));
        }

        private double SquareWave(double value)
        {
            // Keeps only the fraction, so the wave repeats every 1.0. It returns 1 for fractions
            // in [0.25, 0.75) and 0 elsewhere.
            value -= Math.Floor(value);
            return (value < 0.25 || value >= 0.75)? 0.0 : 1.0;
        }

        private double FirstHalfSineWave(double value)
        {
            // Period 1. It is 0 at every integer and 1 at each half, for example 0 at 2.0 and 1 at
            // 2.5.
            return Math.Abs(Math.Sin(value * Math.PI));
        }

        private double SineWave(double value)
        {
            // Equal to (1 − cos 2πv)/2: 0 at integers and 1 at halves, like the half sine but with
            // a smooth trough.
            return (Math.Sin(value * Math.PI * 2 - Math.PI / 2) + 1.0) / 2.0;
        }

        private double TriangleWave(double value)
        {
            // The fraction is folded at 0.5 and doubled, so it rises linearly from 0 at integers
            // to 1 at halves. For example, 0.25 gives 0.5, and 0.75 also gives 0.5.
            value -= Math.Floor(value);
            if (value >= 0.5) value = 1.0 - value;
            return value / 0.5;
        }

        private double SawToothWave(double value)
        {
            // Returns 1 at each integer and falls linearly to just above 0 before the next one.
            value -= Math.Floor(value);
            return 1.0 - value;
        }
        
        private void RenderRI(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra FC = ltForegroundColor;
            ColorBgra BC = ltBackgroundColor;
            ColorBgra TC = new ColorBgra();
            // Half of 128 divided by the spacing. whole_wave below doubles it again, so one wave
            // period spans ltDistance pixels of radius.
            double dist = ((double)(noiseWH) / (double) (ltDistance) / 2.0);

            // The ring centre comes from the bounding box of the selection, not from the rectangle
            // being rendered, so all rectangles share one centre.
            Rectangle area = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Integer division halves the selection's width and height before the cast, so a width
            // of 201 gives 100. Added to the selection's left and top, these give the ring center.
            double xpos = (double)(area.Left + (area.Right - area.Left) / 2);
            double ypos = (double)(area.Top + (area.Bottom - area.Top) / 2);

            double value;
            double noise;
            for (int y = rect.Top; y < rect.Bottom; ++y)
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Calculate x and y relative to the center, scaled by the noise size
                    double nx = (double)(x - xpos) / (double)(noiseWH);
                    double ny = (double)(y - ypos) / (double)(noiseWH);

                    // Generate noise
                    noise = ltTurbulenceAmplitude * Turbulence(x, y, ltTurbulencePeriod);

                    // Calculate radius
                    double hypo = Math.Sqrt((nx * nx) + (ny * ny));
                    // The noise is added to a radius measured in units of 128 pixels, so an
                    // amplitude of 1 can shift a ring by up to about 64 pixels.
                    double whole_value = (hypo + noise);
                    // Works out to pixel radius / ltDistance plus the noise term. With spacing 50,
                    // a pixel 100 px from the centre and zero noise gives 2.0, a period boundary
                    // where the half sine returns 0.
                    double whole_wave = 2.0 * dist * whole_value;

                    switch (ltLineTransitionChoice)
                    {
                        case 1:
                            value = TriangleWave(whole_wave); break;
                        case 2:
                            value = SineWave(whole_wave); break;
                        case 3:
                            value = SawToothWave(whole_wave); break;
                        case 4:
                            value = SquareWave(whole_wave); break;
                        default:
                            value = FirstHalfSineWave(whole_wave); break;
                    }

                    // Inverting swaps which part of each period shows the primary and which the
                    // secondary colour.
                    if (ltLineTransitionInvert)
                    {
                        value = 1.0 - value;
                    }

                    // The primary colour is kept and wave value 1 becomes fully transparent. The
                    // byte cast truncates, so value 0.5 gives alpha 127.
                    if (ltAlphaBackground)
                    {
                        TC.R = (byte)FC.R;
                        TC.G = (byte)FC.G;
                        TC.B = (byte)FC.B;
                        TC.A = (byte)(255.0 * (1.0 - value));
                    }
                    else
                    {
                        // A linear blend where value 0 gives the primary colour and 1 gives the
                        // secondary colour. Both weights lie in [0,1], so the sum fits a byte.
                        TC.R = (byte)((double)(BC.R) * value + (double)(FC.R) * (1.0 - value));
                        TC.G = (byte)((double)(BC.G) * value + (double)(FC.G) * (1.0 - value));
                        TC.B = (byte)((double)(BC.B) * value + (double)(FC.B) * (1.0 - value));
                        TC.A = 255;
                    }

                    // TC is a struct, so each pixel receives its own copy and reusing TC across
                    // the loop is harmless.
                    dst[x, y] = TC;
                }
        }
    }
}
