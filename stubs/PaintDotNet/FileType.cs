// Stand-in for the host's FileType: a named set of extensions whose Load and Save call the part's OnLoad and OnSave.
using System;
using System.IO;
using System.Linq;

namespace PaintDotNet
{
    [Flags]
    public enum FileTypeFlags { None = 0, SupportsLayers = 1, SupportsCustomHeaders = 2, SupportsSaving = 4, SupportsLoading = 8, SavesWithProgress = 16 }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public sealed class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double percent) { Percent = percent; }
        public double Percent { get; }
    }

    public abstract class SaveConfigToken : ICloneable
    {
        protected SaveConfigToken() { }
        protected SaveConfigToken(SaveConfigToken copyMe) { }
        public abstract object Clone();
        public virtual void Validate() { }
    }

    public interface IFileTypeFactory
    {
        FileType[] GetFileTypeInstances();
    }

    public abstract class FileType
    {
        private readonly string[] extensions;

        protected FileType(string name, FileTypeFlags flags, string[] extensions)
        {
            Name = name;
            Flags = flags;
            this.extensions = extensions.Select(e => e.ToLowerInvariant()).ToArray();
        }

        public string Name { get; }
        public FileTypeFlags Flags { get; }
        public string[] Extensions => (string[])extensions.Clone();
        public string DefaultExtension => extensions.Length > 0 ? extensions[0] : string.Empty;
        public bool SupportsLoading => (Flags & FileTypeFlags.SupportsLoading) != 0;
        public bool SupportsSaving => (Flags & FileTypeFlags.SupportsSaving) != 0;
        public bool SupportsLayers => (Flags & FileTypeFlags.SupportsLayers) != 0;

        public bool SupportsExtension(string ext) => extensions.Contains(ext.ToLowerInvariant());

        public Document Load(Stream input)
        {
            if (!SupportsLoading) throw new NotSupportedException(Name + " does not load");
            return OnLoad(input);
        }

        protected virtual Document OnLoad(Stream input) => throw new NotSupportedException();

        /// <summary>The panel of save options the host shows for this type (a plain empty one unless the type has its own).</summary>
        public virtual SaveConfigWidget CreateSaveConfigWidget() => new SaveConfigWidget();

        public SaveConfigToken CreateDefaultSaveConfigToken() => OnCreateDefaultSaveConfigToken();
        protected virtual SaveConfigToken OnCreateDefaultSaveConfigToken() => null;

        /// <summary>
        /// The rememberToken argument is ignored in this stub. The host, when it is true, keeps the
        /// token as the type's remembered default.
        /// </summary>
        public void Save(Document input, Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback, bool rememberToken)
        {
            if (!SupportsSaving) throw new NotSupportedException(Name + " does not save");
            token?.Validate();
            OnSave(input, output, token, scratchSurface, callback);
        }

        protected virtual void OnSave(Document input, Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback) => throw new NotSupportedException();

        /// <summary>Whether saving with the token keeps the image as it is (no lossy-save warning).</summary>
        public virtual bool IsReflexive(SaveConfigToken token) => false;

        public override string ToString() => Name;
    }
}
