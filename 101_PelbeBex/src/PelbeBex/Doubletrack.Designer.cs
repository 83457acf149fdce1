namespace PelbeBex
{
    partial class DoubleTrack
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
			this.tVal = new System.Windows.Forms.TextBox();
			this.bVal = new System.Windows.Forms.TextBox();
			this.resettop = new System.Windows.Forms.Button();
			this.resetbot = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Location = new System.Drawing.Point( 0, 0 );
			this.panel1.Margin = new System.Windows.Forms.Padding( 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size( 250, 50 );
			this.panel1.TabIndex = 0;
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler( this.panel1_MouseDown );
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler( this.panel1_MouseUp );
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler( this.panel1_MouseMove );
			// 
			// tVal
			// 
			this.tVal.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.tVal.Location = new System.Drawing.Point( 253, 1 );
			this.tVal.Name = "tVal";
			this.tVal.Size = new System.Drawing.Size( 47, 20 );
			this.tVal.TabIndex = 1;
			this.tVal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tVal.TextChanged += new System.EventHandler( this.AllCtrl_ValueChanged );
			// 
			// bVal
			// 
			this.bVal.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.bVal.Location = new System.Drawing.Point( 253, 27 );
			this.bVal.Name = "bVal";
			this.bVal.Size = new System.Drawing.Size( 47, 20 );
			this.bVal.TabIndex = 1;
			this.bVal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.bVal.TextChanged += new System.EventHandler( this.AllCtrl_ValueChanged );
			// 
			// resettop
			// 
			this.resettop.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.resettop.Font = new System.Drawing.Font( "Arial Narrow", 5.25F );
			this.resettop.Location = new System.Drawing.Point( 303, 2 );
			this.resettop.Name = "resettop";
			this.resettop.Size = new System.Drawing.Size( 28, 19 );
			this.resettop.TabIndex = 2;
			this.resettop.Text = "Reset";
			this.resettop.UseVisualStyleBackColor = true;
			this.resettop.Click += new System.EventHandler( this.resettop_Click );
			// 
			// resetbot
			// 
			this.resetbot.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.resetbot.Font = new System.Drawing.Font( "Arial Narrow", 5.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this.resetbot.Location = new System.Drawing.Point( 303, 27 );
			this.resetbot.Name = "resetbot";
			this.resetbot.Size = new System.Drawing.Size( 28, 17 );
			this.resetbot.TabIndex = 3;
			this.resetbot.Text = "Reset";
			this.resetbot.UseVisualStyleBackColor = true;
			this.resetbot.Click += new System.EventHandler( this.resetbot_Click );
			// 
			// DoubleTrack
			// 
			this.Controls.Add( this.resetbot );
			this.Controls.Add( this.resettop );
			this.Controls.Add( this.bVal );
			this.Controls.Add( this.tVal );
			this.Controls.Add( this.panel1 );
			this.DoubleBuffered = true;
			this.Margin = new System.Windows.Forms.Padding( 0 );
			this.MaximumSize = new System.Drawing.Size( 330, 50 );
			this.MinimumSize = new System.Drawing.Size( 330, 50 );
			this.Name = "DoubleTrack";
			this.Size = new System.Drawing.Size( 330, 50 );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox tVal;
		private System.Windows.Forms.TextBox bVal;
		private System.Windows.Forms.Button resettop;
		private System.Windows.Forms.Button resetbot;
    }
}
