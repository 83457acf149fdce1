namespace OptionBased.Effects
{
    /// <summary>
    /// How an effect's option controls look, from OptionBasedEffect.OnCustomizeUI.
    /// </summary>
    public class ConfigurationOfUI
    {
        /// <summary>
        /// In the look of the host's property-based dialogs (Ui.propertyBasedLook): fewer reset
        /// buttons and more room between rows.
        /// </summary>
        public bool PropertyBasedLook { get; set; }
    }
}
