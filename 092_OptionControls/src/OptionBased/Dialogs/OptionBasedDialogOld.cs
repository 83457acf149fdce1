using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Windows.Forms;
using OptionControls;


namespace OptionBased.Dialogs
{
    /// <summary>
    /// This is kept for now ...
    /// </summary>
    public sealed class OptionBasedDialogOld : OptionBasedDialog
    {
        #region AddIns

        // Not needed here
        protected override OptionControlList OnSetupOptions(OptionContext optContext) {
            // Options always come through the constructor, so the base class never uses this
            // result.
            return null;
        }

        #endregion AddIns


        #region Members

        private OptionDictionary _values;               // Reference for results
        #endregion // Members


        #region Methods

        // Use callers option set ...
        // for value based dialog show ...
        public DialogResult ShowDialog(IWin32Window owner) {
            // The dictionary passed at construction is handed to the base by reference, so the
            // base fills that same object; if it was null, the new dictionary is stored here.
            return ShowDialog(owner, ref _values);
        }

        /// <summary>
        /// Options context with some predefined values
        /// </summary>
        public OptionBasedDialogOld(string dialogKeyName, OptionControlList options, OptionDictionary values, OptionContext context, bool addAbout)
            : base(dialogKeyName, context, addAbout, options) {
                _values = values;
        }
        #endregion Methods

    }
}
