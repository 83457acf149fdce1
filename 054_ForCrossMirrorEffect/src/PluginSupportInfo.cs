using System;
using System.Reflection;
using PaintDotNet;

namespace ForCrossMirrorEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        /// <summary>
        /// Each of these three properties reads one assembly attribute, and its value is that
        /// attribute's text.
        /// </summary>
        public string Author => this.GetType().Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
        public string Copyright => this.GetType().Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description;
        public string DisplayName => this.GetType().Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
        public Version Version => this.GetType().Assembly.GetName().Version;
        public Uri WebsiteUri => new Uri("https://www.getpaint.net/redirect/plugins.html");
    }
}
