using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using System.Drawing;
using System.Drawing.Imaging;

using PaintDotNet;



namespace PDNPalette
{
    /// <summary>
    /// Loads and saves palettes as text files of AARRGGBB hex lines in the folder named by the
    /// settings file.
    /// </summary>
    public class PaletteHandler
    {
        /// <summary>
        /// Maximum number of entries allowed in a palette.
        /// </summary>
        private const int MAX_ENTRIES = 96;

        /// <summary>
        /// The name of the settings file for the plugin.
        /// </summary>
        private const string SETTINGS_FILE = "PDNPalette.xml";

        /// <summary>
        /// The name of the old settings file (for upgrading).
        /// </summary>
        private const string OLD_SETTINGS_FILE = "PaletteHandler.xml";

        /// <summary>
        /// Special palette name to apply current image settings.
        /// </summary>
        private const string CURRENT_PALETTE = "PDN Current Image";



        /// <summary>
        /// Prompt the user to load a specific palette.
        /// </summary>
        /// <returns>Palette object containing loaded palette.</returns>
        public ColorPalette LoadPalette()
        {
            frmSelectPalette selectPalette = new frmSelectPalette();
            Process currentProc = Process.GetCurrentProcess();
            // Parenting the dialog to the host main window keeps it in front of the editor.
            if ( selectPalette.ShowDialog(new WindowWrapper(currentProc.MainWindowHandle)) == DialogResult.OK )
            {
                string selectedPaletteName = selectPalette.SelectedPalette;

                // The selected name is read before the form is disposed.
                selectPalette.Close();
                selectPalette.Dispose();

                return this.LoadPalette(selectedPaletteName);
            }

            // Null signals that the user cancelled.
            return null;

        } // LoadPalette()


        /// <summary>
        /// Directly load and apply a specified palette.
        /// </summary>
        /// <param name="PaletteName">Name of the palette to load.</param>
        /// <returns>Loaded palette.</returns>
        public ColorPalette LoadPalette(string PaletteName)
        {
            if ( !File.Exists(this.paletteFile(PaletteName)) )
            {
                MessageBox.Show("Invalid palette specified");
                // Null is returned for a missing file, the same as a cancel.
                return null;
            }


            // get a new (blank) 8-bit indexed palette
            Bitmap bx = new Bitmap(10, 10, PixelFormat.Format8bppIndexed);
            // A blank 8-bit indexed bitmap is used only to obtain a ColorPalette instance, since
            // that type has no public constructor.
            ColorPalette palx = bx.Palette;

            // Regular expression used to validate hex numbers
            Regex validate = new Regex(@"[0-9a-fA-F]+");


            // Create the entries of the new palette for our palette.
            // Initially we have a complete black, fully opaque palette
            for (int i = 0; i < palx.Entries.Length; i++)
            {
                // The Palette property returns a copy, so entries are set on this copy and it is
                // what gets returned.
                palx.Entries.SetValue(Color.FromArgb(255, 0, 0, 0), i);
            }



            // Now load our pallete from file and match against valid entries
            TextReader tr = new StreamReader(this.paletteFile(PaletteName));

            int iEntry = 0;
            string currentLine = string.Empty;
            // At most MAX_ENTRIES colours are read; later lines are ignored and the remaining
            // palette slots stay opaque black.
            while ( iEntry < MAX_ENTRIES )
            {
                currentLine = tr.ReadLine();
                if ( currentLine == null )
                {
                    // terminate loop
                    iEntry = MAX_ENTRIES;
                }
                else
                {
                    currentLine = currentLine.Trim();


                    // ignore comment lines and process valid colours
                    if ( !currentLine.StartsWith(";") && (currentLine.Length > 0)
                        && (currentLine.Length <= 8) && (validate.Match(currentLine).Value == currentLine) )
                    {
                        // AllowHexSpecifier lets "FFxxxxxx" parse as a negative int, which
                        // FromArgb reads back as the same ARGB bits.
                        palx.Entries.SetValue(Color.FromArgb(int.Parse(currentLine, System.Globalization.NumberStyles.AllowHexSpecifier)), iEntry);
                        iEntry++;
                    }
                }
            }


            // clean up objects
            tr.Close();
            tr.Dispose();
            bx.Dispose();

            return palx;
        }



        /// <summary>
        /// Prompt user for the palette to save, then saves that palette.
        /// </summary>
        /// <param name="PaletteToSave">Values of palette to save.</param>
        public void SavePalette(ColorPalette PaletteToSave)
        {
            this.SavePalette(PaletteToSave, false);
        }

        [STAThread]
        public string getPaletteName(string DefaultName)
        {
            frmSavePalette savePalette = new frmSavePalette();
            string sPaletteName = string.Empty;

            // An empty default leaves the dialog's own initial name.
            if (DefaultName != string.Empty)
            {
                savePalette.PaletteName = DefaultName;
            }

            if (savePalette.ShowDialog() == DialogResult.OK)
            {
                sPaletteName = savePalette.PaletteName;
            }

            // tidy up
            savePalette.Close();
            savePalette.Dispose();
            // Returns an empty string when the user cancels, which callers treat as "don't save".
            return sPaletteName;
        }

        /// <summary>
        /// Save a Palette to disk.
        /// </summary>
        /// <param name="PaletteToSave">Values of palette to save.</param>
        /// <param name="UseDefaultName">Whether or not to use a default name.</param>
        public void SavePalette(ColorPalette PaletteToSave, bool UseDefaultName)
        {
            string sDefaultName = string.Empty;

            // assign the default palette name if required
            if ( UseDefaultName )
            {
                sDefaultName = CURRENT_PALETTE;
            }

            // get the palette name (retain any existing default)
            string sPaletteName = this.getPaletteName(sDefaultName);

            // An empty name means the dialog was cancelled, so nothing is written.
            if (sPaletteName != string.Empty)
            {
                // write the palette to file
                this.SavePalette(PaletteToSave, sPaletteName);

            } // have a non-empty string

        } // SavePalette(ColorPalette, bool)



        /// <summary>
        /// Save a ColorPalette object to a specified palette name.
        /// </summary>
        /// <param name="PaletteToSave">The palette to save.</param>
        /// <param name="PaletteName">Name of the file to save contents.</param>
        public void SavePalette(ColorPalette PaletteToSave, string PaletteName)
        {
            bool save = true;
            // The current-image palette name is overwritten without asking.
            if ( (PaletteName != CURRENT_PALETTE) && File.Exists(this.paletteFile(PaletteName)) )
            {
                if ( MessageBox.Show("The selected palette file already exists.\r\nDo you want to overwrite it?", "Palette Handler", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel )
                {
                    save = false;
                }
            }

            if (save)
            {
                int i = 0;
                int sortHex = 0;

                SortedList<int, int> sorted = new SortedList<int, int>();
                RgbColor newRGB;
                HsvColor newHSV;

                // create a SortedList of the new colours, keyed on Hue, Sat, Bri, A for each entry
                for ( ; (i < MAX_ENTRIES) && (i < PaletteToSave.Entries.Length); i++)
                {
                    newRGB = new RgbColor(PaletteToSave.Entries[i].R, PaletteToSave.Entries[i].G, PaletteToSave.Entries[i].B);
                    newHSV = newRGB.ToHsv();

                    // The key packs hue, saturation, value and alpha into one int so the
                    // SortedList orders by hue first; for example hue 120, saturation 50, value
                    // 100, alpha 255 gives ((120*100+50)*100+100)*256+255 = 308,505,855. Colours
                    // with equal HSV and alpha collide, which is how duplicates are dropped.
                    sortHex = ((((newHSV.Hue * 100) + newHSV.Saturation) * 100) + newHSV.Value) * 256 + PaletteToSave.Entries[i].A;
                    // Only the first index with a given key is kept, so a later identical colour
                    // never replaces an earlier one.
                    if (!sorted.ContainsKey(sortHex))
                    {
                        sorted.Add(sortHex, i);

                    } // add colour to sorted list (excludes duplicate colours)

                }

                // save our new palette, processing the sorted items
                TextWriter twOut = new StreamWriter(this.paletteFile(PaletteName));
                twOut.Write(this.paletteHeader());
                // Write each entry of the ColorPalette in AARRGGBB format
                for (i = 0; i < sorted.Count; i++)
                {
                    // The sorted value is the original entry index, so the colour is written in
                    // full ARGB even though the key came from rounded HSV.
                    string colStr = PaletteToSave.Entries[sorted[sorted.Keys[i]]].ToArgb().ToString("X");
                    // ToString("X") drops leading zeros, so an alpha below 0x10 would give fewer
                    // than 8 digits; padding keeps the AARRGGBB width that loading expects.
                    twOut.WriteLine(colStr.PadLeft(8, '0'));

                } // write each colour to file

                // close streams
                twOut.Close();
                twOut.Dispose();

            } // everything checks out ok

        } // SavePalette(ColorPalette, string)



        /// <summary>
        /// Get the list of files in the palette folder.
        /// </summary>
        /// <returns>
        /// List of palette files.
        /// </returns>
        public string[] PaletteFiles()
        {
            // Only .txt files count as palettes; names are returned without extension so they can
            // be passed back to paletteFile.
            string[] files = Directory.GetFiles(this.PaletteFolder, "*.txt");


            // clean up file listing
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Path.GetFileNameWithoutExtension(files[i]);
            }

            return files;
        } // PaletteFiles()



        /// <summary>
        /// Create the file name for the specified palette.
        /// </summary>
        /// <param name="PaletteName">Name of palette to load.</param>
        /// <returns>Full path of the specified palette file.</returns>
        private string paletteFile(string PaletteName)
        {
            return Path.Combine(this.PaletteFolder, PaletteName + ".txt");

        } // paletteFile(string)


        /// <summary>
        /// The palette folder in use by the plugin.
        /// </summary>
        public string PaletteFolder
        {
            get
            {
                string folder = Path.GetDirectoryName(this.GetType().Assembly.Location);
                string settingFile = Path.Combine(folder, SETTINGS_FILE);


                // check for presence of old settings file
                if ( File.Exists(Path.Combine(folder, OLD_SETTINGS_FILE)) && !File.Exists(settingFile) )
                {
                    try
                    {
                        File.Move(Path.Combine(folder, OLD_SETTINGS_FILE), Path.Combine(folder, SETTINGS_FILE));
                    }
                    catch (IOException)
                    {
                        settingFile = Path.Combine(folder, OLD_SETTINGS_FILE);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        settingFile = Path.Combine(folder, OLD_SETTINGS_FILE);
                    }
                }

                // check for a global settings file
                string globalSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SETTINGS_FILE);

                string settings = string.Empty;
                // A settings file beside the plugin takes priority over the machine-wide one in
                // common application data.
                if ( !File.Exists(settingFile) && File.Exists(globalSettingsFile) )
                {
                    settingFile = globalSettingsFile;
                }


                // settings file doesn't exist, use MyDocuments
                if ( !File.Exists(settingFile) )
                {
                    // With no settings file the user's documents folder is used.
                    settings = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                // load existing settings file
                else
                {
                    TextReader tr = new StreamReader(settingFile);
                    XmlSerializer deserializer = new XmlSerializer(typeof(PaletteSettings));
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs and external resolution are turned off while reading the settings XML.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    XmlReader xr = XmlReader.Create(tr, readerSettings);
                    settings = ((PaletteSettings)deserializer.Deserialize(xr)).PaletteFolder;

                    // tidy up our streams
                    xr.Close();
                    tr.Close();
                    tr.Dispose();
                }


                return settings;
            }
            set
            {
                string folder = Path.GetDirectoryName(this.GetType().Assembly.Location);
                string settingFile = Path.Combine(folder, SETTINGS_FILE);
                string globalSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SETTINGS_FILE);
                if ( !File.Exists(settingFile) && File.Exists(globalSettingsFile) )
                {
                    settingFile = globalSettingsFile;
                }


                // open new stream and overwrite any existing contents, try local settings file first
                TextWriter tw = null;
                // If the plugin folder is not writable, the setting goes to the common application
                // data file instead.
                try
                {
                    tw = new StreamWriter(settingFile);
                }
                catch (UnauthorizedAccessException)
                {
                    tw = new StreamWriter(globalSettingsFile);
                }


                XmlSerializer serializer = new XmlSerializer(typeof(PaletteSettings));
                PaletteSettings settings = new PaletteSettings();


                settings.PaletteFolder = value;
                serializer.Serialize(tw, settings);


                // tidy up our streams
                tw.Close();
                tw.Dispose();

            } // palette folder setter
        }



        /// <summary>
        /// Get the standard palette header to use.
        /// </summary>
        /// <returns>
        /// Standard palette header block.
        /// </returns>
        private string paletteHeader()
        {
            // Every header line starts with a semicolon so the loader skips it as a comment.
            return ";  This palette file is generated by the Image To Palette plugin\r\n;  "
                + "Each entry is in the format AARRGGBB\r\n;  Lines starting with a semicolon are comments\r\n";

        } // paletteHeader()



    } //class


} // namespace PDNPalette
