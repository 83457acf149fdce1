/*
 * Dialog for a lens distortion correction effect in Paint.NET. Four linked pairs of numeric box
 * and trackbar, each ranging 0 to 20, set amount2 to amount5 on a LensConfigToken. Open picks a
 * reference image, shows its EXIF fields and can preset amount2 from the camera maker. The preview
 * box draws a red guide grid over its image. Slider and Open handlers set the token's k to 2 and
 * OK and Apply set it to 1, and these calls plus the reset buttons go through FinishTokenUpdate.
 * FinishTokenUpdate makes the base dialog call InitTokenFromDialog, which reloads the file named
 * in the hidden FileNameBox and stores two canvas-sized surfaces and the name in the token;
 * InitDialogFromToken does the reverse.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet;
using PaintDotNet.Threading;
using Lens;


namespace PaintDotNet.Effects
{
    /// <summary>
    /// Settings dialog whose token is always a LensConfigToken; every handler casts EffectToken to
    /// that type.
    /// </summary>
    public class LensConfigDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        /// <summary>
        /// Path of the last file chosen, used to preselect it the next time the open dialog is
        /// shown.
        /// </summary>
        private string lastfilename;
        /// <summary>
        /// Set by loadFile and read immediately after it returns, so it only reflects the latest
        /// load attempt.
        /// </summary>
        private bool loadFailed;
        public static Surface surface00;
        private TextBox FileNameBox;
        private Button buttonCancel;
        private Button buttonOk;
        private Button buttonOPEN;

        /// <summary>
        /// Display text for the four coefficients, built in the nAmount handlers and copied into
        /// aMount2..aMount5.
        /// </summary>
        string bb0;
        string bb1;
        string bb2;
        string bb3;

        /// <summary>
        /// Static image that the EXIF properties below read from; it is replaced each time a file
        /// is opened successfully.
        /// </summary>
        public static Image image1;
        public static Image imgIcon;
        public static Image img;
        public static Image thumb1;
        public Label label11;
        public Label label9;
        public Label label7;
        public Label label5;
        public Label label3;
        public Label label2;
        private Button rst1;
        private Label label1;
        private NumericUpDown nAmount2;
        private TrackBar sAmount2;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        public PictureBox pictureBox3;
        private Button button1;
        private TextBox textBox1;
        private TextBox textBox3;
        private TextBox textBox2;
        private PictureBox pictureBox6; 
        private PictureBox pictureBox7;
        private PictureBox pictureBox8;
        private Button rst2;
        private NumericUpDown nAmount3;
        private TrackBar sAmount3;
        private Button rst4;
        private NumericUpDown nAmount5;
        private TrackBar sAmount5;
        private Button rst3;
        private NumericUpDown nAmount4;
        private TrackBar sAmount4;
        /// <summary>
        /// Copied into the token's k on each change: the slider and open handlers write 2, and OK
        /// and Apply write 1.
        /// </summary>
        private int K;
        private Label label10;
        private TextBox aMount5;
        private TextBox aMount4;
        private TextBox aMount3;
        private TextBox aMount2;
 
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label4;
        private Label label6;
        private Label label8;
        private Label label15;
        /// <summary>
        /// Static so that the static PictureBox5Gogo can reach it; InitializeComponent assigns it,
        /// so each new dialog replaces it.
        /// </summary>
        public static PictureBox pictureBox5;

        /// <summary>
        /// Static surface holding the chosen image scaled to the canvas size, filled by Open or
        /// InitTokenFromDialog and restored from the token's Image2.
        /// </summary>
        public static Surface ake;
        
        private System.ComponentModel.IContainer components = null;

        public LensConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the dialog a token with the token class's own defaults before any control values
        /// are read.
        /// </summary>
        protected override void InitialInitToken()
        {
            theEffectToken = new LensConfigToken();
        }

        /// <summary>
        /// Builds the token from the controls; the base dialog calls it from FinishTokenUpdate, so
        /// it runs on almost every control change.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
          ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
            ((LensConfigToken)EffectToken).amount3 = (int)nAmount3.Value;
            ((LensConfigToken)EffectToken).amount4 = (int)nAmount4.Value;
            ((LensConfigToken)EffectToken).amount5 = (int)nAmount5.Value;
              // Without an existing file the method stops here, after the numeric amounts are
              // stored; Image, Image2, ImageName and the trackbar amounts keep their previous
              // token values.
              if (!File.Exists(FileNameBox.Text))
    {
        return;
    }
              
              Bitmap bitmap1;
              // Image.FromFile keeps the file open until the image is disposed, so the using block
              // releases it once the copy rescaled to the canvas size exists.
              using (Image source = Image.FromFile(FileNameBox.Text))
              {
                  bitmap1 = new Bitmap(source, base.EffectSourceSurface.Size);
              }

            // Two separate surfaces from the same bitmap become the token's Image and Image2.
            Surface surface1 = Surface.CopyFromBitmap(bitmap1);
            Surface surface2 = Surface.CopyFromBitmap(bitmap1);
                // While Lens.Lens.ohohoh is false the new scaled image only replaces ake. Once the
                // flag is true, ake is shown in the preview instead and the EXIF labels are
                // refreshed from image1.
                if (Lens.Lens.ohohoh==false)
                {
                    ake = Surface.CopyFromBitmap(bitmap1);
                }
                else {
                      
                    PictureBox5Gogo(ake);
                    label2.Text = Make1;
                    label3.Text = Model1;
                    label5.Text = Software1;
                    label7.Text = Datatime1;
                    textBox3.Text = FocalLen1;
                    textBox1.Text = Width1;
                    textBox2.Text = Height1;
                    pictureBox3.Image = imgIcon;
                    // The fallback box shows img only when no maker icon is set.
                    if (imgIcon == null)
                    {
                        pictureBox6.Visible = true;
                        pictureBox6.Image = img;
                    }
            }
                  
            // The surfaces above were copied from the bitmap, so it can be released here.
            bitmap1.Dispose();
            Surface surface22 = new Surface(base.EffectSourceSurface.Size);
            surface22.CopySurface(base.EffectSourceSurface);
       
            ((LensConfigToken)EffectToken).amount2 = sAmount2.Value;
            ((LensConfigToken)EffectToken).amount3 = sAmount3.Value;
            ((LensConfigToken)EffectToken).amount4 = sAmount4.Value;
            ((LensConfigToken)EffectToken).amount5 = sAmount5.Value;

            ((LensConfigToken)this.EffectToken).Image = surface1;
            ((LensConfigToken)this.EffectToken).Image2 = surface2;
            ((LensConfigToken)this.EffectToken).ImageName = this.FileNameBox.Text;
        }

        /// <summary>
        /// Scales the given surface to the preview box size, shows it, then raises the shared flag
        /// so later InitTokenFromDialog calls keep refreshing the preview. It needs pictureBox5 to
        /// exist, which means a dialog must already have run InitializeComponent.
        /// </summary>
        public static void PictureBox5Gogo(Surface surface2)
        {
           
            pictureBox5.Image = new Bitmap(surface2.CreateAliasedBitmap(), pictureBox5.Size);
          
            Lens.Lens.ohohoh = true;
       
        }

        /// <summary>
        /// Each Value assignment raises the ValueChanged handlers below, which mirror the pair and
        /// push a token update. Token values outside 0 to 20 make the controls throw.
        /// </summary>
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            LensConfigToken token = (LensConfigToken)effectToken;
            this.nAmount2.Value = token.amount2;
            this.sAmount2.Value = token.amount2;
            this.nAmount3.Value = token.amount3;
            this.sAmount3.Value = token.amount3;
            this.nAmount4.Value = token.amount4;
            this.sAmount4.Value = token.amount4;
            this.nAmount5.Value = token.amount5;
            this.sAmount5.Value = token.amount5;
            this.K = token.k;
       
            // Brings back the last chosen image from the token, so the dialog has it without
            // reading the file again.
            ake = token.Image2;
            this.FileNameBox.Text = token.ImageName;  
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }
 
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
       

        private void InitializeComponent()
        {
       System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaintDotNet.Effects.LensConfigDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonOPEN = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.FileNameBox = new System.Windows.Forms.TextBox();
            this.nAmount2 = new System.Windows.Forms.NumericUpDown();
            this.sAmount2 = new System.Windows.Forms.TrackBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            pictureBox5 = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.rst1 = new System.Windows.Forms.Button();
            this.rst2 = new System.Windows.Forms.Button();
            this.nAmount3 = new System.Windows.Forms.NumericUpDown();
            this.sAmount3 = new System.Windows.Forms.TrackBar();
            this.rst4 = new System.Windows.Forms.Button();
            this.nAmount5 = new System.Windows.Forms.NumericUpDown();
            this.sAmount5 = new System.Windows.Forms.TrackBar();
            this.rst3 = new System.Windows.Forms.Button();
            this.nAmount4 = new System.Windows.Forms.NumericUpDown();
            this.sAmount4 = new System.Windows.Forms.TrackBar();
            this.label10 = new System.Windows.Forms.Label();
            this.aMount5 = new System.Windows.Forms.TextBox();
            this.aMount4 = new System.Windows.Forms.TextBox();
            this.aMount3 = new System.Windows.Forms.TextBox();
            this.aMount2 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount2)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount4)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.buttonCancel.Location = new System.Drawing.Point(622, 507);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 102;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOk.ForeColor = System.Drawing.Color.Green;
            this.buttonOk.Location = new System.Drawing.Point(534, 507);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(82, 23);
            this.buttonOk.TabIndex = 101;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonOPEN
            // 
            this.buttonOPEN.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOPEN.ForeColor = System.Drawing.Color.Black;
            this.buttonOPEN.Location = new System.Drawing.Point(704, 476);
            this.buttonOPEN.Name = "buttonOPEN";
            this.buttonOPEN.Size = new System.Drawing.Size(82, 23);
            this.buttonOPEN.TabIndex = 100;
            this.buttonOPEN.Text = "Open";
            this.buttonOPEN.UseVisualStyleBackColor = true;
            this.buttonOPEN.Click += new System.EventHandler(this.buttonOPEN_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 428);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(12, 12);
            this.label1.TabIndex = 19;
            this.label1.Text = "b";
            // 
            // FileNameBox
            // 
            this.FileNameBox.Location = new System.Drawing.Point(687, 509);
            this.FileNameBox.Name = "FileNameBox";
            this.FileNameBox.Size = new System.Drawing.Size(10, 21);
            this.FileNameBox.TabIndex = 10;
            this.FileNameBox.Visible = false;
            // 
            // nAmount2
            // 
            this.nAmount2.Location = new System.Drawing.Point(344, 423);
            this.nAmount2.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
         
            this.nAmount2.Name = "nAmount2";
            this.nAmount2.Size = new System.Drawing.Size(68, 21);
            this.nAmount2.TabIndex = 2;
            this.nAmount2.ValueChanged += new System.EventHandler(this.nAmount2_ValueChanged);
            // 
            // sAmount2
            // 
            this.sAmount2.LargeChange = 20;
            this.sAmount2.Location = new System.Drawing.Point(41, 423);
            this.sAmount2.Maximum = 20;
          
            this.sAmount2.Name = "sAmount2";
            this.sAmount2.Size = new System.Drawing.Size(299, 45);
            this.sAmount2.SmallChange = 2;
            this.sAmount2.TabIndex = 1;
            this.sAmount2.TickFrequency = 100;
            this.sAmount2.TickStyle = System.Windows.Forms.TickStyle.None;
            this.sAmount2.Scroll += new System.EventHandler(this.sAmount2_MouseDown);
            this.sAmount2.ValueChanged += new System.EventHandler(this.sAmount2_ValueChanged);
            this.sAmount2.MouseDown += new MouseEventHandler(this.sAmount2_MouseDown);
            // 
            // groupBox1
            //        
            this.groupBox1.Controls.Add(pictureBox5);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(511, 405);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // pictureBox5
            //      
            pictureBox5.Location = new System.Drawing.Point(5, 16);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.Size = new System.Drawing.Size(500, 385);
            pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox5.TabIndex = 0;
            pictureBox5.TabStop = false;
            pictureBox5.Click += new System.EventHandler(this.pictureBox5_Click);
            pictureBox5.Paint += new PaintEventHandler(PictureBox5_Paint);
            
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox2.Controls.Add(this.pictureBox8);
            this.groupBox2.Controls.Add(this.pictureBox7);
            this.groupBox2.Controls.Add(this.pictureBox6);
            this.groupBox2.Controls.Add(this.textBox3);
            this.groupBox2.Controls.Add(this.pictureBox3);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.pictureBox2);
            this.groupBox2.Location = new System.Drawing.Point(529, 106);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(257, 307);
            this.groupBox2.TabIndex = 103;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Exif Data";
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox8.Image")));
            this.pictureBox8.Location = new System.Drawing.Point(16, 146);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(62, 34);
            this.pictureBox8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox8.TabIndex = 106;
            this.pictureBox8.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new System.Drawing.Point(16, 88);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(62, 34);
            this.pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox7.TabIndex = 105;
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Enabled = false;
            this.pictureBox6.Location = new System.Drawing.Point(33, 35);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(26, 34);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox6.TabIndex = 104;
            this.pictureBox6.TabStop = false;
            this.pictureBox6.Visible = false;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(90, 269);
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.Size = new System.Drawing.Size(54, 21);
            this.textBox3.TabIndex = 103;
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.InitialImage = null;
            this.pictureBox3.Location = new System.Drawing.Point(17, 35);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(62, 34);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 99;
            this.pictureBox3.TabStop = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(70, 279);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0, 12);
            this.label9.TabIndex = 96;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(91, 206);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(49, 12);
            this.label7.TabIndex = 95;
            this.label7.Text = "No data";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(91, 158);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(49, 12);
            this.label5.TabIndex = 94;
            this.label5.Text = "No data";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(91, 99);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 12);
            this.label3.TabIndex = 93;
            this.label3.Text = "No data";
                    
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(91, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 12);
            this.label2.TabIndex = 92;
            this.label2.Text = "No data";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(18, 258);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(62, 34);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 57;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = LensResource.TIME;
            this.pictureBox2.Location = new System.Drawing.Point(19, 195);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(62, 34);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 65;
            this.pictureBox2.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(623, 64);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(54, 21);
            this.textBox2.TabIndex = 102;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(540, 64);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(54, 21);
            this.textBox1.TabIndex = 101;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(599, 69);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 98;
            this.label11.Text = "ⅹ";
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.Color.Green;
            this.button1.Location = new System.Drawing.Point(704, 507);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(82, 23);
            this.button1.TabIndex = 104;
            this.button1.Text = "Apply";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // rst1
            // 
            this.rst1.Image = PaintDotNet.Effects.Properties.Resources.reset;
            this.rst1.Location = new System.Drawing.Point(507, 421);
            this.rst1.Name = "rst1";
            this.rst1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.rst1.Size = new System.Drawing.Size(22, 22);
            this.rst1.TabIndex = 3;
            this.rst1.UseVisualStyleBackColor = true;
            this.rst1.Click += new System.EventHandler(this.rst1_Click);
            // 
            // rst2
            //             
            this.rst2.Image = PaintDotNet.Effects.Properties.Resources.reset;
            this.rst2.Location = new System.Drawing.Point(507, 450);
            this.rst2.Name = "rst2";
            this.rst2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.rst2.Size = new System.Drawing.Size(22, 22);
            this.rst2.TabIndex = 107;
            this.rst2.UseVisualStyleBackColor = true;
            this.rst2.Click += new System.EventHandler(this.rst2_Click);
            // 
            // nAmount3
            // 
            this.nAmount3.Location = new System.Drawing.Point(344, 453);
            this.nAmount3.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
          
            this.nAmount3.Name = "nAmount3";
            this.nAmount3.Size = new System.Drawing.Size(68, 21);
            this.nAmount3.TabIndex = 106;
            this.nAmount3.ValueChanged += new System.EventHandler(this.nAmount3_ValueChanged);
            // 
            // sAmount3
            // 
            this.sAmount3.LargeChange = 20;
            this.sAmount3.Location = new System.Drawing.Point(41, 453);
            this.sAmount3.Maximum = 20;
    
            this.sAmount3.Name = "sAmount3";
            this.sAmount3.Size = new System.Drawing.Size(299, 45);
            this.sAmount3.SmallChange = 2;
            this.sAmount3.TabIndex = 105;
            this.sAmount3.TickFrequency = 100;
            this.sAmount3.TickStyle = System.Windows.Forms.TickStyle.None;
            this.sAmount3.Scroll += new System.EventHandler(this.sAmount3_MouseDown);
            this.sAmount3.ValueChanged += new System.EventHandler(this.sAmount3_ValueChanged);
            this.sAmount3.MouseDown += new MouseEventHandler(this.sAmount3_MouseDown); 
            // 
            // rst4
            //        
            this.rst4.Image = PaintDotNet.Effects.Properties.Resources.reset;
            this.rst4.Location = new System.Drawing.Point(507, 509);
            this.rst4.Name = "rst4";
            this.rst4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.rst4.Size = new System.Drawing.Size(22, 22);
            this.rst4.TabIndex = 115;
            this.rst4.UseVisualStyleBackColor = true;
            this.rst4.Click += new System.EventHandler(this.rst4_Click);
            // 
            // nAmount5
            // 
            this.nAmount5.Location = new System.Drawing.Point(344, 510);
            this.nAmount5.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            
            this.nAmount5.Name = "nAmount5";
            this.nAmount5.Size = new System.Drawing.Size(68, 21);
            this.nAmount5.TabIndex = 114;
            this.nAmount5.ValueChanged += new System.EventHandler(this.nAmount5_ValueChanged);
            // 
            // sAmount5
            // 
            this.sAmount5.LargeChange = 20;
            this.sAmount5.Location = new System.Drawing.Point(41, 510);
            this.sAmount5.Maximum = 20;
            this.sAmount5.Name = "sAmount5";
            this.sAmount5.Size = new System.Drawing.Size(299, 45);
            this.sAmount5.SmallChange = 2;
            this.sAmount5.TabIndex = 113;
            this.sAmount5.TickFrequency = 100;
            this.sAmount5.TickStyle = System.Windows.Forms.TickStyle.None;
         
            this.sAmount5.Scroll += new System.EventHandler(this.sAmount5_MouseDown);
            this.sAmount5.ValueChanged += new System.EventHandler(this.sAmount5_ValueChanged);
            this.sAmount5.MouseDown += new MouseEventHandler(this.sAmount5_MouseDown);
            // 
            // rst3
            //   
            this.rst3.Image = PaintDotNet.Effects.Properties.Resources.reset;
            this.rst3.Location = new System.Drawing.Point(507, 478);
            this.rst3.Name = "rst3";
            this.rst3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.rst3.Size = new System.Drawing.Size(22, 22);
            this.rst3.TabIndex = 111;
            this.rst3.UseVisualStyleBackColor = true;
            this.rst3.Click += new System.EventHandler(this.rst3_Click);
            // 
            // nAmount4
            // 
            this.nAmount4.Location = new System.Drawing.Point(344, 480);
            this.nAmount4.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
        
            this.nAmount4.Name = "nAmount4";
            this.nAmount4.Size = new System.Drawing.Size(68, 21);
            this.nAmount4.TabIndex = 110;
            this.nAmount4.ValueChanged += new System.EventHandler(this.nAmount4_ValueChanged);
            // 
            // sAmount4
            // 
            this.sAmount4.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.sAmount4.LargeChange = 20;
            this.sAmount4.Location = new System.Drawing.Point(41, 480);
            this.sAmount4.Maximum = 20;
            this.sAmount4.Name = "sAmount4";
            this.sAmount4.Size = new System.Drawing.Size(299, 45);
            this.sAmount4.SmallChange = 2;
            this.sAmount4.TabIndex = 109;
            this.sAmount4.TickFrequency = 100;
            this.sAmount4.TickStyle = System.Windows.Forms.TickStyle.None;
            this.sAmount4.Scroll += new System.EventHandler(this.sAmount4_MouseDown);
            this.sAmount4.ValueChanged += new System.EventHandler(this.sAmount4_ValueChanged);
            this.sAmount4.MouseDown += new MouseEventHandler(this.sAmount4_MouseDown);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(541, 39);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 12);
            this.label10.TabIndex = 107;
            this.label10.Text = "Image Size";
            // 
            // aMount5
            // 
            this.aMount5.Location = new System.Drawing.Point(418, 510);
            this.aMount5.Name = "aMount5";
            this.aMount5.ReadOnly = true;
            this.aMount5.Size = new System.Drawing.Size(83, 21);
            this.aMount5.TabIndex = 117;
            this.aMount5.Text = "0.00000";
            this.aMount5.TextChanged += new System.EventHandler(this.aMount5_TextChanged);
            // 
            // aMount4
            // 
            this.aMount4.Location = new System.Drawing.Point(418, 480);
            this.aMount4.Name = "aMount4";
            this.aMount4.ReadOnly = true;
            this.aMount4.Size = new System.Drawing.Size(83, 21);
            this.aMount4.TabIndex = 118;
            this.aMount4.Text = "0.00000";
            this.aMount4.TextChanged += new System.EventHandler(this.aMount4_TextChanged);
            // 
            // aMount3
            // 
            this.aMount3.Location = new System.Drawing.Point(418, 452);
            this.aMount3.Name = "aMount3";
            this.aMount3.ReadOnly = true;
            this.aMount3.Size = new System.Drawing.Size(83, 21);
            this.aMount3.TabIndex = 119;
            this.aMount3.Text = "0.00000";
            this.aMount3.TextChanged += new System.EventHandler(this.aMount3_TextChanged);

            // 
            // aMount2
            // 
            this.aMount2.Location = new System.Drawing.Point(418, 423);
            this.aMount2.Name = "aMount2";
            this.aMount2.ReadOnly = true;
            this.aMount2.Size = new System.Drawing.Size(83, 21);
            this.aMount2.TabIndex = 120;
            this.aMount2.Text = "1.00000";
            this.aMount2.TextChanged += new System.EventHandler(this.aMount2_TextChanged);
            
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Gulim", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label12.Location = new System.Drawing.Point(29, 433);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(10, 8);
            this.label12.TabIndex = 121;
            this.label12.Text = "0";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Gulim", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label13.Location = new System.Drawing.Point(29, 460);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(10, 8);
            this.label13.TabIndex = 123;
            this.label13.Text = "1";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(18, 455);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(12, 12);
            this.label14.TabIndex = 122;
            this.label14.Text = "b";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Gulim", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label4.Location = new System.Drawing.Point(30, 514);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 8);
            this.label4.TabIndex = 127;
            this.label4.Text = "3";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 509);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(12, 12);
            this.label6.TabIndex = 126;
            this.label6.Text = "b";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Gulim", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label8.Location = new System.Drawing.Point(30, 487);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(10, 8);
            this.label8.TabIndex = 125;
            this.label8.Text = "2";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(19, 482);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(12, 12);
            this.label15.TabIndex = 124;
            this.label15.Text = "b";
            // 
            // LensConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(813, 542);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.aMount2);
            this.Controls.Add(this.aMount3);
            this.Controls.Add(this.aMount4);
            this.Controls.Add(this.aMount5);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.rst4);
            this.Controls.Add(this.nAmount5);
            this.Controls.Add(this.sAmount5);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.rst3);
            this.Controls.Add(this.nAmount4);
            this.Controls.Add(this.sAmount4);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.rst2);
            this.Controls.Add(this.nAmount3);
            this.Controls.Add(this.sAmount3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.buttonOPEN);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.rst1);
            this.Controls.Add(this.nAmount2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sAmount2);
            this.Controls.Add(this.FileNameBox);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "LensConfigDialog";
            this.Text = "Lens Distortion Correction";
            this.Controls.SetChildIndex(this.FileNameBox, 0);
            this.Controls.SetChildIndex(this.sAmount2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.nAmount2, 0);
            this.Controls.SetChildIndex(this.rst1, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOk, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.buttonOPEN, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.sAmount3, 0);
            this.Controls.SetChildIndex(this.nAmount3, 0);
            this.Controls.SetChildIndex(this.rst2, 0);
            this.Controls.SetChildIndex(this.label11, 0);
            this.Controls.SetChildIndex(this.sAmount4, 0);
            this.Controls.SetChildIndex(this.nAmount4, 0);
            this.Controls.SetChildIndex(this.rst3, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.textBox2, 0);
            this.Controls.SetChildIndex(this.sAmount5, 0);
            this.Controls.SetChildIndex(this.nAmount5, 0);
            this.Controls.SetChildIndex(this.rst4, 0);
            this.Controls.SetChildIndex(this.label10, 0);
            this.Controls.SetChildIndex(this.aMount5, 0);
            this.Controls.SetChildIndex(this.aMount4, 0);
            this.Controls.SetChildIndex(this.aMount3, 0);
            this.Controls.SetChildIndex(this.aMount2, 0);
            this.Controls.SetChildIndex(this.label12, 0);
            this.Controls.SetChildIndex(this.label14, 0);
            this.Controls.SetChildIndex(this.label13, 0);
            this.Controls.SetChildIndex(this.label15, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            ((System.ComponentModel.ISupportInitialize)(this.nAmount2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount2)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAmount4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAmount4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Draws the guide grid into a new bitmap, which starts out transparent, then paints that
        /// bitmap over the stretched preview image so the photo shows between the lines.
        /// </summary>
        private void PictureBox5_Paint(object sender, PaintEventArgs e)
    {
 
        Bitmap bMap = new Bitmap(pictureBox5.ClientRectangle.Width, pictureBox5.ClientRectangle.Height);
        
        Graphics g = Graphics.FromImage(bMap);

        Pen blackPen = new Pen(Color.Red, 1);
        blackPen.StartCap = LineCap.Custom;
        blackPen.EndCap = LineCap.Custom;
          // Vertical lines fall at 1/2, 1/4, 3/4, 1/8, 7/8, 1/16 and 15/16 of the width using
          // integer division; for the 500-pixel box that gives x = 250, 125, 375, 62, 437, 31 and
          // 468.
          g.DrawLine(blackPen, pictureBox5.Width / 2, 0, pictureBox5.Width / 2, pictureBox5.Height - 1);
            g.DrawLine(blackPen, (pictureBox5.Width / 4), 0, (pictureBox5.Width / 4), pictureBox5.Height -1);
            g.DrawLine(blackPen, (pictureBox5.Width * 3 / 4), 0, (pictureBox5.Width * 3 / 4), pictureBox5.Height-1);
            g.DrawLine(blackPen, (pictureBox5.Width / 8), 0, (pictureBox5.Width / 8), pictureBox5.Height - 1);
            g.DrawLine(blackPen, (pictureBox5.Width * 7 / 8), 0, (pictureBox5.Width * 7 / 8), pictureBox5.Height-1);
            g.DrawLine(blackPen, (pictureBox5.Width / 16), 0, (pictureBox5.Width / 16), pictureBox5.Height - 1);
            g.DrawLine(blackPen, (pictureBox5.Width * 15 / 16), 0, (pictureBox5.Width * 15 / 16), pictureBox5.Height-1);
          
            // Horizontal lines use the same fractions of the height; for 385 pixels that gives y =
            // 192, 96, 288, 48, 336, 24 and 360.
            g.DrawLine(blackPen,0, pictureBox5.Height / 2, pictureBox5.Width-1, pictureBox5.Height / 2);
            g.DrawLine(blackPen,0, (pictureBox5.Height / 4), pictureBox5.Width - 1, (pictureBox5.Height / 4));
            g.DrawLine(blackPen,0, (pictureBox5.Height * 3 / 4), pictureBox5.Width - 1,(pictureBox5.Height * 3 / 4));
            g.DrawLine(blackPen, 0, (pictureBox5.Height / 8), pictureBox5.Width -1, (pictureBox5.Height / 8));
            g.DrawLine(blackPen, 0, (pictureBox5.Height * 7 / 8), pictureBox5.Width-1, (pictureBox5.Height * 7 / 8));
            g.DrawLine(blackPen, 0, (pictureBox5.Height / 16), pictureBox5.Width - 1, (pictureBox5.Height / 16));
            g.DrawLine(blackPen, 0, (pictureBox5.Height * 15 / 16), pictureBox5.Width-1, (pictureBox5.Height * 15 / 16));
         
          blackPen.Dispose();

    Graphics g1 = e.Graphics;

    g1.DrawImage(bMap, 0, 0); 
        
    }

        
        /// <summary>
        /// Keeps the trackbar in step with the numeric box, shows the derived coefficient, marks k
        /// = 2 and pushes the token.
        /// </summary>
        private void nAmount2_ValueChanged(object sender, EventArgs e)
        {
            double x;
           if(nAmount2.Value < nAmount2.Minimum)      { nAmount2.Value = (int)nAmount2.Minimum; }
           if (nAmount2.Value > nAmount2.Maximum) { nAmount2.Value = (int)nAmount2.Maximum; }
            // Setting the trackbar raises sAmount2_ValueChanged, which writes the same value back.
            // NumericUpDown raises no event for an unchanged value, so the round trip ends there.
            sAmount2.Value = (int)nAmount2.Value; 

            // The zero test reads the token, which FinishTokenUpdate refreshes only after this
            // text is built, so the fixed string appears while the token still holds 0.
            if (((LensConfigToken)EffectToken).amount2 == 0) { bb0 = "1.00000"; }
           else
            {
                    // The division is done in float and then widened. For a value of 5:
                    // 0.99158790588378 + 0.0001 ≈ 0.9916879, which formats as "9.9169E-001".
                    x = 0.99158790588378 + ((int)nAmount2.Value) / 50000f;
                    bb0 = string.Format("{0:E4}", x);
            } aMount2.Text = bb0;

            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// Attached to both the Scroll and MouseDown events of the trackbar. It copies the trackbar
        /// value into the numeric box and pushes the token.
        /// </summary>
        private void sAmount2_MouseDown(object sender, EventArgs e)
        {
            if (sAmount2.Value < sAmount2.Minimum) { sAmount2.Value = sAmount2.Minimum; }
            if (sAmount2.Value > sAmount2.Maximum) { sAmount2.Value = sAmount2.Maximum; }
            nAmount2.Value = (int)sAmount2.Value;
            nAmount2.Value = (int)sAmount2.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }
        /// <summary>
        /// Runs for each trackbar value change, including changes made from nAmount2_ValueChanged
        /// and InitDialogFromToken.
        /// </summary>
        private void sAmount2_ValueChanged(object sender, EventArgs e)
        {
            if (sAmount2.Value < sAmount2.Minimum) { sAmount2.Value = sAmount2.Minimum; }
            nAmount2.Value = (int)sAmount2.Value;
            nAmount2.Value = (int)sAmount2.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }


        /// <summary>
        /// Same pattern as nAmount2 with a different formula. For 6: 0.00075633612424 + 0.0001
        /// formats as "8.5634E-004".
        /// </summary>
        private void nAmount3_ValueChanged(object sender, EventArgs e)
        {
            double x;
            if (nAmount3.Value < nAmount3.Minimum) { nAmount3.Value = (int)nAmount3.Minimum; }
            if (nAmount3.Value > nAmount3.Maximum) { nAmount3.Value = (int)nAmount3.Maximum; }
            sAmount3.Value = (int)nAmount3.Value;
          

            if (((LensConfigToken)EffectToken).amount3 == 0) { bb1 = "0.00000"; }
            else
            {
                    x = 0.00075633612424 + ((int)nAmount3.Value) / 60000f;
                    bb1 = string.Format("{0:E4}", x);
            } aMount3.Text = bb1;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        private void sAmount3_MouseDown(object sender, EventArgs e)
        {
            if (sAmount3.Value < sAmount3.Minimum) { sAmount3.Value = sAmount3.Minimum; }
            if (sAmount3.Value > sAmount3.Maximum) { sAmount3.Value = sAmount3.Maximum; }
            nAmount3.Value = (int)sAmount3.Value;
            nAmount3.Value = (int)sAmount3.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }
        private void sAmount3_ValueChanged(object sender, EventArgs e)
        {
            if (sAmount3.Value < sAmount3.Minimum) { sAmount3.Value = sAmount3.Minimum; }
            nAmount3.Value = (int)sAmount3.Value;
            nAmount3.Value = (int)sAmount3.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// Here the value is subtracted. For 7: -0.00000383034311 - 0.00001 formats as
        /// "-1.3830E-005".
        /// </summary>
        private void nAmount4_ValueChanged(object sender, EventArgs e)
        {
            double x;
            if (nAmount4.Value < nAmount4.Minimum) { nAmount4.Value = (int)nAmount4.Minimum; }
            if (nAmount4.Value > nAmount4.Maximum) { nAmount4.Value = (int)nAmount4.Maximum; }
            sAmount4.Value = (int)nAmount4.Value;
           

            if (((LensConfigToken)EffectToken).amount4 == 0) { bb2 = "0.00000"; }
            else
            {
                    x = -0.00000383034311 - ((int)nAmount4.Value) / 700000f;
                    bb2 = string.Format("{0:E4}", x);
            } aMount4.Text = bb2;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        private void sAmount4_MouseDown(object sender, EventArgs e)
        {
            if (sAmount4.Value < sAmount4.Minimum) { sAmount4.Value = sAmount4.Minimum; }
            if (sAmount4.Value > sAmount4.Maximum) { sAmount4.Value = sAmount4.Maximum; }
            nAmount4.Value = (int)sAmount4.Value;
            nAmount4.Value = (int)sAmount4.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }
        private void sAmount4_ValueChanged(object sender, EventArgs e)
        {
            if (sAmount4.Value < sAmount4.Minimum) { sAmount4.Value = sAmount4.Minimum; }
            nAmount4.Value = (int)sAmount4.Value;
            nAmount4.Value = (int)sAmount4.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// For 8: 0.0000000030412800 + 1e-9 formats as "4.0413E-009".
        /// </summary>
        private void nAmount5_ValueChanged(object sender, EventArgs e)
        {
            double x;
            if (nAmount5.Value < nAmount5.Minimum) { nAmount5.Value = (int)nAmount5.Minimum; }
            if (nAmount5.Value > nAmount5.Maximum) { nAmount5.Value = (int)nAmount5.Maximum; }
            sAmount5.Value = (int)nAmount5.Value;
          

            if (((LensConfigToken)EffectToken).amount5 == 0) { bb3 = "0.00000"; }
            else
            {
                    x = 0.0000000030412800 + ((int)nAmount5.Value) / 8000000000f;
                    bb3 = string.Format("{0:E4}", x);
            } aMount5.Text = bb3; 
            
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        private void sAmount5_MouseDown(object sender, EventArgs e)
        {
            if (sAmount5.Value < sAmount5.Minimum) { sAmount5.Value = sAmount5.Minimum; }
            if (sAmount5.Value > sAmount5.Maximum) { sAmount5.Value = sAmount5.Maximum; }
            nAmount5.Value = (int)sAmount5.Value;
            nAmount5.Value = (int)sAmount5.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }
        private void sAmount5_ValueChanged(object sender, EventArgs e)
        {
            if (sAmount5.Value < sAmount5.Minimum) { sAmount5.Value = sAmount5.Minimum; }
            nAmount5.Value = (int)sAmount5.Value;
            nAmount5.Value = (int)sAmount5.Value;
            K = 2;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// Sets k to 1, pushes the token once more so it is current, then closes with an OK result.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            K = 1;
            ((LensConfigToken)this.EffectToken).k = K;
            this.FinishTokenUpdate();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// buttonCancel is the form's CancelButton and has DialogResult Cancel, so closing returns
        /// Cancel.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Picks a reference image, resets all four amounts, and on success loads its EXIF data and
        /// may preset amount2 from the camera maker.
        /// </summary>
        private void buttonOPEN_Click(object sender, EventArgs e)
        {
                OpenFileDialog ofd = new OpenFileDialog();
               
                ofd.FileName = this.lastfilename;
                ofd.Filter = "Image Files (*.PNG *.BMP *.JPG *.GIF)" + "|*.PNG;*.BMP;*.JPG;*.GIF";
                DialogResult result = ofd.ShowDialog(this);
            
            // The amounts are zeroed before the dialog result is checked, so a cancelled open also
            // resets them.
            nAmount2.Value = 0;
            sAmount2.Value = 0;
            nAmount3.Value = 0;
            sAmount3.Value = 0;
            nAmount4.Value = 0;
            sAmount4.Value = 0;
            nAmount5.Value = 0;
            sAmount5.Value = 0;

            ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
            ((LensConfigToken)EffectToken).amount3 = (int)nAmount3.Value;
            ((LensConfigToken)EffectToken).amount4 = (int)nAmount4.Value;
            ((LensConfigToken)EffectToken).amount5 = (int)nAmount5.Value;

            if (result == DialogResult.OK)
               
            {
                K = 2;
                ((LensConfigToken)this.EffectToken).k = K;
                this.lastfilename = ofd.FileName;
            
                // loadFile only checks that the file decodes. On failure the dialog is disposed
                // and the token pushed, and FileNameBox keeps its old name.
                loadFile(ofd.FileName);
                if (loadFailed)
                {
                    ofd.Dispose();
                    this.FinishTokenUpdate();
                    return;
                }
          
                // Reloads the file into the static image1, because the EXIF properties read from
                // it.
                image1 = Image.FromFile(lastfilename);
                Bitmap bitmap1 = new Bitmap(image1, base.EffectSourceSurface.Size);
                ake = Surface.CopyFromBitmap(bitmap1);
                label2.Text = Make1;
                label3.Text = Model1;
                label5.Text = Software1;
                label7.Text = Datatime1;
                textBox3.Text = FocalLen1;
                // Both icon boxes are shown and cleared of maker icons before the maker checks
                // below pick one.
                pictureBox3.Visible = true;
                pictureBox6.Visible = true;
                imgIcon = null;
                pictureBox6.Image = imgIcon;
                pictureBox3.Image = img;
               
                ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                // Encoding.ASCII keeps a zero byte as '\0', so each constant carries one to match
                // the decoded property text exactly, spaces included.
                string SAMSUNG = "SAMSUNG" + '\0';
                string FUJIFILM = "FUJIFILM" + '\0';
                string NIKON = "NIKON                  " + '\0';
                string CANON = "Canon" + '\0';
                string APPLE = "Apple" + '\0';
                string LGMOBILE = "LG Electronics" + '\0';
                string OLYMPUS01 = "T105,T100,X36" + '\0';
                // The checks are independent ifs; a later match overrides an earlier one, and the
                // model check at the end can override any maker preset.
                if (SAMSUNG == Make1)
                {
                    imgIcon = LensResource.SAMSUNG;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 5;
                    sAmount2.Value = 5;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
                if (FUJIFILM == Make1)
                {
                    imgIcon = LensResource.Fujifilm;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 6;
                    sAmount2.Value = 6;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
                if (NIKON == Make1)
                {
                    imgIcon = LensResource.Nikon;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 15;
                    sAmount2.Value = 15;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
                if (LGMOBILE == Make1)
                {
                    imgIcon = LensResource.LG;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 5;
                    sAmount2.Value = 5;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
                // This branch uses the second icon box and hides the first, unlike the others.
                if (APPLE == Make1)
                {
                    img = LensResource.APPLE;
                    pictureBox3.Visible = false;
                    pictureBox6.Image = img;
                    nAmount2.Value = 3;
                    sAmount2.Value = 3;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
                if (CANON == Make1)
                {
                    imgIcon = LensResource.Canon;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 9;
                    sAmount2.Value = 9;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                } if (OLYMPUS01 == Model1)
                {
                    // Compared with the model, not the maker, and sets amount2 to 15.
                    imgIcon = LensResource.OLYMPUS;
                    pictureBox3.Image = imgIcon;
                    pictureBox6.Visible = false;
                    nAmount2.Value = 15;
                    sAmount2.Value = 15;
                    ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
                }
            }
           
            // Runs whatever the dialog result was, so the next InitTokenFromDialog reads this
            // name.
            this.FileNameBox.Text = ofd.FileName;
        
            ofd.Dispose(); 
            this.FinishTokenUpdate();
            
        }
        /// <summary>
        /// Decodes the file and scales it to the preview size only to prove it can be read; the
        /// bitmap and surface are released right away. Any exception clears nothing else, sets
        /// loadFailed and shows the message.
        /// </summary>
        private void loadFile(string filename)
        {
            loadFailed = false;
            try
            {
                Bitmap thumb = new Bitmap(Image.FromFile(filename), pictureBox5.Size);
                surface00 = Surface.CopyFromBitmap(thumb);
                thumb.Dispose();
                surface00.Dispose();
            }
            catch (Exception exception1)
            {
                Exception exception = exception1;
                loadFailed = true;
                MessageBox.Show("Error: Could not open image." + "\r\n\r\n" + exception.Message);
            }
        }


        /// <summary>
        /// Each reset button zeroes one pair, writes that amount to the token and pushes the
        /// update. These do not change k.
        /// </summary>
        private void rst1_Click(object sender, EventArgs e)
        {
            nAmount2.Value = 0;
            sAmount2.Value = 0;
            ((LensConfigToken)EffectToken).amount2 = (int)nAmount2.Value;
            this.FinishTokenUpdate();
        }

        private void rst2_Click(object sender, EventArgs e)
        {
            nAmount3.Value = 0;
            sAmount3.Value = 0;
            ((LensConfigToken)EffectToken).amount3 = (int)nAmount3.Value;
            this.FinishTokenUpdate();
        }

        private void rst3_Click(object sender, EventArgs e)
        {

            nAmount4.Value = 0;
            sAmount4.Value = 0;
            ((LensConfigToken)EffectToken).amount4 = (int)nAmount4.Value;
            this.FinishTokenUpdate();
        }

        private void rst4_Click(object sender, EventArgs e)
        {

            nAmount5.Value = 0;
            sAmount5.Value = 0;
            ((LensConfigToken)EffectToken).amount5 = (int)nAmount5.Value;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// Clicking the preview only pushes the token again, which reruns InitTokenFromDialog.
        /// </summary>
        private void pictureBox5_Click(object sender, EventArgs e)
        {
            this.FinishTokenUpdate();
        }
        /// <summary>
        /// Each EXIF property reads one property item of image1 by id and decodes it. If image1 is
        /// null, the item is missing or decoding fails, the getter returns "no data".
        /// </summary>
        private string Make1
        {
            get
            {
                try
                {
                    return Encoding.ASCII.GetString(image1.GetPropertyItem(271).Value).ToString();
                }
                catch
                {
                    return "no data";
                }
            }
        }

        /// <summary>
        /// Text keeps the item's zero terminator, which the OLYMPUS01 comparison depends on.
        /// </summary>
        private string Model1//카메라 모델
        {
            get
            {
                try
                {
                    return Encoding.ASCII.GetString(image1.GetPropertyItem(272).Value).ToString();
                }
                catch
                {
                    return "no data";
                }
            }
        }
        private string Software1
        {//소프트웨어
            get
            {
                try
                {
                    return Encoding.ASCII.GetString(image1.GetPropertyItem(305).Value);
                }
                catch
                {
                    return "no data";
                }
            }
        }
        private string Datatime1
        {//시간
            get
            {
                try
                {
                    return Encoding.ASCII.GetString(image1.GetPropertyItem(36867).Value);
                }
                catch
                {
                    return "no data";
                }
            }
        }
        
        /// <summary>
        /// The value is a pair of 4-byte integers decoded by MakeNumberPair; fewer than 8 bytes
        /// throws and yields "no data".
        /// </summary>
        private string FocalLen1
        {//초점 거리
            get
            {
                try
                {
                    return MakeNumberPair(image1.GetPropertyItem(37386).Value).ToString();
                }
                catch
                {
                    return "no data";
                }
            }
        }

        /// <summary>
        /// All bytes of the item are read as one little-endian number.
        /// </summary>
        private string Width1
        {//이미지 가로
            get
            {
                try
                {
                    return MakeNumber(image1.GetPropertyItem(40962).Value).ToString();
                }
                catch
                {
                    return "no data";
                }
            }
        }


        private string Height1
        {//이미지 세로
            get
            {
                try
                {
                    return MakeNumber(image1.GetPropertyItem(40963).Value).ToString();
                }
                catch
                {
                    return "no data";
                }
            }
        }

        /// <summary>
        /// Reads two 4-byte little-endian values as numerator and denominator. Values above
        /// 2147483648 lose that amount, and a zero denominator becomes 1. Bytes {35,0,0,0,10,0,0,0}
        /// give 35/10 and return "3.5mm ".
        /// </summary>
        private static string MakeNumberPair(byte[] _bytes)
        {
            double firstValue = (double)_bytes[0] + 256d * (double)_bytes[1] + 65536d * (double)_bytes[2] + 16777216d * (double)_bytes[3];
            double secondValue = (double)_bytes[4] + 256d * (double)_bytes[5] + 65536d * (double)_bytes[6] + 16777216d * (double)_bytes[7];
            firstValue = (firstValue > 2147483648d) ? firstValue - 2147483648d : firstValue;
            secondValue = (secondValue > 2147483648d) ? secondValue - 2147483648d : secondValue;
            secondValue = (secondValue == 0.0d) ? 1.0d : secondValue;
            // A numerator of 1 over any other denominator returns only the unit.
            if (firstValue == 1.0d && secondValue != 1.0d)
            {
                return "mm";
            }
            return (firstValue / secondValue) + "mm ";
        }

        /// <summary>
        /// Adds each byte times 256 to the power of its index. {0x80,0x07} gives 128 + 7·256 =
        /// 1920, and extra zero bytes leave that unchanged.
        /// </summary>
        private static double MakeNumber(byte[] _bytes)//픽셀
        {
            double result = 0;

            for (int i = 0; i < _bytes.Length; i++)
            {
                result += _bytes[i] * Math.Pow(256, i);
            }
            return result;
        }

        /// <summary>
        /// Apply does what OK does without closing: it sets k to 1 and pushes the token.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            K = 1;
            ((LensConfigToken)EffectToken).k = K;
            this.FinishTokenUpdate();
        }

        /// <summary>
        /// Has the shape of the abort callback for Image.GetThumbnailImage; returning false means
        /// never abort.
        /// </summary>
        public bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Attached in InitializeComponent but does nothing, like the aMount handlers below.
        /// </summary>
        private void textBox3_TextChanged(object sender, EventArgs e)
        {

        }
        
        private void aMount2_TextChanged(object sender, EventArgs e)
        {

        }

        private void aMount3_TextChanged(object sender, EventArgs e)
        {

        }

        private void aMount4_TextChanged(object sender, EventArgs e)
        {

        }

        private void aMount5_TextChanged(object sender, EventArgs e)
        {

        }  

       
    }
              }
