using System.Windows.Forms;


namespace PDNPalette
{
    // used to persist palette settings
    public class PaletteSettings
    {
        /// <summary>
        /// Serialized to XML as the folder that holds palette text files.
        /// </summary>
        public string PaletteFolder;



    } // PaletteSettings



} // namespace PDNPalette
