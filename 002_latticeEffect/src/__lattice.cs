/*
 * Registers a Paint.NET distortion effect that remaps each pixel through a hexagonal lattice.
 * Paint.NET builds the eight settings from OnCreatePropertyCollection and OnCreateConfigUI, copies
 * the chosen values into the Amount fields in OnSetRenderInfo, and then calls OnRender for batches
 * of rectangles, each of which is passed to Render. Render folds every destination pixel into one
 * lattice cell and measures its polar position from the nearest hexagon center. It then reshapes
 * that distance and angle and reads the source at the resulting point. to_polar, dmirror and
 * mirror do the geometry, and quality averages source samples using the src, width and height
 * fields that Render sets first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime;

using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using PaintDotNet.IndirectUI;

namespace __latticeEffect
{
	/// <summary>
	/// Supplies plugin metadata to Paint.NET through the PluginSupportInfo attribute on the effect
	/// class.
	/// </summary>
	public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get { return "Fenletec"; }
        }

        public string Copyright
        {
            // Element 0 is read directly, so the assembly must carry an
            // AssemblyCopyrightAttribute; DisplayName below likewise needs
            // AssemblyProductAttribute.
            get { return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string DisplayName
        {
            get { return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public System.Version Version
        {
            get { return this.GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("https://plugins.example/paintdotnet"); }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "__lattice")]
    public class __latticeEffectPlugin : PropertyBasedEffect
	{
		public static string StaticName
        {
            get { return "Lattice Transform"; }
        }

        public static Image StaticIcon
        {
        	// Loads the icon as an embedded resource named lattice.png, resolved relative to this
        	// type's namespace.
        	get{return new Bitmap(typeof(__latticeEffectPlugin), "lattice.png");}
        }

		/// <summary>
		/// Keys shared by the property collection, the config UI and OnSetRenderInfo; each Amount
		/// field below mirrors the property of the same name.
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
			Amount8
		}
		
		/// <summary>
		/// Render reads these fields. OnSetRenderInfo overwrites them from the token, so the
		/// initializers only matter before the first render.
		/// </summary>
		double Amount1 = 0.25;
		Pair<double,double> Amount2 = Pair.Create<double,double>(0.0,0.0);
		int Amount3;
		double Amount4 = 1.0;
		double Amount5 = 1.0;
		double Amount6 = 1.0;
		bool Amount7;
		int Amount8 = 2;

		public __latticeEffectPlugin()
		: base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
		{
		}

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
			// Radius as a fraction of the working extent, from 0.01 to 1.
			props.Add(new DoubleProperty(PropertyNames.Amount1, 0.25, 0.01, 1));
			// Source Center offset; each axis runs from -1 to 1 and is later scaled by the working
			// width or height.
			props.Add(new DoubleVectorProperty(PropertyNames.Amount2,Pair.Create<double,double>(0.0,0.0),Pair.Create<double,double>(-1.0,-1.0),Pair.Create<double,double>(+1.0,+1.0)));
			// Whole-degree rotation added to the folded angle.
			props.Add(new Int32Property(PropertyNames.Amount3,0,-180,180));
			props.Add(new DoubleProperty(PropertyNames.Amount4, 1.0, 0.2, 10));
			props.Add(new DoubleProperty(PropertyNames.Amount5, 1.0, 0.2, 10));
			// Exponent applied to the distance; it is capped lower than the two zoom factors.
			props.Add(new DoubleProperty(PropertyNames.Amount6, 1.0, 0.2, 4));
			props.Add(new BooleanProperty(PropertyNames.Amount7, false));
			// Sample spread for quality; 1 samples a single pixel and 5 spreads samples four
			// pixels out.
			props.Add(new Int32Property(PropertyNames.Amount8, 2,1,5));

			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			// Starts from the default controls and only renames and retunes them.
			ControlInfo configUI = CreateDefaultConfigUI(props);
			//Amount1:
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Radius");
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			//Amount2:
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Source Center");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
			// Shows the source image under the Source Center picker so the offset can be placed by
			// eye.
			Surface surface = this.EnvironmentParameters.SourceSurface;
			Bitmap bmp = surface.CreateAliasedBitmap();
			ImageResource imgRes = ImageResource.FromImage(bmp);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, imgRes);
			//Amount3:
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Source Rotate");
			//Amount4:
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Source Zoom");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			//Amount5:
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Destination Zoom");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			//Amount6:
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Hexagonal Warping");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			//Amount7:
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
			// The display name is left empty, so the checkbox shows only this description text.
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Preview Triangle v0");
			//Amount8:
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Quality v0");

			return configUI;
		}

		/// <summary>
		/// Runs before rendering; copies every token value into the fields that Render reads.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
			Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
			Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
			Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
			Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Lattice Transform";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

		/// <summary>
		/// Renders the slice of rois from startIndex for length rectangles, each of which is
		/// handled independently by Render.
		/// </summary>
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
			}
		}
		
/// <summary>
/// Set by Render for quality: the source surface and the largest x and y that samples are clamped
/// to.
/// </summary>
Surface src;
int width;
int height;
		
		void Render (Surface dst, Surface src, Rectangle rect)
		{
			this.src = src;
			// The lattice is centered on the selection's bounding box, not on the whole image.
			Rectangle bounds = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			int cx = ((bounds.Right - bounds.Left) / 2) + bounds.Left;
			int cy = ((bounds.Bottom - bounds.Top) / 2) + bounds.Top;
			
			int sx = 0; int sy = 0;
			
			// The working extent is twice the center minus one. For a selection spanning 0..100,
			// cx is 50 and sw is 99. With an offset selection this can reach past the selection's
			// right edge, so every sampled coordinate is reflected against this extent, capped at
			// the last pixel of the image.
			int sw = cx * 2 - 1;
			// Same rule vertically: bounds from 0 to 100 give cy 50 and sh 99.
			int sh = cy * 2 - 1;
			
			// Caps the extent at the last valid pixel index, so reflected coordinates stay
			// readable.
			width = Math.Min(sw, src.Width - 1);
			height = Math.Min(sh, src.Height - 1);
			
			double angle = 0.0; 
			double D = 0.0;
			double newangle = 0.0;
			double newD = 0.0;
			double hexdist;
			double midX, midY, hx, hy;
			IDictionary<string,double> polar, polar2;
						
			// With Amount1 0.25 and sw 99, the radius a1 is 24 pixels.
			int a1 = (int)(Amount1 * sw);
			int a2 = (int)(Amount2.First * sw);
			int a3 = (int)(Amount2.Second * sh);
			int a4 = Amount3;
			double a5 = Amount4;
			double a6 = Amount5;
			double a7 = Amount6;
			bool a8 = Amount7;
			int a9 = Amount8;

			// The center is shifted by the offset here, but hx and hy add the offset back. The
			// lattice therefore stays on the original center, and only sampling in sx and sy
			// moves.
			cx += a2;
			cy += a3;
			
			for (int y = rect.Top; y < rect.Bottom; ++y) {
				for (int x = rect.Left; x < rect.Right; ++x) {
					// Apothem of a hexagon with radius a1: for a1 24 it is about 20.8.
					hexdist = Math.Sqrt(3)*(a1) / 2;
					hx = (x-cx+a2);
					hy = (y-cy+a3);
					// Destination Zoom scales the lattice before folding, so larger values make
					// smaller cells.
					hx *= a6; hy *= a6;
					// Taking absolute values mirrors all four quadrants onto one, which dmirror
					// needs because it only folds non-negative input.
					if (hx < 0) hx = Math.Abs(hx);
					if (hy < 0) hy = Math.Abs(hy);
					// Folds into a cell 3*a1/2 wide and √3*a1 tall. The width uses integer
					// division, so a1 24 gives 36.
					hx = dmirror(hx, 3*(a1)/2);
					hy = dmirror(hy, Math.Sqrt(3)*(a1));
					// The angle around the cell's middle point picks which of three hexagon
					// centers at the cell corners is nearest.
					polar = to_polar(hx, hy, (a1)/2, hexdist);
					if (polar["angle"] < 120) {midX = 0;midY = 2*hexdist;}
					else if (polar["angle"] < 240) {midX = 3*(a1)/2;midY = hexdist;}
					else {midX = 0; midY = 0;}
					// Polar position of the pixel relative to the chosen hexagon center.
					polar2 = to_polar(hx, hy, midX, midY);
					newangle = polar2["angle"];
					newD = polar2["D"];
		
					// Source Zoom stretches the sampled distance.
					newD *= a5;
					double pow = a7;
					newD = Math.Pow(newD, (pow));
					// Dividing by 100^(pow-1) leaves a distance of 100 unchanged. With pow 2, a
					// distance of 50 becomes 2500/100 = 25 and 100 stays 100.
					newD = newD / Math.Pow(100, pow-1);
		
					// Folds the angle into 0 to 60 degrees, which gives the six-fold mirror
					// symmetry inside each hexagon.
					newangle = dmirror(newangle,60);
					newangle += a4;
							newangle %= 360;
					// Converts degrees to radians, matching the 180 / Math.PI factor in to_polar.
					newangle /= 57.29577951308232;
					
					// Sampling is around the shifted center, so Source Center moves the image
					// under a fixed lattice.
					sx = cx + (int)(newD * Math.Cos(newangle));
					sy = cy + (int)(newD * Math.Sin(newangle));
					// Out-of-range source coordinates are reflected back in: first across 0, then
					// across width-1 and height-1.
					if (sx < 0) sx = Math.Abs(sx);
					if (sy < 0) sy = Math.Abs(sy);
					// With width 100, sx 105 reflects to 93, since mirror(105, 99) gives 198 -
					// 105.
					if (sx >= width) sx = mirror(sx, width - 1);
					if (sy >= height) sy = mirror(sy, height - 1);
					
					// Normal mode writes only inside rect, filling each destination pixel from the
					// averaged source.
					if (!a8) {
						dst[x, y] = quality(sx, sy, a9);
					}else{
						// Preview mode dims the pixel to alpha 125, then copies the sampled source
						// pixel to its own position, marking where samples land.
						ColorBgra sourceColor0 = src[x, y];
						sourceColor0.A = (byte)125;
						dst[x, y] = sourceColor0;
						ColorBgra sourceColor = src[sx, sy];
						dst[sx, sy] = (ColorBgra)sourceColor;
					}
					
				}
			}
		}

		/// <summary>
		/// Returns the distance from (cx, cy) under key "D" and an angle in [0, 360) under key
		/// "angle". The angle starts at 0 toward negative x: offsets (-1,0), (0,1), (1,0) and
		/// (0,-1) give 0, 90, 180 and 270.
		/// </summary>
		IDictionary<string,double> to_polar(double x, double y, double cx, double cy) {
			double newx = x - cx;
			double newy = y - cy;
			double newD;
			double newangle;
			double newangle2;
			double angle;

			newD = Math.Sqrt(Math.Pow(newx,2)+Math.Pow(newy,2) );
			// Asin gives the signed vertical angle and Acos tells which side of the vertical axis
			// the point is on; the steps below combine the two.
			newangle = Math.Asin((newy)/(newD)) * 180 / Math.PI;
			newangle2 = Math.Acos((newx)/(newD)) * 180 / Math.PI;

			angle = Math.Abs(newangle);
			if (newangle2 < 90) {
				angle = 180-angle;
			}
			if (newangle < 0) {
				angle = -(angle);
			}
			
			// Moves negative angles into [0, 360), so (0,-1) becomes 270 instead of -90.
			if (angle<0) {angle = angle+360;}
			
			IDictionary<string,double> dict = new Dictionary<string,double>();
			dict.Add("angle", angle);
			dict.Add("D", newD);
			return dict;
		}
		
		/// <summary>
		/// Triangle-wave fold of a non-negative value into 0..amt. dmirror(150, 60) gives 30 and
		/// dmirror(100, 60) gives 20.
		/// </summary>
		double dmirror(double num, double amt) {
			double x = amt * 2;
				num %= x;
			if (num > amt) num = x - num;
			return num;
		}

		/// <summary>
		/// Integer form of dmirror, used to reflect source coordinates back inside the image.
		/// </summary>
		int mirror(int num, int amt) {
			int x = amt * 2;
				num %= x;
			if (num > amt) num = x - num;
			return num;
		}

		/// <summary>
		/// Averages R, G and B over the center and eight neighbours qual-1 pixels away, clamped to
		/// 0..width and 0..height; alpha comes from the center pixel.
		/// </summary>
		ColorBgra quality(int x, int y, int qual) {
			// Quality 1 gives offset 0, so all nine samples hit the same pixel; quality 2 gives a
			// 3x3 box.
			qual--;
			if (qual < 0) {qual = 0;}
			ColorBgra col1 = src[x+0,y+0];
			ColorBgra col2 = src[x+0,Math.Min(y+qual,height)];
			ColorBgra col3 = src[x+0,Math.Max(y-qual,0)];
			ColorBgra col4 = src[Math.Min(x+qual,width),   y+0];
			ColorBgra col5 = src[Math.Max(x-qual,0),   y+0];
			ColorBgra col6 = src[Math.Min(x+qual,width),   Math.Min(y+qual,height)];
			ColorBgra col7 = src[Math.Min(x+qual,width),   Math.Max(y-qual,0)];
			ColorBgra col8 = src[Math.Max(x-qual,0),   Math.Min(y+qual,height)];
			ColorBgra col9 = src[Math.Max(x-qual,0),   Math.Max(y-qual,0)];
			ColorBgra result = col1;
			// The sum of nine bytes is at most 2295, so an int holds it and dividing by 9 keeps it
			// within a byte.
			result.R = (byte)((col1.R+col2.R+col3.R+col4.R+col5.R+col6.R+col7.R+col8.R+col9.R)/9);
			result.G = (byte)((col1.G+col2.G+col3.G+col4.G+col5.G+col6.G+col7.G+col8.G+col9.G)/9);
			result.B = (byte)((col1.B+col2.B+col3.B+col4.B+col5.B+col6.B+col7.B+col8.B+col9.B)/9);
			return result;
		}
		
	}
}
