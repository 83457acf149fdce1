using System;
using System.Drawing;

namespace SolroTia
{
    partial class CalveRoDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.cancelbutton = new System.Windows.Forms.Button();
            this.PreViewBMP = new System.Windows.Forms.Panel();
            this.OkButton = new System.Windows.Forms.Button();
            this.StrengthScroll = new System.Windows.Forms.HScrollBar();
            this.SizeScroll = new System.Windows.Forms.HScrollBar();
            this.GammaScroll = new System.Windows.Forms.HScrollBar();
            this.SizeLabel = new System.Windows.Forms.Label();
            this.strengthLabel = new System.Windows.Forms.Label();
            this.GammaLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.Zoom1 = new System.Windows.Forms.RadioButton();
            this.zoom2 = new System.Windows.Forms.RadioButton();
            this.Reset = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelbutton
            // 
            this.cancelbutton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelbutton.Location = new System.Drawing.Point(716, 16);
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.Size = new System.Drawing.Size(64, 24);
            this.cancelbutton.TabIndex = 0;
            this.cancelbutton.Text = "Cancel";
            this.cancelbutton.UseVisualStyleBackColor = true;
            // 
            // PreViewBMP
            // 
            this.PreViewBMP.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PreViewBMP.Location = new System.Drawing.Point(12, 3);
            this.PreViewBMP.Name = "PreViewBMP";
            this.PreViewBMP.Size = new System.Drawing.Size(770, 517);
            this.PreViewBMP.TabIndex = 1;
            this.PreViewBMP.Paint += new System.Windows.Forms.PaintEventHandler(this.PreViewBMP_Paint);
            this.PreViewBMP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreViewBMP_MouseDown);
            this.PreViewBMP.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreViewBMP_MouseMove);
            this.PreViewBMP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreViewBMP_MouseUp);
            // 
            // OkButton
            // 
            this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OkButton.Location = new System.Drawing.Point(3, 16);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(60, 24);
            this.OkButton.TabIndex = 2;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // StrengthScroll
            // 
            this.StrengthScroll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.StrengthScroll.LargeChange = 1;
            this.StrengthScroll.Location = new System.Drawing.Point(239, 19);
            this.StrengthScroll.Maximum = 1000;
            this.StrengthScroll.Name = "StrengthScroll";
            this.StrengthScroll.Size = new System.Drawing.Size(156, 20);
            this.StrengthScroll.TabIndex = 3;
            this.StrengthScroll.Value = 750;
            this.StrengthScroll.ValueChanged += new System.EventHandler(this.StrengthScroll_ValueChanged);
            // 
            // SizeScroll
            // 
            this.SizeScroll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.SizeScroll.LargeChange = 1;
            this.SizeScroll.Location = new System.Drawing.Point(71, 19);
            this.SizeScroll.Maximum = 200;
            this.SizeScroll.Minimum = 7;
            this.SizeScroll.Name = "SizeScroll";
            this.SizeScroll.Size = new System.Drawing.Size(156, 20);
            this.SizeScroll.TabIndex = 4;
            this.SizeScroll.Value = 100;
            this.SizeScroll.ValueChanged += new System.EventHandler(this.SizeScroll_ValueChanged);
            // 
            // GammaScroll
            // 
            this.GammaScroll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.GammaScroll.LargeChange = 1;
            this.GammaScroll.Location = new System.Drawing.Point(405, 19);
            this.GammaScroll.Maximum = 1000;
            this.GammaScroll.Minimum = 100;
            this.GammaScroll.Name = "GammaScroll";
            this.GammaScroll.Size = new System.Drawing.Size(156, 20);
            this.GammaScroll.TabIndex = 5;
            this.GammaScroll.Value = 400;
            this.GammaScroll.ValueChanged += new System.EventHandler(this.GammaScroll_ValueChanged);
            // 
            // SizeLabel
            // 
            this.SizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.SizeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SizeLabel.ForeColor = System.Drawing.Color.Yellow;
            this.SizeLabel.Location = new System.Drawing.Point(71, 4);
            this.SizeLabel.Name = "SizeLabel";
            this.SizeLabel.Size = new System.Drawing.Size(156, 14);
            this.SizeLabel.TabIndex = 6;
            this.SizeLabel.Text = "Size 100";
            this.SizeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // strengthLabel
            // 
            this.strengthLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.strengthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.strengthLabel.ForeColor = System.Drawing.Color.Yellow;
            this.strengthLabel.Location = new System.Drawing.Point(239, 3);
            this.strengthLabel.Name = "strengthLabel";
            this.strengthLabel.Size = new System.Drawing.Size(156, 14);
            this.strengthLabel.TabIndex = 6;
            this.strengthLabel.Text = "Strength .75";
            this.strengthLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // GammaLabel
            // 
            this.GammaLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.GammaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GammaLabel.ForeColor = System.Drawing.Color.Yellow;
            this.GammaLabel.Location = new System.Drawing.Point(405, 4);
            this.GammaLabel.Name = "GammaLabel";
            this.GammaLabel.Size = new System.Drawing.Size(156, 14);
            this.GammaLabel.TabIndex = 6;
            this.GammaLabel.Text = "Gamma .40";
            this.GammaLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.panel1.BackColor = System.Drawing.Color.SteelBlue;
            this.panel1.Controls.Add(this.Zoom1);
            this.panel1.Controls.Add(this.zoom2);
            this.panel1.Controls.Add(this.Reset);
            this.panel1.Controls.Add(this.GammaLabel);
            this.panel1.Controls.Add(this.strengthLabel);
            this.panel1.Controls.Add(this.OkButton);
            this.panel1.Controls.Add(this.SizeLabel);
            this.panel1.Controls.Add(this.GammaScroll);
            this.panel1.Controls.Add(this.SizeScroll);
            this.panel1.Controls.Add(this.StrengthScroll);
            this.panel1.Controls.Add(this.cancelbutton);
            this.panel1.Location = new System.Drawing.Point(2, 524);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(789, 45);
            this.panel1.TabIndex = 7;
            // 
            // Zoom1
            // 
            this.Zoom1.AutoSize = true;
            this.Zoom1.Checked = true;
            this.Zoom1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Zoom1.ForeColor = System.Drawing.Color.Yellow;
            this.Zoom1.Location = new System.Drawing.Point(574, 4);
            this.Zoom1.Name = "Zoom1";
            this.Zoom1.Size = new System.Drawing.Size(75, 17);
            this.Zoom1.TabIndex = 8;
            this.Zoom1.TabStop = true;
            this.Zoom1.Text = "Zoom 1X";
            this.Zoom1.UseVisualStyleBackColor = true;
            this.Zoom1.Click += new System.EventHandler(this.Zoom1_Click);
            // 
            // zoom2
            // 
            this.zoom2.AutoSize = true;
            this.zoom2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zoom2.ForeColor = System.Drawing.Color.Yellow;
            this.zoom2.Location = new System.Drawing.Point(574, 23);
            this.zoom2.Name = "zoom2";
            this.zoom2.Size = new System.Drawing.Size(75, 17);
            this.zoom2.TabIndex = 8;
            this.zoom2.Text = "Zoom 2X";
            this.zoom2.UseVisualStyleBackColor = true;
            this.zoom2.Click += new System.EventHandler(this.Zoom1_Click);
            // 
            // Reset
            // 
            this.Reset.Location = new System.Drawing.Point(655, 16);
            this.Reset.Name = "Reset";
            this.Reset.Size = new System.Drawing.Size(55, 24);
            this.Reset.TabIndex = 7;
            this.Reset.Text = "Reset";
            this.Reset.UseVisualStyleBackColor = true;
            this.Reset.Click += new System.EventHandler(this.Reset_Click);
            // 
            // CalveRoDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.cancelbutton;
            this.ClientSize = new System.Drawing.Size(794, 572);
            this.Controls.Add(this.PreViewBMP);
            this.Controls.Add(this.panel1);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "CalveRoDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.CalveRoDialog_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CalveRoDialog_Paint);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.PreViewBMP, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private Rectangle MyBounds = new Rectangle();

        private Point PanBase = new Point();
        private Point premotion = new Point();
        private Point fixmotion = new Point();

        private Color[,] PixStore = new Color[200, 200];
        private Bitmap hold = new Bitmap(210, 210);

        private int SWidth = 100;
        private double SStrength = 0.75;
        private double Gamma = 0.40;

        private Rectangle orect = new Rectangle();
        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cancelbutton;
        private System.Windows.Forms.Panel PreViewBMP;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.HScrollBar StrengthScroll;
        private System.Windows.Forms.HScrollBar SizeScroll;
        private System.Windows.Forms.HScrollBar GammaScroll;
        private System.Windows.Forms.Label SizeLabel;
        private System.Windows.Forms.Label strengthLabel;
        private System.Windows.Forms.Label GammaLabel;
        private System.Windows.Forms.Button Reset;
        private System.Windows.Forms.RadioButton Zoom1;
        private System.Windows.Forms.RadioButton zoom2;

        private Bitmap BGBMP;
        private Bitmap CheckerBG;

        private bool PanFlag = false;
        private bool MoveFlag = false;
        private bool saver = false;
        }
    }
