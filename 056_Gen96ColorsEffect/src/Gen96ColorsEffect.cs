/*
 * Builds a 96-color palette from two chosen colors and a set of options, can write it to a text
 * file of ARGB hex values, and fills the selection's bounding box with a 16 by 6 grid of those
 * colors. OnCreatePropertyCollection and OnCreateConfigUI build the dialog, with labels picked by
 * UI culture. OnSetRenderInfo copies the chosen values into fields and then calls PreRender, which
 * does all the work in one pass: it seeds the random generator, works out channel ranges, fills
 * RandomColors, saves the file if asked and paints the grid. OnRender then calls Render for each
 * region, which changes no pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System.IO;
using System.Globalization;
using System.Threading;

namespace Gen96ColorsEffect
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return "MelraRio";
			}
		}

		public string Copyright
		{
			get
			{
				// Takes the first AssemblyCopyrightAttribute on the assembly, so the assembly must
				// carry one or indexing [0] throws; DisplayName below depends on
				// AssemblyProductAttribute in the same way.
				return ((AssemblyCopyrightAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
			}
		}

		public System.Version Version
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
				return new Uri("http://forums.getpaint.net/index.php?showtopic=112527");
			}
		}

		/// <summary>
		/// The switch compares the whole culture name, so only a UI culture named exactly "fr" or
		/// "ru" picks a translation; any other name gets the default list.
		/// </summary>
		public string plugin_browser_Keywords {
			get {
				String cicc = CultureInfo.CurrentUICulture.Name;
				switch (cicc) {
					case "fr":
						return "génèrer|palette|texture|outil|couleur" ;
					case "ru":
						return "ru|generate|color|palette|texture|tool" ;
					default:
						return "generate|color|palette|texture|tool" ;
				}
			}

		}


		public string plugin_browser_Description {
			get {
				String cicc = CultureInfo.CurrentUICulture.Name;
				switch (cicc) {
					case "fr":
						return "Génère 96 couleurs différentes et peut sauver en fichier palette." ;
					case "ru":
						return "ru|Generate 96 distinct colors and could save as a palette file." ;
					default:
						return "Generate 96 distinct colors and could save as a palette file." ;
				}
			}

		}

	}


	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Generate 96 distinct colors")]
	public class Gen96ColorsEffectPlugin : PropertyBasedEffect
	{
		//Loc
		public static String CICC = CultureInfo.CurrentUICulture.EnglishName;

		//Effect Parameters
		private int Reseed;
		/// <summary>
		/// Copies of the dialog settings, filled by OnSetRenderInfo before PreRender reads them.
		/// </summary>
		private ColorBgra StrColor;
		private ColorBgra EndColor;
		/// <summary>
		/// Numeric value of RndAlphaOptions: 0 keeps alpha at 255, 1 draws it at random, 2 ramps it
		/// from StrAlpha towards EndAlpha.
		/// </summary>
		private int RndAlpha;
		private int StrAlpha;
		private int EndAlpha;
		/// <summary>
		/// Numeric value of GenModeOptions: 0 random colors, 1 straight RGB ramp, 2 ramp in HSV.
		/// </summary>
		private int GenMode;
		private bool SavPalette;
		/// <summary>
		/// Stride, 1 to 96, used to scatter the generated colors over the 96 slots.
		/// </summary>
		private int Step;


		//Static name properties - Don't modify - Read-only
		public static string StaticName	{
			get	{
				if (CICC == "French") return "Générer 96 couleurs différentes";
				else
					if (CICC == "Russian") return "Generate 96 distinct colors";
				else return "Generate 96 distinct colors";
				}
		}

		public static Image StaticIcon {
			// Loads an embedded resource stored next to this type, so the image must be built into
			// the assembly under that name.
			get { return new Bitmap( typeof(Gen96ColorsEffectPlugin), "Gen96Colors.png");}
		}

		public static string StaticDescription {
			get {
				String cicc = CultureInfo.CurrentUICulture.Name;
				switch (cicc) {
					case "fr":
						return "Génère 96 couleurs différentes et peut sauver en fichier palette." ;
					case "ru":
						return "ru|Generate 96 distinct colors and could save as a palette file." ;
					default:
						return "Generate 96 distinct colors and could save as a palette file." ;
				}
			}
		}


		public static string StaticCopyright {
			get {
				if (CICC == "French") return "Copyright © 2018 par MelraRio\nTous droits réservés.";
				else
					if (CICC == "Russian") return "Copyright ©MelraRio, 2018\nВсе права защищены.";
				else return "Copyright © 2018 by MelraRio\nAll rights reserved.";
			}
		}


		public static string SubmenuName
		{
			get	{return "Tools";}
		}
		
		/// <summary>
		/// PreRender switches on the numeric values of these members, so their order must match the
		/// cases there.
		/// </summary>
		public enum GenModeOptions
		{
			GenModeRandom,
			GenModeLinear,
			GenModeHSV
		}
		public enum RndAlphaOptions
		{
			RndAlphaNone,
			RndAlphaRandom,
			RndAlphaLinear
		}

		public enum PropertyNames {
			Reseed,
			StrColor,
			EndColor,
			RndAlpha,
			StrAlpha,
			EndAlpha,
			GenMode,
			SavPalette,
			Step
		}

		/// <summary>
		/// Rebuilt by every PreRender call and read only by that call.
		/// </summary>
		private ColorBgra[] RandomColors = null;


		public Gen96ColorsEffectPlugin()
		: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{		}
		
		protected override PropertyCollection OnCreatePropertyCollection()
		{

			// Start and end colors default to the primary and secondary colors; they are stored as
			// opaque ints holding RGB only, hence the range 0 to 0xffffff.
			ColorBgra StartColor = this.EnvironmentParameters.PrimaryColor;
			StartColor.A = 255;

			ColorBgra EReseedColor = this.EnvironmentParameters.SecondaryColor;
            EReseedColor.A = 255;

			RndAlphaOptions DAReseed = RndAlphaOptions.RndAlphaNone;
			// Zero is defined in both enums, so these defaults are always the first members, None
			// and Random.
			DAReseed = Enum.IsDefined(typeof(RndAlphaOptions), 0) ? ((RndAlphaOptions)(0)) : RndAlphaOptions.RndAlphaNone; //None
			
			GenModeOptions DMode = GenModeOptions.GenModeRandom;
			DMode = Enum.IsDefined(typeof(GenModeOptions), 0) ? ((GenModeOptions)(0)) : GenModeOptions.GenModeRandom; //Random

            List<Property> props = new List<Property>
            {
				new Int32Property(PropertyNames.Reseed, 0, 0, 99999),
				new Int32Property(PropertyNames.StrColor, ColorBgra.ToOpaqueInt32(StartColor), 0, 0xffffff),
				new Int32Property(PropertyNames.EndColor, ColorBgra.ToOpaqueInt32(EReseedColor), 0, 0xffffff),
				StaticListChoiceProperty.CreateForEnum<RndAlphaOptions>(PropertyNames.RndAlpha, DAReseed, false),
				new Int32Property(PropertyNames.StrAlpha, 0, 0, 255),
				new Int32Property(PropertyNames.EndAlpha, 255, 0, 255),
				StaticListChoiceProperty.CreateForEnum<GenModeOptions>(PropertyNames.GenMode, DMode, false),
				new BooleanProperty(PropertyNames.SavPalette, false),
				new Int32Property(PropertyNames.Step, 1, 1, 96)
			};

			// Starting and ending alpha stay editable only while the transparency mode is not
			// None.
			List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>
            {
				new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.StrAlpha, PropertyNames.RndAlpha, RndAlphaOptions.RndAlphaNone, false),
				new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.EndAlpha, PropertyNames.RndAlpha, RndAlphaOptions.RndAlphaNone, false)
			};

            return new PropertyCollection(props, rules);
        }

		/// <summary>
		/// Builds the palette folder under the user's documents folder; for the "fr" UI culture the
		/// folder name is swapped for its French form.
		/// </summary>
		public String Folder_palette_path  {
			get {
				String cicc = CultureInfo.CurrentUICulture.Name;
				
				string Folder_palette_path =  Environment.GetFolderPath(Environment.SpecialFolder.Personal) +"\\paint.net User Files\\Palettes";
				
				switch (cicc) {
					case "fr":
						return Folder_palette_path.Replace("paint.net User Files","Mes fichiers paint.net") ;
					case "ru":
						return Folder_palette_path ;
					default:
						return Folder_palette_path ;
				}
			}
		}

		/// <summary>
		/// Uses the default controls and replaces their labels and choice names with French text
		/// when CICC is "French", and with English text otherwise.
		/// </summary>
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);

            PropertyControlInfo rndAlphaControl = configUI.FindControlForPropertyName(PropertyNames.RndAlpha);
            PropertyControlInfo genModeControl = configUI.FindControlForPropertyName(PropertyNames.GenMode);


			if (CICC == "French") {
				configUI.SetPropertyControlValue(PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, "Reseed (0=aléatoire)");
				configUI.SetPropertyControlValue(PropertyNames.StrColor, ControlInfoPropertyNames.DisplayName, "Couleur de départ");
				configUI.SetPropertyControlValue(PropertyNames.EndColor, ControlInfoPropertyNames.DisplayName, "Couleur de fin");
				configUI.SetPropertyControlValue(PropertyNames.RndAlpha, ControlInfoPropertyNames.DisplayName, "Mode Transparence");
				configUI.SetPropertyControlValue(PropertyNames.StrAlpha, ControlInfoPropertyNames.DisplayName, "Alpha de départ");
				configUI.SetPropertyControlValue(PropertyNames.EndAlpha, ControlInfoPropertyNames.DisplayName, "Alpha de fin");
				configUI.SetPropertyControlValue(PropertyNames.GenMode, ControlInfoPropertyNames.DisplayName, "Mode du générateur");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaNone, "Aucune");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaRandom, "Aléatoire");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaLinear, "Linéaire");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeRandom, "Aléatoire");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeLinear, "Linéaire");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeHSV, "HSV");
				
				configUI.SetPropertyControlValue(PropertyNames.SavPalette, ControlInfoPropertyNames.Description, "Sauver dans le dossier palettes");
				configUI.SetPropertyControlValue(PropertyNames.Step,ControlInfoPropertyNames.DisplayName, "Taille du pas");

			}
			else
			if (CICC == "Russian") {
				configUI.SetPropertyControlValue(PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, "Reseed (0=random)");
				configUI.SetPropertyControlValue(PropertyNames.StrColor, ControlInfoPropertyNames.DisplayName, "Starting Color");
				configUI.SetPropertyControlValue(PropertyNames.EndColor, ControlInfoPropertyNames.DisplayName, "Ending Color");
				configUI.SetPropertyControlValue(PropertyNames.RndAlpha, ControlInfoPropertyNames.DisplayName, "Transparency mode");
				configUI.SetPropertyControlValue(PropertyNames.StrAlpha,ControlInfoPropertyNames.DisplayName, "Starting Alpha");
				configUI.SetPropertyControlValue(PropertyNames.EndAlpha, ControlInfoPropertyNames.DisplayName, "Ending Alpha");
				configUI.SetPropertyControlValue(PropertyNames.GenMode, ControlInfoPropertyNames.DisplayName, "Generator mode");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaNone, "None");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaRandom, "Random");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaLinear, "Linear");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeRandom, "Random");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeLinear, "Linear");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeHSV, "HSV");

				configUI.SetPropertyControlValue(PropertyNames.SavPalette, ControlInfoPropertyNames.Description, "Save in user's folder of palettes");
				configUI.SetPropertyControlValue(PropertyNames.Step,ControlInfoPropertyNames.DisplayName, "Step size");

			}
			else {
				configUI.SetPropertyControlValue(PropertyNames.Reseed, ControlInfoPropertyNames.DisplayName, "Reseed (0=random)");
				configUI.SetPropertyControlValue(PropertyNames.StrColor, ControlInfoPropertyNames.DisplayName, "Starting Color");
				configUI.SetPropertyControlValue(PropertyNames.EndColor, ControlInfoPropertyNames.DisplayName, "Ending Color");
				configUI.SetPropertyControlValue(PropertyNames.RndAlpha, ControlInfoPropertyNames.DisplayName, "Transparency mode");
				configUI.SetPropertyControlValue(PropertyNames.StrAlpha, ControlInfoPropertyNames.DisplayName, "Starting Alpha");
				configUI.SetPropertyControlValue(PropertyNames.EndAlpha, ControlInfoPropertyNames.DisplayName, "Ending Alpha");
				configUI.SetPropertyControlValue(PropertyNames.GenMode, ControlInfoPropertyNames.DisplayName, "Generator mode");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaNone, "None");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaRandom, "Random");
				rndAlphaControl.SetValueDisplayName(RndAlphaOptions.RndAlphaLinear, "Linear");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeRandom, "Random");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeLinear, "Linear");
				genModeControl.SetValueDisplayName(GenModeOptions.GenModeHSV, "HSV");

				configUI.SetPropertyControlValue(PropertyNames.SavPalette, ControlInfoPropertyNames.Description, "Save in user's folder of palettes");
				configUI.SetPropertyControlValue(PropertyNames.Step,ControlInfoPropertyNames.DisplayName, "Step size");

			}
			
			
			// The checkbox gets no separate label, leaving the description set above as the only
			// text shown for it.
			configUI.SetPropertyControlValue(PropertyNames.SavPalette,ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlType(PropertyNames.StrColor, PropertyControlType.ColorWheel);
			configUI.SetPropertyControlType(PropertyNames.EndColor, PropertyControlType.ColorWheel);

			return configUI;
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Add help button to Effect UI Dialog
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
			
			// configure the displayed help text
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			string HelpText = " V" + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + "\n\n" + StaticDescription + "\n";
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName ;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + HelpText + "\n"+ StaticCopyright;

			base.OnCustomizeConfigUIWindowProperties(props);
		}

		/// <summary>
		/// Every field must be set before PreRender runs, because PreRender reads them to build the
		/// palette and paint the destination.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,RenderArgs dstArgs, RenderArgs srcArgs)
		{
			// remember som values for later
			Reseed = newToken.GetProperty<Int32Property>(PropertyNames.Reseed).Value;
			StrColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.StrColor).Value);
			EndColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.EndColor).Value);
			RndAlpha = (int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.RndAlpha).Value;
			StrAlpha = newToken.GetProperty<Int32Property>(PropertyNames.StrAlpha).Value;
			EndAlpha = newToken.GetProperty<Int32Property>(PropertyNames.EndAlpha).Value;
			GenMode = (int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.GenMode).Value;
			SavPalette = newToken.GetProperty<BooleanProperty>(PropertyNames.SavPalette).Value;
			Step= newToken.GetProperty<Int32Property>(PropertyNames.Step).Value;
			PreRender(dstArgs.Surface, srcArgs.Surface);
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		/// <summary>
		/// The canvas was already painted by PreRender during OnSetRenderInfo; Render has no
		/// statements, so these calls change no pixels.
		/// </summary>
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		#region Algorithm Code

		/// <summary>
		/// One generator per thread; PreRender replaces the one on its own thread on every run.
		/// </summary>
		[ThreadStatic]
		private static Random rnd = null;

		/// <summary>
		/// Seed shared by all threads, copied from Reseed by PreRender; zero asks GetSeed for a
		/// time-based seed.
		/// </summary>
		private static int reseed = 0;

		/// <summary>
		/// With reseed 0, mixes the tick count with the thread id, so each run gets a new seed; any
		/// other value is returned as is, and on the same runtime the same seed and settings repeat
		/// the same palette.
		/// </summary>
		private static int GetSeed()
		{
		    var seed = 0;
			if (reseed == 0)
			{
				try
				{
					seed = System.Environment.TickCount * System.Threading.Thread.CurrentThread.ManagedThreadId;
				}
				catch 
				{
				}
			}
			else seed = reseed;		
			return seed;
		}

		
		/// <summary>
		/// Returns a value from rmin up to rmax - 1, since Random.Next excludes its upper bound;
		/// e.g. Rand(10, 20) never gives 20.
		/// </summary>
		private int Rand(int rmin, int rmax)
		{
			// One generator is kept per thread. PreRender seeds it again for each run.
			if (rnd == null)
				rnd = new Random(GetSeed());

			// With equal bounds there is nothing to draw, so the bound itself is returned.
			if (rmin == rmax) return rmax;
			
			if (rmin > rmax) rnd.Next(rmax,rmin);

			return rnd.Next(rmin, rmax);
		}

		/// <summary>
		/// Per-channel ranges set by PreRender and used by Rand and the alpha ramp.
		/// </summary>
		int minA,minR,minG,minB,maxA, maxR, maxG, maxB;
	
		private void PreRender(Surface dst, Surface src)
		{
			// The new seed takes effect at once because the generator is created again here
			// instead of waiting for Rand to do it.
			reseed = Reseed;
			rnd = new Random(GetSeed());
			
			//Gradient Colors
			minR = Math.Min(StrColor.R, EndColor.R);
			maxR = Math.Max(StrColor.R, EndColor.R);

			minG = Math.Min(StrColor.G, EndColor.G);
			maxG = Math.Max(StrColor.G, EndColor.G);

			minB = Math.Min(StrColor.B, EndColor.B);
			maxB = Math.Max(StrColor.B, EndColor.B);

			// For the linear alpha ramp the ends keep their order, so an EndAlpha lower than
			// StrAlpha makes a falling ramp; the other modes sort them into a range.
			minA = StrAlpha;
            maxA = EndAlpha;
			
			if (RndAlpha < 2) {
				minA = Math.Min(StrAlpha, EndAlpha);
				maxA = Math.Max(StrAlpha, EndAlpha);
			}
			// Everything outside the selection's bounding box keeps the source pixels.
			dst.CopySurface(src);

			RandomColors = new ColorBgra[96];
			
			byte r = 0;
			byte g = 0;
			byte b = 0;
			double iH = 0;
			double iS = 0;
			double iV = 0;
			double oH = 0;
			double oS = 0;
			double oV = 0;

			string txtPalette ="";
			string sep = Environment.NewLine;


			// Slot 0 is made before the loop: alpha is 255 unless random or ramp mode picks
			// another value, and the color is random, the start color, or the start color sent
			// through HSV.
			byte a = 255;
			
			switch (RndAlpha) 
			{
				case 1:	a = (byte)Rand(minA,maxA);		break;
				case 2:	a = (byte)minA;					break;
			}

			switch (GenMode) 
			{
				case 0:
						r = (byte)Rand(minR,maxR);
						g = (byte)Rand(minG,maxG);
						b = (byte)Rand(minB,maxB);
						break;
				case 1:
						r = StrColor.R; g = StrColor.G; b = StrColor.B;
						break;
				case 2 :
						EvanRGBtoHSV(StrColor.R, StrColor.G, StrColor.B, ref iH, ref iS, ref iV);
						EvanRGBtoHSV(EndColor.R, EndColor.G, EndColor.B, ref oH, ref oS, ref oV);
						// Grays have hue -999; taking the other end's hue keeps the ramp from
						// running towards that marker. If both ends are gray both stay -999 and
						// every entry comes out gray.
						if (iH == -999) iH = oH;
						if (oH == -999) oH = iH;
						var EvanHSVColor = EvanHSVtoRGB(iH, iS, iV, a);
						r = EvanHSVColor.R;
						g = EvanHSVColor.G;
						b = EvanHSVColor.B;
						break ;
			} //switch Gen mode
			var NewColor = ColorBgra.FromBgra(b, g, r, a);
			RandomColors[0] = NewColor;
			
			//Step display
			int MyStep = 0;
			int LoopStep = 1;
			// Alpha step for the linear ramp; e.g. alpha from 0 to 255 gives 2.656 per step, so
			// entry 48 gets alpha 127.
			float aStep = (maxA - minA) / 96f;
			
			// Builds entries 1 to 95, each at position N = i/96 along the ramp, so the last entry
			// stops at 95/96 of the way to the end color.
			for (int i = 1; i < 96; ++i) {
				//Index -> color ramp
				double N = ((double)i) / (96);

				switch(RndAlpha)
				{
					case 1:	a = (byte)Rand(minA,maxA);		break;
					case 2:	a = (byte)(minA + (i * aStep));	break;
				}


				switch (GenMode) 
				{
					case 0:
								bool exists =true;
								int nb =10;
								// Up to ten draws look for a color, alpha included, that differs
								// from slots 0 to i-1; if all ten match, the last draw is kept.
								while (exists && nb-- >0)
								{
									exists = false;
									r = (byte)Rand(minR,maxR);
									g = (byte)Rand(minG,maxG);
									b = (byte)Rand(minB,maxB);
									NewColor = ColorBgra.FromBgra(b, g, r, a);

									//Check is color already exists
									for (int j =0; j<i; ++j)
									{
										var rcTmpj = RandomColors[j];
										if (NewColor == rcTmpj)
										{
											// Setting j past the array size ends the scan at the
											// first match.
											j =100;
											exists = true;
										}
									}
								}

								break;
								
						case 1:
							// Per-channel linear mix truncated to a byte; e.g. red from 0 to 192
							// gives 96 at i = 48.
							r = (byte)(((double)(EndColor.R-StrColor.R)) * N + StrColor.R);
							g = (byte)(((double)(EndColor.G-StrColor.G)) * N + StrColor.G);
							b = (byte)(((double)(EndColor.B-StrColor.B)) * N + StrColor.B);
							NewColor =ColorBgra.FromBgra(b, g, r, a);
							break;
						
						case 2:
							//Interpolate in between
							double H = (oH - iH) * N + iH;  
							// Hue is mixed as a plain number, not around the circle, so from 350
							// to 10 degrees the ramp passes through 180.
							double S = (oS - iS) * N + iS;
							double V = (oV - iV) * N + iV;

							NewColor = EvanHSVtoRGB(H, S, V, a);
							break;
				} //switch Gen mode
				// Scatters entries by Step. Step 10 writes i = 1..9 to slots 10..90, then 100
				// passes 95 and wraps to 1 (LoopStep becomes 2), then 11, 21 and so on. MyStep is
				// never 0 here, so slot 0 keeps the first color.
				MyStep =MyStep+Step;
				if (MyStep>95) MyStep=LoopStep++;
				RandomColors[MyStep] = NewColor;
			
			}
			
			//Save file if wanted
			if (SavPalette) {
				// Each color is preceded by a newline, so the text starts with an empty line and
				// then gives one AARRGGBB value per line.
				for (int i = 0; i < 96; ++i)
				{
					txtPalette = txtPalette + sep + ColorToHexString(RandomColors[i]);
				}

				string pth = Folder_palette_path;
				// Name holds the seed in five digits and the step in two, e.g. Reseed 42 and Step
				// 3 give Gen96_00042_03.txt; WriteAllText replaces any file of that name.
				string fullpath = pth + "\\Gen96_" + string.Format("{0:00000}" , Reseed)+string.Format("_{0:00}" , Step)+".txt" ;
				
				// Creates the folder if it is missing and does nothing if it exists.
				Directory.CreateDirectory(pth);
				System.IO.File.WriteAllText(fullpath,txtPalette);
			}


			// The grid covers the bounding rectangle of the selection, so a selection that is not
			// a rectangle is still painted over its whole box.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
	
			int sw = selection.Right - selection.Left;
			int sh = selection.Bottom - selection.Top;
	
			// Sixteen columns and six rows share the selection's width and height; the zero check
			// below stops a division by zero when the width or height is 0.
			float _wReduct = sw / 16f;
			float _hReduct = sh / 6f;
	
			// zero check
			if (_wReduct == 0)
				_wReduct = 1;
			if (_hReduct == 0)
				_hReduct = 1;
			
			float idx = 0;
			int xx = 0;
			int yy = 0;

			for (int y = selection.Top; y < selection.Bottom; ++y)
			{
				// Row of the grid for this pixel; e.g. height 60 makes rows 10 pixels high, so y -
				// Top = 25 gives row 2.
				yy =  (int)(((y - selection.Top)) / _hReduct);
				
				// Cancelling stops painting between rows; the palette file, if asked for, has
				// already been written.
				if (IsCancelRequested) return;

				for (int x = selection.Left; x < selection.Right; ++x)
				{
					xx = (int)(((x - selection.Left)) / _wReduct);

					// Row times 16 plus column; e.g. row 2 and column 3 give slot 35. The modulos
					// keep the index between 0 and 95.
					idx =( ((yy % 6) *16)  +  (xx % 16));
					
					ColorBgra col = RandomColors[ ((int)idx) % 96] ;
		            dst[x, y] = col;
				}
			}
		}
		#endregion


		#region Utils

		/// <summary>
		/// Writes alpha first, then red, green and blue, two uppercase hex digits each, e.g.
		/// 80FF0000 for half-transparent red.
		/// </summary>
		public static string ColorToHexString(ColorBgra colorValue)
		{
			string hexString = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}",
				colorValue.A,
				colorValue.R,
				colorValue.G,
				colorValue.B);

		    return hexString;
		}

		
		/// <summary>
		/// Double angle to be between 0 and 360 Degrees
		/// </summary>
		/// <param name="MyAngle">any value with 360:Constrain</param>
		/// <returns>Angle From 0 to 360</returns>
		public double AngleConstrain(double MyAngle )
		{
			// Values of 360 or more lose whole turns, e.g. 725 becomes 5; a negative value is
			// raised by 360 once, e.g. -30 becomes 330.
			if (MyAngle >=360.0) {
				MyAngle = MyAngle - (Math.Floor(MyAngle/360.0)*360.0) ;
			} //if MyAngle
			if (MyAngle<0) {
				MyAngle=MyAngle+360.0;
			} //MyAngle<0
			return MyAngle;
		}
		
		
		/// <summary>
		/// Converts a HSV color to a ColorBgra with the given alpha.
		/// H in degrees (-999 for achromatic), S and V from 0 to 1.
		/// </summary>
		/// <param name="H"></param>
		/// <param name="S"></param>
		/// <param name="V"></param>
		/// <param name="A"></param>
		/// <returns></returns>
		public ColorBgra EvanHSVtoRGB(double H, double S, double V, byte A)
		{
			double rr, gg, bb, sector, f, p, q, t;
			int outR,outG,outB ;
			
			// Zero saturation or the gray marker gives a gray whose three channels are V times
			// 255, truncated.
			if (S == 0  || H == -999)  // color is on black-and-white center line
			{
				byte VV = (byte)((int)(V * 255f));
				return ColorBgra.FromBgra(VV,VV,VV,A);
			}
			else
			{
				if (H >=360)
				{
				 H = AngleConstrain(H);
				}
				
				rr = V;       // default to background
				gg = V;
				bb = V;        

				// The hue circle is cut into six 60-degree sectors; f is the position inside the
				// sector, and p, q, t are the falling and rising channel levels.
				sector = Math.Floor(H / 60);
				f = H / 60 - sector;
				p = V * (1 - S);
				q = V * (1 - f * S);
				t = V * (1 - (1 - f) * S);

				// E.g. H = 90, S = 1, V = 1 gives sector 1 and f = 0.5, so q = 0.5, p = 0 and the
				// color is red 127, green 255, blue 0. A sector outside 0 to 5 leaves all three
				// channels at V.
				if (sector == 0)
				{
					rr = V;
					gg = t;
					bb = p;
				}
				else if (sector == 1)
				{
					rr = q;
					gg = V;
					bb = p;
				}
				else if (sector == 2)
				{
					rr = p;
					gg = V;
					bb = t;
				}
				else if (sector == 3)
				{
					rr = p;
					gg = q;
					bb = V;
				}
				else if (sector == 4)
				{
					rr = t;
					gg = p;
					bb = V;
				}
				else if (sector == 5)
				{
					rr = V;
					gg = p;
					bb = q;
				}

				// Channels are scaled to 0..255 and truncated, not rounded.
				outR = (int)(rr * 255f);
				outG = (int)(gg * 255f);
				outB = (int)(bb * 255f);
				
				return ColorBgra.FromBgra((byte)outB, (byte)outG, (byte)outR, A);
			}
		}

		
		/// <summary>
		/// Converts a RGB color to HSV.
		/// Input Ranges : R, G, B from 0 to 255
		/// Output Ranges : H from 0 to 360 (-999 for achromatic), S and V from 0 to 1
		/// </summary>
		/// <param name="R"></param>
		/// <param name="G"></param>
		/// <param name="B"></param>
		/// <param name="outH"></param>
		/// <param name="outS"></param>
		/// <param name="outV"></param>
		public void EvanRGBtoHSV(int R, int G, int B,ref double outH, ref double outS, ref double outV)
		{
			// Scales each channel to 0..1; V is the largest and S is the spread divided by that
			// largest value.
			double r, g, b, max, min, d;
			r = (double)R/255f;
		    g = (double)G/255f;
		    b = (double)B/255f;
		    max = EvanMax3(r,g,b)          ;
		    min = EvanMin3(r,g,b)         ;
		     //value is max
		    d = max - min;
		     
		    outV = max;
		     
		     //achromatic color
		    if (max == 0)
		    {
		    	// Black has no hue or saturation, so it gets the gray marker and S = 0.
		    	outH = -999;
		    	outS = 0;
		    }
		    else
		    {
		        	//saturation is d/max
		        	outS = (d/max);
		        	
		        	//different options for hue, result in different color parts of circle
		        	if (max == min)
		        	{
		        		// Equal channels mean a gray; S is already 0 here because the spread d is
		        		// 0.
		        		outH = -999;
		        	}
		        	else
		        	{
		        		//hue
		        		if (r == max)
		        		{
		        			// Hue is measured from the largest channel; e.g. 255, 128, 0 gives
		        			// about 30 degrees, and 255, 0, 128 gives about -30, which becomes 330
		        			// below.
		        			outH = ( (g-b)/d)*60;
		        		}
		        		else if (g == max)
		        		{
		        			outH = ( 2 + (b-r) /d)*60;
		        			
		        		}
		        		else
		        		{
		        			outH = (4+(r-g)/d)*60;
		        		}
		        		// keep the hue positive
		        		if (outH<0)  {outH = outH+360;}
		        	}
		        	
		        }
	}
	
		/// <summary>
		/// return the maximum value for x,y,z
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		public double EvanMax3(double x, double y, double z)
		{
			// On ties the later argument is returned, which is the same value.
			if (x > y)
			{
				if (x > z)
				{
					return x;
				}
				else
				{
					return z;
				}
			}
			else
			{
				if (y > z)
				{
					return y;
				}
				else
				{
					return z;
				}
			}
		}
		
		
		/// <summary>
		/// return the minimum value for x,y,z
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns>The minimum of x,y,z</returns>
		public double EvanMin3(double x, double y, double z)
		{
			// On ties the later argument is returned, which is the same value.
			if (x < y)
			{
				if (x < z)
				{
					return x;
				}
				else
				{
					return z;
				}
			}
			else
			{
				if (y < z)
				{
					return y;
				}
				else
				{
					return z;
				}
			}
		}

		
		#endregion

		/// <summary>
		/// Called by OnRender for each region; it has no statements, so every pixel is written by
		/// PreRender.
		/// </summary>
		void Render(Surface dst, Surface src, Rectangle rect)
		{
		 }
	}
}
