using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace ListOfPalettesEffect
{
	public class PluginSupportInfo
		: IPluginSupportInfo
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
				// Takes the first AssemblyCopyrightAttribute; the assembly must declare one, or
				// the indexing throws.
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
        }

        public string DisplayName
        {
            get
            {
				// Same lookup for the product attribute, used as the display name.
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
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
				return new Uri("http://forums.getpaint.net/index.php?showtopic=112527");
			}
        }

        public string plugin_browser_Keywords
        {
            get
            {
                // Chooses the language by the culture name, as StaticDescription does. Any name
                // other than exactly fr or ru gets English.
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "liste|palette|outil|couleur";
                    case "ru": return "инструмент|список|цвет|палитра";
                    default: return "list|tool|palette|color";
                }
            }
        }

        public string plugin_browser_Description
        {
            get
            {
                // Same texts as StaticDescription in the effect class.
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "fr": return "Montre la liste des palettes du dossier utilisateur.";
                    case "ru": return "Просмотр списка палитр в папке пользователя.";
                    default: return "Show the list of Palettes from the folder of palettes.";
                }
            }
        }
        
	}
}
