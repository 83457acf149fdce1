/*
 * Builds the settings window for a Paint.NET effect: six LordaNix sliders, a 50-cell color
 * palette, and buttons that re-randomize the palette or the seed. State moves between the window
 * and an EffectPluginConfigToken in both directions: InitDialogFromToken copies token fields into
 * the sliders, seed and ColorTable, and InitTokenFromDialog copies them back. User edits made
 * through the sliders, palette cells and buttons end in FinishTokenUpdate, so each change reaches
 * the token. The palette is kept as a Color array and drawn into the off-screen bitmap icolors,
 * which the panel's Paint handler copies to screen.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using RalveLia;

namespace JaldaLio
{
    public class EffectPluginConfigDialog
        : EffectConfigDialog
    {
        private Button buttonOK;
        private Panel ColorPanel;
        private Button buttonCancel;
        /// <summary>
        /// Random seed carried in the token; it is set on first init, when loading from a token,
        /// and when the Re-Pollock button draws a new one.
        /// </summary>
        private int seed;
        /// <summary>
        /// Index into ColorTable of the palette cell last clicked, clamped to the array's last
        /// entry.
        /// </summary>
        private int block;
        private ProgressBar progressBar1;
        private Timer timer1;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private SliderControl.LordaNix DnDNU;
        private SliderControl.LordaNix curveNU;
        private SliderControl.LordaNix ThickNU;
        private SliderControl.LordaNix LineLenNU;
        private SliderControl.LordaNix Trim;
        private Label label1;
        private SliderControl.LordaNix dvlNU;
        private Button button3;

        /// <summary>
        /// Off-screen palette image sized to ColorPanel's fixed 250 by 150: ten 25-pixel columns by
        /// five 30-pixel rows, one cell per ColorTable entry.
        /// </summary>
        Bitmap icolors = new Bitmap(250, 150);
        Color[] ColorTable = new Color[50];
        Random rnd = new Random();
        /// <summary>
        /// True until the first InitDialogFromToken, which then copies the loaded values into each
        /// slider's reset default.
        /// </summary>
        bool first = true;
        /// <summary>
        /// Set while InitDialogFromToken writes the sliders, so lordaNix1_ValueChanged skips
        /// FinishTokenUpdate during the load.
        /// </summary>
        bool loading = false;

        public EffectPluginConfigDialog()
            : base()
        {
            InitializeComponent();
        }

        #region TokenCode
        /// <summary>
        /// Builds the token used when no saved settings exist, with a fresh random palette and
        /// seed.
        /// </summary>
        protected override void InitialInitToken()
        {
            ColorTable = getRandomColors();
            seed = rnd.Next();
            theEffectToken = new EffectPluginConfigToken(5, 35, 1.5, ColorTable, seed, 10, 11, 3);
        }

        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;
            token.DripsDriz = (int)DnDNU.Value;
            token.Curvy = (int)curveNU.Value;
            token.Thickness = (double)ThickNU.Value;
            token.iColor = ColorTable;
            token.Seed = seed;
            token.LineLen = (int)LineLenNU.Value;
            token.Trim = (int)Trim.Value;
            token.DrizVsLine = (int)dvlNU.Value;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            loading = true;
            // ColorTable now refers to the token's own array, so a cell edit in ChangeColor_Click
            // changes that array in place until a new array replaces it.
            ColorTable = token.iColor;
            DnDNU.Value = (decimal)token.DripsDriz;
            curveNU.Value = (decimal)token.Curvy;
            ThickNU.Value = (decimal)token.Thickness;
            LineLenNU.Value = (decimal)token.LineLen;
            Trim.Value = (decimal)token.Trim;
            dvlNU.Value = (decimal)token.DrizVsLine;
            // The slider assignments above do not call FinishTokenUpdate while loading, so the
            // token is read whole before the seed is loaded here.
            seed = token.Seed;

            showcolors();
            // Only the first load sets the defaults, so each slider's reset button returns to the
            // value the dialog opened with.
            if (first)
            {
                DnDNU.DefaultValue = DnDNU.Value;
                curveNU.DefaultValue = curveNU.Value;
                ThickNU.DefaultValue = ThickNU.Value;
                LineLenNU.DefaultValue = LineLenNU.Value;
                Trim.DefaultValue = Trim.Value;
                dvlNU.DefaultValue = dvlNU.Value;
                first = false;
            }
            loading = false;

        }
        #endregion

        #region ControlStuff

        /// <summary>
        /// Decimal literals here use the four-int form, where the last int holds the scale in bits
        /// 16 to 23 and the sign in bit 31: ThickNU's Min of 5 with 65536 is 0.5, its Increment of
        /// 1 with 131072 is 0.01, and curveNU's Min of 100 with the sign bit is -100. Max and Min
        /// are set before Value for each slider, as LordaNix needs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.ColorPanel = new System.Windows.Forms.Panel();
            this.button3 = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.dvlNU = new SliderControl.LordaNix();
            this.Trim = new SliderControl.LordaNix();
            this.LineLenNU = new SliderControl.LordaNix();
            this.ThickNU = new SliderControl.LordaNix();
            this.curveNU = new SliderControl.LordaNix();
            this.DnDNU = new SliderControl.LordaNix();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(228, 379);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(147, 379);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // ColorPanel
            // 
            this.ColorPanel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorPanel.Location = new System.Drawing.Point(29, 186);
            this.ColorPanel.MaximumSize = new System.Drawing.Size(250, 150);
            this.ColorPanel.MinimumSize = new System.Drawing.Size(250, 150);
            this.ColorPanel.Name = "ColorPanel";
            this.ColorPanel.Size = new System.Drawing.Size(250, 150);
            this.ColorPanel.TabIndex = 3;
            this.ColorPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorPanel_Paint);
            this.ColorPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ColorPanel_MouseClick);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(176, 337);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(103, 23);
            this.button3.TabIndex = 1;
            this.button3.Text = "Randomize Colors";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(10, 366);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(295, 10);
            this.progressBar1.TabIndex = 50;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(11, 379);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(125, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Re-Pollock";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 347);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 13);
            this.label1.TabIndex = 56;
            this.label1.Text = "Click on a Color to Modify";
            // 
            // dvlNU
            // 
            this.dvlNU.DecimalPlaces = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.dvlNU.DefaultValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.dvlNU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.dvlNU.LabelText = "Drizzle vs. Solid";
            this.dvlNU.Location = new System.Drawing.Point(6, 121);
            this.dvlNU.Max = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.dvlNU.Min = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.dvlNU.Name = "dvlNU";
            this.dvlNU.Size = new System.Drawing.Size(293, 29);
            this.dvlNU.TabIndex = 57;
            this.dvlNU.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.dvlNU.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // Trim
            // 
            this.Trim.DecimalPlaces = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.Trim.DefaultValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Trim.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Trim.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Trim.LabelText = "Pollockosity (Quantity)";
            this.Trim.Location = new System.Drawing.Point(6, 151);
            this.Trim.Max = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.Trim.Min = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Trim.Name = "Trim";
            this.Trim.Size = new System.Drawing.Size(293, 27);
            this.Trim.TabIndex = 55;
            this.Trim.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Trim.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // LineLenNU
            // 
            this.LineLenNU.DecimalPlaces = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.LineLenNU.DefaultValue = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.LineLenNU.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LineLenNU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.LineLenNU.LabelText = "Line Length";
            this.LineLenNU.Location = new System.Drawing.Point(6, 93);
            this.LineLenNU.Max = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.LineLenNU.Min = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.LineLenNU.Name = "LineLenNU";
            this.LineLenNU.Size = new System.Drawing.Size(293, 27);
            this.LineLenNU.TabIndex = 54;
            this.LineLenNU.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.LineLenNU.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // ThickNU
            // 
            this.ThickNU.DecimalPlaces = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.ThickNU.DefaultValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.ThickNU.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ThickNU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.ThickNU.LabelText = "Thickness";
            this.ThickNU.Location = new System.Drawing.Point(6, 65);
            this.ThickNU.Max = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.ThickNU.Min = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.ThickNU.Name = "ThickNU";
            this.ThickNU.Size = new System.Drawing.Size(293, 27);
            this.ThickNU.TabIndex = 53;
            this.ThickNU.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.ThickNU.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // curveNU
            // 
            this.curveNU.DecimalPlaces = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.curveNU.DefaultValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.curveNU.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.curveNU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.curveNU.LabelText = "Curviness";
            this.curveNU.Location = new System.Drawing.Point(6, 37);
            this.curveNU.Max = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.curveNU.Min = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.curveNU.Name = "curveNU";
            this.curveNU.Size = new System.Drawing.Size(293, 27);
            this.curveNU.TabIndex = 52;
            this.curveNU.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.curveNU.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // DnDNU
            // 
            this.DnDNU.DecimalPlaces = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.DnDNU.DefaultValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.DnDNU.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DnDNU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DnDNU.LabelText = "Drips and Drizzles";
            this.DnDNU.Location = new System.Drawing.Point(6, 7);
            this.DnDNU.Max = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DnDNU.Min = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DnDNU.Name = "DnDNU";
            this.DnDNU.Size = new System.Drawing.Size(293, 29);
            this.DnDNU.TabIndex = 51;
            this.DnDNU.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.DnDNU.ValueChanged += new SliderControl.LordaNix.ValueChangedEventHandler(this.lordaNix1_ValueChanged);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(310, 408);
            this.Controls.Add(this.dvlNU);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Trim);
            this.Controls.Add(this.LineLenNU);
            this.Controls.Add(this.ThickNU);
            this.Controls.Add(this.curveNU);
            this.Controls.Add(this.DnDNU);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.ColorPanel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.buttonCancel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.Shown += new System.EventHandler(this.EffectPluginConfigDialog_Shown);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.button3, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.ColorPanel, 0);
            this.Controls.SetChildIndex(this.progressBar1, 0);
            this.Controls.SetChildIndex(this.DnDNU, 0);
            this.Controls.SetChildIndex(this.curveNU, 0);
            this.Controls.SetChildIndex(this.ThickNU, 0);
            this.Controls.SetChildIndex(this.LineLenNU, 0);
            this.Controls.SetChildIndex(this.Trim, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.dvlNU, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The token is updated before closing so it holds the current slider values.
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion //ControlStuff

        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            var ver = Assembly.GetExecutingAssembly().GetName().Version;
            Text = EffectPlugin.StaticName + " ver. " + ver.Major + "." + ver.Minor + "." + ver.Build + "." + ver.Revision;

            // Starts the periodic tick that copies passClass.ThreadID into the progress bar.
            timer1.Enabled = true;

        }

        private void ColorPanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(icolors, 0, 0);
        }

        private void ColorPanel_MouseClick(object sender, MouseEventArgs e)
        {
            // Maps a click to a cell with 25-pixel columns, 30-pixel rows and ten cells per row; a
            // click at (60, 40) gives 2 + 1 * 10 = 12.
            block = (e.X / 25) + (e.Y / 30) * 10;
            if (block >= ColorTable.Length) block = ColorTable.Length - 1;

            ChangeColor_Click();
        }

        private void ChangeColor_Click()
        {
            if (block > ColorTable.Length) return;

            using (ColorDialog cd = new ColorDialog())
            {
                cd.FullOpen = true;
                cd.Color = ColorTable[block];
                if (cd.ShowDialog() == DialogResult.OK)
                {
                    ColorTable[block] = cd.Color;
                }
                // The panel is redrawn and the token updated whether the user accepted or canceled
                // the color dialog.
                showcolors();
                FinishTokenUpdate();
            }
        }

        private void showcolors()
        {
            using (Graphics g = Graphics.FromImage(icolors))
            {

                // The checkerboard goes down first so partly transparent colors show it through
                // their cells.
                HatchBrush htch = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White);
                g.FillRectangle(htch, new Rectangle(0, 0, 250, 150));

                htch.Dispose();
                
                for (int i = 0; i < ColorTable.Length; i++)
                {
                    int px = (i % 10) * 25;
                    int py = (i / 10) * 30;
                    Color aColor = ColorTable[i];
                    g.FillRectangle(new SolidBrush(aColor), new Rectangle(px, py, 25, 30));
                }
                
            }
            // Refresh repaints ColorPanel at once, so ColorPanel_Paint copies the updated bitmap
            // to screen.
            ColorPanel.Refresh();
        }

        private Color[] getRandomColors()
        {
            Color[] tacolor = new Color[50];
            
            Array values = Enum.GetValues(typeof(KnownColor));
            KnownColor[] ktab = new KnownColor[values.Length];
            Array.Copy(values, ktab, values.Length);
            
            for (int i = 0; i < 50; i++)
            {
                int bCol = rnd.Next(ktab.Length);
                tacolor[i] = Color.FromName(ktab[bCol].ToString());
                // Stepping i back makes the next pass refill this slot, so no Transparent entry is
                // kept and 50 colors are returned.
                if (ktab[bCol].ToString().Contains("Transparent")) { i--; }
            }
            return tacolor;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            ColorTable = getRandomColors();
            showcolors();
            FinishTokenUpdate();
        }

        private void EffectPluginConfigDialog_Shown(object sender, EventArgs e)
        {
            showcolors();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            progressBar1.Value = (int)(passClass.ThreadID);
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // Only the seed changes; sliders and palette keep their values.
            seed = rnd.Next();
            FinishTokenUpdate();
        }

        private void lordaNix1_ValueChanged(object sender, decimal e)
        {
            if (loading) return;
            FinishTokenUpdate();
        }

        private void lordaNix1_Load(object sender, EventArgs e)
        {

        }



    }
}
