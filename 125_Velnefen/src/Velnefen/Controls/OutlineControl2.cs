/*
 * Edits the outline flag and colour of the TextTool given through TextFilter and raises events so
 * the form can refresh the preview. The updating flag keeps the handlers from writing back while
 * TextFilter loads the tool's values into the controls. The button's back colour holds the outline
 * colour; the dialog, RandomValues and the form all change the colour by setting it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velnefen.Controls
{
	/// <summary>
	/// The outline part of the Effects tab: outline on or off and its colour (chosen, or picked
	/// from the screen by the form). Turning the outline on turns the 3D effect off.
	/// </summary>
	public class OutlineControl2 : UserControl
	{
		public CheckBox chkOutline = new CheckBox();
		public Button btnColor5 = new Button();
		private Button btnPick = new Button();
		private Label lblColor = new Label();
		/// <summary>
		/// A single picker is reused for every click; it starts on white until a button colour is
		/// given to it.
		/// </summary>
		private AdobeColorPicker.frmColorPicker dlg = new AdobeColorPicker.frmColorPicker(Color.White);
		private Random rand = new Random();
		private bool updating;

		public TextTool textTool;
		public Bitmap Image;

		public event EventHandler RefreshPreview;
		public event EventHandler RefreshForm;
		public event EventHandler UpdateTextColor;
		public event EventHandler Disable3D;
		public event EventHandler btnPick_Click;

		public OutlineControl2()
		{
			chkOutline.SetBounds(4, 4, 200, 24);
			lblColor.SetBounds(4, 36, 80, 24);
			btnColor5.SetBounds(88, 32, 48, 24);
			btnPick.SetBounds(140, 32, 24, 24);
			btnPick.Text = "+";
			Controls.AddRange(new Control[] { chkOutline, lblColor, btnColor5, btnPick });

			chkOutline.CheckedChanged += chkOutline_CheckedChanged;
			btnColor5.Click += btnColor5_Click;
			btnColor5.BackColorChanged += btnColor5_BackColorChanged;
			// The pick button only forwards its click; this control does no screen picking itself.
			btnPick.Click += delegate { Util.RaiseEvent(this, btnPick_Click); };
		}

		public TextTool TextFilter
		{
			set
			{
				textTool = value;
				// A null tool is still stored, so both handlers return early until a tool is set.
				if (value == null) return;
				updating = true;
				chkOutline.Checked = value.Outline;
				btnColor5.BackColor = value.OutlineColor;
				updating = false;
			}
		}

		public int Language
		{
			set
			{
				chkOutline.Text = LP.Text(value, LanguageItem.Outline);
				lblColor.Text = LP.Text(value, LanguageItem.Color);
				dlg.Language = value;
			}
		}

		public void RandomValues()
		{
			// Setting the back colour triggers btnColor5_BackColorChanged, which stores the colour
			// in the tool and refreshes the preview.
			btnColor5.BackColor = ColorSpace.PMS.GetColor(rand);
		}

		private void chkOutline_CheckedChanged(object sender, EventArgs e)
		{
			if (updating || textTool == null) return;
			textTool.Outline = chkOutline.Checked;
			// Outline and 3D are kept exclusive. Disable3D tells the form to update the 3D
			// controls as well.
			if (textTool.Outline && textTool.D3Effect)
			{
				textTool.D3Effect = false;
				Util.RaiseEvent(this, Disable3D);
			}
			Util.RaiseEvent(this, RefreshPreview);
		}

		private void btnColor5_Click(object sender, EventArgs e)
		{
			dlg.PrimaryColor = btnColor5.BackColor;
			// A cancelled dialog leaves the colour as it was.
			if (dlg.ShowDialog() == DialogResult.OK)
				btnColor5.BackColor = dlg.PrimaryColor;
		}

		private void btnColor5_BackColorChanged(object sender, EventArgs e)
		{
			// The colour only reaches the tool when a user changes it, not while TextFilter is
			// loading values.
			if (updating || textTool == null) return;
			textTool.OutlineColor = btnColor5.BackColor;
			Util.RaiseEvent(this, RefreshPreview);
		}
	}
}
