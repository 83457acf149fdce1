/*
 * Paints random curved strokes and dots over a copy of the source image, then copies the result
 * into the destination, clipped to the selection. OnSetRenderInfo copies the config token into
 * fields, turning LineLen and Trim into divisors, and then calls MyRender. MyRender seeds a Random
 * from the token, so the same settings give the same picture. It gives each of the 50 blips a
 * random first segment, then runs passes in proportion to the image diagonal. Each pass draws
 * every blip as a dotted curve, a solid curve or a filled dot, then moves it on from where its
 * last segment ended.
 */
using System;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using System.Drawing;

using System.Drawing.Drawing2D;
using JaldaLio.Properties;
using RalveLia;

namespace JaldaLio
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "iPollock")]
	public class EffectPlugin
		: Effect
	{
		/// <summary>
		/// Seed for the Random in MyRender, so repeated renders with equal settings place every
		/// stroke identically.
		/// </summary>
		int seed =0;
		public static string StaticName
		{
			get
			{
				return "iPollock";
			}
		}

		public static Bitmap StaticImage
		{
			get
			{
				return Resources.Icon;
			}
		}

		public static string StaticSubMenuName
		{
			get
			{
				return "Iterative lines";
			}
		}

        int DnD = 5;      //the more predominate the droplets the lower this DnD
                            // is
        int Curvy = 1;    //= curvyness
        double Thick = 2;   //= Thickness;
		/// <summary>
		/// Divisor for the step length: OnSetRenderInfo stores 12 minus the slider value, so a
		/// higher slider gives longer steps; it must not be 0, because it divides n.
		/// </summary>
		int LineLen = 5;
        /// <summary>
        /// Divisor of the image diagonal giving the pass count; with an 800x600 image (diagonal
        /// 1000) and Trim 10 there are 100 passes.
        /// </summary>
        int Trim = 1;
        Color[] icolor = new Color[50];//"Line color"
        Blip[] blip = new Blip[50];  
        /// <summary>
        /// Compared with rnd.Next(20): a dotted curve is drawn when the draw is at least DVL, so
        /// DVL 3 gives dots 17 times in 20 and a solid curve otherwise.
        /// </summary>
        int DVL = 3;


        public EffectPlugin() : 
            base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
		{
		}

		public override EffectConfigDialog CreateConfigDialog()
		{
			return new EffectPluginConfigDialog();
		}

		public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
		}



		protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
            EffectPluginConfigToken newtoken = (EffectPluginConfigToken)parameters;

            DnD =  newtoken.DripsDriz;
            Curvy = newtoken.Curvy;
            Thick = newtoken.Thickness;
			icolor=newtoken.iColor;

			seed = newtoken.Seed;
			// Example: slider 2 gives LineLen 10, so with n = 1000 a step is at most 99 pixels.
			LineLen = 12-newtoken.LineLen;
            Trim = 21-newtoken.Trim;
            DVL=newtoken.DrizVsLine;

            MyRender(dstArgs.Surface, srcArgs.Surface);
        }

        void MyRender(Surface dst, Surface src)
        {
            Random rnd = new Random(seed);

			// Blips are rebuilt on every render, and blip k takes color k, so the token's color
			// array needs at least 50 entries.
			for (int k = 0; k < blip.Length; k++)
			{
				blip[k] = new Blip(icolor[k]); // this shouldn't have to go here, but the
			}                                  //program crashes without it


			using (Bitmap tmpBmp = new Bitmap(src.Width, src.Height))
			{
				foreach (Blip b in blip)
				{
					// On a fresh blip, From and To are both (0,0), so direction becomes Atan2(0,
					// 0.0001) = 0 before From is overwritten just below.
					b.preblip();
					
					b.From.X = rnd.Next(src.Width);
					b.From.Y = rnd.Next(src.Height);

							float tmpx = 0;
							float tmpy = 0;

							// rnd.Next(3) - 1 yields -1, 0 or 1, so each axis either stays put or
							// moves up to a tenth of the image size either way.
							tmpx = (float)b.From.X + rnd.Next(src.Width / 10) * (rnd.Next(3) - 1);
							tmpy = (float)b.From.Y + rnd.Next(src.Height / 10) * (rnd.Next(3) - 1);


							tmpx = tmpx >= tmpBmp.Width ? tmpBmp.Width - 1 : tmpx < 0 ? 0 : tmpx;
							tmpy = tmpy >= tmpBmp.Height ? tmpBmp.Height - 1 : tmpy < 0 ? 0 : tmpy;


							b.To = new PointF(tmpx, tmpy);
							b.drip = false;
							b.flip = (rnd.Next(2) == 0);

					b.setblip();

				}

					using (Graphics g = Graphics.FromImage(tmpBmp))
					{
                        // Starts from the source pixels, so the strokes are composited over the
                        // image and not over a blank bitmap.
                        g.DrawImage(src.CreateAliasedBitmap(), 0, 0);
					}

					// n is also the base for the step length further down, so Trim affects both
					// pass count and stroke reach.
					for (int n = (int)Math.Sqrt(Math.Pow(tmpBmp.Width, 2) + Math.Pow(tmpBmp.Height, 2)) / Trim, j = 0; j < n; j++)
					{

						// Returning here skips the copy into dst, so a cancelled render writes
						// nothing.
						if (IsCancelRequested) { return; }

						foreach (Blip b in blip)
						{

						if (IsCancelRequested) {return;}

						using (Graphics g = Graphics.FromImage(tmpBmp))
						{
						g.CompositingMode = CompositingMode.SourceOver; //required for blend mode
                        g.SmoothingMode = SmoothingMode.HighQuality;
						using (Pen p = new Pen(b.color))
						{
							if (b.drip)
							{
							    // The ellipse's top-left corner sits at To, and its size is curve
							    // * Thick * 5.
							    g.FillEllipse(new SolidBrush(b.color), b.To.X, b.To.Y, b.curve * (float)Thick*5, b.curve * (float)Thick*5);


							}
							else
							{
								try
								{

									PointF[] pp = new PointF[0];

							      using (GraphicsPath gp = new GraphicsPath())
                                {
                                     // Curvy is the spline tension; Flatten with 0.01 turns the
                                     // curve into a dense polyline, so the dots below follow its
                                     // shape closely.
                                     gp.AddCurve(b.points, Curvy);   // fill path with curve points
                                        gp.Flatten(null, 0.01f);

                                       pp = new PointF[gp.PointCount];
                                       pp = gp.PathPoints;
								}
                                float trimmer = 2;




                              if (rnd.Next(20) >= DVL)
                                {
                              		for (int i = 0; i < pp.Length; i++)
									{
										// Each step adds a random amount in [-0.02, 0.03),
										// averaging +0.005, so the dots tend to grow slowly along
										// the curve from size factor 2.
										trimmer = trimmer + (float)(rnd.NextDouble() * 0.05f - 0.02f);

										// About 7 points in 10 get a dot, which gives the broken,
										// spattered look.
										if (rnd.Next(10) >= 3)
                                            g.FillEllipse(new SolidBrush(b.color), pp[i].X, pp[i].Y, b.curve * (float)Thick * trimmer, b.curve * (float)Thick * trimmer);
									}

                                }
    							else
	  								{
                                		p.Width = b.curve * (float)Thick * 3;
                              			g.DrawCurve(p, b.points, (float)Curvy);
      								}					


								}
								catch
								{
								}
							}
						}
						}
						// Records the heading of the segment just drawn, and moves From to its end
						// so the next segment continues from there.
						b.preblip();
						float tt = rnd.Next(n / LineLen);
						// The new heading stays within ±90° of the previous one, so a stroke never
						// turns straight back on itself.
						float dir = b.direction + (float)(rnd.NextDouble() * Math.PI - Math.PI / 2);

						float tmpx = (float)((Math.Cos(dir) * tt) + b.From.X);
						float tmpy = (float)((Math.Sin(dir) * tt) + b.From.Y);


						tmpx = tmpx >= tmpBmp.Width ? tmpBmp.Width - 1 : tmpx < 0 ? 0 : tmpx;
						tmpy = tmpy >= tmpBmp.Height ? tmpBmp.Height - 1 : tmpy < 0 ? 0 : tmpy;


						b.To = new PointF(tmpx, tmpy);

                        // A value in [0,1) scales both the stroke width and how far the middle
                        // control point bends away from the chord.
                        b.curve= (float)rnd.NextDouble();//mixes up the thickness
                        // Alternating the flag bends successive segments to opposite sides, giving
                        // S-shaped trails.
                        b.flip = !b.flip;
						
							// With DnD 5, a draw of 5–9 out of 0–9 makes the next segment a dot,
							// half the time.
							b.drip = (rnd.Next(10) >= DnD);

                       
                        b.setblip();
						
							Application.DoEvents();

						}
							// Percent of passes done; the long cast keeps j * 100 from overflowing
							// on large images.
							passClass.ThreadID = (int)(j * (long)100 / n);
					}


					//try to cut the margins off
					PdnRegion srcRegion = base.EnvironmentParameters.GetSelection(src.Bounds);
					// Clipping to the selection region limits changes to the selected area; the
					// whole temp bitmap is drawn at the origin.
					using (Graphics zg = Graphics.FromImage(dst.CreateAliasedBitmap()))
                      {
						   using (Region rg = new Region(srcRegion.GetRegionData()))
							   zg.SetClip(rg, CombineMode.Replace);

						   zg.DrawImage(tmpBmp, 0, 0);
                      }
			}


			passClass.ThreadID = 0;
		}



	}




	public class EffectPluginConfigToken
		: EffectConfigToken
	{
		public int DripsDriz { get; set; }
		public int Curvy { get; set; }
		public double Thickness { get; set; }
		public int LineLen { get; set; }
		public Color[] iColor { get; set; }
		public int Seed { get; set; }
		public int Trim { get; set; }
		public int DrizVsLine { get; set; }



		public EffectPluginConfigToken(int dnd, int curvy, double thick, Color[] icolor, int seed, int linelen, int trim, int drizvline)
		{
			this.DripsDriz = dnd;
			this.Curvy = curvy;
			this.Thickness = thick;
			this.iColor = icolor;
			this.Seed = seed;
			this.LineLen = linelen;
			this.Trim = trim;
			this.DrizVsLine = drizvline;
		}

		protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
			: base(copyMe)
		{
			this.DripsDriz = copyMe.DripsDriz;
			this.Curvy = copyMe.Curvy;
			this.Thickness = copyMe.Thickness;
			// Only the array reference is copied, so a clone and its source share one color array.
			this.iColor = copyMe.iColor;
			this.Seed = copyMe.Seed;
			this.LineLen = copyMe.LineLen;
			this.Trim = copyMe.Trim;
			this.DrizVsLine = copyMe.DrizVsLine;


		}

		public override object Clone()
		{
			return new EffectPluginConfigToken(this);
		}
	}


}
