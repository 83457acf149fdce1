using System.Drawing;

namespace CutterPlugin
{
	/// <summary>
	/// One piece of the markup: its place in the grid (MarkupBounds: column and row index, and
	/// the number of columns and rows it spans) and in the image (ImageBounds, in pixels).
	/// UserID is 0 for a filler piece. The bounds are fields so the markup can set their parts.
	/// </summary>
	public class Piece
	{
		public Rectangle MarkupBounds;
		public Rectangle ImageBounds;

		public int MarkupID { get; private set; }
		public int UserID { get; private set; }
		public bool Selected { get; set; }

		public Piece(int markupId, int userId, Rectangle markupBounds, Rectangle imageBounds, bool selected)
		{
			MarkupID = markupId;
			UserID = userId;
			MarkupBounds = markupBounds;
			ImageBounds = imageBounds;
			Selected = selected;
		}
	}
}
