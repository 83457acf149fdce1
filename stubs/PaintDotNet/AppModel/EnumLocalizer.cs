// Stand-in for the host's enum localizer: the display name of each enum value, made from its name ("ColorBurn" gives "Color Burn").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PaintDotNet.AppModel
{
    public interface ILocalizedEnumValue
    {
        object EnumValue { get; }
        string LocalizedName { get; }
    }

    public interface IEnumLocalizer
    {
        IList<ILocalizedEnumValue> GetLocalizedEnumValues();
    }

    public interface IEnumLocalizerFactory
    {
        IEnumLocalizer Create(Type enumType);
    }

    public sealed class EnumLocalizerFactory : IEnumLocalizerFactory
    {
        public IEnumLocalizer Create(Type enumType) => new EnumLocalizer(enumType);

        private sealed class EnumLocalizer : IEnumLocalizer
        {
            private readonly Type enumType;
            public EnumLocalizer(Type enumType) { this.enumType = enumType; }

            public IList<ILocalizedEnumValue> GetLocalizedEnumValues() =>
                Enum.GetValues(enumType).Cast<object>().Select(v => (ILocalizedEnumValue)new LocalizedEnumValue(v)).ToList();
        }

        private sealed class LocalizedEnumValue : ILocalizedEnumValue
        {
            public LocalizedEnumValue(object value)
            {
                EnumValue = value;
                LocalizedName = Regex.Replace(value.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            }

            public object EnumValue { get; }
            public string LocalizedName { get; }
        }
    }
}
