/*
 * Declares an event delegate taking sender and EventArgs, plus a six-value drawing-style enum.
 */
using System;
using System.Windows.Forms;

namespace AdobeColorPicker
{
    #region Event Handler
    public delegate void EventHandler(object sender,EventArgs e);
    # endregion
    public enum eDrawStyle
    {
        Hue,Saturation,Brightness,Red,Green,Blue
    }
}
