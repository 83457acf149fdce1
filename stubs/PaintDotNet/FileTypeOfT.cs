// Stand-in for the host's generic FileType<TToken, TWidget>: the typed save token and save widget of a file type.
using System.IO;

namespace PaintDotNet
{
    public abstract class FileType<TToken, TWidget> : FileType
        where TToken : SaveConfigToken
        where TWidget : SaveConfigWidget
    {
        protected FileType(string name, FileTypeFlags flags, string[] extensions) : base(name, flags, extensions) { }

        protected sealed override SaveConfigToken OnCreateDefaultSaveConfigToken() => OnCreateDefaultSaveConfigTokenT();
        protected abstract TToken OnCreateDefaultSaveConfigTokenT();

        /// <summary>
        /// This stub never calls OnCreateSaveConfigWidgetT, so CreateSaveConfigWidget still gives
        /// the base's empty widget; the host takes the typed widget from it.
        /// </summary>
        protected abstract TWidget OnCreateSaveConfigWidgetT();

        protected sealed override void OnSave(Document input, Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback)
            => OnSaveT(input, output, (TToken)token, scratchSurface, callback);

        public sealed override bool IsReflexive(SaveConfigToken token) => IsReflexive((TToken)token);
        protected virtual bool IsReflexive(TToken token) => false;

        protected virtual void OnSaveT(Document input, Stream output, TToken token, Surface scratchSurface, ProgressEventHandler progressCallback)
            => throw new System.NotSupportedException();
    }
}
