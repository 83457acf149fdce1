using System.Windows.Forms;

namespace CutterPlugin
{
	/// <summary>
	/// Encapsulates cursors to prevent loading the same resourses.
	/// </summary>
	public static class PluginCursors
	{
		/// <summary>
		/// Select cursor for specific action.
		/// </summary>
		/// <param name="index">The requested action.</param>
		/// <returns></returns>
		public static Cursor Select(Actions index)
		{
			// Every call builds a new Cursor from the resource handle; opposite resize directions
			// share one cursor.
			switch (index)
			{
				case Actions.Slice:
					return new Cursor(Properties.Resources.CursorCutter.Handle);
				case Actions.NResize:
				case Actions.SResize:
					return new Cursor(Properties.Resources.CursorSizeNS.Handle);
				case Actions.NEResize:
				case Actions.SWResize:
					return new Cursor(Properties.Resources.CursorSizeNESW.Handle);
				case Actions.SEResize:
				case Actions.NWResize:
					return new Cursor(Properties.Resources.CursorSizeNWSE.Handle);
				case Actions.EResize:
				case Actions.WResize:
					return new Cursor(Properties.Resources.CursorSizeWE.Handle);
				case Actions.Move:
					return new Cursor(Properties.Resources.CursorMove.Handle);
				// Any action without its own cursor falls back to the arrow.
				default:
					return new Cursor(Properties.Resources.CursorArrow.Handle);
			}
		}
	}
}
