/*
 * Registers a Paint.NET file type for .pam files that can both load and save. Each of its hooks
 * goes to one Pnm object held by the file type instance. The save dialog is built from the
 * property collection below and then handed to that Pnm object to adjust. Saving and loading pass
 * their arguments straight through to it.
 */
using PaintDotNet;
using PaintDotNet.IO;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.IO;

namespace PnmPropertyBasedFileType
{
    public sealed class PamFileTypeFactory : IFileTypeFactory
    {
        public FileType[] GetFileTypeInstances()
        {
            return new FileType[] { new PamFileType() };
        }
    }

    class PamFileType : PropertyBasedFileType
    {
        /// <summary>
        /// Created with the file type instance, and the same object serves the save UI, save and
        /// load hooks.
        /// </summary>
        Pnm pnm = new Pnm(Pnm.TuplTypeEnum.ARBITRARY, "PAM", "");

        internal PamFileType() : base("PAM - Portable Arbitrary Map",
            FileTypeFlags.SupportsSaving | FileTypeFlags.SupportsLayers |
            FileTypeFlags.SupportsLoading, new string[] { ".pam" })
        {
        }

        public override PropertyCollection OnCreateSavePropertyCollection()
        {
            // Color model keeps enum declaration order because sorting by display name is off.
            // Maximum channel value is bounded 1 to 65535, the Netpbm range for a sample maximum.
            // Background color is bounded to 0..0x00ffffff, a 24-bit value whose top byte is never
            // set.
            List<Property> props = new List<Property>
            {
                StaticListChoiceProperty.CreateForEnum(Pnm.PropertyNames.ColorModel, Pnm.defaultColorModel, false),
                new Int32Property(Pnm.PropertyNames.MaxChannelValue, Pnm.defaultMaxChannelValue, 1, 65535),
                new Int32Property(Pnm.PropertyNames.BackgroundColor, Pnm.defaulBackgroundColor, 0, 0x00ffffff),
                new Int32Property(Pnm.PropertyNames.InfoButton, 0, 0, 255)
            };

            List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();
            // With the rule not inverted (false), the maximum channel value becomes read-only
            // whenever the color model is one of the listed black-and-white values; for example,
            // picking BlackAndWhiteAlpha locks it.
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>
                (Pnm.PropertyNames.MaxChannelValue, Pnm.PropertyNames.ColorModel,
                new object[] { Pnm.ColorModelEnum.BlackAndWhite, Pnm.ColorModelEnum.BlackAndWhiteAlpha }, false));
            // Likewise, background color turns read-only for each model with alpha and stays
            // editable for the rest.
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>
                (Pnm.PropertyNames.BackgroundColor, Pnm.PropertyNames.ColorModel,
                new object[] { Pnm.ColorModelEnum.BlackAndWhiteAlpha, Pnm.ColorModelEnum.GrayscaleAlpha, Pnm.ColorModelEnum.RGBAlpha }, false));

            return new PropertyCollection(props, rules);
        }

        public override ControlInfo OnCreateSaveConfigUI(PropertyCollection props)
        {
            // The default UI has to exist before AdaptConfigUI can alter it.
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
