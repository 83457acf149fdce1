/*
 * Sealed ComboBox subclass whose empty constructor adds no behavior of its own.
 */
using System.Windows.Forms;

namespace ControlExtensions
{
    internal sealed class ControlAnchorComboBox : ComboBox
    {
        public ControlAnchorComboBox()
        {
        }
    }
}
