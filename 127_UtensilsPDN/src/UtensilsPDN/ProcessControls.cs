using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;
using System.Linq;

namespace UtensilsPDN
{
    /// <summary>
    /// Describes every control of an effect through one sequence of calls, which is replayed in
    /// each mode. The mode decides whether a call registers a property (Add), lays out its UI
    /// (Configure) or reads its current value (Get). This is a struct, so a copy carries its own
    /// mode and control counter. Callers must work on the stored instance, not a copy.
    /// </summary>
    public struct ProcessControls
    {
        /// <summary>
        /// Undefined is never assigned in the shown code; every Enable*Mode method and the
        /// constructor pick one of the other three.
        /// </summary>
        public enum Mode { Get, Configure, Add, Undefined };

        private PropertyBasedEffect pbEffect;
        private AddControls addControls;
        private ConfigureControls configureControls;
        private GetControls getControls;
        private Mode mode; // Configure, Get, Add

        /// <summary>
        /// Starts at -1 and is incremented before each control is handled, so the first control
        /// gets ID 0, the next 1, and so on.
        /// </summary>
        private int controlID; // current control's ID
        
        #region Initialization

        /// <summary>
        /// A new instance always starts in Add mode, with the counter reset. This is the mode in
        /// which the property collection is built.
        /// </summary>
        public ProcessControls(PropertyBasedEffect pbEffect)
        {
            this.pbEffect = pbEffect;
            // Reset so that the first control call yields ID 0 again.
            controlID = -1;

            // don't initialize either mode (only the one that is needed later)
            getControls = new GetControls();
            configureControls = new ConfigureControls();
            mode = Mode.Add;
            addControls = new AddControls(pbEffect);
        }

        /// <summary>
        /// Switches to reading values from the given token. The controls must then be declared in
        /// the same order as in the Add pass, because values are looked up by position-based ID
        /// alone.
        /// </summary>
        public void EnableGetMode(PropertyBasedEffectConfigToken token)
        {
            // Each pass must restart numbering at 0; otherwise IDs would be offset from the ones
            // assigned when the properties were added.
            controlID = -1;
            mode = Mode.Get;
            getControls = new GetControls(token);
        }

        /// <summary>
        /// Switches to laying out the dialog for the given properties. Control IDs again start at
        /// 0, so the declaration order must match the Add pass.
        /// </summary>
        public void EnableConfigureMode(PropertyCollection propertyCollection)
        {
            controlID = -1;
            mode = Mode.Configure;
            configureControls = new ConfigureControls(pbEffect, propertyCollection);
        }

        /// <summary>
        /// Puts the instance back in Add mode with the counter reset. The only other shown Add-mode
        /// entry is the constructor.
        /// </summary>
        public void EnableAddMode(PropertyCollection propertyCollection)
        {
            controlID = -1; 
            mode = Mode.Add; 
            configureControls = new ConfigureControls(pbEffect, propertyCollection);
            addControls = new AddControls(pbEffect);
        }

        #endregion Initialization

        #region Modes

        public bool IsGetMode
        {
            get { return (mode == Mode.Get); }
        }
        public bool IsConfigureMode
        {
            get { return (mode == Mode.Configure); }
        }
        public bool IsAddMode
        {
            get { return (mode == Mode.Add); }
        }

        /// <summary>
        /// The collection exists only while building properties. In Configure or Get mode this
        /// returns null.
        /// </summary>
        public PropertyCollection PropertyCollection
        {
            get
            {
                if (mode != Mode.Add)
                    return null;

                return addControls.PropertyCollection;
            }
        }

        /// <summary>
        /// Only meaningful after a Configure pass. In any other mode this returns null.
        /// </summary>
        public ControlInfo ControlInfo
        {
            get
            {
                if (mode != Mode.Configure)
                    return null;

                return configureControls.ControlInfo;
            }
        }

        #endregion Modes

        #region Controls

        /// <summary>
        /// Add a check box control. If the return value is referenced from other functions as controlX, then
        /// this checkbox control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the check box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the check box.</param>
        public int CheckBox(string displayName, ref bool control, bool defaultValue)
        {
            // Every control method increments the ID first, in all modes. Skipping or reordering a
            // control in one pass shifts the IDs of all later controls.
            controlID++;
            // Only one branch runs per call. In Add mode the display name is unused; in Configure
            // mode the default is unused. Only Get mode writes to control.
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddCheckBox(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureCheckBox(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetCheckBox(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a check box control. If the return value is referenced from other functions as controlX, then
        /// this checkbox control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the check box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the controlI.
        ///                       We also read the initial value of the control from this variable.</param>
        public int CheckBox(string displayName, ref bool control)
        {
            // Uses the variable's current value as the default. In Add mode that is whatever the
            // caller holds before the call.
            return CheckBox(displayName, ref control, control);
        }

        /// <summary>
        /// Add an integer slider control. If the return value is referenced from other functions as controlX, then
        /// this integer slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the integer slider.</param>
        /// <param name="min">The minimum value accepted by the integer slider.</param>
        /// <param name="max">The maximum value accepted by the integer slider.</param>
        public int IntegerSlider(string displayName, ref int control, int defaultValue, int min, int max)
        {
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddIntegerSlider(controlID, defaultValue, min, max);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureIntegerSlider(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetIntegerSlider(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add an integer slider control. If the return value is referenced from other functions as controlX, then
        /// this integer slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.
        ///                       We also read the initial value of the control from this variable.</param>
        /// <param name="min">The minimum value accepted by the integer slider.</param>
        /// <param name="max">The maximum value accepted by the integer slider.</param>
        public int IntegerSlider(string displayName, ref int control, int min, int max)
        {
            // The value of control at call time becomes the default in Add mode. In Get mode it is
            // then overwritten with the stored value.
            return IntegerSlider(displayName, ref control, control, min, max);
        }

        /// <summary>
        /// Add a drop-down list control. If the return value is referenced from other functions as controlX, then
        /// this drop-down list control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the drop-down list in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the drop-down list.</param>
        /// <param name="choices">A string-list that contains the possible choices to be displayed as the items of the list.</param>
        public int DropDownList(string displayName, ref int control, int defaultValue, params string[] choices)
        {
            // Add mode needs only the number of choices, while Configure mode needs their texts.
            // Both passes must therefore supply the same list for the indices to agree.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    // Only choices.Length is stored here. For example, three choice strings give a
                    // list property with indices 0 to 2.
                    addControls.AddDropDownList(controlID, defaultValue, choices.Length);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureDropDownList(controlID, displayName, choices);
                    break;
                case Mode.Get:
                    control = getControls.GetDropDownList(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a drop-down list control. If the return value is referenced from other functions as controlX, then
        /// this drop-down list control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the drop-down list in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.
        ///                       We also read the initial value of the control from this variable.</param>
        /// <param name="choices">A string-list that contains the possible choices to be displayed as the items of the list.</param>
        public int DropDownList(string displayName, ref int control, params string[] choices)
        {
            // Passes the variable's current value as the default index.
            return DropDownList(displayName, ref control, control, choices);
        }
        /// <summary>
        /// Add a radio button list control. If the return value is referenced from other functions as controlX, then
        /// this radio button list control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the radio button list in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial option of the radio button list.</param>
        /// <param name="choices">A string-list that contains the possible radio button options (displayed in the UI) of the list.</param>
        public int RadioButtonList(string displayName, ref int control, int defaultValue, params string[] choices)
        {
            // Same scheme as the drop-down list. The count of choices is fixed in Add mode and the
            // labels are applied in Configure mode.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddRadioButtonList(controlID, defaultValue, choices.Length);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureRadioButtonList(controlID, displayName, choices);
                    break;
                case Mode.Get:
                    control = getControls.GetRadioButtonList(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a radio button list control. If the return value is referenced from other functions as controlX, then
        /// this radio button list control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the radio button list in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.
        ///                       We also read the initial value of the control from this variable.</param>
        /// <param name="choices">A string-list that contains the possible radio button options (displayed in the UI) of the list.</param>
        public int RadioButtonList(string displayName, ref int control, params string[] choices)
        {
            // The current value of control serves as the default option index.
            return RadioButtonList(displayName, ref control, control, choices);
        }

        /// <summary>
        /// Add an increment (execute) button. If the return value is referenced from other functions as controlX, then
        /// this increment button is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the button in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        public int IncrementButton(string displayName, ref int control)
        {
            // Has no default or range parameters; whatever the button produces is read back as an
            // int in Get mode.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddIncrementButton(controlID);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureIncrementButton(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetIncrementButton(controlID);
                    break;
            }
            return controlID;
        }

        /// <summary>
        /// Add a double slider control. If the return value is referenced from other functions as controlX, then
        /// this double slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the double slider.</param>
        /// <param name="min">The minimum value accepted by the double slider.</param>
        /// <param name="max">The maximum value accepted by the double slider.</param>
        public int DoubleSlider(string displayName, ref double control, double defaultValue, double min, double max)
        {
            // Decimal places for the slider are not set here. In Configure mode they come from
            // DoubleSliderDecimalPlaces.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddDoubleSlider(controlID, defaultValue, min, max);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureDoubleSlider(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetDoubleSlider(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a double slider control. If the return value is referenced from other functions as controlX, then
        /// this double slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.
        ///                       We also read the initial value of the control from this variable.</param>
        /// <param name="min">The minimum value accepted by the double slider.</param>
        /// <param name="max">The maximum value accepted by the double slider.</param>
        public int DoubleSlider(string displayName, ref double control, double min, double max)
        {
            // The current value of control becomes the default in Add mode.
            return DoubleSlider(displayName, ref control, control, min, max);
        }

        /// <summary>
        /// Add an "angle chooser" control. This is similar to the angle chooser control at the base PDN UI. If the return value is referenced from other functions as controlX, then
        /// this angle chooser control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the angle chooser in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the angle chooser.</param>
        public int AngleChooser(string displayName, ref double control, double defaultValue)
        {
            // Configure and Get are shared with AngleChooser360; only the Add branch differs
            // between the two.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddAngleChooser(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureAngleChooser(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetAngleChooser(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add an "angle chooser" control. This is similar to the angle chooser control at the base PDN UI. If the return value is referenced from other functions as controlX, then
        /// this angle chooser control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the angle chooser in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the angle chooser. 
        ///                       We also read the initial value of the angle chooser control from this variable.</param>
        public int AngleChooser(string displayName, ref double control)
        {
            // The current value of control becomes the default angle.
            return AngleChooser(displayName, ref control, control);
        }

        /// <summary>
        /// Add an "angle chooser" control. This is almost the same as the angle chooser control at the base PDN UI, except that it gives values between 0
        /// and 360 instead of from -180 to 180. If the return value is referenced from other functions as controlX, then
        /// this angle chooser control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the angle chooser in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        /// <param name="defaultValue">The initial value of the angle chooser.</param>
        public int AngleChooser360(string displayName, ref double control, double defaultValue)
        {
            // Differs from AngleChooser only in the Add branch. The UI layout and value reading
            // reuse the plain angle chooser calls.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddAngleChooser360(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureAngleChooser(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetAngleChooser(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add an "angle chooser" control. This is almost the same as the angle chooser control at the base PDN UI, except that it gives values between 0
        /// and 360 instead of from -180 to 180. If the return value is referenced from other functions as controlX, then
        /// this angle chooser control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the angle chooser in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the angle chooser. 
        ///                       We also read the initial value of the angle chooser control from this variable.</param>
        public int AngleChooser360(string displayName, ref double control)
        {
            // The current value of control becomes the default angle.
            return AngleChooser360(displayName, ref control, control);
        }

        /// <summary>
        /// Add a single-line text box control. If the return value is referenced from other functions as controlX, then
        /// this single-line text box control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the text box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the text box control.</param>
        /// <param name="defaultValue">The initial value (text) of the text box.</param>
        public int TextBox(string displayName, ref string control, string defaultValue)
        {
            // Text controls are read back as strings. In Get mode the variable is replaced by the
            // stored text.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddTextBox(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureTextBox(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetTextBox(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a single-line text box control. If the return value is referenced from other functions as controlX, then
        /// this single-line text box control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the text box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the text box.
        ///                       We also read the initial value of the text box from this variable.</param>
        public int TextBox(string displayName, ref string control)
        {
            // The current text of control becomes the default text.
            return TextBox(displayName, ref control, control);
        }

        /// <summary>
        /// Add a multi-line text box control. If the return value is referenced from other functions as controlX, then
        /// this multi-line text box control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the text box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the text box.
        ///                       We also read the initial value (default value) of the text box from this variable.</param>
        /// <param name="defaultValue">The initial value (text) of the text box.</param>
        public int MultiLineTextBox(string displayName, ref string control, string defaultValue)
        {
            // Read back through GetMultiTextBox, a different getter from the single-line text box.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddMultiLineTextBox(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureMultiLineTextBox(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetMultiTextBox(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a multi-line text box control. If the return value is referenced from other functions as controlX, then
        /// this multi-line text box control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the text box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the text box.
        ///                       We also read the initial value (default value) of the text box from this variable.</param>
        public int MultiLineTextBox(string displayName, ref string control)
        {
            // The current text of control becomes the default text.
            return MultiLineTextBox(displayName, ref control, control);
        }

        /// <summary>
        /// Add a color wheel control. If the return value is referenced from other functions as controlX, then
        /// this color wheel control is the controlX control.
        /// </summary>
        /// <param name="displayName">A label that appears at the left side of the color wheel in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the color wheel control.</param>
        /// <param name="defaultValue">The initial value of the colortwheel control. The set color can be later changed from the palette.</param>
        public int ColorWheel(string displayName, ref ColorBgra control, ColorBgra defaultValue)
        {
            // Colors are read back as ColorBgra. Match rules for this control go through
            // ColorBgraMatchRule, which compares values with alpha removed.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddColorWheel(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureColorWheel(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetColorWheel(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a color wheel control. If the return value is referenced from other functions as controlX, then
        /// this color wheel control is the controlX control.
        /// </summary>
        /// <param name="displayName">A label that appears at the left side of the color wheel in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the color wheel.
        ///                       We also read the initial value of the color wheel from this variable.</param>
        public int ColorWheel(string displayName, ref ColorBgra control)
        {
            // The current color in control becomes the default color.
            return ColorWheel(displayName, ref control, control);
        }

        /// <summary>
        /// Add a color wheel control. If the return value is referenced from other functions as controlX, then
        /// this color wheel control is the controlX control.
        /// </summary>
        /// <param name="displayName">A label that appears at the left side of the color wheel in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the color wheel control.</param>
        public int ColorWheelDefaultPrimary(string displayName, ref ColorBgra control)
        {
            // No default is passed by the caller; the Add branch chooses it through
            // AddColorWheelDefaultPrimary. Configure and Get are the same as for ColorWheel.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddColorWheelDefaultPrimary(controlID);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureColorWheel(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetColorWheel(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a color wheel control. If the return value is referenced from other functions as controlX, then
        /// this color wheel control is the controlX control.
        /// </summary>
        /// <param name="displayName">A label that appears at the left side of the color wheel in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the color wheel control.</param>
        public int ColorWheelDefaultSecondary(string displayName, ref ColorBgra control)
        {
            // Like ColorWheelDefaultPrimary, but the Add branch calls the secondary-color variant.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddColorWheelDefaultSecondary(controlID);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureColorWheel(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetColorWheel(controlID);
                    break;
            }
            return controlID;
        }

        /// <summary>
        /// Add a "pan slider" control. If the return value is referenced from other functions as controlX, then
        /// this pan slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the pan slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the pan slider control.</param>
        /// <param name="defaultValue">The initial value of the pan slider.</param>
        /// <param name="min">The minimum value for range of pan slider (applied to both x and y).</param>
        /// <param name="max">The maximum value for range of pan slider (applied to both x and y).</param>
        public int PanSlider(string displayName, ref Pair<double, double> control, Pair<double, double> defaultValue, Pair<double, double> min, Pair<double, double> max)
        {
            // The min and max pairs bound the pan position in Add mode. The value read in Get mode
            // is a pair of doubles.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddPanSlider(controlID, defaultValue, min, max);
                    break;
                case Mode.Configure:
                    configureControls.ConfigurePanSlider(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetPanSlider(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a "pan slider" control. If the return value is referenced from other functions as controlX, then
        /// this pan slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the pan slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the pan slider control.</param>
        /// <param name="defaultValue">The initial value of the pan slider.</param>
        public int PanSliderStandardBounds(string displayName, ref Pair<double, double> control, Pair<double, double> defaultValue)
        {
            // Uses the bounds (-1, -1) to (1, 1), so both coordinates range from -1 to 1.
            return PanSlider(displayName, ref control, defaultValue, new Pair<double, double>(-1, -1), new Pair<double, double>(1, 1));
        }
        /// <summary>
        /// Add a "pan slider" control. If the return value is referenced from other functions as controlX, then
        /// this pan slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the pan slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the pan slider.
        ///                       We also read the initial value of the pan slider from this variable.</param>
        /// <param name="min">The minimum value for range of pan slider (applied to both x and y).</param>
        /// <param name="max">The maximum value for range of pan slider (applied to both x and y).</param>
        public int PanSlider(string displayName, ref Pair<double, double> control, Pair<double, double> min, Pair<double, double> max)
        {
            // The current value of control becomes the default position.
            return PanSlider(displayName, ref control, control, min, max);
        }
        /// <summary>
        /// Add a "pan slider" control. If the return value is referenced from other functions as controlX, then
        /// this pan slider control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the pan slider in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the pan slider.
        ///                       We also read the initial value of the pan slider from this variable.</param>
        public int PanSliderStandardBounds(string displayName, ref Pair<double, double> control)
        {
            // Bounds (-1, -1) to (1, 1), with the current value of control as the default
            // position.
            return PanSlider(displayName, ref control, new Pair<double, double>(-1, -1), new Pair<double, double>(1, 1));
        }

        /// <summary>
        /// Add a "roll/rotate" control. If the return value is referenced from other functions as controlX, then
        /// this roll/rotate control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the roll/rotate control in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the roll/rotate control.</param>
        /// <param name="defaultValue">The initial value of the roll/rotate control.</param>
        public int RollRotateControl(string displayName, ref Tuple<double, double, double> control, Tuple<double, double, double> defaultValue)
        {
            // Values are a three-element tuple of doubles, both as the default and as the value
            // read back.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddRollRotateControl(controlID, defaultValue);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureRollRotateControl(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetRollRotateControl(controlID);
                    break;
            }
            return controlID;
        }
        /// <summary>
        /// Add a "roll/rotate" control. If the return value is referenced from other functions as controlX, then
        /// this roll/rotate control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the roll/rotate control in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the roll/rotate control.
        ///                       We also read the initial value of the roll/rotate control from this variable.</param>
        public int RollRotateControl(string displayName, ref Tuple<double, double, double> control)
        {
            // The current tuple in control becomes the default.
            return RollRotateControl(displayName, ref control, control);
        }

        /// <summary>
        /// Add a drop-down list control for selecting a PDN pixel operation (blending mode). If the return value is referenced from other functions as controlX, then
        /// this drop-down list control is the controlX control.
        /// </summary>
        /// <param name="displayName">What appears at the left side of the drop-down list in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the control.</param>
        public int BlendOpTypes(string displayName, ref BinaryPixelOp control)
        {
            // No default parameter; the Add branch picks it. In Get mode the chosen blend
            // operation is returned as a BinaryPixelOp.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddBlendOpTypes(controlID);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureBlendOpTypes(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetBlendOpTypes(controlID);
                    break;
            }
            return controlID;
        }

        /// <summary>
        /// Add a drop-down list control for selecting a font. If the return value is referenced from other functions as controlX, then
        /// this font list control is the controlX control.
        /// </summary>
        /// <param name="displayName">A label that appears at the left side of the font name combo box in the effect UI.</param>
        /// <param name="control">If we are getting control values, this will be set to the return value for the font list.</param>
        public int FontNames(string displayName, ref System.Drawing.FontFamily control)
        {
            // No default parameter; the Add branch picks it. In Get mode the selection comes back
            // as a FontFamily.
            controlID++;
            switch (mode)
            {
                case Mode.Add:
                    addControls.AddFontNames(controlID);
                    break;
                case Mode.Configure:
                    configureControls.ConfigureFontNames(controlID, displayName);
                    break;
                case Mode.Get:
                    control = getControls.GetFontNames(controlID);
                    break;
            }
            return controlID;
        }

        #endregion Controls

        #region Control IDs

        /// <summary>
        /// The ID of the most recently declared control, or -1 before any control in the current
        /// pass.
        /// </summary>
        public int ControlID
        { get { return controlID; } }

        /// <summary>
        /// The ID the next declared control will receive. It can be referenced in rules before that
        /// control is declared. For example, after IDs 0 to 4 this is 5.
        /// </summary>
        public int NextControlID
        { get { return (controlID + 1); } }

        #endregion Control IDs

        #region Effect-specific helper methods
       
        /// <summary>
        /// Rules are only built in Add mode. In other modes this returns null. The rule-using
        /// methods below also act only in Add mode, so that null is never unpacked.
        /// </summary>
        private object AddNewMatchRule(MatchRuleType type, int control, object values)
        {
            if (mode == Mode.Add)
                return new MatchRule(type, control, values);
            else
                return null;
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with check boxes.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a check box control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object BooleanMatchRule(int control, params bool[] values)
        {
            // values holds the states of the check box that satisfy the rule, for example only
            // true.
            return AddNewMatchRule(MatchRuleType.Boolean, control, values);
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with integer slider controls.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by an integer slider control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object IntegerMatchRule(int control, params int[] values)
        {
            // values lists the exact integers that satisfy the rule.
            return AddNewMatchRule(MatchRuleType.Integer, control, values);
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with lists (i.e. drop-down list controls).
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a drop-down list control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object ListValueMatchRule(int control, params int[] values)
        {
            // values lists the list indices (0-based) that satisfy the rule.
            return AddNewMatchRule(MatchRuleType.ListValue, control, values);
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with double slider controls.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a double slider control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object DoubleMatchRule(int control, params double[] values)
        {
            // values lists the exact doubles that satisfy the rule; matching is by value, not by
            // range.
            return AddNewMatchRule(MatchRuleType.Double, control, values);
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with three-channel color wheel controls.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a color wheel control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
       public object ColorBgraMatchRule(int control, params ColorBgra[] values)
        {
            // Colors are turned into ints and stored as an Integer rule. The rule is then handled
            // like an integer slider rule when attached.
            int[] valuesArray = ColorBgraArrayToIntArray(values);
            return AddNewMatchRule(MatchRuleType.Integer, control, valuesArray);
        }

        /// <summary>
        /// Converts an array of alpha-red-green-blue data to an array of integer elements containing red-green-blue data (dropping the alpha channel).
        /// The alpha data is ignored because in this effect color wheel controls (the only type of control for which we need color conversion) do carry
        /// three channels at max (i.e alpha, if it exists, is always equal to 255 by default). 
        /// </summary>
        /// <param name="bgraArray">Array containing alpha-red-blue-green data</param>
        /// <returns>An ordinary array of integer elements containing red-green-blue data.</returns>
        private int[] ColorBgraArrayToIntArray(ColorBgra[] bgraArray)
        {
            // One output int per input color; an empty input gives an empty array.
            int[] newArray = new int[bgraArray.Length];
                        
            for (int i = 0; i < bgraArray.Length; i++)
                {
                    // The mask keeps the low 24 bits and clears alpha. For example, Bgra
                    // 0xFF102030 becomes 0x102030 (1056816). The result is never negative.
                    newArray[i] = (int)bgraArray[i].Bgra & 0x00FFFFFF;
                }

            return newArray;    
        }


        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with "pan slider" controls.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a "pan slider" control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object DoubleVectorMatchRule(int control, params Pair<double, double>[] values)
        {
            // values are (x, y) pairs that satisfy the rule.
            return AddNewMatchRule(MatchRuleType.DoubleVector, control, values);
        }

        /// <summary>
        /// Get a matching rule with values that (if they match with the currently selected value of the control to which this rule corresponds) will make control rule matchings.
        /// This function can be used with "roll/rotate" controls.
        /// </summary>
        /// <param name="control">The ID of the control to which this rule corresponds to (the control that this rule is about). This parameter can be set to the ID that is returned by a "roll/rotate" control.</param>
        /// <param name="values">The values of the control that is represented by the control ID that would satisfy this rule.</param>
        /// <returns>The determined matching rule that can be used as an input for other functions.</returns>
        public object DoubleVector3MatchRule(int control, params Tuple<double, double, double>[] values)
        {
            // values are three-double tuples that satisfy the rule.
            return AddNewMatchRule(MatchRuleType.DoubleVector3, control, values);
        }

        #endregion Effect-specific helper methods

        #region Event handlers

        /// <summary>
        /// Register rules to a control's events (i.e. if control X is selecting certain values in its range / is checked / is unchecked, disable other controls respectively).
        /// </summary>
        /// <param name="objrule">The rule that will decide when to make the controls unavailable for the user, based on the selected values out of a control's range.</param>
        /// <param name="controls">The ID of the control(s) that will be disabled when the rule(s) are met.</param>
        public void DisableControlsIfMatch(object objrule, params int[] controls)
        {
            // Does nothing outside Add mode, so the same call can stay in every pass.
            if (mode == Mode.Add)
            {

                // objrule must be a rule returned by one of the *MatchRule methods in Add mode.
                // Any other object fails this cast.
                MatchRule rule = (MatchRule)objrule;
                MatchRuleType ruleType = rule.type;
                int control = rule.control;
                object values = rule.values;

                // The values array is cast to the element type that matches the rule type. Each
                // target control gets its own registration, and an empty controls list registers
                // nothing.
                switch (ruleType)
                {
                    case MatchRuleType.Boolean:
                        foreach (int con in controls)
                            addControls.DisableControlOnBoolValues(control, con, (bool[])values);
                        break;
                    // This branch also handles rules built by ColorBgraMatchRule, whose values are
                    // already ints.
                    case MatchRuleType.Integer:
                        foreach (int con in controls)
                            addControls.DisableControlOnIntValues(control, con, (int[])values);
                        break;
                    case MatchRuleType.ListValue:
                        foreach (int con in controls)
                            addControls.DisableControlOnListValues(control, con, (int[])values);
                        break;
                    case MatchRuleType.Double:
                        foreach (int con in controls)
                            addControls.DisableControlOnDoubleValues(control, con, (double[])values);
                        break;
                    case MatchRuleType.DoubleVector:
                        foreach (int con in controls)
                            addControls.DisableControlOnDoubleVectorValues(control, con, (Pair<double, double>[])values);
                        break;
                    case MatchRuleType.DoubleVector3:
                        foreach (int con in controls)
                            addControls.DisableControlOnDoubleVector3Values(control, con, (Tuple<double, double, double>[])values);
                        break;
               }
            }
        }

        /// <summary>
        /// Register rules to a control's events (i.e. if control X is selecting certain values in its range / is checked / is unchecked, disable other controls respectively).
        /// </summary>
        /// <param name="objrule">The rule that will decide when to make the controls available for the user to interact with, based on the selected values out of a control's range.</param>
        /// <param name="controls">The ID of the control(s) that will be enabled when the rule(s) are met.</param>
        public void EnableControlsIfMatch(object objrule, params int[] controls)
        {
            // Mirror of DisableControlsIfMatch. It acts only in Add mode, expects a MatchRule from
            // the *MatchRule methods, and registers once per target control.
            if (mode == Mode.Add)
            {
                MatchRule rule = (MatchRule)objrule;
                MatchRuleType ruleType = rule.type;
                int control = rule.control;
                object values = rule.values;

                switch (ruleType)
                {
                    case MatchRuleType.Boolean:
                        foreach (int con in controls)
                            addControls.EnableControlOnBoolValues(control, con, (bool[])values);
                        break;
                    // This branch also handles rules built by ColorBgraMatchRule, whose values are
                    // already ints.
                    case MatchRuleType.Integer:
                        foreach (int con in controls)
                            addControls.EnableControlOnIntValues(control, con, (int[])values);
                        break;
                    case MatchRuleType.ListValue:
                        foreach (int con in controls)
                            addControls.EnableControlOnListValues(control, con, (int[])values);
                        break;
                    case MatchRuleType.Double:
                        foreach (int con in controls)
                            addControls.EnableControlOnDoubleValues(control, con, (double[])values);
                        break;
                    case MatchRuleType.DoubleVector:
                        foreach (int con in controls)
                            addControls.EnableControlOnDoubleVectorValues(control, con, (Pair<double,double>[])values);
                        break;
                    case MatchRuleType.DoubleVector3:
                        foreach (int con in controls)
                            addControls.EnableControlOnDoubleVector3Values(control, con, (Tuple<double, double, double>[])values);
                        break;
                }
            }
        }

        /// <summary>
        /// Assign the behavior of control Y referenced as controlY (i.e. make it disabled) when checkbox X is checked; control Y will become enabled when checkbox X is unchecked.
        /// </summary>
        /// <param name="checkbox">The ID of the checkbox that takes care of the availability of the control(s) for the user to interact with. This is the ID returned by a CheckBox function.</param>
        /// <param name="controls">The ID of the control(s) that will be disabled when the checkbox is checked, and enabled back when the checkbox is unchecked.</param>
        public void DisableControlsIfCheckBoxChecked(int checkbox, params int[] controls)
        {
            // this one is implemented in a direct way
            if (mode == Mode.Add)
            {
                 // checkbox should be an ID returned by CheckBox; each listed control is
                 // registered separately.
                 foreach (int control in controls)
                    addControls.DisableControlIfCheckBoxChecked(checkbox, control);
            }
        }

        /// <summary>
        /// Assign the behavior of control Y referenced as controlY (i.e. make it enabled) when checkbox X is checked; control Y will become disabled when checkbox X is unchecked.
        /// </summary>
        /// <param name="checkbox">The ID of the checkbox that takes care of the availability of the control(s) for the user to interact with. This is the ID returned by a CheckBox function.</param>
        /// <param name="controls">The ID of the control(s) that will be enabled when the checkbox is checked, and disabled back when the checkbox is unchecked.</param>
        public void EnableControlsIfCheckBoxChecked(int checkbox, params int[] controls)
        {
            // this one is implemented in a direct way
            if (mode == Mode.Add)
            {
                // Each listed control gets its own registration against the same check box.
                foreach (int control in controls)
                    addControls.EnableControlIfCheckBoxChecked(checkbox, control);
            }
        }


        /// <summary>
        /// Link controls X, Y, and possibly Z to check box W so that when W is checked, their int 
        /// values are linked. I.e. they all have the same value as the value of any one of the controls.
        /// </summary>
        /// <param name="checkbox">The check box that is being linked to other controls. 
        /// This is the check box for which changing the value triggers the new events (i.e. changing the values of the other controls).</param>
        /// <param name="controls">The controls that are being linked to the check box.
        /// This is the controls for which changing the value happens due to an event (i.e. change of the check box value).</param>
        public void LinkIntControlsIfCheckBoxChecked(int checkbox, params int[] controls)
        {
            if (mode == Mode.Add)
            {
                // The IDs are passed as an object array, converted by IntArrayToObjectArray.
                addControls.LinkIntControlsIfCheckBoxChecked(checkbox, addControls.IntArrayToObjectArray(controls));
            }
        }

        /// <summary>
        /// Link controls X, Y, and possibly Z to check box W so that when W is "not" checked, their int 
        /// values are linked. I.e. they all the same value as the value of any one of the controls.
        /// </summary>
        /// <param name="checkbox">The check box that is being linked to other controls. 
        /// This is the check box for which changing the value triggers the new events (i.e. changing the values of the other controls).</param>
        /// <param name="controls">The controls that are being linked to the check box.
        /// This is the controls for which changing the value happens due to an event (i.e. change of the check box value).</param>
        public void LinkIntControlsIfCheckBoxNotChecked(int checkbox, params int[] controls)
        {
            if (mode == Mode.Add)
            {
                // Same as LinkIntControlsIfCheckBoxChecked, but linking while the check box is
                // cleared.
                addControls.LinkIntControlsIfCheckBoxNotChecked(checkbox, addControls.IntArrayToObjectArray(controls));
            }
        }

        /// <summary>
        /// Link controls X, Y, and possibly Z to check box W so that when W is checked, their double 
        /// values are linked. I.e. they all the same value as the value of any one of the controls.
        /// </summary>
        /// <param name="checkbox">The check box that is being linked to other controls. 
        /// This is the check box for which changing the value triggers the new events (i.e. changing the values of the other controls).</param>
        /// <param name="controls">The controls that are being linked to the check box.
        /// This is the controls for which changing the value happens due to an event (i.e. change of the check box value).</param>
        public void LinkDoubleControlsIfCheckBoxChecked(int checkbox, params int[] controls)
        {
            if (mode == Mode.Add)
            {
                // The IDs are passed as an object array, converted by IntArrayToObjectArray.
                addControls.LinkDoubleControlsIfCheckBoxChecked(checkbox, addControls.IntArrayToObjectArray(controls));
            }
        }

        /// <summary>
        /// Link controls X, Y, and possibly Z to check box W so that when W is "not" checked, their double 
        /// values are linked. I.e. they all the same value as the value of any one of the controls.
        /// </summary>
        /// <param name="checkbox">The check box that is being linked to other controls. 
        /// This is the check box for which changing the value triggers the new events (i.e. changing the values of the other controls).</param>
        /// <param name="controls">The controls that are being linked to the check box.
        /// This is the controls for which changing the value happens due to an event (i.e. change of the check box value).</param>
        public void LinkDoubleControlsIfCheckBoxNotChecked(int checkbox, params int[] controls)
        {
            if (mode == Mode.Add)
            {
                // Same as LinkDoubleControlsIfCheckBoxChecked, but linking while the check box is
                // cleared.
                addControls.LinkDoubleControlsIfCheckBoxNotChecked(checkbox, addControls.IntArrayToObjectArray(controls));
            }
        }

        /// <summary>
        /// Assign the values of an integer minimum field referenced by minControl and an integer maximum field referenced by maxControl in a 
        /// way that the value of the minimum field is always lesser than or equal to the maximum field.
        /// </summary>
        /// <param name="minControl">The ID of the control for the minimum field</param>
        /// <param name="maxControl">The ID of the control for the maximum field</param>
        public void LinkIntMinMaxControls(int minControl, int maxControl)
        {
            if (mode == Mode.Add)
            {
                // Both IDs should refer to integer controls; the ordering rule between them is
                // registered only in Add mode.
                addControls.LinkIntMinMaxControls(minControl, maxControl);
            }
        }

        /// <summary>
        /// Assign the values of a double minimum field referenced by minControl and a double maximum field referenced by maxControl in a 
        /// way that the value of the minimum field is always lesser than or equal to the maximum field.
        /// </summary>
        /// <param name="minControl">The ID of the control for the minimum field</param>
        /// <param name="maxControl">The ID of the control for the maximum field</param>
        public void LinkDoubleMinMaxControls(int minControl, int maxControl)
        {
            if (mode == Mode.Add)
            {
                // Both IDs should refer to double controls; registered only in Add mode.
                addControls.LinkDoubleMinMaxControls(minControl, maxControl);
            }
        }

        /// <summary>
        /// Enclose a range of integers into an ordinare array. This is to be used with cases where you need to pass a series of integers
        /// to a function that accepts an integer array.
        /// </summary>
        /// <param name="begin">Starting integer (to be included in the range).</param>
        /// <param name="end">Ending integer (also to be included in the range).</param>
        /// <returns>An array of integers containing the range (in a form of an ordinary array.)</returns>
        public int[] RangeToArray(int begin, int end)
        {
            // Inclusive on both ends. For example, 3..6 gives {3, 4, 5, 6} (length 6 - 3 + 1 = 4),
            // and begin == end gives one element. When begin > end, the method returns null rather
            // than an empty array.
            if (begin <= end)
            {
                int[] range = new int[end - begin + 1];
                int index = 0;

                for (int i = begin; i <= end; i++)
                {
                    range[index] = i;
                    index++;
                }

                return range;
            }
            else
                return null;
        }

        #endregion Event handlers
        
        #region Misc member variables

        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode. The value matters
        /// only during the layout pass.
        /// </summary>
        public int DoubleSliderDecimalPlaces
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.DoubleSliderDecimalPlaces;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.DoubleSliderDecimalPlaces = value;
            }

        }
        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int AngleChooserDecimalPlaces
        {
            get {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.AngleChooserDecimalPlaces; }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.AngleChooserDecimalPlaces = value;
            }
        }
        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int PanSliderDecimalPlaces
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;
                
                return configureControls.PanSliderDecimalPlaces;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.PanSliderDecimalPlaces = value;
            }
        }
        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int RollRotateControlDecimalPlaces
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.RollRotateControlDecimalPlaces;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.RollRotateControlDecimalPlaces = value;
            }
        }

        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int SliderSmallStep
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.SliderSmallStep;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.SliderSmallStep = value;
            }
        }

        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int SliderSmallStepsPerLargeStep
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.SliderSmallStepsPerLargeStep;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.SliderSmallStepsPerLargeStep = value;
            }
        }

        /// <summary>
        /// Returns an integer representing the "large step" value of a slider. The returned value is calculated by the following
        /// rule: (SliderSmallStepsPerLargeStep) * (SliderSmallStep).
        /// </summary>
        public int SliderLargeStep
        {
            // Read-only and derived. For example, a small step of 1 with 10 small steps per large
            // step gives 10. Outside Configure mode it is 0.
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.SliderLargeStep;
            }
        }

        /// <summary>
        /// The getter returns 0 and the setter is ignored outside Configure mode.
        /// </summary>
        public int UpDownStep
        {
            get
            {
                if (mode != Mode.Configure)
                    return 0;

                return configureControls.UpDownStep;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.UpDownStep = value;
            }
        }

        /// <summary>
        /// A string property, so outside Configure mode the getter returns null rather than an
        /// empty string, and setting it has no effect.
        /// </summary>
        public string CheckBoxPrefix
        {
            get
            {
                if (mode != Mode.Configure)
                    return null;

                return configureControls.CheckBoxPrefix;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.CheckBoxPrefix = value;
            }
        }

        /// <summary>
        /// Returns null outside Configure mode, and setting it has no effect there.
        /// </summary>
        public string NonCheckBoxSuffix
        {
            get
            {
                if (mode != Mode.Configure)
                    return null;

                return configureControls.NonCheckBoxSuffix;
            }
            set
            {
                if (mode == Mode.Configure)
                    configureControls.NonCheckBoxSuffix = value;
            }
        }

        /// <summary>
        /// Colors the sliders configured after this call (Configure mode only).
        /// </summary>
        public void SliderDecorationColors(ColorBgra[] colors)
        {
            if (mode == Mode.Configure)
                configureControls.SliderDecorationColors(colors);
        }

        /// <summary>
        /// Gives the next double slider an exponential scale (Configure mode only).
        /// </summary>
        public void DoubleSliderUseExponentialScaleForNext()
        {
            if (mode == Mode.Configure)
                configureControls.DoubleSliderUseExponentialScaleForNext();
        }

        #endregion Misc member variables
    }
}
