using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// The picture box that Util.FitPicture places and sizes inside a panel.
	/// </summary>
	public class PreviewPicture : PictureBox
	{
	}
}
