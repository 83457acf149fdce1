/*
 * Supplies the plugin's metadata to the host by reading attributes of the assembly that contains
 * this class. No values are stored in the class itself.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Windows.Forms;
using System.Drawing.Text;

namespace OffsetAlternatingStripesEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                // Returns the assembly's description attribute under the same one-attribute
                // requirement.
                return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Comes from the assembly name, so it follows the assembly's declared version.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                // Each read builds a new Uri from a fixed string.
                return new Uri("http://forums.getpaint.net/index.php?/topic/109769-offset-alternating-stripes/");
            }
        }
    }
}
