/*
 * Stacks OptionControl children vertically at a given width. DoLayout places each child and
 * returns the bottom y. CalcIdealHeight reuses it to measure, which also moves the children.
 * OnLayout runs only when AllowLayout is true, suspends drawing of a visible parent around the
 * work, and lays out again when ClientSize is narrower than Width.
 */
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
	internal sealed class OptionPanel : UserControl
	{
		#region valueProducer
		public int CalcIdealHeight(int width)
		{
			Ui.Test(" - CalcIdealHeight for width=" + width);
			var height = DoLayout(width);
			Ui.Test("   => " + height);
			return height;
		}
		#endregion

		public bool AllowLayout { get; set; }

		protected override void OnLayout(LayoutEventArgs e)
		{	
			if (AllowLayout == false)
			{
				Ui.Test(" - Skip Layout panel");
				return;
			}
			
			// Drawing is suspended only when the parent is visible, and the same flag decides
			// whether it is resumed at the end.
			var suspendParent = Parent != null && Parent.Visible;
			if (suspendParent)
			{
				Ui.Test((Ui.IgnoreSuspendDrawing ? "->-" : ">>>") + "SuspendDrawing (panel= " + Width + " x " + Height + ")");
				Ui.SuspendDrawing(Parent);
			}
			else
			{
				Ui.Test(" > SuspendDrawing");
			}
			var ih = DoLayout(Width);
			
			if (ih > Height)
			{
				// (can 't) resize parent with child layout
				Ui.Test("%%%Height too small (" + ih + " > " + Height + ")");
			}
			else
			{
				Ui.Test("%%%Height ok (" + ih + " <= " + Height + ")");
			}
			
			// Needed when layout is called from OnResize (PDN3:OptionsDialog)
			base.OnLayout(e);
			
			// Needed when intial layout has wrong width (using PerformLayout from OnLayout)
			var cs = ClientSize;
			// A narrower client area than the control's width triggers a second pass, using
			// ClientSize.Width minus Ui.rightMargin.
			if (cs.Width < Width)
			{
				Ui.Test(" - Second layout needed (" + ClientSize.Width + " < " + Width + ", h=" + Height + ")");
				DoLayout(ClientSize.Width - Ui.rightMargin);
				base.OnLayout(e);
			}
			
			if (suspendParent)
			{
				Ui.Test((Ui.IgnoreSuspendDrawing ? "-<-" : "<<<") + "ResumeDrawing (panel= " + Width + " x " + Height + ")");
				Ui.ResumeDrawing(Parent);
			}
			else
			{
				Ui.Test(" > ResumeDrawing");
			}
		}

		private int DoLayout(int childWidth)
		{
			// Starting at AutoScrollPosition.Y, which is negative when scrolled, keeps the
			// children aligned with the scroll offset.
			var y = AutoScrollPosition.Y;

			var vMargin = Ui.vOptionMargin;
			var first = true;

			foreach (OptionControl opc in Controls)
			{
				// Example with no scroll, a margin of 5 and heights 20 and 30: the first child
				// sits at 0, the second at 25, and 55 is returned.
				y += first || opc.SuppressTopMargin ? 0 : vMargin;
				opc.Bounds = new Rectangle(0, y, childWidth, opc.Height);
				y = opc.Bottom;
				first = false;
			}
			return y;
		}

		public void Reset()
		{
			// Every child must be an OptionControl, or the cast throws InvalidCastException.
			foreach (Control c in Controls)
			{
				((OptionControl)c).Reset();
			}
		}

		public OptionPanel() : base()
		{
			DoubleBuffered = true;
			AutoScroll = true;
			AutoSize = false;
		}
	}
}
