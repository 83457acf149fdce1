using PaintDotNet;
using System;
using System.Reflection;

namespace XYCoordsEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MelraRio";
            }
        }
        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute declared on this assembly, so the
                // assembly must declare one for this to return.
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }
        public string DisplayName
        {
            get
            {
                // The display name comes from the assembly's product attribute, under the same
                // one-attribute expectation.
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
        public Version Version
        {
            get
            {
                return base.GetType().Assembly.GetName().Version;
            }
        }
        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://forums.getpaint.net/index.php?showtopic=111783");
            }
        }
    }
}
