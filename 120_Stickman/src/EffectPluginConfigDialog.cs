/*
 * Runs an interactive stick-figure editor as a Paint.NET effect configuration dialog. Joints
 * (Vertex) sit in JointList and bones (Connector) link them by list index in BoneList; both are
 * drawn on pictureBox1 over a grid, a faded copy of the source layer, or both. Mouse-down picks a
 * mode (pan, rotate, pin, select, move a group or one joint). Mouse-move applies that mode and
 * keeps bone lengths by pushing joints along their bones; mouse-up re-solves the whole figure from
 * its anchors and commits it. The figure reaches the host through InitTokenFromDialog and
 * InitDialogFromToken, and reaches disk as XML through the File menu, so every Connector index,
 * RotateList and the ghost copies rely on these lists staying index-aligned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PaintDotNet.Effects;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Reflection;
using System.Media;
using Microsoft.Win32;


namespace Stickman
    
{    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        /// <summary>
        /// Builds the controls and wires their handlers; the figure lists stay empty until
        /// InitDialogFromToken fills them.
        /// </summary>
        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Last mouse position seen. MouseMove shifts joints by the difference between this and the
        /// current position, then overwrites it, so each event applies only the step since the
        /// previous one. The rotation guide also aims its handle at it.
        /// </summary>
        private PointF _Previous = new Point(0, 0);
        private Pen _Pen = new Pen(Color.Black);
        /// <summary>
        /// Plugin name plus version, built on Load and reused as the title suffix after a file is
        /// opened or saved.
        /// </summary>
        string dlgTitleString;
        /// <summary>
        /// Current figure scale as a factor (trackbar value / 100, so 0.1 to 3.0). oldscaleFigure
        /// keeps the previous factor so ApplyScale can undo it before applying the new one.
        /// </summary>
        float scaleFigure = 1f;
        float oldscaleFigure = 1f;

        /// <summary>
        /// Bitmap of the source surface taken on Load; the background handlers redraw it at the
        /// chosen opacity. Being static, it is shared by every instance of the dialog.
        /// </summary>
        public static Bitmap srcLayerBmp { get; private set; }

        /// <summary>
        /// The live figure. Joint 0 is the head centre, and every Connector names its ends by their
        /// position in this list.
        /// </summary>
        List<Vertex> JointList = new List<Vertex>();
        List<Connector> BoneList = new List<Connector>();
        /// <summary>
        /// Frozen copy of the figure, drawn in light grey beneath the live one. Positions are
        /// copied as values, so later edits leave the ghost where it was.
        /// </summary>
        List<Vertex> GhostJoints = new List<Vertex>();
        List<Connector> GhostBones = new List<Connector>();

        /// <summary>
        /// Drag modes set on mouse-down and all cleared on mouse-up. MouseMove tests panMode first
        /// and looks at the other modes only when not panning.
        /// </summary>
        bool rotateMode;
        bool panMode;
        /// <summary>
        /// Centre of rotation: the pinned joint, or the mean joint position when nothing is pinned.
        /// rotateSize holds the press point and fixes the radius of the guide circle.
        /// </summary>
        PointF rotateOrigin = new PointF(0, 0);
        PointF rotateSize = new PointF(0, 0);
        /// <summary>
        /// Joint positions at the start of a rotation. Each frame rotates these originals by the
        /// accumulated angle rather than re-rotating moved points, so the whole-pixel truncation in
        /// RotatePoint does not pile up.
        /// </summary>
        List<Vertex> RotateList = new List<Vertex>();
        /// <summary>
        /// Origin-to-mouse vector from the previous move event. The signed angle between it and the
        /// current vector is the step added to totalRadians.
        /// </summary>
        Vector baseVector;
        public double totalRadians { get; private set; }
        /// <summary>
        /// MoveSelected drags every selected joint by the mouse step. MoveSingle drags the one
        /// joint flagged IsActive and re-solves its neighbours.
        /// </summary>
        bool MoveSelected;
        bool MoveSingle;



        protected override void InitialInitToken()
        {
            // InitDialogFromToken later reads this token. When its joint and bone lists are empty,
            // the default figure is built.
            theEffectToken = new EffectPluginConfigToken();
        }

        protected override void InitTokenFromDialog()
        {
            // Copies display settings and the figure into the token; brushWidth's decimal becomes
            // a float. The lists receive the dialog's own Vertex and Connector objects, not
            // copies, so edits made in the dialog show through the token too.
            EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;
            token.t_showGrid = radioGrid.Checked;
            token.t_showLayer = radioLayer.Checked;
            token.t_showBoth = radioLayerGrid.Checked;
            token.t_opacityValue = TrackBarOpacity.Value;
            token.t_showGhost = ghostcheckBox.Checked;
            token.t_lineThickness = (float)brushWidth.Value;
            // Clearing before AddRange makes repeated calls replace the lists; without it every
            // FinishTokenUpdate would append another copy of the figure.
            token.t_JointList.Clear();
            token.t_JointList.AddRange(JointList);
            token.t_BoneList.Clear();
            token.t_BoneList.AddRange(BoneList);
            token.t_GhostJoints.Clear();
            token.t_GhostJoints.AddRange(GhostJoints);
            token.t_GhostBones.Clear();
            token.t_GhostBones.AddRange(GhostBones);
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {

            // Restores the controls, then rebuilds joints before bones, because each Connector is
            // built against JointList. Stored figures come back as fresh Vertex objects at the
            // saved locations only, so pin, selection and other flags start cleared.
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            radioGrid.Checked = token.t_showGrid;
            radioLayer.Checked = token.t_showLayer;
            radioLayerGrid.Checked = token.t_showBoth;
            // The token value must lie within the trackbar's 1 to 100 range, since TrackBar
            // rejects anything outside it.
            TrackBarOpacity.Value = token.t_opacityValue;
            ghostcheckBox.Checked = token.t_showGhost;

            // Thirteen default joints in canvas pixels. The head radius is the distance from joint
            // 0 to joint 1, here sqrt(9² + 55²) ≈ 55.7 pixels.
            if (token.t_JointList.Count == 0)  //load defaults
            {
                JointList.Add(new Vertex(new PointF(310, 122)));
                JointList.Add(new Vertex(new PointF(319, 177)));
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

                // Pushes the freshly built defaults back into the token straight away.
                FinishTokenUpdate();
            }

            else  //load from token
            {
                // Clear first, since the dialog may already hold a figure. Copying each Vertex by
                // location keeps the token's objects apart from the ones the dialog will change.
                JointList.Clear();
                foreach (Vertex v in token.t_JointList)
                {
                    JointList.Add(new Vertex(v.loc));
                }
            }

            //Bonelist
            if (token.t_BoneList.Count == 0)  //load defaults
            {
                // Twelve default bones given as joint-index pairs. Joint 2 has four bones and
                // joint 4 has three, so they are the branch points. Bone 0 (joints 0 to 1) is not
                // drawn as a line; it sets the head radius.
                BoneList.Add(new Connector(0, 1, JointList));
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

            else  //load from token
            {
                // Bones are rebuilt against this dialog's JointList so their ends resolve to the
                // Vertex objects just created.
                BoneList.Clear();             
                foreach (Connector c in token.t_BoneList)
                {
                    BoneList.Add(new Connector(c.From, c.To, JointList));
                  
                }
            }

            //Save the default Ghost figure
            if (GhostJoints.Count == 0)
            
            {
                foreach (Vertex v in JointList)
                {
                    GhostJoints.Add(new Vertex(new PointF(v.loc.X, v.loc.Y)));
                }
            }
            if (GhostBones.Count == 0)
            {
                foreach (Connector c in BoneList)
                {
                    GhostBones.Add(new Connector(c.From, c.To, JointList)); 
                }


            }
            // The line thickness is restored last. It must fit the NumericUpDown range (minimum 1,
            // default maximum 100), or setting Value fails.
            brushWidth.Value = (decimal)token.t_lineThickness;
                        
        }
        
        #region Initialization and Layout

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
        /// Creates and positions the controls and attaches every handler in this dialog. Layout
        /// stays suspended until the end so each control is placed once. pictureBox1 is the 640 by
        /// 526 canvas whose paint and mouse events drive the editor.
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
            ((System.ComponentModel.ISupportInitialize)(this.brushWidth)).BeginInit();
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
            this.buttonCancel.Text = "Cancel";
            this.toolTip1.SetToolTip(this.buttonCancel, "Closes plugin without renderingOpen or Load an existing Stick figure");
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
            this.toolTip1.SetToolTip(this.buttonOK, "Renders the current figure to the layer and closes the plugin");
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
            this.groupBox1.Text = " Background ";
            // 
            // radioLayerGrid
            // 
            this.radioLayerGrid.AutoSize = true;
            this.radioLayerGrid.Location = new System.Drawing.Point(19, 81);
            this.radioLayerGrid.Name = "radioLayerGrid";
            this.radioLayerGrid.Size = new System.Drawing.Size(131, 17);
            this.radioLayerGrid.TabIndex = 2;
            this.radioLayerGrid.Text = "Source Layer and Grid";
            this.toolTip1.SetToolTip(this.radioLayerGrid, "Overlays a static grid over the source layer");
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
            this.radioGrid.Text = "Grid Lines";
            this.toolTip1.SetToolTip(this.radioGrid, "Shows a static grid as the background");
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
            this.radioLayer.Text = "Source Layer";
            this.toolTip1.SetToolTip(this.radioLayer, "Uses the source layer as the background");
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
            this.lblOpacitySlider.Text = "Opacity";
            // 
            // ghostcheckBox
            // 
            this.ghostcheckBox.AutoSize = true;
            this.ghostcheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ghostcheckBox.Location = new System.Drawing.Point(9, 121);
            this.ghostcheckBox.Name = "ghostcheckBox";
            this.ghostcheckBox.Size = new System.Drawing.Size(119, 17);
            this.ghostcheckBox.TabIndex = 18;
            this.ghostcheckBox.Text = "Ghost current figure";
            this.toolTip1.SetToolTip(this.ghostcheckBox, "Toggles ghosting on/off");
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
            this.label2.Text = "Scale";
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
            this.label1.Text = "Line Thickness";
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
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.ToolTipText = "Open/Load an existing Stick figure";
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
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.ToolTipText = "Save this Stick figure";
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
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.ToolTipText = "Closes StickMan without rendering the Stick Figure";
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
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // quickhelpToolStripMenuItem
            // 
            this.quickhelpToolStripMenuItem.Image = global::Stickman.Properties.Resources.HelpIcon;
            this.quickhelpToolStripMenuItem.Name = "quickhelpToolStripMenuItem";
            this.quickhelpToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.quickhelpToolStripMenuItem.Text = "&Quick Help";
            this.quickhelpToolStripMenuItem.ToolTipText = "Opens the \'quick help\' window";
            this.quickhelpToolStripMenuItem.Click += new System.EventHandler(this.quickhelpToolStripMenuItem_Click);
            // 
            // usermanualToolStripMenuItem
            // 
            this.usermanualToolStripMenuItem.Image = global::Stickman.Properties.Resources.Icon1;
            this.usermanualToolStripMenuItem.Name = "usermanualToolStripMenuItem";
            this.usermanualToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.usermanualToolStripMenuItem.Text = "&User Manual";
            this.usermanualToolStripMenuItem.ToolTipText = "Opens user manual (PDF)";
            this.usermanualToolStripMenuItem.Click += new System.EventHandler(this.usermanualToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(150, 6);
            // 
            // morepluginstoolStripMenuItem4
            // 
            this.morepluginstoolStripMenuItem4.Image = global::Stickman.Properties.Resources.PluginIcon;
            this.morepluginstoolStripMenuItem4.Name = "morepluginstoolStripMenuItem4";
            this.morepluginstoolStripMenuItem4.Size = new System.Drawing.Size(153, 22);
            this.morepluginstoolStripMenuItem4.Text = "More plugins...";
            this.morepluginstoolStripMenuItem4.ToolTipText = "Opens browser to paint.net plugins page";
            this.morepluginstoolStripMenuItem4.Click += new System.EventHandler(this.morepluginstoolStripMenuItem4_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(150, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Image = global::Stickman.Properties.Resources.InfoIcon;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.ToolTipText = "About StickMan";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(171, 17);
            this.toolStripStatusLabel1.Text = "Mouse Position: X:      Y:      ";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(145, 17);
            this.toolStripStatusLabel2.Text = "    Last Click: X:      Y:    ";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(117, 17);
            this.toolStripStatusLabel3.Text = "    Current Action";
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
            this.groupBox2.Text = " Figure ";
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
            ((System.ComponentModel.ISupportInitialize)(this.brushWidth)).EndInit();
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


        #endregion
       
        // Event Handlers
        #region Control Methods and Event Handlers

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Commits the final figure to the token before reporting OK and closing.
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult.OK and commits nothing further here.
            Close();
        }

        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
           

            //Save a copy of current source layer for display
            srcLayerBmp = this.EffectSourceSurface.CreateAliasedBitmap();

            // Whichever radio button is checked at load time picks the branch. PictureBox paints
            // Image over BackgroundImage, so in layer-and-grid mode the grid lies over the layer.
            if(radioGrid.Checked)
            {
                pictureBox1.Image = new Bitmap(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                pictureBox1.BackgroundImage = null;
            }
            if (radioLayer.Checked )
            {
                pictureBox1.BackgroundImage = new Bitmap(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = null;
            }
            if (radioLayerGrid.Checked)
            {
                pictureBox1.BackgroundImage = new Bitmap(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                pictureBox1.Image = new Bitmap(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
            }

            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            dlgTitleString = EffectPlugin.StaticName + string.Format(" v{0}.{1}.{2}", ver.Major, ver.Minor, ver.Revision);
            this.Text = dlgTitleString;
        }

        
       

        #endregion

        #region Drawing and Plugin Code
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {              
            // Draw order sets the stacking: ghost beneath, then live bones, then joint markers
            // over the bone ends, and the rotation guide on top.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (ghostcheckBox.Checked)
            {
                DrawGhostFigure(e);
            }            
            DrawStickfigure(e);
            CircleJoints(e);

            if (rotateMode)
            {
                DrawRotationCircle(e, rotateOrigin, rotateSize, _Previous);
            }
            
        }

        /// <summary>
        /// Draws a guide circle centred on origin with radius |outer − origin|, a handle where the
        /// ray towards mse meets the circle, and a red cross at the origin. For origin (100,100),
        /// outer (100,40) and mouse (160,100), the radius is 60 and the handle sits at (160,100).
        /// </summary>
        private void DrawRotationCircle(PaintEventArgs e, PointF origin, PointF outer, PointF mse)
        {
            Pen p = new Pen(Color.Gray);
            p.Width = 1F;
            Pen r = new Pen(Color.Red);
            r.Width = 1F;
            SolidBrush whtBrush = new SolidBrush(Color.White);

            try
            {
                using (p)
                {
                    using (r)
                    {
                        using (whtBrush)
                        {
                            float lenth = getP2Plength(origin, outer);

                            //Draws circular guide                        
                            e.Graphics.DrawEllipse(p, (float)(origin.X - lenth), (float)(origin.Y - lenth), (float)(lenth * 2), (float)(lenth * 2));

                            //draws ball on circular guide
                            Vector DrawVector = Vector.Subtract(Vector.Create(mse), Vector.Create(origin));
                            // Scaling the unit direction to the radius keeps the handle on the
                            // circle wherever the mouse is.
                            DrawVector = Vector.Multiply((double)lenth, Vector.Normalize(DrawVector));
                            // A grey 9-pixel ring and a white 7-pixel fill, each offset so it
                            // centres on the handle point.
                            e.Graphics.DrawEllipse(p, (float)(origin.X + DrawVector.X - 4), (float)(origin.Y + DrawVector.Y - 4), 9, 9);
                            e.Graphics.FillEllipse(whtBrush, (float)(origin.X + DrawVector.X - 3), (float)(origin.Y + DrawVector.Y - 3), 7, 7);

                            //draws cross at origin
                            e.Graphics.DrawLine(r, origin.X, origin.Y - 4, origin.X, origin.Y + 4);
                            e.Graphics.DrawLine(r, origin.X - 4, origin.Y, origin.X + 4, origin.Y);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error rendering rotation circle" + "\n\n" + ex.Message + ex.ToString());
            }
        }

        private void DrawStickfigure(PaintEventArgs e)
        {
           
            // Round caps let bones that meet at a joint blend into one rounded end.
            Pen p = new Pen(Color.Black);
            p.Width = (float)brushWidth.Value;
            p.StartCap = LineCap.Round;
            p.EndCap = LineCap.Round;

            using (p)
            {
                // The head is a circle around joint 0 whose radius is that joint's distance to
                // joint 1, so dragging joint 1 resizes the head.
                float lenth = getP2Plength(JointList[0].loc, JointList[1].loc);
                e.Graphics.DrawEllipse(p, (float)(JointList[0].loc.X - lenth), (float)(JointList[0].loc.Y - lenth), (float)(lenth * 2), (float)(lenth * 2));
                
                // Starts at 1 because bone 0 joins the head centre to joint 1, which the circle
                // already shows as its radius.
                for (int i = 1; i < BoneList.Count; i++)
                {
                    e.Graphics.DrawLine(p, JointList[BoneList[i].From].loc, JointList[BoneList[i].To].loc);
                }
            }
        }

        private void DrawGhostFigure(PaintEventArgs e)
        {
            // Light grey copy of the saved figure, with square line ends and white-filled joint
            // dots. An exception in the head or bone step shows a message and drops the rest of
            // the ghost for this paint.
            SolidBrush whtBrush = new SolidBrush(Color.White);
            Pen p = new Pen(Color.LightGray);
            p.Width = (float)brushWidth.Value;
            
            using (whtBrush)
            {
                using (p)
                {
                    //draw head first
                    try
                    {
                        float lenth = getP2Plength(GhostJoints[0].loc, GhostJoints[1].loc);
                        e.Graphics.DrawEllipse(p, (float)(GhostJoints[0].loc.X - lenth), (float)(GhostJoints[0].loc.Y - lenth), (float)(lenth * 2), (float)(lenth * 2));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error rendering ghost head." + "\n\n" + ex.Message + ex.ToString());
                        return;
                    }

                    //draw bones
                    try
                    {
                        for (int i = 0; i < GhostBones.Count; i++)
                        {

                            // GhostBones' indices are looked up in GhostJoints, so the two ghost
                            // lists must come from the same snapshot.
                            e.Graphics.DrawLine(p, GhostJoints[GhostBones[i].From].loc, GhostJoints[GhostBones[i].To].loc);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error rendering ghost bones." + "\n\n" + ex.Message + ex.ToString());
                        return;
                    }

                    //draw joints
                    foreach (Vertex v in GhostJoints)
                    {
                        e.Graphics.FillEllipse(whtBrush, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 8, 8);
                        e.Graphics.DrawEllipse(p, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 8, 8);

                    }
                }
            }
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {

            // Picks what the coming drag will do from the button and modifier keys. Every branch
            // ends in a synchronous Refresh, so pin and selection colours appear at once.
            PictureBox PBox = (PictureBox)sender;
            // Seeds _Previous with the press point so the first MouseMove step is measured from
            // here, not from the end of the last drag.
            _Previous = new Point(e.X, e.Y);
            toolStripStatusLabel2.Text = string.Format("     Last Click: X: {0}  Y: {1}", e.X.ToString(), e.Y.ToString());

            if (e.Button == MouseButtons.Right)
            {
                if ((ModifierKeys & Keys.Alt) == Keys.Alt)
                {
                    // Alt plus right button starts a rotation about the pinned joint or, failing
                    // that, the figure's centroid.
                    bool havePinned = false;
                    float accumX = 0;
                    float accumY = 0;

                    // Sums every position for the centroid. If several joints are pinned, the last
                    // pinned one in list order becomes the origin.
                    foreach (Vertex v in JointList)
                    {
                        accumX += v.loc.X;
                        accumY += v.loc.Y;

                        if (v.IsPinned)
                        {
                            rotateOrigin = v.loc;
                            havePinned = true;
                        }

                    }
                    if (!havePinned)
                    {
                        // Mean position: joints at x 0, 10 and 20 give an origin x of 10.
                        accumX = accumX / JointList.Count;
                        accumY = accumY / JointList.Count;

                        rotateOrigin = new PointF(accumX, accumY);
                    }

                    rotateMode = true;
                    rotateSize = new Point(e.X, e.Y);
                    // baseVector starts as origin-to-press, and totalRadians is reset, so each
                    // rotation begins from the snapshot at angle zero.
                    baseVector = Vector.Subtract(Vector.Create(rotateSize), Vector.Create(rotateOrigin));
                    totalRadians = 0;
                    PBox.Cursor = Cursors.Hand;
                    //stash dupe of JointList for rotation
                    RotateList.Clear();
                    foreach (Vertex v in JointList)
                    {
                        RotateList.Add(new Vertex(v.loc));

                    }
                }

                else
                {
                    // A 9 by 9 box around the click. A click at (100,50) covers x 96 up to but not
                    // including 105, since RectangleF.Contains excludes the right and bottom
                    // edges, so joints within about 4 pixels are hit.
                    RectangleF ClickBox = new RectangleF(e.X - 4, e.Y - 4, 9, 9);
                    //test to see if joint under mouse
                    foreach (Vertex v in JointList)
                    {
                        if (ClickBox.Contains(v.loc))
                        {
                            // Pinning clears selection. Every joint outside the box is unpinned,
                            // which leaves a single pin when one joint is hit.
                            v.IsPinned = !v.IsPinned;
                            v.IsSelected = false;
                            toolStripStatusLabel3.Text = "Toggled pinned status";
                        }
                        else
                        {
                            v.IsPinned = false;
                        }
                    }
                }
            }

            else
            {

                // Same 9 by 9 hit box as the right-button path.
                RectangleF ClickBox = new RectangleF(e.X - 4, e.Y - 4, 9, 9);

                // Alt turns on panning. The joint tests below still run, but MouseMove checks
                // panMode first and then ignores the other modes.
                if ((ModifierKeys & Keys.Alt) == Keys.Alt)
                {
                    PBox.Cursor = Cursors.SizeAll;
                    panMode = true;

                }
                // Ctrl toggles selection on unpinned joints under the cursor; pinned joints cannot
                // be selected.
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    //test to see if joint under mouse                    
                    foreach (Vertex v in JointList)
                    {
                        if (ClickBox.Contains(v.loc))
                        {
                            if (!v.IsPinned)
                            {
                                v.IsSelected = !v.IsSelected;
                                toolStripStatusLabel3.Text = "Toggled multiselect status";
                            }
                     
                        }                       
                    }
                }

                // Both move flags are reset before the hit test decides them again for this press.
                MoveSingle = false;
                MoveSelected = false;

                // A pinned joint in the box stops the scan. A selected joint starts a group move;
                // any other joint hit becomes the single active joint. A Ctrl-click that has just
                // selected a joint therefore also starts a group move.
                foreach (Vertex v in JointList)
                {
                    if (ClickBox.Contains(v.loc))
                    {

                        if (v.IsPinned)
                        {
                            break;
                        }

                        if (v.IsSelected)
                        {
                            MoveSelected = true;

                        }

                        else
                        {
                           
                            MoveSingle = true;
                            v.IsActive = true;
                        }                        
                        
                    }
                }               
               
            }

            PBox.Refresh();
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // Applies the mode chosen on mouse-down for this step of the drag, then queues a
            // repaint and records the position for the next step.
            toolStripStatusLabel1.Text = string.Format("Mouse Position: X: {0}  Y: {1}", e.X.ToString(), e.Y.ToString());

            // Panning shifts every joint, pinned ones included, by the mouse step: from (100,100)
            // to (105,98) adds 5 to each x and −2 to each y.
            if(panMode)
            {
                toolStripStatusLabel3.Text = "Panning figure";
                foreach (Vertex v in JointList)
                {
                    v.loc.X -= _Previous.X;
                    v.loc.X += e.X;
                    v.loc.Y -= _Previous.Y;
                    v.loc.Y += e.Y;
                  
                }
            }
            else
            {                
                if (rotateMode)
                {
                    toolStripStatusLabel3.Text = "Rotating figure";
                    // _Previous still holds the prior event's point until the end of this handler,
                    // so the rotation trails the cursor by one event.
                    Vector currVector = Vector.Subtract(Vector.Create(_Previous), Vector.Create(rotateOrigin));

                    // Skips the step when nothing moved or when either vector is zero, since
                    // normalising and the angle are undefined there. baseVector is still updated
                    // below.
                    if (Vector.Equals(currVector, baseVector) || Vector.EqualsZero(baseVector) || Vector.EqualsZero(currVector))
                    {
                        //Do Nothing.
                    }
                    else
                    {
                        // Clamps the cosine into [−1, 1]. Rounding can push the dot product of two
                        // unit vectors just past 1, and Math.Acos then returns NaN.
                        double dot = Math.Max(-1.0, Math.Min(1.0, Vector.Dot(Vector.Normalize(baseVector), Vector.Normalize(currVector))));

                        double currRadians = Math.Acos(dot);                       
                                                
                        // Math.Acos gives only 0 to π, so the sign of the cross product turns it
                        // into a signed step. A zero cross product, as for exactly opposite
                        // vectors, makes the step zero.
                        float cross = Vector.Cross(baseVector, currVector);
                        currRadians *= Math.Sign(cross);

                        //Store current radians
                        totalRadians += currRadians;

                        //Apply rotation
                        for (int i = 0; i < RotateList.Count; i++)
                        {
                            // A joint lying exactly on the origin (the pinned one) stays put. All
                            // the others are rotated from their snapshot, so RotateList and
                            // JointList must match in order and length.
                            if (RotateList[i].loc != rotateOrigin) //don't move the rotation point!
                            {
                                JointList[i].loc = RotatePoint(RotateList[i].loc, rotateOrigin, totalRadians);
                            }
                        }
                    }
                    // The current vector becomes the base, so the next event measures only its own
                    // angle step.
                    baseVector = currVector;
                }

                if (MoveSelected)
                {
                    // Every selected joint moves by the mouse step. Bone lengths may stretch here;
                    // mouse-up restores them.
                    toolStripStatusLabel3.Text = "Moving Selected joints";
                    foreach (Vertex v in JointList)
                    {
                        if (v.IsSelected)
                        {
                            v.loc.X -= _Previous.X;
                            v.loc.X += e.X;
                            v.loc.Y -= _Previous.Y;
                            v.loc.Y += e.Y;
                           
                        }

                    }
                }

                if (MoveSingle)
                {
                    // Marks every joint except the active and pinned ones dirty, drags the active
                    // joint, then restores bone lengths by placing dirty joints relative to clean
                    // ones. Placement starts at the active joint and spreads along the bones until
                    // no dirty joint remains.
                    toolStripStatusLabel3.Text = "Moving a single joint";
                    foreach (Vertex v in JointList)
                    {
                        if (!v.IsActive && !v.IsPinned)
                        {
                            v.IsDirty = true;
                        }
                        else
                        {
                            v.IsDirty = false;
                        }

                        if (v.IsActive)
                        {

                            v.loc.X -= _Previous.X;
                            v.loc.X += e.X;
                            v.loc.Y -= _Previous.Y;
                            v.loc.Y += e.Y;

                            // Number of joints still to place; the passes below count it down to
                            // zero.
                            int DirtyCount = GetDirtyJointCount(JointList);

                            // First pass over the active joint's own bones. A pinned neighbour
                            // takes priority: the active joint is pulled back onto the circle of
                            // bone length around the pin, so that bone cannot stretch.
                            foreach (Connector c in BoneList)
                            {
                                //a pinned joint over rules a dirty joint, so clean the pinned joint
                                if (c.From == JointList.IndexOf(v) && JointList[c.To].IsPinned)
                                {                                   
                                    InvKinetic(JointList[c.From], JointList[c.To], c.Length);                                    
                                }
                                if (c.To == JointList.IndexOf(v) && JointList[c.From].IsPinned)
                                {
                                    InvKinetic(JointList[c.To], JointList[c.From], c.Length);
                                }

                               if (c.From == JointList.IndexOf(v) && JointList[c.To].IsDirty)
                                {

                                    // A dirty neighbour is moved to bone length from the active
                                    // joint along its current direction and marked clean, so it
                                    // follows the drag like a rigid limb.
                                    InvKinetic(JointList[c.To], JointList[c.From], c.Length);
                                    JointList[c.To].IsDirty = false;
                                    DirtyCount -= 1;

                                }

                                else if (c.To == JointList.IndexOf(v) && JointList[c.From].IsDirty)
                                {

                                    InvKinetic(JointList[c.From], JointList[c.To], c.Length);
                                    JointList[c.From].IsDirty = false;
                                    DirtyCount -= 1;

                                }
                            }

                            // Each sweep fixes any bone with exactly one dirty end by placing that
                            // end at bone length from the clean end and marking it clean. Bones
                            // with two dirty ends wait for a later sweep, so placement spreads
                            // outward through the connected joints, and pinned ends re-anchor
                            // their neighbours on every sweep.
                            while (DirtyCount != 0)
                            {
                                foreach (Connector c in BoneList)
                                {
                                    if (JointList[c.To].IsPinned)
                                    {
                                        InvKinetic(JointList[c.From], JointList[c.To], c.Length);
                                    }
                                    if (JointList[c.From].IsPinned)
                                    {
                                        InvKinetic(JointList[c.To], JointList[c.From], c.Length);
                                    }

                                    if (JointList[c.To].IsDirty && !JointList[c.From].IsDirty)
                                    {

                                        InvKinetic(JointList[c.To], JointList[c.From], c.Length);
                                        JointList[c.To].IsDirty = false;
                                        DirtyCount -= 1;

                                    }

                                    else if (JointList[c.From].IsDirty && !JointList[c.To].IsDirty)
                                    {

                                        InvKinetic(JointList[c.From], JointList[c.To], c.Length);
                                        JointList[c.From].IsDirty = false;
                                        DirtyCount -= 1;
                                    }
                                }
                            }

                        }
                    }
                }

            }
            // Invalidate queues a repaint instead of painting at once, so rapid moves merge into
            // fewer redraws.
            pictureBox1.Invalidate();

           
            // Records this position so the next event's step is measured from here.
            _Previous = new Point(e.X, e.Y);
        }

        private int GetDirtyJointCount(List<Vertex> aList)
        {
            // Counts joints flagged IsDirty; the solvers use this as the number of joints still to
            // be placed.
            int count = 0;
            foreach (Vertex v in aList)
            {
                if (v.IsDirty)
                {
                    count++;
                }
            }
            return count;
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends any drag, then re-solves the whole figure so every bone gets its stored length
            // back after rotations or group moves have changed it, and commits the result.
            panMode = false;
            rotateMode = false;
            MoveSelected = false;
            MoveSingle = false;
            pictureBox1.Cursor = Cursors.Default;            

            // Pinned joints are the fixed anchors; every other joint is placed again.
            foreach (Vertex v in JointList)
            {
                v.IsActive = false;
                if (v.IsPinned)
                {
                    v.IsDirty = false;
                }
                else
                {
                    v.IsDirty = true;
                }

                
            }

            int DirtyCount = GetDirtyJointCount(JointList);

            // With no pin, every joint is dirty and nothing could start the placement, so joint 0,
            // the head centre, becomes the anchor.
            if (DirtyCount == JointList.Count)
            {
                JointList[0].IsDirty = false;
                DirtyCount -= 1;
                
            }


            // Each pass walks the clean joints and places their dirty neighbours at bone length
            // along the current direction. With 13 joints and one anchor, DirtyCount starts at 12
            // and drops by one for each placed joint.
            while (DirtyCount > 0)
            {
                foreach (Vertex v in JointList)
                {
                    if (!v.IsDirty)
                    {
                        foreach (Connector c in BoneList)
                        {
                            if (c.From == JointList.IndexOf(v) && JointList[c.To].IsDirty )
                            {
                                
                                InvKinetic(JointList[c.To], JointList[c.From], c.Length);
                                JointList[c.To].IsDirty = false;
                                DirtyCount -= 1;

                            }

                            else if (c.To == JointList.IndexOf(v) && JointList[c.From].IsDirty )
                            {
                                
                                InvKinetic(JointList[c.From], JointList[c.To], c.Length);
                                JointList[c.From].IsDirty = false;
                                DirtyCount -= 1;

                            }
                        }
                    }
                }
            }

            // Hands the settled figure to the token once the drag is over.
            FinishTokenUpdate();
        }

        private void CircleJoints(PaintEventArgs e)
        {

            // Draws a purple ring with a white fill at each joint, then a state colour: blue if
            // selected, else red if pinned, else green if active. The order of the checks sets
            // that precedence.
            Pen p = new Pen(Color.Purple);
            p.Width = 3F;

            using (p)
            {
                using (SolidBrush whtBrush = new SolidBrush(Color.White))
                {
                    using (SolidBrush blueBrush = new SolidBrush(Color.DeepSkyBlue))
                    {
                        using (SolidBrush redBrush = new SolidBrush(Color.Red))
                        {
                            using (SolidBrush greenBrush = new SolidBrush(Color.LawnGreen))
                            {
                                foreach (Vertex v in JointList)
                                {
                                    e.Graphics.DrawEllipse(p, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 9, 9);
                                    e.Graphics.FillEllipse(whtBrush, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 9, 9);
                                    if (v.IsSelected)
                                    {
                                        e.Graphics.FillEllipse(blueBrush, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 9, 9);
                                    }
                                    else if (v.IsPinned)
                                    {
                                        e.Graphics.FillEllipse(redBrush, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 9, 9);
                                    }
                                    else if (v.IsActive)
                                    {
                                        e.Graphics.FillEllipse(greenBrush, (float)(v.loc.X - 4), (float)(v.loc.Y - 4), 9, 9);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion      
        

        private void radioGrid_CheckedChanged(object sender, EventArgs e)
        {

            // CheckedChanged also fires on the radio button being unchecked, so only the one
            // becoming checked acts.
            if (radioGrid.Checked)
            {
               SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");

                try
                {
                    simpleSound.Play();

                    // The old images are kept so they can be disposed after the PictureBox holds
                    // the new ones, which means it never points at a disposed image during a
                    // repaint.
                    Image oldImage = pictureBox1.Image;
                    Image oldBackground = pictureBox1.BackgroundImage;
                    // Grid-only mode: the grid goes in Image and the background is emptied.
                    pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                    pictureBox1.BackgroundImage = null;
                    DisposeReplaced(oldImage, pictureBox1.Image);
                    DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                    toolStripStatusLabel3.Text = "Background: Grid";

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error setting background to Grid." + "\n\n" + ex.Message + ex.ToString());
                }

            }
        }

        private void radioLayer_CheckedChanged(object sender, EventArgs e)
        {

            if (radioLayer.Checked)
            {
                SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");

                try
                {
                    simpleSound.Play();

                    Image oldImage = pictureBox1.Image;
                    Image oldBackground = pictureBox1.BackgroundImage;
                    // Layer-only mode: the faded layer goes in BackgroundImage and Image is
                    // emptied so no grid covers it.
                    pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                    pictureBox1.Image = null;
                    DisposeReplaced(oldImage, pictureBox1.Image);
                    DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                    toolStripStatusLabel3.Text = "Background: Source Layer";
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error setting background to Layer." + "\n\n" + ex.Message + ex.ToString());
                }

            }

        }

        private void radioLayerGrid_CheckedChanged(object sender, EventArgs e)
        {
            if (radioLayerGrid.Checked)
            {
                SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Navigation Start.wav");

                try
                {
                    simpleSound.Play();

                    Image oldImage = pictureBox1.Image;
                    Image oldBackground = pictureBox1.BackgroundImage;
                    // Both images are rebuilt at the same opacity, and the grid in Image is
                    // painted over the layer.
                    pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
                    pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                    DisposeReplaced(oldImage, pictureBox1.Image);
                    DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
                    toolStripStatusLabel3.Text = "Background: Layer + Grid";
                }

                catch (Exception ex)
                {
                    MessageBox.Show("Error setting background to Layer + Grid." + "\n\n" + ex.Message + ex.ToString());
                }

            }
        }


        private void TrackBarOpacity_ValueChanged(object sender, EventArgs e)
        {
            // Rebuilds at the new opacity only the images the current background mode uses, then
            // disposes the ones that were replaced.
            toolStripStatusLabel3.Text = string.Format("Background Opacity: {0}% ", TrackBarOpacity.Value);
            Image oldImage = pictureBox1.Image;
            Image oldBackground = pictureBox1.BackgroundImage;
            if (radioGrid.Checked)
            {
                // In grid mode only Image changes; BackgroundImage keeps its value, and
                // DisposeReplaced leaves it alone.
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
            }
            if (radioLayer.Checked)
            {
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
            }
            if (radioLayerGrid.Checked)
            {
                pictureBox1.Image = OwnedCopy(SetImageOpacity(Stickman.Properties.Resources.GraphBg, TrackBarOpacity.Value));
                pictureBox1.BackgroundImage = OwnedCopy(SetImageOpacity(srcLayerBmp, TrackBarOpacity.Value));
            }
            DisposeReplaced(oldImage, pictureBox1.Image);
            DisposeReplaced(oldBackground, pictureBox1.BackgroundImage);
         
            // The tooltip follows the slider, showing the value as a percentage.
            toolTip1.SetToolTip(sender as TrackBar, string.Format("  {0}%  ", TrackBarOpacity.Value));
            Refresh();
        }

        private static Bitmap OwnedCopy(Image image)
        {
            // Copies the image into a new Bitmap and disposes the argument, so callers can pass
            // the temporary from SetImageOpacity and keep only the copy.
            using (image)
            {
                return new Bitmap(image);
            }
        }

        private static void DisposeReplaced(Image old, Image current)
        {
            // Disposes the old image unless it is still the one in use. The comparison stops a
            // handler that left an image unchanged from disposing it; a null old image is skipped.
            if (old != null && old != current) old.Dispose();
        }

        /// <summary>
        /// Sets the opacity of the background layer
        /// </summary>
        /// <param name="image"></param>
        /// <param name="opacity"></param>
        /// <returns>Layer bitmap to displat</returns>
        public Image SetImageOpacity(Image image, int opacity)
        {
            // Draws the image into a new bitmap of the same size through a ColorMatrix whose alpha
            // factor (Matrix33) is opacity / 100. At 40, an opaque pixel ends with alpha 255 × 0.4
            // = 102. On failure it shows a message and returns null.
            try
            {
                //create a Bitmap the size of the image provided
                Bitmap bmp = new Bitmap(image.Width, image.Height);

                //create a graphics object from the image
                using (Graphics gfx = Graphics.FromImage(bmp))
                {

                    //create a color matrix object
                    ColorMatrix matrix = new ColorMatrix();

                    //set the opacity
                    matrix.Matrix33 = (float)(opacity / 100f);
                    
                    //create image attributes
                    ImageAttributes attributes = new ImageAttributes();

                    //set the color(opacity) of the image
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    //now draw the image
                    gfx.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
                return bmp;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error setting background opacity." + "\n\n" + ex.Message + ex.ToString());
                return null;
            }
        }


       

        #region Private functions

        /// <summary>
        /// Read in the last folder used from the Registry, or return the Special MyDocuments 
        /// folder if null or error.
        /// </summary>
        /// <returns></returns>
        private string getlastFolder()
        {
            // Starts from the Personal folder as the fallback.
            string mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            RegistryKey rkh = Registry.CurrentUser.OpenSubKey("Sample Maker");

            if (rkh != null)
            {
                try
                {
                    // GetValue gives null when the value is absent, and Directory.Exists(null) is
                    // false, so an absent value also falls back to the Personal folder.
                    mydocs = (string)rkh.GetValue("Stickman");
                    if (!Directory.Exists(mydocs)) mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch
                {
                    mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

            }
            return mydocs;
        }
        /// <summary>
        /// Save the last folder used to the Registry
        /// </summary>
        /// <param name="fp">Foldername to store in the Registry</param>
        private void savelastFolder(string fp)
        {
            //save this locations
            RegistryKey rkh = Registry.CurrentUser.CreateSubKey("Sample Maker");
            // Stores only the directory part: figs\a.stk is saved as figs. CreateSubKey opens the
            // key or creates it.
            rkh.SetValue("Stickman", Path.GetDirectoryName(fp));
            rkh.Close();
        }
        private void trackBarScale_ValueChanged(object sender, EventArgs e)
        {            
            // Turns the 10 to 300 trackbar into a factor of 0.1 to 3.0 and rescales only on a real
            // change.
            oldscaleFigure = scaleFigure;
            scaleFigure = (float)trackBarScale.Value / 100f;
                        
            if (scaleFigure != oldscaleFigure)
            {
                ApplyScale(JointList);               
            }
      
            toolStripStatusLabel3.Text = "Scale: " + scaleFigure.ToString() + " old scale: " + oldscaleFigure.ToString();
            toolTip1.SetToolTip(sender as TrackBar, string.Format("  {0}%  ", trackBarScale.Value));            
            pictureBox1.Refresh();
            // Commits the rescaled figure so the token matches what is on screen.
            FinishTokenUpdate();          
        }

        private void ApplyScale(List<Vertex> myList)
        {
            // Scales about the canvas origin (0,0), not the figure centre, by dividing out the old
            // factor and applying the new one. Going from 1.0 to 1.5 moves the head at (310,122)
            // to (465,183).
            foreach (Vertex v in myList)
            {
                v.loc.X = v.loc.X / oldscaleFigure * scaleFigure;
                v.loc.Y = v.loc.Y / oldscaleFigure * scaleFigure;
            }
            // Stored bone lengths are recomputed from JointList, because the solvers place joints
            // using c.Length and would otherwise pull the figure back to its old size.
            foreach (Connector c in BoneList)
            {
                c.Length = getP2Plength(JointList[c.From].loc, JointList[c.To].loc);
            }
        }

        private void ghostcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");

            // Sound playback is wrapped with an empty catch so a sound that fails to play does not
            // stop the toggle.
            try
            {
                simpleSound.Play();
            }
            catch
            {

            }

            // Turning ghosting on snapshots the live figure by value, with bones bound to
            // GhostJoints. Turning it off empties both ghost lists.
            if (ghostcheckBox.Checked)
            {
                toolStripStatusLabel3.Text = "Ghosting is ON";
                ghostcheckBox.Text = "Ghosting is ON ";

                GhostJoints.Clear();
                GhostBones.Clear();

                foreach (Vertex v in JointList)
                {
                    GhostJoints.Add(new Vertex(new PointF(v.loc.X, v.loc.Y)));
                }
                foreach (Connector c in BoneList)
                {
                    GhostBones.Add(new Connector(c.From, c.To, GhostJoints));
                }

            }
            else
            {
                toolStripStatusLabel3.Text = "Ghosting is OFF";
                ghostcheckBox.Text = "Ghosting is OFF ";

                GhostJoints.Clear();
                GhostBones.Clear();
            }
            pictureBox1.Refresh();
        }

        public float getP2Plength(PointF x, PointF y)
        {
            // Euclidean distance: from (0,0) to (3,4) gives 5.
            return (float)Math.Sqrt(Math.Pow(y.X - x.X, 2) + Math.Pow(y.Y - x.Y, 2));
        }

        private static PointF RotatePoint(PointF pointToRotate, PointF origin, double angleInRadians)
        {
            // Standard 2D rotation about origin, with results truncated toward zero to whole
            // pixels by the int casts. Rotating (10,0) about (0,0) by π/2 gives (0,10); with the
            // screen's Y axis pointing down, positive angles turn clockwise.
            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);

            return new PointF
            {
                X = (int)
                    (cosTheta * (pointToRotate.X - origin.X) -
                    sinTheta * (pointToRotate.Y - origin.Y) + origin.X),
                Y = (int)
                    (sinTheta * (pointToRotate.X - origin.X) +
                    cosTheta * (pointToRotate.Y - origin.Y) + origin.Y)
            };
        }

        private Vertex InvKinetic(Vertex dirty, Vertex clean, double SegmentLength)
        {
            // Moves dirty along the clean-to-dirty direction to exactly SegmentLength from clean,
            // leaving clean where it is. With clean at (0,0), dirty at (6,8) and length 5, dirty
            // becomes (3,4). It returns the same Vertex it changed.
            Vector movement = Vector.Create(dirty.loc.X - clean.loc.X, dirty.loc.Y - clean.loc.Y);
            movement = Vector.Multiply(SegmentLength, Vector.Normalize(movement));

            dirty.loc.X = (float)(clean.loc.X + movement.X);
            dirty.loc.Y = (float)(clean.loc.Y + movement.Y);

            return dirty;
        }

        #endregion

        private void brushWidth_ValueChanged(object sender, EventArgs e)
        {
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");

            try
            {
                simpleSound.Play();
            }
            catch
            {

            }

            // The width feeds both the live and the ghost pen, so both repaint; the new value is
            // then committed.
            toolStripStatusLabel3.Text = "Line width changed to: " + brushWidth.Value.ToString();
            pictureBox1.Refresh();
            FinishTokenUpdate(); 
        }
        #region Menu Item Handlers

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes the same way Cancel does, without setting an OK result.
            this.Close();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Lets the user pick a .stk file and replaces the figure with its contents, read as
            // XML in the shape written by the Save handler.
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Message Nudge.wav");

            try
            {
                simpleSound.Play();
            }
            catch
            {

            }
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                
                // The dialog opens in the folder last used for opening or saving.
                string mydocs = getlastFolder();
                openFileDialog1.InitialDirectory = mydocs;

                openFileDialog1.Filter = "Stickman Files (.stk)|*.stk|All Files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = false;

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    if (System.IO.File.Exists(openFileDialog1.FileName))
                    {
                        savelastFolder(openFileDialog1.FileName);
                        CombinedLists loadData = new CombinedLists();
                        XmlSerializer Serializer = new XmlSerializer(typeof(CombinedLists));                       
                                              
                        try
                        {
                            using (Stream sReader = (Stream)File.OpenRead(openFileDialog1.FileName))
                            {
                                // Deserialisation finishes before the lists are cleared, so a read
                                // or parse failure leaves the current figure untouched.
                                loadData = (CombinedLists)Serializer.Deserialize(sReader);
                            }

                            // Save this locations
                            savelastFolder(openFileDialog1.FileName);
                            this.Text = Path.GetFileName(openFileDialog1.FileName) + " - " + dlgTitleString;
                            // If the trackbar was elsewhere, resetting it to 100 raises
                            // ValueChanged, which rescales and commits the old figure still in
                            // JointList. Both factors are then forced to 1 so the loaded
                            // coordinates count as unscaled.
                            trackBarScale.Value = 100;
                            scaleFigure = (float)trackBarScale.Value / 100f;
                            oldscaleFigure = (float)trackBarScale.Value / 100f;
                            toolStripStatusLabel3.Text = "Scale changed to: " + scaleFigure.ToString() + ". Previous Scale: " + oldscaleFigure.ToString();
                            JointList.Clear();
                            // Loaded Vertex objects are used as they are, with whatever flags were
                            // stored, and bones are rebuilt against JointList.
                            JointList.AddRange(loadData.vtx);
                            BoneList.Clear();

                            foreach (Connector v in loadData.con)
                            {
                                BoneList.Add(new Connector(v.From, v.To, JointList));
                            }

                              pictureBox1.Refresh();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Unable to load that file!" + "\n\n" + ex.Message + ex.ToString(), "Whoops....", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Writes the current figure as XML to a file the user picks.
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Battery Low.wav");

            try
            {
                simpleSound.Play();
            }
            catch
            {

            }
            
            // Saving needs at least one joint and one bone.
            if (JointList.Count > 0 && BoneList.Count > 0)
            {
                string myfile = "Untitled";

                using (SaveFileDialog savefile = new SaveFileDialog())
                {
                    savefile.FileName = myfile;
                    savefile.InitialDirectory = getlastFolder();
                    savefile.Filter = "Stickman Files (.stk)|*.stk|All Files (*.*)|*.*";
                    savefile.FilterIndex = 1;
                    savefile.AddExtension = true;

                    if (savefile.ShowDialog() == DialogResult.OK)
                    {
                        CombinedLists saveData = new CombinedLists();
                        // saveData holds the live lists, not copies, so refreshing Length here
                        // also updates the dialog's own bones.
                        saveData.vtx = JointList;
                        saveData.con = BoneList;

                        foreach (Connector v in saveData.con)
                        {
                            v.Length = getP2Plength(saveData.vtx[v.From].loc, saveData.vtx[v.To].loc);
                        }

                        XmlSerializer Serializer = new XmlSerializer(typeof(CombinedLists));

                        // FileMode.Create overwrites an existing file of the same name.
                        using (FileStream fsWriter = System.IO.File.Open(savefile.FileName, FileMode.Create))
                        {
                            Serializer.Serialize(fsWriter, saveData);
                        }
                        MessageBox.Show("Dude, that went well. The Stick figure has been saved.", "It's all good", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        //save current folder
                        savelastFolder(savefile.FileName);
                        this.Text = Path.GetFileName(savefile.FileName) + " - " + dlgTitleString;

                    }
                    else
                    {
                        MessageBox.Show("You're probably like...'whatever Man' but I should tell you that the Stick figure wasn't saved!", "Whoa....Dude!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        
                    }

                }
            }
            else
            {
                MessageBox.Show("Nothing to Save");
            }

        }

        private void quickhelpToolStripMenuItem_Click(object sender, EventArgs e)
        {

            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Battery Critical.wav");

            try
            {
                simpleSound.Play();

            }
            catch
            {

            }

            // The guide text describes the mouse and modifier gestures that pictureBox1_MouseDown
            // handles.
            string aboutText = "User Guide" +

                "\n\nLeft Click/Drag - moves the target joint. If multiple joints are selected (see below) all the selected joints will be moved. Tip: you can't move a 'pinned' joint." +

                "\n\nAlt + Left Click/Drag - pans the figure, including a pinned joint if there is one." +

                "\n\nCtrl + Left Click - toggles selection/deselection of the target joint. Selected joints are shown in blue and are moved in unison. Tip: you can't 'select' a pinned joint." +

                "\n\nRight Click - pins/unpins the target joint. A pinned joint can't be moved or selected. There can be only one pinned joint at a time. It is shown in red. If a joint is pinned it becomes the centre of rotation (see next item). Pinning a joint removes 'selection' status." +

                "\n\nAlt + Right Click/Drag - Rotates the figure using the pinned joint as the centre of rotation. If no joint is pinned the centre of the figure will be used." +

                "\n\n-  Sample Maker 2016";        
            
            string aboutTitle = "StickMan Help";
            MessageBox.Show(aboutText, aboutTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        private void usermanualToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
            //Open PDF user manual
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Information Bar.wav");

            try
            {
                simpleSound.Play();
            }
            catch
            {

            }
            
            try
            {
                // Writes the embedded PDF into the Effects folder under the host's startup path,
                // then opens it with the shell's default handler for PDF files.
                byte[] bytes = Stickman.Properties.Resources.Guide;

                MemoryStream stream = new MemoryStream(bytes);

                FileStream Guide = new FileStream(Application.StartupPath.ToString() + @"\Effects\StickManManual.pdf", FileMode.OpenOrCreate);
                stream.WriteTo(Guide);
                 Guide.Close();
                 stream.Close();
                System.Diagnostics.Process.Start(Application.StartupPath.ToString() + @"\Effects\StickManManual.pdf");
            }

            catch (Exception ex)
            {
                MessageBox.Show("Unable to load, find or open that StickMan manual!" + "\n\n" + ex.Message + ex.ToString(), "Whoops....", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SoundPlayer simpleSound = new SoundPlayer(@"C:\Windows\Media\Windows Battery Critical.wav");

            try
            {
                simpleSound.Play();
            }
            catch
            {

            }

            string aboutText = dlgTitleString + "\n\n" + "Copyright © 2016" +" Jon Sample (aka Sample Maker)."
            +"\n\nAll rights reserved.";
            string aboutTitle = "About StickMan";
            MessageBox.Show(aboutText, aboutTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void morepluginstoolStripMenuItem4_Click(object sender, EventArgs e)
        {
            try
            {
                // Hands the plugins page address to the shell, which opens it in the default
                // browser; a failure is shown in a message.
                System.Diagnostics.Process.Start("http://www.getpaint.net/redirect/plugins.html");
            }

            catch (Exception ex)
            {
                MessageBox.Show("Unable to open the Plugin page on the paint.net forum." + "\n\n" + ex.Message + ex.ToString());
            }

        }
        #endregion

        private void label1_Click(object sender, EventArgs e)
        {

        }
    }
}
