using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// The parts of Ui the option controls use: their base sizes, drawing suspension, the reset
    /// image, slider scales and small layout helpers.
    /// </summary>
    public static partial class Ui
    {
        /// <summary>
        /// Option dialogs in the look of the host's property-based dialogs: fewer reset buttons,
        /// more room between rows. Set from the effect's ConfigurationOfUI.
        /// </summary>
        public static bool propertyBasedLook;

        // Base sizes at 96 DPI, scaled by Init.
        public static int indent;
        public static int baseLabelWidth;
        public static int baseNudWidth;
        public static int baseButtonWidth;
        public static int baseIconButtonWidth;
        public static int baseIconButtonHeight;
        public static int baseCheckBoxWidth;
        public static int baseCheckBoxHeight;
        public static int baseGadgetWidth;
        public static int baseGadgetHeight;
        public static int hButtonMargin;
        public static int vOptionMargin;

        /// <summary>
        /// Called by Init once the scale factors are known.
        /// </summary>
        private static void InitOptionSizes()
        {
            indent = ScaleWidth(16);
            baseLabelWidth = ScaleWidth(80);
            baseNudWidth = ScaleWidth(90);
            baseButtonWidth = ScaleWidth(75);
            baseIconButtonWidth = ScaleWidth(24);
            baseIconButtonHeight = ScaleHeight(24);
            baseCheckBoxWidth = ScaleWidth(16);
            baseCheckBoxHeight = ScaleHeight(16);
            baseGadgetWidth = ScaleWidth(40);
            baseGadgetHeight = ScaleHeight(40);
            hButtonMargin = ScaleWidth(6);
            vOptionMargin = ScaleHeight(8);
            _resetButtonImage = null;
        }

        /// <summary>
        /// Layout traces, written like Test.
        /// </summary>
        public static void Debug(string message)
        {
            Test(message);
        }

        public static double Clamp(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Exponential slider scale: position t of the range (0..1) stands for min - 1 + (max - min + 1)^t,
        /// so 1..100 runs 1, 10, 100 at the start, middle and end. The slider has as many
        /// positions as a normal one: the range times 10^decimalPlaces.
        /// </summary>
        public static int ToSliderValueExp(double value, double min, double max, int decimalPlaces)
        {
            if (max <= min)
                return 0;
            double positions = Math.Max(1, Math.Round((max - min) * Math.Pow(10, decimalPlaces)));
            double t = Math.Log(Clamp(value, min, max) - min + 1) / Math.Log(max - min + 1);
            return (int)Math.Round(t * positions);
        }

        public static double FromSliderValueExp(int sliderValue, double min, double max, int decimalPlaces)
        {
            if (max <= min)
                return min;
            double positions = Math.Max(1, Math.Round((max - min) * Math.Pow(10, decimalPlaces)));
            double t = sliderValue / positions;
            return Clamp(Math.Round(min - 1 + Math.Pow(max - min + 1, t), decimalPlaces), min, max);
        }

        public delegate void IndexEventHandler(object sender, IndexEventArgs ce);

        /// <summary>
        /// An event that carries an index, e.g. a slider position.
        /// </summary>
        public class IndexEventArgs : EventArgs
        {
            public IndexEventArgs(int index)
            {
                Index = index;
            }

            public int Index { get; private set; }
        }

        public enum AutoSizeStrategy
        {
            ExpandHeightToContentAndKeepWidth,
        }

        [Flags]
        public enum EdgeSnapOptions
        {
            None = 0,
        }

        public static class LayoutUtility
        {
            /// <summary>
            /// ExpandHeightToContentAndKeepWidth: the control keeps its width and takes the height
            /// its text needs when wrapped in that width (beside a check box or radio glyph).
            /// </summary>
            public static void PerformAutoLayout(Control control, AutoSizeStrategy strategy, EdgeSnapOptions edgeSnapOptions)
            {
                if (strategy != AutoSizeStrategy.ExpandHeightToContentAndKeepWidth)
                    return;
                int glyph = (control is ButtonBase) ? ScaleWidth(20) : 0;
                Size text = TextRenderer.MeasureText(string.IsNullOrEmpty(control.Text) ? " " : control.Text, control.Font,
                    new Size(Math.Max(1, control.Width - glyph), int.MaxValue), TextFormatFlags.WordBreak);
                control.Height = Math.Max(text.Height, ScaleHeight(16)) + ScaleHeight(4);
            }
        }

        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// While set, SuspendDrawing and ResumeDrawing do nothing (the option dialog sets it until
        /// it is sized).
        /// </summary>
        public static bool IgnoreSuspendDrawing { get; set; }

        /// <summary>
        /// Stops the control from repainting until ResumeDrawing.
        /// </summary>
        public static void SuspendDrawing(Control control)
        {
            if (IgnoreSuspendDrawing || !control.IsHandleCreated)
                return;
            SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ResumeDrawing(Control control)
        {
            if (IgnoreSuspendDrawing || !control.IsHandleCreated)
                return;
            SendMessage(control.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            control.Refresh();
        }

        /// <summary>
        /// The host's main window, when there is one.
        /// </summary>
        public static Form GetMainForm()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == "MainForm")
                    return form;
            }
            return null;
        }

        private static Image _resetButtonImage;

        /// <summary>
        /// A 16x16 (scaled) circular arrow, drawn once.
        /// </summary>
        public static Image ResetButtonImage
        {
            get
            {
                if (_resetButtonImage == null)
                {
                    Bitmap bitmap = new Bitmap(ScaleWidth(16), ScaleHeight(16));
                    using (Graphics g = Graphics.FromImage(bitmap))
                    using (Pen pen = new Pen(Color.FromArgb(40, 90, 160), Math.Max(1.5f, ScaleWidth(2))))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        RectangleF arc = new RectangleF(bitmap.Width * 0.2f, bitmap.Height * 0.2f, bitmap.Width * 0.6f, bitmap.Height * 0.6f);
                        g.DrawArc(pen, arc, -60, 300);
                        // The arrow head at the arc's open end points clockwise.
                        float x = arc.Left + arc.Width * 0.75f, y = arc.Top + arc.Height * 0.07f;
                        using (Brush brush = new SolidBrush(pen.Color))
                        {
                            g.FillPolygon(brush, new[] {
                                new PointF(x - bitmap.Width * 0.25f, y - bitmap.Height * 0.12f),
                                new PointF(x + bitmap.Width * 0.1f, y - bitmap.Height * 0.2f),
                                new PointF(x, y + bitmap.Height * 0.15f) });
                        }
                    }
                    _resetButtonImage = bitmap;
                }
                return _resetButtonImage;
            }
        }

        /// <summary>
        /// The image at the present DPI scale; null stays null.
        /// </summary>
        public static Image ScaleImage(Image image)
        {
            if (image == null || !IsScalingEnabled)
                return image;
            return new Bitmap(image, ScaleSize(image.Size));
        }

        public static Icon ImageToIcon(Image image)
        {
            if (image == null)
                return null;
            using (Bitmap bitmap = new Bitmap(image))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }

        /// <summary>
        /// Fills the rectangle with the color over a checkerboard (so that transparency shows),
        /// with a frame; a selected rectangle gets a highlight frame, a disabled one is drawn light.
        /// </summary>
        public static void DrawColorRectangle(Graphics g, Rectangle rect, Color color, bool drawFrame, bool selected, bool enabled, Orientation orientation)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            Color fill = enabled ? color : Color.FromArgb(color.A / 2, color);
            using (HatchBrush checker = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White))
            {
                g.FillRectangle(checker, rect);
            }
            using (SolidBrush brush = new SolidBrush(fill))
            {
                g.FillRectangle(brush, rect);
            }
            if (drawFrame)
            {
                g.DrawRectangle(selected ? SystemPens.Highlight : SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
        }
    }
}
