using System;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;

namespace Effects
{
    /// <summary>
    /// Use this class in your subclass in the PluginSupportInfoAttribute constructor.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {

        public string DisplayName
        {
            // Each property reads an assembly attribute and indexes [0], so it throws if that
            // attribute is missing.
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public string Author
        {
            get { return "Alnevan Jalvodor"; }
        }

        public string Copyright
        {
            get { return (((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright; }
        }

        public Uri WebsiteUri
        {
            // Uri construction throws if the home attribute was created with no argument, which
            // leaves Url empty.
            get { return new Uri(((System.Reflection.AssemblyCompanyHomeAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyHomeAttribute), false)[0]).Url); }
        }
    }
}
