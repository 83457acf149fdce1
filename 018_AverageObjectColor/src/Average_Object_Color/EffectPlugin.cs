using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using UtensilsPDN;


namespace Average_Object_Color
{
    [PluginSupportInfo(typeof(PropertyBasedEffectEZ.PluginSupportInfo), DisplayName = "Average Object Color")]
    [EffectCategory(EffectCategory.Effect)]
    public class EffectPlugin : PropertyBasedEffectEZ
	{
		// EffectInfo is shared by every effect built on PropertyBasedEffectEZ, so each new instance sets
		// it to this effect's settings: field initializers run before the base constructor reads it.
		private readonly bool effectInfoSet = SetEffectInfo();

		static bool SetEffectInfo()
		{
			MenuName = "Average Object Color";
			TitleBarName = "Average Object Color";
			Submenu = "Object";
            HasUserInterface = true;
            Uri = "http://forums.getpaint.net/index.php?/topic/110896-average-object-color/";
            HelpMenuHeight = 280;
            HelpMenuText = Properties.Resources.Help;
            Icon = Properties.Resources.Icon;
            return true;
		}

        // Parameter fields
        bool GammaAdjust = false;

        /// <summary>
        /// Aux is indexed relative to the selection's top-left corner; TransparentBlack marks an
        /// unvisited pixel, Black marks one summed but not yet painted, and any other value is the
        /// final average colour for that pixel.
        /// </summary>
        Surface Src, Dst, Aux;
        FloodFill floodFill;
        int selLeft, selTop, selRight, selBottom;
        bool prevGammaAdjust;
        bool completed;
        Rectangle[] selectionRectangles;
        double rSum, gSum, bSum, aSum;
        ColorBgra averagePix;

        protected override void ProcessControlValues()
        {
            pc.CheckBox("Use Gamma Adjustment", ref GammaAdjust);
        }

        protected override void SetupRendering(Surface dst, Surface src)
        {
            Dst = dst;
            Src = src;

            // Aux is null only on the first call, so the selection bounds, buffer and averages are
            // built once and reused on later calls.
            if (Aux == null)
            {
                // This is the first time after load
                Rectangle selRect = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
                selLeft = selRect.Left;
                selTop = selRect.Top;
                selRight = selRect.Right;
                selBottom = selRect.Bottom;
                Aux = new Surface(selRect.Size);
                // FloodFill takes inclusive bounds, hence Right - 1 and Bottom - 1; for a
                // selection from x = 10 with width 5, xMax is 14.
                floodFill = new FloodFill(selLeft, selTop, selRight - 1, selBottom - 1);

                // Clear the whole aux buffer and mark selection
                selectionRectangles = EnvironmentParameters.GetSelection(src.Bounds).GetRegionScansInt();
                // true tells MarkSelection that the buffer was just created, so a single-rectangle
                // selection needs no extra clear.
                MarkSelection(true);

                // Compute averages
                ComputeAverages();
            }
            else
            {
                // This is the subsequent call

                // The aux buffer needs updating if the adjustment parameter has changed or if the best average calculation has been aborted
                if (!completed || prevGammaAdjust != GammaAdjust)
                {
                    MarkSelection(false);

                    ComputeAverages();
                }
            }
            prevGammaAdjust = GammaAdjust;
        }

        void MarkSelection(bool IsClear)
        {
            // With at most one scan rectangle the selection is its own bounding box, so every Aux
            // pixel starts as unvisited.
            if (selectionRectangles.Length <= 1)
            {
                // Clear the whole aux buffer unless it is still fresh
                if (!IsClear)
                    Aux.Clear(ColorBgra.TransparentBlack);
            }
            else
            {
                // Mark each scan region selected
                Aux.Clear(ColorBgra.Transparent);
                foreach (Rectangle rect in selectionRectangles)
                {
                    Rectangle reg = new Rectangle(rect.Left - selLeft, rect.Top - selTop, rect.Width, rect.Height);
                    Aux.Clear(reg, ColorBgra.TransparentBlack);
                }
            }
        }

        void ComputeAverages()
        {
            // Cleared first so a cancel anywhere below leaves the buffer marked as incomplete.
            completed = false;

            for (int y = selTop; y < selBottom; y++)
            {
                for (int x = selLeft; x < selRight; x++)
                {
                    if (IsCancelRequested)
                        return;

                    // If current is in selection and not already marked for flood filling, do it
                    if (Src[x, y].A != 0 && Aux[x - selLeft, y - selTop].A == 0)
                    {
                        // Initialize averages
                        rSum = gSum = bSum = aSum = 0.0;

                        // Compute the average by flood filling
                        if (GammaAdjust)
                        {
                            floodFill.Fill4(x, y, ComputeGammaAverage);     // Gamma Adjust Average
                            // Alpha-weighted mean: pixels R = 200 at A = 255 and R = 100 at A = 85
                            // give (51000 + 8500) / 340 = 175.
                            double aInv = 1.0 / aSum;
                            // Root of the weighted mean of squares: equal-alpha pixels of 0 and
                            // 255 give sqrt(255² / 2) ≈ 180, against 128 for the linear mean.
                            rSum = Math.Sqrt(aInv * rSum);
                            gSum = Math.Sqrt(aInv * gSum);
                            bSum = Math.Sqrt(aInv * bSum);
                        }
                        else
                        {
                            floodFill.Fill4(x, y, ComputeAverage);          // Linear Average
                            double aInv = 1.0 / aSum;
                            rSum = aInv * rSum;
                            gSum = aInv * gSum;
                            bSum = aInv * bSum;
                        }

                        // Adding 0.5 before the byte cast rounds to nearest; the means of byte
                        // values stay within 0..255.
                        averagePix = ColorBgra.FromBgr((byte)(bSum + 0.5), (byte)(gSum + 0.5), (byte)(rSum + 0.5));

                        // Do flood filling with the value of average, but if it is black, don't fill
                        if (averagePix != ColorBgra.Black)
                            floodFill.Fill4(x, y, FillAverage);             // Fill with Average
                    }
                }
            }

            completed = true;
        }

        /// <summary>
        /// Returns false for transparent pixels and for anything already marked, which is what
        /// stops the fill from revisiting a pixel.
        /// </summary>
        bool ComputeGammaAverage(int x, int y)
        {
            ColorBgra p = Src[x, y];
            if (p.A == 0 || Aux[x - selLeft, y - selTop] != ColorBgra.TransparentBlack)
                return false;

            double a = p.A;
            rSum += a * Sq(p.R);
            gSum += a * Sq(p.G);
            bSum += a * Sq(p.B);
            aSum += a;
            // Marking as Black keeps the pixel from being counted twice and lets FillAverage find
            // it.
            Aux[x - selLeft, y - selTop] = ColorBgra.Black;
            return true;
        }

        bool ComputeAverage(int x, int y)
        {
            ColorBgra p = Src[x, y];
            if (p.A == 0 || Aux[x - selLeft, y - selTop] != ColorBgra.TransparentBlack)
                return false;

            double a = p.A;
            rSum += a * p.R;
            gSum += a * p.G;
            bSum += a * p.B;
            aSum += a;
            Aux[x - selLeft, y - selTop] = ColorBgra.Black;
            return true;
        }

        double Sq(double x)
        {
            return x * x;
        }

        bool FillAverage(int x, int y)
        {
            // Only pixels marked Black by the current region are still Black, so each region is
            // painted once with its own average.
            if (Aux[x - selLeft, y - selTop] != ColorBgra.Black)
                return false;

            Aux[x - selLeft, y - selTop] = averagePix;
            return true;
        }

        protected override void Render(Surface dst, Surface src, Rectangle rect)
        {
            int top = rect.Top;
            int right = rect.Right;
            int bottom = rect.Bottom;
            int left = rect.Left;

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    ColorBgra p = src[x, y];
                    byte a = p.A;
                    // Fully transparent pixels are copied unchanged; the rest take the region
                    // colour with their own alpha.
                    dst[x, y] = a == 0 ? p : Aux[x - selLeft, y - selTop].NewAlpha(a);   // Copy the color with original alpha
                }
            }
        }
    }
}
