/*
 * Holds shared UI helpers: a static localization context, DPI scaling factors and margins, a
 * parser for .dlc translation files, debug output, visual style detection and slider sizing. Init
 * should run first. It stores the context that MapKeyToText forwards to, measures DPI from a
 * control and derives the margins from that scale. Until Init runs, MapKeyToText returns its
 * default and ScaleWidth and ScaleHeight multiply by 1. ControlContext calls ReadDictionary when
 * it first needs its translations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ControlExtensions
{
    public static partial class Ui
    {
        /// <summary>
        /// Set only by Init; while it is null, MapKeyToText returns the default text.
        /// </summary>
        private static ControlContext Context = null;

        public static int hMargin;
        public static int vMargin;
        public static int leftMargin;
        public static int rightMargin;
        public static int topMargin;
        public static int bottomMargin;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern void OutputDebugStringW([MarshalAs(UnmanagedType.LPWStr), In] string lpOutputString);

        /// <summary>
        /// Extension method that sends the string to the attached debugger's output through
        /// OutputDebugStringW.
        /// </summary>
        public static void Test(this string message)
        {
            OutputDebugStringW(message);
        }

        /// <summary>
        /// Returns true when any semicolon-separated item of the variable equals key, ignoring
        /// case; for example "a;B" with key "b" gives true. Otherwise it returns defaultValue, so a
        /// missing variable or item never forces false.
        /// </summary>
        public static bool EnvironmentGetBool(string variable, string key, bool defaultValue)
        {
            key = key.ToLower();
            string env = Environment.GetEnvironmentVariable(variable);
            if (!string.IsNullOrEmpty(env))
            {
                string[] ss = env.Split(';');
                foreach (string s in ss)
                {
                    if (s.ToLower() == key)
                        return true;
                }
            }
            return defaultValue;
        }

        public static string MapKeyToText(string key)
        {
            return MapKeyToText(key, key);
        }

        public static string MapKeyToText(string key, string defaultText)
        {
            if (Context == null)
                return defaultText;
            return Context.MapKeyToText(key, defaultText);
        }

        /// <summary>
        /// Parses a .dlc file into a case-insensitive key-to-text map. ReadDlcLine first handles
        /// continuation and comment lines. The first remaining line must be a [language] header for
        /// the default region, lines starting with = may name further languages, and key=value
        /// lines follow; a backslash-n sequence in a value becomes a newline. On any exception the
        /// message goes to debug output, a missing file also shows a message box, and the entries
        /// read so far are returned.
        /// </summary>
        public static Dictionary<string, string> ReadDictionary(string requestedLanguage, string dllFilename, string dlcFilename)
        {
            Dictionary<string, string> dictionary =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (TextReader reader = File.OpenText(dlcFilename))
                {
                    // find beginning of region
                    string data;
                    // Headers are compared by prefix, ignoring case, so the culture name de-DE
                    // matches a line that starts with [de-DE].
                    requestedLanguage = "[" + requestedLanguage + "]";

                    int defaultIndent = 0;
                    int requestedIndent = 0;

                    // The state starts before the region. A matching header moves straight to
                    // reading, and any other header moves to skipRegion, where the language list
                    // is scanned.
                    int state = 0;
                    // Where are we:
                    const int beforeRegion = 0; // we haven't reached the region yet
                    const int skipRegion = 1; // ignore this region
                    const int readRegion = 2; // reading this region

                    string lastRow = null;

                    while ((data = ReadDlcLine(reader)) != null)
                    {
                        switch (state)
                        {
                            case beforeRegion:
                                // A first line that is not a header throws, so parsing ends in the
                                // catch below with an empty dictionary.
                                switch (data[0])
                                {
                                    case '[':
                                        if (data.StartsWith(requestedLanguage, StringComparison.OrdinalIgnoreCase))
                                        {
                                            state = readRegion;
                                            requestedIndent = defaultIndent;
                                        }
                                        else
                                            state = skipRegion;
                                        break;
                                    default:
                                        throw new Exception("No default language!");
                                }
                                break;
                            case skipRegion:
                                switch (data[0])
                                {
                                    // Each = line in the header list counts one more language.
                                    // When an entry matches the requested header, the counter's
                                    // value is stored in requestedIndent.
                                    case '=':
                                        defaultIndent++;
                                        data = data.Remove(0,1).TrimStart(); // remove indent sign
                                        if (data.StartsWith(requestedLanguage, StringComparison.OrdinalIgnoreCase))
                                        {
                                            state = readRegion;
                                            requestedIndent = defaultIndent;
                                        }
                                        
                                        break;
                                    case '[':
                                        throw new Exception("More than one default language!");
                                    // The first line that is neither a language entry nor a header
                                    // ends the list. defaultIndent is reset to 0 and the line is
                                    // processed as a key=value row by jumping into the read state.
                                    default:
                                        defaultIndent = 0;
                                        state = readRegion;
                                        goto readRegionStart;
                                }
                                break;
                            case readRegion:
                                readRegionStart:
                                switch (data[0])
                                {
                                    // An = line after a key row increments requestedIndent, which
                                    // each key row resets to 0. The line replaces the value of
                                    // that previous key only when the counter equals
                                    // defaultIndent; other = lines are skipped.
                                    case '=':
                                        requestedIndent++;
                                        if (requestedIndent == defaultIndent)
                                        {
                                            string[] keyValue = data.Split(new char[] { '=' }, 2);
                                            if (keyValue.Length != 2)
                                                continue;
                                            string s = keyValue[1].Replace("\\n", "\n");
                                            dictionary[lastRow] = s;
                                            continue;
                                        }
                                        continue;
                                    case '[':
                                        throw new Exception("More than one default language!");
                                }
                                // Splits on the first = only, so a value may itself contain =. A
                                // row without = throws and stops parsing.
                                string[] k = data.Split(new char[] { '=' }, 2);
                                if (k.Length != 2)
                                    throw new Exception("'key=value' expected");
                                lastRow = k[0].Trim();
                                string v = k[1].Replace("\\n", "\n");
                                dictionary[lastRow] = v;
                                requestedIndent = 0;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Test("DLC: " + ex.Message);
                // Other errors, such as format problems, reach only the debug output.
                if (ex is FileNotFoundException)
                {
                    MessageBox.Show("Could not load '" + dlcFilename + "'.\n" +
                                    "Try to reinstall the dlc file or remove the dll.\n",
                                    "Error in " + Path.GetFileName(dllFilename),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns the next logical line, trimmed at the start, or null at end of file. A line that
        /// ends in a backslash, after trailing whitespace is trimmed, is joined with the next line
        /// minus its leading whitespace, so "key=one" plus a backslash followed by "   two" becomes
        /// "key=onetwo". Blank lines and lines starting with # are skipped.
        /// </summary>
        private static string ReadDlcLine(TextReader reader)
        {
            string data;
            while ((data = reader.ReadLine()) != null)
            {
                // if this line ends with a backslash, continue accepting lines
                while (data.TrimEnd().EndsWith("\\"))
                {
                    // remove the backslash
                    data = data.TrimEnd();
                    data = data.Remove(data.Length - 1);
                    // get next line
                    string more = reader.ReadLine();
                    if (more == null)
                        break;
                    // append it to data
                    data = data + more.TrimStart();
                }
                data = data.TrimStart();
                if (data.Length != 0 && data[0] != '#')
                    return data;
            }
            return null;
        }

/// DPI UTILITIES ///

        public static float _dpiScaleX = 1.0f;
        public static float _dpiScaleY = 1.0f;

        /// <summary>
        /// Draws a filled triangle pointing in the given direction around middle, with both
        /// half-extents scaled from 2 pixels by the DPI factors. At scale 1, an up arrow spans
        /// x-2..x+3 at y+1 and tips at y-2. Left and right arrows are twice as tall as up and down
        /// arrows, and any other direction is drawn as down.
        /// </summary>
        public static void FillArrowScaled(Graphics g, Color arrowColor, Point middle, ArrowDirection arrowDirection)
        {
            using (Brush arrowBrush = new SolidBrush(arrowColor))
            {
                Point[] arrow;
                int delx = ScaleWidth(2);
                int dely = ScaleHeight(2);
                switch (arrowDirection)
                {
                    case ArrowDirection.Up:
                        arrow = new Point[]
						          {
						              new Point(middle.X - delx, middle.Y + 1),
						              new Point(middle.X + delx + 1, middle.Y + 1),
						              new Point(middle.X, middle.Y - dely)
						          };
                        break;
                    case ArrowDirection.Left:
                        arrow = new Point[]
						          {
						              new Point(middle.X + delx, middle.Y - 2*dely),
						              new Point(middle.X + delx, middle.Y + 2*dely),
						              new Point(middle.X - delx, middle.Y)
						          };
                        break;
                    case ArrowDirection.Right:
                        arrow = new Point[]
						          {
						              new Point(middle.X - delx, middle.Y - 2*dely),
						              new Point(middle.X - delx, middle.Y + 2*dely),
						              new Point(middle.X + delx, middle.Y)
						          };
                        break;
                    case ArrowDirection.Down:
                    default:
                        arrow = new Point[]
						          {
						              new Point(middle.X - delx, middle.Y - 1),
						              new Point(middle.X + delx + 1, middle.Y - 1),
						              new Point(middle.X, middle.Y + dely)
						          };
                        break;
                }

                g.FillPolygon(arrowBrush, arrow);
            }
        }

        public enum VisualStyleClass
        {
            Classic,
            Luna,
            Aero,
            Other
        };

        /// <summary>
        /// Any exception while querying the visual style reports Other.
        /// </summary>
        private static VisualStyleClass DetermineVisualStyleClass()
        {
            try
            {
                return DetermineVisualStyleClassImpl();
            }
            catch
            {
                return VisualStyleClass.Other;
            }
        }

        /// <summary>
        /// Returns Classic when visual styles are unsupported or turned off by the user. Otherwise
        /// the author, company and display name strings are matched exactly to pick Aero or Luna,
        /// and any other combination gives Other.
        /// </summary>
        private static VisualStyleClass DetermineVisualStyleClassImpl()
        {
            if (!VisualStyleInformation.IsSupportedByOS)
                return VisualStyleClass.Classic;
            if (!VisualStyleInformation.IsEnabledByUser)
                return VisualStyleClass.Classic;

            // check aero
            if (string.Compare(VisualStyleInformation.Author, "MSX", StringComparison.InvariantCulture) == 0 &&
                string.Compare(VisualStyleInformation.DisplayName, "Aero style", StringComparison.InvariantCulture) == 0)
                return VisualStyleClass.Aero;


            // check luna
            if (
                string.Compare(VisualStyleInformation.Company, "Microsoft Corporation", StringComparison.InvariantCulture) ==
                0 &&
                string.Compare(VisualStyleInformation.Author, "Microsoft Design Team", StringComparison.InvariantCulture) ==
                0)
            {
                if (
                    string.Compare(VisualStyleInformation.DisplayName, "Windows XP style",
                                   StringComparison.InvariantCulture) == 0
                    || string.Compare(VisualStyleInformation.DisplayName, "Zune Style",
                                      StringComparison.InvariantCulture) == 0
                    || string.Compare(VisualStyleInformation.DisplayName, "Media Center style",
                                      StringComparison.InvariantCulture) == 0)
                    return VisualStyleClass.Luna;
                else
                    return VisualStyleClass.Other;
            }
            else
                return VisualStyleClass.Other;
        }

        /// <summary>
        /// Not cached: every read queries the visual style information again.
        /// </summary>
        public static VisualStyleClass CurrentVisualStyleClass
        {
            get
            {
                return DetermineVisualStyleClass();
            }
        }

        /// <summary>
        /// Computed once, at type initialization.
        /// </summary>
        public static bool IsPdn4 = IsPdn4Application();

        /// <summary>
        /// AutoSize sliders keep their current height. Otherwise the height depends on the ticks:
        /// 25 with none, 35 on one side and 45 on both, each scaled by the vertical DPI factor. Any
        /// other TickStyle throws.
        /// </summary>
        public static int GetGoodSliderHeight(TrackBar slider)
        {
            if (slider.AutoSize)
                return slider.Height; // nothing better to do
            if (slider.TickStyle == TickStyle.BottomRight || slider.TickStyle == TickStyle.TopLeft)
                return ScaleHeight(35);
            if (slider.TickStyle == TickStyle.None)
                return ScaleHeight(25);
            if (slider.TickStyle == TickStyle.Both)
                return ScaleHeight(45);
            throw new InvalidEnumArgumentException();
        }

        /// <summary>
        /// Widens the slider by hMargin on each side, forces an odd width and subtracts vMargin
        /// from the good height. With hMargin 8, x 100 and width 200, the result is x 92 and width
        /// 216, reduced to 215.
        /// </summary>
        public static Rectangle GetGoodSliderBounds(TrackBar slider, int x, int y, int width)
        {
            x -= hMargin;
            width += 2*hMargin;
            if (width % 2 == 0)
                width--; // Width must be odd according to Microsoft documentation on CTrackBarCtrl and m_cxyThumb
            return new Rectangle(x, y, width, GetGoodSliderHeight(slider) - vMargin);
        }

        public static Font Font
        {
            get;
            private set;
        }

        /// <summary>
        /// DPI is read from the control's Graphics and divided by 96, so 144 DPI gives 1.5 and
        /// every 8-pixel margin becomes 12. A null control resets both factors to 1.
        /// </summary>
        public static void Init(Control control, ControlContext context)
        {
            Context = context;
            Font = SystemFonts.MenuFont;

            if (control == null)
            {
                _dpiScaleX = 1.0f;
                _dpiScaleY = 1.0f;
            }
            else
            {
                using (Graphics graphics = control.CreateGraphics())
                {
                    _dpiScaleX = graphics.DpiX/96.0f;
                    _dpiScaleY = graphics.DpiY/96.0f;
                }
            }

            hMargin = ScaleWidth(8);
            vMargin = ScaleHeight(8);
            leftMargin = ScaleWidth(8);
            topMargin = ScaleHeight(8);
            rightMargin = ScaleWidth(8);
            bottomMargin = ScaleHeight(8);
            InitOptionSizes();
        }

        public static bool IsScalingEnabled
        {
            get { return !((_dpiScaleX == 1.0f && _dpiScaleY == 1.0f)); }
        }

        /// <summary>
        /// Math.Round rounds halves to even, so at scale 1.5 a width of 3 gives 4.5 and becomes 4,
        /// while 5 gives 7.5 and becomes 8.
        /// </summary>
        public static int ScaleWidth(int width)
        {
            return (int)Math.Round(width * _dpiScaleX);
        }

        public static int ScaleHeight(int height)
        {
            return (int)Math.Round(height * _dpiScaleY);
        }

        public static Size ScaleSize(Size size)
        {
            return new Size(ScaleWidth(size.Width), ScaleHeight(size.Height));
        }

        /// <summary>
        /// True for any host whose product name is not paint.net (ignoring case), or whose product
        /// version starts with 4.
        /// </summary>
        private static bool IsPdn4Application()
        {
            return !String.Equals(Application.ProductName, "paint.net", StringComparison.OrdinalIgnoreCase) ||
                Application.ProductVersion.StartsWith("4.");
        }
    }
}
