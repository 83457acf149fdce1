/*
 * Builds a Paint.NET effect that turns each non-transparent source pixel into the primary color
 * with its alpha inverted. Fully transparent pixels are copied unchanged, unless the outline
 * option is on and a pixel in their 3x3 neighborhood has any alpha, in which case they become
 * opaque primary color. OnSetRenderInfo copies the checkbox values into fields before OnRender
 * hands each rectangle to Render. Render reads only the source surface and writes only the
 * destination, so recolored pixels never affect the outline test of later pixels.
 */
#region UsingDirectives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using PaintDotNet.PropertySystem;
using PropertyNames = ToggleAlphaChannelEffect.ToggleAlphaChannelEffectPlugin.PropertyNames;
#endregion

namespace ToggleAlphaChannelEffect
{
    /// <summary>
    /// Reports plugin metadata by reading attributes of this assembly; each string property indexes
    /// the first match, so a missing attribute throws IndexOutOfRangeException instead of returning
    /// null.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Toggle Alpha Channel")]
    public class ToggleAlphaChannelEffectPlugin
        : PropertyBasedEffect
    {
        public static string StaticName  => "Toggle Alpha Channel";

        public static Image StaticIcon => null;

        public static string SubmenuName => SubmenuNames.Artistic;

        /// <summary>
        /// Configurable makes the host show the dialog built by OnCreateConfigUI before rendering.
        /// </summary>
        public ToggleAlphaChannelEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        #region Dynamic Functions

        /// <summary>
        /// The enum members key both the property collection and the token lookups in
        /// OnSetRenderInfo, so renaming one must be done in all those places.
        /// </summary>
        public enum PropertyNames
        {
            Amount1 = 0,
            Amount2 = 1
        }

        /// <summary>
        /// Both fields default to true, matching the defaults in OnCreatePropertyCollection, and
        /// are overwritten from the token before each render.
        /// </summary>
        private bool Amount1 = true;
        private bool Amount2 = true;

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(new BooleanProperty(PropertyNames.Amount1, true));
            props.Add(new BooleanProperty(PropertyNames.Amount2, true));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Setup the displayName and description for the associated
            // controls on this dialog

            configUI.SetPropertyControlValue(
                        PropertyNames.Amount1,
                        ControlInfoPropertyNames.DisplayName,
                        string.Empty);
            // With an empty display name no heading is shown, and the description becomes the
            // checkbox label text.
            configUI.SetPropertyControlValue(
                        PropertyNames.Amount1,
                        ControlInfoPropertyNames.Description,
                        "Keep transparent pixels");

            configUI.SetPropertyControlValue(
                        PropertyNames.Amount2,
                        ControlInfoPropertyNames.DisplayName,
                        string.Empty);
            configUI.SetPropertyControlValue(
                        PropertyNames.Amount2,
                        ControlInfoPropertyNames.Description,
                        "Create an outline");

            return configUI;
        }

        protected override void OnSetRenderInfo(
          PropertyBasedEffectConfigToken newToken,
          RenderArgs dstArgs,
          RenderArgs srcArgs)
        {
            // The casts assume both properties were created as BooleanProperty in
            // OnCreatePropertyCollection; a different property type there would throw here.
            Amount1 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(
          PropertyCollection props)
        {
            // Only the dialog title is changed; other window properties keep the base defaults.
            props[ControlInfoPropertyNames.WindowTitle].Value = "Alpha Channel Settings";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #endregion
        /// <summary>
        /// Handles the slice of rois from startIndex to startIndex + length; the host may split one
        /// render across several calls with different slices.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        
        /// <summary>
        /// Processes one rectangle row by row, checking for cancellation once per row, so a cancel
        /// takes effect at the next row.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra pixel, pixel2;
            // Lock the primary color's value so we can't accidentally have a different value within each loop below
            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
            int a, aCrt, aRes;
            // Copied to a local so the whole rectangle uses one outline setting.
            bool doOtlAmount = Amount2;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Check to see if the user has canceled the render process
                // Cancel render if we've been asked to
                if (this.IsCancelRequested) return;

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    pixel = src[x, y];
                    aCrt = pixel.A;
                    // Transparent pixels keep their source value here; only the outline step below
                    // may change them.
                    if (aCrt == 0)
                    {
                        
                    }
                    else
                    {
                        a = pixel.A;
                        // Inverts alpha: an alpha of 200 becomes 55, and a fully opaque 255
                        // becomes 0, so solid areas turn transparent while faint ones turn strong.
                        a = byte.MaxValue - pixel.A;
                        pixel.R = primaryColor.R;
                        pixel.G = primaryColor.G;
                        pixel.B = primaryColor.B;
                        pixel.A = (byte)a;
                    }

                    if (aCrt == 0)
                    {
                        if (doOtlAmount == true)
                        {
                            aRes = 0;
                            // Sums alpha over the 3x3 block around (x, y), skipping positions
                            // outside the surface; at (0, 0) only four pixels are read. The center
                            // adds nothing since its alpha is 0.
                            for (int i = (x - 1); i <= (x + 1); ++i)
                            {
                                if ((i >= 0) && (i < src.Width))
                                {
                                    for (int j = (y - 1); j <= (y + 1); ++j)
                                    {
                                        if ((j >= 0) && (j < src.Height))
                                        {
                                            pixel2 = src[i, j];
                                            aRes = aRes + pixel2.A;
                                        }
                                    }
                                }
                            }
                            // Any neighbor with alpha above zero marks this transparent pixel as
                            // an edge, so it is painted opaque in the primary color.
                            if (aRes > 0)
                            {
                                pixel.R = primaryColor.R;
                                pixel.G = primaryColor.G;
                                pixel.B = primaryColor.B;
                                pixel.A = 255;
                            }
                        }
                    }

                    dst[x, y] = pixel;
                }
            }
        }
    }
}
