/*
 * Edits an MCGradient handed in through Filter: the type list and the angle box write straight
 * into that object, and each change redraws the preview by painting the gradient over a bitmap
 * sized from Image. Filter must be set before the controls are used, since the handlers
 * dereference gradient.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Gradient editor: type, angle and random colours of the MCGradient in Filter, edited in
	/// place (the caller keeps a copy for Cancel), with a preview on the picture.
	/// </summary>
	public class MCGradientForm : Form
	{
		private MCGradient gradient;
		private Bitmap image;
		private FormHelp help;
		private PictureBox picPreview = new PictureBox();
		private ComboBox cmbType = new ComboBox();
		private NumericUpDown numAngle = new NumericUpDown();
		private Button btnRandom = new Button();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();
		/// <summary>
		/// Set while Filter copies the gradient into the controls, so the change events this raises
		/// neither write back nor redraw once per control.
		/// </summary>
		private bool updating;

		public MCGradientForm()
		{
			picPreview.SetBounds(8, 8, 320, 200);
			picPreview.SizeMode = PictureBoxSizeMode.Zoom;
			cmbType.SetBounds(8, 216, 150, 24);
			cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbType.Items.AddRange(Enum.GetNames(typeof(GradientType)));
			numAngle.SetBounds(166, 216, 70, 24);
			numAngle.Maximum = 360;
			btnRandom.SetBounds(244, 214, 84, 26);
			btnOK.SetBounds(172, 250, 75, 26);
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.SetBounds(253, 250, 75, 26);
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { picPreview, cmbType, numAngle, btnRandom, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(336, 284);

			// The list index is cast back to GradientType, which matches only while the enum
			// values run 0, 1, 2 … in the order Enum.GetNames returns them.
			cmbType.SelectedIndexChanged += delegate { if (!updating) { gradient.GradientType = (GradientType)cmbType.SelectedIndex; RefreshPreview(); } };
			numAngle.ValueChanged += delegate { if (!updating) { gradient.Angle = (int)numAngle.Value; RefreshPreview(); } };
			// After RandomValues the gradient is assigned to Filter again, so the type list and
			// the angle box show the new values.
			btnRandom.Click += delegate { gradient.RandomValues(); Filter = gradient; };
		}

		public void Init(int language, FormHelp formHelp)
		{
			help = formHelp;
			Text = LP.Text(language, LanguageItem.Gradient);
			btnRandom.Text = LP.Text(language, LanguageItem.Random);
			btnCancel.Text = LP.Text(language, LanguageItem.Cancel);
		}

		public FormHelp Help
		{
			get { return help; }
		}

		public Bitmap Image
		{
			set { image = value; RefreshPreview(); }
		}

		public IFilter Filter
		{
			get { return gradient; }
			set
			{
				gradient = (MCGradient)value;
				updating = true;
				cmbType.SelectedIndex = (int)gradient.GradientType;
				// Clamped because NumericUpDown rejects a Value outside 0..360. An angle of 400
				// shows as 360, and the gradient keeps 400 since updating blocks the write-back.
				numAngle.Value = Math.Max(0, Math.Min(360, gradient.Angle));
				updating = false;
				RefreshPreview();
			}
		}

		private void RefreshPreview()
		{
			if (gradient == null) return;
			// Only the picture's size, capped at 320×200 and at least 1×1, and its resolution are
			// taken; its pixels are not drawn. Example: a 1000×150 picture gives a 320×150
			// preview.
			Bitmap bm = image != null ? MyImage.NewImage(image, Math.Max(1, Math.Min(image.Width, 320)), Math.Max(1, Math.Min(image.Height, 200))) : MyImage.NewImage(320, 200, 96f, 96f);
			using (Graphics g = Graphics.FromImage(bm))
				gradient.Draw(g, new RectangleF(0, 0, bm.Width, bm.Height), null, 0f);
			// The old bitmap is disposed only after the box holds the new one.
			Image old = picPreview.Image;
			picPreview.Image = bm;
			if (old != null) old.Dispose();
		}
	}
}
