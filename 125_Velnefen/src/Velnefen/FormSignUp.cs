using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Registration: the name and key typed here are stored in the settings as they are. They
	/// are not checked here; the dialog checks them against this machine when it next opens.
	/// </summary>
	public class FormSignUp : Form
	{
		public int language;
		private TextBox txtName = new TextBox();
		private TextBox txtKey = new TextBox();
		private Label lblName = new Label();
		private Label lblKey = new Label();

		public FormSignUp()
		{
			lblName.SetBounds(8, 12, 80, 20);
			txtName.SetBounds(92, 8, 260, 24);
			lblKey.SetBounds(8, 44, 80, 20);
			txtKey.SetBounds(92, 40, 260, 24);
			Button ok = new Button();
			ok.SetBounds(196, 76, 75, 26);
			ok.Text = "OK";
			ok.Click += delegate
			{
				if (txtName.Text.Trim().Length == 0)
				{
					MessageBox.Show(this, LP.Text(language, LanguageItem.MSG_REGISTRATION_ENTER_NAME));
					return;
				}
				Settings.SetString("RegistrationName", txtName.Text.Trim());
				Settings.SetString("RegistrationKey", txtKey.Text.Trim());
				DialogResult = DialogResult.OK;
			};
			Button cancel = new Button();
			cancel.SetBounds(277, 76, 75, 26);
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lblName, txtName, lblKey, txtKey, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new System.Drawing.Size(360, 110);
		}

		public void Init(TextForm textForm)
		{
			language = textForm.language;
			Text = LP.Name(language, EffectType.HelpEnterKey);
			lblName.Text = LP.Text(language, LanguageItem.Name);
			lblKey.Text = LP.Text(language, LanguageItem.Key);
			((Button)CancelButton).Text = LP.Text(language, LanguageItem.Cancel);
			txtName.Text = Settings.GetString("RegistrationName", "");
		}
	}
}
