/*
 * Adds a single-argument Text overload that fills in the instance's language field.
 */
using System.Windows.Forms;
using System.IO.Compression;
using PaintDotNet;

namespace Velnefen {
    public partial class LP {
        /// <summary>
        /// The result follows whatever language holds when Text is called.
        /// </summary>
        public string Text(LanguageItem item) { return Text(language, item); }
    }
}
