/*
 * Static helpers for a Windows Forms imaging program. They map combo-box indices to and from GDI+
 * drawing enums, convert opacity and size units, fit bitmaps into preview panels, and build
 * duration and 3D-effect lists. They also tile a translucent watermark, pick random pop-art
 * colours, turn text into outline paths, and compare arrays and paths with null handling. The
 * methods are independent and share no mutable state; only CM_PER_INCH is shared, by ConvertSize.
 * Many methods catch exceptions, report them through MyMessageBox.ErrorBoxDev and return a
 * fallback value instead of throwing. The enum mappings come in pairs (index to enum, enum to
 * index) whose tables must keep the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using PaintDotNet;
using Velnefen;
using Velnefen.Controls;
using Velnefen.ColorSpace;

namespace Velnefen
{
    public static class Util
    {
        /// <summary>
        /// Scales a 0–100 percentage to a 0–255 alpha and truncates: 50 gives 127 (127.5 truncated)
        /// and 100 gives 255. Input outside 0–100 is not clamped, so 120 gives 306.
        /// </summary>
        static public int GetAlpha(int opacity)
        {
            return (int)((opacity * 255.0) / 100.0);
        }

        /// <summary>
        /// Loads a cursor from an embedded manifest resource, using the full resource name. If
        /// loading throws, the error is reported and the standard default cursor is returned, so
        /// callers always get a usable cursor.
        /// </summary>
        public static Cursor GetCursor(string name)
        {
            try
            {
                return new Cursor(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return Cursors.Default;
        }

        /// <summary>
        /// Parses a hatch style name case-insensitively, so "cross" gives HatchStyle.Cross. "Solid"
        /// is skipped before parsing, and it falls through to BackwardDiagonal. Unparseable names
        /// also end at BackwardDiagonal, after their error is reported.
        /// </summary>
        public static HatchStyle GetHatchStyle(string hatchStyle)
        {
            try
            {
                if (hatchStyle != "Solid")
                {
                    return (HatchStyle)Enum.Parse(typeof(HatchStyle), hatchStyle, true);
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return HatchStyle.BackwardDiagonal;
        }

        /// <summary>
        /// Index order used by the dash-style list; the GetDashStyle(DashStyle) overload below is
        /// its inverse and must keep the same order. Any unknown index maps to Solid.
        /// </summary>
        public static DashStyle GetDashStyle(int index)
        {
            switch (index)
            {
                case 0: return DashStyle.Solid;
                case 1: return DashStyle.Dash;
                case 2: return DashStyle.DashDot;
                case 3: return DashStyle.DashDotDot;
                case 4: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }

        /// <summary>
        /// Inverse of the index table above. Any style not listed, such as Custom, maps back to 0
        /// (Solid).
        /// </summary>
        public static int GetDashStyle(DashStyle dashStyle)
        {
            if (dashStyle == DashStyle.Solid) return 0;
            if (dashStyle == DashStyle.Dash) return 1;
            if (dashStyle == DashStyle.DashDot) return 2;
            if (dashStyle == DashStyle.DashDotDot) return 3;
            if (dashStyle == DashStyle.Dot) return 4;
            return 0;
        }

        /// <summary>
        /// Index order of the line-cap list, mirrored by GetLineCap(LineCap). Indices outside 0–6
        /// fall back to Flat.
        /// </summary>
        public static LineCap GetLineCap(int index)
        {
            switch (index)
            {
                case 0: return LineCap.Flat;
                case 1: return LineCap.Round;
                case 2: return LineCap.Triangle;
                case 3: return LineCap.ArrowAnchor;
                case 4: return LineCap.SquareAnchor;
                case 5: return LineCap.RoundAnchor;
                case 6: return LineCap.DiamondAnchor;
                default: return LineCap.Flat;
            }
        }

        /// <summary>
        /// Inverse of the line-cap table. Caps without an index, such as Square, NoAnchor or
        /// Custom, map to 0 (Flat).
        /// </summary>
        public static int GetLineCap(LineCap lineCap)
        {
            if (lineCap == LineCap.Flat) return 0;
            if (lineCap == LineCap.Round) return 1;
            if (lineCap == LineCap.Triangle) return 2;
            if (lineCap == LineCap.ArrowAnchor) return 3;
            if (lineCap == LineCap.SquareAnchor) return 4;
            if (lineCap == LineCap.RoundAnchor) return 5;
            if (lineCap == LineCap.DiamondAnchor) return 6;
            return 0;
        }

        /// <summary>
        /// Index order for dash caps, mirrored by GetDashCap(DashCap). Unknown indices give Flat.
        /// </summary>
        public static DashCap GetDashCap(int index)
        {
            switch (index)
            {
                case 0: return DashCap.Flat;
                case 1: return DashCap.Round;
                case 2: return DashCap.Triangle;
                default: return DashCap.Flat;
            }
        }

        public static int GetDashCap(DashCap dashCap)
        {
            if (dashCap == DashCap.Flat) return 0;
            if (dashCap == DashCap.Round) return 1;
            if (dashCap == DashCap.Triangle) return 2;
            return 0;
        }

        /// <summary>
        /// Index order for line joins, mirrored by GetLineJoin(LineJoin). Unknown indices give
        /// Miter.
        /// </summary>
        public static LineJoin GetLineJoin(int index)
        {
            switch (index)
            {
                case 0: return LineJoin.Miter;
                case 1: return LineJoin.Round;
                case 2: return LineJoin.Bevel;
                case 3: return LineJoin.MiterClipped;
                default: return LineJoin.Miter;
            }
        }

        public static int GetLineJoin(LineJoin lineJoin)
        {
            if (lineJoin == LineJoin.Miter) return 0;
            if (lineJoin == LineJoin.Round) return 1;
            if (lineJoin == LineJoin.Bevel) return 2;
            if (lineJoin == LineJoin.MiterClipped) return 3;
            return 0;
        }

        /// <summary>
        /// Half-open test: the left and top edges count as inside, the right and bottom edges do
        /// not. For rect (0,0,10,10), point (9,9) is inside and (10,5) is outside.
        /// </summary>
        public static bool InRectangle(Point p1, Rectangle rect)
        {
            if (p1.X >= rect.X && p1.X < rect.X + rect.Width &&
                p1.Y >= rect.Y && p1.Y < rect.Y + rect.Height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the command registered to open the http protocol under HKEY_CLASSES_ROOT,
        /// lower-cases it and strips every quote. There is no catch here, so read errors reach the
        /// caller, while the finally block still closes the key.
        /// </summary>
        public static string GetDefaultBrowser()
        {
            string browser = string.Empty;
            RegistryKey key = null;
            try
            {
                key = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);

                //trim off quotes
                browser = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                if (!browser.EndsWith("exe"))
                {
                    //get rid of everything after the ".exe"
                    browser = browser.Substring(0, browser.LastIndexOf(".exe") + 4);
                }
            }
            finally
            {
                // Closing in finally releases the registry handle even when reading the value
                // throws.
                if (key != null) key.Close();
            }
            return browser;
        }

        /// <summary>
        /// Factor used by every centimetre conversion in ConvertSize.
        /// </summary>
        public const float CM_PER_INCH = 2.54f;

        /// <summary>
        /// Returns attributes whose colour matrix leaves RGB unchanged and scales alpha by
        /// opacity/100, so an image drawn with them fades uniformly. With opacity 40, alpha 255
        /// becomes 102. The caller receives a new ImageAttributes and is responsible for disposing
        /// it.
        /// </summary>
        public static ImageAttributes GetImageAttributes(int opacity)
        {
            ImageAttributes imageAttributes = new ImageAttributes();
            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix22 = colorMatrix.Matrix44 = colorMatrix.Matrix11 = colorMatrix.Matrix00 = 1.0f;
            // Matrix33 is the alpha-to-alpha factor; 100 leaves alpha as it is and 0 makes the
            // image invisible.
            colorMatrix.Matrix33 = opacity / 100.0f;
            imageAttributes.SetColorMatrix(colorMatrix);
            return imageAttributes;
        }

        /// <summary>
        /// Maps the interpolation list index 0–2; any other index falls back to NearestNeighbor.
        /// </summary>
        public static InterpolationMode GetInterpolationMode(int selectedIndex)
        {
            if (selectedIndex == 0) return InterpolationMode.NearestNeighbor;
            if (selectedIndex == 1) return InterpolationMode.HighQualityBilinear;
            if (selectedIndex == 2) return InterpolationMode.HighQualityBicubic;
            return InterpolationMode.NearestNeighbor;
        }

        /// <summary>
        /// Shows an open-file dialog preset to filename and filtered with MyImage's filter. Returns
        /// the trimmed chosen path, or "" when the user cancels, picks a blank name or an error
        /// occurs. Callers therefore test for an empty string, not null.
        /// </summary>
        public static string OpenFile(string filename)
        {
            string result = "";
            try
            {
                OpenFileDialog d = new OpenFileDialog();
                d.Filter = MyImage.OpenDialogFilter();
                d.FileName = filename;
                if (d.ShowDialog() == DialogResult.OK && d.FileName.Trim() != "")
                {
                    result = d.FileName.Trim();
                }
                // The dialog holds native resources, so it is disposed as soon as the result has
                // been read.
                d.Dispose(); d = null;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return result;
        }

        /// <summary>
        /// Resolves Temp as a sibling of the local application data folder (its parent folder plus
        /// "Temp", normalised by GetFullPath). If that folder does not exist, it falls back to My
        /// Pictures, and then to "C:". Only existence is checked, not whether the folder is
        /// writable.
        /// </summary>
        public static string TempFolder()
        {
            string folder = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "..\\Temp"));
            if (!Directory.Exists(folder)) folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (!Directory.Exists(folder)) folder = "C:";
            return folder;
        }

        /// <summary>
        /// Computes where a width×height picture goes inside rect, keeping a margin d on each side
        /// and preserving the aspect ratio. A picture is never enlarged: one that fits keeps its
        /// natural size, and otherwise the limiting side is scaled down. The result is centred
        /// using rect's own size, so X and Y are offsets from rect's origin, which suits a
        /// ClientRectangle at (0,0).
        /// </summary>
        public static RectangleF FitPicture(Rectangle rect, int width, int height, int d)
        {
            RectangleF result = rect;
            try
            {
                int w = rect.Width - 2 * d;
                int h = rect.Height - 2 * d;

                // A margin that uses up the whole area returns the input rectangle unchanged.
                if (w <= 0 || h <= 0) return rect;

                if (width <= w && height <= h)
                {
                    result.Width = width;
                    result.Height = height;
                } 
                else if (w * height < h * width)
                {
                    result.Width = w;
                    result.Height = (float)height * (float)w / width;
                } 
                else
                {
                    result.Height = h;
                    result.Width = (float)width * (float)h / height;
                }
                // Centring uses rect.Width rather than w, so the margin only caps the size: rect
                // 216 wide with a 200-wide result gives X = 8.
                result.X = (rect.Width - result.Width) / 2.0f;
                result.Y = (rect.Height - result.Height) / 2.0f;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return result;
        }

        public static void FitPicture(Panel panel, PreviewPicture pic, Bitmap bm)
        {
            // Uses the default margin of 8 pixels on each side.
            FitPicture(panel, pic, bm, 8);
        }

        /// <summary>
        /// Places the preview at the fitted rectangle inside the panel's client area, truncating to
        /// whole pixels, and stretches bm to fill it. The preview keeps a reference to bm, so bm
        /// must stay undisposed while it is shown. A null bitmap leaves the preview untouched.
        /// </summary>
        public static void FitPicture(Panel panel, PreviewPicture pic, Bitmap bm, int d)
        {
            if (bm == null) return;
            try
            {
                RectangleF rect = FitPicture(panel.ClientRectangle, bm.Width, bm.Height, d);

                pic.Location = new Point((int)rect.X, (int)rect.Y);
                pic.Size = new Size((int)rect.Width, (int)rect.Height);
                pic.SizeMode = PictureBoxSizeMode.StretchImage;
                pic.Image = bm;
                pic.Refresh();
            } catch (Exception ex) {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Draws a 6×6 black square centred on (X,Y) and fills its inner 4×4 with brush, leaving a
        /// 1-pixel black border.
        /// </summary>
        public static void DrawSquare(Graphics g, float X, float Y, Brush brush)
        {
            g.FillRectangle(Brushes.Black, X - 3, Y - 3, 6, 6);
            g.FillRectangle(brush, X - 2, Y - 2, 4, 4);
        }

        /// <summary>
        /// Clamps to 0–255 before casting, so out-of-range values saturate instead of wrapping, and
        /// fractions truncate: 300.7 gives 255, -4 gives 0 and 12.9 gives 12.
        /// </summary>
        public static byte Byte(float d)
        {
            return (byte)(Math.Min(255, Math.Max(0, d)));
        }

        public static byte Byte(double d)
        {
            return (byte)(Math.Min(255, Math.Max(0, d)));
        }

        /// <summary>
        /// Builds the list through a temporary ComboBox with the overload below, then copies the
        /// item texts and the chosen selection into the ListBox. Both controls therefore share one
        /// list layout and the same returned millisecond array.
        /// </summary>
        public static int[] InitDuration(ListBox listDuration, int d, int defaultIndex)
        {
            ComboBox cmbDuration = new ComboBox();
            int[] durationValues = InitDuration(cmbDuration, d, defaultIndex);
            for (int i = 0; i < cmbDuration.Items.Count; i++)
            {
                listDuration.Items.Add(cmbDuration.Items[i].ToString());
            }
            listDuration.SelectedIndex = cmbDuration.SelectedIndex;
            return durationValues;
        }

        /// <summary>
        /// Fills the list with 241 durations shown in seconds and returns a parallel array in
        /// milliseconds. It holds 0.00–0.99 in 0.01 steps (0–990 ms), 1.0–9.9 in 0.1 steps
        /// (1000–9900 ms) and 10–60 whole seconds (10000–60000 ms). Item i matches
        /// durationValues[i]; the array has 1000 slots, and those after index 240 stay 0.
        /// </summary>
        public static int[] InitDuration(ComboBox listDuration, int d, int defaultIndex)
        {
            int[] durationValues = new int[1000];
            listDuration.Items.Clear();
            int index = 0;
            for (int i = 0; i < 100; i++)
            {
                // Invariant formatting keeps the dot in "0.50" whatever the user's locale, so the
                // item text stays the same across machines.
                listDuration.Items.Add((i / 100.0).ToString("F2", System.Globalization.NumberFormatInfo.InvariantInfo));
                durationValues[index] = i * 10;
                index++;
            }
            for (int i = 10; i < 100; i++)
            {
                listDuration.Items.Add((i / 10.0).ToString("F1", System.Globalization.NumberFormatInfo.InvariantInfo));
                durationValues[index] = i * 100;
                index++;
            }
            for (int i = 10; i <= 60; i++)
            {
                listDuration.Items.Add(i.ToString());
                durationValues[index] = i * 1000;
                index++;
            }

            // Selects the first entry whose millisecond value equals d exactly: d = 1500 selects
            // "1.5" at index 105 (100 + 5). A value between steps, such as 1550, is not rounded;
            // it gets defaultIndex, or 0 if defaultIndex is out of range.
            bool found = false;
            for (int i = 0; i < index; i++)
            {
                if (d == durationValues[i])
                {
                    listDuration.SelectedIndex = i;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                listDuration.SelectedIndex = (defaultIndex >= 0 && defaultIndex < listDuration.Items.Count) ? defaultIndex : 0;
            }
            return durationValues;
        }

        /// <summary>
        /// Fills the list with the localized names of 18 mapping effects. The order defines what
        /// each index means to callers, so inserting an entry shifts every later index.
        /// selectedIndex must be -1 or 0–17, or the assignment throws.
        /// </summary>
        public static void Init3DComboBox(ComboBox cmbType, int language, int selectedIndex)
        {
            cmbType.Items.Clear();
            cmbType.Items.Add(LP.Name(language, EffectType.MapSphere));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCylinder1));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCylinder2));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCone1));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCone2));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCube1));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCube2));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCube3));
            cmbType.Items.Add(LP.Name(language, EffectType.MapCube4));
            cmbType.Items.Add(LP.Name(language, EffectType.MapPrism1));
            cmbType.Items.Add(LP.Name(language, EffectType.MapPrism2));
            cmbType.Items.Add(LP.Name(language, EffectType.MapPrism3));
            cmbType.Items.Add(LP.Name(language, EffectType.MapPrism4));
            cmbType.Items.Add(LP.Name(language, EffectType.MapPyramid));

            cmbType.Items.Add(LP.Name(language, EffectType.MapOneEightSphere1));
            cmbType.Items.Add(LP.Name(language, EffectType.MapOneEightSphere2));
            cmbType.Items.Add(LP.Name(language, EffectType.MapOneEightSphere3));
            cmbType.Items.Add(LP.Name(language, EffectType.MapOneEightSphere4));

            cmbType.SelectedIndex = selectedIndex;
        }

        public static void DrawWaterMark(Graphics g, int width, int height)
        {
            // Defaults to alpha 25 over the whole width×height area starting at the origin.
            DrawWaterMark(g, width, height, 25);
        }

        public static void DrawWaterMark(Graphics g, int width, int height, int opacity)
        {
            DrawWaterMark(g, new Rectangle(0, 0, width, height), opacity);
        }

        /// <summary>
        /// Tiles translucent black text over rect. It first sets the clip to rect and resets the
        /// transform, and both changes stay on the caller's Graphics afterwards. If text drawing
        /// throws, a 3×3 grid of star shapes is drawn instead and the method still returns true; it
        /// returns false only when both attempts fail.
        /// </summary>
        public static bool DrawWaterMark(Graphics g, Rectangle rect, int opacity)
        {
            try
            {
                g.Clip = new Region(rect);
                g.ResetTransform();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }

            Brush brush = null;
            try
            {
                // opacity is used directly as a 0–255 alpha after clamping, not as a percentage:
                // the default 25 covers about 10 percent.
                brush = new SolidBrush(Color.FromArgb(Math.Min(255, Math.Max(0, opacity)), 0, 0, 0));
            }
            catch
            {
                brush = Brushes.Black;
            }

            try
            {
                Font font = null;
                string s = "www.imagemark.example";
                // The font size is one twenty-fifth of the shorter side in pixels, with a minimum
                // of 8. A 1000×600 rect gives 24 px; a 150×150 rect gives 6, raised to 8.
                float fontSize = Math.Max(8, Math.Min(rect.Width, rect.Height) / 25);
                try
                {
                    font = new Font(SystemLayer.Fonts.Arial, fontSize, GraphicsUnit.Pixel);
                }
                catch
                {
                    // If Arial cannot be created, the first installed font family is used so the
                    // watermark can still be drawn.
                    font = new Font(FontFamily.Families[0], fontSize, GraphicsUnit.Pixel);
                }

                SizeF sf = g.MeasureString(s, font);

                // Rows start 20 px below the top and are two text heights apart. Each row starts a
                // further two text heights to the left, giving a diagonal stagger, so the first
                // copies are partly clipped. Columns are one text width plus one text height
                // apart. Both loops stop at the right or bottom edge, with 100 as a hard cap.
                for (int y = 0; y < 100; y++)
                {
                    float py = rect.Y + 20 + y * 2 * sf.Height;
                    if (py >= rect.Bottom) break;
                    for (int x = 0; x < 100; x++)
                    {
                        float px = rect.X + x * (sf.Width + sf.Height) - (y + 1) * 2 * sf.Height;
                        if (px >= rect.Right) break;
                        g.DrawString(s, font, brush, px, py);
                    }
                }
                font.Dispose(); font = null;
                return true;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            // Reached only when the text pass threw.
            try
            {
                GraphicsPath gp = null;
                try
                {
                    gp = new GraphicsPath();
                    // The star outline is built once in a 100×100 box and passed to
                    // ShapeProvider.GetGraphicsPath with each cell's bounds.
                    PointF[] pts = ShapeProvider.GetShape(ShapeType.Star5_2, new RectangleF(0, 0, 100, 100), 0, false);
                    gp.AddPolygon(pts);
                }
                catch (Exception ex)
                {
                    MyMessageBox.ErrorBoxDev(ex);
                }

                // Cells are one third of rect in each direction, using integer division, so a
                // 100-wide rect gives 33-px cells. Each shape is inset 5 percent, covers 90
                // percent of its cell and is at least 1 px.
                int dh = 3;
                float fw = rect.Width / dh;
                float fh = rect.Height / dh;
                for (int dx = 0; dx < dh; dx++)
                {
                    for (int dy = 0; dy < dh; dy++)
                    {
                        if (gp == null)
                        {
                            g.FillEllipse(brush, rect.X + (dx + 0.05f) * fw, rect.Y + (dy + 0.05f) * fh, Math.Max(1, fw * 0.9f), Math.Max(1, fh * 0.9f));
                        }
                        else
                        {
                            try
                            {
                                GraphicsPath gp1 = ShapeProvider.GetGraphicsPath(gp, rect.X + (dx + 0.05f) * fw, rect.Y + (dy + 0.05f) * fh, Math.Max(1, fw * 0.9f), Math.Max(1, fh * 0.9f), 0, true, false, false);
                                g.FillPath(brush, gp1);
                            } catch
                            {
                                g.FillEllipse(brush, rect.X + (dx + 0.05f) * fw, rect.Y + (dy + 0.05f) * fh, Math.Max(1, fw * 0.9f), Math.Max(1, fh * 0.9f));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns a bright colour. In 1 of 4 cases PMS's light colour is kept. Otherwise white
        /// comes up 1 time in 10; else a 25-way roll picks one of 16 fixed hues (0–15) or, for
        /// 16–24, a generated colour. DodgerBlue appears at both 2 and 12, so it is twice as likely
        /// as each other fixed hue. The roll i is always drawn before the white check, so a seeded
        /// Random gives a repeatable sequence only while this draw order stays the same.
        /// </summary>
        public static Color GetLightPopArtColor(Random rand)
        {
            Color light = PMS.GetLightColor(rand);
            try
            {
                if (rand.Next(4) == 0) return light;

                int i = rand.Next(25);
                if (rand.Next(10) == 0)
                {
                    light = Color.White;
                } else if (i == 0)
                {
                    light = Color.YellowGreen;
                } else if (i == 1)
                {
                    light = Color.OliveDrab;
                } else if (i == 2)
                {
                    light = Color.DodgerBlue;
                } else if (i == 3)
                {
                    light = (rand.Next(2) == 0) ? Color.Orange : Color.DarkOrange;
                } else if (i == 4)
                {
                    light = Color.FromArgb(255, 192, 192);
                } else if (i == 5)
                {
                    light = (rand.Next(2) == 0) ? Color.Gold : Color.Goldenrod;
                } else if (i == 6)
                {
                    light = Color.LightSalmon;
                } else if (i == 7)
                {
                    light = Color.MediumPurple;
                } else if (i == 8)
                {
                    light = (rand.Next(2) == 0) ? Color.OrangeRed : Color.Red;
                } else if (i == 9)
                {
                    light = Color.LightSkyBlue;
                } else if (i == 10)
                {
                    light = (rand.Next(2) == 0) ? Color.HotPink : Color.DeepPink;
                } else if (i == 11)
                {
                    light = Color.Yellow;
                } else if (i == 12)
                {
                    light = Color.DodgerBlue;
                } else if (i == 13)
                {
                    light = Color.CornflowerBlue;
                } else if (i == 14)
                {
                    light = Color.DeepSkyBlue;
                } else if (i == 15)
                {
                    light = Color.FromArgb(160, 96, 0);
                } else
                {
                    // Channels are multiples of 32 capped at 255 (blue at most 192). The loop
                    // draws again until at least one channel is zero, the sum is at least 256,
                    // green does not exceed red and blue is at most three times red; (255,128,0),
                    // for example, passes. After 101 draws it keeps the last result even if that
                    // fails the test.
                    int r = 0, g = 0, b = 0;
                    i = 0;
                    while (r + g + b == 0 || (r * g * b != 0 || r + g + b < 256 || g > r || b > 3 * r))
                    {
                        if (i > 100) break;
                        r = Math.Min(255, 32 * rand.Next(9));
                        g = Math.Min(255, 32 * rand.Next(9));
                        b = Math.Min(255, 32 * rand.Next(7));
                        i++;
                    }
                    light = Color.FromArgb(r, g, b);
                }

            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return light;
        }

        /// <summary>
        /// Returns a dark colour related to c1. In 1 of 4 cases PMS's dark colour is kept.
        /// Otherwise c1 is cut to a third or a half per channel, so (210,90,30) becomes (70,30,10)
        /// or (105,45,15). That result is then replaced in 66 of 100 rolls: 1 in 8 gives black, and
        /// the rest pick one of 9 fixed dark hues or, for 7 of 16, a generated colour.
        /// </summary>
        public static Color GetDarkPopArtColor(Color c1, Random rand)
        {
            Color dark = PMS.GetDarkColor(rand);
            try
            {
                if (rand.Next(4) == 0) return dark;

                if (rand.Next(2) == 0)
                {
                    dark = Color.FromArgb(c1.R / 3, c1.G / 3, c1.B / 3);
                }
                else
                {
                    dark = Color.FromArgb(c1.R / 2, c1.G / 2, c1.B / 2);
                }

                if (rand.Next(100) % 3 != 0)
                {
                    if (rand.Next(8) == 0)
                    {
                        dark = Color.Black;
                    } else
                    {
                        int i = rand.Next(16);
                        if (i == 0)
                        {
                            dark = Color.DarkOliveGreen;
                        } else if (i == 1)
                        {
                            dark = Color.DarkSlateBlue;
                        } else if (i == 2)
                        {
                            dark = Color.DarkRed;
                        } else if (i == 3)
                        {
                            dark = Color.SteelBlue;
                        } else if (i == 4)
                        {
                            dark = Color.Firebrick;
                        } else if (i == 5)
                        {
                            dark = Color.Maroon;
                        } else if (i == 6)
                        {
                            dark = Color.FromArgb(0, 64, 128);
                        } else if (i == 7)
                        {
                            dark = Color.FromArgb(156, 24, 16);
                        } else if (i == 8)
                        {
                            dark = Color.FromArgb(0, 136, 0);
                        } else
                        {
                            // Starting at white forces at least one draw. The loop keeps drawing
                            // until a channel is zero, the sum is at most 480, green does not
                            // exceed red and red plus blue is at most 320; (192,96,0), for
                            // example, passes. There is no attempt limit here, but every draw has
                            // a chance of passing.
                            int r = 255, g = 255, b = 255;
                            while (r * g * b != 0 || r + g + b > 480 || g > r || r + b > 320)
                            {
                                r = Math.Min(255, 32 * rand.Next(9));
                                g = Math.Min(255, 32 * rand.Next(9));
                                b = Math.Min(255, 32 * rand.Next(9));
                            }
                            dark = Color.FromArgb(r, g, b);
                        }
                    }
                }

            } catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return dark;
        }

        /// <summary>
        /// Disposes the bitmap and nulls the caller's variable through ref, so repeated calls do
        /// nothing. An error from Dispose is reported instead of thrown, and in that case the
        /// variable is not nulled.
        /// </summary>
        public static void DisposeImage(ref Bitmap bm)
        {
            try
            {
                if (bm != null)
                {
                    bm.Dispose();
                    bm = null;
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Same for variables declared as Image; this separate overload is needed because a ref
        /// argument must match the parameter type exactly.
        /// </summary>
        public static void DisposeImage(ref Image bm)
        {
            try
            {
                if (bm != null)
                {
                    bm.Dispose();
                    bm = null;
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        
        /// <summary>
        /// Concatenates the chosen character sets in a fixed order: lowercase, uppercase, digits
        /// (1–9 then 0), then punctuation. Returns "" when every flag is false.
        /// </summary>
        public static string GetABC(bool lower, bool upper, bool numbers, bool chars)
        {
            string abc = "";
            if (lower) abc += "abcdefghijklmnopqrstuvwxyz";
            if (upper) abc += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            if (numbers) abc += "1234567890";
            if (chars) abc += "`-=[]\\;',./~!@#$%^&*()_+{}|:\"<>?";
            return abc;
        }

        /// <summary>
        /// Turns text into an outline path laid out in layoutRectangle. font.Size is passed as
        /// emSize in path units, so it matches pixels only for fonts measured in pixels. Winding
        /// fill makes overlapping contours of neighbouring glyphs fill solid.
        /// </summary>
        public static GraphicsPath GetGraphicsPath(string text, Font font, RectangleF layoutRectangle, StringFormat format)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRectangle, format);
            gp.FillMode = FillMode.Winding;
            return gp;
        }

        /// <summary>
        /// Lays the text out in a 1000×1000 box, then shifts every point so the leftmost and
        /// topmost points sit at 0, removing layout padding: a glyph starting at (12.5, 30) moves
        /// to (0, 0). Returns null if the path cannot be built, and the unshifted path if shifting
        /// throws.
        /// </summary>
        public static GraphicsPath GetNormalizedGraphicsPath(string text, Font font, StringFormat format)
        {
            GraphicsPath gp = null;
            int maxMax = 1000;
            try
            {
                gp = GetGraphicsPath(text, font, new RectangleF(0, 0, maxMax, maxMax), format);
            }
            catch
            {
                return null;
            }
            try
            {
                PointF[] pts1 = gp.PathPoints;
                // The minima start at the box size, so any point inside the layout box lowers
                // them.
                float minX = maxMax, minY = maxMax;
                for (int i = 0; i < pts1.Length; i++)
                {
                    if (pts1[i].X < minX) minX = pts1[i].X;
                    if (pts1[i].Y < minY) minY = pts1[i].Y;
                }
                for (int i = 0; i < pts1.Length; i++)
                {
                    pts1[i].X -= minX;
                    pts1[i].Y -= minY;
                }
                // The shifted copy is rebuilt from points and types, and the original is disposed
                // because the caller only receives the copy.
                GraphicsPath gp1 = new GraphicsPath(pts1, gp.PathTypes);
                gp.Dispose(); gp = null;
                return gp1;
            }
            catch
            {
                return gp;
            }
        }

        /// <summary>
        /// Selects Arial, else Times New Roman, else Verdana, matching the whole name
        /// case-insensitively, else the first item. An empty list returns without changing the
        /// selection.
        /// </summary>
        public static void SetDefaultFont(ComboBox cmbFont)
        {
            try
            {
                int count = cmbFont.Items.Count;
                if (count == 0) return;

                for (int x = 0; x < count; x++)
                {
                    if (cmbFont.Items[x].ToString().ToLower() == "arial")
                    {
                        cmbFont.SelectedIndex = x;
                        return;
                    }
                }
                for (int x = 0; x < count; x++)
                {
                    if (cmbFont.Items[x].ToString().ToLower() == "times new roman")
                    {
                        cmbFont.SelectedIndex = x;
                        return;
                    }
                }
                for (int x = 0; x < count; x++)
                {
                    if (cmbFont.Items[x].ToString().ToLower() == "verdana")
                    {
                        cmbFont.SelectedIndex = x;
                        return;
                    }
                }
                cmbFont.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            // Reached when no preferred font matched or the search threw; it makes the first item
            // the selection.
            try
            {
                cmbFont.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Shrinks (w,h) so that (w·mw)·(h·mh) stays within 16,000,000, scaling both sides by the
        /// same factor to keep the aspect ratio. For w = h = 1000 and mw = mh = 8 the product is
        /// 64,000,000, d = 2 and the result is 500×500. The product is computed in double, so large
        /// sizes cannot overflow int.
        /// </summary>
        public static Size MaxImageSize(int w, int h, int mw, int mh)
        {
            Size size = new Size(w, h);
            try
            {
                if ((double)mw * w * mh * h > 16000000)
                {
                    double d = Math.Sqrt((double)mw * w * mh * h / 16000000);
                    size.Width = (int)(w / d);
                    size.Height = (int)(h / d);
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return size;
        }

        /// <summary>
        /// Invokes the handler with EventArgs.Empty when anything is subscribed. If a subscriber
        /// throws, the error is reported and the remaining subscribers of a multicast delegate are
        /// not called.
        /// </summary>
        public static void RaiseEvent(object sender, EventHandler eventHandler)
        {
            try
            {
                if (eventHandler != null)
                {
                    eventHandler(sender, EventArgs.Empty);
                }
            } catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        public static float ConvertSize(int value, float dpi, SizeConversionType type)
        {
            return ConvertSize((float)value, dpi, type);
        }

        /// <summary>
        /// Converts between pixels, inches and centimetres at dpi pixels per inch: 300 px at 150
        /// dpi is 2 inches or 5.08 cm. With a dpi of 0, the float division gives Infinity or NaN
        /// instead of throwing. Unknown conversion types return the value unchanged.
        /// </summary>
        public static float ConvertSize(float value, float dpi, SizeConversionType type)
        {
            if (type == SizeConversionType.PixelToInch) return value / dpi;
            if (type == SizeConversionType.InchToPixel) return value * dpi;
            if (type == SizeConversionType.PixelToCentimeter) return value * CM_PER_INCH / dpi;
            if (type == SizeConversionType.CentimeterToPixel) return value / CM_PER_INCH * dpi;
            if (type == SizeConversionType.InchToCentimeter) return value * CM_PER_INCH;
            if (type == SizeConversionType.CentimeterToInch) return value / CM_PER_INCH;
            return value;
        }

        /// <summary>
        /// Reading Width on a disposed GDI+ image throws, so this rejects disposed bitmaps as well
        /// as null ones.
        /// </summary>
        public static bool ValidBitmap(Bitmap bm)
        {
            if (bm == null) return false;
            try
            {
                int w = bm.Width;
            } catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True for any non-empty string. For null, the first test is false and reading Length
        /// throws, which is caught, so null also gives false.
        /// </summary>
        public static bool ValidString(string s)
        {
            try
            {
                if (s == string.Empty) return false;
                if (s.Length == 0) return false;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Truncates each component toward zero instead of rounding or enclosing: (1.9, 2.5, 10.7,
        /// 3.2) becomes (1, 2, 10, 3), which can drop a partial edge pixel.
        /// </summary>
        public static Rectangle GetIntRectangle(RectangleF rect)
        {
            return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        /// <summary>
        /// Clamps coordinates to the nearest edge pixel, so on a 100×100 bitmap (-5,10) reads
        /// (0,10) and (150,200) reads (99,99). A null bitmap reads as white.
        /// </summary>
        public static Color GetPixel(Bitmap bm, int x, int y)
        {
            if (bm == null) return Color.White;
            return bm.GetPixel(
                Math.Max(0, Math.Min(x, bm.Width - 1)), 
                Math.Max(0, Math.Min(y, bm.Height - 1))
            );
        }

        /// <summary>
        /// Uses the same clamping, so writes outside the image land on an edge pixel instead of
        /// throwing; a null bitmap is ignored.
        /// </summary>
        public static void SetPixel(Bitmap bm, int x, int y, Color color)
        {
            if (bm == null) return;
            bm.SetPixel(
                Math.Max(0, Math.Min(x, bm.Width - 1)), 
                Math.Max(0, Math.Min(y, bm.Height - 1)),
                color
            );
        }

        /// <summary>
        /// Builds a w×h background by type. CurrentImage copies or bicubic-resizes srcImg, and
        /// Gradient applies mcGradient to a new image in place. Image fills a new image with the
        /// tiled texture brush, and Transparent returns MyImage.NewImage as created. Any other
        /// type, including Image with no texture, gets a new image in the given colour. If anything
        /// throws, the error is reported and null is returned.
        /// </summary>
        public static Bitmap GetBackGroundImage(Bitmap srcImg, int w, int h, BackgroundType backGround, Color color, MCGradient mcGradient, TextureBrush textureBrush)
		{
            Bitmap bm = null;
            try
            {
                if (backGround == BackgroundType.CurrentImage)
                {
                    // When the sizes already match, cloning avoids a needless resample.
                    if (srcImg.Width == w && srcImg.Height == h)
                    {
                        bm = (Bitmap)srcImg.Clone();
                    }
                    else
                    {
                        bm = new Resize(w, h, InterpolationMode.Bicubic).Apply(srcImg);
                    }
                } else if (backGround == BackgroundType.Gradient)
                {
                    bm = MyImage.NewImage(srcImg, w, h);
                    mcGradient.Apply(ref bm);
                } else if (backGround == BackgroundType.Image && textureBrush != null)
                {
                    bm = MyImage.NewImage(srcImg, w, h);
                    Graphics g = Graphics.FromImage(bm);
                    g.FillRectangle(textureBrush, new Rectangle(0, 0, bm.Width, bm.Height));
                    g.Dispose();
                } else if (backGround == BackgroundType.Transparent)
                {
                    bm = MyImage.NewImage(srcImg, w, h);
                }
                else
                {
                    bm = MyImage.NewImage(srcImg, w, h, color);
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return bm;
		}

        /// <summary>
        /// Returns the localized name of a direction, or "" for any direction not listed.
        /// </summary>
        public static string GetDirection(int language, DirectionType directionType)
        {
            if (directionType == DirectionType.Up) { return LP.Text(language, LanguageItem.Up); }
            if (directionType == DirectionType.Down) { return LP.Text(language, LanguageItem.Down); }
            if (directionType == DirectionType.Left) { return LP.Text(language, LanguageItem.Left); }
            if (directionType == DirectionType.Right) { return LP.Text(language, LanguageItem.Right); }
            return "";
        }
        /// <summary>
        /// Returns 10 labels for the file-type list. Index 0 is the localized entry for all images,
        /// and indices 1–9 must stay in step with IsSelectedFormat.
        /// </summary>
        public static string[] GetFormats(int language)
        {
            string[] s = new string[10];
            int index = 0;
            s[index++] = LP.Text(language, LanguageItem.AllImageFiles);
	        s[index++] = "Text Pro Files (*.pas)";
	        s[index++] = "Adobe Photoshop (*.psd)";
	        s[index++] = "JPEG (*.jpg, *.jif, *.jpe, *.jpeg)";
	        s[index++] = "BMP (*.bmp, *.dib)";
	        s[index++] = "GIF (*.gif)";
	        s[index++] = "TIF (*.tif, *.tiff)";
	        s[index++] = "PNG (*.png)";
	        s[index++] = "ICO (*.ico)";
	        s[index++] = "WMF (*.wmf)";
	        return s;
        }
        /// <summary>
        /// Tells whether an extension belongs to filter index ix from GetFormats: 0 accepts every
        /// listed extension, and 1–9 accept only their own. The match is case-sensitive and
        /// includes the dot, so ".jpg" gives false while ".JPG" gives true. Any index outside 0–9
        /// gives false.
        /// </summary>
        public static bool IsSelectedFormat(int ix, string format)
        {
	        if ((ix == 0 || ix == 1) && (format == ".PAS")) return true;
            if ((ix == 0 || ix == 2) && (format == ".PSD")) return true;
            if ((ix == 0 || ix == 3) && (format == ".JPG")) return true;
            if ((ix == 0 || ix == 3) && (format == ".JIF")) return true;
            if ((ix == 0 || ix == 3) && (format == ".JPE")) return true;
            if ((ix == 0 || ix == 3) && (format == ".JPEG")) return true;
            if ((ix == 0 || ix == 4) && (format == ".BMP")) return true;
            if ((ix == 0 || ix == 4) && (format == ".DIB")) return true;
            if ((ix == 0 || ix == 5) && (format == ".GIF")) return true;
            if ((ix == 0 || ix == 6) && (format == ".TIF")) return true;
            if ((ix == 0 || ix == 6) && (format == ".TIFF")) return true;
            if ((ix == 0 || ix == 7) && (format == ".PNG")) return true;
            if ((ix == 0 || ix == 8) && (format == ".ICO")) return true;
            if ((ix == 0 || ix == 9) && (format == ".WMF")) return true;
	        return false;
        }

        /// <summary>
        /// Compares two paths by structure: null matches only null, then the point counts must
        /// agree, and then the points and point types must match in order.
        /// </summary>
        public static bool Equals(GraphicsPath gp1, GraphicsPath gp2)
        {
            try
            {
                if (gp1 == null && gp2 == null) return true;
                if (gp1 == null && gp2 != null) return false;
                if (gp1 != null && gp2 == null) return false;

                if (gp1.PointCount != gp2.PointCount) return false;
                if (gp1.PointCount == 0 && gp2.PointCount == 0) return true;
                // These calls resolve to the PointF[] and byte[] overloads below, because
                // PathPoints and PathTypes have exactly those types.
                if (!Equals(gp1.PathPoints, gp2.PathPoints)) return false;
                if (!Equals(gp1.PathTypes, gp2.PathTypes)) return false;
            }
            catch (Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return true;
        }

        /// <summary>
        /// Compares elements exactly with no tolerance, so 0.1f and 0.1000001f differ. Two nulls
        /// are equal, and one null is unequal to any list.
        /// </summary>
        public static bool Equals(List<PointF> points1, List<PointF> points2)
        {
            if (points1 == null && points2 == null) return true;
            if (points1 == null && points2 != null) return false;
            if (points1 != null && points2 == null) return false;

            if (points1.Count != points2.Count) return false;
            for (int i = 0; i < points1.Count; i++)
            {
                if (!points1[i].Equals(points2[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Same exact, ordered comparison for arrays; arrays of different lengths are unequal
        /// before any element is read.
        /// </summary>
        public static bool Equals(PointF[] points1, PointF[] points2)
        {
            if (points1 == null && points2 == null) return true;
            if (points1 == null && points2 != null) return false;
            if (points1 != null && points2 == null) return false;

            if (points1.Length != points2.Length) return false;
            for (int i = 0; i < points1.Length; i++)
            {
                if (!points1[i].Equals(points2[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Element-wise comparison of int arrays in order, with the same null rules as the
        /// overloads above.
        /// </summary>
        public static bool Equals(int[] points1, int[] points2)
        {
            if (points1 == null && points2 == null) return true;
            if (points1 == null && points2 != null) return false;
            if (points1 != null && points2 == null) return false;

            if (points1.Length != points2.Length) return false;
            for (int i = 0; i < points1.Length; i++)
            {
                if (points1[i] != points2[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Element-wise comparison of byte arrays, used for GraphicsPath point types; the null and
        /// length rules match the other overloads.
        /// </summary>
        public static bool Equals(byte[] points1, byte[] points2)
        {
            if (points1 == null && points2 == null) return true;
            if (points1 == null && points2 != null) return false;
            if (points1 != null && points2 == null) return false;

            if (points1.Length != points2.Length) return false;
            for (int i = 0; i < points1.Length; i++)
            {
                if (points1[i] != points2[i]) return false;
            }
            return true;
        }
    }
}
