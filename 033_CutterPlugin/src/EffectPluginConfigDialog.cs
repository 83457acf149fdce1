/*
 * Drives an interactive Paint.NET effect dialog in which the user draws, selects, resizes, moves
 * and deletes rectangular pieces over the source image, while a MarkupPainter holds those pieces
 * and renders them. Mouse events from the background panel, the black-framed border panel and the
 * picture box are turned into picture coordinates, clamped, stored in one shared 1x1 hit rectangle
 * and then passed to a small state machine keyed by the current tool and the current action. Moves
 * with no button pressed pick the action by hit-testing the resize handles and the last selection;
 * a press starts a slice, resize or move on the painter, a pressed move updates it, and a release
 * finishes it and hands the result back to the painter. The painter pushes new bitmaps back
 * through its OnRender event, paced by a dispatcher timer. Init, run on Load, must create the
 * picture, the painter and then the timer in that order, and FormClose stops the timer before
 * calling the painter's FormClose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using System.ComponentModel;

namespace CutterPlugin
{
    public partial class EffectPluginConfigDialog
        : EffectConfigDialog
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in CreateImage with the size of the source surface; its Width and Height are the
        /// clamping bounds for every pointer coordinate.
        /// </summary>
        private PictureBox _picture;
        /// <summary>
        /// Two pixels wider and taller than the picture, which sits at (1,1) inside it, so its
        /// black background shows as a one-pixel frame.
        /// </summary>
        private Panel _borderPanel;
        /// <summary>
        /// Set to the designer's imagePanel, the scrollable grey area that holds the border panel.
        /// </summary>
        private Panel _backgroundPanel;
        private MarkupPainter _markupPainter;
        private DispatcherTimer _paintTimer;
        /// <summary>
        /// Together with _currentAction this selects the branch in each mouse handler; Init starts
        /// in Slice.
        /// </summary>
        private Tools _currentTool;
        /// <summary>
        /// None means idle; PrepareMove means the pointer is over the last selection but no drag
        /// has moved yet; the eight resize values name the handle in use.
        /// </summary>
        private Actions _currentAction;
        /// <summary>
        /// Always 1x1 after Init, so Rectangle.Intersect against a handle or selection acts as a
        /// point hit test; only its Location is updated on each event.
        /// </summary>
        private Rectangle _actionRectangle;
        /// <summary>
        /// True while Ctrl is held anywhere in the dialog; a click then changes the selection
        /// instead of replacing it.
        /// </summary>
        private bool _controlActive;
        private LanguageSelector _languageSelector;

        /// <summary>
        /// The language string only feeds the LanguageSelector, whose entries later provide the
        /// title and tooltips.
        /// </summary>
        public EffectPluginConfigDialog(string language)
        {
            InitializeComponent();
            _languageSelector = new LanguageSelector(language);
        }

        #region UI Handlers

        private void sliceButton_Click(object sender, EventArgs e)
        {
            ToolSelect(Tools.Slice);
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            ToolSelect(Tools.Select);
        }

        /// <summary>
        /// Switching tool always drops any action in progress back to None and sets the matching
        /// cursor on the picture only; SetCursor later spreads it to the panels.
        /// </summary>
        private void ToolSelect(Tools tool)
        {
            switch (tool)
            {
                case Tools.Slice:
                    _currentTool = Tools.Slice;
                    _currentAction = Actions.None;
                    _picture.Cursor = PluginCursors.Select(Actions.Slice);
                    break;
                case Tools.Select:
                    _currentTool = Tools.Select;
                    _currentAction = Actions.None;
                    _picture.Cursor = PluginCursors.Select(Actions.None);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Mouse Events

        /// <summary>
        /// Only the Select tool acts on a click, and only when no resize or move is under way; with
        /// Ctrl held the clicked piece is passed to ModifySelection, otherwise SelectPiece.
        /// </summary>
        private void MouseClickAction()
        {
            switch (_currentAction)
            {
                case Actions.None:
                    switch (_currentTool)
                    {
                        case Tools.Slice:
                            break;
                        case Tools.Select:
                            if (_controlActive) _markupPainter.ModifySelection(_actionRectangle);
                            else _markupPainter.SelectPiece(_actionRectangle);
                            break;
                        default:
                            break;
                    }
                    break;
                case Actions.Slice:
                    break;
                case Actions.NResize:
                    break;
                case Actions.SResize:
                    break;
                case Actions.EResize:
                    break;
                case Actions.WResize:
                    break;
                case Actions.NWResize:
                    break;
                case Actions.SEResize:
                    break;
                case Actions.NEResize:
                    break;
                case Actions.SWResize:
                    break;
                default:
                    break;
            }
            
            SetCursor();
        }

        /// <summary>
        /// A press either begins a slice (Slice tool, idle) or, with the Select tool, starts the
        /// resize or move that the last unpressed move chose; the current action is passed to
        /// StartResize so the painter knows which handle is dragged.
        /// </summary>
        private void MouseDownAction()
        {
            switch (_currentAction)
            {
                case Actions.None:
                    switch (_currentTool)
                    {
                        case Tools.Slice:
                            _currentAction = Actions.Slice;
                            _markupPainter.StartSlice(_actionRectangle.Location);
                            break;
                        case Tools.Select:
                            break;
                        default:
                            break;
                    }
                    break;
                case Actions.Slice:
                    break;
                case Actions.NResize:
                case Actions.NEResize:
                case Actions.EResize:
                case Actions.SEResize:
                case Actions.SResize:
                case Actions.SWResize:
                case Actions.WResize:
                case Actions.NWResize:
                    if (_currentTool == Tools.Select) _markupPainter.StartResize(_actionRectangle.Location, _currentAction);
                    break;
                // The action stays PrepareMove here; MouseMovePressed turns it into Move on the
                // first drag step, so a press and release without movement does not move the
                // piece.
                case Actions.PrepareMove:
                    if (_currentTool == Tools.Select) _markupPainter.StartMove(_actionRectangle.Location);
                    break;
                case Actions.Move:
                    break;
                default:
                    break;
            }
            
            SetCursor();
        }

        /// <summary>
        /// Chooses the pending action from where the pointer is while no button is pressed, which
        /// later decides what a press will do.
        /// </summary>
        private void MouseMoveUnpressed()
        {
            switch (_currentAction)
            {
                // From idle or PrepareMove, the eight handles are tested in order 0 to 7, mapping
                // to NW, N, NE, E, SE, S, SW and W, and the first hit wins; if none is hit but the
                // pointer lies on LastSelected the action becomes PrepareMove, otherwise None.
                case Actions.None:
                case Actions.PrepareMove:
                    if (_currentTool == Tools.Select)
                    {
                        // No handles means nothing is selected, so the action is left as it is.
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[0]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.NWResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[1]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.NResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[2]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.NEResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[3]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.EResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[4]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.SEResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[5]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.SResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[6]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.SWResize;
                            break;
                        }
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[7]) != Rectangle.Empty)
                        {
                            _currentAction = Actions.WResize;
                            break;
                        }

                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.LastSelected) != Rectangle.Empty)
                        {
                            _currentAction = Actions.PrepareMove;
                            break;
                        }

                        _currentAction = Actions.None;
                    }
                    break;
                case Actions.Slice:
                    break;
                // Once on a handle, leaving it resets to None, but each neighbouring handle is
                // checked after that and the later check wins; for example, touching both W (7)
                // and N (1) leaves NResize. A full rescan only happens on the next move, from
                // None.
                case Actions.NWResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[0]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[7]) != Rectangle.Empty)
                            _currentAction = Actions.WResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[1]) != Rectangle.Empty)
                            _currentAction = Actions.NResize;
                    }
                    break;
                case Actions.NResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[1]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[0]) != Rectangle.Empty)
                            _currentAction = Actions.NWResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[2]) != Rectangle.Empty)
                            _currentAction = Actions.NEResize;
                    }
                    break;
                case Actions.NEResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[2]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[1]) != Rectangle.Empty)
                            _currentAction = Actions.NResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[3]) != Rectangle.Empty)
                            _currentAction = Actions.EResize;
                    }
                    break;
                case Actions.EResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[3]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[2]) != Rectangle.Empty)
                            _currentAction = Actions.NEResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[4]) != Rectangle.Empty)
                            _currentAction = Actions.SEResize;
                    }
                    break;
                case Actions.SEResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[4]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[3]) != Rectangle.Empty)
                            _currentAction = Actions.EResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[5]) != Rectangle.Empty)
                            _currentAction = Actions.SResize;
                    }
                    break;
                case Actions.SResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[5]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[4]) != Rectangle.Empty)
                            _currentAction = Actions.SEResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[6]) != Rectangle.Empty)
                            _currentAction = Actions.SWResize;
                    }
                    break;
                case Actions.SWResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[6]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[5]) != Rectangle.Empty)
                            _currentAction = Actions.SResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[7]) != Rectangle.Empty)
                            _currentAction = Actions.WResize;
                    }
                    break;
                case Actions.WResize:
                    if (_currentTool == Tools.Select)
                    {
                        if (_markupPainter.ResizeRectangles == null) break;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[7]) == Rectangle.Empty)
                            _currentAction = Actions.None;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[6]) != Rectangle.Empty)
                            _currentAction = Actions.SWResize;
                        if (Rectangle.Intersect(_actionRectangle, _markupPainter.ResizeRectangles[0]) != Rectangle.Empty)
                            _currentAction = Actions.NWResize;
                    }
                    break;
                case Actions.Move:
                    break;
                default:
                    break;
            }
            
            SetCursor();
        }

        /// <summary>
        /// Pressed moves feed the current pointer position to the painter for whichever drag is
        /// active; slice and resize updates are tied to their tool, while move updates are not.
        /// </summary>
        private void MouseMovePressed()
        {
            switch (_currentAction)
            {
                case Actions.None:
                    break;
                case Actions.Slice:
                    if (_currentTool == Tools.Slice) _markupPainter.ModifySlice(_actionRectangle.Location);
                    break;
                case Actions.NResize:
                case Actions.NEResize:
                case Actions.EResize:
                case Actions.SEResize:
                case Actions.SResize:
                case Actions.SWResize:
                case Actions.WResize:
                case Actions.NWResize:
                    if (_currentTool == Tools.Select) _markupPainter.ModifyResize(_actionRectangle.Location);
                    break;
                // The first drag step of a move both sends the position and switches to Move, so
                // later steps take the Move branch below.
                case Actions.PrepareMove:
                    _markupPainter.ModifyMove(_actionRectangle.Location);
                    _currentAction = Actions.Move;
                    break;
                case Actions.Move:
                    _markupPainter.ModifyMove(_actionRectangle.Location);
                    break;
                default:
                    break;
            }
            
            SetCursor();
        }

        /// <summary>
        /// A release finishes the active drag: the painter's End method returns the finished shape,
        /// which is passed straight to the matching Add, Resize or Move method, and the action
        /// returns to None.
        /// </summary>
        private void MouseUpAction()
        {
            switch (_currentAction)
            {
                case Actions.None:
                    break;
                case Actions.Slice:
                    if (_currentTool == Tools.Slice)
                    {
                        _currentAction = Actions.None;
                        _markupPainter.AddUserPiece(_markupPainter.EndSlice(_actionRectangle.Location));
                    }
                    break;
                case Actions.NResize:
                case Actions.NEResize:
                case Actions.EResize:
                case Actions.SEResize:
                case Actions.SResize:
                case Actions.SWResize:
                case Actions.WResize:
                case Actions.NWResize:
                    if (_currentTool == Tools.Select)
                    {
                        _currentAction = Actions.None;
                        _markupPainter.ResizeUserPiece(_markupPainter.EndResize(_actionRectangle.Location));
                    }
                    break;
                // Released without dragging, PrepareMove is left as is, so the pointer still
                // counts as being over the selection.
                case Actions.PrepareMove:
                    break;
                case Actions.Move:
                    _currentAction = Actions.None;
                    _markupPainter.MoveUserPiece(_markupPainter.EndMove(_actionRectangle.Location));
                    break;
                default:
                    break;
            }

            SetCursor();
        }

        /// <summary>
        /// All three surfaces get the same cursor so the feedback stays the same when a drag runs
        /// past the picture onto the frame or background.
        /// </summary>
        private void SetCursor()
        {
            // When idle the cursor follows the tool; during any action it follows the action.
            if(_currentAction == Actions.None)
                switch (_currentTool)
                {
                    case Tools.Select:
                        _picture.Cursor = PluginCursors.Select(Actions.None);
                        _borderPanel.Cursor = PluginCursors.Select(Actions.None);
                        _backgroundPanel.Cursor = PluginCursors.Select(Actions.None);
                        break;
                    case Tools.Slice:
                        _picture.Cursor = PluginCursors.Select(Actions.Slice);
                        _borderPanel.Cursor = PluginCursors.Select(Actions.Slice);
                        _backgroundPanel.Cursor = PluginCursors.Select(Actions.Slice);
                        break;
                    default:
                        break;
                }
            else
            {
                _picture.Cursor = PluginCursors.Select(_currentAction);
                _borderPanel.Cursor = PluginCursors.Select(_currentAction);
                _backgroundPanel.Cursor = PluginCursors.Select(_currentAction);
            }
        }

        /// <summary>
        /// Coordinates arrive relative to the background panel, so the border panel offset and the
        /// picture offset inside it are subtracted, then clamped to 0..Width and 0..Height
        /// inclusive. Example: e.X = 100, border Left = 79, picture Left = 1 gives x = 20.
        /// </summary>
        private void ImagePanelOnMouseDown(object sender, MouseEventArgs e)
        {
            int x = e.X - _borderPanel.Left - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _borderPanel.Top - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            // A new MouseEventArgs is built because its X and Y are read-only; button, clicks and
            // delta are passed through unchanged.
            PictureOnMouseDown(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void ImagePanelOnMouseMove(object sender, MouseEventArgs e)
        {
            int x = e.X - _borderPanel.Left - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _borderPanel.Top - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            PictureOnMouseMove(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void ImagePanelOnMouseUp(object sender, MouseEventArgs e)
        {
            int x = e.X - _borderPanel.Left - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _borderPanel.Top - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            PictureOnMouseUp(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void ImagePanelOnMouseClick(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Coordinates here are relative to the border panel, so only the picture's offset inside
        /// it is subtracted before clamping; a press on the one-pixel frame lands on the picture
        /// edge.
        /// </summary>
        private void BorderPanelOnMouseDown(object sender, MouseEventArgs e)
        {
            int x = e.X - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            PictureOnMouseDown(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void BorderPanelOnMouseMove(object sender, MouseEventArgs e)
        {
            int x = e.X - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            PictureOnMouseMove(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void BorderPanelOnMouseUp(object sender, MouseEventArgs e)
        {
            int x = e.X - _picture.Left;
            if (x < 0) x = 0;
            if (x > _picture.Width) x = _picture.Width;
            int y = e.Y - _picture.Top;
            if (y < 0) y = 0;
            if (y > _picture.Height) y = _picture.Height;

            PictureOnMouseUp(sender, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        private void BorderPanelOnMouseClick(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Only the left button drives the state machine; the location is stored first because
        /// every action method reads it from _actionRectangle.
        /// </summary>
        private void PictureOnMouseDown(object sender, MouseEventArgs e) // Can be only Left button
        {
            if (e.Button == MouseButtons.Left)
            {
                ModifyActionLocation(e.Location);
                MouseDownAction();
            }
        }

        /// <summary>
        /// A move with the left button continues a drag; a move with no button pressed updates the
        /// hover action. Moves with any other button are ignored.
        /// </summary>
        private void PictureOnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ModifyActionLocation(e.Location);
                MouseMovePressed();
            }
            if (e.Button == MouseButtons.None)
            {
                ModifyActionLocation(e.Location);
                MouseMoveUnpressed();
            }
        }

        private void PictureOnMouseUp(object sender, MouseEventArgs e) // Can be only Left button
        {
            if (e.Button == MouseButtons.Left)
            {
                ModifyActionLocation(e.Location);
                MouseUpAction();
            }
        }

        /// <summary>
        /// Clamps a second time so the picture's own events, which are not clamped by the panel
        /// handlers, also stay inside 0..Width and 0..Height.
        /// </summary>
        private void ModifyActionLocation(Point location)
        {
            _actionRectangle.Location = location;
            if (_actionRectangle.X < 0) _actionRectangle.X = 0;
            if (_actionRectangle.X > _picture.Width)	_actionRectangle.X = _picture.Width;
            if (_actionRectangle.Y < 0) _actionRectangle.Y = 0;
            if (_actionRectangle.Y > _picture.Height)	_actionRectangle.Y = _picture.Height;
        }

        /// <summary>
        /// WinForms raises MouseClick after MouseUp, so by now MouseUpAction has already returned a
        /// finished drag to None. Unlike the other handlers this one sets X and Y without clamping.
        /// </summary>
        private void PictureOnMouseСlick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _actionRectangle.X = e.X;
                _actionRectangle.Y = e.Y;
                MouseClickAction();
            }
        }

        #endregion

        #region Initialization

// ReSharper disable once RedundantOverriddenMember
        protected override void InitialInitToken()
        {
            // Supplies the effect token Paint.NET reads from the dialog.
            theEffectToken = new EffectPluginConfigToken();
        }
// ReSharper disable once RedundantOverriddenMember
        protected override void InitTokenFromDialog()
        {

        }

// ReSharper disable once RedundantOverriddenMember
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            
        }

        /// <summary>
        /// Everything that depends on EffectSourceSurface is built here rather than in the
        /// constructor.
        /// </summary>
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            Init();
        }

        private void EffectPluginConfigDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormClose();
        }

        /// <summary>
        /// Builds the framed picture: for a 300x200 surface the border panel is 302x202 with the
        /// picture at (1,1). All three layers get mouse handlers so a drag keeps working when the
        /// pointer leaves the picture.
        /// </summary>
        private void CreateImage()
        {
            Panel borderPanel = new Panel
                {
                    Width = this.EffectSourceSurface.Width + 2,
                    Height = this.EffectSourceSurface.Height + 2,
                    Location = new Point(0, 0),
                    Anchor = AnchorStyles.Top | AnchorStyles.Left,
                    BackColor = Color.Black,
                    ForeColor = Color.Black
                };

            PictureBox picture = new PictureBox
                {
                    Width = this.EffectSourceSurface.Width,
                    Height = this.EffectSourceSurface.Height,
                    Image = this.EffectSourceSurface.CreateAliasedBitmap(),
                    Location = new Point(1, 1),
                    Anchor = AnchorStyles.Top | AnchorStyles.Left,
                };

            picture.MouseDown += PictureOnMouseDown;
            picture.MouseMove += PictureOnMouseMove;
            picture.MouseUp += PictureOnMouseUp;
            picture.MouseClick += PictureOnMouseСlick;

            borderPanel.MouseDown += BorderPanelOnMouseDown;
            borderPanel.MouseMove += BorderPanelOnMouseMove;
            borderPanel.MouseUp += BorderPanelOnMouseUp;
            borderPanel.MouseClick += BorderPanelOnMouseClick;

            imagePanel.MouseDown += ImagePanelOnMouseDown;
            imagePanel.MouseMove += ImagePanelOnMouseMove;
            imagePanel.MouseUp += ImagePanelOnMouseUp;
            imagePanel.MouseClick += ImagePanelOnMouseClick;

            borderPanel.Controls.Add(picture);
            imagePanel.Controls.Add(borderPanel);

            _picture = picture;
            _borderPanel = borderPanel;
            _backgroundPanel = imagePanel;
        }

        private void CreateMarkupPainter()
        {
            // The painter gets its own aliased bitmap from the source surface, separate from the
            // one shown in the picture box, and its rendered output comes back through OnRender.
            _markupPainter = new MarkupPainter(this.EffectSourceSurface.CreateAliasedBitmap(), _languageSelector);
            _markupPainter.OnRender += MarkupPainter_Render;
        }

        private void CreatePaintTimer()
        {
            // TimeSpan ticks are 100 ns, so 200000 ticks is 20 ms between render ticks. Each Tick
            // calls the painter's StartRender directly, so the painter must exist before this
            // runs.
            _paintTimer = new DispatcherTimer(DispatcherPriority.Render) {Interval = new TimeSpan(200000)};
            _paintTimer.Tick += _markupPainter.StartRender;
            _paintTimer.Start();
        }

        /// <summary>
        /// Walks the whole control tree so KeyDown and KeyUp reach the global handlers whichever
        /// child has focus; Controls enumerates as object, hence the type test and casts.
        /// </summary>
        private void KeyActionsSetup(Control control) // Recursive search container
        {
            foreach (var cnt in control.Controls)
            {
                if (!(cnt is Control)) continue;
                
                ((Control)cnt).KeyDown += Global_KeyDown;
                ((Control)cnt).KeyUp += Global_KeyUp;

                if (((Control)cnt).Controls.Count > 0) KeyActionsSetup((Control)cnt);
            }
        }

        private void TooltipsCreation()
        {
            // Delays are in milliseconds: tips show after 1 s and stay for 10 s.
            var toolTipControl = new ToolTip
                {
                    AutoPopDelay = 10000,
                    AutomaticDelay = 1000,
                    ReshowDelay = 1000,
                    InitialDelay = 1000
                };

            // Each button's tooltip is read from the language selector by fixed index.
            toolTipControl.SetToolTip(cuttingButton, _languageSelector[6]);
            toolTipControl.SetToolTip(selectButton, _languageSelector[7]);
            toolTipControl.SetToolTip(saveResultButton, _languageSelector[8]);
            toolTipControl.SetToolTip(saveMarkupButton, _languageSelector[9]);
            toolTipControl.SetToolTip(saveMarkupAsButton, _languageSelector[10]);
            toolTipControl.SetToolTip(loadMarkupButton, _languageSelector[11]);
            toolTipControl.SetToolTip(infoButton, _languageSelector[12]);
        }

        private void Localisation()
        {
            Text = _languageSelector[5];
        }
        
        /// <summary>
        /// Order matters: the picture must exist before ToolSelect sets its cursor and before
        /// CenterImage, and the painter before the timer that calls it.
        /// </summary>
        private void Init()
        {
            _currentAction = Actions.None;

            CreateImage();
            CreateMarkupPainter();
            CreatePaintTimer();

            TooltipsCreation();

            Localisation();

            // The form itself is subscribed here because KeyActionsSetup only covers its children.
            KeyDown += Global_KeyDown;
            KeyUp += Global_KeyUp;
            KeyActionsSetup(this);
            
            CenterImage();
            
            ToolSelect(Tools.Slice);
            _currentAction = Actions.None;
            // Gives the hit rectangle its 1x1 size; off the picture at (-1,-1) until the first
            // mouse event moves it.
            _actionRectangle = new Rectangle(-1,-1,1,1);
        }

        /// <summary>
        /// Stopping the timer first means no further StartRender ticks reach the painter once its
        /// FormClose has run.
        /// </summary>
        private void FormClose()
        {
            _paintTimer.Stop();
            _paintTimer = null;
            _markupPainter.FormClose();
        }

        #endregion

        #region Misc methods

        /// <summary>
        /// Returns early until CreateImage has set all three controls, since SizeChanged can fire
        /// before Load.
        /// </summary>
        private void CenterImage()
        {
            if (_backgroundPanel == null) return;
            if (_borderPanel == null) return;
            if (_picture == null) return;

            // AutoScroll is turned off while the border panel is placed when the image fits, and
            // is always turned back on at the end.
            if(_backgroundPanel.Width > _borderPanel.Width || _backgroundPanel.Height <= _borderPanel.Height) _backgroundPanel.AutoScroll = false;

            // An image wider or taller than the visible area is pinned to the top-left and
            // scrolled; a smaller one is centred. Example: a 460x400 panel and a 302x202 border
            // give Left = 79 and Top = 99.
            if(_backgroundPanel.Width <= _borderPanel.Width) _borderPanel.Left = 0;
            else _borderPanel.Left = (_backgroundPanel.Width - _borderPanel.Width) / 2;

            if(_backgroundPanel.Height <= _borderPanel.Height) _borderPanel.Top = 0;
            else _borderPanel.Top = (_backgroundPanel.Height - _borderPanel.Height) / 2;

            _backgroundPanel.AutoScroll = true;
        }

        #endregion

        #region Event Handlers

        private void imagePanel_SizeChanged(object sender, EventArgs e)
        {
            CenterImage();
        }

        /// <summary>
        /// Receives each bitmap the painter renders and shows it in place of the previous image.
        /// </summary>
        private void MarkupPainter_Render(Bitmap newSource)
        {
            _picture.Image = newSource;
        }

        /// <summary>
        /// Delete removes the selected pieces only when Shift, Ctrl and Alt are all released, so
        /// Ctrl+Delete does nothing here.
        /// </summary>
        private void Global_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey) _controlActive = true;

            if (!e.Shift && !e.Control && !e.Alt)
            {
                if(e.KeyCode == Keys.Delete) _markupPainter.DeleteSelectedPieces();
            }
        }

        /// <summary>
        /// Clears the Ctrl flag set by Global_KeyDown, so a click after release replaces the
        /// selection again.
        /// </summary>
        private void Global_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)_controlActive = false;
        }

        private void saveResultButton_Click(object sender, EventArgs e)
        {
            _markupPainter.SaveResult();
        }

        private void saveMarkupButton_Click(object sender, EventArgs e)
        {
            // Save and Save As differ only in the flag passed to SaveMarkup.
            _markupPainter.SaveMarkup(false);
        }

        private void saveMarkupAsButton_Click(object sender, EventArgs e)
        {
            _markupPainter.SaveMarkup(true);
        }

        private void loadMarkupButton_Click(object sender, EventArgs e)
        {
            _markupPainter.LoadMarkup();
        }

        private void infoButton_Click(object sender, EventArgs e)
        {
            // The About box gets the same language selector and is shown modally, blocking this
            // dialog until it closes.
            About aboutBox = new About(_languageSelector);
            aboutBox.ShowDialog();
        }

        #endregion
        
        #region Service

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components from the container are disposed here, and only on an
            // explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
