using System;
using System.Reflection;
using PaintDotNet;

namespace EdgeExpanderEffect {
    public class PluginSupportInfo : IPluginSupportInfo {
        public string Author {
            // Indexing [0] needs the attribute on the assembly; without it GetCustomAttributes
            // returns an empty array and the getter throws.
            get { return ((AssemblyCompanyAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company; }
        }

        public string Copyright {
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string DisplayName {
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version {
            get { return GetType().Assembly.GetName().Version; }
        }

        // No web site is named anywhere in the plugin.
        public Uri WebsiteUri {
            get { return new Uri("about:blank"); }
        }
    }
}
