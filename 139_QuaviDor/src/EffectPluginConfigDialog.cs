/*
 * Builds a fixed-size WinForms dialog for the brush settings and moves values between its controls
 * and the effect token. Rows are added top to bottom into a two-column table, labels on the left
 * and controls on the right, with OK and Cancel in a last row that spans both columns.
 * InitialInitToken supplies defaults, InitDialogFromToken copies a token into the controls through
 * SetNumber's clamping, and InitTokenFromDialog copies the controls back. Clicking OK calls
 * FinishTokenUpdate before the dialog closes.
 */
using System;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace QuaviDor
{
    /// <summary>
    /// Edits the brush stroke settings: width, complexity, direction, variance, bristles, keep and gloss.
    /// </summary>
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private NumericUpDown widthBox, complexityBox, directionBox, varianceBox, bristlesBox;
        private CheckBox keepBox, glossBox;

        public EffectPluginConfigDialog()
        {
            Text = EffectPlugin.StaticName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // With AutoSize and GrowAndShrink the form fits the table, so no size is set by hand.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            // The width is at least 1: the stroke spacing divides by (int)(width * 2).
            widthBox = AddNumber(table, "Brush width", 1, 50, 1, 0.5m);
            complexityBox = AddNumber(table, "Complexity", 1, 50, 1, 1);
            directionBox = AddNumber(table, "Direction (degrees)", 0, 360, 0, 5);
            // The upper limit of 3.14 keeps the variance just under pi radians.
            varianceBox = AddNumber(table, "Variance (radians)", 0, 3.14m, 2, 0.05m);
            bristlesBox = AddNumber(table, "Bristles", 1, 20, 0, 1);
            keepBox = new CheckBox { Text = "Keep (no strokes)", AutoSize = true };
            // Checkboxes carry their own text, so their label cell stays empty.
            AddRow(table, "", keepBox);
            glossBox = new CheckBox { Text = "Gloss", AutoSize = true };
            AddRow(table, "", glossBox);

            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += (s, e) => FinishTokenUpdate();
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancelButton);
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.Add(okButton);
            // RowCount is already one past the last row AddRow filled, so the buttons go below all
            // the rows.
            table.Controls.Add(buttons, 0, table.RowCount);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            // Both cells use the current RowCount as the row index; incrementing it afterwards
            // makes the next call fill the next row.
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
            table.Controls.Add(control, 1, table.RowCount);
            table.RowCount++;
        }

        private static NumericUpDown AddNumber(TableLayoutPanel table, string label, decimal min, decimal max, int decimals, decimal step)
        {
            // DecimalPlaces sets the shown precision and Increment sets the arrow step, for
            // example 0.5 for the width.
            NumericUpDown number = new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Increment = step };
            AddRow(table, label, number);
            return number;
        }

        private static void SetNumber(NumericUpDown number, double value)
        {
            // Clamps the value into the box's range before assigning it, because NumericUpDown
            // rejects values outside that range. For example, a width of 60 shows as 50 and a
            // width of 0.2 shows as 1. A NaN or infinite value fails in the decimal cast.
            number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, (decimal)value));
        }

        protected override void InitialInitToken()
        {
            // These defaults are used before any token exists; the dialog shows them after
            // clamping.
            theEffectToken = new EffectPluginConfigToken(3.0, 5.0, 45.0, 0.5, 1, false, false);
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            SetNumber(widthBox, token.BrushWidth);
            SetNumber(complexityBox, token.Complexity);
            SetNumber(directionBox, token.Direction);
            SetNumber(varianceBox, token.Variance);
            SetNumber(bristlesBox, token.Bristles);
            keepBox.Checked = token.Keep;
            glossBox.Checked = token.Gloss;
        }

        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;
            token.BrushWidth = (double)widthBox.Value;
            token.Complexity = (double)complexityBox.Value;
            token.Direction = (double)directionBox.Value;
            token.Variance = (double)varianceBox.Value;
            // Bristles has no decimal places, and the int cast drops any fraction.
            token.Bristles = (int)bristlesBox.Value;
            token.Keep = keepBox.Checked;
            token.Gloss = glossBox.Checked;
        }
    }
}
