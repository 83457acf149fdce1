/*
 * Paint.NET effect that redraws the whole source image as a mosaic of jittered four-sided tiles.
 * Each tile is filled with a path gradient running from a colour sampled at the tile's middle out
 * to an edge colour, on a background of cement colour, with an optional cement outline.
 * OnCreatePropertyCollection and OnCreateConfigUI define the controls, and OnSetRenderInfo copies
 * the chosen values into fields. OnRender then seeds a per-thread generator and calls Render for
 * each rectangle. Render rebuilds one cached full-size mosaic under a lock whenever the settings
 * change, then copies the requested rectangle out of that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing.Drawing2D;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using System.Drawing.Imaging;
using PaintDotNet.AppModel;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
namespace TesseraeEffect
{
	/// <summary>
	/// Supplies plugin metadata read from the assembly's attributes; each indexed lookup with [0]
	/// needs that attribute to be present on the assembly.
	/// </summary>
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		/// <summary>
		/// Returns the text of the assembly's description attribute.
		/// </summary>
		public string Copyright
		{
			get
			{
				return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
			}
		}

		public Version Version
		{
			get
			{
				return this.GetType().Assembly.GetName().Version;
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

	/// <summary>
	/// Links the metadata class above to the effect and sets the name shown in the host.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Tesserae" )]
    public class TesseraeEffectPlugin : PropertyBasedEffect
    {
		public static string StaticName
        {
            get
            {
                return "Tesserae";
            }
        }

        /// <summary>
        /// Loads the icon from an embedded resource found through the plugin type's namespace; each
        /// read creates a new Bitmap.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(TesseraeEffectPlugin), "tesserae.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Artistic;
            }
        }

        public TesseraeEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
            // The tick count is truncated to an int, so separate instances usually get different
            // bases for the random jitter.
            this.instanceSeed = (int)DateTime.Now.Ticks;
        }

        /// <summary>
        /// Opens the help content in the shell only when it is an http or https address; any other
        /// text is ignored.
        /// </summary>
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {
            if (helpContent.ToLower().StartsWith("http://") ||
                helpContent.ToLower().StartsWith("https://"))
            {
                Services.GetService<IShellService>().LaunchUrl(null, helpContent);
            }
        }
		
		/// <summary>
		/// These fields mirror the properties of the same names and are overwritten in
		/// OnSetRenderInfo before any render.
		/// </summary>
		private bool              Amount1   = false;
		private int               Amount2   = 12;
		private int               Amount3   = 12;
		private bool              Amount4   = true;
		private double            Amount5   = .6;
		private int               Amount6   = 1;
		private ColorBgra         Amount7   = ColorBgra.Black;
		private byte              Amount8   = 0;
		private double            Amount9   = 0;
		private double            Amount10  = 0.75;
		private double            Amount11  = .9;
		private double            Amount12  = 1.0;
		private double            Amount13  = .14;
		private double            Amount14  = .46;
		private bool              Amount15   = false;
		/// <summary>
		/// BG and Stroke are reset to the cement colour at each rebuild; SC holds a per-tile colour
		/// computed during drawing.
		/// </summary>
		ColorBgra                 BG        = ColorBgra.Black;
		ColorBgra                 SC        = ColorBgra.Aqua;
		ColorBgra                   Stroke    = ColorBgra.Black; 
		/// <summary>
		/// Each member keys one control; the enum names must match the fields read in
		/// OnSetRenderInfo.
		/// </summary>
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
			Amount15
        }
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            int _2 = selection.Width / 4;
            int _2d = selection.Height / 4;
            // Upper bound for the tile counts: a quarter of the selection's shorter side, but
            // never below 12. For an 800x600 selection that is 150; for 40x40 it is 12.
            int _3 = Math.Max(12, (int)Math.Min(selection.Width, selection.Height) / 4);
            List<Property> props = new List<Property>();
            // Primary and secondary colours are forced opaque; the cement colour's default is the
            // opaque primary colour stored as an int.
            ColorBgra EP = EnvironmentParameters.PrimaryColor;
            EP.A = 255;
            ColorBgra SP = EnvironmentParameters.SecondaryColor;
            SP.A = 255;
			props.Add(new BooleanProperty(PropertyNames.Amount1, false));
			props.Add(new Int32Property(PropertyNames.Amount2, 12, 4, _3));
			props.Add(new Int32Property(PropertyNames.Amount3, 12, 4, _3));
			props.Add(new BooleanProperty(PropertyNames.Amount4, true));
			props.Add(new DoubleProperty(PropertyNames.Amount5, .6, 0d, 1d));
			props.Add(new Int32Property(PropertyNames.Amount6, 1, 0, 12));
			props.Add(new Int32Property(PropertyNames.Amount7, ColorBgra.ToOpaqueInt32(EP), 0, 0xffffff));
			props.Add(new Int32Property(PropertyNames.Amount8, 0, 0, 255));
			props.Add(new DoubleProperty(PropertyNames.Amount9, 0, 0d, 1d));
			props.Add(new DoubleProperty(PropertyNames.Amount10, .75, 0d, 1d));
			props.Add(new DoubleProperty(PropertyNames.Amount11, .9, 0d, 1d));
			props.Add(new DoubleProperty(PropertyNames.Amount12, 1.0, 0d, 1d));
			props.Add(new DoubleProperty(PropertyNames.Amount13, .14, 0d, 1d));
			props.Add(new DoubleProperty(PropertyNames.Amount14, .46, 0d, 1d));
			props.Add(new BooleanProperty(PropertyNames.Amount15, false));
			List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
			// While the lock checkbox (Amount4) is on, the across and down counts are linked, so
			// changing one changes the other.
			propRules.Add(new LinkValuesBasedOnBooleanRule<int, Int32Property>(new object[] { PropertyNames.Amount2, PropertyNames.Amount3 }, PropertyNames.Amount4, false));
			return new PropertyCollection(props, propRules);
        }
        /// <summary>
        /// Sets labels, descriptions and slider steps for the controls; properties without a label
        /// here keep the default UI.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo info = CreateDefaultConfigUI(props);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, string.Empty);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "control size (px) not quantity");
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Tesserae across");
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Tesserae down");
			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "lock");
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Tile Irregularity");
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Cement Thickness");
			info.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Cement Color");
			info.SetPropertyControlType(PropertyNames.Amount7, PropertyControlType.ColorWheel);
			info.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
			// The reseed button raises the value by one on each click, and OnSetRenderInfo feeds
			// that value into the random seed.
			info.SetPropertyControlType(PropertyNames.Amount8, PropertyControlType.IncrementButton);
			info.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.ButtonText, "Reseed");
			info.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Blend Factor 1");
			info.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Blend Factor 2");
			info.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Blend Factor 3");
			info.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Blend Factor 4");
			info.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "Blend Position 1");
			info.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "Blend Position 2");
			info.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChange, .25);
			info.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChange, .05);
			info.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrement, .01);
			info.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DecimalPlaces, 3);
			info.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, string.Empty);
			info.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.Description, "Antialias");
            return info;
        }
		
        /// <summary>
        /// Runs before rendering; it copies every token value into a field so that Render reads
        /// plain fields.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value; 
            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value);
            Amount8 = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
			// The reseed count becomes part of the seed built in GetRandomNumberGenerator.
			randomSeed = Amount8;
            Amount9 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount11).Value;
            Amount12 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount12).Value;
            Amount13 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount13).Value;
            Amount14 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount14).Value;
			Amount15 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount15).Value;
            
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        /// <summary>
        /// Sets the window title and help settings; the help content is a URL that
        /// OnWindowHelpButtonClicked would accept.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Brasavel's Tesserae";
            // add a help button to the config UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "http://www.getpaint.net/redirect/plugins.html";
            
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
             // One generator is made per call on this thread, seeded from the first rectangle of
             // the batch, and then shared by every rectangle in the loop.
             RandomNumber = GetRandomNumberGenerator(rois, startIndex);
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        /// <summary>
        /// Mixes the instance seed, the reseed count and the rectangle's origin with XOR. For
        /// randomSeed 3 and a rectangle at (64,128), the mix is instanceSeed ^ 196608 ^ 16384 ^
        /// 128.
        /// </summary>
        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle rect = rois[startIndex];
            return new Random((instanceSeed ^ (randomSeed << 16)) ^ (rect.X << 8) ^ rect.Y);
        }

        /// <summary>
        /// ThreadStatic gives each render thread its own generator, since Random is not meant for
        /// concurrent use.
        /// </summary>
        [ThreadStatic]
        private static Random RandomNumber;

        private int randomSeed;
        private int instanceSeed;
        private Surface tmp;
		/// <summary>
		/// Amounts holds the current sum of all settings and Amountsv the sum used for the last
		/// rebuild; once marks that the cache must be rebuilt.
		/// </summary>
		private double Amounts = 0d;
		private double Amountsv = 0d;
		private int thick = 0;
		private bool once = true;
		/// <summary>
		/// Guards the check-and-rebuild of tmp so that one thread builds the mosaic while the
		/// others wait.
		/// </summary>
		private readonly object renderLock = new object();
        private ColorBgra CP;
        /// <summary>
        /// Builds the mosaic only when needed and always finishes by copying rect from the cache
        /// into dst.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
		{
			// Sums every setting, including the colour's packed BGRA value, into one number; when
			// it differs from the last sum used, the cache is rebuilt.
			Amounts = Amount9 + Amount10 + Amount11 + Amount12 + Amount13 + Amount14 + Amount5 + Amount6 + (Amount15 == true ? 1 : 0) + (Amount7.Bgra) + (Amount4 == true ? 1 : 0) + Amount2 + Amount3 + Amount8 +(Amount1 == true ? 1 : 0);
			// The check and the rebuild both sit inside the lock, so no thread copies from tmp
			// while it is half-built.
			lock (renderLock)
			{
			if(Amounts != Amountsv)
			{
				Amountsv = Amounts;
				once = true;
			}
			if(once)
			{
				tmp = new Surface( src.Size );
				Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
				double ei;
				double ej;
				int iter;
				int jter;
				int height1 = (src.Height-1);
				int width1 = (src.Width-1);
				bool Amnt = Amount1;
				// In size mode Amount3 and Amount2 are tile height and width in pixels, and the
				// counts are derived from them. A height of 600 with 50 px tiles gives 12 rows.
				if(Amnt)
				{
					ei =Amount3;
					ej=Amount2;
					iter=(int)((height1+1)/ei);
					jter=(int)((width1+1)/ej);
				}
				else{
					// In count mode the spacing comes from integer division. A width of 800 with
					// 12 across gives ej = 66, not 66.67; the last column absorbs the remainder.
					iter = Amount3;
					jter = Amount2;
					ei =(height1+1)/iter;
					ej=(width1+1)/jter;
				}
				float b1 = (float)Amount9;
				float b2 = (float)Amount10;
				float b3 = (float)Amount11;
				float b4 = (float)Amount12;
				float m1 = (float)Amount13;
				float m2 = (float)Amount14;
				// GDI+ blend arrays: positions run from 0 at the tile boundary to 1 at the centre,
				// and each factor is the share of the centre colour at that position.
				float[] f = new float[] { b1, b2, b3, b4 };
				float[] p = new float[] { 0.0f, m1, m2, 1.0f };
				BG = Amount7;
				Stroke = Amount7;
				thick = Amount6;
				double vari = (double)Amount5;
				bool AA = Amount15;
				float x = 0.5f;
				float y = 0.5f;
				int a=0;
				int b=0;
				int ib=0;
				int jb=0;
				// Half-ranges for the jitter. ihalf shifts X and scales with the horizontal
				// spacing ej. With irregularity 0.6 and ej = 66, ihalf = 19, and X moves by
				// -19..18.
				int ihalf = (int)( (vari * ej)/2);
				int jhalf = (int)( (vari * ei)/2);
				// The array is indexed [column, row] and sized with 120 spare slots in each
				// dimension beyond the computed counts.
				Point[,] ptarr = new Point[jter+120, iter+120];
				// The mosaic is drawn with GDI+ on a bitmap the size of the whole source, not just
				// the selection, and is later turned into a Surface.
				using (Bitmap v = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
				{
					Graphics surf = Graphics.FromImage(v);
					Rectangle canvas = new Rectangle(0, 0, src.Width, src.Height);
					using (SolidBrush brush = new SolidBrush(BG))
						surf.FillRectangle(brush, canvas);
					if (AA)
					surf.SmoothingMode = SmoothingMode.AntiAlias;
					// Lays out the grid of corner points row by row, stepping by ei down and ej
					// across; the half-step allowance lets the loop reach the far edge.
					for(double i = 0.0; i <= height1+ei/2; i+=ei)
					{
						a=0;
						for(double j=0.0; j<= width1+ej/2; j+=ej)
						{
							// A coordinate past the last half-step snaps to the far edge. For
							// width1 = 799 and ej = 66, j = 792 exceeds 766 and becomes 799, so
							// the grid ends exactly at the border.
							if(j>width1-ej/2) j=width1;
							if(i>height1-ei/2) i=height1;
							// Only interior points are jittered; points on the border stay put so
							// the tiles keep covering the image to its edges.
							if(j!=0 && i!=0 && j!=width1 && i !=height1)
							{
								// Next's upper bound is exclusive, and when the half-range is 0
								// both bounds are 0 and the offset is 0.
								int randomInt1 = RandomNumber.Next(-ihalf, ihalf);
								int randomInt2 = RandomNumber.Next(-jhalf, jhalf);
								int toX = (int)Math.Min(j + randomInt1, width1);
								int toY = (int)Math.Min(i + randomInt2, height1);
								ptarr[a, b] = new Point(toX, toY);
							}
							else{
								int toX1 = (int)Math.Min(j, width1);
								int toY1 = (int)Math.Min(i, height1);
								ptarr[a, b] = new Point(toX1, toY1);
							}
							a++;
						}
						b++;
					}
					// a ends as the number of points per row and b as the number of rows;
					// subtracting 2 gives the last cell index whose a+1 and b+1 neighbours still
					// exist.
					ib = a;
					jb = b;
					ib = ib-2;
					jb = jb-2;
					a=0;for(;a <=ib;a++)
					{
						b=0;for(;b <=jb;b++)
						{
							// The corners go clockwise: top-left, top-right, bottom-right,
							// bottom-left.
							Point p1 = ptarr[a,b];
							Point p2 = ptarr[a+1, b];
							Point p3 = ptarr[(a+1), (b+1)];
							Point p4 = ptarr[a, (b+1)];
							Point[] ptArray = {p1, p2, p3, p4};
							// The tile colour is sampled at the midpoint of the p1–p3 diagonal, an
							// approximate centre even for a skewed tile.
							Point mid = MidPoint(p1, p3);
							CP=src[mid];
							SC=src[p1];
							// The edge colour is the sampled colour moved 25% toward the current
							// Stroke colour.
							SC = ColorBgra.Lerp(CP, Stroke, .25);
							using (GraphicsPath path = new GraphicsPath())
							{
								path.AddPolygon(ptArray);
								using (PathGradientBrush pth = new PathGradientBrush(path))
								{
									pth.CenterColor = CP;
										// With zero cement thickness, Stroke takes the blended
										// edge colour. Stroke keeps that value, so the next tile's
										// blend moves toward the previous tile's edge colour
										// instead of the cement colour.
										if(thick==0) {
											Stroke = SC;
										}
									Color[] colors = { Stroke };
									pth.SurroundColors = colors; 
									// Focus scales of 0.5 keep the pure centre colour over a
									// central region half the tile's size before the blend starts.
									pth.FocusScales = new PointF(x, y); 
									Blend blnd = new Blend();
									blnd.Factors = f;
									blnd.Positions = p;
									pth.Blend = blnd;

									surf.FillPolygon(pth, ptArray);
								}
							}
							// The outline uses the cement colour only when thickness is above
							// zero, since the zero case has already changed Stroke.
							if(thick>0)
							{
								using (Pen gPen = new Pen(Stroke, thick))
									surf.DrawPolygon(gPen, ptArray);
							}
						}
					
					}
					// Replaces the cache with a Surface copy of the drawn bitmap; later calls
					// reuse it until the settings sum changes.
					tmp = Surface.CopyFromBitmap(v);
				}
				once = false;
			}
			}
			// Copies only this rectangle from the shared cache, so threads fill their own regions
			// of dst in parallel after the rebuild.
			for ( int y = rect.Top; y < rect.Bottom; ++y )
            {
                // Checked once per row, so a cancel stops within one row; the part already written
                // stays in dst.
                if ( this.IsCancelRequested )
				return;
                for ( int x = rect.Left; x < rect.Right; ++x )
                {
                    dst[x,y] = tmp.GetBilinearSample(x,y);
                }
            }
		}
		/// <summary>
		/// Uses integer division, so halves are truncated: (10,20) and (15,31) give (12,25).
		/// </summary>
		private Point MidPoint(Point point1, Point point2)
		        {
			        return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
			    }
				 /// <summary>
				 /// Euclidean distance between two colours in RGB, ignoring alpha; it ranges from 0
				 /// up to about 441.7 for black against white.
				 /// </summary>
				 private double Delta(ColorBgra c1, ColorBgra c2){
       return Math.Sqrt((c2.R - c1.R) * (c2.R - c1.R) + (c2.G - c1.G) * (c2.G - c1.G) + (c2.B - c1.B) * (c2.B - c1.B));
   }
	}
}
