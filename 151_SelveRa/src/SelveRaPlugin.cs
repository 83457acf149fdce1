/*
 * Moves the whole source image along a curve through three user-placed points, showing the
 * position at a chosen time, a half-transparent preview with the path, or exporting a PNG
 * sequence. OnSetRenderInfo copies the dialog's token into fields, and Render reads them on every
 * rectangle it is given. Each Render call builds the full shifted image in a clone of the source,
 * then copies only its own rectangle to the destination. An export starts when the increment
 * button's value differs from LastButton. That comparison is made under a lock, so only the first
 * Render call after a click opens the save dialog.
 */
namespace SelveRa
{
	using PaintDotNet;
	using PaintDotNet.Effects;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.PropertySystem;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "TR's Keyframe")]
	public class SelveRaPlugin : PropertyBasedEffect
	{
		/// <summary>
		/// Each rendering thread gets its own generator, replaced at the start of every OnRender
		/// batch.
		/// </summary>
		[ThreadStatic]
		private static Random RandomNumber;
		private int randomSeed;
		private int instanceSeed;
		/// <summary>
		/// Amount1 to Amount3 are the start, via and end points, each axis in -1..1 relative to the
		/// canvas centre; Render maps them to pixels.
		/// </summary>
		Pair<double, double> Amount1 = Pair.Create<double, double>(0.0, 0.0);
		Pair<double, double> Amount2 = Pair.Create<double, double>(0.0, 0.0);
		Pair<double, double> Amount3 = Pair.Create<double, double>(0.0, 0.0);
		/// <summary>
		/// Fraction 0..1 of the way along the flattened path.
		/// </summary>
		double Amount4;
		/// <summary>
		/// Tension handed to GraphicsPath.AddCurve; 0 gives straight segments, larger values bend
		/// the curve more.
		/// </summary>
		double Amount5 = 0.75;
		bool Amount6;
		/// <summary>
		/// Number of export steps; Render advances by 1/Amount7 per frame.
		/// </summary>
		int Amount7 = 10;
		/// <summary>
		/// Amount8 is the increment button's counter (0..255, so the byte cast keeps it intact),
		/// and LastButton is the value last seen; a mismatch means the button was clicked.
		/// </summary>
		byte Amount8;
		byte LastButton;
		/// <summary>
		/// Path chosen in the save dialog, or empty when the dialog was cancelled.
		/// </summary>
		string cboard;
		/// <summary>
		/// Several threads run Render at once; this lock makes the check-and-update of LastButton
		/// atomic.
		/// </summary>
		private readonly object exportLock = new object();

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

		public static string StaticName
		{
			get
			{
				return "TR's Keyframe";
			}
		}
		
		public static Image StaticIcon
		{
			get
			{
				// Loads the embedded resource named icon.png, scoped to this type's namespace.
				return new Bitmap(typeof(SelveRaPlugin), "icon.png");
			}
		}
		
		public static string SubmenuName
		{
			get
			{
				return "Object";
			}
		}
		
		public SelveRaPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{
			// Only the low 32 bits of the tick count are kept; the value feeds the random seed.
			this.instanceSeed = (int)DateTime.Now.Ticks;
		}
		
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
			props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
			props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
			props.Add(new DoubleVectorProperty(PropertyNames.Amount3, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
			props.Add(new DoubleProperty(PropertyNames.Amount4, 0.0, 0, 1));
			props.Add(new DoubleProperty(PropertyNames.Amount5, 0.75, 0.1, 1.5));
			props.Add(new BooleanProperty(PropertyNames.Amount6, false));
			props.Add(new Int32Property(PropertyNames.Amount7, 10, 1, 100));
			props.Add(new Int32Property(PropertyNames.Amount8, 0, 0, 255));

			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo info = CreateDefaultConfigUI(props);

			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Start");
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
			
			{
				// The underlay shows the source cropped to the selection bounds. The same crop is
				// repeated for the via and end point controls.
				Rectangle srcRectInt = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
				ImageResource image = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(srcRectInt));
				info.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, image);
			}

			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Via Point");
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

			{
				Rectangle srcRectInt = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
				ImageResource image = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(srcRectInt));
				info.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, image);
			}

			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "End");
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

			{
				Rectangle srcRectInt = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
				ImageResource image = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(srcRectInt));
				info.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.StaticImageUnderlay, image);
			}

			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Time");
			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Path Shape");
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			info.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

			// The checkbox gets no caption above it; the description text serves as its label.
			info.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
			info.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Show Path");			

			info.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Export count");

			info.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
			// Each click raises the value by one. OnSetRenderInfo picks up the new value, and
			// Render treats the change as an export request.
			info.SetPropertyControlType(PropertyNames.Amount8, PropertyControlType.IncrementButton);
			info.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.ButtonText, "Export Frames");

			return info;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			this.Amount1 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount1).Value;
			this.Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
			this.Amount3 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount3).Value;
			this.Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
			this.Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
			this.Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
			this.Amount7 = newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value;
			this.Amount8 = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
			
			// Changing the button counter also changes the seed used by GetRandomNumberGenerator.
			this.randomSeed = this.Amount8;

			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			props[ControlInfoPropertyNames.WindowTitle].Value = "TR's Keyframe- v1.1";
			base.OnCustomizeConfigUIWindowProperties(props);
		}
		
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty batch returns before a generator is created.
			if (length == 0) return;
			RandomNumber = GetRandomNumberGenerator(rois, startIndex);
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
			}
		}

		private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
		{
			Rectangle rect = rois[startIndex];
			// Seeds from the instance, the button counter and the first rectangle's corner. For
			// example, with randomSeed 1 and a rectangle at (2,3), the seed is 65536 ^ 512 ^ 3 =
			// 66051, further XORed with instanceSeed.
			return new Random(this.instanceSeed ^ (this.randomSeed << 16) ^ (rect.X << 8) ^ rect.Y);
		}

		/// <summary>
		/// Builds a cardinal spline through the three points with the given tension and flattens it
		/// to line segments within 0.01 pixel. It returns the vertices in order from p0 to p2, so
		/// array position stands in for time.
		/// </summary>
		private PointF[] spline(PointF p0, PointF p1, PointF p2, float tension)
		{
			PointF[] _points = new PointF[3] { p0, p1, p2 };
			PointF[] output = new PointF[0];

			using (System.Drawing.Drawing2D.GraphicsPath _path = new System.Drawing.Drawing2D.GraphicsPath())
			{
				try
				{
					_path.AddCurve(_points, tension);
					_path.Flatten(null, 0.01f);
					output = new PointF[_path.PointCount];
					output = _path.PathPoints;
				}
				finally
				{
				}
			}			

			return output;
		}

		/// <summary>
		/// Must run on an STA thread because the WinForms dialog requires one; Render reads the
		/// result from cboard after joining the thread.
		/// </summary>
		public void SaveImages()
		{
			// Asks the user for the file name under which the frames are saved.
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			string d = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDialog1.InitialDirectory = d;
			saveFileDialog1.Filter = "PNG file (*.png)|*.png";
			saveFileDialog1.FilterIndex = 1;
			saveFileDialog1.RestoreDirectory = false;
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				cboard = saveFileDialog1.FileName;
			}
			else
			{
				cboard = string.Empty;
			}
		}

		void Render(Surface dst, Surface src, Rectangle rect)
		{
			float _halfWidth;
			float _halfHeight;
			_halfWidth = ((float)src.Width / 2);
			_halfHeight = ((float)src.Height / 2);

			float fTime = (float)this.Amount4;
			// Maps -1..1 to 0..width. For example, a width of 800 gives _halfWidth 400, and First
			// = -0.5 yields -200 + 400 = 200.
			PointF pointA = new PointF((float)Amount1.First * _halfWidth + _halfWidth, (float)Amount1.Second * _halfHeight + _halfHeight);
			PointF pointB = new PointF((float)Amount2.First * _halfWidth + _halfWidth, (float)Amount2.Second * _halfHeight + _halfHeight);
			PointF pointC = new PointF((float)Amount3.First * _halfWidth + _halfWidth, (float)Amount3.Second * _halfHeight + _halfHeight);

			// Amount7 is at least 1, so the step lies in (0, 1].
			float step = 1 / (float)Amount7;

			PointF[] fPoints;
			PointF point;
			PointF position;

			fPoints = spline(pointA, pointB, pointC, (float)Amount5);
			// Time is scaled to a vertex index. With 101 vertices, Time 0.5 picks index 50 and
			// Time 1 picks index 100, the last one; the 0..1 range keeps the index in bounds.
			point = fPoints[(int)(fTime * (fPoints.Length - 1))];
			// The shift is relative to the start point and truncated to whole pixels; at Time 0
			// the curve's first vertex is the start point, so the image stays in place.
			position = new PointF((int)(point.X - pointA.X), (int)(point.Y - pointA.Y));

			Surface newSurface = src.Clone();			

			bool exportRequested;
			lock (this.exportLock)
			{
				exportRequested = this.LastButton != this.Amount8;
				this.LastButton = this.Amount8;
			}
			if (exportRequested)
			{
				// Render blocks on Join until the dialog closes, so cboard is set before it is
				// read.
				Thread thread = new Thread(SaveImages);
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				thread.Join();

				if(cboard != String.Empty)
				{
					int renderCount = 0;
					float renderStep = 0;
					// Frames are taken at 0, step, 2*step and so on while below 1, so the end
					// point itself is never exported. With Amount7 = 4, the steps 0, 0.25, 0.5 and
					// 0.75 give four frames.
					while (renderStep < 1)
					{
						PointF tempPoint = fPoints[(int)(renderStep * (fPoints.Length - 1))];
						position = new PointF((int)(tempPoint.X - pointA.X), (int)(tempPoint.Y - pointA.Y));

						// Clearing first leaves the area the shifted source does not cover
						// transparent in each frame.
						newSurface.Clear(ColorBgra.Transparent);
						newSurface.CopySurface(src, new System.Drawing.Point((int)position.X, (int)position.Y));

						// The frame number goes before the extension, so "frames.png" becomes
						// "frames0.png", "frames1.png", and so on.
						string fileName = cboard.Insert(cboard.Length - Path.GetExtension(cboard).Length, String.Format("{0}", renderCount++));

						using (System.Drawing.Bitmap image = new RenderArgs(newSurface).Bitmap)
						{
							image.Save(fileName);
						}

						renderStep += step;
					}
				}
			}
			else
			{
				// The preview keeps the unshifted source in the clone, blends a half-opacity copy
				// at the current offset over it, then draws the flattened path in red.
				if (Amount6)
				{
					using (System.Drawing.Graphics g = new RenderArgs(newSurface).Graphics)
					{
						using (System.Drawing.Bitmap image = new RenderArgs(src).Bitmap)
						{
							// Create a color matrix object  
							ColorMatrix matrix = new ColorMatrix();

							// Set the opacity to 0.5 
							matrix.Matrix33 = 0.5f;

							// Create image attributes  
							ImageAttributes attributes = new ImageAttributes();

							// Set the color(opacity) of the image  
							attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

							// Now draw the semi transparent image.  
							System.Drawing.Rectangle r = new System.Drawing.Rectangle((int)position.X, (int)position.Y, image.Size.Width, image.Size.Height);

							g.DrawImage(image, r, 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
							attributes.Dispose();

							// Draw the path
							g.DrawCurve(Pens.Red, fPoints);
						}
					}
				}
				else
				{
					// Without the preview, the result is only the shifted source on a transparent
					// background.
					newSurface.Clear(ColorBgra.Transparent);

					using (System.Drawing.Bitmap image = new RenderArgs(src).Bitmap)
					{
						using (System.Drawing.Graphics g = new RenderArgs(newSurface).Graphics)
						{
							g.DrawImage(image, position);
						}
					}
				}				
			}			

			// Keeps LastButton in step even on calls that skipped the locked check.
			this.LastButton = this.Amount8;

			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				// The clone is disposed before an early return, leaving the rest of this rectangle
				// unwritten.
				if (IsCancelRequested) { newSurface.Dispose(); return; }
				for (int x = rect.Left; x < rect.Right; x++)
				{
					// Only this call's rectangle is copied, although newSurface holds the whole
					// image.
					dst[x, y] = newSurface[x, y];
				}
			}
			newSurface.Dispose();
		}
	}
}
