using System.Drawing;
using System.Windows.Forms;

namespace AdobeColorPicker
{
	/// <summary>
	/// The colour picker of the dialogs: it opens the full colour dialog on PrimaryColor and keeps
	/// the colour chosen with OK.
	/// </summary>
	public class frmColorPicker
	{
		public Color PrimaryColor;
		public int Language;

		public frmColorPicker(Color color)
		{
			PrimaryColor = color;
		}

		public DialogResult ShowDialog()
		{
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.FullOpen = true;
				dialog.Color = PrimaryColor;
				DialogResult result = dialog.ShowDialog();
				if (result == DialogResult.OK)
					PrimaryColor = dialog.Color;
				return result;
			}
		}
	}
}
