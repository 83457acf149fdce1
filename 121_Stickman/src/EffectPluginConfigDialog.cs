/*
 * Provides the Paint.NET configuration window in which a stick figure of joints and bones is posed
 * with the mouse over a grid, the source layer, or both. The joint and bone lists live in the
 * dialog and are copied to and from the effect token by InitTokenFromDialog and
 * InitDialogFromToken. FinishTokenUpdate pushes changes after drags, scaling and line-width edits.
 * Mouse-down picks a mode (pin, rotate, pan, move selected, move single), mouse-move applies it,
 * and mouse-up clears it and restores bone lengths by spreading outward from fixed joints. Poses
 * are saved to and loaded from XML files, and backgrounds are rebuilt at the chosen opacity.
 */
using PaintDotNet.Effects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Stickman
{
    /// <summary>
    /// Holds the live pose in JointList and BoneList; the effect token only receives it when
    /// FinishTokenUpdate runs InitTokenFromDialog.
    /// </summary>
    public class EffectPluginConfigDialog
        : EffectConfigDialog
    {
        private IContainer components;
        private Button buttonOK;
        private PictureBox pictureBox1;
        private GroupBox groupBox1;
        private RadioButton radioLayerGrid;
        private RadioButton radioLayer;
        private RadioButton radioGrid;
        private Label lblOpacitySlider;
        private TrackBar TrackBarOpacity;
        private Button buttonCancel;
        private ToolTip toolTip1;
        private TrackBar trackBarScale;
        private Label label2;
        private CheckBox ghostcheckBox;
        private PictureBox pictureBox2;

        /// <summary>
        /// Mouse position from the last mouse-down or mouse-move; each move applies the difference
        /// between the new position and this one, then overwrites it.
        /// </summary>
        private PointF _Previous;
        private string dlgTitleString;
        /// <summary>
        /// Scale in force before the latest scale-bar change; ApplyScale divides by it to undo that
        /// scale before multiplying by scaleFigure.
        /// </summary>
        private float oldscaleFigure;
        private Pen _Pen = new Pen(Color.Black);
        /// <summary>
        /// Current figure scale as a fraction, trackBarScale.Value / 100, so the bar's 10–300 range
        /// gives 0.1 to 3.0.
        /// </summary>
        private float scaleFigure = 1.0f;
        /// <summary>
        /// Set by Alt+right and Alt+left mouse-down respectively and cleared on mouse-up; in
        /// MouseMove panMode is checked first and excludes every other drag mode.
        /// </summary>
        private bool rotateMode;
        private bool panMode;
        /// <summary>
        /// Pivot of the current rotation: a pinned joint, or the average of all joint positions
        /// when none is pinned.
        /// </summary>
        private PointF rotateOrigin;
        /// <summary>
        /// Point where the rotation drag began; its distance from rotateOrigin sets the radius of
        /// the rotation guide circle.
        /// </summary>
        private PointF rotateSize;
        /// <summary>
        /// Joints in index order; Connector From and To values are indices into this list, and
        /// joint 0 is drawn as the head centre.
        /// </summary>
        private List<Vertex> JointList = new List<Vertex>();
        /// <summary>
        /// Snapshot of joint positions drawn in light gray behind the figure while the ghost check
        /// box is on.
        /// </summary>
        private List<Vertex> GhostJoints = new List<Vertex>();
        private List<Connector> BoneList = new List<Connector>();
        private List<Connector> GhostBones = new List<Connector>();
        /// <summary>
        /// Joint positions captured when a rotation drag starts; every move rotates these by
        /// totalRadians, so the whole-pixel rounding in RotatePoint does not build up from event to
        /// event.
        /// </summary>
        private List<Vertex> RotateList = new List<Vertex>();
        /// <summary>
        /// Direction from rotateOrigin to the previously recorded mouse position, compared with the
        /// newer direction on each move to get the angle step.
        /// </summary>
        private Vector baseVector;
        /// <summary>
        /// Left-drag modes chosen in MouseDown from the hit joint: MoveSelected drags every
        /// selected joint together, MoveSingle drags the one active joint while keeping bone
        /// lengths.
        /// </summary>
        private bool MoveSelected;
        private bool MoveSingle;
        private NumericUpDown brushWidth;
        private Label label1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem quickhelpToolStripMenuItem;
        private ToolStripMenuItem usermanualToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem morepluginstoolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private StatusStrip statusStrip1;
        private GroupBox groupBox2;

        /// <summary>
        /// Source layer bitmap captured in Load; the background handlers build faded copies from it
        /// rather than from the image on screen. Being static, it is shared by every instance of
        /// the dialog.
        /// </summary>
        public static Bitmap srcLayerBmp { get; private set; }
        /// <summary>
        /// Angle accumulated since the rotation drag began, reset to zero on each Alt+right
        /// mouse-down.
        /// </summary>
        public double totalRadians { get; private set; }

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called for a fresh token; its empty joint and bone lists make InitDialogFromToken build
        /// the default pose.
        /// </summary>
        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken();
        }

        /// <summary>
        /// Runs through FinishTokenUpdate. Vertex and Connector are classes (their fields are
        /// changed through foreach variables), so AddRange puts the dialog's own objects into the
        /// token's lists, and later edits to those joints are visible there too.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;
            
             token.t_showGrid = radioGrid.Checked;
             token.t_showLayer = radioLayer.Checked;
             token.t_showBoth = radioLayerGrid.Checked;
             token.t_opacityValue = TrackBarOpacity.Value;
             token.t_showGhost = ghostcheckBox.Checked;
             token.t_lineThickness = (float)brushWidth.Value;
             token.t_JointList.Clear();
             token.t_JointList.AddRange(JointList);
             token.t_BoneList.Clear();
             token.t_BoneList.AddRange(BoneList);
             token.t_GhostJoints.Clear();
             token.t_GhostJoints.AddRange(GhostJoints);
             token.t_GhostBones.Clear();
             token.t_GhostBones.AddRange(GhostBones);

        }

        /// <summary>
        /// An empty joint or bone list in the token means there is no saved pose, so the default
        /// 13-joint, 12-bone figure is added; otherwise joints are rebuilt from their locations
        /// only, which drops pin, selection and active flags. Setting the radio buttons fires their
        /// CheckedChanged handlers, which rebuild the background.
        /// </summary>
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            radioGrid.Checked = token.t_showGrid;
            radioLayer.Checked = token.t_showLayer;
            radioLayerGrid.Checked = token.t_showBoth;
            // TrackBarOpacity accepts only 1–100, so a token value outside that range makes this
            // setter throw.
            TrackBarOpacity.Value = token.t_opacityValue;
            ghostcheckBox.Checked = token.t_showGhost;
            if (token.t_JointList.Count == 0)
            {
                //Joints
                JointList.Add(new Vertex(new PointF(310, 122))); //Head
                JointList.Add(new Vertex(new PointF(319, 177))); //Neck
                JointList.Add(new Vertex(new PointF(314, 196)));
                JointList.Add(new Vertex(new PointF(311, 221)));
                JointList.Add(new Vertex(new PointF(321, 247)));
                JointList.Add(new Vertex(new PointF(263, 311)));
                JointList.Add(new Vertex(new PointF(262, 398)));
                JointList.Add(new Vertex(new PointF(409, 240)));
                JointList.Add(new Vertex(new PointF(492, 238)));
                JointList.Add(new Vertex(new PointF(236, 207)));
                JointList.Add(new Vertex(new PointF(195, 139)));
                JointList.Add(new Vertex(new PointF(390, 175)));
                JointList.Add(new Vertex(new PointF(466, 153)));
                // The token is updated here before the bones exist; the bone branch below updates
                // it again.
                FinishTokenUpdate();
            }
            else
            {
                JointList.Clear();
                foreach (Vertex joint in token.t_JointList)
                {
                    JointList.Add(new Vertex(joint.loc));
                }
            }
            if (token.t_BoneList.Count == 0)
            {
                //Bones
                BoneList.Add(new Connector(0, 1, JointList)); //Head-Neck
                BoneList.Add(new Connector(1, 2, JointList));
                BoneList.Add(new Connector(2, 3, JointList));
                BoneList.Add(new Connector(3, 4, JointList));
                BoneList.Add(new Connector(4, 5, JointList));
                BoneList.Add(new Connector(5, 6, JointList));
                BoneList.Add(new Connector(4, 7, JointList));
                BoneList.Add(new Connector(7, 8, JointList));
                BoneList.Add(new Connector(2, 9, JointList));
                BoneList.Add(new Connector(9, 10, JointList));
                BoneList.Add(new Connector(2, 11, JointList));
                BoneList.Add(new Connector(11, 12, JointList));
                FinishTokenUpdate();
            }
            else
            {
                BoneList.Clear();
                foreach (Connector bone in token.t_BoneList)
                {
                    // Bones are rebound to the dialog's JointList so that their indices refer to
                    // the rebuilt joints.
                    BoneList.Add(new Connector(bone.From, bone.To, JointList));
                }
            }
            // Ghost lists are seeded from the current pose only while they are still empty, so a
            // later call keeps the existing snapshot.
            if (GhostJoints.Count == 0)
            {
                foreach (Vertex joint in JointList)
                {
                    GhostJoints.Add(new Vertex(new PointF(joint.loc.X, joint.loc.Y)));
                }
            }
            if (GhostBones.Count == 0)
            {
                foreach (Connector bone in BoneList)
                {
                    GhostBones.Add(new Connector(bone.From, bone.To, JointList));
                }
            }
            // The NumericUpDown throws if the stored thickness lies outside its 1–100 range.
            brushWidth.Value = (decimal)token.t_lineThickness;
        }
        /// <summary>
        /// Builds the layout: the 640×526 pictureBox1 is the editing canvas wired to the paint and
        /// mouse handlers; opacity runs 1–100 starting at 100, scale runs 10–300 starting at 100,
        /// line thickness starts at 3 with a minimum of 1, and radioLayer starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectPluginConfigDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioLayerGrid = new System.Windows.Forms.RadioButton();
            this.radioGrid = new System.Windows.Forms.RadioButton();
            this.radioLayer = new System.Windows.Forms.RadioButton();
            this.TrackBarOpacity = new System.Windows.Forms.TrackBar();
            this.lblOpacitySlider = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ghostcheckBox = new System.Windows.Forms.CheckBox();
            this.trackBarScale = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.brushWidth = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quickhelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usermanualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.morepluginstoolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScale)).BeginInit();
            this.brushWidth.BeginInit();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(772, 531);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(60, 30);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Отмена";
            this.toolTip1.SetToolTip(this.buttonCancel, "Закрывает плагин без операций обработки открытых или загруженных существующих фиг" +
        "ур");
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // buttonOK
            //
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(694, 531);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(60, 30);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.toolTip1.SetToolTip(this.buttonOK, "Закрывает плагин с отображением текущей фигуры на слое");
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // groupBox1
            //
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.radioLayerGrid);
            this.groupBox1.Controls.Add(this.radioGrid);
            this.groupBox1.Controls.Add(this.radioLayer);
            this.groupBox1.Controls.Add(this.TrackBarOpacity);
            this.groupBox1.Controls.Add(this.lblOpacitySlider);
            this.groupBox1.Location = new System.Drawing.Point(655, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(180, 174);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Фон ";
            //
            // radioLayerGrid
            //
            this.radioLayerGrid.AutoSize = true;
            this.radioLayerGrid.Location = new System.Drawing.Point(19, 81);
            this.radioLayerGrid.Name = "radioLayerGrid";
            this.radioLayerGrid.Size = new System.Drawing.Size(131, 17);
            this.radioLayerGrid.TabIndex = 2;
            this.radioLayerGrid.Text = "Исходный слой и сетка";
            this.toolTip1.SetToolTip(this.radioLayerGrid, "Наложение статической сетки над исходным слоем");
            this.radioLayerGrid.UseVisualStyleBackColor = true;
            this.radioLayerGrid.CheckedChanged += new System.EventHandler(this.radioLayerGrid_CheckedChanged);
            //
            // radioGrid
            //
            this.radioGrid.AutoSize = true;
            this.radioGrid.BackColor = System.Drawing.Color.Transparent;
            this.radioGrid.Location = new System.Drawing.Point(19, 21);
            this.radioGrid.Name = "radioGrid";
            this.radioGrid.Size = new System.Drawing.Size(72, 17);
            this.radioGrid.TabIndex = 0;
            this.radioGrid.Text = "Линии сетки";
            this.toolTip1.SetToolTip(this.radioGrid, "Отображает статическую сетку как фон");
            this.radioGrid.UseVisualStyleBackColor = false;
            this.radioGrid.CheckedChanged += new System.EventHandler(this.radioGrid_CheckedChanged);
            //
            // radioLayer
            //
            this.radioLayer.AutoSize = true;
            this.radioLayer.Checked = true;
            this.radioLayer.Location = new System.Drawing.Point(19, 51);
            this.radioLayer.Name = "radioLayer";
            this.radioLayer.Size = new System.Drawing.Size(88, 17);
            this.radioLayer.TabIndex = 1;
            this.radioLayer.TabStop = true;
            this.radioLayer.Text = "Исходный слой";
            this.toolTip1.SetToolTip(this.radioLayer, "Использует исходный слой как фон");
            this.radioLayer.UseVisualStyleBackColor = true;
            this.radioLayer.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            //
            // TrackBarOpacity
            //
            this.TrackBarOpacity.BackColor = System.Drawing.SystemColors.Control;
            this.TrackBarOpacity.Location = new System.Drawing.Point(9, 126);
            this.TrackBarOpacity.Maximum = 100;
            this.TrackBarOpacity.Minimum = 1;
            this.TrackBarOpacity.Name = "TrackBarOpacity";
            this.TrackBarOpacity.Size = new System.Drawing.Size(164, 45);
            this.TrackBarOpacity.TabIndex = 3;
            this.TrackBarOpacity.TickFrequency = 10;
            this.TrackBarOpacity.Value = 100;
            this.TrackBarOpacity.ValueChanged += new System.EventHandler(this.TrackBarOpacity_ValueChanged);
            //
            // lblOpacitySlider
            //
            this.lblOpacitySlider.AutoSize = true;
            this.lblOpacitySlider.Location = new System.Drawing.Point(16, 110);
            this.lblOpacitySlider.Name = "lblOpacitySlider";
            this.lblOpacitySlider.Size = new System.Drawing.Size(43, 13);
            this.lblOpacitySlider.TabIndex = 4;
            this.lblOpacitySlider.Text = "Непрозрачность";
            //
            // ghostcheckBox
            //
            this.ghostcheckBox.AutoSize = true;
            this.ghostcheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ghostcheckBox.Location = new System.Drawing.Point(9, 121);
            this.ghostcheckBox.Name = "ghostcheckBox";
            this.ghostcheckBox.Size = new System.Drawing.Size(119, 17);
            this.ghostcheckBox.TabIndex = 18;
            this.ghostcheckBox.Text = "Оттиск текущей фигуры";
            this.toolTip1.SetToolTip(this.ghostcheckBox, "Включение/Отключение исходного контура фигуры");
            this.ghostcheckBox.UseVisualStyleBackColor = false;
            this.ghostcheckBox.CheckedChanged += new System.EventHandler(this.ghostcheckBox_CheckedChanged);
            //
            // trackBarScale
            //
            this.trackBarScale.Location = new System.Drawing.Point(7, 38);
            this.trackBarScale.Maximum = 300;
            this.trackBarScale.Minimum = 10;
            this.trackBarScale.Name = "trackBarScale";
            this.trackBarScale.Size = new System.Drawing.Size(168, 45);
            this.trackBarScale.TabIndex = 5;
            this.trackBarScale.TickFrequency = 25;
            this.trackBarScale.Value = 100;
            this.trackBarScale.ValueChanged += new System.EventHandler(this.trackBarScale_ValueChanged);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Масштаб";
            //
            // brushWidth
            //
            this.brushWidth.Location = new System.Drawing.Point(94, 88);
            this.brushWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.brushWidth.Name = "brushWidth";
            this.brushWidth.Size = new System.Drawing.Size(44, 20);
            this.brushWidth.TabIndex = 22;
            this.brushWidth.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.brushWidth.ValueChanged += new System.EventHandler(this.brushWidth_ValueChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "Толщина линии";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(844, 24);
            this.menuStrip1.TabIndex = 24;
            this.menuStrip1.Text = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripSeparator,
            this.saveToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "Файл";
            //
            // openToolStripMenuItem
            //
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.openToolStripMenuItem.Text = "Открыть";
            this.openToolStripMenuItem.ToolTipText = "Открыть/Загрузить существующую фигуру";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            //
            // toolStripSeparator
            //
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(143, 6);
            //
            // saveToolStripMenuItem
            //
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.saveToolStripMenuItem.Text = "Сохранить";
            this.saveToolStripMenuItem.ToolTipText = "Сохранить эту фигуру";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(143, 6);
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.exitToolStripMenuItem.Text = "Выход";
            this.exitToolStripMenuItem.ToolTipText = "Закрыть StickMan без обработки фигуры";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // helpToolStripMenuItem
            //
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.quickhelpToolStripMenuItem,
            this.usermanualToolStripMenuItem,
            this.toolStripSeparator5,
            this.morepluginstoolStripMenuItem4,
            this.toolStripSeparator3,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Справка";
            //
            // quickhelpToolStripMenuItem
            //
            this.quickhelpToolStripMenuItem.Image = Stickman.Properties.Resources.HelpIcon;
            this.quickhelpToolStripMenuItem.Name = "quickhelpToolStripMenuItem";
            this.quickhelpToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.quickhelpToolStripMenuItem.Text = "Краткая справка";
            this.quickhelpToolStripMenuItem.ToolTipText = "Открывает окно \'Справка\'";
            this.quickhelpToolStripMenuItem.Click += new System.EventHandler(this.quickhelpToolStripMenuItem_Click);
            //
            // usermanualToolStripMenuItem
            //
            this.usermanualToolStripMenuItem.Image = Stickman.Properties.Resources.Icon1;
            this.usermanualToolStripMenuItem.Name = "usermanualToolStripMenuItem";
            this.usermanualToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.usermanualToolStripMenuItem.Text = "Руководство пользователя";
            this.usermanualToolStripMenuItem.ToolTipText = "Открывает руководство пользователя (PDF)";
            this.usermanualToolStripMenuItem.Click += new System.EventHandler(this.usermanualToolStripMenuItem_Click);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(150, 6);
            //
            // morepluginstoolStripMenuItem4
            //
            this.morepluginstoolStripMenuItem4.Image = Stickman.Properties.Resources.PluginIcon;
            this.morepluginstoolStripMenuItem4.Name = "morepluginstoolStripMenuItem4";
            this.morepluginstoolStripMenuItem4.Size = new System.Drawing.Size(153, 22);
            this.morepluginstoolStripMenuItem4.Text = "Больше плагинов...";
            this.morepluginstoolStripMenuItem4.ToolTipText = "Открывает в браузере страницу плагинов paint.net";
            this.morepluginstoolStripMenuItem4.Click += new System.EventHandler(this.morepluginstoolStripMenuItem4_Click);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(150, 6);
            //
            // aboutToolStripMenuItem
            //
            this.aboutToolStripMenuItem.Image = Stickman.Properties.Resources.InfoIcon;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.aboutToolStripMenuItem.Text = "Подробно...";
            this.aboutToolStripMenuItem.ToolTipText = "Подробно о StickMan";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            //
            // toolStripStatusLabel1
            //
            this.toolStripStatusLabel1.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(171, 17);
            this.toolStripStatusLabel1.Text = "Позиция мыши: X:      Y:      ";
            //
            // toolStripStatusLabel2
            //
            this.toolStripStatusLabel2.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(145, 17);
            this.toolStripStatusLabel2.Text = "    Последний выбор: X:      Y:    ";
            //
            // toolStripStatusLabel3
            //
            this.toolStripStatusLabel3.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(117, 17);
            this.toolStripStatusLabel3.Text = "    Текущее действие";
            //
            // statusStrip1
            //
            this.statusStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3});
            this.statusStrip1.Location = new System.Drawing.Point(0, 569);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(844, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 21;
            //
            // pictureBox2
            //
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox2.Location = new System.Drawing.Point(650, 369);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(190, 150);
            this.pictureBox2.TabIndex = 20;
            this.pictureBox2.TabStop = false;
            //
            // pictureBox1
            //
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(6, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(640, 526);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.ghostcheckBox);
            this.groupBox2.Controls.Add(this.brushWidth);
            this.groupBox2.Controls.Add(this.trackBarScale);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Location = new System.Drawing.Point(655, 211);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(180, 150);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Фигура ";
            //
            // EffectPluginConfigDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(844, 591);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.EnableInstanceOpacity = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.Text = "StickMan";
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScale)).EndInit();
            this.brushWidth.EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Pushes the final pose into the token before closing, so the host sees the state as it
        /// was when OK was pressed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
           FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes without calling FinishTokenUpdate or setting DialogResult.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Load
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            srcLayerBmp = this.EffectSourceSurface.CreateAliasedBitmap();
            if (radioGrid.Checked)
            {
                pictureBox1.Image = new Bitmap(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                pictureBox1.BackgroundImage = null;
            }
            if (radioLayer.Checked)
            {
                pictureBox1.BackgroundImage = new Bitmap(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = null;
            }
            if (radioLayerGrid.Checked)
            {
                pictureBox1.BackgroundImage = new Bitmap(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = new Bitmap(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
            }
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            dlgTitleString = EffectPlugin.StaticName + string.Format(" v{0}.{1}.{2}", ver.Major, ver.Minor, ver.Revision);
            Text = dlgTitleString;
        }
        #endregion

        #region Draw To Plugin DialogBox
        /// <summary>
        /// Draw order sets the layering: ghost first, then the figure, then joint markers on top,
        /// then the rotation guide during an Alt+right drag.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if(ghostcheckBox.Checked) DrawGhostFigure(e);
            DrawStickfigure(e);
            CircleJoints(e);
            if (rotateMode == true)
            {
                DrawRotationCircle(e, rotateOrigin, rotateSize, _Previous);
            }
        }

        /// <summary>
        /// Draws a gray circle of radius |outer − origin| around the pivot, a white handle where
        /// the line toward the mouse meets it, and a red cross at the pivot. Example: origin
        /// (100,100) and outer (130,140) give radius 50; a mouse at (100,200) points straight down,
        /// so the handle sits at about (100,150).
        /// </summary>
        private void DrawRotationCircle(PaintEventArgs e, PointF origin, PointF outer, PointF mse)
        {
            Pen _rcirclePen = new Pen(Color.Gray);
            _rcirclePen.Width = 1;
            Pen _rsegmentPen = new Pen(Color.Red);
            _rsegmentPen.Width = 1;
            SolidBrush rbrush = new SolidBrush(Color.White);
            float radius;
            try
            {
                using (_rcirclePen)
                using (_rsegmentPen)
                using (rbrush)
                {
                    radius = getP2Plength(origin, outer);
                    e.Graphics.DrawEllipse(_rcirclePen, origin.X - (float)radius, origin.Y - (float)radius, radius * 2, radius * 2);
                    Vector baseVector = Vector.Subtract(Vector.Create(mse), Vector.Create(origin));
                    Vector endPoint = Vector.Multiply(radius, Vector.Normalize(baseVector));
                    e.Graphics.DrawEllipse(_rcirclePen, (float)(origin.X + endPoint.X - 4), (float)(origin.Y + endPoint.Y - 4), 9, 9);
                    e.Graphics.FillEllipse(rbrush, (float)(origin.X + endPoint.X -3), (float)(origin.Y + endPoint.Y - 3), 7, 7);
                    e.Graphics.DrawLine(_rsegmentPen, origin.X, origin.Y - 4, origin.X, origin.Y + 4);
                    e.Graphics.DrawLine(_rsegmentPen, origin.X - 4, origin.Y, origin.X + 4, origin.Y);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("Ошибка операции обработки вращения круга\n\n" + err.Message + err.ToString());
            }
        }


        /// <summary>
        /// The head is a circle centred on joint 0 that passes through joint 1, so the loop starts
        /// at bone 1 and leaves out bone 0 (joints 0–1 in the default figure); the default joints
        /// (310,122) and (319,177) give a radius of about 55.7.
        /// </summary>
        private void DrawStickfigure(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Black);
            pen.Width = (float)brushWidth.Value;
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
            using (pen)
            {
                //head
                float radius = getP2Plength(JointList[0].loc,JointList[1].loc);
                e.Graphics.DrawEllipse(pen, JointList[0].loc.X - radius, JointList[0].loc.Y - radius, radius * 2, radius * 2);
                //body
                for (int index = 1; index < BoneList.Count; index++)
                {
                    e.Graphics.DrawLine(pen, JointList[BoneList[index].From].loc, JointList[BoneList[index].To].loc);
                }
            }
        }

        /// <summary>
        /// Draws the ghost snapshot at the current line width; a failure while drawing the head or
        /// body is reported and ends drawing early, so the remaining parts are skipped.
        /// </summary>
        private void DrawGhostFigure(PaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(Color.White);
            Pen gpen = new Pen(Color.LightGray);
            gpen.Width = (float)brushWidth.Value;
            using(brush)
            {
                using (gpen)
                {
                    //head
                    float radius;
                    try
                    {
                        radius = getP2Plength(GhostJoints[0].loc, GhostJoints[1].loc);
                        e.Graphics.DrawEllipse(gpen, GhostJoints[0].loc.X - radius, GhostJoints[0].loc.Y - radius, radius * 2, radius * 2);
                    }
                    catch (Exception err)
                    {
                        MessageBox.Show("Ошибка операции обработки головы.\n\n" + err.Message + err.ToString());
                        return;
                    }
                    //body
                    try
                    {
                        for (int index = 0; index < GhostBones.Count; index++)
                        {
                            e.Graphics.DrawLine(gpen, GhostJoints[GhostBones[index].From].loc, GhostJoints[GhostBones[index].To].loc);
                        }
                    }
                    catch (Exception err)
                    {
                        MessageBox.Show("Ошибка операции обработки туловища.\n\n" + err.Message + err.ToString());
                        return;
                    }
                    //draw point handles
                    using (List<Vertex>.Enumerator gitem = GhostJoints.GetEnumerator())
                    {
                        while (gitem.MoveNext())
                        {
                            Vertex current = gitem.Current;
                            e.Graphics.FillEllipse(brush, current.loc.X - 4, current.loc.Y - 4, 8, 8);
                            e.Graphics.DrawEllipse(gpen, current.loc.X - 4, current.loc.Y - 4, 8, 8);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Right+Alt starts a rotation, right alone toggles pins, left with Alt pans, left with
        /// Ctrl toggles selection, and a left press on an unpinned joint starts a move. A joint is
        /// hit when it lies in a 9×9 box from click−4 up to click+5; for a click at (100,100) that
        /// means X and Y from 96 up to, but not including, 105.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox ee = (PictureBox)sender;
            _Previous = new PointF(e.X, e.Y);
            toolStripStatusLabel2.Text = string.Format("     Последний выбор: X: {0}  Y: {1}", e.X.ToString(), e.Y.ToString());
            if (e.Button == MouseButtons.Right)
            {
                if ((ModifierKeys & Keys.Alt) == Keys.Alt)
                {
                    bool hasPin = false;
                    float sumX = 0;
                    float sumY = 0;
                    // If several joints are pinned, the last one in list order becomes the pivot;
                    // with none pinned the centroid is used, so (0,0), (10,0) and (20,30) give
                    // (10,10).
                    foreach (Vertex item in JointList)
                    {
                        sumX += item.loc.X;
                        sumY += item.loc.Y;
                        if (item.IsPinned == true)
                        {
                            rotateOrigin = item.loc;
                            hasPin = true;
                        }
                    }
                    if (!hasPin) rotateOrigin = new PointF(sumX / JointList.Count, sumY / JointList.Count);
                    rotateMode = true;
                    rotateSize = new PointF(e.X, e.Y);
                    baseVector = Vector.Subtract(Vector.Create(rotateSize), Vector.Create(rotateOrigin));
                    totalRadians = 0;
                    ee.Cursor = Cursors.Hand;
                    // RotateList is refilled in JointList order so that its indices line up with
                    // JointList during the drag.
                    RotateList.Clear();
                    foreach (Vertex item in JointList)
                    {
                        RotateList.Add(new Vertex(item.loc));
                    }
                    ee.Refresh();
                    return;
                }

                RectangleF rect = new RectangleF(e.X - 4, e.Y - 4, 9, 9);
                // Every joint outside the box is unpinned, so after a right-click only joints
                // under the cursor can be pinned; pinning also clears selection.
                foreach (Vertex item in JointList)
                {
                    if (rect.Contains(item.loc))
                    {
                        item.IsPinned = !item.IsPinned;
                        item.IsSelected = false;
                        toolStripStatusLabel3.Text = "Переключение состояния фиксации";
                    }
                    else item.IsPinned = false;
                }
                ee.Refresh();
                return;
            }
            RectangleF rectangle = new RectangleF(e.X - 4, e.Y - 4, 9, 9);
            // Alt with the left button only sets panMode; the hit test below still runs, but
            // MouseMove checks panMode first, so the pan takes precedence.
            if ((ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                ee.Cursor = Cursors.SizeAll;
                panMode = true;
            }
            // Selection is toggled before the hit test, so a Ctrl-click that selects a joint also
            // starts MoveSelected for the same drag; pinned joints cannot be selected.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                foreach (Vertex item in JointList)
                {
                    if (rectangle.Contains(item.loc) && item.IsPinned == false)
                    {
                        item.IsSelected = !item.IsSelected;
                        toolStripStatusLabel3.Text = "Переключение многократного выбора";
                    }
                }
            }
            MoveSingle = false;
            MoveSelected = false;
            // The scan stops at the first pinned joint inside the box, so joints later in the list
            // under the same cursor are not picked.
            foreach (Vertex item in JointList)
            {
                if (rectangle.Contains(item.loc))
                {
                    if (!item.IsPinned)
                    {
                        if (item.IsSelected)
                        {
                            MoveSelected = true;
                        }
                        else
                        {
                            MoveSingle = true;
                            item.IsActive = true;
                        }
                    }
                    else break;
                }
            }
            ee.Refresh();
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            toolStripStatusLabel1.Text = string.Format("Позиция мыши: X: {0}  Y: {1}", e.X.ToString(), e.Y.ToString());
            // Copy of the previous position taken before any branch runs; the single-joint move
            // subtracts it to get the same delta as _Previous.
            PointF diff = _Previous;
            // Every joint, pinned or not, shifts by the mouse delta: previous (50,50) and current
            // (53,48) move each joint by (+3,−2).
            if(panMode)
            {
                toolStripStatusLabel3.Text = "Перемещение фигуры";
                foreach (Vertex item in JointList)
                {
                    item.loc.X -= _Previous.X;
                    item.loc.X += e.X;
                    item.loc.Y -= _Previous.Y;
                    item.loc.Y += e.Y;
                }
            }
            else
            {
                if (rotateMode)
                {
                    toolStripStatusLabel3.Text = "Поворот фигуры";
                    // On the first move after mouse-down both vectors come from the same point, so
                    // no angle is added.
                    Vector currentVector = Vector.Subtract(Vector.Create(_Previous), Vector.Create(rotateOrigin));
                    if (!Vector.Equals(currentVector, baseVector) && !Vector.EqualsZero(baseVector) && !Vector.EqualsZero(currentVector))
                    {
                        // Clamping the dot product to [−1,1] stops Math.Acos from returning NaN
                        // when rounding pushes it just outside that range, and the sign of the
                        // cross product picks the turning direction. Example: unit vectors (1,0)
                        // and (0,1) give a dot of 0, so the step is π/2.
                        totalRadians += Math.Acos(Math.Max(-1.0, Math.Min(1.0, Vector.Dot(Vector.Normalize(baseVector), Vector.Normalize(currentVector))))) * Math.Sign(Vector.Cross(baseVector, currentVector));
                        for (int index = 0; index < RotateList.Count; index++)
                        {
                            // A joint that sits exactly on the pivot, such as the pinned one, is
                            // left in place.
                            if (RotateList[index].loc != rotateOrigin) JointList[index].loc = RotatePoint(RotateList[index].loc, rotateOrigin, totalRadians);
                        }
                    }
                    baseVector = currentVector;
                }
                // Selected joints move by the delta with no bone-length constraint; lengths are
                // restored on mouse-up.
                if (MoveSelected)
                {
                    toolStripStatusLabel3.Text = "Перемещение выбранных точек";
                    foreach (Vertex item in JointList)
                    {
                        if (item.IsSelected)
                        {
                            item.loc.X -= _Previous.X;
                            item.loc.X += e.X;
                            item.loc.Y -= _Previous.Y;
                            item.loc.Y += e.Y;
                        }
                    }
                }
                if (MoveSingle)
                {
                    toolStripStatusLabel3.Text = "Перемещение единичной точки";
                    foreach (Vertex vertex in JointList)
                    {
                        // Every joint that is neither dragged nor pinned is marked for
                        // repositioning; DJC counts them, and each repair below clears one.
                        vertex.IsDirty = !vertex.IsActive && !vertex.IsPinned;
                        if (vertex.IsActive)
                        {
                            vertex.loc.X -= diff.X;
                            vertex.loc.X += e.X;
                            vertex.loc.Y -= diff.Y;
                            vertex.loc.Y += e.Y;
                            int DJC = GetDirtyJointCount(JointList);
                            foreach (Connector bone in BoneList)
                            {
                                // A pinned neighbour pulls the dragged joint back to bone length,
                                // so the joint slides on a circle around the pin instead of
                                // stretching the bone.
                                if ((bone.From == JointList.IndexOf(vertex)) && JointList[bone.To].IsPinned)
                                {
                                    InvKinetic(JointList[bone.From], JointList[bone.To], bone.Length);
                                }
                                if ((bone.To == JointList.IndexOf(vertex)) && JointList[bone.From].IsPinned)
                                {
                                    InvKinetic(JointList[bone.To], JointList[bone.From], bone.Length);
                                }
                                // An unpinned neighbour is pulled to bone length along its line to
                                // the dragged joint and marked clean; continue skips the reverse
                                // test for this bone.
                                if ((bone.From == JointList.IndexOf(vertex)) && (JointList[bone.To].IsDirty))
                                {
                                    InvKinetic(JointList[bone.To], JointList[bone.From], bone.Length);
                                    JointList[bone.To].IsDirty = false;
                                    DJC--;
                                    continue;
                                }
                                if ((bone.To == JointList.IndexOf(vertex)) && (JointList[bone.From].IsDirty))
                                {
                                    InvKinetic(JointList[bone.From], JointList[bone.To], bone.Length);
                                    JointList[bone.From].IsDirty = false;
                                    DJC--;
                                }
                            }
                            // Spreads the repair outward: each bone with exactly one clean end
                            // moves its dirty end to bone length from the clean one, and pin
                            // constraints are applied again on each pass. The loop ends only when
                            // DJC reaches zero, so every dirty joint must be reachable through
                            // BoneList from a clean joint.
                            while (DJC != 0)
                            {
                                foreach (Connector bone2 in BoneList)
                                {
                                    if (JointList[bone2.To].IsPinned)
                                    {
                                        InvKinetic(JointList[bone2.From], JointList[bone2.To], bone2.Length);
                                    }
                                    if (JointList[bone2.From].IsPinned)
                                    {
                                        InvKinetic(JointList[bone2.To], JointList[bone2.From], bone2.Length);
                                    }
                                    if ((JointList[bone2.To].IsDirty) && !JointList[bone2.From].IsDirty)
                                    {
                                        InvKinetic(JointList[bone2.To], JointList[bone2.From], bone2.Length);
                                        JointList[bone2.To].IsDirty = false;
                                        DJC--;
                                        continue;
                                    }
                                    if ((JointList[bone2.From].IsDirty) && !JointList[bone2.To].IsDirty)
                                    {
                                        InvKinetic(JointList[bone2.From], JointList[bone2.To], bone2.Length);
                                        JointList[bone2.From].IsDirty = false;
                                        DJC--;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // _Previous is updated after the repaint request so that the next event measures its
            // delta from this position.
            pictureBox1.Invalidate();
            _Previous = new PointF(e.X, e.Y);
        }

        /// <summary>
        /// Counts joints marked dirty, which tells the repair loops how many joints they still have
        /// to place.
        /// </summary>
        private int GetDirtyJointCount(List<Vertex> aList)
        {
            int Count = 0;
            foreach (Vertex v in aList)
            {
                if (v.IsDirty) Count++;
            }
            return Count;
        }

        /// <summary>
        /// Ends any drag, then rebuilds the figure outward from its anchors so every bone returns
        /// to its stored Length, which also removes stretch left by a multi-select move. Unpinned
        /// joints are marked dirty; if nothing is pinned, joint 0 is kept fixed instead. The pose
        /// is then pushed to the token.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            panMode = false;
            rotateMode = false;
            MoveSelected = false;
            MoveSingle = false;
            pictureBox1.Cursor = Cursors.Default;
            foreach (Vertex vertex in JointList)
            {
                vertex.IsActive = false;
                vertex.IsDirty = !vertex.IsPinned;
            }
            int DJC = GetDirtyJointCount(JointList);
            if (DJC == JointList.Count) { JointList[0].IsDirty = false; DJC--; }
            // Each pass moves dirty neighbours of clean joints to bone length and marks them
            // clean; as in MouseMove, the loop relies on the bones connecting every dirty joint to
            // a clean one.
            while (DJC > 0)
            {
                foreach (Vertex v in JointList)
                {
                    if (!v.IsDirty)
                    {
                        foreach (Connector bone in BoneList)
                        {
                            if ((bone.From == JointList.IndexOf(v)) && (JointList[bone.To].IsDirty))
                            {
                                InvKinetic(JointList[bone.To], JointList[bone.From], bone.Length);
                                JointList[bone.To].IsDirty = false;
                                DJC--;
                                continue;
                            }
                            if ((bone.To == JointList.IndexOf(v)) && (JointList[bone.From].IsDirty))
                            {
                                InvKinetic(JointList[bone.From], JointList[bone.To], bone.Length);
                                JointList[bone.From].IsDirty = false;
                                DJC--;
                            }
                        }
                    }
                }
            }
            FinishTokenUpdate();
        }

        /// <summary>
        /// Draws a purple-rimmed white marker on each joint; selected joints are filled
        /// DeepSkyBlue, otherwise pinned ones red, otherwise the active one LawnGreen, so the
        /// selection colour shows over the pin colour.
        /// </summary>
        private void CircleJoints(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Purple);
            pen.Width = 3;
            using (pen)
            {
                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    using (SolidBrush pinbrush = new SolidBrush(Color.DeepSkyBlue))
                    {
                        using (SolidBrush actbrush = new SolidBrush(Color.Red))
                        {
                            using (SolidBrush selbrush = new SolidBrush(Color.LawnGreen))
                            {
                                foreach (Vertex current in JointList)
                                {
                                    e.Graphics.DrawEllipse(pen, current.loc.X - 4, current.loc.Y - 4, 9, 9);
                                    e.Graphics.FillEllipse(brush, current.loc.X - 4, current.loc.Y - 4, 9, 9);
                                    if (current.IsSelected) e.Graphics.FillEllipse(pinbrush, current.loc.X - 4, current.loc.Y - 4, 9, 9);
                                    else
                                    {
                                        if (current.IsPinned) e.Graphics.FillEllipse(actbrush, current.loc.X - 4, current.loc.Y - 4, 9, 9);
                                        else
                                        {
                                            if (current.IsActive) e.Graphics.FillEllipse(selbrush, current.loc.X - 4, current.loc.Y - 4, 9, 9);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CheckedChanged fires for the button being cleared as well as for the one being set, so
        /// the early return lets only the newly checked button rebuild the background.
        /// </summary>
        private void radioGrid_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioGrid.Checked) return;
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");
            // Sound failures are ignored so that a missing system sound never blocks the change.
            try { note.Play(); }
            catch { }
            try
            {
                // The old images are held until the new ones are assigned, then disposed unless
                // the control still shows the same object.
                Image oldImage = pictureBox1.Image;
                Image oldBackground = pictureBox1.BackgroundImage;
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                pictureBox1.BackgroundImage = null;
                DisposeReplaced(oldImage, pictureBox1.Image);
                DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                toolStripStatusLabel3.Text = "Фон: сетка";
            }
            catch(Exception err)
            {
                MessageBox.Show("Ошибка установки сетки как фона.\n\n" + err.Message + err.ToString());
            }
        }

        private void radioLayer_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioLayer.Checked) return;
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");
            try { note.Play(); }
            catch { }
            try
            {
                Image oldImage = pictureBox1.Image;
                Image oldBackground = pictureBox1.BackgroundImage;
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = null;
                DisposeReplaced(oldImage, pictureBox1.Image);
                DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                toolStripStatusLabel3.Text = "Фон: исходный слой";
            }
            catch (Exception err)
            {
                MessageBox.Show("Ошибка установки слоя как фона.\n\n" + err.Message + err.ToString());
            }

        }

        private void radioLayerGrid_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioLayerGrid.Checked) return;
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");
            try {note.Play();}
            catch {}
            try
            {
                Image oldImage = pictureBox1.Image;
                Image oldBackground = pictureBox1.BackgroundImage;
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                DisposeReplaced(oldImage, pictureBox1.Image);
                DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                toolStripStatusLabel3.Text = "Фон: слой + сетка";
            }
            catch (Exception err)
            {
                MessageBox.Show("Ошибка установки слоя + сетки как фона.\n\n" + err.Message + err.ToString());
            }

        }

        /// <summary>
        /// Each change rebuilds from the unfaded sources (the grid resource or srcLayerBmp), so
        /// opacity is absolute rather than compounding: moving from 50 to 40 gives 40% of the
        /// original, not 40% of the 50% image.
        /// </summary>
        private void TrackBarOpacity_ValueChanged(object sender, EventArgs e)
        {
            toolStripStatusLabel3.Text = string.Format("Непрозрачность фона: {0}% ", TrackBarOpacity.Value);
            Image oldImage = pictureBox1.Image;
            Image oldBackground = pictureBox1.BackgroundImage;
            if (radioGrid.Checked)
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
            if (radioLayer.Checked)
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
            if (radioLayerGrid.Checked)
            {
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
            }
            DisposeReplaced(oldImage, pictureBox1.Image);
            DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
            toolTip1.SetToolTip((sender as TrackBar), string.Format("  {0}%  ", TrackBarOpacity.Value));
            Refresh();
        }

        /// <summary>
        /// Copies the image into a new Bitmap and disposes the argument, so it should only be given
        /// temporaries such as SetImageOpacity results.
        /// </summary>
        private static Bitmap OwnedCopy(Image image)
        {
            using (image)
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Disposes the image a control no longer shows, skipping null and the case where the same
        /// object was assigned again.
        /// </summary>
        private static void DisposeReplaced(Image old, Image current)
        {
            if (old != null && old != current) old.Dispose();
        }

        /// <summary>
        /// Returns a new bitmap of the same size with alpha scaled by opacity / 100 through the
        /// colour matrix's alpha entry, leaving the colour channels unchanged; 40 turns a pixel
        /// alpha of 255 into about 102. The caller owns the result, and on failure a message is
        /// shown and null is returned.
        /// </summary>
        public Image SetImageOpacity(Image image, int opacity)
        {
            try
            {
                Bitmap bmp = new Bitmap(image.Width, image.Height);
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    ColorMatrix matrix = new ColorMatrix();
                    matrix.Matrix33 = opacity / 100.0f;
                    ImageAttributes attributes = new ImageAttributes();
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    gfx.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
                return bmp;
            }
            catch (Exception err)
            {
                MessageBox.Show("Ошибка установки непрозрачности фона.\n\n" + err.Message + err.ToString());
                return null;
            }
        }

        /// <summary>
        /// Starts with the user's Documents folder and replaces it with the folder stored under the
        /// current user's registry key, falling back when the value is missing, is not an existing
        /// directory, or reading it throws.
        /// </summary>
        private string getlastFolder()
        {
            string lastFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Northwind Plugins");
            if (key != null)
            {
                try
                {
                    lastFolder = (String)key.GetValue("Stickman");
                    if (!Directory.Exists(lastFolder)) lastFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch
                {
                    lastFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
            return lastFolder;
        }

        /// <summary>
        /// Stores only the directory part of fp; CreateSubKey opens the key, or creates it on first
        /// use.
        /// </summary>
        private void savelastFolder(string fp)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Northwind Plugins");
            key.SetValue("Stickman", Path.GetDirectoryName(fp));
            key.Close();
        }

        /// <summary>
        /// Scaling is relative, so the previous scale is kept for ApplyScale to undo; moving the
        /// bar from 100 to 150 sets the old scale to 1.0 and the new one to 1.5.
        /// </summary>
        private void trackBarScale_ValueChanged(object sender, EventArgs e)
        {
            oldscaleFigure = scaleFigure;
            scaleFigure = (trackBarScale.Value / 100.0f);
            if (scaleFigure != oldscaleFigure) ApplyScale(JointList);
            toolStripStatusLabel3.Text = "Масштаб: текущий - " + scaleFigure.ToString() + "; предыдущий - " + oldscaleFigure.ToString();
            toolTip1.SetToolTip((sender as TrackBar), string.Format("  {0}%  ", trackBarScale.Value));
            pictureBox1.Refresh();
            FinishTokenUpdate();
        }

        /// <summary>
        /// Scales about the canvas origin, not the figure, so joint (300,200) going from 1.0 to 1.5
        /// lands at (450,300) and the figure also moves toward or away from the top-left corner.
        /// Bone lengths are recomputed because the length-keeping steps read Length.
        /// </summary>
        private void ApplyScale(List<Vertex> myList)
        {
            foreach (Vertex item in myList)
            {
                item.loc.X = (item.loc.X / oldscaleFigure) * scaleFigure;
                item.loc.Y = (item.loc.Y / oldscaleFigure) * scaleFigure;
            }
            foreach (Connector item in BoneList)
            {
                item.Length = getP2Plength(JointList[item.From].loc, JointList[item.To].loc);
            }
        }

        /// <summary>
        /// Plays a notification sound, then updates the ghost snapshot and the check box caption to
        /// match the new state.
        /// </summary>
        private void ghostcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");
            try { note.Play(); }
            catch { }
            if (ghostcheckBox.Checked)
            {
                toolStripStatusLabel3.Text = "Вторичная фигура включена ";
                ghostcheckBox.Text = "Вторичная фигура вкл.";
                GhostJoints.Clear();
                GhostBones.Clear();
                foreach (Vertex item in JointList)
                {
                    // Turning the ghost on replaces both lists with a snapshot of the current pose.
                    // Turning it off empties both lists, which are then ready for the next snapshot.
                    GhostJoints.Add(new Vertex(new PointF(item.loc.X, item.loc.Y)));
                }
                foreach (Connector item in BoneList)
                {
                    GhostBones.Add(new Connector(item.From, item.To, GhostJoints));
                }
            }
            else
            {
                toolStripStatusLabel3.Text = "Вторичная фигура отключена ";
                ghostcheckBox.Text = "Вторичная фигура откл.";
                GhostJoints.Clear();
                GhostBones.Clear();
            }
            pictureBox1.Refresh();
        }

        /// <summary>
        /// Euclidean distance, so (0,0) and (3,4) give 5; used for the head radius, bone lengths
        /// and the rotation radius.
        /// </summary>
        public float getP2Plength(PointF x, PointF y)
        {
            return (float)Math.Sqrt(Math.Pow((y.X - x.X), 2) + Math.Pow((y.Y - x.Y), 2));
        }

        /// <summary>
        /// Uses the standard rotation matrix; because screen Y grows downward, a positive angle
        /// turns points clockwise on screen. Example: (110,100) about (100,100) by π/2 gives
        /// (100,110). The int casts truncate results to whole pixels.
        /// </summary>
        static PointF RotatePoint(PointF pointToRotate, PointF origin, double angleInRadians)
        {
            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);
            return new PointF
            {
                X =
                (int)(cosTheta * (pointToRotate.X - origin.X) -
                        sinTheta * (pointToRotate.Y - origin.Y) + origin.X),
                Y =
                (int)(sinTheta * (pointToRotate.X - origin.X) +
                        cosTheta * (pointToRotate.Y - origin.Y) + origin.Y)
            };
        }

        /// <summary>
        /// Moves dirty along its line from clean until it sits SegmentLength away, keeping its
        /// direction: clean (0,0), dirty (6,8) and length 5 give (3,4). Changes and returns the
        /// same Vertex.
        /// </summary>
        private Vertex InvKinetic(Vertex dirty, Vertex clean, double SegmentLength)
        {
            Vector Temp1 = Vector.Create(dirty.loc.X - clean.loc.X, dirty.loc.Y - clean.loc.Y);
            Vector Temp2 = Vector.Multiply(SegmentLength, Vector.Normalize(Temp1));
            dirty.loc.X = clean.loc.X + (float)Temp2.X;
            dirty.loc.Y = clean.loc.Y + (float)Temp2.Y;
            return dirty;
        }

        /// <summary>
        /// Repaints with the new width and pushes it to the token.
        /// </summary>
        private void brushWidth_ValueChanged(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");
            try { note.Play(); }
            catch { }
            toolStripStatusLabel3.Text = "Ширина линии: " + brushWidth.Value.ToString();
            pictureBox1.Refresh();
           FinishTokenUpdate();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reads a pose from an XML file with DTD processing prohibited and no resolver set, so the
        /// reader neither expands DTD entities nor fetches external resources.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Message Nudge.wav");
            try { note.Play(); }
            catch { }
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                string lastFolder = getlastFolder();
                openFileDialog.InitialDirectory = lastFolder;
                openFileDialog.Filter = "Stickman файлы (.stk)|*.stk|Все файлы (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = false;
                if (!(openFileDialog.ShowDialog() == DialogResult.OK && File.Exists(openFileDialog.FileName))) return;
                savelastFolder(openFileDialog.FileName);
                CombinedLists combined = new CombinedLists();
                XmlSerializer newSerializer = new XmlSerializer(typeof(CombinedLists));
                try
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    using (FileStream stream = File.OpenRead(openFileDialog.FileName))
                    using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                    {
                        combined = (CombinedLists)newSerializer.Deserialize(reader);
                    }
                    savelastFolder(openFileDialog.FileName);
                    Text = Path.GetFileName(openFileDialog.FileName) + " - " + dlgTitleString;
                    // The scale bar returns to 100 and both scale fields to 1.0, so later scaling
                    // treats the loaded coordinates as unscaled; setting the bar first may run
                    // ApplyScale on the old joints, which are replaced next.
                    trackBarScale.Value = 100;
                    scaleFigure = (trackBarScale.Value / 100.0f);
                    oldscaleFigure = (trackBarScale.Value / 100.0f);
                    toolStripStatusLabel3.Text = "Масштаб изменен: " + scaleFigure.ToString() + " Предыдущий масштаб: " + oldscaleFigure.ToString();
                    JointList.Clear();
                    // Loaded vertices are used directly while bones are rebuilt against JointList;
                    // the ghost lists keep the previous pose.
                    JointList.AddRange(combined.vtx);
                    BoneList.Clear();
                    foreach (Connector conn in combined.con)
                    {
                        BoneList.Add(new Connector(conn.From, conn.To, JointList));
                    }
                    pictureBox1.Refresh();
                }
                catch (Exception err)
                {
                    int num = (int)MessageBox.Show("Не удается загрузить файл!\n\n" + err.Message + err.ToString(), "Оба-на....", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Battery Low.wav");
            try { note.Play(); }
            catch { }
            // Both lists must contain something; otherwise a short message is shown and nothing is
            // written.
            if (JointList.Count > 0 && BoneList.Count > 0)
            {
                string defaultFilename = "Untitled";
                using (SaveFileDialog saveFileDialog2 = new SaveFileDialog())
                {
                    saveFileDialog2.FileName = defaultFilename;
                    saveFileDialog2.InitialDirectory = getlastFolder();
                    saveFileDialog2.Filter = "Stickman файлы (.stk)|*.stk|Все файлы (*.*)|*.*";
                    saveFileDialog2.FilterIndex = 1;
                    saveFileDialog2.AddExtension = true;
                    if (saveFileDialog2.ShowDialog() == DialogResult.OK)
                    {
                        CombinedLists combined = new CombinedLists();
                        // combined shares the live lists, so the length refresh below also updates
                        // the bones the dialog uses for its constraints.
                        combined.vtx = JointList;
                        combined.con = BoneList;
                        foreach (Connector conn in combined.con)
                        {
                            conn.Length = getP2Plength(combined.vtx[conn.From].loc, combined.vtx[conn.To].loc);
                        }
                        // FileMode.Create overwrites any existing file with the same name.
                        using (FileStream fs = File.Open(saveFileDialog2.FileName, FileMode.Create))
                        {
                            XmlSerializer newSerializer = new XmlSerializer(typeof(CombinedLists));
                            newSerializer.Serialize(fs, combined);
                        }
                   
                        int num = (int)MessageBox.Show("Чувак, это прошло удачно. Фигура была сохранена.", "Все хорошо", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        savelastFolder(saveFileDialog2.FileName);
                        Text = Path.GetFileName(saveFileDialog2.FileName) + " - " + dlgTitleString;
                    }
                    else
                    {
                        int num = (int)MessageBox.Show("Вам, наверное, нравится такая... 'фигура', но я должен сказать, что она не была сохранена!", "Ого, чувак!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            else
            {
                int num = (int)MessageBox.Show("Нечего сохранять");
            }
            
        }

        /// <summary>
        /// Shows the built-in help text that describes the mouse and modifier-key controls.
        /// </summary>
        private void quickhelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Battery Critical.wav");
            try { note.Play(); }
            catch { }
            int num = (int)MessageBox.Show("Справочник пользователя\n\nЩелчок левой кнопкой мыши/Перетаскивание - перемещение целевой точки. Если выбрано несколько точек (см. ниже), будут перемещены все выбранные точки. Подсказка: вы не можете перемещать 'фиксированную' точку.\n\nAlt + щелчок левой кнопкой мыши/Перетаскивание - перемещение фигуры, включая фиксированные точки.\n\nCtrl + щелчок левой кнопкой мыши - выбор/отмена выбора целевой точки. Выбранные точки показаны синим цветом и перемещаются одновременно. Подсказка: вы не можете 'выбрать' фиксированную точку.\n\nЩелчок правой кнопкой мыши - фиксация/отмена фиксации целевой точки. Фиксированная точка не может быть перемещена или выбрана. Одновременно может быть зафиксирована только одна точка. Она отображается красным цветом и становится центром вращения (см. следующий пункт). Фиксация точки удаляет статус \'выбора\'.\n\nAlt + щелчок правой кнопкой мыши/Перетаскивание - поворот фигуры вокруг фиксированной точки. Если ни одна из точек не выбрана используется центр фигуры.\n\n-  Northwind Plugins 2016", "Справка StickMan",MessageBoxButtons.OK,MessageBoxIcon.Question);
        }

        /// <summary>
        /// Writes the embedded PDF guide into an Effects folder under the application's startup
        /// path and opens it with the shell's default viewer; any failure is reported in a message
        /// box.
        /// </summary>
        private void usermanualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");
            try { note.Play(); }
            catch { }
            try
            {
                MemoryStream memory = new MemoryStream(Stickman.Properties.Resources.Guide);
                int num = (int)MessageBox.Show(Application.StartupPath.ToString()+"\\Effects\\");
                using (FileStream fileWriter = new FileStream(Application.StartupPath.ToString() + "\\Effects\\StickManManual.pdf", FileMode.OpenOrCreate))
                {
                    memory.WriteTo(fileWriter);
                    fileWriter.Close();
                }
                memory.Close();
                System.Diagnostics.Process.Start(Application.StartupPath.ToString() + "\\Effects\\StickManManual.pdf");
            }
            catch (Exception err)
            {
                int num = (int)MessageBox.Show("Не удается загрузить, найти или открыть руководство StickMan!\n\n" + err.Message + err.ToString(), "Оба-на....", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Media.SoundPlayer note = new System.Media.SoundPlayer(@"C:\Windows\Media\Windows Battery Critical.wav");
            try { note.Play(); }
            catch { }
            int num = (int)MessageBox.Show(dlgTitleString + "\n\nCopyright © 2016 Jane Example (aka Northwind Plugins).\n\nВсе права защищены.", "Подробно о StickMan",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Opens the plugins page in the default browser through the shell and reports any failure.
        /// </summary>
        private void morepluginstoolStripMenuItem4_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(@"http://www.getpaint.net/redirect/plugins.html");
            }
            catch (Exception ex)
            {
                int num = (int)MessageBox.Show("Не удается открыть страницу плагинов на форуме paint.net.\n\n" + ex.Message + ex.ToString());
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
    }
}
