namespace CutterPlugin
{
	/// <summary>
	/// You can't save ordinal arrays in XmlSerializer, so have to create standalone class for this.
	/// </summary>
	public class MarkupSave
	{
		public int Width;
		public int Height;
		public int[] Verticals;
		public int[] Horisontals;

		public System.Drawing.Rectangle[] UserPieces;

		/// <summary>
		/// Starts with zero size and empty arrays, so a fresh instance serializes with no null
		/// arrays.
		/// </summary>
		public MarkupSave()
		{
			Width = 0;
			Height = 0;
			Verticals = new int[0];
			Horisontals = new int[0];
			UserPieces = new System.Drawing.Rectangle[0];
		}
	}
}
