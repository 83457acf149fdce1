namespace ModifyChannelsEffect
{
    partial class ChannelModificationControl
    {
        /// <summary>
        /// Shared by the label captions and the nested combo box item classes, which read their
        /// display text from it by key when each item is constructed.
        /// </summary>
        private readonly static System.Resources.ResourceManager s_ResourceManager = Resources.ResourceManager;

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
            // The designer container is disposed only on an explicit Dispose call; on the
            // finalizer path managed objects are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.tlp_Main = new System.Windows.Forms.TableLayoutPanel();
            this.lbl_Source1 = new System.Windows.Forms.Label();
            this.lbl_Source2 = new System.Windows.Forms.Label();
            this.flp_Source1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbx_SourceChannel1Operation = new System.Windows.Forms.ComboBox();
            this.cbx_SourceChannel1 = new System.Windows.Forms.ComboBox();
            this.nud_Value1 = new System.Windows.Forms.NumericUpDown();
            this.flp_Source2 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbx_SourceChannel2Operation = new System.Windows.Forms.ComboBox();
            this.cbx_SourceChannel2 = new System.Windows.Forms.ComboBox();
            this.nud_Value2 = new System.Windows.Forms.NumericUpDown();
            this.cbx_TargetChannelOperation = new System.Windows.Forms.ComboBox();
            this.lbl_Equals = new System.Windows.Forms.Label();
            this.cbx_TargetChannel = new System.Windows.Forms.ComboBox();
            this.lbl_TargetOperation = new System.Windows.Forms.Label();
            this.lbl_TargetChannel = new System.Windows.Forms.Label();
            this.btn_MoveDown = new System.Windows.Forms.Button();
            this.btn_MoveUp = new System.Windows.Forms.Button();
            this.btn_Add = new System.Windows.Forms.Button();
            this.btn_Remove = new System.Windows.Forms.Button();
            this.chb_Enabled = new System.Windows.Forms.CheckBox();
            this.tlp_Main.SuspendLayout();
            this.flp_Source1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Value1)).BeginInit();
            this.flp_Source2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Value2)).BeginInit();
            this.SuspendLayout();
            // 
            // tlp_Main
            // 
            this.tlp_Main.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlp_Main.ColumnCount = 7;
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this.tlp_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 143F));
            this.tlp_Main.Controls.Add(this.lbl_Source1, 5, 0);
            this.tlp_Main.Controls.Add(this.lbl_Source2, 6, 0);
            this.tlp_Main.Controls.Add(this.flp_Source1, 5, 1);
            this.tlp_Main.Controls.Add(this.flp_Source2, 5, 2);
            this.tlp_Main.Controls.Add(this.cbx_TargetChannelOperation, 4, 1);
            this.tlp_Main.Controls.Add(this.lbl_Equals, 3, 1);
            this.tlp_Main.Controls.Add(this.cbx_TargetChannel, 2, 1);
            this.tlp_Main.Controls.Add(this.lbl_TargetOperation, 4, 0);
            this.tlp_Main.Controls.Add(this.lbl_TargetChannel, 2, 0);
            this.tlp_Main.Controls.Add(this.btn_MoveDown, 1, 2);
            this.tlp_Main.Controls.Add(this.btn_MoveUp, 0, 2);
            this.tlp_Main.Controls.Add(this.btn_Add, 1, 1);
            this.tlp_Main.Controls.Add(this.btn_Remove, 0, 1);
            this.tlp_Main.Controls.Add(this.chb_Enabled, 2, 2);
            this.tlp_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_Main.Location = new System.Drawing.Point(0, 0);
            this.tlp_Main.Margin = new System.Windows.Forms.Padding(0);
            this.tlp_Main.Name = "tlp_Main";
            this.tlp_Main.RowCount = 3;
            this.tlp_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlp_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlp_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlp_Main.Size = new System.Drawing.Size(480, 62);
            this.tlp_Main.TabIndex = 0;
            // 
            // lbl_Source1
            // 
            this.lbl_Source1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Source1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Source1.Location = new System.Drawing.Point(246, 1);
            this.lbl_Source1.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.lbl_Source1.Name = "lbl_Source1";
            this.lbl_Source1.Size = new System.Drawing.Size(91, 15);
            this.lbl_Source1.TabIndex = 2;
            this.lbl_Source1.Text = "Source operation";
            this.lbl_Source1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_Source2
            // 
            this.lbl_Source2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Source2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Source2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_Source2.Location = new System.Drawing.Point(338, 1);
            this.lbl_Source2.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.lbl_Source2.Name = "lbl_Source2";
            this.lbl_Source2.Size = new System.Drawing.Size(142, 15);
            this.lbl_Source2.TabIndex = 3;
            this.lbl_Source2.Text = "Source";
            this.lbl_Source2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flp_Source1
            // 
            this.flp_Source1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlp_Main.SetColumnSpan(this.flp_Source1, 2);
            this.flp_Source1.Controls.Add(this.cbx_SourceChannel1Operation);
            this.flp_Source1.Controls.Add(this.cbx_SourceChannel1);
            this.flp_Source1.Controls.Add(this.nud_Value1);
            this.flp_Source1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flp_Source1.Location = new System.Drawing.Point(246, 17);
            this.flp_Source1.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.flp_Source1.Name = "flp_Source1";
            this.flp_Source1.Size = new System.Drawing.Size(234, 22);
            this.flp_Source1.TabIndex = 9;
            this.flp_Source1.WrapContents = false;
            // 
            // cbx_SourceChannel1Operation
            // 
            this.cbx_SourceChannel1Operation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_SourceChannel1Operation.FormattingEnabled = true;
            this.cbx_SourceChannel1Operation.Location = new System.Drawing.Point(0, 0);
            this.cbx_SourceChannel1Operation.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.cbx_SourceChannel1Operation.MaxDropDownItems = 10;
            this.cbx_SourceChannel1Operation.Name = "cbx_SourceChannel1Operation";
            this.cbx_SourceChannel1Operation.Size = new System.Drawing.Size(90, 21);
            this.cbx_SourceChannel1Operation.TabIndex = 0;
            this.cbx_SourceChannel1Operation.SelectedIndexChanged += new System.EventHandler(this.cbx_SourceChannel1Operation_SelectedIndexChanged);
            // 
            // cbx_SourceChannel1
            // 
            this.cbx_SourceChannel1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_SourceChannel1.FormattingEnabled = true;
            this.cbx_SourceChannel1.Location = new System.Drawing.Point(92, 0);
            this.cbx_SourceChannel1.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.cbx_SourceChannel1.MaxDropDownItems = 10;
            this.cbx_SourceChannel1.Name = "cbx_SourceChannel1";
            this.cbx_SourceChannel1.Size = new System.Drawing.Size(90, 21);
            this.cbx_SourceChannel1.TabIndex = 1;
            this.cbx_SourceChannel1.SelectedIndexChanged += new System.EventHandler(this.cbx_SourceChannel1_SelectedIndexChanged);
            // 
            // nud_Value1
            // 
            this.nud_Value1.Location = new System.Drawing.Point(184, 0);
            this.nud_Value1.Margin = new System.Windows.Forms.Padding(0);
            this.nud_Value1.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nud_Value1.Name = "nud_Value1";
            this.nud_Value1.Size = new System.Drawing.Size(50, 20);
            this.nud_Value1.TabIndex = 2;
            this.nud_Value1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nud_Value1.Visible = false;
            this.nud_Value1.ValueChanged += new System.EventHandler(this.nud_Value1_ValueChanged);
            // 
            // flp_Source2
            // 
            this.flp_Source2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlp_Main.SetColumnSpan(this.flp_Source2, 2);
            this.flp_Source2.Controls.Add(this.cbx_SourceChannel2Operation);
            this.flp_Source2.Controls.Add(this.cbx_SourceChannel2);
            this.flp_Source2.Controls.Add(this.nud_Value2);
            this.flp_Source2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flp_Source2.Location = new System.Drawing.Point(246, 40);
            this.flp_Source2.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.flp_Source2.Name = "flp_Source2";
            this.flp_Source2.Size = new System.Drawing.Size(234, 22);
            this.flp_Source2.TabIndex = 13;
            this.flp_Source2.WrapContents = false;
            // 
            // cbx_SourceChannel2Operation
            // 
            this.cbx_SourceChannel2Operation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_SourceChannel2Operation.FormattingEnabled = true;
            this.cbx_SourceChannel2Operation.Location = new System.Drawing.Point(0, 0);
            this.cbx_SourceChannel2Operation.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.cbx_SourceChannel2Operation.MaxDropDownItems = 10;
            this.cbx_SourceChannel2Operation.Name = "cbx_SourceChannel2Operation";
            this.cbx_SourceChannel2Operation.Size = new System.Drawing.Size(90, 21);
            this.cbx_SourceChannel2Operation.TabIndex = 0;
            this.cbx_SourceChannel2Operation.SelectedIndexChanged += new System.EventHandler(this.cbx_SourceChannel2Operation_SelectedIndexChanged);
            // 
            // cbx_SourceChannel2
            // 
            this.cbx_SourceChannel2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_SourceChannel2.FormattingEnabled = true;
            this.cbx_SourceChannel2.Location = new System.Drawing.Point(92, 0);
            this.cbx_SourceChannel2.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.cbx_SourceChannel2.MaxDropDownItems = 10;
            this.cbx_SourceChannel2.Name = "cbx_SourceChannel2";
            this.cbx_SourceChannel2.Size = new System.Drawing.Size(90, 21);
            this.cbx_SourceChannel2.TabIndex = 1;
            this.cbx_SourceChannel2.SelectedIndexChanged += new System.EventHandler(this.cbx_SourceChannel2_SelectedIndexChanged);
            // 
            // nud_Value2
            // 
            this.nud_Value2.Location = new System.Drawing.Point(184, 0);
            this.nud_Value2.Margin = new System.Windows.Forms.Padding(0);
            this.nud_Value2.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nud_Value2.Name = "nud_Value2";
            this.nud_Value2.Size = new System.Drawing.Size(50, 20);
            this.nud_Value2.TabIndex = 2;
            this.nud_Value2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nud_Value2.Visible = false;
            this.nud_Value2.ValueChanged += new System.EventHandler(this.nud_Value2_ValueChanged);
            // 
            // cbx_TargetChannelOperation
            // 
            this.cbx_TargetChannelOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_TargetChannelOperation.FormattingEnabled = true;
            this.cbx_TargetChannelOperation.Location = new System.Drawing.Point(154, 17);
            this.cbx_TargetChannelOperation.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.cbx_TargetChannelOperation.MaxDropDownItems = 10;
            this.cbx_TargetChannelOperation.Name = "cbx_TargetChannelOperation";
            this.cbx_TargetChannelOperation.Size = new System.Drawing.Size(90, 21);
            this.cbx_TargetChannelOperation.TabIndex = 8;
            this.cbx_TargetChannelOperation.SelectedIndexChanged += new System.EventHandler(this.cbx_TargetChannelOperation_SelectedIndexChanged);
            // 
            // lbl_Equals
            // 
            this.lbl_Equals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Equals.Location = new System.Drawing.Point(140, 17);
            this.lbl_Equals.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.lbl_Equals.Name = "lbl_Equals";
            this.lbl_Equals.Size = new System.Drawing.Size(13, 22);
            this.lbl_Equals.TabIndex = 7;
            this.lbl_Equals.Text = "=";
            this.lbl_Equals.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbx_TargetChannel
            // 
            this.cbx_TargetChannel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbx_TargetChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx_TargetChannel.FormattingEnabled = true;
            this.cbx_TargetChannel.Location = new System.Drawing.Point(49, 17);
            this.cbx_TargetChannel.Margin = new System.Windows.Forms.Padding(3, 1, 0, 0);
            this.cbx_TargetChannel.MaxDropDownItems = 10;
            this.cbx_TargetChannel.Name = "cbx_TargetChannel";
            this.cbx_TargetChannel.Size = new System.Drawing.Size(90, 21);
            this.cbx_TargetChannel.TabIndex = 6;
            this.cbx_TargetChannel.SelectedIndexChanged += new System.EventHandler(this.cbx_TargetChannel_SelectedIndexChanged);
            // 
            // lbl_TargetOperation
            // 
            this.lbl_TargetOperation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_TargetOperation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TargetOperation.Location = new System.Drawing.Point(154, 1);
            this.lbl_TargetOperation.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.lbl_TargetOperation.Name = "lbl_TargetOperation";
            this.lbl_TargetOperation.Size = new System.Drawing.Size(91, 15);
            this.lbl_TargetOperation.TabIndex = 1;
            this.lbl_TargetOperation.Text = "Target operation";
            this.lbl_TargetOperation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_TargetChannel
            // 
            this.lbl_TargetChannel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_TargetChannel.Location = new System.Drawing.Point(49, 1);
            this.lbl_TargetChannel.Margin = new System.Windows.Forms.Padding(3, 1, 0, 0);
            this.lbl_TargetChannel.Name = "lbl_TargetChannel";
            this.lbl_TargetChannel.Size = new System.Drawing.Size(90, 15);
            this.lbl_TargetChannel.TabIndex = 0;
            this.lbl_TargetChannel.Text = "Target channel";
            this.lbl_TargetChannel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btn_MoveDown
            // 
            this.btn_MoveDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_MoveDown.Location = new System.Drawing.Point(23, 39);
            this.btn_MoveDown.Margin = new System.Windows.Forms.Padding(0);
            this.btn_MoveDown.Name = "btn_MoveDown";
            this.btn_MoveDown.Size = new System.Drawing.Size(23, 23);
            this.btn_MoveDown.TabIndex = 11;
            this.btn_MoveDown.Text = "˅";
            this.btn_MoveDown.UseVisualStyleBackColor = true;
            this.btn_MoveDown.Click += new System.EventHandler(this.btn_MoveDown_Click);
            // 
            // btn_MoveUp
            // 
            this.btn_MoveUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_MoveUp.Location = new System.Drawing.Point(0, 39);
            this.btn_MoveUp.Margin = new System.Windows.Forms.Padding(0);
            this.btn_MoveUp.Name = "btn_MoveUp";
            this.btn_MoveUp.Size = new System.Drawing.Size(23, 23);
            this.btn_MoveUp.TabIndex = 10;
            this.btn_MoveUp.Text = "˄";
            this.btn_MoveUp.UseVisualStyleBackColor = true;
            this.btn_MoveUp.Click += new System.EventHandler(this.btn_MoveUp_Click);
            // 
            // btn_Add
            // 
            this.btn_Add.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Add.Location = new System.Drawing.Point(23, 16);
            this.btn_Add.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Add.Name = "btn_Add";
            this.btn_Add.Size = new System.Drawing.Size(23, 23);
            this.btn_Add.TabIndex = 5;
            this.btn_Add.Text = "+";
            this.btn_Add.UseVisualStyleBackColor = true;
            this.btn_Add.Click += new System.EventHandler(this.btn_Add_Click);
            // 
            // btn_Remove
            // 
            this.btn_Remove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Remove.Location = new System.Drawing.Point(0, 16);
            this.btn_Remove.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Remove.Name = "btn_Remove";
            this.btn_Remove.Size = new System.Drawing.Size(23, 23);
            this.btn_Remove.TabIndex = 4;
            this.btn_Remove.Text = "×";
            this.btn_Remove.UseVisualStyleBackColor = true;
            this.btn_Remove.Click += new System.EventHandler(this.btn_Remove_Click);
            // 
            // chb_Enabled
            // 
            this.chb_Enabled.AutoSize = true;
            this.chb_Enabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chb_Enabled.Location = new System.Drawing.Point(49, 40);
            this.chb_Enabled.Margin = new System.Windows.Forms.Padding(3, 1, 0, 0);
            this.chb_Enabled.Name = "chb_Enabled";
            this.chb_Enabled.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.chb_Enabled.Size = new System.Drawing.Size(90, 22);
            this.chb_Enabled.TabIndex = 12;
            this.chb_Enabled.Text = "Enabled";
            this.chb_Enabled.UseVisualStyleBackColor = true;
            this.chb_Enabled.CheckedChanged += new System.EventHandler(this.chb_Enabled_CheckedChanged);
            // 
            // ChannelModificationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tlp_Main);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.Name = "ChannelModificationControl";
            this.Size = new System.Drawing.Size(480, 62);
            this.tlp_Main.ResumeLayout(false);
            this.tlp_Main.PerformLayout();
            this.flp_Source1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nud_Value1)).EndInit();
            this.flp_Source2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nud_Value2)).EndInit();
            this.ResumeLayout(false);
		}
        #endregion

        /// <summary>
        /// Filled in by InitializeComponent, which the constructor runs before anything else
        /// touches these fields.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlp_Main;
        private System.Windows.Forms.Button btn_MoveDown;
        private System.Windows.Forms.Button btn_MoveUp;
        private System.Windows.Forms.Button btn_Add;
        private System.Windows.Forms.Label lbl_Source2;
        private System.Windows.Forms.FlowLayoutPanel flp_Source1;
        private System.Windows.Forms.ComboBox cbx_SourceChannel1Operation;
        private System.Windows.Forms.ComboBox cbx_SourceChannel1;
        private System.Windows.Forms.NumericUpDown nud_Value1;
        private System.Windows.Forms.Label lbl_Source1;
        private System.Windows.Forms.FlowLayoutPanel flp_Source2;
        private System.Windows.Forms.ComboBox cbx_SourceChannel2Operation;
        private System.Windows.Forms.ComboBox cbx_SourceChannel2;
        private System.Windows.Forms.NumericUpDown nud_Value2;
        private System.Windows.Forms.ComboBox cbx_TargetChannelOperation;
        private System.Windows.Forms.Label lbl_Equals;
        private System.Windows.Forms.ComboBox cbx_TargetChannel;
        private System.Windows.Forms.Label lbl_TargetOperation;
        private System.Windows.Forms.Label lbl_TargetChannel;
        private System.Windows.Forms.Button btn_Remove;
        private System.Windows.Forms.CheckBox chb_Enabled;
    }
}
