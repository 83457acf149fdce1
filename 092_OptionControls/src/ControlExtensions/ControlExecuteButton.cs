#region Imports

using PaintDotNet.Effects;
using PaintDotNet;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace ControlExtensions
{
    public class ControlExecuteButton : Button
    {
        public ControlExecuteButton()
        {
            FlatStyle = FlatStyle.System;
            BackColor = Color.Transparent;
            AutoSize = false;
            MinimumSize = new Size(Ui.baseButtonWidth, Ui.baseIconButtonHeight);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Fix GetPreferredSize to prevent screwups with theme drawing. Method:
            // - Force FlatStyle to Standard and UseCompatibleTextRendering to false.
            // - Call base.GetPreferredSize().
            // - Reset FlatStyle and UseCompatibleTextRendering to their original values.
            Size size;
            FlatStyle flatStyle = this.FlatStyle;
            // Measuring with Standard style gives the same preferred size whatever FlatStyle is
            // set.
            this.FlatStyle = FlatStyle.Standard;

            if (this.UseCompatibleTextRendering)
            {
                // Compatible text rendering is turned off only while measuring, so the size
                // matches the non-compatible renderer, then restored.
                this.UseCompatibleTextRendering = false;
                size = base.GetPreferredSize(proposedSize);
                this.UseCompatibleTextRendering = true;
            }
            else
            {
                size = base.GetPreferredSize(proposedSize);
            }

            // Restore the caller's style so drawing is unchanged; an exception from base skips
            // this.
            this.FlatStyle = flatStyle;
            return size;
        }
    }
}
