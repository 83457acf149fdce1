/*
 * Fills the selection with a grid of colour cells taken from the current palette. The host builds
 * the settings from OnCreatePropertyCollection and the dialog from OnCreateConfigUI. It then
 * passes the chosen values through OnSetRenderInfo into fields, and calls OnRender for batches of
 * rectangles, each drawn by Render. Render splits the selection bounds into 16 by 6 cells, or 6 by
 * 16 when vertical, and subdivides them by the repeat counts. Each cell maps to one palette index,
 * and display text is chosen by the current UI culture.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Drawing;
using System.Linq;
using PaintDotNet.AppModel;

namespace FillPaletteEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MelraRio";
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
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
                return new Uri("http://forums.getpaint.net/index.php?showtopic=7186");
            }
        }
        public string plugin_browser_Keywords
        {
            get
            {
                // Compares the exact culture name, so only the neutral "fr" or "ru" matches; a
                // regional name such as "fr-FR" takes the default branch.
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "remplir|palette";
                    case "ru":
                        return "ru|fill|palette";
                    default:
                        return "fill|palette";
                }
            }
        }
        public string plugin_browser_Description
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "Remplir la sélection avec la palette active de couleurs.";
                    case "ru":
                        return "Fill from current palette.";
                    default:
                        return "Fill from current palette.";
                }
            }
        }
    }

    /// <summary>
    /// Links the metadata class above to this effect; DisplayName here is the text given to the
    /// host.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Fill from Palette")]
    public class FillPaletteEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Keys shared by the property collection, the dialog controls and the reads in
        /// OnSetRenderInfo, so all three must use the same members.
        /// </summary>
        public enum PropertyNames
        {
            repeatX,
            repeatY,
            Vertic
        }

        /// <summary>
        /// Copied from the token before rendering; Render reads them on every call, so
        /// OnSetRenderInfo must run first.
        /// </summary>
        private float repeatX;
        private float repeatY;
        private bool vertic;

        public static string StaticName
        {
            get
            {
                // Tests the English culture name held in CICC, unlike StaticDescription, which
                // switches on the culture code.
                if (CICC == "French")
                {
                    return "Remplir depuis Palette";
                }
                else if (CICC == "Russian")
                {
                    return "Fill from Palette";
                }
                return "Fill from Palette";
            }
        }

        public static string StaticDescription
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        return "Remplir la sélection avec la palette active de couleurs.";
                    case "ru":
                        return "Fill from current palette.";
                    default:
                        return "Fill from current palette.";
                }
            }
        }

        public static string StaticCopyright
        {
            get
            {
                if (CICC == "French")
                {
                    return "Copyright ©2017 par MelraRio\nTous droits réservés.";
                }
                else if (CICC == "Russian")
                {
                    return "Copyright ©MelraRio, 2017\nВсе права защищены.";
                }
                return "Copyright ©2017 by MelraRio\nAll rights reserved.";
            }
        }

        /// <summary>
        /// Initialized once with the type, so later changes to the UI culture are not seen by
        /// members that test it.
        /// </summary>
        public static string CICC = System.Globalization.CultureInfo.CurrentUICulture.EnglishName;


        public static Image StaticIcon
        {
            get
            {
                // Loads a resource embedded in the assembly, looked up in the namespace of the
                // given type, and builds a new bitmap on each read.
                return new Bitmap(typeof(FillPaletteEffectPlugin), "FillPalette.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Tools";
            }

        }

        /// <summary>
        /// Configurable makes the host show the dialog built from the properties below.
        /// </summary>
        public FillPaletteEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }


        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Both repeat counts run from 1 to 10 with default 1; the minimum of 1 keeps the
            // divisions in Render away from zero.
            props.Add(new Int32Property(PropertyNames.repeatX, 1, 1, 10));
            props.Add(new Int32Property(PropertyNames.repeatY, 1, 1, 10));
            props.Add(new BooleanProperty(PropertyNames.Vertic, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            // Blanks the caption so the checkbox shows only its Description text, set per culture
            // below.
            configUI.SetPropertyControlValue(PropertyNames.Vertic, ControlInfoPropertyNames.DisplayName, ""); // ce paramêtre ne sert pas dans la CheckBox

            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.repeatX, ControlInfoPropertyNames.DisplayName, "Répétition horizontale");
                configUI.SetPropertyControlValue(PropertyNames.repeatY, ControlInfoPropertyNames.DisplayName, "Répétition verticale");
                configUI.SetPropertyControlValue(PropertyNames.Vertic, ControlInfoPropertyNames.Description, "Orientation verticale");
            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.repeatX, ControlInfoPropertyNames.DisplayName, "Repeat horizontally");
                configUI.SetPropertyControlValue(PropertyNames.repeatY, ControlInfoPropertyNames.DisplayName, "Repeat vertically");
                configUI.SetPropertyControlValue(PropertyNames.Vertic, ControlInfoPropertyNames.Description, "Vertical way");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.repeatX, ControlInfoPropertyNames.DisplayName, "Repeat horizontally");
                configUI.SetPropertyControlValue(PropertyNames.repeatY, ControlInfoPropertyNames.DisplayName, "Repeat vertically");
                configUI.SetPropertyControlValue(PropertyNames.Vertic, ControlInfoPropertyNames.Description, "Vertical way");
            }
            return configUI;
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string infoVersion = " V" + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + "\n\n" + StaticDescription + "\n";
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + infoVersion + "\n" + StaticCopyright;

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The integer values are stored in float fields, so cell sizes divided by them keep
            // their fractions.
            repeatX = newToken.GetProperty<Int32Property>(PropertyNames.repeatX).Value;
            repeatY = newToken.GetProperty<Int32Property>(PropertyNames.repeatY).Value;
            vertic = newToken.GetProperty<BooleanProperty>(PropertyNames.Vertic).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch draws nothing.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Cells are laid out against the whole selection's bounds, not the rectangle being
            // drawn, so separate rectangles join into one seamless grid.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int selectionWidth = (selection.Right - selection.Left);
            int selectionHeight = (selection.Bottom - selection.Top);

            // Example: a 160 by 60 selection gives 10 by 10 cells; vertically it gives 26.67 by
            // 3.75.
            float tw = (float)selectionWidth / 16;
            float th = (float)selectionHeight / 6; // item height and width in palette

            if (vertic)
            {
                tw = (float)selectionWidth / 6;
                th = (float)selectionHeight / 16;
            }

            // With repeatX 2 the 160-wide example shrinks cells to 5 pixels, so the 16 columns
            // appear twice across the width.
            tw = tw / repeatX;
            th = th / repeatY;

            // Only a zero-width or zero-height selection makes a size exactly zero; 1 keeps the
            // divisions below finite.
            if (tw == 0) tw = 1;
            if (th == 0) th = 1;

            int j2, i2;
            // Read on every Render call, so each rectangle uses the palette current at that
            // moment.
            var palette = Services.GetService<IPalettesService>().CurrentPalette; // 96 color palette
            float n = 0f;

            for (int j = rect.Top; j < rect.Bottom; ++j)
            {
                // Row of the cell containing this line, counted from the selection top; truncation
                // to int picks the cell.
                j2 = (int)((j - selection.Top) / th);
                // Checked once per row so cancelling stops work within a row's time.
                if (IsCancelRequested) return;
                for (int i = rect.Left; i < rect.Right; ++i)
                {
                    // Example: 10-pixel cells and pixel 25 to the right of the selection edge give
                    // column 2.
                    i2 = (int)((i - selection.Left) / tw);
                    if (vertic)
                    {
                        // Vertically, the column (mod 6) picks a block of 16 and the row (mod 16)
                        // the entry inside it, turning the horizontal layout on its side.
                        n = (i2 % 6) * 16 + j2 % 16;
                    }
                    else
                    {
                        // Example: row 1, column 2 gives 1*16+2 = 18; the mods repeat the 16 by 6
                        // grid when the repeat counts exceed 1.
                        n = (j2 % 6) * 16 + i2 % 16;
                    }
                    // For non-negative cells n already lies in 0 to 95; the modulo bounds the
                    // palette index to that range.
                    var color1 = palette[(int)n % 96];
                    dst[i, j] = color1;
                }
            }
        }
    }
}
