using System;
using OptionControls;
using PaintDotNet.Effects;

namespace OptionBased.Effects
{
    /// <summary>
    /// The settings of an OptionBasedEffect: the values of its options, keyed as the option
    /// controls store them (e.g. "Id", "Id.X"). It also knows the option controls the values came
    /// from, so that GetOptionValue can hand back a control holding the token's value.
    /// </summary>
    public sealed class OptionBasedEffectConfigToken : EffectConfigToken
    {
        public OptionBasedEffectConfigToken(OptionControlList options, OptionDictionary items)
        {
            Options = options;
            Items = items;
        }

        private OptionBasedEffectConfigToken(OptionBasedEffectConfigToken copyMe)
            : base(copyMe)
        {
            Options = copyMe.Options;
            Items = new OptionDictionary(copyMe.Items);
        }

        public OptionDictionary Items { get; set; }

        public OptionControlList Options { get; private set; }

        /// <summary>
        /// The option control of that id, set to the token's values; it converts to its value,
        /// e.g. (double)(OptionTypeSlider&lt;double&gt;)token.GetOptionValue(id).
        /// </summary>
        public OptionControl GetOptionValue(Enum optId)
        {
            OptionControl option = Options.Find(optId);
            option.ValuesToOption(Items);
            return option;
        }

        public override object Clone()
        {
            return new OptionBasedEffectConfigToken(this);
        }
    }
}
