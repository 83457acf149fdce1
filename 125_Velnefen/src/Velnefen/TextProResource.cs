using System.Drawing;

namespace Velnefen
{
	/// <summary>
	/// Images of the effect, embedded under Velnefen.Resources.
	/// </summary>
	public static class TextProResource
	{
		public static Bitmap TextToolIcon
		{
			get { return MyImage.FromResource("Velnefen.Resources.TextToolIcon.png"); }
		}
	}
}
