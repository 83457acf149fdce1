/*
 * Customizes the Paint.NET IndirectUI dialog of a property-based effect and reads the user's
 * choices back from its config token. ConfigureControls starts from the default ControlInfo built
 * from the effect's PropertyCollection and edits it in place, one property per Configure call,
 * taking names, control types and step sizes from its fields. Decimal places, steps and slider
 * colors stay in force for every later call, while the checkbox prefix, the non-checkbox suffix
 * and the exponential-scale flag are used up by the next matching call, so each setting must be
 * made before the Configure call it should affect. GetControls reads typed values back by the same
 * property names, and MatchRule only stores the three values it is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
namespace UtensilsPDN
{
    /// <summary>
    /// Being a struct, passing or assigning it copies its fields, so setting changes made on a copy
    /// are not seen by the original.
    /// </summary>
    public struct ConfigureControls
    {
        private PropertyBasedEffect pbEffect;
        private ControlInfo configUI;
        /// <summary>
        /// Each decimal-places field is paired with the precision field below, which always holds
        /// roughly 10 to the minus that many places; the setters keep the two in step.
        /// </summary>
        private int doubleSliderDecimalPlaces, angleChooserDecimalPlaces, doubleVectorDecimalPlaces, rollRotateControlDecimalPlaces;
        private double doubleSliderPrecision, angleChooserPrecision, doubleVectorPrecision, rollRotateControlPrecision;
        /// <summary>
        /// sliderLargeStep is always sliderSmallStepsPerLargeStep times sliderSmallStep; the
        /// defaults give 5 × 5 = 25.
        /// </summary>
        private int sliderSmallStep, sliderSmallStepsPerLargeStep, sliderLargeStep;
        private int upDownStep;
        private string checkBoxPrefix, nonCheckBoxSuffix;
        private ColorBgra[] sliderColors;
        private bool useExponentialScaleForNext;
        public ConfigureControls(PropertyBasedEffect pbEffect, PropertyCollection props)
        {
            this.pbEffect = pbEffect;
            // Every Configure method changes this default layout rather than building a new one.
            configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);
            doubleSliderDecimalPlaces = 2;
            angleChooserDecimalPlaces = 1;
            doubleVectorDecimalPlaces = 3;
            rollRotateControlDecimalPlaces = 1;
            // With the default 2 places this gives about 0.01.
            doubleSliderPrecision = DecimalPlacesToPrecision(doubleSliderDecimalPlaces);
            angleChooserPrecision = DecimalPlacesToPrecision(angleChooserDecimalPlaces);
            doubleVectorPrecision = DecimalPlacesToPrecision(doubleVectorDecimalPlaces);
            rollRotateControlPrecision = DecimalPlacesToPrecision(rollRotateControlDecimalPlaces);
            sliderSmallStep = 5;
            sliderSmallStepsPerLargeStep = 5;
            sliderLargeStep = 25;
            upDownStep = 1;
            checkBoxPrefix = String.Empty;
            // Null means the next non-checkbox control gets no Description.
            nonCheckBoxSuffix = null;
            // Null means the sliders keep the host's colors.
            sliderColors = null;
            // Set by DoubleSliderUseExponentialScaleForNext and cleared by the next
            // ConfigureDoubleSlider.
            useExponentialScaleForNext = false;
        }
        /// <summary>
        /// The setter clamps to 1 through 4 and then recomputes the precision, so setting 6 stores
        /// 4 and a precision of about 0.0001.
        /// </summary>
        public int DoubleSliderDecimalPlaces { get { return doubleSliderDecimalPlaces; } set { ClampDecimalPlaces(ref value); doubleSliderDecimalPlaces = value; doubleSliderPrecision = DecimalPlacesToPrecision(doubleSliderDecimalPlaces); } }
        public int AngleChooserDecimalPlaces { get { return angleChooserDecimalPlaces; } set { ClampDecimalPlaces(ref value); angleChooserDecimalPlaces = value; angleChooserPrecision = DecimalPlacesToPrecision(angleChooserDecimalPlaces); } }
        /// <summary>
        /// The pan slider uses the double-vector fields, so this property and ConfigurePanSlider
        /// share one precision.
        /// </summary>
        public int PanSliderDecimalPlaces { get { return doubleVectorDecimalPlaces; } set { ClampDecimalPlaces(ref value); doubleVectorDecimalPlaces = value; doubleVectorPrecision = DecimalPlacesToPrecision(doubleVectorDecimalPlaces); } }
        public int RollRotateControlDecimalPlaces { get { return rollRotateControlDecimalPlaces; } set { ClampDecimalPlaces(ref value); rollRotateControlDecimalPlaces = value; rollRotateControlPrecision = DecimalPlacesToPrecision(rollRotateControlDecimalPlaces); } }
        /// <summary>
        /// Values below 1 become 1, and the large step is recomputed; for example a small step of 2
        /// with 5 per large step gives a large step of 10.
        /// </summary>
        public int SliderSmallStep { get { return sliderSmallStep; } set { sliderSmallStep = Math.Max(1, value); sliderLargeStep = sliderSmallStepsPerLargeStep * sliderSmallStep; } }
        public int SliderSmallStepsPerLargeStep { get { return sliderSmallStepsPerLargeStep; } set { sliderSmallStepsPerLargeStep = Math.Max(1, value); sliderLargeStep = sliderSmallStepsPerLargeStep * sliderSmallStep; } }
        /// <summary>
        /// Read-only because it is always derived from the two settings above.
        /// </summary>
        public int SliderLargeStep { get { return sliderLargeStep; } }
        public int UpDownStep { get { return upDownStep; } set { upDownStep = Math.Max(1, value); } }
        /// <summary>
        /// The do-while in DecimalPlacesToPrecision runs at least once, so 0 would give 0.1, the
        /// same as 1; the clamp keeps the stored places and the precision in agreement.
        /// </summary>
        private void ClampDecimalPlaces(ref int dp) { if (dp < 1) { dp = 1; } else if (dp > 4) { dp = 4; } }
        /// <summary>
        /// Multiplies by 0.1 once per place, so 3 gives 0.1, 0.01, then about 0.001; floating-point
        /// rounding makes the result close to, not exactly, the power of ten.
        /// </summary>
        private static double DecimalPlacesToPrecision(int dp) { double d = 1; do { d *= 0.1; } while (--dp > 0); return d; }
        /// <summary>
        /// Used as the DisplayName of the next checkbox only, after which it goes back to empty.
        /// </summary>
        public string CheckBoxPrefix { get { return checkBoxPrefix; } set { checkBoxPrefix = value; } }
        /// <summary>
        /// Used as the Description of the next control configured through SetControlName, then
        /// cleared to null.
        /// </summary>
        public string NonCheckBoxSuffix { get { return nonCheckBoxSuffix; } set { nonCheckBoxSuffix = value; } }
        public ControlInfo ControlInfo { get { return configUI; } }
        /// <summary>
        /// The slider colors stay in force for every slider configured after they are set, like the
        /// step and precision settings; the exponential scale is one-shot, used by the next double
        /// slider only.
        /// </summary>
        public void SliderDecorationColors(ColorBgra[] colors) { sliderColors = colors; }
        public void DoubleSliderUseExponentialScaleForNext() { useExponentialScaleForNext = true; }
        /// <summary>
        /// Applied only once colors have been given, and only by the integer and double slider
        /// methods.
        /// </summary>
        private void SetSliderColors(object name) { if (sliderColors != null) { configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderColors, sliderColors); } }
        /// <summary>
        /// Every Configure method except ConfigureCheckBox passes through here, so any of them,
        /// including the increment button, uses up a pending suffix.
        /// </summary>
        private void SetControlName(object name, string displayName) { configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DisplayName, displayName); if (nonCheckBoxSuffix != null) { configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Description, nonCheckBoxSuffix); nonCheckBoxSuffix = null; } }
        /// <summary>
        /// The pending prefix becomes the DisplayName and the given text becomes the Description;
        /// because the prefix is reset, later checkboxes get an empty DisplayName unless a new
        /// prefix is set first.
        /// </summary>
        private void SetCheckBoxControlName(object name, string displayName) { configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DisplayName, checkBoxPrefix); checkBoxPrefix = string.Empty; configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Description, displayName); }
        /// <summary>
        /// Only the name and colors are set, so the step sizes stay at the host's defaults for
        /// integer sliders.
        /// </summary>
        public void ConfigureIntegerSlider(object name, string displayName) { SetControlName(name, displayName); SetSliderColors(name); }
        public void ConfigureCheckBox(object name, string displayName) { SetCheckBoxControlName(name, displayName); }
        public void ConfigureColorWheel(object name, string displayName) { SetControlName(name, displayName); configUI.SetPropertyControlType(name, PropertyControlType.ColorWheel); }
        /// <summary>
        /// The arrow increment is precision times the up-down step, by default 0.1 × 1 = 0.1.
        /// </summary>
        public void ConfigureAngleChooser(object name, string displayName) { SetControlName(name, displayName); configUI.SetPropertyControlType(name, PropertyControlType.AngleChooser); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrement, angleChooserPrecision * upDownStep); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, angleChooserDecimalPlaces); }
        /// <summary>
        /// X and Y share the same steps; with the defaults they are 0.001 × 5 = 0.005, 0.001 × 25 =
        /// 0.025 and 0.001 × 1 = 0.001. The underlay image is taken from the source surface,
        /// clipped to the bounds of the current selection.
        /// </summary>
        public void ConfigurePanSlider(object name, string displayName) { SetControlName(name, displayName); double smallChange = doubleVectorPrecision * sliderSmallStep, largeChange = doubleVectorPrecision * sliderLargeStep, upDownChange = doubleVectorPrecision * upDownStep; configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeX, smallChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeX, largeChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementX, upDownChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeY, smallChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeY, largeChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementY, upDownChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, doubleVectorDecimalPlaces); Rectangle rect = pbEffect.EnvironmentParameters.GetSelection(pbEffect.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt(); ImageResource imgRes = ImageResource.FromImage(pbEffect.EnvironmentParameters.SourceSurface.CreateAliasedBitmap(rect)); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.StaticImageUnderlay, imgRes); }
        public void ConfigureTextBox(object name, string displayName) { SetControlName(name, displayName); }
        /// <summary>
        /// With the defaults the small, large and arrow changes are 0.01 × 5 = 0.05, 0.01 × 25 =
        /// 0.25 and 0.01 × 1 = 0.01.
        /// </summary>
        public void ConfigureDoubleSlider(object name, string displayName) { SetControlName(name, displayName); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChange, doubleSliderPrecision * sliderSmallStep); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChange, doubleSliderPrecision * sliderLargeStep); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrement, doubleSliderPrecision * upDownStep); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, doubleSliderDecimalPlaces); SetSliderColors(name); if (useExponentialScaleForNext) { configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UseExponentialScale, true); useExponentialScaleForNext = false; } }
        /// <summary>
        /// Display names are keyed by the int position of each choice, which matches
        /// GetDropDownList and GetRadioButtonList casting the chosen value to int.
        /// </summary>
        private void ConfigureListChoices(object name, string[] choices) { PropertyControlInfo propertyControlInfo = configUI.FindControlForPropertyName(name); for (int i = 0; i < choices.Length; i++) { propertyControlInfo.SetValueDisplayName(i, choices[i]); } }
        public void ConfigureDropDownList(object name, string displayName, params string[] choices) { SetControlName(name, displayName); configUI.SetPropertyControlType(name, PropertyControlType.DropDown); ConfigureListChoices(name, choices); }
        /// <summary>
        /// The localized LayerBlendMode names come from the host's enum localizer service, and each
        /// name is attached to its enum value, which GetBlendOpTypes later casts back to
        /// LayerBlendMode.
        /// </summary>
        public void ConfigureBlendOpTypes(object name, string displayName) { SetControlName(name, displayName); IServiceProvider services = pbEffect.Services; IEnumLocalizerFactory enumFactory = (IEnumLocalizerFactory)services.GetService(typeof(IEnumLocalizerFactory)); IEnumLocalizer enumLoc = enumFactory.Create(typeof(LayerBlendMode)); IList<ILocalizedEnumValue> enumValues = enumLoc.GetLocalizedEnumValues(); PropertyControlInfo propertyControlInfo = configUI.FindControlForPropertyName(name); foreach (ILocalizedEnumValue enumValue in enumValues) { propertyControlInfo.SetValueDisplayName(enumValue.EnumValue, enumValue.LocalizedName); } }
        /// <summary>
        /// Each installed FontFamily is used as the list value with its Name as the displayed text.
        /// </summary>
        public void ConfigureFontNames(object name, string displayName) { SetControlName(name, displayName); PropertyControlInfo propertyControlInfo = configUI.FindControlForPropertyName(name); InstalledFontCollection ifc = new InstalledFontCollection(); FontFamily[] familyArray = ifc.Families; foreach (FontFamily ff in familyArray) { propertyControlInfo.SetValueDisplayName(ff, ff.Name); } }
        public void ConfigureRadioButtonList(object name, string displayName, params string[] choices) { SetControlName(name, displayName); configUI.SetPropertyControlType(name, PropertyControlType.RadioButton); ConfigureListChoices(name, choices); }
        /// <summary>
        /// The given text goes on the button itself, and the label is set empty, although a pending
        /// suffix is still used up.
        /// </summary>
        public void ConfigureIncrementButton(object name, string displayName) { SetControlName(name, string.Empty); configUI.SetPropertyControlType(name, PropertyControlType.IncrementButton); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.ButtonText, displayName); }
        /// <summary>
        /// A TextBox control with Multiline switched on.
        /// </summary>
        public void ConfigureMultiLineTextBox(object name, string displayName) { SetControlName(name, displayName); configUI.SetPropertyControlType(name, PropertyControlType.TextBox); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.Multiline, true); }
        /// <summary>
        /// X, Y and Z share the same steps; with the defaults they are 0.1 × 5 = 0.5, 0.1 × 25 =
        /// 2.5 and 0.1 × 1 = 0.1.
        /// </summary>
        public void ConfigureRollRotateControl(object name, string displayName) { SetControlName(name, displayName); double smallChange = rollRotateControlPrecision * sliderSmallStep, largeChange = rollRotateControlPrecision * sliderLargeStep, upDownChange = rollRotateControlPrecision * upDownStep; configUI.SetPropertyControlType(name, PropertyControlType.RollBallAndSliders); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementX, upDownChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementY, upDownChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.UpDownIncrementZ, upDownChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeX, smallChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeY, smallChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderSmallChangeZ, smallChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeX, largeChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeY, largeChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.SliderLargeChangeZ, largeChange); configUI.SetPropertyControlValue(name, ControlInfoPropertyNames.DecimalPlaces, rollRotateControlDecimalPlaces); }
    }
    /// <summary>
    /// Each getter asks the token for one property type, so it must be called with a name whose
    /// property is of that type.
    /// </summary>
    public struct GetControls
    {
        private PropertyBasedEffectConfigToken token;
        public GetControls(PropertyBasedEffectConfigToken token) { this.token = token; }
        public int GetIntegerSlider(object name) { return token.GetProperty<Int32Property>(name).Value; }
        public bool GetCheckBox(object name) { return token.GetProperty<BooleanProperty>(name).Value; }
        /// <summary>
        /// The color is stored as an int, and FromOpaqueInt32 turns it into a ColorBgra with alpha
        /// set to 255.
        /// </summary>
        public ColorBgra GetColorWheel(object name) { return ColorBgra.FromOpaqueInt32(token.GetProperty<Int32Property>(name).Value); }
        public double GetAngleChooser(object name) { return token.GetProperty<DoubleProperty>(name).Value; }
        public Pair<double, double> GetPanSlider(object name) { return token.GetProperty<DoubleVectorProperty>(name).Value; }
        public string GetTextBox(object name) { return token.GetProperty<StringProperty>(name).Value; }
        public double GetDoubleSlider(object name) { return token.GetProperty<DoubleProperty>(name).Value; }
        public int GetDropDownList(object name) { return (int)token.GetProperty<StaticListChoiceProperty>(name).Value; }
        /// <summary>
        /// Turns the chosen blend mode into a composition operation at full opacity, 255.
        /// </summary>
        public PaintDotNet.BinaryPixelOp GetBlendOpTypes(object name) { return LayerBlendModeUtil.CreateCompositionOp((LayerBlendMode)token.GetProperty<StaticListChoiceProperty>(name).Value, 255); }
        /// <summary>
        /// Returns a new FontFamily built from the stored family's name rather than the stored
        /// object itself.
        /// </summary>
        public FontFamily GetFontNames(object name) { FontFamily fontFamily = (FontFamily)token.GetProperty<StaticListChoiceProperty>(name).Value; return new FontFamily(fontFamily.Name); }
        public int GetRadioButtonList(object name) { return (int)token.GetProperty<StaticListChoiceProperty>(name).Value; }
        /// <summary>
        /// The increment button's value is read as an int, like the integer slider.
        /// </summary>
        public int GetIncrementButton(object name) { return token.GetProperty<Int32Property>(name).Value; }
        public string GetMultiTextBox(object name) { return token.GetProperty<StringProperty>(name).Value; }
        public Tuple<double, double, double> GetRollRotateControl(object name) { return token.GetProperty<DoubleVector3Property>(name).Value; }
    }
    /// <summary>
    /// Holds a type, a control number and a values object exactly as given; nothing is checked or
    /// converted here.
    /// </summary>
    public class MatchRule
    {
        public MatchRuleType type;
        public int control;
        public object values;
        public MatchRule(MatchRuleType type, int control, object values) { this.type = type; this.control = control; this.values = values; }
    }
}
