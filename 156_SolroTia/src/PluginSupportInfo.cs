using System;
using PaintDotNet;
using PaintDotNet.Effects;

namespace SolroTia
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        

        public string Author
        {
            get
            {
                return "MellaTia";
            }
        }

        public string Copyright
        {
            get
            {
                // Index 0 throws IndexOutOfRangeException if the assembly has no
                // AssemblyCopyrightAttribute. DisplayName has the same rule for
                // AssemblyProductAttribute.
                return ((System.Reflection.AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((System.Reflection.AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The same assembly version appears in the dialog title.
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.mellatia.example");
            }
        }
    }
}
