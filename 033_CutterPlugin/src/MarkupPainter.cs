using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CutterPlugin
{
	/// <summary>
	/// Handed each new picture of the image with its markup drawn on it.
	/// </summary>
	public delegate void RenderEventHandler(Bitmap newSource);

	/// <summary>
	/// Holds the markup of the image and what the mouse is doing with it (slicing, moving,
	/// resizing), draws both over the image when the paint timer ticks, and saves the slices
	/// and the markup.
	/// </summary>
	public class MarkupPainter
	{
		private readonly Bitmap _source;
		private readonly LanguageSelector _languageSelector;
		private readonly Markup _markup;
		private readonly MovingRectangle _movingRectangle;
		private readonly Rectangle _border;

		private bool _changed;
		private bool _closed;
		private Bitmap _rendered;
		private string _markupFileName;

		private bool _slicing;
		private Point _sliceStart;
		private Point _sliceEnd;

		private bool _resizing;
		private Actions _resizeAction;
		private Rectangle _resizeSource;
		private Point _resizeStart;
		private Point _resizeEnd;

		private bool _moving;

		/// <summary>
		/// Raised from StartRender with the new picture; the previous one is disposed after it.
		/// </summary>
		public event RenderEventHandler OnRender;

		public MarkupPainter(Bitmap source, LanguageSelector languageSelector)
		{
			_source = source;
			_languageSelector = languageSelector;
			_border = new Rectangle(0, 0, source.Width, source.Height);
			_markup = new Markup(source.Width, source.Height);
			_movingRectangle = new MovingRectangle();
			_changed = true;
		}

		/// <summary>
		/// The handles of the last selected user piece (NW, N, NE, E, SE, S, SW, W), or null.
		/// </summary>
		public Rectangle[] ResizeRectangles { get { return _markup.ResizeRectangles; } }

		/// <summary>
		/// The image bounds of the last selected piece, or Rectangle.Empty.
		/// </summary>
		public Rectangle LastSelected { get { return _markup.LastSelected == null ? Rectangle.Empty : _markup.LastSelected.ImageBounds; } }

		private bool UserPieceSelected { get { return _markup.LastSelected != null && _markup.LastSelected.UserID != 0; } }

		#region Selection

		public void SelectPiece(Rectangle rect)
		{
			_markup.Select(rect);
			_changed = true;
		}

		public void ModifySelection(Rectangle rect)
		{
			_markup.ModifySelection(rect);
			_changed = true;
		}

		public void DeleteSelectedPieces()
		{
			_markup.DeleteSelectedPieces();
			_changed = true;
		}

		#endregion

		#region Slice

		public void StartSlice(Point location)
		{
			_slicing = true;
			_sliceStart = location;
			_sliceEnd = location;
			_changed = true;
		}

		public void ModifySlice(Point location)
		{
			_sliceEnd = location;
			_changed = true;
		}

		/// <summary>
		/// The rectangle between the start and end points, inside the image.
		/// </summary>
		public Rectangle EndSlice(Point location)
		{
			_sliceEnd = location;
			_slicing = false;
			_changed = true;
			return Rectangle.Intersect(Normalize(_sliceStart, _sliceEnd), _border);
		}

		public void AddUserPiece(Rectangle rect)
		{
			_markup.AddUserPiece(rect);
			_changed = true;
		}

		#endregion

		#region Resize

		public void StartResize(Point location, Actions action)
		{
			_resizing = UserPieceSelected;
			_resizeAction = action;
			_resizeSource = LastSelected;
			_resizeStart = location;
			_resizeEnd = location;
			_changed = true;
		}

		public void ModifyResize(Point location)
		{
			_resizeEnd = location;
			_changed = true;
		}

		public Rectangle EndResize(Point location)
		{
			_resizeEnd = location;
			Rectangle resized = _resizing ? Resized() : Rectangle.Empty;
			_resizing = false;
			_changed = true;
			return resized;
		}

		public void ResizeUserPiece(Rectangle rect)
		{
			if (!UserPieceSelected) return;
			_markup.ResizeUserPiece(rect);
			_changed = true;
		}

		/// <summary>
		/// The source rectangle with the held edges moved by the mouse's offset, e.g. NWResize
		/// moves the top and left edges; edges dragged across each other swap.
		/// </summary>
		private Rectangle Resized()
		{
			int dx = _resizeEnd.X - _resizeStart.X;
			int dy = _resizeEnd.Y - _resizeStart.Y;
			int left = _resizeSource.Left, top = _resizeSource.Top, right = _resizeSource.Right, bottom = _resizeSource.Bottom;

			if (_resizeAction == Actions.NResize || _resizeAction == Actions.NWResize || _resizeAction == Actions.NEResize) top += dy;
			if (_resizeAction == Actions.SResize || _resizeAction == Actions.SWResize || _resizeAction == Actions.SEResize) bottom += dy;
			if (_resizeAction == Actions.WResize || _resizeAction == Actions.NWResize || _resizeAction == Actions.SWResize) left += dx;
			if (_resizeAction == Actions.EResize || _resizeAction == Actions.NEResize || _resizeAction == Actions.SEResize) right += dx;

			return Rectangle.Intersect(Normalize(new Point(left, top), new Point(right, bottom)), _border);
		}

		#endregion

		#region Move

		public void StartMove(Point location)
		{
			_moving = UserPieceSelected;
			if (_moving) _movingRectangle.StartMove(location, LastSelected, _border, _markup.Verticals, _markup.Horisontals);
			_changed = true;
		}

		public void ModifyMove(Point location)
		{
			if (_moving) _movingRectangle.ModifyMove(location);
			_changed = true;
		}

		/// <summary>
		/// The moved (and snapped) rectangle; empty when nothing moved.
		/// </summary>
		public Rectangle EndMove(Point location)
		{
			Rectangle moved = Rectangle.Empty;
			if (_moving)
			{
				_movingRectangle.ModifyMove(location);
				moved = _movingRectangle.Move;
				_movingRectangle.ResetMove();
			}
			_moving = false;
			_changed = true;
			return moved;
		}

		public void MoveUserPiece(Rectangle rect)
		{
			if (!UserPieceSelected) return;
			_markup.MoveUserPiece(rect);
			_changed = true;
		}

		#endregion

		#region Render

		/// <summary>
		/// Paint timer tick: draws a new picture when something changed since the last one.
		/// </summary>
		public void StartRender(object sender, EventArgs e)
		{
			if (_closed || !_changed) return;
			_changed = false;

			Bitmap picture = new Bitmap(_source.Width, _source.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(picture))
			using (Brush selectedBrush = new SolidBrush(Color.FromArgb(64, 0, 120, 255)))
			using (Pen fillerPen = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
			using (Pen userPen = new Pen(Color.Red))
			using (Pen actionPen = new Pen(Color.Blue) { DashStyle = DashStyle.Dash })
			{
				g.DrawImage(_source, _border, _border, GraphicsUnit.Pixel);

				foreach (Piece p in _markup.Pieces)
				{
					if (p.Selected) g.FillRectangle(selectedBrush, p.ImageBounds);
					g.DrawRectangle(p.UserID == 0 ? fillerPen : userPen, p.ImageBounds.X, p.ImageBounds.Y, p.ImageBounds.Width - 1, p.ImageBounds.Height - 1);
				}

				if (ResizeRectangles != null)
				{
					foreach (Rectangle r in ResizeRectangles)
					{
						Rectangle handle = new Rectangle(r.X + r.Width / 2 - 3, r.Y + r.Height / 2 - 3, 6, 6);
						g.FillRectangle(Brushes.White, handle);
						g.DrawRectangle(Pens.Black, handle);
					}
				}

				Rectangle action = Rectangle.Empty;
				if (_slicing) action = Rectangle.Intersect(Normalize(_sliceStart, _sliceEnd), _border);
				if (_resizing) action = Resized();
				if (_moving) action = _movingRectangle.Move;
				if (action.Width > 0 && action.Height > 0)
					g.DrawRectangle(actionPen, action.X, action.Y, action.Width - 1, action.Height - 1);
			}

			Bitmap previous = _rendered;
			_rendered = picture;
			if (OnRender != null) OnRender(picture);
			if (previous != null) previous.Dispose();
		}

		#endregion

		#region Files

		/// <summary>
		/// Asks for the web page's file name, then saves the slices and the page.
		/// </summary>
		public void SaveResult()
		{
			using (SaveFileDialog dialog = new SaveFileDialog { Title = _languageSelector[0], Filter = _languageSelector[1], DefaultExt = "html", AddExtension = true })
			{
				if (dialog.ShowDialog() != DialogResult.OK) return;
				SaveResult(dialog.FileName);
			}
		}

		/// <summary>
		/// Saves every piece as name_ID.png beside the page and a page whose table puts them back
		/// together: one row per markup row, each piece spanning its columns and rows.
		/// </summary>
		public void SaveResult(string fileName)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			string name = Path.GetFileNameWithoutExtension(fileName);
			Piece[] pieces = _markup.Pieces;
			int[] rows = _markup.Rows;

			StringBuilder html = new StringBuilder();
			html.AppendLine("<html>");
			html.AppendLine("<head><title>" + name + "</title></head>");
			html.AppendLine("<body>");
			html.AppendLine(string.Format("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"{0}\" height=\"{1}\">", _source.Width, _source.Height));
			for (int j = 0; j < _markup.MarkupHeight; j++)
			{
				html.AppendLine(string.Format("<tr height=\"{0}\">", rows[j]));
				foreach (Piece p in pieces.Where(p => p.MarkupBounds.Y == j).OrderBy(p => p.MarkupBounds.X))
				{
					string image = name + "_" + p.MarkupID + ".png";
					using (Bitmap slice = _source.Clone(p.ImageBounds, PixelFormat.Format32bppArgb))
						slice.Save(Path.Combine(folder, image), ImageFormat.Png);

					html.AppendLine(string.Format("<td colspan=\"{0}\" rowspan=\"{1}\"><img src=\"{2}\" width=\"{3}\" height=\"{4}\" border=\"0\" alt=\"\"></td>",
						p.MarkupBounds.Width, p.MarkupBounds.Height, image, p.ImageBounds.Width, p.ImageBounds.Height));
				}
				html.AppendLine("</tr>");
			}
			html.AppendLine("</table>");
			html.AppendLine("</body>");
			html.AppendLine("</html>");
			File.WriteAllText(fileName, html.ToString());
		}

		/// <summary>
		/// Saves the markup to its file; asks for the file the first time or when saveAs is set.
		/// </summary>
		public void SaveMarkup(bool saveAs)
		{
			if (saveAs || _markupFileName == null)
			{
				using (SaveFileDialog dialog = new SaveFileDialog { Title = _languageSelector[2], Filter = _languageSelector[4], DefaultExt = "xml", AddExtension = true })
				{
					if (dialog.ShowDialog() != DialogResult.OK) return;
					_markupFileName = dialog.FileName;
				}
			}
			SaveMarkup(_markupFileName);
		}

		public void SaveMarkup(string fileName)
		{
			MarkupSave save = new MarkupSave
			{
				Width = _source.Width,
				Height = _source.Height,
				Verticals = _markup.Verticals,
				Horisontals = _markup.Horisontals,
				UserPieces = _markup.UserPieces.Select(p => p.ImageBounds).ToArray()
			};
			using (FileStream stream = File.Create(fileName))
				new XmlSerializer(typeof(MarkupSave)).Serialize(stream, save);
			_markupFileName = fileName;
		}

		/// <summary>
		/// Asks for a markup file and loads it; a markup for another image size is refused.
		/// </summary>
		public void LoadMarkup()
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Title = _languageSelector[3], Filter = _languageSelector[4] })
			{
				if (dialog.ShowDialog() != DialogResult.OK) return;
				if (!LoadMarkup(dialog.FileName))
					MessageBox.Show(_languageSelector[13], _languageSelector[5], MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Replaces the user pieces with the file's; false (and nothing changed) when the file's
		/// image size differs from this image's.
		/// </summary>
		public bool LoadMarkup(string fileName)
		{
			MarkupSave save;
			using (FileStream stream = File.OpenRead(fileName))
				save = (MarkupSave)new XmlSerializer(typeof(MarkupSave)).Deserialize(stream);

			if (save.Width != _source.Width || save.Height != _source.Height)
				return false;

			_markup.Clear();
			foreach (Rectangle r in save.UserPieces)
				_markup.AddUserPiece(r);
			_markupFileName = fileName;
			_changed = true;
			return true;
		}

		#endregion

		/// <summary>
		/// The dialog is closing: no more pictures are drawn.
		/// </summary>
		public void FormClose()
		{
			_closed = true;
			_source.Dispose();
		}

		private static Rectangle Normalize(Point a, Point b)
		{
			return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
		}
	}
}
