using System.Reflection;

namespace a_color_swapEffect
{
    public class PluginSupportInfo
        : PaintDotNet.IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Fenletec";
            }
        }

        /// <summary>
        /// Takes the first AssemblyCopyrightAttribute, so the assembly must carry one or indexing
        /// [0] throws.
        /// </summary>
        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public System.Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public System.Uri WebsiteUri
        {
            get
            {
                return new System.Uri("https://github.com/Fenletec23/Paint.net-Plugins");
            }
        }
    }
}
