/*
 * Holds every setting of the Planetoid effect as one Paint.NET effect config token: hide flags for
 * each layer, six layer colours, integer noise-basis parameters, a 3D toggle, lens and light
 * values, and an anti-aliasing level. The parameterless constructor fills in defaults, and Clone
 * goes through the protected copy constructor, which copies each field into a new token. Each
 * colour is kept in a public Color field and exposed twice more: as a Color property the XML
 * serializer skips, and as a string property holding an HTML colour string, since XmlSerializer
 * cannot round-trip a Color's value by itself.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using PaintDotNet;
using PaintDotNet.Effects;

namespace Planetoid
{


    /// <summary>
    /// Any new setting needs a line in both constructors; a field left out of the copy constructor
    /// comes back as false, 0 or an empty Color in every clone.
    /// </summary>
    public class EffectPluginConfigToken : EffectConfigToken
    {

        // OCEAN

        // bool to hide the ocean noise basis when true
        public bool token_hideOcean;

        // bool to trigger the display of the shallows noise basis
        public bool token_hideShallow;

        // bool to trigger the display of land
        public bool token_hideLand;

        // bool to trigger the display of forest noise basis
        public bool token_hideForest;

        // bool to trigger the display of mountains
        public bool token_hideMountain;

        // bool to trigger the display of low level clouds
        public bool token_hideLowCloud;

        // bool to trigger the display of high level clouds
        public bool token_hideHighCloud;


        #region Colours

        public Color token_OceanColor;

        /// <summary>
        /// XmlIgnore keeps the serializer from writing this Color directly, and its setter writes
        /// the same field the string property reads, so both views always show one value.
        /// </summary>
        [XmlIgnore]
        public Color XMLtoken_OceanColor { get => token_OceanColor; set => token_OceanColor = value; }

        /// <summary>
        /// The string is written under the Color property's name, so a saved element keeps that
        /// name while its content is text.
        /// </summary>
        [XmlElement("XMLtoken_OceanColor")]
        public String XMLtoken_OceanColorHtml
        {
            // The stored default FromArgb(255, 39, 28, 255) is not a named colour, so it is
            // written as hex "#271CFF"; alpha is not part of the string.
            get => ColorTranslator.ToHtml(token_OceanColor);
            // FromHtml parses the string and assigns it through the Color property into the field;
            // because alpha was not written, a colour read back from XML is fully opaque.
            set => XMLtoken_OceanColor = ColorTranslator.FromHtml(value);
        }

        /// <summary>
        /// The land, forest, mountain, low-cloud and high-cloud colours repeat the ocean pattern;
        /// each property pair must point at its own field, or two layers would share one colour
        /// after loading.
        /// </summary>
        public Color token_LandColor;

        [XmlIgnore]
        public Color XMLtoken_LandColor { get => token_LandColor; set => token_LandColor = value; }

        [XmlElement("XMLtoken_LandColor")]
        public String XMLtoken_LandColorHtml
        {
            get => ColorTranslator.ToHtml(token_LandColor);
            set => XMLtoken_LandColor = ColorTranslator.FromHtml(value);
        }

        public Color token_ForestColor;

        [XmlIgnore]
        public Color XMLtoken_ForestColor { get => token_ForestColor; set => token_ForestColor = value; }

        [XmlElement("XMLtoken_ForestColor")]
        public String XMLtoken_ForestColorHtml
        {
            get => ColorTranslator.ToHtml(token_ForestColor);
            set => XMLtoken_ForestColor = ColorTranslator.FromHtml(value);
        }

        public Color token_MountainColor;

        [XmlIgnore]
        public Color XMLtoken_MountainColor { get => token_MountainColor; set => token_MountainColor = value; }

        [XmlElement("XMLtoken_MountainColor")]
        public String XMLtoken_MountainColorHtml
        {
            get => ColorTranslator.ToHtml(token_MountainColor);
            set => XMLtoken_MountainColor = ColorTranslator.FromHtml(value);
        }

        public Color token_LowCloudColor;

        [XmlIgnore]
        public Color XMLtoken_LowCloudColor { get => token_LowCloudColor; set => token_LowCloudColor = value; }

        [XmlElement("XMLtoken_LowCloudColor")]
        public String XMLtoken_LowCloudColorHtml
        {
            get => ColorTranslator.ToHtml(token_LowCloudColor);
            set => XMLtoken_LowCloudColor = ColorTranslator.FromHtml(value);
        }

        public Color token_HighCloudColor;

        [XmlIgnore]
        public Color XMLtoken_HighCloudColor { get => token_HighCloudColor; set => token_HighCloudColor = value; }

        [XmlElement("XMLtoken_HighCloudColor")]
        public String XMLtoken_HighCloudColorHtml
        {
            get => ColorTranslator.ToHtml(token_HighCloudColor);
            set => XMLtoken_HighCloudColor = ColorTranslator.FromHtml(value);
        }

        #endregion colours

        // Shallows Basis settings
        public int token_shallowSize;
        /// <summary>
        /// Frequency, sharpness and opacity are plain integers with no range check here; any
        /// clamping has to happen where they are set or used.
        /// </summary>
        public int token_shallowFrequency;
        public int token_shallowSharpness;
        public int token_shallowOpacity;

        // Land basis setting
        public int token_landSize;
        public int token_landFrequency;

        // Forest basis setting
        public int token_forestSize;
        public int token_forestFrequency;

        // Mountains basis setting
        public int token_mountainSize;
        public int token_mountainFrequency;

        // Low level clouds basis settings
        public int token_lowcloudCoverage;
        public int token_lowcloudFrequency;
        public int token_lowcloudDensity;
        public int token_lowcloudPersistence;

        // High cloud basis settings
        public int token_highcloudCoverage;
        public int token_highcloudFrequency;
        public int token_highcloudDensity;
        public int token_highcloudPersistence;


        // bool to toggle side views
        public bool token_render3D;

        /// <summary>
        /// Lens and light values are doubles, unlike the integer noise settings, so fractional
        /// values survive cloning and serialization.
        /// </summary>
        public double token_LensFocalLength;

        public double token_LightFocus;

        public double token_LightRotation;

        public double token_LightTilt;

        public int token_LightIntensity;

        public int token_AALevel; // 0 = Off 1=4x Decimators 2=Scale 4x 3=Scale 16x


        /// <summary>
        /// Every layer starts visible, because each hide flag is false.
        /// </summary>
        public EffectPluginConfigToken()
            : base()
        {

            this.token_hideOcean = false;
            this.token_hideShallow = false;
            this.token_hideLand = false;
            this.token_hideForest = false;
            this.token_hideMountain = false;
            this.token_hideLowCloud = false;
            this.token_hideHighCloud = false;

            // All six default colours use alpha 255, which matches what the HTML round trip
            // restores.
            this.token_OceanColor = Color.FromArgb(255, 39, 28, 255);
            this.token_LandColor = Color.FromArgb(255, 135, 88, 8);
            this.token_ForestColor = Color.FromArgb(255, 97, 125, 0);
            this.token_MountainColor = Color.FromArgb(255, 255, 233, 127);
            this.token_LowCloudColor = Color.FromArgb(255, 132, 132, 132);
            this.token_HighCloudColor = Color.FromArgb(255, 239, 239, 239);

            // Nearly all noise settings default to 50; shallow opacity is the exception at 64.
            this.token_shallowSize = 50;
            this.token_shallowFrequency = 50;
            this.token_shallowSharpness = 50;
            this.token_shallowOpacity = 64;

            this.token_landSize = 50;
            this.token_landFrequency = 50;

            this.token_forestSize = 50;
            this.token_forestFrequency = 50;

            this.token_mountainSize = 50;
            this.token_mountainFrequency = 50;

            this.token_lowcloudCoverage = 50;
            this.token_lowcloudFrequency = 50;
            this.token_lowcloudDensity = 50;
            this.token_lowcloudPersistence = 50;

            this.token_highcloudCoverage = 50;
            this.token_highcloudFrequency = 50;
            this.token_highcloudDensity = 50;
            this.token_highcloudPersistence = 50;


            // Rendering defaults to 3D with a focal length of 37.0.
            this.token_render3D = true;

            this.token_LensFocalLength = 37.0;

            this.token_LightFocus = 0.0;

            // The light defaults to a rotation of -135.0, a tilt of 50.0, a focus of 0.0 and an
            // intensity of 50.
            this.token_LightRotation = -135.0;

            this.token_LightTilt = 50.0;

            this.token_LightIntensity = 50;

            // The default anti-aliasing level is 1, the second of the four options listed on the
            // field.
            this.token_AALevel = 1;


        }



        /// <summary>
        /// base(copyMe) runs first, so the base token's own state is copied before the fields
        /// below; every field here is a value type (bool, int, double or the Color struct), so the
        /// new token shares no mutable state with copyMe.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.token_hideOcean = copyMe.token_hideOcean;
            this.token_hideShallow = copyMe.token_hideShallow;
            this.token_hideLand = copyMe.token_hideLand;
            this.token_hideForest = copyMe.token_hideForest;
            this.token_hideMountain = copyMe.token_hideMountain;
            this.token_hideLowCloud = copyMe.token_hideLowCloud;
            this.token_hideHighCloud = copyMe.token_hideHighCloud;

            this.token_OceanColor = copyMe.token_OceanColor;
            this.token_LandColor = copyMe.token_LandColor;
            this.token_ForestColor = copyMe.token_ForestColor;
            this.token_MountainColor = copyMe.token_MountainColor;
            this.token_LowCloudColor = copyMe.token_LowCloudColor;
            this.token_HighCloudColor = copyMe.token_HighCloudColor;

            this.token_shallowSize = copyMe.token_shallowSize;
            this.token_shallowFrequency = copyMe.token_shallowFrequency;
            this.token_shallowSharpness = copyMe.token_shallowSharpness;
            this.token_shallowOpacity = copyMe.token_shallowOpacity;

            this.token_landSize = copyMe.token_landSize;
            this.token_landFrequency = copyMe.token_landFrequency;

            this.token_forestSize = copyMe.token_forestSize;
            this.token_forestFrequency = copyMe.token_forestFrequency;

            this.token_mountainSize = copyMe.token_mountainSize;
            this.token_mountainFrequency = copyMe.token_mountainFrequency;

            this.token_lowcloudCoverage = copyMe.token_lowcloudCoverage;
            this.token_lowcloudFrequency = copyMe.token_lowcloudFrequency;
            this.token_lowcloudDensity = copyMe.token_lowcloudDensity;
            this.token_lowcloudPersistence = copyMe.token_lowcloudPersistence;

            this.token_highcloudCoverage = copyMe.token_highcloudCoverage;
            this.token_highcloudFrequency = copyMe.token_highcloudFrequency;
            this.token_highcloudDensity = copyMe.token_highcloudDensity;
            this.token_highcloudPersistence = copyMe.token_highcloudPersistence;


            this.token_render3D = copyMe.token_render3D;

            this.token_LensFocalLength = copyMe.token_LensFocalLength;

            this.token_LightFocus = copyMe.token_LightFocus;

            this.token_LightRotation = copyMe.token_LightRotation;

            this.token_LightTilt = copyMe.token_LightTilt;

            this.token_LightIntensity = copyMe.token_LightIntensity;

            this.token_AALevel = copyMe.token_AALevel;

        }


        /// <summary>
        /// Returns a new token built by the copy constructor, so changes to the clone do not reach
        /// the original; the result is typed as object and callers must cast it back to
        /// EffectPluginConfigToken.
        /// </summary>
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }


    } //end EffectPluginConfigToken class


}
