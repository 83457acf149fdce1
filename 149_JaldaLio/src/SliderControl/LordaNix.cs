/*
 * Combines a label, a horizontal scroll bar, a NumericUpDown and a reset button into one slider
 * whose value lives in the NumericUpDown. The scroll bar works in hundredths: its range and
 * position are the NumericUpDown's values times 100, so 1.5 sits at position 150. A scroll sets
 * the NumericUpDown, whose ValueChanged handler re-syncs the bar and raises this control's
 * ValueChanged with the new decimal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace SliderControl
{
    public class LordaNix : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button Rst1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown Nu1;
        private System.Windows.Forms.HScrollBar slider1;

        public LordaNix()
        {
            InitializeComponent();
        }
        // User Properties
        public string LabelText
        {
            set
            {
                try { label1.Text = value; }
                catch { }
            }
            get { return label1.Text; }
        }
        /// <summary>
        /// The setter stores the reset target in Nu1.Tag, which button1_Click reads back; the
        /// getter returns Nu1.Value.
        /// </summary>
        public decimal DefaultValue
        {
            set
            {
                Nu1.Tag = value;
            }
            get { return Nu1.Value; }
        }
        public decimal Value
        {
            set
            {
                this.SuspendLayout();
                // The bar's range is set before its position, because HScrollBar.Value throws when
                // outside Minimum to Maximum.
                slider1.Minimum = (int)(Nu1.Minimum * 100);
                slider1.Maximum = (int)(Nu1.Maximum * 100);
                // NumericUpDown throws when the value lies outside Min to Max, so callers set
                // those first; an actual change also runs numericUpDown1_ValueChanged and raises
                // ValueChanged.
                Nu1.Value = value;
                slider1.Value = (int)(Nu1.Value * 100);
                this.ResumeLayout();
            }
            get { return Nu1.Value; }
        }
        public decimal Max
        {
            set
            {
                Nu1.Maximum = value;
                adjust();
            }
            get { return Nu1.Maximum; }
        }
        public decimal Min
        {
            set
            {
                Nu1.Minimum = value;
                adjust();
            }
            get { return Nu1.Minimum; }
        }
        public decimal DecimalPlaces
        {
            set { Nu1.DecimalPlaces = (int)value; }
            get { return (decimal)Nu1.DecimalPlaces; }
        }
        public decimal Increment
        {
            set { Nu1.Increment = value; }
            get { return Nu1.Increment; }
        }
        // adjust slider limits when Min, Max change
        private void adjust()
        {
            this.SuspendLayout();
            slider1.Minimum = (int)(Nu1.Minimum * 100);
            slider1.Maximum = (int)(Nu1.Maximum * 100);
            this.ResumeLayout();
        }
        public delegate void ValueChangedEventHandler(object sender, decimal e);
        public event ValueChangedEventHandler ValueChanged;
        protected void OnValueChanged(decimal e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // Example: scroll position 250 sets Nu1 to 2.5.
            Nu1.Value = ((decimal)e.NewValue) / 100;
        }
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            adjust();
            // Writes the bar only when it disagrees with the scaled value, e.g. after typing 3
            // into the box while the bar sits at 250.
            if ((decimal)slider1.Value != Nu1.Value * 100)
            {
                slider1.Value = (int)(Nu1.Value * 100);
            }
            OnValueChanged(Nu1.Value);
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Parses the string form of whatever DefaultValue last stored in Nu1.Tag and assigns
            // it, which raises ValueChanged like a typed value.
            Nu1.Value = Convert.ToDecimal(Nu1.Tag.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Rst1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.Nu1 = new System.Windows.Forms.NumericUpDown();
            this.slider1 = new System.Windows.Forms.HScrollBar();
            ((System.ComponentModel.ISupportInitialize)(this.Nu1)).BeginInit();
            this.SuspendLayout();
            // 
            // Rst1
            // 
            this.Rst1.Location = new System.Drawing.Point(275, 3);
            this.Rst1.Name = "Rst1";
            this.Rst1.Size = new System.Drawing.Size(16, 23);
            this.Rst1.TabIndex = 53;
            this.Rst1.Tag = "750";
            this.Rst1.UseVisualStyleBackColor = true;
            this.Rst1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 26);
            this.label1.TabIndex = 52;
            this.label1.Text = "Text";
            // 
            // Nu1
            // 
            this.Nu1.Location = new System.Drawing.Point(221, 5);
            this.Nu1.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Nu1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Nu1.Name = "Nu1";
            this.Nu1.Size = new System.Drawing.Size(56, 20);
            this.Nu1.TabIndex = 51;
            this.Nu1.Tag = "750";
            this.Nu1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Nu1.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Nu1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // slider1
            // 
            this.slider1.LargeChange = 1;
            this.slider1.Location = new System.Drawing.Point(64, 3);
            this.slider1.Maximum = 10;
            this.slider1.Minimum = 1;
            this.slider1.Name = "slider1";
            this.slider1.Size = new System.Drawing.Size(156, 20);
            this.slider1.TabIndex = 50;
            this.slider1.Value = 10;
            this.slider1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // LordaNix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Rst1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Nu1);
            this.Controls.Add(this.slider1);
            this.Name = "LordaNix";
            this.Size = new System.Drawing.Size(293, 29);
            ((System.ComponentModel.ISupportInitialize)(this.Nu1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
