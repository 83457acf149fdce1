/*
 * Reads plugin details from the assembly attributes of the instance's runtime type, so a subclass
 * in another assembly reports that assembly's values; the website comes from the shared
 * EffectInfo.Uri setting.
 */
using System;
using System.Reflection;

namespace UtensilsPDN
{
    public class PluginSupportInfoEZ
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                // Reads the description attribute here.
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                // Parsed on each call, so EffectInfo.Uri must already hold a valid absolute
                // address.
                return new Uri(EffectInfo.Uri);
            }
        }
    }
}
