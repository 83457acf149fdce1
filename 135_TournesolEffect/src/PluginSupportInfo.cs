using PaintDotNet;
using System.Globalization;
using System.Reflection;

namespace TournesolEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MelraRio";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute declared on the assembly; if none is
                // declared, the [0] index throws IndexOutOfRangeException, and the same holds for
                // the product attribute below.
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), inherit: false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), inherit: false)[0]).Product;
            }
        }

        public System.Version Version
        {
            get
            {
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public System.Uri WebsiteUri
        {
            get
            {
                return new System.Uri("http://forums.getpaint.net/index.php?showtopic=111832");
            }
        }

        public string Keywords
        {
            get
            {
                string name;
                // Only the exact names "fr" and "ru" select another list, so a specific culture
                // such as "fr-FR" falls through to the default pipe-separated list.
                if ((name = CultureInfo.CurrentUICulture.Name) != null)
                {
                    if (name == "fr")
                    {
                        return "tournesol|texture|cercle|anneau|soleil|fleur|graine";
                    }
                    if (name == "ru")
                    {
                        return "водка";
                    }
                }
                return "tournesol|texture|circle|ring|sun|flower|seed";
            }
        }
    }
}
