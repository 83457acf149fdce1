namespace CutterPlugin
{
	/// <summary>
	/// The dialog's tools: cutting new pieces, or selecting, moving and resizing them.
	/// </summary>
	public enum Tools
	{
		Slice,
		Select
	}

	/// <summary>
	/// What the mouse is doing with the current tool; each resize names the edge or corner held.
	/// </summary>
	public enum Actions
	{
		None,
		Slice,
		NResize,
		SResize,
		EResize,
		WResize,
		NWResize,
		NEResize,
		SEResize,
		SWResize,
		PrepareMove,
		Move
	}
}
