using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Shape3D
{
    partial class EffectPluginConfigDialog
    {            
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager obj_resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectPluginConfigDialog));
            buttonCancel = new Button();
            buttonOK = new Button();
            obj = new TabControl();
            sphere = new TabPage();
            sphere_txt_map_groupBox = new GroupBox();
            sphere_map = new ListBox();
            sphere_txt_rotate_panel = new Panel();
            sphere_tx_0 = new RadioButton();
            sphere_txt_rotate_label = new Label();
            sphere_tx_270 = new RadioButton();
            sphere_tx_90 = new RadioButton();
            sphere_tx_180 = new RadioButton();
            sphere_tex_scale_panel = new Panel();
            sphere_txt_scale_label = new Label();
            sphere_tex_scale = new NumericUpDown();
            sphere_scale_groupBox = new GroupBox();
            sphere_size_reset = new Button();
            sphere_h_radius = new NumericUpDown();
            sphere_d_radius = new NumericUpDown();
            sphere_w_radius = new NumericUpDown();
            sphere_scale_h_label = new Label();
            sphere_scale_d_label = new Label();
            sphere_scale_w_label = new Label();
            sphere_scale_label = new Label();
            sphere_obj_scale = new NumericUpDown();
            cylinder = new TabPage();
            cylinder_txt_map_groupBox = new GroupBox();
            cylinder_all_face = new Button();
            cylinder_map = new ListBox();
            cylinder_face_checkboxlist = new Panel();
            cylinder_face_bottom = new CheckBox();
            cylinder_face_body = new CheckBox();
            cylinder_face_top = new CheckBox();
            cylinder_tex_scale_panel = new Panel();
            cylinder_txt_scale_label = new Label();
            cylinder_tex_scale = new NumericUpDown();
            cylinder_txt_rotate_panel = new Panel();
            cylinder_tx_0 = new RadioButton();
            cylinder_txt_rotate_label = new Label();
            cylinder_tx_270 = new RadioButton();
            cylinder_tx_90 = new RadioButton();
            cylinder_tx_180 = new RadioButton();
            cylinder_end_scroll_pane = new Panel();
            cylinder_end_header_panel = new Panel();
            cylinder_end_sphere_h_label = new Label();
            cylinder_end_label = new Label();
            cylinder_end_style_label = new Label();
            cylinder_end_main_panel = new Panel();
            cylinder_bottom_style_panel = new Panel();
            cylinder_bottom_style_ball = new RadioButton();
            cylinder_bottom_style_flat = new RadioButton();
            cylinder_bottom_label = new Label();
            cylinder_top_style_panel = new Panel();
            cylinder_top_style_ball = new RadioButton();
            cylinder_top_style_flat = new RadioButton();
            cylinder_top_label = new Label();
            cylinder_bottom_scale = new NumericUpDown();
            cylinder_top_scale = new NumericUpDown();
            cylinder_edge_panel = new Panel();
            cylinder_edge_label = new Label();
            cylinder_edge_round = new NumericUpDown();
            cylinder_scale_groupBox = new GroupBox();
            cylinder_size_reset = new Button();
            cylinder_scale_label = new Label();
            cylinder_obj_scale = new NumericUpDown();
            cylinder_scale_w_label = new Label();
            cylinder_w_radius = new NumericUpDown();
            cylinder_scale_d_label = new Label();
            cylinder_d_radius = new NumericUpDown();
            cylinder_scale_h_label = new Label();
            cylinder_height = new NumericUpDown();
            box = new TabPage();
            box_edge_panel = new Panel();
            box_edge_label = new Label();
            box_edge_round = new NumericUpDown();
            box_txt_map_groupBox = new GroupBox();
            box_face_checkboxlist = new Panel();
            box_face_right = new CheckBox();
            box_face_left = new CheckBox();
            box_face_bottom = new CheckBox();
            box_face_top = new CheckBox();
            box_face_rear = new CheckBox();
            box_face_front = new CheckBox();
            box_map = new ListBox();
            box_all_face = new Button();
            box_txt_rotate_panel = new Panel();
            box_tx_0 = new RadioButton();
            box_txt_rotate_label = new Label();
            box_tx_270 = new RadioButton();
            box_tx_90 = new RadioButton();
            box_tx_180 = new RadioButton();
            box_tex_panel = new Panel();
            box_txt_scale_label = new Label();
            box_tex_scale = new NumericUpDown();
            box_scale_groupBox = new GroupBox();
            box_size_reset = new Button();
            box_h = new NumericUpDown();
            box_d = new NumericUpDown();
            box_w = new NumericUpDown();
            box_scale_h_label = new Label();
            box_scale_d_label = new Label();
            box_scale_w_label = new Label();
            box_scale_label = new Label();
            box_obj_scale = new NumericUpDown();
            camera_groupBox = new GroupBox();
            camera_angle = new NumericUpDown();
            camera_label = new Label();
            alpha_groupBox = new GroupBox();
            alpha_base = new NumericUpDown();
            alpha_label = new Label();
            alpha_on = new CheckBox();
            lighting_groupBox = new GroupBox();
            lambert_groupBox = new GroupBox();
            ambient_label = new Label();
            diffuse_label = new Label();
            diffused_reflection = new NumericUpDown();
            ambient = new NumericUpDown();
            lighting_color_groupBox = new GroupBox();
            light_c_reset = new Button();
            llight_r_abel = new Label();
            light_r = new NumericUpDown();
            llight_b_label = new Label();
            llight_g_label = new Label();
            light_g = new NumericUpDown();
            light_b = new NumericUpDown();
            lighting_vector_groupBox = new GroupBox();
            light_v_reset = new Button();
            llight_x_label = new Label();
            light_x = new NumericUpDown();
            llight_z_label = new Label();
            llight_y_label = new Label();
            light_y = new NumericUpDown();
            light_z = new NumericUpDown();
            hilight_groupBox = new GroupBox();
            hilight_reaet = new Button();
            hilight_on = new CheckBox();
            hilight_model = new TabControl();
            PhongTab = new TabPage();
            phong_size_label = new Label();
            phong_size = new NumericUpDown();
            CookTorranceTab = new TabPage();
            refractive_label = new Label();
            refractive_index = new NumericUpDown();
            luster_groupBox = new GroupBox();
            lustertype_anisotropy = new RadioButton();
            lustertype_isotropy = new RadioButton();
            isotropy_groupBox = new GroupBox();
            isotropy = new NumericUpDown();
            anisotropy_groupBox = new GroupBox();
            anisotropy_x = new NumericUpDown();
            anisotropy_y_label = new Label();
            anisotropy_y = new NumericUpDown();
            anisotropy_x_label = new Label();
            specular_reflection = new NumericUpDown();
            specular_label = new Label();
            light_strong = new NumericUpDown();
            strength_of_lighting_label = new Label();
            lighting_on = new CheckBox();
            aa_GroupBox = new GroupBox();
            aa_level_label = new Label();
            aa_on = new CheckBox();
            aa_level = new NumericUpDown();
            rotate_groupBox = new GroupBox();
            rotation_reset = new Button();
            axis_button_panel = new Panel();
            angle_minus_45 = new Button();
            angle_plus_45 = new Button();
            angle_zero = new Button();
            axis2_change = new RadioButton();
            axis3_change = new RadioButton();
            angle_plus_5 = new Button();
            angle_minus_5 = new Button();
            axis1_change = new RadioButton();
            angle_plus_15 = new Button();
            angle_minus_15 = new Button();
            angle_plus_30 = new Button();
            angle_minus_90 = new Button();
            angle_plus_90 = new Button();
            angle_minus_30 = new Button();
            axis3 = new GroupBox();
            rotate_3 = new AngleChooserControl();
            axis_3_z = new RadioButton();
            axis_3_y = new RadioButton();
            axis_3_x = new RadioButton();
            rotate_angle_3 = new NumericUpDown();
            axis2 = new GroupBox();
            rotate_2 = new AngleChooserControl();
            axis_2_z = new RadioButton();
            axis_2_y = new RadioButton();
            axis_2_x = new RadioButton();
            rotate_angle_2 = new NumericUpDown();
            axis1 = new GroupBox();
            rotate_1 = new AngleChooserControl();
            axis_1_z = new RadioButton();
            axis_1_y = new RadioButton();
            axis_1_x = new RadioButton();
            rotate_angle_1 = new NumericUpDown();
            main_splitContainer = new SplitContainer();
            panel1_main = new Panel();
            panel1_header = new Panel();
            panel1_header_toolStrip = new ToolStrip();
            panel1_hedaer_button_max = new ToolStripButton();
            panel1_hedaer_button_harf = new ToolStripButton();
            panel1_hedaer_button_min = new ToolStripButton();
            panel2_main = new Panel();
            obj_move_groupBox = new GroupBox();
            obj_move = new Label();
            pan_imageList = new ImageList(components);
            position_reset = new Button();
            move_y_label = new Label();
            obj_move_y = new NumericUpDown();
            move_x_label = new Label();
            obj_move_x = new NumericUpDown();
            panel2_header = new Panel();
            panel2_header_toolStrip = new ToolStrip();
            panel2_hedaer_button_max = new ToolStripButton();
            panel2_hedaer_button_harf = new ToolStripButton();
            panel2_hedaer_button_min = new ToolStripButton();
            reset_button = new Button();
            statusStrip1 = new StatusStrip();
            status_lang = new ToolStripDropDownButton();
            status_lang_en = new ToolStripMenuItem();
            status_lang_jp = new ToolStripMenuItem();
            status_xml = new ToolStripDropDownButton();
            status_xml_load = new ToolStripMenuItem();
            status_xml_all_save = new ToolStripMenuItem();
            status_setting = new ToolStripDropDownButton();
            default_save = new ToolStripMenuItem();
            default_delete = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            status_win = new ToolStripMenuItem();
            load_dialog = new OpenFileDialog();
            save_dialog = new SaveFileDialog();
            bottom_button_panel = new Panel();
            main_panel = new Panel();

            obj.SuspendLayout();
            sphere.SuspendLayout();
            sphere_txt_map_groupBox.SuspendLayout();
            sphere_txt_rotate_panel.SuspendLayout();
            sphere_tex_scale_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(sphere_tex_scale)).BeginInit();
            sphere_scale_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(sphere_h_radius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_d_radius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_w_radius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_obj_scale)).BeginInit();
            cylinder.SuspendLayout();
            cylinder_txt_map_groupBox.SuspendLayout();
            cylinder_face_checkboxlist.SuspendLayout();
            cylinder_tex_scale_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_tex_scale)).BeginInit();
            cylinder_txt_rotate_panel.SuspendLayout();
            cylinder_end_scroll_pane.SuspendLayout();
            cylinder_end_header_panel.SuspendLayout();
            cylinder_end_main_panel.SuspendLayout();
            cylinder_bottom_style_panel.SuspendLayout();
            cylinder_top_style_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_bottom_scale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_top_scale)).BeginInit();
            cylinder_edge_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_edge_round)).BeginInit();
            cylinder_scale_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_obj_scale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_w_radius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_d_radius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_height)).BeginInit();
            box.SuspendLayout();
            box_edge_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(box_edge_round)).BeginInit();
            box_txt_map_groupBox.SuspendLayout();
            box_face_checkboxlist.SuspendLayout();
            box_txt_rotate_panel.SuspendLayout();
            box_tex_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(box_tex_scale)).BeginInit();
            box_scale_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(box_h)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(box_d)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(box_w)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(box_obj_scale)).BeginInit();
            camera_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(camera_angle)).BeginInit();
            alpha_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(alpha_base)).BeginInit();
            lighting_groupBox.SuspendLayout();
            lambert_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(diffused_reflection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ambient)).BeginInit();
            lighting_color_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(light_r)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(light_g)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(light_b)).BeginInit();
            lighting_vector_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(light_x)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(light_y)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(light_z)).BeginInit();
            hilight_groupBox.SuspendLayout();
            hilight_model.SuspendLayout();
            PhongTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(phong_size)).BeginInit();
            CookTorranceTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(refractive_index)).BeginInit();
            luster_groupBox.SuspendLayout();
            isotropy_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(isotropy)).BeginInit();
            anisotropy_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(anisotropy_x)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(anisotropy_y)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(specular_reflection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(light_strong)).BeginInit();
            aa_GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(aa_level)).BeginInit();
            rotate_groupBox.SuspendLayout();
            axis_button_panel.SuspendLayout();
            axis3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_3)).BeginInit();
            axis2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_2)).BeginInit();
            axis1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_1)).BeginInit();

            ((System.ComponentModel.ISupportInitialize)(main_splitContainer)).BeginInit();
            main_splitContainer.Panel1.SuspendLayout();
            main_splitContainer.Panel2.SuspendLayout();
            main_splitContainer.SuspendLayout();
            panel1_main.SuspendLayout();
            panel1_header.SuspendLayout();
            panel1_header_toolStrip.SuspendLayout();
            panel2_main.SuspendLayout();
            obj_move_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(obj_move_y)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(obj_move_x)).BeginInit();
            panel2_header.SuspendLayout();
            panel2_header_toolStrip.SuspendLayout();
            statusStrip1.SuspendLayout();
            bottom_button_panel.SuspendLayout();
            main_panel.SuspendLayout();
            SuspendLayout();
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(398, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(65, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // buttonOK
            // 
            buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonOK.Location = new System.Drawing.Point(329, 3);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(65, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // obj
            // 
            obj.Controls.Add(sphere);
            obj.Controls.Add(cylinder);
            obj.Controls.Add(box);
            obj.Location = new System.Drawing.Point(7, 7);
            obj.Name = "obj";
            obj.TabIndex = 3;
            obj.SelectedIndex = 0;
            obj.Size = new System.Drawing.Size(431, 235);
            obj.SelectedIndexChanged += Render;
            // 
            // sphere
            // 
            sphere.Controls.Add(sphere_txt_map_groupBox);
            sphere.Controls.Add(sphere_scale_groupBox);
            sphere.Location = new System.Drawing.Point(4, 22);
            sphere.Name = "sphere";
            sphere.Padding = new Padding(3);
            sphere.Size = new System.Drawing.Size(423, 209);
            sphere.TabIndex = 0;
            sphere.Text = "球(Sphere)";
            sphere.UseVisualStyleBackColor = true;
            // 
            // sphere_txt_map_groupBox
            //
            sphere_txt_map_groupBox.Controls.Add(sphere_map);
            sphere_txt_map_groupBox.Controls.Add(sphere_txt_rotate_panel);
            sphere_txt_map_groupBox.Controls.Add(sphere_tex_scale_panel);
            sphere_txt_map_groupBox.Location = new System.Drawing.Point(145, 9);
            sphere_txt_map_groupBox.Name = "sphere_txt_map_groupBox";
            sphere_txt_map_groupBox.Size = new System.Drawing.Size(272, 196);
            sphere_txt_map_groupBox.TabIndex = 4;
            sphere_txt_map_groupBox.TabStop = false;
            sphere_txt_map_groupBox.Text = "Texture Map";
            // 
            // sphere_map
            //
            sphere_map.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            sphere_map.FormattingEnabled = true;
            sphere_map.Items.AddRange(new object[] {
                "全球マップ",
                "半球マップ",
                "半球マップ（繰り返し）",
                "平面マップ（固定）",
                "平面マップ（可変）"});
            sphere_map.Location = new System.Drawing.Point(7, 18);
            sphere_map.Name = "sphere_map";
            sphere_map.Size = new System.Drawing.Size(257, 134);
            sphere_map.TabIndex = 8;
            sphere_map.SelectedIndexChanged += new EventHandler(sphere_map_ValueChanged);
            // 
            // sphere_txt_rotate_panel
            //
            sphere_txt_rotate_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            sphere_txt_rotate_panel.Controls.Add(sphere_tx_0);
            sphere_txt_rotate_panel.Controls.Add(sphere_txt_rotate_label);
            sphere_txt_rotate_panel.Controls.Add(sphere_tx_270);
            sphere_txt_rotate_panel.Controls.Add(sphere_tx_90);
            sphere_txt_rotate_panel.Controls.Add(sphere_tx_180);
            sphere_txt_rotate_panel.Location = new System.Drawing.Point(123, 160);
            sphere_txt_rotate_panel.Name = "sphere_txt_rotate_panel";
            sphere_txt_rotate_panel.Size = new System.Drawing.Size(138, 34);
            sphere_txt_rotate_panel.TabIndex = 23;
            // 
            // sphere_tx_0
            //
            sphere_tx_0.AutoSize = true;
            sphere_tx_0.Checked = true;
            sphere_tx_0.Location = new System.Drawing.Point(53, 1);
            sphere_tx_0.Name = "sphere_tx_0";
            sphere_tx_0.Size = new System.Drawing.Size(31, 17);
            sphere_tx_0.TabIndex = 19;
            sphere_tx_0.TabStop = true;
            sphere_tx_0.Text = "0";
            sphere_tx_0.UseVisualStyleBackColor = true;
            sphere_tx_0.CheckedChanged += Render;
            // 
            // sphere_txt_rotate_label
            //
            sphere_txt_rotate_label.AutoSize = true;
            sphere_txt_rotate_label.Location = new System.Drawing.Point(5, 5);
            sphere_txt_rotate_label.Name = "sphere_txt_rotate_label";
            sphere_txt_rotate_label.Size = new System.Drawing.Size(43, 26);
            sphere_txt_rotate_label.TabIndex = 17;
            sphere_txt_rotate_label.Text = "Texture\r\nRotate";
            sphere_txt_rotate_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // sphere_tx_270
            //
            sphere_tx_270.AutoSize = true;
            sphere_tx_270.Location = new System.Drawing.Point(93, 17);
            sphere_tx_270.Name = "sphere_tx_270";
            sphere_tx_270.Size = new System.Drawing.Size(43, 17);
            sphere_tx_270.TabIndex = 22;
            sphere_tx_270.Text = "270";
            sphere_tx_270.UseVisualStyleBackColor = true;
            sphere_tx_270.CheckedChanged += Render;
            // 
            // sphere_tx_90
            //
            sphere_tx_90.AutoSize = true;
            sphere_tx_90.Location = new System.Drawing.Point(93, 1);
            sphere_tx_90.Name = "sphere_tx_90";
            sphere_tx_90.Size = new System.Drawing.Size(37, 17);
            sphere_tx_90.TabIndex = 20;
            sphere_tx_90.Text = "90";
            sphere_tx_90.UseVisualStyleBackColor = true;
            sphere_tx_90.CheckedChanged += Render;
            // 
            // sphere_tx_180
            //
            sphere_tx_180.AutoSize = true;
            sphere_tx_180.Location = new System.Drawing.Point(53, 17);
            sphere_tx_180.Name = "sphere_tx_180";
            sphere_tx_180.Size = new System.Drawing.Size(43, 17);
            sphere_tx_180.TabIndex = 21;
            sphere_tx_180.Text = "180";
            sphere_tx_180.UseVisualStyleBackColor = true;
            sphere_tx_180.CheckedChanged += Render;
            // 
            // sphere_tex_scale_panel
            //
            sphere_tex_scale_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            sphere_tex_scale_panel.Controls.Add(sphere_txt_scale_label);
            sphere_tex_scale_panel.Controls.Add(sphere_tex_scale);
            sphere_tex_scale_panel.Location = new System.Drawing.Point(9, 160);
            sphere_tex_scale_panel.Name = "sphere_tex_scale_panel";
            sphere_tex_scale_panel.Size = new System.Drawing.Size(108, 34);
            sphere_tex_scale_panel.TabIndex = 14;
            // 
            // sphere_txt_scale_label
            //
            sphere_txt_scale_label.AutoSize = true;
            sphere_txt_scale_label.Location = new System.Drawing.Point(5, 5);
            sphere_txt_scale_label.Name = "sphere_txt_scale_label";
            sphere_txt_scale_label.Size = new System.Drawing.Size(43, 26);
            sphere_txt_scale_label.TabIndex = 11;
            sphere_txt_scale_label.Text = "Texture\r\nScale";
            sphere_txt_scale_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // sphere_tex_scale
            //
            sphere_tex_scale.DecimalPlaces = 3;
            sphere_tex_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_tex_scale.Location = new System.Drawing.Point(54, 7);
            sphere_tex_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            sphere_tex_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_tex_scale.Name = "sphere_tex_scale";
            sphere_tex_scale.Size = new System.Drawing.Size(50, 20);
            sphere_tex_scale.TabIndex = 12;
            sphere_tex_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            sphere_tex_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            sphere_tex_scale.ValueChanged += Render;
            // 
            // sphere_scale_groupBox
            //
            sphere_scale_groupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left))));
            sphere_scale_groupBox.Controls.Add(sphere_size_reset);
            sphere_scale_groupBox.Controls.Add(sphere_h_radius);
            sphere_scale_groupBox.Controls.Add(sphere_d_radius);
            sphere_scale_groupBox.Controls.Add(sphere_w_radius);
            sphere_scale_groupBox.Controls.Add(sphere_scale_h_label);
            sphere_scale_groupBox.Controls.Add(sphere_scale_d_label);
            sphere_scale_groupBox.Controls.Add(sphere_scale_w_label);
            sphere_scale_groupBox.Controls.Add(sphere_scale_label);
            sphere_scale_groupBox.Controls.Add(sphere_obj_scale);
            sphere_scale_groupBox.Location = new System.Drawing.Point(6, 9);
            sphere_scale_groupBox.Name = "sphere_scale_groupBox";
            sphere_scale_groupBox.Size = new System.Drawing.Size(133, 194);
            sphere_scale_groupBox.TabIndex = 6;
            sphere_scale_groupBox.TabStop = false;
            sphere_scale_groupBox.Text = "球の大きさ";
            // 
            // sphere_size_reset
            //
            sphere_size_reset.Location = new System.Drawing.Point(29, 122);
            sphere_size_reset.Name = "sphere_size_reset";
            sphere_size_reset.Size = new System.Drawing.Size(80, 22);
            sphere_size_reset.TabIndex = 8;
            sphere_size_reset.Text = "Reset Size";
            sphere_size_reset.UseVisualStyleBackColor = true;
            sphere_size_reset.Click += new EventHandler(sphere_size_reset_Click);
            // 
            // sphere_h_radius
            //
            sphere_h_radius.DecimalPlaces = 3;
            sphere_h_radius.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_h_radius.Location = new System.Drawing.Point(74, 96);
            sphere_h_radius.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            sphere_h_radius.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_h_radius.Name = "sphere_h_radius";
            sphere_h_radius.Size = new System.Drawing.Size(50, 20);
            sphere_h_radius.TabIndex = 7;
            sphere_h_radius.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            sphere_h_radius.Value = new decimal(new int[] { 1, 0, 0, 0 });
            sphere_h_radius.ValueChanged += Render;
            // 
            // sphere_d_radius
            //
            sphere_d_radius.DecimalPlaces = 3;
            sphere_d_radius.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_d_radius.Location = new System.Drawing.Point(74, 69);
            sphere_d_radius.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            sphere_d_radius.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_d_radius.Name = "sphere_d_radius";
            sphere_d_radius.Size = new System.Drawing.Size(50, 20);
            sphere_d_radius.TabIndex = 6;
            sphere_d_radius.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            sphere_d_radius.Value = new decimal(new int[] { 1, 0, 0, 0 });
            sphere_d_radius.ValueChanged += Render;
            // 
            // sphere_w_radius
            //
            sphere_w_radius.DecimalPlaces = 3;
            sphere_w_radius.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_w_radius.Location = new System.Drawing.Point(74, 42);
            sphere_w_radius.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            sphere_w_radius.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_w_radius.Name = "sphere_w_radius";
            sphere_w_radius.Size = new System.Drawing.Size(50, 20);
            sphere_w_radius.TabIndex = 5;
            sphere_w_radius.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            sphere_w_radius.Value = new decimal(new int[] { 1, 0, 0, 0 });
            sphere_w_radius.ValueChanged += Render;
            // 
            // sphere_scale_h_label
            //
            sphere_scale_h_label.AutoSize = true;
            sphere_scale_h_label.Location = new System.Drawing.Point(8, 97);
            sphere_scale_h_label.Name = "sphere_scale_h_label";
            sphere_scale_h_label.Size = new System.Drawing.Size(51, 13);
            sphere_scale_h_label.TabIndex = 4;
            sphere_scale_h_label.Text = "高さ半径";
            //
            // sphere_scale_d_label
            //
            sphere_scale_d_label.AutoSize = true;
            sphere_scale_d_label.Location = new System.Drawing.Point(8, 70);
            sphere_scale_d_label.Name = "sphere_scale_d_label";
            sphere_scale_d_label.Size = new System.Drawing.Size(64, 13);
            sphere_scale_d_label.TabIndex = 3;
            sphere_scale_d_label.Text = "奥行き半径";
            //
            // sphere_scale_w_label
            //
            sphere_scale_w_label.AutoSize = true;
            sphere_scale_w_label.Location = new System.Drawing.Point(8, 43);
            sphere_scale_w_label.Name = "sphere_scale_w_label";
            sphere_scale_w_label.Size = new System.Drawing.Size(55, 13);
            sphere_scale_w_label.TabIndex = 2;
            sphere_scale_w_label.Text = "横幅半径";
            // 
            // sphere_scale_label
            //
            sphere_scale_label.AutoSize = true;
            sphere_scale_label.Location = new System.Drawing.Point(8, 16);
            sphere_scale_label.Name = "sphere_scale_label";
            sphere_scale_label.Size = new System.Drawing.Size(55, 13);
            sphere_scale_label.TabIndex = 1;
            sphere_scale_label.Text = "拡大縮小";
            // 
            // sphere_obj_scale
            //
            sphere_obj_scale.DecimalPlaces = 3;
            sphere_obj_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_obj_scale.Location = new System.Drawing.Point(74, 15);
            sphere_obj_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            sphere_obj_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            sphere_obj_scale.Name = "sphere_obj_scale";
            sphere_obj_scale.Size = new System.Drawing.Size(50, 20);
            sphere_obj_scale.TabIndex = 0;
            sphere_obj_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            sphere_obj_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            sphere_obj_scale.ValueChanged += Render;
            // 
            // cylinder
            //
            cylinder.Controls.Add(cylinder_txt_map_groupBox);
            cylinder.Controls.Add(cylinder_end_scroll_pane);
            cylinder.Controls.Add(cylinder_edge_panel);
            cylinder.Controls.Add(cylinder_scale_groupBox);
            cylinder.Location = new System.Drawing.Point(4, 22);
            cylinder.Name = "cylinder";
            cylinder.Size = new System.Drawing.Size(423, 209);
            cylinder.TabIndex = 2;
            cylinder.Text = "円柱(Cylinder)";
            cylinder.UseVisualStyleBackColor = true;
            // 
            // cylinder_txt_map_groupBox
            //
            cylinder_txt_map_groupBox.Controls.Add(cylinder_all_face);
            cylinder_txt_map_groupBox.Controls.Add(cylinder_map);
            cylinder_txt_map_groupBox.Controls.Add(cylinder_face_checkboxlist);
            cylinder_txt_map_groupBox.Controls.Add(cylinder_tex_scale_panel);
            cylinder_txt_map_groupBox.Controls.Add(cylinder_txt_rotate_panel);
            cylinder_txt_map_groupBox.Location = new System.Drawing.Point(145, 78);
            cylinder_txt_map_groupBox.Name = "cylinder_txt_map_groupBox";
            cylinder_txt_map_groupBox.Size = new System.Drawing.Size(272, 127);
            cylinder_txt_map_groupBox.TabIndex = 6;
            cylinder_txt_map_groupBox.TabStop = false;
            cylinder_txt_map_groupBox.Text = "Texture Map";
            // 
            // cylinder_all_face
            //
            cylinder_all_face.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            cylinder_all_face.Location = new System.Drawing.Point(185, 11);
            cylinder_all_face.Name = "cylinder_all_face";
            cylinder_all_face.Size = new System.Drawing.Size(80, 20);
            cylinder_all_face.TabIndex = 27;
            cylinder_all_face.Text = "All Face";
            cylinder_all_face.UseVisualStyleBackColor = true;
            cylinder_all_face.Click += new EventHandler(cylinder_all_face_Click);
            // 
            // cylinder_map
            //
            cylinder_map.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            cylinder_map.FormattingEnabled = true;
            cylinder_map.Items.AddRange(new object[] {
                "円柱マップ",
                "半円柱マップ",
                "半円柱マップ（繰り返し）",
                "平面マップ（固定）",
                "平面マップ（可変）"});
            cylinder_map.Location = new System.Drawing.Point(7, 14);
            cylinder_map.Name = "cylinder_map";
            cylinder_map.Size = new System.Drawing.Size(175, 69);
            cylinder_map.TabIndex = 9;
            cylinder_map.SelectedIndexChanged += new EventHandler(cylinder_map_ValueChanged);
            // 
            // cylinder_face_checkboxlist
            //
            cylinder_face_checkboxlist.AutoScroll = true;
            cylinder_face_checkboxlist.BorderStyle = BorderStyle.FixedSingle;
            cylinder_face_checkboxlist.Controls.Add(cylinder_face_bottom);
            cylinder_face_checkboxlist.Controls.Add(cylinder_face_body);
            cylinder_face_checkboxlist.Controls.Add(cylinder_face_top);
            cylinder_face_checkboxlist.Location = new System.Drawing.Point(185, 32);
            cylinder_face_checkboxlist.Name = "cylinder_face_checkboxlist";
            cylinder_face_checkboxlist.Size = new System.Drawing.Size(80, 58);
            cylinder_face_checkboxlist.TabIndex = 19;
            // 
            // cylinder_face_bottom
            //
            cylinder_face_bottom.AutoSize = true;
            cylinder_face_bottom.Checked = true;
            cylinder_face_bottom.CheckState = System.Windows.Forms.CheckState.Checked;
            cylinder_face_bottom.Location = new System.Drawing.Point(3, 34);
            cylinder_face_bottom.Name = "cylinder_face_bottom";
            cylinder_face_bottom.Size = new System.Drawing.Size(59, 17);
            cylinder_face_bottom.TabIndex = 2;
            cylinder_face_bottom.Text = "Bottom";
            cylinder_face_bottom.UseVisualStyleBackColor = true;
            cylinder_face_bottom.CheckedChanged += Render;
            // 
            // cylinder_face_body
            //
            cylinder_face_body.AutoSize = true;
            cylinder_face_body.Checked = true;
            cylinder_face_body.CheckState = System.Windows.Forms.CheckState.Checked;
            cylinder_face_body.Location = new System.Drawing.Point(3, 17);
            cylinder_face_body.Name = "cylinder_face_body";
            cylinder_face_body.Size = new System.Drawing.Size(50, 17);
            cylinder_face_body.TabIndex = 1;
            cylinder_face_body.Text = "Body";
            cylinder_face_body.UseVisualStyleBackColor = true;
            cylinder_face_body.CheckedChanged += Render;
            // 
            // cylinder_face_top
            //
            cylinder_face_top.AutoSize = true;
            cylinder_face_top.Checked = true;
            cylinder_face_top.CheckState = System.Windows.Forms.CheckState.Checked;
            cylinder_face_top.Location = new System.Drawing.Point(3, 0);
            cylinder_face_top.Name = "cylinder_face_top";
            cylinder_face_top.Size = new System.Drawing.Size(45, 17);
            cylinder_face_top.TabIndex = 0;
            cylinder_face_top.Text = "Top";
            cylinder_face_top.UseVisualStyleBackColor = true;
            cylinder_face_top.CheckedChanged += Render;
            // 
            // cylinder_tex_scale_panel
            //
            cylinder_tex_scale_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            cylinder_tex_scale_panel.Controls.Add(cylinder_txt_scale_label);
            cylinder_tex_scale_panel.Controls.Add(cylinder_tex_scale);
            cylinder_tex_scale_panel.Location = new System.Drawing.Point(9, 91);
            cylinder_tex_scale_panel.Name = "cylinder_tex_scale_panel";
            cylinder_tex_scale_panel.Size = new System.Drawing.Size(108, 34);
            cylinder_tex_scale_panel.TabIndex = 13;
            // 
            // cylinder_txt_scale_label
            //
            cylinder_txt_scale_label.AutoSize = true;
            cylinder_txt_scale_label.Location = new System.Drawing.Point(5, 5);
            cylinder_txt_scale_label.Name = "cylinder_txt_scale_label";
            cylinder_txt_scale_label.Size = new System.Drawing.Size(43, 26);
            cylinder_txt_scale_label.TabIndex = 11;
            cylinder_txt_scale_label.Text = "Texture\r\nScale";
            cylinder_txt_scale_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_tex_scale
            //
            cylinder_tex_scale.DecimalPlaces = 3;
            cylinder_tex_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_tex_scale.Location = new System.Drawing.Point(54, 7);
            cylinder_tex_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_tex_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_tex_scale.Name = "cylinder_tex_scale";
            cylinder_tex_scale.Size = new System.Drawing.Size(50, 20);
            cylinder_tex_scale.TabIndex = 12;
            cylinder_tex_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_tex_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_tex_scale.ValueChanged += Render;
            // 
            // cylinder_txt_rotate_panel
            //
            cylinder_txt_rotate_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            cylinder_txt_rotate_panel.Controls.Add(cylinder_tx_0);
            cylinder_txt_rotate_panel.Controls.Add(cylinder_txt_rotate_label);
            cylinder_txt_rotate_panel.Controls.Add(cylinder_tx_270);
            cylinder_txt_rotate_panel.Controls.Add(cylinder_tx_90);
            cylinder_txt_rotate_panel.Controls.Add(cylinder_tx_180);
            cylinder_txt_rotate_panel.Location = new System.Drawing.Point(123, 91);
            cylinder_txt_rotate_panel.Name = "cylinder_txt_rotate_panel";
            cylinder_txt_rotate_panel.Size = new System.Drawing.Size(138, 34);
            cylinder_txt_rotate_panel.TabIndex = 24;
            // 
            // cylinder_tx_0
            //
            cylinder_tx_0.AutoSize = true;
            cylinder_tx_0.Checked = true;
            cylinder_tx_0.Location = new System.Drawing.Point(53, 1);
            cylinder_tx_0.Name = "cylinder_tx_0";
            cylinder_tx_0.Size = new System.Drawing.Size(31, 17);
            cylinder_tx_0.TabIndex = 19;
            cylinder_tx_0.TabStop = true;
            cylinder_tx_0.Text = "0";
            cylinder_tx_0.UseVisualStyleBackColor = true;
            cylinder_tx_0.CheckedChanged += Render;
            // 
            // cylinder_txt_rotate_label
            //
            cylinder_txt_rotate_label.AutoSize = true;
            cylinder_txt_rotate_label.Location = new System.Drawing.Point(5, 5);
            cylinder_txt_rotate_label.Name = "cylinder_txt_rotate_label";
            cylinder_txt_rotate_label.Size = new System.Drawing.Size(43, 26);
            cylinder_txt_rotate_label.TabIndex = 17;
            cylinder_txt_rotate_label.Text = "Texture\r\nRotate";
            cylinder_txt_rotate_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_tx_270
            //
            cylinder_tx_270.AutoSize = true;
            cylinder_tx_270.Location = new System.Drawing.Point(93, 17);
            cylinder_tx_270.Name = "cylinder_tx_270";
            cylinder_tx_270.Size = new System.Drawing.Size(43, 17);
            cylinder_tx_270.TabIndex = 22;
            cylinder_tx_270.Text = "270";
            cylinder_tx_270.UseVisualStyleBackColor = true;
            cylinder_tx_270.CheckedChanged += Render;
            // 
            // cylinder_tx_90
            //
            cylinder_tx_90.AutoSize = true;
            cylinder_tx_90.Location = new System.Drawing.Point(93, 1);
            cylinder_tx_90.Name = "cylinder_tx_90";
            cylinder_tx_90.Size = new System.Drawing.Size(37, 17);
            cylinder_tx_90.TabIndex = 20;
            cylinder_tx_90.Text = "90";
            cylinder_tx_90.UseVisualStyleBackColor = true;
            cylinder_tx_90.CheckedChanged += Render;
            // 
            // cylinder_tx_180
            //
            cylinder_tx_180.AutoSize = true;
            cylinder_tx_180.Location = new System.Drawing.Point(53, 17);
            cylinder_tx_180.Name = "cylinder_tx_180";
            cylinder_tx_180.Size = new System.Drawing.Size(43, 17);
            cylinder_tx_180.TabIndex = 21;
            cylinder_tx_180.Text = "180";
            cylinder_tx_180.UseVisualStyleBackColor = true;
            cylinder_tx_180.CheckedChanged += Render;
            // 
            // cylinder_end_scroll_pane
            //
            cylinder_end_scroll_pane.AutoScroll = true;
            cylinder_end_scroll_pane.BorderStyle = BorderStyle.FixedSingle;
            cylinder_end_scroll_pane.Controls.Add(cylinder_end_header_panel);
            cylinder_end_scroll_pane.Controls.Add(cylinder_end_main_panel);
            cylinder_end_scroll_pane.Location = new System.Drawing.Point(145, 6);
            cylinder_end_scroll_pane.Name = "cylinder_end_scroll_pane";
            cylinder_end_scroll_pane.Size = new System.Drawing.Size(271, 70);
            cylinder_end_scroll_pane.TabIndex = 5;
            // 
            // cylinder_end_header_panel
            //
            cylinder_end_header_panel.BackColor = SystemColors.GradientInactiveCaption;
            cylinder_end_header_panel.Controls.Add(cylinder_end_sphere_h_label);
            cylinder_end_header_panel.Controls.Add(cylinder_end_label);
            cylinder_end_header_panel.Controls.Add(cylinder_end_style_label);
            cylinder_end_header_panel.Dock = DockStyle.Top;
            cylinder_end_header_panel.Location = new System.Drawing.Point(0, 0);
            cylinder_end_header_panel.Name = "cylinder_end_header_panel";
            cylinder_end_header_panel.Size = new System.Drawing.Size(269, 23);
            cylinder_end_header_panel.TabIndex = 20;
            // 
            // cylinder_end_sphere_h_label
            //
            cylinder_end_sphere_h_label.AutoSize = true;
            cylinder_end_sphere_h_label.Location = new System.Drawing.Point(192, 5);
            cylinder_end_sphere_h_label.Name = "cylinder_end_sphere_h_label";
            cylinder_end_sphere_h_label.Size = new System.Drawing.Size(73, 13);
            cylinder_end_sphere_h_label.TabIndex = 9;
            cylinder_end_sphere_h_label.Text = "端球面の高さ";
            cylinder_end_sphere_h_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cylinder_end_label
            //
            cylinder_end_label.AutoSize = true;
            cylinder_end_label.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            cylinder_end_label.ForeColor = SystemColors.ControlText;
            cylinder_end_label.Location = new System.Drawing.Point(0, 1);
            cylinder_end_label.Name = "cylinder_end_label";
            cylinder_end_label.Size = new System.Drawing.Size(81, 22);
            cylinder_end_label.TabIndex = 19;
            cylinder_end_label.Text = "Cylinder End\r\n( Top / Bottom )";
            cylinder_end_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_end_style_label
            //
            cylinder_end_style_label.Location = new System.Drawing.Point(93, -1);
            cylinder_end_style_label.Name = "cylinder_end_style_label";
            cylinder_end_style_label.Size = new System.Drawing.Size(68, 24);
            cylinder_end_style_label.TabIndex = 8;
            cylinder_end_style_label.Text = "スタイル";
            cylinder_end_style_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_end_main_panel
            //
            cylinder_end_main_panel.Controls.Add(cylinder_bottom_style_panel);
            cylinder_end_main_panel.Controls.Add(cylinder_bottom_label);
            cylinder_end_main_panel.Controls.Add(cylinder_top_style_panel);
            cylinder_end_main_panel.Controls.Add(cylinder_top_label);
            cylinder_end_main_panel.Controls.Add(cylinder_bottom_scale);
            cylinder_end_main_panel.Controls.Add(cylinder_top_scale);
            cylinder_end_main_panel.Dock = DockStyle.Bottom;
            cylinder_end_main_panel.Location = new System.Drawing.Point(0, 23);
            cylinder_end_main_panel.Name = "cylinder_end_main_panel";
            cylinder_end_main_panel.Size = new System.Drawing.Size(269, 45);
            cylinder_end_main_panel.TabIndex = 19;
            // 
            // cylinder_bottom_style_panel
            //
            cylinder_bottom_style_panel.Controls.Add(cylinder_bottom_style_ball);
            cylinder_bottom_style_panel.Controls.Add(cylinder_bottom_style_flat);
            cylinder_bottom_style_panel.Location = new System.Drawing.Point(76, 25);
            cylinder_bottom_style_panel.Name = "cylinder_bottom_style_panel";
            cylinder_bottom_style_panel.Size = new System.Drawing.Size(110, 16);
            cylinder_bottom_style_panel.TabIndex = 9;
            // 
            // cylinder_bottom_style_ball
            //
            cylinder_bottom_style_ball.AutoSize = true;
            cylinder_bottom_style_ball.Location = new System.Drawing.Point(60, 0);
            cylinder_bottom_style_ball.Name = "cylinder_bottom_style_ball";
            cylinder_bottom_style_ball.Size = new System.Drawing.Size(49, 17);
            cylinder_bottom_style_ball.TabIndex = 1;
            cylinder_bottom_style_ball.Text = "球面";
            cylinder_bottom_style_ball.UseVisualStyleBackColor = true;
            cylinder_bottom_style_ball.CheckedChanged += cylinder_bottom_style_Changed;
            // 
            // cylinder_bottom_style_flat
            //
            cylinder_bottom_style_flat.AutoSize = true;
            cylinder_bottom_style_flat.Checked = true;
            cylinder_bottom_style_flat.Location = new System.Drawing.Point(3, 0);
            cylinder_bottom_style_flat.Name = "cylinder_bottom_style_flat";
            cylinder_bottom_style_flat.Size = new System.Drawing.Size(56, 17);
            cylinder_bottom_style_flat.TabIndex = 0;
            cylinder_bottom_style_flat.TabStop = true;
            cylinder_bottom_style_flat.Text = "フラット";
            cylinder_bottom_style_flat.UseVisualStyleBackColor = true;
            cylinder_bottom_style_flat.CheckedChanged += cylinder_bottom_style_Changed;
            // 
            // cylinder_bottom_label
            //
            cylinder_bottom_label.Location = new System.Drawing.Point(3, 24);
            cylinder_bottom_label.Name = "cylinder_bottom_label";
            cylinder_bottom_label.Size = new System.Drawing.Size(61, 18);
            cylinder_bottom_label.TabIndex = 20;
            cylinder_bottom_label.Text = "Bottom";
            cylinder_bottom_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_top_style_panel
            //
            cylinder_top_style_panel.Controls.Add(cylinder_top_style_ball);
            cylinder_top_style_panel.Controls.Add(cylinder_top_style_flat);
            cylinder_top_style_panel.Location = new System.Drawing.Point(76, 3);
            cylinder_top_style_panel.Name = "cylinder_top_style_panel";
            cylinder_top_style_panel.Size = new System.Drawing.Size(110, 16);
            cylinder_top_style_panel.TabIndex = 8;
            // 
            // cylinder_top_style_ball
            //
            cylinder_top_style_ball.AutoSize = true;
            cylinder_top_style_ball.Location = new System.Drawing.Point(60, 0);
            cylinder_top_style_ball.Name = "cylinder_top_style_ball";
            cylinder_top_style_ball.Size = new System.Drawing.Size(49, 17);
            cylinder_top_style_ball.TabIndex = 1;
            cylinder_top_style_ball.Text = "球面";
            cylinder_top_style_ball.UseVisualStyleBackColor = true;
            cylinder_top_style_ball.CheckedChanged += cylinder_top_style_Changed;
            // 
            // cylinder_top_style_flat
            //
            cylinder_top_style_flat.AutoSize = true;
            cylinder_top_style_flat.Checked = true;
            cylinder_top_style_flat.Location = new System.Drawing.Point(3, 0);
            cylinder_top_style_flat.Name = "cylinder_top_style_flat";
            cylinder_top_style_flat.Size = new System.Drawing.Size(56, 17);
            cylinder_top_style_flat.TabIndex = 0;
            cylinder_top_style_flat.TabStop = true;
            cylinder_top_style_flat.Text = "フラット";
            cylinder_top_style_flat.UseVisualStyleBackColor = true;
            cylinder_top_style_flat.CheckedChanged += cylinder_top_style_Changed;
            // 
            // cylinder_top_label
            //
            cylinder_top_label.Location = new System.Drawing.Point(3, 3);
            cylinder_top_label.Name = "cylinder_top_label";
            cylinder_top_label.Size = new System.Drawing.Size(61, 18);
            cylinder_top_label.TabIndex = 19;
            cylinder_top_label.Text = "Top";
            cylinder_top_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cylinder_bottom_scale
            //
            cylinder_bottom_scale.DecimalPlaces = 3;
            cylinder_bottom_scale.Enabled = false;
            cylinder_bottom_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_bottom_scale.Location = new System.Drawing.Point(199, 24);
            cylinder_bottom_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_bottom_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_bottom_scale.Name = "cylinder_bottom_scale";
            cylinder_bottom_scale.Size = new System.Drawing.Size(60, 20);
            cylinder_bottom_scale.TabIndex = 18;
            cylinder_bottom_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_bottom_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_bottom_scale.ValueChanged += new EventHandler(cylinder_bottom_scale_ValueChanged);
            // 
            // cylinder_top_scale
            //
            cylinder_top_scale.DecimalPlaces = 3;
            cylinder_top_scale.Enabled = false;
            cylinder_top_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_top_scale.Location = new System.Drawing.Point(199, 2);
            cylinder_top_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_top_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_top_scale.Name = "cylinder_top_scale";
            cylinder_top_scale.Size = new System.Drawing.Size(60, 20);
            cylinder_top_scale.TabIndex = 15;
            cylinder_top_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_top_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_top_scale.ValueChanged += new EventHandler(cylinder_top_scale_ValueChanged);
            // 
            // cylinder_edge_panel
            //
            cylinder_edge_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            cylinder_edge_panel.Controls.Add(cylinder_edge_label);
            cylinder_edge_panel.Controls.Add(cylinder_edge_round);
            cylinder_edge_panel.Location = new System.Drawing.Point(6, 171);
            cylinder_edge_panel.Name = "cylinder_edge_panel";
            cylinder_edge_panel.Size = new System.Drawing.Size(133, 34);
            cylinder_edge_panel.TabIndex = 15;
            // 
            // cylinder_edge_label
            //
            cylinder_edge_label.AutoSize = true;
            cylinder_edge_label.Location = new System.Drawing.Point(5, 5);
            cylinder_edge_label.Name = "cylinder_edge_label";
            cylinder_edge_label.Size = new System.Drawing.Size(65, 26);
            cylinder_edge_label.TabIndex = 11;
            cylinder_edge_label.Text = "エッジの丸め\r\n( normal )";
            // 
            // cylinder_edge_round
            //
            cylinder_edge_round.DecimalPlaces = 1;
            cylinder_edge_round.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            cylinder_edge_round.Location = new System.Drawing.Point(80, 6);
            cylinder_edge_round.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_edge_round.Name = "cylinder_edge_round";
            cylinder_edge_round.Size = new System.Drawing.Size(50, 20);
            cylinder_edge_round.TabIndex = 12;
            cylinder_edge_round.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_edge_round.ValueChanged += new EventHandler(cylinder_edge_round_ValueChanged);
            // 
            // cylinder_scale_groupBox
            //
            cylinder_scale_groupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left))));
            cylinder_scale_groupBox.Controls.Add(cylinder_size_reset);
            cylinder_scale_groupBox.Controls.Add(cylinder_scale_label);
            cylinder_scale_groupBox.Controls.Add(cylinder_obj_scale);
            cylinder_scale_groupBox.Controls.Add(cylinder_scale_w_label);
            cylinder_scale_groupBox.Controls.Add(cylinder_w_radius);
            cylinder_scale_groupBox.Controls.Add(cylinder_scale_d_label);
            cylinder_scale_groupBox.Controls.Add(cylinder_d_radius);
            cylinder_scale_groupBox.Controls.Add(cylinder_scale_h_label);
            cylinder_scale_groupBox.Controls.Add(cylinder_height);
            cylinder_scale_groupBox.Location = new System.Drawing.Point(6, 9);
            cylinder_scale_groupBox.Name = "cylinder_scale_groupBox";
            cylinder_scale_groupBox.Size = new System.Drawing.Size(133, 161);
            cylinder_scale_groupBox.TabIndex = 0;
            cylinder_scale_groupBox.TabStop = false;
            cylinder_scale_groupBox.Text = "円柱の大きさ";
            // 
            // cylinder_size_reset
            //
            cylinder_size_reset.Location = new System.Drawing.Point(29, 122);
            cylinder_size_reset.Name = "cylinder_size_reset";
            cylinder_size_reset.Size = new System.Drawing.Size(80, 22);
            cylinder_size_reset.TabIndex = 9;
            cylinder_size_reset.Text = "Reset Size";
            cylinder_size_reset.UseVisualStyleBackColor = true;
            cylinder_size_reset.Click += new EventHandler(cylinder_size_reset_Click);
            // 
            // cylinder_scale_label
            //
            cylinder_scale_label.AutoSize = true;
            cylinder_scale_label.Location = new System.Drawing.Point(8, 16);
            cylinder_scale_label.Name = "cylinder_scale_label";
            cylinder_scale_label.Size = new System.Drawing.Size(55, 13);
            cylinder_scale_label.TabIndex = 6;
            cylinder_scale_label.Text = "拡大縮小";
            // 
            // cylinder_obj_scale
            //
            cylinder_obj_scale.DecimalPlaces = 3;
            cylinder_obj_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_obj_scale.Location = new System.Drawing.Point(74, 15);
            cylinder_obj_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_obj_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_obj_scale.Name = "cylinder_obj_scale";
            cylinder_obj_scale.Size = new System.Drawing.Size(50, 20);
            cylinder_obj_scale.TabIndex = 7;
            cylinder_obj_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_obj_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_obj_scale.ValueChanged += Render;
            // 
            // cylinder_scale_w_label
            //
            cylinder_scale_w_label.AutoSize = true;
            cylinder_scale_w_label.Location = new System.Drawing.Point(8, 43);
            cylinder_scale_w_label.Name = "cylinder_scale_w_label";
            cylinder_scale_w_label.Size = new System.Drawing.Size(55, 13);
            cylinder_scale_w_label.TabIndex = 0;
            cylinder_scale_w_label.Text = "横幅半径";
            // 
            // cylinder_w_radius
            //
            cylinder_w_radius.DecimalPlaces = 3;
            cylinder_w_radius.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_w_radius.Location = new System.Drawing.Point(74, 42);
            cylinder_w_radius.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_w_radius.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_w_radius.Name = "cylinder_w_radius";
            cylinder_w_radius.Size = new System.Drawing.Size(50, 20);
            cylinder_w_radius.TabIndex = 2;
            cylinder_w_radius.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_w_radius.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_w_radius.ValueChanged += Render;
            // 
            // cylinder_scale_d_label
            //
            cylinder_scale_d_label.AutoSize = true;
            cylinder_scale_d_label.Location = new System.Drawing.Point(8, 70);
            cylinder_scale_d_label.Name = "cylinder_scale_d_label";
            cylinder_scale_d_label.Size = new System.Drawing.Size(64, 13);
            cylinder_scale_d_label.TabIndex = 4;
            cylinder_scale_d_label.Text = "奥行き半径";
            // 
            // cylinder_d_radius
            //
            cylinder_d_radius.DecimalPlaces = 3;
            cylinder_d_radius.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_d_radius.Location = new System.Drawing.Point(74, 69);
            cylinder_d_radius.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_d_radius.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_d_radius.Name = "cylinder_d_radius";
            cylinder_d_radius.Size = new System.Drawing.Size(50, 20);
            cylinder_d_radius.TabIndex = 5;
            cylinder_d_radius.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_d_radius.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_d_radius.ValueChanged += Render;
            // 
            // cylinder_scale_h_label
            //
            cylinder_scale_h_label.AutoSize = true;
            cylinder_scale_h_label.Location = new System.Drawing.Point(8, 97);
            cylinder_scale_h_label.Name = "cylinder_scale_h_label";
            cylinder_scale_h_label.Size = new System.Drawing.Size(27, 13);
            cylinder_scale_h_label.TabIndex = 1;
            cylinder_scale_h_label.Text = "高さ";
            // 
            // cylinder_height
            //
            cylinder_height.DecimalPlaces = 3;
            cylinder_height.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_height.Location = new System.Drawing.Point(74, 96);
            cylinder_height.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            cylinder_height.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            cylinder_height.Name = "cylinder_height";
            cylinder_height.Size = new System.Drawing.Size(50, 20);
            cylinder_height.TabIndex = 3;
            cylinder_height.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            cylinder_height.Value = new decimal(new int[] { 1, 0, 0, 0 });
            cylinder_height.ValueChanged += Render;
            // 
            // box
            //
            box.Controls.Add(box_edge_panel);
            box.Controls.Add(box_txt_map_groupBox);
            box.Controls.Add(box_scale_groupBox);
            box.Location = new System.Drawing.Point(4, 22);
            box.Name = "box";
            box.Padding = new Padding(3);
            box.Size = new System.Drawing.Size(423, 209);
            box.TabIndex = 1;
            box.Text = "ボックス(Box)";
            box.UseVisualStyleBackColor = true;
            // 
            // box_edge_panel
            //
            box_edge_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            box_edge_panel.Controls.Add(box_edge_label);
            box_edge_panel.Controls.Add(box_edge_round);
            box_edge_panel.Location = new System.Drawing.Point(6, 171);
            box_edge_panel.Name = "box_edge_panel";
            box_edge_panel.Size = new System.Drawing.Size(133, 34);
            box_edge_panel.TabIndex = 14;
            // 
            // box_edge_label
            //
            box_edge_label.AutoSize = true;
            box_edge_label.Location = new System.Drawing.Point(5, 5);
            box_edge_label.Name = "box_edge_label";
            box_edge_label.Size = new System.Drawing.Size(65, 26);
            box_edge_label.TabIndex = 11;
            box_edge_label.Text = "エッジの丸め\r\n( normal )";
            // 
            // box_edge_round
            //
            box_edge_round.DecimalPlaces = 1;
            box_edge_round.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            box_edge_round.Location = new System.Drawing.Point(80, 6);
            box_edge_round.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_edge_round.Name = "box_edge_round";
            box_edge_round.Size = new System.Drawing.Size(50, 20);
            box_edge_round.TabIndex = 12;
            box_edge_round.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_edge_round.ValueChanged += new EventHandler(Render);
            // 
            // box_txt_map_groupBox
            //
            box_txt_map_groupBox.Controls.Add(box_face_checkboxlist);
            box_txt_map_groupBox.Controls.Add(box_map);
            box_txt_map_groupBox.Controls.Add(box_all_face);
            box_txt_map_groupBox.Controls.Add(box_txt_rotate_panel);
            box_txt_map_groupBox.Controls.Add(box_tex_panel);
            box_txt_map_groupBox.Location = new System.Drawing.Point(145, 9);
            box_txt_map_groupBox.Name = "box_txt_map_groupBox";
            box_txt_map_groupBox.Size = new System.Drawing.Size(272, 196);
            box_txt_map_groupBox.TabIndex = 5;
            box_txt_map_groupBox.TabStop = false;
            box_txt_map_groupBox.Text = "Texture Map";
            // 
            // box_face_checkboxlist
            //
            box_face_checkboxlist.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right))));
            box_face_checkboxlist.AutoScroll = true;
            box_face_checkboxlist.BorderStyle = BorderStyle.FixedSingle;
            box_face_checkboxlist.Controls.Add(box_face_right);
            box_face_checkboxlist.Controls.Add(box_face_left);
            box_face_checkboxlist.Controls.Add(box_face_bottom);
            box_face_checkboxlist.Controls.Add(box_face_top);
            box_face_checkboxlist.Controls.Add(box_face_rear);
            box_face_checkboxlist.Controls.Add(box_face_front);
            box_face_checkboxlist.Location = new System.Drawing.Point(185, 35);
            box_face_checkboxlist.Name = "box_face_checkboxlist";
            box_face_checkboxlist.Size = new System.Drawing.Size(80, 119);
            box_face_checkboxlist.TabIndex = 27;
            // 
            // box_face_right
            //
            box_face_right.AutoSize = true;
            box_face_right.Checked = true;
            box_face_right.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_right.Location = new System.Drawing.Point(3, 88);
            box_face_right.Name = "box_face_right";
            box_face_right.Size = new System.Drawing.Size(51, 17);
            box_face_right.TabIndex = 5;
            box_face_right.Text = "Right";
            box_face_right.UseVisualStyleBackColor = true;
            box_face_right.CheckedChanged += Render;
            // 
            // box_face_left
            //
            box_face_left.AutoSize = true;
            box_face_left.Checked = true;
            box_face_left.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_left.Location = new System.Drawing.Point(3, 71);
            box_face_left.Name = "box_face_left";
            box_face_left.Size = new System.Drawing.Size(44, 17);
            box_face_left.TabIndex = 4;
            box_face_left.Text = "Left";
            box_face_left.UseVisualStyleBackColor = true;
            box_face_left.CheckedChanged += Render;
            // 
            // box_face_bottom
            //
            box_face_bottom.AutoSize = true;
            box_face_bottom.Checked = true;
            box_face_bottom.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_bottom.Location = new System.Drawing.Point(3, 54);
            box_face_bottom.Name = "box_face_bottom";
            box_face_bottom.Size = new System.Drawing.Size(59, 17);
            box_face_bottom.TabIndex = 3;
            box_face_bottom.Text = "Bottom";
            box_face_bottom.UseVisualStyleBackColor = true;
            box_face_bottom.CheckedChanged += Render;
            // 
            // box_face_top
            //
            box_face_top.AutoSize = true;
            box_face_top.Checked = true;
            box_face_top.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_top.Location = new System.Drawing.Point(3, 37);
            box_face_top.Name = "box_face_top";
            box_face_top.Size = new System.Drawing.Size(45, 17);
            box_face_top.TabIndex = 2;
            box_face_top.Text = "Top";
            box_face_top.UseVisualStyleBackColor = true;
            box_face_top.CheckedChanged += Render;
            // 
            // box_face_rear
            //
            box_face_rear.AutoSize = true;
            box_face_rear.Checked = true;
            box_face_rear.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_rear.Location = new System.Drawing.Point(3, 20);
            box_face_rear.Name = "box_face_rear";
            box_face_rear.Size = new System.Drawing.Size(49, 17);
            box_face_rear.TabIndex = 1;
            box_face_rear.Text = "Rear";
            box_face_rear.UseVisualStyleBackColor = true;
            box_face_rear.CheckedChanged += Render;
            // 
            // box_face_front
            //
            box_face_front.AutoSize = true;
            box_face_front.Checked = true;
            box_face_front.CheckState = System.Windows.Forms.CheckState.Checked;
            box_face_front.Location = new System.Drawing.Point(3, 3);
            box_face_front.Name = "box_face_front";
            box_face_front.Size = new System.Drawing.Size(50, 17);
            box_face_front.TabIndex = 0;
            box_face_front.Text = "Front";
            box_face_front.UseVisualStyleBackColor = true;
            box_face_front.CheckedChanged += Render;
            // 
            // box_map
            //
            box_map.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            box_map.FormattingEnabled = true;
            box_map.Items.AddRange(new object[] {
                "全面マップ",
                "ダイスマップ（固定）",
                "ダイスマップ（可変）",
                "球状マップ",
                "半球状マップ",
                "半球状マップ（繰り返し）",
                "円柱マップ",
                "半円柱マップ",
                "半円柱マップ（繰り返し）",
                "平面マップ（固定）",
                "平面マップ（可変）"});
            box_map.Location = new System.Drawing.Point(7, 18);
            box_map.Name = "box_map";
            box_map.Size = new System.Drawing.Size(175, 134);
            box_map.TabIndex = 8;
            box_map.SelectedIndexChanged += new EventHandler(box_map_ValueChanged);
            // 
            // box_all_face
            //
            box_all_face.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            box_all_face.Location = new System.Drawing.Point(185, 14);
            box_all_face.Name = "box_all_face";
            box_all_face.Size = new System.Drawing.Size(80, 20);
            box_all_face.TabIndex = 26;
            box_all_face.Text = "All Face";
            box_all_face.UseVisualStyleBackColor = true;
            box_all_face.Click += new EventHandler(box_all_face_Click);
            // 
            // box_txt_rotate_panel
            //
            box_txt_rotate_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            box_txt_rotate_panel.Controls.Add(box_tx_0);
            box_txt_rotate_panel.Controls.Add(box_txt_rotate_label);
            box_txt_rotate_panel.Controls.Add(box_tx_270);
            box_txt_rotate_panel.Controls.Add(box_tx_90);
            box_txt_rotate_panel.Controls.Add(box_tx_180);
            box_txt_rotate_panel.Location = new System.Drawing.Point(123, 160);
            box_txt_rotate_panel.Name = "box_txt_rotate_panel";
            box_txt_rotate_panel.Size = new System.Drawing.Size(138, 34);
            box_txt_rotate_panel.TabIndex = 24;
            // 
            // box_tx_0
            //
            box_tx_0.AutoSize = true;
            box_tx_0.Checked = true;
            box_tx_0.Location = new System.Drawing.Point(53, 1);
            box_tx_0.Name = "box_tx_0";
            box_tx_0.Size = new System.Drawing.Size(31, 17);
            box_tx_0.TabIndex = 19;
            box_tx_0.TabStop = true;
            box_tx_0.Text = "0";
            box_tx_0.UseVisualStyleBackColor = true;
            box_tx_0.CheckedChanged += Render;
            // 
            // box_txt_rotate_label
            //
            box_txt_rotate_label.AutoSize = true;
            box_txt_rotate_label.Location = new System.Drawing.Point(5, 5);
            box_txt_rotate_label.Name = "box_txt_rotate_label";
            box_txt_rotate_label.Size = new System.Drawing.Size(43, 26);
            box_txt_rotate_label.TabIndex = 17;
            box_txt_rotate_label.Text = "Texture\r\nRotate";
            box_txt_rotate_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // box_tx_270
            //
            box_tx_270.AutoSize = true;
            box_tx_270.Location = new System.Drawing.Point(93, 17);
            box_tx_270.Name = "box_tx_270";
            box_tx_270.Size = new System.Drawing.Size(43, 17);
            box_tx_270.TabIndex = 22;
            box_tx_270.Text = "270";
            box_tx_270.UseVisualStyleBackColor = true;
            box_tx_270.CheckedChanged += Render;
            // 
            // box_tx_90
            //
            box_tx_90.AutoSize = true;
            box_tx_90.Location = new System.Drawing.Point(93, 1);
            box_tx_90.Name = "box_tx_90";
            box_tx_90.Size = new System.Drawing.Size(37, 17);
            box_tx_90.TabIndex = 20;
            box_tx_90.Text = "90";
            box_tx_90.UseVisualStyleBackColor = true;
            box_tx_90.CheckedChanged += Render;
            // 
            // box_tx_180
            //
            box_tx_180.AutoSize = true;
            box_tx_180.Location = new System.Drawing.Point(53, 17);
            box_tx_180.Name = "box_tx_180";
            box_tx_180.Size = new System.Drawing.Size(43, 17);
            box_tx_180.TabIndex = 21;
            box_tx_180.Text = "180";
            box_tx_180.UseVisualStyleBackColor = true;
            box_tx_180.CheckedChanged += Render;
            // 
            // box_tex_panel
            //
            box_tex_panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            box_tex_panel.Controls.Add(box_txt_scale_label);
            box_tex_panel.Controls.Add(box_tex_scale);
            box_tex_panel.Location = new System.Drawing.Point(9, 160);
            box_tex_panel.Name = "box_tex_panel";
            box_tex_panel.Size = new System.Drawing.Size(108, 34);
            box_tex_panel.TabIndex = 14;
            // 
            // box_txt_scale_label
            //
            box_txt_scale_label.AutoSize = true;
            box_txt_scale_label.Location = new System.Drawing.Point(5, 5);
            box_txt_scale_label.Name = "box_txt_scale_label";
            box_txt_scale_label.Size = new System.Drawing.Size(43, 26);
            box_txt_scale_label.TabIndex = 11;
            box_txt_scale_label.Text = "Texture\r\nScale";
            box_txt_scale_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // box_tex_scale
            //
            box_tex_scale.DecimalPlaces = 3;
            box_tex_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            box_tex_scale.Location = new System.Drawing.Point(54, 7);
            box_tex_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_tex_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            box_tex_scale.Name = "box_tex_scale";
            box_tex_scale.Size = new System.Drawing.Size(50, 20);
            box_tex_scale.TabIndex = 12;
            box_tex_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_tex_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            box_tex_scale.ValueChanged += Render;
            // 
            // box_scale_groupBox
            //
            box_scale_groupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left))));
            box_scale_groupBox.Controls.Add(box_size_reset);
            box_scale_groupBox.Controls.Add(box_h);
            box_scale_groupBox.Controls.Add(box_d);
            box_scale_groupBox.Controls.Add(box_w);
            box_scale_groupBox.Controls.Add(box_scale_h_label);
            box_scale_groupBox.Controls.Add(box_scale_d_label);
            box_scale_groupBox.Controls.Add(box_scale_w_label);
            box_scale_groupBox.Controls.Add(box_scale_label);
            box_scale_groupBox.Controls.Add(box_obj_scale);
            box_scale_groupBox.Location = new System.Drawing.Point(6, 9);
            box_scale_groupBox.Name = "box_scale_groupBox";
            box_scale_groupBox.Size = new System.Drawing.Size(133, 161);
            box_scale_groupBox.TabIndex = 7;
            box_scale_groupBox.TabStop = false;
            box_scale_groupBox.Text = "ボックスの大きさ";
            // 
            // box_size_reset
            //
            box_size_reset.Location = new System.Drawing.Point(29, 122);
            box_size_reset.Name = "box_size_reset";
            box_size_reset.Size = new System.Drawing.Size(80, 22);
            box_size_reset.TabIndex = 9;
            box_size_reset.Text = "Reset Size";
            box_size_reset.UseVisualStyleBackColor = true;
            box_size_reset.Click += new EventHandler(box_size_reset_Click);
            // 
            // box_h
            //
            box_h.DecimalPlaces = 3;
            box_h.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            box_h.Location = new System.Drawing.Point(74, 96);
            box_h.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_h.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            box_h.Name = "box_h";
            box_h.Size = new System.Drawing.Size(50, 20);
            box_h.TabIndex = 7;
            box_h.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_h.Value = new decimal(new int[] { 1, 0, 0, 0 });
            box_h.ValueChanged += Render;
            // 
            // box_d
            //
            box_d.DecimalPlaces = 3;
            box_d.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            box_d.Location = new System.Drawing.Point(74, 69);
            box_d.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_d.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            box_d.Name = "box_d";
            box_d.Size = new System.Drawing.Size(50, 20);
            box_d.TabIndex = 6;
            box_d.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_d.Value = new decimal(new int[] { 1, 0, 0, 0 });
            box_d.ValueChanged += Render;
            // 
            // box_w
            //
            box_w.DecimalPlaces = 3;
            box_w.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            box_w.Location = new System.Drawing.Point(74, 42);
            box_w.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_w.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            box_w.Name = "box_w";
            box_w.Size = new System.Drawing.Size(50, 20);
            box_w.TabIndex = 5;
            box_w.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_w.Value = new decimal(new int[] { 1, 0, 0, 0 });
            box_w.ValueChanged += Render;
            // 
            // box_scale_h_label
            //
            box_scale_h_label.AutoSize = true;
            box_scale_h_label.Location = new System.Drawing.Point(8, 97);
            box_scale_h_label.Name = "box_scale_h_label";
            box_scale_h_label.Size = new System.Drawing.Size(27, 13);
            box_scale_h_label.TabIndex = 4;
            box_scale_h_label.Text = "高さ";
            // 
            // box_scale_d_label
            //
            box_scale_d_label.AutoSize = true;
            box_scale_d_label.Location = new System.Drawing.Point(8, 70);
            box_scale_d_label.Name = "box_scale_d_label";
            box_scale_d_label.Size = new System.Drawing.Size(40, 13);
            box_scale_d_label.TabIndex = 3;
            box_scale_d_label.Text = "奥行き";
            // 
            // box_scale_w_label
            //
            box_scale_w_label.AutoSize = true;
            box_scale_w_label.Location = new System.Drawing.Point(8, 43);
            box_scale_w_label.Name = "box_scale_w_label";
            box_scale_w_label.Size = new System.Drawing.Size(31, 13);
            box_scale_w_label.TabIndex = 2;
            box_scale_w_label.Text = "横幅";
            // 
            // box_scale_label
            //
            box_scale_label.AutoSize = true;
            box_scale_label.Location = new System.Drawing.Point(8, 16);
            box_scale_label.Name = "box_scale_label";
            box_scale_label.Size = new System.Drawing.Size(55, 13);
            box_scale_label.TabIndex = 1;
            box_scale_label.Text = "拡大縮小";
            // 
            // box_obj_scale
            //
            box_obj_scale.DecimalPlaces = 3;
            box_obj_scale.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            box_obj_scale.Location = new System.Drawing.Point(74, 15);
            box_obj_scale.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            box_obj_scale.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            box_obj_scale.Name = "box_obj_scale";
            box_obj_scale.Size = new System.Drawing.Size(50, 20);
            box_obj_scale.TabIndex = 0;
            box_obj_scale.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            box_obj_scale.Value = new decimal(new int[] { 1, 0, 0, 0 });
            box_obj_scale.ValueChanged += Render;
            camera_groupBox.Controls.Add(camera_angle);
            camera_groupBox.Controls.Add(camera_label);
            camera_groupBox.Location = new System.Drawing.Point(326, 10);
            camera_groupBox.Name = "camera_groupBox";
            camera_groupBox.Size = new System.Drawing.Size(112, 66);
            camera_groupBox.TabIndex = 5;
            camera_groupBox.TabStop = false;
            camera_groupBox.Text = "パース投影";
            // 
            // camera_angle
            //
            camera_angle.DecimalPlaces = 1;
            camera_angle.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            camera_angle.Location = new System.Drawing.Point(44, 40);
            camera_angle.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            camera_angle.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            camera_angle.Name = "camera_angle";
            camera_angle.Size = new System.Drawing.Size(62, 20);
            camera_angle.TabIndex = 1;
            camera_angle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            camera_angle.Value = new decimal(new int[] { 23, 0, 0, 0 });
            camera_angle.ValueChanged += Render;
            // 
            // camera_label
            //
            camera_label.AutoSize = true;
            camera_label.Location = new System.Drawing.Point(5, 22);
            camera_label.Name = "camera_label";
            camera_label.Size = new System.Drawing.Size(69, 13);
            camera_label.TabIndex = 0;
            camera_label.Text = "カメラアングル";
            // 
            // alpha_groupBox
            // 
            alpha_groupBox.Controls.Add(alpha_base);
            alpha_groupBox.Controls.Add(alpha_label);
            alpha_groupBox.Controls.Add(alpha_on);
            alpha_groupBox.Location = new System.Drawing.Point(326, 154);
            alpha_groupBox.Name = "alpha_groupBox";
            alpha_groupBox.Size = new System.Drawing.Size(112, 70);
            alpha_groupBox.TabIndex = 4;
            alpha_groupBox.TabStop = false;
            alpha_groupBox.Text = "半透明(Alphe)";
            // 
            // alpha_base
            //
            alpha_base.Increment = new decimal(new int[] { 8, 0, 0, 0 });
            alpha_base.Location = new System.Drawing.Point(65, 40);
            alpha_base.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            alpha_base.Name = "alpha_base";
            alpha_base.Size = new System.Drawing.Size(41, 20);
            alpha_base.TabIndex = 3;
            alpha_base.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            alpha_base.Value = new decimal(new int[] { 208, 0, 0, 0 });
            alpha_base.ValueChanged += new EventHandler(bubble_alpha_ValueChanged);
            // 
            // alpha_label
            //
            alpha_label.AutoSize = true;
            alpha_label.Location = new System.Drawing.Point(6, 40);
            alpha_label.Name = "alpha_label";
            alpha_label.Size = new System.Drawing.Size(55, 13);
            alpha_label.TabIndex = 2;
            alpha_label.Text = "非透過率";
            // 
            // alpha_on
            //
            alpha_on.AutoSize = true;
            alpha_on.Location = new System.Drawing.Point(7, 18);
            alpha_on.Name = "alpha_on";
            alpha_on.Size = new System.Drawing.Size(42, 17);
            alpha_on.TabIndex = 0;
            alpha_on.Text = "ON";
            alpha_on.UseVisualStyleBackColor = true;
            alpha_on.CheckedChanged += Render;
            // 
            // lighting_groupBox
            // 
            lighting_groupBox.Controls.Add(lambert_groupBox);
            lighting_groupBox.Controls.Add(lighting_color_groupBox);
            lighting_groupBox.Controls.Add(lighting_vector_groupBox);
            lighting_groupBox.Controls.Add(hilight_groupBox);
            lighting_groupBox.Controls.Add(light_strong);
            lighting_groupBox.Controls.Add(strength_of_lighting_label);
            lighting_groupBox.Controls.Add(lighting_on);
            lighting_groupBox.Location = new System.Drawing.Point(7, 296);
            lighting_groupBox.Name = "lighting_groupBox";
            lighting_groupBox.Size = new System.Drawing.Size(431, 276);
            lighting_groupBox.TabIndex = 3;
            lighting_groupBox.TabStop = false;
            lighting_groupBox.Text = "照明(Lighting)";
            // 
            // lambert_groupBox
            //
            lambert_groupBox.Controls.Add(ambient_label);
            lambert_groupBox.Controls.Add(diffuse_label);
            lambert_groupBox.Controls.Add(diffused_reflection);
            lambert_groupBox.Controls.Add(ambient);
            lambert_groupBox.Location = new System.Drawing.Point(6, 184);
            lambert_groupBox.Name = "lambert_groupBox";
            lambert_groupBox.Size = new System.Drawing.Size(168, 86);
            lambert_groupBox.TabIndex = 23;
            lambert_groupBox.TabStop = false;
            lambert_groupBox.Text = "Lambert";
            // 
            // ambient_label
            //
            ambient_label.AutoSize = true;
            ambient_label.Location = new System.Drawing.Point(6, 17);
            ambient_label.Name = "ambient_label";
            ambient_label.Size = new System.Drawing.Size(51, 26);
            ambient_label.TabIndex = 15;
            ambient_label.Text = "環境光\r\n(Ambient)";
            // 
            // diffuse_label
            //
            diffuse_label.AutoSize = true;
            diffuse_label.Location = new System.Drawing.Point(6, 51);
            diffuse_label.Name = "diffuse_label";
            diffuse_label.Size = new System.Drawing.Size(67, 26);
            diffuse_label.TabIndex = 8;
            diffuse_label.Text = "拡散反射率\r\n(Diffuse)";
            // 
            // diffused_reflection
            //
            diffused_reflection.DecimalPlaces = 2;
            diffused_reflection.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            diffused_reflection.Location = new System.Drawing.Point(84, 52);
            diffused_reflection.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            diffused_reflection.Name = "diffused_reflection";
            diffused_reflection.Size = new System.Drawing.Size(60, 20);
            diffused_reflection.TabIndex = 9;
            diffused_reflection.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            diffused_reflection.Value = new decimal(new int[] { 1, 0, 0, 0 });
            diffused_reflection.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // ambient
            //
            ambient.DecimalPlaces = 2;
            ambient.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            ambient.Location = new System.Drawing.Point(84, 19);
            ambient.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            ambient.Name = "ambient";
            ambient.Size = new System.Drawing.Size(60, 20);
            ambient.TabIndex = 16;
            ambient.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            ambient.Value = new decimal(new int[] { 15, 0, 0, 131072 });
            ambient.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // lighting_color_groupBox
            //
            lighting_color_groupBox.Controls.Add(light_c_reset);
            lighting_color_groupBox.Controls.Add(llight_r_abel);
            lighting_color_groupBox.Controls.Add(light_r);
            lighting_color_groupBox.Controls.Add(llight_b_label);
            lighting_color_groupBox.Controls.Add(llight_g_label);
            lighting_color_groupBox.Controls.Add(light_g);
            lighting_color_groupBox.Controls.Add(light_b);
            lighting_color_groupBox.Location = new System.Drawing.Point(92, 64);
            lighting_color_groupBox.Name = "lighting_color_groupBox";
            lighting_color_groupBox.Size = new System.Drawing.Size(82, 114);
            lighting_color_groupBox.TabIndex = 22;
            lighting_color_groupBox.TabStop = false;
            lighting_color_groupBox.Text = "照明の色";
            // 
            // light_c_reset
            //
            light_c_reset.Location = new System.Drawing.Point(23, 90);
            light_c_reset.Name = "light_c_reset";
            light_c_reset.Size = new System.Drawing.Size(50, 20);
            light_c_reset.TabIndex = 26;
            light_c_reset.Text = "Reset";
            light_c_reset.UseVisualStyleBackColor = true;
            light_c_reset.Click += new System.EventHandler(light_c_reset_Click);
            // 
            // llight_r_abel
            //
            llight_r_abel.AutoSize = true;
            llight_r_abel.Location = new System.Drawing.Point(6, 21);
            llight_r_abel.Name = "llight_r_abel";
            llight_r_abel.Size = new System.Drawing.Size(15, 13);
            llight_r_abel.TabIndex = 23;
            llight_r_abel.Text = "R";
            // 
            // light_r
            //
            light_r.Location = new System.Drawing.Point(23, 19);
            light_r.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            light_r.Name = "light_r";
            light_r.Size = new System.Drawing.Size(49, 20);
            light_r.TabIndex = 20;
            light_r.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_r.Value = new decimal(new int[] { 255, 0, 0, 0 });
            light_r.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // llight_b_label
            //
            llight_b_label.AutoSize = true;
            llight_b_label.Location = new System.Drawing.Point(7, 69);
            llight_b_label.Name = "llight_b_label";
            llight_b_label.Size = new System.Drawing.Size(14, 13);
            llight_b_label.TabIndex = 25;
            llight_b_label.Text = "B";
            // 
            // llight_g_label
            //
            llight_g_label.AutoSize = true;
            llight_g_label.Location = new System.Drawing.Point(6, 45);
            llight_g_label.Name = "llight_g_label";
            llight_g_label.Size = new System.Drawing.Size(15, 13);
            llight_g_label.TabIndex = 24;
            llight_g_label.Text = "G";
            // 
            // light_g
            //
            light_g.Location = new System.Drawing.Point(23, 43);
            light_g.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            light_g.Name = "light_g";
            light_g.Size = new System.Drawing.Size(49, 20);
            light_g.TabIndex = 21;
            light_g.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_g.Value = new decimal(new int[] { 255, 0, 0, 0 });
            light_g.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // light_b
            //
            light_b.Location = new System.Drawing.Point(23, 67);
            light_b.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            light_b.Name = "light_b";
            light_b.Size = new System.Drawing.Size(49, 20);
            light_b.TabIndex = 22;
            light_b.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_b.Value = new decimal(new int[] { 255, 0, 0, 0 });
            light_b.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // lighting_vector_groupBox
            //
            lighting_vector_groupBox.Controls.Add(light_v_reset);
            lighting_vector_groupBox.Controls.Add(llight_x_label);
            lighting_vector_groupBox.Controls.Add(light_x);
            lighting_vector_groupBox.Controls.Add(llight_z_label);
            lighting_vector_groupBox.Controls.Add(llight_y_label);
            lighting_vector_groupBox.Controls.Add(light_y);
            lighting_vector_groupBox.Controls.Add(light_z);
            lighting_vector_groupBox.Location = new System.Drawing.Point(6, 64);
            lighting_vector_groupBox.Name = "lighting_vector_groupBox";
            lighting_vector_groupBox.Size = new System.Drawing.Size(80, 114);
            lighting_vector_groupBox.TabIndex = 21;
            lighting_vector_groupBox.TabStop = false;
            lighting_vector_groupBox.Text = "照明の方向";
            // 
            // light_v_reset
            //
            light_v_reset.Location = new System.Drawing.Point(23, 90);
            light_v_reset.Name = "light_v_reset";
            light_v_reset.Size = new System.Drawing.Size(50, 20);
            light_v_reset.TabIndex = 20;
            light_v_reset.Text = "Reset";
            light_v_reset.UseVisualStyleBackColor = true;
            light_v_reset.Click += new System.EventHandler(light_v_reaset_Click);
            // 
            // llight_x_label
            //
            llight_x_label.AutoSize = true;
            llight_x_label.Location = new System.Drawing.Point(6, 21);
            llight_x_label.Name = "llight_x_label";
            llight_x_label.Size = new System.Drawing.Size(12, 13);
            llight_x_label.TabIndex = 17;
            llight_x_label.Text = "x";
            // 
            // light_x
            //
            light_x.DecimalPlaces = 2;
            light_x.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            light_x.Location = new System.Drawing.Point(23, 19);
            light_x.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            light_x.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            light_x.Name = "light_x";
            light_x.Size = new System.Drawing.Size(49, 20);
            light_x.TabIndex = 0;
            light_x.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_x.Value = new decimal(new int[] { 75, 0, 0, -2147352576 });
            light_x.ValueChanged += new EventHandler(light_point_ValueChanged);
            // 
            // llight_z_label
            //
            llight_z_label.AutoSize = true;
            llight_z_label.Location = new System.Drawing.Point(7, 69);
            llight_z_label.Name = "llight_z_label";
            llight_z_label.Size = new System.Drawing.Size(12, 13);
            llight_z_label.TabIndex = 19;
            llight_z_label.Text = "z";
            // 
            // llight_y_label
            //
            llight_y_label.AutoSize = true;
            llight_y_label.Location = new System.Drawing.Point(6, 45);
            llight_y_label.Name = "llight_y_label";
            llight_y_label.Size = new System.Drawing.Size(12, 13);
            llight_y_label.TabIndex = 18;
            llight_y_label.Text = "y";
            //
            // light_y
            //
            light_y.DecimalPlaces = 2;
            light_y.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            light_y.Location = new System.Drawing.Point(23, 43);
            light_y.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            light_y.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            light_y.Name = "light_y";
            light_y.Size = new System.Drawing.Size(49, 20);
            light_y.TabIndex = 1;
            light_y.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_y.Value = new decimal(new int[] { 1, 0, 0, 0 });
            light_y.ValueChanged += new EventHandler(light_point_ValueChanged);
            // 
            // light_z
            //
            light_z.DecimalPlaces = 2;
            light_z.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            light_z.Location = new System.Drawing.Point(23, 67);
            light_z.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            light_z.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            light_z.Name = "light_z";
            light_z.Size = new System.Drawing.Size(49, 20);
            light_z.TabIndex = 2;
            light_z.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_z.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            light_z.ValueChanged += new EventHandler(light_point_ValueChanged);
            // 
            // hilight_groupBox
            //
            hilight_groupBox.Controls.Add(hilight_reaet);
            hilight_groupBox.Controls.Add(hilight_on);
            hilight_groupBox.Controls.Add(hilight_model);
            hilight_groupBox.Controls.Add(specular_reflection);
            hilight_groupBox.Controls.Add(specular_label);
            hilight_groupBox.Location = new System.Drawing.Point(180, 17);
            hilight_groupBox.Name = "hilight_groupBox";
            hilight_groupBox.Size = new System.Drawing.Size(245, 253);
            hilight_groupBox.TabIndex = 20;
            hilight_groupBox.TabStop = false;
            hilight_groupBox.Text = "鏡面反射（hilight）";
            // 
            // hilight_reaet
            //
            hilight_reaet.Location = new System.Drawing.Point(145, 12);
            hilight_reaet.Name = "hilight_reaet";
            hilight_reaet.Size = new System.Drawing.Size(94, 22);
            hilight_reaet.TabIndex = 27;
            hilight_reaet.Text = "Reset Hilight";
            hilight_reaet.UseVisualStyleBackColor = true;
            hilight_reaet.Click += new System.EventHandler(hilight_reaet_Click);
            // 
            // hilight_on
            //
            hilight_on.AutoSize = true;
            hilight_on.Checked = true;
            hilight_on.CheckState = System.Windows.Forms.CheckState.Checked;
            hilight_on.Location = new System.Drawing.Point(8, 18);
            hilight_on.Name = "hilight_on";
            hilight_on.Size = new System.Drawing.Size(42, 17);
            hilight_on.TabIndex = 20;
            hilight_on.Text = "ON";
            hilight_on.UseVisualStyleBackColor = true;
            hilight_on.CheckedChanged += new EventHandler(hilight_on_CheckedChanged);
            // 
            // hilight_model
            //
            hilight_model.Controls.Add(PhongTab);
            hilight_model.Controls.Add(CookTorranceTab);
            hilight_model.Location = new System.Drawing.Point(12, 67);
            hilight_model.Name = "hilight_model";
            hilight_model.SelectedIndex = 0;
            hilight_model.Size = new System.Drawing.Size(222, 183);
            hilight_model.TabIndex = 5;
            hilight_model.SelectedIndexChanged += new EventHandler(hilight_ValueChanged);
            // 
            // PhongTab
            //
            PhongTab.Controls.Add(phong_size_label);
            PhongTab.Controls.Add(phong_size);
            PhongTab.Location = new System.Drawing.Point(4, 22);
            PhongTab.Name = "PhongTab";
            PhongTab.Padding = new System.Windows.Forms.Padding(3);
            PhongTab.Size = new System.Drawing.Size(214, 157);
            PhongTab.TabIndex = 0;
            PhongTab.Text = "Phong";
            PhongTab.UseVisualStyleBackColor = true;
            // 
            // phong_size_label
            //
            phong_size_label.AutoSize = true;
            phong_size_label.Location = new System.Drawing.Point(6, 12);
            phong_size_label.Name = "phong_size_label";
            phong_size_label.Size = new System.Drawing.Size(79, 13);
            phong_size_label.TabIndex = 15;
            phong_size_label.Text = "鏡面反射指数";
            // 
            // phong_size
            //
            phong_size.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            phong_size.Location = new System.Drawing.Point(89, 10);
            phong_size.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            phong_size.Name = "phong_size";
            phong_size.Size = new System.Drawing.Size(62, 20);
            phong_size.TabIndex = 16;
            phong_size.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            phong_size.Value = new decimal(new int[] { 50, 0, 0, 0 });
            phong_size.ValueChanged += new EventHandler(phong_ValueChanged);
            // 
            // CookTorranceTab
            //
            CookTorranceTab.Controls.Add(refractive_label);
            CookTorranceTab.Controls.Add(refractive_index);
            CookTorranceTab.Controls.Add(luster_groupBox);
            CookTorranceTab.Location = new System.Drawing.Point(4, 22);
            CookTorranceTab.Name = "CookTorranceTab";
            CookTorranceTab.Padding = new System.Windows.Forms.Padding(3);
            CookTorranceTab.Size = new System.Drawing.Size(214, 157);
            CookTorranceTab.TabIndex = 1;
            CookTorranceTab.Text = "Cook-Torrance";
            CookTorranceTab.UseVisualStyleBackColor = true;
            // 
            // refractive_label
            //
            refractive_label.AutoSize = true;
            refractive_label.Location = new System.Drawing.Point(6, 11);
            refractive_label.Name = "refractive_label";
            refractive_label.Size = new System.Drawing.Size(43, 13);
            refractive_label.TabIndex = 17;
            refractive_label.Text = "屈折率";
            // 
            // refractive_index
            //
            refractive_index.DecimalPlaces = 2;
            refractive_index.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            refractive_index.Location = new System.Drawing.Point(103, 9);
            refractive_index.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            refractive_index.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            refractive_index.Name = "refractive_index";
            refractive_index.Size = new System.Drawing.Size(62, 20);
            refractive_index.TabIndex = 18;
            refractive_index.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            refractive_index.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            refractive_index.ValueChanged += new EventHandler(blinn_ValueChanged);
            // 
            // luster_groupBox
            //
            luster_groupBox.Controls.Add(lustertype_anisotropy);
            luster_groupBox.Controls.Add(lustertype_isotropy);
            luster_groupBox.Controls.Add(isotropy_groupBox);
            luster_groupBox.Controls.Add(anisotropy_groupBox);
            luster_groupBox.Location = new System.Drawing.Point(6, 34);
            luster_groupBox.Name = "luster_groupBox";
            luster_groupBox.Size = new System.Drawing.Size(201, 116);
            luster_groupBox.TabIndex = 18;
            luster_groupBox.TabStop = false;
            luster_groupBox.Text = "面の粗さ（光沢）";
            // 
            // lustertype_anisotropy
            //
            lustertype_anisotropy.AutoSize = true;
            lustertype_anisotropy.Checked = true;
            lustertype_anisotropy.Location = new System.Drawing.Point(99, 18);
            lustertype_anisotropy.Name = "lustertype_anisotropy";
            lustertype_anisotropy.Size = new System.Drawing.Size(85, 17);
            lustertype_anisotropy.TabIndex = 25;
            lustertype_anisotropy.TabStop = true;
            lustertype_anisotropy.Text = "異方性反射";
            lustertype_anisotropy.UseVisualStyleBackColor = true;
            lustertype_anisotropy.CheckedChanged += new EventHandler(blinn_ValueChanged);
            // 
            // lustertype_isotropy
            //
            lustertype_isotropy.AutoSize = true;
            lustertype_isotropy.Location = new System.Drawing.Point(15, 18);
            lustertype_isotropy.Name = "lustertype_isotropy";
            lustertype_isotropy.Size = new System.Drawing.Size(85, 17);
            lustertype_isotropy.TabIndex = 24;
            lustertype_isotropy.Text = "等方性反射";
            lustertype_isotropy.UseVisualStyleBackColor = true;
            lustertype_isotropy.CheckedChanged += new EventHandler(blinn_ValueChanged);
            // 
            // isotropy_groupBox
            //
            isotropy_groupBox.Controls.Add(isotropy);
            isotropy_groupBox.Location = new System.Drawing.Point(9, 40);
            isotropy_groupBox.Name = "isotropy_groupBox";
            isotropy_groupBox.Size = new System.Drawing.Size(80, 70);
            isotropy_groupBox.TabIndex = 23;
            isotropy_groupBox.TabStop = false;
            isotropy_groupBox.Text = "等方性反射";
            // 
            // isotropy
            //
            isotropy.DecimalPlaces = 2;
            isotropy.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            isotropy.Location = new System.Drawing.Point(6, 20);
            isotropy.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            isotropy.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            isotropy.Name = "isotropy";
            isotropy.Size = new System.Drawing.Size(62, 20);
            isotropy.TabIndex = 15;
            isotropy.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            isotropy.Value = new decimal(new int[] { 2, 0, 0, 65536 });
            isotropy.ValueChanged += new EventHandler(blinn_eq_ValueChanged);
            // 
            // anisotropy_groupBox
            //
            anisotropy_groupBox.Controls.Add(anisotropy_x);
            anisotropy_groupBox.Controls.Add(anisotropy_y_label);
            anisotropy_groupBox.Controls.Add(anisotropy_y);
            anisotropy_groupBox.Controls.Add(anisotropy_x_label);
            anisotropy_groupBox.Location = new System.Drawing.Point(95, 40);
            anisotropy_groupBox.Name = "anisotropy_groupBox";
            anisotropy_groupBox.Size = new System.Drawing.Size(98, 70);
            anisotropy_groupBox.TabIndex = 22;
            anisotropy_groupBox.TabStop = false;
            anisotropy_groupBox.Text = "異方性反射";
            // 
            // anisotropy_x
            //
            anisotropy_x.DecimalPlaces = 2;
            anisotropy_x.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            anisotropy_x.Location = new System.Drawing.Point(23, 20);
            anisotropy_x.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            anisotropy_x.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            anisotropy_x.Name = "anisotropy_x";
            anisotropy_x.Size = new System.Drawing.Size(62, 20);
            anisotropy_x.TabIndex = 14;
            anisotropy_x.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            anisotropy_x.Value = new decimal(new int[] { 3, 0, 0, 65536 });
            anisotropy_x.ValueChanged += new EventHandler(blinn_ne_ValueChanged);
            // 
            // anisotropy_y_label
            //
            anisotropy_y_label.AutoSize = true;
            anisotropy_y_label.Location = new System.Drawing.Point(6, 45);
            anisotropy_y_label.Name = "anisotropy_y_label";
            anisotropy_y_label.Size = new System.Drawing.Size(15, 13);
            anisotropy_y_label.TabIndex = 21;
            anisotropy_y_label.Text = "y:";
            // 
            // anisotropy_y
            //
            anisotropy_y.DecimalPlaces = 2;
            anisotropy_y.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            anisotropy_y.Location = new System.Drawing.Point(23, 42);
            anisotropy_y.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            anisotropy_y.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            anisotropy_y.Name = "anisotropy_y";
            anisotropy_y.Size = new System.Drawing.Size(62, 20);
            anisotropy_y.TabIndex = 19;
            anisotropy_y.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            anisotropy_y.Value = new decimal(new int[] { 15, 0, 0, 131072 });
            anisotropy_y.ValueChanged += new EventHandler(blinn_ne_ValueChanged);
            // 
            // anisotropy_x_label
            //
            anisotropy_x_label.AutoSize = true;
            anisotropy_x_label.Location = new System.Drawing.Point(6, 24);
            anisotropy_x_label.Name = "anisotropy_x_label";
            anisotropy_x_label.Size = new System.Drawing.Size(15, 13);
            anisotropy_x_label.TabIndex = 20;
            anisotropy_x_label.Text = "x:";
            // 
            // specular_reflection
            //
            specular_reflection.DecimalPlaces = 2;
            specular_reflection.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            specular_reflection.Location = new System.Drawing.Point(100, 39);
            specular_reflection.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            specular_reflection.Name = "specular_reflection";
            specular_reflection.Size = new System.Drawing.Size(62, 20);
            specular_reflection.TabIndex = 11;
            specular_reflection.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            specular_reflection.Value = new decimal(new int[] { 3, 0, 0, 65536 });
            specular_reflection.ValueChanged += new EventHandler(hilight_ValueChanged);
            // 
            // specular_label
            //
            specular_label.AutoSize = true;
            specular_label.Location = new System.Drawing.Point(14, 40);
            specular_label.Name = "specular_label";
            specular_label.Size = new System.Drawing.Size(67, 13);
            specular_label.TabIndex = 10;
            specular_label.Text = "鏡面反射率";
            // 
            // light_strong
            //
            light_strong.DecimalPlaces = 2;
            light_strong.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            light_strong.Location = new System.Drawing.Point(111, 36);
            light_strong.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            light_strong.Name = "light_strong";
            light_strong.Size = new System.Drawing.Size(60, 20);
            light_strong.TabIndex = 7;
            light_strong.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            light_strong.Value = new decimal(new int[] { 1, 0, 0, 0 });
            light_strong.ValueChanged += new EventHandler(light_ValueChanged);
            // 
            // strength_of_lighting_label
            //
            strength_of_lighting_label.AutoSize = true;
            strength_of_lighting_label.Location = new System.Drawing.Point(11, 39);
            strength_of_lighting_label.Name = "strength_of_lighting_label";
            strength_of_lighting_label.Size = new System.Drawing.Size(61, 13);
            strength_of_lighting_label.TabIndex = 6;
            strength_of_lighting_label.Text = "照明の強さ";
            // 
            // lighting_on
            //
            lighting_on.AutoSize = true;
            lighting_on.Checked = true;
            lighting_on.CheckState = System.Windows.Forms.CheckState.Checked;
            lighting_on.Location = new System.Drawing.Point(12, 19);
            lighting_on.Name = "lighting_on";
            lighting_on.Size = new System.Drawing.Size(42, 17);
            lighting_on.TabIndex = 3;
            lighting_on.Text = "ON";
            lighting_on.UseVisualStyleBackColor = true;
            lighting_on.CheckedChanged += Render;
            // 
            // aa_GroupBox
            //
            aa_GroupBox.Controls.Add(aa_level_label);
            aa_GroupBox.Controls.Add(aa_on);
            aa_GroupBox.Controls.Add(aa_level);
            aa_GroupBox.Location = new System.Drawing.Point(326, 81);
            aa_GroupBox.Name = "aa_GroupBox";
            aa_GroupBox.Size = new System.Drawing.Size(112, 67);
            aa_GroupBox.TabIndex = 1;
            aa_GroupBox.TabStop = false;
            aa_GroupBox.Text = "アンチエイリアス";
            // 
            // aa_level_label
            //
            aa_level_label.AutoSize = true;
            aa_level_label.Location = new System.Drawing.Point(6, 41);
            aa_level_label.Name = "aa_level_label";
            aa_level_label.Size = new System.Drawing.Size(50, 13);
            aa_level_label.TabIndex = 2;
            aa_level_label.Text = "AA-Level";
            // 
            // aa_on
            //
            aa_on.AutoSize = true;
            aa_on.Location = new System.Drawing.Point(8, 18);
            aa_on.Name = "aa_on";
            aa_on.Size = new System.Drawing.Size(42, 17);
            aa_on.TabIndex = 1;
            aa_on.Text = "ON";
            aa_on.UseVisualStyleBackColor = true;
            aa_on.CheckedChanged += new EventHandler(aa_on_CheckedChanged);
            // 
            // aa_level
            //
            aa_level.Location = new System.Drawing.Point(66, 39);
            aa_level.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            aa_level.Name = "aa_level";
            aa_level.Size = new System.Drawing.Size(40, 20);
            aa_level.TabIndex = 0;
            aa_level.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            aa_level.Value = new decimal(new int[] { 1, 0, 0, 0 });
            aa_level.ValueChanged += new EventHandler(aa_ValueChanged);
            // 
            // rotate_groupBox
            //
            rotate_groupBox.Controls.Add(rotation_reset);
            rotate_groupBox.Controls.Add(axis_button_panel);
            rotate_groupBox.Controls.Add(axis3);
            rotate_groupBox.Controls.Add(axis2);
            rotate_groupBox.Controls.Add(axis1);
            rotate_groupBox.Location = new System.Drawing.Point(7, 10);
            rotate_groupBox.Name = "rotate_groupBox";
            rotate_groupBox.Size = new System.Drawing.Size(312, 214);
            rotate_groupBox.TabIndex = 0;
            rotate_groupBox.TabStop = false;
            rotate_groupBox.Text = "オブジェクト回転(Object Rotation)";
            // 
            // rotation_reset
            //
            rotation_reset.Location = new System.Drawing.Point(244, 166);
            rotation_reset.Name = "rotation_reset";
            rotation_reset.Size = new System.Drawing.Size(61, 44);
            rotation_reset.TabIndex = 14;
            rotation_reset.Text = "Reset\r\nRotation";
            rotation_reset.UseVisualStyleBackColor = true;
            rotation_reset.Click += new System.EventHandler(rotation_reset_Click);
            // 
            // axis_button_panel
            //
            axis_button_panel.Controls.Add(angle_minus_45);
            axis_button_panel.Controls.Add(angle_plus_45);
            axis_button_panel.Controls.Add(angle_zero);
            axis_button_panel.Controls.Add(axis2_change);
            axis_button_panel.Controls.Add(axis3_change);
            axis_button_panel.Controls.Add(angle_plus_5);
            axis_button_panel.Controls.Add(angle_minus_5);
            axis_button_panel.Controls.Add(axis1_change);
            axis_button_panel.Controls.Add(angle_plus_15);
            axis_button_panel.Controls.Add(angle_minus_15);
            axis_button_panel.Controls.Add(angle_plus_30);
            axis_button_panel.Controls.Add(angle_minus_90);
            axis_button_panel.Controls.Add(angle_plus_90);
            axis_button_panel.Controls.Add(angle_minus_30);
            axis_button_panel.Location = new System.Drawing.Point(3, 146);
            axis_button_panel.Name = "axis_button_panel";
            axis_button_panel.Size = new System.Drawing.Size(235, 65);
            axis_button_panel.TabIndex = 13;
            // 
            // angle_minus_45
            //
            angle_minus_45.Location = new System.Drawing.Point(156, 43);
            angle_minus_45.Name = "angle_minus_45";
            angle_minus_45.Size = new System.Drawing.Size(36, 21);
            angle_minus_45.TabIndex = 15;
            angle_minus_45.Text = "-45";
            angle_minus_45.UseVisualStyleBackColor = true;
            angle_minus_45.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_plus_45
            //
            angle_plus_45.Location = new System.Drawing.Point(156, 20);
            angle_plus_45.Name = "angle_plus_45";
            angle_plus_45.Size = new System.Drawing.Size(36, 21);
            angle_plus_45.TabIndex = 14;
            angle_plus_45.Text = "+45";
            angle_plus_45.UseVisualStyleBackColor = true;
            angle_plus_45.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_zero
            //
            angle_zero.Location = new System.Drawing.Point(4, 20);
            angle_zero.Name = "angle_zero";
            angle_zero.Size = new System.Drawing.Size(32, 44);
            angle_zero.TabIndex = 13;
            angle_zero.Text = "0";
            angle_zero.UseVisualStyleBackColor = true;
            angle_zero.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_zero_MouseClick);
            // 
            // axis2_change
            //
            axis2_change.AutoSize = true;
            axis2_change.Location = new System.Drawing.Point(91, 2);
            axis2_change.Name = "axis2_change";
            axis2_change.Size = new System.Drawing.Size(53, 17);
            axis2_change.TabIndex = 11;
            axis2_change.Text = "Axis-2";
            axis2_change.UseVisualStyleBackColor = true;
            // 
            // axis3_change
            //
            axis3_change.AutoSize = true;
            axis3_change.Location = new System.Drawing.Point(165, 2);
            axis3_change.Name = "axis3_change";
            axis3_change.Size = new System.Drawing.Size(53, 17);
            axis3_change.TabIndex = 12;
            axis3_change.Text = "Axis-3";
            axis3_change.UseVisualStyleBackColor = true;
            // 
            // angle_plus_5
            //
            angle_plus_5.Location = new System.Drawing.Point(39, 20);
            angle_plus_5.Name = "angle_plus_5";
            angle_plus_5.Size = new System.Drawing.Size(36, 21);
            angle_plus_5.TabIndex = 2;
            angle_plus_5.Text = "+5";
            angle_plus_5.UseVisualStyleBackColor = true;
            angle_plus_5.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_minus_5
            //
            angle_minus_5.Location = new System.Drawing.Point(39, 43);
            angle_minus_5.Name = "angle_minus_5";
            angle_minus_5.Size = new System.Drawing.Size(36, 21);
            angle_minus_5.TabIndex = 3;
            angle_minus_5.Text = "-5";
            angle_minus_5.UseVisualStyleBackColor = true;
            angle_minus_5.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // axis1_change
            //
            axis1_change.AutoSize = true;
            axis1_change.Checked = true;
            axis1_change.Location = new System.Drawing.Point(16, 2);
            axis1_change.Name = "axis1_change";
            axis1_change.Size = new System.Drawing.Size(53, 17);
            axis1_change.TabIndex = 10;
            axis1_change.TabStop = true;
            axis1_change.Text = "Axis-1";
            axis1_change.UseVisualStyleBackColor = true;
            // 
            // angle_plus_15
            //
            angle_plus_15.Location = new System.Drawing.Point(78, 20);
            angle_plus_15.Name = "angle_plus_15";
            angle_plus_15.Size = new System.Drawing.Size(36, 21);
            angle_plus_15.TabIndex = 4;
            angle_plus_15.Text = "+15";
            angle_plus_15.UseVisualStyleBackColor = true;
            angle_plus_15.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_minus_15
            //
            angle_minus_15.Location = new System.Drawing.Point(78, 43);
            angle_minus_15.Name = "angle_minus_15";
            angle_minus_15.Size = new System.Drawing.Size(36, 21);
            angle_minus_15.TabIndex = 5;
            angle_minus_15.Text = "-15";
            angle_minus_15.UseVisualStyleBackColor = true;
            angle_minus_15.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_plus_30
            //
            angle_plus_30.Location = new System.Drawing.Point(117, 20);
            angle_plus_30.Name = "angle_plus_30";
            angle_plus_30.Size = new System.Drawing.Size(36, 21);
            angle_plus_30.TabIndex = 6;
            angle_plus_30.Text = "+30";
            angle_plus_30.UseVisualStyleBackColor = true;
            angle_plus_30.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_minus_90
            //
            angle_minus_90.Location = new System.Drawing.Point(195, 43);
            angle_minus_90.Name = "angle_minus_90";
            angle_minus_90.Size = new System.Drawing.Size(36, 21);
            angle_minus_90.TabIndex = 9;
            angle_minus_90.Text = "-90";
            angle_minus_90.UseVisualStyleBackColor = true;
            angle_minus_90.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_plus_90
            //
            angle_plus_90.Location = new System.Drawing.Point(195, 20);
            angle_plus_90.Name = "angle_plus_90";
            angle_plus_90.Size = new System.Drawing.Size(36, 21);
            angle_plus_90.TabIndex = 7;
            angle_plus_90.Text = "+90";
            angle_plus_90.UseVisualStyleBackColor = true;
            angle_plus_90.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // angle_minus_30
            //
            angle_minus_30.Location = new System.Drawing.Point(117, 43);
            angle_minus_30.Name = "angle_minus_30";
            angle_minus_30.Size = new System.Drawing.Size(36, 21);
            angle_minus_30.TabIndex = 8;
            angle_minus_30.Text = "-30";
            angle_minus_30.UseVisualStyleBackColor = true;
            angle_minus_30.MouseClick += new System.Windows.Forms.MouseEventHandler(axis_button_MouseClick);
            // 
            // axis3
            //
            axis3.Controls.Add(rotate_3);
            axis3.Controls.Add(axis_3_z);
            axis3.Controls.Add(axis_3_y);
            axis3.Controls.Add(axis_3_x);
            axis3.Controls.Add(rotate_angle_3);
            axis3.Location = new System.Drawing.Point(208, 18);
            axis3.Name = "axis3";
            axis3.Size = new System.Drawing.Size(97, 127);
            axis3.TabIndex = 7;
            axis3.TabStop = false;
            axis3.Text = "回転(Axis)-3";
            // 
            // rotate_3
            //
            rotate_3.BackColor = SystemColors.Window;
            rotate_3.Location = new System.Drawing.Point(17, 38);
            rotate_3.Name = "rotate_3";
            rotate_3.Size = new System.Drawing.Size(60, 60);
            rotate_3.TabIndex = 14;
            rotate_3.TabStop = false;
            rotate_3.Value = 0;
            rotate_3.ValueDouble = 0D;
            rotate_3.ValueChanged += new System.EventHandler(rotate_ValueChanged);
            // 
            // axis_3_z
            //
            axis_3_z.AutoSize = true;
            axis_3_z.Checked = true;
            axis_3_z.Location = new System.Drawing.Point(66, 18);
            axis_3_z.Name = "axis_3_z";
            axis_3_z.Size = new System.Drawing.Size(30, 17);
            axis_3_z.TabIndex = 4;
            axis_3_z.TabStop = true;
            axis_3_z.Text = "z";
            axis_3_z.UseVisualStyleBackColor = true;
            axis_3_z.CheckedChanged += Render;
            // 
            // axis_3_y
            //
            axis_3_y.AutoSize = true;
            axis_3_y.Location = new System.Drawing.Point(36, 18);
            axis_3_y.Name = "axis_3_y";
            axis_3_y.Size = new System.Drawing.Size(30, 17);
            axis_3_y.TabIndex = 3;
            axis_3_y.Text = "y";
            axis_3_y.UseVisualStyleBackColor = true;
            axis_3_y.CheckedChanged += Render;
            // 
            // axis_3_x
            //
            axis_3_x.AutoSize = true;
            axis_3_x.Location = new System.Drawing.Point(6, 18);
            axis_3_x.Name = "axis_3_x";
            axis_3_x.Size = new System.Drawing.Size(30, 17);
            axis_3_x.TabIndex = 2;
            axis_3_x.Text = "x";
            axis_3_x.UseVisualStyleBackColor = true;
            axis_3_x.CheckedChanged += Render;
            // 
            // rotate_angle_3
            //
            rotate_angle_3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)));
            rotate_angle_3.DecimalPlaces = 1;
            rotate_angle_3.Location = new System.Drawing.Point(22, 103);
            rotate_angle_3.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            rotate_angle_3.Name = "rotate_angle_3";
            rotate_angle_3.Size = new System.Drawing.Size(55, 20);
            rotate_angle_3.TabIndex = 1;
            rotate_angle_3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            rotate_angle_3.ValueChanged += new EventHandler(axis_ValueChanged);
            // 
            // axis2
            //
            axis2.Controls.Add(rotate_2);
            axis2.Controls.Add(axis_2_z);
            axis2.Controls.Add(axis_2_y);
            axis2.Controls.Add(axis_2_x);
            axis2.Controls.Add(rotate_angle_2);
            axis2.Location = new System.Drawing.Point(108, 18);
            axis2.Name = "axis2";
            axis2.Size = new System.Drawing.Size(97, 127);
            axis2.TabIndex = 8;
            axis2.TabStop = false;
            axis2.Text = "回転(Axis)-2";
            // 
            // rotate_2
            //
            rotate_2.BackColor = SystemColors.Window;
            rotate_2.Location = new System.Drawing.Point(17, 38);
            rotate_2.Name = "rotate_2";
            rotate_2.Size = new System.Drawing.Size(60, 60);
            rotate_2.TabIndex = 14;
            rotate_2.TabStop = false;
            rotate_2.Value = 0;
            rotate_2.ValueDouble = 0D;
            rotate_2.ValueChanged += new System.EventHandler(rotate_ValueChanged);
            // 
            // axis_2_z
            //
            axis_2_z.AutoSize = true;
            axis_2_z.Location = new System.Drawing.Point(66, 18);
            axis_2_z.Name = "axis_2_z";
            axis_2_z.Size = new System.Drawing.Size(30, 17);
            axis_2_z.TabIndex = 4;
            axis_2_z.Text = "z";
            axis_2_z.UseVisualStyleBackColor = true;
            axis_2_z.CheckedChanged += Render;
            // 
            // axis_2_y
            //
            axis_2_y.AutoSize = true;
            axis_2_y.Checked = true;
            axis_2_y.Location = new System.Drawing.Point(36, 18);
            axis_2_y.Name = "axis_2_y";
            axis_2_y.Size = new System.Drawing.Size(30, 17);
            axis_2_y.TabIndex = 3;
            axis_2_y.TabStop = true;
            axis_2_y.Text = "y";
            axis_2_y.UseVisualStyleBackColor = true;
            axis_2_y.CheckedChanged += Render;
            // 
            // axis_2_x
            //
            axis_2_x.AutoSize = true;
            axis_2_x.Location = new System.Drawing.Point(6, 18);
            axis_2_x.Name = "axis_2_x";
            axis_2_x.Size = new System.Drawing.Size(30, 17);
            axis_2_x.TabIndex = 2;
            axis_2_x.Text = "x";
            axis_2_x.UseVisualStyleBackColor = true;
            axis_2_x.CheckedChanged += Render;
            // 
            // rotate_angle_2
            //
            rotate_angle_2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)));
            rotate_angle_2.DecimalPlaces = 1;
            rotate_angle_2.Location = new System.Drawing.Point(22, 103);
            rotate_angle_2.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            rotate_angle_2.Name = "rotate_angle_2";
            rotate_angle_2.Size = new System.Drawing.Size(55, 20);
            rotate_angle_2.TabIndex = 1;
            rotate_angle_2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            rotate_angle_2.ValueChanged += new EventHandler(axis_ValueChanged);
            // 
            // axis1
            //
            axis1.BackColor = System.Drawing.Color.Transparent;
            axis1.Controls.Add(rotate_1);
            axis1.Controls.Add(axis_1_z);
            axis1.Controls.Add(axis_1_y);
            axis1.Controls.Add(axis_1_x);
            axis1.Controls.Add(rotate_angle_1);
            axis1.Location = new System.Drawing.Point(7, 18);
            axis1.Name = "axis1";
            axis1.Size = new System.Drawing.Size(97, 127);
            axis1.TabIndex = 6;
            axis1.TabStop = false;
            axis1.Text = "回転(Axis)-1";
            // 
            // rotate_1
            //
            rotate_1.BackColor = SystemColors.Window;
            rotate_1.Location = new System.Drawing.Point(18, 39);
            rotate_1.Name = "rotate_1";
            rotate_1.Size = new System.Drawing.Size(60, 60);
            rotate_1.TabIndex = 13;
            rotate_1.TabStop = false;
            rotate_1.Value = 0;
            rotate_1.ValueDouble = 0D;
            rotate_1.ValueChanged += new System.EventHandler(rotate_ValueChanged);
            // 
            // axis_1_z
            //
            axis_1_z.AutoSize = true;
            axis_1_z.Location = new System.Drawing.Point(66, 18);
            axis_1_z.Name = "axis_1_z";
            axis_1_z.Size = new System.Drawing.Size(30, 17);
            axis_1_z.TabIndex = 12;
            axis_1_z.Text = "z";
            axis_1_z.UseVisualStyleBackColor = true;
            axis_1_z.CheckedChanged += Render;
            // 
            // axis_1_y
            //
            axis_1_y.AutoSize = true;
            axis_1_y.Location = new System.Drawing.Point(36, 18);
            axis_1_y.Name = "axis_1_y";
            axis_1_y.Size = new System.Drawing.Size(30, 17);
            axis_1_y.TabIndex = 11;
            axis_1_y.Text = "y";
            axis_1_y.UseVisualStyleBackColor = true;
            axis_1_y.CheckedChanged += Render;
            // 
            // axis_1_x
            //
            axis_1_x.AutoSize = true;
            axis_1_x.Checked = true;
            axis_1_x.Location = new System.Drawing.Point(6, 18);
            axis_1_x.Name = "axis_1_x";
            axis_1_x.Size = new System.Drawing.Size(30, 17);
            axis_1_x.TabIndex = 10;
            axis_1_x.TabStop = true;
            axis_1_x.Text = "x";
            axis_1_x.UseVisualStyleBackColor = true;
            axis_1_x.CheckedChanged += Render;
            // 
            // rotate_angle_1
            //
            rotate_angle_1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)));
            rotate_angle_1.DecimalPlaces = 1;
            rotate_angle_1.Location = new System.Drawing.Point(22, 103);
            rotate_angle_1.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            rotate_angle_1.Name = "rotate_angle_1";
            rotate_angle_1.Size = new System.Drawing.Size(55, 20);
            rotate_angle_1.TabIndex = 10;
            rotate_angle_1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            rotate_angle_1.ValueChanged += new EventHandler(axis_ValueChanged);
            // 
            // main_splitContainer
            //
            main_splitContainer.BackColor = System.Drawing.SystemColors.Window;
            main_splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            main_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            main_splitContainer.Location = new System.Drawing.Point(5, 5);
            main_splitContainer.Name = "main_splitContainer";
            main_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            main_splitContainer.Panel1.Controls.Add(panel1_main);
            main_splitContainer.Panel1.Controls.Add(panel1_header);
            main_splitContainer.Panel1MinSize = 17;
            main_splitContainer.Panel2.Controls.Add(panel2_main);
            main_splitContainer.Panel2.Controls.Add(panel2_header);
            main_splitContainer.Panel2MinSize = 17;
            main_splitContainer.Size = new System.Drawing.Size(456, 620);
            main_splitContainer.SplitterDistance = 278;
            main_splitContainer.TabIndex = 5;
            main_splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(splitContainer1_SplitterMoved);
            // 
            // panel1_main
            //
            panel1_main.AutoScroll = true;
            panel1_main.Controls.Add(obj);
            panel1_main.Dock = DockStyle.Fill;
            panel1_main.Location = new System.Drawing.Point(0, 16);
            panel1_main.Name = "panel1_main";
            panel1_main.Size = new System.Drawing.Size(454, 260);
            panel1_main.TabIndex = 5;
            // 
            // panel1_header
            //
            panel1_header.AutoSize = true;
            panel1_header.BackColor = SystemColors.Control;
            panel1_header.Controls.Add(panel1_header_toolStrip);
            panel1_header.Dock = DockStyle.Top;
            panel1_header.Location = new System.Drawing.Point(0, 0);
            panel1_header.Name = "panel1_header";
            panel1_header.Size = new System.Drawing.Size(454, 16);
            panel1_header.TabIndex = 10;
            // 
            // panel1_header_toolStrip
            //
            panel1_header_toolStrip.AutoSize = false;
            panel1_header_toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            panel1_header_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            panel1_header_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            panel1_hedaer_button_max,
            panel1_hedaer_button_harf,
            panel1_hedaer_button_min});
            panel1_header_toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            panel1_header_toolStrip.Location = new System.Drawing.Point(0, 0);
            panel1_header_toolStrip.Name = "panel1_header_toolStrip";
            panel1_header_toolStrip.Size = new System.Drawing.Size(454, 16);
            panel1_header_toolStrip.TabIndex = 9;
            // 
            // panel1_hedaer_button_max
            //
            panel1_hedaer_button_max.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel1_hedaer_button_max.AutoSize = false;
            panel1_hedaer_button_max.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel1_hedaer_button_max.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel1_hedaer_button_max.Image")));
            panel1_hedaer_button_max.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel1_hedaer_button_max.Name = "panel1_hedaer_button_max";
            panel1_hedaer_button_max.Size = new System.Drawing.Size(24, 12);
            panel1_hedaer_button_max.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel1_hedaer_button_max.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // panel1_hedaer_button_harf
            //
            panel1_hedaer_button_harf.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel1_hedaer_button_harf.AutoSize = false;
            panel1_hedaer_button_harf.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel1_hedaer_button_harf.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel1_hedaer_button_harf.Image")));
            panel1_hedaer_button_harf.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel1_hedaer_button_harf.Name = "panel1_hedaer_button_harf";
            panel1_hedaer_button_harf.Size = new System.Drawing.Size(24, 12);
            panel1_hedaer_button_harf.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel1_hedaer_button_harf.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // panel1_hedaer_button_min
            //
            panel1_hedaer_button_min.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel1_hedaer_button_min.AutoSize = false;
            panel1_hedaer_button_min.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel1_hedaer_button_min.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel1_hedaer_button_min.Image")));
            panel1_hedaer_button_min.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel1_hedaer_button_min.Name = "panel1_hedaer_button_min";
            panel1_hedaer_button_min.Size = new System.Drawing.Size(24, 12);
            panel1_hedaer_button_min.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel1_hedaer_button_min.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // panel2_main
            //
            panel2_main.AutoScroll = true;
            panel2_main.Controls.Add(rotate_groupBox);
            panel2_main.Controls.Add(obj_move_groupBox);
            panel2_main.Controls.Add(alpha_groupBox);
            panel2_main.Controls.Add(lighting_groupBox);
            panel2_main.Controls.Add(camera_groupBox);
            panel2_main.Controls.Add(aa_GroupBox);
            panel2_main.Dock = DockStyle.Fill;
            panel2_main.Location = new System.Drawing.Point(0, 16);
            panel2_main.Name = "panel2_main";
            panel2_main.Size = new System.Drawing.Size(454, 320);
            panel2_main.TabIndex = 7;
            // 
            // obj_move_groupBox
            // 
            obj_move_groupBox.Controls.Add(obj_move);
            obj_move_groupBox.Controls.Add(position_reset);
            obj_move_groupBox.Controls.Add(move_y_label);
            obj_move_groupBox.Controls.Add(obj_move_y);
            obj_move_groupBox.Controls.Add(move_x_label);
            obj_move_groupBox.Controls.Add(obj_move_x);
            obj_move_groupBox.Location = new System.Drawing.Point(7, 230);
            obj_move_groupBox.Name = "obj_move_groupBox";
            obj_move_groupBox.Size = new System.Drawing.Size(431, 60);
            obj_move_groupBox.TabIndex = 6;
            obj_move_groupBox.TabStop = false;
            obj_move_groupBox.Text = "表示位置";
            // 
            // obj_move
            //
            obj_move.BackColor = System.Drawing.Color.Transparent;
            obj_move.BorderStyle = BorderStyle.FixedSingle;
            obj_move.Cursor = Cursors.NoMove2D;
            obj_move.ImageIndex = 0;
            obj_move.ImageList = pan_imageList;
            obj_move.Location = new System.Drawing.Point(325, 14);
            obj_move.Name = "obj_move";
            obj_move.Size = new System.Drawing.Size(40, 40);
            obj_move.TabIndex = 16;
            obj_move.MouseDown += new System.Windows.Forms.MouseEventHandler(obj_move_panel_MouseDown);
            obj_move.MouseMove += new System.Windows.Forms.MouseEventHandler(obj_move_panel_MouseMove);
            obj_move.MouseUp += new System.Windows.Forms.MouseEventHandler(obj_move_panel_MouseUp);
            // 
            // pan_imageList
            //
            pan_imageList.ImageStream = ((ImageListStreamer)(obj_resources.GetObject("pan_imageList.ImageStream")));
            pan_imageList.TransparentColor = System.Drawing.Color.Transparent;
            pan_imageList.Images.SetKeyName(0, "move00.png");
            pan_imageList.Images.SetKeyName(1, "move01.png");
            pan_imageList.Images.SetKeyName(2, "move10.png");
            pan_imageList.Images.SetKeyName(3, "move11.png");
            pan_imageList.Images.SetKeyName(4, "move12.png");
            pan_imageList.Images.SetKeyName(5, "move13.png");
            pan_imageList.Images.SetKeyName(6, "move14.png");
            pan_imageList.Images.SetKeyName(7, "move15.png");
            pan_imageList.Images.SetKeyName(8, "move16.png");
            pan_imageList.Images.SetKeyName(9, "move17.png");
            pan_imageList.Images.SetKeyName(10, "move20.png");
            pan_imageList.Images.SetKeyName(11, "move21.png");
            pan_imageList.Images.SetKeyName(12, "move22.png");
            pan_imageList.Images.SetKeyName(13, "move23.png");
            pan_imageList.Images.SetKeyName(14, "move24.png");
            pan_imageList.Images.SetKeyName(15, "move25.png");
            pan_imageList.Images.SetKeyName(16, "move26.png");
            pan_imageList.Images.SetKeyName(17, "move27.png");
            // 
            // position_reset
            // 
            position_reset.AutoSize = true;
            position_reset.Location = new System.Drawing.Point(206, 22);
            position_reset.Name = "position_reset";
            position_reset.Size = new System.Drawing.Size(96, 24);
            position_reset.TabIndex = 14;
            position_reset.Text = "Reset Position";
            position_reset.UseVisualStyleBackColor = true;
            position_reset.Click += new System.EventHandler(position_reset_Click);
            // 
            // move_y_label
            // 
            move_y_label.AutoSize = true;
            move_y_label.Location = new System.Drawing.Point(63, 39);
            move_y_label.Name = "move_y_label";
            move_y_label.Size = new System.Drawing.Size(50, 13);
            move_y_label.TabIndex = 13;
            move_y_label.Text = "Move Y :";
            // 
            // obj_move_y
            // 
            obj_move_y.DecimalPlaces = 3;
            obj_move_y.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            obj_move_y.Location = new System.Drawing.Point(118, 36);
            obj_move_y.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            obj_move_y.Minimum = new decimal(new int[] { 50, 0, 0, -2147483648 });
            obj_move_y.Name = "obj_move_y";
            obj_move_y.Size = new System.Drawing.Size(65, 20);
            obj_move_y.TabIndex = 12;
            obj_move_y.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            obj_move_y.ValueChanged += new System.EventHandler(Render);
            // 
            // move_x_label
            // 
            move_x_label.AutoSize = true;
            move_x_label.Location = new System.Drawing.Point(63, 18);
            move_x_label.Name = "move_x_label";
            move_x_label.Size = new System.Drawing.Size(50, 13);
            move_x_label.TabIndex = 11;
            move_x_label.Text = "Move X :";
            // 
            // obj_move_x
            // 
            obj_move_x.DecimalPlaces = 3;
            obj_move_x.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            obj_move_x.Location = new System.Drawing.Point(118, 14);
            obj_move_x.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            obj_move_x.Minimum = new decimal(new int[] { 50, 0, 0, -2147483648 });
            obj_move_x.Name = "obj_move_x";
            obj_move_x.Size = new System.Drawing.Size(65, 20);
            obj_move_x.TabIndex = 10;
            obj_move_x.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            obj_move_x.ValueChanged += new System.EventHandler(Render);
            // 
            // panel2_header
            //
            panel2_header.AutoSize = true;
            panel2_header.BackColor = SystemColors.Control;
            panel2_header.Controls.Add(panel2_header_toolStrip);
            panel2_header.Dock = DockStyle.Top;
            panel2_header.Location = new System.Drawing.Point(0, 0);
            panel2_header.Name = "panel2_header";
            panel2_header.Size = new System.Drawing.Size(454, 16);
            panel2_header.TabIndex = 11;
            // 
            // panel2_header_toolStrip
            //
            panel2_header_toolStrip.AutoSize = false;
            panel2_header_toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            panel2_header_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            panel2_header_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            panel2_hedaer_button_max,
            panel2_hedaer_button_harf,
            panel2_hedaer_button_min});
            panel2_header_toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            panel2_header_toolStrip.Location = new System.Drawing.Point(0, 0);
            panel2_header_toolStrip.Name = "panel2_header_toolStrip";
            panel2_header_toolStrip.Size = new System.Drawing.Size(454, 16);
            panel2_header_toolStrip.TabIndex = 8;
            // 
            // panel2_hedaer_button_max
            //
            panel2_hedaer_button_max.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel2_hedaer_button_max.AutoSize = false;
            panel2_hedaer_button_max.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel2_hedaer_button_max.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel2_hedaer_button_max.Image")));
            panel2_hedaer_button_max.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel2_hedaer_button_max.Name = "panel2_hedaer_button_max";
            panel2_hedaer_button_max.Size = new System.Drawing.Size(24, 12);
            panel2_hedaer_button_max.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel2_hedaer_button_max.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // panel2_hedaer_button_harf
            //
            panel2_hedaer_button_harf.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel2_hedaer_button_harf.AutoSize = false;
            panel2_hedaer_button_harf.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel2_hedaer_button_harf.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel2_hedaer_button_harf.Image")));
            panel2_hedaer_button_harf.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel2_hedaer_button_harf.Name = "panel2_hedaer_button_harf";
            panel2_hedaer_button_harf.Size = new System.Drawing.Size(24, 12);
            panel2_hedaer_button_harf.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel2_hedaer_button_harf.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // panel2_hedaer_button_min
            //
            panel2_hedaer_button_min.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            panel2_hedaer_button_min.AutoSize = false;
            panel2_hedaer_button_min.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            panel2_hedaer_button_min.Image = ((System.Drawing.Image)(obj_resources.GetObject("panel2_hedaer_button_min.Image")));
            panel2_hedaer_button_min.ImageTransparentColor = System.Drawing.Color.Magenta;
            panel2_hedaer_button_min.Name = "panel2_hedaer_button_min";
            panel2_hedaer_button_min.Size = new System.Drawing.Size(24, 12);
            panel2_hedaer_button_min.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            panel2_hedaer_button_min.Click += new System.EventHandler(panel_hedaer_button_Click);
            // 
            // reset_button
            // 
            reset_button.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            reset_button.Location = new System.Drawing.Point(3, 3);
            reset_button.Name = "reset_button";
            reset_button.Size = new System.Drawing.Size(75, 23);
            reset_button.TabIndex = 10;
            reset_button.Text = "Reset All";
            reset_button.UseVisualStyleBackColor = true;
            reset_button.Click += new System.EventHandler(reset_button_Click);
            // 
            // statusStrip1
            //
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            status_lang,
            status_xml,
            status_setting});
            statusStrip1.Location = new System.Drawing.Point(0, 654);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(466, 22);
            statusStrip1.TabIndex = 10;
            statusStrip1.Text = "statusStrip1";
            // 
            // status_lang
            //
            status_lang.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            status_lang.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]{
                status_lang_en,
                status_lang_jp
            });
            status_lang.ImageTransparentColor = System.Drawing.Color.Magenta;
            status_lang.Name = "status_lang";
            status_lang.Size = new System.Drawing.Size(46, 20);
            status_lang.Text = "Lang";
            // 
            // status_lang_en
            //
            status_lang_en.Checked = true;
            status_lang_en.CheckState = System.Windows.Forms.CheckState.Checked;
            status_lang_en.Name = "status_lang_en";
            status_lang_en.Size = new System.Drawing.Size(121, 22);
            status_lang_en.Text = "English";
            status_lang_en.Click += new System.EventHandler(lang_ClickChanged);
            // 
            // status_lang_jp
            //
            status_lang_jp.Name = "status_lang_jp";
            status_lang_jp.Size = new System.Drawing.Size(121, 22);
            status_lang_jp.Text = "Japanese";
            status_lang_jp.Click += new System.EventHandler(lang_ClickChanged);
            // 
            // status_xml
            //
            status_xml.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            status_xml.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                status_xml_load,
                status_xml_all_save
            });
            status_xml.ImageTransparentColor = System.Drawing.Color.Magenta;
            status_xml.Name = "status_xml";
            status_xml.Size = new System.Drawing.Size(44, 20);
            status_xml.Text = "XML";
            // 
            // status_xml_load
            //
            status_xml_load.Image = ((System.Drawing.Image)(obj_resources.GetObject("status_xml_load.Image")));
            status_xml_load.Name = "status_xml_load";
            status_xml_load.Size = new System.Drawing.Size(100, 22);
            status_xml_load.Text = "Load";
            status_xml_load.Click += new System.EventHandler(load_button_Click);
            // 
            // status_xml_all_save
            //
            status_xml_all_save.Image = ((System.Drawing.Image)(obj_resources.GetObject("status_xml_all_save.Image")));
            status_xml_all_save.Name = "status_xml_all_save";
            status_xml_all_save.Size = new System.Drawing.Size(100, 22);
            status_xml_all_save.Text = "Save";
            status_xml_all_save.Click += new System.EventHandler(save_button_Click);
            // 
            // status_setting
            //
            status_setting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            status_setting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                default_save,
                default_delete,
                toolStripSeparator1,
                status_win
            });
            status_setting.ImageTransparentColor = System.Drawing.Color.Magenta;
            status_setting.Name = "status_setting";
            status_setting.Size = new System.Drawing.Size(57, 20);
            status_setting.Text = "Setting";
            status_setting.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // default_save
            //
            default_save.Name = "default_save";
            default_save.Size = new System.Drawing.Size(200, 22);
            default_save.Text = "Default Set";
            default_save.Click += new System.EventHandler(default_save_Click);
            // 
            // default_delete
            //
            default_delete.Name = "default_delete";
            default_delete.Size = new System.Drawing.Size(200, 22);
            default_delete.Text = "Default Delete";
            default_delete.Click += new System.EventHandler(default_reset_Click);
            // 
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(197, 6);
            // 
            // status_win
            //
            status_win.CheckOnClick = true;
            status_win.Name = "status_win";
            status_win.Size = new System.Drawing.Size(200, 22);
            status_win.Text = "Window Position && Size";
            // 
            // load_dialog
            //
            load_dialog.Filter = "Shape3D Data files (*.xml)|*.xml|All files (*.*)|*.*";
            load_dialog.Title = "Load Shape3D SettingData";
            // 
            // save_dialog
            //
            save_dialog.Filter = "Shape3D Data files (*.xml)|*.xml|All files (*.*)|*.*";
            save_dialog.Title = "Save Shape3D SettingData";
            // 
            // bottom_button_panel
            //
            bottom_button_panel.Controls.Add(reset_button);
            bottom_button_panel.Controls.Add(buttonOK);
            bottom_button_panel.Controls.Add(buttonCancel);
            bottom_button_panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            bottom_button_panel.Location = new System.Drawing.Point(0, 625);
            bottom_button_panel.Name = "bottom_button_panel";
            bottom_button_panel.Size = new System.Drawing.Size(466, 29);
            bottom_button_panel.TabIndex = 12;
            // 
            // main_panel
            //
            main_panel.Controls.Add(main_splitContainer);
            main_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            main_panel.Location = new System.Drawing.Point(0, 0);
            main_panel.Name = "main_panel";
            main_panel.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
            main_panel.Size = new System.Drawing.Size(466, 625);
            main_panel.TabIndex = 13;

            // 
            // EffectPluginConfigDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(466, 676);
            Controls.Add(main_panel);
            Controls.Add(bottom_button_panel);
            Controls.Add(statusStrip1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            Margin = new System.Windows.Forms.Padding(4);
            MaximumSize = new System.Drawing.Size(482, 982);
            MinimumSize = new System.Drawing.Size(322, 200);
            Name = "EffectPluginConfigDialog";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            Text = "Shape3D";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(EffectPluginConfigDialog_FormClosing);
            Load += new EventHandler(EffectPluginConfigDialog_Load);
            Shown += new EventHandler(EffectPluginConfigDialog_Shown);
            ResizeBegin += new EventHandler(EffectPluginConfigDialog_ResizeBegin);
            ResizeEnd += new EventHandler(EffectPluginConfigDialog_ResizeEnd);
            obj.ResumeLayout(false);
            sphere.ResumeLayout(false);
            sphere_txt_map_groupBox.ResumeLayout(false);
            sphere_txt_rotate_panel.ResumeLayout(false);
            sphere_txt_rotate_panel.PerformLayout();
            sphere_tex_scale_panel.ResumeLayout(false);
            sphere_tex_scale_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(sphere_tex_scale)).EndInit();
            sphere_scale_groupBox.ResumeLayout(false);
            sphere_scale_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(sphere_h_radius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_d_radius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_w_radius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sphere_obj_scale)).EndInit();
            cylinder.ResumeLayout(false);
            cylinder_txt_map_groupBox.ResumeLayout(false);
            cylinder_face_checkboxlist.ResumeLayout(false);
            cylinder_face_checkboxlist.PerformLayout();
            cylinder_tex_scale_panel.ResumeLayout(false);
            cylinder_tex_scale_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_tex_scale)).EndInit();
            cylinder_txt_rotate_panel.ResumeLayout(false);
            cylinder_txt_rotate_panel.PerformLayout();
            cylinder_end_scroll_pane.ResumeLayout(false);
            cylinder_end_header_panel.ResumeLayout(false);
            cylinder_end_header_panel.PerformLayout();
            cylinder_end_main_panel.ResumeLayout(false);
            cylinder_bottom_style_panel.ResumeLayout(false);
            cylinder_bottom_style_panel.PerformLayout();
            cylinder_top_style_panel.ResumeLayout(false);
            cylinder_top_style_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_bottom_scale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_top_scale)).EndInit();
            cylinder_edge_panel.ResumeLayout(false);
            cylinder_edge_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_edge_round)).EndInit();
            cylinder_scale_groupBox.ResumeLayout(false);
            cylinder_scale_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cylinder_obj_scale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_w_radius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_d_radius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cylinder_height)).EndInit();
            box.ResumeLayout(false);
            box_edge_panel.ResumeLayout(false);
            box_edge_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(box_edge_round)).EndInit();
            box_txt_map_groupBox.ResumeLayout(false);
            box_face_checkboxlist.ResumeLayout(false);
            box_face_checkboxlist.PerformLayout();
            box_txt_rotate_panel.ResumeLayout(false);
            box_txt_rotate_panel.PerformLayout();
            box_tex_panel.ResumeLayout(false);
            box_tex_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(box_tex_scale)).EndInit();
            box_scale_groupBox.ResumeLayout(false);
            box_scale_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(box_h)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(box_d)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(box_w)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(box_obj_scale)).EndInit();
            camera_groupBox.ResumeLayout(false);
            camera_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(camera_angle)).EndInit();
            alpha_groupBox.ResumeLayout(false);
            alpha_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(alpha_base)).EndInit();
            lighting_groupBox.ResumeLayout(false);
            lighting_groupBox.PerformLayout();
            lambert_groupBox.ResumeLayout(false);
            lambert_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(diffused_reflection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(ambient)).EndInit();
            lighting_color_groupBox.ResumeLayout(false);
            lighting_color_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(light_r)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(light_g)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(light_b)).EndInit();
            lighting_vector_groupBox.ResumeLayout(false);
            lighting_vector_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(light_x)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(light_y)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(light_z)).EndInit();
            hilight_groupBox.ResumeLayout(false);
            hilight_groupBox.PerformLayout();
            hilight_model.ResumeLayout(false);
            PhongTab.ResumeLayout(false);
            PhongTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(phong_size)).EndInit();
            CookTorranceTab.ResumeLayout(false);
            CookTorranceTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(refractive_index)).EndInit();
            luster_groupBox.ResumeLayout(false);
            luster_groupBox.PerformLayout();
            isotropy_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(isotropy)).EndInit();
            anisotropy_groupBox.ResumeLayout(false);
            anisotropy_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(anisotropy_x)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(anisotropy_y)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(specular_reflection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(light_strong)).EndInit();
            aa_GroupBox.ResumeLayout(false);
            aa_GroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(aa_level)).EndInit();
            rotate_groupBox.ResumeLayout(false);
            axis_button_panel.ResumeLayout(false);
            axis_button_panel.PerformLayout();
            axis3.ResumeLayout(false);
            axis3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_3)).EndInit();
            axis2.ResumeLayout(false);
            axis2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_2)).EndInit();
            axis1.ResumeLayout(false);
            axis1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rotate_angle_1)).EndInit();
            main_splitContainer.Panel1.ResumeLayout(false);
            main_splitContainer.Panel1.PerformLayout();
            main_splitContainer.Panel2.ResumeLayout(false);
            main_splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(main_splitContainer)).EndInit();
            main_splitContainer.ResumeLayout(false);
            panel1_main.ResumeLayout(false);
            panel1_header.ResumeLayout(false);
            panel1_header_toolStrip.ResumeLayout(false);
            panel1_header_toolStrip.PerformLayout();
            panel2_main.ResumeLayout(false);
            obj_move_groupBox.ResumeLayout(false);
            obj_move_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(obj_move_y)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(obj_move_x)).EndInit();
            panel2_header.ResumeLayout(false);
            panel2_header_toolStrip.ResumeLayout(false);
            panel2_header_toolStrip.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            bottom_button_panel.ResumeLayout(false);
            main_panel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
