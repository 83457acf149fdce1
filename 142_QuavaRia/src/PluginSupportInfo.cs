using System;
using System.Reflection;
using PaintDotNet;

namespace QuavaRia
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // A fixed text rather than a value read from the assembly like the other
                // properties.
                return "MellaTia";
            }
        }

        public string Copyright
        {
            get
            {
                // The assembly must carry an AssemblyCopyrightAttribute, or the [0] index throws.
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                // The assembly must carry an AssemblyProductAttribute, or the [0] index throws.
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
                return new Uri("https://plugins.example/");
            }
        }
    }
}
