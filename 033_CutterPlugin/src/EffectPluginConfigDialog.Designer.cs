using System.Windows.Forms;
using System.ComponentModel;

namespace CutterPlugin
{
    partial class EffectPluginConfigDialog
    {
        private Panel buttonPanel;
        private Panel imagePanel;
        private Button cuttingButton;
        private Button saveResultButton;
        private Button selectButton;
        private Button saveMarkupButton;
        private Button loadMarkupButton;
        private Button infoButton;
        private Button saveMarkupAsButton;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EffectPluginConfigDialog));
            this.buttonPanel = new Panel();
            this.saveMarkupAsButton = new Button();
            this.infoButton = new Button();
            this.loadMarkupButton = new Button();
            this.saveMarkupButton = new Button();
            this.selectButton = new Button();
            this.cuttingButton = new Button();
            this.saveResultButton = new Button();
            this.imagePanel = new Panel();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonPanel.BorderStyle = BorderStyle.FixedSingle;
            this.buttonPanel.Controls.Add(this.saveMarkupAsButton);
            this.buttonPanel.Controls.Add(this.infoButton);
            this.buttonPanel.Controls.Add(this.loadMarkupButton);
            this.buttonPanel.Controls.Add(this.saveMarkupButton);
            this.buttonPanel.Controls.Add(this.selectButton);
            this.buttonPanel.Controls.Add(this.cuttingButton);
            this.buttonPanel.Controls.Add(this.saveResultButton);
            this.buttonPanel.Location = new System.Drawing.Point(460, 0);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(36, 400);
            this.buttonPanel.TabIndex = 2;
            // 
            // saveMarkupAsButton
            // 
            this.saveMarkupAsButton.Image = global::CutterPlugin.Properties.Resources.SaveMarkupAs;
            this.saveMarkupAsButton.ImeMode = ImeMode.NoControl;
            this.saveMarkupAsButton.Location = new System.Drawing.Point(5, 131);
            this.saveMarkupAsButton.Name = "saveMarkupAsButton";
            this.saveMarkupAsButton.Size = new System.Drawing.Size(26, 26);
            this.saveMarkupAsButton.TabIndex = 8;
            this.saveMarkupAsButton.UseVisualStyleBackColor = true;
            this.saveMarkupAsButton.Click += saveMarkupAsButton_Click;
            // 
            // infoButton
            // 
            this.infoButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.infoButton.Image = global::CutterPlugin.Properties.Resources.InfoButton;
            this.infoButton.ImeMode = ImeMode.NoControl;
            this.infoButton.Location = new System.Drawing.Point(5, 369);
            this.infoButton.Name = "infoButton";
            this.infoButton.Size = new System.Drawing.Size(26, 26);
            this.infoButton.TabIndex = 7;
            this.infoButton.UseVisualStyleBackColor = true;
            this.infoButton.Click += infoButton_Click;
            // 
            // loadMarkupButton
            // 
            this.loadMarkupButton.Image = global::CutterPlugin.Properties.Resources.OpenMarkup;
            this.loadMarkupButton.ImeMode = ImeMode.NoControl;
            this.loadMarkupButton.Location = new System.Drawing.Point(5, 163);
            this.loadMarkupButton.Name = "loadMarkupButton";
            this.loadMarkupButton.Size = new System.Drawing.Size(26, 26);
            this.loadMarkupButton.TabIndex = 6;
            this.loadMarkupButton.UseVisualStyleBackColor = true;
            this.loadMarkupButton.Click += loadMarkupButton_Click;
            // 
            // saveMarkupButton
            // 
            this.saveMarkupButton.Image = global::CutterPlugin.Properties.Resources.SaveMarkup;
            this.saveMarkupButton.ImeMode = ImeMode.NoControl;
            this.saveMarkupButton.Location = new System.Drawing.Point(5, 99);
            this.saveMarkupButton.Name = "saveMarkupButton";
            this.saveMarkupButton.Size = new System.Drawing.Size(26, 26);
            this.saveMarkupButton.TabIndex = 5;
            this.saveMarkupButton.UseVisualStyleBackColor = true;
            this.saveMarkupButton.Click += saveMarkupButton_Click;
            // 
            // selectButton
            // 
            this.selectButton.Image = global::CutterPlugin.Properties.Resources.IconArrow;
            this.selectButton.Location = new System.Drawing.Point(5, 35);
            this.selectButton.Name = "selectButton";
            this.selectButton.Size = new System.Drawing.Size(26, 26);
            this.selectButton.TabIndex = 2;
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += selectButton_Click;
            // 
            // cuttingButton
            // 
            this.cuttingButton.Image = global::CutterPlugin.Properties.Resources.IconCutter;
            this.cuttingButton.ImeMode = ImeMode.NoControl;
            this.cuttingButton.Location = new System.Drawing.Point(5, 3);
            this.cuttingButton.Name = "cuttingButton";
            this.cuttingButton.Size = new System.Drawing.Size(26, 26);
            this.cuttingButton.TabIndex = 4;
            this.cuttingButton.UseVisualStyleBackColor = true;
            this.cuttingButton.Click += sliceButton_Click;
            // 
            // saveResultButton
            // 
            this.saveResultButton.Image = global::CutterPlugin.Properties.Resources.SaveForWeb;
            this.saveResultButton.Location = new System.Drawing.Point(5, 67);
            this.saveResultButton.Name = "saveResultButton";
            this.saveResultButton.Size = new System.Drawing.Size(26, 26);
            this.saveResultButton.TabIndex = 3;
            this.saveResultButton.UseVisualStyleBackColor = true;
            this.saveResultButton.Click += saveResultButton_Click;
            // 
            // imagePanel
            // 
            this.imagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.imagePanel.AutoScroll = true;
            this.imagePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(207)))));
            this.imagePanel.Location = new System.Drawing.Point(0, 0);
            this.imagePanel.Name = "imagePanel";
            this.imagePanel.Size = new System.Drawing.Size(460, 400);
            this.imagePanel.TabIndex = 3;
            this.imagePanel.SizeChanged += imagePanel_SizeChanged;
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 400);
            this.Controls.Add(this.imagePanel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new Padding(48, 22, 48, 22);
            this.MaximizeBox = true;
            this.Name = "EffectPluginConfigDialog";
            this.ShowIcon = false;
            this.Text = "Нарезка изображения";
            this.FormClosed += EffectPluginConfigDialog_FormClosed;
            this.Load += EffectPluginConfigDialog_Load;
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
