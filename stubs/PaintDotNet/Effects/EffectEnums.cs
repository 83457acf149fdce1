// Stand-in for the host's effect flags, categories and submenu names.
using System;

namespace PaintDotNet.Effects
{
    [Flags]
    public enum EffectFlags { None = 0, Configurable = 1, SingleThreaded = 2 }

    public enum EffectCategory { Effect = 0, Adjustment = 1, DoNotDisplay = 2 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EffectCategoryAttribute : Attribute
    {
        public EffectCategoryAttribute(EffectCategory category) { Category = category; }
        public EffectCategory Category { get; }
    }

    /// <summary>The host's submenu names (the effect menu's folders).</summary>
    public static class SubmenuNames
    {
        /// <summary>
        /// These names are fixed English strings in this stub, whereas Paint.NET reads them from
        /// its localized resources.
        /// </summary>
        public static string Artistic => "Artistic";
        public static string Blurs => "Blurs";
        public static string Distort => "Distort";
        public static string Noise => "Noise";
        public static string Photo => "Photo";
        public static string Render => "Render";
        public static string Stylize => "Stylize";
        public static string Object => "Object";
    }
}
