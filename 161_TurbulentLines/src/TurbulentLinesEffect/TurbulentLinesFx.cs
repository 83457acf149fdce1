/*
 * Renders bands across the selection, blended between two colors, with each band's edges shifted
 * by fractal value noise. OnCreatePropertyCollection defines the settings and OnCreateConfigUI
 * labels them in German or English. OnSetRenderInfo copies the chosen values into fields,
 * converting the angle to radians, and fills the shared 128×128 noise grid on the first call or
 * when the reseed count changes. OnRender hands each rectangle to RenderRI. Per pixel, RenderRI
 * adds a turbulence offset to the pixel's position across the bands, maps the sum through the
 * chosen wave to an intensity from 0 to 1, and blends by it.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;



namespace TurbulentLinesEffect
{
	public sealed partial class TurbulentLinesFx : PropertyBasedEffect
	{
		public const string PLUGIN_HOME_LINK = "http://forums.plugins.example/viewforum.php?title=Paint.NET Tools";
		public const string PLUGIN_FRIENDLY_NAME = "Turbulent Lines";
		public const string PLUGIN_FRIENDLY_VERSION = "v1.1";
		private static bool PLUGIN_DEBUG = true;
		/// <summary>
		/// Read once when the type is initialized; German text is chosen only when this equals
		/// "German" exactly, so a culture whose English name carries a region, such as "German
		/// (Germany)", gets English.
		/// </summary>
		public static string CICC = System.Globalization.CultureInfo.CurrentUICulture.EnglishName;
		
		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void OutputDebugStringW([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.String lpOutputString);
		public static void Debug(string message)
		{
			if (PLUGIN_DEBUG)
			{
				OutputDebugStringW(message);
			}
		}
		
		/// <summary>
		/// RenderRI maps each value to the method of the same name and falls back to
		/// FirstHalfSineWave for any other number.
		/// </summary>
		public enum LineTransitionChoiceList
		{
			FirstHalfSineWave,
			TriangleWave,
			SineWave,
			SawToothWave,
			SquareWave
		}
		
		
		public static string StaticName
		{
			get { 
				if (CICC == "German") {
					return "Turbulente Linien"; 
				} else {
		                    return PLUGIN_FRIENDLY_NAME; 
		                }
			}
		}

		public static Bitmap StaticImage
		{
			get { return TurbulentLines.Resource.EffectMenuBitmap; }
		}
		

		public static string StaticSubMenuName
		{
			get { return SubmenuNames.Render; }
		}
		
		double ltTurbulenceAmplitude            = 2;
		double ltTurbulencePeriod               = 32;
		
		/// <summary>
		/// SmoothNoise wraps coordinates modulo this size, so the coarsest octave of turbulence
		/// repeats every 128 × period pixels.
		/// </summary>
		const int noiseWH = 128;
		double[,] noise = new double[noiseWH, noiseWH];
		/// <summary>
		/// Created once per instance and never reseeded, so each GenerateNoise call draws fresh
		/// values and a reseed click gives a new pattern.
		/// </summary>
		System.Random random = new System.Random();
		
		/// <summary>
		/// Set by OnCreateConfigUI so that the next OnSetRenderInfo stores the info button's count
		/// without opening the web page.
		/// </summary>
		bool resetButtons = false;
		bool ltInit = false;
		int ltDistance;
		double ltAngle;
		int ltLineTransitionChoice;
		bool ltLineTransitionInvert;
		/// <summary>
		/// Last seen click counts of the two increment buttons; a differing token value means a
		/// click.
		/// </summary>
		byte ltReseed;
		ColorBgra ltForegroundColor;
		ColorBgra ltBackgroundColor;
		bool ltAlphaBackground;
		byte ltInfoButton;
		
		public TurbulentLinesFx()
			: base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)


		{
		}

		/// <summary>
		/// Forces full alpha and packs the color into the integer form held by the color-wheel
		/// properties, whose range is 0 to 0xffffff; OnSetRenderInfo unpacks it with
		/// FromOpaqueInt32.
		/// </summary>
		int ColorWheelBgra(ColorBgra bgra)
		{
		      bgra.A = 255;
		      return ColorBgra.ToOpaqueInt32(bgra);
		}
		
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			Debug("Turbulent Lines: OnCreatePropertyCollection()");

			List<Property> props = new List<Property>();

			// Pixels per wave period; RenderRI divides by this, and the minimum of 1 keeps that
			// division away from zero.
			props.Add(new Int32Property(PropertyNames.LineDistance, 50, 1, 1000));
			props.Add(new DoubleProperty(PropertyNames.LineAngle, 0, -180, 180));
			props.Add(StaticListChoiceProperty.CreateForEnum<LineTransitionChoiceList>(PropertyNames.LineTransitionChoice, LineTransitionChoiceList.FirstHalfSineWave, false));
			props.Add(new BooleanProperty(PropertyNames.LineTransitionInvert, false));
			// Amplitude scales the turbulence offset in band periods; period is the pixel size of
			// the coarsest noise octave, and its minimum of 1 makes Turbulence run at least one
			// octave.
			props.Add(new DoubleProperty(PropertyNames.TurbulenceAmplitude, 1, 0, 100));
			props.Add(new DoubleProperty(PropertyNames.TurbulencePeriod, 64, 1, 1000));
			// Increment-button values are click counts from 0 to 255, cast to byte when read.
			props.Add(new Int32Property(PropertyNames.ReseedButton, 0, 0, 255));
			props.Add(new Int32Property(PropertyNames.ForegroundColor, ColorWheelBgra(EnvironmentParameters.PrimaryColor), 0, 0xffffff));
			props.Add(new Int32Property(PropertyNames.BackgroundColor, ColorWheelBgra(EnvironmentParameters.SecondaryColor), 0, 0xffffff));
			props.Add(new BooleanProperty(PropertyNames.AlphaBackground, false));
			props.Add(new Int32Property(PropertyNames.InfoButton, 0, 0, 255));
	
		       return new PropertyCollection(props);
		}

		


		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
		      Debug("Turbulent Lines: OnCreateConfigUI()");

			ControlInfo configUI = CreateDefaultConfigUI(props);
		      Surface sfc   = this.EnvironmentParameters.SourceSurface;
			Bitmap maskBmp = sfc.CreateAliasedBitmap();
		      ImageResource ir = ImageResource.FromImage(maskBmp);

		      configUI.SetPropertyControlType(PropertyNames.ReseedButton, PropertyControlType.IncrementButton);
		      configUI.SetPropertyControlType(PropertyNames.InfoButton, PropertyControlType.IncrementButton);

			// The German branch sets no labels for the transition choice or its invert checkbox,
			// which keep their default text there.
			if (CICC == "German") {
						configUI.SetPropertyControlValue(PropertyNames.LineDistance, ControlInfoPropertyNames.DisplayName, "Linienabstand");
						configUI.SetPropertyControlValue(PropertyNames.LineAngle, ControlInfoPropertyNames.DisplayName, "Linienwinkel");
						configUI.SetPropertyControlValue(PropertyNames.TurbulenceAmplitude, ControlInfoPropertyNames.DisplayName, "Turbulenzamplitude");
						configUI.SetPropertyControlValue(PropertyNames.TurbulencePeriod, ControlInfoPropertyNames.DisplayName, "Turbulenzperiode");

						configUI.SetPropertyControlValue(PropertyNames.ReseedButton, ControlInfoPropertyNames.DisplayName, "Turbulenz Muster");
						configUI.SetPropertyControlValue(PropertyNames.ReseedButton, ControlInfoPropertyNames.ButtonText, "Neu mischen");
						configUI.SetPropertyControlValue(PropertyNames.ForegroundColor, ControlInfoPropertyNames.DisplayName, "Primäre Farbe");
						configUI.SetPropertyControlValue(PropertyNames.BackgroundColor, ControlInfoPropertyNames.DisplayName, "Sekundäre Farbe");
						configUI.SetPropertyControlValue(PropertyNames.AlphaBackground, ControlInfoPropertyNames.Description, "Setze Transparenz statt sekundärer Farbe");
						
						configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.DisplayName, "Informationen zum Effekt");
						configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.ButtonText, "Gehe zu '" + PLUGIN_FRIENDLY_NAME + "' im Web");
						configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.Description, "Installierte Version ist " + PLUGIN_FRIENDLY_NAME + " " + PLUGIN_FRIENDLY_VERSION);
			} else {
						configUI.SetPropertyControlValue(PropertyNames.LineDistance, ControlInfoPropertyNames.DisplayName, "Line distance");
						configUI.SetPropertyControlValue(PropertyNames.LineAngle, ControlInfoPropertyNames.DisplayName, "Line angle");
			configUI.SetPropertyControlValue(PropertyNames.LineTransitionChoice, ControlInfoPropertyNames.DisplayName, "Transition between lines");
			PropertyControlInfo ltChoice = configUI.FindControlForPropertyName(PropertyNames.LineTransitionChoice);
						ltChoice.SetValueDisplayName(LineTransitionChoiceList.FirstHalfSineWave, "First half of a sine wave");
						ltChoice.SetValueDisplayName(LineTransitionChoiceList.TriangleWave, "Triangle wave");
						ltChoice.SetValueDisplayName(LineTransitionChoiceList.SineWave, "Sine wave");
						ltChoice.SetValueDisplayName(LineTransitionChoiceList.SawToothWave, "Sawtooth wave");
						ltChoice.SetValueDisplayName(LineTransitionChoiceList.SquareWave, "Square wave");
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
						configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.Description, "Installed version is " + PLUGIN_FRIENDLY_NAME + " " + PLUGIN_FRIENDLY_VERSION);
			}
			
		      configUI.SetPropertyControlValue(PropertyNames.LineDistance, ControlInfoPropertyNames.ShowUpDownControl, true);
			configUI.SetPropertyControlType(PropertyNames.LineAngle, PropertyControlType.AngleChooser);
			// An empty display name leaves only the description beside the checkbox.
			configUI.SetPropertyControlValue(PropertyNames.LineTransitionInvert, ControlInfoPropertyNames.DisplayName, string.Empty);
		     	configUI.SetPropertyControlValue(PropertyNames.TurbulenceAmplitude, ControlInfoPropertyNames.ShowUpDownControl, true);
			configUI.SetPropertyControlValue(PropertyNames.TurbulencePeriod, ControlInfoPropertyNames.ShowUpDownControl, true);
		      configUI.SetPropertyControlType(PropertyNames.ForegroundColor, PropertyControlType.ColorWheel);
		      configUI.SetPropertyControlType(PropertyNames.BackgroundColor, PropertyControlType.ColorWheel);
		      configUI.SetPropertyControlValue(PropertyNames.AlphaBackground, ControlInfoPropertyNames.DisplayName, string.Empty);

													  
			// Makes the next OnSetRenderInfo skip the info click test while still storing the
			// count, so the count the token holds then does not open the page.
			resetButtons = true;

			return configUI;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Debug("Turbulent Lines: OnSetRenderInfo()");

		      ltDistance			= newToken.GetProperty<Int32Property>(PropertyNames.LineDistance).Value;
		      ltAngle				= newToken.GetProperty<DoubleProperty>(PropertyNames.LineAngle).Value * Math.PI / 180;
		      ltLineTransitionChoice	= (int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.LineTransitionChoice).Value;
		      ltLineTransitionInvert	= newToken.GetProperty<BooleanProperty>(PropertyNames.LineTransitionInvert).Value;
		      ltTurbulenceAmplitude	= newToken.GetProperty<DoubleProperty>(PropertyNames.TurbulenceAmplitude).Value;
		      ltTurbulencePeriod		= newToken.GetProperty<DoubleProperty>(PropertyNames.TurbulencePeriod).Value;
		      ltForegroundColor		= ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.ForegroundColor).Value);
		      ltBackgroundColor           = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.BackgroundColor).Value);
		      ltAlphaBackground           = newToken.GetProperty<BooleanProperty>(PropertyNames.AlphaBackground).Value;

			// A changed count clears ltInit so the noise is rebuilt below; ltReseed starts at 0
			// like the property default, so the first call relies on ltInit starting false.
			byte reseed = (byte)newToken.GetProperty<Int32Property>(PropertyNames.ReseedButton).Value;
			  if (ltReseed != reseed) {
				ltReseed = reseed;   
				ltInit = false;
			}
			if (!ltInit){
			    Debug("Turbulent Lines: Clicked reseed " + ltReseed + " times");
				GenerateNoise();
				ltInit = true;
			}
			
			// A failed launch throws Win32Exception, which is caught and ignored.
			byte info = (byte)newToken.GetProperty<Int32Property>(PropertyNames.InfoButton).Value;
			  if (!resetButtons && ltInfoButton != info) {
			    Debug("Turbulent Lines: Clicked info " + ltInfoButton + " times");
				try 
				{
					System.Diagnostics.Process.Start(PLUGIN_HOME_LINK);
				}
				catch (Win32Exception) 
				{
				}
			}
			// Stored on every call, so each click is acted on once.
			ltInfoButton = info;

			resetButtons = false;

			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Rectangle rect = rois[i];
				RenderRI(DstArgs.Surface, SrcArgs.Surface, rect);

			}
		}



		/// <summary>
		/// Fills the grid with uniform values in [0, 1); it is called only from OnSetRenderInfo.
		/// </summary>
		private void GenerateNoise() {
		      Debug("Turbulent Lines: GenerateNoise()");
		        for (int y = 0; y < noiseWH; y++) {
		            for (int x = 0; x < noiseWH; x++) {
		                noise[x, y] = random.NextDouble();
		            }
		        }
		}
		
		/// <summary>
		/// Bilinear blend of the cell at the truncated coordinate and its neighbor one cell lower
		/// on each axis, wrapping at the edge. For x = 3.25, y = 0.5: x1 = 3, x2 = 2, y1 = 0, y2 =
		/// 127; cell (3, 0) gets weight 0.25 × 0.5 and cell (2, 127) gets 0.75 × 0.5. The weights
		/// sum to 1, so the result stays in [0, 1).
		/// </summary>
		private double SmoothNoise(double x, double y) {
		        double fractX = x - (int)x;
		        double fractY = y - (int)y;
		        int x1 = (((int)x) + noiseWH) % noiseWH;
		        int y1 = (((int)y) + noiseWH) % noiseWH;
		        int x2 = (x1 + noiseWH - 1) % noiseWH;
		        int y2 = (y1 + noiseWH - 1) % noiseWH;
		        double v = 0;
		        v += fractX       *  fractY       * noise[x1, y1];
		        v += fractX       * (1 - fractY)   * noise[x1, y2];
		        v += (1 - fractX) *  fractY        * noise[x2, y1];
		        v += (1 - fractX) * (1 - fractY)   * noise[x2, y2];
		        return v;
		}
		
		
		/// <summary>
		/// Sums octaves of SmoothNoise weighted by their sampling size, halving the size until it
		/// drops below 1, then divides by the starting size. With size 64 the octaves are 64, 32,
		/// …, 1, whose weights total 127, so value lies in [0, 127/64) and the result, value / 2 −
		/// 0.5, lies in [−0.5, about 0.49).
		/// </summary>
		private double Turbulence(double x, double y, double size) {
		        double value = 0;
		        double initialSize = size;
		        while (size >= 1) {
		            value += SmoothNoise(x / size, y / size) * size;
		            size /= 2;
		        }
		        value /= initialSize;
		        return (128.0 * value - 128) / 256;
		}



		/// <summary>
		/// Each wave takes a position in band periods and returns an intensity in [0, 1] repeating
		/// every 1.0; this one is 0 on the first and last quarter of a period and 1 in the middle
		/// half.
		/// </summary>
		private double SquareWave (double value) {
			value -= Math.Floor(value);
			return ((value < 0.25) || (value >= 0.75)) ? 0 : 1;
		}

		/// <summary>
		/// 0 at whole numbers and 1 at each half, with a sharp turn at the zeros.
		/// </summary>
		private double FirstHalfSineWave (double value) {
			return Math.Abs(Math.Sin(value * Math.PI));
		}
		
		/// <summary>
		/// Equals (1 − cos 2πv) / 2: also 0 at whole numbers and 1 at halves, but smooth at the
		/// zeros.
		/// </summary>
		private double SineWave (double value) {
			return (Math.Sin(value * Math.PI * 2 - Math.PI / 2) + 1) / 2;
		}
		
		/// <summary>
		/// Linear from 0 at whole numbers to 1 at halves and back: 0.25 gives 0.5, and 0.75 folds
		/// to 0.25 and also gives 0.5.
		/// </summary>
		private double TriangleWave (double value) {
			value -= Math.Floor(value);
			if (value >= .5) {
				value = 1.0 - value;
			}
			return value / .5;
		}

		/// <summary>
		/// 1 at each whole number, falling linearly toward 0 just before the next.
		/// </summary>
		private double SawToothWave (double value) {
			value -= Math.Floor(value);
			return 1.0 - value;
		}


		private void RenderRI(Surface dst, Surface src, Rectangle rect)
		{

			ColorBgra foreColor	 = ltForegroundColor;  
			ColorBgra backColor	 = ltBackgroundColor; 
			ColorBgra finalColor = new ColorBgra();  


			double sinA	= Math.Sin(ltAngle);
			double cosA	= Math.Cos(ltAngle);
			// The scaling by noiseWH here and the division by it in dist cancel, so dist = ((x −
			// cx)·sin a + (y − cy)·cos a) / ltDistance. At angle 0 and distance 50, dist = (y −
			// cy) / 50: horizontal bands repeating every 50 pixels.
			sinA		= (sinA * noiseWH) / ltDistance;
			cosA		= (cosA * noiseWH) / ltDistance;

			// Only the selection's size is used; the offsets are half its width and height,
			// rounded down by integer division before the conversion to double.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			double centerWidth	= (selection.Right - selection.Left) / 2;
			double centerHeigth	= (selection.Bottom - selection.Top) / 2;

			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{

					double dist = (x - centerWidth) * sinA / noiseWH + (y - centerHeigth) * cosA / noiseWH;
					// Uses absolute pixel coordinates, so the noise stays continuous across
					// rectangle edges; with amplitude 1 the offset shifts a band by up to about
					// half a period.
					double turb = ltTurbulenceAmplitude * Turbulence(x, y, ltTurbulencePeriod);
					
					double val = dist + turb;
					double intensity;
					switch (ltLineTransitionChoice)
					{
						case (int)LineTransitionChoiceList.FirstHalfSineWave:
							intensity = FirstHalfSineWave(val);
							break;
						case (int)LineTransitionChoiceList.TriangleWave:
							intensity = TriangleWave(val);
							break;
						case (int)LineTransitionChoiceList.SineWave:
							intensity = SineWave(val);
							break;
						case (int)LineTransitionChoiceList.SawToothWave:
							intensity = SawToothWave(val);
							break;
						case (int)LineTransitionChoiceList.SquareWave:
							intensity = SquareWave(val);
							break;
						default:
							intensity = FirstHalfSineWave(val);
							break;
					}
					if (ltLineTransitionInvert) {
						intensity = 1.0 - intensity;
					}
												
					// Intensity 0 gives the foreground color and 1 the background, or, in this
					// mode, full transparency: alpha = 255 × (1 − intensity), so 0.25 gives 191.
					if (ltAlphaBackground) {
					      finalColor.R = foreColor.R;
					      finalColor.G = foreColor.G;
					      finalColor.B = foreColor.B;
					      finalColor.A = (byte)(255 * (1.0 - intensity));

					} else {
					      // The weights sum to 1 with intensity in [0, 1], so each channel stays
					      // within a byte; the cast truncates, so intensity 0.5 between 0 and 255
					      // gives 127.
					      finalColor.R = (byte)(((double)backColor.R * intensity) + ((double)foreColor.R * (1.0 - intensity)));
					      finalColor.G = (byte)(((double)backColor.G * intensity) + ((double)foreColor.G * (1.0 - intensity)));
					      finalColor.B = (byte)(((double)backColor.B * intensity) + ((double)foreColor.B * (1.0 - intensity)));
					      finalColor.A = 0xFF;

					}
					
					dst[x, y] = finalColor;

				}
			  
			}

		}

	}
}
