/*
 * A paint.net effect that draws a sheet showing the palette text files found in the user's palette
 * folder. When settings change, OnSetRenderInfo copies the chosen values into fields and calls
 * PreRender. PreRender clears a private work surface, works out the cell and tile sizes, counts
 * the files and walks the folder through ReadPath, ProcessDirectory and ProcessFile. Each file
 * that fits becomes a framed 16 by 6 grid of colour cells drawn with DrawBoxes, and ProcessFinal
 * writes a status line. OnRender then only copies the finished surface into the destination.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing;

namespace ListOfPalettesEffect
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "List of Palettes")]
	public class ListOfPalettesEffectPlugin : PropertyBasedEffect
	{
		/// <summary>
		/// Window title and menu name. The language is chosen by comparing CICC exactly with the
		/// English culture names French and Russian; any other culture gets English.
		/// </summary>
		public static string StaticName
		{
            get
            {
				if (CICC == "French") return "Liste des Palettes";
				if (CICC == "Russian") return "Список палитр";
				return "List of Palettes";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(ListOfPalettesEffectPlugin), "ListOfPalettes.png");
			}
		}

		/// <summary>
		/// Unlike the other localized texts, this picks the language from the culture code (fr, ru)
		/// rather than from CICC.
		/// </summary>
		public static string StaticDescription
		{
			get
			{
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "Montre la liste des palettes du dossier utilisateur.";
                    case "ru": return "Просмотр списка палитр в папке пользователя.";
                    default: return "Show the list of Palettes from the folder of palettes.";
                }
            }
		}

		public static string StaticCopyright
		{
			get
			{
                if (CICC == "French") return  "Copyright © 2018 par MelraRio\nTous droits réservés.";
                if (CICC == "Russian") return "Copyright ©MelraRio, 2018\nВсе права защищены.";
                return "Copyright © 2018 by MelraRio\nAll rights reserved.";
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
		/// Configurable makes the host show the settings dialog built below before rendering.
		/// </summary>
		public ListOfPalettesEffectPlugin()
		 : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{
		}

		/// <summary>
		/// Keys that link each property in the collection to its UI control and to its value in the
		/// render token.
		/// </summary>
		public enum PropertyNames
		{
			SizeAdjustment,
			BorderColor,
            BackColor,
            SubFolder
		}

        private int SizeAdjustment;
        private ColorBgra BorderColor;
        private ColorBgra BackColor;
        private bool SubFolder;

        /// <summary>
        /// Colours are stored as opaque 24-bit integers, so alpha is forced to 255 before
        /// conversion. The defaults come from the primary colour (border) and the secondary colour
        /// (background). SizeAdjustment from -5 to 5 later gives cell sizes of 5 to 15 pixels.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
            ColorBgra primaryColor = this.EnvironmentParameters.PrimaryColor;
            primaryColor.A = 255;
            ColorBgra secondaryColor = this.EnvironmentParameters.SecondaryColor;
            secondaryColor.A = 255;

            props.Add(new Int32Property(PropertyNames.SizeAdjustment, 0, -5, +5));
            props.Add(new Int32Property(PropertyNames.BorderColor, ColorBgra.ToOpaqueInt32(primaryColor), 0x000000, 0xffffff));
            props.Add(new Int32Property(PropertyNames.BackColor, ColorBgra.ToOpaqueInt32(secondaryColor), 0x000000, 0xffffff));
            props.Add(new BooleanProperty(PropertyNames.SubFolder, false));

            return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);
            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.SizeAdjustment, ControlInfoPropertyNames.DisplayName, "Ajustement de la taille");
                configUI.SetPropertyControlValue(PropertyNames.BorderColor, ControlInfoPropertyNames.DisplayName, "Couleur des contours");
                configUI.SetPropertyControlValue(PropertyNames.BackColor, ControlInfoPropertyNames.DisplayName, "Couleur de fond");
                configUI.SetPropertyControlValue(PropertyNames.SubFolder, ControlInfoPropertyNames.Description, "Parcourir les sous dossiers");
            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.SizeAdjustment, ControlInfoPropertyNames.DisplayName, "Регулировка размера");
                configUI.SetPropertyControlValue(PropertyNames.BorderColor, ControlInfoPropertyNames.DisplayName, "Цвет рамок");
                configUI.SetPropertyControlValue(PropertyNames.BackColor, ControlInfoPropertyNames.DisplayName, "Цвет фона");
                configUI.SetPropertyControlValue(PropertyNames.SubFolder, ControlInfoPropertyNames.Description, "Найти в подпапках");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.SizeAdjustment, ControlInfoPropertyNames.DisplayName, "Size adjustment");
                configUI.SetPropertyControlValue(PropertyNames.BorderColor, ControlInfoPropertyNames.DisplayName, "Border color");
                configUI.SetPropertyControlValue(PropertyNames.BackColor, ControlInfoPropertyNames.DisplayName, "Back color");
                configUI.SetPropertyControlValue(PropertyNames.SubFolder, ControlInfoPropertyNames.Description, "Read sub folders");
            }
            // Blanking the display name leaves the localized description as the only label beside
            // the checkbox.
            configUI.SetPropertyControlValue(PropertyNames.SubFolder, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlType(PropertyNames.BorderColor, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlType(PropertyNames.BackColor, PropertyControlType.ColorWheel);

            return configUI;
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Add help button to effect UI
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

			Version LVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			// Joins Major.Minor.Build.Revision after a leading " V" and ends with a blank line,
			// ready to follow the name in the help text.
			string version = " V" + LVersion.Major + "." + LVersion.Minor + "." + LVersion.Build + "." + LVersion.Revision + "\n\n";

			string description = StaticDescription + "\n";

			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + version + description + "\n" + StaticCopyright;

			// Call the default implementation (the base class) last
			base.OnCustomizeConfigUIWindowProperties(props);
		}

        /// <summary>
        /// The token is read into fields first because PreRender and its helpers depend on them.
        /// The whole picture is drawn here once, so OnRender only has to copy pixels.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            SizeAdjustment = newToken.GetProperty<Int32Property>(PropertyNames.SizeAdjustment).Value;
            BorderColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.BorderColor).Value);
            BackColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.BackColor).Value);
            SubFolder = newToken.GetProperty<BooleanProperty>(PropertyNames.SubFolder).Value;

            PreRender(dstArgs.Surface, srcArgs.Surface);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Each region of interest is copied from the prepared work surface; nothing is computed
        /// here.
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
        /// Parses hexadecimal text as a 32-bit ARGB value in AARRGGBB order. Invalid text throws,
        /// and ProcessFile catches that to mark a bad cell.
        /// </summary>
        public ColorBgra ColorFromHexString(string colorValue)
        {
            return System.Drawing.Color.FromArgb(Int32.Parse(colorValue.Replace("#", ""), NumberStyles.HexNumber));
        }

        /// <summary>
        /// Palette folder under the user's documents. DrawBoxes also strips this prefix from file
        /// paths so that labels show names relative to it.
        /// </summary>
        private string folderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\paint.net User Files\Palettes\";
        private int palw = 190;
        private int palh = 100;
        private int celsz = 10;

        /// <summary>
        /// English name of the UI culture. It is compared with "French" and "Russian" to pick the
        /// language of names, labels and status text.
        /// </summary>
        public static string CICC = System.Globalization.CultureInfo.CurrentUICulture.EnglishName; // Global variable

        /// <summary>
        /// Releases the work surface, which PreRender creates on first use and keeps across
        /// renders.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (wrk != null) wrk.Dispose();
            wrk = null;
            base.OnDispose(disposing);
        } // OnDispose

        private Surface wrk = null;

        private void PreRender(Surface dst, Surface src)
        {
            // The surface is created once at source size and then reused. Clear repaints it with
            // the background on every pass, so palettes from the previous pass disappear.
            if (wrk == null) wrk = new Surface(src.Size);
            wrk.Clear(BackColor);
            
            // Tile geometry scales with the cell size. With SizeAdjustment 0 a cell is 10 px and a
            // tile is 190 by 100, which holds a 16-cell-wide grid plus margins and a label.
            celsz = 10 + SizeAdjustment;
            palh = 10 * celsz;
            palw = 19 * celsz;

            bdr = BorderColor;
            bgr = BackColor;

            palnbr = 0;
            palcount = CountFile(folderName);
            // If there are no files, or the folder is missing (CountFile gives -1), the sheet
            // stays plain background and no status line is written.
            if (palcount <= 0) return;

            // Estimates the number of tile rows from the total width of palcount+1 tiles, capped
            // by how many rows fit vertically. Example: on an 800×600 canvas with celsz 10 and 5
            // files, 1140/800 rounds up to 2 rows, and at most 6 would fit.
            lengthneeded = palw * (1 + palcount);
            linesneeded = (int)Math.Ceiling((double)lengthneeded / (double)wrk.Width);
            
            int maxheight = wrk.Height / palh;
            if (linesneeded > maxheight) linesneeded = maxheight;
            
            paletteperline = wrk.Width / palw;
            // If no tile fits across the canvas, linesneeded is 0, which stops ProcessDirectory
            // from drawing any file.
            if (paletteperline == 0) linesneeded = 0;
            paldraw = 0;

            // Centres the block of tiles. In the same example paletteperline is 4, palx =
            // (800-760+10)/2 = 25 and paly = (600-200+10)/2 = 205. strx keeps the left edge for
            // wrapping to a new row.
            palx = (wrk.Width - (palw * paletteperline) + celsz) / 2;
            paly = (wrk.Height - (palh * linesneeded) + celsz) / 2;
            strx = palx;
            ReadPath(folderName);
        }

        /// <summary>
        /// Stops early when cancelled, leaving the rest of the rectangle unchanged.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra p;

            for (int Y = rect.Top; Y < rect.Bottom; Y++)
            {
                if (IsCancelRequested) return;
                for (int X = rect.Left; X < rect.Right; X++)
                {
                    p = wrk[X, Y];
                    dst[X, Y] = p;
                }
            }
        }
       

        /// <summary>
        /// Layout cursor and counters shared by PreRender, ProcessFile, DrawBoxes and ProcessFinal.
        /// palx and paly mark the next tile's corner, palnbr counts tiles in the current row, and
        /// paldraw counts tiles drawn so far.
        /// </summary>
        private int palx;
        private int paly;
        private int strx;
        private int palnbr;
        private int palcount;
        private int lengthneeded;
        private int linesneeded;
        private int paletteperline;
        private int paldraw;
        private ColorBgra bdr, bgr;

        /// <summary>
        /// Draws a single file or walks a folder, then writes the status line naming the starting
        /// path.
        /// </summary>
        public void ReadPath(string path)
        {
            // Process the list of files found in the directory.
            if (File.Exists(path))
            {
                ProcessFile(path);
            }
            else if (Directory.Exists(path))
            {
                ProcessDirectory(path);
            }
            ProcessFinal(path);
       }

        /// <summary>
        /// Counts palette files with the same recursion setting the walk uses, so paldraw can be
        /// compared with the result. A return of -1 means the folder is missing.
        /// </summary>
        private int CountFile(string dirPath)
        {
            string filePattern = "*.txt";
            if (Directory.Exists(dirPath))
            {
                return Directory.GetFiles(dirPath, filePattern, SubFolder ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Length;
            }
            return -1;
        }
       
        // Process all files in the directory passed in, recurse on any directories 
        // that are found, and process the files they contain.
        public void ProcessDirectory(string targetDirectory)
        {
            string filePattern = "*.txt";
            // Files are drawn only while tile rows remain. Later files are skipped, so paldraw
            // stays below palcount.
            string[] fileEntries = Directory.GetFiles(targetDirectory, filePattern);
            foreach (string fileName in fileEntries)
                if (linesneeded > 0) ProcessFile(fileName);

            // Recurses depth-first after handling the folder's own files.
            if (SubFolder)
            {
                string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
                foreach (string subdirectory in subdirectoryEntries)
                    ProcessDirectory(subdirectory);
            }
        }

        /// <summary>
        /// Fills one tile at (palx, paly) with 96 cells in rows of 16, starting one cell in from
        /// the tile corner, then moves the cursor on.
        /// </summary>
        public void ProcessFile(string path)
        {
            string[] lines = System.IO.File.ReadAllLines(path);
            int suit = 0;
            int cel = 0;
            int cx = palx + celsz;
            int cy = paly + celsz;

            
            paldraw++;
            DrawBoxes(palx, paly, path);
            string c;
            ColorBgra pixel = bgr;

            foreach (string line in lines)
            {
                pixel = bgr;
                // An empty line becomes ";" and is skipped. Lines starting with ";" or a space
                // count as comments, and once 96 cells are used any further lines are ignored.
                c = (line.Length <= 1) ? (line + ";") : (line.Substring(0, 1));
                if ((c != ";") && (c != " ") && (cel < 96))
                {
                    try
                    {
                        // The first 8 characters are read as AARRGGBB; a short or non-hex line
                        // throws.
                        pixel = ColorFromHexString(line.Substring(0, 8));
                        for (int x = cy; x < (cy + celsz); x++)
                            for (int y = cx; y < (cx + celsz); y++)
                                wrk[y, x] = pixel;
                    }
                    catch
                    {
                        // A bad entry still takes up a cell, which is marked with a red cross
                        // shadowed in dark gray.
                        for (int i = 1; i < celsz - 1; i++)
                        {
                            wrk[cx + celsz - i, cy + i] = System.Drawing.Color.DarkGray;
                            wrk[cx + i + 1, cy + i] = System.Drawing.Color.DarkGray;
                            wrk[cx + celsz - 1 - i, cy + i] = System.Drawing.Color.Red;
                            wrk[cx + i, cy + i] = System.Drawing.Color.Red;
                        }
                    }
                    cel++;
                    suit++;
                    // suit counts the cells in the current row. After the 16th cell the cursor
                    // returns to the grid's left edge one row down.
                    if (suit > 15)
                    { suit = 0; cx = palx + celsz; cy += celsz; }
                    else
                        cx += celsz;
                }
            }
            // Pads the grid to 96 cells with light gray crosses so that unused slots look empty.
            for (int s = cel; s < 96; s++)
            {
                for (int i = 1; i < celsz - 1; i++)
                {
                    wrk[cx + celsz - i, cy + i] = System.Drawing.Color.DarkGray;
                    wrk[cx + i + 1, cy + i] = System.Drawing.Color.DarkGray;
                    wrk[cx + celsz - 1 - i, cy + i] = System.Drawing.Color.LightGray;
                    wrk[cx + i, cy + i] = System.Drawing.Color.LightGray;
                }
                suit++;
                if (suit > 15)
                { suit = 0; cx = palx + celsz; cy += celsz; }
                else
                    cx += celsz;
            }

            palnbr++;
            // After paletteperline tiles the cursor wraps back to strx on the next row,
            // overlapping the previous row by 3 px, and uses up one of linesneeded.
            if (palnbr >= paletteperline)
            {
                palnbr = 0;
                palx = strx;
                paly += palh - 3;
                linesneeded--;
            }
            else
                palx += palw;
        }

        /// <summary>
        /// Paints the tile background and outer border, palw-celsz by palh-celsz. It then frames
        /// the 16 by 6 cell grid, which runs from one cell in to 17 cells across and 7 cells down,
        /// and writes the file label below.
        /// </summary>
        public void DrawBoxes(int x, int y, string path)
        {
            ColorBgra color = bgr;
            for (int i = y; i < (y + palh - celsz); i++)
                for (int j = x; j < (x + palw - celsz); j++)
                    wrk[j, i] = color;

            color = bdr;
            for (int i = y; i < (y + palh - celsz); i++)
            {
                wrk[x, i] = color;
                wrk[x + palw - celsz - 1, i] = color;
            }
            for (int j = x; j < (x + palw - celsz); j++)
            {
                wrk[j, y] = color;
                wrk[j, y + palh - celsz - 1] = color;
            }
            for (int j = x + celsz - 1; j <= (x + 17 * celsz); j++)
            {
                wrk[j, y + celsz - 1] = color;
                wrk[j, y + 7 * celsz] = color;
            }
            for (int i = y + celsz - 1; i < (y + 7 * celsz); i++)
            {
                wrk[x + celsz - 1, i] = color;
                wrk[x + 17 * celsz, i] = color;
            }
            
            Graphics g = new RenderArgs(wrk).Graphics;
            int fd = 8; int fx = -(3);
            // Below SizeAdjustment -3 the cells are only 5 or 6 px, so a smaller font is used
            // without the upward offset.
            if (SizeAdjustment < -(3)) { fd = 6; fx = 0; }
            // Removing the folder prefix and the extension leaves a relative name, such as
            // Sub\Name for a file in a subfolder.
            path = path.Replace(folderName, "");
            path = path.Replace(".txt", "");
            using (SolidBrush b = new SolidBrush(bdr))
            using (System.Drawing.Font f = new System.Drawing.Font("Arial", fd, FontStyle.Regular))
            {
                // The label sits one cell below the grid and shifts with the size adjustment.
                g.DrawString(path, f, b, x, y + 8 * celsz + fx + SizeAdjustment);
            }
            g.Dispose();
        }

        /// <summary>
        /// Writes along the bottom edge the path and the drawn/total count. A gray note follows
        /// when everything was drawn; otherwise a red note says how many files did not fit.
        /// </summary>
        public void ProcessFinal(string path)
        {
            Graphics g = new RenderArgs(wrk).Graphics;
            Color fd = Color.Gray;
            string txt = "";
            if (CICC == "French") txt = "   Toutes les palettes traitées !";
            else if (CICC == "Russian") txt = "   Все палитры найдены!";
            else txt = "   All palettes done!";
            if (paldraw < palcount)
            {
                fd = Color.Red;
                if (CICC == "French") txt = " ===> Merci d'agrandir l'image pour afficher " + (palcount - paldraw).ToString() + " palette(s) de plus.";
                else if (CICC == "Russian") txt = " ===> Увеличьте холст для показа еще " + (palcount - paldraw).ToString() + " палитр(ы).";
                else txt = " ===> Please enlarge the canvas to draw " + (palcount - paldraw).ToString() + " more palette(s).";
            }
            using (SolidBrush b = new SolidBrush(fd))
            using (System.Drawing.Font f = new System.Drawing.Font("Arial", 8, FontStyle.Regular))
            {
                g.DrawString(path + "     " + paldraw.ToString() + "/" + palcount.ToString() + txt, f, b, 10, wrk.Height - 12);
            }
            g.Dispose();
        }


    }
}
