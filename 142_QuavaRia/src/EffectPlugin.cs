using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;


namespace QuavaRia
{
    // Properties to name the effect and provide an icon. Both have default values
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "TR's CustomRandomFill")]
    public class EffectPlugin : Effect
    {

        // name, icon, submenu, flag
        public static string StaticName
        {
            get { return "TR's Custom Random Filler"; }
        }
        public static System.Drawing.Image StaticIcon
        {
            get { return Properties.Resources.icon; }
        }
        public static string StaticSubMenuName
        {
            get { return SubmenuNames.Render; }
        }

        //Declare variables
        int FillCount = 300;
        double Scale = 1.000000;
        double ShrinkMax;
        byte ReSeed;
        bool GetImage = false;
        bool Shadow = false;
        PointF ShadowPos = new PointF(0f, 0f);
        double ShadowLevel = 0.3;
        double RotCenter;
        double RotRange = 2;
        bool Constrain;
        Image CBoard;
        string CBoardName = string.Empty;
        Size Sprite = new Size(1, 1);
        /// <summary>
        /// Seed drawn once per instance; adding ReSeed means one ReSeed value repeats a layout only
        /// within this instance.
        /// </summary>
        int rndm = (new Random(Guid.NewGuid().GetHashCode())).Next();
        int Sort = 0;

        //Constructor.
        public EffectPlugin()
            : base(StaticName, StaticIcon, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// All drawing happens once in MyRender, called from OnSetRenderInfo.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs,
            Rectangle[] rois, int startIndex, int length)
        { }   // dummy which is necessary

        // Returns the effect's configuration UI. 
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }



        // This function does two things: 
        // 1) Caches incoming parameters so that processing later on can use them, 
        // 2) Renders the fill. dstArgs is the surface to fill.
        //    srcArgs is the surface that is copied first. 
        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
            FillCount = token.FillCount;
            Scale = token.Scale;
            ShrinkMax = token.ShrinkMax;
            ReSeed = token.ReSeed;
            GetImage = token.GetImage;
            Shadow = token.Shadow;
            ShadowPos = token.ShadowPos;
            ShadowLevel = token.ShadowLevel;
            RotCenter = token.RotCenter;
            RotRange = token.RotRange;
            Constrain = token.Constrain;
            CBoardName = token.CBoardName;
            Sprite = token.Sprite;
            Sort = token.Sort;

            // Opens image when the OK button is preseed
            if (GetImage == true)
            {
                // Without GetImage, CBoard keeps any image loaded earlier on this instance; if
                // still null, nothing is drawn.
                CBoard = Image.FromFile(CBoardName);
            }
            MyRender(dstArgs.Surface, srcArgs.Surface);
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }






        void MyRender(Surface dst, Surface src)
        {
            if (CBoard != null)
            {
                Rectangle bounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
                // Tile size: the sheet holds Sprite.Width columns by Sprite.Height rows,
                // remainders dropped; 400x300 at 4x3 gives 100x100.
                Rectangle boardsize = new Rectangle(0, 0, CBoard.Width / Sprite.Width, CBoard.Height / Sprite.Height);
                // Returns before dst is copied, flagging the dialog, when a tile is wider or
                // taller than the image.
                if (boardsize.Width > src.Width | boardsize.Height > src.Height)
                {
                    passClass.SizeError = true;
                    passClass.ThreadID = 100; //Receives 100% if compute cancellation requested
                    return;
                }

                // Tiles are drawn over a copy of the source.
                dst.CopySurface(src);
                PdnRegion region = EnvironmentParameters.GetSelection(src.Bounds);

                ImageAttributes imgAttr = new ImageAttributes();
                ColorMatrix cMatrix = new ColorMatrix();
                // Alpha times ShadowLevel and RGB shifted by -1, clamped to 0, give a black
                // silhouette; ShadowLevel 0.3 makes opaque pixels 30% opaque.
                cMatrix.Matrix33 = (float)ShadowLevel;
                cMatrix.Matrix40 = cMatrix.Matrix41 = cMatrix.Matrix42 = -1;
                imgAttr.SetColorMatrix(cMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                Random rnd = new Random(ReSeed + rndm);
                using (Graphics g = new RenderArgs(dst).Graphics)
                {
                    // Clipping cuts off tile parts outside the selection.
                    Region region2 = new Region(region.GetRegionData());
                    g.SetClip(region2, CombineMode.Replace);
                    g.CompositingMode = CompositingMode.SourceOver;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    //Prepare Scale array
                    float[] ScaleFactor = new float[FillCount];
                    for (int n = 0; n < FillCount; n++)
                    {
                        // Scale / (1 + r*ShrinkMax), r in [0, 1): ShrinkMax 3 with Scale 1 gives
                        // factors in (0.25, 1].
                        ScaleFactor[n] = 1 / Convert.ToSingle(1 + (rnd.NextDouble() * (ShrinkMax))) * (float)Scale;
                    }
                    switch (Sort)
                    {
                        // Ascending, so larger tiles are drawn last, on top.
                        case 1: Array.Sort(ScaleFactor); break;
                        // Descending, so smaller tiles are drawn last, on top.
                        case 2: Array.Sort(ScaleFactor); Array.Reverse(ScaleFactor); break;
                    }
                    for (int n = 0; n < FillCount; n++)
                    {
                        if (base.IsCancelRequested) { return; }

                        //to select a stamp.
                        int xy = rnd.Next(Sprite.Width * Sprite.Height);
                        // xy runs row by row: at Sprite 4x3, xy 6 is column 2, row 1.
                        boardsize.X = (xy % Sprite.Width) * boardsize.Width;
                        boardsize.Y = (xy / Sprite.Width) * boardsize.Height;

                        //Declare and Initialize variables again and again
                        float x;
                        float y;
                        PointF[] bb = new PointF[3]; //BoundingBox declaration
                        // Angle from RotCenter to RotCenter + RotRange in half-turns, as
                        // rotateimage multiplies by π; RotRange 2 is a full turn.
                        float rotate = (float)(RotCenter + RotRange * rnd.NextDouble());
                        // With Constrain, at most 3001 centers are tried, then the last is kept
                        // even outside the selection; without it, one.
                        int remainingNumberOfTry = 3000; //limit number of trials
                        do
                        {
                            x = rnd.Next(bounds.Width) + bounds.Left;   //0 to (bounds.Width - 1) + Left
                            y = rnd.Next(bounds.Height) + bounds.Top;   //0 to (bounds.Height - 1) + Top
                            bb = rotateimage(x, y, boardsize.Size, ScaleFactor[n], rotate);
                            if (remainingNumberOfTry == 0) {
                                break;
                            }
                            remainingNumberOfTry--;
                        } while (Constrain && !BoundingBox(bb, x, y, region2));

                        if (Shadow == true)
                        {//Make Shadow
                            float dsx;
                            float dsy;
                            // Offset in tile sizes times the scale, not rotated: 0.1 of a 100 px
                            // tile at scale 0.5 is 5 px.
                            dsx = x + (float)(boardsize.Width * ShadowPos.X) * ScaleFactor[n];
                            dsy = y + (float)(boardsize.Height * ShadowPos.Y) * ScaleFactor[n];
                            g.DrawImage(CBoard, rotateimage(dsx, dsy, boardsize.Size, ScaleFactor[n], rotate),
                                (RectangleF)boardsize, GraphicsUnit.Pixel, imgAttr);
                        }

                        //Draw Specified sprite image
                        g.DrawImage(CBoard, bb, (RectangleF)boardsize, GraphicsUnit.Pixel);
                        dst[0, 0] = dst[0, 0];//Dummy for pdn to refresh preview

                        // Stays below 100 inside the loop: n 150 of 300 gives 50. FillCount 0
                        // skips the loop, so there is no division by zero.
                        passClass.ThreadID = n * 100 / FillCount;
                    }
                    region2.Dispose();
                    passClass.SizeError = false;
                    passClass.ThreadID = 100; //Receives 100% if compute cancellation requested
                }
                imgAttr.Dispose();
            } else
            {
                passClass.SizeError = false;
                passClass.ThreadID = 100; //Receives 100% if compute cancellation requested
            }

        }
        //x, y : the point to be put on screen.
        //board : the size of original Stamp.
        //scale : defines the scale of result.
        //rotate : the Turn angle.
        //bb : Array which has points to be drawn. The order of bb: upper-left, upper-right, and bottom-left.

        bool BoundingBox(PointF[] bb, float x, float y, Region reg)
        {
            // Lower-right corner mirrors bb[0] through the center (x, y).
            int bbx4 = (int)(x - (bb[0].X - x));//Declared once for performance.
            int bby4 = (int)(y - (bb[0].Y - y));//Declared once for performance.
            // Integer box around the rotated tile; only its four corners are tested.
            int minx = (int)bb[0].X;
            minx = bb[1].X < minx ? (int)bb[1].X : minx;
            minx = bb[2].X < minx ? (int)bb[2].X : minx;
            minx = bbx4 < minx ? bbx4 : minx;
            int maxx = (int)bb[0].X;
            maxx = bb[1].X > maxx ? (int)bb[1].X : maxx;
            maxx = bb[2].X > maxx ? (int)bb[2].X : maxx;
            maxx = bbx4 > maxx ? bbx4 : maxx;
            int miny = (int)bb[0].Y;
            miny = bb[1].Y < miny ? (int)bb[1].Y : miny;
            miny = bb[2].Y < miny ? (int)bb[2].Y : miny;
            miny = bby4 < miny ? bby4 : miny;
            int maxy = (int)bb[0].Y;
            maxy = bb[1].Y > maxy ? (int)bb[1].Y : maxy;
            maxy = bb[2].Y > maxy ? (int)bb[2].Y : maxy;
            maxy = bby4 > maxy ? bby4 : maxy;

            return reg.IsVisible(minx, miny)
                && reg.IsVisible(maxx, miny)
                && reg.IsVisible(minx, maxy)
                && reg.IsVisible(maxx, maxy);
        }

        //x, y is coordinates
        //board is size of image
        //returns upper-left, upper-right, and bottom-left points of the board

        PointF[] rotateimage(float x, float y, Size board, float scale, float rotate)
        {
            PointF[] result = new PointF[3];
            // Half-turns to radians: 0.5 is 90 degrees.
            float R = rotate * (float)(Math.PI);
            float cosR = (float)Math.Cos(R);
            float sinR = (float)Math.Sin(R);
            //board: lengthX, lengthY
            float lengthX = ((float)board.Width) * scale;
            float lengthY = ((float)board.Height) * scale;
            float lx = lengthX / -2;//length X / 2
            float ly = lengthY / -2;//length Y / 2
            float Lx = lengthX / 2;//length X / 2
            float Ly = lengthY / 2;//length Y / 2

            // Half-size offsets rotated about (x, y), clockwise on screen for positive angles;
            // rotate 0 gives (x - w/2, y - h/2). DrawImage maps the source's upper-left,
            // upper-right and lower-left to these points.
            result[0] = new PointF(lx * cosR - ly * sinR + x, ly * cosR + lx * sinR + y);
            result[1] = new PointF(Lx * cosR - ly * sinR + x, ly * cosR + Lx * sinR + y);
            result[2] = new PointF(lx * cosR - Ly * sinR + x, Ly * cosR + lx * sinR + y);

            return result; // Length & Rotation
        }
    }
}
