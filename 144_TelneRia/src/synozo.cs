/*
 * Implements a Paint.NET effect that draws onto the output surface by tracing colour boundaries of
 * the source image from a point picked on a pad, adding each traced dot to whatever earlier passes
 * left there. Property values flow from OnCreatePropertyCollection through the dialog into
 * OnSetRenderInfo, which copies them to fields and arms the noskip flag. OnRender then hands every
 * rectangle to Render, but only the first call after each OnSetRenderInfo does any work, and it
 * works over the whole surface. Between passes the class keeps shared state: the drawing itself on
 * dst, the pixels hidden under the cursor ring, and a 16-slot ring of undo snapshots saved as
 * bitmap files in the temp folder.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
namespace TelneRia
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MellaTia";
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public System.Version Version
        {
            get
            {
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.mellatia.example");
            }
        }
    }
    /// <summary>
    /// The attribute ties this effect to the metadata class above.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="SynoZo")]
    public class TelneRiaPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Keys for the nine dialog properties, in the order the controls are added and read back.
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
          	Amount9
           
        }
        
        /// <summary>
        /// Each thread gets its own generator because the field is ThreadStatic, and OnRender
        /// replaces it on every call.
        /// </summary>
        [ThreadStatic]
        private static Random RandomNumber;
        /// <summary>
        /// Taken from the clock's ticks once per instance, truncated to int, and mixed into every
        /// generator seed.
        /// </summary>
        private int instanceSeed;
        private int randomSeed;
        /// <summary>
        /// Last undo-button count seen; a different Amount8 value means the button was pressed
        /// since the previous pass.
        /// </summary>
        private byte UndoButton;
        /// <summary>
        /// Index of the newest snapshot file, kept in 0..15 by masking with 15.
        /// </summary>
        private byte UndoCount;
        /// <summary>
        /// How many snapshots can still be restored, capped at 16 so it never exceeds the number of
        /// file slots.
        /// </summary>
        private byte UndoBase;
        private bool UndoReady;
        /// <summary>
        /// Whether Ctrl was held on the previous pass; a snapshot is taken only on the change from
        /// false to true.
        /// </summary>
        private bool drawn;
        /// <summary>
        /// True when hold contains the pixels the cursor ring covered, so the next pass can paint
        /// them back before drawing.
        /// </summary>
        private bool holdimage;
        public static string StaticName
        {
            get
            {
                return "TR's DoodleMatic";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }
		
		
	 	/// <summary>
	 	/// Lets only one Render call per OnSetRenderInfo do the full-surface work; it is reset to
	 	/// true for every new token.
	 	/// </summary>
	 	private bool noskip = true;
	 	private double Amount1 = 0.05;
        private int Amount2 = 0;
        private Pair<double, double> Amount3 = Pair.Create(0.0, 0.0);
        private ColorBgra Amount4 = ColorBgra.FromBgr(0,0,0);
        private ColorBgra Amount5 = ColorBgra.FromBgr(0,0,0);
        private byte Amount6 = 0;
        private bool Amount7 = false;
        private byte Amount8 = 0;
        private bool Amount9 = false;
        
        /// <summary>
        /// Last clear-button count seen; starting at 255 means the first pass, with the default
        /// count of 0, clears the canvas.
        /// </summary>
        private byte CLS=255;
		/// <summary>
		/// Holds the patch under the cursor; the cursor square is at most 30 + 2 pixels wide, so 35
		/// by 35 is enough.
		/// </summary>
		private Bitmap hold=new Bitmap(35,35);
		/// <summary>
		/// Destination rectangle of that saved patch on dst.
		/// </summary>
		private Rectangle orect=new Rectangle();

        public TelneRiaPlugin()
			: base(StaticName, StaticIcon, SubmenuNames.Artistic, EffectFlags.Configurable)
        {
            this.instanceSeed = (int)DateTime.Now.Ticks;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
			ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
        	ColorBgra SecondaryColor = EnvironmentParameters.SecondaryColor;
        	
            List<Property> props = new List<Property>();

            // Amount1 ranges 0..1; Render turns it into both the colour tolerance and the scale of
            // the drawing area.
            props.Add(new DoubleProperty(PropertyNames.Amount1, 0.05, 0.00, 1.0));
            props.Add(new Int32Property(PropertyNames.Amount2, 0, 0, 10));

            props.Add(new DoubleVectorProperty(PropertyNames.Amount3, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            // Colours are stored as opaque 24-bit ints defaulting to the current primary and
            // secondary colours; alpha is forced to 255 and then dropped by ToOpaqueInt32.
            props.Add(new Int32Property(PropertyNames.Amount4, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(PrimaryColor.B, PrimaryColor.G, PrimaryColor.R, 255)), 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.Amount5, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(SecondaryColor.B, SecondaryColor.G, SecondaryColor.R, 255)), 0, 0xffffff));
            // Each click of the increment button raises this Int32 value; Render detects a click
            // by comparing it with the last value seen.
            props.Add(new Int32Property(PropertyNames.Amount6, 0, 0, 255));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));
            props.Add(new Int32Property(PropertyNames.Amount8, 0, 0, 255));
            props.Add(new BooleanProperty(PropertyNames.Amount9, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
        	ControlInfo configUI = CreateDefaultConfigUI(props);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Small Detail/Small Pen ---------------------------Large Detail/Full Page");
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Line Width");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Doodle Pad (Hold CTRL to Doodle)");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
			Surface src = EnvironmentParameters.SourceSurface;
        	// The pad shows the source image as its underlay, so a pad position lines up with a
        	// spot in the picture.
        	Bitmap b = src.CreateAliasedBitmap();
        	ImageResource imageres = ImageResource.FromImage((Image)b);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.StaticImageUnderlay, imageres);
            
			
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Doodle Color");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PropertyControlType.ColorWheel);
            
            
            
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Paper Color");
            configUI.SetPropertyControlType(PropertyNames.Amount5, PropertyControlType.ColorWheel);
			
			
			
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.ButtonText, "Clear");
			
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Transparent Paper");
            
            
            
			configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlType(PropertyNames.Amount8, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.ButtonText, "Undo - Erase Last");
            
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.Description, "Hide Cursor (Before pressing OK)");
            
            
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.Amount1 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            this.Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            this.Amount3 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            // FromOpaqueInt32 restores the colour with full alpha.
            this.Amount4 = ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value);
            this.Amount5 = ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount5)).Value);
            this.Amount6 = (byte)((Int32Property)newToken.GetProperty(PropertyNames.Amount6)).Value;
            randomSeed = this.Amount6;
            this.Amount7 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
            this.Amount8 = (byte)((Int32Property)newToken.GetProperty(PropertyNames.Amount8)).Value;
            // Being assigned last, the undo count is the value randomSeed keeps for
            // GetRandomNumberGenerator.
            randomSeed = this.Amount8;
            this.Amount9 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount9)).Value;
			
			     	// Re-arms Render so the new settings are drawn on the next OnRender call.
			     	noskip = true;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "TR's DoodleMatic - v1.4";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }
            // A new generator is built for each call, seeded from the first rectangle of the
            // batch.
            RandomNumber = GetRandomNumberGenerator(rois, startIndex);

            for (int i = startIndex; i < (startIndex + length); i++)
            {
					Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle roi = rois[startIndex];
            // XOR-mixes the instance seed, randomSeed shifted 16 bits, the rectangle's X shifted 8
            // bits, and its Y; randomSeed 1 with a rectangle at (0, 0) gives instanceSeed ^ 65536.
            return new Random(instanceSeed ^ (randomSeed << 16) ^ (roi.X << 8) ^ roi.Y);
        }
        
        /// <summary>
        /// Converts a pixel to integer Y, U and V with the BT.601 studio-range formulas, writing
        /// into the caller's three-element array; white gives Y = ((220 * 255 + 128) &gt;&gt; 8) +
        /// 16 = 235 with U = V = 128, and black gives Y = 16.
        /// </summary>
        private void YUV(ColorBgra pixel, ref int[] yuv)
        {
        	int[] rgb= { pixel.R, pixel.G, pixel.B, };
        	
        	yuv[0]= ((( 66 * rgb[0] + 129 * rgb[1] +  25 * rgb[2] + 128) >> 8) +  16);
			yuv[1]= (((-38 * rgb[0] -  74 * rgb[1] + 112 * rgb[2] + 128) >> 8) + 128);
			yuv[2]= (((112 * rgb[0] -  94 * rgb[1] -  18 * rgb[2] + 128) >> 8) + 128);
        }
		
		/// <summary>
		/// Runs one whole drawing pass over dst, ignoring rect: restore the old cursor patch, clear
		/// if asked, snapshot or undo, trace from the pad point while Ctrl is held, then save the
		/// new cursor patch and draw the ring. Calls after the first only write pixel (0, 0) back
		/// to itself, leaving dst unchanged.
		/// </summary>
		void Render(Surface dst, Surface src, Rectangle rect)
		{
			if (noskip)
			{
			noskip = false;
			try
			{
				// Both objects wrap dst, so GDI+ drawing and direct pixel writes land on the same
				// surface.
				Bitmap bitmap1 = new RenderArgs(dst).Bitmap;
            	Graphics graphics1 = new RenderArgs(dst).Graphics;
            	Graphics graphics2 = Graphics.FromImage((Image)hold);
            	
            	graphics1.SmoothingMode=SmoothingMode.None;
            	// SourceCopy with no smoothing writes colour and alpha as they are, so restored
            	// patches and transparent paper are not blended with what lies beneath.
            	graphics1.CompositingMode=CompositingMode.SourceCopy;
            	graphics2.SmoothingMode=SmoothingMode.None;
            	graphics2.CompositingMode=CompositingMode.SourceCopy;
				
				// Paints back the pixels the previous pass's cursor ring covered, before anything
				// reads or saves dst.
				if (holdimage)
				{
					graphics1.DrawImage((Image)hold, orect, new Rectangle(0, 0, orect.Width, orect.Height), GraphicsUnit.Pixel);			
				}
            	holdimage = false;
           		
            	// Amount1 = 0.05 gives tolerance 7.3 and scale 1.0495; Amount1 = 1 gives 127 and
            	// 1.99.
            	double tolerance = Amount1 * 126 + 1;
            	double scale = Amount1 * .99 + 1;
            	
            	// A changed clear count means the Clear button was pressed; the canvas is wiped to
            	// transparent or to the paper colour.
            	if (CLS!=this.Amount6)
            	{
            		holdimage = false;
            		CLS = this.Amount6;
            		if (Amount7)
         				dst.Clear(ColorBgra.FromBgra(0,0,0,0));
         			else
	         			dst.Clear(Amount5);
				}
            	Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            	// The eight neighbour offsets in counter-clockwise screen order starting upward:
            	// up, up-left, left, down-left, down, down-right, right, up-right.
            	int[] coordx = new int[] { 0, -1, -1, -1, 0, 1, 1, 1 };
            	int[] coordy = new int[] { -1, -1, 0, 1, 1, 1, 0, -1 };
            	bool isOut = true;
            	
            	// Maps the pad value from -1..1 to the selection's span. For example, 0 on a
            	// 400-wide selection gives x = Left + 200, and -1 gives Left.
            	Point start = new Point(selection.Left + (int)((1+Amount3.First)/2.0 * selection.Width),
					                    selection.Top + (int)((1+Amount3.Second)/2.0 * selection.Height));
				int[] color = new int[3];
            	
				
            	ColorBgra c;
            	// The source colour at the pad point becomes the reference every traced pixel is
            	// compared with.
            	YUV(src.GetBilinearSampleClamped(start.X, start.Y), ref color);
				
            	Point p = start;
            	int direction = 2;
			
            	// Drawing happens only while Ctrl alone is held, since any extra modifier makes
            	// this comparison fail.
            	bool drawnew = (Control.ModifierKeys == Keys.Control);
            	string s = System.IO.Path.GetTempPath();
            	
            	// On the pass where Ctrl goes down, dst is saved to the next of 16 temp files
            	// before the new stroke is drawn; UndoCount 15 becomes 16 & 15 = 0, so file 0 is
            	// overwritten.
            	if (this.drawn != drawnew)
            	{
            		if (drawnew && !(this.drawn))
            		{
            			UndoCount++;
            			UndoCount = (byte)(UndoCount & 15);
            			UndoBase++;
            			if (UndoBase > 16)
            				UndoBase = 16;
            			using (Bitmap bbb = new RenderArgs(dst).Bitmap) 
							{bbb.Save(s+"TRDM"+UndoCount.ToString()+".bmp");}
            			UndoReady = true;
            		}
            		this.drawn = drawnew;
            	}
            	
            	// An undo press loads the newest snapshot, steps UndoCount back (0 - 1 wraps to
            	// 255, masked to 15) and copies it over dst, removing the stroke drawn after it
            	// was saved.
            	if (UndoButton != this.Amount8)
            	{
            		UndoButton = this.Amount8;
					if ((UndoReady)&(UndoBase>0))
					{
						UndoBase--;
						Bitmap bbb=new Bitmap(s+"TRDM"+UndoCount.ToString()+".bmp");
						UndoCount--;
						UndoCount = (byte)(UndoCount & 15);
            			using (Graphics gg = new RenderArgs(dst).Graphics)
            			{
            				gg.SmoothingMode=SmoothingMode.None;
            				gg.CompositingMode=CompositingMode.SourceCopy;
            				gg.DrawImage(bbb,0,0);
            			}
            			bbb.Dispose();
            		}
            	}
            	// fill1 limits where dots are placed; with Amount1 below 1 it is the selection
            	// scaled by scale and centred on the pad point, so a 400 by 300 selection at
            	// Amount1 0.05 gives a 419 by 314 box around that point.
            	Rectangle fill1 = selection;
            	
            	if (Amount1 != 1)
            	{
            		fill1.Width = (int)(selection.Width*scale);
            		fill1.Height = (int)(selection.Height*scale);
            		fill1.X = start.X-(fill1.Width/2);
            		fill1.Y = start.Y-(fill1.Height/2);
            	}
            	
            	// Cursor size is the selection width divided by 80, clamped to 10..30: 400 wide
            	// gives 10, 1600 gives 20, 4000 gives 30.
            	int S = Int32Util.Clamp(selection.Width / 80, 10, 30);
            	Rectangle cursor= new Rectangle(start.X - S / 2, start.Y - S / 2, S, S);
            	
            	if (drawnew)
            	{
            		if (holdimage)
						{
							graphics1.DrawImage((Image)hold, orect, new Rectangle(0, 0, orect.Width, orect.Height), GraphicsUnit.Pixel);			
						}
					
            		// Walks up from the pad point while pixels stay within tolerance of the
            		// reference and inside the selection; stepping back one pixel on failure
            		// leaves start, when the pad point lies in the selection, on the topmost
            		// matching pixel with the boundary pixel just above it.
            		while (true)
            		{
            			int[] here = new int[3];
            			YUV(src.GetBilinearSampleClamped((int)(start.X), (int)(start.Y)), ref here);
				
						double diff = Math.Sqrt((here[0] - color[0]) * (here[0] - color[0]) +
					                            (here[1] - color[1]) * (here[1] - color[1]) +
					                          	(here[2] - color[2]) * (here[2] - color[2]));
				
					    bool isDiff = (int)diff > tolerance;
					    
            			if (isDiff || !selection.Contains(start))
            			{
            				isOut = false;
            				start.Y = start.Y + 1;
            				p = start;
            				break;
            			}
            			
						
					    start.Y = start.Y - 1 ;
            		}
				
            		// Caps the trace at twice the selection's perimeter in steps, 1400 for 400 by
            		// 300, so a trace that never returns to start still ends.
            		int maxl = selection.Width * 2 + selection.Height * 2 ;
					
            		do
            		{
            			// Scans the eight neighbours counter-clockwise beginning two positions
            			// before the last move's direction; the initial direction 2 makes the
            			// first candidate the pixel above start.
            			for (int i = -(2); i < 6; ++i)
            			{
            				int d = ((i + direction) + 8) % 8;
            				Point n = new Point(coordx[d] + p.X, coordy[d] + p.Y);
            				
            				// Reaching start again closes the outline and ends the outer loop.
            				if (n == start)
	            			{
	            				p = n;
	            				break; 
	            			}
            				
            				c = src.GetBilinearSampleClamped((int)(n.X), (int)(n.Y));
            				
							int[] cc = new int[3];
            				YUV(c, ref cc);
            				
							double diff = Math.Sqrt((cc[0] - color[0]) * (cc[0] - color[0]) +
						                            (cc[1] - color[1]) * (cc[1] - color[1]) +
						                          	(cc[2] - color[2]) * (cc[2] - color[2]));
							
						    bool isDiff = (int)diff > tolerance;
            				
            				// A move is taken only to a neighbour inside the selection that
            				// differs from the reference colour, so the path follows pixels just
            				// across the colour boundary.
            				if (selection.Contains(n))
	            			{
	            				if (isDiff)
	            				{
	            					p = n;
	            					
	            					
	            					// Dots outside fill1 are skipped but the trace still moves; a
	            					// width of 0 sets one pixel directly, otherwise a 1 by 1
	            					// ellipse stroked with a pen of that width gives a dot about
	            					// that wide.
	            					if (fill1.Contains(p)){
										if (Amount2!=0){
		            						using (Pen pen = new Pen((Color)Amount4, (float)Amount2)) 
							            		{graphics1.DrawEllipse(pen,p.X,p.Y,1,1);}
		            					}else{
		            						c=Amount4;
		            						dst[p.X,p.Y]=c;}}
	            					
	            					
	            					// The next scan starts relative to this direction.
	            					direction = d;
	            					break;
	            				}
	            			}
            			}
            			// Counts down on every outer step, including steps where no neighbour
            			// qualified and p stayed put.
            			maxl=maxl-1;
            		}
            		while (p != start && maxl > 0);  
            	}
            	
            	// Copies the square under the cursor, two pixels larger than it, into hold before
            	// the ring is drawn, so the next pass can erase the ring by painting it back.
            	graphics2.DrawImage((Image)bitmap1,new Rectangle(0, 0,cursor.Width+2, cursor.Height+2),
            	                	new Rectangle(cursor.Left, cursor.Top, cursor.Width+2, cursor.Height+2),GraphicsUnit.Pixel);
            	holdimage=true;
            	orect = new Rectangle(cursor.Left, cursor.Top, cursor.Width+2, cursor.Height+2);
            	
            	// With Hide Cursor set no ring is drawn, so the result committed with OK holds
            	// only the drawing.
            	if (Amount9==false)
            	{
            		// Two 2-pixel rings, blue then yellow, are drawn one pixel apart inside the
            		// cursor square.
            		Pen screen=new Pen(Color.Blue);
            		screen.Width=2;
            		graphics1.DrawEllipse(screen,new Rectangle(cursor.Left+2, cursor.Top+2, cursor.Width-2, cursor.Height-2));
            		screen=new Pen(Color.Yellow);
            		screen.Width=2;
            		graphics1.DrawEllipse(screen,new Rectangle(cursor.Left+1, cursor.Top+1, cursor.Width-1, cursor.Height-1));
            		screen.Dispose();
            	}
            	// Any exception in the pass, such as a failed snapshot save or load, is caught and
            	// dropped, leaving dst as far as the pass got.
            	graphics1.Dispose();
				bitmap1.Dispose();
            	graphics2.Dispose();
			}catch(Exception){}} 
            else {dst[0,0]=dst[0,0];}
		}
	}
}
