/*
 * Shows a fixed-border, auto-sized dialog that edits four settings of a FrameConfigToken: font
 * family, size, symbol text and antialiasing. The base EffectConfigDialog drives the token through
 * the three overrides: InitialInitToken makes a fresh default token, InitDialogFromToken copies a
 * token into the controls, and InitTokenFromDialog copies the controls back into theEffectToken.
 * Clicking OK runs FinishTokenUpdate and then the dialog closes with DialogResult.OK, while Cancel
 * closes it without that call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace WhichSymbolPlus
{
    /// <summary>
    /// Config dialog: makes and edits the effect's FrameConfigToken (font, size, symbol, antialias).
    /// </summary>
    public class EffectDialog : EffectConfigDialog
    {
        private ComboBox fontFamily;
        private NumericUpDown fontSize;
        private TextBox symbol;
        private CheckBox anti;

        public EffectDialog()
        {
            Text = EffectPlugin.StaticName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // DropDown style lets the user type a family name that is not in the list, and
            // InitTokenFromDialog stores Text as typed, so the token can hold a name no installed
            // family has.
            fontFamily = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Width = 180 };
            // The list holds the families installed when the dialog is built.
            foreach (FontFamily family in FontFamily.Families) fontFamily.Items.Add(family.Name);
            fontSize = new NumericUpDown { Minimum = 1, Maximum = 1000 };
            symbol = new TextBox { Width = 180 };
            anti = new CheckBox { Text = "Antialiasing", AutoSize = true };
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // The handler runs before the button's DialogResult closes the form, so the token is
            // updated first.
            okButton.Click += (s, e) => FinishTokenUpdate();

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            table.Controls.Add(new Label { Text = "Font", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(fontFamily, 1, 0);
            table.Controls.Add(new Label { Text = "Size", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(fontSize, 1, 1);
            table.Controls.Add(new Label { Text = "Symbol", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            table.Controls.Add(symbol, 1, 2);
            table.Controls.Add(anti, 1, 3);
            // With RightToLeft flow the first control added, Cancel, sits at the right edge and OK
            // sits to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // The button row goes in row 4 and spans both columns so it lines up under the whole
            // table.
            table.Controls.Add(buttons, 0, 4);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new FrameConfigToken();
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            // The cast throws InvalidCastException for any token that is not a FrameConfigToken.
            FrameConfigToken token = (FrameConfigToken)effectToken;
            fontFamily.Text = token.FontFamily;
            // NumericUpDown.Value throws outside Minimum..Maximum, so the stored size is clamped
            // first: 0 shows as 1 and 5000 shows as 1000.
            fontSize.Value = Math.Max(fontSize.Minimum, Math.Min(fontSize.Maximum, token.FontSize));
            symbol.Text = token.Symbol;
            anti.Checked = token.Anti;
        }

        protected override void InitTokenFromDialog()
        {
            FrameConfigToken token = (FrameConfigToken)theEffectToken;
            token.FontFamily = fontFamily.Text;
            // The spinner holds a decimal in 1..1000, and the cast to int drops any fraction.
            token.FontSize = (int)fontSize.Value;
            token.Symbol = symbol.Text;
            token.Anti = anti.Checked;
        }
    }
}
