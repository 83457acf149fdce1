/*
 * Provides an interactive dodge-and-burn editor for a Paint.NET effect. The source surface is
 * copied into a working bitmap, and the user paints on it with the mouse. Each left-button press
 * saves that bitmap to a temp file for Undo. It then rebuilds map, a colour-matrix adjusted copy,
 * and mouse moves blend map into the working bitmap inside a circular brush. The right button pans
 * the image inside pb, and a timer scrolls it while a stroke drags past the panel edge. The
 * rectangle pb1 places the image in pb and is shared by painting, panning and coordinate
 * conversion.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using LorveTec;
using RalveLia;

namespace QualeRex { 
	public class EffectPluginConfigDialog
        : EffectConfigDialog
    {
        private Panel pb;
        private Label radiusTx;
        private Button CancelB;
        private HScrollBar xposure;
        private Label xposureTx;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private HScrollBar radius;
        private Button ResetImage;
        private Panel panel1, panel2;
        private System.Windows.Forms.Timer timer1;
        private IContainer components;
        private Label label1;
        private ComboBox comboBox1;
        private CheckBox cbR;
        private CheckBox cbG;
        private CheckBox cbB;
        /// <summary>
        /// Becomes true only when OK is pressed; InitTokenFromDialog copies it into the token's
        /// Save field.
        /// </summary>
        bool saver = false;
        private Button buttonOK;

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Default token used before any settings exist. Its values must fit the control ranges set
        /// in InitializeComponent, because InitDialogFromToken writes them straight into the
        /// controls.
        /// </summary>
        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken(false, true, 1, 10, 5, true, true, true);
        }

        protected override void InitTokenFromDialog()
        {
            ((EffectPluginConfigToken)EffectToken).Save = saver;
            ((EffectPluginConfigToken)EffectToken).DnB = radioButton1.Checked;
            ((EffectPluginConfigToken)EffectToken).Exposed = xposure.Value;
            ((EffectPluginConfigToken)EffectToken).Shader = comboBox1.SelectedIndex;
            ((EffectPluginConfigToken)EffectToken).Sizing = radius.Value;
            ((EffectPluginConfigToken)EffectToken).cdBlue = cbB.Checked;
            ((EffectPluginConfigToken)EffectToken).cdRed = cbR.Checked;
            ((EffectPluginConfigToken)EffectToken).cdGreen = cbG.Checked;
        }

        /// <summary>
        /// Each value must lie within its control's range (Exposed 0–25, Sizing 2–200, Shader
        /// -1–2). Otherwise the scroll bar or combo box setter throws ArgumentOutOfRangeException.
        /// </summary>
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            comboBox1.SelectedIndex = token.Shader;
            radioButton1.Checked = token.DnB; 
            // Needed when DnB is false, because unchecking radioButton1 does not check its
            // sibling. Checking one radio button in panel1 does clear the other.
            radioButton2.Checked = !token.DnB;
            xposure.Value = token.Exposed;
            radius.Value = token.Sizing;
            cbR.Checked = token.cdRed;
            cbG.Checked = token.cdGreen;
            cbB.Checked = token.cdBlue;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pb = new System.Windows.Forms.Panel();
            this.radiusTx = new System.Windows.Forms.Label();
            this.CancelB = new System.Windows.Forms.Button();
            this.xposure = new System.Windows.Forms.HScrollBar();
            this.xposureTx = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radius = new System.Windows.Forms.HScrollBar();
            this.ResetImage = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.cbR = new System.Windows.Forms.CheckBox();
            this.cbG = new System.Windows.Forms.CheckBox();
            this.cbB = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(685, 433);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(118, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // pb
            // 
            this.pb.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.pb.BackColor = System.Drawing.Color.Transparent;
            this.pb.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pb.Location = new System.Drawing.Point(12, 12);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(646, 474);
            this.pb.TabIndex = 4;
            this.pb.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
            this.pb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
            this.pb.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb_MouseMove);
            this.pb.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb_MouseUp);
            this.pb.Resize += new System.EventHandler(this.pb_Resize);
            // 
            // radiusTx
            // 
            this.radiusTx.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.radiusTx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.radiusTx.Location = new System.Drawing.Point(9, 10);
            this.radiusTx.Name = "radiusTx";
            this.radiusTx.Size = new System.Drawing.Size(128, 16);
            this.radiusTx.TabIndex = 6;
            this.radiusTx.Text = "Size 10";
            this.radiusTx.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CancelB
            // 
            this.CancelB.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.CancelB.Location = new System.Drawing.Point(685, 462);
            this.CancelB.Name = "CancelB";
            this.CancelB.Size = new System.Drawing.Size(118, 23);
            this.CancelB.TabIndex = 2;
            this.CancelB.Text = "Cancel";
            this.CancelB.UseVisualStyleBackColor = true;
            this.CancelB.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // xposure
            // 
            this.xposure.LargeChange = 1;
            this.xposure.Location = new System.Drawing.Point(9, 76);
            this.xposure.Maximum = 25;
            this.xposure.Name = "xposure";
            this.xposure.Size = new System.Drawing.Size(128, 16);
            this.xposure.TabIndex = 8;
            this.xposure.Value = 5;
            this.xposure.ValueChanged += new System.EventHandler(this.xposure_ValueChanged);
            // 
            // xposureTx
            // 
            this.xposureTx.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.xposureTx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xposureTx.Location = new System.Drawing.Point(9, 59);
            this.xposureTx.Name = "xposureTx";
            this.xposureTx.Size = new System.Drawing.Size(128, 16);
            this.xposureTx.TabIndex = 6;
            this.xposureTx.Text = "Exposure";
            this.xposureTx.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioButton1.Location = new System.Drawing.Point(21, 3);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(68, 20);
            this.radioButton1.TabIndex = 9;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Dodge";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioButton2.Location = new System.Drawing.Point(21, 26);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(53, 20);
            this.radioButton2.TabIndex = 9;
            this.radioButton2.Text = "Burn";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radius
            // 
            this.radius.LargeChange = 1;
            this.radius.Location = new System.Drawing.Point(9, 26);
            this.radius.Maximum = 200;
            this.radius.Minimum = 2;
            this.radius.Name = "radius";
            this.radius.Size = new System.Drawing.Size(128, 16);
            this.radius.TabIndex = 8;
            this.radius.Value = 10;
            this.radius.ValueChanged += new System.EventHandler(this.radius_ValueChanged);
            // 
            // ResetImage
            // 
            this.ResetImage.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.ResetImage.Location = new System.Drawing.Point(681, 307);
            this.ResetImage.Name = "ResetImage";
            this.ResetImage.Size = new System.Drawing.Size(118, 23);
            this.ResetImage.TabIndex = 2;
            this.ResetImage.Text = "Undo";
            this.ResetImage.UseVisualStyleBackColor = true;
            this.ResetImage.Click += new System.EventHandler(this.ResetImage_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.radioButton2);
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Location = new System.Drawing.Point(668, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(140, 53);
            this.panel1.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.radius);
            this.panel2.Controls.Add(this.xposure);
            this.panel2.Controls.Add(this.xposureTx);
            this.panel2.Controls.Add(this.radiusTx);
            this.panel2.Location = new System.Drawing.Point(664, 109);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(149, 110);
            this.panel2.TabIndex = 11;
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(664, 333);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(148, 97);
            this.label1.TabIndex = 12;
            this.label1.Text = "Use Left-Click to Dodgeand burn.\r\n\r\nUsre Right Click to Pan image.\r\n";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Highlights",
            "MidTones",
            "Shadow"});
            this.comboBox1.Location = new System.Drawing.Point(670, 82);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(137, 21);
            this.comboBox1.TabIndex = 13;
            this.comboBox1.TabStop = false;
            // 
            // cbR
            // 
            this.cbR.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cbR.AutoSize = true;
            this.cbR.Checked = true;
            this.cbR.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbR.Location = new System.Drawing.Point(691, 234);
            this.cbR.Name = "cbR";
            this.cbR.Size = new System.Drawing.Size(46, 17);
            this.cbR.TabIndex = 14;
            this.cbR.Text = "Red";
            this.cbR.UseVisualStyleBackColor = true;
            // 
            // cbG
            // 
            this.cbG.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cbG.AutoSize = true;
            this.cbG.Checked = true;
            this.cbG.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbG.Location = new System.Drawing.Point(691, 257);
            this.cbG.Name = "cbG";
            this.cbG.Size = new System.Drawing.Size(55, 17);
            this.cbG.TabIndex = 14;
            this.cbG.Text = "Green";
            this.cbG.UseVisualStyleBackColor = true;
            // 
            // cbB
            // 
            this.cbB.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cbB.AutoSize = true;
            this.cbB.Checked = true;
            this.cbB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbB.Location = new System.Drawing.Point(691, 280);
            this.cbB.Name = "cbB";
            this.cbB.Size = new System.Drawing.Size(47, 17);
            this.cbB.TabIndex = 14;
            this.cbB.Text = "Blue";
            this.cbB.UseVisualStyleBackColor = true;
            this.cbB.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(829, 498);
            this.Controls.Add(this.cbB);
            this.Controls.Add(this.cbG);
            this.Controls.Add(this.cbR);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pb);
            this.Controls.Add(this.CancelB);
            this.Controls.Add(this.ResetImage);
            this.Controls.Add(this.buttonOK);
            this.DoubleBuffered = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TR's Dodge and Burn";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.ResetImage, 0);
            this.Controls.SetChildIndex(this.CancelB, 0);
            this.Controls.SetChildIndex(this.pb, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.Controls.SetChildIndex(this.cbR, 0);
            this.Controls.SetChildIndex(this.cbG, 0);
            this.Controls.SetChildIndex(this.cbB, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// saver is set before FinishTokenUpdate, so the token written from the dialog carries Save
        /// as true. Disabling the button blocks a second click.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            buttonOK.Enabled = false;
            saver = true;
            passClass.nugget = new Bitmap(bitmap);
            passClass.nugget = (Bitmap)bitmap.Clone();
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region My code
        /// <summary>
        /// Fills both bitmap and map with the source pixels so the first stroke and Undo start from
        /// the original. It then centres the image. For example, a 1000x800 image in the 646x474
        /// panel gets pb1 at (-177, -163).
        /// </summary>
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            pb1.Size = new RenderArgs(EffectSourceSurface).Bitmap.Size;
            bitmap = new Bitmap(pb1.Width, pb1.Height);
            map = new Bitmap(pb1.Width, pb1.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(new RenderArgs(EffectSourceSurface).Bitmap, 0, 0);
            }
            using (Graphics g = Graphics.FromImage(map))
            {
                g.DrawImage(new RenderArgs(EffectSourceSurface).Bitmap, 0, 0);
            }
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            Text = EffectPlugin.StaticName + " ver. " + v.Major + "." + v.Minor + "." + v.Build;
            pb1.X = (pb.Width - pb1.Width) / 2;
            pb1.Y = (pb.Height - pb1.Height) / 2;
            radiusTx.Text = string.Format("Size {0}", radius.Value);
            xposureTx.Text = string.Format("Exposure {0}", xposure.Value);
        }

        /// <summary>
        /// mLoc anchors the drag for either button. For a stroke, resetmap must run here, before
        /// pb_MouseMove calls DodgeBurn, which blends toward map.
        /// </summary>
        private void pb_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right )
            {
                MoveInProg = true;
                mLoc = e.Location;
            }
            else if (e.Button == MouseButtons.Left)
            {
                ModInProg = true;
                mLoc = e.Location;
                timer1.Enabled = true;
                resetmap();
            }
        }

        /// <summary>
        /// Snapshots bitmap for Undo, then builds map, the full-strength target a stroke blends
        /// toward. Exposure becomes an offset value/100 on the 0..1 colour scale, negated for Burn.
        /// For example, exposure 5 with Dodge and Highlights maps each enabled channel c to 1.2c +
        /// 0.05. Shadows with Burn gives 0.85c + 0.10. With no tone selected, the multiplier stays
        /// 1.25.
        /// </summary>
        private void resetmap()
        {
            float W = ((float)xposure.Value / 100f);
            float Lum = radioButton1.Checked ? W : -W; //Dodge and Burn


            float multiC = 1.25f;
            switch (comboBox1.SelectedIndex)
            {
                case 0://Highlights	
                    multiC = 1.2f;
                    break;
                case 1://Midtones
                    multiC = 1f;
                    break;
                case 2://Shadows
                    multiC = 0.85f;
                    Lum = Lum + 0.15f;
                    break;
            }
            string tempDirectory = System.IO.Path.GetTempPath();
            // The name uses the stack depth before pushing, and Push's argument is evaluated
            // first, so the file and the pushed path match. The first stroke saves TRDnB0.bmp and
            // the next saves TRDnB1.bmp. After an Undo, the freed name is overwritten.
            bitmap.Save(tempDirectory + "TRDnB" + stack.Count.ToString() + ".bmp");
            stack.Push(tempDirectory + "TRDnB" + stack.Count.ToString() + ".bmp");

            using (Graphics g = Graphics.FromImage(map))
            {
                ImageAttributes imageAttributes = new ImageAttributes();
                int width = map.Width;
                int height = map.Height;
                float colorR = cbR.Checked ? multiC : 1;
                float colorG = cbG.Checked ? multiC : 1;
                float colorB = cbB.Checked ? multiC : 1;
                float lumR = cbR.Checked ? Lum : 0;
                float lumG = cbG.Checked ? Lum : 0;
                float lumB = cbB.Checked ? Lum : 0;

                // GDI+ multiplies row vectors: the diagonal scales R, G and B, alpha is kept, and
                // the fifth row adds offsets. Unchecked channels get 1 and 0, so they stay
                // unchanged.
                float[][] colorMatrixElements = {
               new float[] {colorR,  0,  0,  0, 0},
               new float[] {0,  colorG,  0,  0, 0},
               new float[] {0,  0,  colorB,  0, 0},
               new float[] {0,  0,  0,  1, 0},
               new float[] {lumR, lumG, lumB, 0, 1}};
                ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);

                imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.FillRectangle(System.Drawing.Brushes.Black, new Rectangle(0, 0, width, height));
                g.DrawImage(bitmap, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttributes);
            }
        }

        private void pb_MouseUp(object sender, MouseEventArgs e)
        {
            MoveInProg = false;
            ModInProg = false;
            timer1.Enabled = false;
        }


        Point cLoc = new Point();
        bool MoveInProg = false;
        bool ModInProg = false;
        private Point mLoc = new Point();
        /// <summary>
        /// Image position and size inside pb. X and Y are negative while a larger image is
        /// scrolled.
        /// </summary>
        Rectangle pb1 = new Rectangle();
        private void pb_MouseMove(object sender, MouseEventArgs e)
        {
            cLoc = e.Location;
            if (!e.Location.Equals(mLoc) && pb.ClientRectangle.Contains(e.Location))
            {
                if (MoveInProg)
                {
                    // r is the range pb1's location may take. Where the image is larger than the
                    // panel, it runs from -(image - panel) up to -1, since Contains excludes the
                    // far edge. Otherwise it holds only the current value. For example, a
                    // 1000-wide image in 646 allows X from -354 to -1.
                    Rectangle r = new Rectangle(pb1.Width > pb.ClientRectangle.Width ? -(pb1.Width - pb.ClientRectangle.Width) : pb1.X,
                        pb1.Height > pb.ClientRectangle.Height ? -(pb1.Height - pb.ClientRectangle.Height) : pb1.Y,
                        pb1.Width > pb.ClientRectangle.Width ? pb1.Width - pb.ClientRectangle.Width : 1,
                        pb1.Height > pb.ClientRectangle.Height ? pb1.Height - pb.ClientRectangle.Height : 1
                        );
                    int x = pb1.Width > pb.ClientRectangle.Width ? pb1.X + (e.X - mLoc.X) : pb1.X,
                    y = pb1.Height > pb.ClientRectangle.Height ? pb1.Y + (e.Y - mLoc.Y) : pb1.Y;
                    Point pbPoint = new Point(x, y);
                    // mLoc advances even when the move is rejected, so an out-of-range drag is
                    // dropped. Both axes must be valid or neither moves.
                    mLoc = e.Location;
                    if (r.Contains(pbPoint))
                        pb1.Location = pbPoint;
                }
                else if (ModInProg)
                {
                    // Panel to image coordinates: with pb1.X = -100, a cursor at x 50 paints image
                    // column 150.
                    Point pt = new Point(e.X - pb1.X, e.Y - pb1.Y);
                    DodgeBurn(pt, radius.Value);
                    mLoc = e.Location;
                }
            }
            pb.Refresh();
        }

        /// <summary>
        /// Composes into an off-screen bitmap, then copies it at once. The brush outline is drawn
        /// only between strokes, as white and black circles one pixel apart so it shows on any
        /// pixels.
        /// </summary>
        private void pb_Paint(object sender, PaintEventArgs e)
        {
            Bitmap tempMap = new Bitmap(pb.Width, pb.Height);
            using (Graphics g = Graphics.FromImage(tempMap))
            {
                using (TextureBrush tbr = new TextureBrush(QualeRex.Properties.Resources.BG))
                {
                    g.FillRectangle(tbr, new Rectangle(0,0,pb.Width,pb.Height));
                }
                g.DrawImage(bitmap, pb1.Location);
                if (!ModInProg)
                {
                    int R = radius.Value;
                    g.DrawEllipse(Pens.White, cLoc.X - R, cLoc.Y - R,R*2, R*2);
                    g.DrawEllipse(Pens.Black, cLoc.X - R - 1, cLoc.Y - R - 1, R * 2, R * 2);//draw rubberstamp
                }
            }
            e.Graphics.DrawImage(tempMap,0,0);
            tempMap.Dispose();
        }

        /// <summary>
        /// Paints only the strips around pb, leaving pb's area to pb_Paint so the preview is not
        /// first wiped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, ClientRectangle.Width, pb.Top));
            e.Graphics.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, pb.Bottom, ClientRectangle.Width, ClientRectangle.Bottom));
            e.Graphics.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, pb.Left, ClientRectangle.Height));
            e.Graphics.FillRectangle(new SolidBrush(BackColor), new Rectangle(pb.Right, 0, ClientRectangle.Width - pb.Right, ClientRectangle.Height));
        }

        /// <summary>
        /// bitmap is the edited image and map is the target strokes blend toward. Both start at 1x1
        /// and are replaced at image size on Load.
        /// </summary>
        private Bitmap bitmap = new Bitmap(1,1), map = new Bitmap(1,1);

        private Stack<string> stack = new Stack<string>();

        /// <summary>
        /// Blends map into bitmap over the disc around pt, weighted by per = 1 - distance/radius.
        /// For example, with radius 10 and distance 5, per is 0.5, so a byte of 100 with map 140
        /// becomes 120. Because map stays fixed during a stroke, repeated passes approach map but
        /// never pass it. The next stroke rebuilds map from the edited image, so the effect
        /// compounds across strokes.
        /// </summary>
        public unsafe void DodgeBurn(Point pt, int radius)
        {
            BitmapData orig = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
            BitmapData masker = map.LockBits(new Rectangle(0, 0, map.Width, map.Height), ImageLockMode.ReadOnly, map.PixelFormat);
            byte* root = (byte*)orig.Scan0.ToPointer();
            byte* r2 = (byte*)masker.Scan0.ToPointer();
            int starY = pt.Y - radius, starX = pt.X - radius;
            starX = starX < 0 ? 0 : starX;
            starY = starY < 0 ? 0 : starY;
            int finY = pt.Y + radius, finX = pt.X + radius;
            finX = finX < bitmap.Width ? finX : bitmap.Width;
            finY = finY < bitmap.Height ? finY : bitmap.Height;
            for (int j = starY; j < finY; j++)
            {
                for (int i = starX; i < finX; i++)
                {
                    Point NPoint = MyUtils.clampP(new Point(i, j), new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    double dst = MyUtils.PythagP(NPoint, pt);
                    if (dst <= radius)
                    {
                        double per = 1d - (dst / radius);
                        // i*4 + z assumes 4 bytes per pixel, which holds for the default 32bpp
                        // ARGB format of Bitmap(width, height). z covers bytes 0–2 (blue, green,
                        // red), so alpha is untouched.
                        for (int z = 0; z < 3; z++)
                        {
                            double px = root[(j * orig.Stride) + i * 4 + z], mx = r2[(j * masker.Stride) + i * 4 + z];
                            int vx = (int)((per * mx) + px - (px * per));
                            vx = vx < 0 ? 0 : vx > byte.MaxValue ? byte.MaxValue : vx;
                            root[(j * orig.Stride) + i * 4 + z] = (byte)vx;
                        }
                    }
                }
            }
            bitmap.UnlockBits(orig);
            map.UnlockBits(masker);
        }
        #endregion

        private void radius_ValueChanged(object sender, EventArgs e)
        {
            radiusTx.Text = string.Format("Size {0}", radius.Value);
            pb.Refresh();
        }

        private void xposure_ValueChanged(object sender, EventArgs e)
        {
            xposureTx.Text = string.Format("Exposure {0}", xposure.Value);
        }

        /// <summary>
        /// Restores the newest snapshot, or the source surface once the stack is empty, and copies
        /// the result into map. Disposing undo releases the file that new Bitmap(path) holds open,
        /// so a later stroke can save over it.
        /// </summary>
        private void ResetImage_Click(object sender, EventArgs e)
        {
            if (stack.Count > 0)
            {
                //We have history to move through
                string path = stack.Pop();
                Bitmap undo = new Bitmap(path);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(undo, 0, 0);
                }
                undo.Dispose();
                using (Graphics g = Graphics.FromImage(map))
                {
                    g.DrawImage(bitmap, 0, 0);
                }
            }
            else
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(new RenderArgs(EffectSourceSurface).Bitmap, 0, 0);
                }
                using (Graphics g = Graphics.FromImage(map))
                {
                    g.DrawImage(bitmap, 0, 0);
                }
            }
            pb.Refresh();
        }

        /// <summary>
        /// While a stroke drags outside pb, each tick moves the image 5 pixels toward the cursor's
        /// side. For example, a cursor right of the panel gives x - 5. Here r skips the size
        /// checks, so if the image is not larger than the panel on either axis, r has zero or
        /// negative size there, Contains is false, and nothing scrolls.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            Point mPos = pb.PointToClient(Cursor.Position);
            if(ModInProg && !pb.ClientRectangle.Contains(mPos))
            {
                Rectangle r = new Rectangle(-(pb1.Width - pb.ClientRectangle.Width),
                    -(pb1.Height - pb.ClientRectangle.Height),
                    pb1.Width - pb.ClientRectangle.Width,
                    pb1.Height - pb.ClientRectangle.Height
                    );
                int x = pb1.Width > pb.ClientRectangle.Width ? mPos.X > pb.ClientRectangle.Width ? -5 : mPos.X < 0 ? 5 : 0 : 0;
                x += pb1.X;

                int y = pb1.Height > pb.ClientRectangle.Height ? mPos.Y > pb.ClientRectangle.Height ? -5 : mPos.Y < 0 ? 5 : 0 : 0;
                y += pb1.Y;
                Point pbPoint = new Point(x, y);

                if (r.Contains(pbPoint))
                    pb1.Location = pbPoint;
                pb.Refresh();
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void pb_Resize(object sender, EventArgs e)
        {

        }
    }
}
