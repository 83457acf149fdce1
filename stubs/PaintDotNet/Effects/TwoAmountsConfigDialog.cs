// Stand-in for the host's built-in two-amount dialog and its token: a plain form with a labelled slider
// per amount (minimum, maximum and default set by the effect), OK and Cancel.
using System;
using System.Windows.Forms;

namespace PaintDotNet.Effects
{
    public class TwoAmountsConfigToken : EffectConfigToken
    {
        public TwoAmountsConfigToken(int amount1, int amount2) { Amount1 = amount1; Amount2 = amount2; }
        protected TwoAmountsConfigToken(TwoAmountsConfigToken copyMe) : base(copyMe) { Amount1 = copyMe.Amount1; Amount2 = copyMe.Amount2; }

        public int Amount1 { get; set; }
        public int Amount2 { get; set; }

        public override object Clone() => new TwoAmountsConfigToken(this);
    }

    public class TwoAmountsConfigDialog : EffectConfigDialog
    {
        private readonly Label label1 = new Label { AutoSize = true }, label2 = new Label { AutoSize = true };
        private readonly Label value1 = new Label { AutoSize = true }, value2 = new Label { AutoSize = true };
        private readonly TrackBar bar1 = new TrackBar { Width = 240, Name = "Amount1" }, bar2 = new TrackBar { Width = 240, Name = "Amount2" };

        public TwoAmountsConfigDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] { label1, bar1, value1, label2, bar2, value2 });
            bar1.ValueChanged += (s, e) => { value1.Text = bar1.Value.ToString(); FinishTokenUpdate(); };
            bar2.ValueChanged += (s, e) => { value2.Text = bar2.Value.ToString(); FinishTokenUpdate(); };

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            panel.Controls.Add(buttons);
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Amount1Label { get => label1.Text; set => label1.Text = value; }
        public int Amount1Minimum { get => bar1.Minimum; set => bar1.Minimum = value; }
        public int Amount1Maximum { get => bar1.Maximum; set => bar1.Maximum = value; }
        /// <summary>The starting value: the slider and the token take it.</summary>
        public int Amount1Default { get => ((TwoAmountsConfigToken)theEffectToken).Amount1; set => bar1.Value = Clamp(bar1, ((TwoAmountsConfigToken)theEffectToken).Amount1 = value); }

        public string Amount2Label { get => label2.Text; set => label2.Text = value; }
        public int Amount2Minimum { get => bar2.Minimum; set => bar2.Minimum = value; }
        public int Amount2Maximum { get => bar2.Maximum; set => bar2.Maximum = value; }
        public int Amount2Default { get => ((TwoAmountsConfigToken)theEffectToken).Amount2; set => bar2.Value = Clamp(bar2, ((TwoAmountsConfigToken)theEffectToken).Amount2 = value); }

        private static int Clamp(TrackBar bar, int v) => Math.Max(bar.Minimum, Math.Min(bar.Maximum, v));

        protected override void InitialInitToken() { theEffectToken = new TwoAmountsConfigToken(0, 0); }

        protected override void InitDialogFromToken(EffectConfigToken effectTokenCopy)
        {
            TwoAmountsConfigToken token = (TwoAmountsConfigToken)effectTokenCopy;
            bar1.Value = Clamp(bar1, token.Amount1);
            bar2.Value = Clamp(bar2, token.Amount2);
        }

        protected override void InitTokenFromDialog()
        {
            TwoAmountsConfigToken token = (TwoAmountsConfigToken)theEffectToken;
            token.Amount1 = bar1.Value;
            token.Amount2 = bar2.Value;
        }
    }
}
