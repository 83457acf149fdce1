// Stand-in for the host's EffectConfigDialog: a Form that holds the effect's token and tells the host when it changes.
using System;
using System.Windows.Forms;

namespace PaintDotNet.Effects
{
    public class EffectConfigDialog : PdnBaseForm
    {
        protected EffectConfigToken theEffectToken;
        private Surface effectSourceSurface;
        private bool initialized;

        public EffectConfigDialog()
        {
            if (!DesignMode) { InitialInitToken(); }
        }

        public event EventHandler EffectTokenChanged;

        public Effect Effect { get; set; }

        /// <summary>The host's services, as the effect has them.</summary>
        public IServiceProvider Services => Effect?.Services ?? HostServices.Instance;

        public EffectEnvironmentParameters EnvironmentParameters
        {
            get => Effect?.EnvironmentParameters ?? EffectEnvironmentParameters.DefaultParameters;
        }

        public Surface EffectSourceSurface
        {
            get => effectSourceSurface ?? Effect?.EnvironmentParameters.SourceSurface;
            set => effectSourceSurface = value;
        }

        public EffectConfigToken EffectToken
        {
            get => theEffectToken;
            set
            {
                theEffectToken = value;
                OnEffectTokenChanged();
                if (theEffectToken != null) InitDialogFromToken((EffectConfigToken)theEffectToken.Clone());
            }
        }

        /// <summary>Makes the default token; a dialog overrides it and sets theEffectToken.</summary>
        protected virtual void InitialInitToken() { theEffectToken = null; }

        protected virtual void InitDialogFromToken(EffectConfigToken effectTokenCopy) { }

        protected virtual void InitTokenFromDialog() { }

        protected virtual void OnEffectTokenChanged() => EffectTokenChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Copies the dialog's state into the token and tells the host (for the preview).</summary>
        public void FinishTokenUpdate()
        {
            InitTokenFromDialog();
            OnEffectTokenChanged();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!initialized && theEffectToken != null) { initialized = true; InitDialogFromToken((EffectConfigToken)theEffectToken.Clone()); }
        }
    }

    public class EffectConfigDialog<TEffect, TToken> : EffectConfigDialog
        where TEffect : Effect
        where TToken : EffectConfigToken
    {
        public new TEffect Effect { get => (TEffect)base.Effect; set => base.Effect = value; }

        public new TToken EffectToken { get => (TToken)base.EffectToken; set => base.EffectToken = value; }

        protected override void InitialInitToken() { theEffectToken = CreateInitialToken(); }
        protected virtual TToken CreateInitialToken() => null;

        protected sealed override void InitDialogFromToken(EffectConfigToken effectTokenCopy) => InitDialogFromToken((TToken)effectTokenCopy);
        protected virtual void InitDialogFromToken(TToken effectTokenCopy) { }

        protected sealed override void InitTokenFromDialog() => LoadIntoTokenFromDialog((TToken)theEffectToken);
        protected virtual void LoadIntoTokenFromDialog(TToken writeValuesHere) { }
    }
}
