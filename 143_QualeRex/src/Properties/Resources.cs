/*
 * Loads the dialog's background bitmap by name from the assembly's resources.
 */
using System.Drawing;
using System.Resources;

namespace QualeRex.Properties
{
    /// <summary>The dialog's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("QualeRex.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Each read asks the manager again, and it gives null when there is no BG entry.
        /// </summary>
        internal static Bitmap BG => (Bitmap)resourceManager.GetObject("BG");
    }
}
