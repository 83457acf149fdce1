using System;
using System.Drawing;
using System.Windows.Forms;
using OptionBased.Dialogs;
using OptionControls;
using PaintDotNet.Effects;

namespace OptionBased.Effects
{
    /// <summary>
    /// The host's config dialog of an OptionBasedEffect. Its token starts with the options'
    /// defaults. Shown by the host, it stays out of sight and opens the effect's OptionBasedDialog
    /// on the token's values; every change that does not suppress token updates goes into the
    /// token at once (for the host's preview), OK keeps the values, Cancel restores the token.
    /// </summary>
    public sealed class OptionBasedEffectConfigDialog : EffectConfigDialog
    {
        private readonly OptionBasedEffect _effect;
        private OptionDictionary _values;

        internal OptionBasedEffectConfigDialog(OptionBasedEffect effect)
        {
            _effect = effect;
            theEffectToken = effect.CreateDefaultToken();
            _values = new OptionDictionary(((OptionBasedEffectConfigToken)theEffectToken).Items);

            Text = effect.Name;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(-32000, -32000);
            Size = new Size(1, 1);
        }

        protected override void InitDialogFromToken(EffectConfigToken effectTokenCopy)
        {
            _values = new OptionDictionary(((OptionBasedEffectConfigToken)effectTokenCopy).Items);
        }

        protected override void InitTokenFromDialog()
        {
            ((OptionBasedEffectConfigToken)theEffectToken).Items = new OptionDictionary(_values);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The option dialog opens once this window's modal loop runs.
            BeginInvoke(new MethodInvoker(ShowOptions));
        }

        private void ShowOptions()
        {
            OptionDictionary before = new OptionDictionary(_values);
            _effect.InitUi();
            DialogResult result;
            using (OptionBasedEffectDialog dialog = OptionBasedEffectDialog.Create(_effect, _values))
            {
                dialog.TokenUpdate += OptionsTokenUpdate;
                // Owned by the host's window, not by this one, which is out of sight.
                result = dialog.ShowDialog(Owner, ref _values);
            }
            if (result != DialogResult.OK)
            {
                _values = before;
                result = DialogResult.Cancel;
            }
            FinishTokenUpdate();
            DialogResult = result;
        }

        private void OptionsTokenUpdate(object sender, EventArgs e)
        {
            foreach (OptionControl option in _effect.Options)
            {
                option.OptionToValues(_values);
            }
            FinishTokenUpdate();
        }
    }

    /// <summary>
    /// The OptionBasedDialog of an effect: its options are the effect's, built by OnSetupOptions
    /// and adapted by OnAdaptOptions, set to the given values when shown, laid out as the
    /// effect's ConfigurationOfDialog says.
    /// </summary>
    internal sealed class OptionBasedEffectDialog : OptionBasedDialog
    {
        private readonly OptionBasedEffect _effect;
        private readonly ConfigurationOfDialog _configuration;
        private readonly OptionDictionary _initialValues;

        private OptionBasedEffectDialog(OptionBasedEffect effect, ConfigurationOfDialog configuration, OptionDictionary initialValues)
            : base(effect.Context.Id, effect.Context, true)
        {
            _effect = effect;
            _configuration = configuration;
            _initialValues = initialValues;
        }

        private OptionBasedEffectDialog(OptionBasedEffect effect, ConfigurationOfDialog configuration, OptionDictionary initialValues, Enum focusedOption)
            : base(effect.Context.Id, effect.Context, true, focusedOption)
        {
            _effect = effect;
            _configuration = configuration;
            _initialValues = initialValues;
        }

        internal static OptionBasedEffectDialog Create(OptionBasedEffect effect, OptionDictionary initialValues)
        {
            ConfigurationOfDialog configuration = effect.OnCustomizeDialog() ?? new ConfigurationOfDialog();
            return configuration.OptionFocusedOnActivation == null
                ? new OptionBasedEffectDialog(effect, configuration, initialValues)
                : new OptionBasedEffectDialog(effect, configuration, initialValues, configuration.OptionFocusedOnActivation);
        }

        /// <summary>
        /// Raised on a change of an option that does not suppress token updates.
        /// </summary>
        public event EventHandler TokenUpdate;

        protected override OptionControlList OnSetupOptions(OptionContext optContext)
        {
            return _effect.SetupOptions(optContext);
        }

        protected override void OnAdaptOptions()
        {
            _effect.OnAdaptOptions();
        }

        protected override void OnShowSetup()
        {
            foreach (OptionControl option in _effect.Options)
            {
                option.ValuesToOption(_initialValues);
            }
            foreach (OptionControl option in _effect.Options)
            {
                option.ValueChanged += Option_ValueChanged;
            }

            if (_configuration.IsSizable)
            {
                FormBorderStyle = FormBorderStyle.Sizable;
            }
            if (_configuration.WidthScale > 0 && _configuration.WidthScale != 1.0)
            {
                ClientSize = new Size((int)Math.Round(ClientSize.Width * _configuration.WidthScale), ClientSize.Height);
            }
        }

        private void Option_ValueChanged(object sender, OptionValueEventArgs ovea)
        {
            if (!ovea.SuppressTokenUpdate)
            {
                TokenUpdate?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
