/*
 * Supplies the plugin's host-facing metadata. Three of its strings are read from assembly
 * attributes, and the version comes from the assembly name. Each attribute lookup takes element
 * [0], so if that attribute is missing from the assembly, reading the property throws instead of
 * returning empty text.
 */
using System;
using System.Reflection;
using PaintDotNet;
using Rectangle = System.Drawing.Rectangle;

namespace OutlinedGradientTextEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author {
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string Copyright {
            get { return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; }
        }

        public string DisplayName {
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version {
            get { return GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri {
            get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); }
        }
    }
}
