/*
 * Runs the effect's dialog: a stretched preview of the source image on which a left-button drag
 * defines a warp, plus buttons that save, reset or accept. Each action sets one-shot flags and
 * calls FinishTokenUpdate, which copies dialog state into the token through InitTokenFromDialog so
 * that the host re-renders with those flags. Save and Reset then start a 500 ms timer whose tick
 * redraws the preview from the working buffer in the temp folder; while the timer runs, buttons
 * and mouse input are ignored. Positions travel as fractions of the preview size, so they apply to
 * the image whatever its pixel size.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet.Effects;
using PaintDotNet;
using System.Drawing.Drawing2D;
using LorveTec;


namespace JalleLin
{

    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private Button buttonOK;
        private PictureBox PreViewBMP;
        private Button savebutton;
        private HScrollBar hScrollBar1;
        private Label label1;
        private Button buttonReset;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        private CheckBox CThru;
        private Label mwsNum;

        /// <summary>
        /// Drag start and end as 0 to 1 fractions of the preview box; a click at x=200 in the
        /// 409-wide box stores about 0.489.
        /// </summary>
        private Pair<double, double> premotion = Pair.Create(0.0, 0.0);
        private Pair<double, double> motion = Pair.Create(0.0, 0.0);

        /// <summary>
        /// Screen coordinates, which ControlPaint's reversible drawing needs, for the drag line
        /// drawn over the preview.
        /// </summary>
        private Point LineOrigin = new Point();
        private Point LineDest = new Point();
        /// <summary>
        /// Preview width over image width; converts the minimum warp size from image pixels to
        /// preview pixels when sizing the drag frames.
        /// </summary>
        private double toScale;
        private bool LineFlag = false;
        private int LineDist = 0;
        /// <summary>
        /// Reversible drawing inverts pixels, so a shape is erased by drawing it again; this
        /// records whether one is currently on screen.
        /// </summary>
        private bool LineDrawn = false;

        /// <summary>
        /// One-shot requests passed through the token: save the working buffer, apply a warp,
        /// restore the original.
        /// </summary>
        private bool saver;
        private bool lmouse;
        private bool cancelme;

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }           
        
        #region Inherited methods
              
        protected override void InitialInitToken()
        {
            // Default minimum warp size 50, with every request flag off.
            theEffectToken = new EffectPluginConfigToken(Pair.Create (0.0,0.0), Pair.Create (0.0,0.0), 50.0, true, false, false, false);
        }

        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken currentEffectToken = (EffectPluginConfigToken)theEffectToken;
            currentEffectToken.MinWarp = hScrollBar1.Value;
            currentEffectToken.Warp = motion;
            currentEffectToken.PreWarp = premotion;
            currentEffectToken.Save = saver;
            currentEffectToken.LMouse = lmouse;
            currentEffectToken.CancelUI = cancelme;
            // Reset and save are cleared once copied, so each fires on one update only; lmouse
            // stays set, so later updates repeat the warp until another action clears it.
            cancelme = false;            
            saver = false;  
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken currentEffectToken = (EffectPluginConfigToken)effectToken;
            hScrollBar1.Value = (int)currentEffectToken.MinWarp;
            // Flags are cleared in both the token and the dialog, so reopening with a stored token
            // never replays a save, warp or reset.
            currentEffectToken.Save = false; 
            saver = false;
            currentEffectToken.LMouse = false;
            lmouse = false;
            currentEffectToken.CancelUI = false;
            cancelme = false;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonReset = new Button();
            this.buttonOK = new Button();
            this.PreViewBMP = new PictureBox();
            this.savebutton = new Button();
            this.hScrollBar1 = new HScrollBar();
            this.label1 = new Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.CThru = new CheckBox();
            this.mwsNum = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.PreViewBMP)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonReset.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.buttonReset.Location = new Point(125, 378);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new Size(75, 25);
            this.buttonReset.TabIndex = 1;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new EventHandler(this.buttonReset_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.buttonOK.Location = new Point(330, 378);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // PreViewBMP
            // 
            this.PreViewBMP.Location = new Point(4, 6);
            this.PreViewBMP.Name = "PreViewBMP";
            this.PreViewBMP.Size = new Size(409, 334);
            this.PreViewBMP.SizeMode = PictureBoxSizeMode.StretchImage;
            this.PreViewBMP.TabIndex = 3;
            this.PreViewBMP.TabStop = false;
            this.PreViewBMP.Tag = "false";
            this.PreViewBMP.MouseDown += new MouseEventHandler(this.PreViewBMP_MouseDown);
            this.PreViewBMP.MouseMove += new MouseEventHandler(this.PreViewBMP_MouseMove);
            this.PreViewBMP.MouseUp += new MouseEventHandler(this.PreViewBMP_MouseUp);
            // 
            // savebutton
            // 
            this.savebutton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.savebutton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.savebutton.Location = new Point(12, 378);
            this.savebutton.Name = "savebutton";
            this.savebutton.Size = new Size(101, 25);
            this.savebutton.TabIndex = 4;
            this.savebutton.Text = "Save Changes";
            this.savebutton.UseVisualStyleBackColor = true;
            this.savebutton.Click += new EventHandler(this.savebutton_Click);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.hScrollBar1.LargeChange = 1;
            this.hScrollBar1.Location = new Point(12, 345);
            this.hScrollBar1.Maximum = 480;
            this.hScrollBar1.Minimum = 10;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new Size(331, 21);
            this.hScrollBar1.TabIndex = 5;
            this.hScrollBar1.Value = 45;
            this.hScrollBar1.Scroll += new ScrollEventHandler(this.hScrollBar1_Scroll);
            this.hScrollBar1.ValueChanged += new EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(9, 332);
            this.label1.Name = "label1";
            this.label1.Size = new Size(73, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Min.WarpSize";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // CThru
            // 
            this.CThru.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CThru.AutoSize = true;
            this.CThru.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.CThru.Location = new Point(242, 382);
            this.CThru.Name = "CThru";
            this.CThru.Size = new Size(67, 17);
            this.CThru.TabIndex = 7;
            this.CThru.Text = "SeeThru";
            this.CThru.UseVisualStyleBackColor = true;
            this.CThru.CheckedChanged += new EventHandler(this.CThru_CheckedChanged);
            // 
            // mwsNum
            // 
            this.mwsNum.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.mwsNum.BackColor = SystemColors.ActiveCaptionText;
            this.mwsNum.BorderStyle = BorderStyle.FixedSingle;
            this.mwsNum.Font = new Font("Microsoft Sans Serif", 9F);
            this.mwsNum.ForeColor = Color.Red;
            this.mwsNum.Location = new Point(358, 345);
            this.mwsNum.Name = "mwsNum";
            this.mwsNum.Size = new Size(55, 21);
            this.mwsNum.TabIndex = 8;
            this.mwsNum.Text = "45";
            this.mwsNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(417, 415);
            this.Controls.Add(this.mwsNum);
            this.Controls.Add(this.CThru);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.savebutton);
            this.Controls.Add(this.PreViewBMP);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonReset);
            this.DoubleBuffered = true;
            this.Location = new Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Tag = "false";
            this.Text = "Free Warp v x.x";
            this.Load += new EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.buttonReset, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.PreViewBMP, 0);
            this.Controls.SetChildIndex(this.savebutton, 0);
            this.Controls.SetChildIndex(this.hScrollBar1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.CThru, 0);
            this.Controls.SetChildIndex(this.mwsNum, 0);
            ((System.ComponentModel.ISupportInitialize)(this.PreViewBMP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled) return;    //ignore for pending update
            saver = false;
            lmouse = false;
            saver = false; 
            cancelme = false;            
            // Restores the source surface from the original snapshot; a missing or unreadable file
            // is ignored and the dialog still closes.
            try
            {
                string tempPath = Path.GetTempPath();
                Bitmap tempbitmap = new Bitmap(tempPath + "TRFWO.bmp");
                EffectSourceSurface.CopyFromGdipBitmap(tempbitmap, true);
                tempbitmap.Dispose();
            }
            catch (Exception) { }
            // Every flag is off, so this last token asks OnSetRenderInfo for no reset, save or
            // warp.
            FinishTokenUpdate();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled) return;    //ignore for pending update
            lmouse = false;
            saver = false;
            cancelme = true; 
            FinishTokenUpdate();            
            // The tick refreshes the preview after the re-render and blocks input until then.
            timer1.Start();
        }
      
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            Surface BMP = EffectSourceSurface;
            PreViewBMP.Image = BMP.CreateAliasedBitmap();
            // For example, a 409-pixel preview over an 818-pixel image gives 0.5.
            toScale = (double)PreViewBMP.Width / (double)BMP.Width;
            Opacity = 1.0;
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;           
            this.Text = EffectPlugin.StaticName + " ver. "
                + ver.Major + "." + ver.Minor + "." + ver.Build;         
        }
        #endregion
             
        // Save button
        private void savebutton_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled) return;
            saver = true;
            lmouse = false;
            cancelme = false;
            FinishTokenUpdate();            
            timer1.Start();
        }
       
        // Manage changing locus line
        private void PreViewBMP_MouseMove(object sender, MouseEventArgs e)
        {
            if (timer1.Enabled) return;     //ignore while updating
            // Drawing the previous frames and line again inverts them back, erasing them before
            // the new ones are drawn.
            if (LineDrawn) //erase the previous frames and line
            {
                ControlPaint.DrawReversibleFrame(new Rectangle(LineOrigin.X - LineDist / 2, LineOrigin.Y - LineDist / 2,
                    LineDist, LineDist), Color.White, FrameStyle.Thick);
                ControlPaint.DrawReversibleFrame(new Rectangle(LineDest.X - LineDist / 2, LineDest.Y - LineDist / 2,
                    LineDist, LineDist), Color.White, FrameStyle.Thick);
                ControlPaint.DrawReversibleLine(LineOrigin, LineDest, Color.White);
                LineDrawn = false;
            }
            if (LineFlag)
            {
                // The pointer is clamped to the preview's client area and converted to screen
                // coordinates to match LineOrigin.
                LineDest = PreViewBMP.PointToScreen(MyUtils.clampP(new Point(e.X, e.Y), PreViewBMP.ClientRectangle));
                LineDist = (int)(MyUtils.PythagP(LineDest, LineOrigin));
                int clmp = (int)(hScrollBar1.Value * toScale);
                // The frame side is the drag length but never less than the scaled minimum warp
                // size; with value 45 and toScale 0.5 the floor is 22.
                if (LineDist < clmp) LineDist = clmp;

                ControlPaint.DrawReversibleFrame(new Rectangle(LineOrigin.X - LineDist / 2, LineOrigin.Y - LineDist / 2,
                    LineDist, LineDist), Color.White, FrameStyle.Thick);
                ControlPaint.DrawReversibleFrame(new Rectangle(LineDest.X - LineDist / 2, LineDest.Y - LineDist / 2,
                    LineDist, LineDist), Color.White, FrameStyle.Thick);
                ControlPaint.DrawReversibleLine(LineOrigin, LineDest, Color.White);
                LineDrawn = true;
            }
        }

        // Refresh the preview from the working buffer
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();            
            string tempPath = Path.GetTempPath();

            // Drawn unscaled at (0,0) onto the preview image; the PictureBox then stretches that
            // image to fit the box.
            Bitmap tempbitmap1 = new Bitmap(tempPath + "TRFW.bmp");        //get working buffer
            Graphics graph = Graphics.FromImage(PreViewBMP.Image);
            graph.Clear(Color.Transparent);
            graph.DrawImage(tempbitmap1, 0, 0);
            graph.Dispose();
            tempbitmap1.Dispose();  
            PreViewBMP.Refresh();
        }

        // Mouse operations to set locus line                   
        private void PreViewBMP_MouseDown(object sender, MouseEventArgs e)
        {
            if (timer1.Enabled) return;
            LineFlag = true;        
            // The origin uses the clamped point for drawing, while premotion below uses the raw
            // pointer position.
            LineOrigin = PreViewBMP.PointToScreen(MyUtils.clampP(new Point(e.X, e.Y), PreViewBMP.ClientRectangle));
            premotion = Pair.Create((double)e.X / (double)PreViewBMP.Width, (double)e.Y / (double)PreViewBMP.Height);     
        }
        private void PreViewBMP_MouseUp(object sender, MouseEventArgs e)
        {
            // Cleared before the timer check so that releasing the button always ends the drag.
            LineFlag = false; 
            if (timer1.Enabled) return;
            // Only a left-button release records the end point and requests a warp; the render
            // follows from FinishTokenUpdate.
            if (e.Button == MouseButtons.Left) 
            {
               lmouse = true;
                motion = Pair.Create((double)e.X / (double)PreViewBMP.Width, (double)e.Y / (double)PreViewBMP.Height);
                FinishTokenUpdate();               
           }
        }

        // Opacity checkbox
        private void CThru_CheckedChanged(object sender, EventArgs e)
        {
            if (CThru.Checked == true)
            {
                 // Partial opacity lets the image behind the dialog show through.
                 Opacity = .6;   
                
            }
            else
            {
                Opacity = 1.0;               
            }                      
        }
        
        // Min Size scrollbar
        private void hScrollBar1_ValueChanged(object sender, EventArgs e)
        {            
            // Only the label changes here; the value reaches the token on the next
            // FinishTokenUpdate.
            mwsNum.Text = hScrollBar1.Value.ToString();                     
        }
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {           
        }

    }
}
