using System.Drawing;
using System.IO;

namespace Taltario.My.Resources
{
    /// <summary>
    /// The part's images (button pictures, the menu icon and the blend picker's marker), embedded
    /// as Taltario.My.Resources.&lt;name&gt;.png. Each call gives a new Bitmap, as a resource
    /// manager would.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Load(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Taltario.My.Resources." + name + ".png"))
                return new Bitmap(new Bitmap(stream));
        }

        internal static Bitmap _15 => Load("_15");
        internal static Bitmap _17 => Load("_17");
        internal static Bitmap alea => Load("alea");
        internal static Bitmap cance => Load("cance");
        internal static Bitmap oke1 => Load("oke1");
        internal static Bitmap mark => Load("mark");
    }
}
