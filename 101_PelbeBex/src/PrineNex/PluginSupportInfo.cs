using System;
using PaintDotNet;
using System.ComponentModel;

namespace PrineNex
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Alex Sample (aka Orbit Maker) & Jordan Example (aka Sky Painter)";
            }
        }

        public string Copyright
        {
            get
            {
                return "© 2016 Alex Sample & Jordan Example";
            }
        }
        
        public string DisplayName
        {
            get
            {
                return "Planetoid by Orbit Maker & Sky Painter";
            }
        }

        public Version Version
        {
            get
            {
                // Taken from the assembly's own version, so it follows the build settings rather
                // than a literal.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }
}
