/*
 * Builds option-panel controls that display or edit values: a read-only two-number view, a color
 * editor and a clickable link. The number view has abstract conversions to and from the numeric
 * boxes; a sealed subclass supplies them for int. The color editor keeps one ARGB Color in sync
 * with four channel boxes, a swatch and a palette drop-down. Changes from any of these go through
 * the Value setter and then OnValueChanged. The link view shows its string in a link label that
 * can open the link, copy it on Ctrl+C or from a right-click menu, and show a tooltip on hover.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;
using ToolStripExtensions;

namespace OptionControls
{
    #region OptionBoxBase

    /// <summary>
    /// Shows two values of type TValue side by side in read-only numeric boxes, framed by three
    /// text labels (prefix, between, after). Subclasses decide how a TValue maps to the decimal
    /// each box holds. Every layout setting has an X and a Y form plus a write-only form that sets
    /// both.
    /// </summary>
    public abstract class OptionTypeVectorViewBox<TValue>
        : OptionControl
        where TValue : struct, IComparable<TValue>
    {
        #region Fields

        /// <summary>
        /// Child controls in left-to-right order when RightAlign is off; OnLayout places them in
        /// this order or in reverse.
        /// </summary>
        private readonly Label _prefix;
        private readonly ControlNumericUpDown _xNud;
        private readonly Label _infix;
        private readonly ControlNumericUpDown _yNud;
        private readonly Label _postfix;

        /// <summary>
        /// Per-axis not-available flags; they are stored here and each assignment raises the
        /// value-changed notification.
        /// </summary>
        private bool _valueNotAvailableX;
        private bool _valueNotAvailableY;
        /// <summary>
        /// Chooses the box width that BoxWidth derives; changing it triggers a relayout.
        /// </summary>
        private BoxWidthType _BoxWidthType;

        #endregion

        #region Conversions
        /// <summary>
        /// Subclass conversions between TValue and the decimal a numeric box holds, one pair per
        /// axis; getters, setters and the constructor all go through them.
        /// </summary>
        protected abstract decimal ToNudValueX(TValue tValue);
        protected abstract TValue FromNudValueX(decimal nudValue);

        protected abstract decimal ToNudValueY(TValue tValue);
        protected abstract TValue FromNudValueY(decimal nudValue);

        /// <summary>
        /// Formats a single value as text; subclasses supply the format.
        /// </summary>
        protected abstract string ToBoxString(TValue value);
        #endregion
        #region Properties

        #region Value X,Y
        /// <summary>
        /// Reads and writes go through the box itself, so no separate copy of the value is kept.
        /// </summary>
        public TValue ValueX
        {
            get
            {
                return FromNudValueX(_xNud.Value);
            }
            set
            {
                _xNud.Value = ToNudValueX(value);
            }
        }

        public TValue ValueY
        {
            get
            {
                return FromNudValueX(_yNud.Value);
            }
            set
            {
                _yNud.Value = ToNudValueX(value);
            }
        }
        #endregion

        #region NumericUnit
        /// <summary>
        /// Each unit is forwarded straight to its numeric box.
        /// </summary>
        public NumericUnit NumericUnitX
        {
            get
            {
                return _xNud.NumericUnit;
            }
            set
            {
                _xNud.NumericUnit = value;
            }
        }

        public NumericUnit NumericUnitY
        {
            get
            {
                return _yNud.NumericUnit;
            }
            set
            {
                _yNud.NumericUnit = value;
            }
        }

        /// <summary>
        /// Write-only shortcut that assigns the same unit to both axes.
        /// </summary>
        public NumericUnit NumericUnit
        {
            set
            {
                NumericUnitX = value;
                NumericUnitY = value;
            }
        }
        #endregion

        #region NotAvailable
        public bool NotAvailableX
        {
            get
            {
                return _valueNotAvailableX;
            }
            set
            {
                // The flag is stored and the notification raised even when the new value equals
                // the old one.
                _valueNotAvailableX = value;
                OnValueChanged();
            }
        }

        public bool NotAvailableY
        {
            get
            {
                return _valueNotAvailableY;
            }
            set
            {
                _valueNotAvailableY = value;
                OnValueChanged();
            }
        }

        /// <summary>
        /// Write-only shortcut that sets both axis flags, so two value-changed notifications are
        /// raised.
        /// </summary>
        public bool NotAvailable
        {
            set
            {
                NotAvailableX = value;
                NotAvailableY = value;
            }
        }
        #endregion

        #region Color
        public Color ColorX
        {
            get
            {
                return _xNud.ForeColor;
            }
            set
            {
                _xNud.BackColor = _xNud.BackColor;
                _xNud.ForeColor = value;
            }
        }

        public Color ColorY
        {
            get
            {
                return _yNud.ForeColor;
            }
            set
            {
                _yNud.BackColor = _yNud.BackColor;
                _yNud.ForeColor = value;
            }
        }

        public Color Color
        {
            set
            {
                ColorX = value;
                ColorY = value;
            }
        }
        #endregion

        #region Text Prefix,Infix,Postfix

        /// <summary>
        /// Prefix, Infix and Postfix change label text and relayout only when the text actually
        /// differs, which avoids needless layout passes.
        /// </summary>
        public string Prefix
        {
            get
            {
                return _prefix.Text;
            }
            set
            {
                if (value != _prefix.Text)
                {
                    _prefix.Text = value;
                    PerformLayout();
                }
            }
        }

        public string Infix
        {
            get
            {
                return _infix.Text;
            }
            set
            {
                if (value != _infix.Text)
                {
                    _infix.Text = value;
                    PerformLayout();
                }
            }
        }

        public string Postfix
        {
            get
            {
                return _postfix.Text;
            }
            set
            {
                if (value != _postfix.Text)
                {
                    _postfix.Text = value;
                    PerformLayout();
                }
            }
        }
        #endregion

        #region TextAlign
        public HorizontalAlignment TextAlignX
        {
            get
            {
                return _xNud.TextAlign;
            }
            set
            {
                _xNud.TextAlign = value;
            }
        }

        public HorizontalAlignment TextAlignY
        {
            get
            {
                return _yNud.TextAlign;
            }
            set
            {
                _yNud.TextAlign = value;
            }
        }

        public HorizontalAlignment TextAlign
        {
            set
            {
                TextAlignX = value;
                TextAlignY = value;
            }
        }
        #endregion

        #region BoxWidthType
        /// <summary>
        /// A new width type forces PerformLayout, because OnLayout reads BoxWidth on every pass.
        /// </summary>
        public BoxWidthType BoxWidthType
        {
            get
            {
                return _BoxWidthType;
            }
            set
            {
                if (value != _BoxWidthType)
                {
                    _BoxWidthType = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// Maps the width type to pixels, based on Ui.baseNudWidth.
        /// </summary>
        private int BoxWidth
        {
            get
            {
                switch (BoxWidthType)
                {
                    case BoxWidthType.Standard:
                        return Ui.baseNudWidth;
                    case BoxWidthType.Large:
                        // Integer arithmetic: with a base of 75, Large gives 75*4/3 = 100 and
                        // Small gives 75*2/3 = 50. Unlisted enum values fall back to the standard
                        // width.
                        return (Ui.baseNudWidth * 4) / 3;
                    case BoxWidthType.Small:
                        return (Ui.baseNudWidth * 2) / 3;
                    default:
                        return Ui.baseNudWidth;
                }
            }
        }
        #endregion

        #region RightAlign
        /// <summary>
        /// Read only by OnLayout; it is a plain auto-property, so changing it does not trigger a
        /// relayout by itself.
        /// </summary>
        public bool RightAlign
        {
            get;
            set;
        }
        #endregion

        #region Format

        public string FormatX
        {
            get
            {
                return _xNud.Format;
            }
            set
            {
                _xNud.Format = value;
            }
        }

        public string FormatY
        {
            get
            {
                return _yNud.Format;
            }
            set
            {
                _yNud.Format = value;
            }
        }

        public string Format
        {
            set
            {
                FormatX = value;
                FormatY = value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Layout is suspended while the child controls are created, added and given their starting
        /// values, then one layout pass runs at the end.
        /// </summary>
        protected OptionTypeVectorViewBox(Enum optId, OptionContext optContext, TValue valueX, TValue valueY)
            : base(optId, optContext)
        {
            SuspendLayout();

            // Label texts come from the option context under keys built from Id. Prefix and
            // postfix default to empty, and the between label defaults to a single space.
            _prefix = new Label()
            {
                Name = "vectorPrefix",
                Text = optContext.MapKeyToText(Id + ".Prefix", "")
            };

            // Both boxes are read-only, hide their spin buttons and accept the full decimal range,
            // so any converted value fits. They show up to two decimals in the "0.##" format, and
            // their Cue text is the localized not-available abbreviation.
            _xNud = new ControlNumericUpDown()
            {
                Name = "xNud",
                ReadOnly = true,
                Cue = Ui.MapKeyToText("Abbreviation.NotAvailable"),
                HideUpDown = true,

                Minimum = decimal.MinValue,
                Maximum = decimal.MaxValue,
                DecimalPlaces = 2,
                Format = "0.##",
            };

            _infix = new Label()
            {
                Name = "vectorInfix",
                Text = optContext.MapKeyToText(Id + ".Infix", " ")
            };

            _yNud = new ControlNumericUpDown()
            {
                Name = "yNud",
                ReadOnly = true,
                Cue = Ui.MapKeyToText("Abbreviation.NotAvailable"),
                HideUpDown = true,

                Minimum = decimal.MinValue,
                Maximum = decimal.MaxValue,
                DecimalPlaces = 2,
                Format = "0.##",
            };

            _postfix = new Label()
            {
                Name = "vectorPostfix",
                Text = optContext.MapKeyToText(Id + ".Postfix", "")
            };


            // The base class's shared name, label and description controls are added together with
            // the vector parts, so all of them are children of this control.
            Controls.AddRange(new Control[]
                {
                    _displayNameControl,
                    _labelControl,
                    _prefix,
                    _xNud,
                    _infix,
                    _yNud,
                    _postfix,
                    _descriptionControl
                });

            // Starting values are applied through the subclass conversions after the boxes exist;
            // calling abstract members here runs subclass code before the subclass constructor
            // body.
            _xNud.Value = ToNudValueX(valueX);
            _yNud.Value = ToNudValueY(valueY);

            // ResumeLayout(false) skips the pending layout, and the explicit PerformLayout then
            // runs OnLayout once with every child in place.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Lays out one row: the label from the base helpers, then the five vector parts flowing
        /// right from the label, or leftward from the right edge when RightAlign is set.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y, x;
            int ctrlWidth = BoxWidth;
            Rectangle labelBounds;
            Size includeSize;

            y = LayoutBegin();
            x = LayoutLabel(y, out labelBounds);
            // The right edge leaves room for an icon button plus margin when the base reports that
            // a reset button is shown.
            int maxX = ClientSize.Width - (OptionShowResetButton() ? Ui.baseIconButtonWidth + Ui.hMargin : 0);

            // Nudの高さを優先してレイアウト処理を行う
            var prefferedXBounds = new Size(ctrlWidth, _xNud.Height);
            var prefferedYBounds = new Size(ctrlWidth, _yNud.Height);

            // Right alignment places the parts in reverse order (postfix, Y box, between label, X
            // box, prefix), moving maxX to each control's left edge.
            if (RightAlign)
            {
                // postfix
                includeSize = _postfix.GetPreferredSize(new Size(1, 1));
                // Text labels are centered against the box height: with a 23-pixel box and a
                // 15-pixel label the label sits (23-15)/2 = 4 pixels below y. The boxes themselves
                // sit at y.
                _postfix.Bounds = new Rectangle(maxX - includeSize.Width, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                maxX = _postfix.Left;

                // yNud
                _yNud.Bounds = new Rectangle(maxX - prefferedYBounds.Width, y, prefferedYBounds.Width, prefferedYBounds.Height);
                maxX = _yNud.Left;

                // infix
                includeSize = _infix.GetPreferredSize(new Size(1, 1));
                _infix.Bounds = new Rectangle(maxX - includeSize.Width, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                maxX = _infix.Left;
                // xNud
                _xNud.Bounds = new Rectangle(maxX - prefferedXBounds.Width, y, prefferedXBounds.Width, prefferedXBounds.Height);

                maxX = _xNud.Left;

                // prefix
                includeSize = _prefix.GetPreferredSize(new Size(1, 1));
                _prefix.Bounds = new Rectangle(maxX - includeSize.Width, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                maxX = _prefix.Left;
            }
            else
            {
                // prefix
                includeSize = _prefix.GetPreferredSize(new Size(1, 1));
                // Left-aligned flow starts at the x returned by LayoutLabel and advances to each
                // control's Right edge in turn.
                _prefix.Bounds = new Rectangle(x, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                x = _prefix.Right;

                // xNud
                _xNud.Bounds = new Rectangle(x, y, prefferedXBounds.Width, prefferedXBounds.Height);
                x = _xNud.Right;

                // infix
                includeSize = _infix.GetPreferredSize(new Size(1, 1));
                _infix.Bounds = new Rectangle(x, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                x = _infix.Right;

                // yNud
                _yNud.Bounds = new Rectangle(x, y, prefferedYBounds.Width, prefferedYBounds.Height);
                x = _yNud.Right;

                // postfix
                includeSize = _postfix.GetPreferredSize(new Size(1, 1));
                _postfix.Bounds = new Rectangle(x, y + (prefferedXBounds.Height - includeSize.Height) / 2, includeSize.Width, includeSize.Height);
                x = _postfix.Right;
            }

            // AnchorStyles.Bottom, AnchorStyles.Right を設定しているにもかかわらず
            // _labelControl がレイアウトされないのでオフセット処理を行う
            labelBounds.Y += (_yNud.Height - labelBounds.Height) / 2;
            // The caption label is moved down so it is vertically centered on the numeric box
            // height, as the text labels are.
            _labelControl.Bounds = labelBounds;

            // The row's height is taken from the bottoms of the caption label and both boxes; the
            // text labels are not included.
            y = LayoutEnd(new int[]
                {
                    _labelControl.Bottom,
                    _xNud.Bottom,
                    _yNud.Bottom,
                });

            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
        }
        


        protected override void OnReset()
        {
        }


        #region OptionControl Implements

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // nop
        }

        public override void OptionToValues(OptionDictionary values)
        {
            // nop
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            // nop
        }
        #endregion
    }
    #endregion

    #region OptionInt32VectorViewBox

    /// <summary>
    /// Int32 version: each axis value is shown as a decimal in its box.
    /// </summary>
    public sealed class OptionInt32VectorViewBox 
        : OptionTypeVectorViewBox<int>
    {
        #region Conversions

        protected override decimal ToNudValueX(int tValue)
        {
            return (decimal)tValue;
        }

        /// <summary>
        /// The explicit decimal-to-int cast truncates toward zero, so 2.75 becomes 2 and -2.75
        /// becomes -2. A box value outside the int range makes the cast throw OverflowException.
        /// </summary>
        protected override int FromNudValueX(decimal nudValue)
        {
            return (int)nudValue;
        }

        protected override decimal ToNudValueY(int tValue)
        {
            return (decimal)tValue;
        }

        protected override int FromNudValueY(decimal nudValue)
        {
            return (int)nudValue;
        }

        /// <summary>
        /// "#,0" gives whole numbers with group separators under the current culture, for example
        /// 1234567 becomes "1,234,567" with comma grouping.
        /// </summary>
        protected override string ToBoxString(int doubleValue)
        {            
            return doubleValue.ToString("#,0");
        }
        #endregion


        #region Constructor/Destructor

        /// <summary>
        /// Starts both axes at zero.
        /// </summary>
        public OptionInt32VectorViewBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0, 0)
        {
        }

        public OptionInt32VectorViewBox(Enum optId, OptionContext optContext, int valueX, int valueY)
            : base(optId, optContext, valueX, valueY)
        {
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// カラー編集用のコンボボックスのオプションです。
    /// </summary>
    public sealed class OptionColorEditBox
        : OptionControl
    {
        #region ColorRectangle
        /// <summary>
        /// Swatch that shows the current color; OnValueChanged repaints it through RectangleColor.
        /// </summary>
        private readonly ControlColorRectangle _colorRectangle;
        #endregion

        #region Pallet
        private readonly ControlToolButton _paletteButton;
        #endregion

        #region NumericUpDowns
        /// <summary>
        /// One box per ARGB channel, each limited to 0–255 with no decimals, so every box value
        /// casts to a valid channel value.
        /// </summary>
        private readonly ControlNumericUpDown _alphaNum;
        private readonly ControlNumericUpDown _redNum;
        private readonly ControlNumericUpDown _greenNum;
        private readonly ControlNumericUpDown _blueNum;
        #endregion

        #region Labels
        private readonly Label _alphaLabel;
        private readonly Label _redLabel;
        private readonly Label _greenLabel;
        private readonly Label _blueLabel;
        #endregion

        /// <summary>
        /// Reset button from the base helper; OnLayout stretches its height down to the channel
        /// boxes.
        /// </summary>
        private readonly Button _resetButton;

        /// <summary>
        /// オプションの値を表すカラー値です。
        /// </summary>
        public Color Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Colors are compared by ARGB value, so a named color and an unnamed one with the
                // same components count as equal and raise no change.
                if (_value.ToArgb() != value.ToArgb())
                {
                    // The color is rebuilt from its ARGB value, so the stored Color never keeps a
                    // known-color name.
                    _value = Color.FromArgb(value.ToArgb());
                    OnValueChanged();
                }
            }
        }

        private Color _value;
        private Color _defaultValue;
        /// <summary>
        /// Color remembered by the palette picker as its "other" choice; it starts as the default
        /// and is updated on every palette click.
        /// </summary>
        private Color _otherValue;
        /// <summary>
        /// Decides in OnLayout whether the alpha box and its label are visible; only AlphaHsvRgb
        /// shows them.
        /// </summary>
        private ColorSelectType _cst;

        /// <summary>
        /// Creates the swatch, palette button, four channel boxes with their letter labels and the
        /// reset button, wires the box events, then loads the default color.
        /// </summary>
        public OptionColorEditBox(Enum optId, OptionContext optContext, ColorSelectType cst, Color defaultValue)
            : base(optId, optContext)
        {
            _cst = cst;

            SuspendLayout();

            // ColorRectangle
            _colorRectangle = new ControlColorRectangle()
            {
                Name = "colorRectangle",
                TabStop = false
            };

            // PaletteButton
            _paletteButton = new ControlToolButton(OptionBased.Properties.Resources.Palette_16x16, Ui.MapKeyToText("Color.Palette").Replace("&", ""));
            // Opens the palette drop-down; a color picked there arrives in
            // PaletteButton_ColorClicked.
            _paletteButton.Click += PaletteButton_Click;

            // NumericUpDowns
            _alphaNum = new ControlNumericUpDown()
            {
                DecimalPlaces = 0,
                Name = "alphaNum",
                TextAlign = HorizontalAlignment.Center,
                Minimum = 0,
                Maximum = 255,
                HideUpDown = true
            };

            _redNum = new ControlNumericUpDown()
            {
                DecimalPlaces = 0,
                Name = "redNum",
                TextAlign = HorizontalAlignment.Center,
                Minimum = 0,
                Maximum = 255,
                HideUpDown = true
            };

            _greenNum = new ControlNumericUpDown()
            {
                DecimalPlaces = 0,
                Name = "greenNum",
                TextAlign = HorizontalAlignment.Center,
                Minimum = 0,
                Maximum = 255,
                HideUpDown = true
            };

            _blueNum = new ControlNumericUpDown()
            {
                DecimalPlaces = 0,
                Name = "blueNum",
                TextAlign = HorizontalAlignment.Center,
                Minimum = 0,
                Maximum = 255,
                HideUpDown = true
            };

            // ResetButton
            _resetButton = CreateResetButton();

            // Labels
            _alphaLabel = new Label()
            {
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Ui.MapKeyToText("ColorEditBox.Label.Alpha", "A")
            };

            _redLabel = new Label()
            {
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Ui.MapKeyToText("ColorEditBox.Label.Red", "R")
            };

            _greenLabel = new Label()
            {
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Ui.MapKeyToText("ColorEditBox.Label.Green", "G")
            };

            _blueLabel = new Label()
            {
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Ui.MapKeyToText("ColorEditBox.Label.Blue", "B")
            };

            // Turns on the base reset button handling; OnReset restores the default color.
            ShowResetButton = true;

            // The default color is kept for reset, for the palette picker and for filling option
            // values.
            _defaultValue = defaultValue;
            _otherValue = defaultValue;

            // event handlers
            _alphaNum.ValueChanged += new EventHandler(AlphaNumericUpDownValueChanged);
            // The channel handlers are attached before the starting value is loaded, so box
            // updates made from OnValueChanged also run them; these calls end quickly because the
            // rebuilt color equals the current one.
            _redNum.ValueChanged += new EventHandler(RedNumericUpDownValueChanged);
            _greenNum.ValueChanged += new EventHandler(GreenNumericUpDownValueChanged);
            _blueNum.ValueChanged += new EventHandler(BlueNumericUpDownValueChanged);

            Controls.AddRange(new Control[]
                {
                    _displayNameControl,
                    _colorRectangle,
                    _paletteButton,
                    _alphaNum,
                    _alphaLabel,
                    _redNum,
                    _redLabel,
                    _greenNum,
                    _greenLabel,
                    _blueNum,
                    _blueLabel,
                    _resetButton,
                    _labelControl,
                    _descriptionControl
                }
            );

            // _value still holds the default Color, whose ARGB is 0, so a default whose ARGB is
            // also 0 would not pass the setter's equality check. The explicit OnValueChanged syncs
            // the swatch and boxes in every case.
            Value = _defaultValue;
            OnValueChanged();

            // Layout is resumed without an immediate pass; OnLayout runs on the next layout
            // request.
            ResumeLayout(false);
        }
        /// <summary>
        /// ユーザーがパレットからカラーを選択したとき処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaletteButton_Click(object sender, EventArgs e)
        {
            // A new picker is created on each click. It gets the current, default and other
            // colors, and its result arrives through ColorClicked.
            var dropDownColorPicker
                = new ToolStripDropDownColorPicker(null, Value, _defaultValue, _otherValue);

            dropDownColorPicker.ColorClicked += PaletteButton_ColorClicked;

            // The palette button's Right and Top are in this control's coordinates, so
            // PointToScreen opens the drop-down at the button's top-right corner.
            dropDownColorPicker.Show(
                PointToScreen(new Point(
                    _paletteButton.Right,
                    _paletteButton.Top)));
        }

        /// <summary>
        /// Stores the picker's other color before assigning the chosen color, which raises the
        /// value change only if the ARGB value differs.
        /// </summary>
        private void PaletteButton_ColorClicked(object sender, ToolStripDropDownColorPicker.ColorPickerEventArgs e)
        {
            _otherValue = e.OtherColor;
            Value = e.Color;
        }

        /// <summary>
        /// Places the four channel columns from the right edge leftward, each a letter label above
        /// its box. The swatch and palette button go after the caption label, and the caption and
        /// reset button are aligned to the same row height.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Width of every channel column, scaled through Ui.ScaleWidth.
            int normalWidth = Ui.ScaleWidth(34);
            int topY = LayoutBegin();
            int labelY;
            Rectangle labelBounds;
            int maxY;

            labelY = LayoutLabel(topY, out labelBounds);

            // maxY holds the current right edge (an x position). It starts at the value returned
            // for the reset button's placement and moves left as each column is placed.
            maxY = LayoutResetButton(_resetButton, topY);
            // Height of the letter labels; the boxes are placed one label height below the top.
            int blueH = _blueLabel.GetPreferredSize(new Size(normalWidth, 0)).Height;

            int rLabelY = topY;

            int blueY = topY + blueH;
            // Blue, green and red columns are placed without gaps; each column's label shares the
            // box's left edge and width.
            _blueNum.Bounds = new Rectangle(maxY - normalWidth, blueY, normalWidth, _blueNum.Height);
            _blueLabel.Bounds = new Rectangle(_blueNum.Left, rLabelY, normalWidth, blueH);
            maxY = _blueNum.Left;

            _greenNum.Bounds = new Rectangle(maxY - normalWidth, blueY, normalWidth, _greenNum.Height);
            _greenLabel.Bounds = new Rectangle(_greenNum.Left, rLabelY, normalWidth, blueH);
            maxY = _greenNum.Left;

            _redNum.Bounds = new Rectangle(maxY - normalWidth, blueY, normalWidth, _redNum.Height);
            _redLabel.Bounds = new Rectangle(_redNum.Left, rLabelY, normalWidth, blueH);
            // A margin separates the red column from the alpha column and from whatever comes to
            // its left.
            maxY = _redNum.Left - Ui.hMargin;

            // The alpha column is always given bounds, but when hidden it does not move the right
            // edge, so nothing is reserved for it.
            _alphaNum.Visible = _cst == ColorSelectType.AlphaHsvRgb;
            _alphaLabel.Visible = _alphaNum.Visible;

            _alphaNum.Bounds = new Rectangle(maxY - normalWidth, blueY, normalWidth, _alphaNum.Height);
            _alphaLabel.Bounds = new Rectangle(_alphaNum.Left, rLabelY, normalWidth, blueH);
            if (_alphaNum.Visible)
            {
                maxY = _alphaNum.Left - Ui.hMargin;
            }

            // Swatch size, scaled from 28 by 28.
            var prefferedSize = Ui.ScaleSize(new Size(28, 28));

            // The swatch starts after the indent and, if the caption label is visible, after the
            // label width and a margin. It is centered over the label-plus-box height: with
            // 15-pixel labels, 20-pixel boxes and a 28-pixel swatch it sits (35-28)/2 = 3 pixels
            // below topY.
            _colorRectangle.Bounds = new Rectangle(
                LayoutIndent() + (_labelControl.Visible ? Ui.baseLabelWidth + Ui.hMargin : 0),
                topY + (_blueNum.Bottom - _blueLabel.Top - prefferedSize.Height) / 2,
                prefferedSize.Width,
                prefferedSize.Height);

            // The palette button goes right of the swatch, vertically centered on it and one pixel
            // lower.
            _paletteButton.Location
                        = new Point(
                            _colorRectangle.Right + Ui.hMargin,
                            _colorRectangle.Top + (_colorRectangle.Height - _paletteButton.Height) / 2 + 1);
            
            // The caption label is centered on the same label-plus-box height as the swatch.
            labelBounds.Y += (_blueNum.Bottom - _blueLabel.Top - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            // The reset button is stretched so its bottom matches the channel boxes.
            _resetButton.Height = _blueNum.Bottom - _resetButton.Top;

            // The row ends at the lowest bottom among the caption, swatch, reset button and blue
            // column.
            topY = LayoutEnd(new int[]
                    {
                        _labelControl.Bottom,
                        _colorRectangle.Bottom,
                        _resetButton.Bottom,
                        _blueLabel.Bottom,
                        _blueNum.Bottom
                    });

            base.OnLayout(levent);
        }

        /// <summary>
        /// Reset goes through the Value setter, so nothing happens when the color already equals
        /// the default.
        /// </summary>
        protected override void OnReset()
        {
            Value = _defaultValue;
        }





        /// <summary>
        /// 値が変わったときの動作を定義します。
        /// </summary>
        protected override void OnValueChanged()
        {

            // Pushes the value to the swatch and the four boxes. Each box is written only when its
            // value differs, so a change that came from a box does not write that box again.
            _colorRectangle.RectangleColor = Color.FromArgb((int)Value.A, (int)Value.R, (int)Value.G, (int)Value.B);

            if (_alphaNum.Value != (decimal)Value.A)
            {
                _alphaNum.Value = (decimal)Value.A;
            }

            if (_redNum.Value != (decimal)Value.R)
            {
                _redNum.Value = (decimal)Value.R;
            }

            if (_greenNum.Value != (decimal)Value.G)
            {
                _greenNum.Value = (decimal)Value.G;
            }

            if (_blueNum.Value != (decimal)Value.B)
            {
                _blueNum.Value = (decimal)Value.B;
            }

            base.OnValueChanged();
        }

        /// <summary>
        /// アルファの値が変更されたときにカラー値を更新します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlphaNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Each channel handler rebuilds the color with one component taken from its box. For
            // example, changing the red box to 10 produces (A, 10, G, B); the setter then raises
            // OnValueChanged, which finds red already at 10 and leaves the boxes alone.
            Value = Color.FromArgb((int)_alphaNum.Value, (int)Value.R, (int)Value.G, (int)Value.B);
        }

        /// <summary>
        /// 赤の値が変更されたときにカラー値を更新します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RedNumericUpDownValueChanged(object sender, EventArgs e)
        {
            Value = Color.FromArgb((int)Value.A, (int)_redNum.Value, (int)Value.G, (int)Value.B);
        }

        /// <summary>
        /// 緑の値が変更されたときにカラー値を更新します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GreenNumericUpDownValueChanged(object sender, EventArgs e)
        {
            Value = Color.FromArgb((int)Value.A, (int)Value.R, (int)_greenNum.Value, (int)Value.B);
        }

        /// <summary>
        /// 青の値が変更されたときにカラー値を更新します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BlueNumericUpDownValueChanged(object sender, EventArgs e)
        {
            Value = Color.FromArgb((int)Value.A, (int)Value.R, (int)Value.G, (int)_blueNum.Value);
        }

        #region OptionControl Implements
        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // Colors are stored in the option dictionary as ARGB ints.
            values[Id] = _defaultValue.ToArgb();
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id] = Value.ToArgb();
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object valueObject;

            // Reads the stored ARGB int back and falls back to the default color when the key is
            // absent. The stored object must be a boxed int for the cast to succeed.
            Value = values.TryGetValue(Id, out valueObject)
                ? Color.FromArgb((int)valueObject)
                : _defaultValue;
        }

        /// <summary>
        /// Unlike ValuesToOption there is no fallback: it looks up optId.ToString() and casts the
        /// entry directly to int.
        /// </summary>
        public static Color GetOptionValue(Enum optId, OptionDictionary values)
        {
            return Color.FromArgb((int)values[optId.ToString()]);
        }
        #endregion
    }
    /// <summary>
    /// LinkLabelのクリップボードコピーイベントの引数を定義します。
    /// </summary>
    class LinkLabelCopyEventArgs : EventArgs
    {
        /// <summary>
        /// コピー対象のリンクです。
        /// </summary>
        public LinkLabel.Link Link { get; private set; }

        /// <summary>
        /// Holds the link whose data is to be copied.
        /// </summary>
        public LinkLabelCopyEventArgs(LinkLabel.Link link)
        {
            Link = link;
        }
    }

    /// <summary>
    /// LinkLabelの拡張コントロールです。
    /// </summary>
    class ControlLinkLabel : LinkLabel
    {
        // マウスがホバーしているリンク
        private LinkLabel.Link _hooveredLink;

        /// <summary>
        /// リンクのURLのクリップボードへのコピーをイベントを通知します。
        /// </summary>
        public EventHandler<LinkLabelCopyEventArgs> CopyLink;

        /// <summary>
        /// ツールチップの自動表示を有効にする場合はtrueを、無効にする場合はfalseを指定します。
        /// </summary>
        public bool AutoToolTip { get; set; }

        /// <summary>
        /// キーが押されたときに発生します。
        /// </summary>
        /// <param name="e">キーイベントに関するデータを持った <see cref="KeyEventArgs" />。</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base key handling runs first; after that only an exact Ctrl+C (no other modifiers)
            // is acted on.
            base.OnKeyDown(e);

            switch (e.KeyData)
            {
                // Ctrl + C
                case (Keys.C | Keys.Control):
                    // Copies the first link, which is the only one when the link covers the whole
                    // text.
                    OnCopyLink(Links[0]);
                    break;
            }
        }

        /// <summary>
        /// リンクのコピーイベントを通知します。
        /// </summary>
        /// <param name="link"></param>
        private void OnCopyLink(LinkLabel.Link link)
        {
            // CopyLink is a public delegate field; it is invoked only when something has been
            // assigned or added to it.
            if (CopyLink != null)
            {
                CopyLink(this, new LinkLabelCopyEventArgs(link));
            }
        }


        /// <summary>
        /// One tooltip per label, reused to show the hovered link's data.
        /// </summary>
        ToolTip tt = new ToolTip();

        /// <summary>
        /// マウスが移動しているときに発生します。
        /// </summary>
        /// <param name="e">マウスイベントに関するデータを持った <see cref="MouseEventArgs" />。</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (AutoToolTip)
            {
                // PointInLink returns the link under the cursor, or null over plain text.
                var link = PointInLink(e.Location.X, e.Location.Y);

                // The tooltip changes only when the hovered link changes, so moving within one
                // link does not show it again.
                if (link != _hooveredLink)
                {
                    if (link == null)
                    {
                        tt.Hide(this);
                    }
                    else if (Links.LinksAdded)
                    {
                        // Link data is shown only when links were added explicitly (for example
                        // through OptionStringLink.Link); the cast assumes the data is a string.
                        tt.Show((string)link.LinkData, this);
                    }

                    // Remembers the hovered link, including null, so the next move can detect a
                    // change.
                    _hooveredLink = link;
                }
            }
        }

        /// <summary>
        /// マウスがコントロールの外に出たときに発生します。
        /// </summary>
        /// <param name="e">イベント データを格納している System.EventArgs。</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The tooltip is hidden on leaving only if a link was being hovered.
            if (_hooveredLink != null)
            {
                _hooveredLink = null;
                tt.Hide(this);
            }
        }

        /// <summary>
        /// 表示する文字列、あるいはリンクラベルリンク名を取得または設定します。
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // While no links have been added explicitly, the label's single default link takes
                // the new text as its data, so copying or opening it uses the displayed text.
                base.Text = value;
                if (!Links.LinksAdded)
                {
                    Links[0].LinkData = value;
                }
            }
        }
    }

    public sealed class OptionStringLink
        : OptionControl
    {
        /// <summary>
        /// Label that shows Value and handles open, copy and tooltip for its link.
        /// </summary>
        private readonly ControlLinkLabel _valueLabel;

        private string _value;
        private string _defaultValue;

        /// <summary>
        /// Assigning a different string refreshes the label through OnValueChanged; an equal string
        /// does nothing.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }
        /// <summary>
        /// Starts with an empty string as the default value.
        /// </summary>
        public OptionStringLink(Enum optId, OptionContext optContext)
            : this(optId, optContext, string.Empty)
        {
        }
        /// <summary>
        /// Forwards directly to the label's hover-tooltip switch, which the constructor turns on.
        /// </summary>
        public bool AutoToolTip
        {
            get { return _valueLabel.AutoToolTip; }
            set { _valueLabel.AutoToolTip = value; }
        }

        public OptionStringLink(Enum optId, OptionContext optContext, string defaultValue)
            : base(optId, optContext)
        {
            SuspendLayout();

            // The tooltip is on by default.
            _valueLabel = new ControlLinkLabel
            {
                Name = "valueLabel",
                AutoToolTip = true,
            };

            // Left click opens the link and right click offers a copy menu; Ctrl+C from the label
            // arrives through CopyLink.
            _valueLabel.LinkClicked += LinkLabel_LinkClicked;
            _valueLabel.CopyLink += new EventHandler<LinkLabelCopyEventArgs>(LinkLabel_CopyLink);

            Controls.AddRange(new Control[]
                {
                    _displayNameControl,
                    _labelControl,
                    _valueLabel,
                    _descriptionControl
                });

            ResumeLayout(false);

            // Fields are set directly rather than through Value. The explicit OnValueChanged then
            // copies the default into the label even when it matches an empty label text.
            _defaultValue = defaultValue;
            _value = _defaultValue;

            OnValueChanged();
        }

        /// <summary>
        /// Sizes the link label to its preferred size within the space between the caption label
        /// and the right edge, which wraps the text to that width.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = LayoutBegin();
            int x;
            Rectangle labelBounds;

            x = LayoutLabel(y, out labelBounds);

            // Space for a reset icon button is left at the right when the base reports one is
            // shown.
            int maxX = ClientSize.Width - (OptionShowResetButton() ? Ui.baseIconButtonWidth + Ui.hMargin : 0);

            // For any style other than System, the available span is widened by 3 pixels on each
            // side.
            if (_valueLabel.FlatStyle != FlatStyle.System)
            {
                x -= 3;
                maxX += 3;
            }

            // Width is fixed to maxX - x, and height 0 leaves the height free to grow with the
            // text.
            Size prefferedSize = _valueLabel.GetPreferredSize(new Size(maxX - x, 0));

            _valueLabel.Bounds = new Rectangle(new Point(x, y), prefferedSize);

            _labelControl.Bounds = labelBounds;

            y = LayoutEnd(new int[]
                {
                    _labelControl.Bottom, 
                    _valueLabel.Bottom,
                });

            base.OnLayout(levent);
        }

        /// <summary>
        /// Getting returns the first link. Setting replaces all links with the given one, which
        /// marks links as added, so later Text changes no longer overwrite its data.
        /// </summary>
        public LinkLabel.Link Link
        {
            get
            {
                return _valueLabel.Links[0];
            }
            set
            {
                _valueLabel.Links.Clear();
                _valueLabel.Links.Add(value);
            }
        }

        /// <summary>
        /// リンクが実行状態になったときの動作を定義します。
        /// </summary>
        /// <param name="sender">処理するイベントを発生させたオブジェクト。</param>
        /// <param name="e">イベント イベントに関するデータを持つ System.Windows.Forms.LinkLabelLinkClickedEventArgs。</param>
        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Left click opens the link. Right click builds a new one-item context menu whose Copy
            // item carries the clicked link in its Tag. Other buttons are ignored.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    Link_Execute(e.Link);
                    break;
                case MouseButtons.Right:
                    var contextMenu = new ContextMenuStrip();
                    var copyLinkMenuItem = new ToolStripMenuItem(Ui.MapKeyToText("Command.Copy"), null, CopyLinkItem_Clicked) { Tag = e.Link };

                    contextMenu.Items.Add(copyLinkMenuItem);
                    // The menu opens at the current cursor position, converted into this control's
                    // coordinates.
                    contextMenu.Show(this, PointToClient(Control.MousePosition));
                    break;
            }
        }

        /// <summary>
        /// "クリップボードにコピー"が選択されたときの動作を定義します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyLinkItem_Clicked(object sender, EventArgs e)
        {
            // Gets back the link stored in the menu item's Tag when the menu was built.
            var copyLinkMenuItem = (ToolStripMenuItem)sender;
            var link = (LinkLabel.Link)copyLinkMenuItem.Tag;

            Link_Copy(link);
        }

        /// <summary>
        /// リンクのクリップボードコピー要求があったときの動作を定義します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkLabel_CopyLink(object sender, LinkLabelCopyEventArgs e)
        {
            Link_Copy(e.Link);
        }

        /// <summary>
        /// クリップボードにリンクをコピーします。
        /// </summary>
        /// <param name="link"></param>
        private void Link_Copy(LinkLabel.Link link)
        {
            // Puts the link data on the clipboard as text; any exception is caught and ignored.
            try
            {
                Clipboard.SetText((string)link.LinkData);
            }
            catch
            {
                // nop
            }
        }

        /// <summary>
        /// リンクを実行します。
        /// </summary>
        /// <param name="link"></param>
        private void Link_Execute(LinkLabel.Link link)
        {
            // Passes the link data to Process.Start, which opens it with the system's handler for
            // that string; any exception is caught and ignored.
            try
            {
                Process.Start((string)link.LinkData);
            }
            catch
            {
                // nop
            }
        }

        /// <summary>
        /// Writes the label text only when it differs, then lets the base raise its notification.
        /// </summary>
        protected override void OnValueChanged()
        {
            if (_valueLabel.Text != Value)
            {
                _valueLabel.Text = Value;
            }

            base.OnValueChanged();
        }
        


        protected override void OnReset()
        {
            // nop
        }

        #region OptionControl Implements
        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // nop
        }

        public override void OptionToValues(OptionDictionary values)
        {
            // nop
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            // nop
        }
        #endregion
    }
}
