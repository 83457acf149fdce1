/*
 * Paints a frame made from a user-supplied image onto a Paint.NET layer. The frame is drawn either
 * as four textured strips along the canvas edges or as a chain of rotated tiles stamped along the
 * outline of the selection. OnSetRenderInfo copies the configuration token's values into fields
 * and then runs MyRender once, so Render itself draws nothing. MyRender loads the image from the
 * clipboard or a file, scales it to a Border-by-Border tile, copies the source to the destination,
 * and draws the frame clipped to the selection. PythagP supplies the spacing test for the outline
 * mode, and rotateimage supplies each tile's placement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PaintDotNet;
using PaintDotNet.Effects;
using System.Threading;

using WelroVik.Properties;

namespace WelroVik
{
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// True takes the frame image from the clipboard; false loads it from Filename.
        /// </summary>
        private bool Clip;
        /// <summary>
        /// Side length in pixels of the square tile the image is scaled to, and also the width of
        /// the edge strips.
        /// </summary>
        private int Border = 20;
        private bool Wrap = true;
        private string Filename = string.Empty;
        /// <summary>
        /// False draws strips along the canvas edges; true traces the selection outline and stamps
        /// tiles along it.
        /// </summary>
        private bool selectionmode;
        /// <summary>
        /// Chooses the anchor of each outline tile: 2 is the current trace point, 1 is the midpoint
        /// with the previous stamp, and any other value is the previous stamp.
        /// </summary>
        private int centermode;
        /// <summary>
        /// Non-zero cuts each stamped tile's area out of the clip region, so later tiles cannot
        /// paint over it.
        /// </summary>
        private int overlapmode;
        /// <summary>
        /// Shortens the spacing between outline tiles, in thousandths of Border.
        /// </summary>
        private int Squeeze;
        /// <summary>
        /// Offset of each outline tile from its anchor point, as a fraction of Border; see
        /// rotateimage.
        /// </summary>
        private float Gap;

        public static string StaticName
        {
            get
            {
                return "VallaRex Paste Frame";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return (Resources.Icon);
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return "Selection";
            }
        }

        public EffectPlugin()
          : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        /// <summary>
        /// Every setting is copied out of the token before MyRender runs, because MyRender reads
        /// only the fields; the whole result is drawn here at once.
        /// </summary>
        protected override void OnSetRenderInfo(EffectConfigToken parameters,
                                                RenderArgs dstArgs,
                                                RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
            this.Clip = token.Clip;
            this.Border = token.Border;
            this.Filename = token.FileName;
            this.Wrap = token.Wrap;
            this.selectionmode = token.SelectionMode;
            this.Squeeze = token.Squeeze;
            this.centermode = token.CenterMode;
            this.Gap = token.Gap;
            this.overlapmode = token.Overlap;
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
            MyRender(dstArgs.Surface, srcArgs.Surface);
        }

        /// <summary>
        /// Image loaded for the current render; GetImageFromClipboard writes it on a worker thread,
        /// and MyRender reads it only after that thread is joined.
        /// </summary>
        private Bitmap _img;

        /// <summary>
        /// Sets _img to the clipboard's bitmap, or to null if the clipboard holds none or the read
        /// throws; it must run on an STA thread, which is how MyRender calls it.
        /// </summary>
        private void GetImageFromClipboard()
        {
            Bitmap i = null;
            try
            {
                IDataObject d = Clipboard.GetDataObject();
                if (d != null)
                {
                    i = (Bitmap)d.GetData(typeof(Bitmap));
                }
            }
            catch (Exception)
            {
            }

            if (i != null)
            {
                _img = i;
            }
            else
            {
                _img = null;
            }
        }

        /// <summary>
        /// Both modes return early and leave dst untouched when no image could be obtained.
        /// </summary>
        private void MyRender(Surface dst, Surface src)
        {
            // Eight neighbour offsets indexed 0 to 7: up, up-left, left, down-left, down,
            // down-right, right, up-right, so each step of the index turns the direction by one
            // eighth.
            int[] EXtable = { 0, -1, -1, -1, 0, 1, 1, 1 };
            int[] EYtable = { -1, -1, 0, 1, 1, 1, 0, -1 };

            if (Clip)
            {
                // Windows Forms clipboard access needs a single-threaded apartment, so the read
                // runs on its own STA thread, and Join blocks until _img is set.
                var th = new Thread(GetImageFromClipboard);
                th.SetApartmentState(ApartmentState.STA);

                th.Start();
                th.Join();

                if (this._img == null)
                {
                    return;
                }
            }
            else
            {
                if (Filename == string.Empty)
                {
                    return;
                }
                try
                {
                    _img = (Bitmap)Bitmap.FromFile(this.Filename);
                }
                catch { }

                if (this._img == null)
                {
                    return;
                }
            }

            // Starting from an unchanged copy means only the frame pixels differ from the source.
            dst.CopySurface(src);

            // The image is scaled to one Border-by-Border tile, and both modes draw only this
            // tile.
            Bitmap bb = new Bitmap(this.Border, this.Border);
            using (var gb = Graphics.FromImage(bb))
            {
                gb.DrawImage(_img, 0, 0, this.Border, this.Border);
            }

            PdnRegion pr;
            RectangleF r;
            Region reg;
            Point pe, p1, pb;
            int s, bw;
            PointF[] np;
            int sd;
            bool flg;
            int sg;
            Point wd;
            double t;
            PointF[] r1;
            Graphics gs;
            float ax, ay;
            GraphicsPath gp;

            // Each edge is a trapezoid whose inner corners sit Border pixels in from the canvas
            // edge, so the four strips meet on diagonals at the corners.
            if (selectionmode == false)
            {
                TextureBrush tb = new TextureBrush(bb);

                Point pt1 = new Point(0, 0);
                Point pt2 = new Point(dst.Bounds.Right, 0);
                Point pt3 = new Point(dst.Bounds.Right - Border, Border - 1);
                Point pt4 = new Point(Border - 1, Border - 1);
                Point[] pta = { pt1, pt2, pt3, pt4 };

                Graphics g = new RenderArgs(dst).Graphics;

                using (g)
                {
                    PdnRegion pstack = base.EnvironmentParameters.GetSelection(src.Bounds);
                    Region ar = new Region(pstack.GetRegionData());
                    // Clipping to the selection keeps the frame inside it.
                    g.SetClip(ar, CombineMode.Replace);

                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddLines(pta);
                        g.DrawPath(new Pen(tb), path);
                        g.FillPath(tb, path);
                    }

                    // With Wrap, the tile is rotated in place before each later side,
                    // cumulatively: 180 degrees for the bottom, 270 for the left and 450 (that is,
                    // 90) for the right.
                    if (this.Wrap) bb.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    tb = new TextureBrush(bb);

                    pta[1] = new Point(this.Border, dst.Bounds.Bottom - this.Border);
                    pta[2] = new Point(dst.Bounds.Right - this.Border, dst.Bounds.Bottom - this.Border);
                    pta[3] = new Point(dst.Bounds.Right, dst.Bounds.Bottom);
                    pta[0] = new Point(0, dst.Bounds.Bottom);

                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddLines(pta);
                        // Shifting the brush origin makes the tile pattern start at the top edge
                        // of the bottom strip rather than at y = 0.
                        tb.TranslateTransform(0, dst.Bounds.Bottom - Border);
                        g.DrawPath(new Pen(tb), path);
                        g.FillPath(tb, path);
                    }

                    if (this.Wrap) bb.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    tb = new TextureBrush(bb);

                    pta[0] = new Point(0, 0);
                    pta[1] = new Point(this.Border - 1, this.Border - 1);
                    pta[2] = new Point(dst.Bounds.Left + this.Border - 1, dst.Bounds.Bottom - Border);
                    pta[3] = new Point(dst.Bounds.Left, dst.Bounds.Bottom);

                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddLines(pta);
                        g.DrawPath(new Pen(tb), path);
                        g.FillPath(tb, path);
                    }

                    if (this.Wrap) bb.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    tb = new TextureBrush(bb);

                    pta[0] = new Point(dst.Bounds.Right - Border, Border);
                    pta[1] = new Point(dst.Bounds.Right, 0);
                    pta[2] = new Point(dst.Bounds.Right, dst.Bounds.Bottom);
                    pta[3] = new Point(dst.Bounds.Right - Border, dst.Bounds.Bottom - Border);

                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddLines(pta);
                        // Shifting the brush origin makes the tile pattern start at the inner edge
                        // of the right strip rather than at x = 0.
                        tb.TranslateTransform(dst.Bounds.Right - Border, 0);
                        g.DrawPath(new Pen(tb), path);
                        g.FillPath(tb, path);
                    }

                    ar.Dispose();
                }

                tb.Dispose();

                bb.Dispose();

                return;
            }

            // In outline mode, the trace starts at the top-left corner of the selection's first
            // scan rectangle.
            pr = base.EnvironmentParameters.GetSelection(src.Bounds);
            r = pr.GetRegionScans()[0];
            reg = new Region(pr.GetRegionData());

            pe = new Point((int)r.Location.X, (int)r.Location.Y);
            p1 = pe;
            pb = pe;
            // s is the direction of the last step; each search begins two directions before it (sd
            // = -2) and tries eight neighbours in order.
            s = 2;
            // Integer spacing between stamps: with Border 20 and Squeeze 250 it is 20 - 5000/1000
            // = 15 pixels.
            bw = Border - Squeeze * Border / 1000;
            np = new PointF[4];
            while (true)
            {
                for (sd = -2; sd < 6; sd++)
                {
                    flg = false;
                    // Example: s = 2 and sd = -2 give sg = 0, the upward neighbour; adding 8 keeps
                    // the remainder non-negative.
                    sg = (sd + s + 8) % 8;
                    wd = new Point(EXtable[sg] + p1.X, EYtable[sg] + p1.Y);
                    if (pr.IsVisible(wd))
                    {
                        p1 = wd;
                        s = sg;
                        // A tile is stamped once the trace is at least bw away from the previous
                        // stamp, and also when the trace closes back at its start.
                        if (PythagP(p1, pb) >= bw || p1 == pe)
                        {
                            Point centerpoint = new Point();
                            if (centermode == 2)
                            {
                                centerpoint = new Point(p1.X, p1.Y);

                            }
                            else if (centermode == 1)
                            {
                                centerpoint = new Point((p1.X + pb.X) / 2, (p1.Y + pb.Y) / 2);

                            }
                            else
                            {
                                centerpoint = new Point(pb.X, pb.Y);

                            }

                            // This is the angle of the step from pb to p1, turned by pi.
                            t = Math.Atan2(p1.Y - pb.Y, p1.X - pb.X) + Math.PI;
                            r1 = new PointF[3];
                            r1 = rotateimage(centerpoint.X, centerpoint.Y, new Size(Border, Border), (float)t, Gap);

                            using (gs = new RenderArgs(dst).Graphics)
                            {
                                gs.CompositingMode = CompositingMode.SourceOver;
                                gs.SetClip(reg, CombineMode.Replace);
                                // The three points are the destination's upper-left, upper-right
                                // and lower-left corners, so DrawImage rotates the tile into
                                // place; the clip holds it to the selection minus any excluded
                                // tiles.
                                gs.DrawImage(bb, r1, new Rectangle(0, 0, Border, Border), GraphicsUnit.Pixel);
                            }

                            // The parallelogram is completed by reflecting np[0] through the
                            // midpoint of np[1] and np[3]; for example, (0,0), (20,0) and (0,20)
                            // give (20,20).
                            if (overlapmode != 0)
                            {
                                np[0] = r1[0];
                                np[1] = r1[1];
                                np[3] = r1[2];
                                ax = (np[1].X + np[3].X) / 2.0f;
                                ax += (ax - np[0].X);
                                ay = (np[1].Y + np[3].Y) / 2.0f;
                                ay += (ay - np[0].Y);
                                np[2] = new PointF(ax, ay);

                                using (gp = new GraphicsPath())
                                {
                                    gp.AddPolygon(np);
                                    reg.Exclude(gp);
                                }
                            }

                            // The next spacing test is measured from this point.
                            pb = p1;
                        }
                        flg = true;
                        break;
                    }
                    if (flg)
                    {
                        break;
                    }
                }
                // Tracing ends when the walk returns to its start point, or at once if the start
                // has no selected neighbour.
                if (p1 == pe)
                {
                    break;
                }
            }
            reg.Dispose();
        }
        /// <summary>
        /// Euclidean distance between two points, used as the spacing test between stamps.
        /// </summary>
        private static double PythagP(Point p1, Point p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }

        /// <summary>
        /// Returns the three destination corners DrawImage needs for a board-sized tile centred
        /// across (x, y) and pushed gap times its height along its own vertical axis, all rotated
        /// by rotate radians about (x, y). Example: Border 20, gap 0.5 and rotate 0 give (x-10,
        /// y+10), (x+10, y+10) and (x-10, y+30).
        /// </summary>
        private PointF[] rotateimage(float x, float y, Size board, float rotate, float gap)
        {
            PointF[] pts = new PointF[3];
            float rad = rotate;
            float cos = (float)System.Math.Cos((double)rad);
            float sin = (float)System.Math.Sin((double)rad);

            float lX = (float)board.Width;
            float lY = (float)board.Height;

            float p0x = lX / -2.0f;
            float p0y = 0.0f + (lY * gap);
            float p1x = lX / 2.0f;
            float p1y = lY + (lY * gap);


            // Each corner uses the standard rotation x' = x cos - y sin, y' = x sin + y cos, then
            // a translation to (x, y).
            pts[0] = new PointF((p0x * cos) - (p0y * sin) + x, (p0y * cos) + (p0x * sin) + y);
            pts[1] = new PointF((p1x * cos) - (p0y * sin) + x, (p0y * cos) + (p1x * sin) + y);
            pts[2] = new PointF((p0x * cos) - (p1y * sin) + x, (p1y * cos) + (p0x * sin) + y);

            return pts;
        }

        /// <summary>
        /// Drawing has already happened in OnSetRenderInfo, so this per-rectangle callback has
        /// nothing to do.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }

        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
    }
}
