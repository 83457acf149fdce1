/*
 * Hosts the settings dialog for a Paint.NET text effect. Each control mirrors one property of a
 * shared TextTool, and each change handler writes its control's value into that tool and asks the
 * preview control to re-render. Loading runs the other way: the Filter setter copies every tool
 * property into the controls, while the updating flag keeps the change handlers from echoing
 * values back. The effect token carries the tool, the text rectangle and a render flag between
 * this dialog and the effect, and OK marks the token for rendering and saves the tool to settings.
 * Other features are an on-screen eyedropper, three gradient editors, random styling and a
 * registration check that decides whether a watermark is shown.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Velnefen.Controls;

namespace Velnefen
{
	/// <summary>
	/// Derives from the Paint.NET effect config dialog, so the host calls the token overrides near
	/// the end to move settings between the dialog and the effect.
	/// </summary>
	public class TextForm : EffectConfigDialog
	{
		/// <summary>
		/// Win32 GDI calls used by the eyedropper. On each mouse event a display device context is
		/// created, one screen pixel is read, and the context is deleted again.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		/// <summary>
		/// Write-only switch. Any assignment jumps to the Effects tab (index 1, the second page
		/// added to tabProperties). When the value is true and a tool exists, it also turns on the
		/// outline, lets the tool rebuild its text and copies that text back into the text box. A
		/// false value changes nothing else.
		/// </summary>
		public bool OutLineTool
		{
			set
			{
				if (value)
				{
					tabProperties.SelectedIndex = 1;
					if (textTool != null)
					{
						// updating makes the guarded handlers return early while these values are
						// set. txtText_TextChanged has no such guard, so the text assignment still
						// writes back into the tool and refreshes.
						updating = true;
						outlineControl.chkOutline.Checked = textTool.Outline = true;
						textTool.SetText();
						txtText.Text = textTool.Text;
						updating = false;
					}
				}
			}
		}

		public FormHelp Help
		{
			get { return formHelp; }
			set { formHelp = value; }
		}

		/// <summary>
		/// Write-only. Stores the source bitmap for the gradient editors and the default text
		/// rectangle, shows it unscaled in the preview, and hands it to the outline control.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				orgImg = value;

				previewControl.FitPicture(orgImg, false);
				
				previewControl.SizeMode = PictureBoxSizeMode.Normal;
				outlineControl.Image = value;
			}
		}

		/// <summary>
		/// Assigning a tool replaces textTool and copies each of its properties into the controls.
		/// The whole copy runs with updating set, so the change handlers return early; only the
		/// unguarded text box writes back. An exception part way through leaves the later controls
		/// at their old values, but the error is reported and updating is still cleared.
		/// </summary>
		public TextTool Filter
		{
			get { return textTool; }
			set
			{
				updating = true;

				try
				{
					textTool = value;
					txtText.Text = textTool.Text;
					cmbOpacity.SelectedIndex = textTool.Opacity;
					btnColor1.BackColor = textTool.ForeColor;
					btnBackColor.BackColor = textTool.BackColor;

					// Item 0 is the solid entry. For a hatch fill, the items are parsed back to
					// HatchStyle and the first one equal to FillStyle is selected, so when two
					// names share a value the earlier name wins. If none matches, the selection
					// stays on Solid.
					cmbBrush.SelectedIndex = 0;
					if (!textTool.Solid)
					{
						for (int i = 1; i < cmbBrush.Items.Count; i++)
						{
							if (textTool.FillStyle == GetHatchStyle((string)cmbBrush.Items[i]))
							{
								cmbBrush.SelectedIndex = i;
								break;
							}
						}
					}

					btnColor2.BackColor = textTool.ShadowColor;
					chkBackground.Checked = textTool.Background;
					btnColor3.BackColor = textTool.BackgroundColor;
					chkBorder.Checked = textTool.Border;
					// The casts truncate fractional tool values toward zero for the sliders; for
					// example, a border width of 2.7 shows as 2.
					trackBar2.Value = (int)textTool.BorderWidth;
					SetDashStyle(textTool.BorderDashStyle);
					btnColor4.BackColor = textTool.BorderColor;
					chkRoundEdge.Checked = textTool.RoundEdge;
					chkFill.Checked = textTool.Fill;
					trackAngle.Value = (int)textTool.Angle;

					chkDropShadow.Checked = textTool.DropShadow;
					trackBarShadowX.Value = textTool.ShadowX;
					trackBarShadowY.Value = textTool.ShadowY;
					cmbShadowOpacity.SelectedIndex = textTool.ShadowOpacity;

					chkFlipHorizontal.Checked = textTool.FlipX;
					chkFlipVertical.Checked = textTool.FlipY;
					chkStretch.Checked = textTool.Stretch;
					trackBarStretchX.Value = textTool.StretchX;
					trackBarStretchY.Value = textTool.StretchY;
					chkShear.Checked = textTool.Shear;
					trackBarShearX.Value = textTool.ShearX;
					trackBarShearY.Value = textTool.ShearY;
					// A bend box is shown checked only when the tool is also circular, so a stored
					// Bol or Hol flag without Circular appears unchecked.
					chkBol.Checked = textTool.Circular && textTool.Bol;
					chkHol.Checked = textTool.Circular && textTool.Hol;
					trackBar1.Value = (int)textTool.StartAngle;

					chk3DEffect.Checked = textTool.D3Effect;
					btnColor6.BackColor = textTool.D3Color;
					trackBar3DSize.Value = textTool.D3Size;
					cmb3DDirection.SelectedIndex = textTool.D3Direction;

					outlineControl.TextFilter = value;

					// A fresh 20x20 white bitmap serves as the canvas. Each gradient is applied to
					// it to make the small swatch images shown in the three picture boxes.
					imgDummy = MyImage.NewImage(20, 20, Color.White, 180f, 180f);

					chkGradient.Checked = textTool.UseGradient;
					imgGradient = textTool.mcGradient.Apply(imgDummy);
					picGradient.Image = imgGradient;

					chkBGGradient.Checked = textTool.UseBGGradient;
					imgBGGradient = textTool.bgGradient.Apply(imgDummy);
					picBGGradient.Image = imgBGGradient;

					chkBorderGradient.Checked = textTool.UseBorderGradient;
					imgBorderGradient = textTool.borderGradient.Apply(imgDummy);
					picBorderGradient.Image = imgBorderGradient;

					chkImage.Checked = textTool.UseImage;
					txtImage.Text = textTool.Image;

					textControl.UpdateControl();

					// The preview is pointed at the tool and redrawn only after every control
					// matches it.
					previewControl.Filter = textTool;
					this.RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMessageBox.ErrorBoxDev(this, ex);
				}

				updating = false;
			}
		}

		/// <summary>
		/// Index into the LP text tables. It is -1 until the constructor reads the stored setting.
		/// </summary>
		public int language = -1;

		/// <summary>
		/// Stays 0 until GetRegCode runs. Values below 2 turn the watermark on for the preview and
		/// for the final render.
		/// </summary>
		public int regCode;

		public string regName = "";

		/// <summary>
		/// One color picker dialog serves every color button; button_Click seeds it with the
		/// clicked button's current color.
		/// </summary>
		private AdobeColorPicker.frmColorPicker dlg = new AdobeColorPicker.frmColorPicker(Color.Black);

		/// <summary>
		/// UTF-16 little-endian encoding, used by InsertSymbol to turn a code unit into a string.
		/// </summary>
		private Encoding unicode = Encoding.Unicode;

		private Cursor cursorColorPick;

		/// <summary>
		/// Eyedropper mode flags, one per color target. btnPick_Click raises one, and
		/// TextForm_MouseDown clears all six after reading a pixel. Flag 5 targets the color button
		/// inside the outline control.
		/// </summary>
		private bool pickColor1;

		private bool pickColor2;

		private bool pickColor3;

		private bool pickColor4;

		private bool pickColor5;

		private bool pickColor6;

		/// <summary>
		/// Swatch canvas created by the Filter setter. The three bitmaps below are gradients
		/// applied to it; each is shown in a picture box and disposed when replaced.
		/// </summary>
		private Bitmap imgDummy;

		private Bitmap imgGradient;

		private Bitmap imgBGGradient;

		private Bitmap imgBorderGradient;

		private Brush highlightBrush;

		private Brush highlightTextBrush;

		private Brush windowBrush;

		private Brush windowTextBrush;

		private FontFamily arialFontFamily;

		private Font arialFont10;

		private Font arialFont16;

		/// <summary>
		/// Re-entrancy guard. While it is true, the control change handlers return without touching
		/// textTool. Code that sets controls from the tool raises it first and clears it
		/// afterwards.
		/// </summary>
		private bool updating;

		/// <summary>
		/// Help window shared with the gradient dialogs. It is passed to each MCGradientForm, taken
		/// back from it afterwards, and disposed with this form.
		/// </summary>
		private FormHelp formHelp;

		/// <summary>
		/// The single settings object the whole dialog edits. It is handed to the preview, the
		/// outline control and the effect token.
		/// </summary>
		public TextTool textTool = new TextTool();

		/// <summary>
		/// Created on first use and reused for later symbol requests.
		/// </summary>
		private SymbolForm symbolForm;

		/// <summary>
		/// Source image from the effect surface. It feeds the gradient editors and sizes the
		/// default text rectangle.
		/// </summary>
		private Bitmap orgImg;

		private TextBox txtText;

		private Panel panel2;

		private Button cancelButton;

		private Button okButton;

		private TextControl textControl;

		/// <summary>
		/// Floating swatch that follows the mouse in eyedropper mode and shows the pixel under the
		/// cursor.
		/// </summary>
		private ColorPick colorPick;

		// Transform
		private CheckBox chkShear;
		private MyTrackbar trackBarShearX;
		private Label lblVertical2;
		private Label lblHorizontal2;
		private MyTrackbar trackBarShearY;
		private PreviewControl previewControl;
		private Panel panelButtons;
		private TabControl tabProperties;
		private TabPage tabPageGeneral;
		private Button btnSymbol;
		private GroupBox groupBox1;
		private ComboBox cmbOpacity;
		private Label label2;
		private Label lblOpacity;
		private Button btnPick1;
		private TextBox txtImage;
		private Button btnBackColor;
		private Button btnOpen;
		private CheckBox chkGradient;
		private PictureBox picGradient;
		private Button btnColor1;
		private CheckBox chkImage;
		private ComboBox cmbBrush;
		private PictureBox picBorderGradient;
		private CheckBox chkBorderGradient;
		private ComboBox cmbDashStyle;
		private CheckBox chkRoundEdge;
		private Label label11;
		private MyTrackbar trackBar2;
		private Label lblDashStyle;
		private Button btnPick4;
		private CheckBox chkBorder;
		private Button btnColor4;
		private CheckBox chkFill;
		private Button btnColor3;
		private Button btnPick3;
		private PictureBox picBGGradient;
		private CheckBox chkBGGradient;
		private CheckBox chkBackground;
		private TabPage tabPageEffects;
		private OutlineControl2 outlineControl;
		private Label lblDirection;
		private ComboBox cmb3DDirection;
		private Label lblSize;
		private Label lbl3DColor;
		private Button btnColor6;
		private Button btnPick6;
		private CheckBox chk3DEffect;
		private MyTrackbar trackBar3DSize;
		private TabPage tabPageShadow;
		private Label lblShadowColor;
		private CheckBox chkDropShadow;
		private Button btnPick2;
		private Button btnColor2;
		private Label lblX;
		private ComboBox cmbShadowOpacity;
		private Label lblY;
		private Label lblShadowOpacity;
		private MyTrackbar trackBarShadowY;
		private MyTrackbar trackBarShadowX;
		private TabPage tabPageDeform;
		private CheckBox chkFlipVertical;
		private Label label1;
		private CheckBox chkFlipHorizontal;
		private MyTrackbar trackBarStretchY;
		private CheckBox chkBol;
		private CheckBox chkHol;
		private MyTrackbar trackBarStretchX;
		private MyTrackbar trackBar1;
		private CheckBox chkStretch;
		private Label lblVertical;
		private Label lblHorizontal;
		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private GroupBox groupBox4;
		private GroupBox groupBox5;
		private GroupBox groupBox7;
		private GroupBox groupBox6;
		private Label lblAngle;
		private MyTrackbar trackAngle;
		private Button btnEnterKey;
		private Button btnLanguage;
		private Button btnAbout;
		private GroupBox groupBox8;
		private GroupBox groupBox9;
		private GroupBox groupBox10;
		private Panel panelText;

		/// <summary>
		/// Builds the controls, then restores the language and the last saved tool, checks
		/// registration, and applies slider ranges and translated texts. Errors while reading
		/// settings are shown, and the tool keeps its defaults.
		/// </summary>
		public TextForm()
		{
			this.InitializeComponent();
			new SortTabIndex().Sort(this);

			// Brought to the front so the eyedropper swatch draws above the docked preview.
			this.colorPick.BringToFront();

			// Gives the text control a back reference to this form.
			textControl.TextForm = this;

			try
			{
				// The stored language (0 if absent) is written straight back, as Init also does
				// after each language change.
				language = Settings.GetInt32("Language", 0);
				Settings.SetInt32("Language", language);

				// The tool is restored from the string that okButton_Click saved with
				// textTool.Save. An empty string keeps the defaults.
				string st = Settings.GetString("TextTool", "");
				if (st.Length > 0)
				{
					textTool.Open(st);
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.GetRegCode();

			// Registration codes below 2 keep the watermark on.
			previewControl.Watermark = (regCode < 2);

			this.Text = "Fotoview - Text Pro 2.0";

			// InitControls fills the combo lists and slider ranges that the Filter setter later
			// indexes into. Init then applies the translated texts.
			this.InitControls();
			this.Init();
		}

		/// <summary>
		/// Creates drawing resources, loads the eyedropper cursor, and sets the slider ranges and
		/// combo contents the rest of the form relies on. Because this runs after
		/// InitializeComponent, the ranges set here replace the minimums set by the designer.
		/// </summary>
		private void InitControls()
		{
			this.highlightBrush = new SolidBrush(SystemColors.Highlight);
			this.highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
			this.windowBrush = new SolidBrush(SystemColors.Window);
			this.windowTextBrush = new SolidBrush(SystemColors.WindowText);
			this.arialFontFamily = new FontFamily(SystemLayer.Fonts.Arial);
			this.arialFont10 = new Font(this.arialFontFamily, 10f, FontStyle.Regular);
			this.arialFont16 = new Font(this.arialFontFamily, 16f, FontStyle.Regular);

			this.updating = true;

			this.cursorColorPick = Util.GetCursor("Velnefen.Resources.Cursors.ColorpickerToolCursor.cur");
			this.colorPick.Visible = false;

			// Angle sliders cover 0 to 360 degrees. Shadow offsets cover -1000 to 1000, stretch 1
			// to 200 (labelled as percent), shear -100 to 100 and 3D depth 1 to 20.
			trackBar1.Minimum = 0;
			trackBar1.Maximum = 360;
			trackBar2.Minimum = 1;
			trackBar2.Maximum = 1000;

			trackAngle.Minimum = 0;
			trackAngle.Maximum = 360;

			trackBarShadowX.Minimum = -1000;
			trackBarShadowX.Maximum = 1000;
			trackBarShadowY.Minimum = -1000;
			trackBarShadowY.Maximum = 1000;

			trackBarStretchX.Minimum = 1;
			trackBarStretchX.Maximum = 200;
			trackBarStretchY.Minimum = 1;
			trackBarStretchY.Maximum = 200;

			trackBarShearX.Minimum = -100;
			trackBarShearX.Maximum = 100;
			trackBarShearY.Minimum = -100;
			trackBarShearY.Maximum = 100;

			trackBar3DSize.Minimum = 1;
			trackBar3DSize.Maximum = 20;

			for (int i = 0; i < tabProperties.TabPages.Count; i++)
			{
				tabProperties.TabPages[i].BackColor = SystemColors.Control;
			}

			// Adds 101 entries, 0 to 100, so an opacity combo's SelectedIndex equals the value
			// itself: index 35 means 35.
			for (int i = 0; i < 101; i++)
			{
				cmbOpacity.Items.Add(i.ToString());
				cmbShadowOpacity.Items.Add(i.ToString());
			}

			// Item 0 is the solid fill, and every HatchStyle name follows, including aliases that
			// share a value. cmbBrush_DrawItem and GetHatchStyle parse these names back to enum
			// values.
			cmbBrush.Items.Add("Solid");
			foreach (string s in Enum.GetNames(typeof(HatchStyle)))
				cmbBrush.Items.Add(s);
			cmbBrush.SelectedIndex = 0;

			this.updating = false;
		}

		/// <summary>
		/// Applies the current language: it saves the language, passes it to the color picker and
		/// child controls, and relabels each translated control. It runs again from the language
		/// and sign-up dialogs whenever the language changes.
		/// </summary>
		public void Init()
		{
			try
			{
				Settings.SetInt32("Language", language);
				dlg.Language = language;

				chkDropShadow.Text = LP.Text(language, LanguageItem.Shadow);
				cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
				lblOpacity.Text = LP.Text(language, LanguageItem.Opacity);
				label1.Text = LP.Text(language, LanguageItem.StartAngle);
				chkBackground.Text = LP.Text(language, LanguageItem.Background);

				chkBGGradient.Text = LP.Text(language, LanguageItem.Gradient);
				chkImage.Text = LP.Text(language, LanguageItem.Texture);

				chkGradient.Text = LP.Text(language, LanguageItem.Gradient);
				label2.Text = LP.Text(language, LanguageItem.TextColor);
				chkBol.Text = LP.Text(language, LanguageItem.BendOutside);
				chkHol.Text = LP.Text(language, LanguageItem.BendInside);
				lblX.Text = LP.Text(language, LanguageItem.X);
				lblY.Text = LP.Text(language, LanguageItem.Y);
				lblShadowOpacity.Text = LP.Text(language, LanguageItem.Opacity);
				tabPageGeneral.Text = LP.Text(language, LanguageItem.General);

				chkBorderGradient.Text = LP.Text(language, LanguageItem.Gradient);
				chkRoundEdge.Text = LP.Text(language, LanguageItem.RoundEdges);
				label11.Text = LP.Text(language, LanguageItem.Width);
				lblDashStyle.Text = LP.Text(language, LanguageItem.LineStyle);
				chkBorder.Text = LP.Text(language, LanguageItem.Outline);
				chkFill.Text = LP.Text(language, LanguageItem.Fill);
				tabPageEffects.Text = LP.Name(language, EffectType.Effects);

				lblSize.Text = LP.Text(language, LanguageItem.Size);
				lbl3DColor.Text = LP.Text(language, LanguageItem.Color);
				chk3DEffect.Text = LP.Text(language, LanguageItem.D3Effect);
				lblDirection.Text = LP.Text(language, LanguageItem.Direction);

				tabPageShadow.Text = LP.Text(language, LanguageItem.Shadow);
				lblShadowColor.Text = LP.Text(language, LanguageItem.Color);

				chkFlipVertical.Text = LP.Name(language, EffectType.FlipVertical);
				chkFlipHorizontal.Text = LP.Name(language, EffectType.FlipHorizontal);
				tabPageDeform.Text = LP.Text(language, LanguageItem.Deform);

				chkStretch.Text = LP.Text(language, LanguageItem.Stretch);
				lblHorizontal.Text = LP.Text(language, LanguageItem.Horizontal) + " (%)";
				lblVertical.Text = LP.Text(language, LanguageItem.Vertical) + " (%)";
				chkShear.Text = LP.Text(language, LanguageItem.Shear);
				lblVertical2.Text = LP.Text(language, LanguageItem.Vertical);
				lblHorizontal2.Text = LP.Text(language, LanguageItem.Horizontal);

				btnSymbol.Text = LP.Text(language, LanguageItem.Symbol);
				lblAngle.Text = LP.Text(language, LanguageItem.Angle);

				btnLanguage.Text = LP.Name(language, EffectType.HelpLanguage);
				btnAbout.Text = "Info";
				btnEnterKey.Text = LP.Name(language, EffectType.HelpEnterKey);

				// The direction list is rebuilt in the same order as the designer items, since
				// D3Direction is stored as an index into this list.
				cmb3DDirection.Items.Clear();
				cmb3DDirection.Items.AddRange(new object[] {
							LP.Text(language, LanguageItem.TopLeft),
							LP.Text(language, LanguageItem.TopRight),
							LP.Text(language, LanguageItem.BottomRight),
							LP.Text(language, LanguageItem.BottomLeft),
							LP.Text(language, LanguageItem.Left),
							LP.Text(language, LanguageItem.Right),
							LP.Text(language, LanguageItem.Top),
							LP.Text(language, LanguageItem.Bottom)
						});

				previewControl.Language = language;
				outlineControl.Language = language;
				textControl.Language = language;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Disposes the help window, which this form owns, before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (formHelp != null)
			{
				formHelp.Dispose();
				formHelp = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. textControl docks at the top, the button panel and text box at the
		/// bottom, the property tabs on the right, and the preview fills the rest; the
		/// SetChildIndex calls fix the docking order. Every control event is wired here to the
		/// handlers below.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextForm));
			this.txtText = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.btnEnterKey = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.btnLanguage = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.chkShear = new System.Windows.Forms.CheckBox();
			this.lblVertical2 = new System.Windows.Forms.Label();
			this.lblHorizontal2 = new System.Windows.Forms.Label();
			this.tabProperties = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.chkBackground = new System.Windows.Forms.CheckBox();
			this.chkBGGradient = new System.Windows.Forms.CheckBox();
			this.picBGGradient = new System.Windows.Forms.PictureBox();
			this.btnPick3 = new System.Windows.Forms.Button();
			this.btnColor3 = new System.Windows.Forms.Button();
			this.btnSymbol = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkBorder = new System.Windows.Forms.CheckBox();
			this.lblDashStyle = new System.Windows.Forms.Label();
			this.picBorderGradient = new System.Windows.Forms.PictureBox();
			this.btnPick4 = new System.Windows.Forms.Button();
			this.trackBar2 = new Velnefen.MyTrackbar();
			this.chkBorderGradient = new System.Windows.Forms.CheckBox();
			this.btnColor4 = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.cmbDashStyle = new System.Windows.Forms.ComboBox();
			this.chkFill = new System.Windows.Forms.CheckBox();
			this.chkRoundEdge = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblAngle = new System.Windows.Forms.Label();
			this.trackAngle = new Velnefen.MyTrackbar();
			this.btnColor1 = new System.Windows.Forms.Button();
			this.cmbOpacity = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblOpacity = new System.Windows.Forms.Label();
			this.btnPick1 = new System.Windows.Forms.Button();
			this.txtImage = new System.Windows.Forms.TextBox();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.picGradient = new System.Windows.Forms.PictureBox();
			this.cmbBrush = new System.Windows.Forms.ComboBox();
			this.chkGradient = new System.Windows.Forms.CheckBox();
			this.chkImage = new System.Windows.Forms.CheckBox();
			this.tabPageEffects = new System.Windows.Forms.TabPage();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.outlineControl = new Velnefen.Controls.OutlineControl2();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.lblDirection = new System.Windows.Forms.Label();
			this.chk3DEffect = new System.Windows.Forms.CheckBox();
			this.trackBar3DSize = new Velnefen.MyTrackbar();
			this.cmb3DDirection = new System.Windows.Forms.ComboBox();
			this.lbl3DColor = new System.Windows.Forms.Label();
			this.btnPick6 = new System.Windows.Forms.Button();
			this.btnColor6 = new System.Windows.Forms.Button();
			this.lblSize = new System.Windows.Forms.Label();
			this.tabPageShadow = new System.Windows.Forms.TabPage();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.chkDropShadow = new System.Windows.Forms.CheckBox();
			this.lblShadowColor = new System.Windows.Forms.Label();
			this.trackBarShadowX = new Velnefen.MyTrackbar();
			this.trackBarShadowY = new Velnefen.MyTrackbar();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.lblShadowOpacity = new System.Windows.Forms.Label();
			this.btnColor2 = new System.Windows.Forms.Button();
			this.lblY = new System.Windows.Forms.Label();
			this.lblX = new System.Windows.Forms.Label();
			this.cmbShadowOpacity = new System.Windows.Forms.ComboBox();
			this.tabPageDeform = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.chkBol = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.trackBar1 = new Velnefen.MyTrackbar();
			this.chkHol = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.chkFlipHorizontal = new System.Windows.Forms.CheckBox();
			this.chkFlipVertical = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.chkStretch = new System.Windows.Forms.CheckBox();
			this.trackBarStretchX = new Velnefen.MyTrackbar();
			this.trackBarStretchY = new Velnefen.MyTrackbar();
			this.lblHorizontal = new System.Windows.Forms.Label();
			this.lblVertical = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.trackBarShearX = new Velnefen.MyTrackbar();
			this.trackBarShearY = new Velnefen.MyTrackbar();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panelText = new System.Windows.Forms.Panel();
			this.previewControl = new Velnefen.Controls.PreviewControl();
			this.colorPick = new Velnefen.Controls.ColorPick();
			this.textControl = new Velnefen.Controls.TextControl();
			this.panel2.SuspendLayout();
			this.tabProperties.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBGGradient)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBorderGradient)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picGradient)).BeginInit();
			this.tabPageEffects.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.tabPageShadow.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.tabPageDeform.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panelText.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtText
			// 
			this.txtText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtText.Location = new System.Drawing.Point(0, 0);
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtText.Size = new System.Drawing.Size(584, 68);
			this.txtText.TabIndex = 75;
			this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cancelButton);
			this.panel2.Controls.Add(this.btnEnterKey);
			this.panel2.Controls.Add(this.okButton);
			this.panel2.Controls.Add(this.btnLanguage);
			this.panel2.Controls.Add(this.btnAbout);
			this.panel2.Location = new System.Drawing.Point(136, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(512, 38);
			this.panel2.TabIndex = 82;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(92, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 67;
			this.cancelButton.Text = "Cancel";
			// 
			// btnEnterKey
			// 
			this.btnEnterKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEnterKey.Location = new System.Drawing.Point(344, 8);
			this.btnEnterKey.Name = "btnEnterKey";
			this.btnEnterKey.Size = new System.Drawing.Size(160, 23);
			this.btnEnterKey.TabIndex = 71;
			this.btnEnterKey.Text = "Enter Key";
			this.btnEnterKey.Click += new System.EventHandler(this.btnEnterKey_Click);
			// 
			// okButton
			// 
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(8, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 66;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// btnLanguage
			// 
			this.btnLanguage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnLanguage.Location = new System.Drawing.Point(260, 8);
			this.btnLanguage.Name = "btnLanguage";
			this.btnLanguage.Size = new System.Drawing.Size(80, 23);
			this.btnLanguage.TabIndex = 70;
			this.btnLanguage.Text = "Language";
			this.btnLanguage.Click += new System.EventHandler(this.btnLanguage_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAbout.Location = new System.Drawing.Point(176, 8);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(80, 23);
			this.btnAbout.TabIndex = 69;
			this.btnAbout.Text = "About";
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// chkShear
			// 
			this.chkShear.AutoSize = true;
			this.chkShear.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShear.Location = new System.Drawing.Point(8, 14);
			this.chkShear.Name = "chkShear";
			this.chkShear.Size = new System.Drawing.Size(60, 18);
			this.chkShear.TabIndex = 122;
			this.chkShear.Text = "Shear";
			this.chkShear.CheckedChanged += new System.EventHandler(this.chkShear_CheckedChanged);
			// 
			// lblVertical2
			// 
			this.lblVertical2.AutoSize = true;
			this.lblVertical2.Location = new System.Drawing.Point(24, 84);
			this.lblVertical2.Name = "lblVertical2";
			this.lblVertical2.Size = new System.Drawing.Size(42, 13);
			this.lblVertical2.TabIndex = 126;
			this.lblVertical2.Text = "Vertical";
			// 
			// lblHorizontal2
			// 
			this.lblHorizontal2.AutoSize = true;
			this.lblHorizontal2.Location = new System.Drawing.Point(24, 38);
			this.lblHorizontal2.Name = "lblHorizontal2";
			this.lblHorizontal2.Size = new System.Drawing.Size(54, 13);
			this.lblHorizontal2.TabIndex = 123;
			this.lblHorizontal2.Text = "Horizontal";
			// 
			// tabProperties
			// 
			this.tabProperties.Controls.Add(this.tabPageGeneral);
			this.tabProperties.Controls.Add(this.tabPageEffects);
			this.tabProperties.Controls.Add(this.tabPageShadow);
			this.tabProperties.Controls.Add(this.tabPageDeform);
			this.tabProperties.Dock = System.Windows.Forms.DockStyle.Right;
			this.tabProperties.Location = new System.Drawing.Point(584, 28);
			this.tabProperties.Multiline = true;
			this.tabProperties.Name = "tabProperties";
			this.tabProperties.SelectedIndex = 0;
			this.tabProperties.Size = new System.Drawing.Size(248, 526);
			this.tabProperties.TabIndex = 122;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageGeneral.Controls.Add(this.groupBox3);
			this.tabPageGeneral.Controls.Add(this.btnSymbol);
			this.tabPageGeneral.Controls.Add(this.groupBox2);
			this.tabPageGeneral.Controls.Add(this.groupBox1);
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(240, 500);
			this.tabPageGeneral.TabIndex = 1;
			this.tabPageGeneral.Text = "General";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.chkBackground);
			this.groupBox3.Controls.Add(this.chkBGGradient);
			this.groupBox3.Controls.Add(this.picBGGradient);
			this.groupBox3.Controls.Add(this.btnPick3);
			this.groupBox3.Controls.Add(this.btnColor3);
			this.groupBox3.Location = new System.Drawing.Point(4, 384);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(232, 76);
			this.groupBox3.TabIndex = 130;
			this.groupBox3.TabStop = false;
			// 
			// chkBackground
			// 
			this.chkBackground.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackground.Location = new System.Drawing.Point(8, 18);
			this.chkBackground.Name = "chkBackground";
			this.chkBackground.Size = new System.Drawing.Size(160, 16);
			this.chkBackground.TabIndex = 95;
			this.chkBackground.Text = "Background";
			this.chkBackground.CheckedChanged += new System.EventHandler(this.chkTransparent_CheckedChanged);
			// 
			// chkBGGradient
			// 
			this.chkBGGradient.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBGGradient.Location = new System.Drawing.Point(8, 48);
			this.chkBGGradient.Name = "chkBGGradient";
			this.chkBGGradient.Size = new System.Drawing.Size(160, 16);
			this.chkBGGradient.TabIndex = 101;
			this.chkBGGradient.Text = "Gradient";
			this.chkBGGradient.CheckedChanged += new System.EventHandler(this.chkBGGradient_CheckedChanged);
			// 
			// picBGGradient
			// 
			this.picBGGradient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picBGGradient.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picBGGradient.Location = new System.Drawing.Point(172, 46);
			this.picBGGradient.Name = "picBGGradient";
			this.picBGGradient.Size = new System.Drawing.Size(22, 22);
			this.picBGGradient.TabIndex = 110;
			this.picBGGradient.TabStop = false;
			this.picBGGradient.Click += new System.EventHandler(this.picBGGradient_Click);
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick3.Image = ((System.Drawing.Image)(resources.GetObject("btnPick3.Image")));
			this.btnPick3.Location = new System.Drawing.Point(200, 16);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(22, 22);
			this.btnPick3.TabIndex = 81;
			this.btnPick3.UseVisualStyleBackColor = false;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// btnColor3
			// 
			this.btnColor3.BackColor = System.Drawing.Color.White;
			this.btnColor3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor3.Location = new System.Drawing.Point(172, 16);
			this.btnColor3.Name = "btnColor3";
			this.btnColor3.Size = new System.Drawing.Size(22, 22);
			this.btnColor3.TabIndex = 79;
			this.btnColor3.UseVisualStyleBackColor = false;
			this.btnColor3.BackColorChanged += new System.EventHandler(this.btnColor3_BackColorChanged);
			this.btnColor3.Click += new System.EventHandler(this.btnColor3_Click);
			// 
			// btnSymbol
			// 
			this.btnSymbol.Location = new System.Drawing.Point(4, 468);
			this.btnSymbol.Name = "btnSymbol";
			this.btnSymbol.Size = new System.Drawing.Size(96, 23);
			this.btnSymbol.TabIndex = 129;
			this.btnSymbol.Text = "Symbol";
			this.btnSymbol.Click += new System.EventHandler(this.btnSymbol_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkBorder);
			this.groupBox2.Controls.Add(this.lblDashStyle);
			this.groupBox2.Controls.Add(this.picBorderGradient);
			this.groupBox2.Controls.Add(this.btnPick4);
			this.groupBox2.Controls.Add(this.trackBar2);
			this.groupBox2.Controls.Add(this.chkBorderGradient);
			this.groupBox2.Controls.Add(this.btnColor4);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.cmbDashStyle);
			this.groupBox2.Controls.Add(this.chkFill);
			this.groupBox2.Controls.Add(this.chkRoundEdge);
			this.groupBox2.Location = new System.Drawing.Point(4, 192);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(232, 188);
			this.groupBox2.TabIndex = 130;
			this.groupBox2.TabStop = false;
			// 
			// chkBorder
			// 
			this.chkBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBorder.Location = new System.Drawing.Point(8, 20);
			this.chkBorder.Name = "chkBorder";
			this.chkBorder.Size = new System.Drawing.Size(100, 16);
			this.chkBorder.TabIndex = 123;
			this.chkBorder.Text = "Outline";
			this.chkBorder.CheckedChanged += new System.EventHandler(this.chkBorder_CheckedChanged);
			// 
			// lblDashStyle
			// 
			this.lblDashStyle.AutoSize = true;
			this.lblDashStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lblDashStyle.Location = new System.Drawing.Point(8, 136);
			this.lblDashStyle.Name = "lblDashStyle";
			this.lblDashStyle.Size = new System.Drawing.Size(53, 13);
			this.lblDashStyle.TabIndex = 129;
			this.lblDashStyle.Text = "Line Style";
			// 
			// picBorderGradient
			// 
			this.picBorderGradient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picBorderGradient.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picBorderGradient.Location = new System.Drawing.Point(112, 46);
			this.picBorderGradient.Name = "picBorderGradient";
			this.picBorderGradient.Size = new System.Drawing.Size(22, 22);
			this.picBorderGradient.TabIndex = 132;
			this.picBorderGradient.TabStop = false;
			this.picBorderGradient.Click += new System.EventHandler(this.picBorderGradient_Click);
			// 
			// btnPick4
			// 
			this.btnPick4.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick4.Image = ((System.Drawing.Image)(resources.GetObject("btnPick4.Image")));
			this.btnPick4.Location = new System.Drawing.Point(140, 16);
			this.btnPick4.Name = "btnPick4";
			this.btnPick4.Size = new System.Drawing.Size(22, 22);
			this.btnPick4.TabIndex = 125;
			this.btnPick4.UseVisualStyleBackColor = false;
			this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
			// 
			// trackBar2
			// 
			this.trackBar2.Location = new System.Drawing.Point(80, 100);
			this.trackBar2.Minimum = 1;
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(144, 24);
			this.trackBar2.TabIndex = 126;
			this.trackBar2.Value = 2;
			this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
			// 
			// chkBorderGradient
			// 
			this.chkBorderGradient.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBorderGradient.Location = new System.Drawing.Point(8, 50);
			this.chkBorderGradient.Name = "chkBorderGradient";
			this.chkBorderGradient.Size = new System.Drawing.Size(100, 16);
			this.chkBorderGradient.TabIndex = 131;
			this.chkBorderGradient.Text = "Gradient";
			this.chkBorderGradient.CheckedChanged += new System.EventHandler(this.chkBorderGradient_CheckedChanged);
			// 
			// btnColor4
			// 
			this.btnColor4.BackColor = System.Drawing.Color.Black;
			this.btnColor4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor4.Location = new System.Drawing.Point(112, 16);
			this.btnColor4.Name = "btnColor4";
			this.btnColor4.Size = new System.Drawing.Size(22, 22);
			this.btnColor4.TabIndex = 124;
			this.btnColor4.UseVisualStyleBackColor = false;
			this.btnColor4.BackColorChanged += new System.EventHandler(this.btnColor4_BackColorChanged);
			this.btnColor4.Click += new System.EventHandler(this.btnColor4_Click);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(8, 106);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(35, 13);
			this.label11.TabIndex = 127;
			this.label11.Text = "Width";
			// 
			// cmbDashStyle
			// 
			this.cmbDashStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbDashStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDashStyle.Items.AddRange(new object[] {
			"0",
			"1",
			"2",
			"3",
			"4"});
			this.cmbDashStyle.Location = new System.Drawing.Point(80, 132);
			this.cmbDashStyle.Name = "cmbDashStyle";
			this.cmbDashStyle.Size = new System.Drawing.Size(60, 21);
			this.cmbDashStyle.TabIndex = 128;
			this.cmbDashStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbDashStyle_DrawItem);
			this.cmbDashStyle.SelectedIndexChanged += new System.EventHandler(this.cmbDashStyle_SelectedIndexChanged);
			// 
			// chkFill
			// 
			this.chkFill.AutoSize = true;
			this.chkFill.Location = new System.Drawing.Point(8, 78);
			this.chkFill.Name = "chkFill";
			this.chkFill.Size = new System.Drawing.Size(38, 17);
			this.chkFill.TabIndex = 122;
			this.chkFill.Text = "Fill";
			this.chkFill.Click += new System.EventHandler(this.chkFill_CheckedChanged);
			// 
			// chkRoundEdge
			// 
			this.chkRoundEdge.AutoSize = true;
			this.chkRoundEdge.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRoundEdge.Location = new System.Drawing.Point(8, 162);
			this.chkRoundEdge.Name = "chkRoundEdge";
			this.chkRoundEdge.Size = new System.Drawing.Size(96, 18);
			this.chkRoundEdge.TabIndex = 130;
			this.chkRoundEdge.Text = "Round edges";
			this.chkRoundEdge.CheckedChanged += new System.EventHandler(this.chkRoundEdge_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblAngle);
			this.groupBox1.Controls.Add(this.trackAngle);
			this.groupBox1.Controls.Add(this.btnColor1);
			this.groupBox1.Controls.Add(this.cmbOpacity);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.lblOpacity);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.txtImage);
			this.groupBox1.Controls.Add(this.btnBackColor);
			this.groupBox1.Controls.Add(this.btnOpen);
			this.groupBox1.Controls.Add(this.picGradient);
			this.groupBox1.Controls.Add(this.cmbBrush);
			this.groupBox1.Controls.Add(this.chkGradient);
			this.groupBox1.Controls.Add(this.chkImage);
			this.groupBox1.Location = new System.Drawing.Point(4, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(232, 184);
			this.groupBox1.TabIndex = 126;
			this.groupBox1.TabStop = false;
			// 
			// lblAngle
			// 
			this.lblAngle.AutoSize = true;
			this.lblAngle.Location = new System.Drawing.Point(8, 156);
			this.lblAngle.Name = "lblAngle";
			this.lblAngle.Size = new System.Drawing.Size(34, 13);
			this.lblAngle.TabIndex = 128;
			this.lblAngle.Text = "Angle";
			// 
			// trackAngle
			// 
			this.trackAngle.Location = new System.Drawing.Point(80, 152);
			this.trackAngle.Minimum = 1;
			this.trackAngle.Name = "trackAngle";
			this.trackAngle.Size = new System.Drawing.Size(144, 24);
			this.trackAngle.TabIndex = 127;
			this.trackAngle.ValueChanged += new System.EventHandler(this.trackAngle_ValueChanged);
			// 
			// btnColor1
			// 
			this.btnColor1.BackColor = System.Drawing.Color.Black;
			this.btnColor1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor1.Location = new System.Drawing.Point(92, 16);
			this.btnColor1.Name = "btnColor1";
			this.btnColor1.Size = new System.Drawing.Size(22, 22);
			this.btnColor1.TabIndex = 67;
			this.btnColor1.UseVisualStyleBackColor = false;
			this.btnColor1.BackColorChanged += new System.EventHandler(this.btnColor1_BackColorChanged);
			this.btnColor1.Click += new System.EventHandler(this.btnColor1_Click);
			// 
			// cmbOpacity
			// 
			this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpacity.Location = new System.Drawing.Point(104, 120);
			this.cmbOpacity.Name = "cmbOpacity";
			this.cmbOpacity.Size = new System.Drawing.Size(60, 21);
			this.cmbOpacity.TabIndex = 84;
			this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 13);
			this.label2.TabIndex = 97;
			this.label2.Text = "Text Color";
			// 
			// lblOpacity
			// 
			this.lblOpacity.AutoSize = true;
			this.lblOpacity.Location = new System.Drawing.Point(8, 124);
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Size = new System.Drawing.Size(43, 13);
			this.lblOpacity.TabIndex = 83;
			this.lblOpacity.Text = "Opacity";
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
			this.btnPick1.Location = new System.Drawing.Point(136, 28);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(22, 22);
			this.btnPick1.TabIndex = 76;
			this.btnPick1.UseVisualStyleBackColor = false;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// txtImage
			// 
			this.txtImage.Location = new System.Drawing.Point(132, 88);
			this.txtImage.Name = "txtImage";
			this.txtImage.ReadOnly = true;
			this.txtImage.Size = new System.Drawing.Size(92, 20);
			this.txtImage.TabIndex = 115;
			// 
			// btnBackColor
			// 
			this.btnBackColor.BackColor = System.Drawing.Color.White;
			this.btnBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBackColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnBackColor.Location = new System.Drawing.Point(104, 26);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(22, 22);
			this.btnBackColor.TabIndex = 117;
			this.btnBackColor.UseVisualStyleBackColor = false;
			this.btnBackColor.BackColorChanged += new System.EventHandler(this.btnBackColor_BackColorChanged);
			this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.Location = new System.Drawing.Point(104, 88);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(22, 22);
			this.btnOpen.TabIndex = 105;
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// picGradient
			// 
			this.picGradient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picGradient.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picGradient.Location = new System.Drawing.Point(104, 56);
			this.picGradient.Name = "picGradient";
			this.picGradient.Size = new System.Drawing.Size(22, 22);
			this.picGradient.TabIndex = 104;
			this.picGradient.TabStop = false;
			this.picGradient.Click += new System.EventHandler(this.picGradient_Click);
			// 
			// cmbBrush
			// 
			this.cmbBrush.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbBrush.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBrush.DropDownWidth = 60;
			this.cmbBrush.Location = new System.Drawing.Point(164, 28);
			this.cmbBrush.Name = "cmbBrush";
			this.cmbBrush.Size = new System.Drawing.Size(60, 21);
			this.cmbBrush.TabIndex = 116;
			this.cmbBrush.TabStop = false;
			this.cmbBrush.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbBrush_DrawItem);
			this.cmbBrush.SelectedIndexChanged += new System.EventHandler(this.cmbBrush_SelectedIndexChanged);
			// 
			// chkGradient
			// 
			this.chkGradient.AutoSize = true;
			this.chkGradient.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkGradient.Location = new System.Drawing.Point(8, 60);
			this.chkGradient.Name = "chkGradient";
			this.chkGradient.Size = new System.Drawing.Size(72, 18);
			this.chkGradient.TabIndex = 111;
			this.chkGradient.Text = "Gradient";
			this.chkGradient.CheckedChanged += new System.EventHandler(this.chkGradient_CheckedChanged);
			// 
			// chkImage
			// 
			this.chkImage.AutoSize = true;
			this.chkImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkImage.Location = new System.Drawing.Point(8, 92);
			this.chkImage.Name = "chkImage";
			this.chkImage.Size = new System.Drawing.Size(68, 18);
			this.chkImage.TabIndex = 112;
			this.chkImage.Text = "Texture";
			this.chkImage.CheckedChanged += new System.EventHandler(this.chkImage_CheckedChanged);
			// 
			// tabPageEffects
			// 
			this.tabPageEffects.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageEffects.Controls.Add(this.groupBox9);
			this.tabPageEffects.Controls.Add(this.groupBox8);
			this.tabPageEffects.Location = new System.Drawing.Point(4, 22);
			this.tabPageEffects.Name = "tabPageEffects";
			this.tabPageEffects.Size = new System.Drawing.Size(240, 504);
			this.tabPageEffects.TabIndex = 6;
			this.tabPageEffects.Text = "Effects";
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this.outlineControl);
			this.groupBox9.Location = new System.Drawing.Point(4, 180);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(232, 300);
			this.groupBox9.TabIndex = 127;
			this.groupBox9.TabStop = false;
			// 
			// outlineControl
			// 
			this.outlineControl.BackColor = System.Drawing.SystemColors.Control;
			this.outlineControl.Location = new System.Drawing.Point(4, 20);
			this.outlineControl.Name = "outlineControl";
			this.outlineControl.Size = new System.Drawing.Size(224, 284);
			this.outlineControl.TabIndex = 111;
			this.outlineControl.TextFilter = null;
			this.outlineControl.RefreshPreview += new System.EventHandler(this.outlineControl_RefreshPreview);
			this.outlineControl.RefreshForm += new System.EventHandler(this.outlineControl_RefreshForm);
			this.outlineControl.UpdateTextColor += new System.EventHandler(this.outlineControl_UpdateTextColor);
			this.outlineControl.Disable3D += new System.EventHandler(this.outlineControl_Disable3D);
			this.outlineControl.btnPick_Click += new System.EventHandler(this.outlineControl_btnPick_Click);
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.lblDirection);
			this.groupBox8.Controls.Add(this.chk3DEffect);
			this.groupBox8.Controls.Add(this.trackBar3DSize);
			this.groupBox8.Controls.Add(this.cmb3DDirection);
			this.groupBox8.Controls.Add(this.lbl3DColor);
			this.groupBox8.Controls.Add(this.btnPick6);
			this.groupBox8.Controls.Add(this.btnColor6);
			this.groupBox8.Controls.Add(this.lblSize);
			this.groupBox8.Location = new System.Drawing.Point(4, 4);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(232, 172);
			this.groupBox8.TabIndex = 126;
			this.groupBox8.TabStop = false;
			// 
			// lblDirection
			// 
			this.lblDirection.AutoSize = true;
			this.lblDirection.Location = new System.Drawing.Point(8, 122);
			this.lblDirection.Name = "lblDirection";
			this.lblDirection.Size = new System.Drawing.Size(49, 13);
			this.lblDirection.TabIndex = 123;
			this.lblDirection.Text = "Direction";
			// 
			// chk3DEffect
			// 
			this.chk3DEffect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chk3DEffect.Location = new System.Drawing.Point(8, 16);
			this.chk3DEffect.Name = "chk3DEffect";
			this.chk3DEffect.Size = new System.Drawing.Size(80, 16);
			this.chk3DEffect.TabIndex = 116;
			this.chk3DEffect.Text = "3D Effect";
			this.chk3DEffect.CheckedChanged += new System.EventHandler(this.chk3DEffect_CheckedChanged);
			// 
			// trackBar3DSize
			// 
			this.trackBar3DSize.Location = new System.Drawing.Point(8, 90);
			this.trackBar3DSize.Name = "trackBar3DSize";
			this.trackBar3DSize.Size = new System.Drawing.Size(216, 24);
			this.trackBar3DSize.TabIndex = 120;
			this.trackBar3DSize.SliderMouseUp += new System.EventHandler(this.trackBar3DSize_SliderMouseUp);
			// 
			// cmb3DDirection
			// 
			this.cmb3DDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmb3DDirection.Items.AddRange(new object[] {
			"Top Left",
			"Top Right",
			"Bottom Right",
			"Bottom Left",
			"Left",
			"Right",
			"Top",
			"Bottom"});
			this.cmb3DDirection.Location = new System.Drawing.Point(8, 142);
			this.cmb3DDirection.Name = "cmb3DDirection";
			this.cmb3DDirection.Size = new System.Drawing.Size(216, 21);
			this.cmb3DDirection.TabIndex = 122;
			this.cmb3DDirection.SelectedIndexChanged += new System.EventHandler(this.cmb3DDirection_SelectedIndexChanged);
			// 
			// lbl3DColor
			// 
			this.lbl3DColor.AutoSize = true;
			this.lbl3DColor.Location = new System.Drawing.Point(8, 44);
			this.lbl3DColor.Name = "lbl3DColor";
			this.lbl3DColor.Size = new System.Drawing.Size(31, 13);
			this.lbl3DColor.TabIndex = 119;
			this.lbl3DColor.Text = "Color";
			// 
			// btnPick6
			// 
			this.btnPick6.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick6.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick6.Image = ((System.Drawing.Image)(resources.GetObject("btnPick6.Image")));
			this.btnPick6.Location = new System.Drawing.Point(84, 40);
			this.btnPick6.Name = "btnPick6";
			this.btnPick6.Size = new System.Drawing.Size(22, 22);
			this.btnPick6.TabIndex = 118;
			this.btnPick6.UseVisualStyleBackColor = false;
			this.btnPick6.Click += new System.EventHandler(this.btnPick6_Click);
			// 
			// btnColor6
			// 
			this.btnColor6.BackColor = System.Drawing.Color.Black;
			this.btnColor6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor6.Location = new System.Drawing.Point(56, 40);
			this.btnColor6.Name = "btnColor6";
			this.btnColor6.Size = new System.Drawing.Size(22, 22);
			this.btnColor6.TabIndex = 117;
			this.btnColor6.UseVisualStyleBackColor = false;
			this.btnColor6.BackColorChanged += new System.EventHandler(this.btnColor6_BackColorChanged);
			this.btnColor6.Click += new System.EventHandler(this.btnColor6_Click);
			// 
			// lblSize
			// 
			this.lblSize.AutoSize = true;
			this.lblSize.Location = new System.Drawing.Point(8, 72);
			this.lblSize.Name = "lblSize";
			this.lblSize.Size = new System.Drawing.Size(27, 13);
			this.lblSize.TabIndex = 121;
			this.lblSize.Text = "Size";
			// 
			// tabPageShadow
			// 
			this.tabPageShadow.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageShadow.Controls.Add(this.groupBox10);
			this.tabPageShadow.Location = new System.Drawing.Point(4, 22);
			this.tabPageShadow.Name = "tabPageShadow";
			this.tabPageShadow.Size = new System.Drawing.Size(240, 504);
			this.tabPageShadow.TabIndex = 2;
			this.tabPageShadow.Text = "Shadow";
			this.tabPageShadow.Visible = false;
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this.chkDropShadow);
			this.groupBox10.Controls.Add(this.lblShadowColor);
			this.groupBox10.Controls.Add(this.trackBarShadowX);
			this.groupBox10.Controls.Add(this.trackBarShadowY);
			this.groupBox10.Controls.Add(this.btnPick2);
			this.groupBox10.Controls.Add(this.lblShadowOpacity);
			this.groupBox10.Controls.Add(this.btnColor2);
			this.groupBox10.Controls.Add(this.lblY);
			this.groupBox10.Controls.Add(this.lblX);
			this.groupBox10.Controls.Add(this.cmbShadowOpacity);
			this.groupBox10.Location = new System.Drawing.Point(4, 4);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(232, 172);
			this.groupBox10.TabIndex = 127;
			this.groupBox10.TabStop = false;
			// 
			// chkDropShadow
			// 
			this.chkDropShadow.AutoSize = true;
			this.chkDropShadow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDropShadow.Location = new System.Drawing.Point(8, 16);
			this.chkDropShadow.Name = "chkDropShadow";
			this.chkDropShadow.Size = new System.Drawing.Size(71, 18);
			this.chkDropShadow.TabIndex = 82;
			this.chkDropShadow.Text = "Shadow";
			this.chkDropShadow.CheckedChanged += new System.EventHandler(this.chkDropShadow_CheckedChanged);
			// 
			// lblShadowColor
			// 
			this.lblShadowColor.AutoSize = true;
			this.lblShadowColor.Location = new System.Drawing.Point(8, 48);
			this.lblShadowColor.Name = "lblShadowColor";
			this.lblShadowColor.Size = new System.Drawing.Size(31, 13);
			this.lblShadowColor.TabIndex = 117;
			this.lblShadowColor.Text = "Color";
			// 
			// trackBarShadowX
			// 
			this.trackBarShadowX.Location = new System.Drawing.Point(28, 108);
			this.trackBarShadowX.Minimum = 1;
			this.trackBarShadowX.Name = "trackBarShadowX";
			this.trackBarShadowX.Size = new System.Drawing.Size(196, 24);
			this.trackBarShadowX.TabIndex = 112;
			this.trackBarShadowX.Value = 1;
			this.trackBarShadowX.ValueChanged += new System.EventHandler(this.trackBar3_ValueChanged);
			// 
			// trackBarShadowY
			// 
			this.trackBarShadowY.Location = new System.Drawing.Point(28, 140);
			this.trackBarShadowY.Minimum = 1;
			this.trackBarShadowY.Name = "trackBarShadowY";
			this.trackBarShadowY.Size = new System.Drawing.Size(196, 24);
			this.trackBarShadowY.TabIndex = 113;
			this.trackBarShadowY.Value = 1;
			this.trackBarShadowY.ValueChanged += new System.EventHandler(this.trackBar4_ValueChanged);
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(112, 44);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 88;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// lblShadowOpacity
			// 
			this.lblShadowOpacity.AutoSize = true;
			this.lblShadowOpacity.Location = new System.Drawing.Point(8, 80);
			this.lblShadowOpacity.Name = "lblShadowOpacity";
			this.lblShadowOpacity.Size = new System.Drawing.Size(43, 13);
			this.lblShadowOpacity.TabIndex = 115;
			this.lblShadowOpacity.Text = "Opacity";
			// 
			// btnColor2
			// 
			this.btnColor2.BackColor = System.Drawing.Color.Silver;
			this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor2.Location = new System.Drawing.Point(84, 44);
			this.btnColor2.Name = "btnColor2";
			this.btnColor2.Size = new System.Drawing.Size(22, 22);
			this.btnColor2.TabIndex = 87;
			this.btnColor2.UseVisualStyleBackColor = false;
			this.btnColor2.BackColorChanged += new System.EventHandler(this.btnColor2_BackColorChanged);
			this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
			// 
			// lblY
			// 
			this.lblY.AutoSize = true;
			this.lblY.Location = new System.Drawing.Point(8, 144);
			this.lblY.Name = "lblY";
			this.lblY.Size = new System.Drawing.Size(14, 13);
			this.lblY.TabIndex = 114;
			this.lblY.Text = "Y";
			// 
			// lblX
			// 
			this.lblX.AutoSize = true;
			this.lblX.Location = new System.Drawing.Point(8, 112);
			this.lblX.Name = "lblX";
			this.lblX.Size = new System.Drawing.Size(14, 13);
			this.lblX.TabIndex = 111;
			this.lblX.Text = "X";
			// 
			// cmbShadowOpacity
			// 
			this.cmbShadowOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbShadowOpacity.Location = new System.Drawing.Point(84, 76);
			this.cmbShadowOpacity.Name = "cmbShadowOpacity";
			this.cmbShadowOpacity.Size = new System.Drawing.Size(60, 21);
			this.cmbShadowOpacity.TabIndex = 116;
			this.cmbShadowOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbShadowOpacity_SelectedIndexChanged);
			// 
			// tabPageDeform
			// 
			this.tabPageDeform.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageDeform.Controls.Add(this.groupBox7);
			this.tabPageDeform.Controls.Add(this.groupBox4);
			this.tabPageDeform.Controls.Add(this.groupBox5);
			this.tabPageDeform.Controls.Add(this.groupBox6);
			this.tabPageDeform.Location = new System.Drawing.Point(4, 22);
			this.tabPageDeform.Name = "tabPageDeform";
			this.tabPageDeform.Size = new System.Drawing.Size(240, 504);
			this.tabPageDeform.TabIndex = 5;
			this.tabPageDeform.Text = "Deform";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.chkBol);
			this.groupBox7.Controls.Add(this.label1);
			this.groupBox7.Controls.Add(this.trackBar1);
			this.groupBox7.Controls.Add(this.chkHol);
			this.groupBox7.Location = new System.Drawing.Point(4, 360);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(232, 124);
			this.groupBox7.TabIndex = 131;
			this.groupBox7.TabStop = false;
			// 
			// chkBol
			// 
			this.chkBol.AutoSize = true;
			this.chkBol.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBol.Location = new System.Drawing.Point(8, 16);
			this.chkBol.Name = "chkBol";
			this.chkBol.Size = new System.Drawing.Size(96, 18);
			this.chkBol.TabIndex = 105;
			this.chkBol.Text = "Bend Outside";
			this.chkBol.CheckedChanged += new System.EventHandler(this.chkBol_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(24, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 13);
			this.label1.TabIndex = 90;
			this.label1.Text = "Start Angle";
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(24, 92);
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(200, 24);
			this.trackBar1.TabIndex = 89;
			this.trackBar1.Value = 2;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			// 
			// chkHol
			// 
			this.chkHol.AutoSize = true;
			this.chkHol.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHol.Location = new System.Drawing.Point(8, 44);
			this.chkHol.Name = "chkHol";
			this.chkHol.Size = new System.Drawing.Size(88, 18);
			this.chkHol.TabIndex = 106;
			this.chkHol.Text = "Bend Inside";
			this.chkHol.CheckedChanged += new System.EventHandler(this.chkHol_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.chkFlipHorizontal);
			this.groupBox4.Controls.Add(this.chkFlipVertical);
			this.groupBox4.Location = new System.Drawing.Point(4, 4);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(232, 72);
			this.groupBox4.TabIndex = 130;
			this.groupBox4.TabStop = false;
			// 
			// chkFlipHorizontal
			// 
			this.chkFlipHorizontal.AutoSize = true;
			this.chkFlipHorizontal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFlipHorizontal.Location = new System.Drawing.Point(8, 16);
			this.chkFlipHorizontal.Name = "chkFlipHorizontal";
			this.chkFlipHorizontal.Size = new System.Drawing.Size(96, 18);
			this.chkFlipHorizontal.TabIndex = 102;
			this.chkFlipHorizontal.Text = "Flip horizontal";
			this.chkFlipHorizontal.CheckedChanged += new System.EventHandler(this.chkFlipHorizontal_CheckedChanged);
			// 
			// chkFlipVertical
			// 
			this.chkFlipVertical.AutoSize = true;
			this.chkFlipVertical.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFlipVertical.Location = new System.Drawing.Point(8, 44);
			this.chkFlipVertical.Name = "chkFlipVertical";
			this.chkFlipVertical.Size = new System.Drawing.Size(85, 18);
			this.chkFlipVertical.TabIndex = 103;
			this.chkFlipVertical.Text = "Flip vertical";
			this.chkFlipVertical.CheckedChanged += new System.EventHandler(this.chkFlipVertical_CheckedChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.chkStretch);
			this.groupBox5.Controls.Add(this.trackBarStretchX);
			this.groupBox5.Controls.Add(this.trackBarStretchY);
			this.groupBox5.Controls.Add(this.lblHorizontal);
			this.groupBox5.Controls.Add(this.lblVertical);
			this.groupBox5.Location = new System.Drawing.Point(4, 80);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(232, 140);
			this.groupBox5.TabIndex = 131;
			this.groupBox5.TabStop = false;
			// 
			// chkStretch
			// 
			this.chkStretch.AutoSize = true;
			this.chkStretch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStretch.Location = new System.Drawing.Point(8, 14);
			this.chkStretch.Name = "chkStretch";
			this.chkStretch.Size = new System.Drawing.Size(66, 18);
			this.chkStretch.TabIndex = 115;
			this.chkStretch.Text = "Stretch";
			this.chkStretch.CheckedChanged += new System.EventHandler(this.chkStretch_CheckedChanged);
			// 
			// trackBarStretchX
			// 
			this.trackBarStretchX.Location = new System.Drawing.Point(24, 60);
			this.trackBarStretchX.Minimum = 1;
			this.trackBarStretchX.Multiplier = 10;
			this.trackBarStretchX.Name = "trackBarStretchX";
			this.trackBarStretchX.Size = new System.Drawing.Size(200, 24);
			this.trackBarStretchX.TabIndex = 125;
			this.trackBarStretchX.Value = 4;
			this.trackBarStretchX.ValueChanged += new System.EventHandler(this.trackBarStretchX_ValueChanged);
			// 
			// trackBarStretchY
			// 
			this.trackBarStretchY.Location = new System.Drawing.Point(24, 108);
			this.trackBarStretchY.Minimum = 1;
			this.trackBarStretchY.Multiplier = 10;
			this.trackBarStretchY.Name = "trackBarStretchY";
			this.trackBarStretchY.Size = new System.Drawing.Size(200, 24);
			this.trackBarStretchY.TabIndex = 126;
			this.trackBarStretchY.Value = 4;
			this.trackBarStretchY.ValueChanged += new System.EventHandler(this.trackBarStretchY_ValueChanged);
			// 
			// lblHorizontal
			// 
			this.lblHorizontal.AutoSize = true;
			this.lblHorizontal.Location = new System.Drawing.Point(24, 42);
			this.lblHorizontal.Name = "lblHorizontal";
			this.lblHorizontal.Size = new System.Drawing.Size(71, 13);
			this.lblHorizontal.TabIndex = 116;
			this.lblHorizontal.Text = "Horizontal (%)";
			// 
			// lblVertical
			// 
			this.lblVertical.AutoSize = true;
			this.lblVertical.Location = new System.Drawing.Point(24, 90);
			this.lblVertical.Name = "lblVertical";
			this.lblVertical.Size = new System.Drawing.Size(59, 13);
			this.lblVertical.TabIndex = 119;
			this.lblVertical.Text = "Vertical (%)";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.trackBarShearX);
			this.groupBox6.Controls.Add(this.trackBarShearY);
			this.groupBox6.Controls.Add(this.lblHorizontal2);
			this.groupBox6.Controls.Add(this.chkShear);
			this.groupBox6.Controls.Add(this.lblVertical2);
			this.groupBox6.Location = new System.Drawing.Point(4, 224);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(232, 132);
			this.groupBox6.TabIndex = 132;
			this.groupBox6.TabStop = false;
			// 
			// trackBarShearX
			// 
			this.trackBarShearX.Location = new System.Drawing.Point(24, 56);
			this.trackBarShearX.Minimum = 1;
			this.trackBarShearX.Name = "trackBarShearX";
			this.trackBarShearX.Size = new System.Drawing.Size(200, 24);
			this.trackBarShearX.TabIndex = 124;
			this.trackBarShearX.Value = 4;
			this.trackBarShearX.ValueChanged += new System.EventHandler(this.trackBarShearX_ValueChanged);
			// 
			// trackBarShearY
			// 
			this.trackBarShearY.Location = new System.Drawing.Point(24, 102);
			this.trackBarShearY.Minimum = 1;
			this.trackBarShearY.Name = "trackBarShearY";
			this.trackBarShearY.Size = new System.Drawing.Size(200, 24);
			this.trackBarShearY.TabIndex = 129;
			this.trackBarShearY.Value = 4;
			this.trackBarShearY.ValueChanged += new System.EventHandler(this.trackBarShearY_ValueChanged);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.panel2);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 554);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(832, 38);
			this.panelButtons.TabIndex = 142;
			// 
			// panelText
			// 
			this.panelText.Controls.Add(this.txtText);
			this.panelText.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelText.Location = new System.Drawing.Point(0, 486);
			this.panelText.Name = "panelText";
			this.panelText.Size = new System.Drawing.Size(584, 68);
			this.panelText.TabIndex = 143;
			// 
			// previewControl
			// 
			this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewControl.EventsOnly = false;
			this.previewControl.Filter = null;
			this.previewControl.Location = new System.Drawing.Point(0, 28);
			this.previewControl.Name = "previewControl";
			this.previewControl.Rect = ((System.Drawing.RectangleF)(resources.GetObject("previewControl.Rect")));
			this.previewControl.Size = new System.Drawing.Size(584, 458);
			this.previewControl.TabIndex = 140;
			this.previewControl.Watermark = false;
			this.previewControl.RefreshControls += new System.EventHandler(this.previewControl_RefreshControls);
			this.previewControl.DefaultValues += new System.EventHandler(this.previewControl_DefaultValues);
			this.previewControl.RandomValues += new System.EventHandler(this.previewControl_RandomValues);
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(156, 208);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 128;
			this.colorPick.Visible = false;
			// 
			// textControl
			// 
			this.textControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.textControl.Location = new System.Drawing.Point(0, 0);
			this.textControl.Name = "textControl";
			this.textControl.Size = new System.Drawing.Size(832, 28);
			this.textControl.TabIndex = 126;
			// 
			// TextForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(832, 592);
			this.Controls.Add(this.previewControl);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.panelText);
			this.Controls.Add(this.tabProperties);
			this.Controls.Add(this.textControl);
			this.Controls.Add(this.panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = new System.Drawing.Point(0, 0);
			this.MaximizeBox = true;
			this.MinimizeBox = true;
			this.Name = "TextForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Text";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.TextForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextForm_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TextForm_MouseMove);
			this.Resize += new System.EventHandler(this.TextForm_Resize);
			this.Controls.SetChildIndex(this.panelButtons, 0);
			this.Controls.SetChildIndex(this.textControl, 0);
			this.Controls.SetChildIndex(this.tabProperties, 0);
			this.Controls.SetChildIndex(this.panelText, 0);
			this.Controls.SetChildIndex(this.colorPick, 0);
			this.Controls.SetChildIndex(this.previewControl, 0);
			this.panel2.ResumeLayout(false);
			this.tabProperties.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBGGradient)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBorderGradient)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picGradient)).EndInit();
			this.tabPageEffects.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.tabPageShadow.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox10.PerformLayout();
			this.tabPageDeform.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panelText.ResumeLayout(false);
			this.panelText.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces any open help window with a new one for the current language. The topic depends
		/// on whether the tool is in dingbat mode.
		/// </summary>
		private void helpButton_Click(object sender, EventArgs e)
		{
			if (formHelp != null)
			{
				formHelp.Dispose();
				formHelp = null;
			}
			formHelp = new FormHelp(language);
			formHelp.Effect = textTool.Dingbats ? EffectType.Dingbats : EffectType.Text;
			formHelp.Show();
		}

		private void TextForm_Resize(object sender, EventArgs e)
		{
			this.ResizeForm();
		}

		/// <summary>
		/// Centres the button strip within the bottom panel; for example, an 832-pixel panel and a
		/// 512-pixel strip give a left of (832 - 512) / 2 = 160. Nothing is moved while the window
		/// is minimized.
		/// </summary>
		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized) return;

			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width) / 2;
		}

		/// <summary>
		/// Not guarded by updating, so programmatic assignments to txtText also copy into the tool
		/// and redraw.
		/// </summary>
		private void txtText_TextChanged(object sender, EventArgs e)
		{
			textTool.Text = txtText.Text;
			this.RefreshFilter();
		}

		/// <summary>
		/// Ends eyedropper mode. It reads the screen pixel under the click, sends that color to the
		/// button of the active flag, then clears all flags, releases capture and hides the swatch.
		/// Clicks with no flag set are ignored.
		/// </summary>
		private void TextForm_MouseDown(object sender, MouseEventArgs e)
		{
			if (!(pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5 || pickColor6)) return;

			try
			{
				IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
				Point ptp = PointToScreen(new Point(e.X, e.Y));
				// The mouse point is converted to screen coordinates, since the display context
				// reads screen pixels. GetPixel returns a COLORREF with red in the low byte, green
				// in the next and blue in the third, which the masks below unpack.
				int pixel = GetPixel(dc, ptp.X, ptp.Y);
				DeleteDC(dc);

				// For 0x00336699 this gives red 0x99, green 0x66 and blue 0x33, with full alpha.
				Color color = Color.FromArgb(pixel & 255, (pixel & 65280) >> 8, (pixel & 16711680) >> 16);

				if (pickColor1)
				{
					// Only the text color target distinguishes mouse buttons: a left click sets
					// the foreground, and any other button sets the hatch background color.
					if (e.Button == MouseButtons.Left)
						btnColor1.BackColor = color;
					else
						btnBackColor.BackColor = color;
				}
				else if (pickColor2)
				{
					btnColor2.BackColor = color;
				}
				else if (pickColor3)
				{
					btnColor3.BackColor = color;
				}
				else if (pickColor4)
				{
					btnColor4.BackColor = color;
				}
				else if (pickColor5)
				{
					outlineControl.btnColor5.BackColor = color;
				}
				else if (pickColor6)
				{
					btnColor6.BackColor = color;
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			// This runs even after an error, so a failed read still ends eyedropper mode.
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = pickColor5 = pickColor6 = false;
			Capture = false;
			Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		/// <summary>
		/// While an eyedropper flag is set, shows the pixel under the cursor in the floating swatch
		/// beside it.
		/// </summary>
		private void TextForm_MouseMove(object sender, MouseEventArgs e)
		{
			if (!(pickColor1 || pickColor2 || pickColor3 || pickColor4 || pickColor5 || pickColor6)) return;

			try
			{
				IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
				Point ptp = PointToScreen(new Point(e.X, e.Y));
				int pixel = GetPixel(dc, ptp.X, ptp.Y);
				DeleteDC(dc);
				// The swatch sits 16 pixels right of and below the cursor unless it would cross
				// the client edge; then it flips to the left (width plus 16) or above (height plus
				// 20). With an 800-wide client and a 184-wide swatch, a cursor at x 700 gives 716
				// > 616, so x becomes 700 - 184 - 16 = 500.
				colorPick.Location = new Point(e.X + 16 > ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16, e.Y + 16 > ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				colorPick.color = pixel;
				colorPick.Visible = true;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_RefreshForm(object sender, EventArgs e)
		{
			Refresh();
		}

		private void preview_RandomValues(object sender, EventArgs e)
		{
			RandomValues(false);
		}

		/// <summary>
		/// Gives the tool a random style and mirrors each choice into its control in the same
		/// chained assignment, so the tool and the controls stay equal. updating is set, so the
		/// guarded handlers return early. Most ranges scale with TextSize. randomText only clears
		/// the dingbat flag.
		/// </summary>
		public void RandomValues(bool randomText)
		{
			Cursor = Cursors.WaitCursor;

			this.updating = true;

			try
			{
				// Text properties
				var tempImage = new Bitmap(1, 1);
				// The seed is the hash code of a throwaway bitmap created on each call.
				Random r = new Random(tempImage.GetHashCode());
				Util.DisposeImage(ref tempImage);

				textControl.RandomValues();

				// r.Next(n) == 0 has a chance of 1 in n, so bold and italic each come up about a
				// quarter of the time.
				textTool.Bold = r.Next(4) == 0;
				textTool.Italic = r.Next(4) == 0;
				btnColor1.BackColor = textTool.ForeColor = ColorSpace.PMS.GetColor(r);
				btnBackColor.BackColor = textTool.BackColor = ColorSpace.PMS.GetColor(r);
				textTool.Background = chkBackground.Checked = r.Next(4) == 0;
				btnColor3.BackColor = textTool.BackgroundColor = ColorSpace.PMS.GetColor(r);
				textTool.DropShadow = chkDropShadow.Checked = r.Next(3) == 0;

				// Offsets grow with text size. For TextSize 100, ShadowX is r.Next(11), giving 0
				// to 10, and ShadowY is either the same value or r.Next(10), giving 0 to 9.
				textTool.ShadowX = trackBarShadowX.Value = r.Next(1 + (int)Math.Sqrt(textTool.TextSize));
				textTool.ShadowY = trackBarShadowY.Value = (r.Next(2) == 0) ? textTool.ShadowX : r.Next(textTool.TextSize / 10);

				if (r.Next(4) == 0)
				{
					btnColor2.BackColor = textTool.ShadowColor = Color.FromArgb(r.Next(160), r.Next(160), r.Next(160));
					// 20 plus 0 to 80 keeps the shadow opacity between 20 and 100, all valid combo
					// indices.
					textTool.ShadowOpacity = cmbShadowOpacity.SelectedIndex = 20 + r.Next(81);
				}
				else
				{
					btnColor2.BackColor = textTool.ShadowColor = Color.Black;
					textTool.ShadowOpacity = cmbShadowOpacity.SelectedIndex = 20;
				}

				// Circular text comes up 1 time in 10. When it does, exactly one of the two bend
				// boxes is checked.
				textTool.Circular = (r.Next(10) == 0);
				if (textTool.Circular)
				{
					textTool.Bol = chkBol.Checked = (r.Next(2) == 0);
					chkHol.Checked = !chkBol.Checked;
					// A quarter of circular cases get a random start angle from 0 to 359; the rest
					// start at 180.
					textTool.StartAngle = trackBar1.Value = (r.Next(4) == 0) ? r.Next(360) : 180;
				}
				else
				{
					chkBol.Checked = chkHol.Checked = false;
				}

				textTool.Border = chkBorder.Checked = (r.Next(2) == 0);
				// For TextSize 100 the width is 1 + r.Next(5), giving 1 to 5. A width above 2
				// always turns round edges on.
				textTool.BorderWidth = trackBar2.Value = 1 + r.Next(textTool.TextSize / 20);
				btnColor4.BackColor = textTool.BorderColor = ColorSpace.PMS.GetColor(r);
				textTool.BorderDashStyle = DashStyle.Solid;
				SetDashStyle(textTool.BorderDashStyle);
				textTool.RoundEdge = chkRoundEdge.Checked = (textTool.BorderWidth > 2) || (r.Next(2) == 0);

				// r.Next(100) gives 0 to 99, of which 25 values are multiples of 4, so fill is on
				// three times in four.
				textTool.Fill = chkFill.Checked = ((r.Next(100) % 4) != 0);

				if (randomText)
					textTool.Dingbats = false;

				// The 3D effect and the outline effect are kept exclusive here, as in
				// chk3DEffect_CheckedChanged.
				textTool.D3Effect = chk3DEffect.Checked = (r.Next(3) == 0);
				if (textTool.D3Effect)
				{
					textTool.Outline = outlineControl.chkOutline.Checked = false;
					if (textTool.Border && ((r.Next(100) % 4) != 0))
						btnColor6.BackColor = textTool.D3Color = textTool.BorderColor;
					else
						btnColor6.BackColor = textTool.D3Color = Color.FromArgb(r.Next(160), r.Next(160), r.Next(160));
					if (r.Next(2) == 0)
						textTool.BorderColor = textTool.D3Color;
					textTool.D3Size = trackBar3DSize.Value = 2 + r.Next(textTool.TextSize / 20);
					// Nine times in ten the direction is r.Next(4), giving 0 to 3. One time in ten
					// it is 3 + r.Next(4), giving 3 to 6.
					textTool.D3Direction = cmb3DDirection.SelectedIndex = (r.Next(10) == 0) ? 3 + r.Next(4) : r.Next(4);
				}
				else
				{
					if (r.Next(3) == 0)
						outlineControl.RandomValues();
				}

				// Gradient
				textTool.UseGradient = chkGradient.Checked = (r.Next(2) == 0);
				// Texture is always off after randomising, so the fill is a gradient, a random
				// hatch or solid.
				textTool.UseImage = chkImage.Checked = false;
				if (textTool.UseGradient)
				{
					textTool.mcGradient.RandomValues();
					if (imgGradient != null) imgGradient.Dispose();
					imgGradient = textTool.mcGradient.Apply(imgDummy);
					if (imgGradient != null)
						picGradient.Image = imgGradient;
				}
				else if (r.Next(4) == 0)
				{
					textTool.Solid = false;
					// 1 + r.Next(Count - 1) skips item 0, so a hatch entry is always chosen here.
					cmbBrush.SelectedIndex = 1 + r.Next(cmbBrush.Items.Count - 1);
					textTool.FillStyle = GetHatchStyle(cmbBrush.Items[cmbBrush.SelectedIndex].ToString());
				}
				else
				{
					textTool.Solid = true;
					cmbBrush.SelectedIndex = 0;

					// For a solid fill, the 3D color becomes the text color at half its lightness.
					HSL hsl = new HSL();
					RGB rgb = new RGB();
					ColorConverter.RGB2HSL(new RGB(textTool.ForeColor.A, textTool.ForeColor.R, textTool.ForeColor.G, textTool.ForeColor.B), hsl);
					hsl.L = hsl.L / 2;
					ColorConverter.HSL2RGB(hsl, rgb);
					btnColor6.BackColor = textTool.D3Color = Color.FromArgb((int)rgb.Red, (int)rgb.Green, (int)rgb.Blue);
				}

				// Background gradient
				textTool.UseBGGradient = chkBGGradient.Checked = (r.Next(2) == 0);
				// The background gradient is regenerated only when a background is on, though its
				// checkbox may be set either way.
				if (textTool.Background && textTool.UseBGGradient)
				{
					textTool.bgGradient.RandomValues();
					if (imgBGGradient != null) imgBGGradient.Dispose();
					imgBGGradient = textTool.bgGradient.Apply(imgDummy);
					if (imgBGGradient != null)
						picBGGradient.Image = imgBGGradient;
				}

				// Border gradient
				textTool.UseBorderGradient = chkBorderGradient.Checked = (textTool.Border && (r.Next(2) == 0));
				// The border gradient can only be on when the border is on, and it is then
				// regenerated and its swatch replaced.
				if (textTool.Border && textTool.UseBorderGradient)
				{
					textTool.borderGradient.RandomValues();
					if (imgBorderGradient != null) imgBorderGradient.Dispose();
					imgBorderGradient = textTool.borderGradient.Apply(imgDummy);
					if (imgBorderGradient != null)
						picBorderGradient.Image = imgBorderGradient;
				}

				// Redraws the hatch swatches so they show the new colors.
				cmbBrush.Invalidate();
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			// This runs outside the try, so the text control catches up even after an error.
			textControl.UpdateControl();

			this.updating = false;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Resets the tool to its defaults and reloads every control from it.
		/// </summary>
		private void previewControl_DefaultValues(object sender, EventArgs e)
		{
			try
			{
				textTool.Init();
				this.Filter = textTool;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Reloads every control from the current tool when the preview asks for it.
		/// </summary>
		private void previewControl_RefreshControls(object sender, EventArgs e)
		{
			try
			{
				this.Filter = textTool;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void previewControl_RandomValues(object sender, EventArgs e)
		{
			RandomValues(false);
		}

		/// <summary>
		/// Each simple handler below follows the same pattern: return while updating, write one
		/// control value into the tool, redraw the preview, and report any exception.
		/// </summary>
		private void chkDropShadow_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.DropShadow = chkDropShadow.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkBorder_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Border = chkBorder.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			this.updating = false;
		}

		private void chkTransparent_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Background = chkBackground.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkFill_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Fill = chkFill.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBar3_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ShadowX = trackBarShadowX.Value;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBar4_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ShadowY = trackBarShadowY.Value;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor1_Click(object sender, EventArgs e)
		{
			this.button_Click(btnColor1);
		}

		private void btnColor2_Click(object sender, EventArgs e)
		{
			this.button_Click(btnColor2);
		}

		private void btnColor3_Click(object sender, EventArgs e)
		{
			this.button_Click(btnColor3);
		}

		private void btnColor4_Click(object sender, EventArgs e)
		{
			this.button_Click(btnColor4);
		}

		private void btnColor6_Click(object sender, EventArgs e)
		{
			this.button_Click(btnColor6);
		}

		private void btnBackColor_Click(object sender, EventArgs e)
		{
			this.button_Click(btnBackColor);
		}

		/// <summary>
		/// Opens the shared picker seeded with the button's color. On OK the new color goes into
		/// BackColor, whose BackColorChanged handler writes it into the tool. Ignored while
		/// updating.
		/// </summary>
		private void button_Click(Button button)
		{
			if (updating) return;

			try
			{
				dlg.PrimaryColor = button.BackColor;
				if (dlg.ShowDialog() == DialogResult.OK)
					button.BackColor = dlg.PrimaryColor;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// The color buttons store their color in BackColor, and these handlers copy it into the
		/// tool. The two text colors also repaint the hatch list, whose swatches use them.
		/// </summary>
		private void btnColor1_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ForeColor = btnColor1.BackColor;
				cmbBrush.Invalidate();
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnBackColor_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.BackColor = btnBackColor.BackColor;
				cmbBrush.Invalidate();
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor2_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ShadowColor = btnColor2.BackColor;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor3_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.BackgroundColor = btnColor3.BackColor;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor4_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.BorderColor = btnColor4.BackColor;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor6_BackColorChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.D3Color = btnColor6.BackColor;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnPick1_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor1);
		}

		private void btnPick2_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor2);
		}

		private void btnPick3_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor3);
		}

		private void btnPick4_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor4);
		}

		private void outlineControl_btnPick_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor5);
		}

		private void btnPick6_Click(object sender, EventArgs e)
		{
			this.btnPick_Click(ref pickColor6);
		}

		/// <summary>
		/// Enters eyedropper mode for one target. Capturing the mouse sends later clicks to this
		/// form's MouseDown, and the special cursor marks the mode. Clicking the same picker again
		/// while it is active does nothing.
		/// </summary>
		private void btnPick_Click(ref bool pickColor)
		{
			if (!pickColor)
			{
				pickColor = true;
				Capture = true;
				Cursor = cursorColorPick;
			}
		}

		private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating) return;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.Opacity = cmbOpacity.SelectedIndex;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		private void cmbFont_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			e.ItemWidth = 420;
			e.ItemHeight = 28;
		}

		/// <summary>
		/// The wait cursor covers the redraw after the start angle of the circular text changes.
		/// </summary>
		private void trackBar1_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.StartAngle = trackBar1.Value;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Changing the width also switches the outline on in both the tool and the checkbox. Since
		/// updating is false, the checkbox's own handler runs as well.
		/// </summary>
		private void trackBar2_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;
			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.BorderWidth = trackBar2.Value;
				textTool.Border = chkBorder.Checked = true;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		private void trackAngle_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.Angle = trackAngle.Value;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Gradient and texture are exclusive, so turning the gradient on clears the texture flag
		/// and checkbox. updating is raised so that clearing chkImage does not run its handler.
		/// </summary>
		private void chkGradient_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			updating = true;
			try
			{
				textTool.UseGradient = chkGradient.Checked;
				if (textTool.UseGradient)
					textTool.UseImage = chkImage.Checked = false;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			updating = false;
		}

		/// <summary>
		/// Picks a texture file, starting from the current one; an empty name means nothing was
		/// chosen. UseImage is read back from the tool after the path is set, and a usable texture
		/// turns the gradient off. Errors while applying the file get the file-specific message.
		/// </summary>
		private void btnOpen_Click(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				string filename = Util.OpenFile(textTool.Image);
				if (filename != "")
				{
					Cursor = Cursors.WaitCursor;
					try
					{
						textTool.Image = filename;
						chkImage.Checked = this.textTool.UseImage;
						txtImage.Text = textTool.Image;
						if (textTool.UseImage && (textTool.Image.Length != 0))
							this.textTool.UseGradient = chkGradient.Checked = false;
						this.RefreshFilter();
					}
					catch (Exception ex)
					{
						MyMessageBox.ErrorBoxOpen(this, ex, language, filename);
					}
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Turning texture on clears the gradient only when a file name is set. With an empty name,
		/// both can stay on.
		/// </summary>
		private void chkImage_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			updating = true;
			try
			{
				textTool.UseImage = chkImage.Checked;
				if (textTool.UseImage && (textTool.Image.Length != 0))
					textTool.UseGradient = chkGradient.Checked = false;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			updating = false;
		}

		private void chkBGGradient_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			updating = true;
			try
			{
				textTool.UseBGGradient = chkBGGradient.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			updating = false;
		}

		/// <summary>
		/// Opens the gradient editor on the text gradient, taking a copy first. On OK the swatch is
		/// rebuilt, gradient mode is forced on with texture off, and the copy is disposed. On
		/// Cancel the edited gradient is disposed and the copy goes back into the tool. The shared
		/// help window passes through the dialog and is taken back, and updating stays raised so
		/// the checkbox changes run no handlers.
		/// </summary>
		private void picGradient_Click(object sender, EventArgs e)
		{
			Cursor oldCursor = this.Cursor;
			updating = true;

			try
			{
				Refresh();

				Cursor = Cursors.WaitCursor;
				MCGradientForm mcGradientForm = new MCGradientForm();

				mcGradientForm.Init(language, formHelp);

				mcGradientForm.Image = orgImg;
				mcGradientForm.Filter = textTool.mcGradient;
				MCGradient oldApplyFilter = new MCGradient((MCGradient)mcGradientForm.Filter);
				Cursor = oldCursor;
				if (mcGradientForm.ShowDialog() == DialogResult.OK)
				{
					if (imgGradient != null)
					{
						imgGradient.Dispose();
						imgGradient = null;
					}
					imgGradient = textTool.mcGradient.Apply(imgDummy);
					if (imgGradient != null)
						picGradient.Image = imgGradient;

					textTool.UseGradient = chkGradient.Checked = true;
					textTool.UseImage = chkImage.Checked = false;
					oldApplyFilter.Dispose();
					this.RefreshFilter();
				}
				else
				{
					textTool.mcGradient.Dispose();
					textTool.mcGradient = oldApplyFilter;
				}

				formHelp = mcGradientForm.Help;

				mcGradientForm.Dispose();
				mcGradientForm = null;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			updating = false;
			Cursor = oldCursor;
		}

		/// <summary>
		/// Same flow as picGradient_Click, for the background gradient. OK turns the background
		/// gradient flag on but leaves the background checkbox itself unchanged.
		/// </summary>
		private void picBGGradient_Click(object sender, EventArgs e)
		{
			Cursor oldCursor = this.Cursor;
			updating = true;

			try
			{
				Refresh();

				Cursor = Cursors.WaitCursor;
				MCGradientForm mcGradientForm = new MCGradientForm();

				mcGradientForm.Init(language, formHelp);

				mcGradientForm.Image = orgImg;
				mcGradientForm.Filter = textTool.bgGradient;
				MCGradient oldApplyFilter = new MCGradient((MCGradient)mcGradientForm.Filter);
				Cursor = oldCursor;
				if (mcGradientForm.ShowDialog() == DialogResult.OK)
				{
					if (imgBGGradient != null)
					{
						imgBGGradient.Dispose();
						imgBGGradient = null;
					}
					imgBGGradient = textTool.bgGradient.Apply(imgDummy);
					if (imgBGGradient != null)
						picBGGradient.Image = imgBGGradient;

					textTool.UseBGGradient = chkBGGradient.Checked = true;
					oldApplyFilter.Dispose();
					this.RefreshFilter();
				}
				else
				{
					textTool.bgGradient.Dispose();
					textTool.bgGradient = oldApplyFilter;
				}

				formHelp = mcGradientForm.Help;

				mcGradientForm.Dispose();
				mcGradientForm = null;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			updating = false;
			Cursor = oldCursor;
		}

		

		/// <summary>
		/// Takes the preview's tool as this form's tool, reloads the controls and redraws.
		/// </summary>
		private void preview_RefreshControls(object sender, EventArgs e)
		{
			Filter = (TextTool)previewControl.Filter;
			RefreshFilter();
		}

		/// <summary>
		/// Owner-draws each dash style item as a 2-pixel line across its bounds, using highlight
		/// colors when the item has focus.
		/// </summary>
		private void cmbDashStyle_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			System.Drawing.Rectangle rect = e.Bounds;
			using (SolidBrush brush = new SolidBrush(Color.White))
			{
				if ((e.State & DrawItemState.Focus) == 0)
				{
					brush.Color = SystemColors.Window;
					e.Graphics.FillRectangle(brush, rect);
					brush.Color = SystemColors.WindowText;
				}
				else
				{
					brush.Color = SystemColors.Highlight;
					e.Graphics.FillRectangle(brush, rect);
					brush.Color = SystemColors.HighlightText;
				}

				Pen myPen = new Pen(brush.Color, 2);
				myPen.DashStyle = Util.GetDashStyle(e.Index);
				e.Graphics.DrawLine(myPen, new Point(rect.X + 2, rect.Y + rect.Height / 2),
				new Point(rect.X + rect.Width - 4, rect.Y + rect.Height / 2));
				myPen.Dispose();
			}
		}

		private void cmbDashStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating) return;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.BorderDashStyle = Util.GetDashStyle(cmbDashStyle.SelectedIndex);
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Maps a DashStyle to its list index: Solid 0, Dash 1, DashDot 2, DashDotDot 3, Dot 4. Any
		/// other style, such as Custom, falls back to 0.
		/// </summary>
		private void SetDashStyle(DashStyle dashStyle)
		{
			cmbDashStyle.SelectedIndex = dashStyle == DashStyle.DashDotDot ? 3 : (dashStyle == DashStyle.DashDot ? 2 : (dashStyle == DashStyle.Dash ? 1 : (dashStyle == DashStyle.Solid ? 0 : dashStyle == DashStyle.Dot ? 4 : 0)));
		}

		/// <summary>
		/// Bend outside and bend inside are exclusive: checking one clears the other in both the
		/// tool and the control. updating is raised so the cleared box runs no handler. Unchecking
		/// either box also turns circular mode off.
		/// </summary>
		private void chkBol_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Bol = chkBol.Checked;
				textTool.Circular = chkBol.Checked;
				if (textTool.Bol && chkHol.Checked)
				{
					updating = true;
					textTool.Hol = chkHol.Checked = false;
				}
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			updating = false;
		}

		private void chkRoundEdge_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.RoundEdge = chkRoundEdge.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkHol_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Hol = chkHol.Checked;
				textTool.Circular = chkHol.Checked;
				if (textTool.Hol && chkBol.Checked)
				{
					updating = true;
					textTool.Bol = chkBol.Checked = false;
				}
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			updating = false;
		}

		/// <summary>
		/// Re-assigning the shadow color to its button fires BackColorChanged only if it differs
		/// from the color already shown.
		/// </summary>
		private void cmbShadowOpacity_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating) return;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				textTool.ShadowOpacity = cmbShadowOpacity.SelectedIndex;
				btnColor2.BackColor = textTool.ShadowColor;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			this.Cursor = Cursors.Default;
		}

		private void chkFlipHorizontal_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.FlipX = chkFlipHorizontal.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkFlipVertical_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.FlipY = chkFlipVertical.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkStretch_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Stretch = chkStretch.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Moving a stretch or shear slider also switches that deformation on, in both the tool and
		/// its checkbox.
		/// </summary>
		private void trackBarStretchX_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.StretchX = trackBarStretchX.Value;
				textTool.Stretch = chkStretch.Checked = true;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBarStretchY_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.StretchY = trackBarStretchY.Value;
				textTool.Stretch = chkStretch.Checked = true;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkShear_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.Shear = chkShear.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBarShearX_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ShearX = trackBarShearX.Value;
				textTool.Shear = chkShear.Checked = true;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBarShearY_ValueChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.ShearY = trackBarShearY.Value;
				textTool.Shear = chkShear.Checked = true;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Every change ends here; the preview control does the actual rendering from the shared
		/// tool.
		/// </summary>
		public void RefreshFilter()
		{
			previewControl.RefreshFilter();
		}

		/// <summary>
		/// Turning the 3D effect on switches the outline effect off. Turning it off leaves the
		/// outline alone.
		/// </summary>
		private void chk3DEffect_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.D3Effect = this.chk3DEffect.Checked;
				if (textTool.D3Effect)
					textTool.Outline = outlineControl.chkOutline.Checked = false;

				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void cmb3DDirection_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.D3Direction = this.cmb3DDirection.SelectedIndex;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Applied only when the slider is released, and only if the value changed, so dragging
		/// does not redraw at every step.
		/// </summary>
		private void trackBar3DSize_SliderMouseUp(object sender, EventArgs e)
		{
			if (updating) return;
			if (textTool.D3Size == trackBar3DSize.Value) return;

			try
			{
				textTool.D3Size = trackBar3DSize.Value;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Item 0 is drawn as its text; every other item is drawn as a hatch swatch in the current
		/// text and background colors. This is why the color handlers invalidate this list.
		/// </summary>
		private void cmbBrush_DrawItem(object sender, DrawItemEventArgs e)
		{
			System.Drawing.Rectangle rect = e.Bounds;
			if (e.Index != -1)
			{
				if (e.Index == 0)
				{
					// draw a solid item using the background color and forecolor
					using (SolidBrush brush = new SolidBrush(Color.White))
					{
						if ((e.State & DrawItemState.Focus) == 0)
						{
							brush.Color = SystemColors.Window;
							e.Graphics.FillRectangle(brush, e.Bounds);
							string text = cmbBrush.Items[e.Index].ToString();
							brush.Color = SystemColors.WindowText;
							e.Graphics.DrawString(text, this.Font, brush, e.Bounds);
						}
						else
						{
							brush.Color = SystemColors.Highlight;
							e.Graphics.FillRectangle(brush, e.Bounds);
							string text = cmbBrush.Items[e.Index].ToString();
							brush.Color = SystemColors.HighlightText;
							e.Graphics.DrawString(text, this.Font, brush, e.Bounds);
						}
					}
				}
				else
				{
					string text = cmbBrush.Items[e.Index].ToString();


					using (HatchBrush brush = new HatchBrush(GetHatchStyle(text), btnColor1.BackColor, btnBackColor.BackColor))
					{
						e.Graphics.FillRectangle(brush, new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4));
					}
				}
			}
		}

		/// <summary>
		/// Parses a HatchStyle name without regard to case; a name not in the enum throws.
		/// </summary>
		private HatchStyle GetHatchStyle(string s)
		{
			return (HatchStyle)Enum.Parse(typeof(HatchStyle), s, true);
		}

		/// <summary>
		/// Same flow as picGradient_Click, for the outline gradient.
		/// </summary>
		private void picBorderGradient_Click(object sender, EventArgs e)
		{
			Cursor oldCursor = this.Cursor;
			updating = true;

			try
			{
				Refresh();

				Cursor = Cursors.WaitCursor;
				MCGradientForm mcGradientForm = new MCGradientForm();
				mcGradientForm.Init(language, formHelp);

				mcGradientForm.Image = orgImg;
				mcGradientForm.Filter = textTool.borderGradient;
				MCGradient oldApplyFilter = new MCGradient((MCGradient)mcGradientForm.Filter);
				Cursor = oldCursor;
				if (mcGradientForm.ShowDialog() == DialogResult.OK)
				{
					if (imgBorderGradient != null)
					{
						imgBorderGradient.Dispose();
						imgBorderGradient = null;
					}
					imgBorderGradient = textTool.borderGradient.Apply(imgDummy);
					if (imgBorderGradient != null)
						picBorderGradient.Image = imgBorderGradient;

					textTool.UseBorderGradient = chkBorderGradient.Checked = true;
					oldApplyFilter.Dispose();
					this.RefreshFilter();
				}
				else
				{
					textTool.borderGradient.Dispose();
					textTool.borderGradient = oldApplyFilter;
				}

				formHelp = mcGradientForm.Help;

				mcGradientForm.Dispose();
				mcGradientForm = null;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			updating = false;
			Cursor = oldCursor;
		}

		private void chkBorderGradient_CheckedChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				textTool.UseBorderGradient = chkBorderGradient.Checked;
				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Index 0 means a solid fill; any other index is parsed back to its HatchStyle.
		/// </summary>
		private void cmbBrush_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating) return;

			try
			{
				if (cmbBrush.SelectedIndex == 0)
				{
					textTool.Solid = true;
				}
				else
				{
					textTool.Solid = false;
					textTool.FillStyle = GetHatchStyle(cmbBrush.Items[cmbBrush.SelectedIndex].ToString());
				}

				this.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void outlineControl_RefreshPreview(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		/// <summary>
		/// Raised by the outline control. It clears the 3D box with updating set, so
		/// chk3DEffect_CheckedChanged does not run.
		/// </summary>
		private void outlineControl_Disable3D(object sender, EventArgs e)
		{
			updating = true;
			try
			{
				chk3DEffect.Checked = false;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			updating = false;
		}

		/// <summary>
		/// Shows the tool's current text color on its button without running the BackColorChanged
		/// handler.
		/// </summary>
		private void outlineControl_UpdateTextColor(object sender, EventArgs e)
		{
			updating = true;
			try
			{
				btnColor1.BackColor = textTool.ForeColor;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			updating = false;
		}

		/// <summary>
		/// Reloads all controls from the outline control's tool, which also becomes this form's
		/// tool.
		/// </summary>
		private void outlineControl_RefreshForm(object sender, EventArgs e)
		{
			this.Filter = outlineControl.textTool;
		}

		/// <summary>
		/// The symbol dialog is created once and reused. It receives this form, and its font is set
		/// to the tool's current family each time.
		/// </summary>
		private void btnSymbol_Click(object sender, EventArgs e)
		{
			if (symbolForm == null)
			{
				symbolForm = new SymbolForm(this);
			}
			symbolForm.Init(language);
			symbolForm.FontName = textTool.FamilyName;
			symbolForm.ShowDialog();
		}

		/// <summary>
		/// Turns a UTF-16 code unit into a one-character string and replaces the text box selection
		/// with it. The low byte goes first because Encoding.Unicode is little-endian: 0x0041 gives
		/// the bytes 0x41, 0x00 and the letter A. Exceptions are ignored, and the text stays
		/// unchanged.
		/// </summary>
		public void InsertSymbol(ushort v)
		{
			try
			{
				byte b0 = (byte)(0x00FF & v);
				byte b1 = (byte)((0xFF00 & v) >> 8);
				byte[] bytes = new byte[] { b0, b1 };
				txtText.SelectedText = unicode.GetString(bytes);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Re-applies all texts only when the chosen language differs from the current one.
		/// </summary>
		private void btnLanguage_Click(object sender, EventArgs e)
		{
			try
			{
				LanguageForm languageForm = new LanguageForm(language);
				if (languageForm.ShowDialog() == DialogResult.OK)
				{
					if (language != languageForm.langage)
					{
						language = languageForm.langage;
						this.Init();
					}
				}
				languageForm.Dispose();
				languageForm = null;
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Shows the about box with the current language and registration state.
		/// </summary>
		private void btnAbout_Click(object sender, EventArgs e)
		{
			try
			{
				FormAbout formAbout = new FormAbout(language, regCode, regName);
				formAbout.ShowDialog();
				formAbout.Dispose();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnEnterKey_Click(object sender, EventArgs e)
		{
			Register();
		}

		/// <summary>
		/// Runs the sign-up dialog, which is given this form. Afterwards the language is re-applied
		/// if it changed, and the watermark is recomputed from regCode and redrawn.
		/// </summary>
		private void Register()
		{
			try
			{
				FormSignUp signUp = new FormSignUp();
				signUp.Init(this);
				signUp.ShowDialog();
				if (signUp.language != language)
				{
					language = signUp.language;
					this.Init();
				}
				signUp.Dispose();
				signUp = null;

				previewControl.Watermark = (regCode < 2);
				previewControl.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Sets regCode from the stored key and name. It stays 0 when the key is missing or does
		/// not fit this machine, or when the name is empty. The key's dash-separated groups are
		/// dealt in turn to three strings, so for a-b-c-d-e-f, h is a-d, c is b-e and h2 is c-f. h
		/// must equal the hash of the machine name, and c and h2 must match the same positive code.
		/// </summary>
		private void GetRegCode()
		{
			regCode = 0;

			try
			{
				string s = Settings.GetString("RegistrationKey");

				if (s != null)
				{
					Registration registration = new Registration();
					string[] ss = s.Split('-');
					string h = "", c = "", h2 = "";

					for (int i = 0; i < ss.Length; i++)
					{
						if (i % 3 == 0)
							h += (i < 3) ? ss[i] : "-" + ss[i];
						else if (i % 3 == 1)
							c += (i < 3) ? ss[i] : "-" + ss[i];
						else if (i % 3 == 2)
							h2 += (i < 3) ? ss[i] : "-" + ss[i];
					}

					if (h == registration.GetHash(System.Environment.MachineName))
					{
						int code = registration.MatchHashcode(c);
						int code2 = registration.MatchHashcode(h2);
						if ((code > 0) && (code == code2))
						{
							regName = Settings.GetString("RegistrationName");
							if (regName.Length > 0)
							{
								// Codes 2 and 3 both become 2; any other positive code is kept.
								regCode = (code == 2) || (code == 3) ? 2 : code;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Runs when the dialog opens. It takes the source image from the effect surface and
		/// restores the stored text rectangle if it was saved for an image of the same size;
		/// otherwise it centres a rectangle of half the image size. The token is then filled with
		/// the tool, rectangle and size, with Render off, before the controls are loaded.
		/// </summary>
		private void TextForm_Load(object sender, EventArgs e)
		{
			try
			{
				Image = EffectSourceSurface.CreateAliasedBitmap();

				var token = (TextProConfigToken)EffectToken;

				if (token.TextRect != RectangleF.Empty && token.W == orgImg.Width && token.H == orgImg.Height)
				{
					previewControl.Rect = token.TextRect;
				}
				else
				{
					// For an 800x600 image this gives (200, 150, 400, 300); integer division
					// rounds odd sizes down.
					previewControl.Rect = new RectangleF(orgImg.Width / 4, orgImg.Height / 4, orgImg.Width / 2, orgImg.Height / 2);
				}

				((TextProConfigToken)EffectToken).Render = false;
				((TextProConfigToken)EffectToken).textTool = textTool;
				((TextProConfigToken)EffectToken).TextRect = previewControl.Rect;
				((TextProConfigToken)EffectToken).W = orgImg.Width;
				((TextProConfigToken)EffectToken).H = orgImg.Height;

				Filter = textTool;

				ResizeForm();
				RefreshFilter();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Creates the first token with Render off. The rectangle is empty if previewControl does
		/// not exist yet.
		/// </summary>
		protected override void InitialInitToken()
		{
			theEffectToken = new TextProConfigToken(
				false,
				textTool,
				previewControl == null ? RectangleF.Empty : previewControl.Rect);
		}

		/// <summary>
		/// Copies the tool and the text rectangle into the token and leaves the Render flag as it
		/// is.
		/// </summary>
		protected override void InitTokenFromDialog()
		{
			((TextProConfigToken)EffectToken).textTool = textTool;
			((TextProConfigToken)EffectToken).TextRect = previewControl.Rect;
		}

		/// <summary>
		/// Loads a token into the dialog with Render switched off; only okButton_Click sets it back
		/// to true.
		/// </summary>
		protected override void InitDialogFromToken(EffectConfigToken effectToken)
		{
			TextProConfigToken token = (TextProConfigToken)effectToken;

			token.Render = false;

			this.Filter = token.textTool;
			previewControl.Rect = token.TextRect;
		}

		

		/// <summary>
		/// With empty text, the user is asked whether to close: No keeps the dialog open, and Yes
		/// closes it as Cancel. Otherwise the token is marked for rendering with the tool,
		/// rectangle and watermark state, the host is told, and the text and serialized tool are
		/// stored for the next session before closing with OK. A failure inside that block skips
		/// setting OK, but the form still closes.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (txtText.Text.Length == 0)
			{
				if (MyMessageBox.AskYesNo(this, LP.Text(language, LanguageItem.MSG_NO_TEXT)) == DialogResult.No)
				{
					return;
				}
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				try
				{
					((TextProConfigToken)EffectToken).Render = true;
					((TextProConfigToken)EffectToken).textTool = textTool;
					((TextProConfigToken)EffectToken).TextRect = previewControl.Rect;
					((TextProConfigToken)EffectToken).Watermark = regCode < 2;
					this.FinishTokenUpdate();

					Settings.SetString("Text", textTool.Text);
					Settings.SetString("TextTool", textTool.Save());
					DialogResult = DialogResult.OK;
				}
				catch
				{
				}
			}
			Close();
		}
	}
}
