/*
 * Makes the top of the selection look as if it melts down, as a Paint.NET distortion effect.
 * OnCreatePropertyCollection and OnCreateConfigUI build the dialog and its localized labels.
 * OnSetRenderInfo copies the chosen values into instance fields, and OnRender passes each
 * rectangle to Render. Render compares those values with static copies. When any value differs, it
 * rebuilds under a lock a static per-column noise profile through Rand, which gives each column a
 * melt depth as a fraction of the selection height. Rows above each column's boundary are
 * resampled from a stretched top slice, rows below it can be resampled as well, and a band above
 * the boundary can be darkened or lightened.
 */
using MeltingEffect;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;

using System.Reflection;
using System.Globalization;

namespace MeltingEffect
{
    /// <summary>
    /// Links the effect to PluginSupportInfo for author, version and plugin browser details, and
    /// sets the display name Melting.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Melting")]

    public class MeltingEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// These keys tie each property to its control, to its label and to the token lookup in
        /// OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            tkRange,
            tkSampleLength,
            tkSoftness,
            tkPhases,
            tkRessed,
            tkShadowMode,
            tkShadowLength,
            tkBothSides,
            tkMethod
        }

        /// <summary>
        /// Per-instance copies of the dialog values, filled by OnSetRenderInfo. Render compares
        /// them with the static copies such as aEffectRange to decide whether the noise must be
        /// rebuilt.
        /// </summary>
        double tkRange;
        double tkSampleLength;
        int tkSoftness;
        int tkPhases;
        int tkRessed;
        /// <summary>
        /// Ordinal of the chosen tkShadowModeOptions value, 0 to 4. Render treats 0 as no shadow.
        /// </summary>
        byte tkShadowMode;
        int tkShadowLength;
        bool tkBothSides;
        /// <summary>
        /// Ordinal of the chosen tkMethodOptions value. 0 builds the sine profile and 1 builds the
        /// random one.
        /// </summary>
        byte tkMethod;

        public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

        /// <summary>
        /// Order matters because Render uses the ordinal. 0 is none, 1 darkens, 2 lightens, and 3
        /// and 4 choose between lightening and darkening by the slope of the boundary, with 4 in
        /// the reverse sense of 3.
        /// </summary>
        public enum tkShadowModeOptions
        {
            tkShadowModeOption1,
            tkShadowModeOption2,
            tkShadowModeOption3,
            tkShadowModeOption4,
            tkShadowModeOption5
        }
        /// <summary>
        /// Ordinal 0 is labelled as the sine curve and 1 as full random. Render tests the ordinal
        /// directly.
        /// </summary>
        public enum tkMethodOptions
        {
            tkMethodOption1,
            tkMethodOption2
        }

        /// <summary>
        /// Also passed to the base constructor, so the menu entry and the dialog title follow the
        /// culture check on CICC.
        /// </summary>
        public static string StaticName
        {
            get
            {
                if (CICC == "French") { return "Fondre"; }
                else if (CICC == "Russian") { return "ru:Melting"; }
                else { return "Melting"; }
            }
        }

        /// <summary>
        /// Unlike the other texts, this switches on the culture's short name. Only the exact names
        /// fr and ru pick a translation, so a regional name such as fr-FR gets English.
        /// </summary>
        public static string StaticDescription
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        {
                            return "Fondre/dégouliner depuis le haut de l'image.";
                        }
                    case "ru":
                        {
                            return "ru:Melting/trickle from the top of the image.";
                        }
                    default:
                        {
                            return "Melting/trickle from the top of the image.";
                        }
                }
            }
        }


        /// <summary>
        /// Used only in the help text built by OnCustomizeConfigUIWindowProperties.
        /// </summary>
        public static string StaticCopyright
        {
            get
            {
                if (CICC == "French")
                {
                    return "Copyright ©2017 par MelraRio" + '\n' + "Tous droits réservés.";
                }
                else if (CICC == "Russian")
                {
                    return "Copyright ©MelraRio, 2017" + '\n' + "Все права защищены.";
                }
                else
                {
                    return "Copyright ©2017 by MelraRio" + '\n' + "All rights reserved.";
                }
            }
        }

        /// <summary>
        /// Loads the icon from the embedded resource Melting.png, found relative to the namespace
        /// of MeltingEffectPlugin. A new Bitmap is created on each read.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(MeltingEffectPlugin), "Melting.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Distort;
            }
        }

        /// <summary>
        /// EffectFlags.Configurable makes the host show the dialog before rendering.
        /// </summary>
        public MeltingEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Range is a percentage. Render divides it by 100, and Rand scales the tallest
            // smoothed column to that fraction. So 30 puts the deepest melt 30% of the way down
            // the selection, and values above 100 place it past the bottom.
            props.Add(new DoubleProperty(PropertyNames.tkRange, 30.0, 1.0, 200.0));
            // Also a percentage of the selection height. At the minimum of -1 the stretched sample
            // offset becomes negative, so in Render every row below the top keeps its own pixel.
            props.Add(new DoubleProperty(PropertyNames.tkSampleLength, 30.0, -1.0, 100.0));
            // Half-width, in columns, of the moving average in Rand. Render reduces it modulo the
            // selection width.
            props.Add(new Int32Property(PropertyNames.tkSoftness, 30, 0, 500));
            // With the sine method this is the number of humps across the width. With the random
            // method, 100 minus this value is the percent chance of keeping the previous level at
            // each column.
            props.Add(new Int32Property(PropertyNames.tkPhases, 30, 0, 100));
            // 0 gives a seed that changes between runs. Any other value gives a repeatable
            // profile.
            props.Add(new Int32Property(PropertyNames.tkRessed, 1, 0, 100000));
            // Defaults to option 5, Black+White, which is ordinal 4.
            props.Add(StaticListChoiceProperty.CreateForEnum<tkShadowModeOptions>(PropertyNames.tkShadowMode, tkShadowModeOptions.tkShadowModeOption5, false));
            props.Add(new Int32Property(PropertyNames.tkShadowLength, 30, 1, 100));
            props.Add(new BooleanProperty(PropertyNames.tkBothSides, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<tkMethodOptions>(PropertyNames.tkMethod, tkMethodOptions.tkMethodOption1, false));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            // Makes the shadow length read-only while the shadow mode is option 1, None.
            propRules.Add(new ReadOnlyBoundToValueRule<Object, StaticListChoiceProperty>(PropertyNames.tkShadowLength, PropertyNames.tkShadowMode, tkShadowModeOptions.tkShadowModeOption1, false));

            return new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo UIConfigurationIndiRetour = CreateDefaultConfigUI(props);

            // Range moves by 1 on the slider's large change and by 0.5 on its small change, and is
            // shown with one decimal.
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.SliderLargeChange, 1.0);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.SliderSmallChange, 0.5);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.UpDownIncrement, 1.0);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.DecimalPlaces, 1);

            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.SliderLargeChange, 1.0);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.SliderSmallChange, 0.5);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.UpDownIncrement, 1.0);
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.DecimalPlaces, 1);

            // Radio buttons replace the default list. The control info is kept so each enum value
            // can get a localized label below.
            UIConfigurationIndiRetour.SetPropertyControlType(PropertyNames.tkShadowMode, PropertyControlType.RadioButton);
            PropertyControlInfo PropertyControlRetourTkShadowMode = UIConfigurationIndiRetour.FindControlForPropertyName(PropertyNames.tkShadowMode);

            // The checkbox keeps an empty display name. Its visible text is set through
            // Description in each language branch.
            UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkBothSides, ControlInfoPropertyNames.DisplayName, String.Empty);

            UIConfigurationIndiRetour.SetPropertyControlType(PropertyNames.tkMethod, PropertyControlType.RadioButton);
            PropertyControlInfo PropertyControlRetourTkMethod = UIConfigurationIndiRetour.FindControlForPropertyName(PropertyNames.tkMethod);


            // Each branch sets every label, so a label added in one branch has to be added to the
            // other two.
            if (CICC == "French")
            {
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.DisplayName, "Couverture");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.DisplayName, "% longueur d'échantillon");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSoftness, ControlInfoPropertyNames.DisplayName, "Adoucissement");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkPhases, ControlInfoPropertyNames.DisplayName, "Distortion / Nombre de phases");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRessed, ControlInfoPropertyNames.DisplayName, "Reseed");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowMode, ControlInfoPropertyNames.DisplayName, "Ombre");

                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption1, "Aucune");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption2, "Noire");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption3, "Blanche");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption4, "Blanche + Noire");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption5, "Noire + Blanche");

                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowLength, ControlInfoPropertyNames.DisplayName, "Longueur de l'ombre");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkBothSides, ControlInfoPropertyNames.Description, "Double sens");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkMethod, ControlInfoPropertyNames.DisplayName, "Méthode");

                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption1, "Courbe Sinus");
                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption2, "Totalement aléatoire");

            }
            else if (CICC == "Russian")
            {
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.DisplayName, "Range");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.DisplayName, "% Sample length");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSoftness, ControlInfoPropertyNames.DisplayName, "Softness");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkPhases, ControlInfoPropertyNames.DisplayName, "Distortion / Number of phases");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRessed, ControlInfoPropertyNames.DisplayName, "Reseed");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowMode, ControlInfoPropertyNames.DisplayName, "Shadow");

                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption1, "None");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption2, "Black");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption3, "White");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption4, "White+Black");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption5, "Black+White");

                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowLength, ControlInfoPropertyNames.DisplayName, "Shadow length");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkBothSides, ControlInfoPropertyNames.Description, "Both sides");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkMethod, ControlInfoPropertyNames.DisplayName, "Method");

                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption1, "Sinus curve");
                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption2, "Full random");
            }
            else
            {
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRange, ControlInfoPropertyNames.DisplayName, "Range");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSampleLength, ControlInfoPropertyNames.DisplayName, "% Sample length");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkSoftness, ControlInfoPropertyNames.DisplayName, "Softness");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkPhases, ControlInfoPropertyNames.DisplayName, "Distortion / Number of phases");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkRessed, ControlInfoPropertyNames.DisplayName, "Reseed");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowMode, ControlInfoPropertyNames.DisplayName, "Shadow");

                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption1, "None");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption2, "Black");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption3, "White");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption4, "White+Black");
                PropertyControlRetourTkShadowMode.SetValueDisplayName(tkShadowModeOptions.tkShadowModeOption5, "Black+White");

                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkShadowLength, ControlInfoPropertyNames.DisplayName, "Shadow length");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkBothSides, ControlInfoPropertyNames.Description, "Both sides");
                UIConfigurationIndiRetour.SetPropertyControlValue(PropertyNames.tkMethod, ControlInfoPropertyNames.DisplayName, "Method");

                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption1, "Sinus curve");
                PropertyControlRetourTkMethod.SetValueDisplayName(tkMethodOptions.tkMethodOption2, "Full random");
            }

            return UIConfigurationIndiRetour;
        }

        /// <summary>
        /// Runs with the dialog's current token before rendering. The list choices come back as
        /// boxed enum values, so they are cast to int and then to byte to store the ordinal.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            tkRange = newToken.GetProperty<DoubleProperty>(PropertyNames.tkRange).Value;
            tkSampleLength = newToken.GetProperty<DoubleProperty>(PropertyNames.tkSampleLength).Value;
            tkSoftness = newToken.GetProperty<Int32Property>(PropertyNames.tkSoftness).Value;
            tkPhases = newToken.GetProperty<Int32Property>(PropertyNames.tkPhases).Value;
            tkRessed = newToken.GetProperty<Int32Property>(PropertyNames.tkRessed).Value;
            tkShadowMode = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.tkShadowMode).Value;
            tkShadowLength = newToken.GetProperty<Int32Property>(PropertyNames.tkShadowLength).Value;
            tkBothSides = newToken.GetProperty<BooleanProperty>(PropertyNames.tkBothSides).Value;
            tkMethod = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.tkMethod).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Fills the dialog's title and its plain-text help.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

            // The version comes from the running assembly, so the help shows the built assembly's
            // four-part version.
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            String description = " V" + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + '\n' + '\n'+ StaticDescription + '\n';

            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + description + '\n' + StaticCopyright;
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Each call covers a slice of the rectangle array. Every rectangle goes through Render,
        /// which rechecks the shared noise itself.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// One Random per thread. Render sets it to null before a rebuild, so Rand makes a new
        /// generator with a fresh seed on that thread.
        /// </summary>
        [ThreadStatic]
        static private Random rnd;

        /// <summary>
        /// Guards the rebuild of the shared noise so threads do not rebuild it at the same time.
        /// </summary>
        static private readonly object initLock = new object();

        /// <summary>
        /// Static state shared by every instance and render thread: the working values Render
        /// derives from the dialog, the noise profile and the copies used to detect changes.
        /// </summary>
        static double SampleLength;						
        static double EffectRange;						
        static double Phases;							
        /// <summary>
        /// aSampleLength, aEffectRange, reseed, shadow, ashadowlength, aSoftness, aPhases, method
        /// and bothsides hold the previous call's values. Render clears init when any of them
        /// differs.
        /// </summary>
        static double aSampleLength;					
        static double aEffectRange;						
        /// <summary>
        /// 256 divided by the shadow length: the brightness step per row inside the shadow band.
        /// </summary>
        static double k1shadow;							
        /// <summary>
        /// One melt depth per selection column. After Rand scales it, each value is a fraction of
        /// the selection height.
        /// </summary>
        static double[] noise;								
        static bool init = false;						
        static int reseed;							
        /// <summary>
        /// Selection width and height in pixels, set at the start of every Render call.
        /// </summary>
        static int w;								
        static int h;								
        static int shadow;								
        static int shadowlength;							
        static int ashadowlength;							
        static int Softness;							
        static int aSoftness;							
        static int aPhases;							
        static int method;							
        static bool bothsides;							

        /// <summary>
        /// Returns reseed when it is non-zero. Otherwise it multiplies the tick count by the
        /// managed thread id, which wraps on overflow and differs between runs. If reading either
        /// value throws, the seed stays 0.
        /// </summary>
        static int GetSeed()
        {
            int Seed = 0;

            if (reseed == 0)
            {
                try
                {
                    Seed = System.Environment.TickCount * Thread.CurrentThread.ManagedThreadId;
                }
                catch { }
            }
            else
            {
                Seed = reseed;
            }
            return Seed;
        }

        /// <summary>
        /// Builds noise when this thread has no generator, then returns one more random number,
        /// which Render ignores.
        /// </summary>
        double Rand()
        {
            double x = 0;
            double n;
            double m;
            double s = 0;

            if (rnd == null)
            {
                rnd = new Random(GetSeed());
                noise = new double[w];
                // Starting level for the random method. The sine method assigns n before it reads
                // it.
                n = rnd.NextDouble();

                // Random method: at each column a draw above Phases replaces the level, giving
                // flat steps of random width. With tkPhases 30, Phases is 0.7, so there is a 30%
                // chance of a new level per column. Because n lies in [0,1), subtracting its
                // integer part leaves it unchanged.
                if (method == 1)
                {
                    for (int i = 0; i < w; i++)
                    {
                        if (rnd.NextDouble() > Phases)
                        {
                            n = rnd.NextDouble();
                        }
                        noise[i] = n - (int)n;
                    }
                }
                else
                {
                    // Sine method: the phase step is tkPhases times pi over the width. k sweeps
                    // tkPhases half-periods, and the absolute sine turns them into that many
                    // humps. For example, 30 phases over 600 columns steps pi/20 per column, and 0
                    // phases keeps every column at rr.
                    double scdb = 100f * Phases * Math.PI / w;
                    double k = 0;
                    double nn = 0;
                    double rr = rnd.NextDouble();
                    double rr2 = rnd.NextDouble();

                    for (int i = 0; i < w; i++)
                    {
                        // Here n holds column i-1 and nn holds the value column i would get. When
                        // column i-2 and nn are both higher, column i-1 is a trough, and a new
                        // offset rr and amplitude rr2 are drawn so each hump has its own height.
                        if (i > 0 && noise[Math.Max(0, i - 2)] > n && n < nn)
                        {
                            rr = rnd.NextDouble();
                            rr2 = rnd.NextDouble();
                        }

                        // Values lie between rr and rr + rr2, so within 0 to 2.
                        n = Math.Abs(rr2 * Math.Sin(k)) + rr;

                        k += scdb;
                        noise[i] = n;
                        nn = Math.Abs(rr2 * Math.Sin(k)) + rr;
                    }
                }

                // Smooths with a moving average over 2 times Softness plus 1 columns, wrapping
                // around both edges, and keeps the largest result in s.
                for (int i = 0; i < w; i++)
                {
                    m = 0;
                    int c = 0;
                    for (int a = -Softness; a <= Softness; a++)
                    {
                        int at = i + a;
                        c++;
                        // Render reduces Softness below w, so one wrap by w keeps the index in
                        // range. For example, w 600, Softness 5, i 2 and a -5 give index 597.
                        if (at < 0)
                        {
                            at += w;
                        }
                        else if (at >= w)
                        {
                            at -= w;
                        }
                        m += noise[at];
                    }
                    // The result is written back into the same array. Columns left of i already
                    // hold smoothed values when later windows include them.
                    noise[i] = m / c;

                    if (noise[i] > s)
                    {
                        s = noise[i];
                    }
                }
                for (int i = 0; i < w; i++)
                {
                    // Scales so the largest column equals EffectRange. With Range 30 the deepest
                    // column ends at 0.3 and the others in proportion.
                    noise[i] = (EffectRange) * noise[i] / (s);
                }
            }
            // Marks the profile as current for the change checks in Render.
            init = true;
            x = rnd.NextDouble();
            return x;
        }

        /// <summary>
        /// Renders one rectangle. Positions are measured from the selection bounds, not the
        /// rectangle, so all rectangles share one profile.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle rectselect = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra CurrentPixel;
            // The selection's left edge, used to turn an image x into a noise index.
            int increment = rectselect.Left;
            w = rectselect.Right - increment;
            h = rectselect.Bottom - rectselect.Top;


            // Any change since the previous call clears init so the noise is rebuilt. These checks
            // must run before the copies below overwrite the old values.
            if (aEffectRange != tkRange) { init = false; }
            if (aSampleLength != tkSampleLength) { init = false; }
            if (aSoftness != tkSoftness) { init = false; }
            if (aPhases != tkPhases) { init = false; }
            if (reseed != tkRessed) { init = false; }
            if (shadow != tkShadowMode) { init = false; }
            if (ashadowlength != tkShadowLength) { init = false; }
            if (bothsides != tkBothSides) { init = false; }
            if (method != tkMethod) { init = false; }


            aEffectRange = tkRange;
            aSampleLength = tkSampleLength;
            aSoftness = tkSoftness;
            aPhases = tkPhases;
            reseed = tkRessed;
            shadow = tkShadowMode;
            ashadowlength = tkShadowLength;
            bothsides = tkBothSides;
            method = tkMethod;


            // Percent controls become fractions; for example, Range 30 gives 0.3.
            EffectRange = (tkRange / 100.0);
            SampleLength = tkSampleLength / 100.0;
            // Keeps the smoothing window below the width so Rand's single wrap stays in range. For
            // example, 500 with a width of 300 gives 200.
            Softness = (int)tkSoftness % w;
            Phases = tkPhases / 100.0;
            shadowlength = tkShadowLength;

            // For the random method, Phases becomes the chance of keeping a level, so a higher
            // setting changes level more often.
            if (method != 0) { Phases = (1.0 - Phases); }

            // For example, a length of 30 gives about 8.53 per row.
            k1shadow = 256d / shadowlength;

            // The rebuild runs under the lock. Clearing this thread's rnd makes Rand build a new
            // noise array and set init.
            lock (initLock)
            {
                if (!init)
                {
                    rnd = null;
                    Rand();
                }
            }

            // The upper bound is w - 1. Used as the modulus below, it maps the last column to
            // noise[0].
            int stop = noise.GetUpperBound(0);

            // Boundary of the previous pixel, starting at 0. It carries across columns and rows
            // within this call for the slope-based shadow modes.
            double lasty = 0;

            bool shadToLeft = false;


            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Checked once per row, so a cancelled render stops early and leaves the rest of
                // dst unwritten.
                if (IsCancelRequested) { return; }

                for (int x = rect.Left; x < rect.Right; x++)
                {
                    double cnoise = noise[(x - increment) % stop];
                    // Boundary row for this column. For example, height 200 and depth 0.3 put it
                    // 60 rows below the selection top.
                    double ky = rectselect.Top + Math.Floor(cnoise * h);
                    CurrentPixel = src[x, y];

                    // Above the boundary, the row offset is divided by the depth and scaled by
                    // SampleLength, so the boundary row samples row h times SampleLength. With
                    // depth 0.3, SampleLength 0.1 and offset 30, it reads row 10 from the top.
                    if (y < ky)
                    {
                        double value = ((y - rectselect.Top) / cnoise);
                        double valueP = value * SampleLength;
                        // An index outside the selection height falls back to the pixel's own row.
                        if (valueP >= h || valueP < 0) { valueP = y - rectselect.Top; }
                        CurrentPixel = src[x, rectselect.Top + (int)valueP];
                    }
                    else if (bothsides && h != cnoise)
                    {
                        double value = ((double)(y - rectselect.Top - SampleLength) / (h - SampleLength));
                        double valueP = SampleLength + (value * (h - (ky - rectselect.Top)));
                        if (valueP >= h || valueP < 0) { valueP = y - rectselect.Top; }
                        CurrentPixel = src[x, rectselect.Top + (int)valueP];
                    }

                    // The shadow band is shadowlength rows ending at the boundary row. It is
                    // applied after resampling.
                    if (shadow > 0 && y >= (ky - shadowlength) && y <= ky)
                    {
                        // Mode 1 darkens and mode 2 lightens. Modes 3 and 4 lighten or darken
                        // depending on whether the boundary moved down or up from the previous
                        // pixel, with 4 reversing 3, and keep the last choice while the boundary
                        // stays level.
                        if (shadow == 1) { shadToLeft = false; }
                        if (shadow == 2) { shadToLeft = true; }
                        if (shadow > 2 && ky != lasty)
                        {
                            shadToLeft = (ky > lasty);
                            if (shadow == 4) { shadToLeft = !shadToLeft; }
                        }

                        // Strength rises from 0 at the top of the band to 256 at the boundary. For
                        // example, with length 30 and 15 rows above the boundary, 256 minus 15
                        // times 8.53 gives 128.
                        double shadPixAdd = 256.0 - ((ky - y) * k1shadow);
                        int tv;

                        // Adds the strength to each colour channel, capped at 255. Alpha is left
                        // as it is.
                        if (shadToLeft)
                        {
                            tv = (int)(shadPixAdd + CurrentPixel.R);
                            if (tv > 255) { tv = 255; }
                            CurrentPixel.R = (byte)tv;
                            tv = (int)(shadPixAdd + CurrentPixel.G);
                            if (tv > 255) { tv = 255; }
                            CurrentPixel.G = (byte)tv;
                            tv = (int)(shadPixAdd + CurrentPixel.B);
                            if (tv > 255) { tv = 255; }
                            CurrentPixel.B = (byte)tv;
                        }
                        else
                        {
                            // Subtracts the strength, with a floor of 0.
                            tv = (int)(CurrentPixel.R - shadPixAdd);
                            if (tv < 0) { tv = 0; }
                            CurrentPixel.R = (byte)tv;
                            tv = (int)(CurrentPixel.G - shadPixAdd);
                            if (tv < 0) { tv = 0; }
                            CurrentPixel.G = (byte)tv;
                            tv = (int)(CurrentPixel.B - shadPixAdd);
                            if (tv < 0) { tv = 0; }
                            CurrentPixel.B = (byte)tv;
                        }
                    }
                    dst[x, y] = CurrentPixel;
                    // Recorded after the write, so the next pixel compares against this column's
                    // boundary.
                    lasty = ky;
                }
            }
        }
    }
}
