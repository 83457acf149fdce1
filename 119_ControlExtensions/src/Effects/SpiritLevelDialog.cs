/*
 * Lets the user draw a reference line on a copy of the layer and rotates the preview so that line
 * becomes level; the folded angle is what gets stored in the effect token. Mouse and touch
 * handlers edit docLineStart and docLineEnd, and UpdateAngle turns the finished line into the
 * viewer angle and scale, then calls FinishTokenUpdate. Menus, tool strip buttons, OK/Cancel and
 * shortcut keys all send a CommandId into ExecuteCommand. ExecuteCommand checks
 * Commandid_IsEnabled, offers the id to the doc view and window managers, then runs a local
 * Command_* method. The auto-scale and pad-area modes live in _autoScale and _padAreas; they are
 * shown on split buttons and checked menu items and copied into the token. Commands must be
 * defined before the menu and strips are built, OnLoad supplies the image, and OnClosing saves the
 * options and releases the image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Media;
using ControlExtensions;
using ToolStripExtensions;
using System.Runtime.InteropServices;
using Effects.Properties;
using Microsoft.Win32;
using PaintDotNet.Effects;

namespace Effects
{
    /// <summary>
    /// The generic arguments bind the dialog to its effect and token types; the base class calls
    /// CreateInitialToken, InitDialogFromToken and LoadIntoTokenFromDialog, and FinishTokenUpdate
    /// pushes the current dialog state into the token.
    /// </summary>
    public class SpiritLevelDialog : EffectConfigDialog<SpiritLevelEffect, SpiritLevelToken>
    {
        /// <summary>
        /// Command ids are stored in control Tags, shortcut maps and menu items. Members after a
        /// group root count up from it: FileSaveAs is 0x11 and EditResetRotation is 0x3E. The Edit
        /// group can therefore grow up to 0x9F before it collides with Info at 0xA0.
        /// </summary>
        enum CommandId
        {
            None,

            File = 0x0010,
            FileSaveAs,
            FileFinish,
            FileCancel,
            FileExit,
            Edit = 0x0030,
            EditCut,
            EditCopy,
            EditPaste,

            /// <summary>
            /// Besides parenting the radio items, this id is the cycling toggle:
            /// Command_EditAutoScale moves it on to the next mode, and the split button's Tag and
            /// Ctrl+R both send it.
            /// </summary>
            EditOptionAutoScale,    // parent menu item

            EditOptionAutoScaleOff,
            EditOptionAutoScaleIn,
            EditOptionAutoScaleOut,

            /// <summary>
            /// Like the auto-scale parent, this id also cycles the mode: it steps through None,
            /// Primary, Secondary, Keep, Mirror and back to None.
            /// </summary>
            EditOptionPadAreas,     // parent menu item
            EditOptionPadAreasNone,
            EditOptionPadAreasPrimary,
            EditOptionPadAreasSecondary,
            EditOptionPadAreasKeep,
            EditOptionPadAreasMirror,

            EditResetRotation,

            Info = 0x00A0,
            InfoAbout,
            InfoKeys,
        }

        /// <summary>
        /// A BGRA copy of the source surface made in OnLoad, which the viewer displays and the
        /// rotation code reads. OnClosing detaches it from the viewer before disposing it.
        /// </summary>
        Bitmap layerImageClone = null;

        /// <summary>
        /// Minimum client width at 96 dpi; OnLoad scales it and adds the window border insets.
        /// </summary>
        const int DefaultClientWidth96Dpi = 345;
        /// <summary>
        /// Supplies localized text through MapKeyToText and the Id that names the registry subkey.
        /// </summary>
        ControlContext Context;
        string ModuleTitle;

        AppFormHost _HostForm;
        AppCommands _AppCommands;
        WindowManager _WindowManager;
        ControlImageView _viewer;
        DocViewManager _DocViewManager;

        /// <summary>
        /// Assigned only in the constructor. It hosts the tip label and the zoom bar, and OnLayout
        /// positions it on the bottom row.
        /// </summary>
        readonly UserControl _statusBar;
        ControlToolLabel _docTipLabel;
        ControlDocZoomBar _docZoomBar;
        Button okButton;
        Button cancelButton;
        ToolStrip _toolStrip;
        ToolStripDropDownButtonEx _toolTSDropDownButton;
        ToolStripSplitButtonEx _autoScaleTSSplitButton;
        ToolStripSplitButtonEx _padAreasTSSplitButton;
        ToolStripButton _finishTSButton;
        ToolStripButton _cancelTSButton;
        ToolStrip _commandStrip;
        ToolStripButton _copyRotatedTSButton;
        ToolStripButton _saveRotatedTSButton;

        AppMenuStrip _AppMenuStrip;
        /// <summary>
        /// Current modes; SetAutoScale and SetPadAreas set them from the token, and
        /// LoadIntoTokenFromDialog copies them back.
        /// </summary>
        AutoScaleType _autoScale;
        PadAreasType _padAreas;

        /// <summary>
        /// DragPoint is a press on empty space; it becomes a new line only once the pointer leaves
        /// the click square. DragStartPoint and DragEndPoint move one handle, and DragLine moves
        /// both handles.
        /// </summary>
        enum DragMode { None, DragPoint, DragStartPoint, DragEndPoint, DragLine };
        DragMode dragMode = DragMode.None;
        /// <summary>
        /// Stays true while the pointer is inside a 3x3 square around dragDelayedPoint, so a plain
        /// click does not alter the line. It is only re-checked while it is true, so once it turns
        /// false it stays false for that drag.
        /// </summary>
        bool dragDelayed = false;
        Point dragDelayedPoint;
        /// <summary>
        /// View-space offset from a grabbed handle's center to the pointer. It is subtracted while
        /// dragging so the handle keeps its position under the cursor instead of jumping.
        /// </summary>
        Size dragOffset;
        /// <summary>
        /// Snapshot taken at press time for DragLine: the pointer position and both ends in
        /// document coordinates. The line is moved by the pointer's delta from this snapshot.
        /// </summary>
        PointF dragDocPoint, dragDocStart, dragDocEnd;

        /// <summary>
        /// Line ends in document coordinates. Equal ends mean there is no line: nothing is drawn
        /// and the angle is 0.
        /// </summary>
        PointF docLineStart, docLineEnd;
        enum HotElem { None, StartPoint, EndPoint, Line };
        /// <summary>
        /// Element under the pointer. PaintOnTop draws it in red.
        /// </summary>
        HotElem hotElem = HotElem.None;
        /// <summary>
        /// Handle radius in view pixels, also used as the mouse hit radius. Touch input uses a
        /// larger radius.
        /// </summary>
        float rCircle;


        /// <summary>
        /// Builds all controls and wires them to the command system. The order matters:
        /// _DocViewManager must exist before CreateCommands, the commands must exist before the
        /// menu and strips, and RestoreOptions needs both managers.
        /// </summary>
        public SpiritLevelDialog(ControlContext context, string title)
        {
            this.Context = context;
            this.ModuleTitle = title;
            
            SuspendLayout();

            // Local switch read by the block further down that recolors the dialog dark.
            bool UseDarkBackGround = false;

            Ui.Init(this, Context);
            // 4 px at 96 dpi, scaled to the current DPI.
            rCircle = Ui.ScaleWidth(4);

            _HostForm = new AppFormHost(this, true, true, true);
            _AppCommands = new AppCommands(Context, this);
            // AppCommands calls back into this dialog to set enabled and checked states on menu
            // items and to run commands. ExecuteCommand is therefore the single entry point for
            // every command source.
            _AppCommands.AdaptMenuItem = AdaptCommandMenuItem;
            _AppCommands.Execute = ExecuteCommand;

            // Dialog properties
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.Sizable;

            int dialogClientWidth = this.Width - this.ClientSize.Width;
            int dialogClientHeight = this.Height - this.ClientSize.Height;
            // Initial size of 600x400 at 96 dpi. OnLoad sets the minimum size afterwards.
            this.Size = new Size(Ui.ScaleWidth(600), Ui.ScaleHeight(400));
            AllowDrop = false;
            ShowInTaskbar = false;
            // Ui.IsPdn4 is tested here to choose a plain white dialog background.
            if (Ui.IsPdn4)
                this.BackColor = Color.White;
            this.Text = ModuleTitle;

            _WindowManager = new WindowManager(_HostForm);

            // ... view
            _viewer = new ControlImageView()
            {
                BorderStyle = BorderStyle.FixedSingle,
                BackgroundColor = Color.White,
                ContextMenuStrip = new ToolStripContextMenu(),
                Cursor = UiCursor.CursorFromResource(Resources.ToolCursor_SpiritLevel),
                DocUnit = DocUnitEnum.Pixel,
                DocDpi = 96,
                ShowCheckerboard = true,
            };
            // ContextMenuStrip_Opening cancels every opening, so this menu is not shown over the
            // view.
            _viewer.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
            _viewer.MouseDown += viewer_MouseDown;
            _viewer.MouseUp += viewer_MouseUp;
            _viewer.MouseMove += viewer_MouseMove;
            _viewer.MouseDoubleClick += viewer_MouseDoubleClick;
            _viewer.TouchDown += viewer_TouchDown;
            _viewer.TouchUp += viewer_TouchUp;
            _viewer.TouchMove += viewer_TouchMove;

            // PaintOnTop draws the reference line and its handles. PaintPadding fills the area
            // uncovered when the image is rotated or scaled.
            _viewer.PaintOnTop += viewer_PaintOnTop;
            _viewer.PaintPadding += viewer_PaintPadding;
            _viewer.Rotate += viewer_Rotate;
            // Must be created before CreateCommands, which asks this manager to define its view
            // commands.
            _DocViewManager = new DocViewManager(_viewer);


            // CreateToolStrip reads _AppCommands.Commands[...] images and shortcut texts directly,
            // so every command must be defined before the strips are built.
            CreateCommands();
            CreateMenu();

            CreateToolStrip();
            CreateCommandStrip();

            // ... status
            _statusBar = new UserControl();
            _docTipLabel = new ControlToolLabel(
                 Resources.SpiritLevel,
                 Context.MapKeyToText("SpiritLevelEffect.Tip"),
                 ""
                 );
            // The zoom bar shares the viewer and the command set, so its zoom actions run through
            // the same ExecuteCommand path.
            _docZoomBar = new ControlDocZoomBar(Context, _viewer, _AppCommands);
            _statusBar.Controls.AddRange(new Control[] { _docTipLabel, _docZoomBar});
            
            // ... buttons
            okButton = new Button()
            {
                FlatStyle = System.Windows.Forms.FlatStyle.System,
                BackColor = Color.Transparent,
                AutoSize = false,
            };
            okButton.Text = Context.MapKeyToText("Button.Ok.Text");
            // The click goes through HandleClick into ExecuteCommand, so OK follows the same
            // enable rules and error feedback as the menu item.
            okButton.Tag = // Checked in ControlExtensions.cs -- AppCommands.HandleClick()
                CommandId.FileFinish;
            okButton.Click += _AppCommands.HandleClick;
            cancelButton = new Button()
            {
                FlatStyle = System.Windows.Forms.FlatStyle.System,
                BackColor = Color.Transparent,
                AutoSize = false,
            };
            cancelButton.Text = Context.MapKeyToText("Button.Cancel.Text");
            cancelButton.Tag = // Checked in ControlExtensions.cs -- AppCommands.HandleClick()
                CommandId.FileCancel;
            cancelButton.Click += _AppCommands.HandleClick;

            // Recolors the dialog, viewer border, tip label and OK text when the dark switch above
            // is set.
            if (UseDarkBackGround)
            {
                Color effectBackColor = Color.FromArgb(26, 26, 26);
                Color effectForeColor = Color.FromArgb(200, 200, 200);

                this.BackColor = effectBackColor;
                _viewer.BackgroundColor = effectBackColor;
                _viewer.BorderStyle = BorderStyle.None;
                _docTipLabel.ForeColor = effectForeColor;
                okButton.ForeColor = effectForeColor;
            }

            // Adds all top-level controls. OnLayout places them by hand, which is why none of them
            // is docked.
            Controls.AddRange(new System.Windows.Forms.Control[] { _toolStrip, _commandStrip, _viewer, _statusBar, okButton, cancelButton });
            // Runs after the viewer and both managers exist, because it restores their saved
            // settings into them.
            RestoreOptions();
            // Enter and Escape trigger these buttons. Their clicks are dispatched as FileFinish
            // and FileCancel.
            this.CancelButton = cancelButton;
            this.AcceptButton = okButton;


            ResumeLayout(false);
        }

        /// <summary>
        /// Win32 GetFocus returns the handle of the window with keyboard focus on the calling
        /// thread, or zero if there is none.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetFocus();

        /// <summary>
        /// Runs once the window has real borders, so the insets measured here are the true frame
        /// sizes. For example, with insets of 16 and 39 px at 96 dpi, the minimum size becomes
        /// 361x305.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SuspendLayout();
            // Calculate client size insets for preferred size
            int dialogClientWidth = this.Width - this.ClientSize.Width;
            int dialogClientHeight = this.Height - this.ClientSize.Height;
            this.MinimumSize = new Size(Ui.ScaleWidth(DefaultClientWidth96Dpi) + dialogClientWidth,
                                        Ui.ScaleWidth(266) + dialogClientHeight);
            // The aliased bitmap shares memory with the source surface, and the using block
            // releases it. BgraClone gives the viewer an independent copy, so rotating and drawing
            // never touch the source pixels.
            using (Bitmap image = EffectSourceSurface.CreateAliasedBitmap())
            {
                // Don't modify original image!!
                layerImageClone = image.BgraClone();

                _viewer.Image = layerImageClone;
                // The document's DPI is also written into copied and saved images, when it is
                // positive.
                _viewer.DocDpi = PaintDotNetEx.GetActiveDocumentDpi();
            }
            ResumeLayout(false);
            PerformLayout();
            _viewer.Select();
            // Bounds are captured before base.OnLoad and restored afterwards when the host
            // remembers bounds, so base.OnLoad cannot override the restored window placement.
            Rectangle bounds = this.Bounds;

            base.OnLoad(e);

            if (_HostForm.RememberBounds)
            {
                Bounds = bounds;
            }
        }

        /// <summary>
        /// A null or empty name leaves just the module title; otherwise the result reads, for
        /// example, "a.png - " followed by the title.
        /// </summary>
        private void DialogTitle(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                this.Text = ModuleTitle;
            else
                this.Text = filename + " - " + ModuleTitle;
        }

        /// <summary>
        /// Both branches cancel the opening. The first also clears the one-shot suppression flag
        /// that MouseDownX sets when a handle or the line is grabbed.
        /// </summary>
        void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_viewer.SuppressContextMenu)
            {
                _viewer.SuppressContextMenu = false;
                e.Cancel = true;
            }
            else
                e.Cancel = true;
        }

        // This is the registry subkey that our settings are saved under.
        private string EffectRegistryName
        {
            get
            {
                // Each effect Id gets its own subkey under HKEY_CURRENT_USER, holding the settings
                // of the view and window managers.
                return @"Software\Paint.NET\OptionBasedEffects\" + Context.Id;
            }
        }

        // Saves our settings to the Windows registry.
        private void SaveOptions()
        {
            // We don't want a rude little warning box to appear if we can't save the settings for
            // our effect because it's no big deal.  So, put it in a try-catch block.
            try
            {
                // Create/OpenExisting subkey for our effect under the HKEY_CURRENT_USER -> Software -> Paint.NET -> OptionBasedEffects hive.
                RegistryKey effectRegistryKey = Registry.CurrentUser.CreateSubKey(EffectRegistryName);
                // Each manager writes its own values under the shared key; SpiritLevelDialog
                // itself stores nothing here.
                _DocViewManager.SaveOptions(effectRegistryKey);
                _WindowManager.SaveOptions(effectRegistryKey);

                // Close the registry key (all changes are immediate, there is no need to call "Flush()" or "Close()" or anything like that)
                effectRegistryKey.Close();
            }
            catch
            {
                // Failures are only logged through Ui.Test; closing the dialog continues.
                Ui.Test("Failed to save options to registry");
            }
        }

        // Restores our settings from the Windows registry.
        private void RestoreOptions()
        {
            // We don't want a rude little warning box to appear if we can't restore the settings for
            // our effect because it's no big deal.  So, put it in a try-catch block.
            try
            {
                // Open subkey for our effect under the HKEY_CURRENT_USER -> Software -> Paint.NET hive.
                RegistryKey effectRegistryKey = Registry.CurrentUser.OpenSubKey(EffectRegistryName);

                _DocViewManager.RestoreOptions(effectRegistryKey);
                _WindowManager.RestoreOptions(effectRegistryKey);

                effectRegistryKey.Close();
            }
            catch (Exception ex)
            {
                Ui.Test("Failed to restore options from registry\n  " + ex.Message);
            }
        }


        //////////////////////////////////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////////////////////////////////

        bool Command_InfoAbout(Enum commandId)
        {
            // Shown modally and owned by this dialog. It is reached through the Info menu, F1 and
            // the host's WndProc hook.
            var dlg = new DialogInfoAbout(Context, Context.MapKeyToText("Dialog.Info.About.Title"));
            dlg.ShowDialog(this);
            return true;
        }

        bool Command_InfoKeys(Enum commandId)
        {
            // Modal; it is given the command set, whose shortcut map is built in CreateCommands.
            var dlg = new DialogInfoKeys(Context, Context.MapKeyToText("Dialog.Info.Keys.Title"), _AppCommands);
            dlg.ShowDialog(this);
            return true;
        }


        /// <summary>
        /// Returns false when there is no rotation, so ExecuteCommand flashes and beeps. Otherwise
        /// it renders the rotated image to the clipboard as both PNG and DIB. It returns true even
        /// if that fails, because the error is already shown in a message box.
        /// </summary>
        bool Command_EditCopy(Enum commandId)
        {
            if (_viewer.Angle == 0)
                return false;

            Cursor saveCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            Bitmap image = null;
            // The buttons are disabled and repainted at once because the rotation runs
            // synchronously on the UI thread, and the paint would otherwise wait until it
            // finishes.
            okButton.Enabled = false;
            okButton.Update();
            cancelButton.Enabled = false;
            cancelButton.Update();
            try
            {
                // RotateBitmap returns a new bitmap, which is disposed after the copy whether or
                // not the copy succeeded.
                image = RotateBitmap((Bitmap)_viewer.Image, _viewer.Angle);
                float dpi = (float)_viewer.DocDpi;
                // The document DPI is only written when it is positive; otherwise the resolution
                // copied from the source image stays.
                if (dpi > 0)
                    image.SetResolution(dpi, dpi);

                DataObject dataObject = new DataObject();
                MemoryStream pngMemStream = new MemoryStream();
                image.Save(pngMemStream, ImageFormat.Png);
                // Offers a PNG stream by format name next to a DIB stream, so applications that
                // read either format can paste the result.
                dataObject.SetData("PNG", pngMemStream);
                dataObject.SetData(DataFormats.Dib, true, image.BitmapToDibStream());
                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex)
            {
                Ui.Test("Exception in Copy to Clipboard: " + ex.Message);
                MessageBox.Show(this, ex.Message, "Spirit Level Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (image != null)
                image.Dispose();

            // Restores the buttons and the cursor on both the success and the error path.
            okButton.Enabled = true;
            cancelButton.Enabled = true;
            this.Cursor = saveCursor;

            return true;
        }

        /// <summary>
        /// Rotates the four corners about the image center and allocates a bitmap the size of their
        /// bounding box. Taking min and max over the left and top corner pairs is valid for angles
        /// under 90 degrees, which AngleFromLine keeps within ±45. For example, a 100x100 image at
        /// 45 degrees has corners 70.71 px from the center (50,50): x = (int)-20.71 = -20 and right
        /// = (int)(120.71 + 0.5) = 121, giving a width of 141.
        /// </summary>
        Bitmap RotateBitmap(Bitmap image, double angle)
        {
            PointF docCenter = new PointF((float)image.Width/2, (float)image.Height/2);
            PointF location = ControlImageView.RotateAt(new PointF(0, 0), docCenter, angle);
            PointF location2 = ControlImageView.RotateAt(new PointF(image.Width, 0), docCenter, angle);
            PointF location3 = ControlImageView.RotateAt(new PointF(0, image.Height), docCenter, angle);
            PointF location4 = ControlImageView.RotateAt(new PointF(image.Width, image.Height), docCenter, angle);

            int x = (int)Math.Min(location.X, location3.X);
            int right = (int)(Math.Max(location2.X, location4.X) + 0.5f);

            int y = (int)Math.Min(location.Y, location2.Y);
            int bottom = (int)(Math.Max(location3.Y, location4.Y) + 0.5f);

            // Right and bottom are rounded up by adding 0.5 before the cast, while x and y are
            // cast directly, which truncates toward zero.
            Bitmap bmp = new Bitmap(right - x, bottom - y);
            bmp.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics gc = Graphics.FromImage(bmp))
            {
                // Shifts the bounding box to the bitmap origin and then rotates about the image
                // center. The angle is negated so that the output matches the viewer preview
                // rotated by _viewer.Angle.
                gc.TranslateTransform(-x, -y);
                gc.TranslateTransform(docCenter.X, docCenter.Y);
                gc.RotateTransform((float)(-angle));
                gc.TranslateTransform(-docCenter.X, -docCenter.Y);

                // Source and destination rectangles are both the original size, so only the
                // transform rotates; the image is not rescaled.
                gc.DrawImage(image,
                    new Rectangle(Point.Empty, image.Size),
                    new Rectangle(Point.Empty, image.Size),
                    GraphicsUnit.Pixel);
            }

            return bmp;
        }

        /// <summary>
        /// Maps a token value to its command id and reuses the command path, which also updates the
        /// button image, the tooltip and the token. An unknown value returns without any change.
        /// </summary>
        void SetAutoScale(AutoScaleType autoScale)
        {
            CommandId commandId;
            switch (autoScale)
            {
                case AutoScaleType.Off:
                   commandId = CommandId.EditOptionAutoScaleOff;
                   break;
                case AutoScaleType.In:
                   commandId = CommandId.EditOptionAutoScaleIn;
                   break;
                case AutoScaleType.Out:
                   commandId = CommandId.EditOptionAutoScaleOut;
                   break;
                default:
                   return;
            }
            Command_EditAutoScale(commandId);
        }

        /// <summary>
        /// The parent id cycles In to Off, Off to Out and Out to In; a specific id is applied
        /// directly. The viewer scale is then recomputed from the current angle. For instance, if
        /// CalcScale yields 0.8, In shows 0.8 and Out shows 1.25.
        /// </summary>
        bool Command_EditAutoScale(CommandId commandId)
        {
            // Items as an Option
            if (commandId == CommandId.EditOptionAutoScale)
                switch(_autoScale)
                {
                    case AutoScaleType.In:
                        commandId = CommandId.EditOptionAutoScaleOff;
                        break;
                    case AutoScaleType.Off:
                        commandId = CommandId.EditOptionAutoScaleOut;
                        break;
                    case AutoScaleType.Out:
                        commandId = CommandId.EditOptionAutoScaleIn;
                        break;
                }

            // Items as a checked Menu
            switch (commandId)
            {
                case CommandId.EditOptionAutoScaleOff:
                    _autoScale = AutoScaleType.Off;
                    break;
                case CommandId.EditOptionAutoScaleIn:
                    _autoScale = AutoScaleType.In;
                    break;
                case CommandId.EditOptionAutoScaleOut:
                    _autoScale = AutoScaleType.Out;
                    break;
            }

            // Uses the same mapping as UpdateAngle, so changing the mode without moving the line
            // gives the same scale a new drag would.
            double scale = SpiritLevelToken.CalcScale(_viewer.Angle, _viewer.DocSize);
            switch (_autoScale)
            {
                case AutoScaleType.Off:
                    _viewer.ScaleFactor = 1;
                    break;
                case AutoScaleType.In:
                    _viewer.ScaleFactor = scale;
                    break;
                case AutoScaleType.Out:
                    _viewer.ScaleFactor = 1 / scale;
                    break;
            }
            _viewer.Invalidate();

            // Button
            _autoScaleTSSplitButton.Image = _AppCommands.Commands[commandId].Image;
            _autoScaleTSSplitButton.ToolTipText = _AppCommands.Commands[CommandId.EditOptionAutoScale].Text
                + ": " + _AppCommands.Commands[commandId].Text
                + "\n" + Context.MapKeyToText("ToolStrip.AutoScale.ToolTip") + _AppCommands.ShortCutText(CommandId.EditOptionAutoScale);

            // Pushes the new mode into the token through LoadIntoTokenFromDialog.
            FinishTokenUpdate();
            return true;
        }

        /// <summary>
        /// Counterpart of SetAutoScale for pad areas; an unmatched value leaves everything
        /// unchanged.
        /// </summary>
        void SetPadAreas(PadAreasType padAreas)
        {
            CommandId commandId;
            switch (padAreas)
            {
                case PadAreasType.None:
                    commandId = CommandId.EditOptionPadAreasNone;
                    break;
                case PadAreasType.Primary:
                    commandId = CommandId.EditOptionPadAreasPrimary;
                    break;
                case PadAreasType.Secondary:
                    commandId = CommandId.EditOptionPadAreasSecondary;
                    break;
                case PadAreasType.Keep:
                    commandId = CommandId.EditOptionPadAreasKeep;
                    break;
                case PadAreasType.Mirror:
                    commandId = CommandId.EditOptionPadAreasMirror;
                    break;
                default:
                    return;
            }
            Command_EditPadAreas(commandId);
        }

        /// <summary>
        /// The parent id advances None, Primary, Secondary, Keep, Mirror, then wraps back to None.
        /// A specific id selects that mode directly.
        /// </summary>
        bool Command_EditPadAreas(CommandId commandId)
        {
            // Items as an Option
            if (commandId == CommandId.EditOptionPadAreas)
                switch (_padAreas)
                {
                    case PadAreasType.None:
                        commandId = CommandId.EditOptionPadAreasPrimary;
                        break;
                    case PadAreasType.Primary:
                        commandId = CommandId.EditOptionPadAreasSecondary;
                        break;
                    case PadAreasType.Secondary:
                        commandId = CommandId.EditOptionPadAreasKeep;
                        break;
                    case PadAreasType.Keep:
                        commandId = CommandId.EditOptionPadAreasMirror;
                        break;
                    case PadAreasType.Mirror:
                        commandId = CommandId.EditOptionPadAreasNone;
                        break;
                }

            // Items as a checked Menu
            switch (commandId)
            {
                case CommandId.EditOptionPadAreasNone:
                    _padAreas = PadAreasType.None;
                    break;
                case CommandId.EditOptionPadAreasPrimary:
                    _padAreas = PadAreasType.Primary;
                    break;
                case CommandId.EditOptionPadAreasSecondary:
                    _padAreas = PadAreasType.Secondary;
                    break;
                case CommandId.EditOptionPadAreasKeep:
                    _padAreas = PadAreasType.Keep;
                    break;
                case CommandId.EditOptionPadAreasMirror:
                    _padAreas = PadAreasType.Mirror;
                    break;
            }

            // Thumbnail
            _padAreasTSSplitButton.Image = _AppCommands.Commands[commandId].Image;
            _padAreasTSSplitButton.ToolTipText = _AppCommands.Commands[CommandId.EditOptionPadAreas].Text
                + ": " + _AppCommands.Commands[commandId].Text
                + "\n" + Context.MapKeyToText("ToolStrip.PadAreas.ToolTip") + _AppCommands.ShortCutText(CommandId.EditOptionPadAreas);

            // A repaint is needed because viewer_PaintPadding reads _padAreas on each paint.
            _viewer.Invalidate();
            FinishTokenUpdate();
            return true;
        }

        /// <summary>
        /// Collapses the line to its start point. AngleFromLine then returns 0, and UpdateAngle
        /// resets the viewer, disables the rotation buttons and updates the token.
        /// </summary>
        bool Command_EditResetRotation(Enum commandId)
        {
            docLineEnd = docLineStart;
            UpdateAngle();
            return true;
        }


        /// <summary>
        /// Returns false with no rotation, which triggers error feedback. Cancelling the file
        /// dialog still returns true, so it does not beep.
        /// </summary>
        bool Command_FileSaveAs(Enum commandId)
        {
            if (_viewer.Angle == 0)
                return false;

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".png";
            sfd.Title = Context.MapKeyToText("Dialog.File.SaveAs.Title");
            // The filter offers PNG only, matching ImageFormat.Png used when saving.
            sfd.Filter = "PNG (Portable Network Graphics)|*.png";

            if (sfd.ShowDialog(this) == DialogResult.OK)
            {

                Bitmap image = null;
                try
                {
                    // Uses the same rendering as the clipboard copy, so saved and copied results
                    // match.
                    image = RotateBitmap((Bitmap)_viewer.Image, _viewer.Angle);
                    float dpi = (float)_viewer.DocDpi;
                    if (dpi > 0)
                        image.SetResolution(dpi, dpi);
                    image.Save(sfd.FileName, ImageFormat.Png);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Spirit Level Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (image != null)
                    image.Dispose();

            }
            return true;
        }

        /// <summary>
        /// The OK result tells the host the dialog was accepted, so the token built by
        /// FinishTokenUpdate is applied.
        /// </summary>
        bool Command_FileFinish(Enum commandId)
        {
            DialogResult = DialogResult.OK;
            Close();
            return true;
        }

        bool Command_FileCancel(Enum commandId)
        {
            // Closing goes through the host, leaving DialogResult at its default.
            _HostForm.Command_WindowClose();
            return true;
        }

        bool Command_FileExit(Enum commandId)
        {
            // Exit shares the cancel behavior.
            bool b = Command_FileCancel(commandId);
            return b;
        }


        /// <summary>
        /// Places every control by hand. The menu strip goes at the top, its space counted only
        /// when shown, then insets, then a bottom row 40 px high at 96 dpi. The tool strip and
        /// command strip sit at the top when the toolbar is shown, the viewer gets the rest, and
        /// the status bar and OK/Cancel share the bottom row. In the narrow look all insets and the
        /// separator are 0.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int insetLeft, insetTop, insetRight, insetBottom, sep, bsep;
            if (_HostForm.NarrowLook)
            {
                insetLeft = 0;
                insetTop = 0;
                insetRight = 0;
                insetBottom = 0;
                sep = 0;
                bsep = Ui.ScaleHeight(8);
            }
            else
            {
                insetLeft = Ui.ScaleWidth(8);
                insetTop = Ui.ScaleHeight(8);
                insetRight = Ui.ScaleWidth(8);
                insetBottom = Ui.ScaleHeight(8);
                sep = Ui.ScaleHeight(8);
                bsep = Ui.ScaleHeight(8);
            }
            int docTipLabelHeight = Ui.ScaleHeight(40);
            // The bottom row uses the same height whether it shows the status bar or the OK/Cancel
            // buttons.
            int _statusBarHeight = docTipLabelHeight;

            Rectangle rc = this.ClientRectangle;
            if (_AppMenuStrip != null)
            {
                Size menuSize = _AppMenuStrip.GetPreferredSize(Size.Empty);
                // The menu strip is sized even when hidden, but its height is only taken from the
                // content area when ShowMenuBar is set.
                _AppMenuStrip.Bounds = new Rectangle(rc.X, rc.Y, rc.Width, menuSize.Height);
                if (_HostForm.ShowMenuBar)
                {
                    rc.Y += _AppMenuStrip.Height;
                    rc.Height -= _AppMenuStrip.Height;
                }
            }

            rc.Y += insetTop;
            rc.Height -= insetTop + insetBottom;
            rc.X += insetLeft;
            rc.Width -= insetLeft + insetRight;


            if (_HostForm.ShowStatusBar == true)
            {
                rc.Height -= _statusBarHeight + sep;
            }
            // r is the top of the bottom row: one separator below the content area.
            int r = rc.Bottom + sep;

            Size oks, cans;
            oks = okButton.GetPreferredSize(Size.Empty);
            cans = cancelButton.GetPreferredSize(Size.Empty);
            // Both buttons take the wider preferred width, and each is at least as wide as the row
            // is high.
            oks.Width = cans.Width = Math.Max(oks.Width, cans.Width);
            if (cans.Width < _statusBarHeight) cans.Width = _statusBarHeight;

            cancelButton.Bounds = new Rectangle(rc.Right - cancelButton.Width, r, cans.Width, _statusBarHeight);
            // OK and Cancel are only visible without the toolbar, because the toolbar carries its
            // own Finish and Cancel buttons.
            cancelButton.Visible = !_HostForm.ShowToolBar;

            if (oks.Width < _statusBarHeight) oks.Width = _statusBarHeight;
            // OK sits left of Cancel with an insetRight gap between them.
            okButton.Bounds = new Rectangle(cancelButton.Left - insetRight - okButton.Width, r, oks.Width, _statusBarHeight);
            okButton.Visible = !_HostForm.ShowToolBar;

            _commandStrip.Visible = _HostForm.ShowToolBar;
            _commandStrip.Bounds = new Rectangle(rc.Right - _commandStrip.Width, rc.Top, _commandStrip.Width, _commandStrip.Height);
            _toolStrip.Visible = _HostForm.ShowToolBar;
            // The tool strip takes the width left of the right-aligned command strip.
            _toolStrip.Bounds = new Rectangle(rc.Left, rc.Top, rc.Width - _commandStrip.Width, _toolStrip.Height);
            // Matches Commandid_IsEnabled, which disables the pad-area commands while auto-scale
            // is In.
            _padAreasTSSplitButton.Enabled = _autoScale != AutoScaleType.In;

            if (_HostForm.ShowToolBar)
            {
                // The viewer starts below the strips, with an insetBottom gap.
                rc.Y += _toolStrip.Height + insetBottom;
                rc.Height -= _toolStrip.Height + insetBottom;
            }

            _viewer.Bounds = new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);

            // The status bar runs from the left edge to just before OK, or to the right edge when
            // the buttons are hidden.
            _statusBar.Bounds = new Rectangle(rc.Left, r,
                                    (okButton.Visible ? okButton.Left - bsep : rc.Right) - rc.Left,
                                    _statusBarHeight);

            Size lsize = _docTipLabel.PreferredSize;
            // Divides the spare height into thirds. For example, a 40 px row with a 15 px label
            // gives ty = (40 - 30) / 3 = 3. The zoom bar fills the lower half.
            int ty = (_statusBarHeight - 2 * lsize.Height) / 3;
            _docTipLabel.Bounds = new Rectangle(_HostForm.NarrowLook ? Ui.ScaleWidth(2) : 0, ty,
                _statusBar.Width, lsize.Height);
            _docZoomBar.Bounds = new Rectangle(_HostForm.NarrowLook ? Ui.ScaleWidth(2) : 0, _statusBarHeight/2,
                _statusBar.Width, _statusBarHeight/2);

            base.OnLayout(levent);
        }

        /// <summary>
        /// AppFormHost sees each message first. WM_IGNORE passes the message on to the base form,
        /// and IDC_INFO_ABOUT opens About. Any other result consumes the message without calling
        /// the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (AppFormHost.WndProcForm(_HostForm, ref m))
            {
                case AppFormHost.WM_IGNORE:
                    base.WndProc(ref m);
                    break;
                case AppFormHost.IDC_INFO_ABOUT:
                    ExecuteCommand(CommandId.InfoAbout, false);
                    break;
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // F1 will also open the Help
            ExecuteCommand(CommandId.InfoAbout, false);
            // Marking the event handled stops it from bubbling to parent controls.
            hevent.Handled = true;
        }

        /// <summary>
        /// Returns false while the menu strip is active, so keys go to menu navigation. Otherwise
        /// it runs a mapped command and reports the key as handled. F1 is reported as handled even
        /// when no command is mapped to it.
        /// </summary>
        bool HandleCommandKey(Keys keyData)
        {
            if (_AppMenuStrip.IsActivated == true)
                return false;


            // TryGetValue overwrites commandId with the mapped id, or with the default when there
            // is no mapping.
            Enum commandId = CommandId.None;
            if (_AppCommands.CommandsKeysMap.TryGetValue(keyData, out commandId))
            {
                ExecuteCommand(commandId, true);
                return true;
            }

            switch (keyData)
            {
                case Keys.F1:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when nothing has focus or when the focused window is not a .NET control.
        /// </summary>
        Control GetFocusedControl()
        {
            Control focusedControl = null;
            // To get hold of the focused control:
            IntPtr focusedHandle = GetFocus();
            if (focusedHandle != IntPtr.Zero)
                // Note that if the focused Control is not a .Net control, then this will return null.
                focusedControl = Control.FromHandle(focusedHandle);
            return focusedControl;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // A debug key that logs the focused control through Ui.Test.
            if (keyData == AppCommands.Debug_ControlKey_Info)
            {
                Control focusedControl = GetFocusedControl();
                Ui.Test("--- focusedControl=" + focusedControl + " Name=" + focusedControl.Name);
            }


            // --- view ---
            if (_viewer.HandleProcessCmdKey(ref msg, keyData))
                return true;

            // --- menu/command ---
            if (HandleCommandKey(keyData))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Saves the settings before the controls are torn down, because the managers read
            // their state from them.
            SaveOptions();

            // The images are detached from the viewer before the clone is disposed, so the viewer
            // holds no reference to a disposed bitmap.
            _viewer.Image = null;
            _viewer.EmptyImage = null;
            if (layerImageClone != null)
            {
                layerImageClone.Dispose();
                layerImageClone = null;
            }

            base.OnClosing(e);
        }

        // ---- New Helper functions -----------

        // Calculates an Image (if needed) from a static Color.
        Bitmap ViewColor_Image(ref Bitmap image, Color color)
        {
            if (image == null)
                image = new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));
            using (Graphics gc = Graphics.FromImage(image))
            {
                using (Brush solidBrush = new SolidBrush(color))
                {
                    gc.FillRectangle(solidBrush, new Rectangle(0, 0, image.Width, image.Height));
                }
                gc.DrawRectangle(SystemPens.ControlLight, 0, 0, image.Width - 1, image.Height - 1);
            }
            return image;
        }

        // ---- AppCommands -----------

        void CreateCommands()
        {
            // Root often only as DropDown
            _AppCommands.Define(CommandId.File, "Command.File", Keys.None, null);
            _AppCommands.Define(CommandId.FileSaveAs, "Command.File.SaveAs", Keys.S | Keys.Control | Keys.Shift, Resources.FileSaveAs16);
            _AppCommands.AddKey(CommandId.FileSaveAs, Keys.S | Keys.Control);
            _AppCommands.Define(CommandId.FileFinish, "Command.File.Finish", Keys.None, Resources.PaintDotNet_Icons_ToolConfigStrip_CommitButton);
            _AppCommands.Define(CommandId.FileCancel, "Command.File.Cancel", Keys.None, Resources.PaintDotNet_Icons_CancelIcon);

            _AppCommands.Define(CommandId.Edit, "Command.Edit", Keys.None, null);
            _AppCommands.Define(CommandId.EditCut, "Command.Edit.Cut", Keys.X | Keys.Control, Resources.EditCut16);
            _AppCommands.Define(CommandId.EditCopy, "Command.Edit.Copy", Keys.C | Keys.Control, Resources.EditCopy16);
            _AppCommands.Define(CommandId.EditPaste, "Command.Edit.Paste", Keys.V | Keys.Control, Resources.EditPaste16);

            // Ctrl+R cycles auto-scale, Ctrl+F cycles pad areas, and Ctrl+D below resets the
            // rotation.
            _AppCommands.Define(CommandId.EditOptionAutoScale, "Command.Edit.OptionAutoScale", Keys.R | Keys.Control, null);
            _AppCommands.Define(CommandId.EditOptionAutoScaleIn, "Command.Edit.OptionAutoScale.In", Keys.None, Resources.EditAutoScaleIn32);
            _AppCommands.Define(CommandId.EditOptionAutoScaleOff, "Command.Edit.OptionAutoScale.Off", Keys.None, Resources.EditAutoScaleOff32);
            _AppCommands.Define(CommandId.EditOptionAutoScaleOut, "Command.Edit.OptionAutoScale.Out", Keys.None, Resources.EditAutoScaleOut32);
            _AppCommands.Define(CommandId.EditOptionPadAreas, "Command.Edit.OptionPadAreas", Keys.F | Keys.Control, Resources.EditPadAreas32);
            _AppCommands.Define(CommandId.EditOptionPadAreasNone, "Command.Edit.OptionPadAreas.None", Keys.None, Resources.EditPadAreasNone32);
            _AppCommands.Define(CommandId.EditOptionPadAreasPrimary, "Command.Edit.OptionPadAreas.Primary", Keys.None, Resources.EditPadAreasPrimary32);
            _AppCommands.Define(CommandId.EditOptionPadAreasSecondary, "Command.Edit.OptionPadAreas.Secondary", Keys.None, Resources.EditPadAreasSecondary32);
            _AppCommands.Define(CommandId.EditOptionPadAreasKeep, "Command.Edit.OptionPadAreas.Keep", Keys.None, Resources.EditPadAreasKeep32);
            _AppCommands.Define(CommandId.EditOptionPadAreasMirror, "Command.Edit.OptionPadAreas.Mirror", Keys.None, Resources.EditPadAreasMirror32);

            _AppCommands.Define(CommandId.EditResetRotation, "Command.Edit.ResetRotation", Keys.D | Keys.Control, null);

            _DocViewManager.CreateCommands(_AppCommands, Resources.ResourceManager);
            _WindowManager.CommandWindow_CreateCommands(_AppCommands, Resources.ResourceManager);

            _AppCommands.Define(CommandId.Info, "Command.Info", Keys.None, null);
            _AppCommands.Define(CommandId.InfoAbout, "Command.Info.About", Keys.None, Resources.SpiritLevel);
            _AppCommands.Define(CommandId.InfoKeys, "Command.Info.Keys", Keys.None, null);
        }

        /// <summary>
        /// Builds File, Edit, the two managers' menus and Info, in that order. The option sub-menus
        /// use radio items, whose checks come from AdaptCommandMenuItem.
        /// </summary>
        void CreateMenu()
        {
            // MenuBar
            _AppMenuStrip = new AppMenuStrip(this);

            // File
            ToolStripMenuItem tsmFile = (ToolStripMenuItem)_AppCommands.CommandId_AddDropDown(_AppMenuStrip, CommandId.File);
            _AppCommands.CommandId_AddMenuItem(tsmFile, CommandId.FileSaveAs);
            _AppCommands.CommandId_AddSeparator(tsmFile);
            _AppCommands.CommandId_AddMenuItem(tsmFile, CommandId.FileFinish);
            _AppCommands.CommandId_AddMenuItem(tsmFile, CommandId.FileCancel);

            // Edit
            ToolStripMenuItem tsmEdit = (ToolStripMenuItem)_AppCommands.CommandId_AddDropDown(_AppMenuStrip, CommandId.Edit);
            _AppCommands.CommandId_AddMenuItem(tsmEdit, CommandId.EditCut);
            _AppCommands.CommandId_AddMenuItem(tsmEdit, CommandId.EditCopy);
            _AppCommands.CommandId_AddMenuItem(tsmEdit, CommandId.EditPaste);
            _AppCommands.CommandId_AddSeparator(tsmEdit);

            // The parent entry becomes a sub-menu holding the three auto-scale modes as radio
            // items.
            ToolStripMenuItem option = _AppCommands.CommandId_AddDropDown(tsmEdit, CommandId.EditOptionAutoScale);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionAutoScaleIn);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionAutoScaleOff);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionAutoScaleOut);

            option = _AppCommands.CommandId_AddDropDown(tsmEdit, CommandId.EditOptionPadAreas);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionPadAreasNone);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionPadAreasPrimary);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionPadAreasSecondary);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionPadAreasKeep);
            _AppCommands.AddAsRadioMenuItem(option, CommandId.EditOptionPadAreasMirror);

            _AppCommands.CommandId_AddSeparator(tsmEdit);
            _AppCommands.CommandId_AddMenuItem(tsmEdit, CommandId.EditResetRotation);

            _DocViewManager.CreateMenu(_AppCommands, _AppMenuStrip);
            _WindowManager.CreateMenu(_AppCommands, _AppMenuStrip);

            // Info
            ToolStripMenuItem tsmInfo = (ToolStripMenuItem)_AppCommands.CommandId_AddDropDown(_AppMenuStrip, CommandId.Info);
            _AppCommands.CommandId_AddMenuItem(tsmInfo, CommandId.InfoAbout);
            _AppCommands.CommandId_AddMenuItem(tsmInfo, CommandId.InfoKeys);
        }

        /// <summary>
        /// Switches for the feedback given when a command is refused or fails.
        /// </summary>
        bool Error_Beeps = true;
        bool Error_FlashesTheWindow = true;

        /// <summary>
        /// Does nothing for a disabled id apart from the feedback. An enabled id is offered first
        /// to the view manager and then to the window manager, and either can claim it and return.
        /// Otherwise the local handler's result decides: EditPaste, unknown ids and handlers that
        /// return false all end in a window flash and a system beep.
        /// </summary>
        void ExecuteCommand(Enum commandId, bool key)
        {
            bool executed = false;
            if (Commandid_IsEnabled(commandId))
            {
                // The key flag is passed on so the managers can tell keyboard calls from menu
                // clicks.
                if (_DocViewManager.Execute((CommandViewId)commandId, key))
                    return;

                if (_WindowManager.Execute((CommandWindowId)commandId, key))
                    return;

                switch ((CommandId)commandId)
                {
                    case CommandId.FileSaveAs:
                        executed = Command_FileSaveAs(commandId);
                        break;
                    case CommandId.FileFinish:
                        executed = Command_FileFinish((CommandId)commandId);
                        break;
                    case CommandId.FileCancel:
                        executed = Command_FileCancel((CommandId)commandId);
                        break;
                    case CommandId.FileExit:
                        executed = Command_FileExit((CommandId)commandId);
                        break;
                    case CommandId.EditCopy:
                        executed = Command_EditCopy(commandId);
                        break;
                    case CommandId.EditPaste:
                        break;
                    case CommandId.EditOptionAutoScale:
                        executed = Command_EditAutoScale((CommandId)commandId);
                        break;
                    case CommandId.EditOptionAutoScaleOff:
                        executed = Command_EditAutoScale((CommandId)commandId);
                        break;
                    case CommandId.EditOptionAutoScaleIn:
                        executed = Command_EditAutoScale((CommandId)commandId);
                        break;
                    case CommandId.EditOptionAutoScaleOut:
                        executed = Command_EditAutoScale((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreas:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreasNone:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreasPrimary:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreasSecondary:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreasKeep:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditOptionPadAreasMirror:
                        executed = Command_EditPadAreas((CommandId)commandId);
                        break;
                    case CommandId.EditResetRotation:
                        executed = Command_EditResetRotation(commandId);
                        break;
                    case CommandId.InfoAbout:
                        executed = Command_InfoAbout((CommandId)commandId);
                        break;
                    case CommandId.InfoKeys:
                        executed = Command_InfoKeys((CommandId)commandId);
                        break;
                }
            }
            if (!executed)
            {
                if(Error_FlashesTheWindow)
                    UiGeneral.FlashWindow(Handle, UiGeneral.FlashWindowFlags.FLASHW_ALL, 5, 100);
                if (Error_Beeps)
                    SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Manager ids are delegated to their managers. Save, Copy and Reset need a nonzero angle,
        /// pad-area commands are off while auto-scale is In, and Cut and Paste are disabled. Any id
        /// not listed returns false.
        /// </summary>
        bool Commandid_IsEnabled(Enum commandId)
        {
            if (commandId is CommandViewId)
                return _DocViewManager.IsCommandEnabled((CommandViewId)commandId);
            if (commandId is CommandWindowId)
                return _WindowManager.IsCommandEnabled((CommandWindowId)commandId);

            if (commandId is CommandId)
                switch ((CommandId)commandId)
                {
                    case CommandId.FileSaveAs:
                        return _viewer.Angle != 0;
                    case CommandId.FileFinish:
                        return true;
                    case CommandId.FileCancel:
                        return true;
                    case CommandId.FileExit:
                        return true;

                    case CommandId.EditCut:
                        return false;
                    case CommandId.EditCopy:
                        return _viewer.Angle != 0;
                    case CommandId.EditPaste:
                        return false;

                    case CommandId.EditOptionAutoScale:
                        return true;
                    case CommandId.EditOptionAutoScaleOff:
                        return true;
                    case CommandId.EditOptionAutoScaleIn:
                        return true;
                    case CommandId.EditOptionAutoScaleOut:
                        return true;
                    case CommandId.EditOptionPadAreas:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditOptionPadAreasNone:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditOptionPadAreasPrimary:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditOptionPadAreasSecondary:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditOptionPadAreasKeep:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditOptionPadAreasMirror:
                        return _autoScale != AutoScaleType.In;
                    case CommandId.EditResetRotation:
                        return _viewer.Angle != 0;

                    case CommandId.InfoAbout:
                        return true;
                    case CommandId.InfoKeys:
                        return true;

                }
            return false;
        }

        /// <summary>
        /// Called by AppCommands for a menu item it is preparing. It sets Enabled from the same
        /// rules ExecuteCommand checks and ticks the radio item of the current mode.
        /// </summary>
        void AdaptCommandMenuItem(Enum commandId, ToolStripMenuItem tsmi)
        {
            tsmi.Enabled = Commandid_IsEnabled(commandId);

            // common adapter
            if (commandId is CommandViewId)
                _DocViewManager.AdaptMenuItem(tsmi);
            else if (commandId is CommandWindowId)
                _WindowManager.AdaptMenuItem(tsmi);

            // spezial adapter
            else if (commandId is CommandId)
                switch ((CommandId)commandId)
                {
                    case CommandId.EditOptionAutoScaleOff:
                        tsmi.Checked = _autoScale == AutoScaleType.Off;
                        break;
                    case CommandId.EditOptionAutoScaleIn:
                        tsmi.Checked = _autoScale == AutoScaleType.In;
                        break;
                    case CommandId.EditOptionAutoScaleOut:
                        tsmi.Checked = _autoScale == AutoScaleType.Out;
                        break;
                    case CommandId.EditOptionPadAreasNone:
                        tsmi.Checked = _padAreas == PadAreasType.None;
                        break;
                    case CommandId.EditOptionPadAreasPrimary:
                        tsmi.Checked = _padAreas == PadAreasType.Primary;
                        break;
                    case CommandId.EditOptionPadAreasSecondary:
                        tsmi.Checked = _padAreas == PadAreasType.Secondary;
                        break;
                    case CommandId.EditOptionPadAreasKeep:
                        tsmi.Checked = _padAreas == PadAreasType.Keep;
                        break;
                    case CommandId.EditOptionPadAreasMirror:
                        tsmi.Checked = _padAreas == PadAreasType.Mirror;
                        break;
                }
        }

        /// <summary>
        /// Hit-tests a handle in view coordinates, using a square of radius r: rCircle for mouse,
        /// half of 40 scaled px for touch. For example, with a handle at (100,100) and r = 4, a
        /// pointer at (103,98) hits and sets offset to (3,-2). The offset is computed even when the
        /// test misses.
        /// </summary>
        bool DocPointContains(PointF docPoint, Point viewPoint, bool touch, out Size offset)
        {
            float r = touch ? Ui.ScaleHeight(40)/2 : rCircle;
            PointF docCenter = _viewer.DocPointToView(docPoint);
            offset = new Size(viewPoint.X - (int)docCenter.X, viewPoint.Y - (int)docCenter.Y);
            RectangleF circleBounds = new RectangleF(docCenter.X - r, docCenter.Y - r,
                r * 2, r * 2);
            return circleBounds.Contains(viewPoint);
        }

        /// <summary>
        /// True when the pointer lies within r of the segment, measured in view pixels so that zoom
        /// does not change the grab distance.
        /// </summary>
        bool DocLineContains(PointF docStartPoint, PointF docEndPoint, Point viewPoint, bool touch)
        {
            float r = touch ? Ui.ScaleHeight(40)/2 : rCircle;
            PointF startPoint = _viewer.DocPointToView(docStartPoint);
            PointF endPoint = _viewer.DocPointToView(docEndPoint);
            return LineSegmentToPointDistance(startPoint, endPoint, viewPoint) <= r;
        }

        /// <summary>
        /// The dot product of (p2 - p1) and (p - p2); it is positive when p lies beyond p2 along
        /// p1→p2. For example, (0,0), (10,0), (12,3) gives 10*2 + 0*3 = 20.
        /// </summary>
        float Dot(PointF p1, PointF p2, PointF p)
        {
            // get dot product of e1, e2  
            PointF v1 = new PointF(p2.X - p1.X, p2.Y - p1.Y);
            PointF v2 = new PointF(p.X - p2.X, p.Y - p2.Y);
            return (v1.X * v2.X + v1.Y * v2.Y);
        }

        /// <summary>
        /// The cross product of (p2 - p1) and (p - p1): twice the signed triangle area, which
        /// divided by the segment length gives the perpendicular distance. For example, (0,0),
        /// (10,0), (5,3) gives 30, and 30 / 10 = 3.
        /// </summary>
        float Cross(PointF p1, PointF p2, PointF p)
        {
            PointF v1 = new PointF(p2.X - p1.X, p2.Y - p1.Y);
            PointF v2 = new PointF(p.X - p1.X, p.Y - p1.Y);
            return (v1.X * v2.Y - v1.Y * v2.X);
        }

        double PointDistance(PointF p1, PointF p2)
        {
            float x = p1.X - p2.X;
            float y = p1.Y - p2.Y;
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Distance from p to the infinite line through p1 and p2.
        /// </summary>
        double LineToPointDistance(PointF p1, PointF p2, PointF p)
        {
            return Math.Abs(Cross(p1, p2, p) / PointDistance(p1, p2));
        }

        /// <summary>
        /// If p lies beyond either end, returns the distance to that end; otherwise returns the
        /// perpendicular distance. For example, with p1 (0,0), p2 (10,0) and p (12,3), the first
        /// test fires and the result is √13 ≈ 3.61.
        /// </summary>
        double LineSegmentToPointDistance(PointF p1, PointF p2, PointF p)
        {
            // compare versus triangle
            double d = Cross(p1, p2, p) / PointDistance(p1, p2);
            float d1 = Dot(p1, p2, p);   // p beyond p2?
            if (d1 > 0) return PointDistance(p2, p);

            float d2 = Dot(p2, p1, p); // p beyond p1?
            if (d2 > 0) return PointDistance(p1, p);

            return Math.Abs(d);
        }

        /// <summary>
        /// Same tests, but a point beyond either end gets double.MaxValue, so only points alongside
        /// the segment count.
        /// </summary>
        double LineSegmentToPointDistanceAbs(PointF p1, PointF p2, PointF p)
        {
            // compare versus triangle
            double d = Cross(p1, p2, p) / PointDistance(p1, p2);
            float d1 = Dot(p1, p2, p);  // p beyond p2?
            if (d1 > 0) return double.MaxValue;

            float d2 = Dot(p2, p1, p); // p beyond p1?
            if (d2 > 0) return double.MaxValue;

            return Math.Abs(d);
        }

        void viewer_TouchDown(object sender, MouseEventArgs e)
        {
            MouseDownX(sender, e, true);
        }

        void viewer_MouseDown(object sender, MouseEventArgs e)
        {
            MouseDownX(sender, e, false);
        }

        /// <summary>
        /// Only the left button or touch starts a drag. The end handle wins over the start handle,
        /// which wins over the line body; a press on empty space prepares a new line. Grabbing an
        /// existing element also suppresses the next context menu. AutoBorderScroll lets the view
        /// scroll while dragging near its edge.
        /// </summary>
        void MouseDownX(object sender, MouseEventArgs e, bool touch)
        {
            if (e.Button == MouseButtons.Left || touch)
            {
                // Check if we got a HotElem
                if (docLineStart != docLineEnd)
                {
                    if (DocPointContains(docLineEnd, e.Location, touch, out dragOffset))
                    {
                        dragDelayed = true;
                        dragDelayedPoint = e.Location;
                        dragMode = DragMode.DragEndPoint;
                        _viewer.AutoBorderScroll = true;
                        _viewer.SuppressContextMenu = true;
                        return;
                    }
                    if (DocPointContains(docLineStart, e.Location, touch, out dragOffset))
                    {
                        dragDelayed = true;
                        dragDelayedPoint = e.Location;
                        dragMode = DragMode.DragStartPoint;
                        _viewer.AutoBorderScroll = true;
                        _viewer.SuppressContextMenu = true;
                        return;
                    }
                    if (DocLineContains(docLineStart, docLineEnd,
                            e.Location, touch))
                    {
                        dragDelayed = true;
                        dragDelayedPoint = e.Location;
                        dragMode = DragMode.DragLine;
                        _viewer.AutoBorderScroll = true;
                        // DragLine needs no offset, because MouseMoveX moves the line by the
                        // pointer's delta from dragDocPoint.
                        dragOffset = Size.Empty;
                        _viewer.SuppressContextMenu = true;
                        dragDocPoint = _viewer.ViewPointToDoc(e.Location);
                        dragDocStart = docLineStart;
                        dragDocEnd = docLineEnd;
                        return;
                    }
                }
                // Ok, becomes new EndPoint
                dragDelayed = true;
                dragDelayedPoint = e.Location;
                dragMode = DragMode.DragPoint;
                _viewer.AutoBorderScroll = true;
                dragOffset = Size.Empty;
                // Highlights the end handle of the line about to be drawn.
                hotElem = HotElem.EndPoint;
            }
        }

        void viewer_TouchUp(object sender, MouseEventArgs e)
        {
            MouseUpX(sender, e, true);
        }

        void viewer_MouseUp(object sender, MouseEventArgs e)
        {
            MouseUpX(sender, e, false);
        }

        /// <summary>
        /// Ends a drag. If the pointer left the click square, a pending DragPoint first becomes a
        /// line starting at the press point, and the released handle is set to the final pointer
        /// position. The angle is recomputed only here, so the preview rotates on release, not
        /// during the drag. A plain click leaves the line and the angle unchanged.
        /// </summary>
        void MouseUpX(object sender, MouseEventArgs e, bool touch)
        {
            if (e.Button == MouseButtons.Left || touch)
            {
                if (dragMode != DragMode.None)
                {
                    if (dragDelayed)
                        dragDelayed = new Rectangle(dragDelayedPoint.X - 1, dragDelayedPoint.Y - 1, 3, 3).Contains(e.Location);

                    // Only if is is not a single-click
                    if (!dragDelayed)
                    {
                        if (dragMode == DragMode.DragPoint)
                        {
                            dragMode = DragMode.DragEndPoint;
                            docLineStart = _viewer.ViewPointToDoc(dragDelayedPoint);
                            docLineEnd = docLineStart;
                            _viewer.Invalidate();
                        }

                        // DragLine is absent here because MouseMoveX has already moved both ends.
                        PointF docPoint = _viewer.ViewPointToDoc(e.Location - dragOffset);
                        if (dragMode == DragMode.DragEndPoint)
                            docLineEnd = docPoint;
                        else if (dragMode == DragMode.DragStartPoint)
                            docLineStart = docPoint;

                        UpdateAngle();
                    }
                    dragMode = DragMode.None;
                    _viewer.AutoBorderScroll = false;
                }
            }
        }

        void viewer_TouchMove(object sender, MouseEventArgs e)
        {
            MouseMoveX(sender, e, true);
        }

        void viewer_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMoveX(sender, e, false);
        }

        /// <summary>
        /// During a drag it moves the grabbed part and repaints without recomputing the angle; no
        /// button is checked here. Without a drag it updates the hover highlight, but only when a
        /// line exists, and repaints only when the hot element changes.
        /// </summary>
        void MouseMoveX(object sender, MouseEventArgs e, bool touch)
        {
            if (dragMode != DragMode.None)
            {
                if (dragDelayed)
                    dragDelayed = new Rectangle(dragDelayedPoint.X - 1, dragDelayedPoint.Y - 1, 3, 3).Contains(e.Location);

                // Only if is is not a single-click
                if (!dragDelayed)
                {
                    if (dragMode == DragMode.DragPoint)
                    {
                        dragMode = DragMode.DragEndPoint;
                        docLineStart = _viewer.ViewPointToDoc(dragDelayedPoint);
                        docLineEnd = docLineStart;
                        _viewer.Invalidate();
                    }

                    PointF docPoint = _viewer.ViewPointToDoc(e.Location - dragOffset);
                    switch (dragMode)
                    {
                        case DragMode.DragEndPoint:
                            docLineEnd = docPoint;
                            break;
                        case DragMode.DragStartPoint:
                            docLineStart = docPoint;
                            break;
                        case DragMode.DragLine:
                            // Each end moves by the pointer's offset from the press point. For
                            // example, with a press at (10,10), a line (0,0)-(20,5) and the
                            // pointer now at (13,8), the line becomes (3,-2)-(23,3).
                            docLineStart = new PointF(dragDocStart.X + docPoint.X - dragDocPoint.X, dragDocStart.Y + docPoint.Y - dragDocPoint.Y);
                            docLineEnd = new PointF(dragDocEnd.X + docPoint.X - dragDocPoint.X, dragDocEnd.Y + docPoint.Y - dragDocPoint.Y);
                            break;
                    }
                    _viewer.Invalidate();
                    return;
                }
            }
            else
            {
                HotElem hotElemNow = hotElem;
                if (docLineStart != docLineEnd)
                {
                    if (DocPointContains(docLineEnd, e.Location, false, out dragOffset))
                    {
                        hotElemNow = HotElem.EndPoint;
                    }
                    else if (DocPointContains(docLineStart, e.Location, false, out dragOffset))
                    {
                        hotElemNow = HotElem.StartPoint;
                    }
                    else if (DocLineContains(docLineStart, docLineEnd,
                    e.Location, false))
                    {
                        hotElemNow = HotElem.Line;
                    }
                    else
                    {
                        hotElemNow = HotElem.None;
                    }
                    if (hotElemNow != hotElem)
                    {
                        hotElem = hotElemNow;
                        _viewer.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels any drag and resets the rotation through the command path. With no rotation,
        /// reset is disabled, so a double-click then flashes and beeps.
        /// </summary>
        void viewer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            dragMode = DragMode.None;
            _viewer.AutoBorderScroll = false;

            if (e.Button == MouseButtons.Left)
                ExecuteCommand(CommandId.EditResetRotation, false);
        }

        /// <summary>
        /// Sets the viewer angle from the line and the scale from _autoScale, as
        /// Command_EditAutoScale does. It enables the Finish, Copy and Save buttons only for a
        /// nonzero angle, then updates the token.
        /// </summary>
        void UpdateAngle()
        {
            double angle = AngleFromLine();
            double scale = SpiritLevelToken.CalcScale(angle, _viewer.DocSize);
            _viewer.Angle = angle;
            switch (_autoScale)
            {
                case AutoScaleType.Off:
                    _viewer.ScaleFactor = 1;
                    break;
                case AutoScaleType.In:
                    _viewer.ScaleFactor = scale;
                    break;
                case AutoScaleType.Out:
                    _viewer.ScaleFactor = 1 / scale;
                    break;
            }
            _viewer.Invalidate();

            _finishTSButton.Enabled = _viewer.Angle != 0;
            _copyRotatedTSButton.Enabled = _viewer.Angle != 0;
            _saveRotatedTSButton.Enabled = _viewer.Angle != 0;

            FinishTokenUpdate();
        }

        /// <summary>
        /// Converts the line direction to degrees in (-180,180] and folds it into [-45,45], so a
        /// nearly horizontal or nearly vertical line drawn in either direction gives a small
        /// correction. For example, (0,0)→(1,10) is 84.29, minus 90 gives -5.71. (0,0)→(-10,1) is
        /// 174.29, minus 180 also gives -5.71. Exactly -135 becomes +45, and exactly 135 becomes
        /// -45.
        /// </summary>
        double AngleFromLine()
        {
            if (docLineStart == docLineEnd)
                return 0;

            double rad = Math.Atan2(
                docLineEnd.Y - docLineStart.Y,
                docLineEnd.X - docLineStart.X);
            double deg = rad / Math.PI * 180;
            if (deg < -45.0)
            {
                if (deg <= -135.0)
                    deg += 180;
                else
                    deg += 90;
            }
            else if (deg > 45.0)
            {
                if (deg >= 135.0)
                    deg -= 180;
                else
                    deg -= 90;
            }
            return deg;
        }

        void viewer_PaintOnTop(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Draws only when a line exists, matching the hit tests, which also ignore a collapsed
            // line.
            if (docLineStart != docLineEnd)
            {
                PointF startPoint = _viewer.DocPointToView(docLineStart);
                PointF endPoint = _viewer.DocPointToView(docLineEnd);
                using (Pen selectedPen = new Pen(hotElem == HotElem.Line ? Color.Red : Color.Black, (float)Ui.ScaleWidth(1)))
                {
                    using (Pen unselectedPen = new Pen(Color.White, (float)Ui.ScaleWidth(1)))
                    {
                        unselectedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        // A solid black line (red when hot) is overdrawn with a white dashed line,
                        // so the line shows on both light and dark pixels.
                        g.DrawLine(selectedPen, startPoint, endPoint);
                        g.DrawLine(unselectedPen, startPoint, endPoint);
                        // Handles are filled white, or red when hot, and outlined with the line
                        // pen, at radius rCircle in view pixels.
                        using (SolidBrush b = new SolidBrush(hotElem == HotElem.StartPoint ? Color.Red : Color.White))
                        {
                            g.FillEllipse(b, new RectangleF(startPoint.X - rCircle, startPoint.Y - rCircle, rCircle * 2, rCircle * 2));
                        }
                        g.DrawEllipse(selectedPen, new RectangleF(startPoint.X - rCircle, startPoint.Y - rCircle, rCircle * 2, rCircle * 2));
                        using (SolidBrush b = new SolidBrush(hotElem == HotElem.EndPoint ? Color.Red : Color.White))
                        {
                            g.FillEllipse(b, new RectangleF(endPoint.X - rCircle, endPoint.Y - rCircle, rCircle * 2, rCircle * 2));
                        }
                        g.DrawEllipse(selectedPen, new RectangleF(endPoint.X - rCircle, endPoint.Y - rCircle, rCircle * 2, rCircle * 2));
                    }
                }
            }
            
            g.ResetTransform();
        }

        /// <summary>
        /// Fills ViewDocBounds according to _padAreas: the primary or secondary palette color, the
        /// unrotated image stretched to the bounds for Keep, or mirrored tiles for Mirror. None
        /// paints nothing.
        /// </summary>
        void viewer_PaintPadding(object sender, PaintEventArgs e)
        {
            switch (_padAreas)
            {
                case PadAreasType.Primary:
                    using (SolidBrush solidBrush = new SolidBrush((Color)Effect.EnvironmentParameters.PrimaryColor))
                        e.Graphics.FillRectangle(solidBrush, _viewer.ViewDocBounds);
                    break;
                case PadAreasType.Secondary:
                    using (SolidBrush solidBrush = new SolidBrush((Color)Effect.EnvironmentParameters.SecondaryColor))
                        e.Graphics.FillRectangle(solidBrush, _viewer.ViewDocBounds);
                    break;
                case PadAreasType.Keep:
                    e.Graphics.DrawImage(_viewer.Image,
                                _viewer.ViewDocBounds,
                                new Rectangle(Point.Empty, _viewer.Image.Size),
                                GraphicsUnit.Pixel);
                    break;
                case PadAreasType.Mirror:
                    // TextureBrush transform calls prepend by default, so the texture is scaled
                    // doc-to-view first, then moved to the bounds origin, then rotated about the
                    // view center, then scaled about it. This lines the mirrored tiles up with the
                    // rotated, scaled image.
                    using (TextureBrush textureBrush = new TextureBrush(_viewer.Image, WrapMode.TileFlipXY))
                    {
                        if (_viewer.ScaleFactor != 1)
                        {
                            PointF docCenter = _viewer.ViewDocCenter;
                            textureBrush.TranslateTransform(docCenter.X, docCenter.Y);
                            textureBrush.ScaleTransform((float)_viewer.ScaleFactor, (float)_viewer.ScaleFactor);
                            textureBrush.TranslateTransform(-docCenter.X, -docCenter.Y);
                        }
                        if (_viewer.Angle != 0)
                        {
                            PointF docCenter = _viewer.ViewDocCenter;
                            textureBrush.TranslateTransform(docCenter.X, docCenter.Y);
                            textureBrush.RotateTransform((float)(-_viewer.Angle));
                            textureBrush.TranslateTransform(-docCenter.X, -docCenter.Y);
                        }
                        textureBrush.TranslateTransform(_viewer.ViewDocBounds.X, _viewer.ViewDocBounds.Y);
                        float scale;
                        {
                            Rectangle bounds = _viewer.ViewDocBounds;
                            // The doc-to-view ratio; for example, a document 1000 px high shown
                            // 500 px high gives 0.5.
                            scale = (float)bounds.Height / _viewer.DocBounds.Height;
                        }
                        textureBrush.ScaleTransform(scale, scale);
                        e.Graphics.FillRectangle(textureBrush, _viewer.ViewDocBounds);
                    }
                    break;
            }
        }

        void viewer_Rotate(object sender, ControlDocView.RotateEventArgs e)
        {
        }


        //////////////////////////////////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////////////////////////////////

        protected override SpiritLevelToken CreateInitialToken()
        {
            // A default token when none exists yet.
            return new SpiritLevelToken();
        }

        protected override void InitDialogFromToken(SpiritLevelToken effectTokenCopy)
        {
            // The line is collapsed rather than restored, because the token holds only the angle.
            // The dialog therefore opens unrotated.
            docLineStart = docLineEnd;
            _viewer.Angle = 0;

            // Goes through the command path, so the split-button images and tooltips match the
            // token's modes.
            SetAutoScale(effectTokenCopy.AutoScale);
            SetPadAreas(effectTokenCopy.PadAreas);
        }

        protected override void LoadIntoTokenFromDialog(SpiritLevelToken token)
        {
            // A collapsed line stores 0; otherwise the folded angle from AngleFromLine is stored.
            token.Angle = docLineStart == docLineEnd ? 0 : AngleFromLine();
            token.AutoScale = _autoScale;
            token.PadAreas = _padAreas;
        }

        // ---- DropDownButton -----------

        void CreateToolStrip()
        {
            // A left tool strip holding the tool selector, the two option split buttons, Finish
            // and Cancel. OnLayout sets its bounds and visibility.
            _toolStrip = new ToolStrip
            {
                Name = "ToolOptions",
                Margin = new Padding(0),
                GripStyle = ToolStripGripStyle.Hidden,
                LayoutStyle = ToolStripLayoutStyle.Flow,
                ImageScalingSize = Ui.ScaleSize(new Size(16, 16)), // Needed only for DPI scaled Images (Resources)
                Dock = DockStyle.None,
                TabStop = true,
                BackColor = Color.Transparent,
                Renderer = new ToolStripRendererEx(),
            };

            _toolTSDropDownButton = new ToolStripDropDownButtonEx(
                Context.MapKeyToText("ToolStrip.Title") + ":",
                Resources.SpiritLevel
            );
            _toolTSDropDownButton.TextImageRelation = TextImageRelation.TextBeforeImage;
            _toolTSDropDownButton.ToolTipText = Context.MapKeyToText("ToolStrip.SpiritLevel");
            // The selector's drop-down holds a single checked entry.
            _toolTSDropDownButton.DropDownItems.Add(
                new ToolStripMenuItem(
                    Context.MapKeyToText("ToolStrip.SpiritLevel"),
                    Resources.SpiritLevel
                ) { Checked = true }
            );
            _toolStrip.Items.Add(_toolTSDropDownButton);
            _toolStrip.Items.Add(new ToolStripSeparatorEx());

            _autoScaleTSSplitButton = new ToolStripSplitButtonEx(
                Context.MapKeyToText("Command.Edit.OptionAutoScale") + ":",
                Resources.EditAutoScaleIn32
            );
            _autoScaleTSSplitButton.TextImageRelation = TextImageRelation.TextBeforeImage;
            // The drop-down lists the three modes as radio items. The button part carries the
            // parent id in its Tag, so clicking it cycles the mode.
            _AppCommands.AddAsRadioMenuItem(_autoScaleTSSplitButton, CommandId.EditOptionAutoScaleIn);
            _AppCommands.AddAsRadioMenuItem(_autoScaleTSSplitButton, CommandId.EditOptionAutoScaleOff);
            _AppCommands.AddAsRadioMenuItem(_autoScaleTSSplitButton, CommandId.EditOptionAutoScaleOut);
            _autoScaleTSSplitButton.DropDown.Opening += _AppCommands.DropDownOpening;
            _autoScaleTSSplitButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.EditOptionAutoScale;
            _autoScaleTSSplitButton.AutoToolTip = false;
            _autoScaleTSSplitButton.ToolTipText = Context.MapKeyToText("ToolStrip.AutoScale.ToolTip") + _AppCommands.ShortCutText(CommandId.EditOptionAutoScale);
            _autoScaleTSSplitButton.ButtonClick += new EventHandler(_AppCommands.HandleClick);
            _toolStrip.Items.Add(_autoScaleTSSplitButton);

            // Created by code
            _padAreasTSSplitButton = new ToolStripSplitButtonEx(
                Context.MapKeyToText("Command.Edit.OptionPadAreas") + ":",
                null
            );
            _padAreasTSSplitButton.TextImageRelation = TextImageRelation.TextBeforeImage;
            // Shows the None image until SetPadAreas sets the real mode. This indexer lookup needs
            // CreateCommands to have run.
            _padAreasTSSplitButton.Image = _AppCommands.Commands[CommandId.EditOptionPadAreasNone].Image;
            _AppCommands.AddAsRadioMenuItem(_padAreasTSSplitButton, CommandId.EditOptionPadAreasNone);
            _AppCommands.AddAsRadioMenuItem(_padAreasTSSplitButton, CommandId.EditOptionPadAreasPrimary);
            _AppCommands.AddAsRadioMenuItem(_padAreasTSSplitButton, CommandId.EditOptionPadAreasSecondary);
            _AppCommands.AddAsRadioMenuItem(_padAreasTSSplitButton, CommandId.EditOptionPadAreasKeep);
            _AppCommands.AddAsRadioMenuItem(_padAreasTSSplitButton, CommandId.EditOptionPadAreasMirror);
            _padAreasTSSplitButton.DropDown.Opening += _AppCommands.DropDownOpening;
            _padAreasTSSplitButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.EditOptionPadAreas;
            _padAreasTSSplitButton.AutoToolTip = false;
            _padAreasTSSplitButton.ToolTipText = Context.MapKeyToText("ToolStrip.PadAreas.ToolTip") + _AppCommands.ShortCutText(CommandId.EditOptionPadAreas);
            _padAreasTSSplitButton.ButtonClick += new EventHandler(_AppCommands.HandleClick);
            _toolStrip.Items.Add(_padAreasTSSplitButton);
            _toolStrip.Items.Add(new ToolStripSeparatorEx());

            _finishTSButton = new ToolStripButton(
                Context.MapKeyToText("ToolStrip.Finish"),
                Resources.PaintDotNet_Icons_ToolConfigStrip_CommitButton
            );
            _finishTSButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            _finishTSButton.ToolTipText = Context.MapKeyToText("ToolStrip.Finish.ToolTip");
            // Disabled until there is a rotation; UpdateAngle toggles it.
            _finishTSButton.Enabled = false;
            _finishTSButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.FileFinish;
            _finishTSButton.Click += new EventHandler(_AppCommands.HandleClick);
            _toolStrip.Items.Add(_finishTSButton);
            _cancelTSButton = new ToolStripButton(
                Context.MapKeyToText("ToolStrip.Cancel"),
                Resources.PaintDotNet_Icons_CancelIcon
            );
            _cancelTSButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            _cancelTSButton.ToolTipText = Context.MapKeyToText("ToolStrip.Cancel.ToolTip");
            // Cancel stays enabled, matching Commandid_IsEnabled, which enables FileCancel
            // unconditionally.
            _cancelTSButton.Enabled = true;
            _cancelTSButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.FileCancel;
            _cancelTSButton.Click += new EventHandler(_AppCommands.HandleClick);
            _toolStrip.Items.Add(_cancelTSButton);
        }

        void CreateCommandStrip()
        {
            // A right-aligned strip with the Copy Rotated and Save Rotated buttons. Its width is
            // subtracted from the tool strip in OnLayout.
            _commandStrip = new ToolStrip
            {
                Name = "ToolCommands",
                Margin = new Padding(0),
                GripStyle = ToolStripGripStyle.Hidden,
                LayoutStyle = ToolStripLayoutStyle.Flow,
                ImageScalingSize = Ui.ScaleSize(new Size(16, 16)), // Needed only for DPI scaled Images (Resources)
                Dock = DockStyle.None,
                TabStop = true,
                BackColor = Color.Transparent,
                Renderer = new ToolStripRendererEx(),
            };

            _copyRotatedTSButton = new ToolStripButton(
                Context.MapKeyToText("ToolStrip.CopyRotated"),
                Resources.EditCopyRotated32
            );
            _copyRotatedTSButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            // The tooltip appends the Ctrl+C shortcut defined for EditCopy, since the button runs
            // that same command.
            _copyRotatedTSButton.ToolTipText = Context.MapKeyToText("ToolStrip.CopyRotated.ToolTip") + _AppCommands.ShortCutText(CommandId.EditCopy);
            _copyRotatedTSButton.Enabled = false;
            _copyRotatedTSButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.EditCopy;
            _copyRotatedTSButton.Click += new EventHandler(_AppCommands.HandleClick);
            _commandStrip.Items.Add(_copyRotatedTSButton);

            _saveRotatedTSButton = new ToolStripButton(
                Context.MapKeyToText("ToolStrip.SaveRotated"),
                Resources.FileSaveAs16
            );
            _saveRotatedTSButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            _saveRotatedTSButton.ToolTipText = Context.MapKeyToText("ToolStrip.SaveRotated.ToolTip") + _AppCommands.ShortCutText(CommandId.FileSaveAs);
            // Disabled until there is a rotation, like Copy; UpdateAngle enables both.
            _saveRotatedTSButton.Enabled = false;
            _saveRotatedTSButton.Tag = // Check in ControlExtensions.cs -- AppCommand.HandleClick()
                CommandId.FileSaveAs;
            _saveRotatedTSButton.Click += new EventHandler(_AppCommands.HandleClick);
            _commandStrip.Items.Add(_saveRotatedTSButton);
        }

    }
}
