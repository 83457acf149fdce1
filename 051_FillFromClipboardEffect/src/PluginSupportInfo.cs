using PaintDotNet;

using System;
using System.Reflection;

namespace FillFromClipboardEffect
{
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute) this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
                return assemblyCopyrightAttribute.Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                AssemblyDescriptionAttribute descriptionAttribute = (AssemblyDescriptionAttribute) this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0];
                return descriptionAttribute.Description;
            }
        }

        public string DisplayName
        {
            get
            {
                AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute) this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
                return assemblyProductAttribute.Product;
            }
        }

        /// <summary>
        /// The version comes from the assembly's own name, so it follows the assembly's version
        /// number.
        /// </summary>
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
                return new Uri("http://plugins.example/pdn/");
            }
        }
    }
}
