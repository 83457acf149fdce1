using PaintDotNet;
using System;

namespace DimensionsEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // Index 0 requires the attribute to be declared on the assembly; if it is missing,
                // the empty array throws IndexOutOfRangeException.
                return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(
                    typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(
                    typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(
                    typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Returns the assembly version, so changing that attribute changes what the host
                // shows.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://ElvoZa.example/pdn");
            }
        }
    }
}
