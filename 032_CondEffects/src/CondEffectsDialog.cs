/*
 * Configures the conditional colour effect in a Paint.NET effect dialog that edits a
 * CondEffectsToken. The token holds six adjustment choices, a "use conditions" switch, and colour
 * ranges in either HSV or RGB mode. Each range appears twice: as a two-nub ColorBar and as a pair
 * of From/To NumericUpDown boxes. Bar handlers copy into the boxes and call FinishTokenUpdate; box
 * handlers only copy back to the bar. InitDialogFromToken loads controls from the token and
 * InitTokenFromDialog reads them back, with the shared mode string and IsCondVisible flag deciding
 * which box shows and how large the form is.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CondEffects
{
    public class CondEffectsDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        /// <summary>
        /// Holds "HSV" or "RGB", set by CondMode_SelectedIndexChanged or copied from the token, and
        /// written back into the token. It is null until one of those runs.
        /// </summary>
        string mode;

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox HSVCondBox;
        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.Button btncond;
        private System.Windows.Forms.ComboBox adj1;
        private System.Windows.Forms.ComboBox adj3;
        private System.Windows.Forms.ComboBox adj2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox adj5;
        private System.Windows.Forms.ComboBox adj6;
        private System.Windows.Forms.ComboBox adj4;
        private CondEffect.ColorBar hueCond;
        private CondEffect.ColorBar value;
        private System.Windows.Forms.NumericUpDown hueTo;
        private System.Windows.Forms.NumericUpDown hueFrom;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown valTo;
        private System.Windows.Forms.NumericUpDown valFrom;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown satTo;
        private System.Windows.Forms.NumericUpDown satFrom;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private CondEffect.ColorBar saturation;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox CondMode;
        private System.Windows.Forms.GroupBox RGBCondBox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown greenTo;
        private System.Windows.Forms.NumericUpDown greenFrom;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private CondEffect.ColorBar green;
        private System.Windows.Forms.NumericUpDown blueTo;
        private System.Windows.Forms.NumericUpDown blueFrom;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private CondEffect.ColorBar blue;
        private System.Windows.Forms.NumericUpDown redTo;
        private System.Windows.Forms.NumericUpDown redFrom;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private CondEffect.ColorBar red;
        private System.Windows.Forms.CheckBox useCond;

        /// <summary>
        /// Remembers whether btncond collapsed the conditions panel. It is kept apart from useCond
        /// so that re-checking useCond restores the user's last panel choice.
        /// </summary>
        private bool IsCondVisible = true;

        public CondEffectsDialog()
            : base()
        {
            InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            // A fresh token with its own defaults is created here; the dialog's controls then show
            // whatever InitDialogFromToken copies from it.
            theEffectToken = new CondEffectsToken();
        }

        protected override void InitTokenFromDialog()
        {
            // Reads the NumericUpDown boxes rather than the bars, so the token is only correct
            // while the handlers below keep both views in step. HSV bounds are stored as double
            // and RGB bounds as int.
            CondEffectsToken token = (CondEffectsToken)EffectToken;
            //HSV
            token.LHueRange = (double)hueFrom.Value;
            token.LSatRange = (double)satFrom.Value;

            token.UHueRange = (double)hueTo.Value;
            token.USatRange = (double)satTo.Value;

            token.LValueRange = (double)valFrom.Value;
            token.UValueRange = (double)valTo.Value;

            //RGB
            token.LRed = (int)redFrom.Value;
            token.URed = (int)redTo.Value;

            token.LGreen = (int)greenFrom.Value;
            token.UGreen = (int)greenTo.Value;

            token.LBlue = (int)blueFrom.Value;
            token.UBlue = (int)blueTo.Value;

            token.mode = mode;

            token.UseCond = useCond.Checked;

            // Adjustments are stored by their display text, not their index. Renaming a list entry
            // changes the string the token carries.
            token.adj1 = adj1.Text;
            token.adj2 = adj2.Text;
            token.adj3 = adj3.Text;
            token.adj4 = adj4.Text;
            token.adj5 = adj5.Text;
            token.adj6 = adj6.Text;
        }

        protected override void InitDialogFromToken(PaintDotNet.Effects.EffectConfigToken effectToken)
        {
            // Only the bars are set here. The boxes that InitTokenFromDialog reads get their
            // values through the bars' ValueChanged handlers.
            CondEffectsToken token = (CondEffectsToken)effectToken;
            //HSV
            hueCond.ValueFrom = (int)token.LHueRange;
            hueCond.ValueTo = (int)token.UHueRange;
            saturation.ValueFrom = (int)token.LSatRange;
            saturation.ValueTo = (int)token.USatRange;
            value.ValueFrom = (int)token.LValueRange;
            value.ValueTo = (int)token.UValueRange;

            //RGB
            red.ValueFrom = token.LRed;
            red.ValueTo = token.URed;
            green.ValueFrom = token.LGreen;
            green.ValueTo = token.UGreen;
            blue.ValueFrom = token.LBlue;
            blue.ValueTo = token.UBlue;

            mode = token.mode;
            // Any mode other than exactly "HSV", including null, selects index 1 (RGB). Setting
            // SelectedIndex fires CondMode_SelectedIndexChanged, which sets mode again and shows
            // the matching box.
            if (mode == "HSV")
            {
                CondMode.SelectedIndex = 0;
            }else
            {
                CondMode.SelectedIndex = 1;
            }

            useCond.Checked = token.UseCond;

            // On a DropDownList combo, assigning Text selects the item with that text.
            adj1.Text = token.adj1;
            adj2.Text = token.adj2;
            adj3.Text = token.adj3;
            adj4.Text = token.adj4;
            adj5.Text = token.adj5;
            adj6.Text = token.adj6;

        }

        /// <summary>
        /// Builds and places every control. HSVCondBox and RGBCondBox share the location (228, 64)
        /// and the size 227x310, so they stack. The limits match between bars and boxes: hue 0–360,
        /// saturation and value 0–100 (the NumericUpDown default maximum), and RGB 0–255. This
        /// keeps bar-to-box copies in range, because NumericUpDown throws on a value outside
        /// Minimum..Maximum.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CondEffectsDialog));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.HSVCondBox = new System.Windows.Forms.GroupBox();
            this.RGBCondBox = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.greenTo = new System.Windows.Forms.NumericUpDown();
            this.greenFrom = new System.Windows.Forms.NumericUpDown();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.green = new CondEffect.ColorBar();
            this.blueTo = new System.Windows.Forms.NumericUpDown();
            this.blueFrom = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.blue = new CondEffect.ColorBar();
            this.redTo = new System.Windows.Forms.NumericUpDown();
            this.redFrom = new System.Windows.Forms.NumericUpDown();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.red = new CondEffect.ColorBar();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.satTo = new System.Windows.Forms.NumericUpDown();
            this.satFrom = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.saturation = new CondEffect.ColorBar();
            this.valTo = new System.Windows.Forms.NumericUpDown();
            this.valFrom = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.value = new CondEffect.ColorBar();
            this.hueTo = new System.Windows.Forms.NumericUpDown();
            this.hueFrom = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.hueCond = new CondEffect.ColorBar();
            this.HelpBtn = new System.Windows.Forms.Button();
            this.btncond = new System.Windows.Forms.Button();
            this.adj1 = new System.Windows.Forms.ComboBox();
            this.adj3 = new System.Windows.Forms.ComboBox();
            this.adj2 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.useCond = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.adj5 = new System.Windows.Forms.ComboBox();
            this.adj6 = new System.Windows.Forms.ComboBox();
            this.adj4 = new System.Windows.Forms.ComboBox();
            this.CondMode = new System.Windows.Forms.ComboBox();
            this.HSVCondBox.SuspendLayout();
            this.RGBCondBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.greenTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.greenFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.redTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.redFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.satTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.satFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.valTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.valFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hueTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hueFrom)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(292, 382);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(380, 382);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // HSVCondBox
            // 
            this.HSVCondBox.Controls.Add(this.label15);
            this.HSVCondBox.Controls.Add(this.label14);
            this.HSVCondBox.Controls.Add(this.label13);
            this.HSVCondBox.Controls.Add(this.satTo);
            this.HSVCondBox.Controls.Add(this.satFrom);
            this.HSVCondBox.Controls.Add(this.label11);
            this.HSVCondBox.Controls.Add(this.label12);
            this.HSVCondBox.Controls.Add(this.saturation);
            this.HSVCondBox.Controls.Add(this.valTo);
            this.HSVCondBox.Controls.Add(this.valFrom);
            this.HSVCondBox.Controls.Add(this.label9);
            this.HSVCondBox.Controls.Add(this.label10);
            this.HSVCondBox.Controls.Add(this.value);
            this.HSVCondBox.Controls.Add(this.hueTo);
            this.HSVCondBox.Controls.Add(this.hueFrom);
            this.HSVCondBox.Controls.Add(this.label8);
            this.HSVCondBox.Controls.Add(this.label1);
            this.HSVCondBox.Controls.Add(this.hueCond);
            this.HSVCondBox.Location = new System.Drawing.Point(228, 64);
            this.HSVCondBox.Name = "HSVCondBox";
            this.HSVCondBox.Size = new System.Drawing.Size(227, 310);
            this.HSVCondBox.TabIndex = 1;
            this.HSVCondBox.TabStop = false;
            this.HSVCondBox.Text = "Conditions";
            // 
            // RGBCondBox
            // 
            this.RGBCondBox.Controls.Add(this.label16);
            this.RGBCondBox.Controls.Add(this.label17);
            this.RGBCondBox.Controls.Add(this.label18);
            this.RGBCondBox.Controls.Add(this.greenTo);
            this.RGBCondBox.Controls.Add(this.greenFrom);
            this.RGBCondBox.Controls.Add(this.label19);
            this.RGBCondBox.Controls.Add(this.label20);
            this.RGBCondBox.Controls.Add(this.green);
            this.RGBCondBox.Controls.Add(this.blueTo);
            this.RGBCondBox.Controls.Add(this.blueFrom);
            this.RGBCondBox.Controls.Add(this.label21);
            this.RGBCondBox.Controls.Add(this.label22);
            this.RGBCondBox.Controls.Add(this.blue);
            this.RGBCondBox.Controls.Add(this.redTo);
            this.RGBCondBox.Controls.Add(this.redFrom);
            this.RGBCondBox.Controls.Add(this.label23);
            this.RGBCondBox.Controls.Add(this.label24);
            this.RGBCondBox.Controls.Add(this.red);
            this.RGBCondBox.Location = new System.Drawing.Point(228, 64);
            this.RGBCondBox.Name = "RGBCondBox";
            this.RGBCondBox.Size = new System.Drawing.Size(227, 310);
            this.RGBCondBox.TabIndex = 41;
            this.RGBCondBox.TabStop = false;
            this.RGBCondBox.Text = "Conditions";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(9, 207);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(28, 13);
            this.label16.TabIndex = 40;
            this.label16.Text = "Blue";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 110);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(36, 13);
            this.label17.TabIndex = 39;
            this.label17.Text = "Green";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(6, 16);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(27, 13);
            this.label18.TabIndex = 38;
            this.label18.Text = "Red";
            // 
            // greenTo
            // 
            this.greenTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.greenTo.Location = new System.Drawing.Point(180, 184);
            this.greenTo.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.greenTo.Name = "greenTo";
            this.greenTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.greenTo.Size = new System.Drawing.Size(41, 20);
            this.greenTo.TabIndex = 37;
            this.greenTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.greenTo.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.greenTo.ValueChanged += new System.EventHandler(this.greenTo_ValueChanged);
            this.greenTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // greenFrom
            // 
            this.greenFrom.Location = new System.Drawing.Point(9, 128);
            this.greenFrom.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.greenFrom.Name = "greenFrom";
            this.greenFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.greenFrom.Size = new System.Drawing.Size(41, 20);
            this.greenFrom.TabIndex = 36;
            this.greenFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.greenFrom.ValueChanged += new System.EventHandler(this.greenFrom_ValueChanged);
            this.greenFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label19.Location = new System.Drawing.Point(9, 184);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(212, 23);
            this.label19.TabIndex = 35;
            this.label19.Text = "To";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label20.Location = new System.Drawing.Point(9, 135);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(212, 13);
            this.label20.TabIndex = 34;
            this.label20.Text = "From";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // green
            // 
            this.green.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.green.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Lime};
            this.green.DrawFarNub = true;
            this.green.DrawNearNub = true;
            this.green.Location = new System.Drawing.Point(6, 151);
            this.green.MaxColor = System.Drawing.Color.White;
            this.green.MaximumValue = 255;
            this.green.MinColor = System.Drawing.Color.Black;
            this.green.Name = "green";
            this.green.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.green.Size = new System.Drawing.Size(215, 30);
            this.green.TabIndex = 33;
            this.green.ValueFrom = 0;
            this.green.ValueTo = 255;
            this.green.ValueChanged += new PaintDotNet.IndexEventHandler(this.green_ValueChanged);
            // 
            // blueTo
            // 
            this.blueTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.blueTo.Location = new System.Drawing.Point(180, 279);
            this.blueTo.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.blueTo.Name = "blueTo";
            this.blueTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.blueTo.Size = new System.Drawing.Size(41, 20);
            this.blueTo.TabIndex = 32;
            this.blueTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.blueTo.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.blueTo.ValueChanged += new System.EventHandler(this.blueTo_ValueChanged);
            this.blueTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // blueFrom
            // 
            this.blueFrom.Location = new System.Drawing.Point(9, 223);
            this.blueFrom.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.blueFrom.Name = "blueFrom";
            this.blueFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.blueFrom.Size = new System.Drawing.Size(41, 20);
            this.blueFrom.TabIndex = 31;
            this.blueFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.blueFrom.ValueChanged += new System.EventHandler(this.blueFrom_ValueChanged);
            this.blueFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label21
            // 
            this.label21.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label21.Location = new System.Drawing.Point(9, 279);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(212, 23);
            this.label21.TabIndex = 30;
            this.label21.Text = "To";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label22
            // 
            this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label22.Location = new System.Drawing.Point(9, 230);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(212, 13);
            this.label22.TabIndex = 29;
            this.label22.Text = "From";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // blue
            // 
            this.blue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.blue.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue};
            this.blue.DrawFarNub = true;
            this.blue.DrawNearNub = true;
            this.blue.Location = new System.Drawing.Point(6, 246);
            this.blue.MaxColor = System.Drawing.Color.White;
            this.blue.MaximumValue = 255;
            this.blue.MinColor = System.Drawing.Color.Black;
            this.blue.Name = "blue";
            this.blue.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.blue.Size = new System.Drawing.Size(215, 30);
            this.blue.TabIndex = 28;
            this.blue.ValueFrom = 0;
            this.blue.ValueTo = 255;
            this.blue.ValueChanged += new PaintDotNet.IndexEventHandler(this.blue_ValueChanged);
            // 
            // redTo
            // 
            this.redTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.redTo.Location = new System.Drawing.Point(180, 87);
            this.redTo.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.redTo.Name = "redTo";
            this.redTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.redTo.Size = new System.Drawing.Size(41, 20);
            this.redTo.TabIndex = 27;
            this.redTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.redTo.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.redTo.ValueChanged += new System.EventHandler(this.redTo_ValueChanged);
            this.redTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // redFrom
            // 
            this.redFrom.Location = new System.Drawing.Point(9, 31);
            this.redFrom.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.redFrom.Name = "redFrom";
            this.redFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.redFrom.Size = new System.Drawing.Size(41, 20);
            this.redFrom.TabIndex = 26;
            this.redFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.redFrom.ValueChanged += new System.EventHandler(this.redFrom_ValueChanged);
            this.redFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label23
            // 
            this.label23.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label23.Location = new System.Drawing.Point(9, 87);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(212, 23);
            this.label23.TabIndex = 25;
            this.label23.Text = "To";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label24
            // 
            this.label24.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label24.Location = new System.Drawing.Point(9, 38);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(212, 13);
            this.label24.TabIndex = 24;
            this.label24.Text = "From";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // red
            // 
            this.red.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.red.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Red};
            this.red.DrawFarNub = true;
            this.red.DrawNearNub = true;
            this.red.Location = new System.Drawing.Point(6, 54);
            this.red.MaxColor = System.Drawing.Color.Empty;
            this.red.MaximumValue = 255;
            this.red.MinColor = System.Drawing.Color.Empty;
            this.red.Name = "red";
            this.red.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.red.Size = new System.Drawing.Size(215, 30);
            this.red.TabIndex = 23;
            this.red.ValueFrom = 0;
            this.red.ValueTo = 255;
            this.red.ValueChanged += new PaintDotNet.IndexEventHandler(this.red_ValueChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(9, 207);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(34, 13);
            this.label15.TabIndex = 40;
            this.label15.Text = "Value";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(9, 110);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(55, 13);
            this.label14.TabIndex = 39;
            this.label14.Text = "Saturation";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 16);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(27, 13);
            this.label13.TabIndex = 38;
            this.label13.Text = "Hue";
            // 
            // satTo
            // 
            this.satTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.satTo.Location = new System.Drawing.Point(180, 184);
            this.satTo.Name = "satTo";
            this.satTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.satTo.Size = new System.Drawing.Size(41, 20);
            this.satTo.TabIndex = 37;
            this.satTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.satTo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.satTo.ValueChanged += new System.EventHandler(this.satTo_ValueChanged);
            this.satTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // satFrom
            // 
            this.satFrom.Location = new System.Drawing.Point(9, 128);
            this.satFrom.Name = "satFrom";
            this.satFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.satFrom.Size = new System.Drawing.Size(41, 20);
            this.satFrom.TabIndex = 36;
            this.satFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.satFrom.ValueChanged += new System.EventHandler(this.satFrom_ValueChanged);
            this.satFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.Location = new System.Drawing.Point(6, 184);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(215, 23);
            this.label11.TabIndex = 35;
            this.label11.Text = "To";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.Location = new System.Drawing.Point(9, 135);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(212, 13);
            this.label12.TabIndex = 34;
            this.label12.Text = "From";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // saturation
            // 
            this.saturation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.saturation.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))),
        System.Drawing.Color.Red};
            this.saturation.DrawFarNub = true;
            this.saturation.DrawNearNub = true;
            this.saturation.Location = new System.Drawing.Point(6, 151);
            this.saturation.MaxColor = System.Drawing.Color.White;
            this.saturation.MaximumValue = 100;
            this.saturation.MinColor = System.Drawing.Color.Black;
            this.saturation.Name = "saturation";
            this.saturation.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.saturation.Size = new System.Drawing.Size(215, 30);
            this.saturation.TabIndex = 33;
            this.saturation.ValueFrom = 0;
            this.saturation.ValueTo = 100;
            this.saturation.ValueChanged += new PaintDotNet.IndexEventHandler(this.saturation_ValueChanged);
            // 
            // valTo
            // 
            this.valTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.valTo.Location = new System.Drawing.Point(180, 282);
            this.valTo.Name = "valTo";
            this.valTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.valTo.Size = new System.Drawing.Size(41, 20);
            this.valTo.TabIndex = 32;
            this.valTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.valTo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.valTo.ValueChanged += new System.EventHandler(this.valTo_ValueChanged);
            this.valTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // valFrom
            // 
            this.valFrom.Location = new System.Drawing.Point(9, 223);
            this.valFrom.Name = "valFrom";
            this.valFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.valFrom.Size = new System.Drawing.Size(41, 20);
            this.valFrom.TabIndex = 31;
            this.valFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.valFrom.ValueChanged += new System.EventHandler(this.valFrom_ValueChanged);
            this.valFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.Location = new System.Drawing.Point(6, 279);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(215, 23);
            this.label9.TabIndex = 30;
            this.label9.Text = "To";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.Location = new System.Drawing.Point(9, 230);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(218, 13);
            this.label10.TabIndex = 29;
            this.label10.Text = "From";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // value
            // 
            this.value.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.value.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.White};
            this.value.DrawFarNub = true;
            this.value.DrawNearNub = true;
            this.value.Location = new System.Drawing.Point(6, 246);
            this.value.MaxColor = System.Drawing.Color.White;
            this.value.MaximumValue = 100;
            this.value.MinColor = System.Drawing.Color.Black;
            this.value.Name = "value";
            this.value.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.value.Size = new System.Drawing.Size(215, 30);
            this.value.TabIndex = 28;
            this.value.ValueFrom = 0;
            this.value.ValueTo = 100;
            this.value.ValueChanged += new PaintDotNet.IndexEventHandler(this.value_ValueChanged);
            // 
            // hueTo
            // 
            this.hueTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.hueTo.Location = new System.Drawing.Point(180, 90);
            this.hueTo.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.hueTo.Name = "hueTo";
            this.hueTo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.hueTo.Size = new System.Drawing.Size(41, 20);
            this.hueTo.TabIndex = 27;
            this.hueTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hueTo.Value = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.hueTo.ValueChanged += new System.EventHandler(this.hueTo_ValueChanged);
            this.hueTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // hueFrom
            // 
            this.hueFrom.Location = new System.Drawing.Point(9, 31);
            this.hueFrom.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.hueFrom.Name = "hueFrom";
            this.hueFrom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.hueFrom.Size = new System.Drawing.Size(41, 20);
            this.hueFrom.TabIndex = 26;
            this.hueFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hueFrom.ValueChanged += new System.EventHandler(this.hueFrom_ValueChanged);
            this.hueFrom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nm_KeyUp);
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.Location = new System.Drawing.Point(6, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(215, 23);
            this.label8.TabIndex = 25;
            this.label8.Text = "To";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(9, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(212, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "From";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // hueCond
            // 
            this.hueCond.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.hueCond.CustomGradient = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.Yellow,
        System.Drawing.Color.Lime,
        System.Drawing.Color.Cyan,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Magenta,
        System.Drawing.Color.Red};
            this.hueCond.DrawFarNub = true;
            this.hueCond.DrawNearNub = true;
            this.hueCond.Location = new System.Drawing.Point(6, 54);
            this.hueCond.MaxColor = System.Drawing.Color.Empty;
            this.hueCond.MaximumValue = 360;
            this.hueCond.MinColor = System.Drawing.Color.Empty;
            this.hueCond.Name = "hueCond";
            this.hueCond.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.hueCond.Size = new System.Drawing.Size(215, 30);
            this.hueCond.TabIndex = 23;
            this.hueCond.ValueFrom = 0;
            this.hueCond.ValueTo = 360;
            this.hueCond.ValueChanged += new PaintDotNet.IndexEventHandler(this.hueCond_ValueChanged);
            // 
            // HelpBtn
            // 
            this.HelpBtn.Location = new System.Drawing.Point(228, 8);
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.Size = new System.Drawing.Size(75, 23);
            this.HelpBtn.TabIndex = 8;
            this.HelpBtn.Text = "Quick Help";
            this.HelpBtn.UseVisualStyleBackColor = true;
            this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
            // 
            // btncond
            // 
            this.btncond.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btncond.Location = new System.Drawing.Point(350, 8);
            this.btncond.Name = "btncond";
            this.btncond.Size = new System.Drawing.Size(100, 23);
            this.btncond.TabIndex = 9;
            this.btncond.Text = "Hide conditions";
            this.btncond.UseVisualStyleBackColor = true;
            this.btncond.Click += new System.EventHandler(this.btncond_Click);
            // 
            // adj1
            // 
            this.adj1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj1.FormattingEnabled = true;
            this.adj1.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj1.Location = new System.Drawing.Point(12, 48);
            this.adj1.Name = "adj1";
            this.adj1.Size = new System.Drawing.Size(200, 21);
            this.adj1.TabIndex = 10;
            this.adj1.SelectedIndexChanged += new System.EventHandler(this.adj1_SelectedIndexChanged);
            // 
            // adj3
            // 
            this.adj3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj3.FormattingEnabled = true;
            this.adj3.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj3.Location = new System.Drawing.Point(12, 128);
            this.adj3.Name = "adj3";
            this.adj3.Size = new System.Drawing.Size(200, 21);
            this.adj3.TabIndex = 11;
            this.adj3.SelectedIndexChanged += new System.EventHandler(this.adj3_SelectedIndexChanged);
            // 
            // adj2
            // 
            this.adj2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj2.FormattingEnabled = true;
            this.adj2.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj2.Location = new System.Drawing.Point(12, 88);
            this.adj2.Name = "adj2";
            this.adj2.Size = new System.Drawing.Size(200, 21);
            this.adj2.TabIndex = 12;
            this.adj2.SelectedIndexChanged += new System.EventHandler(this.adj2_SelectedIndexChanged);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "First effect";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Second effect";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Third effect";
            // 
            // useCond
            // 
            this.useCond.AutoSize = true;
            this.useCond.Checked = true;
            this.useCond.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useCond.Location = new System.Drawing.Point(12, 12);
            this.useCond.Name = "useCond";
            this.useCond.Size = new System.Drawing.Size(96, 17);
            this.useCond.TabIndex = 16;
            this.useCond.Text = "Use conditions";
            this.useCond.UseVisualStyleBackColor = true;
            this.useCond.CheckedChanged += new System.EventHandler(this.useCond_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 232);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "Sixth effect";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 192);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 13);
            this.label6.TabIndex = 21;
            this.label6.Text = "Fifth effect";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 152);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 13);
            this.label7.TabIndex = 20;
            this.label7.Text = "Fourth effect";
            // 
            // adj5
            // 
            this.adj5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj5.FormattingEnabled = true;
            this.adj5.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj5.Location = new System.Drawing.Point(12, 208);
            this.adj5.Name = "adj5";
            this.adj5.Size = new System.Drawing.Size(200, 21);
            this.adj5.TabIndex = 19;
            this.adj5.SelectedIndexChanged += new System.EventHandler(this.adj5_SelectedIndexChanged);
            // 
            // adj6
            // 
            this.adj6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj6.FormattingEnabled = true;
            this.adj6.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj6.Location = new System.Drawing.Point(12, 248);
            this.adj6.Name = "adj6";
            this.adj6.Size = new System.Drawing.Size(200, 21);
            this.adj6.TabIndex = 18;
            this.adj6.SelectedIndexChanged += new System.EventHandler(this.adj6_SelectedIndexChanged);
            // 
            // adj4
            // 
            this.adj4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.adj4.FormattingEnabled = true;
            this.adj4.Items.AddRange(new object[] {
            "None",
            "Invert",
            "Invert Red",
            "Invert Green",
            "Invert Blue",
            "Invert HSV",
            "Invert Hue",
            "Invert Saturation",
            "Invert Value",
            "Red only",
            "Green only",
            "Blue only",
            "Exclude Red",
            "Exclude Green",
            "Exclude Blue",
            "RGB -> GRB",
            "RGB -> GBR",
            "RGB -> BGR",
            "RGB -> BRG",
            "RGB -> RBG",
            "RGB -> RRR",
            "RGB -> GGG",
            "RGB -> BBB",
            "Red only, greyscaled",
            "Green only, greyscaled",
            "Blue only, greyscaled",
            "Greyscale",
            "Sepia"});
            this.adj4.Location = new System.Drawing.Point(12, 168);
            this.adj4.Name = "adj4";
            this.adj4.Size = new System.Drawing.Size(200, 21);
            this.adj4.TabIndex = 17;
            this.adj4.SelectedIndexChanged += new System.EventHandler(this.adj4_SelectedIndexChanged);
            // 
            // CondMode
            // 
            this.CondMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CondMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CondMode.FormattingEnabled = true;
            this.CondMode.Items.AddRange(new object[] {
            "Hue Saturation Value (HSV)",
            "Red Green Blue (RGB)"});
            this.CondMode.Location = new System.Drawing.Point(228, 37);
            this.CondMode.Name = "CondMode";
            this.CondMode.Size = new System.Drawing.Size(227, 21);
            this.CondMode.TabIndex = 41;
            this.CondMode.SelectedIndexChanged += new System.EventHandler(this.CondMode_SelectedIndexChanged);
            // 
            // CondEffectsDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(462, 414);
            this.ControlBox = false;
            this.Controls.Add(this.CondMode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.adj5);
            this.Controls.Add(this.adj6);
            this.Controls.Add(this.adj4);
            this.Controls.Add(this.useCond);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.adj2);
            this.Controls.Add(this.adj3);
            this.Controls.Add(this.adj1);
            this.Controls.Add(this.btncond);
            this.Controls.Add(this.HelpBtn);
            this.Controls.Add(this.HSVCondBox);
            this.Controls.Add(this.RGBCondBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "CondEffectsDialog";
            this.Text = "Conditional Effects";
            this.Load += new System.EventHandler(this.CondEffectsDialog_Load);
            this.Controls.SetChildIndex(this.okButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.HSVCondBox, 0);
            this.Controls.SetChildIndex(this.RGBCondBox, 0);
            this.Controls.SetChildIndex(this.HelpBtn, 0);
            this.Controls.SetChildIndex(this.btncond, 0);
            this.Controls.SetChildIndex(this.adj1, 0);
            this.Controls.SetChildIndex(this.adj3, 0);
            this.Controls.SetChildIndex(this.adj2, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.useCond, 0);
            this.Controls.SetChildIndex(this.adj4, 0);
            this.Controls.SetChildIndex(this.adj6, 0);
            this.Controls.SetChildIndex(this.adj5, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.CondMode, 0);
            this.HSVCondBox.ResumeLayout(false);
            this.HSVCondBox.PerformLayout();
            this.RGBCondBox.ResumeLayout(false);
            this.RGBCondBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.greenTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.greenFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.redTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.redFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.satTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.satFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.valTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.valFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hueTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hueFrom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The token is finalised before DialogResult is set and the form closes, so the caller
            // sees the last edits.
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // cancelButton's DialogResult is Cancel, so closing here reports Cancel.
            this.Close();
        }

        /// <summary>
        /// Converts radians to degrees by multiplying by 180/π; for example, π/2 gives 90.
        /// </summary>
        private double RadToDeg(double angleRads)
        {
            return (angleRads * (180.0 / Math.PI));
        }

        private void HelpBtn_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Left click sliders adjust the \"From\" values and right click adjust \"To\" values, the values are wrapped so the \"From\" value can be higher than \"To\" value", "Quick Help", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void btncond_Click(object sender, EventArgs e)
        {
            // Toggles between the collapsed size 227x339, which keeps only the left column of
            // adjustment lists, and the full 468x442, and relabels the button to match.
            if (IsCondVisible)
            {
                Width = 227;
                Height = 339;
                btncond.Text = "Show conditions";
                IsCondVisible = false;
            }
            else
            {
                Width = 468;
                Height = 442;
                btncond.Text = "Hide conditions";
                IsCondVisible = true;
            }
        }

        private void useCond_CheckedChanged(object sender, EventArgs e)
        {
            // Turning conditions off hides btncond and forces the collapsed size, but leaves
            // IsCondVisible unchanged. Turning them back on restores whichever size the user last
            // chose.
            if (useCond.Checked == false)
            {
                btncond.Visible = false;
                Width = 227;
                Height = 339;
            }
            else
            {
                btncond.Visible = true;
                if (IsCondVisible)
                {
                    Width = 468;
                    Height = 442;
                }
                else
                {
                    Width = 227;
                    Height = 339;
                }
            }

            // Pushes UseCond into the token straight away, since InitTokenFromDialog reads
            // useCond.Checked.
            FinishTokenUpdate();
        }

        private void adj1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each adjustment change refreshes the token so the new choice takes effect.
            FinishTokenUpdate();
        }

        private void adj2_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void adj3_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void adj4_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void adj5_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void adj6_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void hueCond_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            // Copies the bar's two nubs into the boxes. Each box's ValueChanged then writes the
            // same value back to the bar, so both views end equal.
            hueFrom.Value = hueCond.ValueFrom;
            hueTo.Value = hueCond.ValueTo;
            FinishTokenUpdate();
        }

        private void saturation_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            satFrom.Value = saturation.ValueFrom;
            satTo.Value = saturation.ValueTo;
            FinishTokenUpdate();
        }

        private void value_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            valFrom.Value = value.ValueFrom;
            valTo.Value = value.ValueTo;
            FinishTokenUpdate();
        }

        private void hueFrom_ValueChanged(object sender, EventArgs e)
        {
            // Box-to-bar copies like this one do not call FinishTokenUpdate themselves. The token
            // follows only once the bar's ValueChanged handler runs.
            hueCond.ValueFrom = (int)hueFrom.Value;
        }

        private void hueTo_ValueChanged(object sender, EventArgs e)
        {
            hueCond.ValueTo = (int)hueTo.Value;
        }

        private void satFrom_ValueChanged(object sender, EventArgs e)
        {
            saturation.ValueFrom = (int)satFrom.Value;
        }

        private void satTo_ValueChanged(object sender, EventArgs e)
        {
            saturation.ValueTo = (int)satTo.Value;
        }

        private void valFrom_ValueChanged(object sender, EventArgs e)
        {
            value.ValueFrom = (int)valFrom.Value;
        }

        private void valTo_ValueChanged(object sender, EventArgs e)
        {
            value.ValueTo = (int)valTo.Value;
        }

        private void CondEffectsDialog_Load(object sender, EventArgs e)
        {
            // Falls back to HSV when nothing is selected yet. Setting SelectedIndex fires
            // CondMode_SelectedIndexChanged, which sets mode and the visible box.
            if (CondMode.Text.Equals(string.Empty))
            {
                CondMode.SelectedIndex = 0;
            }
        }
        // RGB
        private void red_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            // Same bar-to-box pattern as the HSV bars, over the range 0–255.
            redFrom.Value = red.ValueFrom;
            redTo.Value = red.ValueTo;
            FinishTokenUpdate();
        }

        private void redFrom_ValueChanged(object sender, EventArgs e)
        {
            red.ValueFrom = (int)redFrom.Value;
        }

        private void redTo_ValueChanged(object sender, EventArgs e)
        {
            red.ValueTo = (int)redTo.Value;
        }

        private void green_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            greenFrom.Value = green.ValueFrom;
            greenTo.Value = green.ValueTo;
            FinishTokenUpdate();
        }

        private void greenFrom_ValueChanged(object sender, EventArgs e)
        {
            green.ValueFrom = (int)greenFrom.Value;
        }

        private void greenTo_ValueChanged(object sender, EventArgs e)
        {
            green.ValueTo = (int)greenTo.Value;
        }

        private void blue_ValueChanged(object sender, PaintDotNet.IndexEventArgs e)
        {
            blueFrom.Value = blue.ValueFrom;
            blueTo.Value = blue.ValueTo;
            FinishTokenUpdate();
        }

        private void blueFrom_ValueChanged(object sender, EventArgs e)
        {
            blue.ValueFrom = (int)blueFrom.Value;
        }

        private void blueTo_ValueChanged(object sender, EventArgs e)
        {
            blue.ValueTo = (int)blueTo.Value;
        }
        /// <summary>
        /// RGBCondBox sits on the form at HSVCondBox's place with the same size, so only the box
        /// of the chosen mode is shown.
        /// </summary>
        private void CondMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the HSV entry and any other index means RGB, matching the order of
            // CondMode's items.
            if(CondMode.SelectedIndex == 0){
                RGBCondBox.Visible = false;
                HSVCondBox.Visible = true;
                mode = "HSV";
            }else{
                RGBCondBox.Visible = true;
                HSVCondBox.Visible = false;
                mode = "RGB";
            }
            // Records the new mode in the token so the chosen condition type is stored.
            FinishTokenUpdate();
        }
        /// <summary>
        /// Shared KeyUp handler for all twelve boxes. Whichever box raised it, every bar is
        /// resynced from its pair of boxes, HSV and RGB alike.
        /// </summary>
        private void nm_KeyUp(object sender, KeyEventArgs e)
        {   
            //RGB
            red.ValueFrom = (int)redFrom.Value;
            red.ValueTo = (int)redTo.Value;

            green.ValueFrom = (int)greenFrom.Value;
            green.ValueTo = (int)greenTo.Value;
            
            blue.ValueFrom = (int)blueFrom.Value;
            blue.ValueTo = (int)blueTo.Value;

            //HSV
            hueCond.ValueFrom = (int)hueFrom.Value;
            hueCond.ValueTo = (int)hueTo.Value;

            saturation.ValueFrom = (int)satFrom.Value;
            saturation.ValueTo = (int)satTo.Value;

            value.ValueFrom = (int)valFrom.Value;
            value.ValueTo = (int)valTo.Value;
        }
    }
}
