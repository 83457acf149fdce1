/*
 * Builds one button per character code 32..255, each showing its character. A click hands the code
 * to TextForm.InsertSymbol, and FontName restyles every button with the chosen font at 14 points.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Table of the characters 32..255 in the text's font; a click inserts one into the text.
	/// </summary>
	public class SymbolForm : Form
	{
		private TextForm textForm;
		private FlowLayoutPanel panel = new FlowLayoutPanel();

		public SymbolForm(TextForm textForm)
		{
			this.textForm = textForm;
			panel.Dock = DockStyle.Fill;
			panel.AutoScroll = true;
			Controls.Add(panel);
			ClientSize = new Size(520, 400);
			for (int c = 32; c < 256; c++)
			{
				Button button = new Button();
				button.Size = new Size(40, 40);
				button.Text = ((char)c).ToString();
				// The handler reads the code from the clicked button's Tag because the loop
				// variable c is one variable shared by all the delegates.
				button.Tag = (ushort)c;
				button.Click += delegate(object sender, System.EventArgs e) { this.textForm.InsertSymbol((ushort)((Button)sender).Tag); };
				panel.Controls.Add(button);
			}
		}

		public void Init(int language)
		{
			Text = LP.Text(language, LanguageItem.Symbol);
		}

		public string FontName
		{
			set
			{
				Font font = new Font(SystemLayer.Fonts.GetFontFamily(value), 14f);
				foreach (Control button in panel.Controls)
					button.Font = font;
			}
		}
	}
}
