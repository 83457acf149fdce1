namespace PropertyBasedFileTypes
{
    using System;
    using System.Reflection;
    using PaintDotNet;

    public class PluginSupportInfo : IPluginSupportInfo
    {

        public string DisplayName
        {
            get
            {
                // Takes element [0] of the attribute array, so this getter throws if the assembly
                // has no AssemblyProductAttribute.
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return (GetType().Assembly.GetName().Version);
            }
        }

        public string Author
        {
            get
            {
                return ("Martin Jalvodor");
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
                // The attribute's Url must be an absolute URI, since new Uri(string) throws
                // otherwise.
                return new Uri(((AssemblyCompanyHomeAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false)[0]).Url);
            }
        }
    }
}
