using System;
using PaintDotNet;
using System.Reflection;

namespace MismatchEraserEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute))).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyDescriptionAttribute))).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The version comes from the assembly name, so it follows the assembly version.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                // Returns a fixed address rather than one read from the assembly.
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }
}
