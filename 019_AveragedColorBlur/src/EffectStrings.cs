/*
 * Supplies every user-visible string of the effect, picking Russian or English text by the UI
 * culture. A single culture name is read once, and each property switches on it, so all strings
 * share one language for the life of the process. The properties cover the effect's name,
 * description, keywords, help text, control labels and blend mode names.
 */
namespace AveragedColorBlur
{
    using System.Globalization;

    static class EffectStrings
    {
        /// <summary>
        /// Captured once when the class is first used, from the culture of the thread that triggers
        /// it, so later changes to CurrentUICulture have no effect here. The full name is compared,
        /// so only a culture named exactly "ru" picks Russian, while names such as "ru-RU" or
        /// "en-US" fall through to the default English arm.
        /// </summary>
        static readonly string UICulture = CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// Each property reruns its switch on every read, which only compares strings and returns a
        /// literal, so nothing is cached beyond the culture name.
        /// </summary>
        internal static string EffectName => UICulture switch { "ru" => "Размытие усредненным цветом", _ => "Averaged Color Blur", };
        internal static string Website => UICulture switch { "ru" => "http://forum.example/viewforum.php?f=16", _ => "http://www.getpaint.net/redirect/plugins.html", };
        internal static string EffectDescription => UICulture switch { "ru" => "Размытие краев усредненным цветом", _ => "Blur of edges by averaged color", };
        /// <summary>
        /// Keywords are one string with entries separated by a vertical bar, and the Russian list
        /// keeps one Latin entry alongside its Cyrillic ones.
        /// </summary>
        internal static string EffectKeywords => UICulture switch { "ru" => "paint.net|эффект|усредненный|средний|цвет|размытие|края|краев", _ => "paint.net|effect|average|averaged|color|edge|blur", };
        /// <summary>
        /// The help text embeds \n line breaks, which split it into a credit line, a blank line and
        /// two closing lines.
        /// </summary>
        internal static string Help => UICulture switch { "ru" => "Создан на основе эффекта Average Edge Blur от Alex Sample.\n\nCopyright ©2018 Sam Example\nВсе права защищены.", _ => "Based on the Average Edge Blur effect by Alex Sample.\n\nCopyright ©2018 by Sam Example\nAll rights reserved.", };
        internal static string Radius => UICulture switch { "ru" => "Радиус", _ => "Radius", };
        /// <summary>
        /// Heading for the four channel names that follow, Red through Alpha.
        /// </summary>
        internal static string Channels => UICulture switch { "ru" => "Каналы", _ => "Channels", };
        internal static string Red => UICulture switch { "ru" => "Красный", _ => "Red", };
        internal static string Green => UICulture switch { "ru" => "Зеленый", _ => "Green", };
        internal static string Blue => UICulture switch { "ru" => "Синий", _ => "Blue", };
        internal static string Alpha => UICulture switch { "ru" => "Альфа", _ => "Alpha", };
        /// <summary>
        /// Label for the blend mode choice, whose option captions are the names from Normal through
        /// Divide below, each translated the same way.
        /// </summary>
        internal static string BlendingMode => UICulture switch { "ru" => "Режим смешивания", _ => "Blending Mode", };
        internal static string Normal => UICulture switch { "ru" => "Нормальный", _ => "Normal", };
        internal static string Multiply => UICulture switch { "ru" => "Умножение", _ => "Multiply", };
        internal static string Additive => UICulture switch { "ru" => "Добавление", _ => "Additive", };
        internal static string ColorBurn => UICulture switch { "ru" => "Затемнение основы", _ => "Color Burn", };
        internal static string ColorDodge => UICulture switch { "ru" => "Осветление основы", _ => "Color Dodge", };
        internal static string Reflect => UICulture switch { "ru" => "Отражение", _ => "Reflect", };
        internal static string Glow => UICulture switch { "ru" => "Свечение", _ => "Glow", };
        internal static string Overlay => UICulture switch { "ru" => "Перекрытие", _ => "Overlay", };
        internal static string Difference => UICulture switch { "ru" => "Разница", _ => "Difference", };
        internal static string Negation => UICulture switch { "ru" => "Отрицание", _ => "Negation", };
        internal static string Lighten => UICulture switch { "ru" => "Замена светлым", _ => "Lighten", };
        internal static string Darken => UICulture switch { "ru" => "Замена темным", _ => "Darken", };
        internal static string Screen => UICulture switch { "ru" => "Экранное осветление", _ => "Screen", };
        internal static string LinearBurn => UICulture switch { "ru" => "Линейный затемнитель", _ => "Linear Burn", };
        internal static string SoftLight => UICulture switch { "ru" => "Мягкий свет", _ => "Soft Light", };
        internal static string HardLight => UICulture switch { "ru" => "Жесткий свет", _ => "Hard Light", };
        internal static string VividLight => UICulture switch { "ru" => "Яркий свет", _ => "Vivid Light", };
        internal static string LinearLight => UICulture switch { "ru" => "Линейный свет", _ => "Linear Light", };
        internal static string PinLight => UICulture switch { "ru" => "Точечный свет", _ => "Pin Light", };
        internal static string HardMix => UICulture switch { "ru" => "Жесткое смешение", _ => "Hard Mix", };
        internal static string Exclusion => UICulture switch { "ru" => "Исключение", _ => "Exclusion", };
        internal static string Subtract => UICulture switch { "ru" => "Вычитание", _ => "Subtract", };
        internal static string Divide => UICulture switch { "ru" => "Разделить", _ => "Divide", };
    }
}
