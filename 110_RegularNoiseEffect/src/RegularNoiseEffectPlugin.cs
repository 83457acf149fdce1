/*
 * Implements a Paint.NET effect that fills the selection with a blocky noise texture, coloured in
 * one of four modes. The property collection and config UI define ten settings and their labels,
 * which are localized by comparing the current UI culture's English name. OnSetRenderInfo copies
 * the chosen settings into fields and rebuilds a sine table and a noise table. OnRender then calls
 * Render for each rectangle. Render maps every pixel to a zoomed cell, gets a weighted noise value
 * for that cell through smoothnoise and noise2d, and turns that value into a colour. The tables
 * must be filled before rendering, because Render only reads them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System.Globalization;

namespace RegularNoiseEffect
{
    /// <summary>
    /// Links the host to the metadata class above and gives the short name shown in plugin
    /// listings.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RegularNoise")]
    public class RegularNoiseEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// The menu name is picked by an exact string match on CICC. Any culture other than the two
        /// listed gets the English text.
        /// </summary>
        public static string StaticName
        {
            get
            {   
                if (CICC == "French")
                    return "Texture de bruit régulier";
                else if (CICC == "Russian")
                    return "Фактура шума";
                else
                    return "Regular Texture Noise";
            }
        }

        public static Image StaticIcon
        {
            // Loads an embedded resource that is looked up relative to this type's namespace. Each
            // read of the property creates a new Bitmap.
            get { return new Bitmap(typeof(RegularNoiseEffectPlugin), "RegularNoise.png"); }
		}

		public static string SubmenuName
		{
			get { return "Texture"; }
		}

		/// <summary>
		/// EffectFlags.Configurable makes the host show the settings dialog built by
		/// OnCreateConfigUI before rendering.
		/// </summary>
		public RegularNoiseEffectPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable )
		{
        }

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
            Amount10
        }
        /// <summary>
        /// Member order gives the indexes 0 to 3 that Render switches on: gray, sine colour, RGB
        /// bytes and tangent colour.
        /// </summary>
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
            Amount7Option4
        }

        /// <summary>
        /// These fields hold the settings copied from the token in OnSetRenderInfo and read by
        /// Render. Amount7 holds the colour-mode index.
        /// </summary>
        private int Amount1;
        private int Amount2;
        private int Amount3;
        private int Amount4;
        private int Amount5;
        private bool Amount6;
        private byte Amount7;
        private bool Amount8;
        private int Amount9;
        private bool Amount10;

#region Liste des propriétés

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();

            // The three matrix weights are divided by 10 in Render, so the default 16 becomes a
            // weight of 1.6.
            props.Add(new Int32Property(PropertyNames.Amount1,  16, -100, 100));
            props.Add(new Int32Property(PropertyNames.Amount2, 8, -100, 100));
            props.Add(new Int32Property(PropertyNames.Amount3, 4, -100, 100));
            props.Add(new Int32Property(PropertyNames.Amount4, 50, -200, 200));
            // The zoom has a minimum of 1 because Render divides by it and takes remainders by it.
            props.Add(new Int32Property(PropertyNames.Amount5, 1, 1, 200));
            props.Add(new BooleanProperty(PropertyNames.Amount6, true));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount7Options>(PropertyNames.Amount7, Amount7Options.Amount7Option2, false));
            props.Add(new BooleanProperty(PropertyNames.Amount8, true));
            props.Add(new Int32Property(PropertyNames.Amount9, 180, 0, 360));
            props.Add(new BooleanProperty(PropertyNames.Amount10, false));

			List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // When the link box (Amount6) is ticked, the side and centre weights are locked,
            // because Render derives them from the corner weight.
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount2, PropertyNames.Amount6, false));
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount3, PropertyNames.Amount6, false));
            // The angle is locked in RGB mode, because DoubleToColorRGB does not use ang.
            propRules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.Amount9, PropertyNames.Amount7, Amount7Options.Amount7Option3, false));
            return new PropertyCollection(props, propRules);
		}
        #endregion

        //The ConfigUI defines what the user interface (UI) of the dialog box will be
        //This will be the settings dialog window
        #region ConfigUI
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);

            // Blanking the checkbox display names leaves only the Description text shown beside
            // each box.
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);

            // The control for the choice list is fetched once, before the language branch, so that
            // every branch can relabel the four options.
            PropertyControlInfo Amount7Control = configUI.FindControlForPropertyName(PropertyNames.Amount7);

            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Coins de la matrice");
                configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Côtés  de la matrice");
                configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Centre  de la matrice");
                configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Facteur de bruit");
                configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Zoom");
                configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Matrice liée (première valeur)");
                configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Mode Couleur");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "Gris");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "Couleur 1 (sinus)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "Couleur 2 (RVB)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "Couleur 3 (tang)");
                configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Centré");
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Angle");
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Grille (zoom>1 couleur primaire)");
            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Углы матрицы");
                configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Стороны матрицы");
                configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Центр матрицы");
                configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Коэффициент шума");
                configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Масштаб");
                configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Связанная матрица (первый слайдер)");
                configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Цветовой режим");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "Оттенки серого");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "Цвет 1 (синус)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "Цвет 2 (RGB)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "Цвет 3 (тангенс)");
                configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "По центру");
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Угол");
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Сетка (масштаб>1 - основной цвет)");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Matrix Corners");
                configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Matrix Sides");
                configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Matrix Center");
                configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Noise Factor");
                configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Zoom");
                configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Matrix Linked (first slider)");
                configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Color Mode");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "Gray");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "Color 1 (sinus)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "Color 2 (RGB)");
                Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "Color 3 (tang)");
                configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Centered");
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Angle");
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Grid (zoom>1 primarycolor)");
            }

            return configUI;
		}
		#endregion

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            //get the values
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            // The choice value is the enum, so the double cast yields its index 0 to 3.
            Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount10).Value;

            // Builds sin(angle) for every whole degree from 0 to 360, rounded to 5 places, so that
            // Render can use the angle setting directly as an index.
            for (int angle = 0; angle < 361; angle++)
            {
                tsin[angle] = Math.Round(Math.Sin(angle * radPI), 5, MidpointRounding.AwayFromZero);
            }
            // Fills indexes 0 to nb with hash values. The int arithmetic wraps, the mask keeps 31
            // non-negative bits, and dividing by 2^30 gives a value in [0, 2), so each entry lies
            // in (-1, 1]. For example, x = 0 gives 1376312589 / 1073741824 ≈ 1.28179, which stores
            // -0.28179.
            for (int x = 0; x <= nb; x++)
            {
                tnz[x] = Math.Round(1 - ((((x << 13) ^ x) * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0, 5, MidpointRounding.AwayFromZero);
            }

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        //This will customize a couple more things in the dialog window
        //Lets add a Help Content type, Title of the help, and help Text
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Sets the help text as plain text, then a window title and help text that match the
            // CICC language.
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            if (CICC == "French")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Texture de bruit régulier";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Texture de bruit régulier v1.2\nCopyright ©2017 MelraRio (Sam Sample)\nTous droits réservés.Certains pixels bruyants pourraient polluer le canevas,\nmalgré les efforts pour résoudre ce problème.\nRelancer l'effet pour les faire disparaître...\n...si vous êtes chanceux !";
            }
            else if (CICC == "Russian")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Фактура шума";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Фактура шума v1.2\nCopyright ©MelraRio (Sam Sample), 2017\nВсе права защищены.\n\n\nНекоторые пиксели шума могут загрязнить холст,\nнесмотря на усилия в решении этой проблемы.\nЗапустите эффект вновь, чтобы заставить их исчезнуть...\n...если вам повезет!";
            }
            else
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Regular Textured Noise";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Regular noise texture v1.2\nCopyright ©2017 MelraRio (Sam Sample)\nAll rights reserved.\n\n\nSome noisy pixels could pollute the canvas,\ndespite the effort to solve this problem.\nRun again effect to make them disappear...\n...if you are lucky!";
            }
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// A static initializer sets this before the constructor's base call reads StaticName. It
        /// is compared only by exact equality.
        /// </summary>
        public static string CICC = System.Globalization.CultureInfo.CurrentUICulture.EnglishName;

#region Rendering
        /// <summary>
        /// tsin is indexed by whole degrees from 0 to 360. tnz holds nb + 1 noise values. The three
        /// PI constants are rounded to 5 places.
        /// </summary>
        private double[] tsin = new double[361];
        private double[] tnz = new double[3001];
        private double fullPI = Math.Round(Math.PI, 5, MidpointRounding.AwayFromZero);
        private double radPI = Math.Round(Math.PI / 180.0, 5, MidpointRounding.AwayFromZero); //convert from degrees to radians
        private double halfPI = Math.Round(Math.PI / 2.0, 5, MidpointRounding.AwayFromZero);
        /// <summary>
        /// k1 to k3 and ang are recomputed by each Render call from the current settings and then
        /// read by smoothnoise and the colour helpers.
        /// </summary>
        private double k1, k2, k3;
        private const int nb = 3000;

        private double ang;
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Handles only the slice of rectangles from startIndex to startIndex + length that the
            // host assigns to this call.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The centre (mx, my) of the selection bounds is the origin for the Centered option.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            double mx = (((selection.Right - selection.Left) / 2.0) + selection.Left),
                   my = (((selection.Bottom - selection.Top) / 2.0) + selection.Top);
            ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
            // Amount52 is the inverse zoom, used to map pixels to cells. With Amount6 set, the
            // side and centre weights become half and a quarter of the corner weight: 16 gives k1
            // = 1.6, k2 = 0.8 and k3 = 0.4.
            double Amount52 = 1.0 / Amount5; 
            k1 = Amount1 / 10.0;
            k2 = Amount2 / 10.0;
            if (Amount6) k2 = k1 / 2.0;
            k3 = Amount3 / 10.0;
            if (Amount6) k3 = k1 / 4.0;
            // ang is the sine of the angle setting. It shifts the gray level and the phase of the
            // sine and tangent modes.
            ang = tsin[Amount9];

            int absmx,
                absmy,
                xmax,
                ymoms1;
            double wsn = 9.9999999e+7;

            for (int y = rect.Top; y < rect.Bottom; y++) //we are doing a Region of Interest (ROI), and it's not necessarily the whole image
            {
                ColorBgra CurrentPixel;
                double xc = my;
                // The cell row is |trunc((y + 0.5 - my) / zoom)| when centred. Truncation toward
                // zero mirrors the rows around the centre. With zoom 4 and my = 100, both y = 103
                // and y = 96 give cell 0, and y = 105 gives cell 1.
                absmy = Math.Abs((int)(Amount52 * (y + 0.5 - ((Amount8 == true) ? xc : 0))));
                // Past the centre, the origin moves back one pixel before the grid remainder is
                // taken, which shifts the grid phase below the centre line. Without centring, xc
                // is not used.
                if (y > my)
                    xc -= 1;
                // The remainder can be negative above or left of the centre, but only a zero test
                // is made on it, so grid lines appear on both sides.
                ymoms1 = (int)(y - ((Amount8 == true) ? xc : 0)) % Amount5;
                // Cancellation is checked once per row, not once per pixel.
                if (IsCancelRequested) return; //so if we need to stop rendering (canceled by user), then stop
                for (int x = rect.Left; x < rect.Right; x++) //same here, x goes from ROI start to ROI end
                {
                    // Starting from the source pixel means gray mode keeps the source alpha. The
                    // other modes replace the whole pixel through FromBgr.
                    CurrentPixel = src[x, y];
                    double xx = mx;
                    absmx = Math.Abs((int)(Amount52 * (x + 0.5 - ((Amount8 == true) ? xx : 0))));
                    if (x > mx)
                        xx -= 1;
                    xmax = (int)(x - ((Amount8 == true) ? xx : 0)) % Amount5;
                    // Every pixel in the same cell gets the same noise value, which produces the
                    // blocky zoomed look.
                    wsn = smoothnoise(absmx, absmy);

                    // The grid needs zoom above 1, because with zoom 1 every remainder is 0 and
                    // every pixel would take the primary colour.
                    if (Amount10 == true && Amount5 > 1)
                    {
                        // A pixel lies on a grid line when either its row or its column remainder
                        // is 0.
                        if (ymoms1 == 0 || xmax == 0)
                        {
                            CurrentPixel = PrimaryColor;
                        }
                        else
                        {
                            switch (Amount7)
                            {
                                // Gray level 128 + 64 × (ang + noise). For example, angle 180 (ang
                                // = 0) with zero noise gives 128.
                                case 0: byte tAmountc = (byte)(128.0 + 64.0 * (ang + wsn));
                                    CurrentPixel.R = CurrentPixel.G = CurrentPixel.B = tAmountc;
                                    break;
                                case 1: CurrentPixel = DoubleToColorSin(wsn);
                                    break;
                                case 2: CurrentPixel = DoubleToColorRGB(wsn);
                                    break;
                                case 3: CurrentPixel = DoubleToColorTan(wsn);
                                    break;
                            }
                        }
                    } 
                    else
                    {
                        // The colour choice is the same as in the grid branch, for pixels when no
                        // grid is drawn.
                        switch (Amount7)
                        {
                            case 0:
                                byte tAmount7 = (byte)(128.0 + 64.0 * (ang + wsn));
                                CurrentPixel.R = CurrentPixel.G = CurrentPixel.B = tAmount7;
                                break;
                            case 1: CurrentPixel = DoubleToColorSin(wsn);
                                break;
                            case 2: CurrentPixel = DoubleToColorRGB(wsn);
                                break;
                            case 3: CurrentPixel = DoubleToColorTan(wsn);
                                break;
                        }
                    }
                    dst[x, y] = CurrentPixel;
                }
            }
        } //End render

        /// <summary>
        /// Weighted sum of three neighbouring cells, each divided by its matrix weight. A weight of
        /// 0 leaves that term out, and a negative weight flips that term's sign.
        /// </summary>
        private double smoothnoise(int x, int y)
        {
            // With the linked defaults (k1 = 1.6, k2 = 0.8, k3 = 0.4), the sum is (2.5·n1 + 5·n2 +
            // 2.5·n3) × 256. Because each n lies in (-1, 1], the result stays within about ±2560.
            double b = k1 == 0 ? 0 : (noise2d(x - 1, y - 1) * 4.0) / k1;
            double a = k2 == 0 ? 0 : (noise2d(x - 1, y) * 4.0) / k2;
            double c = k3 == 0 ? 0 : noise2d(x, y) / k3;
            return (b + a + c) * 256.0;
        }

        private double noise2d(int x, int y)
        {
            // Folds the cell into a table index: |x + y × Amount4| mod 3000. For example, x = 2, y
            // = 3 and Amount4 = 50 give tnz[152]. Abs lets the -1 neighbours of cell 0 and
            // negative noise factors still produce a valid index.
            int n = Math.Abs(x + y * Amount4) % nb;
            return tnz[n];
        }

        //sin functions :
        // 1 cos(x)=sin(x+pi/2)
        // 2 sin(x+pi)=-sin(x) 
        private ColorBgra DoubleToColorSin(double w)
        {
            int B,G;
            // Treats the noise as degrees added to ang, then rounds to 3 places. Red gets sin f,
            // green gets cos f and blue gets -sin f, so red and blue mirror around 128. For
            // example, f = 0 gives red 128, green 255 and blue 128.
            double f = Math.Round(ang + w * radPI, 3, MidpointRounding.AwayFromZero);
            B = (int)(128.0 + 127.0 * Math.Sin(f));
            G = (int)(128.0 + 127.0 * Math.Sin(halfPI + f));
            return ColorBgra.FromBgr(Int32Util.ClampToByte((int)(128.0 + 127.0 * Math.Sin(fullPI + f))), Int32Util.ClampToByte(G), Int32Util.ClampToByte(B));
        }

        private ColorBgra DoubleToColorRGB(double t)
        {
            // Scales the noise by 65536 and takes its low three bytes as blue, green and red.
            // Masking keeps each value in 0 to 255 even for negative input. For example, t = 1.5
            // gives z = 0x018000, which is red 1, green 128 and blue 0.
            int z = (int)(t * 65536);
            int r = (z & 0xff0000) >> 16;
            int g = (z & 0x00ff00) >> 8;
            return ColorBgra.FromBgr(Int32Util.ClampToByte(z & 0x0000ff), Int32Util.ClampToByte(g), Int32Util.ClampToByte(r));
        }

        private ColorBgra DoubleToColorTan(double w)
        {
            int B, G;
            // The phase is built as in the sine mode, but tan is used. Red gets tan f, green gets
            // -cot f and blue gets about tan f, with ClampToByte limiting large values. At f = 0
            // the rounded halfPI lies just past π/2, so green becomes a large negative value and
            // clamps to 0.
            double f = Math.Round(ang + w * radPI, 3, MidpointRounding.AwayFromZero);
            B = (int)(128.0 + 127.0 * Math.Tan(f));
            G = (int)(128.0 + 127.0 * Math.Tan(f + halfPI));
            return ColorBgra.FromBgr(Int32Util.ClampToByte((int)(128.0 + 127.0 * Math.Tan(f + fullPI))), Int32Util.ClampToByte(G), Int32Util.ClampToByte(B));
        }
#endregion
    }


}
