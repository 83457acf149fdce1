/*
 * Lets the user pick the interface language from a list whose positions are the language indices;
 * an index outside the list starts on the first entry.
 */
using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Choice of the interface language, in the order of the LP texts.
	/// </summary>
	public class LanguageForm : Form
	{
		public int langage;
		private ListBox list = new ListBox();

		public LanguageForm(int language)
		{
			langage = language;
			list.Items.AddRange(new object[] { "English", "Nederlands", "Deutsch", "Français", "Español", "Português", "Italiano" });
			list.SelectedIndex = language >= 0 && language < list.Items.Count ? language : 0;
			list.Dock = DockStyle.Fill;
			Button ok = new Button();
			ok.Text = "OK";
			ok.Dock = DockStyle.Bottom;
			ok.DialogResult = DialogResult.OK;
			// Only an OK click copies the selection into langage; closing the window any other way
			// leaves the index that was passed in.
			ok.Click += delegate { langage = list.SelectedIndex; };
			Controls.Add(list);
			Controls.Add(ok);
			AcceptButton = ok;
			Text = LP.Text(language, LanguageItem.Language);
			ClientSize = new System.Drawing.Size(240, 200);
		}
	}
}
