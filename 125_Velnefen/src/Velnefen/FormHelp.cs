using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Help window: the name and the description of one effect in the chosen language.
	/// </summary>
	public class FormHelp : Form
	{
		private int language;
		private TextBox txtHelp = new TextBox();

		public FormHelp(int language)
		{
			this.language = language;
			txtHelp.Multiline = true;
			txtHelp.ReadOnly = true;
			txtHelp.Dock = DockStyle.Fill;
			Controls.Add(txtHelp);
			ClientSize = new System.Drawing.Size(400, 240);
			Text = LP.Text(language, LanguageItem.Help);
		}

		public EffectType Effect
		{
			set
			{
				Text = LP.Text(language, LanguageItem.Help) + " - " + LP.Name(language, value);
				txtHelp.Text = LP.Description(language, value);
			}
		}
	}
}
