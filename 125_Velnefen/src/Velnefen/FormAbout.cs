using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// About box: the product, its version and the registered name, or the way to register.
	/// </summary>
	public class FormAbout : Form
	{
		public FormAbout(int language, int regCode, string regName)
		{
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.Text = "Text Pro " + GetType().Assembly.GetName().Version + "\n\n"
				+ (regCode < 2 ? LP.Name(language, EffectType.HelpEnterKey) : LP.Text(language, LanguageItem.Name) + ": " + regName);
			Button ok = new Button();
			ok.Text = "OK";
			ok.Dock = DockStyle.Bottom;
			ok.DialogResult = DialogResult.OK;
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
			Text = "Info";
			ClientSize = new System.Drawing.Size(300, 160);
		}
	}
}
