/*
 * Abstract option control that edits two values of one comparable value type in two numeric
 * up-down boxes. They are laid out as prefix, X box, infix, Y box, postfix and a reset button
 * beside the shared label. Subclasses supply the conversions between TValue and the boxes' decimal
 * and a rounding step. SetValues updates the fields and calls OnValueChanged, which writes the
 * rounded values into the boxes. Box edits return through the ValueChanged handlers, where
 * comparing rounded values ends the round trip. Values are stored in and loaded from an
 * OptionDictionary under "<Id>.X" and "<Id>.Y".
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace OptionControls
{
    using ControlExtensions;
    using ecm = System.ComponentModel;

    public abstract class OptionTypeVectorEditBox<TValue> : OptionControl
        where TValue : struct, IComparable<TValue>
    {
        private readonly ControlLabel _prefix;
        /// <summary>
        /// Protected so subclasses can reach settings that exist only on the box, such as
        /// ViewFactor.
        /// </summary>
        protected readonly ControlNumericUpDown _xBox;
        private readonly ControlLabel _infix;
        protected readonly ControlNumericUpDown _yBox;
        private readonly ControlLabel _postfix;
        private readonly Button _resetButton;

        /// <summary>
        /// Current values plus per-axis default and limits; this class assigns the default and
        /// limits only in the constructor.
        /// </summary>
        protected TValue _valueX;
        protected TValue _defaultValueX;
        protected TValue _minValueX;
        protected TValue _maxValueX;

        protected TValue _valueY;
        protected TValue _defaultValueY;
        protected TValue _minValueY;
        protected TValue _maxValueY;

        /// <summary>
        /// Conversions to and from the up-down boxes' decimal; each subclass picks its own mapping,
        /// and X and Y may use different ones.
        /// </summary>
        protected abstract decimal ToNudValueX(TValue tValue);
        protected abstract TValue FromNudValueX(decimal nudValue);

        protected abstract decimal ToNudValueY(TValue tValue);
        protected abstract TValue FromNudValueY(decimal nudValue);

        /// <summary>
        /// Applied before every comparison between box and property values, so values equal after
        /// rounding cause no update.
        /// </summary>
        protected abstract TValue RoundPropertyValue(TValue value);

        /// <summary>
        /// Stores both values and calls OnValueChanged once, only if at least one of them differed.
        /// It returns whether anything changed.
        /// </summary>
        public bool SetValues(TValue valueX, TValue valueY)
        {
            bool updated = false;

            if (!_valueX.Equals(valueX))
            {
                _valueX = valueX;
                updated = true;
            }

            if (!_valueY.Equals(valueY))
            {
                _valueY = valueY;
                updated = true;
            }

            if (updated)
            {
                // A single notification covers both axes, so setting X and Y together syncs the
                // boxes once.
                OnValueChanged();
            }

            return updated;
        }

        public TValue ValueX
        {
            get
            {
                return _valueX;
            }

            set
            {
                // Keeps the current Y, so only a new X can cause a notification.
                this.SetValues(value, _valueY);
            }
        }

        public TValue MinValueX { get { return _minValueX; } }
        public TValue MaxValueX { get { return _maxValueX; } }

        public TValue ValueY
        {
            get
            {
                return _valueY;
            }

            set
            {
                this.SetValues(_valueX, value);
            }
        }

        public TValue MinValueY { get { return _minValueY; } }
        public TValue MaxValueY { get { return _maxValueY; } }

        /// <summary>
        /// The user-visible string that is placed to the left of the X text box.
        /// </summary>
        public string Prefix
        {
            get
            {
                return this._prefix.Text;
            }

            set
            {
                // Lays out again only on a real change, because the label's width shifts every
                // part placed after it.
                if (value != this._prefix.Text)
                {
                    this._prefix.Text = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// The user-visible string that is placed between the two text boxes.
        /// </summary>
        public string Infix
        {
            get
            {
                return this._infix.Text;
            }

            set
            {
                if (value != this._infix.Text)
                {
                    this._infix.Text = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// The user-visible string that is placed to the right of the Y text box.
        /// </summary>
        public string Postfix
        {
            get
            {
                return this._postfix.Text;
            }

            set
            {
                if (value != this._postfix.Text)
                {
                    this._postfix.Text = value;
                    this.PerformLayout();
                }
            }
        }

        public NumericUnit NumericUnitX
        {
            get
            {
                return this._xBox.NumericUnit;
            }

            set
            {
                this._xBox.NumericUnit = value;
            }
        }

        public NumericUnit NumericUnitY
        {
            get
            {
                return this._yBox.NumericUnit;
            }

            set
            {
                this._yBox.NumericUnit = value;
            }
        }

        /// <summary>
        /// Write-only shortcuts like this one give the X and Y members the same value.
        /// </summary>
        public NumericUnit NumericUnit
        {
            set
            {
                this.NumericUnitX = value;
                this.NumericUnitY = value;
            }
        }

        public string CueX
        {
            set { _xBox.Cue = value; }
        }

        public string CueY
        {
            set { _yBox.Cue = value; }
        }

        public string Cue
        {
            set
            {
                this.CueX = value;
                this.CueY = value;
            }
        }

        /// <summary>
        /// Starts at 2 here, but the boxes receive a value only when the setter runs.
        /// </summary>
        int _decimalPlaces = 2;

        public int DecimalPlaces
        {
            get
            {
                return this._decimalPlaces;
            }

            set
            {
                _decimalPlaces = value;
                this._xBox.DecimalPlaces = value;
                this._yBox.DecimalPlaces = value;
                // Runs after both boxes have the new precision, so the ranges and values are
                // pushed again under it.
                this.OnDecimalPlacesChanged();
            }
        }

        /// <summary>
        /// Sets the box limits from the stored min/max again and then syncs the boxes with the
        /// current values. It is virtual, so subclasses can extend it.
        /// </summary>
        public virtual void OnDecimalPlacesChanged()
        {
            this.SetRangesOfEmbeddedControls();
            this.OnValueChanged();
        }

        public TValue UpDownIncrementX
        {
            get
            {
                // The box stores the step as a decimal, so reading converts it back through the
                // subclass; the int editor truncates it.
                return this.FromNudValueX(this._xBox.Increment);
            }

            set
            {
                this._xBox.Increment = this.ToNudValueX(value);
            }
        }

        public TValue UpDownIncrementY
        {
            get
            {
                return this.FromNudValueY(this._yBox.Increment);
            }

            set
            {
                this._yBox.Increment = this.ToNudValueY(value);
            }
        }

        public TValue UpDownIncrement
        {
            set
            {
                this.UpDownIncrementX = value;
                this.UpDownIncrementY = value;
            }
        }

        public UpDownWrapMode WrapX
        {
            get
            {
                return this._xBox.Wrap;
            }

            set
            {
                this._xBox.Wrap = value;
            }
        }

        public UpDownWrapMode WrapY
        {
            get
            {
                return this._yBox.Wrap;
            }

            set
            {
                this._yBox.Wrap = value;
            }
        }

        public UpDownWrapMode Wrap
        {
            set
            {
                this.WrapX = value;
                this.WrapY = value;
            }
        }

        public HorizontalAlignment TextAlignX
        {
            get
            {
                return this._xBox.TextAlign;
            }

            set
            {
                this._xBox.TextAlign = value;
            }
        }

        public HorizontalAlignment TextAlignY
        {
            get
            {
                return this._yBox.TextAlign;
            }

            set
            {
                this._yBox.TextAlign = value;
            }
        }

        public HorizontalAlignment TextAlign
        {
            set
            {
                this.TextAlignX = value;
                this.TextAlignY = value;
            }
        }

        public string FormatX
        {
            get
            {
                return this._xBox.Format;
            }

            set
            {
                this._xBox.Format = value;
            }
        }

        public string FormatY
        {
            get
            {
                return this._yBox.Format;
            }

            set
            {
                this._yBox.Format = value;
            }
        }

        public string Format
        {
            set
            {
                this.FormatX = value;
                this.FormatY = value;
            }
        }

        protected OptionTypeVectorEditBox(
            Enum optId,
            OptionContext optContext,
            TValue defaultValueX,
            TValue minValueX,
            TValue maxValueX,
            TValue defaultValueY,
            TValue minValueY,
            TValue maxValueY)
            : base(optId, optContext)
        {
            // Each default is checked against its own axis range with CompareTo before any control
            // exists. For example, a default of 0 with range [1, 10] throws.
            if (defaultValueX.CompareTo(minValueX) < 0 || defaultValueX.CompareTo(maxValueX) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValueX>=" + defaultValueX + " our of range [" + minValueX + ' ' + maxValueX + ']');
            }

            if (defaultValueY.CompareTo(minValueY) < 0 || defaultValueY.CompareTo(maxValueY) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValueY>=" + defaultValueY + " our of range [" + minValueY + ' ' + maxValueY + ']');
            }

            this.SuspendLayout();

            // Label texts come from the context under "<Id>.Prefix", "<Id>.Infix" and
            // "<Id>.Postfix". The second argument is an empty string for the outer labels and a
            // single space for the infix.
            this._prefix = new ControlLabel()
            {
                Name = "vectorPrefix",
                Text = optContext.MapKeyToText(this.Id + ".Prefix", ""),
            };

            this._xBox = new ControlNumericUpDown()
            {
                Name = "numericUpDownX",
            };
            // Edits in the boxes flow back into ValueX and ValueY through these handlers.
            this._xBox.ValueChanged += new EventHandler(this.NumericUpDownXValueChanged);

            this._infix = new ControlLabel()
            {
                Name = "vectorInfix",
                Text = optContext.MapKeyToText(this.Id + ".Infix", " "),
                TextAlign = ContentAlignment.MiddleCenter,
            };

            this._yBox = new ControlNumericUpDown()
            {
                Name = "numericUpDownY",
            };
            this._yBox.ValueChanged += new EventHandler(this.NumericUpDownYValueChanged);

            this._postfix = new ControlLabel()
            {
                Name = "vectorPostfix",
                Text = optContext.MapKeyToText(this.Id + ".Postfix", ""),
            };

            this._resetButton = this.CreateResetButton(new EventHandler(this.ResetButton_Click));

            // Stored before the two calls below, because both of them read these fields.
            this._defaultValueX = defaultValueX;
            this._minValueX = minValueX;
            this._maxValueX = maxValueX;

            this._defaultValueY = defaultValueY;
            this._minValueY = minValueY;
            this._maxValueY = maxValueY;

            // Converts every limit first, so a limit that cannot be converted fails with one
            // descriptive exception before any box range is set.
            this.ValidateMinMaxRanges();
            this.SetRangesOfEmbeddedControls();

            // The base class's name, label and description controls are hosted next to this
            // control's own parts; OnLayout positions them.
            this.Controls.AddRange(new Control[]{
                this._displayNameControl,
                this._labelControl,
                this._prefix,
                this._xBox,
                this._infix,
                this._yBox,
                this._postfix,
                this._resetButton,
                this._descriptionControl,
            });

            // SetValues returns false when the defaults equal the fields' initial zero values, for
            // example both defaults 0 for int, and then raises nothing. OnValueChanged is
            // therefore called directly so the boxes still receive the defaults.
            if (!this.SetValues(defaultValueX, defaultValueY))
            {
                OnValueChanged();
            }

            this.ResumeLayout(false);
        }

        BoxWidthType _BoxWidthType;

        /// <summary>
        /// Large is four thirds and Small two thirds of Ui.baseNudWidth, using integer division;
        /// any other setting uses the base width. For example, a base of 60 gives 80 or 40.
        /// </summary>
        private int BoxWidth
        {
            get
            {
                switch (this.BoxWidthType)
                {
                    case BoxWidthType.Large:
                        return Ui.baseNudWidth * 4 / 3;
                    case BoxWidthType.Small:
                        return Ui.baseNudWidth * 2 / 3;
                    default:
                        return Ui.baseNudWidth;
                }
            }
        }

        public BoxWidthType BoxWidthType
        {
            get { return this._BoxWidthType; }
            set
            {
                if (value != this._BoxWidthType)
                {
                    this._BoxWidthType = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Read only in OnLayout; changing it does not start a layout by itself.
        /// </summary>
        public bool RightAlign
        {
            get;
            set;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            var boxWidth = this.BoxWidth;

            // Going by their use below, right holds the row's top y, left the x where parts start
            // after the label, and bottom the x of the right edge left of the reset button.
            int right, bottom, left;

            var boundsOfLabel = new Rectangle();
            right = this.LayoutBegin();
            left = LayoutLabel(right, out boundsOfLabel);
            bottom = LayoutResetButton(this._resetButton, right);

            var boxSizeX = new Size(boxWidth, this._xBox.Height);
            var boxSizeY = new Size(boxWidth, this._yBox.Height);
            Size sz;

            // Right-aligned: parts are placed leftward from that edge in reverse order, postfix
            // first. Each part's Left becomes the next right edge.
            if (RightAlign)
            {
                sz = this._postfix.GetPreferredSize(new Size(1, 1));
                // Labels are centred on the box height. A box 23 high and a label 15 high puts the
                // label (23-15)/2 = 4 pixels below the row top.
                this._postfix.Bounds = new Rectangle(bottom - sz.Width, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                bottom = this._postfix.Left;
                this._yBox.Bounds = new Rectangle(bottom - boxSizeY.Width, right, boxSizeY.Width, boxSizeY.Height);
                bottom = this._yBox.Left;

                sz = this._infix.GetPreferredSize(new Size(1, 1));
                this._infix.Bounds = new Rectangle(bottom - sz.Width, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                bottom = this._infix.Left;

                this._xBox.Bounds = new Rectangle(bottom - boxSizeX.Width, right, boxSizeX.Width, boxSizeX.Height);
                bottom = this._xBox.Left;

                sz = this._prefix.GetPreferredSize(new Size(1, 1));
                this._prefix.Bounds = new Rectangle(bottom - sz.Width, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                bottom = this._prefix.Left;
            }
            else
            {
                // Left-aligned: parts follow the label from left to right. Each part's Right
                // becomes the next start.
                sz = this._prefix.GetPreferredSize(new Size(1, 1));
                this._prefix.Bounds = new Rectangle(left, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                left = this._prefix.Right;

                this._xBox.Bounds = new Rectangle(left, right, boxSizeX.Width, boxSizeX.Height);
                left = this._xBox.Right;

                sz = this._infix.GetPreferredSize(new Size(1, 1));
                this._infix.Bounds = new Rectangle(left, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                left = this._infix.Right;

                this._yBox.Bounds = new Rectangle(left, right, boxSizeY.Width, boxSizeY.Height);
                left = this._yBox.Right;

                sz = this._postfix.GetPreferredSize(new Size(1, 1));
                this._postfix.Bounds = new Rectangle(left, right + ((boxSizeX.Height - sz.Height) / 2), sz.Width, sz.Height);
                left = this._postfix.Right;
            }

            // Centres the main label on the Y box's height and makes the reset button as tall as
            // the box.
            boundsOfLabel.Y += (this._yBox.Height - boundsOfLabel.Height) / 2;
            this._labelControl.Bounds = boundsOfLabel;
            this._resetButton.Height = this._yBox.Height;
            LayoutEnd(this._labelControl.Bottom, this._yBox.Bottom, this._resetButton.Bottom);
            base.OnLayout(levent);
        }

        /// <summary>
        /// Writes ValueX and ValueY into the boxes only where the rounded box value differs.
        /// Setting a box raises its handler below, which then finds the values equal and stops.
        /// After that the base class raises its notification.
        /// </summary>
        protected override void OnValueChanged()
        {
            if (!OptionTypeVectorEditBox<TValue>.IsEqualTo(RoundPropertyValue(FromNudValueX(_xBox.Value)), RoundPropertyValue(this.ValueX)))
            {
                _xBox.Value = ToNudValueX(RoundPropertyValue(this.ValueX));
            }

            if (!OptionTypeVectorEditBox<TValue>.IsEqualTo(RoundPropertyValue(FromNudValueY(_yBox.Value)), RoundPropertyValue(this.ValueY)))
            {
                _yBox.Value = ToNudValueY(RoundPropertyValue(this.ValueY));
            }

            base.OnValueChanged();
        }

        private void ResetButton_Click(object sender, EventArgs e)
        {
            // Restores the constructor defaults through SetValues, as OnReset does, so a
            // notification follows only if a value actually differs.
            this.SetValues(_defaultValueX, _defaultValueY);
        }

        protected override void OnReset()
        {
            this.SetValues(_defaultValueX, _defaultValueY);
        }

        private void NumericUpDownXValueChanged(object sender, EventArgs e)
        {
            // A user edit is converted and rounded, then stored through ValueX only if it differs
            // from the rounded current value. That path goes through SetValues and OnValueChanged.
            if (!OptionTypeVectorEditBox<TValue>.IsEqualTo(this.RoundPropertyValue(this.ValueX), this.RoundPropertyValue(this.FromNudValueX(this._xBox.Value))))
            {
                this.ValueX = this.RoundPropertyValue(this.FromNudValueX(this._xBox.Value));
            }
        }

        private void NumericUpDownYValueChanged(object sender, EventArgs e)
        {
            if (!OptionTypeVectorEditBox<TValue>.IsEqualTo(this.RoundPropertyValue(this.ValueY), this.RoundPropertyValue(this.FromNudValueY(this._yBox.Value))))
            {
                this.ValueY = this.RoundPropertyValue(this.FromNudValueY(this._yBox.Value));
            }
        }

        static private bool IsEqualTo(TValue lhs, TValue rhs)
        {
            // Plain Equals on the value type; callers apply rounding before comparing.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// The box limits are the converted property limits, so each subclass's mapping applies to
        /// them as well.
        /// </summary>
        protected void SetRangesOfEmbeddedControls()
        {
            this._xBox.Minimum = this.ToNudValueX(this._minValueX);
            this._xBox.Maximum = this.ToNudValueX(this._maxValueX);

            this._yBox.Minimum = this.ToNudValueY(this._minValueY);
            this._yBox.Maximum = this.ToNudValueY(this._maxValueY);
        }

        /// <summary>
        /// The conversions run only to surface exceptions, and their results are discarded. Any
        /// failure is rethrown as one Exception listing the limits as (minX,minY) and (maxX,maxY),
        /// with the original exception as inner exception.
        /// </summary>
        private void ValidateMinMaxRanges()
        {
            try
            {
                this.ToNudValueX(this._minValueX);
                this.ToNudValueX(this._maxValueX);
                this.ToNudValueY(this._minValueY);
                this.ToNudValueY(this._maxValueY);
            }
            catch (Exception exc)
            {
                string msg = string.Format("The property's range, [({0},{1}), ({2},{3})], cannot be accomodated. Try a smaller range, or a smaller value for DecimalPlaces.",
                    this._minValueX, this._minValueY, this._maxValueX, this._maxValueY);
                throw new Exception(msg, exc);
            }
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // Stored under "<Id>.X" and "<Id>.Y"; the static readers below build the same suffixes
            // from optId.ToString().
            values[this.Id + ".X"] = this._defaultValueX;
            values[this.Id + ".Y"] = this._defaultValueY;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[this.Id + ".X"] = (this.ValueX);
            values[this.Id + ".Y"] = ( this.ValueY);
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object o;
            // A missing key falls back to that axis's default. An entry of another type makes the
            // unboxing cast throw InvalidCastException.
            TValue valueX = values.TryGetValue(this.Id + ".X", out o) ? (TValue)o : this._defaultValueX;
            TValue valueY = values.TryGetValue(this.Id + ".Y", out o) ? (TValue)o : this._defaultValueY;
            this.SetValues(valueX, valueY);
        }

        public static TValue GetOptionValueX(Enum optId, OptionDictionary values)
        {
            // Reads with the indexer and, unlike ValuesToOption, has no default to fall back on.
            return (TValue)values[optId.ToString() + ".X"];
        }

        public static TValue GetOptionValueY(Enum optId, OptionDictionary values)
        {
            return (TValue)values[optId.ToString() + ".Y"];
        }

        public static Vector<TValue> GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Combines both axes into a Vector<TValue> in X, Y order.
            return new Vector<TValue>(GetOptionValueX(optId, values), GetOptionValueY(optId, values));
        }
    }
}
