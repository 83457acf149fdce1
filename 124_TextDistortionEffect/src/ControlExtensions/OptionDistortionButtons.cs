/*
 * Shows twenty image toggle buttons for choosing one text distortion shape, and keeps the choice
 * as a byte index from 0 to 19 that is stored in an option dictionary under the option id plus
 * ".Distort". The constructor builds the buttons and gets each tooltip from the option context. It
 * wires every button to one CheckedChanged handler, which maps whichever button is checked to its
 * index and label text and then assigns Value. The Value property keeps the current index in
 * _defaultDistortion and sets button states as it goes, so button events and the setter call into
 * each other. ValuesToOption loads a stored index, OptionToValues and OptionDefaultToValues write
 * one back, and OnReset returns to the index given to the constructor. OnLayout places the buttons
 * in three rows of square cells beside the option's caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OptionControls;
using TextDistortionEffect.Properties;

namespace ControlExtensions;

/// <summary>
/// Option control whose value is a single byte index into a fixed list of shapes. The same index
/// order is used by DistortButton_CheckedChanged, OnReset, ValuesToOption and the Value setter, so
/// a new shape has to be added to all four at the same index, as well as to the constructor,
/// Controls and OnLayout.
/// </summary>
internal class OptionDistortionButtons<T> : OptionControl
{
    /// <summary>
    /// Created by the base class's CreateResetButton. OnLayout positions it first, and then sizes
    /// the shape label to end just before its left edge.
    /// </summary>
    private readonly Button _resetButton;

    /// <summary>
    /// Shape buttons, declared in index order from bulge (0) to height (19). Each is a RadioButton
    /// drawn as a push button, and because all share this control as parent, checking one unchecks
    /// the others.
    /// </summary>
    private readonly RadioButton _bulgeRadioButton;
    private readonly RadioButton _lowerDomeRadioButton;
    private readonly RadioButton _upperDomeRadioButton;
    private readonly RadioButton _lowerArchRadioButton;
    private readonly RadioButton _upperArchRadioButton;
    private readonly RadioButton _flagRadioButton;
    private readonly RadioButton _waveRadioButton;
    private readonly RadioButton _depressionRadioButton;
    private readonly RadioButton _lowerCaveRadioButton;
    private readonly RadioButton _upperCaveRadioButton;
    private readonly RadioButton _trumpetRightRadioButton;
    private readonly RadioButton _trumpetLeftRadioButton;
    private readonly RadioButton _roofRadioButton;
    private readonly RadioButton _roofReflectedRadioButton;
    private readonly RadioButton _trapezoidLeftRadioButton;
    private readonly RadioButton _trapezoidRightRadioButton;
    private readonly RadioButton _trapezoidLRRadioButton;
    private readonly RadioButton _hexagonRadioButton;
    private readonly RadioButton _arrowUDRadioButton;
    private readonly RadioButton _heightRadioButton;
    /// <summary>
    /// Shows the name of the chosen shape. Only DistortButton_CheckedChanged and ValuesToOption set
    /// its text, using literal strings rather than MapKeyToText.
    /// </summary>
    private readonly Label _distLabel;

    /// <summary>
    /// Holds the current shape index, not only the starting one: the Value getter returns this
    /// field and the setter writes it, so it follows every selection.
    /// </summary>
    private byte _defaultDistortion;
    /// <summary>
    /// The constructor's index. It is assigned only in the constructor and is read back by OnReset.
    /// </summary>
    private byte _resetDistortion;

    /// <summary>
    /// defaultDistortion is meant to be a shape index from 0 to 19. A larger byte matches no
    /// button, so OnReset and ValuesToOption leave every button unchecked for it.
    /// </summary>
    public OptionDistortionButtons(Enum optId,
                                   OptionContext optContext,
                                   byte defaultDistortion)
        : base(optId, optContext)
    {
        // Both fields start equal; afterwards only _defaultDistortion moves with later selections.
        _defaultDistortion = defaultDistortion;
        _resetDistortion = defaultDistortion;

        // Layout is suspended while the twenty-five children are created and added, so OnLayout
        // does not run for half-built states. ResumeLayout(false) below skips the pending pass,
        // and PerformLayout then runs one full pass.
        SuspendLayout();

        // The reset button comes from the base class and goes into Controls below with the rest of
        // the children.
        _resetButton = CreateResetButton();

        // Index 0, first cell of the top row. The button shows only its stretched background
        // image; the shape's name appears in the tooltip and, once the shape is chosen, in
        // _distLabel.
        _bulgeRadioButton = new RadioButton
        {
            Name = "bulgeButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Bulge,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        // Every shape button shares this handler. It rescans all twenty buttons instead of reading
        // sender, so it does not matter which button raised the event.
        _bulgeRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        // The tooltip text is obtained from the option context by key, while the label text set
        // later uses the same words without that mapping.
        ToolTip.SetToolTip(_bulgeRadioButton, optContext.MapKeyToText("Bulge"));

        // Index 1, second cell of the top row.
        _lowerDomeRadioButton = new RadioButton
        {
            Name = "lowerDomeButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.LowerDome,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _lowerDomeRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_lowerDomeRadioButton, optContext.MapKeyToText("Lower Dome"));

        // Index 2, third cell of the top row.
        _upperDomeRadioButton = new RadioButton
        {
            Name = "upperDomeButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.UpperDome,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _upperDomeRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_upperDomeRadioButton, optContext.MapKeyToText("Upper Dome"));

        // Index 3, fourth cell of the top row.
        _lowerArchRadioButton = new RadioButton
        {
            Name = "lowerArchButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.LowerArch,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _lowerArchRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_lowerArchRadioButton, optContext.MapKeyToText("Lower Arch"));

        // Index 4, fifth cell of the top row.
        _upperArchRadioButton = new RadioButton
        {
            Name = "upperArchButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.UpperArch,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _upperArchRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_upperArchRadioButton, optContext.MapKeyToText("Upper Arch"));

        // Index 5, last cell of the top row; the shape label begins one cell to its right.
        _flagRadioButton = new RadioButton
        {
            Name = "flagButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Flag,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _flagRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_flagRadioButton, optContext.MapKeyToText("Flag"));

        // Index 6, but laid out as the last cell of the second row after the two trumpet buttons,
        // so screen order and index order differ here.
        _waveRadioButton = new RadioButton
        {
            Name = "waveButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Wave,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _waveRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_waveRadioButton, optContext.MapKeyToText("Wave"));

        // Index 7, shown as Pillow by its image, tooltip and label text; first cell of the second
        // row.
        _depressionRadioButton = new RadioButton
        {
            Name = "depressionButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Pillow,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _depressionRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_depressionRadioButton, optContext.MapKeyToText("Pillow"));

        // Index 8, shown as Bridge; second cell of the second row.
        _lowerCaveRadioButton = new RadioButton
        {
            Name = "lowerCaveButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Bridge,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _lowerCaveRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_lowerCaveRadioButton, optContext.MapKeyToText("Bridge"));

        // Index 9, shown as Bridge Reflected; third cell of the second row.
        _upperCaveRadioButton = new RadioButton
        {
            Name = "upperCaveButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.BridgeReflected,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _upperCaveRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_upperCaveRadioButton, optContext.MapKeyToText("Bridge Reflected"));

        // Index 10, fourth cell of the second row.
        _trumpetRightRadioButton = new RadioButton
        {
            Name = "trumpetRightButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.TrumpetRight,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _trumpetRightRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_trumpetRightRadioButton, optContext.MapKeyToText("Trumpet Right"));

        // Index 11, fifth cell of the second row, just before Wave.
        _trumpetLeftRadioButton = new RadioButton
        {
            Name = "trumpetLeftButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.TrumpetLeft,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _trumpetLeftRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_trumpetLeftRadioButton, optContext.MapKeyToText("Trumpet Left"));

        // Index 12, second cell of the third row.
        _roofRadioButton = new RadioButton
        {
            Name = "roofButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Roof,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _roofRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_roofRadioButton, optContext.MapKeyToText("Roof"));

        // Index 13, third cell of the third row.
        _roofReflectedRadioButton = new RadioButton
        {
            Name = "roofReflectedButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.RoofReflected,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _roofReflectedRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_roofReflectedRadioButton, optContext.MapKeyToText("Roof Reflected"));

        // Index 14, seventh cell of the third row.
        _trapezoidLeftRadioButton = new RadioButton
        {
            Name = "trapezoidLeftButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.TrapezoidLeft,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _trapezoidLeftRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_trapezoidLeftRadioButton, optContext.MapKeyToText("Trapezoid Left"));

        // Index 15, eighth and last cell of the third row.
        _trapezoidRightRadioButton = new RadioButton
        {
            Name = "trapezoidRightButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.TrapezoidRight,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _trapezoidRightRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_trapezoidRightRadioButton, optContext.MapKeyToText("Trapezoid Right"));

        // Index 16, fifth cell of the third row.
        _trapezoidLRRadioButton = new RadioButton
        {
            Name = "trapezoidLRButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.TrapezoidLR,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _trapezoidLRRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_trapezoidLRRadioButton, optContext.MapKeyToText("Trapezoid L+R"));

        // Index 17, fourth cell of the third row.
        _hexagonRadioButton = new RadioButton
        {
            Name = "hexagonButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Hexagon,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _hexagonRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_hexagonRadioButton, optContext.MapKeyToText("Hexagon"));

        // Index 18, first cell of the third row.
        _arrowUDRadioButton = new RadioButton
        {
            Name = "arrowUpButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.UpDownArrow,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _arrowUDRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_arrowUDRadioButton, optContext.MapKeyToText("Up-Down Arrow"));

        // Index 19, the highest index that the handler, OnReset and ValuesToOption recognise;
        // sixth cell of the third row.
        _heightRadioButton = new RadioButton
        {
            Name = "heightButton",
            FlatStyle = FlatStyle.Standard,
            Appearance = Appearance.Button,
            BackgroundImage = Resources.Height,
            BackColor = SystemColors.Control,
            BackgroundImageLayout = ImageLayout.Stretch,
            ImageAlign = ContentAlignment.MiddleCenter
        };
        _heightRadioButton.CheckedChanged += DistortButton_CheckedChanged;
        ToolTip.SetToolTip(_heightRadioButton, optContext.MapKeyToText("Height"));

        // Starts with no text. It is filled only when the handler finds a checked button or when
        // ValuesToOption matches an index.
        _distLabel = new Label
        {
            Name = "distortionLabel",
            FlatStyle = FlatStyle.Standard,
            TextAlign = ContentAlignment.MiddleLeft
        };

        // Putting all twenty radio buttons into this one Controls collection is what makes them a
        // single mutually exclusive group; moving some into a nested panel would split the group.
        // The base class's name, label and description controls are added here too.
        Controls.AddRange(new Control[]
        {
            _displayNameControl,
            _labelControl,
            _bulgeRadioButton,
            _lowerDomeRadioButton,
            _upperDomeRadioButton,
            _lowerArchRadioButton,
            _upperArchRadioButton,
            _flagRadioButton,
            _waveRadioButton,
            _depressionRadioButton,
            _lowerCaveRadioButton,
            _upperCaveRadioButton,
            _trumpetRightRadioButton,
            _trumpetLeftRadioButton,
            _roofRadioButton,
            _roofReflectedRadioButton,
            _trapezoidLeftRadioButton,
            _trapezoidRightRadioButton,
            _trapezoidLRRadioButton,
            _hexagonRadioButton,
            _arrowUDRadioButton,
            _heightRadioButton,
            _distLabel,
            _resetButton,
            _descriptionControl
        });
        ResumeLayout(false);
        // Runs OnLayout once, now that every child exists, so all bounds are set before the
        // control is first shown.
        PerformLayout();
    }

    /// <summary>
    /// Places the buttons in three rows of square cells, each baseIconButtonHeight wide. The
    /// first row shares its line with the reset button and the shape label.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs e)
    {
        // The value returned by LayoutBegin is used as the y coordinate of the first row.
        var top = LayoutBegin();

        // The second row's y, one cell below the first. It is advanced once more for the third
        // row.
        var bulgeTop = top + ControlExtensions.Ui.baseIconButtonHeight;

        // LayoutLabel returns the x where the button grid starts. labelBounds is centred
        // vertically and applied to the caption further down.
        var x = LayoutLabel(top, out var labelBounds);

        // The number of button rows below the first, used in the height passed to LayoutEnd.
        var rowMax = 2;

        // Rows two and three each restart at the grid's left edge with their own running x, which
        // leaves x at the end of row one for the shape label.
        var buttonX1 = x;

        var buttonX2 = x;

        // Must run before _distLabel is sized, because that label's width is read from
        // _resetButton.Left.
        LayoutResetButton(_resetButton, top);

        // Row one holds six cells starting at x. For example, with a 24-pixel cell and x = 100,
        // the cells start at 100, 124, 148, 172, 196 and 220.
        _bulgeRadioButton.Bounds
            = new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        // Each step moves exactly one cell width to the right, so neighbouring buttons touch with
        // no gap.
        x += ControlExtensions.Ui.baseIconButtonHeight;

        _lowerDomeRadioButton.Bounds
            = new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        x += ControlExtensions.Ui.baseIconButtonHeight;

        _upperDomeRadioButton.Bounds
            = new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        x += ControlExtensions.Ui.baseIconButtonHeight;

        _lowerArchRadioButton.Bounds =
            new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        x += ControlExtensions.Ui.baseIconButtonHeight;

        _upperArchRadioButton.Bounds
            = new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        x += ControlExtensions.Ui.baseIconButtonHeight;

        _flagRadioButton.Bounds
            = new Rectangle(x, top, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        // Row two begins again at the grid's left edge, with Pillow first and Wave last.
        _depressionRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX1 += ControlExtensions.Ui.baseIconButtonHeight;

        _lowerCaveRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX1 += ControlExtensions.Ui.baseIconButtonHeight;

        _upperCaveRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX1 += ControlExtensions.Ui.baseIconButtonHeight;

        _trumpetRightRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX1 += ControlExtensions.Ui.baseIconButtonHeight;

        _trumpetLeftRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX1 += ControlExtensions.Ui.baseIconButtonHeight;

        _waveRadioButton.Bounds
            = new Rectangle(buttonX1, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        // Moves to the third row: Up-Down Arrow, Roof, Roof Reflected, Hexagon, Trapezoid L+R,
        // Height, Trapezoid Left, Trapezoid Right.
        bulgeTop += ControlExtensions.Ui.baseIconButtonHeight;

        // Row three restarts at the grid's left edge through buttonX2. With eight cells it is the
        // widest row, reaching seven cells past the left edge, which is 268 in the example above.
        _arrowUDRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _roofRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _roofReflectedRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _hexagonRadioButton.Bounds
           = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _trapezoidLRRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _heightRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _trapezoidLeftRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        buttonX2 += ControlExtensions.Ui.baseIconButtonHeight;

        _trapezoidRightRadioButton.Bounds
            = new Rectangle(buttonX2, bulgeTop, ControlExtensions.Ui.baseIconButtonHeight, ControlExtensions.Ui.baseIconButtonHeight);

        // x still points at Flag's cell, and one more step moves past it; in the example above
        // this gives 244.
        x += ControlExtensions.Ui.baseIconButtonHeight;

        // The label stretches from there to the reset button's left edge less hMargin, so its
        // width depends on where LayoutResetButton put that button.
        _distLabel.Bounds = new Rectangle(x,
                                          top,
                                          _resetButton.Left - x - ControlExtensions.Ui.hMargin,
                                          ControlExtensions.Ui.baseIconButtonHeight);

        // The reset button's height is forced to one cell after LayoutResetButton so it matches
        // the first row. The caption centring below uses this height.
        _resetButton.Height = ControlExtensions.Ui.baseIconButtonHeight;

        // Centres the caption on the first row. For example, a 24-pixel row and a 15-pixel caption
        // move it down by (24 - 15) / 2 = 4, using integer division.
        labelBounds.Y += (_resetButton.Height - labelBounds.Height) / 2;

        _labelControl.Bounds = labelBounds;

        // The reported bottom is the reset button's bottom plus the two lower rows and a button
        // margin. Adding a row of buttons means raising rowMax to match.
        LayoutEnd(new[]
        {
            _resetButton.Bottom
            + rowMax * ControlExtensions.Ui.baseIconButtonHeight
            + ControlExtensions.Ui.hButtonMargin
        });

        // The base layout runs last, after every child has been given its bounds.
        base.OnLayout(e);
    }

    /// <summary>
    /// Runs for both the button being unchecked and the one being checked. It starts from the
    /// current index, so when no button is checked Value is assigned its own value. Each matching
    /// test overwrites the previous one, so if several buttons were checked at once, the highest
    /// index would win.
    /// </summary>
    private void DistortButton_CheckedChanged(object? sender, EventArgs? e)
    {
        byte newValue = _defaultDistortion;

        if (_bulgeRadioButton.Checked)
        {
            // These index numbers must stay in step with the switch in OnReset and the tests in
            // ValuesToOption and the Value setter.
            newValue = 0;
            // The label text is a literal name, unlike the tooltip, which the constructor gets
            // through MapKeyToText.
            _distLabel.Text = "Bulge";
        }

        if (_lowerDomeRadioButton.Checked)
        {
            newValue = 1;
            _distLabel.Text = "Lower Dome";
        }

        if (_upperDomeRadioButton.Checked)
        {
            newValue = 2;
            _distLabel.Text = "Upper Dome";
        }

        if (_lowerArchRadioButton.Checked)
        {
            newValue = 3;
            _distLabel.Text = "Lower Arch";
        }

        if (_upperArchRadioButton.Checked)
        {
            newValue = 4;
            _distLabel.Text = "Upper Arch";
        }

        if (_flagRadioButton.Checked)
        {
            newValue = 5;
            _distLabel.Text = "Flag";
        }

        if (_waveRadioButton.Checked)
        {
            newValue = 6;
            _distLabel.Text = "Wave";
        }

        if (_depressionRadioButton.Checked)
        {
            newValue = 7;
            _distLabel.Text = "Pillow";
        }

        if (_lowerCaveRadioButton.Checked)
        {
            newValue = 8;
            _distLabel.Text = "Bridge";
        }

        if (_upperCaveRadioButton.Checked)
        {
            newValue = 9;
            _distLabel.Text = "Bridge Reflected";
        }

        if (_trumpetRightRadioButton.Checked)
        {
            newValue = 10;
            _distLabel.Text = "Trumpet Right";
        }

        if (_trumpetLeftRadioButton.Checked)
        {
            newValue = 11;
            _distLabel.Text = "Trumpet Left";
        }

        if (_roofRadioButton.Checked)
        {
            newValue = 12;
            _distLabel.Text = "Roof";
        }

        if (_roofReflectedRadioButton.Checked)
        {
            newValue = 13;
            _distLabel.Text = "Roof Reflected";
        }

        if (_trapezoidLeftRadioButton.Checked)
        {
            newValue = 14;
            _distLabel.Text = "Trapezoid Left";
        }

        if (_trapezoidRightRadioButton.Checked)
        {
            newValue = 15;
            _distLabel.Text = "Trapezoid Right";
        }

        if (_trapezoidLRRadioButton.Checked)
        {
            newValue = 16;
            _distLabel.Text = "Trapezoid L+R";
        }

        if (_hexagonRadioButton.Checked)
        {
            newValue = 17;
            _distLabel.Text = "Hexagon";
        }

        if (_arrowUDRadioButton.Checked)
        {
            newValue = 18;
            _distLabel.Text = "Up-Down Arrow";
        }

        if (_heightRadioButton.Checked)
        {
            newValue = 19;
            _distLabel.Text = "Height";
        }

        // Assigning Value sets Checked on buttons, which can raise CheckedChanged and re-enter
        // this handler before the assignment returns.
        Value = newValue;
    }

    /// <summary>
    /// Static reader that needs only the dictionary. The key is the option id's string plus
    /// ".Distort", the same suffix the instance methods use with Id, and the stored entry is cast
    /// to byte.
    /// </summary>
    public static byte GetOptionValue(Enum optId,
                                      OptionDictionary values)
        => (byte)values[$"{optId}.Distort"];

    /// <summary>
    /// Restores the constructor's index, then checks its button explicitly and raises
    /// OnValueChanged once more.
    /// </summary>
    protected override void OnReset()
    {
        // Going through the setter rather than the field runs its button passes and its
        // notifications.
        Value = _resetDistortion;

        // Switches on Value, which reads back the stored index. An index above 19 matches no case
        // and leaves the buttons as the setter left them.
        switch (Value)
        {
            case 0:
            {
                // Setting Checked to true unchecks the other shape buttons and, if this button was
                // not already checked, raises CheckedChanged, which runs the handler and refreshes
                // _distLabel.
                _bulgeRadioButton.Checked = true;
                break;
            }

            case 1:
            {
                _lowerDomeRadioButton.Checked = true;
                break;
            }

            case 2:
            {
                _upperDomeRadioButton.Checked = true;
                break;
            }

            case 3:
            {
                _lowerArchRadioButton.Checked = true;
                break;
            }

            case 4:
            {
                _upperArchRadioButton.Checked = true;
                break;
            }

            case 5:
            {
                _flagRadioButton.Checked = true;
                break;
            }

            case 6:
            {
                _waveRadioButton.Checked = true;
                break;
            }

            case 7:
            {
                _depressionRadioButton.Checked = true;
                break;
            }

            case 8:
            {
                _lowerCaveRadioButton.Checked = true;
                break;
            }

            case 9:
            {
                _upperCaveRadioButton.Checked = true;
                break;
            }

            case 10:
            {
                _trumpetRightRadioButton.Checked = true;
                break;
            }

            case 11:
            {
                _trumpetLeftRadioButton.Checked = true;
                break;
            }

            case 12:
            {
                _roofRadioButton.Checked = true;
                break;
            }

            case 13:
            {
                _roofReflectedRadioButton.Checked = true;
                break;
            }

            case 14:
            {
                _trapezoidLeftRadioButton.Checked = true;
                break;
            }

            case 15:
            {
                _trapezoidRightRadioButton.Checked = true;
                break;
            }

            case 16:
            {
                _trapezoidLRRadioButton.Checked = true;
                break;
            }

            case 17:
            {
                _hexagonRadioButton.Checked = true;
                break;
            }

            case 18:
            {
                _arrowUDRadioButton.Checked = true;
                break;
            }

            case 19:
            {
                _heightRadioButton.Checked = true;
                break;
            }
        }

        // Called unconditionally, so listeners hear about every reset even when the index did not
        // change.
        OnValueChanged();
    }

    /// <summary>
    /// Writes _defaultDistortion, which by this point holds the latest selection rather than the
    /// constructor argument kept in _resetDistortion.
    /// </summary>
    public override void OptionDefaultToValues(OptionDictionary values)
    {
        values[Id + ".Distort"] = _defaultDistortion;
    }

    /// <summary>
    /// Uses the same key as OptionDefaultToValues. Because Value returns the same field, both
    /// methods write the same number.
    /// </summary>
    public override void OptionToValues(OptionDictionary values)
    {
        values[Id + ".Distort"] = Value;
    }

    /// <summary>
    /// Loads the stored index through the Value setter, then checks the matching button and sets
    /// _distLabel from the field the setter wrote.
    /// </summary>
    public override void ValuesToOption(OptionDictionary values)
    {
        // Reads the entry that OptionToValues writes under Id plus ".Distort".
        Value = (byte)values[Id + ".Distort"];

        // Tests _defaultDistortion, which the setter updates when the loaded value differs. At
        // most one branch matches, and the text is set before Checked, so a CheckedChanged raised
        // here rewrites the label with the same name.
        if (_defaultDistortion == 0)
        {
            _distLabel.Text = "Bulge";
            _bulgeRadioButton.Checked = true;
        }

        if (_defaultDistortion == 1)
        {
            _distLabel.Text = "Lower Dome";
            _lowerDomeRadioButton.Checked = true;
        }

        if (_defaultDistortion == 2)
        {
            _distLabel.Text = "Upper Dome";
            _upperDomeRadioButton.Checked = true;
        }

        if (_defaultDistortion == 3)
        {
            _distLabel.Text = "Lower Arch";
            _lowerArchRadioButton.Checked = true;
        }

        if (_defaultDistortion == 4)
        {
            _distLabel.Text = "Upper Arch";
            _upperArchRadioButton.Checked = true;
        }

        if (_defaultDistortion == 5)
        {
            _distLabel.Text = "Flag";
            _flagRadioButton.Checked = true;
        }

        if (_defaultDistortion == 6)
        {
            _distLabel.Text = "Wave";
            _waveRadioButton.Checked = true;
        }

        if (_defaultDistortion == 7)
        {
            _distLabel.Text = "Pillow";
            _depressionRadioButton.Checked = true;
        }

        if (_defaultDistortion == 8)
        {
            _distLabel.Text = "Bridge";
            _lowerCaveRadioButton.Checked = true;
        }

        if (_defaultDistortion == 9)
        {
            _distLabel.Text = "Bridge Reflected";
            _upperCaveRadioButton.Checked = true;
        }

        if (_defaultDistortion == 10)
        {
            _distLabel.Text = "Trumpet Right";
            _trumpetRightRadioButton.Checked = true;
        }

        if (_defaultDistortion == 11)
        {
            _distLabel.Text = "Trumpet Left";
            _trumpetLeftRadioButton.Checked = true;
        }

        if (_defaultDistortion == 12)
        {
            _distLabel.Text = "Roof";
            _roofRadioButton.Checked = true;
        }

        if (_defaultDistortion == 13)
        {
            _distLabel.Text = "Roof Reflected";
            _roofReflectedRadioButton.Checked = true;
        }

        if (_defaultDistortion == 14)
        {
            _distLabel.Text = "Trapezoid Left";
            _trapezoidLeftRadioButton.Checked = true;
        }

        if (_defaultDistortion == 15)
        {
            _distLabel.Text = "Trapezoid Right";
            _trapezoidRightRadioButton.Checked = true;
        }

        if (_defaultDistortion == 16)
        {
            _distLabel.Text = "Trapezoid L+R";
            _trapezoidLRRadioButton.Checked = true;
        }

        if (_defaultDistortion == 17)
        {
            _distLabel.Text = "Hexagon";
            _hexagonRadioButton.Checked = true;
        }

        if (_defaultDistortion == 18)
        {
            _distLabel.Text = "Up-Down Arrow";
            _arrowUDRadioButton.Checked = true;
        }

        if (_defaultDistortion == 19)
        {
            _distLabel.Text = "Height";
            _heightRadioButton.Checked = true;
        }
    }

    /// <summary>
    /// The getter and the setter both go through _defaultDistortion; there is no separate backing
    /// field.
    /// </summary>
    public byte Value
    {
        get => _defaultDistortion;

        // Works in two passes over the buttons. Each Checked assignment may raise CheckedChanged
        // and re-enter this setter through the handler.
        set
        {
            // The first pass touches only the button whose index equals the stored value: it is
            // checked when value is that same index and unchecked otherwise. For example, stored 3
            // with value 7 unchecks Lower Arch, while stored 3 with value 3 checks it.
            if (_defaultDistortion == 0) _bulgeRadioButton.Checked = value == 0;
            if (_defaultDistortion == 1) _lowerDomeRadioButton.Checked = value == 1;
            if (_defaultDistortion == 2) _upperDomeRadioButton.Checked = value == 2;
            if (_defaultDistortion == 3) _lowerArchRadioButton.Checked = value == 3;
            if (_defaultDistortion == 4) _upperArchRadioButton.Checked = value == 4;
            if (_defaultDistortion == 5) _flagRadioButton.Checked = value == 5;
            if (_defaultDistortion == 6) _waveRadioButton.Checked = value == 6;
            if (_defaultDistortion == 7) _depressionRadioButton.Checked = value == 7;
            if (_defaultDistortion == 8) _lowerCaveRadioButton.Checked = value == 8;
            if (_defaultDistortion == 9) _upperCaveRadioButton.Checked = value == 9;
            if (_defaultDistortion == 10) _trumpetRightRadioButton.Checked = value == 10;
            if (_defaultDistortion == 11) _trumpetLeftRadioButton.Checked = value == 11;
            if (_defaultDistortion == 12) _roofRadioButton.Checked = value == 12;
            if (_defaultDistortion == 13) _roofReflectedRadioButton.Checked = value == 13;
            if (_defaultDistortion == 14) _trapezoidLeftRadioButton.Checked = value == 14;
            if (_defaultDistortion == 15) _trapezoidRightRadioButton.Checked = value == 15;
            if (_defaultDistortion == 16) _trapezoidLRRadioButton.Checked = value == 16;
            if (_defaultDistortion == 17) _hexagonRadioButton.Checked = value == 17;
            if (_defaultDistortion == 18) _arrowUDRadioButton.Checked = value == 18;
            if (_defaultDistortion == 19) _heightRadioButton.Checked = value == 19;
            // Listeners notified here read Value before the store at the end of the setter, so
            // they see the index as stored at this point, which that final block may still change.
            OnValueChanged();

            // Second pass: any button still checked stays checked only if its index equals value,
            // and a mismatching one is unchecked.
            if (_bulgeRadioButton.Checked) _bulgeRadioButton.Checked = value == 0;
            if (_lowerDomeRadioButton.Checked) _lowerDomeRadioButton.Checked = value == 1;
            if (_upperDomeRadioButton.Checked) _upperDomeRadioButton.Checked = value == 2;
            if (_lowerArchRadioButton.Checked) _lowerArchRadioButton.Checked = value == 3;
            if (_upperArchRadioButton.Checked) _upperArchRadioButton.Checked = value == 4;
            if (_flagRadioButton.Checked) _flagRadioButton.Checked = value == 5;
            if (_waveRadioButton.Checked) _waveRadioButton.Checked = value == 6;
            if (_depressionRadioButton.Checked) _depressionRadioButton.Checked = value == 7;
            if (_lowerCaveRadioButton.Checked) _lowerCaveRadioButton.Checked = value == 8;
            if (_upperCaveRadioButton.Checked) _upperCaveRadioButton.Checked = value == 9;
            if (_trumpetRightRadioButton.Checked) _trumpetRightRadioButton.Checked = value == 10;
            if (_trumpetLeftRadioButton.Checked) _trumpetLeftRadioButton.Checked = value == 11;
            if (_roofRadioButton.Checked) _roofRadioButton.Checked = value == 12;
            if (_roofReflectedRadioButton.Checked) _roofReflectedRadioButton.Checked = value == 13;
            if (_trapezoidLeftRadioButton.Checked) _trapezoidLeftRadioButton.Checked = value == 14;
            if (_trapezoidRightRadioButton.Checked) _trapezoidRightRadioButton.Checked = value == 15;
            if (_trapezoidLRRadioButton.Checked) _trapezoidLRRadioButton.Checked = value == 16;
            if (_hexagonRadioButton.Checked) _hexagonRadioButton.Checked = value == 17;
            if (_arrowUDRadioButton.Checked) _arrowUDRadioButton.Checked = value == 18;
            if (_heightRadioButton.Checked) _heightRadioButton.Checked = value == 19;

            // Stores the new index and notifies a second time only when it differs. Assigning the
            // same value still runs both passes and the first notification.
            if (value != _defaultDistortion)
            {
                _defaultDistortion = value;
                OnValueChanged();
            }
        }
    }
}
