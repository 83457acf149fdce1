// Stand-in for the host's SaveConfigWidget: the panel of a file type's save options, which makes its token.
using System.Windows.Forms;

namespace PaintDotNet
{
    public class SaveConfigWidget : UserControl
    {
        public SaveConfigWidget() { }

        public SaveConfigWidget(FileType fileType) { FileType = fileType; }

        public FileType FileType { get; }

        /// <summary>The token the widget shows: set fills the widget from it, get makes one from the widget.</summary>
        public SaveConfigToken Token
        {
            get => OnCreateToken();
            set => OnInitFromToken(value);
        }

        protected virtual SaveConfigToken OnCreateToken() => null;
        protected virtual void OnInitFromToken(SaveConfigToken token) { }
    }

    public abstract class SaveConfigWidget<TFileType, TToken> : SaveConfigWidget
        where TFileType : FileType
        where TToken : SaveConfigToken
    {
        protected SaveConfigWidget(FileType fileType) : base(fileType) { }

        protected sealed override SaveConfigToken OnCreateToken() => CreateTokenFromWidget();
        protected sealed override void OnInitFromToken(SaveConfigToken token) => InitWidgetFromToken((TToken)token);

        protected abstract TToken CreateTokenFromWidget();
        protected abstract void InitWidgetFromToken(TToken sourceToken);
    }
}
