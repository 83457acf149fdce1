using PaintDotNet;
using System;
using System.Reflection;

namespace TextureSmootherEffect
{
    public class PluginSupportInfo 
        : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                string ret = ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;

                return ret;
            }
        }

        public string Copyright
        {
            get 
            {
                string ret = ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyDescriptionAttribute), false)[0]).Description;

                return ret;
            }
        }

        public string DisplayName
        {
            get
            {
                string ret = ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyProductAttribute), false)[0]).Product;

                return ret;
            }
        }

        public Version Version
        {
            get
            {
                // The version is the assembly version taken from its name.
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("about:blank");
            }
        }
    }
}
