/*
 * Holds the settings dialog for a Paint.NET effect and moves values between its controls and an
 * EffectPluginConfigToken. InitDialogFromToken fills the controls from a token, and
 * InitTokenFromDialog writes them back. Border, Squeeze and Gap each pair a scrollbar with a
 * numeric box. The scroll handler sets the box's Value, and the box's ValueChanged handler syncs
 * the scrollbar and calls FinishTokenUpdate. The Clip and FileName fields record the image source:
 * the Clipboard button sets Clip, and the file picker clears it only when a file is chosen.
 */
using PaintDotNet.Effects;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
namespace WelroVik {
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private Button buttonOK;
        private HScrollBar BorderSzScroll;
        private Label label1;
        private NumericUpDown BorderSz;
        private CheckBox Wrap;
        private Button ClipB;
        private Button FileGet;
        private Button buttonCancel;
        /// <summary>
        /// Clip is true after the Clipboard button and false after a file is chosen; FileName is
        /// emptied when the clipboard is chosen.
        /// </summary>
        private bool Clip = false;
        private string FileName = string.Empty;
        private HScrollBar SqueezeScroll;
        private Label label2;
        private NumericUpDown Squeeze;
        private RadioButton rbRectangle;
        private RadioButton rbSelection;
        private Panel panel1;
        private RadioButton arbCenter;
        private RadioButton arbLead;
        private Label label3;
        private RadioButton arbTrail;
        private Label label4;
        private Label label5;
        private Panel panel2;
        private RadioButton orbDeck;
        private RadioButton orbSpiral;
        private HScrollBar GapScroll;
        private NumericUpDown Gap;
        private Button ResetBorder;
        private Button ResetGap;
        private Button ResetSqueeze;
         
        public EffectPluginConfigDialog()
        {
            this.InitializeComponent();
        }
        protected override void InitialInitToken()
        {
            this.theEffectToken = new EffectPluginConfigToken(false, true, string.Empty, 20, false, 200, 1, 0f,0);
        }
        /// <summary>
        /// CenterMode is encoded as 0 = Leading, 1 = Center, 2 = Trailing, and Overlap as 0 =
        /// Transparent (orbSpiral), 1 = Solid (orbDeck); InitDialogFromToken decodes the same
        /// numbers.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            ((EffectPluginConfigToken)EffectToken).Border = (int)this.BorderSz.Value;
            ((EffectPluginConfigToken)EffectToken).Clip = Clip;
            ((EffectPluginConfigToken)EffectToken).FileName = this.FileName;
            ((EffectPluginConfigToken)EffectToken).Wrap = this.Wrap.Checked;
            ((EffectPluginConfigToken)EffectToken).SelectionMode = this.rbSelection.Checked;
            ((EffectPluginConfigToken)EffectToken).Squeeze = (int)this.Squeeze.Value;
            ((EffectPluginConfigToken)EffectToken).CenterMode = arbLead.Checked ? 0: (arbCenter.Checked ? 1 : 2);
            ((EffectPluginConfigToken)EffectToken).Gap = (float)this.Gap.Value;
            ((EffectPluginConfigToken)EffectToken).Overlap = this.orbSpiral.Checked ? 0 : 1;
        }
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken effectTokenCast = (EffectPluginConfigToken)effectToken;
            // NumericUpDown throws when Value falls outside Minimum..Maximum, and the designer
            // limits (500, ±900) are narrower than the scrollbars (1500, ±1500). The ranges are
            // widened first so that a stored Border of 800 can be assigned.
            this.BorderSz.Maximum = this.BorderSzScroll.Maximum;
            this.BorderSz.Minimum = this.BorderSzScroll.Minimum;
            this.Squeeze.Maximum = this.SqueezeScroll.Maximum;
            this.Squeeze.Minimum = this.SqueezeScroll.Minimum;
            this.Clip = effectTokenCast.Clip;
            this.BorderSz.Value = effectTokenCast.Border;
            this.FileName = effectTokenCast.FileName;
            this.Wrap.Checked = effectTokenCast.Wrap;
            this.rbSelection.Checked = effectTokenCast.SelectionMode;
            this.rbRectangle.Checked = !effectTokenCast.SelectionMode;
            this.Squeeze.Value = effectTokenCast.Squeeze;
            // Any CenterMode outside 0..2 leaves all three alignment buttons unchecked.
            arbLead.Checked = effectTokenCast.CenterMode == 0;
            arbCenter.Checked = effectTokenCast.CenterMode == 1;
            arbTrail.Checked = effectTokenCast.CenterMode == 2;
            this.Gap.Value = (decimal)effectTokenCast.Gap;
            this.orbSpiral.Checked = effectTokenCast.Overlap == 0;
            this.orbDeck.Checked = effectTokenCast.Overlap == 1;
        }
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.BorderSzScroll = new System.Windows.Forms.HScrollBar();
            this.label1 = new System.Windows.Forms.Label();
            this.BorderSz = new System.Windows.Forms.NumericUpDown();
            this.Wrap = new System.Windows.Forms.CheckBox();
            this.ClipB = new System.Windows.Forms.Button();
            this.FileGet = new System.Windows.Forms.Button();
            this.SqueezeScroll = new System.Windows.Forms.HScrollBar();
            this.label2 = new System.Windows.Forms.Label();
            this.Squeeze = new System.Windows.Forms.NumericUpDown();
            this.rbRectangle = new System.Windows.Forms.RadioButton();
            this.rbSelection = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.arbCenter = new System.Windows.Forms.RadioButton();
            this.arbTrail = new System.Windows.Forms.RadioButton();
            this.arbLead = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.orbDeck = new System.Windows.Forms.RadioButton();
            this.orbSpiral = new System.Windows.Forms.RadioButton();
            this.GapScroll = new System.Windows.Forms.HScrollBar();
            this.Gap = new System.Windows.Forms.NumericUpDown();
            this.ResetBorder = new System.Windows.Forms.Button();
            this.ResetGap = new System.Windows.Forms.Button();
            this.ResetSqueeze = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.BorderSz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Squeeze)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gap)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(288, 205);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 27);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(207, 205);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 27);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // BorderSzScroll
            // 
            this.BorderSzScroll.LargeChange = 1;
            this.BorderSzScroll.Location = new System.Drawing.Point(18, 75);
            this.BorderSzScroll.Maximum = 1500;
            this.BorderSzScroll.Minimum = 20;
            this.BorderSzScroll.Name = "BorderSzScroll";
            this.BorderSzScroll.Size = new System.Drawing.Size(214, 15);
            this.BorderSzScroll.TabIndex = 3;
            this.BorderSzScroll.Value = 20;
            this.BorderSzScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.BorderSzScroll_Scroll);

            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Border Size";
            // 
            // BorderSz
            // 
            this.BorderSz.Location = new System.Drawing.Point(165, 55);
            this.BorderSz.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.BorderSz.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.BorderSz.Name = "BorderSz";
            this.BorderSz.Size = new System.Drawing.Size(67, 20);
            this.BorderSz.TabIndex = 5;
            this.BorderSz.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.BorderSz.ValueChanged += new System.EventHandler(this.BorderSz_ValueChanged);
            this.BorderSz.Paint += new System.Windows.Forms.PaintEventHandler(numUpDn_Paint);
            this.BorderSz.KeyDown += new System.Windows.Forms.KeyEventHandler(numUpDn_KeyDown);
            // 
            // Wrap
            // 
            this.Wrap.AutoSize = true;
            this.Wrap.Checked = true;
            this.Wrap.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Wrap.ForeColor = System.Drawing.Color.Red;
            this.Wrap.Location = new System.Drawing.Point(18, 32);
            this.Wrap.Name = "Wrap";
            this.Wrap.Size = new System.Drawing.Size(150, 17);
            this.Wrap.TabIndex = 6;
            this.Wrap.Text = "Wrap Around  (Rectangle)";
            this.Wrap.UseVisualStyleBackColor = true;
            this.Wrap.CheckedChanged += new System.EventHandler(Wrap_CheckedChanged);
            // 
            // ClipB
            // 
            this.ClipB.Location = new System.Drawing.Point(18, 205);
            this.ClipB.Name = "ClipB";
            this.ClipB.Size = new System.Drawing.Size(74, 27);
            this.ClipB.TabIndex = 7;
            this.ClipB.Text = "Clipboard";
            this.ClipB.UseVisualStyleBackColor = true;
            this.ClipB.Click += new System.EventHandler(this.ClipB_Click);
            // 
            // FileGet
            // 
            this.FileGet.Location = new System.Drawing.Point(94, 205);
            this.FileGet.Name = "FileGet";
            this.FileGet.Size = new System.Drawing.Size(74, 27);
            this.FileGet.TabIndex = 8;
            this.FileGet.Text = "Get File";
            this.FileGet.UseVisualStyleBackColor = true;
            this.FileGet.Click += new System.EventHandler(this.FileGet_Click);
            // 
            // SqueezeScroll
            // 
            this.SqueezeScroll.LargeChange = 1;
            this.SqueezeScroll.Location = new System.Drawing.Point(18, 128);
            this.SqueezeScroll.Maximum = 1500;
            this.SqueezeScroll.Minimum = -1500;
            this.SqueezeScroll.Name = "SqueezeScroll";
            this.SqueezeScroll.Size = new System.Drawing.Size(214, 14);
            this.SqueezeScroll.TabIndex = 3;
            this.SqueezeScroll.Value = 200;
            this.SqueezeScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.SqueezeScroll_Scroll);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Blue;
            this.label2.Location = new System.Drawing.Point(15, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Squeeze (Selection)";
            // 
            // Squeeze
            // 
            this.Squeeze.Location = new System.Drawing.Point(165, 108);
            this.Squeeze.Maximum = new decimal(new int[] {
            900,
            0,
            0,
            0});
            this.Squeeze.Minimum = new decimal(new int[] {
            900,
            0,
            0,
            -2147483648});
            this.Squeeze.Name = "Squeeze";
            this.Squeeze.Size = new System.Drawing.Size(67, 20);
            this.Squeeze.TabIndex = 5;
            this.Squeeze.ValueChanged += new System.EventHandler(this.Squeeze_ValueChanged);
            this.Squeeze.Paint += new System.Windows.Forms.PaintEventHandler(numUpDn_Paint);
            this.Squeeze.KeyDown += new System.Windows.Forms.KeyEventHandler(numUpDn_KeyDown);
            // 
            // rbRectangle
            // 
            this.rbRectangle.AutoSize = true;
            this.rbRectangle.Checked = true;
            this.rbRectangle.ForeColor = System.Drawing.Color.Red;
            this.rbRectangle.Location = new System.Drawing.Point(18, 2);
            this.rbRectangle.Name = "rbRectangle";
            this.rbRectangle.Size = new System.Drawing.Size(74, 17);
            this.rbRectangle.TabIndex = 9;
            this.rbRectangle.TabStop = true;
            this.rbRectangle.Text = "Rectangle";
            this.rbRectangle.UseVisualStyleBackColor = true;
            this.rbRectangle.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // rbSelection
            // 
            this.rbSelection.AutoSize = true;
            this.rbSelection.ForeColor = System.Drawing.Color.Blue;
            this.rbSelection.Location = new System.Drawing.Point(116, 2);
            this.rbSelection.Name = "rbSelection";
            this.rbSelection.Size = new System.Drawing.Size(69, 17);
            this.rbSelection.TabIndex = 9;
            this.rbSelection.Text = "Selection";
            this.rbSelection.UseVisualStyleBackColor = true;
            this.rbSelection.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.arbCenter);
            this.panel1.Controls.Add(this.arbTrail);
            this.panel1.Controls.Add(this.arbLead);
            this.panel1.Location = new System.Drawing.Point(247, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(116, 52);
            this.panel1.TabIndex = 10;
            // 
            // arbCenter
            // 
            this.arbCenter.AutoSize = true;
            this.arbCenter.Checked = true;
            this.arbCenter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.arbCenter.ForeColor = System.Drawing.Color.White;
            this.arbCenter.Location = new System.Drawing.Point(4, 15);
            this.arbCenter.Name = "arbCenter";
            this.arbCenter.Size = new System.Drawing.Size(66, 17);
            this.arbCenter.TabIndex = 9;
            this.arbCenter.TabStop = true;
            this.arbCenter.Text = "Center ";
            this.arbCenter.UseVisualStyleBackColor = true;
            this.arbCenter.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // arbTrail
            // 
            this.arbTrail.AutoSize = true;
            this.arbTrail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.arbTrail.ForeColor = System.Drawing.Color.White;
            this.arbTrail.Location = new System.Drawing.Point(4, 30);
            this.arbTrail.Name = "arbTrail";
            this.arbTrail.Size = new System.Drawing.Size(100, 17);
            this.arbTrail.TabIndex = 9;
            this.arbTrail.Text = "Trailing Edge";
            this.arbTrail.UseVisualStyleBackColor = true;
            this.arbTrail.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // arbLead
            // 
            this.arbLead.AutoSize = true;
            this.arbLead.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.arbLead.ForeColor = System.Drawing.Color.White;
            this.arbLead.Location = new System.Drawing.Point(4, -1);
            this.arbLead.Name = "arbLead";
            this.arbLead.Size = new System.Drawing.Size(103, 17);
            this.arbLead.TabIndex = 9;
            this.arbLead.Text = "Leading Edge";
            this.arbLead.UseVisualStyleBackColor = true;
            this.arbLead.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Blue;
            this.label3.Location = new System.Drawing.Point(251, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Alignment (Selection)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Blue;
            this.label4.Location = new System.Drawing.Point(15, 159);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Offset(Selection)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Blue;
            this.label5.Location = new System.Drawing.Point(250, 89);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Opacity (Selection)";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.orbDeck);
            this.panel2.Controls.Add(this.orbSpiral);
            this.panel2.Location = new System.Drawing.Point(247, 105);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(116, 52);
            this.panel2.TabIndex = 10;
            // 
            // orbDeck
            // 
            this.orbDeck.AutoSize = true;
            this.orbDeck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.orbDeck.ForeColor = System.Drawing.Color.White;
            this.orbDeck.Location = new System.Drawing.Point(4, 22);
            this.orbDeck.Name = "orbDeck";
            this.orbDeck.Size = new System.Drawing.Size(53, 17);
            this.orbDeck.TabIndex = 9;
            this.orbDeck.Text = "Solid";
            this.orbDeck.UseVisualStyleBackColor = true;
            this.orbDeck.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // orbSpiral
            // 
            this.orbSpiral.AutoSize = true;
            this.orbSpiral.Checked = true;
            this.orbSpiral.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.orbSpiral.ForeColor = System.Drawing.Color.White;
            this.orbSpiral.Location = new System.Drawing.Point(4, 3);
            this.orbSpiral.Name = "orbSpiral";
            this.orbSpiral.Size = new System.Drawing.Size(93, 17);
            this.orbSpiral.TabIndex = 9;
            this.orbSpiral.TabStop = true;
            this.orbSpiral.Text = "Transparent";
            this.orbSpiral.UseVisualStyleBackColor = true;
            this.orbSpiral.CheckedChanged += new System.EventHandler(this.arb_CheckedChanged);
            // 
            // GapScroll
            // 
            this.GapScroll.LargeChange = 1;
            this.GapScroll.Location = new System.Drawing.Point(18, 175);
            this.GapScroll.Maximum = 2000;
            this.GapScroll.Name = "GapScroll";
            this.GapScroll.Size = new System.Drawing.Size(214, 14);
            this.GapScroll.TabIndex = 3;
            this.GapScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.GapScroll_Scroll);
            // 
            // Gap
            // 
            this.Gap.DecimalPlaces = 2;
            this.Gap.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.Gap.Location = new System.Drawing.Point(165, 152);
            this.Gap.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Gap.Name = "Gap";
            this.Gap.Size = new System.Drawing.Size(67, 20);
            this.Gap.TabIndex = 11;
            this.Gap.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Gap.ValueChanged += new System.EventHandler(this.Gap_ValueChanged);
            this.Gap.Paint += new System.Windows.Forms.PaintEventHandler(numUpDn_Paint);
            // 
            // ResetBorder
            // 
            this.ResetBorder.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResetBorder.Location = new System.Drawing.Point(123, 55);
            this.ResetBorder.Name = "ResetBorder";
            this.ResetBorder.Size = new System.Drawing.Size(36, 17);
            this.ResetBorder.TabIndex = 12;
            this.ResetBorder.Text = "Reset";
            this.ResetBorder.UseVisualStyleBackColor = false;
            this.ResetBorder.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // ResetGap
            // 
            this.ResetGap.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResetGap.Location = new System.Drawing.Point(123, 154);
            this.ResetGap.Name = "ResetGap";
            this.ResetGap.Size = new System.Drawing.Size(36, 17);
            this.ResetGap.TabIndex = 12;
            this.ResetGap.Text = "Reset";
            this.ResetGap.UseVisualStyleBackColor = false;
            this.ResetGap.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // ResetSqueeze
            // 
            this.ResetSqueeze.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResetSqueeze.Location = new System.Drawing.Point(123, 108);
            this.ResetSqueeze.Name = "ResetSqueeze";
            this.ResetSqueeze.Size = new System.Drawing.Size(36, 17);
            this.ResetSqueeze.TabIndex = 12;
            this.ResetSqueeze.Text = "Reset";
            this.ResetSqueeze.UseVisualStyleBackColor = false;
            this.ResetSqueeze.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(366, 237);
            this.Controls.Add(this.ResetSqueeze);
            this.Controls.Add(this.ResetGap);
            this.Controls.Add(this.ResetBorder);
            this.Controls.Add(this.Gap);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rbSelection);
            this.Controls.Add(this.rbRectangle);
            this.Controls.Add(this.FileGet);
            this.Controls.Add(this.ClipB);
            this.Controls.Add(this.Wrap);
            this.Controls.Add(this.Squeeze);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.BorderSz);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.GapScroll);
            this.Controls.Add(this.SqueezeScroll);
            this.Controls.Add(this.BorderSzScroll);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.BorderSzScroll, 0);
            this.Controls.SetChildIndex(this.SqueezeScroll, 0);
            this.Controls.SetChildIndex(this.GapScroll, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.BorderSz, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.Squeeze, 0);
            this.Controls.SetChildIndex(this.Wrap, 0);
            this.Controls.SetChildIndex(this.ClipB, 0);
            this.Controls.SetChildIndex(this.FileGet, 0);
            this.Controls.SetChildIndex(this.rbRectangle, 0);
            this.Controls.SetChildIndex(this.rbSelection, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.Gap, 0);
            this.Controls.SetChildIndex(this.ResetBorder, 0);
            this.Controls.SetChildIndex(this.ResetGap, 0);
            this.Controls.SetChildIndex(this.ResetSqueeze, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BorderSz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Squeeze)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gap)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Event handlers

        /// <summary>
        /// FinishTokenUpdate runs before Close so the token holds the final control values when the
        /// dialog returns OK.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            // The title shows all four parts of the executing assembly's version.
            Version thisVersion = Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = EffectPlugin.StaticName + " ver. " + thisVersion.Major + "." + thisVersion.Minor + "." +
                                             thisVersion.Build + "." + thisVersion.Revision;

            // set numericUpdown after initialisation 
            BorderSz.Controls[0].Hide();
            BorderSz.Maximum = BorderSzScroll.Maximum;
            BorderSz.Minimum = BorderSzScroll.Minimum;
            BorderSz.Value = BorderSzScroll.Value;

            Squeeze.Controls[0].Hide();
            Squeeze.Maximum = SqueezeScroll.Maximum;
            Squeeze.Minimum = SqueezeScroll.Minimum;
            Squeeze.Value = SqueezeScroll.Value;

            Gap.Controls[0].Hide();
            // The Gap scrollbar counts hundredths. Maximum 2000 / 100 gives 20 by integer
            // division, and a scroll value of 150 becomes 1.50 through decimal division.
            Gap.Maximum = GapScroll.Maximum / 100;
            Gap.Minimum = GapScroll.Minimum / 100;
            Gap.Value = (decimal)GapScroll.Value / 100;
        }

        /// <summary>
        /// Setting Value raises BorderSz_ValueChanged, which does the scrollbar sync and the token
        /// update.
        /// </summary>
        private void BorderSzScroll_Scroll(object sender, ScrollEventArgs e)
        {
            BorderSz.Value = e.NewValue;
        }

        private void BorderSz_ValueChanged(object sender, EventArgs e)
        {
            // A programmatic Value change on the scrollbar raises no Scroll event, so this write
            // does not loop back into BorderSzScroll_Scroll.
            if (BorderSz.Value != BorderSzScroll.Value)
            {
                BorderSzScroll.Value = (int)BorderSz.Value;
            }
            FinishTokenUpdate();
        }

        public string GetFileName()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            string startupFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The last used folder is read from a value under this HKCU subkey. It falls back to
            // the Personal folder when the key is absent, when the value is missing, when the
            // value is not a string (the cast throws), or when the folder no longer exists.
            RegistryKey root = Registry.CurrentUser.OpenSubKey("MellaTia");
            if (root != null)
            {
                try
                {
                    startupFolderPath = (string)root.GetValue("PasteFramePath");
                    if (!Directory.Exists(startupFolderPath)) startupFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
                catch { startupFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); }
            }
            openFileDialog1.InitialDirectory = startupFolderPath;
            openFileDialog1.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Only a confirmed choice saves its directory for next time; Cancel returns an
                // empty string.
                RegistryKey root2 = Registry.CurrentUser.CreateSubKey("MellaTia");
                root2.SetValue("PasteFramePath", Path.GetDirectoryName(openFileDialog1.FileName));
                root2.Close();

                return openFileDialog1.FileName;
            }
            return string.Empty;
        }

        private void ClipB_Click(object sender, EventArgs e)
        {
            Clip = true;
            FileName = string.Empty;
            FinishTokenUpdate();
        }

        private void FileGet_Click(object sender, EventArgs e)
        {
            // An empty result from a cancelled picker still overwrites FileName, but Clip keeps
            // its value and no update is sent.
            FileName = GetFileName();
            if (FileName != string.Empty)
            {
                Clip = false;
                FinishTokenUpdate();
            }
        }

        private void Wrap_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void numUpDn_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked as handled so the key press goes no further than this handler.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void numUpDn_Paint(object sender, PaintEventArgs e)
        {
            // Paints the control's own surface in the window colour on every repaint.
            e.Graphics.Clear(SystemColors.Window);
        }

        private void SqueezeScroll_Scroll(object sender, ScrollEventArgs e)
        {
            Squeeze.Value = e.NewValue;
        }

        private void Squeeze_ValueChanged(object sender, EventArgs e)
        {
            if (SqueezeScroll.Value != (int)Squeeze.Value)
            {
                SqueezeScroll.Value = (int)Squeeze.Value;
            }
            // Squeeze only affects Selection mode, so changes made in Rectangle mode update the
            // scrollbar but send no token update.
            if (rbSelection.Checked) FinishTokenUpdate();
        }

        private void arb_CheckedChanged(object sender, EventArgs e)
        {
            // Switching between radio buttons in a group raises CheckedChanged on both the old and
            // the new button. Filtering on Checked gives one update per switch.
            if ((sender as RadioButton).Checked) FinishTokenUpdate();
        }
        private void GapScroll_Scroll(object sender, ScrollEventArgs e)
        {
            // For example, a scroll position of 250 sets Gap to 2.50.
            Gap.Value = ((decimal)e.NewValue) / 100;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void Gap_ValueChanged(object sender, EventArgs e)
        {
            // The comparison is made in scrollbar units; a Gap of 1.25 matches a scroll value of
            // 125.
            if (GapScroll.Value != Gap.Value * 100)
            {
                GapScroll.Value = (int)(Gap.Value * 100);
            }
            FinishTokenUpdate();
        }
        /// <summary>
        /// Which value to reset is picked from the button's Name. Each reset assigns the numeric
        /// Value, whose ValueChanged handler then syncs the scrollbar and updates the token; 20,
        /// 200 and 0 are the designer's starting values.
        /// </summary>
        private void ResetButton_Click(object sender, EventArgs e)
        {
            if ((sender as Button).Name.Contains("Border")) BorderSz.Value = 20;
            if ((sender as Button).Name.Contains("Squeeze")) Squeeze.Value = 200;
            if ((sender as Button).Name.Contains("Gap")) Gap.Value = 0;
        }
    }
}
