using System;

namespace OptionBased.Effects
{
    /// <summary>
    /// How an effect's option dialog behaves, from OptionBasedEffect.OnCustomizeDialog.
    /// </summary>
    public class ConfigurationOfDialog
    {
        /// <summary>
        /// The dialog can be resized; otherwise its frame is fixed.
        /// </summary>
        public bool IsSizable { get; set; }

        /// <summary>
        /// Factor on the dialog's starting width, 1 for the standard width.
        /// </summary>
        public double WidthScale { get; set; } = 1.0;

        /// <summary>
        /// The option that gets the keyboard focus when the dialog opens; null for none.
        /// </summary>
        public Enum OptionFocusedOnActivation { get; set; }
    }
}
