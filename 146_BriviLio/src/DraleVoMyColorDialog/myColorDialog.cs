using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraleVoMyColorDialog
{
    /// <summary>A colour picker: the system colour dialog, with the colour in ColorValue.</summary>
    public class myColorDialog : IDisposable
    {
        private readonly ColorDialog dialog = new ColorDialog { FullOpen = true };

        public Color ColorValue
        {
            get { return dialog.Color; }
            set { dialog.Color = value; }
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }

        public void Dispose()
        {
            dialog.Dispose();
        }
    }
}
