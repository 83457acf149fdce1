using PaintDotNet;
using System;
using System.Reflection;

namespace Effects
{
	public class PluginSupportInfo: IPluginSupportInfo
	{
        public string DisplayName
        {
            get
            {
                // Each attribute getter takes element [0] of the lookup, so the matching attribute
                // must be present on the assembly. WebsiteUri also parses the Url, which must be a
                // valid absolute URI.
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

        public string Author
        {
            get
            {
                return "Alnevan Jalvodor";
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri(((AssemblyCompanyHomeAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false)[0]).Url);
            }
        }
	}
}
