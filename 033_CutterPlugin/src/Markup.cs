/*
 * Divides a width-by-height image into rectangular pieces. User-drawn rectangles stay as drawn,
 * and the rest of the area is tiled automatically into rectangles that fill the gaps. Each edit
 * that changes the user pieces then calls Generate, which rebuilds the edge lists, the row and
 * column sizes, the cell ownership table and the whole piece list from scratch. Selection lives on
 * the rebuilt pieces but is mirrored onto the user pieces, because Generate recreates the
 * selection only from the user pieces' Selected flags. The last selected user piece also gets
 * eight resize handle rectangles.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Drawing;

namespace CutterPlugin
{
    public class Markup
    {
        /// <summary>
        /// User piece ids start just above this value because the counter is incremented before
        /// each use, while generated pieces get small sequential numbers. Generate compares cells
        /// against this value to tell a cell already claimed by a finished piece from one still
        /// owned by a user piece.
        /// </summary>
        const int ZeroUserPiece = 1000000000;
        private int _width;
        private int _height;

        /// <summary>
        /// Edge lists hold sorted, unique pixel coordinates including 0 and the image size. Rows
        /// and columns hold the pixel sizes between consecutive edges, and the cell table is
        /// indexed [column, row].
        /// </summary>
        private List<int> _verticals;
        public List<int> _horisontals;
        private List<int> _rows;
        private List<int> _columns;
        private int[,] _cellsOwners;

        private List<Piece> _pieces;

        /// <summary>
        /// Holds pieces from the current _pieces list. Generate replaces both this list and
        /// _lastSelected.
        /// </summary>
        private List<Piece> _selection;
        private Piece _lastSelected;
        private List<Rectangle> _resizeRectangles;

        /// <summary>
        /// The only piece data that survives regeneration; every other list is derived from it.
        /// </summary>
        private List<Piece> _userPieces;
        private int _userPiecesCounter;

        public int[] Verticals { get { return _verticals.ToArray(); } }
        public int[] Horisontals { get { return _horisontals.ToArray(); } }
        public int[] Rows { get { return _rows.ToArray(); } }
        public int MarkupHeight { get { return _rows.Count(); } }
        public int[] Columns { get { return _columns.ToArray(); } }
        public int MarkupWidth { get { return _columns.Count(); } }
        public Piece[] Pieces { get { return _pieces.ToArray(); } }
        public Piece[] Selection { get { return _selection.ToArray(); } }
        public Piece LastSelected { get { return _lastSelected; } }
        public Rectangle[] ResizeRectangles { get
            {
                // Callers get null rather than an empty array when there are no handles.
                if (_resizeRectangles == null || _resizeRectangles.Count == 0)
                    return null;

                return _resizeRectangles.ToArray(); 
            } }
        public Piece[] UserPieces { get { return _userPieces.ToArray(); } }

        public Markup(int width, int height)
        {
            _width = width;
            _height = height;

            _userPiecesCounter = ZeroUserPiece;
            _userPieces = new List<Piece>();

            _selection = new List<Piece>();
            _lastSelected = null;

            _resizeRectangles = new List<Rectangle>();

            // With no user pieces yet, Generate produces a single piece covering the whole image.
            Generate();
        }

        /// <summary>
        /// Replaces the selection with the first piece in _pieces order that meets rect; if nothing
        /// meets it, the selection is left unchanged.
        /// </summary>
        public void Select(Rectangle rect)
        {
            foreach (var p in _pieces)
            {
                // Rectangle.Intersect returns a zero-size rectangle, not Empty, when the
                // rectangles only touch. So a click point on a piece border still counts as a hit.
                if (Rectangle.Intersect(rect, p.ImageBounds) == Rectangle.Empty)
                    continue;

                ClearSelection();
                p.Selected = true;
                // Marks the matching user piece too, so the selection survives the next Generate.
                if (p.UserID != 0)
                    ModifyUserPieceSelection(p.UserID, true);
                _selection.Add(p);
                _lastSelected = p;
                GenerateResizeRectangles();
                return;
            }
        }

        /// <summary>
        /// Toggles selection: a hit on an already selected piece removes it; otherwise the first
        /// piece hit is added. Only one piece changes per call.
        /// </summary>
        public void ModifySelection(Rectangle rect)
        {
            for (int i = 0; i < _selection.Count; i++)
            {
                if (Rectangle.Intersect(rect, _selection[i].ImageBounds) == Rectangle.Empty)
                    continue;

                _selection[i].Selected = false;
                if (_selection[i].UserID != 0)
                    ModifyUserPieceSelection(_selection[i].UserID, false);
                if (_selection[i] == _lastSelected)
                    _lastSelected = null;
                _selection.RemoveAt(i);
                GenerateResizeRectangles();
                return;
            }

            foreach (var p in _pieces)
            {
                if (Rectangle.Intersect(rect, p.ImageBounds) == Rectangle.Empty)
                    continue;

                p.Selected = true;
                if (p.UserID != 0)
                    ModifyUserPieceSelection(p.UserID, true);
                _selection.Add(p);
                _lastSelected = p;
                GenerateResizeRectangles();
                return;
            }
        }

        private void ModifyUserPieceSelection(int id, bool selected)
        {
            foreach (var up in _userPieces)
            {
                if (up.UserID != id)
                    continue;

                up.Selected = selected;
                return;
            }
        }

        /// <summary>
        /// Clears both the generated pieces and their user counterparts, and drops the handles.
        /// </summary>
        private void ClearSelection()
        {
            foreach (Piece p in _selection)
                p.Selected = false;

            foreach (Piece p in _userPieces)
                p.Selected = false;

            _selection.Clear();
            _lastSelected = null;
            GenerateResizeRectangles();
        }

        /// <summary>
        /// Adds a user rectangle unless it has zero size or shares positive area with an existing
        /// user piece. Rectangles that only touch edges are allowed.
        /// </summary>
        public void AddUserPiece(Rectangle r)
        {
            if (r.Width == 0 || r.Height == 0)
                return;

            foreach (var p in _userPieces)
            {
                Rectangle intersection = Rectangle.Intersect(r, p.ImageBounds);
                if (intersection.Width != 0 && intersection.Height != 0)
                {
                    return;
                }
            }

            // Incrementing first keeps every user id strictly above ZeroUserPiece, which
            // Generate's greater-than test relies on.
            _userPiecesCounter++;
            ClearSelection();
            // The last argument is the one Generate fills from Selected. So after regeneration,
            // the new piece is in the selection and becomes the last selected, which gives it
            // resize handles.
            _userPieces.Add(new Piece(0, _userPiecesCounter, new Rectangle(0, 0, 0, 0), r, true));
            Generate();
        }

        /// <summary>
        /// Expects _lastSelected to be a user piece. It swaps that piece's bounds for rect unless
        /// rect has zero size or overlaps another user piece.
        /// </summary>
        public void ResizeUserPiece(Rectangle rect)
        {
            if (rect.Width == 0 || rect.Height == 0)
                return;

            int del = -1;

            for (var i = 0; i < _userPieces.Count; i++)
            {
                // The piece being resized is excluded from the overlap test, so it may overlap its
                // own old bounds.
                if (_userPieces[i].UserID == _lastSelected.UserID)
                {
                    del = i;
                    continue;
                }

                Rectangle intersection = Rectangle.Intersect(rect, _userPieces[i].ImageBounds);
                if (intersection.Width != 0 && intersection.Height != 0)
                {
                    return;
                }
            }

            _userPieces[del].ImageBounds = rect;
            Generate();
        }

        /// <summary>
        /// Same rules as ResizeUserPiece: rect replaces the last selected user piece's bounds
        /// unless it overlaps another user piece.
        /// </summary>
        public void MoveUserPiece(Rectangle rect)
        {
            if (rect.Width == 0 || rect.Height == 0)
                return;

            int del = -1;

            for (var i = 0; i < _userPieces.Count; i++)
            {
                if (_userPieces[i].UserID == _lastSelected.UserID)
                {
                    del = i;
                    continue;
                }

                Rectangle intersection = Rectangle.Intersect(rect, _userPieces[i].ImageBounds);
                if (intersection.Width != 0 && intersection.Height != 0)
                {
                    return;
                }
            }

            _userPieces[del].ImageBounds = rect;
            Generate();
        }

        /// <summary>
        /// Only user pieces can be deleted; generated pieces in the selection are skipped, since
        /// Generate would recreate them anyway.
        /// </summary>
        public void DeleteSelectedPieces()
        {
            bool isDeleted = false;

            foreach (var s in _selection)
            {
                if (s.UserID == 0)
                    continue;

                isDeleted = true;

                for (int j = 0; j < _userPieces.Count; j++)
                {
                    if (_userPieces[j].UserID != s.UserID)
                        continue;

                    _userPieces.RemoveAt(j);
                    break;
                }
            }

            // Regenerates only when something was removed, so a selection of generated pieces
            // alone stays as it is.
            if (isDeleted)
            {
                ClearSelection();
                Generate();
            }
        }

        /// <summary>
        /// Removes all user pieces and any selection. The id counter keeps counting, so later ids
        /// are never reused.
        /// </summary>
        public void Clear()
        {
            _userPieces.Clear();
            _selection.Clear();
            _lastSelected = null;
            _resizeRectangles.Clear();
            Generate();
        }

        /// <summary>
        /// Handles exist only for a user piece. They form eight rectangles in the order top-left,
        /// top, top-right, right, bottom-right, bottom, bottom-left, left. Each is 6 pixels thick
        /// and centred on the edge, with the strips inset 4 pixels from the corners. Example:
        /// bounds (10, 20, 50, 40) give a top-left square (7, 17, 6, 6) and a top strip (14, 17,
        /// 42, 6).
        /// </summary>
        private void GenerateResizeRectangles()
        {
            _resizeRectangles.Clear();

            if (_lastSelected == null || _lastSelected.UserID == 0)
                return;

            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.X - 3, _lastSelected.ImageBounds.Y - 3, 6, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.X + 4, _lastSelected.ImageBounds.Y - 3, _lastSelected.ImageBounds.Width - 8, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.Right - 3, _lastSelected.ImageBounds.Y - 3, 6, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.Right - 3, _lastSelected.ImageBounds.Y + 4, 6, _lastSelected.ImageBounds.Height - 8));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.Right - 3, _lastSelected.ImageBounds.Bottom - 3, 6, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.X + 4, _lastSelected.ImageBounds.Bottom - 3, _lastSelected.ImageBounds.Width - 8, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.X - 3, _lastSelected.ImageBounds.Bottom - 3, 6, 6));
            _resizeRectangles.Add(new Rectangle(_lastSelected.ImageBounds.X - 3, _lastSelected.ImageBounds.Y + 4, 6, _lastSelected.ImageBounds.Height - 8));
        }

        /// <summary>
        /// Rebuilds the whole tiling from _userPieces. It first gathers all user piece edges into
        /// grid lines and then marks the cells each user piece covers. A row-major scan then turns
        /// every run of free cells into a generated piece and each user piece into a fresh copy,
        /// numbering them in scan order.
        /// </summary>
        private void Generate()
        {
            // Example: width 100 and one user piece from X 20 to 50 give edges {0, 20, 50, 100}
            // and columns {20, 30, 50}.
            var rawVerticals = new List<int>{0, _width};
            foreach (var up in _userPieces)
            {
                Extensions.AddSortedUnique(rawVerticals, up.ImageBounds.X);
                Extensions.AddSortedUnique(rawVerticals, up.ImageBounds.Right);
            }

            var columns = new List<int>();
            for (int i = 0; i < rawVerticals.Count - 1; i++)
            {
                columns.Add(rawVerticals[i + 1] - rawVerticals[i]);
            }

            // Finds the user piece's left edge index and counts the edges up to and including its
            // right edge. In the example above, this gives MarkupBounds.X = 1 and Width = 1.
            foreach (var p in _userPieces)
            {
                bool first = false;
                for (int i = 0; i < rawVerticals.Count; i++)
                {
                    if (rawVerticals[i] == p.ImageBounds.X)
                    {
                        p.MarkupBounds.X = i;
                        p.MarkupBounds.Width = 0;
                        first = true;
                        continue;
                    }
                    else
                    {
                        if (first)
                            p.MarkupBounds.Width += 1;
                    }

                    if (rawVerticals[i] == p.ImageBounds.Right)
                        break;
                }
            }

            // Same edge and span computation as for columns, using Y and Bottom.
            var rawHorisontals = new List<int>{0, _height};
            foreach (var up in _userPieces)
            {
                Extensions.AddSortedUnique(rawHorisontals, up.ImageBounds.Y);
                Extensions.AddSortedUnique(rawHorisontals, up.ImageBounds.Bottom);
            }

            var rows = new List<int>();
            for (int i = 0; i < rawHorisontals.Count - 1; i++)
            {
                rows.Add(rawHorisontals[i + 1] - rawHorisontals[i]);
            }
            foreach (var p in _userPieces)
            {
                bool first = false;
                for (int i = 0; i <= rawHorisontals.Count; i++)
                {
                    if (rawHorisontals[i] == p.ImageBounds.Y)
                    {
                        p.MarkupBounds.Y = i;
                        p.MarkupBounds.Height = 0;
                        first = true;
                        continue;
                    }

                    if (first)
                        p.MarkupBounds.Height += 1;

                    if (rawHorisontals[i] == p.ImageBounds.Bottom)
                        break;
                }
            }

            // A zero cell is free. A cell above ZeroUserPiece belongs to a user piece not yet
            // emitted, and any other value is a piece already emitted.
            int[,] cellOwners = new int[columns.Count, rows.Count];

            foreach (var p in _userPieces)
            {
                for (int j = p.MarkupBounds.X; j < p.MarkupBounds.Right; j++)
                    for (int k = p.MarkupBounds.Y; k < p.MarkupBounds.Bottom; k++)
                        cellOwners[j, k] = p.UserID;
            }

            var pieces = new List<Piece>();
            var selection = new List<Piece>();
            Piece lastSelected = null;

            // Example on a 3x3 grid with a user piece in the centre cell: (0,0) grows right to
            // width 3 and stops at height 1 (piece 1). Then (0,1) and (2,1) each grow to 1x2
            // (pieces 2 and 4), the user piece becomes piece 3, and (1,2) is left as a 1x1 piece
            // 5.
            for (int j = 0; j < cellOwners.Height(); j++)
            {
                for (int i = 0; i < cellOwners.Width(); i++)
                {
                    if (cellOwners[i, j] == 0)
                    {
                        Piece p = new Piece(pieces.Count + 1, 0, new Rectangle(0, 0, 0, 0), new Rectangle(0, 0, 0, 0), false);

                        p.MarkupBounds.X = i; 
                        p.MarkupBounds.Y = j;
                        p.MarkupBounds.Width = 1;
                        // Prefix sums turn grid indices into pixels: with columns {20, 30, 50}, i
                        // = 2 gives X = 50.
                        p.ImageBounds.X = columns.Sum(i);
                        p.ImageBounds.Y = rows.Sum(j);
                        
                        // Grows the piece right across contiguous free cells in this row.
                        int l = i + 1;

                        while (l < cellOwners.Width() && cellOwners[l, j] == 0)
                        {
                            l += 1;
                            p.MarkupBounds.Width += 1;
                        }

                        p.ImageBounds.Width = columns.Sum(p.MarkupBounds.Width, i);

                        p.MarkupBounds.Height = 1;
                        // Then grows it down one whole row at a time, and only while every cell
                        // under its width is still free.
                        bool ok = true;
                        l = j + 1;
                        while (l < cellOwners.Height() && ok)
                        {
                            for (int k = i; k < p.MarkupBounds.Right; k++)
                                ok = ok && cellOwners[k, l] == 0;
                            if (ok)
                            {
                                l += 1;
                                p.MarkupBounds.Height += 1;
                            }
                        }

                        p.ImageBounds.Height = rows.Sum(p.MarkupBounds.Height, j);

                        pieces.Add(p);

                        // Marks the covered cells with the new piece's number, which is below
                        // ZeroUserPiece, so the scan skips them later.
                        for (int k = p.MarkupBounds.Y; k < p.MarkupBounds.Bottom; k++)
                            for (int m = p.MarkupBounds.X; m < p.MarkupBounds.Right; m++)
                                cellOwners[m, k] = p.MarkupID;
                        continue;
                    }

                    if (cellOwners[i, j] < ZeroUserPiece)
                        continue;

                    // Reached only at a user piece's top-left cell, because the scan is row-major
                    // and the piece's cells are relabelled right after.
                    if (cellOwners[i, j] > ZeroUserPiece)
                    {
                        foreach (var up in _userPieces)
                        {
                            if (up.UserID != cellOwners[i, j])
                                continue;

                            Piece p = new Piece(pieces.Count + 1, up.UserID, up.MarkupBounds, up.ImageBounds, up.Selected);
                            if (up.Selected)
                            {
                                // Keeps the piece whose user id matches the previous last
                                // selection once it is found. Otherwise, each later selected piece
                                // takes its place.
                                if (lastSelected == null || _lastSelected == null || lastSelected.UserID != _lastSelected.UserID)
                                    lastSelected = p;
                                selection.Add(p);
                            }

                            pieces.Add(p);

                            for (int k = p.MarkupBounds.Y; k < p.MarkupBounds.Bottom; k++)
                                for (int m = p.MarkupBounds.X; m < p.MarkupBounds.Right; m++)
                                    cellOwners[m, k] = p.MarkupID;
                            break;
                        }
                    }

                }
            }
            // The new lists replace the old ones only after the whole rebuild, so the previous
            // _lastSelected is still readable above.
            _verticals = rawVerticals;
            _horisontals = rawHorisontals;
            _rows = rows;
            _columns = columns;
            _cellsOwners = cellOwners;
            _pieces = pieces;
            _selection = selection;
            _lastSelected = lastSelected;

            GenerateResizeRectangles();
        }
    }
}
