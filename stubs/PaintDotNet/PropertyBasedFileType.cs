// Stand-in for the host's PropertyBasedFileType: a file type whose save options are a PropertyCollection.
using System.Collections.Generic;
using System.IO;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet
{
    public sealed class PropertyBasedSaveConfigToken : SaveConfigToken
    {
        public PropertyBasedSaveConfigToken(PropertyCollection props) { Properties = props.Clone(); }

        public PropertyCollection Properties { get; }
        public IEnumerable<string> PropertyNames => Properties.PropertyNames;

        public Property GetProperty(object propertyName) => Properties[propertyName];
        public T GetProperty<T>(object propertyName) where T : Property => (T)Properties[propertyName];
        public void SetPropertyValue(object propertyName, object newValue) => Properties[propertyName].Value = newValue;

        public override object Clone() => new PropertyBasedSaveConfigToken(Properties);
    }

    public abstract class PropertyBasedFileType : FileType
    {
        protected PropertyBasedFileType(string name, FileTypeFlags flags, string[] extensions) : base(name, flags, extensions) { }

        public abstract PropertyCollection OnCreateSavePropertyCollection();

        public virtual ControlInfo OnCreateSaveConfigUI(PropertyCollection props) => CreateDefaultSaveConfigUI(props);

        public static ControlInfo CreateDefaultSaveConfigUI(PropertyCollection props) => PropertyBasedEffect.CreateDefaultConfigUI(props);

        protected override SaveConfigToken OnCreateDefaultSaveConfigToken() => new PropertyBasedSaveConfigToken(OnCreateSavePropertyCollection());

        protected sealed override void OnSave(Document input, Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback)
            => OnSaveT(input, output, (PropertyBasedSaveConfigToken)token, scratchSurface, callback);

        protected abstract void OnSaveT(Document input, Stream output, PropertyBasedSaveConfigToken token, Surface scratchSurface, ProgressEventHandler progressCallback);
    }
}
