/*
 * Builds a configuration dialog for a Paint.NET effect that grows a six-armed, branching figure
 * into a 500×500 bitmap and shows it over a black backing inside panel1. Each trackbar is paired
 * with a numeric box, and a change that starts on one side updates its partner and calls
 * RenderFlake. RenderFlake draws many randomized passes through the recursive growflake, which
 * uses colormix for colour. A render is cancelled by changing the shared stream counter: each
 * render keeps its own value and stops once stream differs, and Application.DoEvents inside the
 * loop is what lets a newer render or Stop run mid-render. On OK, a copy of the bitmap goes to
 * PassClass.passClass.nugget and the dialog state is written to the token.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PassClass = RalveLia;

namespace ZenviTro
{
    // This is the dialog that appears when the effect is selected from the menu.
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        Random rnd = new Random();
        /// <summary>
        /// Per-render settings that RenderFlake fills in and every growflake call reads.
        /// </summary>
        float deep, grow, var, fade, spanner;
        float len = 75;
        PointF origin = new PointF(.5f, .5f); double ColorFade;
        bool saver;
        PointF pbpoint = new PointF(.5f, .5f);
        /// <summary>
        /// stream is a render generation number; each render starts at stream + 1, so it is at
        /// least 1, and the 0 written by Stop matches no running render.
        /// </summary>
        float penwidth; int flipper, stream;
        /// <summary>
        /// bmp holds only the strokes on a transparent background; lbase is the black-backed copy
        /// that OnPaint builds before drawing to panel1.
        /// </summary>
        Bitmap bmp = new Bitmap(500, 500);
        Bitmap lbase = new Bitmap(500, 500);
        private Button buttonOK;
        private Label label2;
        private Label label5;
        private NumericUpDown varText;
        private NumericUpDown lenText;
        private TrackBar variation;
        private TrackBar lenVal;
        private Panel panel1;
        private Button stopButton;
        private NumericUpDown growText;
        private TrackBar growtime;
        private Button StartButton;
        private ProgressBar progressBar1;
        private Panel scolor;
        private Panel ecolor;
        private Label label1;
        private Label label6;
        private Pelbebex.BigKnobs bigKnobs1;
        private Label label3;
        private TrackBar shiftSpan;
        private NumericUpDown shiftSpanText;
        private Label label4;
        private PictureBox pb;
        private Panel panel2;
        private Panel panel3;
        private Button buttonCancel;
        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            // The colours and the numbers 25, 50, 150 and 300 match the designer defaults of the
            // colour panels and the length, shift, variation and grow-time trackbars.
            theEffectToken = new EffectPluginConfigToken(
                false,
                pbpoint,
                25,
                50,
                150,
                300,
                Color.CornflowerBlue,
                Color.White, 0);
        }
        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token =
                (EffectPluginConfigToken)EffectToken;
            // saver is copied as it stands, so the OK handler must set it before this runs.
            token.Save = saver;
            token.PBPoint = pbpoint;
            token.EndColor = ecolor.BackColor;
            token.GrowTime = growtime.Value;
            token.LenVal = lenVal.Value;
            token.ShiftSpan = shiftSpan.Value;
            token.StartColor = scolor.BackColor;
            token.Variation = variation.Value;
            token.Rotation = bigKnobs1.Value;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token =
                (EffectPluginConfigToken)effectToken;
            // Setting the trackbar values below raises their ValueChanged handlers, which can
            // start a render when the paired box differs; a stored value outside a trackbar's
            // range throws.
            saver = false;
            pbpoint = token.PBPoint;
            ecolor.BackColor = token.EndColor;
            growtime.Value = token.GrowTime;
            lenVal.Value = token.LenVal;
            shiftSpan.Value = token.ShiftSpan;
            scolor.BackColor = token.StartColor;
            variation.Value = token.Variation;
            bigKnobs1.Value = token.Rotation;
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenviTro.EffectPluginConfigDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.varText = new System.Windows.Forms.NumericUpDown();
            this.lenText = new System.Windows.Forms.NumericUpDown();
            this.variation = new System.Windows.Forms.TrackBar();
            this.lenVal = new System.Windows.Forms.TrackBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.stopButton = new System.Windows.Forms.Button();
            this.growText = new System.Windows.Forms.NumericUpDown();
            this.growtime = new System.Windows.Forms.TrackBar();
            this.StartButton = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.scolor = new System.Windows.Forms.Panel();
            this.ecolor = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.shiftSpan = new System.Windows.Forms.TrackBar();
            this.shiftSpanText = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.pb = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bigKnobs1 = new Pelbebex.BigKnobs();
            this.panel3 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.varText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lenText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.variation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lenVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.growText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.growtime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shiftSpan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shiftSpanText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(143, 488);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(43, 488);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(546, 362);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 20);
            this.label2.TabIndex = 16;
            this.label2.Text = "Grow Time";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(535, 122);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(70, 16);
            this.label5.TabIndex = 18;
            this.label5.Text = "Start Color";
            // 
            // varText
            // 
            this.varText.DecimalPlaces = 2;
            this.varText.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.varText.Location = new System.Drawing.Point(674, 254);
            this.varText.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            this.varText.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.varText.Name = "varText";
            this.varText.Size = new System.Drawing.Size(63, 20);
            this.varText.TabIndex = 14;
            this.varText.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this.varText.ValueChanged += new System.EventHandler(this.varText_ValueChanged);
            // 
            // lenText
            // 
            this.lenText.Location = new System.Drawing.Point(674, 186);
            this.lenText.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.lenText.Name = "lenText";
            this.lenText.Size = new System.Drawing.Size(63, 20);
            this.lenText.TabIndex = 12;
            this.lenText.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.lenText.ValueChanged += new System.EventHandler(this.lenText_ValueChanged);
            // 
            // variation
            // 
            this.variation.AutoSize = false;
            this.variation.LargeChange = 1;
            this.variation.Location = new System.Drawing.Point(537, 254);
            this.variation.Maximum = 250;
            this.variation.Minimum = 100;
            this.variation.Name = "variation";
            this.variation.Size = new System.Drawing.Size(131, 33);
            this.variation.TabIndex = 7;
            this.variation.TickFrequency = 10;
            this.variation.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.variation.Value = 150;
            this.variation.ValueChanged += new System.EventHandler(this.variation_ValueChanged);
            // 
            // lenVal
            // 
            this.lenVal.AutoSize = false;
            this.lenVal.LargeChange = 1;
            this.lenVal.Location = new System.Drawing.Point(537, 186);
            this.lenVal.Maximum = 100;
            this.lenVal.Minimum = 5;
            this.lenVal.Name = "lenVal";
            this.lenVal.Size = new System.Drawing.Size(131, 33);
            this.lenVal.TabIndex = 10;
            this.lenVal.TickFrequency = 10;
            this.lenVal.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.lenVal.Value = 25;
            this.lenVal.ValueChanged += new System.EventHandler(this.lenVal_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(7, -1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(500, 500);
            this.panel1.TabIndex = 6;
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(143, 425);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 38);
            this.stopButton.TabIndex = 23;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // growText
            // 
            this.growText.Location = new System.Drawing.Point(674, 383);
            this.growText.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.growText.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.growText.Name = "growText";
            this.growText.Size = new System.Drawing.Size(63, 20);
            this.growText.TabIndex = 22;
            this.growText.TabStop = false;
            this.growText.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.growText.ValueChanged += new System.EventHandler(this.growText_ValueChanged);
            // 
            // growtime
            // 
            this.growtime.AutoSize = false;
            this.growtime.LargeChange = 1;
            this.growtime.Location = new System.Drawing.Point(538, 383);
            this.growtime.Maximum = 500;
            this.growtime.Minimum = 100;
            this.growtime.Name = "growtime";
            this.growtime.Size = new System.Drawing.Size(131, 33);
            this.growtime.TabIndex = 21;
            this.growtime.TickFrequency = 20;
            this.growtime.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.growtime.Value = 300;
            this.growtime.ValueChanged += new System.EventHandler(this.growtime_ValueChanged);
            // 
            // StartButton
            // 
            this.StartButton.Location = new System.Drawing.Point(35, 425);
            this.StartButton.Name = "StartButton";
            this.StartButton.Size = new System.Drawing.Size(83, 38);
            this.StartButton.TabIndex = 20;
            this.StartButton.Text = "Make a Flake";
            this.StartButton.UseVisualStyleBackColor = true;
            this.StartButton.Click += new System.EventHandler(this.Start_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(11, 10);
            this.progressBar1.Maximum = 10000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(498, 10);
            this.progressBar1.TabIndex = 24;
            // 
            // scolor
            // 
            this.scolor.BackColor = System.Drawing.Color.CornflowerBlue;
            this.scolor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.scolor.Location = new System.Drawing.Point(555, 141);
            this.scolor.Name = "scolor";
            this.scolor.Size = new System.Drawing.Size(20, 20);
            this.scolor.TabIndex = 25;
            this.scolor.TabStop = true;
            this.scolor.Click += new System.EventHandler(this.panel2_Click);
            // 
            // ecolor
            // 
            this.ecolor.BackColor = System.Drawing.Color.White;
            this.ecolor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ecolor.Location = new System.Drawing.Point(711, 141);
            this.ecolor.Name = "ecolor";
            this.ecolor.Size = new System.Drawing.Size(20, 20);
            this.ecolor.TabIndex = 25;
            this.ecolor.TabStop = true;
            this.ecolor.Click += new System.EventHandler(this.panel2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(685, 122);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 16);
            this.label1.TabIndex = 18;
            this.label1.Text = "End Color";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(546, 166);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 20);
            this.label6.TabIndex = 18;
            this.label6.Text = "Size";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(544, 234);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 20);
            this.label3.TabIndex = 16;
            this.label3.Text = "Variation";
            // 
            // shiftSpan
            // 
            this.shiftSpan.AutoSize = false;
            this.shiftSpan.LargeChange = 1;
            this.shiftSpan.Location = new System.Drawing.Point(537, 317);
            this.shiftSpan.Maximum = 75;
            this.shiftSpan.Minimum = 30;
            this.shiftSpan.Name = "shiftSpan";
            this.shiftSpan.Size = new System.Drawing.Size(131, 33);
            this.shiftSpan.TabIndex = 7;
            this.shiftSpan.TickFrequency = 2;
            this.shiftSpan.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.shiftSpan.Value = 50;
            this.shiftSpan.ValueChanged += new System.EventHandler(this.ShiftSpan_ValueChanged);
            // 
            // shiftSpanText
            // 
            this.shiftSpanText.DecimalPlaces = 2;
            this.shiftSpanText.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.shiftSpanText.Location = new System.Drawing.Point(674, 317);
            this.shiftSpanText.Maximum = new decimal(new int[] {
            75,
            0,
            0,
            131072});
            this.shiftSpanText.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            65536});
            this.shiftSpanText.Name = "shiftSpanText";
            this.shiftSpanText.Size = new System.Drawing.Size(63, 20);
            this.shiftSpanText.TabIndex = 14;
            this.shiftSpanText.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.shiftSpanText.ValueChanged += new System.EventHandler(this.ShiftSpanText_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(544, 296);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 20);
            this.label4.TabIndex = 16;
            this.label4.Text = "Shift";
            // 
            // pb
            // 
            this.pb.BackColor = System.Drawing.Color.White;
            this.pb.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pb.Location = new System.Drawing.Point(638, 12);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(114, 100);
            this.pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pb.TabIndex = 27;
            this.pb.TabStop = false;
            this.pb.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
            this.pb.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb_MouseMove);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.StartButton);
            this.panel2.Controls.Add(this.bigKnobs1);
            this.panel2.Controls.Add(this.stopButton);
            this.panel2.Controls.Add(this.buttonOK);
            this.panel2.Controls.Add(this.buttonCancel);
            this.panel2.Location = new System.Drawing.Point(513, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(245, 533);
            this.panel2.TabIndex = 28;
            // 
            // bigKnobs1
            // 
            this.bigKnobs1.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.bigKnobs1.BackColor = System.Drawing.Color.Transparent;
            this.bigKnobs1.KnobBase = ((System.Drawing.Image)(resources.GetObject("bigKnobs1.KnobBase")));
            this.bigKnobs1.KnobDial = ((System.Drawing.Image)(resources.GetObject("bigKnobs1.KnobDial")));
            this.bigKnobs1.KnobTop = ((System.Drawing.Image)(resources.GetObject("bigKnobs1.KnobTop")));
            this.bigKnobs1.Location = new System.Drawing.Point(8, 6);
            this.bigKnobs1.maxValue = 359F;
            this.bigKnobs1.MinimumSize = new System.Drawing.Size(100, 100);
            this.bigKnobs1.minValue = 0F;
            this.bigKnobs1.Name = "bigKnobs1";
            this.bigKnobs1.Offset = 0F;
            this.bigKnobs1.Size = new System.Drawing.Size(100, 100);
            this.bigKnobs1.Span = 359F;
            this.bigKnobs1.SpinRate = 1F;
            this.bigKnobs1.TabIndex = 26;
            this.bigKnobs1.TabStop = false;
            this.bigKnobs1.Value = 0F;
            this.bigKnobs1.ValueChanged += new Pelbebex.BigKnobs.ValueChangedEventHandler(this.bigKnobs1_ValueChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.progressBar1);
            this.panel3.Location = new System.Drawing.Point(-2, 503);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(516, 30);
            this.panel3.TabIndex = 29;
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(758, 532);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.pb);
            this.Controls.Add(this.ecolor);
            this.Controls.Add(this.scolor);
            this.Controls.Add(this.growText);
            this.Controls.Add(this.growtime);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.shiftSpanText);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.varText);
            this.Controls.Add(this.shiftSpan);
            this.Controls.Add(this.lenText);
            this.Controls.Add(this.variation);
            this.Controls.Add(this.lenVal);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.DoubleBuffered = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Text = "SnowFlake Incubator";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lenVal, 0);
            this.Controls.SetChildIndex(this.variation, 0);
            this.Controls.SetChildIndex(this.lenText, 0);
            this.Controls.SetChildIndex(this.shiftSpan, 0);
            this.Controls.SetChildIndex(this.varText, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.shiftSpanText, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.growtime, 0);
            this.Controls.SetChildIndex(this.growText, 0);
            this.Controls.SetChildIndex(this.scolor, 0);
            this.Controls.SetChildIndex(this.ecolor, 0);
            this.Controls.SetChildIndex(this.pb, 0);
            this.Controls.SetChildIndex(this.panel3, 0);
            ((System.ComponentModel.ISupportInitialize)(this.varText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lenText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.variation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lenVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.growText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.growtime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shiftSpan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shiftSpanText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The bitmap goes to the shared nugget slot as a separate copy, so later drawing into
            // bmp does not alter it.
            PassClass.passClass.nugget = new Bitmap(bmp);
            PassClass.passClass.nugget = (Bitmap)bmp.Clone();

            // saver is set before FinishTokenUpdate so that InitTokenFromDialog stores Save as
            // true.
            saver = true;
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            saver = false;
            Close();
        }

        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            //this determines the current verison of this dll and introduces it to the user as part of the Window Text
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = EffectPlugin.StaticName + " ver. " + v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;

            // The preview shows the source image stretched to pb, and pb_Paint draws the marker
            // over it.
            pb.Image = EffectSourceSurface.CreateAliasedBitmap();
            pb.SizeMode = PictureBoxSizeMode.StretchImage;
        }
        private void Start_Click(object sender, EventArgs e)
        {
            // Incrementing stream first gives this render a new generation number, which makes any
            // render still running stop at its next check.
            RenderFlake(stream += 1);
        }

        private void RenderFlake(int source)
        {
            StartButton.Enabled = false;
            using (Graphics g = Graphics.FromImage(bmp))
            { g.Clear(Color.Transparent); }

            // panel1 is 500×500, so origin is (250, 250), the centre of bmp.
            origin = new PointF(panel1.ClientRectangle.Width / 2, panel1.ClientRectangle.Height / 2);

            deep = 3;
            grow = growtime.Value;
            spanner = (float)shiftSpanText.Value;
            fade = 64;
            var = (float)varText.Value;
            len = lenVal.Value;
            // Pen width follows length: with len 25 and lenText's default Maximum of 100, the
            // width is 25·2/100 + 1 = 1.5 pixels.
            penwidth = len * 2 / (float)lenText.Maximum + 1;
            float startAngle = bigKnobs1.Value;
            progressBar1.Maximum = (int)grow;
            // Side branches turn 60 degrees, the same step as the six arms.
            flipper = 360 / 6;
            for (int d = 0; d < grow; d++)
            {
                if (stream != source)
                { break; }
                progressBar1.Value = d;
                // ColorFade climbs from 0 toward 1 across the passes; at the default grow of 300,
                // pass 150 gives 0.5.
                ColorFade = (double)d / grow;
                for (float r = 0; r < 360; r += 360 / 6)
                {
                    if (stream != source)
                    { break; }
                    float tempLen = len;
                    // Each arm runs growflake at levels 0 to 3, which is 1+3+9+27 = 40 drawing
                    // calls, so one pass makes 240 calls and 300 passes make 72,000.
                    growflake(origin.X, origin.Y, r + startAngle, tempLen, 0, penwidth, 1, true, source);
                }
                if (stream == source)
                { Refresh(); }
                // DoEvents lets queued input run inside this loop, including handlers that start a
                // nested RenderFlake; when control returns, the changed stream makes this loop
                // break.
                Application.DoEvents();
            }
            StartButton.Enabled = true;
            progressBar1.Value = 0;
        }

        private void growflake(float x, float y, float dir, float length, int level, float pwidth, float fader, bool init, int source)
        {
            // With deep at 3, calls at level 4 return at once; a stale stream also ends the
            // branch.
            if (level > deep || stream != source)
            { return; }

            // dir is in degrees and converted to radians; the end point is length pixels from (x,
            // y).
            float newX = (float)Math.Cos(dir * Math.PI / 180) * length + x;
            float newY = (float)Math.Sin(dir * Math.PI / 180) * length + y;
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Color testcolor = colormix(scolor.BackColor, ecolor.BackColor, ColorFade);
                // Alpha is fade × fader: 64 for side branches and 64 × 0.15, truncated to 9, for
                // the straight continuation.
                using (Pen p = new Pen(Color.FromArgb((int)(fade * fader), testcolor)))
                {
                    g.InterpolationMode = InterpolationMode.Low;
                    p.Width = pwidth;
                    p.EndCap = LineCap.Round;
                    GraphicsUnit units = GraphicsUnit.Pixel;
                    RectangleF rect = bmp.GetBounds(ref units);

                    // A segment is drawn only when both ends lie inside bmp and the start pixel is
                    // no brighter than the end pixel.
                    if (rect.Contains(newX, newY))
                    {
                        if (bmp.GetBounds(ref units).Contains(x, y) && stream == source)
                        {
                            Color source1 = bmp.GetPixel((int)x, (int)y);
                            float source1Bright = source1.GetBrightness();
                            float newBright = bmp.GetPixel((int)newX, (int)newY).GetBrightness();
                            // The first call from the origin has init true, so it never draws and
                            // only moves the start point out along the arm.
                            if (source1Bright <= newBright && init == false && stream == source)
                            { g.DrawLine(p, x, y, newX, newY); }
                        }
                    }
                }
            }

            level += 1;
            // The factor falls in [-var/2, var/2); with var 1.5 that is [-0.75, 0.75), and a
            // negative factor sends the next segments backwards.
            length *= (float) (rnd.NextDouble() * var - (var / 2));
			
			if (stream != source)
            { return; }

            // The left, straight and right children share the new end point; only the side
            // branches are scaled by spanner.
            growflake(newX, newY, dir + flipper, length * spanner, level, pwidth, 1f, false, source);
            growflake(newX, newY, dir, length, level, pwidth, 0.15F, false, source);
            growflake(newX, newY, dir - flipper, length * spanner, level, pwidth, 1f, false, source);
        }

        private void growtime_ValueChanged(object sender, EventArgs e)
        {
            // The comparison stops the two handlers from bouncing: a change typed in growText
            // arrives here already equal, so only trackbar moves re-render.
            if (growtime.Value != growText.Value)
            {
                growText.Value = growtime.Value;
                RenderFlake(stream += 1);
            }
        }

        private void growText_ValueChanged(object sender, EventArgs e)
        {
            growtime.Value = (int)growText.Value;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Any running render now sees a stream different from its source and stops.
            stream = 0;
        }

        private void varText_ValueChanged(object sender, EventArgs e)
        {
            // The box holds 1.00–2.50 and the trackbar 100–250, so the trackbar stores the box
            // value ×100.
            variation.Value = (int)(varText.Value * 100);
        }
        private void variation_ValueChanged(object sender, EventArgs e)
        {
            if (variation.Value != 100 * varText.Value)
            {
                varText.Value = (decimal)variation.Value / 100;
                RenderFlake(stream += 1);
            }
        }

        private void lenText_ValueChanged(object sender, EventArgs e)
        {
            // Drops any fraction before comparing; this handler renders for typed changes, and
            // lenVal_ValueChanged renders for trackbar moves, so either way there is one render.
            lenText.Value = (int)lenText.Value;
            if (lenVal.Value != (int)lenText.Value)
            {
                lenVal.Value = (int)lenText.Value;
                RenderFlake(stream += 1);
            }
        }
        private ColorBgra colormix(Color c1, Color c2, double i)
        {
            // Squaring makes the blend ease in: at 0.5 the weight is 0.25, so the red of
            // CornflowerBlue (100) toward White (255) becomes 100 + 155·0.25 = 138.75, stored as
            // 138.
            i = Math.Pow(i, 2);
            double R, G, B, A;
            B = (c2.B * i) + c1.B - (c1.B * i);
            R = (c2.R * i) + c1.R - (c1.R * i);
            G = (c2.G * i) + c1.G - (c1.G * i);
            A = (c2.A * i) + c1.A - (c1.A * i);
            ColorBgra temp = ColorBgra.FromBgra((byte)B, (byte)G, (byte)R, (byte)A);
            return temp;
        }

        private void lenVal_ValueChanged(object sender, EventArgs e)
        {
            if (lenVal.Value != lenText.Value)
            {
                lenText.Value = lenVal.Value;
                RenderFlake(stream += 1);
            }
        }

        /// <summary>
        /// Left empty so the form background is not erased before OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The black fill under bmp makes light, partly transparent strokes visible.
            using (Graphics g = Graphics.FromImage(lbase))
            {
                g.FillRectangle(Brushes.Black, 0, 0, 500, 500);
                g.DrawImage(bmp, 0, 0);
            }
            // Drawn straight onto panel1's surface, so the image is replaced whenever the form
            // repaints, for example after Refresh in RenderFlake.
            using (Graphics g = panel1.CreateGraphics())
            {
                g.DrawImage(lbase, 0, 0);
            }
        }

        private void panel2_Click(object sender, EventArgs e)
        {
            using (ColorDialog myDialog = new ColorDialog())
            {
                // scolor and ecolor share this handler; sender says which colour to change.
                Panel temp = (Panel)sender;
                myDialog.Color = temp.BackColor;
                if (myDialog.ShowDialog() == DialogResult.OK)
                {
                    temp.BackColor = myDialog.Color;

                    RenderFlake(stream += 1);
                }

            }
        }

        private void pb_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The point is stored as a fraction of pb's client size; a drag to (57, 50) in a
                // 114×100 box gives (0.5, 0.5).
                pbpoint = new PointF((float)e.X / (float)(sender as PictureBox).ClientSize.Width, (float)e.Y / (float)(sender as PictureBox).ClientSize.Height);
                pb.Refresh();
                RenderFlake(stream += 1);
            }
        }

        private void pb_Paint(object sender, PaintEventArgs e)
        {
            float x, y;
            Size s = (sender as PictureBox).ClientSize;
            x = s.Width * pbpoint.X;
            y = (sender as PictureBox).ClientSize.Height * pbpoint.Y;
            // A black cross offset one pixel up and left sits under a white cross, so the marker
            // shows on light and dark areas.
            e.Graphics.DrawLine(Pens.Black, x - 4, y - 1, x + 4, y - 1);
            e.Graphics.DrawLine(Pens.Black, x - 1, y - 4, x - 1, y + 4);
            e.Graphics.DrawLine(Pens.White, x - 3, y, x + 3, y);
            e.Graphics.DrawLine(Pens.White, x, y - 3, x, y + 3);
        }

        private void ShiftSpanText_ValueChanged(object sender, EventArgs e)
        {
            // The trackbar 30–75 stands for the box's 0.30–0.75.
            shiftSpan.Value = (int)(shiftSpanText.Value * 100);
        }

        private void ShiftSpan_ValueChanged(object sender, EventArgs e)
        {
            if (shiftSpan.Value != 100 * shiftSpanText.Value)
            {
                shiftSpanText.Value = (decimal)shiftSpan.Value / 100;
                RenderFlake(stream += 1);
            }
        }

        private void bigKnobs1_ValueChanged(object sender, float e)
        {
            // The knob's 0–359 value becomes the start angle of the first arm on the next render.
            RenderFlake(stream += 1);
        }
    }
}
