/*
 * Draws a Hilbert space-filling curve over a copy of the source image as a configurable effect.
 * The property collection and config UI define nine settings. OnSetRenderInfo copies them from the
 * token into fields, then calls PreRender, which copies src into dst, sizes and centres the curve,
 * builds a pen and draws the whole curve through the recursive Hilbert method. Hilbert and
 * DrawRelative share the pen, the current point LastX/LastY and the palette index, so PreRender
 * sets all of these before the first segment. OnRender afterwards passes each region of interest
 * to Render.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Drawing;

using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace HilbertCurveEffect
{
    /// <summary>
    /// Links the effect to PluginSupportInfo, which supplies author, version and plugin browser
    /// text.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Hilbert filling curve texture")]
    public class HilbertCurveEffectPlugin : PropertyBasedEffect
    {
        //----GUI-Var----
        private int   Depth;
        /// <summary>
        /// These settings are filled from the config token in OnSetRenderInfo and read by PreRender
        /// and DrawRelative; SizePourc is a percentage of the smaller image side, which PreRender
        /// divides by 100.
        /// </summary>
        private double SizePourc;
        /// <summary>
        /// Fixed distance between neighbouring curve points; 0 selects automatic sizing from
        /// SizePourc.
        /// </summary>
        private double SizeCell;
        private int   BrushW;
        private int   Alpha;
        /// <summary>
        /// LineStyle and CapsStyle hold the ordinal of the chosen enum option, which PreRender maps
        /// to a dash style and to line caps.
        /// </summary>
        private int   LineStyle;
        private int   CapsStyle;
        private bool  Quality;
        /// <summary>
        /// When set, each segment takes the next of 96 palette colours instead of the primary
        /// colour.
        /// </summary>
        private bool  UsePalet;
        //----End-GUI-Var----

        float LastX, LastY, MapSize;
        /// <summary>
        /// depth is the recursion depth for the current render and palcolor the index of the next
        /// palette colour, wrapping from 95 back to 0; LastX/LastY above hold the current pen point
        /// and MapSize the size fraction.
        /// </summary>
        int depth, palcolor;
        /// <summary>
        /// Built in PreRender and shared by every DrawRelative call; with palette colours on, its
        /// colour is replaced before each segment.
        /// </summary>
        Pen p;
        /// <summary>
        /// Colours copied from the current palette, filled only when UsePalet is set.
        /// </summary>
        ColorBgra[] CurrentColors;

        public static string CICC = CultureInfo.CurrentUICulture.EnglishName;
        public static string StaticName
        {
            get
            {
                if (CICC == "French") { return "Courbe remplissante de Hilbert"; }
                if (CICC == "Russian") { return "Заполнение кривой Гильберта"; }//Russian
                return "Hilbert filling curve texture";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Creates a new bitmap on each call from the PNG resource embedded in the assembly
                // under this type's namespace.
                return new Bitmap(typeof(HilbertCurveEffectPlugin), "HilbertCurve.png");
            }
        }

        public static string StaticDescription
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "Trace la courbe de Hilbert. Belles textures obtenues avec les palettes et la transparence.";
                    case "ru": return "Рисование кривой Гильберта. Создание красивых текстур с использованием палитры и прозрачности.";
                    default: return "Draw the Hilbert filling curve. Nice textures generator using palette and transparency.";
                }
            }
        }
        public static string StaticCopyright
        {
            get
            {
                if (CICC == "French") { return "Copyright © 2018 par MelraRio\nTous droits réservés."; }
                if (CICC == "Russian") { return "Copyright ©MelraRio, 2018\nВсе права защищены."; }//Russian
                return "Copyright © 2018 by MelraRio\nAll rights reserved.";
            }
        }
        public static string SubmenuName
        {
            get
            {
                return "Texture";
            }
        }

        /// <summary>
        /// Registers the effect with its localized name, icon and submenu; Configurable makes the
        /// host open the settings dialog.
        /// </summary>
        public HilbertCurveEffectPlugin()
            : base(
                StaticName,
                StaticIcon,
                SubmenuName,
                EffectFlags.Configurable
            )
        {
        }

        //----GUI-func---

        public enum PropertyNames
        {
            /// <summary>
            /// These names tie each property in the collection to its UI control and to the value
            /// read back in OnSetRenderInfo.
            /// </summary>
            Depth,
            SizePourc,
            SizeCell,
            BrushW,
            Alpha,
            LineStyle,
            CapsStyle,
            Quality,
            UsePalet
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Numeric properties take default, minimum and maximum in that order, so Depth
            // defaults to 4 within 1 to 10 and SizeCell to 0, its automatic value. The IsDefined
            // checks pass for ordinals 0 and 1, so the defaults are the first line style and the
            // second caps style, Round.
            List<Property> PC = new List<Property>
            {
                new Int32Property(PropertyNames.Depth, 4, 1, 10),
                new DoubleProperty(PropertyNames.SizePourc, 90, 1, 200),
                new DoubleProperty(PropertyNames.SizeCell, 0, 0, 200),
                new Int32Property(PropertyNames.BrushW, 2, 1, 200),
                new Int32Property(PropertyNames.Alpha, 255, 0, 255),
                StaticListChoiceProperty.CreateForEnum<LineStyleOptions>(PropertyNames.LineStyle, Enum.IsDefined(typeof(LineStyleOptions), 0) ? (LineStyleOptions)0 : 0, false),
                StaticListChoiceProperty.CreateForEnum<CapsStyleOptions>(PropertyNames.CapsStyle, Enum.IsDefined(typeof(CapsStyleOptions), 1) ? (CapsStyleOptions)1 : 0, false),
                new BooleanProperty(PropertyNames.Quality, false),
                new BooleanProperty(PropertyNames.UsePalet, false)
            };

            return new PropertyCollection(PC);
        }
        /// <summary>
        /// Order matters: PreRender maps ordinals 0 to 4 to Solid, Dash, DashDot, DashDotDot and
        /// Dot.
        /// </summary>
        public enum LineStyleOptions
        {
            LineStyleOption1,
            LineStyleOption2,
            LineStyleOption3,
            LineStyleOption4,
            LineStyleOption5
        }

        /// <summary>
        /// Ordinals 0 to 3 become default caps, Round, Triangle and Square in PreRender.
        /// </summary>
        public enum CapsStyleOptions
        {
            CapsStyleOption1,
            CapsStyleOption2,
            CapsStyleOption3,
            CapsStyleOption4
        }

        /// <summary>
        /// Starts from the default UI and adds step sizes, decimals and labels in the UI language.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo CI = CreateDefaultConfigUI(props);

            PropertyControlInfo LineStyleControl = CI.FindControlForPropertyName(PropertyNames.LineStyle);
            PropertyControlInfo CapsStyleControl = CI.FindControlForPropertyName(PropertyNames.CapsStyle);
            // The two checkboxes get an empty caption; their visible text is set through
            // Description in the language branches below.
            CI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, String.Empty);
            CI.SetPropertyControlValue(PropertyNames.UsePalet, ControlInfoPropertyNames.DisplayName, String.Empty);
            // Both size controls step in fractions and show three decimal places.
            CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.UpDownIncrement, 0.25);
            CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.SliderSmallChange, 0.01);
            CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.DecimalPlaces, 3);
            CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.UpDownIncrement, 0.25);
            CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.SliderSmallChange, 0.01);
            CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.DecimalPlaces, 3);
            if (CICC == "French")
            {
                CI.SetPropertyControlValue(PropertyNames.Depth, ControlInfoPropertyNames.DisplayName, "Profondeur");
                CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.DisplayName, "Taille en %");
                CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.DisplayName, "Taille cellule simple (0=auto)");
                CI.SetPropertyControlValue(PropertyNames.BrushW, ControlInfoPropertyNames.DisplayName, "Epaisseur de ligne");
                CI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparence");
                CI.SetPropertyControlValue(PropertyNames.LineStyle, ControlInfoPropertyNames.DisplayName, "Style de ligne");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption1, "Solide");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption2, "Tiret");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption3, "Tiret Point");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption4, "Tiret Point Point");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption5, "Point");

                CI.SetPropertyControlValue(PropertyNames.CapsStyle, ControlInfoPropertyNames.DisplayName, "Style embout");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption1, "Aucun");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption2, "Rond");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption3, "Triangle");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption4, "Carré");

                CI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.Description, "Anti-aliasing");
                CI.SetPropertyControlValue(PropertyNames.UsePalet, ControlInfoPropertyNames.Description, "Utiliser couleurs de palette");
            }
            else
            if (CICC == "Russian") {
                CI.SetPropertyControlValue(PropertyNames.Depth, ControlInfoPropertyNames.DisplayName, "Глубина");
                CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.DisplayName, "Размер, %");
                CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.DisplayName, "Размер единичной ячейки (0=авто)");
                CI.SetPropertyControlValue(PropertyNames.BrushW, ControlInfoPropertyNames.DisplayName, "Толщина линии");
                CI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Прозрачность");
                CI.SetPropertyControlValue(PropertyNames.LineStyle, ControlInfoPropertyNames.DisplayName, "Стиль линии");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption1, "Сплошная");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption2, "Штриховая");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption3, "Штрих-пунктирная");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption4, "Штрих-пунктир-пунктир");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption5, "Пунктирная");

                CI.SetPropertyControlValue(PropertyNames.CapsStyle, ControlInfoPropertyNames.DisplayName, "Стиль окончания линий");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption1, "Нет");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption2, "Круг");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption3, "Треугольник");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption4, "Квадрат");

                CI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.Description, "Сглаживание");
                CI.SetPropertyControlValue(PropertyNames.UsePalet, ControlInfoPropertyNames.Description, "Использовать цвета из палитры");
            }
            else
            {
                CI.SetPropertyControlValue(PropertyNames.Depth, ControlInfoPropertyNames.DisplayName, "Depth");
                CI.SetPropertyControlValue(PropertyNames.SizePourc, ControlInfoPropertyNames.DisplayName, "Size in %");
                CI.SetPropertyControlValue(PropertyNames.SizeCell, ControlInfoPropertyNames.DisplayName, "Single Cell Size (0=auto)");
                CI.SetPropertyControlValue(PropertyNames.BrushW, ControlInfoPropertyNames.DisplayName, "Brush width");
                CI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparency");
                CI.SetPropertyControlValue(PropertyNames.LineStyle, ControlInfoPropertyNames.DisplayName, "Line style");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption1, "Solid");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption2, "Dash");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption3, "Dash Dot");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption4, "Dash Dot Dot");
                LineStyleControl.SetValueDisplayName(LineStyleOptions.LineStyleOption5, "Dot");

                CI.SetPropertyControlValue(PropertyNames.CapsStyle, ControlInfoPropertyNames.DisplayName, "End caps style");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption1, "None");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption2, "Round");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption3, "Triangle");
                CapsStyleControl.SetValueDisplayName(CapsStyleOptions.CapsStyleOption4, "Square");

                CI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.Description, "Antialiasing");
                CI.SetPropertyControlValue(PropertyNames.UsePalet, ControlInfoPropertyNames.Description, "Use colors from palette");
            }
            return CI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            //Add helpful instructions to the top of the effect's configuration dialog box.
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            Version AsV = Assembly.GetExecutingAssembly().GetName().Version;
            string desc = " V" + AsV.Major + "." + AsV.Minor + "." + AsV.Build + "." + AsV.Revision + "\n\n" + StaticDescription + "\n";
            //Change the effect window's title
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + desc + "\n" + StaticCopyright;

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Copies every setting from the token into the fields, then draws the whole curve into dst
        /// through PreRender before the base call, so the picture is rebuilt on each call.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Depth = newToken.GetProperty<Int32Property>(PropertyNames.Depth).Value;
            SizePourc = newToken.GetProperty<DoubleProperty>(PropertyNames.SizePourc).Value;
            SizeCell = newToken.GetProperty<DoubleProperty>(PropertyNames.SizeCell).Value;
            BrushW = newToken.GetProperty<Int32Property>(PropertyNames.BrushW).Value;
            Alpha = newToken.GetProperty<Int32Property>(PropertyNames.Alpha).Value;
            // The list choices hold enum values; casting to int yields the option ordinal that
            // PreRender switches on.
            LineStyle = (int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.LineStyle).Value;
            CapsStyle = (int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.CapsStyle).Value;
            Quality = (bool)newToken.GetProperty<BooleanProperty>(PropertyNames.Quality).Value;
            UsePalet = (bool)newToken.GetProperty<BooleanProperty>(PropertyNames.UsePalet).Value;
            PreRender(dstArgs.Surface, srcArgs.Surface);

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        //---End-GUI-func---

        //Renders the effect to the output surface
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch of regions needs no work.
            if (length == 0)
            {
                return;
            }

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // Each rectangle of this batch is handed to Render; dst already holds the curve
                // from PreRender.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }


        /// <summary>
        /// Draws a Hilbert curve of the given depth from the current point, one step being (dx,
        /// dy). Level 1 draws three segments, (dx, dy), then the swapped (dy, dx), then (-dx, -dy),
        /// a U shape. Higher levels place sub-curves with transposed or reversed steps before,
        /// between and after these segments, so depth n draws 4^n - 1 segments, 15 at depth 2. With
        /// the first call's (0, stepsize) the curve starts downward.
        /// </summary>
        private void Hilbert(Graphics gr, int depth, float dx, float dy)
        {
            if (depth > 1)
            {
                // Swapping dx and dy transposes this sub-curve; the last one is transposed and
                // reversed.
                Hilbert(gr, depth - 1, dy, dx);
            }

            DrawRelative(gr, dx, dy);
            if (depth > 1)
            {
                Hilbert(gr, depth - 1, dx, dy);
            }

            DrawRelative(gr, dy, dx);
            if (depth > 1)
            {
                Hilbert(gr, depth - 1, dx, dy);
            }

            DrawRelative(gr, -dx, -dy);
            if (depth > 1)
            {
                Hilbert(gr, depth - 1, -dy, -dx);
            }

            if (IsCancelRequested)
            {
                return;
            }
        }

        /// <summary>
        /// Draws one segment from the current point and moves the point to its end, so consecutive
        /// calls form one connected line. With palette colours on, the pen first takes the next
        /// palette colour with Alpha as opacity; the index wraps after 95, so the 96 colours repeat
        /// along the curve.
        /// </summary>
        private void DrawRelative(Graphics gr, float dx, float dy)
        {// set Alpha from GUI
            if (UsePalet)
            {
                p.Color = Color.FromArgb((byte)Alpha, (Color)CurrentColors[palcolor++]);
                if (palcolor > 95) { palcolor = 0; }
            }
            gr.DrawLine(p, LastX, LastY, LastX + dx, LastY + dy);
            LastX += dx; LastY += dy;
        }

        private void PreRender(Surface dst, Surface src)
        {
            // The curve is drawn on top of a copy of the source image.
            dst.CopySurface(src);
            CurrentColors = new ColorBgra[96];
            var paletteService = Services.GetService<IPalettesService>();
            IReadOnlyList<ColorBgra> colors = paletteService.CurrentPalette;

            if (UsePalet)
            {
                // Reads the first 96 entries of the current palette.
                for (int i = 0; i < 96; i++) { CurrentColors[i] = colors[i]; }
            }

            // Resetting the index makes each render start at the first palette colour.
            palcolor = 0;
            depth = Depth;
            MapSize = (float)SizePourc / 100;
            float mapSize, x0, y0, stepsize, cellsize;
            // The span is MapSize of the smaller side minus one: an 800x600 image at 90% gives
            // 0.9*600-1 = 539, centred at x0 = 130.5, y0 = 30.5.
            if (src.Height < src.Width)
            {
                mapSize = MapSize * src.Height - 1;
            }
            else
            {
                mapSize = MapSize * src.Width - 1;
            }
            x0 = (src.Width - mapSize) / 2;
            y0 = (src.Height - mapSize) / 2;
            if (SizeCell == 0)
            {
                // Automatic mode fits 2^depth points into the span: depth 4 gives 15 steps, so
                // stepsize = 539/15, about 35.9.
                stepsize = (float)(mapSize / (Math.Pow(2, depth) - 1));
            }
            else
            {
                // A fixed cell size sets the span instead and recentres it: SizeCell 10 at depth 4
                // gives 150, independent of the image size.
                stepsize = (float)SizeCell;
                cellsize = stepsize * (float)(Math.Pow(2, depth) - 1);
                x0 = (src.Width - cellsize) / 2;
                y0 = (src.Height - cellsize) / 2;
            }


            ColorBgra palcol;

            // Without the palette option every segment uses the primary colour with Alpha as
            // opacity.
            palcol = EnvironmentParameters.PrimaryColor;
            palcol.A = (byte)Alpha;
            p = new Pen((Color)palcol, BrushW);

            // CapsStyle ordinal 0 leaves the pen's default caps.
            p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            if (CapsStyle > 0)
            {
                switch (CapsStyle)
                {
                    case 1:
                        p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                        p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                        break;
                    case 2:
                        p.StartCap = System.Drawing.Drawing2D.LineCap.Triangle;
                        p.EndCap = System.Drawing.Drawing2D.LineCap.Triangle;
                        break;
                    case 3:
                        p.StartCap = System.Drawing.Drawing2D.LineCap.Square;
                        p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                        break;
                }
            }

            // LineStyle ordinal 0 leaves the pen's default solid style.
            if (LineStyle > 0)
            {
                switch (LineStyle)
                {
                    case 0:
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        break;
                    case 1:
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        break;
                    case 2:
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        break;
                    case 3:
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        break;
                    case 4:
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        break;
                }
            }

            // The Graphics object is disposed once the curve is drawn; antialiasing is on only
            // when Quality is set.
            using (Graphics gr = new RenderArgs(dst).Graphics)
            {
                if (Quality) { gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; }
                // The start point, truncated to whole pixels, is the top-left corner of the
                // curve's square.
                LastX = (int)x0; LastY = (int)y0;
                Hilbert(gr, depth, 0, stepsize);
            }
        }

        /// <summary>
        /// Called by OnRender for each region of interest; dst already holds the finished picture
        /// from PreRender.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {

        }
    }
}
