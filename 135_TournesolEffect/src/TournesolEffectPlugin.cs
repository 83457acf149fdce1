/*
 * Draws a spiral of seed shapes over a copy of the source image as a configurable effect.
 * OnCreatePropertyCollection declares the settings and their ranges. OnCreateConfigUI and
 * OnCustomizeConfigUIWindowProperties label the controls and the dialog according to the culture
 * name held in CICC, and OnSetRenderInfo copies the chosen values into instance fields. OnRender
 * then passes each rectangle of interest to Render, which copies source to destination there and
 * redraws every seed with GDI+ clipped to that rectangle, so separate tiles agree along their
 * edges. Each seed's position comes from a power-law distance and a fixed turn angle per seed.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;

namespace TournesolEffect
{
    /// <summary>
    /// Ties the host's about information to PluginSupportInfo and sets the display name shown for
    /// it.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Tournesol")]
    public class TournesolEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Keys for every setting; OnCreatePropertyCollection, OnCreateConfigUI and OnSetRenderInfo
        /// all look values up by these members, so a renamed or removed member must change in all
        /// three places.
        /// </summary>
        public enum PropertyNames
        {
            Quantity,
            Freq,
            Radius,
            RadiusInt,
            SeedRadius,
            RatioHV,
            RatioSeed,
            NumberOfColors,
            StartingColor,
            Alpha,
            Offset,
            SecColor,
            SeedBord,
            Squares,
            AntiAlias
        }

        /// <summary>
        /// Passed to the base constructor, so the effect's menu name depends on CICC as captured
        /// when the static field was initialized.
        /// </summary>
        public static string StaticName
        {
            get
            {
                if (CICC == "French")
                {
                    return "Tournesol";
                }
                if (CICC == "Russian")
                {
                    return "водка";
                }
                return "Tournesol";
            }
        }

        /// <summary>
        /// Loads Tournesol.png as a manifest resource located through the namespace of
        /// TournesolEffectPlugin; each read builds a new Bitmap.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(TournesolEffectPlugin), "Tournesol.png");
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
        /// Center shift as a fraction of the selection's width (First) and height (Second); 0,0
        /// puts the spiral at the middle of the selection's bounding box.
        /// </summary>
        private Pair<double, double> Offset = Pair.Create(0.0, 0.0);

        private double Radius;

        private double Freq;

        private int Quantity;

        private int SeedRadius;

        private int RatioHV;

        private int RatioSeed;

        private int RadiusInt;

        private int Alpha;

        /// <summary>
        /// Palette mode: 0 keeps the primary and secondary colors; otherwise Render cycles downward
        /// through the 1-based palette positions StartingColor to StartingColor + NumberOfColors -
        /// 1.
        /// </summary>
        public int NumberOfColors;
        public int StartingColor;
        private bool SecColor;

        private bool SeedBord;

        private bool Squares;

        private bool AntiAlias;

        /// <summary>
        /// Registers the effect under the Texture submenu; the Configurable flag makes the host
        /// open the dialog built by OnCreateConfigUI.
        /// </summary>
        public TournesolEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Each setting gets a default, minimum and maximum, and these ranges bound what Render
        /// receives; for example, RatioHV and RatioSeed in -100..100 keep their derived stretch
        /// factors within 0..2.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> list = new List<Property>();
            list.Add(new Int32Property(PropertyNames.Quantity, 3000, 1, 20000));

            list.Add(new DoubleProperty(PropertyNames.Freq, 100.0, 0.1, 500.0));
            list.Add(new DoubleProperty(PropertyNames.Radius, 3.0, 0.1, 100.0));

            list.Add(new Int32Property(PropertyNames.RadiusInt, 0, -500, 500));
            list.Add(new Int32Property(PropertyNames.SeedRadius, 1, 0, 1000));



            list.Add(new Int32Property(PropertyNames.RatioHV, 0, -100, 100));
            list.Add(new Int32Property(PropertyNames.RatioSeed, 0, -100, 100));

            // NumberOfColors 0 turns palette colors off; StartingColor is a 1-based palette
            // position, so its minimum is 1.
            list.Add(new Int32Property(PropertyNames.NumberOfColors, 0, 0, 96));
            list.Add(new Int32Property(PropertyNames.StartingColor, 1, 1, 96));
            list.Add(new Int32Property(PropertyNames.Alpha, 255, 0, 255));

            // With the -2..2 bounds the center can leave the selection: 2.0 puts it two and a half
            // widths to the right of the selection's left edge.
            list.Add(new DoubleVectorProperty(PropertyNames.Offset, Pair.Create(0.0, 0.0), Pair.Create(-2.0, -2.0), Pair.Create(2.0, 2.0)));

            list.Add(new BooleanProperty(PropertyNames.SecColor, false));
            list.Add(new BooleanProperty(PropertyNames.SeedBord, false));
            list.Add(new BooleanProperty(PropertyNames.Squares, false));
            list.Add(new BooleanProperty(PropertyNames.AntiAlias, true));

            return new PropertyCollection(list);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo controlInfo = CreateDefaultConfigUI(props);
            // Blank labels leave these controls unlabeled under the previous control, whose label
            // names the whole group; for example, the Radius label covers Radius, RadiusInt and
            // SeedRadius in that order, and the checkboxes show their Description text instead.
            controlInfo.SetPropertyControlValue(PropertyNames.SeedRadius, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.RadiusInt, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.RatioSeed, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.SecColor, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.SeedBord, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.Squares, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.AntiAlias, ControlInfoPropertyNames.DisplayName, "");
            controlInfo.SetPropertyControlValue(PropertyNames.StartingColor, ControlInfoPropertyNames.DisplayName, "");


            // CICC holds an English culture name, so only the exact strings "French" and "Russian"
            // pick the first two branches; every other culture gets the English labels.
            if (CICC == "French")
            {
                controlInfo.SetPropertyControlValue(PropertyNames.Quantity, ControlInfoPropertyNames.DisplayName, "Quantité de graines");
                controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.DisplayName, "Fréquence");
                controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.DisplayName, "Rayon: Global / Intérieur / Graine");
                controlInfo.SetPropertyControlValue(PropertyNames.RatioHV, ControlInfoPropertyNames.DisplayName, "Ratio Horizontal-Vertical : Global / Graine");
                controlInfo.SetPropertyControlValue(PropertyNames.NumberOfColors, ControlInfoPropertyNames.DisplayName, "Couleur de la palette courante : Nombre / Départ");
                controlInfo.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparence");
                controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Position du centre");

                controlInfo.SetPropertyControlValue(PropertyNames.SecColor, ControlInfoPropertyNames.Description, "Utiliser couleur secondaire");
                controlInfo.SetPropertyControlValue(PropertyNames.SeedBord, ControlInfoPropertyNames.Description, "Ajouter un bord à la graine (noir et largeur de pinceau)");
                controlInfo.SetPropertyControlValue(PropertyNames.Squares, ControlInfoPropertyNames.Description, "Dessiner des carrés");
                controlInfo.SetPropertyControlValue(PropertyNames.AntiAlias, ControlInfoPropertyNames.Description, "Anti-alias");
            }
            else
           if (CICC == "Russian")
            {
                controlInfo.SetPropertyControlValue(PropertyNames.Quantity, ControlInfoPropertyNames.DisplayName, "Quantity of seeds");
                controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.DisplayName, "Frequency");
                controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.DisplayName, "Radius: Overall / Internal / Seed");
                controlInfo.SetPropertyControlValue(PropertyNames.RatioHV, ControlInfoPropertyNames.DisplayName, "Ratio Horizontal-Vertical: Overall / Seed");
                controlInfo.SetPropertyControlValue(PropertyNames.NumberOfColors, ControlInfoPropertyNames.DisplayName, "Цвета из палитры: Количество / Начальный");
                controlInfo.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparency");
                controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset Center");

                controlInfo.SetPropertyControlValue(PropertyNames.SecColor, ControlInfoPropertyNames.Description, "Use Secondary Color");
                controlInfo.SetPropertyControlValue(PropertyNames.SeedBord, ControlInfoPropertyNames.Description, "Add Seed border (black and brushwidth)");
                controlInfo.SetPropertyControlValue(PropertyNames.Squares, ControlInfoPropertyNames.Description, "Draw squares");
                controlInfo.SetPropertyControlValue(PropertyNames.AntiAlias, ControlInfoPropertyNames.Description, "Anti-alias");
            }
            else
            {
                controlInfo.SetPropertyControlValue(PropertyNames.Quantity, ControlInfoPropertyNames.DisplayName, "Quantity of seeds");
                controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.DisplayName, "Frequency");
                controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.DisplayName, "Radius: Overall / Internal / Seed");
                controlInfo.SetPropertyControlValue(PropertyNames.RatioHV, ControlInfoPropertyNames.DisplayName, "Ratio Horizontal-Vertical: Overall / Seed");
                controlInfo.SetPropertyControlValue(PropertyNames.NumberOfColors, ControlInfoPropertyNames.DisplayName, "Colors from palette: Number / Start");
                controlInfo.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparency");
                controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset Center");

                controlInfo.SetPropertyControlValue(PropertyNames.SecColor, ControlInfoPropertyNames.Description, "Use Secondary Color");
                controlInfo.SetPropertyControlValue(PropertyNames.SeedBord, ControlInfoPropertyNames.Description, "Add Seed border (black and brushwidth)");
                controlInfo.SetPropertyControlValue(PropertyNames.Squares, ControlInfoPropertyNames.Description, "Draw squares");
                controlInfo.SetPropertyControlValue(PropertyNames.AntiAlias, ControlInfoPropertyNames.Description, "Anti-alias");
            }


            // Radius and Freq are doubles shown with two decimals, stepped by 0.01 in the spin box
            // and by 0.1 on the slider.
            controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.LargeChange, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.SmallChange, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.DecimalPlaces, 2);

            controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.LargeChange, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.SmallChange, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Freq, ControlInfoPropertyNames.DecimalPlaces, 2);

            // Offset gets a finer 0.05 spin step per axis and three decimals, because one unit
            // spans a whole selection width or height.
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementX, 0.05);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.LargeChangeX, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SmallChangeX, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementY, 0.05);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.LargeChangeY, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SmallChangeY, 0.1);
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DecimalPlaces, 3);
            
            // The Offset pan control shows the selection's bounding box from the source as its
            // backdrop, the same box whose width and height Render uses to scale Offset.
            Rectangle bounds = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource srcImage = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(bounds));
            controlInfo.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.StaticImageUnderlay, srcImage);

           
            return controlInfo;
        }

        /// <summary>
        /// Runs before rendering with the confirmed token and copies each value into a field, so
        /// Render reads plain fields rather than the token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Quantity = newToken.GetProperty<Int32Property>(PropertyNames.Quantity).Value;
            Radius = newToken.GetProperty<DoubleProperty>(PropertyNames.Radius).Value;
            Freq = newToken.GetProperty<DoubleProperty>(PropertyNames.Freq).Value;
            SeedRadius = newToken.GetProperty<Int32Property>(PropertyNames.SeedRadius).Value;
            RatioHV = newToken.GetProperty<Int32Property>(PropertyNames.RatioHV).Value;
            RatioSeed = newToken.GetProperty<Int32Property>(PropertyNames.RatioSeed).Value;
            RadiusInt = newToken.GetProperty<Int32Property>(PropertyNames.RadiusInt).Value;

            NumberOfColors = newToken.GetProperty<Int32Property>(PropertyNames.NumberOfColors).Value;
            StartingColor = newToken.GetProperty<Int32Property>(PropertyNames.StartingColor).Value;
            Alpha = newToken.GetProperty<Int32Property>(PropertyNames.Alpha).Value;

            Offset = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Offset).Value;

            SecColor = newToken.GetProperty<BooleanProperty>(PropertyNames.SecColor).Value;
            SeedBord = newToken.GetProperty<BooleanProperty>(PropertyNames.SeedBord).Value;
            Squares = newToken.GetProperty<BooleanProperty>(PropertyNames.Squares).Value;
            AntiAlias = newToken.GetProperty<BooleanProperty>(PropertyNames.AntiAlias).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Sets the dialog title and a plain-text help window; vrs joins the executing assembly's
        /// four-part version with the assembly's description text.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
                props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
           
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var effectType = typeof(PluginSupportInfo);
            var assembly = effectType.Assembly;
            // GetCustomAttribute returns null when the assembly has no description attribute, and
            // the concatenation below then throws NullReferenceException.
            var descriptionAttribute = (AssemblyDescriptionAttribute)System.Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));

            string vrs = " V" + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + "\n\n" + descriptionAttribute.Description + "\n";

            if (CICC == "French")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Tournesol";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Tournesol " + vrs + "\nCopyright ©2017 par MelraRio (Sam Sample)\nTous droits réservés.";
            }
            else
            if (CICC == "Russian")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Tournesol";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Tournesol " + vrs + "\nCopyright ©MelraRio (Sam Sample) 2017\nВсе права защищены.";
            }
            else
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Tournesol";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Tournesol " + vrs + "\nCopyright ©2017 by MelraRio (Sam Sample)\nAll rights reserved.";
            }
            base.OnCustomizeConfigUIWindowProperties(props);
        }
       
        /// <summary>
        /// The host passes a shared array of rectangles together with the slice from startIndex to
        /// startIndex + length; Render handles each rectangle on its own.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
          
            if (length == 0)
                return;

            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

  
        private void Render(Surface dst, Surface src, Rectangle rect)
        {

           
            int quantité = Quantity;           
            // The growth exponent comes from Freq: the default 100 gives sqrt(5) ≈ 2.236, so
            // Exposant ≈ (2.236 + 1) / 2 ≈ 1.618. Each seed then turns 2π·1.618 radians more than
            // the one before, and its distance grows as i raised to that power.
            double intensitéintermédiaire = Freq / 20.0;
            double Exposant = (Math.Sqrt(intensitéintermédiaire) + 1) / 2.0;
            double dernièrePhase = Math.PI * 2 * Exposant;

            // RatioHV maps to a horizontal stretch of 0..2, and its complement 2 - coefHV applies
            // vertically, so the two always sum to 2; 50 gives 1.5 across and 0.5 down, and 0
            // gives a circle. RatioSeed shapes each seed the same way.
            double coefHV = (RatioHV + 100.0) / 100;
            double coefHV_et_VH_redressé = 2 - coefHV;
            double ratiograine = (RatioSeed + 100.0) / 100;
            double ratiograine_redressé = 2 - ratiograine;
            // The center is taken from the selection's bounding box rather than from rect, so
            // every tile computes the same center; width / 2 is integer division, so width 401
            // with Offset.First 0.25 gives (int)(100.25 + 200) = 300 plus the left edge.
            Rectangle bounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int width = bounds.Right - bounds.Left;
            int height = bounds.Bottom - bounds.Top;
            int x0 = (int)(Offset.First * width + width / 2) + bounds.Left;
            int y0 = (int)(Offset.Second * height + height / 2) + bounds.Top;
            ColorBgra PrimaryCouleurncolor = EnvironmentParameters.PrimaryColor;
            ColorBgra SecondaryCouleurncolor = EnvironmentParameters.SecondaryColor;
            ColorBgra Couleurn = PrimaryCouleurncolor;
            ColorBgra Couleurnp = SecondaryCouleurncolor;

            // Palette colors come from the host's palette service, and indexes are reduced modulo
            // 96 before they are read.
            IReadOnlyList<ColorBgra> CurrentPalette = Services.GetService<PaintDotNet.AppModel.IPalettesService>().CurrentPalette;


            // current is a 1-based palette position, read at index current - 1 and counted down;
            // with NumberOfColors 3 and StartingColor 5 it starts at 7, reads indexes 6, 5 and 4,
            // then resets to 7 once it drops below 5.
            int current = NumberOfColors + StartingColor - 1;

            // The Alpha setting replaces each color's own alpha, so the seeds share one opacity.
            System.Drawing.SolidBrush CouleurnBrosse = new SolidBrush(System.Drawing.Color.FromArgb(Alpha, PrimaryCouleurncolor.R, PrimaryCouleurncolor.G, PrimaryCouleurncolor.B));
            System.Drawing.SolidBrush CouleurnpBrosse = new SolidBrush(System.Drawing.Color.FromArgb(Alpha, SecondaryCouleurncolor.R, SecondaryCouleurncolor.G, SecondaryCouleurncolor.B));

            float pinceauW = ((float)EnvironmentParameters.BrushWidth);

            // The outline pen is black, using the Alpha setting and the host's current brush
            // width.
            Pen penn = new Pen(System.Drawing.Color.FromArgb(Alpha, 0, 0, 0), pinceauW);

            // Without the secondary color, both alternating slots point to one brush object, so
            // every seed gets the primary color.
            if (SecColor == false)
            {
                CouleurnpBrosse = CouleurnBrosse;
            }


            // The source is copied in first because the seeds are drawn on top of dst, and pixels
            // that no seed covers must keep the original image; cancellation is checked once per
            // row.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested)
                {
                    return;
                }

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                   
                        dst[x, y] = src[x, y];
                }
            }

            double x1;
            double y1;
            double rayonn;
            double φ;
            double diametre;

            double RayonSuppLargeur;
            double RayonSuppHauteur;
            double diametreSuppLargeur;
            double diametreSuppHauteur;

            RenderArgs DestPrimitive = new RenderArgs(dst);
            System.Drawing.Graphics granine = DestPrimitive.Graphics;
            if (AntiAlias)
            {
                granine.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            }
          

            // The clip keeps this call inside its own rectangle; every call still walks all seeds
            // and lets the clip discard the ones drawn elsewhere.
            granine.Clip = new Region(rect);

            // This flag is local, so each call restarts the alternation at seed 0 with the first
            // brush, and every tile colors a given seed the same way.
            bool Swap_px_n_pr = true;

          

            for (int i = 0; i < quantité; ++i)
            {
                if (IsCancelRequested)
                {
                    return;
                }

                if (NumberOfColors != 0)
                {
                    // In palette mode each seed takes the next palette color, and with SecColor on
                    // a second color is used for the alternate brush, so current moves two
                    // positions per seed.
                    Couleurn = CurrentPalette[((current - 1) % 96)];

                    current--;
                    if (current < StartingColor)
                    {
                        current = NumberOfColors + StartingColor - 1;
                    }
                    // The old brush is disposed before it is replaced; when the alternate slot
                    // shares it, the else branch below must point that slot at the new brush, or
                    // alternate seeds would draw with a disposed brush.
                    CouleurnBrosse.Dispose();
                    CouleurnBrosse = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(Alpha, Couleurn.R, Couleurn.G, Couleurn.B));
                    if (SecColor)
                    {
                        Couleurnp = CurrentPalette[((current - 1) % 96)];

                        current--;
                        if (current < StartingColor)
                        {
                            current = NumberOfColors + StartingColor - 1;
                        }
                        CouleurnpBrosse.Dispose();
                        CouleurnpBrosse = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(Alpha, Couleurnp.R, Couleurnp.G, Couleurnp.B));
                    }
                    else {
                        CouleurnpBrosse = CouleurnBrosse; }
                }


                // The diameter grows linearly with i, by up to 10 pixels over the run; defaults
                // (RadiusInt 0, SeedRadius 1, 3000 seeds) give 1 at i = 0 and 1 + 1500/300 = 6 at
                // i = 1500. Abs keeps a negative RadiusInt from producing a negative size.
                diametre = Math.Abs((RadiusInt / 10.0) + SeedRadius + i / (quantité / 10.0));


               

                // RatioSeed 0 would give a factor of 1 anyway; otherwise width and height split
                // 2·diametre, so 50 gives 1.5 times the diameter by 0.5 times.
                if (RatioSeed == 0)
                {
                    diametreSuppLargeur = diametre;
                    diametreSuppHauteur = diametre;
                }
                else
                {
                    diametreSuppLargeur = ratiograine * diametre;
                    diametreSuppHauteur = ratiograine_redressé * diametre;
                }

                RayonSuppLargeur = diametreSuppLargeur / 2.0; 
                RayonSuppHauteur = diametreSuppHauteur / 2.0;
                // With Radius 3, 3000 seeds and Freq 100, i = 1000 gives 1000^1.618 / 1000 ≈ 71.5
                // pixels. RadiusInt adds a flat pixel offset, so negative values put the early
                // seeds on the opposite side of the center.
                rayonn = RadiusInt + Math.Pow(i, Exposant) / (quantité / Radius);

                φ = dernièrePhase * i;

                // Sine drives x and cosine drives y, so seed 0 sits directly below the center at
                // distance RadiusInt (screen y grows downward), and each axis is scaled by its HV
                // factor.
                x1 = coefHV * rayonn * Math.Sin(φ) + x0;
                y1 = coefHV_et_VH_redressé * rayonn * Math.Cos(φ) + y0; 

                // The outline is drawn before the fill, so the fill covers the part of the black
                // stroke that lies inside the shape. All positions and sizes are truncated to int,
                // so a diameter under 1 gives a size of 0.
                if (SeedBord) 
                {
                    if (Squares)
                    {
                        granine.DrawRectangle(penn, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                    else
                    {
                        granine.DrawEllipse(penn, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                }

                // Seeds alternate brushes: even i uses CouleurnBrosse and odd i uses
                // CouleurnpBrosse.
                if (Swap_px_n_pr)
                {
                    Swap_px_n_pr = !Swap_px_n_pr;
                    if (Squares)
                    {
                        granine.FillRectangle(CouleurnBrosse, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                    else
                    {
                        granine.FillEllipse(CouleurnBrosse, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                }
                else
                {
                    Swap_px_n_pr = !Swap_px_n_pr;
                    if (Squares)
                    {
                        granine.FillRectangle(CouleurnpBrosse, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                    else
                    {
                        granine.FillEllipse(CouleurnpBrosse, (int)(x1 - RayonSuppLargeur), (int)(y1 - RayonSuppHauteur), ((int)(diametreSuppLargeur)), ((int)(diametreSuppHauteur)));
                    }
                }
            }

            // Releases the GDI+ brushes, pen and Graphics once every seed for this rectangle has
            // been drawn.
            CouleurnBrosse.Dispose();
            CouleurnpBrosse.Dispose();
            penn.Dispose();
            granine.Dispose();
        }
        /// <summary>
        /// Read once from the UI culture's English name when the type's static fields are
        /// initialized, which happens before StaticName is first read for the constructor; later
        /// culture changes in the process have no effect.
        /// </summary>
        public static string CICC = System.Globalization.CultureInfo.CurrentUICulture.EnglishName;
    }
}
