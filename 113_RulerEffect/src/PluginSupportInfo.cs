using System;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;

namespace RulerEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "sample_author";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute declared on the assembly. If none is
                // declared, indexing the empty array throws, and the product lookup below behaves
                // the same way.
                return (((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright);
            }
        }

        public string DisplayName
        {
            get
            {
                return (((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product);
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
				return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }
}
