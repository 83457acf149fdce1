/*
 * Lets the user smudge a copy of the effect's source image by dragging in a pannable preview, then
 * hands the result to the effect. On load, reload copies the source into BGBMP and a checkerboard
 * of the same size is built; DrawGraphics stacks both and shows the part starting at PanBase at 1x
 * or 2x zoom. A left-button press copies a brush-sized patch into PixStore; each mouse move then
 * has smudeIt blend that patch along the path into BGBMP, carrying the blended colours onward. A
 * right-button drag moves PanBase instead. OK writes BGBMP to the temp folder and marks the
 * token's Save flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;
using LorveTec;






namespace SolroTia
{
    partial class CalveRoDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        public CalveRoDialog()
        {
            InitializeComponent();

        }

        /// <summary>
        /// These defaults match the scroll bars' designer values: size 100, strength 750/1000 and
        /// gamma 400/1000.
        /// </summary>
        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken(false, 100, 0.75, 0.4);
        }

        /// <summary>
        /// Runs through FinishTokenUpdate in OkButton_Click, so the token gets Save as true only
        /// after the bitmap file has been written.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;

            token.Save = saver;
            token.Gamma = Gamma;
            token.Strength = SStrength;
            token.Width = SWidth;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;

            // Clears Save on the incoming token and in the dialog, so a reopened dialog starts
            // unsaved until OK is pressed again.
            token.Save = false;
            saver = false;


            SStrength = token.Strength;

            // Setting Value raises ValueChanged, which recomputes SStrength from the bar and
            // refreshes the label; for example, 0.75 becomes 750 and then 750/1000 = 0.75.
            StrengthScroll.Value = (int)(SStrength * 1000);

            Gamma = token.Gamma;

            GammaScroll.Value = (int)(Gamma * 1000);


            SWidth = token.Width;

            SizeScroll.Value = (int)SWidth;


        }



        /// <summary>
        /// Copies the source surface into BGBMP, which the dialog owns, and records its bounds;
        /// Reset calls this again to throw away all smudging.
        /// </summary>
        private void reload()
        {


            MyBounds = EffectSourceSurface.Bounds;

            RenderArgs a = new RenderArgs(this.EffectSourceSurface);
            Bitmap src = a.Bitmap;

            BGBMP = new Bitmap(src.Width, src.Height);
            Graphics GBG = Graphics.FromImage(BGBMP);
            GBG.DrawImage(src, 0, 0);
            src.Dispose();
            GBG.Dispose();




        }
        #region events


        private void CalveRoDialog_Load(object sender, EventArgs e)
        {

            reload();

            CheckerBG = new Bitmap(MyBounds.Width, MyBounds.Height);

            Surface Surf = new Surface(this.EffectSourceSurface.Size);
            Surf.ClearWithCheckerboardPattern();

            RenderArgs a = new RenderArgs(Surf);
            Bitmap src = a.Bitmap;
            Graphics GBG = Graphics.FromImage(CheckerBG);
            GBG.DrawImage(src, 0, 0);
            GBG.Dispose();
            Surf.Dispose();

            System.GC.Collect();




            // When the image is no wider than the preview, the panel shrinks to the image width
            // and is centred; the height shrinks but keeps its top position.
            if (PreViewBMP.Width >= MyBounds.Width)
            {
                PreViewBMP.Width = (int)MyBounds.Width;
                PreViewBMP.Left = (ClientRectangle.Width - PreViewBMP.Width) / 2;
            }

            if (PreViewBMP.Height >= MyBounds.Height)
            {
                PreViewBMP.Height = (int)MyBounds.Height;

            }

            Version curversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            this.Text = WelreTiaPlugin.StaticName +
                " ver. " + curversion.Major + "." +
                curversion.Minor + "." + curversion.Build;
            this.WindowState = FormWindowState.Maximized;
        }

        const int SC_MOVE = 0xF010;
        const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Swallows the system Move command so the window can't be dragged; the low four bits of
        /// wParam are masked off because Windows uses them internally.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            if (message.Msg == WM_SYSCOMMAND)
                switch (message.WParam.ToInt32() & 0xFFF0)
                {
                    case SC_MOVE:
                        {
                            return;
                        }
                }


            base.WndProc(ref message);
        }

        /// <summary>
        /// Builds an image-sized frame each time (checkerboard, then BGBMP, then the red brush
        /// outline while a drag is on) and copies the visible part straight onto the panel.
        /// </summary>
        private void DrawGraphics()
        {
            try
            {
                Bitmap BTest = new Bitmap(MyBounds.Width, MyBounds.Height);
                Graphics GPreview = Graphics.FromImage(BTest);
                GPreview.CompositingMode = CompositingMode.SourceOver;
                GPreview.SmoothingMode = SmoothingMode.AntiAlias;

                GPreview.DrawImage(CheckerBG, 0, 0);
                GPreview.DrawImage(BGBMP, 0, 0);

                if (MoveFlag == true)
                {
                    GPreview.DrawEllipse(Pens.Red, orect);
                }


                Graphics g = PreViewBMP.CreateGraphics();
                g.CompositingMode = CompositingMode.SourceOver;

                if (zoom2.Checked == true)
                {
                    // At 2x only half the panel's width and height are taken from the frame and
                    // stretched over the whole panel; for example, a 770-pixel-wide panel shows
                    // 385 image pixels.
                    g.DrawImage(BTest, PreViewBMP.ClientRectangle, PanBase.X, PanBase.Y, (PreViewBMP.Bounds.Width) / 2, (PreViewBMP.Bounds.Height) / 2, GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(BTest, PreViewBMP.ClientRectangle, PanBase.X, PanBase.Y, PreViewBMP.Bounds.Width, PreViewBMP.Bounds.Height, GraphicsUnit.Pixel);
                }
                g.Dispose();



                GPreview.Dispose();
                BTest.Dispose();




            }
            catch (Exception)
            {
            }

            System.GC.Collect();



        }

        private void PreViewBMP_Paint(object sender, PaintEventArgs e)
        {
            DrawGraphics();
        }

        private void PreViewBMP_MouseDown(object sender, MouseEventArgs e)
        {

            Point mp = new Point(e.X, e.Y);
            // Halving maps panel pixels to image pixels at 2x, matching the half-size source
            // rectangle in DrawGraphics.
            if (zoom2.Checked == true)
            {
                mp.X /= 2;
                mp.Y /= 2;
            }


            #region mouse down take pic
            if (MoveFlag == true)
            {
                return;
            }

            premotion = new Point(mp.X, mp.Y);
            // fixmotion is in image coordinates, with the pan offset added, while premotion stays
            // in panel coordinates for panning.
            fixmotion = new Point(mp.X + PanBase.X, mp.Y + PanBase.Y);




            if (e.Button == MouseButtons.Right)
            { //pan
                PanFlag = true;
                return;
            }



            if (e.Button == MouseButtons.Left)
            {
                // Copies the brush square centred on the click into PixStore; each source
                // coordinate is clamped, so near an edge the border pixels repeat. For example,
                // with SWidth 100 the square starts 50 pixels left of and above the click.
                int wdx = ((int)SWidth / 2);

                orect = new Rectangle(fixmotion.X - wdx, fixmotion.Y - wdx, SWidth, SWidth);

                for (int x = 0; x < SWidth; x++)
                {
                    for (int y = 0; y < SWidth; y++)
                    {
                        PixStore[y, x] = BGBMP.GetPixel(MyUtils.clamp((y + orect.X), 0, BGBMP.Width - 1), MyUtils.clamp((x + orect.Y), 0, BGBMP.Height - 1));
                    }
                }


                MoveFlag = true;

            }




            #endregion
        }

        private void PreViewBMP_MouseUp(object sender, MouseEventArgs e)
        {
            MoveFlag = false;
            PanFlag = false;

            DrawGraphics();
        }

        #endregion

        /// <summary>
        /// The temp-folder file is written before the token is updated and the dialog closed.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            BGBMP.Save(Path.GetTempPath() + "TRSM.bmp");
            saver = true;
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Steps one pixel at a time from the last point to the new one. At each step it blends the
        /// carried patch into every pixel within radius wdx and stores the blend back into
        /// PixStore, so colour is dragged along.
        /// </summary>
        unsafe private void smudeIt(Point mp)
        {

            try
            {
                int wdx = ((int)(SWidth / 2));
                Point oPoint = new Point();

                Point pNewseg = new Point(mp.X + PanBase.X, mp.Y + PanBase.Y);
                // dthered is used as the distance between the points. When it is zero the loop
                // body never runs, so the division result is never used.
                double dthered = MyUtils.PythagP(fixmotion, pNewseg);

                double dEx = (double)(pNewseg.X - fixmotion.X) / dthered;
                double dEY = (double)(pNewseg.Y - fixmotion.Y) / dthered;

                Point ptemo = fixmotion;
                // The new point becomes the start of the next segment, so the stamp at this point
                // is drawn on the next move. For example, from (0,0) to (3,4) the distance is 5
                // and stamps fall at steps 0 to 4.
                fixmotion = pNewseg;
                System.Drawing.Imaging.BitmapData bmd = BGBMP.LockBits(new Rectangle(0, 0, BGBMP.Width, BGBMP.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, BGBMP.PixelFormat);

                for (int i = 0; i < dthered; i++)
                {



                    oPoint.X = (int)(i * dEx + ptemo.X);
                    oPoint.Y = (int)(i * dEY + ptemo.Y);

                    orect = new Rectangle(oPoint.X - wdx, oPoint.Y - wdx, SWidth, SWidth);

                    for (int x = 0; x < SWidth; x++)
                    {
                        for (int y = 0; y < SWidth; y++)
                        {

                            if (MyUtils.PythagP(oPoint, new Point(orect.X + y, orect.Y + x)) <= wdx)
                            {
                                int bx = MyUtils.clamp((y + orect.X), 0, BGBMP.Width - 1);
                                int by = MyUtils.clamp((x + orect.Y), 0, BGBMP.Height - 1);

                                byte* pp = (byte*)bmd.Scan0;
                                // Pixel offsets assume 4 bytes per pixel, in B, G, R, A order.
                                int SS = by * bmd.Stride + bx * 4;

                                // Each colour channel is the bitmap value times SStrength, plus
                                // the carried value times (1 - SStrength), plus Gamma. For
                                // example, with 200, 100 and strength 0.75 the result is 150 + 25
                                // + 0.4 = 175.4, clamped to the range 0–255.
                                int bit = MyUtils.clampD((double)pp[SS] * SStrength + (double)PixStore[y, x].B - (double)PixStore[y, x].B * SStrength + Gamma, 0, 255);
                                int git = MyUtils.clampD((double)pp[SS + 1] * SStrength + (double)PixStore[y, x].G - (double)PixStore[y, x].G * SStrength + Gamma, 0, 255);
                                int rit = MyUtils.clampD((double)pp[SS + 2] * SStrength + (double)PixStore[y, x].R - (double)PixStore[y, x].R * SStrength + Gamma, 0, 255);
                                // Alpha is blended the same way but without Gamma.
                                int ait = MyUtils.clampD((double)pp[SS + 3] * SStrength + (double)PixStore[y, x].A - (double)PixStore[y, x].A * SStrength, 0, 255);

                                PixStore[y, x] = Color.FromArgb(ait, rit, git, bit);

                                pp[SS] = (byte)bit;
                                pp[SS + 1] = (byte)git;
                                pp[SS + 2] = (byte)rit;
                                pp[SS + 3] = (byte)ait;
                                
                            }
                        }

                    }

                }
                BGBMP.UnlockBits(bmd);

            }
            catch (Exception)
            {
            }

            DrawGraphics();
        }

        private void PreViewBMP_MouseMove(object sender, MouseEventArgs e)
        {
            Point mp = new Point(e.X, e.Y);
            if (zoom2.Checked == true)
            {
                mp.X /= 2;
                mp.Y /= 2;
            }




            if (MoveFlag == true)
            {
                smudeIt(mp);
                
            }

            if (PanFlag == true)
            {
                Point movePoint = new Point(mp.X, mp.Y);
                // Dragging moves the view against the mouse. For example, premotion.X 100, mouse
                // at 110 and PanBase.X 50 give 40.
                int mx = premotion.X - movePoint.X + PanBase.X;
                premotion.X = movePoint.X;

                int my = premotion.Y - movePoint.Y + PanBase.Y;
                premotion.Y = movePoint.Y;

                PanBounds(mx, my);
            }

            DrawGraphics();
        }

        /// <summary>
        /// Limits PanBase so the viewed window stays inside the image; at 2x the window is half the
        /// panel, so the limit is larger.
        /// </summary>
        private void PanBounds(int movex, int movey)
        {
            if (zoom2.Checked == true)
            {
                PanBase.X = MyUtils.clamp(movex, 0, MyBounds.Width - PreViewBMP.Width / 2);
                PanBase.Y = MyUtils.clamp(movey, 0, MyBounds.Height - PreViewBMP.Height / 2);
            }
            else
            {
                PanBase.X = MyUtils.clamp(movex, 0, MyBounds.Width - PreViewBMP.Width);
                PanBase.Y = MyUtils.clamp(movey, 0, MyBounds.Height - PreViewBMP.Height);
            }

        }

        private void StrengthScroll_ValueChanged(object sender, EventArgs e)
        {

            // The bar runs from 0 to 1000, which maps to a strength from 0 to 1.
            SStrength = (double)StrengthScroll.Value / 1000;
            strengthLabel.Text = "Strength " + SStrength;
        }

        private void SizeScroll_ValueChanged(object sender, EventArgs e)
        {
            SWidth = (int)SizeScroll.Value;
            SizeLabel.Text = "Size " + SWidth;
        }

        private void GammaScroll_ValueChanged(object sender, EventArgs e)
        {
            Gamma = (double)GammaScroll.Value / 1000;
            GammaLabel.Text = "Gamma " + Gamma;
        }

        /// <summary>
        /// Setting the bars raises their ValueChanged handlers, which restore the fields; reload
        /// then replaces the smudged bitmap.
        /// </summary>
        private void Reset_Click(object sender, EventArgs e)
        {

            GammaScroll.Value = 400;
            SizeScroll.Value = 100;
            StrengthScroll.Value = 750;

            reload();
            DrawGraphics();

        }

        private void CalveRoDialog_Paint(object sender, PaintEventArgs e)
        {
            DrawGraphics();
        }


        private object thisLock = new Object();




        /// <summary>
        /// Both zoom buttons use this handler; it re-clamps PanBase to the new zoom's limits before
        /// redrawing.
        /// </summary>
        private void Zoom1_Click(object sender, EventArgs e)
        {
            PanBounds(PanBase.X, PanBase.Y);
            DrawGraphics();
        }

    }
}
