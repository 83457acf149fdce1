using PaintDotNet;

namespace NewtonFractalEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        private const string ContributorName = "MelraRio";

        public string Author
        {
            get
            {
                return ContributorName;
            }
        }

        public string Copyright
        {
            get
            {
                // Element zero is taken directly, so the assembly must declare
                // AssemblyCopyrightAttribute or this getter throws.
                return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                // Same rule: AssemblyProductAttribute must be present.
                return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public System.Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public System.Uri WebsiteUri
        {
            get { return new System.Uri("http://forums.getpaint.net/index.php?showtopic=111758"); }
        }
    }
}
