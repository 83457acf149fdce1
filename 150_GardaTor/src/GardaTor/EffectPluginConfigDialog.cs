using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;
using RalveLia;

namespace GardaTor
{
	/// <summary>
	/// Plain dialog over the token's fields. Every change updates the token, and the bar shows
	/// passClass.ThreadID while the rings are drawn.
	/// </summary>
	public class EffectPluginConfigDialog : EffectConfigDialog
	{
		private NumericUpDown epiX, epiY, magnitude, offset, frequency, lineWidth, hue, sat, val;
		private CheckBox keep, realColor, border, preview, smooth;
		private Button bgButton, startButton, endButton, buttonOK, buttonCancel;
		private ProgressBar progressBar1;
		private Timer timer1;
		private bool loading;

		public EffectPluginConfigDialog()
		{
			InitializeComponent();
		}

		protected override void InitialInitToken()
		{
			theEffectToken = new EffectPluginConfigToken(new PointF(0.5f, 0.5f), 200, 0, 20, 1, false, Color.Black, Color.Yellow, Color.Red, true, true, 0, 0, 0, false, true);
		}

		protected override void InitTokenFromDialog()
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;
			token.Epicenter = new PointF((float)epiX.Value, (float)epiY.Value);
			token.Magnitude = (int)magnitude.Value;
			token.Offset = (int)offset.Value;
			token.Frequency = (int)frequency.Value;
			token.LineWidth = (double)lineWidth.Value;
			token.Keep = keep.Checked;
			token.BGColor = bgButton.BackColor;
			token.StartColor = startButton.BackColor;
			token.EndColor = endButton.BackColor;
			token.RealColor = realColor.Checked;
			token.Border = border.Checked;
			token.Hue = (double)hue.Value;
			token.Sat = (double)sat.Value;
			token.Val = (double)val.Value;
			token.Preview = preview.Checked;
			token.Smooth = smooth.Checked;
		}

		protected override void InitDialogFromToken(EffectConfigToken effectToken)
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
			loading = true;
			epiX.Value = (decimal)token.Epicenter.X;
			epiY.Value = (decimal)token.Epicenter.Y;
			magnitude.Value = token.Magnitude;
			offset.Value = token.Offset;
			frequency.Value = token.Frequency;
			lineWidth.Value = (decimal)token.LineWidth;
			keep.Checked = token.Keep;
			bgButton.BackColor = token.BGColor;
			startButton.BackColor = token.StartColor;
			endButton.BackColor = token.EndColor;
			realColor.Checked = token.RealColor;
			border.Checked = token.Border;
			hue.Value = (decimal)token.Hue;
			sat.Value = (decimal)token.Sat;
			val.Value = (decimal)token.Val;
			preview.Checked = token.Preview;
			smooth.Checked = token.Smooth;
			loading = false;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			int y = 8;
			// Epicenter in halves of the image (the effect reads W/2*X, H/2*Y): 0..2, 1 is the
			// centre; 441 is the largest RGB distance, so the tolerance settings stop there and
			// the progress stays within 0..100.
			epiX = AddNumber("Epicenter X", 0, 2, 2, ref y);
			epiY = AddNumber("Epicenter Y", 0, 2, 2, ref y);
			magnitude = AddNumber("Magnitude", 1, 441, 0, ref y);
			offset = AddNumber("Offset", 0, 440, 0, ref y);
			frequency = AddNumber("Frequency", 1, 441, 0, ref y);
			lineWidth = AddNumber("Line Width", 0.5m, 50, 1, ref y);
			hue = AddNumber("Hue Shift", -1, 1, 2, ref y);
			sat = AddNumber("Saturation Shift", -1, 1, 2, ref y);
			val = AddNumber("Value Shift", -1, 1, 2, ref y);
			bgButton = AddColor("Background", 8, y);
			startButton = AddColor("Start Color", 98, y);
			endButton = AddColor("End Color", 188, y);
			y += 30;
			realColor = AddCheck("Real Color", 8, y);
			border = AddCheck("Border", 98, y);
			smooth = AddCheck("Smooth", 188, y);
			y += 24;
			keep = AddCheck("Keep", 8, y);
			preview = AddCheck("Preview", 98, y);
			y += 28;
			this.progressBar1 = new ProgressBar();
			this.progressBar1.Location = new Point(8, y);
			this.progressBar1.Size = new Size(262, 10);
			this.Controls.Add(this.progressBar1);
			y += 16;
			this.buttonOK = new Button();
			this.buttonOK.Text = "OK";
			this.buttonOK.Location = new Point(114, y);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button();
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Location = new Point(195, y);
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.timer1 = new Timer();
			this.timer1.Interval = 100;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			this.timer1.Enabled = true;
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(278, y + 32);
			this.Text = EffectPlugin.StaticName;
			this.ResumeLayout(false);
		}

		private NumericUpDown AddNumber(string text, decimal min, decimal max, int places, ref int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(8, y + 3);
			label.Size = new Size(150, 18);
			NumericUpDown box = new NumericUpDown();
			box.Minimum = min;
			box.Maximum = max;
			box.DecimalPlaces = places;
			box.Increment = places == 0 ? 1 : 0.01m;
			box.Location = new Point(170, y);
			box.Size = new Size(100, 20);
			box.ValueChanged += new EventHandler(this.Changed);
			this.Controls.Add(label);
			this.Controls.Add(box);
			y += 26;
			return box;
		}

		private CheckBox AddCheck(string text, int x, int y)
		{
			CheckBox box = new CheckBox();
			box.Text = text;
			box.Location = new Point(x, y);
			box.Size = new Size(90, 20);
			box.CheckedChanged += new EventHandler(this.Changed);
			this.Controls.Add(box);
			return box;
		}

		private Button AddColor(string text, int x, int y)
		{
			Button button = new Button();
			button.Text = text;
			button.Location = new Point(x, y);
			button.Size = new Size(82, 24);
			button.Click += new EventHandler(this.Color_Click);
			this.Controls.Add(button);
			return button;
		}

		private void Changed(object sender, EventArgs e)
		{
			if (!loading) FinishTokenUpdate();
		}

		private void Color_Click(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			using (ColorDialog cd = new ColorDialog())
			{
				cd.FullOpen = true;
				cd.Color = button.BackColor;
				if (cd.ShowDialog() == DialogResult.OK)
				{
					button.BackColor = cd.Color;
					FinishTokenUpdate();
				}
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			progressBar1.Value = (int)passClass.ThreadID;
		}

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
	}
}
