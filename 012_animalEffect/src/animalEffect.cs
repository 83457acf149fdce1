/*
 * Renders a procedural texture as a Paint.NET property-based effect: each pixel's red, green and
 * blue are computed from its position, and only the source alpha is kept.
 * OnCreatePropertyCollection defines the thirteen settings, OnCreateConfigUI labels them,
 * OnSetRenderInfo copies the chosen values into the Amount fields, and OnRender hands each
 * rectangle to Render. Render derives the shared fields (pax, pay, pat, distortion, variation,
 * moire, wave, ang, K) from those Amount fields, then calls calc per channel, which steps two
 * coupled values through UV. The helpers h, f, g and diff read those shared fields, so their
 * results depend on Render having set them first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using PaintDotNet.SystemLayer;

namespace animalEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // Indexing [0] needs the assembly to carry this attribute; if it is absent, the
                // empty array makes the getter throw.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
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

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Animal")]
    public class animalEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Animal";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource named relative to this type's namespace, and builds a
                // new Bitmap on every access.
                return new Bitmap(typeof(animalEffectPlugin), "animal.png");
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
        /// A rounded pi used only inside the sine terms of diff and UV, while Render converts
        /// degrees with Math.PI.
        /// </summary>
        public const double PI = 3.141592654;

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
            Amount13
        }

        /// <summary>
        /// The declaration order gives indices 0 to 3, which OnSetRenderInfo stores in Amount3 and
        /// which diff and Render test as plain numbers.
        /// </summary>
        public enum Amount3Options
        {
            Amount3Option1,
            Amount3Option2,
            Amount3Option3,
            Amount3Option4,
        }

		int Amount1 = 50;
		int Amount2 = 50;
        byte Amount3;
		int Amount4 = 50;
		int Amount5 = 6;
		int Amount6 = 90;
		double Amount7;
		int Amount8 = 200;
		int Amount9 = 500;
		int Amount10 = 1;
        double Amount11;
        double Amount12 = 1;
        double Amount13 = 2;

        /// <summary>
        /// Working values that Render recomputes from the Amount fields before every rectangle and
        /// that the helper methods read.
        /// </summary>
        double pax, pay, pat, distortion, variation, moire, wave, ang, K;

        public animalEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }
	 
		protected override PropertyCollection OnCreatePropertyCollection()
        {
			List<Property> props = new List<Property>();
            
            // A minimum of 1 keeps scale, and so the pixel spacing pax and pay, above zero.
            props.Add(new Int32Property(PropertyNames.Amount1, 50, 1, 10000));
			// Percentage of scale given to horizontal spacing; the rest goes to vertical, so 0 or
			// 100 collapses one axis to a single value.
			props.Add(new Int32Property(PropertyNames.Amount2, 50, 0, 100));
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3,Amount3Options.Amount3Option1,false));
			// A minimum of 1 keeps the division 128.0 / Jjj in Render from dividing by zero.
			props.Add(new Int32Property(PropertyNames.Amount4, 50, 1, 500));
			// The range 0 to 20 matches the 21 entries of the amounts table in Render, which this
			// value indexes.
			props.Add(new Int32Property(PropertyNames.Amount5, 6, 0, 20));
			props.Add(new Int32Property(PropertyNames.Amount6, 90, -100, 100));
			props.Add(new DoubleProperty(PropertyNames.Amount7, 0, -180, 180));
			props.Add(new Int32Property(PropertyNames.Amount8, 200, 0, 2000));
			props.Add(new Int32Property(PropertyNames.Amount9, 500, 0, 2000));
			props.Add(new Int32Property(PropertyNames.Amount10, 1, 0, 20));
			props.Add(new DoubleProperty(PropertyNames.Amount11, 0, -5, 5));
			props.Add(new DoubleProperty(PropertyNames.Amount12, 1, -5, 5));
			props.Add(new DoubleProperty(PropertyNames.Amount13, 2, -5, 5));
            return new PropertyCollection(props);
        }
	 

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Steps");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Ratio Horizontal/Vertical");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Calcul mode");
            // The labels must follow the enum order, because that order is the numeric mode code
            // used in diff and Render.
            PropertyControlInfo amount3Control = configUI.FindControlForPropertyName(PropertyNames.Amount3);
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option1, "Normal");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option2, "Sinus");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option3, "Difference");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option4, "Black & White");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Frequency");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Distortion");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Variation");
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Angle");
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, 3);
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Moire");
			configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Wave");
			configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Cycles");
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Red");
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.UpDownIncrement, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderSmallChange, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DecimalPlaces, 3);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Green");
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrement, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChange, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DecimalPlaces, 3);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "Blue");
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.UpDownIncrement, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderSmallChange, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DecimalPlaces, 3);
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
			Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			// The enum value is cast to its index (0 to 3) and stored as a byte, so later tests
			// compare numbers, not enum members.
			Amount3 = (byte)((int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value);
			Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
			Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
			Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
			Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
	     	Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
			Amount10 = newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
			Amount11 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount11).Value;
			Amount12 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount12).Value;
			Amount13 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount13).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Animal texture (flesh, skin, cells?)";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Animal v2,1\nCopyright ©2017 by Sample Author\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns at once; otherwise each rectangle in the slice [startIndex,
            // startIndex + length) is rendered in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
			{
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// A damped coupling term: with distortion 5, K 0.2, u 1 and v 2 it gives 5*1*2/(1+1+0.2) ≈
        /// 4.545.
        /// </summary>
        double h(double u, double v)
        {
            return distortion * u * v / (1 + u + K * u * u);
        }

        /// <summary>
        /// Rate of change for the first value in UV: variation minus u minus the coupling h.
        /// </summary>
        double f(double u, double v)
        {
            return variation - u - h(u, v);
        }

        /// <summary>
        /// Rate of change for the second value in UV: wave times (moire - v) minus the same
        /// coupling h.
        /// </summary>
        double g(double u, double v)
        {
            return wave * (moire - v) - h(u, v);
        }
        /// <summary>
        /// Extra forcing term whose formula depends on the calculation mode; a distortion of zero
        /// returns 0 before any mode is tested.
        /// </summary>
        double diff(double x, double y)
        {
            if (distortion == 0)
            {
                return 0;
            }
            // Normal (0) and Black & White (3) share this polynomial; the two modes differ only in
            // how Render turns the result into colour.
            if (Amount3 == 0 || Amount3 == 3)
            {
                return distortion * x * y * (1 - x / distortion);
            }
            else if (Amount3 == 1)
            {
                return distortion * (1 + Math.Sin(ang + PI * x) + Math.Sin(ang + PI * y));
            }
            else
            {
                return distortion * Math.Abs(x * x - y * y);
            }    
        }
        /// <summary>
        /// Steps two coupled values forward over time t in steps of size pat, then adds one partial
        /// step for the remainder and returns the sum of both.
        /// </summary>
        double UV(double t, double x, double y)
        {
            double uk, vk, x2, y2;
            x2 = x * x;
            y2 = y * y;
            // Both values start from the same sine product of the point's coordinates, shifted by
            // the angle ang.
            uk = 1 + Math.Sin(ang + PI * x) * Math.Sin(ang + PI * y);
            vk = 1 + Math.Sin(ang + PI * x) * Math.Sin(ang + PI * y);
            // Number of whole steps: for t = 3.5 and pat = 7, t0 is 0 and only the partial step
            // runs; for t = 7, t0 is 1 and the remainder is 0. A negative t gives a negative t0,
            // so the loop is skipped and the remainder t - t0*pat is positive (t = -3.5 gives t0 =
            // -1 and remainder 3.5).
            int t0 = (int)Math.Floor(t / pat);
            for (int i = 1; i <= t0; i++)
            {
                // The vk update that follows already sees the new uk, because the two updates run
                // in sequence rather than together.
                uk += pat * (moire * f(uk, vk) + diff(uk, x2) + diff(uk, y2));
                vk += pat * (moire * g(uk, vk) + diff(vk, x2) + diff(vk, y2));
            }
            // The final partial step uses the remainder t - t0*pat, which lies in [0, pat) for a
            // positive pat.
            double z= uk + (t - t0 * pat) * (moire * f(uk, vk) + diff(uk, x2) + diff(uk, y2));
            z += vk + (t - t0 * pat) * (moire * g(uk, vk) + diff(vk, x2) + diff(vk, y2));
            return z;
        }

        double calc(double i, double x, double y)
        {
            double rc = 0.333333 * UV(0.5 * i * pat, x, y);
            // The C# % keeps the sign, so the result lies strictly between -256 and 256 and can be
            // negative.
            return rc % 256;
        }

        /// <summary>
        /// Inside this method h is the local selection height and hides the method h; the helper is
        /// reached only through f and g.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
		// A lookup table from the Distortion slider (0 to 20) to a distortion factor, so each
		// slider step jumps to a much larger value.
		double[] amounts = new double[21];
		amounts[00] = 0.00001;
		amounts[01] = 0.001;
		amounts[02] = 0.1;
		amounts[03] = 0.5;
		amounts[04] = 0.75;
		amounts[05] = 1;
		amounts[06] = 5;
		amounts[07] = 15;
		amounts[08] = 25;
		amounts[09] = 100;
		amounts[10] = 250;
		amounts[11] = 1000;
		amounts[12] = 2500;
		amounts[13] = 5000;
		amounts[14] = 10000;
		amounts[15] = 20000;
		amounts[16] = 50000;
		amounts[17] = 100000;
		amounts[18] = 1000000;
		amounts[19] = 10000000;
		amounts[20] = 100000000;
			
			// With the default Steps of 50 and ratio of 50, scale is 0.05 and pax and pay are each
			// 0.025.
			double scale = Amount1 / 1000.0;
			pax = scale*(Amount2/ 100.0);
			pay = scale - pax;
			// Wave feeds both the step size and the wave factor: the default 500 gives pat = 7 and
			// wave = 50.
			pat = 2 + (Amount9 / 100.0);
			distortion = amounts[Amount5];
			variation = Amount6;
			ang = Amount7 * Math.PI / 180.0;
			moire = Amount8 / 100.0;
			wave = Amount9 / 10.0;
			K = 0.2;
			double Jjj = Amount4;
			// The channel value works out as 128 + 128*calc/Jjj; with Frequency 50 and calc 10, ff
			// is 2.56 and R = 2.56*60 = 153.6, stored as 153.
			double ff = 128.0 / Jjj;
            double R, G, B;
			// Width and height come from the selection's bounding box, so u and v are measured
			// from half its height and width.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            double w = selection.Right - selection.Left;
            double h = selection.Bottom - selection.Top;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                double u = (pay * (y - h / 2));
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    double v = pax * (x - w / 2);
                    R = 0;
                    G = 0;
                    B = 0;
                    // The pixel starts as the source colour, so alpha passes through unchanged
                    // while R, G and B are replaced below.
                    ColorBgra c = src[x, y];
					if (Amount3 == 3)
					{
						// In Black & White mode B serves only to hold the mean of the three colour
						// factors, which sets a single time scale for one grey value.
						B = (Amount11 + Amount12 + Amount13)/ 3;
                	    for (int i = 0; i <= Amount10; ++i)
                    	{
                        // x and y are passed swapped here: the horizontal coordinate v goes in as
                        // UV's x and the vertical u as its y.
                        R = ff * (Jjj + calc(i * B, v, u ));
                    	}
                    c.R = (byte)R;
                    c.G = (byte)R;
                    c.B = (byte)R;

					}
					else
					{
                	    // Each channel uses its own factor as a time multiplier, so different Red,
                	    // Green and Blue settings sample the same system at different times; with
                	    // Cycles 0 the loop runs once with i = 0.
                	    for (int i = 0; i <= Amount10; ++i)
                    	{
                        R = ff * (Jjj + calc(i * Amount11, v, u));
                        G = ff * (Jjj + calc(i * Amount12, v, u));
                        B = ff * (Jjj + calc(i * Amount13, v, u));
                    	}
					c.R=(byte)R;
                    c.G=(byte)G;
                    c.B=(byte)B;

					}
                    // The modified copy is written to the destination, so the source surface is
                    // never changed.
                    dst[x, y] = c;
                }
            }
        }
	}
}
