/*
 * Paint.NET texture effect that copies the source into the selection, optionally with grid lines,
 * then scatters round or square grains over it, each sized so it doesn't overlap its neighbours
 * and painted in one of three colours picked by weight. The property collection and config UI
 * define and label the settings, OnSetRenderInfo copies them into instance fields, and OnRender
 * does the work for each batch of rectangles. The grain layout lives in a static array shared by
 * all instances, guarded by a static lock. The layout is rebuilt only when the cached settings in
 * the static S fields differ from the current ones, and it is then redrawn on every call.
 * TestCentre supplies the gap measure that limits each grain's radius.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using Math = System.Math;

namespace AutoChromeEffect
{
    /// <summary>
    /// One instance holds the settings of one render in its T fields, while the layout cache and
    /// seed are static and so shared across instances and threads.
    /// </summary>
    public sealed class AutoChromeFx : PropertyBasedEffect
    {
        /// <summary>
        /// Keys for the property collection; the declaration order here is not the order the
        /// controls appear in, which follows the order they are added in
        /// OnCreatePropertyCollection.
        /// </summary>
        public enum PropertyNames
        {
            Quantity,
            GDistance,			    // Add Grid
            Distance,			    // spacing in Grid
            Fillinside,
            Keepinside,
            Square,				    // Do squares
            RadiusMin,
            RadiusMax,
            OrangeColor, OrangeAmount,
            GreenColor, GreenAmount,
            PurpleColor, PurpleAmount,
            Reseed
        }

        /// <summary>
        /// Upper bound of the Quantity slider and the size, plus one, of the Grain array, so
        /// raising it must keep both in step.
        /// </summary>
        public const int MaxPoints = 20000;

        /// <summary>
        /// English name of the current UI culture, compared against exact strings to choose French
        /// or Russian text; any other value falls back to English.
        /// </summary>
        static public string CICC = CultureInfo.CurrentUICulture.EnglishName;
        /// <summary>
        /// Replaced in every OnRender by a generator seeded from randgen, so each call replays the
        /// same random sequence for a given seed.
        /// </summary>
        [ThreadStatic]
        static public Random Rand = new Random();
        /// <summary>
        /// Seed for Rand, shared by all calls; zero means not chosen yet, and OnSetRenderInfo
        /// resets it to zero so a new random seed is drawn when Reseed is 0.
        /// </summary>
        static public int randgen = 0;
        /// <summary>
        /// Used both for circle areas in the colour balance and for the area test that sums grain
        /// sizes.
        /// </summary>
        public const double FULL_PI = 3.1415926535897931;

        public static string StaticName
        {
            get
            {
                if (CICC == "French")
                { return "Auto chrome"; }
                else
                { return "Auto chrome"; }
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return AutoChrome.Resource.AutoChrome;
            }
        }

        public static string StaticSubMenuName
        {
            get
            { return "Texture"; }
        }

        public AutoChromeFx()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// One grain: centre (cx, cy) relative to the selection's top-left, radius cr (zero or less
        /// means dropped) and colour index cc, which is 1, 2 or 3.
        /// </summary>
        public struct Circle
        {
            public int cx;
            public int cy;
            public int cr;
            public int cc;
        }
        /// <summary>
        /// Static layout shared by every instance; only the first Quantity entries are used, and
        /// entries past that keep stale values from earlier layouts.
        /// </summary>
        public static Circle[] Grain = new Circle[MaxPoints + 1];
        /// <summary>
        /// Held for the whole layout and drawing pass so concurrent OnRender calls never read a
        /// half-built Grain array.
        /// </summary>
        private static readonly object GrainLock = new object();

        /// <summary>
        /// Settings that produced the current Grain layout; the -1 and false starting values make
        /// the first comparison in OnRender fail, so the first call builds a layout.
        /// </summary>
        public static int Squantity = -1;
        public static int Sdistance = -1;
        public static int Sradiusmin = -1;
        public static int Sradiusmax = -1;
        public static double Stotal = -1;
        public static int Sreseed = -1;
        public static bool Sgdist = false;
        public static bool Sfillin = false;
        public static bool Skeepin = false;
        public static bool Ssquare = false;

        /// <summary>
        /// Quantity is capped at MaxPoints, radii at 1 to 500, amounts at 0 to 100, and colours are
        /// 0xRRGGBB integers; Reseed 0 asks for a new random seed each time the settings change.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(new Int32Property(PropertyNames.Quantity, 200, 1, MaxPoints));
            props.Add(new Int32Property(PropertyNames.Distance, 5, 0, 100));
            props.Add(new BooleanProperty(PropertyNames.GDistance, false));
            props.Add(new BooleanProperty(PropertyNames.Fillinside, true));
            props.Add(new BooleanProperty(PropertyNames.Keepinside, false));
            props.Add(new BooleanProperty(PropertyNames.Square, false));
            props.Add(new Int32Property(PropertyNames.RadiusMin, 5, 1, 500));
            props.Add(new Int32Property(PropertyNames.RadiusMax, 20, 1, 500));
            props.Add(new Int32Property(PropertyNames.OrangeColor, 0xff6633, 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.OrangeAmount, 25, 0, 100));
            props.Add(new Int32Property(PropertyNames.GreenColor, 0x66dd55, 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.GreenAmount, 40, 0, 100));
            props.Add(new Int32Property(PropertyNames.PurpleColor, 0x8800aa, 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.PurpleAmount, 35, 0, 100));
            props.Add(new Int32Property(PropertyNames.Reseed, 1, 0, 100000));
        
            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            // Keeps the minimum radius at or below the maximum in the dialog; OnSetRenderInfo
            // still swaps the two if they arrive inverted.
            propRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.RadiusMin, PropertyNames.RadiusMax));

            return new PropertyCollection(props, propRules);
        }

        /// <summary>
        /// Fills the plain-text help window in French, Russian or English, chosen from CICC.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to the Effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            if (CICC == "French")
            {
                props[ControlInfoPropertyNames.WindowHelpContent].Value =
                "Auto Chrome - Remplissage de grains v1.1.5\n" +
                "Copyright ©2017 par Sample Author\n" +
                "Tous droits réservés.";
            }
            else if (CICC == "Russian")
            {
                props[ControlInfoPropertyNames.WindowHelpContent].Value =
                "Auto Chrome - Grain Filler v1.1.5\n" +
                "Copyright ©Sample Author, 2017\n" +
                "Все права защищены.";
            }
            else
            {
                props[ControlInfoPropertyNames.WindowHelpContent].Value =
                "Auto Chrome - Grain Filler v1.1.5\n" +
                "Copyright ©2017 by Sample Author\n" +
                "All rights reserved.";
            }


            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Builds the default controls, then tints the colour and amount controls, hides labels so
        /// paired controls read as one row, and applies localized captions.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Bytes are given in blue, green, red order, so these swatches match the default RGB
            // integers of the colour properties.
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.OrangeColor, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0x33, 0x66, 0xff),
                ColorBgra.FromBgr(0x33, 0x66, 0xff)
            });
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GreenColor, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0x55, 0xdd, 0x66),
                ColorBgra.FromBgr(0x55, 0xdd, 0x66)
            });
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.PurpleColor, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0xaa, 0x00, 0x88),
                ColorBgra.FromBgr(0xaa, 0x00, 0x88)
            });
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.OrangeAmount, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0x33, 0x66, 0xff),
                ColorBgra.FromBgr(0x33, 0x66, 0xff)
            });
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GreenAmount, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0x55, 0xdd, 0x66),
                ColorBgra.FromBgr(0x55, 0xdd, 0x66)
            });
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.PurpleAmount, ControlInfoPropertyNames.StaticColors, new ColorBgra[] {
                ColorBgra.FromBgr(0xaa, 0x00, 0x88),
                ColorBgra.FromBgr(0xaa, 0x00, 0x88)
            });

            // Blanking these display names joins each control visually to the one before it;
            // checkboxes show their Description text instead.
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GDistance, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Fillinside, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Square, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Keepinside, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.OrangeAmount, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GreenAmount, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.PurpleAmount, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.RadiusMax, ControlInfoPropertyNames.DisplayName, String.Empty);

            // The factor numbers in the captions repeat the default amounts set in
            // OnCreatePropertyCollection.
            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Quantity, ControlInfoPropertyNames.DisplayName, "Nombre de points à placer");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GDistance, ControlInfoPropertyNames.Description, "Grille");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Distance, ControlInfoPropertyNames.DisplayName, "Distance");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Fillinside, ControlInfoPropertyNames.Description, "Remplir les points");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Square, ControlInfoPropertyNames.Description, "Tracer des carrés");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Keepinside, ControlInfoPropertyNames.Description, "Garder à l'intérieur");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.RadiusMin, ControlInfoPropertyNames.DisplayName, "Taille du grain (rayon) mini/maxi");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.OrangeColor, ControlInfoPropertyNames.DisplayName, "Orange / Coef. (25)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GreenColor, ControlInfoPropertyNames.DisplayName, "Vert / Coef. (40)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.PurpleColor, ControlInfoPropertyNames.DisplayName, "Pourpre / Coef. (35)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, "Reseed");
            }
            else
            {
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Quantity, ControlInfoPropertyNames.DisplayName, "Quantity of point to draw");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GDistance, ControlInfoPropertyNames.Description, "Grid");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Distance, ControlInfoPropertyNames.DisplayName, "Distance");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Fillinside, ControlInfoPropertyNames.Description, "Fill inside");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Square, ControlInfoPropertyNames.Description, "Draw squares");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Keepinside, ControlInfoPropertyNames.Description, "Keep inside");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.RadiusMin, ControlInfoPropertyNames.DisplayName, "Point size (radius) mini/maxi");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.OrangeColor, ControlInfoPropertyNames.DisplayName, "Orange / Factor (25)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.GreenColor, ControlInfoPropertyNames.DisplayName, "Green / Factor (40)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.PurpleColor, ControlInfoPropertyNames.DisplayName, "Purple / Factor (35)");
                configUI.SetPropertyControlValue(AutoChromeFx.PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, "Reseed");
            }

            // Shows the three colour properties as colour wheels, which edit the 0xRRGGBB integer
            // values.
            configUI.SetPropertyControlType(AutoChromeFx.PropertyNames.OrangeColor, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlType(AutoChromeFx.PropertyNames.GreenColor, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlType(AutoChromeFx.PropertyNames.PurpleColor, PropertyControlType.ColorWheel);

            return configUI;
        }

        /// <summary>
        /// Per-render copies of the token's values, filled by OnSetRenderInfo and read by OnRender
        /// and TestCentre.
        /// </summary>
        private int Tquantity;
        private int Tdistance;
        private int Tradiusmin;
        private int Tradiusmax;
        private int Treseed;
        private ColorBgra Torangecol;
        private ColorBgra Tgreencol;
        private ColorBgra Tpurplecol;
        private double Ttotal;
        private double Torangek;
        private double Tgreenk;
        private double Tpurplek;
        private bool TGdist;
        private bool Tkeepin;
        private bool Tfillin;
        private bool Tsquare;

        /// <summary>
        /// Runs before OnRender for each new set of settings, so every value OnRender needs is read
        /// from the token here.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Tquantity = newToken.GetProperty<Int32Property>(PropertyNames.Quantity).Value;
            Tdistance = newToken.GetProperty<Int32Property>(PropertyNames.Distance).Value;
            TGdist = newToken.GetProperty<BooleanProperty>(PropertyNames.GDistance).Value;
            Tfillin = newToken.GetProperty<BooleanProperty>(PropertyNames.Fillinside).Value;
            Tsquare = newToken.GetProperty<BooleanProperty>(PropertyNames.Square).Value;
            Tkeepin = newToken.GetProperty<BooleanProperty>(PropertyNames.Keepinside).Value;
            Tradiusmin = newToken.GetProperty<Int32Property>(PropertyNames.RadiusMin).Value;
            Tradiusmax = newToken.GetProperty<Int32Property>(PropertyNames.RadiusMax).Value;
            // FromOpaqueInt32 turns the 0xRRGGBB value into a colour with full alpha.
            Torangecol = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.OrangeColor).Value);
            Torangek = newToken.GetProperty<Int32Property>(PropertyNames.OrangeAmount).Value;
            Tgreencol= ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.GreenColor).Value);
            Tgreenk = newToken.GetProperty<Int32Property>(PropertyNames.GreenAmount).Value;
            Tpurplecol = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.PurpleColor).Value);
            Tpurplek = newToken.GetProperty<Int32Property>(PropertyNames.PurpleAmount).Value;
            Treseed = newToken.GetProperty<Int32Property>(PropertyNames.Reseed).Value;
            // Sum of the three amounts; it is part of the cache key in OnRender, so changing any
            // amount in a way that alters the sum forces a new layout.
            Ttotal = Torangek + Tgreenk + Tpurplek;
     
            // Swaps inverted radii, for example min 30 and max 10 become min 10 and max 30,
            // because the radius pass needs min ≤ max.
            if (Tradiusmax < Tradiusmin)
            {
                Tradiusmax = newToken.GetProperty<Int32Property>(PropertyNames.RadiusMin).Value;
                Tradiusmin = newToken.GetProperty<Int32Property>(PropertyNames.RadiusMax).Value;
            }
            // Clearing the seed makes the next OnRender pick a fresh random seed when Reseed is 0;
            // with a nonzero Reseed the seed is simply reassigned.
            randgen = 0;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Returns the gap from point (cx, cy) to the edge of grain cercleB, which OnRender uses as
        /// the largest radius a grain centred at that point can take.
        /// </summary>
        public int TestCentre(int cx, int cy, Circle cercleB)
        {
            int dist;
            // Square mode uses the larger axis gap to the square of half-side cr; for point (10,
            // 0) and a square at (0, 0) with cr 3, dx is 7, dy is 0, so the gap is 7.
            if (Tsquare)
            {
                int dx;
                int dy;
                int minix = (cercleB.cx - cercleB.cr);
                int maxix = (cercleB.cx + cercleB.cr);
                int miniy = (cercleB.cy - cercleB.cr);
                int maxiy = (cercleB.cy + cercleB.cr);

                if (cx < minix)
                { dx = minix - cx; }
                else if (cx > maxix)
                { dx = cx - maxix; }
                else
                { dx = 0; }
                if (cy < miniy)
                { dy = miniy - cy; }
                else if (cy > maxiy)
                { dy = cy - maxiy; }
                else
                { dy = 0; }
                // dx and dy are never negative, so a point inside the square gives 0.
                dist = Math.Max(dx, dy);
                if (dist < 0) { dist = 0; }
            }
            else
            {
                // Circle mode uses the truncated centre distance minus the radius; for (10, 0)
                // against (0, 0) with radius 3 this is 10 − 3 = 7, and a point inside gives a
                // negative value.
                dist = (int)Math.Sqrt((cx - cercleB.cx) * (cx - cercleB.cx) + (cy - cercleB.cy) * (cy - cercleB.cy)) - cercleB.cr;
            }
            return dist;
        }


        /// <summary>
        /// Selection geometry for the current call: MaxiX and MaxiY are the selection width and
        /// height plus one, and the s fields are its edges in image coordinates.
        /// </summary>
        int MaxiX;
        int sR;
        int sL;
        int MaxiY;
        int sB;
        int sT;
        /// <summary>
        /// Counts layouts built by this instance; zero forces the first OnRender of each instance
        /// to rebuild even if the static cache matches.
        /// </summary>
        int boucle;

        /// <summary>
        /// First fills each rectangle in rois with the source or a grid, then lays out grains if
        /// the settings changed and paints every grain clipped to the whole selection.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            EnvironmentParameters.GetSelection(SrcArgs.Surface.Bounds).GetBoundsInt();
            Rectangle selection = EnvironmentParameters.GetSelection(SrcArgs.Surface.Bounds).GetBoundsInt();
            Surface dst = this.DstArgs.Surface;

            MaxiX = selection.Right - selection.Left + 1;
            MaxiY = selection.Bottom - selection.Top + 1;
            sR = selection.Right;
            sL = selection.Left;
            sB = selection.Bottom;
            sT = selection.Top;
            float borderWidth = EnvironmentParameters.BrushWidth;

            for (int qqi = startIndex; qqi < startIndex + length; ++qqi)
            {
                Rectangle roi = rois[qqi];

                // A grid is drawn only when it is enabled and the spacing is above zero, since the
                // modulo below would fail with zero.
                if (TGdist && Tdistance > 0)
                {
                    ColorBgra secondaryColor = EnvironmentParameters.PrimaryColor;
                    for (int y = roi.Top; y < roi.Bottom; y++)
                    {
                        for (int x = roi.Left; x < roi.Right; x++)
                        {
                            // A pixel lies on the grid when its row or column offset from the
                            // selection's top-left is a multiple of the spacing; with spacing 5
                            // that is offsets 0, 5, 10 and so on.
                            if ((((y - sT) % Tdistance) == 0) || (((x - sL) % Tdistance) == 0))
                            {
                                this.DstArgs.Surface[x, y] = secondaryColor;
                            }
                            else
                            {
                                this.DstArgs.Surface[x, y] = this.SrcArgs.Surface[x, y];
                            }
                        }
                    }
                }
                else	// Copy pixels of the source on the target
                {
                    for (int y = roi.Top; y < roi.Bottom; y++)
                    {
                        for (int x = roi.Left; x < roi.Right; x++)
                        {
                            this.DstArgs.Surface[x, y] = this.SrcArgs.Surface[x, y];
                        }
                    }
                }
            }

            // Random
            Random rd = new Random();
            // A seed is picked only when none is set yet or Reseed is fixed, so all calls of one
            // render with Reseed 0 share the seed the first call drew.
            if (randgen == 0 || Treseed != 0)
            {
                if (Treseed == 0)
                {// Random !!!
                    // Draws a seed from a bound mixing the thread hash and the clock, so each new
                    // set of settings with Reseed 0 gives a different layout.
                    randgen = (int)rd.Next(1 + Math.Abs((Thread.CurrentThread.GetHashCode() ^ (int)DateTime.Now.Ticks)));
                }
                else
                {
                    randgen = Treseed;
                }
            }

            // Re-seeding here makes the layout depend only on the seed, not on how many calls ran
            // before.
            Rand = new Random(randgen);

            int cx = 0; // coordinates of the grain
            int cy = 0;
            int cr = 0; // radius of the grain
            int sr = 0; // secondary radius
            int QG = Tquantity; // Determine the grain number

            // Prepare to draw
            SolidBrush brush1 = new SolidBrush(Torangecol);
            SolidBrush brush2 = new SolidBrush(Tgreencol);
            SolidBrush brush3 = new SolidBrush(Tpurplecol);
            Pen pen1 = new Pen(Torangecol, borderWidth);
            Pen pen2 = new Pen(Tgreencol, borderWidth);
            Pen pen3 = new Pen(Tpurplecol, borderWidth);

            // Drawing goes through a Graphics on the destination, clipped to the selection bounds
            // and antialiased.
            Graphics g = new RenderArgs(dst).Graphics;
            g.Clip = new Region(selection);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            double total = 0;
            double total1 = 0;
            double total2 = 0;
            double total3 = 0;

            double k1 = Torangek;
            double k2 = Tgreenk;
            double k3 = Tpurplek;

            total = 0;
            // Everything below, including the drawing, runs under the lock, so only one call at a
            // time touches Grain.
            lock (GrainLock)
            {
            // The cache key covers quantity, spacing, grid flag, both radii, the amount sum, seed
            // and the fill, keep-inside and square flags; colours are read only at draw time, so
            // changing them alone reuses the layout.
            if (boucle == 0 || Tquantity != Squantity || Tdistance != Sdistance || TGdist != Sgdist || Tradiusmin != Sradiusmin || Tradiusmax != Sradiusmax || Ttotal != Stotal || Treseed != Sreseed || Tfillin != Sfillin || Tkeepin != Skeepin || Tsquare != Ssquare)
            {
                boucle = 0;
                Squantity = Tquantity;
                Sdistance = Tdistance;
                Sradiusmin = Tradiusmin;
                Sradiusmax = Tradiusmax;
                Stotal = Ttotal;
                Sreseed = Treseed;
                Sgdist = TGdist;
                Sfillin = Tfillin;
                Ssquare = Tsquare;
                Skeepin = Tkeepin;

                total = 0;
                total1 = 0;
                total2 = 0;
                total3 = 0;

                k1 = Torangek;
                k2 = Tgreenk;
                k3 = Tpurplek;
                total = 0;

                // A positive spacing snaps grains to multiples of it even when the grid itself is
                // not drawn.
                if (Tdistance > 0)
                {
                    for (int i = 0; i < QG; ++i)
                    {
                        double x0 = Rand.NextDouble() * MaxiX;
                        double y0 = Rand.NextDouble() * MaxiY;
                        // Rounds to the nearest multiple; with spacing 5, x0 = 12.7 gives 2.54 +
                        // 0.5 = 3.04, truncated to 3, so cx = 15.
                        cx = (int)(x0 / Tdistance + 0.5) * Tdistance; // Obtenement de la distance
                        cy = (int)(y0 / Tdistance + 0.5) * Tdistance;
                        int bcy = 1000;
                        bool bcx = true;

                        // Redraws a point that lands on the same cell as an earlier grain, up to
                        // 1000 times; after that the duplicate is kept.
                        while (bcy-- > 0 && bcx != false)
                        {
                            bcx = false;
                            for (int jj = 0; jj < i; jj++)
                            {
                                if (IsCancelRequested) { return; }
                                if (Grain[jj].cx == cx)
                                {
                                    if (Grain[jj].cy == cy)
                                    {
                                        x0 = Rand.NextDouble() * MaxiX;
                                        y0 = Rand.NextDouble() * MaxiY;
                                        // Retries truncate instead of rounding, so 12.7 with
                                        // spacing 5 gives 10.
                                        cx = (int)(x0 / Tdistance) * Tdistance;
                                        cy = (int)(y0 / Tdistance) * Tdistance;
                                        bcx = true;
                                        jj = i + 1; // Exit
                                    }
                                }
                            }
                        }
                        // Every grain starts at the minimum radius, which is at least 1, so it
                        // counts as present when later grains test against it.
                        Grain[i].cx = cx;
                        Grain[i].cy = cy;
                        Grain[i].cr = Tradiusmin;
                    }
                }
                else
                {
                    // Without spacing, centres fall anywhere from 0 up to the selection width and
                    // height plus one.
                    for (int i = 0; i < QG; ++i) // Draw "quantity" point for a true random spread
                    {
                        if (IsCancelRequested) { return; }
                        Grain[i].cx = (int)(Rand.NextDouble() * MaxiX);
                        Grain[i].cy = (int)(Rand.NextDouble() * MaxiY);
                        Grain[i].cr = Tradiusmin;
                    }
                }

                // Sizes grains in index order; earlier grains already hold their final radius, or
                // a value of zero or less if dropped, while later ones still hold the minimum.
                for (int i = 0; i < QG; ++i)
                {
                    sr = Tradiusmax; // Selected for its distance from the point
                    for (int j = 0; j < QG; ++j)
                    {
                        if (IsCancelRequested) { return; }
                        // Dropped grains are skipped, so they never block the grains after them.
                        if (j != i && Grain[j].cr > 0) // test except auto and given circle that has no radius
                        {
                            cr = TestCentre(Grain[i].cx, Grain[i].cy, Grain[j]);
                            // A neighbour closer than the minimum radius drops this grain at once,
                            // and setting j past QG ends the loop.
                            if (cr < Tradiusmin)
                            {
                                sr = -1; // If circle exist already
                                j = QG + 1; // Leave this loop as it is not necessary in pursuing.
                            }
                            // The radius is the smallest gap found, capped at the maximum; with
                            // min 5, max 20 and gaps of 30 and 12, it becomes 12.
                            if (sr > cr)
                            {
                                sr = cr; // The smallest deals with otherwise radius = 1
                            }
                        }
                    } // loop j

                    // Shrinks the radius so the grain fits between 0 and MaxiX or MaxiY; a grain
                    // at cx = 3 with radius 10 becomes 3, and one at cx = 0 becomes 0 and is
                    // dropped.
                    if (Tkeepin == true)
                    {
                        // Check if circle is in the selection
                        cx = Grain[i].cx;
                        cy = Grain[i].cy;
                        // A dropped radius of -1 passes these tests unchanged, so dropped grains
                        // stay dropped.
                        if (cx + sr > MaxiX) { sr = MaxiX - cx; }
                        if (cx - sr < 0) { sr = cx; }
                        if (cy + sr > MaxiY) { sr = MaxiY - cy; }
                        if (cy - sr < 0) { sr = cy; }
                    }

                    // total sums the area of the kept grains, 4·sr² for a square of side 2·sr or
                    // π·sr² for a circle, and serves as the base for the colour shares.
                    Grain[i].cr = sr;
                    if (sr > 0)
                    {
                        total += Tsquare ? 4 * sr * sr : FULL_PI * sr * sr;
                    }
                } // loop i 

                // Chooses colours with weights that start at the three amounts and shift as colour
                // is handed out, so the share of area in each colour drifts toward its amount.
                for (int num = 0; num < QG; ++num)
                {
                    if (IsCancelRequested) { return; }
                    if (Grain[num].cr > 0)
                    {
                        double r = k1;
                        double r2 = r + k2;
                        // Picks a band: below k1 is the first colour, below k1 + k2 the second,
                        // the rest the third; with all amounts 0, rnd is 0 and every grain gets
                        // colour 3.
                        double rnd = Rand.NextDouble() * (k1 + k2 + k3); // Determine the color

                        sr = Grain[num].cr;
                        double p = FULL_PI * sr * sr;

                        if (rnd < r)
                        {
                            Grain[num].cc = 1; // Orange
                            total1 += p;
                            // The new weight is the target percent minus the share already given;
                            // with amount 25, total 10000 and a first grain of area 1000, k1
                            // becomes 25 − 10 = 15, and it can turn negative.
                            k1 = Torangek - total1 / total * 100d;
                        }
                        else if (rnd < r2)
                        {
                            total2 += p;
                            k2 = Tgreenk - total2 / total * 100d;
                            Grain[num].cc = 2; // Green
                        }
                        else
                        {
                            total3 += p;
                            k3 = Tpurplek - total3 / total * 100d;
                            Grain[num].cc = 3; // Purple
                        }
                    }
                } // loop num
                // Marks the layout as built for this instance, so later calls with the same
                // settings skip straight to drawing.
                boucle++;
            }
               
            // One-pixel pen in the secondary colour, used only to mark centres when the grid is
            // on.
            ColorBgra radiusColor = EnvironmentParameters.SecondaryColor;
            Pen pen00 = new Pen(radiusColor, 1);

            // DRAWING
            for (int i = 0; i < QG; ++i)
           {
                if (IsCancelRequested) { return; }

                // Only kept grains are drawn; dropped ones have a radius of zero or less.
                sr = Grain[i].cr;
                if (sr > 0)
                {
                    // Turns the relative centre into the top-left of a 2·sr bounding box in image
                    // coordinates; centre (20, 30), sr 5 and selection origin (100, 200) give box
                    // (115, 225), size 10.
                    cx = Grain[i].cx - sr + sL;
                    cy = Grain[i].cy - sr + sT;
                    cr = sr * 2;
                    // Square mode draws a rectangle and circle mode an ellipse, filled or outlined
                    // depending on the fill flag, in the colour given by cc.
                    if (Tsquare)	// Complete drawing
                    {
                        if (Tfillin == true)
                        {
                            switch (Grain[i].cc)
                            {	// Square full dimension
                                case 1: g.FillRectangle(brush1, cx, cy, cr, cr); break;
                                case 2: g.FillRectangle(brush2, cx, cy, cr, cr); break;
                                case 3: g.FillRectangle(brush3, cx, cy, cr, cr); break;
                            }
                        }
                        else
                        {
                            switch (Grain[i].cc)
                            {            		// Square contour
                                case 1: g.DrawRectangle(pen1, cx, cy, cr, cr); break;
                                case 2: g.DrawRectangle(pen2, cx, cy, cr, cr); break;
                                case 3: g.DrawRectangle(pen3, cx, cy, cr, cr); break;
                            }
                        }
                    }
                    else
                    {
                        if (Tfillin == true)
                        {
                            switch (Grain[i].cc)
                            {            		// Circle full
                                case 1: g.FillEllipse(brush1, cx, cy, cr, cr); break;
                                case 2: g.FillEllipse(brush2, cx, cy, cr, cr); break;
                                case 3: g.FillEllipse(brush3, cx, cy, cr, cr); break;
                            }
                        }
                        else
                        {
                            switch (Grain[i].cc)
                            {            		// Circle contour
                                case 1: g.DrawEllipse(pen1, cx, cy, cr, cr); break;
                                case 2: g.DrawEllipse(pen2, cx, cy, cr, cr); break;
                                case 3: g.DrawEllipse(pen3, cx, cy, cr, cr); break;
                            }
                        }
                    }
                    // cx + sr and cy + sr are back at the centre, so this very short line marks
                    // each grain's centre on the grid.
                    if (TGdist && Tdistance > 0)
                    { g.DrawLine(pen00, cx + sr - 0.1f, cy + sr, cx + sr, cy + sr); }
                } // end if sr
            } //i for
            }
           
        } //end fonction

    } // end class

} // end namespace
