using System;
using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Slider of the dialogs. A value outside Minimum..Maximum is clamped, not refused, and
	/// Multiplier is the step of a page (PageUp/PageDown or a click beside the thumb).
	/// SliderMouseUp tells when the mouse lets the slider go.
	/// </summary>
	public class MyTrackbar : TrackBar
	{
		public event EventHandler SliderMouseUp;

		public MyTrackbar()
		{
			AutoSize = false;
			TickStyle = TickStyle.None;
		}

		public new int Value
		{
			get { return base.Value; }
			set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Util.RaiseEvent(this, SliderMouseUp);
		}

		public int Multiplier
		{
			get { return LargeChange; }
			set { LargeChange = value; }
		}
	}
}
