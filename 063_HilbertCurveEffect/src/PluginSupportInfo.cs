using System;
using System.Globalization;
using System.Reflection;
using PaintDotNet;

namespace HilbertCurveEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MelraRio";
            }
        }
        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute of this assembly; indexing [0]
                // requires that attribute to be present.
                return ((AssemblyCopyrightAttribute)
                    this.GetType().Assembly.GetCustomAttributes(
                        typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }
        public string DisplayName
        {
            get
            {
                // Same pattern with the product attribute, whose value becomes the display name.
                return ((AssemblyProductAttribute)
                    this.GetType().Assembly.GetCustomAttributes(
                        typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }
        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://forums.getpaint.net/index.php?showtopic=112535");
            }
        }
        public string plugin_browser_Keywords
        {
            get
            {
                // Keywords are separated by '|'; only the exact culture names "fr" and "ru" select
                // a translation, any other gets English.
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "génèrer|couleur|texture|hilbert|courbe";
                    case "ru": return "генератор|цвет|текстура|кривая|гильберт";
                    default: return "generate|color|texture|curve|hilbert";
                }
            }
        }
        public string plugin_browser_Description
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "Trace la courbe de Hilbert. Belles textures obtenues avec les palettes et la transparence.";
                    case "ru": return "Рисование кривой Гильберта. Создание красивых текстур с использованием палитры и прозрачности.";
                    default: return "Draw the Hilbert filling curve. Nice textures generator using palette and transparency.";
                }
            }
        }
    }
}
