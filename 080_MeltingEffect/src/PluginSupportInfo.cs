using System;
using System.Reflection;
using PaintDotNet;
using System.Globalization;

namespace MeltingEffect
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
                // Takes the first AssemblyCopyrightAttribute, so the assembly must declare one.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                // Takes the first AssemblyProductAttribute, so the assembly must declare one.
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Same four-part version that the effect shows in its help text.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://forums.getpaint.net/index.php?showtopic=7186");
            }
        }

        /// <summary>
        /// Pipe-separated keywords chosen by the exact UI culture name. fr and ru get their own
        /// lists, and every other name, including regional ones such as fr-FR, gets English.
        /// </summary>
        public string plugin_browser_Keywords
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        {
                            return "fondre|dégouliner|déformation";
                        }
                    case "ru":
                        {
                            return "ru|melting|trickle|distortion";
                        }
                    default:
                        {
                            return "melting|trickle|distortion";
                        }
                }
            }
        }

        /// <summary>
        /// Same texts and culture test as StaticDescription in MeltingEffectPlugin.
        /// </summary>
        public string plugin_browser_Description
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.Name)
                {
                    case "fr":
                        {
                            return "Fondre/dégouliner depuis le haut de l'image.";
                        }
                    case "ru":
                        {
                            return "ru:Melting/trickle from the top of the image.";
                        }
                    default:
                        {
                            return "Melting/trickle from the top of the image.";
                        }
                }
            }
        }
    }
}
