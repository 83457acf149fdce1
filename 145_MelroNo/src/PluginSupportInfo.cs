using System;
using System.Reflection;

namespace MelroNo
{
    public class PluginSupportInfo
       : PaintDotNet.IPluginSupportInfo
    {
       
       public string Author
        {
            get
            {
                return "MellaTia";
            }
        }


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
                // Reads the assembly's product attribute; indexing [0] throws if the attribute is
                // absent.
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.mellatia.com");
            }
        }

    }

}
