/*
 * Builds a fixed-size dialog with one numeric field for the height scale, plus OK and Cancel
 * buttons, and follows the effect dialog cycle. InitialInitToken supplies a default token,
 * InitDialogFromToken copies the token's Scale into the field, and InitTokenFromDialog copies it
 * back. The OK click also calls FinishTokenUpdate, so the token holds the field's value when the
 * dialog closes.
 */
using System;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace HeightToNormal
{
    // Config dialog: edits the token's height Scale.
    public class HeightToNormalPluginConfigDialog : EffectConfigDialog
    {
        private NumericUpDown scale;

        public HeightToNormalPluginConfigDialog()
        {
            Text = HeightToNormalPlugin.StaticName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // The field accepts 0 to 100 in steps of 0.1, shown with two decimals.
            scale = new NumericUpDown { Minimum = 0, Maximum = 100, DecimalPlaces = 2, Increment = 0.1m };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Runs alongside the OK button's DialogResult, before the form closes, so the edited
            // value reaches the token.
            okButton.Click += (s, e) => FinishTokenUpdate();

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            table.Controls.Add(new Label { Text = "Height scale", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(scale, 1, 0);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            table.Controls.Add(buttons, 0, 1);
            // The button row spans both columns, so the buttons sit under the label and the field
            // together.
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new HeightToNormalPluginConfigToken();
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            HeightToNormalPluginConfigToken token = (HeightToNormalPluginConfigToken)effectToken;
            // Clamps the stored scale to the field's range before assigning it, because
            // NumericUpDown rejects out-of-range values. A token scale of 250 shows as 100, and -3
            // shows as 0.
            scale.Value = Math.Max(scale.Minimum, Math.Min(scale.Maximum, (decimal)token.Scale));
        }

        protected override void InitTokenFromDialog()
        {
            ((HeightToNormalPluginConfigToken)theEffectToken).Scale = (float)scale.Value;
        }
    }
}
