/*
 * Builds a two-column form of labelled controls for the warp settings and copies values between
 * those controls and the settings token. InitDialogFromToken fills every control, clamping numbers
 * into each control's range. InitTokenFromDialog reads the controls back, so the colour buttons'
 * Tags must be set by the first before the second runs. Each Add helper appends one row to the
 * shared table and advances its row count, so rows appear in call order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace WelsaBex {
	/// <summary>
	/// Edits the warp's settings: the amounts, the intensity curve, the sampling source with its
	/// gradient colours or texture file, the shift and the zoom.
	/// </summary>
	public class EffectPluginConfigDialog : EffectConfigDialog {
		private NumericUpDown ctrlAmnt, dtailAmnt, shiftX, shiftY, zoomAmnt;
		private CheckBox flipShade;
		private ComboBox radIdx, selIdx;
		private Button colorMain, colorHigh, colorShade;
		private TextBox texPath;

		public EffectPluginConfigDialog() {
			Text = EffectPlugin.StaticName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			// Column 0 holds the labels and column 1 the controls; RowCount starts at zero, and
			// AddRow raises it by one per row.
			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
			ctrlAmnt = AddNumber(table, "Warp amount", 0, 1, 2);
			dtailAmnt = AddNumber(table, "Detail (shade by intensity)", 0, 1, 2);
			flipShade = new CheckBox { Text = "Flip shading", AutoSize = true };
			// The empty label keeps the checkbox in the control column, lined up with the boxes
			// above it.
			AddRow(table, "", flipShade);
			radIdx = AddChoice(table, "Intensity curve", "Linear", "Square root", "Square");
			// The item order is the index stored in SelIdx, 0 for Image through 9 for the
			// stretched texture file, so reordering items changes what saved tokens select.
			selIdx = AddChoice(table, "Source", "Image", "Radial gradient", "Lettuce", "Fire", "Silver", "Ice",
				"Clipboard (tiled)", "Clipboard (stretched)", "Texture file (tiled)", "Texture file (stretched)");
			colorMain = AddColor(table, "Gradient centre color");
			colorHigh = AddColor(table, "Gradient top color");
			colorShade = AddColor(table, "Gradient bottom color");
			texPath = new TextBox { Width = 200 };
			Button browse = new Button { Text = "Browse...", AutoSize = true };
			// The file dialog opens at the current path, and the box changes only on OK, so
			// cancelling keeps the old path.
			browse.Click += (s, e) => {
				using (OpenFileDialog open = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All files|*.*", FileName = texPath.Text }) {
					if (open.ShowDialog(this) == DialogResult.OK) texPath.Text = open.FileName;
				}
			};
			FlowLayoutPanel file = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
			file.Controls.Add(texPath);
			file.Controls.Add(browse);
			AddRow(table, "Texture file", file);
			shiftX = AddNumber(table, "Shift X", -1, 1, 2);
			shiftY = AddNumber(table, "Shift Y", -1, 1, 2);
			// Zoom cannot reach zero: its floor is 0.1.
			zoomAmnt = AddNumber(table, "Zoom", 0.1m, 10, 2);

			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			// FinishTokenUpdate runs in the click handler, before the form closes with the
			// button's DialogResult.
			okButton.Click += (s, e) => FinishTokenUpdate();
			FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			// The buttons go in the row after the last AddRow and span both columns; RowCount is
			// not raised for them.
			table.Controls.Add(buttons, 0, table.RowCount);
			table.SetColumnSpan(buttons, 2);
			Controls.Add(table);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		private static void AddRow(TableLayoutPanel table, string label, Control control) {
			table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
			table.Controls.Add(control, 1, table.RowCount);
			// The count rises only after both adds, so label and control share a row and the next
			// call uses the next row.
			table.RowCount++;
		}

		private static NumericUpDown AddNumber(TableLayoutPanel table, string label, decimal min, decimal max, int decimals) {
			// Every numeric box steps by 0.05 whatever its range, so zoom goes from 1.00 to 1.05.
			NumericUpDown number = new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Increment = 0.05m };
			AddRow(table, label, number);
			return number;
		}

		private static ComboBox AddChoice(TableLayoutPanel table, string label, params string[] items) {
			ComboBox choice = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
			choice.Items.AddRange(items);
			AddRow(table, label, choice);
			return choice;
		}

		// The button shows the colour; its Tag holds it as a ColorBgra, alpha included.
		private Button AddColor(TableLayoutPanel table, string label) {
			Button button = new Button { Width = 60 };
			button.Click += (s, e) => {
				using (ColorDialog pick = new ColorDialog { Color = button.BackColor, FullOpen = true }) {
					if (pick.ShowDialog(this) == DialogResult.OK) SetColor(button, ColorBgra.FromColor(pick.Color));
				}
			};
			AddRow(table, label, button);
			return button;
		}

		private static void SetColor(Button button, ColorBgra color) {
			button.Tag = color;
			// The shown colour is forced opaque so that a translucent setting still displays; only
			// the Tag keeps the real alpha.
			button.BackColor = Color.FromArgb(255, color.ToColor());
		}

		private static void SetNumber(NumericUpDown number, double value) {
			// Value outside Minimum..Maximum throws, so the value is clamped first; a Shift X of
			// -1.5 shows as -1, and OK writes that back. The cast to decimal comes before the
			// clamp, so a double outside decimal's range throws there.
			number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, (decimal)value));
		}

		protected override void InitialInitToken() {
			// A new token starts with its constructor's defaults: warp 1, detail 0.5, source 0,
			// zoom 1.
			theEffectToken = new EffectPluginConfigToken();
		}

		protected override void InitDialogFromToken(EffectConfigToken effectToken) {
			EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
			SetNumber(ctrlAmnt, token.CtrlAmnt);
			SetNumber(dtailAmnt, token.DtailAmnt);
			flipShade.Checked = token.FlipShade;
			// Unlike the numbers, the indices are not clamped: radIdx must be 0 to 2 and SelIdx 0
			// to 9, or setting SelectedIndex throws.
			radIdx.SelectedIndex = token.radIdx;
			selIdx.SelectedIndex = token.SelIdx;
			// These calls give each colour button the Tag that InitTokenFromDialog later unboxes.
			SetColor(colorMain, token.ColorMain);
			SetColor(colorHigh, token.ColorHigh);
			SetColor(colorShade, token.ColorShade);
			texPath.Text = token.texPath;
			SetNumber(shiftX, token.Shift.X);
			SetNumber(shiftY, token.Shift.Y);
			SetNumber(zoomAmnt, token.ZoomAmnt);
		}

		protected override void InitTokenFromDialog() {
			EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;
			token.CtrlAmnt = (double)ctrlAmnt.Value;
			token.DtailAmnt = (double)dtailAmnt.Value;
			token.FlipShade = flipShade.Checked;
			token.radIdx = radIdx.SelectedIndex;
			// The list holds ten items, so any selected index fits in a byte.
			token.SelIdx = (byte)selIdx.SelectedIndex;
			// Unboxing needs a ColorBgra in the Tag, so this must run after InitDialogFromToken; a
			// null Tag throws here.
			token.ColorMain = (ColorBgra)colorMain.Tag;
			token.ColorHigh = (ColorBgra)colorHigh.Tag;
			token.ColorShade = (ColorBgra)colorShade.Tag;
			token.texPath = texPath.Text;
			// The decimal box values become floats here, so 0.35 is stored as the nearest float.
			token.Shift = new PointF((float)shiftX.Value, (float)shiftY.Value);
			token.ZoomAmnt = (float)zoomAmnt.Value;
		}
	}
}
