/*
 * Supplies the metadata Paint.NET shows for the plugin, linked to the effect through the
 * PluginSupportInfo attribute on the effect class. Each property reads either the assembly's
 * attributes or a string from EffectStrings.
 */
namespace AveragedColorBlur
{
    using PaintDotNet;
    using System;
    using System.Reflection;

    public class PluginSupportInfo:IPluginSupportInfo
    {
        public string Author
        {
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string Copyright
        {
            get { return EffectStrings.EffectDescription;}
        }

        public string Configuration
        {
            get
            {
                return EffectStrings.EffectKeywords;
            }
        }

        public string DisplayName
        {
            get { return EffectStrings.EffectName; }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            // The Uri constructor throws if the stored website string is not a valid absolute URI.
            get { return new Uri(EffectStrings.Website); }
        }
    }
}
