using System;

namespace OptionControls
{
    /// <summary>
    /// Handler of an option's PreValueChanged and ValueChanged events.
    /// </summary>
    public delegate void OptionValueEventHandler(object sender, OptionValueEventArgs ovea);

    /// <summary>
    /// Carries whether a value change should leave the effect token as it is (for example a switch
    /// of tab pages, which changes no setting).
    /// </summary>
    public class OptionValueEventArgs : EventArgs
    {
        public bool SuppressTokenUpdate { get; set; }
    }
}
