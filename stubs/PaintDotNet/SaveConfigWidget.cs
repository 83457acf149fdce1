// Stand-in for the host's SaveConfigWidget: the panel of a file type's save options.
using System.Windows.Forms;

namespace PaintDotNet
{
    public class SaveConfigWidget : UserControl
    {
        public SaveConfigWidget() { }

        public SaveConfigWidget(FileType fileType) { FileType = fileType; }

        public FileType FileType { get; }
    }

    /// <summary>The typed panel: it fills itself from a token and makes a token from its state.</summary>
    public abstract class SaveConfigWidget<TFileType, TToken> : SaveConfigWidget
        where TFileType : FileType
        where TToken : SaveConfigToken
    {
        protected SaveConfigWidget(FileType fileType) : base(fileType) { }

        protected abstract TToken CreateTokenFromWidget();
        protected abstract void InitWidgetFromToken(TToken sourceToken);
    }
}
