/*
 * Provides the settings dialog for a Paint.NET effect. The user shapes a curve of nodes over a
 * stretched preview of the source layer and tunes the filament, curvature, color and blend
 * settings. Node positions are kept in pbpoint as fractions of the preview's size. The mouse
 * handlers, the preview painter and the token all read or change that same array. Nearly every
 * control handler calls FinishTokenUpdate, which has the base class call InitTokenFromDialog to
 * copy the controls into the token; most handlers also raise the Reset flag first. A timer polls
 * the shared passClass state to show progress and lock the color controls while it reports Block.
 */
using PaintDotNet.Effects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DraleVoMyColorDialog;
using System.Drawing.Drawing2D;
using MyHSVUtil;
using System.Drawing.Imaging;
using RalveLia;

namespace BriviLio
{
    /// <summary>
    /// Each slider/numeric pair is kept in step through its handlers, using a fixed scale factor
    /// per pair. Each small reset button restores its numeric box to the value stored in that box's
    /// Tag.
    /// </summary>
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        /// <summary>
        /// Right-click editing keeps the node count between minpoint and maxpoint, and PCNT is
        /// given this same range once a token is loaded. basepoint is the node count used for a
        /// fresh token.
        /// </summary>
        private const int maxpoint = 50;
        private const int minpoint = 3;
        private const int basepoint = 10;
        /// <summary>
        /// The number of nodes the next scramble creates. Node add and delete keep it equal to
        /// pbpoint.Length.
        /// </summary>
        int PCOUNT = basepoint;
        /// <summary>
        /// Node positions as fractions of the preview's client size, where (0.5, 0.5) is the
        /// centre. Index 0 is the initial node and the last index is the terminal node.
        /// </summary>
        PointF[] pbpoint = new PointF[basepoint];
        Random rnd = new Random();
        /// <summary>
        /// Raised by most edits and passed to the token once; InitTokenFromDialog then clears it.
        /// </summary>
        bool Reset = true;
        /// <summary>
        /// The preview curve colors, swapped in InitDialogFromToken so the lines contrast with the
        /// image.
        /// </summary>
        Color LineColor = Color.Black;
        Color LineBorder = Color.White;
        /// <summary>
        /// True until the first InitDialogFromToken has captured the reset values into the numeric
        /// boxes' Tags.
        /// </summary>
        bool first = true;

        private Button buttonOK;
        private PictureBox pb;
        private Button buttonCancel;
        /// <summary>
        /// Index in pbpoint of the node grabbed by the current press, or -1 when none is; MouseUp
        /// sets it back to -1.
        /// </summary>
        private int lastHit = -1;
        /// <summary>
        /// Set by the STOP button so that the next token is sent with Stop = 0.
        /// </summary>
        private bool stop;
        private Timer timer1;
        private System.ComponentModel.IContainer components;
        private ProgressBar progressBar1;
        private Button filcountRst;
        private Label label1;
        private NumericUpDown filcountNU;
        private HScrollBar filcountSlide;
        private Panel pSC;
        private Panel pEC;
        private Label label3;
        private Label label4;
        private ComboBox comboBox1;
        private Panel panel3;
        private Label label5;
        private Button Scramble;
        private HScrollBar detailSlide;
        private NumericUpDown detailNU;
        private Label label2;
        private Button detailRst;
        private HScrollBar densitySlide;
        private NumericUpDown densityNU;
        private Label label6;
        private Button densityRst;
        private HScrollBar diffSlide;
        private NumericUpDown diffNU;
        private Label label7;
        private Button diffRst;
        private HScrollBar colorbalSlide;
        private NumericUpDown colorbalNU;
        private Label label8;
        private Button colorbalRst;
        private HScrollBar outcurveSlide;
        private NumericUpDown outcurveNU;
        private Label label9;
        private Button outcurveRst;
        private Button button7;
        private Label label10;
        private Label label12;
        private Panel pBG;
        private CheckBox checkBox2;
        private NumericUpDown PCNT;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private Label label13;
        private Panel pMC;
        private HScrollBar maxintSlide;
        private NumericUpDown maxintNU;
        private Label label14;
        private Button maxintRst;
        private CheckBox checkBox1;
        private HScrollBar incurveSlide;
        private NumericUpDown incurveNU;
        private Label label15;
        private Button incurveRst;
        private ComboBox comboBox2;
        private Label label16;
        private HScrollBar fragSlide;
        private NumericUpDown fragNU;
        private Label label17;
        private Button fragRst;
        private Label label18;
        private Button button1;
        private Label label11;

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds PCOUNT random nodes, each coordinate in [0, 1). For an open curve, the first
        /// node's X is pinned to 0.001 or 0.999 and the last node's Y to 0.001 or 0.999, so the
        /// curve starts on the left or right edge and ends on the top or bottom edge. For example,
        /// with PCOUNT 10, ret[0].X and ret[9].Y are each chosen by a coin flip.
        /// </summary>
        private PointF[] scrambleIt()
        {
            PointF[] ret = new PointF[PCOUNT];
            for ( int i = 0; i < ret.Length; i++)
            {
                ret[i] = new PointF((float)rnd.NextDouble(), (float)rnd.NextDouble());
            }

            bool looped = false;

            // If reading the checkbox throws, looped stays false and the edge pinning is applied.
            try
            {
                looped = checkBox1.Checked;
            }
            catch { }

            if (looped == false )
            {
                if (rnd.Next(2) == 0)
                {
                    ret[0].X = 0.001f;
                }
                else
                {
                    ret[0].X = 0.999f;
                }


                if (rnd.Next(2) == 0)
                {
                    ret[PCOUNT - 1].Y = 0.001f;
                }
                else
                {
                    ret[PCOUNT - 1].Y = 0.999f;
                }
            }
            return ret;
        }


        /// <summary>
        /// Creates the default token with basepoint freshly scrambled nodes and reset set to true.
        /// The arguments are positional, so their order must match the token's constructor.
        /// </summary>
        protected override void InitialInitToken()
        {
            PCOUNT = basepoint;
            PointF[] holder = scrambleIt();

            theEffectToken = new EffectPluginConfigToken(
                 true,                // Reset
                 holder,                 // Epicenter
                 0,                  //BlendIndex
                 500,                 // Filament Count
                 7.50,
                 40,
                 0.01f,              // "diffusion" factor
                 Color.Red,             // start color
                 Color.Orange,                 // mid color
                 Color.Yellow,                 // end color
                 Color.Black,           // background color
                 1.00,                 // Color Mix factor
                 5f,                   // variance for outer nodes
                 0,
                 true,
                 PCOUNT,
                 0,
                 1000,
                 .25f,
                 true,
                 .001f
                );
        }

        /// <summary>
        /// Copies every control into the token. The Thickness value is 2 for Thick, 1 for Medium
        /// and 0 otherwise.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;
            token.PointCount = PCOUNT;
            token.Epicenter = pbpoint;
            // The current Reset is handed to the token and then cleared, so only the first update
            // after an edit carries true.
            token.reset = Reset;
            Reset = false;
                
            token.BlendIndex = comboBox1.SelectedIndex;
            token.FilCount = (int)filcountNU.Value;
            token.Definition = (double)detailNU.Value;
            token.Diffusion = (int)densityNU.Value;
            token.SColor = pSC.BackColor;
            token.EColor = pEC.BackColor;
            token.BColor = pBG.BackColor;
            token.MColor = pMC.BackColor;
            token.MixBias = (double)colorbalNU.Value;
            token.Spread = (float)diffNU.Value;
            token.Variations = (float)outcurveNU.Value;
            token.Intensity = (int)maxintNU.Value;
            token.NodeLimit = checkBox2.Checked;
            token.Thickness = (radioButton3.Checked ? 2 : (radioButton2.Checked ? 1 : 0));
            token.Looped = checkBox1.Checked;
            token.Variations2 = (float)incurveNU.Value;
            token.Fragment = (float)fragNU.Value;

            // Each update zeroes the progress counter and takes the next pass number, so every
            // token carries a higher Stop value than the one before. A pending STOP replaces that
            // number with 0, once.
            passClass.ThreadID = 0;
            token.Stop = ++passClass.LastPass;
            if (stop == true)
            {
                token.Stop = 0;
            }
            stop = false;
            // Starts polling passClass so the progress bar and the color lock follow the render.
            timer1.Enabled = true;
        }

        /// <summary>
        /// Loads a token into the controls. Setting a numeric box's Value fires its ValueChanged
        /// handler when the value differs, and that handler can raise Reset and call
        /// FinishTokenUpdate again.
        /// </summary>
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;

            Reset = token.reset;           
            PCOUNT = token.PointCount;

            // The range is widened to minpoint..maxpoint before Value is set, so a token with 3 to
            // 50 nodes does not fall outside the designer range of 6..30.
            PCNT.Minimum = minpoint;
            PCNT.Maximum = maxpoint;
            PCNT.Value = PCOUNT;

            pbpoint = token.Epicenter;

            pSC.BackColor = token.SColor;
            pEC.BackColor = token.EColor;
            pBG.BackColor = token.BColor;
            pMC.BackColor = token.MColor;

            comboBox1.SelectedIndex = token.BlendIndex;
            filcountNU.Value = (decimal)token.FilCount;
            detailNU.Value = (decimal)token.Definition;
            densityNU.Value = (decimal)token.Diffusion;
            colorbalNU.Value = (decimal)token.MixBias;
            diffNU.Value = (decimal)token.Spread;
            outcurveNU.Value = (decimal)token.Variations;
            maxintNU.Value = token.Intensity;
            incurveNU.Value = (decimal)token.Variations2;
            fragNU.Value = (decimal)token.Fragment;
            checkBox1.Checked = token.Looped;
            checkBox2.Checked = token.NodeLimit;
            // A Thickness other than 0, 1 or 2 leaves the radio buttons as they were.
            if ( token.Thickness == 2)
            {
                radioButton3.Checked = true;
            }
            if (token.Thickness == 1)
            {
                radioButton2.Checked = true;
            }
            if (token.Thickness == 0)
            {
                radioButton1.Checked = true;
            }
                
            
            // An average lightness above 0.5 counts as a light image, so the preview curve uses
            // black with a white outline; otherwise it uses white with a black outline.
            double hsvAvgValue = DraleVoHSVUtil.CalculateAverageLightness(EffectSourceSurface.CreateAliasedBitmap());
            // if light, use black lines for nodes.
            if (hsvAvgValue > 0.5)
            {
                LineColor = Color.Black;
                LineBorder = Color.White;
            }
            // else use white lines (dark background)
            else
            {
                LineColor = Color.White;
                LineBorder = Color.Black;
            }

            Application.DoEvents();

            // On the first load only, each numeric box's Tag is replaced by its value from the
            // token. The reset buttons later restore these values instead of the designer's Tag
            // strings.
            if (first == true)
            {
                filcountNU.Tag = filcountNU.Value;
                detailNU.Tag = detailNU.Value;
                densityNU.Tag = densityNU.Value;
                diffNU.Tag = diffNU.Value;
                colorbalNU.Tag = colorbalNU.Value;
                outcurveNU.Tag =  outcurveNU.Value;
                maxintNU.Tag = maxintNU.Value;
                incurveNU.Tag = incurveNU.Value;
                fragNU.Tag = fragNU.Value;
                first = false;
            }

        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            buttonCancel = new Button();
            buttonOK = new Button();
            timer1 = new Timer(components);
            progressBar1 = new ProgressBar();
            label11 = new Label();
            filcountRst = new Button();
            label1 = new Label();
            filcountNU = new NumericUpDown();
            filcountSlide = new HScrollBar();
            pSC = new Panel();
            pEC = new Panel();
            label3 = new Label();
            label4 = new Label();
            comboBox1 = new ComboBox();
            panel3 = new Panel();
            comboBox2 = new ComboBox();
            colorbalRst = new Button();
            label12 = new Label();
            label13 = new Label();
            pBG = new Panel();
            pMC = new Panel();
            maxintRst = new Button();
            label16 = new Label();
            label5 = new Label();
            colorbalSlide = new HScrollBar();
            colorbalNU = new NumericUpDown();
            label10 = new Label();
            label8 = new Label();
            maxintSlide = new HScrollBar();
            label14 = new Label();
            maxintNU = new NumericUpDown();
            Scramble = new Button();
            detailSlide = new HScrollBar();
            detailNU = new NumericUpDown();
            label2 = new Label();
            detailRst = new Button();
            densitySlide = new HScrollBar();
            densityNU = new NumericUpDown();
            label6 = new Label();
            densityRst = new Button();
            diffSlide = new HScrollBar();
            diffNU = new NumericUpDown();
            label7 = new Label();
            diffRst = new Button();
            outcurveSlide = new HScrollBar();
            outcurveNU = new NumericUpDown();
            label9 = new Label();
            outcurveRst = new Button();
            button7 = new Button();
            pb = new PictureBox();
            checkBox2 = new CheckBox();
            PCNT = new NumericUpDown();
            radioButton1 = new RadioButton();
            radioButton2 = new RadioButton();
            radioButton3 = new RadioButton();
            checkBox1 = new CheckBox();
            incurveSlide = new HScrollBar();
            incurveNU = new NumericUpDown();
            label15 = new Label();
            incurveRst = new Button();
            fragSlide = new HScrollBar();
            fragNU = new NumericUpDown();
            label17 = new Label();
            fragRst = new Button();
            label18 = new Label();
            button1 = new Button();
            ((System.ComponentModel.ISupportInitialize)filcountNU).BeginInit();
            panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)colorbalNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)maxintNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)detailNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)densityNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)diffNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)outcurveNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pb).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PCNT).BeginInit();
            ((System.ComponentModel.ISupportInitialize)incurveNU).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fragNU).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(285, 362);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(80, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // buttonOK
            // 
            buttonOK.Location = new Point(285, 389);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(80, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // timer1
            // 
            timer1.Tick += new EventHandler(timer1_Tick);
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(4, 347);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(362, 10);
            progressBar1.TabIndex = 41;
            // 
            // label11
            // 
            label11.BackColor = SystemColors.ControlLight;
            label11.BorderStyle = BorderStyle.FixedSingle;
            label11.Location = new Point(7, 9);
            label11.Name = "label11";
            label11.Size = new Size(219, 79);
            label11.TabIndex = 31;
            label11.Text = "Left click + drag a node to move it\r\nRight click a node to delete it\r\nRight click clear space to add a new node \r\n(connects to terminal (circular) node).\r\nSquare node is the initial node.";
            label11.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // filcountRst
            // 
            filcountRst.Location = new Point(643, 7);
            filcountRst.Name = "filcountRst";
            filcountRst.Size = new Size(16, 23);
            filcountRst.TabIndex = 45;
            filcountRst.Tag = "750";
            filcountRst.UseVisualStyleBackColor = true;
            filcountRst.Click += new EventHandler(button1_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = SystemColors.ControlLight;
            label1.Location = new Point(88, 116);
            label1.Name = "label1";
            label1.Size = new Size(59, 13);
            label1.TabIndex = 44;
            label1.Text = "Start  Color";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // filcountNU
            // 
            filcountNU.Location = new Point(589, 9);
            filcountNU.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            filcountNU.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            filcountNU.Name = "filcountNU";
            filcountNU.Size = new Size(56, 20);
            filcountNU.TabIndex = 43;
            filcountNU.Tag = "750";
            filcountNU.TextAlign = HorizontalAlignment.Right;
            filcountNU.Value = new decimal(new int[] { 3000, 0, 0, 0 });
            filcountNU.ValueChanged += new EventHandler(numericUpDown1_ValueChanged);
            // 
            // filcountSlide
            // 
            filcountSlide.LargeChange = 1;
            filcountSlide.Location = new Point(432, 7);
            filcountSlide.Maximum = 5000;
            filcountSlide.Minimum = 100;
            filcountSlide.Name = "filcountSlide";
            filcountSlide.Size = new Size(156, 20);
            filcountSlide.TabIndex = 42;
            filcountSlide.Value = 3000;
            filcountSlide.Scroll += new ScrollEventHandler(hScrollBar1_Scroll);
            // 
            // pSC
            // 
            pSC.BackColor = Color.Red;
            pSC.BorderStyle = BorderStyle.Fixed3D;
            pSC.Location = new Point(146, 116);
            pSC.Name = "pSC";
            pSC.Size = new Size(21, 18);
            pSC.TabIndex = 46;
            pSC.Click += new EventHandler(panel_Click);
            pSC.Paint += new PaintEventHandler(panel_Paint);
            // 
            // pEC
            // 
            pEC.BackColor = Color.Yellow;
            pEC.BorderStyle = BorderStyle.Fixed3D;
            pEC.Location = new Point(146, 139);
            pEC.Name = "pEC";
            pEC.Size = new Size(21, 18);
            pEC.TabIndex = 46;
            pEC.Click += new EventHandler(panel_Click);
            pEC.Paint += new PaintEventHandler(panel_Paint);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = SystemColors.ControlLight;
            label3.Location = new Point(88, 140);
            label3.Name = "label3";
            label3.Size = new Size(56, 13);
            label3.TabIndex = 44;
            label3.Text = "End  Color";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(377, 5);
            label4.Name = "label4";
            label4.Size = new Size(46, 26);
            label4.TabIndex = 44;
            label4.Text = "Filament\r\nCount";
            label4.Click += new EventHandler(label2_Click);
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Items.AddRange(new object[] {
                "Normal",
                "Multiply",
                "Additive",
                "Color Burn",
                "Color Dodge",
                "Reflect",
                "Glow",
                "Overlay",
                "Difference",
                "Negation",
                "Lighten",
                "Darken",
                "Screen",
                "Xor"});
            comboBox1.Location = new Point(175, 132);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(86, 21);
            comboBox1.TabIndex = 47;
            comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            comboBox1.SelectedValueChanged += new EventHandler(comboBox1_SelectedValueChanged);
            // 
            // panel3
            // 
            panel3.BackColor = SystemColors.ControlLight;
            panel3.BorderStyle = BorderStyle.Fixed3D;
            panel3.Controls.Add(comboBox2);
            panel3.Controls.Add(comboBox1);
            panel3.Controls.Add(colorbalRst);
            panel3.Controls.Add(label3);
            panel3.Controls.Add(label12);
            panel3.Controls.Add(label13);
            panel3.Controls.Add(label1);
            panel3.Controls.Add(pBG);
            panel3.Controls.Add(pMC);
            panel3.Controls.Add(pEC);
            panel3.Controls.Add(maxintRst);
            panel3.Controls.Add(pSC);
            panel3.Controls.Add(label16);
            panel3.Controls.Add(label5);
            panel3.Controls.Add(colorbalSlide);
            panel3.Controls.Add(colorbalNU);
            panel3.Controls.Add(label10);
            panel3.Controls.Add(label8);
            panel3.Controls.Add(maxintSlide);
            panel3.Controls.Add(label14);
            panel3.Controls.Add(maxintNU);
            panel3.Location = new Point(380, 247);
            panel3.Name = "panel3";
            panel3.Size = new Size(272, 172);
            panel3.TabIndex = 48;
            // 
            // comboBox2
            // 
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox2.FormattingEnabled = true;
            comboBox2.Items.AddRange(new object[] {
                "Solar Flare",
                "Electric Arc",
                "Green Lattern",
                "Electrical Banana",
                "Purple Plasma",
                "Blood Plasma",
                "Cyan-nide",
                "Black and White",
                "Random Colors"});
            comboBox2.Location = new Point(89, 82);
            comboBox2.Name = "comboBox2";
            comboBox2.Size = new Size(167, 21);
            comboBox2.TabIndex = 54;
            comboBox2.SelectedIndexChanged += new EventHandler(comboBox2_SelectedIndexChanged);
            // 
            // colorbalRst
            // 
            colorbalRst.Location = new Point(253, 50);
            colorbalRst.Name = "colorbalRst";
            colorbalRst.Size = new Size(14, 20);
            colorbalRst.TabIndex = 45;
            colorbalRst.UseVisualStyleBackColor = true;
            colorbalRst.Click += new EventHandler(button5_Click);
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.BackColor = SystemColors.ControlLight;
            label12.Location = new Point(3, 116);
            label12.Name = "label12";
            label12.Size = new Size(58, 13);
            label12.TabIndex = 44;
            label12.Text = "Base Color";
            label12.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.BackColor = SystemColors.ControlLight;
            label13.Location = new Point(3, 140);
            label13.Name = "label13";
            label13.Size = new Size(54, 13);
            label13.TabIndex = 44;
            label13.Text = "Mid  Color";
            label13.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pBG
            // 
            pBG.BackColor = Color.Black;
            pBG.BorderStyle = BorderStyle.Fixed3D;
            pBG.Location = new Point(61, 116);
            pBG.Name = "pBG";
            pBG.Size = new Size(21, 18);
            pBG.TabIndex = 46;
            pBG.Click += new EventHandler(panel_Click);
            pBG.Paint += new PaintEventHandler(panel_Paint);
            // 
            // pMC
            // 
            pMC.BackColor = Color.Orange;
            pMC.BorderStyle = BorderStyle.Fixed3D;
            pMC.Location = new Point(61, 140);
            pMC.Name = "pMC";
            pMC.Size = new Size(21, 18);
            pMC.TabIndex = 46;
            pMC.Click += new EventHandler(panel_Click);
            pMC.Paint += new PaintEventHandler(panel_Paint);
            // 
            // maxintRst
            // 
            maxintRst.Location = new Point(253, 17);
            maxintRst.Name = "maxintRst";
            maxintRst.Size = new Size(14, 23);
            maxintRst.TabIndex = 45;
            maxintRst.UseVisualStyleBackColor = true;
            maxintRst.Click += new EventHandler(button8_Click);
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label16.Location = new Point(3, 85);
            label16.Name = "label16";
            label16.Size = new Size(84, 13);
            label16.TabIndex = 44;
            label16.Text = "Color Themes";
            label16.Click += new EventHandler(label2_Click);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label5.Location = new Point(182, 116);
            label5.Name = "label5";
            label5.Size = new Size(74, 13);
            label5.TabIndex = 44;
            label5.Text = "Blend Mode";
            label5.Click += new EventHandler(label2_Click);
            // 
            // colorbalSlide
            // 
            colorbalSlide.LargeChange = 1;
            colorbalSlide.Location = new Point(51, 51);
            colorbalSlide.Maximum = 4000;
            colorbalSlide.Minimum = 500;
            colorbalSlide.Name = "colorbalSlide";
            colorbalSlide.Size = new Size(153, 18);
            colorbalSlide.TabIndex = 42;
            colorbalSlide.Value = 1000;
            colorbalSlide.Scroll += new ScrollEventHandler(hScrollBar5_Scroll);
            // 
            // colorbalNU
            // 
            colorbalNU.DecimalPlaces = 3;
            colorbalNU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            colorbalNU.Location = new Point(205, 50);
            colorbalNU.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
            colorbalNU.Minimum = new decimal(new int[] { 5, 0, 0, 65536 });
            colorbalNU.Name = "colorbalNU";
            colorbalNU.Size = new Size(51, 20);
            colorbalNU.TabIndex = 43;
            colorbalNU.Tag = "3";
            colorbalNU.TextAlign = HorizontalAlignment.Right;
            colorbalNU.Value = new decimal(new int[] { 1, 0, 0, 0 });
            colorbalNU.ValueChanged += new EventHandler(numericUpDown5_ValueChanged);
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(2, 44);
            label10.Name = "label10";
            label10.Size = new Size(46, 26);
            label10.TabIndex = 44;
            label10.Text = "Color\r\nBalance";
            label10.Click += new EventHandler(label2_Click);
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label8.Location = new Point(104, 3);
            label8.Name = "label8";
            label8.Size = new Size(59, 13);
            label8.TabIndex = 44;
            label8.Text = "Color Mix";
            label8.Click += new EventHandler(label2_Click);
            // 
            // maxintSlide
            // 
            maxintSlide.LargeChange = 1;
            maxintSlide.Location = new Point(51, 20);
            maxintSlide.Maximum = 4000;
            maxintSlide.Minimum = 500;
            maxintSlide.Name = "maxintSlide";
            maxintSlide.Size = new Size(153, 20);
            maxintSlide.TabIndex = 42;
            maxintSlide.Value = 1000;
            maxintSlide.Scroll += new ScrollEventHandler(hScrollBar7_Scroll);
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(3, 11);
            label14.Name = "label14";
            label14.Size = new Size(46, 26);
            label14.TabIndex = 44;
            label14.Text = "Max\r\nIntensity";
            label14.Click += new EventHandler(label2_Click);
            // 
            // maxintNU
            // 
            maxintNU.Location = new Point(205, 19);
            maxintNU.Maximum = new decimal(new int[] { 4000, 0, 0, 0 });
            maxintNU.Minimum = new decimal(new int[] { 500, 0, 0, 0 });
            maxintNU.Name = "maxintNU";
            maxintNU.Size = new Size(51, 20);
            maxintNU.TabIndex = 43;
            maxintNU.Tag = ".50";
            maxintNU.TextAlign = HorizontalAlignment.Right;
            maxintNU.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            maxintNU.ValueChanged += new EventHandler(numericUpDown7_ValueChanged);
            // 
            // Scramble
            // 
            Scramble.Location = new Point(250, 12);
            Scramble.Name = "Scramble";
            Scramble.Size = new Size(97, 44);
            Scramble.TabIndex = 49;
            Scramble.Text = "Scramble Nodes";
            Scramble.UseVisualStyleBackColor = true;
            Scramble.Click += new EventHandler(Scramble_Click);
            // 
            // detailSlide
            // 
            detailSlide.LargeChange = 1;
            detailSlide.Location = new Point(432, 39);
            detailSlide.Maximum = 1000;
            detailSlide.Minimum = 10;
            detailSlide.Name = "detailSlide";
            detailSlide.Size = new Size(156, 20);
            detailSlide.TabIndex = 42;
            detailSlide.Value = 30;
            detailSlide.Scroll += new ScrollEventHandler(hScrollBar2_Scroll);
            // 
            // detailNU
            // 
            detailNU.DecimalPlaces = 2;
            detailNU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            detailNU.Location = new Point(589, 40);
            detailNU.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            detailNU.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            detailNU.Name = "detailNU";
            detailNU.Size = new Size(55, 20);
            detailNU.TabIndex = 43;
            detailNU.Tag = "5";
            detailNU.TextAlign = HorizontalAlignment.Right;
            detailNU.Value = new decimal(new int[] { 3, 0, 0, 0 });
            detailNU.ValueChanged += new EventHandler(numericUpDown2_ValueChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(379, 43);
            label2.Name = "label2";
            label2.Size = new Size(34, 13);
            label2.TabIndex = 44;
            label2.Text = "Detail";
            label2.Click += new EventHandler(label2_Click);
            // 
            // detailRst
            // 
            detailRst.Location = new Point(643, 39);
            detailRst.Name = "detailRst";
            detailRst.Size = new Size(16, 23);
            detailRst.TabIndex = 45;
            detailRst.UseVisualStyleBackColor = true;
            detailRst.Click += new EventHandler(button2_Click);
            // 
            // densitySlide
            // 
            densitySlide.LargeChange = 1;
            densitySlide.Location = new Point(432, 71);
            densitySlide.Maximum = 50;
            densitySlide.Minimum = 10;
            densitySlide.Name = "densitySlide";
            densitySlide.Size = new Size(155, 20);
            densitySlide.TabIndex = 42;
            densitySlide.Value = 15;
            densitySlide.Scroll += new ScrollEventHandler(hScrollBar3_Scroll);
            // 
            // densityNU
            // 
            densityNU.Location = new Point(589, 71);
            densityNU.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            densityNU.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            densityNU.Name = "densityNU";
            densityNU.Size = new Size(56, 20);
            densityNU.TabIndex = 43;
            densityNU.Tag = "20";
            densityNU.TextAlign = HorizontalAlignment.Right;
            densityNU.Value = new decimal(new int[] { 15, 0, 0, 0 });
            densityNU.ValueChanged += new EventHandler(numericUpDown3_ValueChanged);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(379, 74);
            label6.Name = "label6";
            label6.Size = new Size(42, 13);
            label6.TabIndex = 44;
            label6.Text = "Density";
            label6.Click += new EventHandler(label2_Click);
            // 
            // densityRst
            // 
            densityRst.Location = new Point(643, 69);
            densityRst.Name = "densityRst";
            densityRst.Size = new Size(16, 23);
            densityRst.TabIndex = 45;
            densityRst.UseVisualStyleBackColor = true;
            densityRst.Click += new EventHandler(button3_Click);
            // 
            // diffSlide
            // 
            diffSlide.LargeChange = 1;
            diffSlide.Location = new Point(432, 103);
            diffSlide.Maximum = 60;
            diffSlide.Name = "diffSlide";
            diffSlide.Size = new Size(155, 20);
            diffSlide.TabIndex = 42;
            diffSlide.Value = 10;
            diffSlide.Scroll += new ScrollEventHandler(hScrollBar4_Scroll);
            // 
            // diffNU
            // 
            diffNU.DecimalPlaces = 3;
            diffNU.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            diffNU.Location = new Point(589, 103);
            diffNU.Maximum = new decimal(new int[] { 6, 0, 0, 131072 });
            diffNU.Name = "diffNU";
            diffNU.Size = new Size(56, 20);
            diffNU.TabIndex = 43;
            diffNU.Tag = ".01";
            diffNU.TextAlign = HorizontalAlignment.Right;
            diffNU.Value = new decimal(new int[] { 1, 0, 0, 131072 });
            diffNU.ValueChanged += new EventHandler(numericUpDown4_ValueChanged);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(377, 105);
            label7.Name = "label7";
            label7.Size = new Size(48, 13);
            label7.TabIndex = 44;
            label7.Text = "Diffusion";
            label7.Click += new EventHandler(label2_Click);
            // 
            // diffRst
            // 
            diffRst.Location = new Point(643, 102);
            diffRst.Name = "diffRst";
            diffRst.Size = new Size(16, 23);
            diffRst.TabIndex = 45;
            diffRst.UseVisualStyleBackColor = true;
            diffRst.Click += new EventHandler(button4_Click);
            // 
            // outcurveSlide
            // 
            outcurveSlide.LargeChange = 1;
            outcurveSlide.Location = new Point(432, 135);
            outcurveSlide.Maximum = 1000;
            outcurveSlide.Minimum = -1000;
            outcurveSlide.Name = "outcurveSlide";
            outcurveSlide.Size = new Size(156, 20);
            outcurveSlide.TabIndex = 42;
            outcurveSlide.Value = 1000;
            outcurveSlide.Scroll += new ScrollEventHandler(hScrollBar6_Scroll);
            // 
            // outcurveNU
            // 
            outcurveNU.DecimalPlaces = 2;
            outcurveNU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            outcurveNU.Location = new Point(589, 135);
            outcurveNU.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            outcurveNU.Minimum = new decimal(new int[] { 10, 0, 0, -2147483648 });
            outcurveNU.Name = "outcurveNU";
            outcurveNU.Size = new Size(55, 20);
            outcurveNU.TabIndex = 43;
            outcurveNU.Tag = ".50";
            outcurveNU.TextAlign = HorizontalAlignment.Right;
            outcurveNU.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            outcurveNU.ValueChanged += new EventHandler(numericUpDown6_ValueChanged);
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(377, 128);
            label9.Name = "label9";
            label9.Size = new Size(53, 26);
            label9.TabIndex = 44;
            label9.Text = "Outer\r\nCurvature";
            label9.Click += new EventHandler(label2_Click);
            // 
            // outcurveRst
            // 
            outcurveRst.Location = new Point(643, 134);
            outcurveRst.Name = "outcurveRst";
            outcurveRst.Size = new Size(16, 23);
            outcurveRst.TabIndex = 45;
            outcurveRst.UseVisualStyleBackColor = true;
            outcurveRst.Click += new EventHandler(button6_Click);
            // 
            // button7
            // 
            button7.Location = new Point(162, 389);
            button7.Name = "button7";
            button7.Size = new Size(80, 21);
            button7.TabIndex = 50;
            button7.Text = "STOP!";
            button7.UseVisualStyleBackColor = true;
            button7.Click += new EventHandler(button7_Click);
            // 
            // pb
            // 
            pb.BackColor = Color.White;
            pb.BackgroundImageLayout = ImageLayout.Center;
            pb.BorderStyle = BorderStyle.FixedSingle;
            pb.Location = new Point(4, 91);
            pb.Name = "pb";
            pb.Size = new Size(361, 256);
            pb.TabIndex = 28;
            pb.TabStop = false;
            pb.Click += new EventHandler(pb_Click);
            pb.Paint += new PaintEventHandler(pb_Paint);
            pb.MouseDown += new MouseEventHandler(pb_MouseDown);
            pb.MouseMove += new MouseEventHandler(pb_MouseMove);
            pb.MouseUp += new MouseEventHandler(pb_MouseUp);
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Location = new Point(7, 392);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new Size(130, 17);
            checkBox2.TabIndex = 51;
            checkBox2.Text = "Limit Nodes to Screen";
            checkBox2.UseVisualStyleBackColor = true;
            checkBox2.CheckedChanged += new EventHandler(checkBox2_CheckedChanged);
            // 
            // PCNT
            // 
            PCNT.Location = new Point(310, 62);
            PCNT.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            PCNT.Minimum = new decimal(new int[] { 6, 0, 0, 0 });
            PCNT.Name = "PCNT";
            PCNT.Size = new Size(37, 20);
            PCNT.TabIndex = 52;
            PCNT.TextAlign = HorizontalAlignment.Right;
            PCNT.Value = new decimal(new int[] { 20, 0, 0, 0 });
            PCNT.ValueChanged += new EventHandler(PCNT_ValueChanged);
            // 
            // radioButton1
            // 
            radioButton1.AutoSize = true;
            radioButton1.Checked = true;
            radioButton1.Location = new Point(397, 224);
            radioButton1.Name = "radioButton1";
            radioButton1.Size = new Size(46, 17);
            radioButton1.TabIndex = 53;
            radioButton1.TabStop = true;
            radioButton1.Text = "Thin";
            radioButton1.UseVisualStyleBackColor = true;
            radioButton1.Click += new EventHandler(radioButton2_Click);
            // 
            // radioButton2
            // 
            radioButton2.AutoSize = true;
            radioButton2.Location = new Point(489, 224);
            radioButton2.Name = "radioButton2";
            radioButton2.Size = new Size(62, 17);
            radioButton2.TabIndex = 53;
            radioButton2.Text = "Medium";
            radioButton2.UseVisualStyleBackColor = true;
            radioButton2.Click += new EventHandler(radioButton2_Click);
            // 
            // radioButton3
            // 
            radioButton3.AutoSize = true;
            radioButton3.Location = new Point(588, 224);
            radioButton3.Name = "radioButton3";
            radioButton3.Size = new Size(52, 17);
            radioButton3.TabIndex = 53;
            radioButton3.Text = "Thick";
            radioButton3.UseVisualStyleBackColor = true;
            radioButton3.Click += new EventHandler(radioButton2_Click);
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Location = new Point(7, 365);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(97, 17);
            checkBox1.TabIndex = 51;
            checkBox1.Text = "Loop Filaments";
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged_1);
            // 
            // incurveSlide
            // 
            incurveSlide.LargeChange = 1;
            incurveSlide.Location = new Point(432, 167);
            incurveSlide.Maximum = 900;
            incurveSlide.Minimum = 100;
            incurveSlide.Name = "incurveSlide";
            incurveSlide.Size = new Size(156, 20);
            incurveSlide.TabIndex = 42;
            incurveSlide.Value = 250;
            incurveSlide.Scroll += new ScrollEventHandler(hScrollBar8_Scroll);
            // 
            // incurveNU
            // 
            incurveNU.DecimalPlaces = 2;
            incurveNU.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            incurveNU.Location = new Point(589, 167);
            incurveNU.Maximum = new decimal(new int[] { 9, 0, 0, 65536 });
            incurveNU.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            incurveNU.Name = "incurveNU";
            incurveNU.Size = new Size(55, 20);
            incurveNU.TabIndex = 43;
            incurveNU.Tag = ".50";
            incurveNU.TextAlign = HorizontalAlignment.Right;
            incurveNU.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            incurveNU.ValueChanged += new EventHandler(numericUpDown8_ValueChanged);
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(379, 160);
            label15.Name = "label15";
            label15.Size = new Size(53, 26);
            label15.TabIndex = 44;
            label15.Text = "Inner\r\nCurvature";
            label15.Click += new EventHandler(label2_Click);
            // 
            // incurveRst
            // 
            incurveRst.Location = new Point(643, 166);
            incurveRst.Name = "incurveRst";
            incurveRst.Size = new Size(16, 23);
            incurveRst.TabIndex = 45;
            incurveRst.UseVisualStyleBackColor = true;
            incurveRst.Click += new EventHandler(button9_Click);
            // 
            // fragSlide
            // 
            fragSlide.LargeChange = 1;
            fragSlide.Location = new Point(432, 199);
            fragSlide.Maximum = 1000;
            fragSlide.Minimum = 1;
            fragSlide.Name = "fragSlide";
            fragSlide.Size = new Size(156, 20);
            fragSlide.TabIndex = 42;
            fragSlide.Value = 10;
            fragSlide.Scroll += new ScrollEventHandler(fragSlide_Scroll);
            // 
            // fragNU
            // 
            fragNU.DecimalPlaces = 4;
            fragNU.Increment = new decimal(new int[] { 1, 0, 0, 262144 });
            fragNU.Location = new Point(589, 199);
            fragNU.Maximum = new decimal(new int[] { 1, 0, 0, 65536 });
            fragNU.Minimum = new decimal(new int[] { 1, 0, 0, 262144 });
            fragNU.Name = "fragNU";
            fragNU.Size = new Size(55, 20);
            fragNU.TabIndex = 43;
            fragNU.Tag = ".50";
            fragNU.TextAlign = HorizontalAlignment.Right;
            fragNU.Value = new decimal(new int[] { 1, 0, 0, 196608 });
            fragNU.ValueChanged += new EventHandler(fragNU_ValueChanged);
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new Point(377, 201);
            label17.Name = "label17";
            label17.Size = new Size(51, 13);
            label17.TabIndex = 44;
            label17.Text = "Fragment";
            label17.Click += new EventHandler(label2_Click);
            // 
            // fragRst
            // 
            fragRst.Location = new Point(643, 198);
            fragRst.Name = "fragRst";
            fragRst.Size = new Size(16, 23);
            fragRst.TabIndex = 45;
            fragRst.UseVisualStyleBackColor = true;
            fragRst.Click += new EventHandler(fragRst_Click);
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new Point(247, 65);
            label18.Name = "label18";
            label18.Size = new Size(64, 13);
            label18.TabIndex = 44;
            label18.Text = "Node Count";
            label18.Click += new EventHandler(label2_Click);
            // 
            // button1
            // 
            button1.Location = new Point(162, 362);
            button1.Name = "button1";
            button1.Size = new Size(80, 21);
            button1.TabIndex = 50;
            button1.Text = "Re-Draw";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click_1);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(662, 422);
            this.Controls.Add(radioButton3);
            this.Controls.Add(radioButton2);
            this.Controls.Add(radioButton1);
            this.Controls.Add(PCNT);
            this.Controls.Add(checkBox1);
            this.Controls.Add(checkBox2);
            this.Controls.Add(button1);
            this.Controls.Add(button7);
            this.Controls.Add(Scramble);
            this.Controls.Add(densityRst);
            this.Controls.Add(fragRst);
            this.Controls.Add(incurveRst);
            this.Controls.Add(outcurveRst);
            this.Controls.Add(diffRst);
            this.Controls.Add(detailRst);
            this.Controls.Add(filcountRst);
            this.Controls.Add(label6);
            this.Controls.Add(label18);
            this.Controls.Add(label17);
            this.Controls.Add(label15);
            this.Controls.Add(label9);
            this.Controls.Add(label7);
            this.Controls.Add(label2);
            this.Controls.Add(fragNU);
            this.Controls.Add(label4);
            this.Controls.Add(incurveNU);
            this.Controls.Add(densityNU);
            this.Controls.Add(outcurveNU);
            this.Controls.Add(diffNU);
            this.Controls.Add(buttonCancel);
            this.Controls.Add(detailNU);
            this.Controls.Add(fragSlide);
            this.Controls.Add(filcountNU);
            this.Controls.Add(incurveSlide);
            this.Controls.Add(densitySlide);
            this.Controls.Add(outcurveSlide);
            this.Controls.Add(diffSlide);
            this.Controls.Add(detailSlide);
            this.Controls.Add(filcountSlide);
            this.Controls.Add(progressBar1);
            this.Controls.Add(label11);
            this.Controls.Add(pb);
            this.Controls.Add(buttonOK);
            this.Controls.Add(panel3);
            this.Location = new Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Load += new EventHandler(EffectPluginConfigDialog_Load);
            this.Shown += new EventHandler(EffectPluginConfigDialog_Shown);
            this.ResizeBegin += new EventHandler(EffectPluginConfigDialog_ResizeBegin);
            this.ResizeEnd += new EventHandler(EffectPluginConfigDialog_ResizeEnd);
            this.Controls.SetChildIndex(panel3, 0);
            this.Controls.SetChildIndex(buttonOK, 0);
            this.Controls.SetChildIndex(pb, 0);
            this.Controls.SetChildIndex(label11, 0);
            this.Controls.SetChildIndex(progressBar1, 0);
            this.Controls.SetChildIndex(filcountSlide, 0);
            this.Controls.SetChildIndex(detailSlide, 0);
            this.Controls.SetChildIndex(diffSlide, 0);
            this.Controls.SetChildIndex(outcurveSlide, 0);
            this.Controls.SetChildIndex(densitySlide, 0);
            this.Controls.SetChildIndex(incurveSlide, 0);
            this.Controls.SetChildIndex(filcountNU, 0);
            this.Controls.SetChildIndex(fragSlide, 0);
            this.Controls.SetChildIndex(detailNU, 0);
            this.Controls.SetChildIndex(buttonCancel, 0);
            this.Controls.SetChildIndex(diffNU, 0);
            this.Controls.SetChildIndex(outcurveNU, 0);
            this.Controls.SetChildIndex(densityNU, 0);
            this.Controls.SetChildIndex(incurveNU, 0);
            this.Controls.SetChildIndex(label4, 0);
            this.Controls.SetChildIndex(fragNU, 0);
            this.Controls.SetChildIndex(label2, 0);
            this.Controls.SetChildIndex(label7, 0);
            this.Controls.SetChildIndex(label9, 0);
            this.Controls.SetChildIndex(label15, 0);
            this.Controls.SetChildIndex(label17, 0);
            this.Controls.SetChildIndex(label18, 0);
            this.Controls.SetChildIndex(label6, 0);
            this.Controls.SetChildIndex(filcountRst, 0);
            this.Controls.SetChildIndex(detailRst, 0);
            this.Controls.SetChildIndex(diffRst, 0);
            this.Controls.SetChildIndex(outcurveRst, 0);
            this.Controls.SetChildIndex(incurveRst, 0);
            this.Controls.SetChildIndex(fragRst, 0);
            this.Controls.SetChildIndex(densityRst, 0);
            this.Controls.SetChildIndex(Scramble, 0);
            this.Controls.SetChildIndex(button7, 0);
            this.Controls.SetChildIndex(button1, 0);
            this.Controls.SetChildIndex(checkBox2, 0);
            this.Controls.SetChildIndex(checkBox1, 0);
            this.Controls.SetChildIndex(PCNT, 0);
            this.Controls.SetChildIndex(radioButton1, 0);
            this.Controls.SetChildIndex(radioButton2, 0);
            this.Controls.SetChildIndex(radioButton3, 0);
            ((System.ComponentModel.ISupportInitialize)filcountNU).EndInit();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)colorbalNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)maxintNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)detailNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)densityNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)diffNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)outcurveNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)pb).EndInit();
            ((System.ComponentModel.ISupportInitialize)PCNT).EndInit();
            ((System.ComponentModel.ISupportInitialize)incurveNU).EndInit();
            ((System.ComponentModel.ISupportInitialize)fragNU).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Tell Paint.NET that changes were accepted, and to
            // apply them to the layer
            DialogResult = DialogResult.OK;

            // Paint.NET must invoke an effect's Render() method in order
            // for its changes to be applied to the layer.  To do this
            // automatically, call FinishTokenUpdate()
            FinishTokenUpdate();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Tell Paint.NET the Effect's changes must be reverted, and
            // close the dialog
            Close();
        }
        
            
        /// <summary>
        /// Shows the assembly version in the title bar.
        /// </summary>
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            // Useful for adding the version number to the main Effects dialog, as is
            // done with the standard Noise effect.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = EffectPlugin.StaticName + " ver. " + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision;
        
            // The base EffectConfigDialog class has an EffectSourceSurface property, which
            // holds the source image of the currently-selected layer.  It can be used to
            // do things like inspect the picture to sensibly initialize the token's values.
            pb.Image = (Image)EffectSourceSurface.CreateAliasedBitmap();
            // Stretching makes the image fill the client area, so a node's fractional position
            // matches the same place in the image as in the curve drawn by pb_Paint.
            pb.SizeMode = PictureBoxSizeMode.StretchImage;

        }

        /// <summary>
        /// Drags the grabbed node while the left button is held. Pixels become fractions of the
        /// client size; for example, e.X 180 in a 361-wide box gives X ≈ 0.4986.
        /// </summary>
        private void pb_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            int hit = lastHit;
            if (hit > -1 && e.Button == MouseButtons.Left)
            {
                // With "Limit Nodes to Screen" checked, moves outside the client area are ignored
                // and the node stays at its last inside position. Unchecked, the fractions can go
                // below 0 or above 1.
                if (checkBox2.Checked)
                {
                    if (pb.ClientRectangle.Contains(e.Location))
                    {
                        pbpoint[hit] = new PointF((float)e.X / (float)pb.ClientSize.Width, (float)e.Y / (float)pb.ClientSize.Height);
                    }
                }
                else
                {
                    pbpoint[hit] = new PointF((float)e.X / (float)pb.ClientSize.Width, (float)e.Y / (float)pb.ClientSize.Height);
                }
                pb.Refresh();
                Reset = true;
                FinishTokenUpdate();
            }

        }
        /// <summary>
        /// Returns a new array one shorter than source, without the element at index. For example,
        /// removing index 2 from five points copies elements 0–1, then copies source 3–4 into dest
        /// 2–3.
        /// </summary>
        private PointF[] RemoveAt(PointF[] source, int index)
        {
            PointF[] dest = new PointF[source.Length - 1];
            if (index > 0)
            {
                Array.Copy(source, 0, dest, 0, index);
            }

            if (index < source.Length - 1)
            {
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);
            }

            return dest;
        }


        /// <summary>
        /// Scales each fractional node to pixels, then draws the curve in two passes: a 3-pixel
        /// pass in LineBorder and a 1-pixel pass in LineColor on top, which gives an outlined line.
        /// </summary>
        private void pb_Paint(object sender, PaintEventArgs e)
        {
            // draw nodes, blank paper style
            
            PointF[] p = new PointF[pbpoint.Length];
            for (int i = 0; i < pbpoint.Length; i++)
            {
                float x = (sender as PictureBox).ClientSize.Width * pbpoint[i].X;
                float y = (sender as PictureBox).ClientSize.Height * pbpoint[i].Y;
                p[i] = new PointF(x, y);

            }

            // Outer curvature is used as the curve tension. The inner curve's tension is the outer
            // value times inner curvature; for example, 0.5 × 0.5 gives 0.25.
            float outspread = (float)outcurveNU.Value;
            float inspread = outspread * (float)incurveNU.Value;

            using (Pen mpWhite = new Pen(this.LineBorder))
            {
                mpWhite.DashStyle = DashStyle.Solid;
                mpWhite.Width = 3;
                // In each pass the solid line is the outer curve and the dashed line is the inner
                // one. With looping on, both curves close back to the first node.
                if (checkBox1.Checked == false)
                {
                    e.Graphics.DrawCurve(mpWhite, p, outspread);
                }
                else
                {
                    e.Graphics.DrawClosedCurve(mpWhite, p, outspread, FillMode.Alternate);
                }
                mpWhite.DashStyle = DashStyle.Dash;
                if (checkBox1.Checked == false)
                {
                    e.Graphics.DrawCurve(mpWhite, p, inspread);
                }
                else
                {
                    e.Graphics.DrawClosedCurve(mpWhite, p, inspread, FillMode.Alternate);
                }

                mpWhite.Width = 1;
                mpWhite.DashStyle = DashStyle.Solid;
                mpWhite.Color = LineColor;

                if (checkBox1.Checked == false)
                {
                    e.Graphics.DrawCurve(mpWhite, p, outspread);
                }
                else
                {
                    e.Graphics.DrawClosedCurve(mpWhite, p, outspread, FillMode.Alternate);
                }
                mpWhite.DashStyle = DashStyle.Dash;
                if (checkBox1.Checked == false)
                {
                    e.Graphics.DrawCurve(mpWhite, p, inspread);
                }
                else
                {
                    e.Graphics.DrawClosedCurve(mpWhite, p, inspread, FillMode.Alternate);
                }
            }
           
            // Node markers: the last node is a circle, the first is a square and the others are
            // crosses. The last-node test runs first, so it wins if the indices ever coincide.
            for (int i = 0; i < p.Length; i++)
            {
                float x = p[i].X;
                float y = p[i].Y;
                Color blue = Color.Red;
                Color gray = Color.Cyan;

                if (i == pbpoint.Length - 1)
                {
                    e.Graphics.DrawEllipse(new Pen(blue), x - 3, y - 3, 7, 7);
                    e.Graphics.DrawEllipse(new Pen(gray), x - 4, y - 4, 9, 9);
                }
                else if (i == 0)
                {
                    e.Graphics.DrawRectangle(new Pen(blue), x - 3, y - 3, 7, 7);
                    e.Graphics.DrawRectangle(new Pen(gray), x - 4, y - 4, 9, 9);
                }
                else
                {
                    e.Graphics.DrawLine(new Pen(blue), x - 4, y - 4, x + 4, y + 4);
                    e.Graphics.DrawLine(new Pen(blue), x + 4, y - 4, x - 4, y + 4);
                    e.Graphics.DrawLine(new Pen(gray), x - 4 + 1, y - 4, x + 4 + 1, y + 4);
                    e.Graphics.DrawLine(new Pen(gray), x + 4 + 1, y - 4, x - 4 + 1, y + 4);
                }
            }
        }



        /// <summary>
        /// Shows passClass.ThreadID as progress. While passClass.Block is set, the color panel is
        /// disabled and the four swatches are hidden.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            progressBar1.Value = (int)passClass.ThreadID;
            panel3.Enabled = !passClass.Block;
            pSC.Visible = !passClass.Block;
            pEC.Visible = !passClass.Block;
            pBG.Visible = !passClass.Block;
            pMC.Visible = !passClass.Block;

        }
        /// <summary>
        /// Opens the standard color picker for a swatch panel. A black swatch opens the picker at
        /// white rather than black, and a confirmed pick repaints the swatch and updates the token.
        /// </summary>
        private void BGColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog colorDialog = new ColorDialog())
            {
                Panel b = (Panel)sender;
                if (b.BackColor.Equals(Color.Black))
                    colorDialog.Color = Color.White;
                else
                    colorDialog.Color = b.BackColor;

                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    b.BackColor = colorDialog.Color;
                    b.Refresh();
                    this.FinishTokenUpdate();
                }
            }
        }

        private void EffectPluginConfigDialog_ResizeEnd(object sender, EventArgs e)
        {
            this.Opacity = 1;
        }

        /// <summary>
        /// Fades the dialog while it is being resized; ResizeEnd restores full opacity.
        /// </summary>
        private void EffectPluginConfigDialog_ResizeBegin(object sender, EventArgs e)
        {
            this.Opacity = .3215;
        }

        private void pb_Click(object sender, EventArgs e)
        {


        }

        private void rb1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void comboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// Takes the node count from PCNT and replaces every node with a fresh random set.
        /// </summary>
        private void Scramble_Click(object sender, EventArgs e)
        {
            PCOUNT = (int)PCNT.Value;
            pbpoint = scrambleIt();
            pb.Refresh();
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Moving the slider sets the numeric box, whose ValueChanged handler then updates the
        /// token.
        /// </summary>
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            filcountNU.Value = (decimal)e.NewValue;
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The slider is only written when it differs from the box, so a change that began on
            // the slider is not written back.
            if ((decimal)filcountSlide.Value != filcountNU.Value)
            {
                filcountSlide.Value = (int)filcountNU.Value;
            }
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Detail slider units are hundredths; for example, a slider at 30 gives 0.30.
        /// </summary>
        private void hScrollBar2_Scroll(object sender, ScrollEventArgs e)
        {
            detailNU.Value = (decimal)e.NewValue / 100m;
        }

        private void numericUpDown2_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)detailSlide.Value != (detailNU.Value * 100))
            {
                detailSlide.Value = (int)(detailNU.Value * 100);
            }
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Density slider and box use the same integer scale.
        /// </summary>
        private void hScrollBar3_Scroll(object sender, ScrollEventArgs e)
        {
            densityNU.Value = (decimal)e.NewValue;
        }

        private void numericUpDown3_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)densitySlide.Value != densityNU.Value)
            {
                densitySlide.Value = (int)densityNU.Value;
            }
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Diffusion slider units are thousandths; for example, a slider at 10 gives 0.010.
        /// </summary>
        private void hScrollBar4_Scroll(object sender, ScrollEventArgs e)
        {
            diffNU.Value = (decimal)e.NewValue / 1000m;
        }

        private void numericUpDown4_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)diffSlide.Value != (diffNU.Value * 1000))
            {
                diffSlide.Value = (int)(diffNU.Value * 1000);
            }
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Color balance slider units are thousandths; for example, a slider at 1000 gives 1.000.
        /// </summary>
        private void hScrollBar5_Scroll(object sender, ScrollEventArgs e)
        {
            colorbalNU.Value = (decimal)e.NewValue / 1000m;
        }

        /// <summary>
        /// Unlike the shape settings, a color balance change updates the token without raising
        /// Reset.
        /// </summary>
        private void numericUpDown5_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)colorbalSlide.Value != (colorbalNU.Value * 1000))
            {
                colorbalSlide.Value = (int)(colorbalNU.Value * 1000);
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Outer curvature slider units are hundredths, so −1000..1000 maps to −10..10.
        /// </summary>
        private void hScrollBar6_Scroll(object sender, ScrollEventArgs e)
        {
            outcurveNU.Value = (decimal)e.NewValue / 100m;
        }

        /// <summary>
        /// Repaints the preview because outer curvature sets the tension of both preview curves.
        /// </summary>
        private void numericUpDown6_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)outcurveSlide.Value != (outcurveNU.Value * 100))
            {
                outcurveSlide.Value = (int)(outcurveNU.Value * 100);
            }
            pb.Refresh();
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Max intensity slider and box use the same integer scale.
        /// </summary>
        private void hScrollBar7_Scroll(object sender, ScrollEventArgs e)
        {
            maxintNU.Value = (decimal)e.NewValue;
        }

        /// <summary>
        /// Updates the token without raising Reset.
        /// </summary>
        private void numericUpDown7_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)maxintSlide.Value != maxintNU.Value )
            {
                maxintSlide.Value = (int)maxintNU.Value;
            }
            pb.Refresh();
            FinishTokenUpdate();
        }

        /// <summary>
        /// Inner curvature slider units are thousandths; for example, a slider at 250 gives 0.25.
        /// </summary>
        private void hScrollBar8_Scroll(object sender, ScrollEventArgs e)
        {
            incurveNU.Value = (decimal)e.NewValue / 1000m;
        }

        private void numericUpDown8_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)incurveSlide.Value != (incurveNU.Value * 1000))
            {
                incurveSlide.Value = (int)(incurveNU.Value * 1000);
            }
            pb.Refresh();
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Opens the custom color dialog for the clicked swatch. A black swatch opens the dialog at
        /// white, and only a confirmed pick changes the swatch and the token.
        /// </summary>
        private void panel_Click(object sender, EventArgs e)
        {
            using (myColorDialog colorDialog = new myColorDialog())
            {
                
                Panel b = (Panel)sender;
                if (b.BackColor.Equals(Color.Black))
                    colorDialog.ColorValue = Color.White;
                else
                    colorDialog.ColorValue = b.BackColor;

                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    b.BackColor = colorDialog.ColorValue;
                    b.Refresh();
                    this.FinishTokenUpdate();
                }
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void EffectPluginConfigDialog_Shown(object sender, EventArgs e)
        {
            Reset = true;
        }

        /// <summary>
        /// Reset button for filament count; it restores the value captured in filcountNU.Tag.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            filcountNU.Value = Convert.ToDecimal(filcountNU.Tag.ToString());
        }

        private void button2_Click(object sender, EventArgs e)
        {
            detailNU.Value = Convert.ToDecimal(detailNU.Tag.ToString());
        }

        private void button3_Click(object sender, EventArgs e)
        {
            densityNU.Value = Convert.ToDecimal(densityNU.Tag.ToString());
        }

        private void button4_Click(object sender, EventArgs e)
        {
            diffNU.Value = Convert.ToDecimal(diffNU.Tag.ToString());
        }

        private void button5_Click(object sender, EventArgs e)
        {
            colorbalNU.Value = Convert.ToDecimal(colorbalNU.Tag.ToString());

        }

        private void button6_Click(object sender, EventArgs e)
        {
            outcurveNU.Value = Convert.ToDecimal(outcurveNU.Tag.ToString());

        }

        private void button8_Click(object sender, EventArgs e)
        {
            maxintNU.Value = Convert.ToDecimal(maxintNU.Tag.ToString());

        }

        private void button9_Click(object sender, EventArgs e)
        {
            incurveNU.Value = Convert.ToDecimal(incurveNU.Tag.ToString());
        }

        /// <summary>
        /// Finds the first node whose pixel position lies inside a 9×9 box centred on the cursor
        /// and records it in lastHit. If none is found, lastHit keeps its value, which MouseUp has
        /// set to -1.
        /// </summary>
        private void pb_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PictureBox pb = (PictureBox)sender;
            RectangleF rr = new RectangleF(e.X - 4, e.Y - 4, 9, 9);
            int hit = 0;
            for (hit = 0; hit < pbpoint.Length; hit++)
            {
                PointF p = new PointF(pbpoint[hit].X * (float)pb.ClientSize.Width, pbpoint[hit].Y * (float)pb.ClientSize.Height);
                if (rr.Contains(p))
                {
                    this.lastHit = hit;
                    break;
                }
            }
            // A right click on a node deletes it unless only minpoint nodes remain. A right click
            // on empty space appends a node, up to maxpoint, which then becomes the terminal node.
            if (e.Button == MouseButtons.Right)
            {
                if (this.lastHit > -1)
                {
                    if (pbpoint.Length <= minpoint)
                    {
                        return;
                    }
                    pbpoint = RemoveAt(pbpoint, this.lastHit);
                    PCOUNT = pbpoint.Length;
                    // PCNT has already been given the range minpoint..maxpoint, so PCOUNT always
                    // fits here.
                    PCNT.Value = PCOUNT;
                    pb.Refresh();
                    Reset = true;
                    FinishTokenUpdate();

                }
                else if (this.lastHit == -1)
                {
                    int len = pbpoint.Length;
                    if (len >= maxpoint)
                    {
                        return;
                    }
                    Array.Resize<PointF>(ref pbpoint, len + 1);
                    PCOUNT = pbpoint.Length;
                    PCNT.Value = PCOUNT;
                    // The new node is written into the slot that Array.Resize added, converted
                    // from pixels to fractions.
                    pbpoint[len] = new PointF((float)e.X / (float)pb.ClientSize.Width, (float)e.Y / (float)pb.ClientSize.Height);
                    pb.Refresh();
                    Reset = true;
                    FinishTokenUpdate();
                }
            }

        }

        /// <summary>
        /// Ends any drag, so MouseMove stops moving nodes until the next press hits one.
        /// </summary>
        private void pb_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.lastHit = -1;
        }

        /// <summary>
        /// Flags the stop and pushes a token update right away, so that update is the one sent with
        /// Stop = 0.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            stop = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Paints a checkerboard, then fills it with the panel's color. A partly transparent color
        /// therefore shows the checkerboard through it.
        /// </summary>
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            using (HatchBrush brush = new HatchBrush(
                HatchStyle.LargeCheckerBoard,
                Color.LightGray,
                Color.White))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush((sender as Panel).BackColor))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }
       
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        /// <summary>
        /// Shared by the three thickness radio buttons.
        /// </summary>
        private void radioButton2_Click(object sender, EventArgs e)
        {
            Reset = true;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Repaints the preview because looping switches the curves between open and closed.
        /// </summary>
        private void checkBox1_CheckedChanged_1(object sender, EventArgs e)
        {
            pb.Refresh();
            Reset = true;
            FinishTokenUpdate();
        }

        private void PCNT_ValueChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Applies a preset of background, start, mid and end colors. The swatches are repainted
        /// and the token updated, without raising Reset.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            switch (cb.SelectedIndex)
            {
                case 0:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.Red;
                    pMC.BackColor = Color.Orange;
                    pEC.BackColor = Color.Yellow;
                    break;
                case 1:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.Blue;
                    pMC.BackColor = Color.LightBlue;
                    pEC.BackColor = Color.White;
                    break;
                case 2:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.Green;
                    pMC.BackColor = Color.Lime;
                    pEC.BackColor = Color.White;
                    break;
                case 3:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.DarkOrange;
                    pMC.BackColor = Color.Yellow;
                    pEC.BackColor = Color.LemonChiffon;
                    break;
                case 4:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.Purple;
                    pMC.BackColor = Color.Magenta;
                    pEC.BackColor = Color.MistyRose;
                    break;
                case 5:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.DarkRed;
                    pMC.BackColor = Color.Red;
                    pEC.BackColor = Color.Pink;
                    break;
                case 6:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.DarkCyan;
                    pMC.BackColor = Color.Cyan;
                    pEC.BackColor = Color.AliceBlue;
                    break;
                case 7:
                    pBG.BackColor = Color.Black;
                    pSC.BackColor = Color.Gray;
                    pMC.BackColor = Color.Gainsboro;
                    pEC.BackColor = Color.White;
                    break;
                // Picks each of the four colors at random from every KnownColor name. These names
                // include system colors, so the result depends on the current theme.
                case 8:
                    Array values = Enum.GetValues( typeof(KnownColor));
                    KnownColor[] kc = new KnownColor[values.Length];
                    Array.Copy(values, kc, values.Length);
                    int i;
                    i = rnd.Next(kc.Length);
                    pBG.BackColor = Color.FromName(kc[i].ToString());
                    i = rnd.Next(kc.Length);
                    pSC.BackColor = Color.FromName(kc[i].ToString());
                    i = rnd.Next(kc.Length);
                    pMC.BackColor = Color.FromName(kc[i].ToString());
                    i = rnd.Next(kc.Length);
                    pEC.BackColor = Color.FromName(kc[i].ToString());
                    break;
            }
            cb.Refresh();
            pBG.Refresh();
            pSC.Refresh();
            pMC.Refresh();
            pEC.Refresh();
            FinishTokenUpdate();
        }

        /// <summary>
        /// Fragment slider units are ten-thousandths; for example, a slider at 10 gives 0.0010.
        /// </summary>
        private void fragSlide_Scroll(object sender, ScrollEventArgs e)
        {
            fragNU.Value = (decimal)e.NewValue / 10000m;
        }

        private void fragNU_ValueChanged(object sender, EventArgs e)
        {
            if ((decimal)fragSlide.Value != (fragNU.Value * 10000))
            {
                fragSlide.Value = (int)(fragNU.Value * 10000);
            }
            pb.Refresh();
            Reset = true;
 
            FinishTokenUpdate();
        }

        /// <summary>
        /// Re-Draw raises Reset without changing any setting.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            Reset = true;
            FinishTokenUpdate();
        }

        private void fragRst_Click(object sender, EventArgs e)
        {
            fragNU.Value = Convert.ToDecimal(fragNU.Tag.ToString());
        }

    }
}
