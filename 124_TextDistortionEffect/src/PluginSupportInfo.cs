using System.Reflection;
using PaintDotNet;

namespace TextDistortionEffect
{
    /// <summary>
    /// The values the host shows for this effect, read from the assembly's attributes.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            // Each of these needs its attribute on the assembly. Without it, GetCustomAttribute
            // returns null and the property access throws.
            get { return ((AssemblyCompanyAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyCompanyAttribute))).Company; }
        }

        public string Copyright
        {
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute))).Copyright; }
        }

        public string DisplayName
        {
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product; }
        }

        public System.Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public System.Uri WebsiteUri
        {
            get { return new System.Uri("https://plugins.example/"); }
        }
    }
}
