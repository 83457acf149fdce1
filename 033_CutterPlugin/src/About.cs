/*
 * Builds a small fixed-size info window entirely in code. It holds an icon, the plugin name in
 * bold, a description and a close button. The caption, description and button text are looked up
 * by index in the LanguageSelector passed in, so the window follows that selector's language. The
 * single button is both accept and cancel button, so Enter or Escape press it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CutterPlugin
{
	/// <summary>
	/// The info box: the plugin's name, icon and what it does, in the dialog's language.
	/// </summary>
	public class About : Form
	{
		public About(LanguageSelector languageSelector)
		{
			Text = languageSelector[14];
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 120);

			PictureBox icon = new PictureBox
				{
					Image = Properties.Resources.IconCutter,
					Location = new Point(12, 12),
					Size = new Size(16, 16)
				};
			Label name = new Label
				{
					Text = EffectPlugin.StaticName,
					Font = new Font(Font, FontStyle.Bold),
					Location = new Point(36, 12),
					AutoSize = true
				};
			Label description = new Label
				{
					Text = languageSelector[15],
					Location = new Point(12, 36),
					Size = new Size(296, 48)
				};
			Button close = new Button
				{
					Text = languageSelector[16],
					DialogResult = DialogResult.OK,
					Location = new Point(233, 88),
					Size = new Size(75, 23)
				};

			Controls.Add(icon);
			Controls.Add(name);
			Controls.Add(description);
			Controls.Add(close);
			AcceptButton = close;
			CancelButton = close;
		}
	}
}
