using System;
using System.Reflection;
using PaintDotNet;

namespace HSVGradientsEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        /// <summary>
        /// Indexing [0] requires the attribute to be present on the assembly; without it this
        /// getter raises.
        /// </summary>
        public string Author => ((AssemblyCompanyAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
        public string Copyright => ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
        public string DisplayName => ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
        public Version Version => GetType().Assembly.GetName().Version;
        public Uri WebsiteUri => new Uri("https://plugins.example/");
    }
}
