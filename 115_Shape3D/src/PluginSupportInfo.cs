using System;
using System.Reflection;

namespace Shape3D
{
    public class PluginSupportInfo :
        PaintDotNet.IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // The [0] index needs the assembly to carry this attribute. With none,
                // GetCustomAttributes returns an empty array and the read throws
                // IndexOutOfRangeException.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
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
                // Taken from the assembly name on every read, so it always matches the built
                // assembly's version.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("https://plugins.example/");
            }
        }
    }
}
