using System;
using System.Reflection;

namespace RegularNoiseEffect
{
    public class PluginSupportInfo : PaintDotNet.IPluginSupportInfo
    {
        public string Author
        {
            get { return "MelraRio"; }
        }

        public string Copyright
        {
            // Takes element 0 of the attribute array, so the assembly must declare this attribute
            // or the getter throws.
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string DisplayName
        {
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("http://forums.getpaint.net/index.php?showtopic=111659"); }
        }
    }
}
