/*
 * Maps a double range onto the integer positions of the base track bar on a logarithmic scale:
 * position = log_Base(value) × 100,000, and values are read back as Base raised to position /
 * 100,000. Programmatic sets of Value are kept from raising this class's ValueChanged event, so
 * only base track bar changes made while Value is not being set reach subscribers.
 */
using System;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Exponential scale track bar. Uses a fixed #ticks/unit of 100,000.
    /// </summary>
    class ControlTrackBarExponential : ControlTrackBar
    {
        private const double scale = 100000;
        public static double DefaultBase { get { return 2; } }
        public double Base { get; set; }

        public double Maximum
        {
            get { return Math.Pow(Base, base.Maximum / scale); }
            // With Base 2, setting 4 stores log2(4) × 100,000 = 200,000.
            set { base.Maximum = (int)(Math.Log(value, Base) * scale); }
        }

        public double Minimum
        {
            get { return Math.Pow(Base, base.Minimum / scale); }
            set { base.Minimum = (int)(Math.Log(value, Base) * scale); }
        }

        public double Value
        {
            // The exponent is rounded to the nearest 1/8: position 106,000 gives 1.06 × 8 = 8.48,
            // rounded to 8, so exponent 1 and value 2.
            get { double exponent = base.Value / scale; exponent = Math.Round(exponent * 8) / 8; return Math.Pow(Base, exponent); }
            // The flag stops the base track bar's change from being forwarded as a user change.
            set { skipValueChanged = true; base.Value = (int)(Math.Log(value, Base) * scale); skipValueChanged = false; }
        }

        private EventHandler valueChanged;
        public event EventHandler ValueChanged
        {
            // Retries the compare-exchange until no other thread has replaced the delegate in
            // between.
            add { EventHandler current = valueChanged, previous; do { previous = current; current = System.Threading.Interlocked.CompareExchange(ref valueChanged, previous + value, previous); } while (current != previous); }
            remove { EventHandler current = valueChanged, previous; do { previous = current; current = System.Threading.Interlocked.CompareExchange(ref valueChanged, previous - value, previous); } while (current != previous); }
        }
        private bool skipValueChanged;
        private void BaseTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (skipValueChanged) return;
            if (valueChanged != null) valueChanged(sender, e);   
        }

        public double LargeChange
        {
            get { return (base.LargeChange / scale); }
            set { base.LargeChange = (int)(value * scale); }
        }

        public double SmallChange
        {
            get { return (base.SmallChange / scale); }
            set { base.SmallChange = (int)(value * scale); }
        }

        /// <summary>
        /// Exponent 3 gives the range 1/8 to 8, centred on 1.
        /// </summary>
        public ControlTrackBarExponential(double exponent)
            : this(Math.Pow(DefaultBase, -exponent), Math.Pow(DefaultBase, exponent), 1)
        {

        }

        public ControlTrackBarExponential(double minValue, double maxValue, double defaultValue)
        {
            // Base must be set before the range and value, whose setters take their logarithms in
            // it.
            Base = DefaultBase;
            Maximum = maxValue;
            Minimum = minValue;
            Value = defaultValue;
            LargeChange = 1;
            // 1/8 in exponent units is 12,500 positions, the same step the Value getter rounds to.
            SmallChange = 1.0 / 8;
            base.ValueChanged += BaseTrackBar_ValueChanged;
        }
    }
}
