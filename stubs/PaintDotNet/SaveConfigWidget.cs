// Stand-in for the host's SaveConfigWidget: the panel of a file type's save options.
using System.Windows.Forms;

namespace PaintDotNet
{
    public class SaveConfigWidget : UserControl
    {
        /// <summary>The file type the widget belongs to; a widget made without one names it in InitFileType.</summary>
        protected FileType fileType;
        private SaveConfigToken token;

        public SaveConfigWidget() { InitFileType(); }

        public SaveConfigWidget(FileType fileType) { this.fileType = fileType; }

        public FileType FileType => fileType;

        protected virtual void InitFileType() { }

        /// <summary>The token the widget shows: setting it fills the widget from the token.</summary>
        public SaveConfigToken Token
        {
            get => token;
            set { token = value; InitWidgetFromToken(value); }
        }

        protected virtual void InitWidgetFromToken(SaveConfigToken sourceToken) { }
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
