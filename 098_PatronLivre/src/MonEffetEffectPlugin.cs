/*
 * A paint.net effect that copies the selection to the output and, when its button property
 * changes, writes a table to a new .xlsx workbook through Excel COM interop. Settings go from the
 * property collection through OnSetRenderInfo into fields that Render reads. Render asks for a
 * save path on an STA thread and scans each column of the selection for vertical runs of non-white
 * pixels, storing each run as a Folds entry. It then counts runs per column and writes page
 * numbers with each run's top and bottom values. LastButton remembers the last button value, so
 * one press triggers one export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using Rectangle = System.Drawing.Rectangle;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PatronLivre
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "CalcPat+")]
    [EffectCategory(EffectCategory.Effect)]
    public class MonEffetEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// One vertical run: a is the column x, b and c are the top and bottom rows divided by 10,
        /// and d is a run count for the column filled in after the scan.
        /// </summary>
        public struct Folds
        {
            public double a, b, c, d;
            public Folds(double p1, double p2, double p3, double p4) 
            { 
              a = p1; 
              b = p2;
              c = p3;
              d = p4;            
            }
        }
        
       
        /// <summary>
        /// Property keys: Amount1 is the page count, Amount2 the pattern name, Amount3 the button
        /// counter that also seeds the random generator.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3
        }

        public static string StaticName
        {
            get
            {
                return "CalculPatron";
            }
        }


        public static Bitmap StaticIcon
        {
            get
            {
                return PatronLivreEffect.Properties.Resources.EffectPluginIcon;
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        /// <summary>
        /// The clock ticks are truncated to int, so each instance gets its own seed part.
        /// </summary>
        public MonEffetEffectPlugin()
            : base(MonEffetEffectPlugin.StaticName, MonEffetEffectPlugin.StaticIcon, MonEffetEffectPlugin.SubmenuName, EffectFlags.Configurable)
        {
            this.instanceSeed = (int)DateTime.Now.Ticks;
        }

        /// <summary>
        /// Pattern name, written to cell B1 of the sheet.
        /// </summary>
        string Amount2 = "";
       
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Page count is limited to 0..1000 and the button counter to 0..255, so the byte cast
            // in OnSetRenderInfo never loses data.
            props.Add(new Int32Property(PropertyNames.Amount1, 0, 0, 1000));
            props.Add(new StringProperty(PropertyNames.Amount2, "", 255));
            props.Add(new Int32Property(PropertyNames.Amount3, 0, 0, 255));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Nombre Page Livre");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Nom du Patron");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, string.Empty);
            // Each click raises Amount3's value, and Render compares it with LastButton to decide
            // whether to export.
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.ButtonText, "Sauve Patron");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies the token's values into fields before rendering, because Render reads only
            // these fields.
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<StringProperty>(PropertyNames.Amount2).Value;
            Amount3 = unchecked((byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value);
            this.randomSeed = Amount3; // changing Amount3 changes the seed value used for the RNG
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "CalculPatron";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            RandomNumber = GetRandomNumberGenerator(rois, startIndex);

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private int Amount1 = 0;
        /// <summary>
        /// Starts at 0 like Amount3's default, so no export happens until the first click changes
        /// Amount3.
        /// </summary>
        byte LastButton = 0;
        byte Amount3 = 0; // [0,255] Random Seed
        private int randomSeed;
        private int instanceSeed;

        [ThreadStatic]
        private static Random RandomNumber = null;

        /// <summary>
        /// Mixes the instance seed, the button value and the first rectangle's origin so each
        /// rectangle batch gets its own sequence.
        /// </summary>
        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle rect = rois[startIndex]; // we know that all rectangles have the same width and height
            Random rand = new Random(this.instanceSeed ^ (this.randomSeed << 16) ^ (rect.X << 8) ^ (rect.Y));
            return rand;
        }
        
        /// <summary>
        /// Save path chosen in SaveImages; it is empty when the dialog is cancelled, and Render
        /// skips the export in that case.
        /// </summary>
        string cboard;

        /// <summary>
        /// Runs on its own STA thread started by Render, because a WinForms dialog needs a
        /// single-threaded apartment.
        /// </summary>
        public void SaveImages()
        {
            System.Windows.Forms.SaveFileDialog theDialog = new SaveFileDialog();
            string s = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            theDialog.InitialDirectory = s;
            theDialog.Filter = "Excel Files (*.xlsx)|*.xlsx";
            theDialog.FilterIndex = 1;
            
            theDialog.RestoreDirectory = false;
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                cboard = theDialog.FileName.ToString();
            }
            else
            {
                cboard = string.Empty;
            }
        }
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Returns at once on later calls, because the SignalCancelRequest below sets
            // IsCancelRequested after the first rectangle.
            if (IsCancelRequested) return;
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // copy the source surface to the destination
            dst.CopySurface(src, selection.Location, selection);
            SignalCancelRequest(); // Only run once.
            if (LastButton != Amount3)
            {
                LastButton = Amount3;
                // Join blocks rendering until the dialog closes, so cboard is set before it is
                // read below.
                Thread thdWrite = new Thread(SaveImages);
                thdWrite.SetApartmentState(ApartmentState.STA);
                thdWrite.Start();  // Ne pas utiliser "run" ! 
                thdWrite.Join();  // Attendre la fin de thdWrite !
                System.Windows.Forms.Application.DoEvents();
                if (cboard != string.Empty)
                {
                    Folds[] mysfolds = new Folds[0];

                    GC.Collect();
                    object missValue = Missing.Value;

                    // Creates the COM object from the CLSID given and casts it to the Excel
                    // Application interface.
                    Application excel = (Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                    if (excel == null)
                    {
                        System.Windows.Forms.MessageBox.Show("Excel n'est pas installer!!");
                        return;
                    }
                    excel.Visible = false;
                    Workbook wkb = excel.Workbooks.Add(Missing.Value);
                    Microsoft.Office.Interop.Excel._Worksheet wksh = (Microsoft.Office.Interop.Excel._Worksheet)wkb.ActiveSheet;

                    //************ Excel Titles ****************
                    wksh.Cells[1, 1] = "Nom Patron";
                    wksh.Cells[1, 2] = Amount2;
                    wksh.Cells[2, 1] = "Page"; wksh.Cells[2, 2] = "Haut"; wksh.Cells[2, 3] = "Bas";
                    //***********FOLDS*************
                    for (int Xe = selection.Left; Xe < selection.Right; Xe++)
                    {
                        double Hscale = 0; double Hnum = 0;
                        for (int ye = selection.Top; ye < selection.Bottom; ye++)
                        {
                            ColorBgra CurP = src.GetBilinearSample(Xe, ye);
                            // Sum of channels, 0 to 765; only a pixel with all three channels at
                            // 255 counts as white and ends a run.
                            int Nntb = CurP.R + CurP.G + CurP.B;
                            // Hscale of 0 means no open run; a non-white pixel opens one at its
                            // row.
                            if (Hscale == 0)
                            {
                                if (Nntb < 765)
                                {
                                    Hscale = ye;
                                    Hnum = 1;
                                }

                            }
                            else
                            {
                                if (Nntb < 765)
                                { Hnum++;  }
                                else
                                {
                                    
                                    // add new line    
                                    Array.Resize(ref mysfolds, mysfolds.Length + 1);
                                    // Example: non-white rows 12 to 16 and white at 17 give Hscale
                                    // 12 and Hnum 5, so b = (12-1)/10 = 1.1 and c = (5+12)/10 =
                                    // 1.7.
                                    mysfolds[mysfolds.Length - 1] = new Folds(Xe, (Hscale - 1) / 10, (Hnum + Hscale) / 10, 0);
                                    Hscale = 0;
                                    Hnum = 0;
                                }
                            }
                        }
                        // Closes a run that reaches the bottom edge of the selection, since no
                        // white pixel ended it inside the loop.
                        if (Hscale != 0)
                        {
                            Array.Resize(ref mysfolds, mysfolds.Length + 1);
                            mysfolds[mysfolds.Length - 1] = new Folds(Xe, (Hscale - 1) / 10, (Hnum + Hscale) / 10, 0);
                        }
                    }

                    //********** Second run to calculate the Folds(incr b)
                    int ab = 0;
                    // For each column, the first entry's d is set to the number of runs in that
                    // column; the other entries keep d = 0. Entry 0 is counted before the loop.
                    if (mysfolds.Length > 0) mysfolds[0].d = 1;
                    for (int i = 1; i <= mysfolds.Length - 1; i++)
                    {
                        // Same x means same column; otherwise ab moves to the first entry of the
                        // new column.
                        if (mysfolds[i].a == mysfolds[i - 1].a)
                        {
                            mysfolds[ab].d = mysfolds[ab].d + 1;
                        }
                        else
                        {
                            ab = i;
                            mysfolds[ab].d = mysfolds[ab].d + 1;
                        }
                    }
                    //*********** Third run to add excel value***************
                    int a = (Amount1 - (mysfolds.Length * 2)) / 2;
                    int e = 2;
                    for (int i = 0; i <= mysfolds.Length - 1; i++)
                    {

                        // Non-first entries of a column take the count from the previous entry,
                        // which already holds the column's count.
                        if (mysfolds[i].d == 0)
                        {
                            mysfolds[i].d = mysfolds[i - 1].d;

                        }
                        // Chooses which entries get a row; when d is 1, every entry passes.
                        if (((mysfolds[i].a + mysfolds[i].d + i) % mysfolds[i].d) == 0)
                        {
                            // e starts at 2, so data begins on row 3 under the header rows, and
                            // page numbers step by 2.
                            a = a + 2; e++;
                            wksh.Cells[e, 1] = a;
                            wksh.Cells[e, 2] = mysfolds[i].b;
                            wksh.Cells[e, 3] = mysfolds[i].c;
                        }
                    }

                    //******** Alignement center *******************
                    wksh.UsedRange.HorizontalAlignment = XlVAlign.xlVAlignCenter;
                    // add borders
                    wksh.UsedRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                    wksh.UsedRange.Borders.Weight = XlBorderWeight.xlThin;

                    // Gives control of the hidden instance back to automation so Quit can close
                    // it.
                    excel.UserControl = false;

                    //*********Save close and release
                    wkb.SaveAs(cboard, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing,
                        false, false, XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    wkb.Close(Type.Missing, Type.Missing, Type.Missing);
                    excel.Quit();

                    // Releases each COM reference so the Excel process can exit after Quit.
                    Marshal.ReleaseComObject(excel);
                    Marshal.ReleaseComObject(wkb);
                    Marshal.ReleaseComObject(wksh);
                    wksh = null; wkb = null; excel = null;
                    GC.Collect();
                    System.Windows.Forms.MessageBox.Show("Fichier excel créer ici:" + cboard);
                }
            }
        }
    }
            
}
