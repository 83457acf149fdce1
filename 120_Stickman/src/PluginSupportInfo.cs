using System;
using System.Reflection;
using PaintDotNet;

namespace Stickman
{
    /// <summary>
    /// Support details for the host, with the names the About box of the dialog shows.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get { return "Jon Sample (aka Sample Maker)"; }
        }

        public string Copyright
        {
            get { return "Copyright © 2016 Jon Sample (aka Sample Maker)."; }
        }

        public string DisplayName
        {
            get { return EffectPlugin.StaticName; }
        }

        public Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("https://plugins.example/"); }
        }
    }
}
