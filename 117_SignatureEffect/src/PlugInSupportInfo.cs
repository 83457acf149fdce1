/*
 * Supplies the host's support information by reading attributes from this plugin's own assembly
 * each time a property is read. Each text property takes the first attribute of one type, so that
 * attribute must be present: an empty result makes the [0] index throw.
 */
using PaintDotNet;
using System;

namespace SignatureEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get { return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string Copyright
        {
            get { return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description; }
        }

        public string DisplayName
        {
            get { return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version
        {
            // The version comes from the assembly name, so it follows the assembly's version
            // rather than a value written here.
            get { return GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("http://forums.getpaint.net/index.php?showtopic=112441"); }
        }
    }
}
