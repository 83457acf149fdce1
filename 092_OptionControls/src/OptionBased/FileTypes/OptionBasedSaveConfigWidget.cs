/*
 * Save options widget with no settings. It ignores the incoming token and always returns a new
 * empty OptionBasedSaveConfigToken, so saving never depends on what the widget shows.
 */
namespace OptionBased.FileTypes
{
    public sealed class OptionBasedSaveConfigWidget
        : PaintDotNet.SaveConfigWidget<OptionBasedFileType, OptionBasedSaveConfigToken>
    {
        protected override void InitWidgetFromToken(OptionBasedSaveConfigToken sourceToken)
        {
        }

        protected override OptionBasedSaveConfigToken CreateTokenFromWidget()
        {
            return new OptionBasedSaveConfigToken();
        }

        public OptionBasedSaveConfigWidget(PaintDotNet.FileType fileType)
            : base(fileType)
        {
        }
    }
}
