/*
 * Registers the .ppm file type with Paint.NET and routes its save UI, saving and loading to a Pnm
 * object set up for RGB tuples. The options match the gray variant: plain or raw, maximum channel
 * value, background color and an info entry. Because no color model is offered, there are no rules
 * linking them, and the format work happens inside the shared Pnm object.
 */
using PaintDotNet;
using PaintDotNet.IO;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.IO;

namespace PnmPropertyBasedFileType
{
    public sealed class PpmFileTypeFactory : IFileTypeFactory
    {
        /// <summary>
        /// Paint.NET calls this to discover file types, and each call returns a new PpmFileType.
        /// </summary>
        public FileType[] GetFileTypeInstances()
        {
            return new FileType[] { new PpmFileType() };
        }
    }

    class PpmFileType : PropertyBasedFileType
    {
        Pnm pnm = new Pnm(Pnm.TuplTypeEnum.RGB, "PPM", "RGB");

        internal PpmFileType() : base("PPM - Portable Pixel Map",
            FileTypeFlags.SupportsSaving | FileTypeFlags.SupportsLayers |
            FileTypeFlags.SupportsLoading, new string[] { ".ppm" })
        {
        }

        public override PropertyCollection OnCreateSavePropertyCollection()
        {
            // Maximum channel value is bounded 1 to 65535, the Netpbm limit, so it fits 16 bits.
            // Background color is limited to 0x00ffffff, a 24-bit value.
            List<Property> props = new List<Property>
            {
                StaticListChoiceProperty.CreateForEnum(Pnm.PropertyNames.PlainOrRaw, Pnm.defaultPlainOrRaw, false),
                new Int32Property(Pnm.PropertyNames.MaxChannelValue, Pnm.defaultMaxChannelValue, 1, 65535),
                new Int32Property(Pnm.PropertyNames.BackgroundColor, Pnm.defaulBackgroundColor, 0, 0x00ffffff),
                new Int32Property(Pnm.PropertyNames.InfoButton, 0, 0, 255)
            };

            // No rules apply, so every option stays editable whatever the others hold.
            List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();

            return new PropertyCollection(props, rules);
        }

        public override ControlInfo OnCreateSaveConfigUI(PropertyCollection props)
        {
            // AdaptConfigUI receives the default UI only after it is fully built.
            ControlInfo configUI = CreateDefaultSaveConfigUI(props);
            pnm.AdaptConfigUI(configUI);
            return configUI;
        }

        protected override void OnSaveT(Document input, Stream output, PropertyBasedSaveConfigToken token, Surface scratchSurface, ProgressEventHandler progressCallback)
        {
            pnm.Save(input, output, token, scratchSurface, progressCallback);
        }

        protected override Document OnLoad(Stream input)
        {
            return pnm.Load(input);
        }
    }
}
