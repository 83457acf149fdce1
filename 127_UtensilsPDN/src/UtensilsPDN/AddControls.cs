/*
 * Collects Paint.NET properties and dialog rules for a property-based effect: each Add call
 * appends one property to a list, each rule call appends one rule, and PropertyCollection wraps
 * both lists. Rules name their source and target by int control IDs, so they only match properties
 * whose object names are those same ints, boxed. The struct must be made with its constructor,
 * since a default instance has null lists and every Add or rule call would throw. Copies of an
 * instance share the same two lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;

namespace UtensilsPDN
{
    /// <summary>
    /// Builds the effect's properties and rules in the Add pass. Each property is named by its
    /// control ID, which is how the Configure and Get passes find it again.
    /// </summary>
    public struct AddControls
    {
        /// <summary>
        /// Used only to read the current primary and secondary colours for colour-wheel defaults.
        /// </summary>
        private PropertyBasedEffect pbEffect;
        private List<Property> props;
        private List<PropertyCollectionRule> rules;

        public AddControls(PropertyBasedEffect pbEffect)
        {
            this.pbEffect = pbEffect;
            props = new List<Property>();
            rules = new List<PropertyCollectionRule>();
        }

        /// <summary>
        /// Builds a new collection from the lists as they stand, so it should be read after all Add
        /// and rule calls are done.
        /// </summary>
        public PropertyCollection PropertyCollection { get { return new PropertyCollection(props, rules); } }

        public void AddCheckBox(object name, bool defaultValue) { props.Add(new BooleanProperty(name, defaultValue)); }
        public void AddIntegerSlider(object name, int defaultValue, int min, int max) { props.Add(new Int32Property(name, defaultValue, min, max)); }
        /// <summary>
        /// The choices are the indices 0 .. count - 1; GetDropDownList reads the index back as an int.
        /// </summary>
        public void AddDropDownList(object name, int defaultValue, int count) { props.Add(new StaticListChoiceProperty(name, Enumerable.Range(0, count).Cast<object>().ToArray(), defaultValue)); }
        /// <summary>
        /// A radio list is the same index-choice property as a drop-down, so it is read back the
        /// same way.
        /// </summary>
        public void AddRadioButtonList(object name, int defaultValue, int count) { AddDropDownList(name, defaultValue, count); }
        /// <summary>
        /// Held as an int from 0 up to int.MaxValue, starting at 0.
        /// </summary>
        public void AddIncrementButton(object name) { props.Add(new Int32Property(name, 0, 0, int.MaxValue)); }
        public void AddDoubleSlider(object name, double defaultValue, double min, double max) { props.Add(new DoubleProperty(name, defaultValue, min, max)); }
        /// <summary>
        /// The range is signed, so an angle of 270 degrees must be given as -90.
        /// </summary>
        public void AddAngleChooser(object name, double defaultValue) { props.Add(new DoubleProperty(name, defaultValue, -180, 180)); }
        /// <summary>
        /// The same angle runs from 0 to 360 here, so -90 degrees is given as 270.
        /// </summary>
        public void AddAngleChooser360(object name, double defaultValue) { props.Add(new DoubleProperty(name, defaultValue, 0, 360)); }
        public void AddTextBox(object name, string defaultValue) { props.Add(new StringProperty(name, defaultValue)); }
        /// <summary>
        /// Built exactly as AddTextBox; nothing here marks the property as multi-line.
        /// </summary>
        public void AddMultiLineTextBox(object name, string defaultValue) { props.Add(new StringProperty(name, defaultValue)); }
        /// <summary>
        /// Colors are held as opaque ints (alpha dropped), as GetColorWheel reads them.
        /// </summary>
        public void AddColorWheel(object name, ColorBgra defaultValue) { props.Add(new Int32Property(name, defaultValue.ToOpaqueInt32(), 0, 0xffffff)); }
        /// <summary>
        /// The default is the primary colour at the time of the Add pass, with its alpha dropped by
        /// AddColorWheel.
        /// </summary>
        public void AddColorWheelDefaultPrimary(object name) { AddColorWheel(name, pbEffect.EnvironmentParameters.PrimaryColor); }
        public void AddColorWheelDefaultSecondary(object name) { AddColorWheel(name, pbEffect.EnvironmentParameters.SecondaryColor); }
        /// <summary>
        /// The default, minimum and maximum are each an (x, y) pair.
        /// </summary>
        public void AddPanSlider(object name, Pair<double, double> defaultValue, Pair<double, double> min, Pair<double, double> max) { props.Add(new DoubleVectorProperty(name, defaultValue, min, max)); }
        /// <summary>
        /// Roll and angle run from -180 to 180 degrees, the tilt from 0 to 90.
        /// </summary>
        public void AddRollRotateControl(object name, Tuple<double, double, double> defaultValue) { props.Add(new DoubleVector3Property(name, defaultValue, Tuple.Create(-180.0, -180.0, 0.0), Tuple.Create(180.0, 180.0, 90.0))); }
        /// <summary>
        /// The choices are LayerBlendMode members, with Normal as the default.
        /// </summary>
        public void AddBlendOpTypes(object name) { props.Add(StaticListChoiceProperty.CreateForEnum(name, LayerBlendMode.Normal, false)); }
        /// <summary>
        /// The choices are the installed font families; the default is the generic sans-serif one.
        /// </summary>
        public void AddFontNames(object name)
        {
            // Enumerates the fonts installed at the moment of the Add pass.
            FontFamily[] families = new InstalledFontCollection().Families;
            // FindIndex gives -1 when no family has the sans-serif name; Math.Max turns that into
            // 0, so the first installed family becomes the default.
            int defaultIndex = Math.Max(0, Array.FindIndex(families, ff => ff.Name == FontFamily.GenericSansSerif.Name));
            // The choices are FontFamily objects rather than names, so the value read back is one
            // of these objects.
            props.Add(new StaticListChoiceProperty(name, families, defaultIndex));
        }

        // Read-only rules: "Disable" makes the control read-only while the source holds one of the
        // values, "Enable" while it holds none of them.
        private void ReadOnlyOnValues<TValue, TProperty>(int control, int con, TValue[] values, bool inverse) where TProperty : Property<TValue> { rules.Add(new ReadOnlyBoundToValueRule<TValue, TProperty>(con, control, values, inverse)); }
        /// <summary>
        /// These methods take the controlled ID first and the source ID second; the array lists the
        /// source values that trigger the rule.
        /// </summary>
        public void DisableControlOnBoolValues(int control, int con, bool[] values) { ReadOnlyOnValues<bool, BooleanProperty>(control, con, values, false); }
        public void EnableControlOnBoolValues(int control, int con, bool[] values) { ReadOnlyOnValues<bool, BooleanProperty>(control, con, values, true); }
        /// <summary>
        /// For example, DisableControlOnIntValues(5, 2, new[] { 0 }) makes control 5 read-only
        /// whenever control 2 holds 0.
        /// </summary>
        public void DisableControlOnIntValues(int control, int con, int[] values) { ReadOnlyOnValues<int, Int32Property>(control, con, values, false); }
        public void EnableControlOnIntValues(int control, int con, int[] values) { ReadOnlyOnValues<int, Int32Property>(control, con, values, true); }
        /// <summary>
        /// List choices are boxed ints, so the values are boxed to compare equal to them: { 1, 2 }
        /// becomes { (object)1, (object)2 }.
        /// </summary>
        public void DisableControlOnListValues(int control, int con, int[] values) { ReadOnlyOnValues<object, StaticListChoiceProperty>(control, con, IntArrayToObjectArray(values), false); }
        public void EnableControlOnListValues(int control, int con, int[] values) { ReadOnlyOnValues<object, StaticListChoiceProperty>(control, con, IntArrayToObjectArray(values), true); }
        public void DisableControlOnDoubleValues(int control, int con, double[] values) { ReadOnlyOnValues<double, DoubleProperty>(control, con, values, false); }
        public void EnableControlOnDoubleValues(int control, int con, double[] values) { ReadOnlyOnValues<double, DoubleProperty>(control, con, values, true); }
        public void DisableControlOnDoubleVectorValues(int control, int con, Pair<double, double>[] values) { ReadOnlyOnValues<Pair<double, double>, DoubleVectorProperty>(control, con, values, false); }
        public void EnableControlOnDoubleVectorValues(int control, int con, Pair<double, double>[] values) { ReadOnlyOnValues<Pair<double, double>, DoubleVectorProperty>(control, con, values, true); }
        public void DisableControlOnDoubleVector3Values(int control, int con, Tuple<double, double, double>[] values) { ReadOnlyOnValues<Tuple<double, double, double>, DoubleVector3Property>(control, con, values, false); }
        public void EnableControlOnDoubleVector3Values(int control, int con, Tuple<double, double, double>[] values) { ReadOnlyOnValues<Tuple<double, double, double>, DoubleVector3Property>(control, con, values, true); }

        /// <summary>
        /// Here the checkbox ID comes first, the reverse of the value-based methods; inverse false
        /// makes the control read-only while the box is checked.
        /// </summary>
        public void DisableControlIfCheckBoxChecked(int checkbox, int control) { rules.Add(new ReadOnlyBoundToBooleanRule(control, checkbox, false)); }
        /// <summary>
        /// With inverse true, the control is read-only while the box is unchecked.
        /// </summary>
        public void EnableControlIfCheckBoxChecked(int checkbox, int control) { rules.Add(new ReadOnlyBoundToBooleanRule(control, checkbox, true)); }

        /// <summary>
        /// The Int32 properties named in controls are linked while the box is checked; the
        /// NotChecked form passes inverse true to link them while it is clear.
        /// </summary>
        public void LinkIntControlsIfCheckBoxChecked(int checkbox, object[] controls) { rules.Add(new LinkValuesBasedOnBooleanRule<int, Int32Property>(controls, checkbox, false)); }
        public void LinkIntControlsIfCheckBoxNotChecked(int checkbox, object[] controls) { rules.Add(new LinkValuesBasedOnBooleanRule<int, Int32Property>(controls, checkbox, true)); }
        public void LinkDoubleControlsIfCheckBoxChecked(int checkbox, object[] controls) { rules.Add(new LinkValuesBasedOnBooleanRule<double, DoubleProperty>(controls, checkbox, false)); }
        public void LinkDoubleControlsIfCheckBoxNotChecked(int checkbox, object[] controls) { rules.Add(new LinkValuesBasedOnBooleanRule<double, DoubleProperty>(controls, checkbox, true)); }
        /// <summary>
        /// Both IDs must name Int32 properties; the rule takes the first as the minimum and the
        /// second as the maximum.
        /// </summary>
        public void LinkIntMinMaxControls(int minControl, int maxControl) { rules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(minControl, maxControl)); }
        /// <summary>
        /// The same for two DoubleProperty controls.
        /// </summary>
        public void LinkDoubleMinMaxControls(int minControl, int maxControl) { rules.Add(new SoftMutuallyBoundMinMaxRule<double, DoubleProperty>(minControl, maxControl)); }

        /// <summary>
        /// Boxes each int; an empty array gives an empty array, and a null one makes Cast throw
        /// ArgumentNullException.
        /// </summary>
        public object[] IntArrayToObjectArray(int[] values) { return values.Cast<object>().ToArray(); }
    }
}
