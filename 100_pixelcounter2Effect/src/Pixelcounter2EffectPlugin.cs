/*
 * Copies the selected area of the source to the output unchanged. When the Save File button's
 * counter changes, it asks for a CSV path, scans every column of the selection for vertical runs
 * of non-white pixels, and writes each run as a numbered fold. OnSetRenderInfo copies the dialog
 * values into fields, and OnRender hands each rectangle to Render. The first Render call does the
 * copy and signals cancellation so later calls return early. It then runs SaveImages on a separate
 * thread to fill cboard, collects the runs into a Folds array and writes them in blocks.
 * LastButton, cboard and the Amount fields are the state shared between these steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using PaintDotNet;
using PaintDotNet.IndirectUI;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using System.Windows.Forms;
using System.IO;

namespace pixelcounter2Effect
{
    /// <summary>
    /// Supplies plugin metadata read from assembly attributes; each getter indexes [0] of the
    /// attribute array, so it throws IndexOutOfRangeException if that attribute is absent from the
    /// assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)
                    this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute),
                                                                false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)
                    GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute),
                                                           false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)
                    GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute),
                                                           false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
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

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "PixelCounter 2")]
    public class pixelcounter2EffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// One detected run: w is the fold number, x the page number (2 × column + 1), y the first
        /// non-white row, and z the run length minus one, so y + z is the last non-white row.
        /// </summary>
        public struct Folds
        {
            public double w;
            public double x;
            public double y;
            public double z;
            public Folds(double p1, double p2, double p3, double p4)
            {
                w = p1;
                x = p2;
                y = p3;
                z = p4;
            }
        }

        public static string StaticName
        {
            get
            {
                return "PixelCounter 2";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(pixelcounter2EffectPlugin), "icon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Object;
            }
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3
        }

        public enum Amount2Options
        {
            Amount2Option1,
            Amount2Option2,
            Amount2Option3
        }

        /// <summary>
        /// Each thread holds its own generator; OnRender replaces it at the start of every call.
        /// </summary>
        [ThreadStatic]
        private static Random RandomNumber;
        private double Amount1 = 24.5;
        private int randomSeed;
        private int instanceSeed;
        private byte Amount2;
        private byte Amount3;
        private byte LastButton;
        private string cboard;

       public pixelcounter2EffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
            
            // The cast keeps only the low 32 bits of the tick count, which is enough to vary the
            // seed between instances.
            this.instanceSeed = (int)DateTime.Now.Ticks;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> list = new List<Property>();

            // Physical height of the whole selection, 4 to 50, in centimeters or inches depending
            // on Amount2; pixel rows are scaled by it when writing the file.
            list.Add(new DoubleProperty(PropertyNames.Amount1, 24.5, 4, 50));
            // Enum order fixes the stored byte: 0 is Centimeters, 1 Inches, 2 Pixels, which the
            // output branches compare against.
            list.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount2, Amount2Options.Amount2Option1, false));
            // A counter from 0 to 255 that the button bumps; Render starts a save only when it
            // differs from LastButton, and both start at 0, so nothing is saved until the button
            // is pressed.
            list.Add(new Int32Property(PropertyNames.Amount3, 0, 0, 255));

            return new PropertyCollection(list);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Height");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Output Type");
            configUI.SetPropertyControlType(PropertyNames.Amount2, PropertyControlType.RadioButton);
            PropertyControlInfo Amount2Control = configUI.FindControlForPropertyName(PropertyNames.Amount2);
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option1, "Centimeters");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option2, "Inches");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option3, "Pixels");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.ButtonText, "Save File");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Amount2 = (byte)((Amount2Options)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount2).Value);
            Amount3 = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            // The button counter also feeds the random seed.
            this.randomSeed = Amount3;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "PixelCounter- v2.0";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            // The generator is built once per OnRender call, from the first rectangle in that
            // batch.
            RandomNumber = GetRandomNumberGenerator(rois, startIndex);

            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle rect = rois[startIndex];

            // XORs the instance seed with Amount3 shifted 16 bits and the rectangle's X shifted 8
            // bits and Y, so batches with different origins or button counts get different
            // sequences.
            return new Random(this.instanceSeed ^
                              (this.randomSeed << 16) ^
                              (rect.X << 8) ^
                              (rect.Y << 0));
        }

        /// <summary>
        /// Sets cboard to the chosen path, or to an empty string if the dialog is not confirmed;
        /// Render reads cboard only after the thread running this has been joined.
        /// </summary>
        public void SaveImages()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            string homeDir;
            // The dialog opens in the user's Documents folder.
            homeDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog1.InitialDirectory = homeDir;
            saveFileDialog1.Filter = "CSV file (*.csv)|*.csv";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = false;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                //Get the path of specified file.
                cboard = saveFileDialog1.FileName;
            }

            else
            {
                cboard = String.Empty;
            }

        }

        /// <summary>
        /// Every call copies the whole selection bounds, not just rect, so one call produces the
        /// complete output.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Once cancellation has been signalled, later calls only read and rewrite pixel (0,0)
            // and leave.
            if (IsCancelRequested)
            {
                ColorBgra col = dst[0, 0];
                dst[0, 0] = col;
                return;
            }

            Rectangle selection = src.Bounds;

            // The bounding box of the selection replaces the full canvas, so scanning and unit
            // scaling use only the selected area.
            selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();


            dst.CopySurface(src, selection.Location, selection);

            // Marks the render as cancelled, so the Render calls for the remaining rectangles take
            // the early return and the scan and save run at most once per render.
            SignalCancelRequest();

            // Matching values mean the button was not pressed since the last save, so only the
            // copy happens.
            if (LastButton != Amount3)
            {
                LastButton = Amount3;
                Thread saveThread = new Thread(new ThreadStart(SaveImages));
                saveThread.SetApartmentState(ApartmentState.STA); // you need to do this so the SaveFileDialog will work
                saveThread.Start();
                // Join blocks this render thread until the dialog closes, so cboard is set before
                // it is read below.
                saveThread.Join();

                Folds[] fold = new Folds[0];

                Application.DoEvents();

                string unitName;

                // A cancelled dialog leaves cboard empty, which skips scanning and writing.
                if (cboard != string.Empty)

                {
                    int pagenum = 0;

                    // Fold numbers keep counting across columns rather than restarting per column.
                    for (int x = selection.Left; x < selection.Right; x++)
                    {
                        int startp = 0;
                        int endp =0;


                        int i;
                        // The loop runs one step past the last row so that row reads as white and
                        // closes any open run.
                        for (i = selection.Top; i <= selection.Bottom; i++)
                        {
                            // Sampling at integer coordinates reads each pixel at x, i; the one row
                            // past the bottom reads as white so a run still open there is closed.
                            ColorBgra Sampcol = (i < selection.Bottom) ? (ColorBgra)src.GetBilinearSample((float)x, (float)i) : ColorBgra.White;
                            int totalcolor = Sampcol.R + Sampcol.G + Sampcol.B; 

                            // startp 0 means no run is open; the next non-white pixel opens one
                            // and sets the count to 1.
                            if (startp == 0)
                            {
                                
                                // 765 is 3 × 255, so only pure white (alpha ignored) counts as
                                // background; any other color belongs to a run.
                                if (totalcolor < 765)
                                {
                                    startp = i;
                                    endp = 1;
                                }

                            }

                            else if (totalcolor < 765)
                            {
                                endp = endp + 1;
                            }
                            else
                            {
                               // pagenum1 ends up equal to the incremented pagenum, so folds are
                               // numbered 1, 2, 3 and so on.
                               int pagenum1 = pagenum++;
                               pagenum1 = pagenum1 + 1;
                                Array.Resize(ref fold, fold.Length + 1);
                                // Example: at column 4, dark rows 10–12 then white at 13 give
                                // startp 10 and endp 3, stored as (n, 9, 10, 2).
                                fold[fold.Length - 1] = new Folds(pagenum1, (x * 2) + 1, startp, endp - 1);
                                startp = 0;
                                endp = 0;
                                

                            }
                            
                        }

                        
                    }

                    // Opening with append false truncates any existing file before the first
                    // header is written.
                    StreamWriter w = new StreamWriter(cboard, false);
                    unitName = " Fold# , Page#, Start, End" + " ,,Fold# , Page#, Start, End";
                    w.WriteLine(unitName);
                    w.Close();


                    // Folds are written in blocks of 90 as two side-by-side columns of 45. With
                    // 100 folds, the first block pairs folds 0–44 with 45–89, and the second lists
                    // 90–99 in the left column only.
                    for (int a = 0; a < fold.Length; a = a + 90)
                    {



                        for (int b = 0; b < 45; b++)
                        {

                            int c = a + b;
                            if (c >= fold.Length)
                            {
                                break;
                            }
                            // The file is reopened in append mode and closed again for each row.
                            StreamWriter writer = new StreamWriter(cboard, true);

                            if (Amount2.Equals((byte)2))
                            {
                                // Pixel output writes the raw start row and y + z, the last
                                // non-white row.
                                unitName = String.Format("{0} , {1} , {2}px , {3}px", fold[c].w, fold[c].x, fold[c].y, fold[c].z + fold[c].y);
                                if (c + 45 < fold.Length)
                                {
                                    unitName = unitName + String.Format(",,{0} , {1} , {2}px , {3}px", fold[c + 45].w, fold[c + 45].x, fold[c + 45].y, fold[c + 45].z + fold[c + 45].y);
                                }
                                writer.WriteLine(unitName);
                            }

                            
                            else if (Amount2.Equals((byte)1))
                            {
                               // Example: height 24.5, selection 490 pixels tall, y 100, z 20
                               // gives 100 × 24.5 / 490 = 5.00 and 120 × 24.5 / 490 = 6.00 inches.
                               double foldpositions = (fold[c].y * Amount1) / selection.Height;
                              double foldposition2 = ((fold[c].y + fold[c].z) * Amount1) / selection.Height;
                                unitName = String.Format("{0} , {1} , {2:F2} in. , {3:F2} in.", fold[c].w, fold[c].x, foldpositions, foldposition2);

                                if (c + 45 < fold.Length)
                                {
                                    foldpositions = (fold[c + 45].y * Amount1) / selection.Height;
                                    foldposition2 = ((fold[c + 45].y + fold[c + 45].z) * Amount1) / selection.Height;
                                    unitName = unitName + String.Format(",,{0} , {1} , {2:F2} in. , {3:F2} in.", fold[c + 45].w, fold[c + 45].x, foldpositions, foldposition2);
                                    
                                }
                               writer.WriteLine(unitName);
                            }

                            else if (Amount2.Equals((byte)0))
                            {
                                // Same scaling as inches, but with one decimal place and a cm
                                // suffix.
                                double foldpositions = (fold[c].y * Amount1) / selection.Height;
                                double foldposition2 = ((fold[c].y + fold[c].z) * Amount1) / selection.Height;
                                unitName = String.Format("{0} , {1} , {2:F1} cm. , {3:F1} cm.", fold[c].w, fold[c].x, foldpositions, foldposition2);

                                if (c + 45 < fold.Length)
                                {
                                    foldpositions = (fold[c + 45].y * Amount1) / selection.Height;
                                    foldposition2 = ((fold[c + 45].y + fold[c + 45].z) * Amount1) / selection.Height;
                                    unitName = unitName + String.Format(",,{0} , {1} , {2:F1} cm. , {3:F1} cm.", fold[c + 45].w, fold[c + 45].x, foldpositions, foldposition2);

                                }
                                writer.WriteLine(unitName);

                            }

                            writer.Close();
                        }

                        // Every block, the last one included, ends with two blank lines and a
                        // repeated header.
                        StreamWriter writer1 = new StreamWriter(cboard, true);

                        writer1.WriteLine();
                        writer1.WriteLine();
                        unitName = " Fold# , Page#, Start, End" + " ,,Fold# , Page#, Start, End";
        
                        writer1.WriteLine(unitName);
                        writer1.Close();

                    }



                    

                    // A closing marker line and a blank line finish the file after all blocks.
                    StreamWriter teminatDot = new StreamWriter(cboard, true);
                    teminatDot.WriteLine(":End Document");
                    teminatDot.WriteLine();
                    teminatDot.Close();
                }
               
            }
        }
                
    }
}
