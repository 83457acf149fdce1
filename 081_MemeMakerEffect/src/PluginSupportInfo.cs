/*
 * Reports the plugin's metadata to Paint.NET, reading most values from attributes on its own
 * assembly and building the website Uri directly.
 */
using System;
using System.Reflection;
using PaintDotNet;

namespace MemeMakerEffect {
    public class PluginSupportInfo : IPluginSupportInfo {

        public string Author {
            get {
                // Takes element 0 of the attribute array, so an assembly without this attribute
                // makes the getter throw.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright {
            get {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName {
            get {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version {
            get {
                // Comes from the assembly's own version number.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri {
            get {
                return new Uri("http://ElvoZa.com/pdn");
            }
        }
    }
}
