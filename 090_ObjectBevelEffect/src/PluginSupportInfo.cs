using System;
using System.Reflection;
using PaintDotNet;

namespace ObjectBevelEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author => "J. Sample";
        public string Copyright => ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
        public string DisplayName => ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
        public Version Version => GetType().Assembly.GetName().Version;
        public Uri WebsiteUri => new Uri("https://plugins.example/");
    }
}
