/*
 * Runs the settings dialog of a Paint.NET effect that works from a chosen PNG image. Each setting
 * is kept in a private field. Control handlers update that field, show the value in its paired
 * scroll bar or text box, and then call FinishTokenUpdate, which makes InitTokenFromDialog copy
 * every field into the token. InitDialogFromToken does the reverse with the bypass flag raised, so
 * loading controls only stores values. Scroll bars hold values times 1000, while text boxes hold
 * the real numbers and commit on Enter or on leaving the box. Each token push also resets the
 * shared passClass progress and size-error state, and starts a timer that polls it.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;
using PaintDotNet;
using System.Drawing.Imaging;
using System.Reflection;
using RalveLia;

namespace QuavaRia
{
    //Custom Config dialog declaration
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        //Initialize token with default settings
        protected override void InitialInitToken()
        {
            // Builds the token used when no saved settings exist, from fixed default values.
            theEffectToken = new EffectPluginConfigToken(300, 1, 0, (byte)0, false, false, new PointF(0, 0),
                                .3, 0, 2, false, string.Empty, new Size(1, 1), 0);
        }

        //Initialize effector from dialog
        protected override void InitTokenFromDialog()
        {
            // Runs on every FinishTokenUpdate and copies all fields into the token, so a field
            // changed by a handler reaches the effect only with the next push.
            EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;

            token.CBoardName = CBoardName;
            token.Constrain = Constrain;
            token.FillCount = FillCount;
            token.GetImage = GetImage;
            token.ReSeed = ReSeed;
            token.RotCenter = RotCenter;
            token.RotRange = RotRange;
            token.Scale = Scaler;
            token.Shadow = Shadow;
            token.ShadowLevel = ShadowLevel;
            token.ShadowPos = ShadowPos;
            token.ShrinkMax = ShrinkMax;
            token.Sprite = Sprite;
            token.Sort = Sort;
            // Clears the shared progress and size-error state before the effect runs with the new
            // token. It then shows the progress bar and starts timer1, which polls that state
            // until progress reaches 100.
            passClass.ThreadID = 0;
            passClass.SizeError = false;
            progressBar1.Visible = true;
            timer1.Enabled = true;
        }

        //Initialize dialog from effector
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;

            // Raised so that the handlers fired by setting control values below only store fields
            // and never push a half-loaded token; it is lowered at the end.
            bypass = true;

            FillCount = token.FillCount;
            // Each field is set before its control because the bar's ValueChanged handler prints
            // the field, not the bar value. Scaled fields go to the bar times 1000, so a ShrinkMax
            // of 2.5 becomes 2500.
            fillcountBar.Value = FillCount;

            Scaler = token.Scale;
            scaleBar.Value = (int)(Scaler * 1000);

            ShrinkMax = token.ShrinkMax;
            shrinkmaxBar.Value = (int)(ShrinkMax * 1000);

            Shadow = token.Shadow;              //Show Shadow Checkbox
            shadowBox.Checked = Shadow;

            ShadowPos = token.ShadowPos;        //Placement Box
            // shift is the working offset that the placement panel draws and edits; the two text
            // boxes show its components.
            shift = ShadowPos;
            offXText.Text = shift.X.ToString();
            offYText.Text = shift.Y.ToString();
            offseter.Refresh();

            ShadowLevel = token.ShadowLevel;
            shadowlevelBar.Value = (int)(ShadowLevel * 1000);

            RotCenter = token.RotCenter;        //Rotation Scroll
            rotcenterBar.Value = (int)(RotCenter * 1000);

            RotRange = token.RotRange;        //Rotation Range
            rotrangeBar.Value = (int)(RotRange * 1000);

            Constrain = token.Constrain;                //Constrain
            constrainBox.Checked = Constrain;

            Sprite = token.Sprite;          //Sprite Sheets Selection Box
            // Both boxes read the token: SpriteX's ValueChanged rebuilds Sprite from the boxes,
            // with SpriteY still at its old value.
            SpriteX.Value = (decimal)token.Sprite.Width;
            SpriteY.Value = (decimal)token.Sprite.Height;

            Sort = token.Sort;              //Sorting Order
            // Exactly one radio button ends up checked, and with bypass up their handlers only set
            // Sort.
            SortNoneButton.Checked = (Sort == 0);
            SortAZButton.Checked = (Sort == 1);
            SortZAButton.Checked = (Sort == 2);

            // The image path and get-image flag are not restored from the token. After reopening,
            // OK therefore sets DialogResult only once a PNG has been picked again in this dialog.
            CBoardName = string.Empty;      //Get image from file button
            ReSeed = token.ReSeed;           //Shuffle button
            GetImage = false;

            bypass = false;
            return;
        }

        /// <summary>
        /// Creates the controls and wires their handlers. The bar ranges set here bound every
        /// value: fill count 1 to 5000, scale 100 to 1000, shrink max 0 to 10000, shadow level 0 to
        /// 1000, rotation center 0 to 2000 and rotation range -2000 to 2000. LargeChange of 1 lets
        /// a drag reach Maximum, because a scroll bar stops at Maximum minus LargeChange plus one.
        /// Each sort radio button's Tag holds the Sort value it selects.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.offseter = new System.Windows.Forms.Panel();
            this.fillcountBar = new System.Windows.Forms.HScrollBar();
            this.fillcountLabel = new System.Windows.Forms.Label();
            this.scaleLabel = new System.Windows.Forms.Label();
            this.scaleBar = new System.Windows.Forms.HScrollBar();
            this.shadowBox = new System.Windows.Forms.CheckBox();
            this.rotcenterBar = new System.Windows.Forms.HScrollBar();
            this.rotcenterLabel = new System.Windows.Forms.Label();
            this.shadowlevelBar = new System.Windows.Forms.HScrollBar();
            this.shadowlevelLabel = new System.Windows.Forms.Label();
            this.rotrangeBar = new System.Windows.Forms.HScrollBar();
            this.rotrangeLabel = new System.Windows.Forms.Label();
            this.constrainBox = new System.Windows.Forms.CheckBox();
            this.fileButton = new System.Windows.Forms.Button();
            this.Randomizer = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.shrinkmaxBar = new System.Windows.Forms.HScrollBar();
            this.shrinkmaxLabel = new System.Windows.Forms.Label();
            this.fillcountText = new System.Windows.Forms.TextBox();
            this.scaleText = new System.Windows.Forms.TextBox();
            this.shrinkmaxText = new System.Windows.Forms.TextBox();
            this.shadowlevelText = new System.Windows.Forms.TextBox();
            this.rotcenterText = new System.Windows.Forms.TextBox();
            this.rotrangeText = new System.Windows.Forms.TextBox();
            this.offXText = new System.Windows.Forms.TextBox();
            this.offYText = new System.Windows.Forms.TextBox();
            this.SpriteX = new System.Windows.Forms.NumericUpDown();
            this.SpriteY = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SpritePanel = new System.Windows.Forms.Panel();
            this.SortNoneButton = new System.Windows.Forms.RadioButton();
            this.SortAZButton = new System.Windows.Forms.RadioButton();
            this.SortZAButton = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.SpriteX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpriteY)).BeginInit();
            this.SpritePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(251, 350);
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
            this.buttonOK.Location = new System.Drawing.Point(170, 350);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // offseter
            // 
            this.offseter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.offseter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.offseter.Location = new System.Drawing.Point(3, 16);
            this.offseter.Name = "offseter";
            this.offseter.Size = new System.Drawing.Size(66, 66);
            this.offseter.TabIndex = 12;
            this.offseter.Paint += new System.Windows.Forms.PaintEventHandler(this.offsetter_Paint);
            this.offseter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.offsetter_MouseMove);
            // 
            // fillcountBar
            // 
            this.fillcountBar.LargeChange = 1;
            this.fillcountBar.Location = new System.Drawing.Point(9, 18);
            this.fillcountBar.Maximum = 5000;
            this.fillcountBar.Minimum = 1;
            this.fillcountBar.Name = "fillcountBar";
            this.fillcountBar.Size = new System.Drawing.Size(272, 18);
            this.fillcountBar.TabIndex = 13;
            this.fillcountBar.Value = 300;
            this.fillcountBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.fillcountBar_Scroll);
            this.fillcountBar.ValueChanged += new System.EventHandler(this.fillcountBar_ValueChanged);
            // 
            // fillcountLabel
            // 
            this.fillcountLabel.AutoSize = true;
            this.fillcountLabel.Location = new System.Drawing.Point(6, 5);
            this.fillcountLabel.Name = "fillcountLabel";
            this.fillcountLabel.Size = new System.Drawing.Size(50, 13);
            this.fillcountLabel.TabIndex = 14;
            this.fillcountLabel.Tag = "Fill Count &";
            this.fillcountLabel.Text = "Fill Count";
            // 
            // scaleLabel
            // 
            this.scaleLabel.AutoSize = true;
            this.scaleLabel.Location = new System.Drawing.Point(6, 35);
            this.scaleLabel.Name = "scaleLabel";
            this.scaleLabel.Size = new System.Drawing.Size(34, 13);
            this.scaleLabel.TabIndex = 16;
            this.scaleLabel.Tag = "Scale &";
            this.scaleLabel.Text = "Scale";
            // 
            // scaleBar
            // 
            this.scaleBar.LargeChange = 1;
            this.scaleBar.Location = new System.Drawing.Point(9, 48);
            this.scaleBar.Maximum = 1000;
            this.scaleBar.Minimum = 100;
            this.scaleBar.Name = "scaleBar";
            this.scaleBar.Size = new System.Drawing.Size(272, 18);
            this.scaleBar.TabIndex = 15;
            this.scaleBar.Value = 1000;
            this.scaleBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scaleBar_Scroll);
            this.scaleBar.ValueChanged += new System.EventHandler(this.scaleBar_ValueChanged);
            // 
            // shadowBox
            // 
            this.shadowBox.AutoSize = true;
            this.shadowBox.Location = new System.Drawing.Point(7, 110);
            this.shadowBox.Name = "shadowBox";
            this.shadowBox.Size = new System.Drawing.Size(95, 17);
            this.shadowBox.TabIndex = 18;
            this.shadowBox.Text = "Show Shadow";
            this.shadowBox.UseVisualStyleBackColor = true;
            this.shadowBox.CheckedChanged += new System.EventHandler(this.shadowBox_CheckedChanged);
            // 
            // rotcenterBar
            // 
            this.rotcenterBar.LargeChange = 1;
            this.rotcenterBar.Location = new System.Drawing.Point(10, 276);
            this.rotcenterBar.Maximum = 2000;
            this.rotcenterBar.Name = "rotcenterBar";
            this.rotcenterBar.Size = new System.Drawing.Size(275, 18);
            this.rotcenterBar.TabIndex = 15;
            this.rotcenterBar.Value = 1;
            this.rotcenterBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.rotcenterBar_Scroll);
            this.rotcenterBar.ValueChanged += new System.EventHandler(this.rotcenterBar_ValueChanged);
            // 
            // rotcenterLabel
            // 
            this.rotcenterLabel.AutoSize = true;
            this.rotcenterLabel.Location = new System.Drawing.Point(7, 263);
            this.rotcenterLabel.Name = "rotcenterLabel";
            this.rotcenterLabel.Size = new System.Drawing.Size(47, 13);
            this.rotcenterLabel.TabIndex = 16;
            this.rotcenterLabel.Tag = "Rotation Center &";
            this.rotcenterLabel.Text = "Rotation";
            // 
            // shadowlevelBar
            // 
            this.shadowlevelBar.LargeChange = 1;
            this.shadowlevelBar.Location = new System.Drawing.Point(10, 242);
            this.shadowlevelBar.Maximum = 1000;
            this.shadowlevelBar.Name = "shadowlevelBar";
            this.shadowlevelBar.Size = new System.Drawing.Size(271, 18);
            this.shadowlevelBar.TabIndex = 15;
            this.shadowlevelBar.Value = 300;
            this.shadowlevelBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.shadowlevelBar_Scroll);
            this.shadowlevelBar.ValueChanged += new System.EventHandler(this.shadowlevelBar_ValueChanged);
            // 
            // shadowlevelLabel
            // 
            this.shadowlevelLabel.AutoSize = true;
            this.shadowlevelLabel.Location = new System.Drawing.Point(9, 229);
            this.shadowlevelLabel.Name = "shadowlevelLabel";
            this.shadowlevelLabel.Size = new System.Drawing.Size(81, 13);
            this.shadowlevelLabel.TabIndex = 16;
            this.shadowlevelLabel.Tag = "Shadow Level  &";
            this.shadowlevelLabel.Text = "Shadow Level  ";
            // 
            // rotrangeBar
            // 
            this.rotrangeBar.LargeChange = 1;
            this.rotrangeBar.Location = new System.Drawing.Point(10, 310);
            this.rotrangeBar.Maximum = 2000;
            this.rotrangeBar.Minimum = -2000;
            this.rotrangeBar.Name = "rotrangeBar";
            this.rotrangeBar.Size = new System.Drawing.Size(275, 18);
            this.rotrangeBar.TabIndex = 15;
            this.rotrangeBar.Value = 2000;
            this.rotrangeBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.rotrangeBar_Scroll);
            this.rotrangeBar.ValueChanged += new System.EventHandler(this.rotrangeBar_ValueChanged);
            // 
            // rotrangeLabel
            // 
            this.rotrangeLabel.AutoSize = true;
            this.rotrangeLabel.Location = new System.Drawing.Point(7, 297);
            this.rotrangeLabel.Name = "rotrangeLabel";
            this.rotrangeLabel.Size = new System.Drawing.Size(82, 13);
            this.rotrangeLabel.TabIndex = 16;
            this.rotrangeLabel.Tag = "Rotation Range &";
            this.rotrangeLabel.Text = "Rotation Range";
            // 
            // constrainBox
            // 
            this.constrainBox.AutoSize = true;
            this.constrainBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.constrainBox.Location = new System.Drawing.Point(197, 110);
            this.constrainBox.Name = "constrainBox";
            this.constrainBox.Size = new System.Drawing.Size(129, 17);
            this.constrainBox.TabIndex = 19;
            this.constrainBox.Text = "Constrain to Selection";
            this.constrainBox.UseVisualStyleBackColor = true;
            this.constrainBox.CheckedChanged += new System.EventHandler(this.constrainBox_CheckedChanged);
            // 
            // fileButton
            // 
            this.fileButton.Location = new System.Drawing.Point(233, 201);
            this.fileButton.Name = "fileButton";
            this.fileButton.Size = new System.Drawing.Size(95, 22);
            this.fileButton.TabIndex = 20;
            this.fileButton.Text = "Get PNG Image";
            this.fileButton.UseVisualStyleBackColor = true;
            this.fileButton.Click += new System.EventHandler(this.fileButton_Click);
            // 
            // Randomizer
            // 
            this.Randomizer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Randomizer.Location = new System.Drawing.Point(12, 350);
            this.Randomizer.Name = "Randomizer";
            this.Randomizer.Size = new System.Drawing.Size(74, 23);
            this.Randomizer.TabIndex = 22;
            this.Randomizer.Text = "Randomize";
            this.Randomizer.UseVisualStyleBackColor = true;
            this.Randomizer.Click += new System.EventHandler(this.Randomizer_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(10, 334);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(314, 10);
            this.progressBar1.TabIndex = 23;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // shrinkmaxBar
            // 
            this.shrinkmaxBar.LargeChange = 1;
            this.shrinkmaxBar.Location = new System.Drawing.Point(9, 79);
            this.shrinkmaxBar.Maximum = 10000;
            this.shrinkmaxBar.Name = "shrinkmaxBar";
            this.shrinkmaxBar.Size = new System.Drawing.Size(272, 18);
            this.shrinkmaxBar.TabIndex = 15;
            this.shrinkmaxBar.Value = 1000;
            this.shrinkmaxBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.shrinkmaxBar_Scroll);
            this.shrinkmaxBar.ValueChanged += new System.EventHandler(this.shrinkmaxBar_ValueChanged);
            // 
            // shrinkmaxLabel
            // 
            this.shrinkmaxLabel.AutoSize = true;
            this.shrinkmaxLabel.Location = new System.Drawing.Point(6, 66);
            this.shrinkmaxLabel.Name = "shrinkmaxLabel";
            this.shrinkmaxLabel.Size = new System.Drawing.Size(60, 13);
            this.shrinkmaxLabel.TabIndex = 16;
            this.shrinkmaxLabel.Tag = "Shrink Max 1";
            this.shrinkmaxLabel.Text = "Shrink Max";
            // 
            // fillcountText
            // 
            this.fillcountText.AcceptsReturn = true;
            this.fillcountText.Location = new System.Drawing.Point(290, 18);
            this.fillcountText.Name = "fillcountText";
            this.fillcountText.Size = new System.Drawing.Size(37, 20);
            this.fillcountText.TabIndex = 24;
            this.fillcountText.Text = " 300";
            this.fillcountText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.fillcountText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.fillcountText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // scaleText
            // 
            this.scaleText.Location = new System.Drawing.Point(290, 46);
            this.scaleText.Name = "scaleText";
            this.scaleText.Size = new System.Drawing.Size(37, 20);
            this.scaleText.TabIndex = 24;
            this.scaleText.Text = " 1";
            this.scaleText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.scaleText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.scaleText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // shrinkmaxText
            // 
            this.shrinkmaxText.Location = new System.Drawing.Point(289, 77);
            this.shrinkmaxText.Name = "shrinkmaxText";
            this.shrinkmaxText.Size = new System.Drawing.Size(37, 20);
            this.shrinkmaxText.TabIndex = 24;
            this.shrinkmaxText.Text = " 1";
            this.shrinkmaxText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.shrinkmaxText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.shrinkmaxText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // shadowlevelText
            // 
            this.shadowlevelText.Location = new System.Drawing.Point(290, 240);
            this.shadowlevelText.Name = "shadowlevelText";
            this.shadowlevelText.Size = new System.Drawing.Size(37, 20);
            this.shadowlevelText.TabIndex = 24;
            this.shadowlevelText.Text = ".3";
            this.shadowlevelText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.shadowlevelText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.shadowlevelText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // rotcenterText
            // 
            this.rotcenterText.Location = new System.Drawing.Point(289, 274);
            this.rotcenterText.Name = "rotcenterText";
            this.rotcenterText.Size = new System.Drawing.Size(37, 20);
            this.rotcenterText.TabIndex = 24;
            this.rotcenterText.Text = " 0";
            this.rotcenterText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.rotcenterText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.rotcenterText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // rotrangeText
            // 
            this.rotrangeText.Location = new System.Drawing.Point(290, 308);
            this.rotrangeText.Name = "rotrangeText";
            this.rotrangeText.Size = new System.Drawing.Size(37, 20);
            this.rotrangeText.TabIndex = 24;
            this.rotrangeText.Text = " 2";
            this.rotrangeText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.rotrangeText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.rotrangeText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // offXText
            // 
            this.offXText.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.offXText.Location = new System.Drawing.Point(71, 25);
            this.offXText.Name = "offXText";
            this.offXText.Size = new System.Drawing.Size(55, 18);
            this.offXText.TabIndex = 24;
            this.offXText.Text = "0";
            this.offXText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.offXText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.offXText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // offYText
            // 
            this.offYText.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.offYText.Location = new System.Drawing.Point(71, 49);
            this.offYText.Name = "offYText";
            this.offYText.Size = new System.Drawing.Size(55, 18);
            this.offYText.TabIndex = 24;
            this.offYText.Text = "0";
            this.offYText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Generic_KeyDown);
            this.offYText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Generic_KeyPress);
            this.offYText.Leave += new System.EventHandler(this.General_Leave);
            // 
            // SpriteX
            // 
            this.SpriteX.Location = new System.Drawing.Point(45, 15);
            this.SpriteX.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.SpriteX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpriteX.Name = "SpriteX";
            this.SpriteX.Size = new System.Drawing.Size(43, 20);
            this.SpriteX.TabIndex = 25;
            this.SpriteX.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpriteX.ValueChanged += new System.EventHandler(this.Sprites_ValueChanged);
            // 
            // SpriteY
            // 
            this.SpriteY.Location = new System.Drawing.Point(45, 37);
            this.SpriteY.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.SpriteY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpriteY.Name = "SpriteY";
            this.SpriteY.Size = new System.Drawing.Size(43, 20);
            this.SpriteY.TabIndex = 25;
            this.SpriteY.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpriteY.ValueChanged += new System.EventHandler(this.Sprites_ValueChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 15);
            this.label1.TabIndex = 26;
            this.label1.Text = "Sprite Sheet Layout";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 26;
            this.label2.Text = "Wide";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "High";
            // 
            // SpritePanel
            // 
            this.SpritePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(220)))));
            this.SpritePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SpritePanel.Controls.Add(this.label3);
            this.SpritePanel.Controls.Add(this.label2);
            this.SpritePanel.Controls.Add(this.label1);
            this.SpritePanel.Controls.Add(this.SpriteY);
            this.SpritePanel.Controls.Add(this.SpriteX);
            this.SpritePanel.Location = new System.Drawing.Point(233, 133);
            this.SpritePanel.Name = "SpritePanel";
            this.SpritePanel.Size = new System.Drawing.Size(96, 65);
            this.SpritePanel.TabIndex = 27;
            // 
            // SortNoneButton
            // 
            this.SortNoneButton.AutoSize = true;
            this.SortNoneButton.Checked = true;
            this.SortNoneButton.Location = new System.Drawing.Point(4, 18);
            this.SortNoneButton.Name = "SortNoneButton";
            this.SortNoneButton.Size = new System.Drawing.Size(61, 17);
            this.SortNoneButton.TabIndex = 28;
            this.SortNoneButton.TabStop = true;
            this.SortNoneButton.Tag = "0";
            this.SortNoneButton.Text = "No Sort";
            this.SortNoneButton.UseVisualStyleBackColor = true;
            this.SortNoneButton.CheckedChanged += new System.EventHandler(this.SortButton_CheckedChanged);
            // 
            // SortAZButton
            // 
            this.SortAZButton.AutoSize = true;
            this.SortAZButton.Location = new System.Drawing.Point(4, 38);
            this.SortAZButton.Name = "SortAZButton";
            this.SortAZButton.Size = new System.Drawing.Size(80, 17);
            this.SortAZButton.TabIndex = 28;
            this.SortAZButton.Tag = "1";
            this.SortAZButton.Text = "Big to Small";
            this.SortAZButton.UseVisualStyleBackColor = true;
            this.SortAZButton.CheckedChanged += new System.EventHandler(this.SortButton_CheckedChanged);
            // 
            // SortZAButton
            // 
            this.SortZAButton.AutoSize = true;
            this.SortZAButton.Location = new System.Drawing.Point(4, 61);
            this.SortZAButton.Name = "SortZAButton";
            this.SortZAButton.Size = new System.Drawing.Size(80, 17);
            this.SortZAButton.TabIndex = 28;
            this.SortZAButton.Tag = "2";
            this.SortZAButton.Text = "Small to Big";
            this.SortZAButton.UseVisualStyleBackColor = true;
            this.SortZAButton.CheckedChanged += new System.EventHandler(this.SortButton_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.offYText);
            this.panel1.Controls.Add(this.offXText);
            this.panel1.Controls.Add(this.offseter);
            this.panel1.Location = new System.Drawing.Point(7, 133);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(133, 90);
            this.panel1.TabIndex = 29;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(26, 1);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(85, 12);
            this.label5.TabIndex = 29;
            this.label5.Text = "Shadow Placement";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.SortNoneButton);
            this.panel2.Controls.Add(this.SortZAButton);
            this.panel2.Controls.Add(this.SortAZButton);
            this.panel2.Location = new System.Drawing.Point(141, 133);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(87, 90);
            this.panel2.TabIndex = 30;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(18, 2);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(47, 12);
            this.label4.TabIndex = 29;
            this.label4.Text = "Sort Order";
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(334, 382);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.SpritePanel);
            this.Controls.Add(this.rotrangeText);
            this.Controls.Add(this.rotcenterText);
            this.Controls.Add(this.shadowlevelText);
            this.Controls.Add(this.shrinkmaxText);
            this.Controls.Add(this.scaleText);
            this.Controls.Add(this.fillcountText);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.Randomizer);
            this.Controls.Add(this.fileButton);
            this.Controls.Add(this.constrainBox);
            this.Controls.Add(this.shadowBox);
            this.Controls.Add(this.shadowlevelLabel);
            this.Controls.Add(this.rotrangeLabel);
            this.Controls.Add(this.rotcenterLabel);
            this.Controls.Add(this.rotrangeBar);
            this.Controls.Add(this.shadowlevelBar);
            this.Controls.Add(this.rotcenterBar);
            this.Controls.Add(this.shrinkmaxLabel);
            this.Controls.Add(this.scaleLabel);
            this.Controls.Add(this.shrinkmaxBar);
            this.Controls.Add(this.scaleBar);
            this.Controls.Add(this.fillcountLabel);
            this.Controls.Add(this.fillcountBar);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.panel2);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximumSize = new System.Drawing.Size(340, 410);
            this.MinimumSize = new System.Drawing.Size(340, 410);
            this.Name = "EffectPluginConfigDialog";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.fillcountBar, 0);
            this.Controls.SetChildIndex(this.fillcountLabel, 0);
            this.Controls.SetChildIndex(this.scaleBar, 0);
            this.Controls.SetChildIndex(this.shrinkmaxBar, 0);
            this.Controls.SetChildIndex(this.scaleLabel, 0);
            this.Controls.SetChildIndex(this.shrinkmaxLabel, 0);
            this.Controls.SetChildIndex(this.rotcenterBar, 0);
            this.Controls.SetChildIndex(this.shadowlevelBar, 0);
            this.Controls.SetChildIndex(this.rotrangeBar, 0);
            this.Controls.SetChildIndex(this.rotcenterLabel, 0);
            this.Controls.SetChildIndex(this.rotrangeLabel, 0);
            this.Controls.SetChildIndex(this.shadowlevelLabel, 0);
            this.Controls.SetChildIndex(this.shadowBox, 0);
            this.Controls.SetChildIndex(this.constrainBox, 0);
            this.Controls.SetChildIndex(this.fileButton, 0);
            this.Controls.SetChildIndex(this.Randomizer, 0);
            this.Controls.SetChildIndex(this.progressBar1, 0);
            this.Controls.SetChildIndex(this.fillcountText, 0);
            this.Controls.SetChildIndex(this.scaleText, 0);
            this.Controls.SetChildIndex(this.shrinkmaxText, 0);
            this.Controls.SetChildIndex(this.shadowlevelText, 0);
            this.Controls.SetChildIndex(this.rotcenterText, 0);
            this.Controls.SetChildIndex(this.rotrangeText, 0);
            this.Controls.SetChildIndex(this.SpritePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.SpriteX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpriteY)).EndInit();
            this.SpritePanel.ResumeLayout(false);
            this.SpritePanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        //OK Button
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // When the user clicks OK... three things need to happen.
            // 1. Finish any token updates so the user sees the latest.
            FinishTokenUpdate();

            // 2. Accept the result only when an image was chosen.
            if (CBoardName != string.Empty)
                DialogResult = DialogResult.OK;

            // 3. Close the dialog.
            Close();
        }

        //Cancel Button
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // When the user cancels, all we need to do is close... PDN knows to
            // then use the original effect token rather than what we have here.
            Close();
        }

        //Dialog Load Event
        private void EffectPluginConfigDialog_Load(object sender, System.EventArgs e)
        {
            // Builds the title from the effect name and this assembly's major, minor and build
            // numbers, so version 1.2.3 shows as " ver. 1.2.3".
            Version version =
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = EffectPlugin.StaticName + " ver. " + version.Major + "." + version.Minor + "." + version.Build;
        }

        //Get PNG Image path
        public void GetImageFromFile()
        {
            // Lets the user pick one PNG, starting in the Documents folder.
            OpenFileDialog OpenFile = new OpenFileDialog();
            string pathfile = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            OpenFile.InitialDirectory = pathfile;

            OpenFile.Filter = "PNG file (*.png)|*.png";
            OpenFile.FilterIndex = 1;
            OpenFile.RestoreDirectory = false;

            // Cleared first, so a cancelled pick leaves GetImage false and keeps the earlier
            // CBoardName. Only an accepted pick sets both and pushes the token.
            GetImage = false;
            if (OpenFile.ShowDialog() == DialogResult.OK)
            {
                GetImage = true;
                CBoardName = OpenFile.FileName;
                FinishTokenUpdate();
            }
        }

        /// <summary>
        /// Draws the shadow offset as crosshairs on the 66-pixel panel. Each component in -1..1
        /// maps to pixel 32*s+32, so 0 lands at 32 and -0.5 at 16. Red marks Y and blue marks X.
        /// </summary>
        private void offsetter_Paint(object sender, PaintEventArgs e)
        {
            using (Pen thepen = new Pen(Color.Red))
            {
                thepen.Width = 2F;
                Point start = new Point(0, (int)(32F * shift.Y) + 32);
                Point end = new Point(65, (int)(32F * shift.Y) + 32);
                e.Graphics.DrawLine(thepen, start, end);
                start = new Point((int)(32F * shift.X) + 32, 0);
                end = new Point((int)(32F * shift.X) + 32, 65);
                thepen.Color = Color.Blue;
                e.Graphics.DrawLine(thepen, start, end);
            }
        }

        private void offsetter_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a left-button drag moves the offset. A pixel maps back by p/32-1, so x=48 gives
            // 0.5. The result is then clamped to -1..1, so dragging outside the panel stops at the
            // edge.
            if (e.Button == MouseButtons.Left)
            {
                shift.X = (e.X / 32F) - 1;
                shift.X = shift.X < -1 ? -1 : shift.X > 1 ? 1 : shift.X;
                shift.Y = (e.Y / 32F) - 1;
                shift.Y = shift.Y < -1 ? -1 : shift.Y > 1 ? 1 : shift.Y;
                offseter.Refresh();
                offXText.Text = shift.X.ToString();
                offYText.Text = shift.Y.ToString();
                // ShadowPos, not shift, is the value InitTokenFromDialog sends, so it is refreshed
                // after every edit.
                ShadowPos = new PointF(shift.X, shift.Y);
                if (bypass)
                    return;
                FinishTokenUpdate();
            }
        }

        /// <summary>
        /// Prints the field rather than the bar value. WinForms raises Scroll before it changes
        /// Value, so on a user scroll the field already holds the new number here.
        /// </summary>
        private void shrinkmaxBar_ValueChanged(object sender, EventArgs e)
        {
            shrinkmaxText.Text = ShrinkMax.ToString();
        }

        private void shrinkmaxBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Bar units are thousandths, so 2500 gives a ShrinkMax of 2.5.
            ShrinkMax = e.NewValue / 1000.0;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void scaleBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The bar's 100..1000 range gives a scale of 0.1 to 1, so 500 gives 0.5.
            Scaler = e.NewValue / 1000.0;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void scaleBar_ValueChanged(object sender, EventArgs e)
        {
            scaleText.Text = Scaler.ToString();
        }

        private void fillcountBar_ValueChanged(object sender, EventArgs e)
        {
            fillcountText.Text = FillCount.ToString();
        }

        private void fillcountBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Fill count takes the bar value unscaled, from 1 to 5000.
            FillCount = e.NewValue;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Ignored while bypass is up, so no file dialog can open during loading.
        /// </summary>
        private void fileButton_Click(object sender, EventArgs e)
        {
            if (bypass)
                return;
            GetImageFromFile();
        }

        private void constrainBox_CheckedChanged(object sender, EventArgs e)
        {
            if (bypass)
                return;
            Constrain = constrainBox.Checked;
            FinishTokenUpdate();
        }

        private void shadowBox_CheckedChanged(object sender, EventArgs e)
        {
            if (bypass)
                return;
            Shadow = shadowBox.Checked;
            FinishTokenUpdate();
        }

        private void shadowlevelBar_ValueChanged(object sender, EventArgs e)
        {
            shadowlevelText.Text = ShadowLevel.ToString();
        }

        private void shadowlevelBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Thousandths again: 300 gives a shadow level of 0.3.
            ShadowLevel = e.NewValue / 1000.0;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void rotcenterBar_ValueChanged(object sender, EventArgs e)
        {
            rotcenterText.Text = RotCenter.ToString();
        }

        private void rotcenterBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The bar's 0..2000 range gives a rotation center of 0 to 2.
            RotCenter = e.NewValue / 1000.0;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void rotrangeBar_ValueChanged(object sender, EventArgs e)
        {
            rotrangeText.Text = RotRange.ToString();
        }

        private void rotrangeBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The only bar that goes negative: -1500 gives -1.5, and the full range is -2 to 2.
            RotRange = e.NewValue / 1000.0;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void Sprites_ValueChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole layout from both boxes, each 1 to 8, so 4 wide and 2 high gives
            // Size(4, 2).
            Sprite = new Size((int)SpriteX.Value, (int)SpriteY.Value);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void Randomizer_Click(object sender, EventArgs e)
        {
            if (bypass)
                return;
            // ReSeed is a byte, so under default unchecked arithmetic 255 wraps to 0. Any change
            // in its value is what a shuffle sends.
            ReSeed++;
            FinishTokenUpdate();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Reads the shared progress value as a percentage for the bar. At 100 or more the bar
            // is hidden and reset, and the timer stops until the next token push.
            int I = (int)passClass.ThreadID;

            progressBar1.Value = I;
            Application.DoEvents();
            if (I >= 100)
            {
                progressBar1.Visible = false;
                progressBar1.Value = 0;
                timer1.Enabled = false;
            }
            // When the shared flag reports an oversized fill image, the sprite panel turns red. A
            // message box appears only for a 1x1 layout, since a larger layout already suggests a
            // sprite sheet. The flag is cleared so the message shows once per report, and a later
            // tick without an error restores the pale yellow.
            if (passClass.SizeError == true)
            {
                if (Sprite.Height == 1 && Sprite.Width == 1)
                    MessageBox.Show("Fill Image is Larger than Target. If Fill Image is a Spritesheet adjust Layout", "Fill Image Too Large!!");
                SpritePanel.BackColor = Color.Red;
                passClass.SizeError = false;
            }
            else
                SpritePanel.BackColor = Color.FromArgb(255, 255, 220);
        }

        private void SortButton_CheckedChanged(object sender, EventArgs e)
        {
            // Switching options raises this for both the button losing the check and the one
            // gaining it. Only the checked one sets Sort from its Tag, for example "2" gives 2,
            // but both calls reach FinishTokenUpdate.
            RadioButton TheButton = (RadioButton)sender;
            if (TheButton.Checked)
                Sort = Convert.ToInt32(TheButton.Tag);

            if (bypass)
                return;
            FinishTokenUpdate();
        }

        //Checks textbox for what Keys are being typed
        private void Generic_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox text = (TextBox)sender;
            // Blocks every typed character except control keys, digits, '.' and '-'. A '-' or '.'
            // is also refused when the box already contains one, so "1.2" will not take a second
            // dot.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) &&
                (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                e.Handled = true;
            }
            // only allow one '-' in Text
            if ((e.KeyChar == '-') && (text.Text.IndexOf('-') > -1))
            {
                e.Handled = true;
            }

                // only allow one '.' in Text
            if ((e.KeyChar == '.') && (text.Text.IndexOf('.') > -1))
            {
                e.Handled = true;
            }
        }

        private void General_Leave(object sender, EventArgs e)
        {
            TextBox text = (TextBox)sender;
            // Commits a box's text when focus leaves it, picking the parser by the control's Name.
            // A box with an unlisted name is ignored.
            switch (text.Name)
            {
                case "fillcountText":
                    fillcountText_TextChanged(text);
                    return;
                case "offXText":
                    offXText_TextChanged(text);
                    return;
                case "offYText":
                    offYText_TextChanged(text);
                    return;
                case "shadowlevelText":
                    shadowlevelText_TextChanged(text);
                    return;
                case "scaleText":
                    scaleText_TextChanged(text);
                    return;
                case "shrinkmaxText":
                    shrinkmaxText_TextChanged(text);
                    return;
                case "rotcenterText":
                    rotcenterText_TextChanged(text);
                    return;
                case "rotrangeText":
                    rotrangeText_TextChanged(text);
                    return;
            }
        }

        private void Generic_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox text = (TextBox)sender;
            // Enter commits the same way as leaving the box. The key is then marked handled and
            // suppressed, so it never reaches KeyPress or the text box.
            if (e.KeyCode == Keys.Return)
            {
                switch (text.Name)
                {
                    case "fillcountText":
                        fillcountText_TextChanged(text);
                        break;
                    case "offXText":
                        offXText_TextChanged(text);
                        break;
                    case "offYText":
                        offYText_TextChanged(text);
                        break;
                    case "shadowlevelText":
                        shadowlevelText_TextChanged(text);
                        break;
                    case "scaleText":
                        scaleText_TextChanged(text);
                        break;
                    case "shrinkmaxText":
                        shrinkmaxText_TextChanged(text);
                        break;
                    case "rotcenterText":
                        rotcenterText_TextChanged(text);
                        break;
                    case "rotrangeText":
                        rotrangeText_TextChanged(text);
                        break;
                }

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Called directly with the text box, not by an event. Text that fails to parse becomes 1,
        /// and the value is clamped to the bar's 1..5000, so "7000" becomes 5000 and the box is
        /// corrected to match.
        /// </summary>
        private void fillcountText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            int FC;
            try
            {
                FC = Convert.ToInt32(text.Text);
            }
            catch
            {
                FC = 1;
                text.Text = "1";
            }
            if (FC > 5000)
            {
                FC = 5000;
                text.Text = "5000";
            }
            if (FC < 1)
            {
                FC = 1;
                text.Text = "1";
            }
            FillCount = FC;
            fillcountBar.Value = FC;
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Unparsable text becomes 0, and the value is clamped to -1..1 so it stays inside the
        /// panel's drawn range. The result updates shift, ShadowPos and the crosshairs together.
        /// </summary>
        private void offXText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 0;
                text.Text = "0";
            }
            if (S > 1)
            {
                S = 1;
                text.Text = "1";
            }
            if (S < -1)
            {
                S = -1;
                text.Text = "-1";
            }
            shift.X = (float)S;
            ShadowPos = new PointF(shift.X, shift.Y);
            offseter.Refresh();
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Same as the X box, but for the vertical component.
        /// </summary>
        private void offYText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 0;
                text.Text = "0";
            }
            if (S > 1)
            {
                S = 1;
                text.Text = "1";
            }
            if (S < -1)
            {
                S = -1;
                text.Text = "-1";
            }
            shift.Y = (float)S;
            ShadowPos = new PointF(shift.X, shift.Y);
            offseter.Refresh();
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Clamped to 0..1 so that times 1000 it fits the bar's 0..1000 range; "0.45" gives bar
        /// value 450.
        /// </summary>
        private void shadowlevelText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 0;
                text.Text = "0";
            }
            if (S > 1)
            {
                S = 1;
                text.Text = "1";
            }
            if (S < 0)
            {
                S = 0;
                text.Text = "0";
            }
            ShadowLevel = S;
            shadowlevelBar.Value = (int)(S * 1000);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Unparsable text falls back to 1. The floor is 0.1 to match the bar's Minimum of 100, so
        /// "0.05" becomes 0.1 and the box shows ".1".
        /// </summary>
        private void scaleText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 1;
                text.Text = "1";
            }
            if (S > 1)
            {
                S = 1;
                text.Text = "1";
            }
            if (S < .1)
            {
                S = .1;
                text.Text = ".1";
            }
            Scaler = S;
            scaleBar.Value = (int)(S * 1000);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Clamped to 0..10, the bar's 0..10000 divided by 1000; "12" becomes 10.
        /// </summary>
        private void shrinkmaxText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 0;
                text.Text = "0";
            }
            if (S < 0)
            {
                S = 0;
                text.Text = "0";
            }
            if (S > 10)
            {
                S = 10;
                text.Text = "10";
            }
            ShrinkMax = S;
            shrinkmaxBar.Value = (int)(S * 1000);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        /// <summary>
        /// Clamped to 0..2, matching the bar's 0..2000.
        /// </summary>
        private void rotcenterText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            try
            {
                S = Convert.ToDouble(text.Text);
            }
            catch
            {
                S = 0;
                text.Text = "0";
            }
            if (S < 0)
            {
                S = 0;
                text.Text = "0";
            }
            if (S > 2)
            {
                S = 2;
                text.Text = "2";
            }
            RotCenter = S;
            rotcenterBar.Value = (int)(S * 1000);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        private void rotrangeText_TextChanged(Object sender)
        {
            TextBox text = (TextBox)sender;
            double S;
            // When the text fails to parse, it is retried with a '0' appended. This lets a lone
            // "-" or "." read as 0 while the box keeps what was typed; only text that still fails
            // is reset to "0".
            if (!double.TryParse(text.Text, out S))
            {
                if (!double.TryParse(text.Text + '0', out S))
                {
                    S = 0;
                    text.Text = "0";
                }
            }
            // Clamped to -2..2 so that times 1000 it fits the bar's -2000..2000.
            if (S < -2)
            {
                S = -2;
                text.Text = "-2";
            }
            if (S > 2)
            {
                S = 2;
                text.Text = "2";
            }
            RotRange = S;
            rotrangeBar.Value = (int)(S * 1000);
            if (bypass)
                return;
            FinishTokenUpdate();
        }

        #region UserCode

        #region declarations

        private IContainer components;
        private HScrollBar shrinkmaxBar;
        private Label shrinkmaxLabel;
        private TextBox fillcountText;
        private TextBox scaleText;
        private TextBox shrinkmaxText;
        private TextBox shadowlevelText;
        private TextBox rotcenterText;
        private TextBox rotrangeText;
        private TextBox offXText;
        private TextBox offYText;
        private NumericUpDown SpriteX;
        private NumericUpDown SpriteY;
        private Label label1;
        private Label label2;
        private Label label3;
        private RadioButton SortNoneButton;
        private RadioButton SortAZButton;
        private RadioButton SortZAButton;

        #endregion

    #region My code

        #region Declarations

        /// <summary>
        /// The current settings. Handlers write these fields and InitTokenFromDialog copies them
        /// into the token, so they, not the controls, are what the effect receives.
        /// </summary>
        int FillCount = 300;
        double Scaler = 1;
        PointF ShadowPos = new PointF(0, 0);
        double ShadowLevel = .3;
        double RotRange = 2;
        /// <summary>
        /// An empty CBoardName means no image has been chosen, and OK then leaves DialogResult
        /// unset.
        /// </summary>
        string CBoardName = string.Empty;
        Size Sprite = new Size(1, 1);
        /// <summary>
        /// Each component is kept within -1..1 by the mouse and text handlers.
        /// </summary>
        PointF shift = new PointF(0, 0);
        /// <summary>
        /// Starts true, so events raised while InitializeComponent sets initial values store fields
        /// without pushing a token.
        /// </summary>
        bool bypass = true;
        System.Windows.Forms.Panel offseter;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// 0 means no sort, 1 big to small and 2 small to big, taken from the radio buttons' Tags.
        /// </summary>
        int Sort = 0;
        private Panel SpritePanel;
        private Panel panel1;
        private Panel panel2;
        private Label label4;
        private Label label5;
        private ProgressBar progressBar1;
        private System.Windows.Forms.Timer timer1;
        private HScrollBar fillcountBar;
        private Label fillcountLabel;
        private Label scaleLabel;
        private HScrollBar scaleBar;
        private CheckBox shadowBox;
        private HScrollBar rotcenterBar;
        private Label rotcenterLabel;
        private HScrollBar shadowlevelBar;
        private Label shadowlevelLabel;
        private HScrollBar rotrangeBar;
        private Label rotrangeLabel;
        private CheckBox constrainBox;
        private Button fileButton;
        private Button Randomizer;

        double ShrinkMax;
        /// <summary>
        /// Changed only by the Randomize button and restored from the token; its value is what the
        /// token carries as ReSeed.
        /// </summary>
        byte ReSeed;
        bool GetImage = false;
        bool Shadow = false;
        double RotCenter;
        bool Constrain = false;

        #endregion

        #endregion

        #endregion

    }
}
