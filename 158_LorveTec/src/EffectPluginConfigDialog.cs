/*
 * Runs a spline drawing dialog over the effect's source surface. Clicks place nodes of the current
 * curve (Nodes), drawn as a cardinal curve with the chosen pen, fill, tension, opacity, dash style
 * and caps. Applying a curve draws it permanently into OverlayBMP and stores its points in the
 * Splines list. Right-drags pan the view or move, scale or rotate the current curve, and also the
 * saved curves when Edit All is on. DrawGraphics redraws checkerboard, source, overlay, live curve
 * and handles on most state changes. On OK the overlay is combined with the source, saved as a
 * bitmap in the temp folder, and the token is updated.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;

namespace LorveTec
{
	public class EffectPluginConfigDialog : EffectConfigDialog
	{
		private Button buttonOK;

		private Panel PreViewBMP;

		private Button cancelbutton;

		/// <summary>
		/// True only after the OK path runs; InitTokenFromDialog copies it into the token's Save.
		/// </summary>
		private bool saver;

		/// <summary>
		/// Set while a scale or rotate drag is active on a non-empty curve, so DrawGraphics marks
		/// Center.
		/// </summary>
		private bool anchor = false;

		/// <summary>
		/// Mouse position in preview coordinates at the press. It stays fixed during scale and
		/// rotate, so factors are measured from the press, but pan and Ctrl-move advance it on
		/// every move.
		/// </summary>
		private Point premotion = new Point();

		private bool PanFlag;

		private bool MoveFlag;

		private Point motion = new Point();

		/// <summary>
		/// Press point in image coordinates (preview position plus PanBase); used for hit tests and
		/// for new or inserted nodes.
		/// </summary>
		private Point fixmotion = new Point();

		/// <summary>
		/// Image offset shown at the preview's top-left, kept within 0 to image size minus preview
		/// size.
		/// </summary>
		private Point PanBase = new Point();

		/// <summary>
		/// Image-sized layer holding every applied curve; only Erase Lines clears it.
		/// </summary>
		private Bitmap OverlayBMP;

		/// <summary>
		/// Checkerboard drawn under the source in the preview so transparent areas are visible.
		/// </summary>
		private Bitmap CheckerBG;

		/// <summary>
		/// Points of the curve being edited, in image coordinates.
		/// </summary>
		private Point[] Nodes = new Point[0];

		/// <summary>
		/// Copy of Nodes taken at a right press; scale and rotate rebuild Nodes from it on each
		/// move.
		/// </summary>
		private Point[] cloneNodes = new Point[0];

		/// <summary>
		/// Centroid of Nodes at the last press, used as the pivot for scale and rotate.
		/// </summary>
		private Point Center = new Point();

		/// <summary>
		/// Mean of the saved curves' centroids, used as the pivot in Edit All mode.
		/// </summary>
		private Point FullCenter = new Point();

		/// <summary>
		/// Index of the selected node in Nodes, or -1 when none is selected.
		/// </summary>
		private int NodeSelect = -1;

		/// <summary>
		/// Bounds of the source surface; every working bitmap uses this size.
		/// </summary>
		private Rectangle MyBounds = new Rectangle();

		/// <summary>
		/// Maps the cap combo index to a value cast to LineCap; its nine entries line up with the
		/// nine items in SCap and ECap. For example, index 1 gives 20.
		/// </summary>
		private int[] SECap = new int[] { 16, 20, 19, 0, 2, 18, 1, 17, 3 };

		/// <summary>
		/// Maps the LStyle index to a value cast to DashStyle; its five entries line up with the
		/// five items in LStyle.
		/// </summary>
		private int[] DStyle = new int[] { 0, 1, 3, 4, 2 };

		/// <summary>
		/// Saved curves, each a Point[], kept at the same index as its name in SplineList.
		/// </summary>
		private ArrayList Splines = new ArrayList();

		/// <summary>
		/// Working copy of Splines that Edit All transforms act on; it is drawn in the select
		/// color.
		/// </summary>
		private ArrayList cloneSplines = new ArrayList();

		private Panel instructions;

		private Label label7;

		private Label label6;

		private Label label5;

		private Label label4;

		private Panel PropertyPanel;

		private Label label1;

		private Label mwsNum;

		private CheckBox FilledBox;

		private CheckBox ClosedBox;

		private HScrollBar lineWidth;

		private CheckBox ShowHandles;

		private Label label3;

		private Label TenNum;

		private HScrollBar Tension;

		private CheckBox AntiAliasBox;

		private Button ApplyLines;

		private ColorDialog colorDialog1;

		private Panel ColorPanel;

		private CheckBox BGClear;

		private Label label11;

		private Label label10;

		private Panel SelectPanel;

		private Panel NodePanel;

		private Label label9;

		private Panel fillPanel;

		private Label label8;

		private Panel StylePanel;

		private ComboBox SCap;

		private ComboBox LStyle;

		private ComboBox ECap;

		private Label label17;

		private Label OPNum;

		private HScrollBar Opaque;

		private ListBox SplineList;

		private Button Reset;

		private Button Export;

		private Button Import;

		private OpenFileDialog openFileDialog1;

		private SaveFileDialog saveFileDialog1;

		private Label ApplyAll;

		private Label Remove;

		private TextBox SplineName;

		private Panel ListPanel;

		private Panel SpinePanel;

		private Panel ActionPanel;

		private Button ReDoButton;

		private Button Clone;

		private CheckBox ViewAll;

				private Panel XFormPanel;

		private Label label14;

		private Label label15;

		private Label label19;

		private Label label20;

		private Label label22;

		private Label label25;

		private Label label18;

		private Label label16;

		private Label label13;

		private Label label12;

		private PictureBox pictureBox1;
		private Label SaveXform;
		private CheckBox Xparent;
		
		private Label label21;



		private Label label2;

		public EffectPluginConfigDialog()
		{
			
			InitializeComponent();
		}

		/// <summary>
		/// Default token; the four colors match the designer colors of ColorPanel, SelectPanel,
		/// NodePanel and fillPanel.
		/// </summary>
		protected override void InitialInitToken()
		{
			theEffectToken = new EffectPluginConfigToken(false,true, 1, true, 50, 255, 0, 0,0,Color.Black, Color.Blue, Color.Red, Color.Cornsilk);
		}

		/// <summary>
		/// Copies the current control state into the token, including Save from saver.
		/// </summary>
		protected override void InitTokenFromDialog()
		{
			EffectPluginConfigToken effectPluginConfigToken = (EffectPluginConfigToken)theEffectToken;
			effectPluginConfigToken.Save = saver;
			effectPluginConfigToken.ShowHandles = ShowHandles.Checked;
			effectPluginConfigToken.lineWidth = lineWidth.Value;
			effectPluginConfigToken.AntiAliasBox = AntiAliasBox.Checked;
			effectPluginConfigToken.Tension = Tension.Value;
			effectPluginConfigToken.Opaque = Opaque.Value;
			effectPluginConfigToken.SCap = SCap.SelectedIndex;
			effectPluginConfigToken.LStyle = LStyle.SelectedIndex;
			effectPluginConfigToken.ECap = ECap.SelectedIndex;
			effectPluginConfigToken.ColorPanel = ColorPanel.BackColor;
			effectPluginConfigToken.SelectPanel = SelectPanel.BackColor;
			effectPluginConfigToken.NodePanel = NodePanel.BackColor;
			effectPluginConfigToken.fillPanel = fillPanel.BackColor;
		}

		/// <summary>
		/// Sets Save false on both the token and the field, so only a later OK click turns it on.
		/// Setting the scrollbars fires their ValueChanged handlers, which redraw.
		/// </summary>
		protected override void InitDialogFromToken(EffectConfigToken effectToken)
		{
			EffectPluginConfigToken effectPluginConfigToken = (EffectPluginConfigToken)effectToken;
			effectPluginConfigToken.Save = false;
			saver = false;
			ShowHandles.Checked = effectPluginConfigToken.ShowHandles;
			lineWidth.Value = effectPluginConfigToken.lineWidth;
			AntiAliasBox.Checked = effectPluginConfigToken.AntiAliasBox;
			Tension.Value = effectPluginConfigToken.Tension;
			Opaque.Value = effectPluginConfigToken.Opaque;
			SCap.SelectedIndex = effectPluginConfigToken.SCap;
			LStyle.SelectedIndex = effectPluginConfigToken.LStyle;
			ECap.SelectedIndex = effectPluginConfigToken.ECap;
			ColorPanel.BackColor = effectPluginConfigToken.ColorPanel;
			SelectPanel.BackColor = effectPluginConfigToken.SelectPanel;
			NodePanel.BackColor = effectPluginConfigToken.NodePanel;
			fillPanel.BackColor = effectPluginConfigToken.fillPanel;
		}

		/// <summary>
		/// Builds the layout and wires every handler. The combos get nine, five and nine items to
		/// match SECap and DStyle. KeyPreview is on so the form's KeyDown sees Delete even when a
		/// child control has focus.
		/// </summary>
		private void InitializeComponent()
		{
			buttonOK = new Button();
			PreViewBMP = new Panel();
			cancelbutton = new Button();
			instructions = new Panel();
			label18 = new Label();
			label7 = new Label();
			label6 = new Label();
			label16 = new Label();
			label2 = new Label();
			label13 = new Label();
			label12 = new Label();
			label5 = new Label();
			label4 = new Label();
			ViewAll = new CheckBox();
			PropertyPanel = new Panel();
			label11 = new Label();
			label10 = new Label();
			SelectPanel = new Panel();
			NodePanel = new Panel();
			label9 = new Label();
			fillPanel = new Panel();
			label8 = new Label();
			ColorPanel = new Panel();
			label3 = new Label();
			label17 = new Label();
			label1 = new Label();
			TenNum = new Label();
			OPNum = new Label();
			mwsNum = new Label();
			AntiAliasBox = new CheckBox();
			Xparent = new CheckBox();
			FilledBox = new CheckBox();
			Tension = new HScrollBar();
			Opaque = new HScrollBar();
			ClosedBox = new CheckBox();
			lineWidth = new HScrollBar();
			BGClear = new CheckBox();
			ShowHandles = new CheckBox();
			ApplyLines = new Button();
			colorDialog1 = new ColorDialog();
			StylePanel = new Panel();
			SCap = new ComboBox();
			LStyle = new ComboBox();
			ECap = new ComboBox();
			SplineList = new ListBox();
			Reset = new Button();
			Export = new Button();
			Import = new Button();
			openFileDialog1 = new OpenFileDialog();
			saveFileDialog1 = new SaveFileDialog();
			ApplyAll = new Label();
			Remove = new Label();
			SplineName = new TextBox();
			ListPanel = new Panel();
			SaveXform = new Label();
			SpinePanel = new Panel();
			Clone = new Button();
			ActionPanel = new Panel();
			ReDoButton = new Button();
			XFormPanel = new Panel();
			label14 = new Label();
			label15 = new Label();
			label19 = new Label();
			label20 = new Label();
			label22 = new Label();
			label25 = new Label();
			pictureBox1 = new PictureBox();
			label21 = new Label();
			instructions.SuspendLayout();
			PropertyPanel.SuspendLayout();
			StylePanel.SuspendLayout();
			ListPanel.SuspendLayout();
			SpinePanel.SuspendLayout();
			ActionPanel.SuspendLayout();
			XFormPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();
			buttonOK.Anchor = (AnchorStyles.Bottom);
			buttonOK.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			buttonOK.Location = new Point(2, 67);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new Size(95, 24);
			buttonOK.TabIndex = 2;
			buttonOK.Text = "OK";
			buttonOK.TextAlign = ContentAlignment.TopCenter;
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new EventHandler(savebutton_Click);
			PreViewBMP.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			PreViewBMP.BackColor = Color.Black;
			PreViewBMP.BackgroundImageLayout = ImageLayout.None;
			PreViewBMP.Location = new Point(7, 7);
			PreViewBMP.Name = "PreViewBMP";
			PreViewBMP.Size = new Size(774, 424);
			PreViewBMP.TabIndex = 3;
			PreViewBMP.Tag = "";
			PreViewBMP.Click += new EventHandler(PreViewBMP_Click);
			PreViewBMP.Paint += new PaintEventHandler(PreViewBMP_Paint);
			PreViewBMP.MouseDown += new MouseEventHandler(PreViewBMP_MouseDown);
			PreViewBMP.MouseMove += new MouseEventHandler(PreViewBMP_MouseMove);
			PreViewBMP.MouseUp += new MouseEventHandler(PreViewBMP_MouseUp);
			cancelbutton.Anchor = (AnchorStyles.Bottom);
			cancelbutton.DialogResult = DialogResult.Cancel;
			cancelbutton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			cancelbutton.Location = new Point(2, 41);
			cancelbutton.Name = "cancelbutton";
			cancelbutton.Size = new Size(95, 24);
			cancelbutton.TabIndex = 4;
			cancelbutton.Text = "Cancel";
			cancelbutton.TextAlign = ContentAlignment.TopCenter;
			cancelbutton.UseVisualStyleBackColor = true;
			instructions.Anchor = (AnchorStyles.Bottom);
			instructions.BackColor = Color.WhiteSmoke;
			instructions.BackgroundImageLayout = ImageLayout.None;
			instructions.BorderStyle = BorderStyle.FixedSingle;
			instructions.Controls.Add(label18);
			instructions.Controls.Add(label7);
			instructions.Controls.Add(label6);
			instructions.Controls.Add(label16);
			instructions.Controls.Add(label2);
			instructions.Controls.Add(label13);
			instructions.Controls.Add(label12);
			instructions.Controls.Add(label5);
			instructions.Controls.Add(label4);
			instructions.Location = new Point(6, 439);
			instructions.Name = "instructions";
			instructions.Size = new Size(182, 76);
			instructions.TabIndex = 19;
			label18.AutoSize = true;
			label18.Font = new Font("Microsoft Sans Serif", 6.5f);
			label18.Location = new Point(3, 57);
			label18.Name = "label18";
			label18.Size = new Size(110, 12);
			label18.TabIndex = 22;
			label18.Text = "Delete Node  - Delete Key";
			label7.AutoSize = true;
			label7.Font = new Font("Microsoft Sans Serif", 6.5f);
			label7.Location = new Point(3, 59);
			label7.Name = "label7";
			label7.Size = new Size(110, 12);
			label7.TabIndex = 22;
			label7.Text = "Delete Node  - Delete Key";
			label6.AutoSize = true;
			label6.Font = new Font("Microsoft Sans Serif", 6.5f);
			label6.Location = new Point(3, 15);
			label6.Name = "label6";
			label6.Size = new Size(109, 12);
			label6.TabIndex = 21;
			label6.Text = "Move / Select - Left Click";
			label16.AutoSize = true;
			label16.Font = new Font("Microsoft Sans Serif", 6.5f);
			label16.Location = new Point(3, 43);
			label16.Name = "label16";
			label16.Size = new Size(134, 12);
			label16.TabIndex = 20;
			label16.Text = "Insert Node  - CTRL + Left Click";
			label2.AutoSize = true;
			label2.Font = new Font("Microsoft Sans Serif", 6.5f);
			label2.Location = new Point(3, 40);
			label2.Name = "label2";
			label2.Size = new Size(134, 12);
			label2.TabIndex = 20;
			label2.Text = "Insert Node  - CTRL + Left Click";
			label13.AutoSize = true;
			label13.Font = new Font("Microsoft Sans Serif", 6.5f);
			label13.Location = new Point(3, 29);
			label13.Name = "label13";
			label13.Size = new Size(94, 12);
			label13.TabIndex = 20;
			label13.Text = "Add Node  - Left Click";
			label12.AutoSize = true;
			label12.Font = new Font("Microsoft Sans Serif", 6.5f);
			label12.Location = new Point(3, 1);
			label12.Name = "label12";
			label12.Size = new Size(115, 12);
			label12.TabIndex = 19;
			label12.Text = "Pan and Scan  - Right Click";
			label5.AutoSize = true;
			label5.Font = new Font("Microsoft Sans Serif", 6.5f);
			label5.Location = new Point(3, 27);
			label5.Name = "label5";
			label5.Size = new Size(94, 12);
			label5.TabIndex = 20;
			label5.Text = "Add Node  - Left Click";
			label4.AutoSize = true;
			label4.Font = new Font("Microsoft Sans Serif", 6.5f);
			label4.Location = new Point(3, 1);
			label4.Name = "label4";
			label4.Size = new Size(115, 12);
			label4.TabIndex = 19;
			label4.Text = "Pan and Scan  - Right Click";
			ViewAll.AutoSize = true;
			ViewAll.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Italic, GraphicsUnit.Point, 0);
			ViewAll.Location = new Point(7, 117);
			ViewAll.Name = "ViewAll";
			ViewAll.Size = new Size(85, 16);
			ViewAll.TabIndex = 23;
			ViewAll.Text = "Edit All Splines";
			ViewAll.UseVisualStyleBackColor = true;
			ViewAll.CheckedChanged += new EventHandler(ViewAll_CheckedChanged);
			PropertyPanel.Anchor = (AnchorStyles.Bottom);
			PropertyPanel.BackColor = SystemColors.ControlLight;
			PropertyPanel.BorderStyle = BorderStyle.FixedSingle;
			PropertyPanel.Controls.Add(label11);
			PropertyPanel.Controls.Add(label10);
			PropertyPanel.Controls.Add(SelectPanel);
			PropertyPanel.Controls.Add(NodePanel);
			PropertyPanel.Controls.Add(label9);
			PropertyPanel.Controls.Add(fillPanel);
			PropertyPanel.Controls.Add(label8);
			PropertyPanel.Controls.Add(ColorPanel);
			PropertyPanel.Controls.Add(label3);
			PropertyPanel.Controls.Add(label17);
			PropertyPanel.Controls.Add(label1);
			PropertyPanel.Controls.Add(TenNum);
			PropertyPanel.Controls.Add(OPNum);
			PropertyPanel.Controls.Add(mwsNum);
			PropertyPanel.Controls.Add(AntiAliasBox);
			PropertyPanel.Controls.Add(Xparent);
			PropertyPanel.Controls.Add(FilledBox);
			PropertyPanel.Controls.Add(Tension);
			PropertyPanel.Controls.Add(Opaque);
			PropertyPanel.Controls.Add(ClosedBox);
			PropertyPanel.Controls.Add(lineWidth);
			PropertyPanel.Location = new Point(427, 438);
			PropertyPanel.Name = "PropertyPanel";
			PropertyPanel.Size = new Size(253, 110);
			PropertyPanel.TabIndex = 20;
			label11.AutoSize = true;
			label11.Location = new Point(181, 7);
			label11.Name = "label11";
			label11.Size = new Size(36, 13);
			label11.TabIndex = 26;
			label11.Text = "Select";
			label11.TextAlign = ContentAlignment.TopRight;
			label10.AutoSize = true;
			label10.Location = new Point(114, 7);
			label10.Name = "label10";
			label10.Size = new Size(32, 13);
			label10.TabIndex = 26;
			label10.Text = "Node";
			label10.TextAlign = ContentAlignment.TopRight;
			SelectPanel.BackColor = Color.Blue;
			SelectPanel.BorderStyle = BorderStyle.FixedSingle;
			SelectPanel.Location = new Point(224, 4);
			SelectPanel.Name = "SelectPanel";
			SelectPanel.Size = new Size(24, 18);
			SelectPanel.TabIndex = 25;
			SelectPanel.Click += new EventHandler(MultiPanel_Click);
			SelectPanel.Paint += new PaintEventHandler(ColorPanel_Paint);
			NodePanel.BackColor = Color.Red;
			NodePanel.BorderStyle = BorderStyle.FixedSingle;
			NodePanel.Location = new Point(148, 4);
			NodePanel.Name = "NodePanel";
			NodePanel.Size = new Size(24, 18);
			NodePanel.TabIndex = 25;
			NodePanel.Click += new EventHandler(MultiPanel_Click);
			NodePanel.Paint += new PaintEventHandler(ColorPanel_Paint);
			label9.AutoSize = true;
			label9.Location = new Point(63, 7);
			label9.Name = "label9";
			label9.Size = new Size(19, 13);
			label9.TabIndex = 24;
			label9.Text = "Fill";
			label9.TextAlign = ContentAlignment.MiddleRight;
			fillPanel.BackColor = Color.Cornsilk;
			fillPanel.BorderStyle = BorderStyle.FixedSingle;
			fillPanel.Location = new Point(84, 4);
			fillPanel.Name = "fillPanel";
			fillPanel.Size = new Size(24, 18);
			fillPanel.TabIndex = 23;
			fillPanel.Click += new EventHandler(MultiPanel_Click);
			fillPanel.Paint += new PaintEventHandler(ColorPanel_Paint);
			label8.AutoSize = true;
			label8.Location = new Point(3, 7);
			label8.Name = "label8";
			label8.Size = new Size(26, 13);
			label8.TabIndex = 22;
			label8.Text = "Pen";
			label8.TextAlign = ContentAlignment.TopRight;
			ColorPanel.BackColor = Color.Black;
			ColorPanel.BorderStyle = BorderStyle.FixedSingle;
			ColorPanel.Location = new Point(33, 3);
			ColorPanel.Name = "ColorPanel";
			ColorPanel.Size = new Size(24, 18);
			ColorPanel.TabIndex = 19;
			ColorPanel.Click += new EventHandler(MultiPanel_Click);
			ColorPanel.Paint += new PaintEventHandler(ColorPanel_Paint);
			label3.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label3.AutoSize = true;
			label3.Location = new Point(1, 90);
			label3.Name = "label3";
			label3.Size = new Size(43, 13);
			label3.TabIndex = 17;
			label3.Text = "Tension";
			label17.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label17.AutoSize = true;
			label17.Location = new Point(2, 44);
			label17.Name = "label17";
			label17.Size = new Size(42, 13);
			label17.TabIndex = 17;
			label17.Text = "Opacity";
			label1.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label1.AutoSize = true;
			label1.Location = new Point(2, 66);
			label1.Name = "label1";
			label1.Size = new Size(33, 13);
			label1.TabIndex = 17;
			label1.Text = "Width";
			TenNum.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			TenNum.BackColor = SystemColors.ActiveCaptionText;
			TenNum.ForeColor = Color.Red;
			TenNum.Location = new Point(120, 88);
			TenNum.Name = "TenNum";
			TenNum.Size = new Size(32, 18);
			TenNum.TabIndex = 16;
			TenNum.Text = "50";
			TenNum.TextAlign = ContentAlignment.MiddleCenter;
			OPNum.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			OPNum.BackColor = SystemColors.ActiveCaptionText;
			OPNum.ForeColor = Color.Red;
			OPNum.Location = new Point(120, 41);
			OPNum.Name = "OPNum";
			OPNum.Size = new Size(32, 18);
			OPNum.TabIndex = 16;
			OPNum.Text = "255";
			OPNum.TextAlign = ContentAlignment.MiddleCenter;
			mwsNum.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			mwsNum.BackColor = SystemColors.ActiveCaptionText;
			mwsNum.ForeColor = Color.Red;
			mwsNum.Location = new Point(120, 63);
			mwsNum.Name = "mwsNum";
			mwsNum.Size = new Size(32, 18);
			mwsNum.TabIndex = 16;
			mwsNum.Text = "1";
			mwsNum.TextAlign = ContentAlignment.MiddleCenter;
			AntiAliasBox.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			AntiAliasBox.AutoSize = true;
			AntiAliasBox.Checked = true;
			AntiAliasBox.CheckState = CheckState.Checked;
			AntiAliasBox.Location = new Point(158, 89);
			AntiAliasBox.Name = "AntiAliasBox";
			AntiAliasBox.Size = new Size(66, 17);
			AntiAliasBox.TabIndex = 15;
			AntiAliasBox.Text = "AntiAlias";
			AntiAliasBox.UseVisualStyleBackColor = true;
			AntiAliasBox.CheckedChanged += new EventHandler(AntiAliasBox_CheckedChanged);
			Xparent.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			Xparent.AutoSize = true;
			
			Xparent.Location = new Point(66, 24);
			Xparent.Name = "Xparent";
			Xparent.Size = new Size(109, 17);
			Xparent.TabIndex = 15;
			Xparent.Text = "Mask Transparent";
			Xparent.UseVisualStyleBackColor = true;
			Xparent.CheckedChanged += new EventHandler(Xparent_CheckedChanged);
			FilledBox.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			FilledBox.AutoSize = true;
			FilledBox.Enabled = false;
			FilledBox.Location = new Point(158, 66);
			FilledBox.Name = "FilledBox";
			FilledBox.Size = new Size(84, 17);
			FilledBox.TabIndex = 15;
			FilledBox.Text = "Filled Shape";
			FilledBox.UseVisualStyleBackColor = true;
			FilledBox.CheckedChanged += new EventHandler(FilledBox_CheckedChanged);
			Tension.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			Tension.LargeChange = 1;
			Tension.Location = new Point(49, 89);
			Tension.Maximum = 200;
			Tension.Name = "Tension";
			Tension.Size = new Size(68, 14);
			Tension.TabIndex = 13;
			Tension.Value = 50;
			Tension.ValueChanged += new EventHandler(Tension_ValueChanged);
			Opaque.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			Opaque.LargeChange = 1;
			Opaque.Location = new Point(49, 43);
			Opaque.Maximum = 255;
			Opaque.Name = "Opaque";
			Opaque.Size = new Size(68, 14);
			Opaque.TabIndex = 13;
			Opaque.Value = 255;
			Opaque.ValueChanged += new EventHandler(Opacity_ValueChanged);
			ClosedBox.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			ClosedBox.AutoSize = true;
			ClosedBox.Enabled = false;
			ClosedBox.Location = new Point(158, 44);
			ClosedBox.Name = "ClosedBox";
			ClosedBox.Size = new Size(92, 17);
			ClosedBox.TabIndex = 14;
			ClosedBox.Text = "Closed Shape";
			ClosedBox.UseVisualStyleBackColor = true;
			ClosedBox.CheckedChanged += new EventHandler(ClosedBox_CheckedChanged);
			lineWidth.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			lineWidth.LargeChange = 1;
			lineWidth.Location = new Point(49, 66);
			lineWidth.Minimum = 1;
			lineWidth.Name = "lineWidth";
			lineWidth.Size = new Size(68, 14);
			lineWidth.TabIndex = 13;
			lineWidth.Value = 1;
			lineWidth.ValueChanged += new EventHandler(hScrollBar1_ValueChanged);
			BGClear.Anchor = (AnchorStyles.Bottom);
			BGClear.AutoSize = true;
			BGClear.BackColor = Color.WhiteSmoke;
			BGClear.Font = new Font("Arial Narrow", 7.5f);
			BGClear.Location = new Point(2, 90);
			BGClear.Name = "BGClear";
			BGClear.Size = new Size(99, 18);
			BGClear.TabIndex = 21;
			BGClear.Text = "Delete Background";
			BGClear.UseVisualStyleBackColor = false;
			ShowHandles.Anchor = (AnchorStyles.Bottom);
			ShowHandles.AutoSize = true;
			ShowHandles.BackColor = Color.WhiteSmoke;
			ShowHandles.Checked = true;
			ShowHandles.CheckState = CheckState.Checked;
			ShowHandles.Location = new Point(2, 0);
			ShowHandles.Name = "ShowHandles";
			ShowHandles.Size = new Size(94, 17);
			ShowHandles.TabIndex = 14;
			ShowHandles.Text = "Show Handles";
			ShowHandles.UseVisualStyleBackColor = false;
			ShowHandles.CheckedChanged += new EventHandler(ClosedBox_CheckedChanged);
			ApplyLines.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			ApplyLines.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			ApplyLines.Location = new Point(3, -1);
			ApplyLines.Name = "ApplyLines";
			ApplyLines.Size = new Size(95, 24);
			ApplyLines.TabIndex = 2;
			ApplyLines.Text = "Apply Spline";
			ApplyLines.UseVisualStyleBackColor = true;
			ApplyLines.Click += new EventHandler(ApplyLines_Click);
			colorDialog1.AnyColor = true;
			colorDialog1.FullOpen = true;
			StylePanel.Anchor = (AnchorStyles.Bottom);
			StylePanel.BackColor = SystemColors.ControlDark;
			StylePanel.BorderStyle = BorderStyle.FixedSingle;
			StylePanel.Controls.Add(SCap);
			StylePanel.Controls.Add(LStyle);
			StylePanel.Controls.Add(ECap);
			StylePanel.Location = new Point(427, 548);
			StylePanel.Name = "StylePanel";
			StylePanel.Size = new Size(355, 29);
			StylePanel.TabIndex = 23;
			SCap.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			SCap.DropDownStyle = ComboBoxStyle.DropDownList;
			SCap.FormattingEnabled = true;
			ComboBox.ObjectCollection startCapItems = SCap.Items;
			object[] itemNames = new object[9]
			{
				"No Start Cap",
				"Start Arrow",
				"Start Diamond",
				"Start Flat",
				"Start Round",
				"Start Ball",
				"Start Square",
				"Start BigSquare",
				"Start Triangle"
			};
			startCapItems.AddRange(itemNames);
			SCap.Location = new Point(9, 3);
			SCap.Name = "SCap";
			SCap.Size = new Size(106, 20);
			SCap.TabIndex = 1;
			SCap.SelectedIndexChanged += new EventHandler(ALL_SelectedIndexChanged);
			LStyle.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			LStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			LStyle.FormattingEnabled = true;
			ComboBox.ObjectCollection lineStyleItems = LStyle.Items;
			object[] lineStyleNames = itemNames = new object[5]
			{
				"Solid Line",
				"Dash Line",
				"DashDot Line",
				"DashDotDot Line",
				"Dot Line"
			};
			lineStyleItems.AddRange(itemNames);
			LStyle.Location = new Point(126, 3);
			LStyle.Name = "LStyle";
			LStyle.Size = new Size(106, 20);
			LStyle.TabIndex = 1;
			LStyle.SelectedIndexChanged += new EventHandler(ALL_SelectedIndexChanged);
			ECap.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			ECap.DropDownStyle = ComboBoxStyle.DropDownList;
			ECap.FormattingEnabled = true;
			ComboBox.ObjectCollection endCapItems = ECap.Items;
			object[] endCapNames = itemNames = new object[9]
			{
				"No End Cap",
				"End Arrow",
				"End Diamond",
				"End Flat",
				"End Round",
				"End Ball",
				"End Square",
				"End BigSquare",
				"End Triangle"
			};
			endCapItems.AddRange(itemNames);
			ECap.Location = new Point(243, 3);
			ECap.Name = "ECap";
			ECap.Size = new Size(106, 20);
			ECap.TabIndex = 1;
			ECap.SelectedIndexChanged += new EventHandler(ALL_SelectedIndexChanged);
			SplineList.Anchor = (AnchorStyles.Bottom);
			SplineList.FormattingEnabled = true;
			SplineList.ItemHeight = 12;
			SplineList.Location = new Point(4, 24);
			SplineList.Name = "SplineList";
			SplineList.Size = new Size(124, 76);
			SplineList.TabIndex = 24;
			SplineList.SelectedIndexChanged += new EventHandler(SplineList_SelectedIndexChanged);
			Reset.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			Reset.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			Reset.Location = new Point(3, 20);
			Reset.Name = "Reset";
			Reset.Size = new Size(95, 24);
			Reset.TabIndex = 25;
			Reset.Text = "Clear Spline";
			Reset.UseVisualStyleBackColor = true;
			Reset.Click += new EventHandler(Reset_Click);
			Export.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			Export.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			Export.Location = new Point(3, 63);
			Export.Name = "Export";
			Export.Size = new Size(95, 24);
			Export.TabIndex = 25;
			Export.Text = "Export Splines";
			Export.UseVisualStyleBackColor = true;
			Export.Click += new EventHandler(Export_Click);
			Import.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			Import.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			Import.Location = new Point(3, 84);
			Import.Name = "Import";
			Import.Size = new Size(95, 24);
			Import.TabIndex = 25;
			Import.Text = "Import Splines";
			Import.UseVisualStyleBackColor = true;
			Import.Click += new EventHandler(Import_Click);
			openFileDialog1.FileName = "openFileDialog1";
			ApplyAll.Anchor = (AnchorStyles.Bottom);
			ApplyAll.AutoSize = true;
			ApplyAll.Font = new Font("Arial", 7f, FontStyle.Italic | FontStyle.Underline);
			ApplyAll.ForeColor = Color.Blue;
			ApplyAll.Location = new Point(0, 104);
			ApplyAll.Name = "ApplyAll";
			ApplyAll.Size = new Size(50, 13);
			ApplyAll.TabIndex = 26;
			ApplyAll.Text = "Apply All";
			ApplyAll.Click += new EventHandler(ApplyAll_Click);
			Remove.Anchor = (AnchorStyles.Bottom);
			Remove.AutoSize = true;
			Remove.Font = new Font("Arial", 7f, FontStyle.Italic | FontStyle.Underline);
			Remove.ForeColor = Color.Blue;
			Remove.Location = new Point(20, 120);
			Remove.Name = "Remove";
			Remove.Size = new Size(83, 13);
			Remove.TabIndex = 26;
			Remove.Text = "Delete Selected";
			Remove.Click += new EventHandler(Remove_Click);
			SplineName.Anchor = (AnchorStyles.Bottom);
			SplineName.BorderStyle = BorderStyle.FixedSingle;
			SplineName.Location = new Point(4, 2);
			SplineName.Name = "SplineName";
			SplineName.Size = new Size(123, 18);
			SplineName.TabIndex = 27;
			SplineName.KeyPress += new KeyPressEventHandler(textBox1_KeyPress);
			ListPanel.Anchor = (AnchorStyles.Bottom);
			ListPanel.BackColor = Color.WhiteSmoke;
			ListPanel.BorderStyle = BorderStyle.FixedSingle;
			ListPanel.Controls.Add(SplineList);
			ListPanel.Controls.Add(SaveXform);
			ListPanel.Controls.Add(ApplyAll);
			ListPanel.Controls.Add(SplineName);
			ListPanel.Controls.Add(Remove);
			ListPanel.Location = new Point(189, 438);
			ListPanel.Name = "ListPanel";
			ListPanel.Size = new Size(135, 139);
			ListPanel.TabIndex = 28;
			SaveXform.Anchor = (AnchorStyles.Bottom);
			SaveXform.AutoSize = true;
			SaveXform.Font = new Font("Arial", 7f, FontStyle.Italic | FontStyle.Underline);
			SaveXform.ForeColor = Color.Blue;
			SaveXform.Location = new Point(54, 104);
			SaveXform.Name = "SaveXform";
			SaveXform.Size = new Size(78, 13);
			SaveXform.TabIndex = 26;
			SaveXform.Text = "Save Transform";
			SaveXform.Click += new EventHandler(SaveXform_Click);
			SpinePanel.Anchor = (AnchorStyles.Bottom);
			SpinePanel.BackColor = Color.LightGray;
			SpinePanel.BorderStyle = BorderStyle.FixedSingle;
			SpinePanel.Controls.Add(ViewAll);
			SpinePanel.Controls.Add(Clone);
			SpinePanel.Controls.Add(Export);
			SpinePanel.Controls.Add(ApplyLines);
			SpinePanel.Controls.Add(Reset);
			SpinePanel.Controls.Add(Import);
			SpinePanel.Location = new Point(324, 438);
			SpinePanel.Name = "SpinePanel";
			SpinePanel.Size = new Size(103, 139);
			SpinePanel.TabIndex = 29;
			Clone.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			Clone.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			Clone.Location = new Point(3, 42);
			Clone.Name = "Clone";
			Clone.Size = new Size(95, 24);
			Clone.TabIndex = 26;
			Clone.Text = "Clone Spline";
			Clone.UseVisualStyleBackColor = true;
			Clone.Click += new EventHandler(Clone_Click);
			ActionPanel.Anchor = (AnchorStyles.Bottom);
			ActionPanel.BackColor = Color.WhiteSmoke;
			ActionPanel.BorderStyle = BorderStyle.FixedSingle;
			ActionPanel.Controls.Add(ReDoButton);
			ActionPanel.Controls.Add(cancelbutton);
			ActionPanel.Controls.Add(BGClear);
			ActionPanel.Controls.Add(buttonOK);
			ActionPanel.Controls.Add(ShowHandles);
			ActionPanel.Location = new Point(681, 437);
			ActionPanel.Name = "ActionPanel";
			ActionPanel.Size = new Size(100, 110);
			ActionPanel.TabIndex = 30;
			ReDoButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			ReDoButton.Location = new Point(2, 17);
			ReDoButton.Name = "ReDoButton";
			ReDoButton.Size = new Size(95, 24);
			ReDoButton.TabIndex = 22;
			ReDoButton.Text = "Erase Lines";
			ReDoButton.TextAlign = ContentAlignment.TopCenter;
			ReDoButton.UseVisualStyleBackColor = true;
			ReDoButton.Click += new EventHandler(RedoLines_Click);
			XFormPanel.Anchor = (AnchorStyles.Bottom);
			XFormPanel.BackColor = Color.WhiteSmoke;
			XFormPanel.BackgroundImageLayout = ImageLayout.None;
			XFormPanel.BorderStyle = BorderStyle.FixedSingle;
			XFormPanel.Controls.Add(label14);
			XFormPanel.Controls.Add(label15);
			XFormPanel.Controls.Add(label21);
			XFormPanel.Controls.Add(label19);
			XFormPanel.Controls.Add(label20);
			XFormPanel.Controls.Add(label22);
			XFormPanel.Controls.Add(label25);
			XFormPanel.Location = new Point(6, 514);
			XFormPanel.Name = "XFormPanel";
			XFormPanel.Size = new Size(182, 64);
			XFormPanel.TabIndex = 19;
			label14.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label14.AutoSize = true;
			label14.Font = new Font("Microsoft Sans Serif", 6.5f);
			label14.Location = new Point(3, 29);
			label14.Name = "label14";
			label14.Size = new Size(160, 12);
			label14.TabIndex = 22;
			label14.Text = "Size Evenly-SHFT+CTRL+Right Click";
			label15.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label15.AutoSize = true;
			label15.Font = new Font("Microsoft Sans Serif", 6.5f);
			label15.Location = new Point(3, 15);
			label15.Name = "label15";
			label15.Size = new Size(152, 12);
			label15.TabIndex = 22;
			label15.Text = "Resize Shape  - SHIFT + Right Click";
			label19.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label19.AutoSize = true;
			label19.Font = new Font("Microsoft Sans Serif", 6.5f);
			label19.Location = new Point(3, 3);
			label19.Name = "label19";
			label19.Size = new Size(145, 12);
			label19.TabIndex = 22;
			label19.Text = "Move Shape  - CTRL + Right Click";
			label20.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label20.AutoSize = true;
			label20.Font = new Font("Microsoft Sans Serif", 6.5f);
			label20.Location = new Point(3, -11);
			label20.Name = "label20";
			label20.Size = new Size(139, 12);
			label20.TabIndex = 22;
			label20.Text = "Rotate Shape - ALT + Right Click";
			label22.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label22.AutoSize = true;
			label22.Font = new Font("Microsoft Sans Serif", 6.5f);
			label22.Location = new Point(3, -63);
			label22.Name = "label22";
			label22.Size = new Size(109, 12);
			label22.TabIndex = 21;
			label22.Text = "Move / Select - Left Click";
			label25.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label25.AutoSize = true;
			label25.Font = new Font("Microsoft Sans Serif", 6.5f);
			label25.Location = new Point(3, -76);
			label25.Name = "label25";
			label25.Size = new Size(115, 12);
			label25.TabIndex = 19;
			label25.Text = "Pan and Scan  - Right Click";
			pictureBox1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			pictureBox1.BackgroundImage = LorveTec.Properties.Resources.avatarBG1;
			pictureBox1.Location = new Point(0, 437);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(797, 139);
			pictureBox1.TabIndex = 31;
			pictureBox1.TabStop = false;
			label21.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			label21.AutoSize = true;
			label21.Font = new Font("Microsoft Sans Serif", 6.5f);
			label21.Location = new Point(3, 44);
			label21.Name = "label21";
			label21.Size = new Size(141, 12);
			label21.TabIndex = 22;
			label21.Text = "Rotate Shape  - ALT + Right Click";
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoValidate = AutoValidate.EnablePreventFocusChange;
			BackColor = SystemColors.Control;
			BackgroundImageLayout = ImageLayout.None;
			CancelButton = cancelbutton;
			base.ClientSize = new Size(794, 579);
			base.Controls.Add(PreViewBMP);
			base.Controls.Add(ActionPanel);
			base.Controls.Add(SpinePanel);
			base.Controls.Add(XFormPanel);
			base.Controls.Add(ListPanel);
			base.Controls.Add(StylePanel);
			base.Controls.Add(PropertyPanel);
			base.Controls.Add(instructions);
			base.Controls.Add(pictureBox1);
			DoubleBuffered = true;
			base.Font = new Font("Microsoft Sans Serif", 7f);
			base.KeyPreview = true;
			base.Location = new Point(0, 0);
			base.Name = "EffectPluginConfigDialog";
			base.StartPosition = FormStartPosition.Manual;
			base.Tag = "false";
			Text = "v";
			base.WindowState = FormWindowState.Maximized;
			base.Load += new EventHandler(EffectPluginConfigDialog_Load);
			Paint += new PaintEventHandler(EffectPluginConfigDialog_Paint);
			KeyDown += new KeyEventHandler(EffectPluginConfigDialog_KeyDown);
			Resize += new EventHandler(EffectPluginConfigDialog_Resize);
			base.Controls.SetChildIndex(pictureBox1, 0);
			base.Controls.SetChildIndex(instructions, 0);
			base.Controls.SetChildIndex(PropertyPanel, 0);
			base.Controls.SetChildIndex(StylePanel, 0);
			base.Controls.SetChildIndex(ListPanel, 0);
			base.Controls.SetChildIndex(XFormPanel, 0);
			base.Controls.SetChildIndex(SpinePanel, 0);
			base.Controls.SetChildIndex(ActionPanel, 0);
			base.Controls.SetChildIndex(PreViewBMP, 0);
			instructions.ResumeLayout(false);
			instructions.PerformLayout();
			PropertyPanel.ResumeLayout(false);
			PropertyPanel.PerformLayout();
			StylePanel.ResumeLayout(false);
			ListPanel.ResumeLayout(false);
			ListPanel.PerformLayout();
			SpinePanel.ResumeLayout(false);
			SpinePanel.PerformLayout();
			ActionPanel.ResumeLayout(false);
			ActionPanel.PerformLayout();
			XFormPanel.ResumeLayout(false);
			XFormPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
		}

		private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
		{
			MyBounds = base.EffectSourceSurface.Bounds;
			// The checkerboard is rendered once at image size and reused on every redraw.
			CheckerBG = new Bitmap(MyBounds.Width, MyBounds.Height);
			Surface surface = new Surface(base.EffectSourceSurface.Size);
			surface.ClearWithCheckerboardPattern();
			Bitmap bitmap = new RenderArgs(surface).Bitmap;
			Graphics graphics = Graphics.FromImage(CheckerBG);
			graphics.DrawImage(bitmap, 0, 0);
			graphics.Dispose();
			surface.Dispose();
			GC.Collect();
			OverlayBMP = new Bitmap(MyBounds.Width, MyBounds.Height);
			// When the image is no larger than the preview, the preview shrinks to the image and
			// is centred horizontally, so panning has nothing to clamp on that axis.
			if (PreViewBMP.Width >= MyBounds.Width)
			{
				PreViewBMP.Width = MyBounds.Width;
				PreViewBMP.Left = (ClientRectangle.Width - PreViewBMP.Width) / 2;
			}
			if (PreViewBMP.Height >= MyBounds.Height)
			{
				PreViewBMP.Height = MyBounds.Height;
			}
			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			Text = EffectPlugin.StaticName + " ver. " + version.Major + "." + version.Minor + "." + version.Build;
			// The combos start at index 0 because DrawGraphics and ApplyChanges index SECap and
			// DStyle with SelectedIndex, and -1 would throw.
			SCap.SelectedIndex = 0;
			ECap.SelectedIndex = 0;
			LStyle.SelectedIndex = 0;
			base.WindowState = FormWindowState.Maximized;
		}

		private unsafe void savebutton_Click(object sender, EventArgs e)
		{
			// Bakes the unapplied current curve into the overlay first, so it is part of the
			// output.
			ApplyChanges();
			Bitmap outputBitmap = new Bitmap(MyBounds.Width, MyBounds.Height);
			Bitmap sourceBitmap = new RenderArgs(base.EffectSourceSurface).Bitmap;
			Graphics graphics = Graphics.FromImage(outputBitmap);
			graphics.CompositingMode = CompositingMode.SourceOver;
			// Mask mode copies the source, then replaces each pixel's alpha with the overlay's.
			// Both bitmaps are new 32bpp ARGB bitmaps with alpha at byte 3. Pixel (col 2, row 1)
			// with stride 400 uses byte 400 + 8 + 3 = 411. Where no curve was drawn the overlay is
			// transparent, so the output is transparent there too.
			if (Xparent.Checked)
			{
				graphics.DrawImage(sourceBitmap, 0, 0);
				System.Drawing.Imaging.BitmapData outputData = outputBitmap.LockBits(new Rectangle(0, 0, MyBounds.Width, MyBounds.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, outputBitmap.PixelFormat);
				System.Drawing.Imaging.BitmapData overlayData = OverlayBMP.LockBits(new Rectangle(0, 0, MyBounds.Width, MyBounds.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, OverlayBMP.PixelFormat);
				byte* overlayPixels = (byte*)(void*)overlayData.Scan0;
				byte* outputPixels = (byte*)(void*)outputData.Scan0;
				for (int i = 0; i < MyBounds.Height; i++)
				{
					for (int j = 0; j < MyBounds.Width; j++)
					{
						outputPixels[i * outputData.Stride + 4 * j + 3] = overlayPixels[i * overlayData.Stride + 4 * j + 3];
					}
				}
				outputBitmap.UnlockBits(outputData);
				OverlayBMP.UnlockBits(overlayData);
			}
			else
			{
				// Without masking, the overlay goes over the source, or over an empty bitmap when
				// Delete Background is checked.
				if (!BGClear.Checked)
				{
					graphics.DrawImage(sourceBitmap, 0, 0);
				}
				graphics.DrawImage(OverlayBMP, 0, 0);
			}
			outputBitmap.Save(Path.GetTempPath() + "VALBEVIA.bmp");
			graphics.Dispose();
			sourceBitmap.Dispose();
			outputBitmap.Dispose();
			// Set before FinishTokenUpdate so the token written from the dialog carries Save true.
			saver = true;
			FinishTokenUpdate();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Draws Nodes permanently into OverlayBMP with the same pen, brush and curve choice that
		/// DrawGraphics previews. Any exception is swallowed and nothing is drawn.
		/// </summary>
		private void ApplyChanges()
		{
			try
			{
				Graphics graphics = Graphics.FromImage(OverlayBMP);
				graphics.CompositingMode = CompositingMode.SourceOver;
				if (AntiAliasBox.Checked)
				{
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
				}
				else
				{
					graphics.SmoothingMode = SmoothingMode.None;
				}
				// The scrollbar runs 0 to 200, so tension runs 0.0 to 2.0; the default 50 gives
				// 0.5.
				float curveTension = (float)Tension.Value / 100f;
				Color backColor = ColorPanel.BackColor;
				Pen pen = new Pen(backColor);
				// Opacity becomes the alpha of both the pen and the brush; Opaque 128 with a red
				// pen gives ARGB(128,255,0,0).
				pen.Color = Color.FromArgb(Opaque.Value, (int)backColor.R, (int)backColor.G, (int)backColor.B);
				pen.Width = Convert.ToSingle(lineWidth.Value);
				pen.DashStyle = (DashStyle)DStyle[LStyle.SelectedIndex];
				pen.StartCap = (LineCap)SECap[SCap.SelectedIndex];
				pen.EndCap = (LineCap)SECap[ECap.SelectedIndex];
				backColor = fillPanel.BackColor;
				SolidBrush solidBrush = new SolidBrush(backColor);
				solidBrush.Color = Color.FromArgb(Opaque.Value, (int)backColor.R, (int)backColor.G, (int)backColor.B);
				// A curve needs at least two nodes. Closed and unfilled draws an outline, closed
				// and filled draws only the fill, and anything else draws an open curve.
				if (Nodes.Length > 1)
				{
					if (ClosedBox.Checked && !FilledBox.Checked)
					{
						graphics.DrawClosedCurve(pen, Nodes, curveTension, FillMode.Alternate);
					}
					else if (ClosedBox.Checked & FilledBox.Checked)
					{
						graphics.FillClosedCurve(solidBrush, Nodes, FillMode.Alternate, curveTension);
					}
					else
					{
						graphics.DrawCurve(pen, Nodes, curveTension);
					}
				}
				pen.Dispose();
				solidBrush.Dispose();
				graphics.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Left-drag on a node moves that node. Right-drag picks its mode from the modifiers: Shift
		/// scales X and Y separately, Shift+Ctrl scales uniformly, Alt rotates, Ctrl moves, and no
		/// modifier pans.
		/// </summary>
		private void PreViewBMP_MouseMove(object sender, MouseEventArgs e)
		{
			if (MoveFlag)
			{
				// Writes into the array in place, so a curve loaded from the list by reference is
				// changed in the list too.
				Nodes[NodeSelect].X = e.X + PanBase.X;
				Nodes[NodeSelect].Y = e.Y + PanBase.Y;
				DrawGraphics();
			}
			if (PanFlag)
			{
				motion = new Point(e.X, e.Y);
				if (ModifierKeys != 0)
				{
					if (ModifierKeys == Keys.Shift || ModifierKeys == (Keys.Shift | Keys.Control))
					{
						if (Nodes.Length > 0)
						{
							anchor = true;
						}
						// The factor is the current distance from Center over the press distance.
						// With centre 100, press 150 and now 200 it is 100/50.1, about 2.0. The
						// +0.1 keeps the divisor from being zero when the press lies on the
						// centre.
						double scaleX = ((double)motion.X - (double)Center.X) / ((double)premotion.X - (double)Center.X + 0.1);
						double scaleY = scaleX;
						if (ModifierKeys == Keys.Shift)
						{
							scaleY = ((double)motion.Y - (double)Center.Y) / ((double)premotion.Y - (double)Center.Y + 0.1);
						}
						Nodes = MyUtils.ScaleArray(cloneNodes, Center, scaleX, scaleY);
						if (ViewAll.Checked)
						{
							scaleX = ((double)motion.X - (double)FullCenter.X) / ((double)premotion.X - (double)FullCenter.X + 0.1);
							scaleY = scaleX;
							if (ModifierKeys == Keys.Shift)
							{
								scaleY = ((double)motion.Y - (double)FullCenter.Y) / ((double)premotion.Y - (double)FullCenter.Y + 0.1);
							}
							for (int i = 0; i < Splines.Count; i++)
							{
								Point[] spline = (Point[])Splines[i];
								// Saved curves are scaled from the untouched Splines entries into
								// cloneSplines, so each move is relative to the press.
								cloneSplines[i] = MyUtils.ScaleArray(spline, FullCenter, scaleX, scaleY);
							}
						}
					}
					else if (ModifierKeys == Keys.Alt)
					{
						if (Nodes.Length > 0)
						{
							anchor = true;
						}
						// Both angles use Center.X minus the mouse X, mirroring X; RotateArray
						// gets the press angle and the current angle.
						double currentAngle = Math.Atan2((double)((double)motion.Y - (double)Center.Y), (double)((double)Center.X - (double)motion.X));
						double endRad = Math.Atan2((double)((double)premotion.Y - (double)Center.Y), (double)((double)Center.X - (double)premotion.X));
						Nodes = MyUtils.RotateArray(cloneNodes, Center, endRad, currentAngle);
						if (ViewAll.Checked)
						{
							currentAngle = Math.Atan2((double)((double)motion.Y - (double)FullCenter.Y), (double)((double)FullCenter.X - (double)motion.X));
							endRad = Math.Atan2((double)((double)premotion.Y - (double)FullCenter.Y), (double)((double)FullCenter.X - (double)premotion.X));
							for (int j = 0; j < Splines.Count; j++)
							{
								Point[] spline = (Point[])Splines[j];
								cloneSplines[j] = MyUtils.RotateArray(spline, FullCenter, endRad, currentAngle);
							}
						}
					}
					else if (ModifierKeys == Keys.Control)
					{
						anchor = false;
						// Moves are incremental: premotion advances each event, and the shift
						// applies to the current Nodes and cloneSplines rather than to the
						// snapshots.
						int shiftX = motion.X - premotion.X;
						premotion.X = motion.X;
						int shiftY = motion.Y - premotion.Y;
						premotion.Y = motion.Y;
						Nodes = MyUtils.ShiftArray(Nodes, shiftX, shiftY);
						if (ViewAll.Checked)
						{
							for (int k = 0; k < Splines.Count; k++)
							{
								Point[] spline = (Point[])cloneSplines[k];
								cloneSplines[k] = MyUtils.ShiftArray(spline, shiftX, shiftY);
							}
						}
					}
				}
				else
				{
					// Dragging right by 10 lowers PanBase.X by 10, so the image follows the mouse.
					// With a 2000-wide image and a 774-wide preview, X is clamped to 0..1226.
					int panX = premotion.X - motion.X + PanBase.X;
					premotion.X = motion.X;
					int panY = premotion.Y - motion.Y + PanBase.Y;
					premotion.Y = motion.Y;
					if (PreViewBMP.Width < MyBounds.Width)
					{
						PanBase.X = MyUtils.clamp(panX, 0, MyBounds.Width - PreViewBMP.Width);
					}
					if (PreViewBMP.Height < MyBounds.Height)
					{
						PanBase.Y = MyUtils.clamp(panY, 0, MyBounds.Height - PreViewBMP.Height);
					}
				}
				DrawGraphics();
			}
		}

		/// <summary>
		/// Rebuilds the whole frame at image size, then copies the region starting at PanBase into
		/// the preview through CreateGraphics. Exceptions are swallowed, so a failed frame leaves
		/// the preview as it was.
		/// </summary>
		private void DrawGraphics()
		{
			// Closed and filled shapes need more than two nodes. Both boxes are unchecked while
			// disabled, and their handlers skip redrawing then, so this does not recurse.
			ClosedBox.Enabled = Nodes.Length > 2;
			FilledBox.Enabled = ClosedBox.Enabled;
			if (!ClosedBox.Enabled)
			{
				ClosedBox.Checked = false;
			}
			if (!FilledBox.Enabled)
			{
				FilledBox.Checked = false;
			}
			try
			{
				Bitmap frameBitmap = new Bitmap(MyBounds.Width, MyBounds.Height);
				Bitmap sourceBitmap = new RenderArgs(base.EffectSourceSurface).Bitmap;
				Graphics graphics = Graphics.FromImage(frameBitmap);
				graphics.CompositingMode = CompositingMode.SourceOver;
				if (AntiAliasBox.Checked)
				{
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
				}
				else
				{
					graphics.SmoothingMode = SmoothingMode.None;
				}
				graphics.DrawImage(CheckerBG, 0, 0);
				graphics.DrawImage(sourceBitmap, 0, 0);
				graphics.DrawImage(OverlayBMP, 0, 0);
				float curveTension = (float)Tension.Value / 100f;
				Color backColor = ColorPanel.BackColor;
				Pen pen = new Pen(backColor);
				pen.Color = Color.FromArgb(Opaque.Value, (int)backColor.R, (int)backColor.G, (int)backColor.B);
				pen.Width = Convert.ToSingle(lineWidth.Value);
				pen.DashStyle = (DashStyle)DStyle[LStyle.SelectedIndex];
				pen.StartCap = (LineCap)SECap[SCap.SelectedIndex];
				pen.EndCap = (LineCap)SECap[ECap.SelectedIndex];
				backColor = fillPanel.BackColor;
				SolidBrush solidBrush = new SolidBrush(backColor);
				solidBrush.Color = Color.FromArgb(Opaque.Value, (int)backColor.R, (int)backColor.G, (int)backColor.B);
				if (Nodes.Length > 1)
				{
					if (ClosedBox.Checked && !FilledBox.Checked)
					{
						graphics.DrawClosedCurve(pen, Nodes, curveTension, FillMode.Alternate);
					}
					else if (ClosedBox.Checked & FilledBox.Checked)
					{
						graphics.FillClosedCurve(solidBrush, Nodes, FillMode.Alternate, curveTension);
					}
					else
					{
						graphics.DrawCurve(pen, Nodes, curveTension);
					}
				}
				pen.Dispose();
				solidBrush.Dispose();
				// Edit All curves are always drawn open in the select color with one pen, whatever
				// their original style.
				if (ViewAll.Checked && cloneSplines.Count > 0)
				{
					Point[] spline = new Point[0];
					Pen splinePen = new Pen(SelectPanel.BackColor);
					for (int i = 0; i < cloneSplines.Count; i++)
					{
						spline = (Point[])cloneSplines[i];
						if (spline.Length > 1)
						{
							graphics.DrawCurve(splinePen, spline, curveTension);
						}
					}
					splinePen.Dispose();
				}
				// Handles are 10-pixel circles centred on each node; their radius matches the
				// 5-pixel hit test in CheckNode.
				if (Nodes.Length > 0 && ShowHandles.Checked)
				{
					for (int j = 0; j < Nodes.Length; j++)
					{
						if (j == NodeSelect)
						{
							Pen selectedNodePen = new Pen(SelectPanel.BackColor);
							graphics.DrawEllipse(selectedNodePen, Nodes[j].X - 5, Nodes[j].Y - 5, 10, 10);
							selectedNodePen.Dispose();
						}
						else
						{
							Pen nodePen = new Pen(NodePanel.BackColor);
							graphics.DrawEllipse(nodePen, Nodes[j].X - 5, Nodes[j].Y - 5, 10, 10);
							nodePen.Dispose();
						}
					}
					if (anchor)
					{
						Pen centerPen = new Pen(SelectPanel.BackColor);
						graphics.DrawEllipse(centerPen, Center.X - 5, Center.Y - 5, 10, 10);
						centerPen.Dispose();
					}
				}
				Graphics previewGraphics = PreViewBMP.CreateGraphics();
				previewGraphics.CompositingMode = CompositingMode.SourceOver;
				previewGraphics.DrawImage(frameBitmap, PreViewBMP.ClientRectangle, PanBase.X, PanBase.Y, PreViewBMP.Bounds.Width, PreViewBMP.Bounds.Height, GraphicsUnit.Pixel);
				previewGraphics.Dispose();
				graphics.Dispose();
				sourceBitmap.Dispose();
				frameBitmap.Dispose();
				GC.Collect();
			}
			catch (Exception)
			{
			}
		}

		private void PreViewBMP_MouseDown(object sender, MouseEventArgs e)
		{
			premotion = new Point(e.X, e.Y);
			// Converts the press to image coordinates before any hit test or node insertion uses
			// it.
			fixmotion = new Point(e.X + PanBase.X, e.Y + PanBase.Y);
			if (Nodes.Length > 0)
			{
				Center = MyUtils.Centroid(Nodes);
			}
			if (e.Button == MouseButtons.Right)
			{
				PanFlag = true;
				cloneNodes = (Point[])Nodes.Clone();
				if (!ViewAll.Checked)
				{
					return;
				}
				// Shallow copy of the list; FullCenter then averages the centroids with integer
				// division. Centroids (100,100) and (300,200) give (200,150).
				cloneSplines = (ArrayList)Splines.Clone();
				FullCenter = default(Point);
				for (int i = 0; i < cloneSplines.Count; i++)
				{
					Point[] spline = (Point[])cloneSplines[i];
					Point centroid = MyUtils.Centroid(spline);
					FullCenter.X += centroid.X;
					FullCenter.Y += centroid.Y;
				}
				if (cloneSplines.Count > 0)
				{
					FullCenter.X /= cloneSplines.Count;
					FullCenter.Y /= cloneSplines.Count;
				}
			}
			else
			{
			    if (e.Button == MouseButtons.Left)
			    {
                    // A hit starts a node drag and blocks adding a node at the same spot.
                    if (CheckNode())
			        {
			            MoveFlag = true;
			            return;
			        }

			        // Ctrl-click inserts at NodeSelect, which keeps its last value when CheckNode
			        // misses. Without a selection nothing happens.
			        if (ModifierKeys == Keys.Control)
			        {
			            if (NodeSelect < 0)
			            {
			                return;
			            }

			            Nodes = MyUtils.InsertP(Nodes, NodeSelect, fixmotion);
			            NodeSelect = -1;
			            return;
			        }

			        // A plain click that hits no node appends a node at the end of the curve.
			        Array.Resize(ref Nodes, Nodes.Length + 1);
			        ref Point newNode = ref Nodes[Nodes.Length - 1];
			        newNode = fixmotion;
			    }
			    return;
			}

		}

		/// <summary>
		/// Ends every drag mode and redraws without the centre marker.
		/// </summary>
		private void PreViewBMP_MouseUp(object sender, MouseEventArgs e)
		{
			PanFlag = false;
			MoveFlag = false;
			anchor = false;
			DrawGraphics();
		}

		/// <summary>
		/// Shows the new width and redraws the preview.
		/// </summary>
		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			mwsNum.Text = lineWidth.Value.ToString();
			DrawGraphics();
		}

		private void Opacity_ValueChanged(object sender, EventArgs e)
		{
			OPNum.Text = Opaque.Value.ToString();
			DrawGraphics();
		}

		private void PreViewBMP_Paint(object sender, PaintEventArgs e)
		{
			DrawGraphics();
		}

		/// <summary>
		/// Tests fixmotion against every node within 5 pixels. The loop does not stop on a hit, so
		/// when nodes overlap the highest index is selected. It needs MouseDown to have set
		/// fixmotion first.
		/// </summary>
		private bool CheckNode()
		{
			if (Nodes.Length == 0)
			{
				return false;
			}
			bool result = false;
			for (int i = 0; i < Nodes.Length; i++)
			{
				if (MyUtils.PythagP(Nodes[i], fixmotion) <= 5.0)
				{
					result = true;
					NodeSelect = i;
				}
			}
			return result;
		}

		/// <summary>
		/// ShowHandles also uses this handler, so its toggle redraws only while ClosedBox is
		/// enabled.
		/// </summary>
		private void ClosedBox_CheckedChanged(object sender, EventArgs e)
		{
			if (ClosedBox.Enabled)
			{
				DrawGraphics();
			}
		}

		private void FilledBox_CheckedChanged(object sender, EventArgs e)
		{
			if (FilledBox.Enabled)
			{
				DrawGraphics();
			}
		}

		private void Tension_ValueChanged(object sender, EventArgs e)
		{
			TenNum.Text = Tension.Value.ToString();
			DrawGraphics();
		}

		private void AntiAliasBox_CheckedChanged(object sender, EventArgs e)
		{
			DrawGraphics();
		}

		private void PreViewBMP_LoadCompleted(object sender, AsyncCompletedEventArgs e)
		{
			DrawGraphics();
		}

		private void EffectPluginConfigDialog_Paint(object sender, PaintEventArgs e)
		{
			DrawGraphics();
		}

		/// <summary>
		/// Bakes the current curve into the overlay, then stores it. With a list item selected it
		/// replaces that entry; otherwise it appends while fewer than 100 are stored. Array.Resize
		/// then gives Nodes a new empty array, so the stored array keeps its points.
		/// </summary>
		private void ApplyLines_Click(object sender, EventArgs e)
		{
			if (Nodes.Length == 0)
			{
				return;
			}
			ApplyChanges();
			if (SplineList.SelectedIndex > -1)
			{
				Splines[SplineList.SelectedIndex] = Nodes;
			}
			else if (Splines.Count < 100)
			{
				Splines.Add(Nodes);
				SplineList.Items.Add("Spline" + Convert.ToString(SplineList.Items.Count + 1));
			}
			else
			{
				MessageBox.Show("Too Many Splines in List (Max 99)", "List Full", MessageBoxButtons.OK);
			}
			Array.Resize(ref Nodes, 0);
			NodeSelect = -1;
			SplineList.SelectedIndex = -1;
			DrawGraphics();
		}

		/// <summary>
		/// Shared by the four color swatches. A cancelled dialog keeps the color it was given, so
		/// the swatch does not change.
		/// </summary>
		private void MultiPanel_Click(object sender, EventArgs e)
		{
			Panel panel = (Panel)sender;
			colorDialog1.Color = panel.BackColor;
			colorDialog1.ShowDialog();
			panel.BackColor = colorDialog1.Color;
			DrawGraphics();
		}

		private void ALL_SelectedIndexChanged(object sender, EventArgs e)
		{
			DrawGraphics();
		}

		/// <summary>
		/// Discards only the working curve; the overlay and the saved list stay as they are.
		/// </summary>
		private void Reset_Click(object sender, EventArgs e)
		{
			Array.Resize(ref Nodes, 0);
			NodeSelect = -1;
			SplineList.SelectedIndex = -1;
			DrawGraphics();
		}

		/// <summary>
		/// Removes the selected node; it works even with a child control focused because the form
		/// previews keys.
		/// </summary>
		private void EffectPluginConfigDialog_KeyDown(object sender, KeyEventArgs e)
		{
			if (NodeSelect >= 0 && e.KeyCode == Keys.Delete)
			{
				Nodes = MyUtils.RemoveP(Nodes, NodeSelect);
				NodeSelect = -1;
				DrawGraphics();
			}
		}

		/// <summary>
		/// Removes the same index from Splines and SplineList so the two stay aligned.
		/// </summary>
		private void Remove_Click(object sender, EventArgs e)
		{
			if (SplineList.SelectedIndex != -1 && SplineList.Items.Count > 0 && SplineList.SelectedIndex < Splines.Count)
			{
				int selectedIndex = SplineList.SelectedIndex;
				Splines.RemoveAt(selectedIndex);
				SplineList.Items.RemoveAt(selectedIndex);
			}
		}

		/// <summary>
		/// Selection is refused in Edit All mode. Otherwise the stored array becomes Nodes by
		/// reference, so node drags edit the saved entry.
		/// </summary>
		private void SplineList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SplineList.SelectedIndex == -1 || ViewAll.Checked)
			{
				SplineList.SelectedIndex = -1;
			}
			else if (SplineList.Items.Count > 0 && SplineList.SelectedIndex < Splines.Count)
			{
				Nodes = (Point[])Splines[SplineList.SelectedIndex];
				NodeSelect = -1;
				DrawGraphics();
			}
		}

		/// <summary>
		/// Writes two objects in order, the curve list and then the names; Import_Click reads them
		/// back in the same order.
		/// </summary>
		private void Export_Click(object sender, EventArgs e)
		{
			if (Splines.Count > 0)
			{
				saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				saveFileDialog1.Filter = "Spline Files (.spf)|*.spf|All Files (*.*)|*.*";
				saveFileDialog1.FilterIndex = 1;
				saveFileDialog1.AddExtension = true;
				if (saveFileDialog1.ShowDialog() == DialogResult.OK)
				{
					string[] splineNames = new string[SplineList.Items.Count];
					SplineList.Items.CopyTo(splineNames, 0);
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					using (FileStream serializationStream = File.OpenWrite(saveFileDialog1.FileName))
					{
						binaryFormatter.Serialize(serializationStream, Splines);
						binaryFormatter.Serialize(serializationStream, splineNames);
					}
				}
				DrawGraphics();
			}
		}

		private void Import_Click(object sender, EventArgs e)
		{
			openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			openFileDialog1.FileName = "*.spf";
			openFileDialog1.Filter = "Spline Files (.spf)|*.spf|All Files (*.*)|*.*";
			openFileDialog1.FilterIndex = 1;
			openFileDialog1.RestoreDirectory = true;
			if (openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				// The binder limits what Deserialize may build to the list, point, point-array,
				// string-array and object-array types.
				binaryFormatter.Binder = new SplineFileBinder();
				string[] splineNames;
				using (FileStream serializationStream = File.OpenRead(openFileDialog1.FileName))
				{
					Splines = (ArrayList)binaryFormatter.Deserialize(serializationStream);
					splineNames = (string[])binaryFormatter.Deserialize(serializationStream);
				}
				SplineList.Items.Clear();
				// Names are read by curve index, so a file with fewer names than curves throws and
				// reaches the message box.
				for (int i = 0; i < Splines.Count; i++)
				{
					SplineList.Items.Add(splineNames[i]);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
			}
		}

		/// <summary>
		/// With Edit All on, the transformed copies first replace the list. Each curve then goes
		/// through Nodes into ApplyChanges, using the current pen settings for all of them.
		/// Unchecking ViewAll then runs Reset_Click.
		/// </summary>
		private void ApplyAll_Click(object sender, EventArgs e)
		{
			if (Splines.Count == 0)
			{
				return;
			}
			if (ViewAll.Checked)
			{
				Splines = (ArrayList)cloneSplines.Clone();
			}
			NodeSelect = -1;
			for (int i = 0; i < Splines.Count; i++)
			{
				Nodes = (Point[])Splines[i];
				ApplyChanges();
			}
			Array.Resize(ref Nodes, 0);
			NodeSelect = -1;
			ViewAll.Checked = false;
			DrawGraphics();
		}

		private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter renames the selected list entry, but only with non-empty text.
			if (SplineList.SelectedIndex > -1 && e.KeyChar == '\r' && SplineName.Text != "")
			{
				SplineList.Items[SplineList.SelectedIndex] = SplineName.Text;
			}
		}

		/// <summary>
		/// Each swatch repaint triggers a full preview redraw.
		/// </summary>
		private void ColorPanel_Paint(object sender, PaintEventArgs e)
		{
			DrawGraphics();
		}

		private void PreViewBMP_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Clears every baked curve; the saved list and the current nodes are kept.
		/// </summary>
		private void RedoLines_Click(object sender, EventArgs e)
		{
			Graphics graphics = Graphics.FromImage(OverlayBMP);
			graphics.Clear(Color.Transparent);
			graphics.Dispose();
			SplineList.SelectedIndex = -1;
			DrawGraphics();
		}

		/// <summary>
		/// Copies the selected curve into a new array, so later edits leave the saved entry alone.
		/// Clearing the selection means Apply appends a new curve.
		/// </summary>
		private void Clone_Click(object sender, EventArgs e)
		{
			if (SplineList.SelectedIndex != -1)
			{
				NodeSelect = -1;
				Array.Resize(ref Nodes, 0);
				Point[] selectedSpline = (Point[])Splines[SplineList.SelectedIndex];
				Array.Resize(ref Nodes, selectedSpline.Length);
				Array.Copy(selectedSpline, Nodes, selectedSpline.Length);
				SplineList.SelectedIndex = -1;
				DrawGraphics();
			}
		}

		/// <summary>
		/// Takes a fresh working copy when turned on. Both directions discard the current curve.
		/// </summary>
		private void ViewAll_CheckedChanged(object sender, EventArgs e)
		{
			if (ViewAll.Checked)
			{
				cloneSplines = (ArrayList)Splines.Clone();
			}
			Reset_Click(sender, e);
		}

		/// <summary>
		/// Keeps the form maximized and locks its minimum and maximum size to the current size.
		/// </summary>
		private void EffectPluginConfigDialog_Resize(object sender, EventArgs e)
		{
			Control form = (Control)sender;
			base.WindowState = FormWindowState.Maximized;
			base.MinimumSize = form.Size;
			base.MaximumSize = form.Size;
			DrawGraphics();
		}

		protected override void WndProc(ref Message message)
		{
			// For message 274, WParam is masked with 0xFFF0, which clears the low four bits,
			// before comparing with 61456. For example, 61458 also matches, and a matching message
			// never reaches base.WndProc.
			if (message.Msg == 274)
			{
				int sysCommand = message.WParam.ToInt32() & 0xFFF0;
				if (sysCommand == 61456)
				{
					return;
				}
			}
			base.WndProc(ref message);
		}

		/// <summary>
		/// Commits the Edit All transforms into the list without drawing anything.
		/// </summary>
		private void SaveXform_Click(object sender, EventArgs e)
		{
			if (Splines.Count == 0)
			{
				return;
			}
			if (ViewAll.Checked)
			{
				Splines = (ArrayList)cloneSplines.Clone();
			}
			NodeSelect = -1;
			Array.Resize(ref Nodes, 0);
			ViewAll.Checked = false;
			DrawGraphics();
		}

		/// <summary>
		/// DrawGraphics does not read Xparent, so the mask only affects the OK output.
		/// </summary>
		private void Xparent_CheckedChanged(object sender, EventArgs e)
		{
			if (Xparent.Enabled)
			{
				DrawGraphics();
			}
		}

		private sealed class SplineFileBinder : SerializationBinder
		{
			/// <summary>
			/// Resolves the stored type name and returns it only if it is one of the five allowed
			/// types. An unknown type resolves to null and also throws, which aborts Deserialize.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == typeof(ArrayList) || type == typeof(Point) || type == typeof(Point[]) || type == typeof(string[]) || type == typeof(object[]))
				{
					return type;
				}
				throw new SerializationException("Unexpected type in spline file: " + typeName);
			}
		}
	}
}
