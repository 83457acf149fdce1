/*
 * Returns the effect's user-visible texts in Russian or English. The choice is made from the UI
 * culture name, which is read once when the class is first used, so a culture change later does
 * not take effect. Only the exact name "ru" selects Russian. A specific culture such as "ru-RU"
 * has a different Name and falls back to English.
 */
using System.Globalization;

namespace CenterLines
{
  internal static class EffectStrings
  {
    /// <summary>
    /// Captured in a static initializer, so every property compares against the same value for the
    /// life of the process.
    /// </summary>
    private readonly static string UICulture = CultureInfo.CurrentUICulture.Name;

    internal static string EffectName
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            return "Осевые линии";
          default:
            return "Center Lines";
        }
      }
    }

    internal static string Website
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // PluginSupportInfo.WebsiteUri passes this value to new Uri, so it must stay an
            // absolute URI.
            return "https://paint-net.ru/forum/viewtopic.php?f=16&t=1983";
          default:
            return "https://forums.getpaint.net/topic/113928-center-lines/";
        }
      }
    }

    internal static string EffectDescription
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            return "Рисование вспомогательных осевых линий.";
          default:
            return "Drawing auxiliary center lines.";
        }
      }
    }

    internal static string EffectKeywords
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // Keywords are separated by '|' characters.
            return "paint.net|эффект|осевые|линии";
          default:
            return "paint.net|effect|axial|center|centre|lines";
        }
      }
    }

    internal static string Help
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // The "\n" breaks are kept because the help window uses plain-text content, as set in
            // OnCustomizeConfigUIWindowProperties.
            return "Инструмент для рисования осевых линий на добавленном слое.\n\nCopyright ©2019 Example Author\nВсе права защищены.";
          default:
            return "Tool for drawing center lines on the added layer.\n\nCopyright ©2019 by Example Author\nAll rights reserved.";
        }
      }
    }

    internal static string Color
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // Used as the display name of the colour choice list.
            return "Цвет";
          default:
            return "Color";
        }
      }
    }

    internal static string Primary
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // This and the next two properties label the Primary, Secondary and Custom enum values
            // in the list.
            return "Основной";
          default:
            return "Primary";
        }
      }
    }

    internal static string Secondary
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            return "Дополнительный";
          default:
            return "Secondary";
        }
      }
    }

    internal static string Custom
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            return "Настраиваемый";
          default:
            return "Custom";
        }
      }
    }

    internal static string Position
    {
      get
      {
        switch (UICulture)
        {
          case "ru":
            // Label for the 2D position control.
            return "Позиция";
          default:
            return "Position";
        }
      }
    }
  }
}
