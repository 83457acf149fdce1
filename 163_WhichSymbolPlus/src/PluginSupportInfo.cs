using System;
using System.Reflection;
using PaintDotNet;

// This file contains simple information that describes your plugin.

namespace WhichSymbolPlus
{
    /// <summary>
    /// Contains basic information about your plugin.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        /// <summary>
        /// Provides the display name of your plugin.
        /// </summary>
        public string DisplayName
        {
            // Matches EffectPlugin.StaticName so the menu and the trouble-shooter show the same
            // name.
            get { return "WhichSymbolPlus"; }
        }

        /// <summary>
        /// Provides the author name of your plugin (used in the plugin trouble-shooter dialog).
        /// </summary>
        public string Author
        {
            get { return "Jordan Example (aka Sample Author)"; }
        }

        /// <summary>
        /// Provides the copyright information for your plugin.
        /// </summary>
        public string Copyright
        {
            get { return "© 2016 Jordan Example"; }
        }

        /// <summary>
        /// Provides a URL that third parties can visit to find out more about your plugin.
        /// </summary>
        public Uri WebsiteUri
        {
            get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); }
        }

        /// <summary>
        /// Provides the version of your plugin.
        /// </summary>
        public Version Version
        {
            // Read from the assembly's metadata, so it changes whenever the assembly version
            // changes.
            get { return GetType().Assembly.GetName().Version; }
        }
    }
}
