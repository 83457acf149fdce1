// Stand-in for the host's PropertyBasedEffect: the effect's settings are a PropertyCollection, its UI is IndirectUI.
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public class PropertyBasedEffectConfigToken : EffectConfigToken
    {
        public PropertyBasedEffectConfigToken(PropertyCollection props) { Properties = props.Clone(); }
        protected PropertyBasedEffectConfigToken(PropertyBasedEffectConfigToken copyMe) : base(copyMe) { Properties = copyMe.Properties.Clone(); }

        public PropertyCollection Properties { get; }
        public IEnumerable<string> PropertyNames => Properties.PropertyNames;

        public Property GetProperty(object propertyName) => Properties[propertyName];
        public T GetProperty<T>(object propertyName) where T : Property => (T)Properties[propertyName];
        public void SetPropertyValue(object propertyName, object newValue) => Properties[propertyName].Value = newValue;

        public override object Clone() => new PropertyBasedEffectConfigToken(this);
    }

    public abstract class PropertyBasedEffect : Effect<PropertyBasedEffectConfigToken>
    {
        protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags) : base(name, image, subMenuName, flags) { }
        protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectOptions options) : base(name, image, subMenuName, options) { }

        public PropertyCollection CreatePropertyCollection() => OnCreatePropertyCollection();
        protected abstract PropertyCollection OnCreatePropertyCollection();

        public ControlInfo CreateConfigUI(PropertyCollection props) => OnCreateConfigUI(props);
        protected virtual ControlInfo OnCreateConfigUI(PropertyCollection props) => CreateDefaultConfigUI(props);

        public static ControlInfo CreateDefaultConfigUI(IEnumerable<Property> props)
        {
            PanelControlInfo panel = new PanelControlInfo();
            foreach (Property p in props) panel.AddChildControl(new PropertyControlInfo(p));
            return panel;
        }

        /// <summary>The dialog window's own properties: title, help, sizing.</summary>
        public PropertyCollection CreateWindowProperties()
        {
            PropertyCollection props = new PropertyCollection(new Property[]
            {
                new StringProperty(ControlInfoPropertyNames.WindowTitle, Name ?? string.Empty),
                new BooleanProperty(ControlInfoPropertyNames.WindowIsSizable, false),
                StaticListChoiceProperty.CreateForEnum(ControlInfoPropertyNames.WindowHelpContentType, WindowHelpContentType.None, false),
                new StringProperty(ControlInfoPropertyNames.WindowHelpContent, string.Empty),
                new StringProperty(ControlInfoPropertyNames.DisplayName, Name ?? string.Empty),
                new StringProperty(ControlInfoPropertyNames.Description, string.Empty),
            });
            OnCustomizeConfigUIWindowProperties(props);
            return props;
        }

        protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props) { }

        public PropertyBasedEffectConfigToken CreateDefaultToken() => new PropertyBasedEffectConfigToken(CreatePropertyCollection());

        public override EffectConfigDialog CreateConfigDialog()
        {
            PropertyCollection props = CreatePropertyCollection();
            return new PropertyBasedEffectConfigDialog(this, props, CreateConfigUI(props), CreateWindowProperties());
        }

        /// <summary>Renders with the arguments the last SetRenderInfo gave (how one effect runs another).</summary>
        public void Render(Rectangle[] rois, int startIndex, int length) => OnRender(rois, startIndex, length);
    }
}
