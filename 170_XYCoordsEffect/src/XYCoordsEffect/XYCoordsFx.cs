/*
 * Paint.NET render effect that copies the source image and writes grid coordinate labels over it.
 * OnCreatePropertyCollection defines the settings and their ranges. OnSetRenderInfo copies the
 * chosen values into instance fields, and OnRender reads those fields for each batch of regions.
 * Across the selection's bounding rectangle, a label pair "x:n" / "y:m" goes at every StepX by
 * StepY grid point. Each label can have a white box behind it and is drawn twice, in the secondary
 * color shifted one pixel up-left and then in the primary color. Menu, dialog and help text are
 * picked by comparing CICC with exact language strings.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;

namespace XYCoordsEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "XYCoords")]
    public sealed class XYCoordsFx : PropertyBasedEffect
    {
        /// <summary>
        /// Keys shared by the property collection, the config UI and the render token, so all three
        /// must use the same member.
        /// </summary>
        public enum PropertyNames
        {
            StepX,
            StepY,
            Offset,
            Size,
            BG
        }

		int stepx;
		int stepy;
		int size;
		bool backgr;
		/// <summary>
		/// First and Second each lie in -1..1 and are turned into pixel shifts within one grid cell
		/// in OnRender.
		/// </summary>
		Pair<double, double> offset;

        public static string StaticName
        {
            get
            {
                if (CICC == "French")
                    return "X,Y (Repères)";
                else if (CICC == "Russian")
                    return "X,Y (координаты)";
                else
                    return "XYCoords";
            }
        }
        public static Bitmap StaticImage
        {
            get
            {
                return XYCoords.Resource.Icon;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

		/// <summary>
		/// Holds the English name of the UI culture, read once when the class is initialised. Each
		/// localised branch needs an exact string match, and anything else falls back to English.
		/// </summary>
		public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

        public XYCoordsFx() : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(new Int32Property(PropertyNames.StepX, 100, 1, 500));
            props.Add(new Int32Property(PropertyNames.StepY, 100, 1, 500));
			// Font size in points, limited to 8..20; it also sets the vertical gap between the x
			// and y labels.
			props.Add(new Int32Property(PropertyNames.Size, 8, 8, 20));
			props.Add(new BooleanProperty(PropertyNames.BG, true));
			// The default (-1,-1) puts labels at the top-left of each cell, and (1,1) shifts them
			// one full step right and down.
			props.Add(new DoubleVectorProperty(PropertyNames.Offset, Pair.Create<double, double>(-1, -1), Pair.Create<double, double>(-1, -1), Pair.Create<double, double>(1, 1)));
            return new PropertyCollection(props);
        }

        /// <summary>
        /// Builds the default controls, then replaces their captions with the matching language's
        /// text.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.StepX, ControlInfoPropertyNames.DisplayName, "Pas X");
                configUI.SetPropertyControlValue(PropertyNames.StepY, ControlInfoPropertyNames.DisplayName, "Pas Y");
                configUI.SetPropertyControlValue(PropertyNames.Size, ControlInfoPropertyNames.DisplayName, "Taille de police");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Décallage du texte X,Y");
                configUI.SetPropertyControlValue(PropertyNames.BG, ControlInfoPropertyNames.Description, "Arrière-plan blanc");
            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.StepX, ControlInfoPropertyNames.DisplayName, "Шаг X");
                configUI.SetPropertyControlValue(PropertyNames.StepY, ControlInfoPropertyNames.DisplayName, "Шаг Y");
                configUI.SetPropertyControlValue(PropertyNames.Size, ControlInfoPropertyNames.DisplayName, "Размер шрифта");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Сдвиг текста");
                configUI.SetPropertyControlValue(PropertyNames.BG, ControlInfoPropertyNames.Description, "Белый фон");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.StepX, ControlInfoPropertyNames.DisplayName, "Step X");
                configUI.SetPropertyControlValue(PropertyNames.StepY, ControlInfoPropertyNames.DisplayName, "Step Y");
                configUI.SetPropertyControlValue(PropertyNames.Size, ControlInfoPropertyNames.DisplayName, "Font size");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Text Offset");
                configUI.SetPropertyControlValue(PropertyNames.BG, ControlInfoPropertyNames.Description, "White Background");
            }

            // Shows the source image under the offset pan control, so the user can place the
            // offset against the picture.
            ImageResource icon = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap());
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.StaticImageUnderlay, icon);

            // Blanks the checkbox's caption so only its Description text appears beside it.
            configUI.SetPropertyControlValue(PropertyNames.BG, ControlInfoPropertyNames.DisplayName, String.Empty);

            return configUI;
        }

        /// <summary>
        /// Copies the token's values into fields before rendering, so OnRender never reads the
        /// token itself.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.stepx = newToken.GetProperty<Int32Property>(PropertyNames.StepX).Value;
            this.stepy = newToken.GetProperty<Int32Property>(PropertyNames.StepY).Value;
            this.size = newToken.GetProperty<Int32Property>(PropertyNames.Size).Value;
            this.offset = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Offset).Value;
            this.backgr = newToken.GetProperty<BooleanProperty>(PropertyNames.BG).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Set the effect window's title and help text for the current UI language
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

            // The version comes from the executing assembly, while the description comes from the
            // assembly that defines PluginSupportInfo.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            Assembly thisAssembly = typeof(PluginSupportInfo).Assembly;
            AssemblyName thisAssemblyName = thisAssembly.GetName();
            string assemblyName = thisAssemblyName.Name;
            AssemblyDescriptionAttribute descAttr = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(thisAssembly, typeof(AssemblyDescriptionAttribute));
            string desc = " V" + version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision + "\n\n" + descAttr.Description + "\n";
            if (CICC == "French")
            {
                props[ControlInfoPropertyNames.DisplayName].Value = "X,Y (Repères)";
                props[ControlInfoPropertyNames.Description].Value = "X,Y (Repères) " + desc +
                                                                    "\nCopyright ©2017 MelraRio (Sam Example)" +
                                                                    "\nTous droits réservés.";
            }
            else if (CICC == "Russian")
            {
                props[ControlInfoPropertyNames.DisplayName].Value = "X,Y (координаты)";
                props[ControlInfoPropertyNames.Description].Value = "X,Y (координаты) " + desc +
                                                                    "\nCopyright ©MelraRio (Sam Example), 2017" +
                                                                    "\nВсе права защищены.";
            }
            else
            {
                props[ControlInfoPropertyNames.DisplayName].Value = "X,Y Coordinates";
                props[ControlInfoPropertyNames.Description].Value = "X,Y Coordinates " + desc +
                                                "\nCopyright ©2017 MelraRio (Sam Example)" +
                                                "\nAll rights reserved.";
            }
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// For each region of interest, this copies source pixels into the destination and then
        /// draws every label of the whole selection grid, clipped to that region. A label that
        /// crosses region edges is therefore finished piece by piece as neighbouring regions
        /// render.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface dst = DstArgs.Surface;
            Surface src = SrcArgs.Surface;

            // The grid uses the selection's bounding box, so for a non-rectangular selection
            // labels can fall outside the selected shape.
            Rectangle rect = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;

            ColorBgra SecondaryColor = EnvironmentParameters.SecondaryColor;

            // Converts the Paint.NET BGRA colors to GDI+ colors; the primary color is the main
            // text and the secondary color is its offset shadow.
            SolidBrush myBrush = new SolidBrush(Color.FromArgb(PrimaryColor.A, PrimaryColor.R, PrimaryColor.G, PrimaryColor.B));

            SolidBrush myBrush2 = new SolidBrush(Color.FromArgb(SecondaryColor.A, SecondaryColor.R, SecondaryColor.G, SecondaryColor.B));

            SolidBrush Brush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));

            // The requested size is in points, not pixels.
            Font famille = new Font("Courier New", (float)size);

            // Maps -1..1 to 0..step with truncation, e.g. First = 0 and stepx = 100 give (0.5 + 0)
            // * 100 = 50 pixels.
            int offsetx = (int)((0.5 + 0.5 * this.offset.First) * this.stepx);
            int offsety = (int)((0.5 + 0.5 * this.offset.Second) * this.stepy);

            for (int c = startIndex; c < startIndex + length; ++c)
            {
                Rectangle r = rois[c];

                RenderArgs ra = new RenderArgs(dst);
                ra.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                var text = ra.Graphics;
                // Clipping to this region keeps drawing out of regions that other render calls
                // handle.
                using (Region clip = new Region(r))
                    text.Clip = clip;
                // Copies the region first so the labels are drawn over the original image rather
                // than onto stale destination pixels.
                for (int y = r.Top; y < r.Bottom; y++)
                {
                    for (int x = r.Left; x < r.Right; x++)
                    {
                        dst[x, y] = src[x, y];
                    }
                }
                // Grid points start at the selection's top-left corner and advance by the step
                // until they pass its right or bottom edge.
                for (int y = rect.Top; y < rect.Bottom; y += this.stepy)
                {
                    // Checked once per grid row; the graphics wrapper is disposed before leaving
                    // early.
                    if (IsCancelRequested) { ra.Dispose(); return; }
                    for (int x = rect.Left; x < rect.Right; x += this.stepx)
                    {
                        // The main text sits at the grid point plus the offset, and its shadow
                        // sits one pixel up and left of it.
                        Point texte = new Point(x + offsetx, y + offsety);
                        Point Arrierplan = new Point(x + offsetx - 1, y + offsety - 1);

                        // The y label sits size + 2 pixels below the x label, e.g. 10 pixels lower
                        // at the default size of 8.
                        Point texte2 = new Point(x + offsetx, y + offsety + size + 2);
                        Point Arrierplan2 = new Point(x + offsetx - 1, y + offsety + size + 1);

                        string chainex;
                        string chainey;

                        // Labels are grid indices, not pixel positions, e.g. rect.Left = 10, stepx
                        // = 100 and x = 210 give "x:2".
                        chainex = "x:" + Convert.ToString((x - rect.Left) / this.stepx);
                        chainey = "y:" + Convert.ToString((y - rect.Top) / this.stepy);

                        // The box starts 2 pixels up-left of the shadow. It spans the wider label
                        // plus 4 pixels and two label heights plus 4, so both lines fit.
                        if (this.backgr)
                        {
                            SizeF tailleX = text.MeasureString(chainex, famille);
                            SizeF tailleY = text.MeasureString(chainey, famille);

                            int taille1 = (int)Math.Max(tailleX.Height, tailleY.Height);
                            int taille2 = (int)Math.Max(tailleX.Width, tailleY.Width);

                            text.FillRectangle(Brush, Arrierplan.X - 2, Arrierplan.Y - 2, taille2 + 4, taille1 * 2 + 4);
                        }

                        // Shadow first, then the main color, so the main text lies on top.
                        text.DrawString(chainex, famille, myBrush2, Arrierplan);
                        text.DrawString(chainex, famille, myBrush, texte);
                        text.DrawString(chainey, famille, myBrush2, Arrierplan2);
                        text.DrawString(chainey, famille, myBrush, texte2);
                        
                    }
                }
                // Each region gets its own RenderArgs, which is disposed before moving to the next
                // region.
                ra.Dispose();
            }
        }
    }
}
