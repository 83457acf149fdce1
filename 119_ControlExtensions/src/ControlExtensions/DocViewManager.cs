/*
 * Connects one ControlDocView to the application's command system for a View menu. CreateCommands
 * registers each view command ID with a text key, optional shortcut and icon, and CreateMenu
 * arranges those same IDs into a menu tree. IsCommandEnabled and AdaptMenuItem refresh enabled
 * state, check marks, images and color drop-downs from the viewer's current settings, and Execute
 * forwards a chosen command to the viewer. SaveOptions and RestoreOptions write and read the
 * viewer's display settings under one registry key with matching value names. All view state lives
 * in the wrapped viewer; this class only caches the small swatch bitmaps shown on the color menu
 * items.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ToolStripExtensions;

namespace ControlExtensions
{
#region DocViewManager

/// <summary>
/// Holds no view settings of its own: every query and command reads or changes the ControlDocView
/// passed to the constructor.
/// </summary>
public class DocViewManager
{
	/// <summary>
	/// The viewer every method reads and changes; it is set once in the constructor and
	/// dereferenced without null checks, so it must not be null.
	/// </summary>
	private ControlDocView _viewer;
	/// <summary>
	/// Swatch bitmap for the surround color item, created on first use by ViewColor_Image and then
	/// repainted in place on each refresh.
	/// </summary>
	private Bitmap _ViewSurroundColor_Image;

	/// <summary>
	/// Static, so a single checkerboard bitmap is shared by every DocViewManager instance once
	/// built.
	/// </summary>
	private static Bitmap _checkerboardImage;
	
	/// <summary>
	/// Swatch bitmap for the background color item, cached and repainted the same way as the
	/// surround swatch.
	/// </summary>
	private Bitmap _ViewBackgroundColor_Image;

	/// <summary>
	/// Reuses the bitmap held in the caller's field, allocating it only when that field is null, so
	/// a menu item that already shows this Image sees the new color after a repaint without being
	/// handed a new object.
	/// </summary>
	private Bitmap ViewColor_Image(ref Bitmap image, Color color)
	{
        	if (image == null)
		        image = new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));
        	using (Graphics g = System.Drawing.Graphics.FromImage(image))
		{
			using (Brush b = new SolidBrush(color))
				g.FillRectangle(b, new Rectangle(0, 0, image.Width, image.Height));
			// The frame is drawn at Width-1 and Height-1 because DrawRectangle covers one pixel
			// beyond its size; a 16 pixel image gets a frame from 0 to 15 that stays inside it.
			g.DrawRectangle(SystemPens.ControlLight, 0, 0, image.Width - 1, image.Height - 1);
		}
		return image;
	}

	private Image ViewSurroundColor_Image()
	{
		// Passes the field by ref so the first call stores the newly created bitmap in
		// _ViewSurroundColor_Image for later calls.
		return ViewColor_Image(ref _ViewSurroundColor_Image, _viewer.SurroundColor);
	}

	/// <summary>
	/// Handler for the surround color picker created in AdaptMenuItem; it only copies the picked
	/// color into the viewer.
	/// </summary>
	private void ViewSurroundColor_Click(object sender, ToolStripExtensions.ToolStripDropDownColorPicker.ColorPickerEventArgs e)
	{
		_viewer.SurroundColor = e.Color;
	}

	/// <summary>
	/// Builds a two by two checkerboard swatch: gray cells at top left and bottom right, white
	/// cells elsewhere, each cell 8 by 8 before scaling. If Ui.ScaleWidth(8) returns 8, the image
	/// is 16 by 16 with cells at x 0 and 8.
	/// </summary>
	private static Image ViewBackgroundColor_CheckerboardImage()
	{
		// Create checkerboard image by demand only, and keep it in cache
		if (_checkerboardImage == null)
		{
			int cw = Ui.ScaleWidth(8);
			int ch = Ui.ScaleHeight(8);
			Color clr1 = Color.FromArgb(255, 191, 191, 191);
			Color clr2 = Color.FromArgb(255, 255, 255, 255);

			// Twice the cell size in each direction holds exactly the four cells filled below.
			Bitmap image = new Bitmap(cw * 2, ch * 2);
			using (Graphics g = Graphics.FromImage(image))
			{
				using (Brush b = new SolidBrush(clr1))
				{
					g.FillRectangle(b, new Rectangle(0, 0, cw, ch));
					g.FillRectangle(b, new Rectangle(cw, ch, cw, ch));
				}
				using (Brush b = new SolidBrush(clr2))
				{
					g.FillRectangle(b, new Rectangle(cw, 0, cw, ch));
					g.FillRectangle(b, new Rectangle(0, ch, cw, ch));
				}
				// Same inner frame as the plain swatches, so both background images look alike in
				// the menu.
				g.DrawRectangle(SystemPens.ControlLight, 0, 0, image.Width - 1, image.Height - 1);
			}
			// Stored only after drawing has finished, so later calls reuse this bitmap and never
			// redraw it.
			_checkerboardImage = image;
		}
		return _checkerboardImage;
	}

	private Image ViewBackgroundColor_Image()
	{
		// Same caching as the surround swatch, but painted with the viewer's background color.
		return ViewColor_Image(ref _ViewBackgroundColor_Image, _viewer.BackgroundColor);
	}

	/// <summary>
	/// Handler for the background picker; the checkerboard entry is the user item added at the top
	/// in AdaptMenuItem, so index 0 means it was picked.
	/// </summary>
	private void ViewBackgroundColor_Click(object sender, ToolStripExtensions.ToolStripDropDownColorPicker.ColorPickerEventArgs e)
	{
		// If using checkerboard, then also set the show flag (also == 0)
		_viewer.ShowCheckerboard = (e.UserItem == 0);
		// The color from the event is stored in every case, including when the checkerboard entry
		// was picked; a normal color pick reports a user item other than 0 and so turns the
		// checkerboard off.
		_viewer.BackgroundColor = e.Color;
	}

	/// <summary>
	/// Picking the top user item (index 0) stores Color.Empty, the same value SaveOptions writes as
	/// 0 and RestoreOptions reads back as no border.
	/// </summary>
	private void ViewBorderColor_Click(object sender, ToolStripExtensions.ToolStripDropDownColorPicker.ColorPickerEventArgs e)
	{
		// Image is only drawn if actual border color is defined yet
		_viewer.BorderColor = (e.UserItem == 0) ? Color.Empty : e.Color;
	}

	/// <summary>Create document view commands.</summary>
	public void CreateCommands(AppCommands commands, System.Resources.ResourceManager rm)
	{
		commands.Define(CommandViewId.View, "Command.View");
		// Zoom is a parent entry that only opens a submenu, so it has an icon but no shortcut.
		commands.Define(CommandViewId.ViewZoom, "Command.View.Zoom", (Keys)0, (Image)rm.GetObject("ViewZoom"));
			commands.Define(CommandViewId.ViewZoomIn, "Command.View.Zoom.In", Keys.Control, '+', (Image)rm.GetObject("PaintDotNet_Icons_MenuViewZoomInIcon"));
			// Zoom in gets extra key bindings on top of the one given to Define, here a second
			// character and the numeric keypad plus key, so all of them run the same command.
			commands.AddKey(CommandViewId.ViewZoomIn, Keys.Control, (char)62);
			commands.AddKey(CommandViewId.ViewZoomIn, Keys.Control | Keys.Add);

			commands.Define(CommandViewId.ViewZoomOut, "Command.View.Zoom.Out", Keys.Control, '-', (Image)rm.GetObject("PaintDotNet_Icons_MenuViewZoomOutIcon"));
			// Zoom out mirrors zoom in: an alternative character plus the numeric keypad minus
			// key.
			commands.AddKey(CommandViewId.ViewZoomOut, Keys.Control, (char)60);
			commands.AddKey(CommandViewId.ViewZoomOut, Keys.Control | Keys.Subtract);

			commands.Define(CommandViewId.ViewZoomLock, "Command.View.Zoom.Lock", Keys.Control | Keys.B, (Image)rm.GetObject("PaintDotNet_Icons_MenuViewZoomToWindowIcon"));
			commands.Define(CommandViewId.ViewZoomSelection, "Command.View.Zoom.Selection", Keys.Control | Keys.Shift | Keys.B, (Image)rm.GetObject("PaintDotNet_Icons_MenuViewZoomToSelectionIcon"));
			commands.Define(CommandViewId.ViewZoomPct100, "Command.View.Zoom.Pct100", Keys.Control | Keys.Space | Keys.ShiftKey, (Image)rm.GetObject("PaintDotNet_Icons_MenuViewActualSizeIcon"));

		// The mode parent has its own shortcut; Execute maps it to DocZoomEnum.Toggle, while the
		// three children set one mode directly.
		commands.Define(CommandViewId.ViewZoomMode, "Command.View.Zoom.Mode", Keys.Shift | Keys.Alt | Keys.Z);
			commands.Define(CommandViewId.ViewZoomModeBasic, "Command.View.Zoom.Mode.Basic");
			commands.Define(CommandViewId.ViewZoomModeScaled, "Command.View.Zoom.Mode.Scaled");
			commands.Define(CommandViewId.ViewZoomModeCalibrated, "Command.View.Zoom.Mode.Calibrated");

		commands.Define(CommandViewId.ViewZoomOthers, "Command.View.Zoom.Others");

			// The fixed percentage items use ToolStripRendererEx.ScaledEmptyImage instead of a
			// resource icon, which still supplies an image for each of these items.
			commands.Define(CommandViewId.ViewZoomPct6, "Command.View.Zoom.Pct6", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.RButton | Keys.MButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct12, "Command.View.Zoom.Pct12", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.LButton | Keys.RButton | Keys.MButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct25, "Command.View.Zoom.Pct25", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.Back, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct50, "Command.View.Zoom.Pct50", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.LButton | Keys.Back, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct200, "Command.View.Zoom.Pct200", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.LButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct400, "Command.View.Zoom.Pct400", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.RButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct800, "Command.View.Zoom.Pct800", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.LButton | Keys.RButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct1600, "Command.View.Zoom.Pct1600", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.MButton, ToolStripRendererEx.ScaledEmptyImage);
			commands.Define(CommandViewId.ViewZoomPct3200, "Command.View.Zoom.Pct3200", Keys.Control | Keys.Space | Keys.ShiftKey | Keys.LButton | Keys.MButton, ToolStripRendererEx.ScaledEmptyImage);

		// Alignment commands each carry an icon because CreateMenu shows them as a three column
		// grid of image items.
		commands.Define(CommandViewId.ViewAlign, "Command.View.Align", (Keys)0, (Image)rm.GetObject("ViewAlign"));
			commands.Define(CommandViewId.ViewAlignTopLeft, "Command.View.Align.TopLeft", Keys.Control | Keys.Shift | Keys.Space | Keys.MButton, (Image)rm.GetObject("ViewAlignTopLeft"));
			commands.Define(CommandViewId.ViewAlignTop, "Command.View.Align.Top", Keys.Control | Keys.Shift | Keys.Space | Keys.MButton | Keys.RButton, (Image)rm.GetObject("ViewAlignTop"));
			commands.Define(CommandViewId.ViewAlignTopRight, "Command.View.Align.TopRight", Keys.Control | Keys.Shift | Keys.Space | Keys.LButton, (Image)rm.GetObject("ViewAlignTopRight"));
			commands.Define(CommandViewId.ViewAlignLeft, "Command.View.Align.Left", Keys.Control | Keys.Shift | Keys.Space | Keys.MButton | Keys.LButton, (Image)rm.GetObject("ViewAlignLeft"));
			// Middle is the only alignment command bound to a character key together with Control;
			// the others use Control, Shift and Space combined with further key flags.
			commands.Define(CommandViewId.ViewAlignMiddle, "Command.View.Align.Middle", Keys.Control, '.', (Image)rm.GetObject("ViewAlignMiddle"));
			commands.Define(CommandViewId.ViewAlignRight, "Command.View.Align.Right", Keys.Control | Keys.Shift | Keys.Space | Keys.MButton | Keys.RButton | Keys.LButton, (Image)rm.GetObject("ViewAlignRight"));
			commands.Define(CommandViewId.ViewAlignBottomLeft, "Command.View.Align.BottomLeft", Keys.Control | Keys.Shift | Keys.Space | Keys.RButton | Keys.LButton, (Image)rm.GetObject("ViewAlignBottomLeft"));
			commands.Define(CommandViewId.ViewAlignBottom, "Command.View.Align.Bottom", Keys.Control | Keys.Shift | Keys.Space | Keys.Back, (Image)rm.GetObject("ViewAlignBottom"));
			commands.Define(CommandViewId.ViewAlignBottomRight, "Command.View.Align.BottomRight", Keys.Control | Keys.Shift | Keys.Space | Keys.RButton, (Image)rm.GetObject("ViewAlignBottomRight"));

		commands.Define(CommandViewId.ViewScroll, "Command.View.Scroll", (Keys)0, (Image)rm.GetObject("ViewScroll"));
			commands.Define(CommandViewId.ViewScrollPageUp, "Command.View.Scroll.PageUp", Keys.Control | Keys.Space | Keys.LButton, (Image)rm.GetObject("ViewScrollPageUp"));
			commands.Define(CommandViewId.ViewScrollLineUp, "Command.View.Scroll.LineUp", Keys.Control | Keys.Space | Keys.RButton | Keys.MButton, (Image)rm.GetObject("ViewScrollLineUp"));
			commands.Define(CommandViewId.ViewScrollLineDown, "Command.View.Scroll.LineDown", Keys.Control | Keys.Space | Keys.Back, (Image)rm.GetObject("ViewScrollLineDown"));
			commands.Define(CommandViewId.ViewScrollPageDown, "Command.View.Scroll.PageDown", Keys.Control | Keys.Space | Keys.RButton, (Image)rm.GetObject("ViewScrollPageDown"));
			commands.Define(CommandViewId.ViewScrollPageLeft, "Command.View.Scroll.PageLeft", Keys.Control | Keys.Space | Keys.MButton, (Image)rm.GetObject("ViewScrollPageLeft"));
			commands.Define(CommandViewId.ViewScrollLineLeft, "Command.View.Scroll.LineLeft", Keys.Control | Keys.Space | Keys.MButton | Keys.LButton, (Image)rm.GetObject("ViewScrollLineLeft"));
			commands.Define(CommandViewId.ViewScrollLineRight, "Command.View.Scroll.LineRight", Keys.Control | Keys.Space | Keys.MButton | Keys.RButton | Keys.LButton, (Image)rm.GetObject("ViewScrollLineRight"));
			commands.Define(CommandViewId.ViewScrollPageRight, "Command.View.Scroll.PageRight", Keys.Control | Keys.Space | Keys.RButton | Keys.LButton, (Image)rm.GetObject("ViewScrollPageRight"));

		// The unit parent has a shortcut that Execute uses to step to the next unit via
		// ControlDocView.Next; the children choose one unit directly.
		commands.Define(CommandViewId.ViewUnit, "Command.View.Unit", Keys.Shift | Keys.Alt | Keys.U);
		// Unit icons come from ControlDocView.ImageFromUnit rather than resources, the same source
		// AdaptMenuItem uses through DocUnitImage for the parent item.
		commands.Define(CommandViewId.ViewUnitPixel, "Command.View.Unit.Pixel", (Keys)0, ControlDocView.ImageFromUnit(DocUnitEnum.Pixel));
		commands.Define(CommandViewId.ViewUnitInch, "Command.View.Unit.Inch", (Keys)0, ControlDocView.ImageFromUnit(DocUnitEnum.Inch));
		commands.Define(CommandViewId.ViewUnitCentimeter, "Command.View.Unit.Centimeter", (Keys)0, ControlDocView.ImageFromUnit(DocUnitEnum.Centimeter));
		commands.Define(CommandViewId.ViewUnitMillimeter, "Command.View.Unit.Millimeter", (Keys)0, ControlDocView.ImageFromUnit(DocUnitEnum.Millimeter));
		commands.Define(CommandViewId.ViewUnitPercent, "Command.View.Unit.Percent", (Keys)0, ControlDocView.ImageFromUnit(DocUnitEnum.Percent));

		commands.Define(CommandViewId.ViewRulers, "Command.View.Rulers", Keys.Shift | Keys.Alt | Keys.R, (Image)rm.GetObject("ViewRulers16_PaintDotNet"));
		commands.Define(CommandViewId.ViewScrollBars, "Command.View.ScrollBars", Keys.Shift | Keys.Alt | Keys.D, (Image)rm.GetObject("ViewScrollBars32"));
		commands.Define(CommandViewId.ViewGuides, "Command.View.Guides", Keys.Shift | Keys.Alt | Keys.G, (Image)rm.GetObject("ViewGuides32"));
		commands.Define(CommandViewId.ViewPixelGrid, "Command.View.PixelGrid", Keys.Shift | Keys.Alt | Keys.P, (Image)rm.GetObject("ViewPixelgrid16_PaintDotNet"));
		// Hints and Selection are defined with shortcuts and handled in Execute and AdaptMenuItem,
		// but CreateMenu does not place them in the View menu.
		commands.Define(CommandViewId.ViewHints, "Command.View.Hints", Keys.Shift | Keys.Alt | Keys.H);
		commands.Define(CommandViewId.ViewSelection, "Command.View.Selection", Keys.Shift | Keys.Alt | Keys.E);
		commands.Define(CommandViewId.ViewBorder, "Command.View.Border", Keys.Shift | Keys.Alt | Keys.B, (Image)rm.GetObject("ViewBorder32"));

		// The three color commands get neither shortcut nor icon here; AdaptMenuItem supplies
		// their swatch image and color picker drop-down.
		commands.Define(CommandViewId.ViewSurroundColor, "Command.View.SurroundColor");
		commands.Define(CommandViewId.ViewBackgroundColor, "Command.View.BackgroundColor");
		commands.Define(CommandViewId.ViewBorderColor, "Command.View.BorderColor");		
	}

	/// <summary>
	/// Builds the View menu under menuStrip by command ID. tsmi2 is reused for each submenu in
	/// turn, so tsmi_view and tsmi_zoom keep references to the parents that later items must attach
	/// to.
	/// </summary>
	public void CreateMenu(AppCommands commands, MenuStrip menuStrip)
	{
		ToolStripMenuItem tsmi;
		ToolStripMenuItem tsmi2;

		// [View]-[Zoom]
		tsmi = commands.CommandId_AddDropDown(menuStrip, CommandViewId.View);
		ToolStripMenuItem tsmi_view = tsmi;
			tsmi2 = commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewZoom);
			// Kept because tsmi2 is reassigned to the zoom mode submenu below, and the Others
			// submenu must still go under Zoom, not under Zoom Mode.
			ToolStripMenuItem tsmi_zoom = tsmi2;
				commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomIn);
				commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomOut);
				commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomLock);
				commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomSelection);
				commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct100);
				commands.CommandId_AddSeparator(tsmi2);
				tsmi2 = commands.CommandId_AddDropDown(tsmi2, CommandViewId.ViewZoomMode);
					// Added as radio items, so AdaptMenuItem's check marks for the zoom mode show
					// one choice among the three.
					commands.AddAsRadioMenuItem(tsmi2, CommandViewId.ViewZoomModeBasic);
					commands.AddAsRadioMenuItem(tsmi2, CommandViewId.ViewZoomModeScaled);
					commands.AddAsRadioMenuItem(tsmi2, CommandViewId.ViewZoomModeCalibrated);

				// Attached to tsmi_zoom, which makes Others a sibling of Zoom Mode inside the Zoom
				// submenu.
				tsmi2 = commands.CommandId_AddDropDown(tsmi_zoom, CommandViewId.ViewZoomOthers);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct6);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct12);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct25);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct50);
					// The separator splits reductions (6 to 50 percent) from enlargements (200 to
					// 3200 percent); 100 percent sits in the Zoom submenu itself.
					commands.CommandId_AddSeparator(tsmi2);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct200);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct400);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct800);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct1600);
					commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewZoomPct3200);

			tsmi2 = commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewAlign);
			// pro-actively create drop down, so column settings take place
			tsmi2.DropDown = new ToolStripDropDown();
			ToolStripDropDown tsddg = tsmi2.DropDown;
			tsddg.LayoutStyle = ToolStripLayoutStyle.Table;
			((TableLayoutSettings)tsddg.LayoutSettings).ColumnCount = 3;
			// Column count > 2 only works when the image has a size assigned
			tsddg.ImageScalingSize = Ui.ScaleSize(new Size(16, 16));
			// Relies on the CommandViewId values of the nine alignment commands being consecutive
			// and ending just before ViewScroll; reordering that enum would change which items
			// fill the grid. With ColumnCount 3, the nine image items form a three by three grid
			// that matches their top left to bottom right order.
			for (CommandViewId i = CommandViewId.ViewAlignTopLeft; i < CommandViewId.ViewScroll; i++)
				commands.CommandId_AddImageMenuItem(tsmi2, i);

			// The scroll commands are grouped vertical first and then horizontal, split by a
			// separator.
			tsmi2 = commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewScroll);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollPageUp);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollLineUp);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollLineDown);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollPageDown);
			commands.CommandId_AddSeparator(tsmi2);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollPageLeft);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollLineLeft);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollLineRight);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewScrollPageRight);
			// This separator goes on the View menu itself, ending the group of navigation
			// submenus.
			commands.CommandId_AddSeparator(tsmi_view);

			tsmi2 = commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewUnit);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewUnitPixel);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewUnitInch);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewUnitCentimeter);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewUnitMillimeter);
			commands.CommandId_AddMenuItem(tsmi2, CommandViewId.ViewUnitPercent);

			// These toggle items get their check marks from AdaptMenuItem, which reads the
			// matching Show flags on the viewer.
			commands.CommandId_AddMenuItem(tsmi_view, CommandViewId.ViewRulers);
			commands.CommandId_AddMenuItem(tsmi_view, CommandViewId.ViewScrollBars);
			commands.CommandId_AddMenuItem(tsmi_view, CommandViewId.ViewGuides);
			commands.CommandId_AddMenuItem(tsmi_view, CommandViewId.ViewPixelGrid);
			commands.CommandId_AddMenuItem(tsmi_view, CommandViewId.ViewBorder);
			commands.CommandId_AddSeparator(tsmi_view);

			// Added as drop-downs without children; AdaptMenuItem later replaces each one's
			// DropDown with a color picker.
			commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewSurroundColor);
			commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewBackgroundColor);
			commands.CommandId_AddDropDown(tsmi_view, CommandViewId.ViewBorderColor);
	}

	/// <summary>
	/// Parent entries and setting toggles are always enabled, while commands that act on a document
	/// (zoom steps, alignment, scrolling) need one to be open. An empty DocSize counts as no
	/// document. IDs not listed, such as those of other managers, return false.
	/// </summary>
	public bool IsCommandEnabled(CommandViewId commandId)
	{
		bool docOpened = (_viewer.DocSize != Size.Empty);
		switch (commandId)
		{
			case CommandViewId.ViewZoom: return true;
				case CommandViewId.ViewZoomIn: return docOpened;
				case CommandViewId.ViewZoomOut: return docOpened;
				case CommandViewId.ViewZoomLock: return docOpened;
				case CommandViewId.ViewZoomSelection: return docOpened;
				case CommandViewId.ViewZoomPct100: return docOpened;
				case CommandViewId.ViewZoomMode: return true;
					case CommandViewId.ViewZoomModeBasic: return true;
					case CommandViewId.ViewZoomModeScaled: return true;
					// Calibrated zoom mode is always reported as disabled, whatever the document
					// state.
					case CommandViewId.ViewZoomModeCalibrated: return false;
				case CommandViewId.ViewZoomOthers: return true;
					case CommandViewId.ViewZoomPct6: return docOpened;
					case CommandViewId.ViewZoomPct12: return docOpened;
					case CommandViewId.ViewZoomPct25: return docOpened;
					case CommandViewId.ViewZoomPct50: return docOpened;
					case CommandViewId.ViewZoomPct200: return docOpened;
					case CommandViewId.ViewZoomPct400: return docOpened;
					case CommandViewId.ViewZoomPct800: return docOpened;
					case CommandViewId.ViewZoomPct1600: return docOpened;
					case CommandViewId.ViewZoomPct3200: return docOpened;
			case CommandViewId.ViewAlign: return true;
				case CommandViewId.ViewAlignTopLeft: return docOpened;
				case CommandViewId.ViewAlignTop: return docOpened;
				case CommandViewId.ViewAlignTopRight: return docOpened;
				case CommandViewId.ViewAlignLeft: return docOpened;
				case CommandViewId.ViewAlignMiddle: return docOpened;
				case CommandViewId.ViewAlignRight: return docOpened;
				case CommandViewId.ViewAlignBottomLeft: return docOpened;
				case CommandViewId.ViewAlignBottom: return docOpened;
				case CommandViewId.ViewAlignBottomRight: return docOpened;
			case CommandViewId.ViewScroll: return true;
				case CommandViewId.ViewScrollLineDown: return docOpened;
				case CommandViewId.ViewScrollLineLeft: return docOpened;
				case CommandViewId.ViewScrollLineRight: return docOpened;
				case CommandViewId.ViewScrollLineUp: return docOpened;
				case CommandViewId.ViewScrollPageDown: return docOpened;
				case CommandViewId.ViewScrollPageLeft: return docOpened;
				case CommandViewId.ViewScrollPageRight: return docOpened;
				case CommandViewId.ViewScrollPageUp: return docOpened;
			case CommandViewId.ViewUnit: return true;
				case CommandViewId.ViewUnitPixel: return true;
				case CommandViewId.ViewUnitInch: return true;
				case CommandViewId.ViewUnitCentimeter: return true;
				case CommandViewId.ViewUnitMillimeter: return true;
				case CommandViewId.ViewUnitPercent: return true;
			case CommandViewId.ViewPixelGrid: return true;
			case CommandViewId.ViewHints: return true;
			case CommandViewId.ViewSelection: return true;
			case CommandViewId.ViewRulers: return true;
			case CommandViewId.ViewScrollBars: return true;
			case CommandViewId.ViewGuides: return true;
			case CommandViewId.ViewBorder: return true;
			case CommandViewId.ViewSurroundColor: return true;
			case CommandViewId.ViewBackgroundColor: return true;
			case CommandViewId.ViewBorderColor: return true;
		}
		return false;
	}

	/// <summary>
	/// Refreshes one menu item from the viewer before it is shown. The item's Tag must hold a boxed
	/// CommandViewId: the cast throws for a null Tag or a Tag of another type. IDs without a case
	/// are left unchanged.
	/// </summary>
	public void AdaptMenuItem(ToolStripMenuItem tsmi)
	{
		bool docOpened = (_viewer.DocSize != Size.Empty);
		switch ((CommandViewId)tsmi.Tag)
		{
			// Each zoom mode item is checked only when the viewer is in that mode, so at most one
			// of the three radio items is checked.
			case CommandViewId.ViewZoomModeBasic: tsmi.Checked = (_viewer.DocZoomMode == DocZoomEnum.Basic); break;
			case CommandViewId.ViewZoomModeScaled: tsmi.Checked = (_viewer.DocZoomMode == DocZoomEnum.Scaled); break;
			case CommandViewId.ViewZoomModeCalibrated: tsmi.Checked = (_viewer.DocZoomMode == DocZoomEnum.Calibrated); break;
			// The unit parent shows the icon of the current unit, so its image changes after each
			// step made by the ViewUnit command in Execute.
			case CommandViewId.ViewUnit: tsmi.Image = _viewer.DocUnitImage(); break;
			case CommandViewId.ViewUnitPixel: tsmi.Checked = (_viewer.DocUnit == DocUnitEnum.Pixel); break;
			case CommandViewId.ViewUnitInch: tsmi.Checked = (_viewer.DocUnit == DocUnitEnum.Inch); break;
			case CommandViewId.ViewUnitCentimeter: tsmi.Checked = (_viewer.DocUnit == DocUnitEnum.Centimeter); break;
			case CommandViewId.ViewUnitMillimeter: tsmi.Checked = (_viewer.DocUnit == DocUnitEnum.Millimeter); break;
			case CommandViewId.ViewUnitPercent: tsmi.Checked = (_viewer.DocUnit == DocUnitEnum.Percent); break;
			case CommandViewId.ViewPixelGrid: tsmi.Checked = _viewer.ShowPixelGrid; break;
			case CommandViewId.ViewHints: tsmi.Checked = _viewer.ShowHints; break;
			case CommandViewId.ViewSelection: tsmi.Checked = _viewer.ShowDocSelection; break;
			case CommandViewId.ViewRulers: tsmi.Checked = _viewer.ShowRulers; break;
			case CommandViewId.ViewScrollBars: tsmi.Checked = _viewer.ShowScrollBars; break;
			case CommandViewId.ViewGuides: tsmi.Checked = _viewer.ShowGuides; break;
			case CommandViewId.ViewBorder: tsmi.Checked = _viewer.ShowDocBorder; break;
			// Every refresh builds a fresh picker seeded with the current and default surround
			// colors and subscribes ViewSurroundColor_Click to it, so the drop-down always starts
			// from the viewer's present color.
			case CommandViewId.ViewSurroundColor:
				// Returns the cached swatch repainted with the current surround color.
				tsmi.Image = ViewSurroundColor_Image();
				ToolStripDropDownColorPicker dcpSurrounding = new ToolStripDropDownColorPicker(null, _viewer.SurroundColor, _viewer.DefaultSurroundColor, Color.White);
				tsmi.DropDown = dcpSurrounding;
				dcpSurrounding.ColorClicked += new EventHandler<ToolStripDropDownColorPicker.ColorPickerEventArgs>(ViewSurroundColor_Click);
				break;
			case CommandViewId.ViewBackgroundColor:
				// The item shows the checkerboard swatch while checkerboard mode is on and the
				// plain background color swatch otherwise.
				tsmi.Image = (_viewer.ShowCheckerboard) ? ViewBackgroundColor_CheckerboardImage() : ViewBackgroundColor_Image();
				ToolStripDropDownColorPicker dcpBackground = new ToolStripDropDownColorPicker(null, _viewer.BackgroundColor, _viewer.DefaultBackgroundColor, Color.White);
				tsmi.DropDown = dcpBackground;
				dcpBackground.ColorClicked += new EventHandler<ToolStripDropDownColorPicker.ColorPickerEventArgs>(ViewBackgroundColor_Click);
				// The checkerboard entry is placed at the top as user item 0, the index
				// ViewBackgroundColor_Click tests for.
				dcpBackground.AddUserItemAtTop = true;
				dcpBackground.AddUserItem(ViewBackgroundColor_CheckerboardImage(), Ui.MapKeyToText("Command.View.BackgroundColor.Checkerboard"));
				// Marks the checkerboard entry as selected when it is active; -1 leaves no user
				// item selected.
				dcpBackground.SelectedUserItem = (_viewer.ShowCheckerboard) ? 0 : -1;
				break;
			case CommandViewId.ViewBorderColor:
				// Border color is undefined by default (means, no border)
				ToolStripDropDownColorPicker dcpBorder = new ToolStripDropDownColorPicker(null, _viewer.BorderColor, Color.Empty, Color.Black);
				dcpBorder.AddUserItemAtTop = true;
				// No image is set on this item here, unlike the other two color items.
				tsmi.DropDown = dcpBorder;
				dcpBorder.ColorClicked += new EventHandler<ToolStripDropDownColorPicker.ColorPickerEventArgs>(ViewBorderColor_Click);
				break;
		}
	}

	/// <summary>
	/// Runs one view command on the viewer and returns true if this manager handled it, or false
	/// for any other ID so the caller can route it elsewhere. Parent entries and the three color
	/// commands fall to the default case, since their effect comes through submenus and pickers.
	/// </summary>
	public bool Execute(CommandViewId cid, bool key)
	{
		switch (cid)
		{
		case CommandViewId.ViewZoomIn: _viewer.Command_View_ZoomIn(true); break;
		case CommandViewId.ViewZoomOut: _viewer.Command_View_ZoomOut(true); break;
		case CommandViewId.ViewZoomLock: _viewer.Command_View_SetBindSizeToView(true); break;
		case CommandViewId.ViewZoomSelection: _viewer.Command_View_ZoomToSelection(); break;
		// The final true argument is passed the same way on every zoom step and fixed percentage
		// call.
		case CommandViewId.ViewZoomPct100: _viewer.Command_View_ZoomToPercent(100, true); break;
		case CommandViewId.ViewZoomMode: _viewer.Command_ViewZoomMode(DocZoomEnum.Toggle); break;
		case CommandViewId.ViewZoomModeBasic: _viewer.Command_ViewZoomMode(DocZoomEnum.Basic); break;
		case CommandViewId.ViewZoomModeScaled: _viewer.Command_ViewZoomMode(DocZoomEnum.Scaled); break;
		case CommandViewId.ViewZoomModeCalibrated: _viewer.Command_ViewZoomMode(DocZoomEnum.Calibrated); break;
		// The Pct6 and Pct12 command names are shortened; the zoom levels actually used are 6.25
		// and 12.5 percent.
		case CommandViewId.ViewZoomPct6: _viewer.Command_View_ZoomToPercent(6.25, true); break;
		case CommandViewId.ViewZoomPct12: _viewer.Command_View_ZoomToPercent(12.5, true); break;
		case CommandViewId.ViewZoomPct25: _viewer.Command_View_ZoomToPercent(25, true); break;
		case CommandViewId.ViewZoomPct50: _viewer.Command_View_ZoomToPercent(50, true); break;
		case CommandViewId.ViewZoomPct200: _viewer.Command_View_ZoomToPercent(200, true); break;
		case CommandViewId.ViewZoomPct400: _viewer.Command_View_ZoomToPercent(400, true); break;
		case CommandViewId.ViewZoomPct800: _viewer.Command_View_ZoomToPercent(800, true); break;
		case CommandViewId.ViewZoomPct1600: _viewer.Command_View_ZoomToPercent(1600, true); break;
		case CommandViewId.ViewZoomPct3200: _viewer.Command_View_ZoomToPercent(3200, true); break;
		case CommandViewId.ViewAlignTopLeft: _viewer.Command_View_Align(AnchorType.TopLeft); break;
		case CommandViewId.ViewAlignTop: _viewer.Command_View_Align(AnchorType.Top); break;
		case CommandViewId.ViewAlignTopRight: _viewer.Command_View_Align(AnchorType.TopRight); break;
		case CommandViewId.ViewAlignLeft: _viewer.Command_View_Align(AnchorType.Left); break;
		case CommandViewId.ViewAlignMiddle: _viewer.Command_View_Align(AnchorType.Middle); break;
		case CommandViewId.ViewAlignRight: _viewer.Command_View_Align(AnchorType.Right); break;
		case CommandViewId.ViewAlignBottomLeft: _viewer.Command_View_Align(AnchorType.BottomLeft); break;
		case CommandViewId.ViewAlignBottom: _viewer.Command_View_Align(AnchorType.Bottom); break;
		case CommandViewId.ViewAlignBottomRight: _viewer.Command_View_Align(AnchorType.BottomRight); break;
		case CommandViewId.ViewScrollLineLeft: _viewer.Command_View_Scroll(ControlDocView.ScrollType.LineLeft); break;
		case CommandViewId.ViewScrollLineRight: _viewer.Command_View_Scroll(ControlDocView.ScrollType.LineRight); break;
		case CommandViewId.ViewScrollLineUp: _viewer.Command_View_Scroll(ControlDocView.ScrollType.LineUp); break;
		case CommandViewId.ViewScrollLineDown: _viewer.Command_View_Scroll(ControlDocView.ScrollType.LineDown); break;
		case CommandViewId.ViewScrollPageLeft: _viewer.Command_View_Scroll(ControlDocView.ScrollType.PageLeft); break;
		case CommandViewId.ViewScrollPageRight: _viewer.Command_View_Scroll(ControlDocView.ScrollType.PageRight); break;
		case CommandViewId.ViewScrollPageUp: _viewer.Command_View_Scroll(ControlDocView.ScrollType.PageUp); break;
		case CommandViewId.ViewScrollPageDown: _viewer.Command_View_Scroll(ControlDocView.ScrollType.PageDown); break;
		// Steps to whatever unit ControlDocView.Next returns after the current one, giving the
		// parent command a cycling behavior.
		case CommandViewId.ViewUnit: _viewer.DocUnit = ControlDocView.Next(_viewer.DocUnit); break;
		case CommandViewId.ViewUnitPixel: _viewer.DocUnit = DocUnitEnum.Pixel; break;
		case CommandViewId.ViewUnitInch: _viewer.DocUnit = DocUnitEnum.Inch; break;
		case CommandViewId.ViewUnitCentimeter: _viewer.DocUnit = DocUnitEnum.Centimeter; break;
		case CommandViewId.ViewUnitMillimeter: _viewer.DocUnit = DocUnitEnum.Millimeter; break;
		case CommandViewId.ViewUnitPercent: _viewer.DocUnit = DocUnitEnum.Percent; break;
		// Each display toggle inverts the viewer's current flag, so running the same command twice
		// restores the original state.
		case CommandViewId.ViewPixelGrid: _viewer.ShowPixelGrid = !_viewer.ShowPixelGrid; break;
		case CommandViewId.ViewHints: _viewer.ShowHints = !_viewer.ShowHints; break;
		case CommandViewId.ViewSelection: _viewer.ShowDocSelection = !_viewer.ShowDocSelection; break;
		case CommandViewId.ViewRulers: _viewer.ShowRulers = !_viewer.ShowRulers; break;
		case CommandViewId.ViewScrollBars: _viewer.ShowScrollBars = !_viewer.ShowScrollBars; break;
		case CommandViewId.ViewGuides: _viewer.ShowGuides = !_viewer.ShowGuides; break;
		case CommandViewId.ViewBorder: _viewer.ShowDocBorder = !_viewer.ShowDocBorder; break;
		default: return false;
		}
		return true;
	}

	/// <summary>
	/// Writes the viewer's display settings as named values under rk, the counterpart of
	/// RestoreOptions, which reads the same names. Integers and colors go in as ints;
	/// RegistryKey.SetValue stores a bool as its string form, which is why RestoreOptions reads
	/// flags through Convert.ToBoolean.
	/// </summary>
	public void SaveOptions(RegistryKey rk)
	{
		rk.SetValue("View.Unit", (int)_viewer.DocUnit);
		rk.SetValue("View.ShowRulers", _viewer.ShowRulers);
		rk.SetValue("View.ShowScrollBars", _viewer.ShowScrollBars);
		rk.SetValue("View.ShowGuides", _viewer.ShowGuides);
		rk.SetValue("View.ShowHints", _viewer.ShowHints);
		rk.SetValue("View.ShowPixelGrid", _viewer.ShowPixelGrid);
		rk.SetValue("View.ShowBorder", _viewer.ShowDocBorder);
		// Colors are stored as their 32 bit ARGB value; a named color comes back as a plain ARGB
		// color with the same value.
		rk.SetValue("View.SurroundColor", _viewer.SurroundColor.ToArgb());
		rk.SetValue("View.BackgroundColor", _viewer.BackgroundColor.ToArgb());
		rk.SetValue("View.BackgroundColor.Checkerboard", _viewer.ShowCheckerboard);
		// No border (Color.Empty) is written as 0.
		int argb = (_viewer.BorderColor == Color.Empty) ? 0 : _viewer.BorderColor.ToArgb();
		rk.SetValue("View.BorderColor", argb);
	}

	/// <summary>
	/// Reads back what SaveOptions wrote; each missing value falls back to the default given here.
	/// Colors and the unit are unboxed straight to int, so a value stored under those names with
	/// another type throws instead of falling back.
	/// </summary>
	public void RestoreOptions(RegistryKey rk)
	{
		// A missing unit gives 0, which becomes whichever DocUnitEnum member has value 0.
		_viewer.DocUnit = (DocUnitEnum)rk.GetValue("View.Unit", 0);
		// "True" and "False" strings written by SaveOptions convert back to bool; a missing flag
		// turns the feature off.
		_viewer.ShowRulers = Convert.ToBoolean(rk.GetValue("View.ShowRulers", false));
		_viewer.ShowScrollBars = Convert.ToBoolean(rk.GetValue("View.ShowScrollBars", false));
		_viewer.ShowGuides = Convert.ToBoolean(rk.GetValue("View.ShowGuides", false));
		_viewer.ShowHints = Convert.ToBoolean(rk.GetValue("View.ShowHints", false));
		_viewer.ShowPixelGrid = Convert.ToBoolean(rk.GetValue("View.ShowPixelGrid", false));
		_viewer.ShowDocBorder = Convert.ToBoolean(rk.GetValue("View.ShowBorder", false));
		// A missing color falls back to the viewer's default surround color, passed through ToArgb
		// so both paths produce an int.
		_viewer.SurroundColor = Color.FromArgb((int)rk.GetValue("View.SurroundColor", _viewer.DefaultSurroundColor.ToArgb()));
		_viewer.BackgroundColor = Color.FromArgb((int)rk.GetValue("View.BackgroundColor", _viewer.DefaultBackgroundColor.ToArgb()));
		// Unlike the other flags, a missing checkerboard value defaults to true.
		_viewer.ShowCheckerboard = Convert.ToBoolean(rk.GetValue("View.BackgroundColor.Checkerboard", true));
		int argb = (int)rk.GetValue("View.BorderColor", 0);
		// Any stored 0, including a saved fully transparent black, is read back as Color.Empty,
		// meaning no border.
		_viewer.BorderColor = (argb == 0) ? Color.Empty : Color.FromArgb(argb);
	}

	/// <summary>
	/// Binds this manager to one viewer for its whole life; there is no way to switch viewers
	/// later.
	/// </summary>
	public DocViewManager(ControlDocView v) { _viewer = v; }
}

#endregion

}
