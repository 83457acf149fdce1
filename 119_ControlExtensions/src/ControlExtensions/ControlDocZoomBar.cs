/*
 * Draws a one-row zoom and status bar for a ControlDocView and drives the view through it. The
 * percentage box and the exponential slider send zoom requests to the view. The view's
 * ViewDocSizeChanged event writes the current zoom back into both controls while
 * blockZoomValueChanged is set, so the echo does not send the same zoom again. Unit, document
 * size, mouse position and bind-to-window events from the view rebuild the tool strip labels and
 * the button images and tooltips, mostly from AppCommands entries. OnLayout places every child by
 * hand, from left to right, and centres each one vertically.
 */
namespace ControlExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using PaintDotNet;
    using PaintDotNet.Controls;
    using ToolStripExtensions;

    /// <summary>
    /// Takes the view and command set in its constructor and keeps them for its whole life, so a
    /// bar serves exactly one view.
    /// </summary>
    public class ControlDocZoomBar : UserControl
    {
        private readonly ControlNumericUpDown _docZoomNud;
        /// <summary>
        /// Button whose action and image switch with the view's BindBoundsToView: 100% zoom when
        /// bound, zoom lock otherwise.
        /// </summary>
        private readonly ControlToolButton _docZoomSetTB;
        private readonly ControlToolButton _docZoomOutTB;
        /// <summary>
        /// Works in zoom factors (1 = 100%), while the box next to it works in percent.
        /// </summary>
        private readonly ControlTrackBarExponential _docZoomTrackBar;
        private readonly ControlToolButton _docZoomInTB;
        private readonly ToolStripLabel _docCursorPosTL;
        private readonly ToolStripLabel _docSizeTL;
        private ToolStrip _infoStrip;
        /// <summary>
        /// Split button whose drop-down lists the unit commands and whose main part runs the
        /// ViewUnit command.
        /// </summary>
        private ToolStripSplitButtonEx _infoUnitTSSplitButton;
        private ControlContext _Context;
        private ControlDocView _DocView;
        private AppCommands _Commands;
        /// <summary>
        /// When true, UnitShortText adds localized unit abbreviations to the size and cursor
        /// values; when false it adds nothing and the numbers appear bare.
        /// </summary>
        private bool ShowUnitShortText;

        public ControlDocZoomBar(ControlContext context, ControlDocView docView, AppCommands commands)
        {
            this._Context = context;
            this._DocView = docView;
            this._Commands = commands;

            // These handlers are hooked before the child controls exist, which is why
            // viewer_BindSizeToWindowChanged checks _docZoomSetTB for null.
            this._DocView.DocUnitChanged += viewer_DocUnitChanged;
            this._DocView.BindSizeToWindowChanged += viewer_BindSizeToWindowChanged;

            this.SuspendLayout();

            //-- ControlToolButton
            this._docZoomSetTB = new ControlToolButton(null);
            // Created with no image; the call to viewer_BindSizeToWindowChanged near the end of
            // the constructor supplies its image and tooltip.
            this._docZoomSetTB.Click += buttonZoomSet_OnClick;
                 
            // The tooltip is the command text followed by its shortcut text, so it matches the
            // menu command it stands for.
            this._docZoomOutTB = new ControlToolButton(_Commands.Commands[CommandViewId.ViewZoomOut].Image, _Commands.Commands[CommandViewId.ViewZoomOut].Text + _Commands.ShortCutText(CommandViewId.ViewZoomOut));
            this._docZoomOutTB.Click += buttonZoomOut_OnClick;
                        
            // The range and starting value come straight from the view's zoom factors, so the
            // slider can never ask for a zoom the view does not allow.
            this._docZoomTrackBar = new ControlTrackBarExponential(_DocView.MinZoom, _DocView.MaxZoom, _DocView.DefaultZoom)
            {
                Name = "scaleTrackBar",
                AutoSize = false,
                TickStyle = TickStyle.None
            };
            this._docZoomTrackBar.ValueChanged += zoomTrackBar_ValueChanged;
                         
            this._docZoomInTB = new ControlToolButton(_Commands.Commands[CommandViewId.ViewZoomIn].Image, _Commands.Commands[CommandViewId.ViewZoomIn].Text + _Commands.ShortCutText(CommandViewId.ViewZoomIn));
            this._docZoomInTB.Click += buttonZoomIn_OnClick;

            //-- ControlNumericUpDown
            this._docZoomNud = new ControlNumericUpDown()
            {
                DecimalPlaces = 2,
                Name = "scaleNud",
                NumericUnit = new NumericUnit("%"),
                Format = "0.##",
                TextAlign = HorizontalAlignment.Right,
                Minimum = (decimal)_DocView.MinZoom * 100,
                Maximum = (decimal)_DocView.MaxZoom * 100,
                Value = 100
            };
            // The limits are the view's zoom factors times 100; a MinZoom of 0.25, for example,
            // gives a minimum of 25 (%). It starts at 100 until the view reports its real zoom.
            this._docZoomNud.ValueChanged += zoomNud_ValueChanged;

            //-- Event
            this._DocView.ViewDocSizeChanged += Preview_ViewDocSizeChanged;
                        
            // --- _infoStrip
            this._infoStrip = new ToolStrip()
            {
                Margin = new Padding(0),
                GripStyle = ToolStripGripStyle.Hidden,
                LayoutStyle = ToolStripLayoutStyle.Flow,
                ImageScalingSize = Ui.ScaleSize(new Size(16, 16)),
                Dock = DockStyle.None,
                TabStop = true,
                BackColor = Color.Transparent,
                Renderer = new ToolStripRendererEx()
            };

            // CursorPos
            this._docCursorPosTL = new ToolStripLabel("", Effects.Properties.Resources.PaintDotNet_Icons_CursorXYIcon);
            this._docCursorPosTL.ToolTipText = _Context.MapKeyToText("Label.DocCursorPosition.ToolTip");
            // Both flags are false, so the label starts as "-, -" until the mouse moves over the
            // document.
            DocCursorPosTL_Populate(PointF.Empty, false, false);
            this._DocView.DocMouseLocationChanged += Preview_DocMouseLocationChanged;

            // ImageSize
            this._docSizeTL = new ToolStripLabel("", Effects.Properties.Resources.PaintDotNet_Icons_ImageSizeIcon);
            this._docSizeTL.ToolTipText = _Context.MapKeyToText("Label.DocSize.ToolTip");
            DocSizeTL_Populate();
            this._DocView.DocSizeChanged += Preview_DocSizeChanged;

            //unit
            this._infoUnitTSSplitButton = new ToolStripSplitButtonEx(null, null);

            // Adds the five unit commands to the drop-down in this order: pixel, inch, centimeter,
            // millimeter, percent.
            this._Commands.CommandId_AddMenuItem(this._infoUnitTSSplitButton, CommandViewId.ViewUnitPixel);
            this._Commands.CommandId_AddMenuItem(this._infoUnitTSSplitButton, CommandViewId.ViewUnitInch);
            this._Commands.CommandId_AddMenuItem(this._infoUnitTSSplitButton, CommandViewId.ViewUnitCentimeter);
            this._Commands.CommandId_AddMenuItem(this._infoUnitTSSplitButton, CommandViewId.ViewUnitMillimeter);
            this._Commands.CommandId_AddMenuItem(this._infoUnitTSSplitButton, CommandViewId.ViewUnitPercent);

            // Starts with the pixel icon; viewer_DocUnitChanged later replaces it with the view's
            // DocUnitImage.
            this._infoUnitTSSplitButton.Image = _Commands.Commands[CommandViewId.ViewUnitPixel].Image;
            // The drop-down Opening event goes to the shared command handler, the same one other
            // menus built from these commands use.
            this._infoUnitTSSplitButton.DropDown.Opening += _Commands.DropDownOpening;
            this._infoUnitTSSplitButton.ButtonClick += _curUnitSplitButton_ButtonClick;
            // The tooltip reads as the unit command text, ": ", the current unit's long name, then
            // the shortcut.
            this._infoUnitTSSplitButton.ToolTipText = _Commands.Commands[CommandViewId.ViewUnit].Text + ": " + UnitLongText(_DocView.DocUnit) + this._Commands.ShortCutText(CommandViewId.ViewUnit);

            // The strip order is unit button, a spacer label, document size, then cursor position.
            this._infoStrip.Items.Add(_infoUnitTSSplitButton);
            this._infoStrip.Items.Add(new ToolStripLabel(" "));
            this._infoStrip.Items.Add(this._docSizeTL);
            this._infoStrip.Items.Add(this._docCursorPosTL);

            // Called directly with null arguments to give the set button its first image and
            // tooltip from the current binding state.
            this.viewer_BindSizeToWindowChanged(null, null);

            //-- ControlDocZoomComponent
            Controls.AddRange(new Control[]{ 
                this._docZoomNud,
                this._docZoomSetTB,
                this._docZoomOutTB,
                this._docZoomTrackBar,
                this._docZoomInTB,
                this._infoStrip
            });

            // Passing false defers layout; OnLayout positions the children on the next layout
            // pass.
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Picks the command from the same BindBoundsToView test that
        /// viewer_BindSizeToWindowChanged uses, so the action always matches the icon shown.
        /// </summary>
        private void buttonZoomSet_OnClick(object sender, EventArgs e)
        {
            if (_DocView.BindBoundsToView)
            {
                _Commands.Execute(CommandViewId.ViewZoomPct100);
            }
            else
            {
                _Commands.Execute(CommandViewId.ViewZoomLock);
            }
        }

        private void buttonZoomOut_OnClick(object sender, EventArgs e)
        {
            _DocView.Command_View_ZoomOut();
        }

        private void buttonZoomIn_OnClick(object sender, EventArgs e)
        {
            _DocView.Command_View_ZoomIn();
        }

        /// <summary>
        /// Raised only while Preview_ViewDocSizeChanged writes the view's zoom into the box and
        /// slider. It stops their ValueChanged handlers from sending that value straight back to
        /// the view.
        /// </summary>
        private bool blockZoomValueChanged;

        private void zoomNud_ValueChanged(object sender, EventArgs e)
        {
            if (!this.blockZoomValueChanged)
            {
                // The box already holds a percentage, so its value goes through unchanged.
                _DocView.Command_View_ZoomToPercent((double)_docZoomNud.Value);
            }
        }

        private void zoomTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!this.blockZoomValueChanged)
            {
                // The slider holds a factor, so it is scaled to percent; 1.5 becomes 150.
                _DocView.Command_View_ZoomToPercent(_docZoomTrackBar.Value * 100);
            }
        }

        private void Preview_ViewDocSizeChanged(object sender, EventArgs e)
        {
            this.blockZoomValueChanged = true;
            // With no document the whole bar, with all its children, is disabled, and the zoom
            // controls keep their last values.
            this.Enabled = (_DocView.HasDoc);
            if (_DocView.HasDoc)
            {
                // Sets both controls while the block flag is raised; the slider takes the factor
                // and the box takes the factor times 100, e.g. 0.5 gives 50.
                _docZoomTrackBar.Value = _DocView.DocZoom;
                _docZoomNud.Value = (decimal)(_DocView.DocZoom * 100);
            }
            this.blockZoomValueChanged = false;
        }

        private void _curUnitSplitButton_ButtonClick(object sender, EventArgs e)
        {
            // The main part of the split button runs the general unit command; the drop-down items
            // choose a unit directly.
            _Commands.Execute(CommandViewId.ViewUnit);
        }

        /// <summary>
        /// 現在のドキュメントの大きさを表示する
        /// </summary>
        private void DocSizeTL_Populate()
        {
            // 表示単位で、大きさを表示
            DocUnitEnum docUnit = this._DocView.DocUnit;
            // Shows the size in the current unit. Pixel shows "W x H (dpi)". Centimeter and
            // millimeter convert from inches by 2.54 and 25.4 and round to one decimal; for
            // example, 8.333 in becomes 21.2 cm. A unit not listed here leaves the label text
            // unchanged.
            switch (docUnit)
            {
                case DocUnitEnum.Pixel:
                    this._docSizeTL.Text = this._DocView.DocWidth + " x " + this._DocView.DocHeight 
                                    + " (" + Math.Round(this._DocView.DocDpi, 2) + _Context.MapKeyToText("Abbreviations.DotsPerInch") + ")";
                    break;
                case DocUnitEnum.Inch:
                    this._docSizeTL.Text = Math.Round(this._DocView.DocWidthInch, 1) + this.UnitShortText()
                                    + " x " + Math.Round(this._DocView.DocHeightInch, 1) + this.UnitShortText();
                    break;
                case DocUnitEnum.Centimeter:
                    this._docSizeTL.Text = Math.Round(this._DocView.DocWidthInch * 2.54, 1) + this.UnitShortText()
                                    + " x " + Math.Round(this._DocView.DocHeightInch * 2.54, 1) + this.UnitShortText();
                    break;
                case DocUnitEnum.Millimeter:
                    this._docSizeTL.Text = Math.Round(this._DocView.DocWidthInch * 25.4, 1) + this.UnitShortText()
                                    + " x " + Math.Round(this._DocView.DocHeightInch * 25.4, 1) + this.UnitShortText();
                    break;
                case DocUnitEnum.Percent:
                    this._docSizeTL.Text = Math.Round(this._DocView.DocWidthPercent, 1) + this.UnitShortText()
                                    + " x " + Math.Round(this._DocView.DocHeightPercent, 1) + this.UnitShortText();
                    break;
            }
        }

        /// <summary>
        /// Formats each axis on its own and shows "-" for an axis whose flag is false. Pixel and
        /// the default case round down: 12.7 gives 12, and -0.3 gives -1. Inch divides by DocDpi,
        /// so 150 at 300 dpi gives 0.5. Percent is relative to the document size, so x = 50 on a
        /// width of 200 gives 25.
        /// </summary>
        private void DocCursorPosTL_Populate(PointF docXY, bool validX, bool validY)
        {
            string x;
            string y;

            if (!validX)
            {
                x = "-";
            }
            else
            {
                switch (_DocView.DocUnit)
                {
                    case DocUnitEnum.Pixel:
                        x = ((int)Math.Floor(docXY.X)).ToString();
                        break;
                    case DocUnitEnum.Inch:
                        x = Math.Round(docXY.X / this._DocView.DocDpi, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Centimeter:
                        x = Math.Round(docXY.X / this._DocView.DocDpi * 2.54, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Millimeter:
                        x = Math.Round(docXY.X / this._DocView.DocDpi * 25.4, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Percent:
                        x = Math.Round(docXY.X * 100 / this._DocView.DocWidth, 1) + this.UnitShortText();
                        break;
                    default:
                        x = ((int)Math.Floor(docXY.X)).ToString();
                        break;
                }
            }

            if (!validY)
            {
                y = "-";
            }
            else
            {
                switch (_DocView.DocUnit)
                {
                    case DocUnitEnum.Pixel:
                        y = ((int)Math.Floor(docXY.Y)).ToString();
                        break;
                    case DocUnitEnum.Inch:
                        y = Math.Round(docXY.Y / this._DocView.DocDpi, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Centimeter:
                        y = Math.Round(docXY.Y / this._DocView.DocDpi * 2.54, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Millimeter:
                        y = Math.Round(docXY.Y / this._DocView.DocDpi * 25.4, 1) + this.UnitShortText();
                        break;
                    case DocUnitEnum.Percent:
                        y = Math.Round(docXY.Y * 100 / this._DocView.DocHeight, 1) + this.UnitShortText();
                        break;
                    default:
                        y = ((int)Math.Floor(docXY.Y)).ToString();
                        break;
                }
            }

            this._docCursorPosTL.Text = x + ", " + y;

            if (_infoStrip != null)
            {
                // Update repaints the strip at once, so the position follows mouse moves without
                // waiting for a later paint.
                this._infoStrip.Update();
            }
        }

        /// <summary>
        /// Shorthand that uses the view's current unit.
        /// </summary>
        private string UnitShortText()
        {
            return UnitShortText(this._DocView.DocUnit);
        }

        /// <summary>
        /// Returns "" whenever ShowUnitShortText is false or the unit is not one of the five
        /// listed.
        /// </summary>
        private string UnitShortText(DocUnitEnum docUnit)
        {
            if (ShowUnitShortText)
            {
                switch (docUnit)
                {
                    case DocUnitEnum.Pixel: return this._Context.MapKeyToText("Abbreviations.Pixel");
                    case DocUnitEnum.Inch: return this._Context.MapKeyToText("Abbreviations.Inch");
                    case DocUnitEnum.Centimeter: return this._Context.MapKeyToText("Abbreviations.Centimeter");
                    case DocUnitEnum.Millimeter: return this._Context.MapKeyToText("Abbreviations.Millimeter");
                    case DocUnitEnum.Percent: return this._Context.MapKeyToText("Abbreviations.Percent");
                }
            }

            return "";
        }

        /// <summary>
        /// The long name is the text of the matching unit command, so it stays the same as the menu
        /// entries; any other unit gives "".
        /// </summary>
        private string UnitLongText(DocUnitEnum docUnit)
        {
            switch (docUnit)
            {
                case DocUnitEnum.Pixel:
                    return this._Commands.Commands[CommandViewId.ViewUnitPixel].Text;
                case DocUnitEnum.Inch:
                    return this._Commands.Commands[CommandViewId.ViewUnitInch].Text;
                case DocUnitEnum.Centimeter:
                    return this._Commands.Commands[CommandViewId.ViewUnitCentimeter].Text;
                case DocUnitEnum.Millimeter:
                    return this._Commands.Commands[CommandViewId.ViewUnitMillimeter].Text;
                case DocUnitEnum.Percent:
                    return this._Commands.Commands[CommandViewId.ViewUnitPercent].Text;
            }

            return "";
        }

        /// <summary>
        /// After a unit change the size is redrawn in the new unit. The cursor label is reset to
        /// "-, -" because the last mouse position is not kept to convert again.
        /// </summary>
        private void viewer_DocUnitChanged(object sender, EventArgs e)
        {
            this.DocSizeTL_Populate();

            this.DocCursorPosTL_Populate(PointF.Empty, false, false);

            this._infoUnitTSSplitButton.Image = _DocView.DocUnitImage();
            this._infoUnitTSSplitButton.ToolTipText = _Commands.Commands[CommandViewId.ViewUnit].Text + ": " + UnitLongText(_DocView.DocUnit) + this._Commands.ShortCutText(CommandViewId.ViewUnit);
            // Invalidate makes the button repaint with the new image.
            this._infoUnitTSSplitButton.Invalidate();
        }

        /// <summary>
        /// Keeps the set button's image and tooltip matched to the action buttonZoomSet_OnClick
        /// will take for the current binding state.
        /// </summary>
        private void viewer_BindSizeToWindowChanged(object sender, EventArgs e)
        {
            if (_docZoomSetTB != null)
            {
                if (_DocView.BindBoundsToView)
                {
                    this._docZoomSetTB.ToolTipText = _Commands.Commands[CommandViewId.ViewZoomPct100].Text + _Commands.ShortCutText(CommandViewId.ViewZoomPct100);
                    this._docZoomSetTB.Image = _Commands.Commands[CommandViewId.ViewZoomPct100].Image;
                }
                else
                {
                    this._docZoomSetTB.ToolTipText = _Commands.Commands[CommandViewId.ViewZoomLock].Text + _Commands.ShortCutText(CommandViewId.ViewZoomLock);
                    this._docZoomSetTB.Image = _Commands.Commands[CommandViewId.ViewZoomLock].Image;
                }
            }
        }

        private void Preview_DocMouseLocationChanged(object sender, ControlDocView.DocPositionEventArgs e)
        {
            // Hands on the view's location and per-axis validity flags without changes.
            this.DocCursorPosTL_Populate(e.Location, e.ValidX, e.ValidY);
         }

        private void Preview_DocSizeChanged(object sender, EventArgs e)
        {
            this.DocSizeTL_Populate();
        }

        #region Layout

        /// <summary>
        /// Places the children from left to right: each gets its width plus Ui.hMargin and is
        /// centred vertically in the bar's height. Fixed widths are scaled through Ui, so they grow
        /// with display scaling.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            int nudWidth = Ui.ScaleWidth(50);

            int x = 0;
            // ZoomNUD
            this._docZoomNud.PerformLayout();
            this._docZoomNud.Width = nudWidth;
            // The box sits one pixel higher than exact centring.
            this._docZoomNud.Location = new Point(x, (Height - _docZoomNud.Height) / 2 - 1);
            x += this._docZoomNud.Width + Ui.hMargin;

            // ZoomSet
            this._docZoomSetTB.Location = new Point(x, (Height - _docZoomSetTB.Height) / 2);
            x += this._docZoomSetTB.Width + Ui.hMargin;

            // ZoomOut
            this._docZoomOutTB.Location = new Point(x, (Height - _docZoomOutTB.Height) / 2);
            x += this._docZoomOutTB.Width + Ui.hMargin;

            // ZoomTrack
            int trackWidth = Ui.ScaleWidth(80);
            _docZoomTrackBar.PerformLayout();
            // Ui.GetGoodSliderBounds picks the slider's bounds from y = 0. x then moves on by the
            // fixed trackWidth, not by the width it returned.
            this._docZoomTrackBar.Bounds = Ui.GetGoodSliderBounds(_docZoomTrackBar, x, 0, trackWidth);
            x += trackWidth + Ui.hMargin;

            // ZoomIn
            this._docZoomInTB.Location = new Point(x, (Height - _docZoomInTB.Height) / 2);
            x += this._docZoomInTB.Width + Ui.hMargin;

            // info
            int infoHeight = this._infoStrip.GetPreferredSize(Size.Empty).Height;
            // The strip's height is its preferred height, so it can be centred. Its width is set
            // to the bar's full width, not to the space left over.
            this._infoStrip.Bounds = new Rectangle(x, (Height - infoHeight) / 2, this.Width, infoHeight);

            // Layout の値を更新する
            base.OnLayout(e);
        }

        #endregion
    }
}
