using System;
using System.Windows.Forms;


namespace PDNPalette
{
    /// <summary>
    /// Lets the user pick one of the palettes in the palette folder.
    /// </summary>
    public class frmSelectPalette : Form
    {
        private ListBox lstPalettes;
        private Button btnOK;
        private Button btnCancel;

        public frmSelectPalette()
        {
            InitializeComponent();
            lstPalettes.Items.AddRange(new PaletteHandler().PaletteFiles());
        }

        /// <summary>
        /// Name of the chosen palette (without extension), or an empty string when none is chosen.
        /// </summary>
        public string SelectedPalette
        {
            get { return lstPalettes.SelectedItem == null ? string.Empty : (string)lstPalettes.SelectedItem; }
        }

        private void InitializeComponent()
        {
            lstPalettes = new ListBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lstPalettes.Location = new System.Drawing.Point(12, 12);
            lstPalettes.Size = new System.Drawing.Size(260, 199);
            lstPalettes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstPalettes.DoubleClick += new EventHandler(lstPalettes_DoubleClick);

            btnOK.Text = "OK";
            btnOK.Location = new System.Drawing.Point(116, 222);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;

            btnCancel.Text = "Cancel";
            btnCancel.Location = new System.Drawing.Point(197, 222);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(284, 257);
            Controls.Add(lstPalettes);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select Palette";
            ResumeLayout(false);
        }

        private void lstPalettes_DoubleClick(object sender, EventArgs e)
        {
            if (lstPalettes.SelectedItem != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

    } // frmSelectPalette


} // namespace PDNPalette
