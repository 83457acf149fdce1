// Stand-in for the host's IndirectUI: records the control type, captions and settings a part asks for, per property.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.IndirectUI
{
    public enum ControlInfoPropertyNames
    {
        ButtonText, ColorWheelSchemeColors, ColorWheelSet, ControlColors, DecimalPlaces, Description, DisplayName,
        IncrementSmallChange, LargeChange, LargeChangeValue, LargeChangeX, LargeChangeY, MultiLine, Multiline,
        ShowHeaderLine, ShowHexAndAlphaControls, ShowResetButton, ShowUpDownControl, ShowUpDownControls, SliderColors,
        SliderLargeChange, SliderLargeChangeX, SliderLargeChangeY, SliderLargeChangeZ, SliderSmallChange,
        SliderSmallChangeX, SliderSmallChangeY, SliderSmallChangeZ, SmallChange, SmallChangeValue, SmallChangeX,
        SmallChangeY, SmallStep, StaticColors, StaticImageUnderlay, StaticText, TickFrequency, UpDownIncrement,
        UpDownIncrementX, UpDownIncrementY, UpDownIncrementZ, UseExponentialScale, RangeWraps,
        WindowHelpContent, WindowHelpContentType, WindowIsSizable, WindowTitle
    }

    public enum PropertyControlType
    {
        AngleChooser, Button, CheckBox, Color, ColorWheel, DropDown, FourWayColorPicker, IncrementButton,
        MultiLineTextBox, Pan, PanAndSlider, RadioButton, RollBallAndSliders, Slider, TextBox, LinkLabel, Hidden
    }

    public enum WindowHelpContentType { None, PlainText, RichText, RichTextFromResource, Custom, CustomViaCallback }

    /// <summary>An image handed to a control (the backdrop of a pan control).</summary>
    public sealed class ImageResource
    {
        private ImageResource(Image image) { Image = image; }
        public Image Image { get; }
        public Image Reference => Image;
        public static ImageResource FromImage(Image image) => new ImageResource(image);
    }

    public abstract class ControlInfo
    {
        private readonly List<ControlInfo> children = new List<ControlInfo>();

        public IList<ControlInfo> Children => children;

        public IEnumerable<PropertyControlInfo> PropertyControls => children.OfType<PropertyControlInfo>();

        public PropertyControlInfo FindControlForPropertyName(object propertyName)
        {
            string name = propertyName.ToString();
            foreach (ControlInfo c in children)
            {
                if (c is PropertyControlInfo p && p.Property.Name == name) return p;
                PropertyControlInfo found = c.FindControlForPropertyName(name);
                if (found != null) return found;
            }
            return null;
        }

        private PropertyControlInfo Find(object propertyName) =>
            FindControlForPropertyName(propertyName) ?? throw new KeyNotFoundException("No control for property " + propertyName);

        public void SetPropertyControlValue(object propertyName, object controlPropertyName, object propertyValue)
        {
            Find(propertyName).ControlProperties[controlPropertyName.ToString()] = propertyValue;
        }

        public void SetPropertyControlType(object propertyName, PropertyControlType newControlType)
        {
            PropertyControlInfo c = Find(propertyName);
            if (!PropertyControlInfo.Allowed(c.Property, newControlType))
                throw new ArgumentException($"Control type {newControlType} can't show property {c.Property.Name} ({c.Property.GetType().Name})");
            c.ControlType = newControlType;
        }

        public object GetPropertyControlValue(object propertyName, object controlPropertyName)
        {
            Find(propertyName).ControlProperties.TryGetValue(controlPropertyName.ToString(), out object v);
            return v;
        }
    }

    public sealed class PanelControlInfo : ControlInfo
    {
        public void AddChildControl(ControlInfo child) => Children.Add(child);
    }

    public sealed class PropertyControlInfo : ControlInfo
    {
        private readonly Dictionary<object, string> valueDisplayNames = new Dictionary<object, string>();

        public PropertyControlInfo(Property property)
        {
            Property = property;
            ControlType = DefaultControlType(property);
            ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = property.Name;
        }

        public Property Property { get; }
        public PropertyControlType ControlType { get; set; }

        /// <summary>The control's settings (DisplayName, Description, SliderLargeChange ...), by name.</summary>
        public Dictionary<string, object> ControlProperties { get; } = new Dictionary<string, object>();

        public IReadOnlyDictionary<object, string> ValueDisplayNames => valueDisplayNames;

        public void SetValueDisplayName(object value, string displayName) => valueDisplayNames[value] = displayName;

        public string GetValueDisplayName(object value) => valueDisplayNames.TryGetValue(value, out string s) ? s : value?.ToString();

        internal static PropertyControlType DefaultControlType(Property p)
        {
            switch (p)
            {
                case BooleanProperty _: return PropertyControlType.CheckBox;
                case StringProperty _: return PropertyControlType.TextBox;
                case StaticListChoiceProperty _: return PropertyControlType.DropDown;
                case DoubleVectorProperty _: return PropertyControlType.PanAndSlider;
                case Int32VectorProperty _: return PropertyControlType.PanAndSlider;
                case DoubleVector3Property _: return PropertyControlType.RollBallAndSliders;
                default: return PropertyControlType.Slider;
            }
        }

        internal static bool Allowed(Property p, PropertyControlType t)
        {
            switch (t)
            {
                case PropertyControlType.CheckBox: return p is BooleanProperty || p is Int32Property;
                case PropertyControlType.DropDown:
                case PropertyControlType.RadioButton: return p is StaticListChoiceProperty;
                case PropertyControlType.TextBox:
                case PropertyControlType.MultiLineTextBox: return p is StringProperty;
                case PropertyControlType.AngleChooser: return p is DoubleProperty || p is Int32Property || p is DoubleVector3Property;
                case PropertyControlType.ColorWheel: return p is Int32Property;
                case PropertyControlType.Pan: return p is DoubleVectorProperty || p is Int32VectorProperty || p is DoubleVector3Property;
                case PropertyControlType.PanAndSlider: return p is DoubleVectorProperty || p is Int32VectorProperty;
                case PropertyControlType.Slider: return p is DoubleProperty || p is Int32Property || p is DoubleVectorProperty || p is Int32VectorProperty;
                default: return true;
            }
        }
    }
}
