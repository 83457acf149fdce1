namespace PelbeBex
{
    partial class RollerBallTR
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.spinCtrl = new System.Windows.Forms.NumericUpDown();
            this.ringCtrl = new System.Windows.Forms.NumericUpDown();
            this.tiltCtrl = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.spinCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ringCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tiltCtrl)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(100, 100);
            this.panel1.TabIndex = 0;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // spinCtrl
            // 
            this.spinCtrl.Location = new System.Drawing.Point(110, 41);
            this.spinCtrl.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.spinCtrl.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.spinCtrl.Name = "spinCtrl";
            this.spinCtrl.Size = new System.Drawing.Size(49, 20);
            this.spinCtrl.TabIndex = 33;
            this.spinCtrl.TabStop = false;
            this.spinCtrl.Tag = "0";
            this.spinCtrl.ValueChanged += new System.EventHandler(this.AllCtrl_ValueChanged);
            // 
            // ringCtrl
            // 
            this.ringCtrl.Location = new System.Drawing.Point(110, 7);
            this.ringCtrl.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.ringCtrl.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.ringCtrl.Name = "ringCtrl";
            this.ringCtrl.Size = new System.Drawing.Size(49, 20);
            this.ringCtrl.TabIndex = 34;
            this.ringCtrl.TabStop = false;
            this.ringCtrl.Tag = "0";
            this.ringCtrl.ValueChanged += new System.EventHandler(this.AllCtrl_ValueChanged);
            // 
            // tiltCtrl
            // 
            this.tiltCtrl.Location = new System.Drawing.Point(110, 75);
            this.tiltCtrl.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.tiltCtrl.Name = "tiltCtrl";
            this.tiltCtrl.Size = new System.Drawing.Size(49, 20);
            this.tiltCtrl.TabIndex = 35;
            this.tiltCtrl.TabStop = false;
            this.tiltCtrl.Tag = "0";
            this.tiltCtrl.ValueChanged += new System.EventHandler(this.AllCtrl_ValueChanged);
            // 
            // RollerBallTR
            // 
            this.Controls.Add(this.tiltCtrl);
            this.Controls.Add(this.spinCtrl);
            this.Controls.Add(this.ringCtrl);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(170, 100);
            this.MinimumSize = new System.Drawing.Size(170, 100);
            this.Name = "RollerBallTR";
            this.Size = new System.Drawing.Size(170, 100);
            ((System.ComponentModel.ISupportInitialize)(this.spinCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ringCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tiltCtrl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown spinCtrl;
        private System.Windows.Forms.NumericUpDown ringCtrl;
        private System.Windows.Forms.NumericUpDown tiltCtrl;
    }
}
