/*
 * Holds the Paint.NET settings dialog for an effect whose controls pick one of three shapes by tab
 * and set its rotation about three axes, anti-aliasing, lighting, highlight model, camera angle,
 * position, size and texture mapping. InitialInitToken creates the settings token,
 * InitDialogFromToken copies a token's fields into the controls, and InitTokenFromDialog copies
 * the controls back into the token. The two copy methods must use matching encodings: radio groups
 * become small indexes, a tab index becomes a flag, and the vertical move is stored with its sign
 * flipped. The OK and Cancel handlers close the dialog, and displaySize shrinks and moves the
 * window so it fits the available screens.
 */
using PaintDotNet;
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;

namespace Shape3D
{
	public partial class EffectPluginConfigDialog  : PaintDotNet.Effects.EffectConfigDialog
	{
		bool non_update = false;
		System.Reflection.Assembly asm;
		string lang_text;
		string default_set_mes = "Save current setting as default?";
		string default_delete_mes = "Delete user default setting?";

		string language_name = "EN";
		bool refresh_flag = true;

		PointF move_value = new PointF(0, 0);	// X,Y
		PointF move_value2 = new PointF(0, 0);	// X,Y
		Point m_pos = new Point(0, 0);

		bool move_down_on = false;

		/// <summary>
		/// The controls below hold the values that the two token methods exchange with
		/// EffectPluginConfigToken, so adding a setting means touching both methods with the same
		/// encoding.
		/// </summary>
		private IContainer components;
		private Button buttonOK;
		private TabControl obj;
		private TabPage sphere;
		private TabPage box;
		private TabPage cylinder;
		private GroupBox cylinder_scale_groupBox;
		private GroupBox rotate_groupBox;
		private GroupBox aa_GroupBox;
		private NumericUpDown aa_level;
		private Button angle_minus_5;
		private Button angle_plus_5;
		private Button angle_plus_90;
		private Button angle_plus_30;
		private Button angle_minus_15;
		private Button angle_plus_15;
		private Button angle_minus_90;
		private Button angle_minus_30;
		/// <summary>
		/// Pairs with axis_1_x, axis_1_y and axis_1_z, whose checked button is stored as axis_1 0,
		/// 1 or 2; the second and third angles pair with their own axis groups in the same way.
		/// </summary>
		private NumericUpDown rotate_angle_1;
		private GroupBox lighting_groupBox;
		private NumericUpDown light_z;
		private NumericUpDown light_y;
		private NumericUpDown light_x;
		private CheckBox lighting_on;
		private GroupBox alpha_groupBox;
		private CheckBox alpha_on;
		private Label strength_of_lighting_label;
		private Label diffuse_label;
		private Label specular_label;
		private NumericUpDown specular_reflection;
		private NumericUpDown diffused_reflection;
		private NumericUpDown light_strong;
		private NumericUpDown anisotropy_x;
		private NumericUpDown ambient;
		private Label ambient_label;
		private Label llight_z_label;
		private Label llight_y_label;
		private Label llight_x_label;
		private GroupBox hilight_groupBox;
		private Label alpha_label;
		private NumericUpDown alpha_base;
		private GroupBox camera_groupBox;
		private NumericUpDown camera_angle;
		private Label camera_label;
		private GroupBox axis3;
		private GroupBox axis1;
		private GroupBox axis2;
		private NumericUpDown rotate_angle_2;
		private NumericUpDown rotate_angle_3;
		private RadioButton axis_1_x;
		private RadioButton axis_1_z;
		private RadioButton axis_1_y;
		private RadioButton axis_3_x;
		private RadioButton axis_2_z;
		private RadioButton axis_2_y;
		private RadioButton axis_2_x;
		private RadioButton axis_3_z;
		private RadioButton axis_3_y;
		/// <summary>
		/// Which of the three axis change buttons is checked is stored as axis_select 0, 1 or 2.
		/// </summary>
		private RadioButton axis1_change;
		private Panel axis_button_panel;
		private RadioButton axis3_change;
		private RadioButton axis2_change;
		private GroupBox sphere_scale_groupBox;
		private NumericUpDown sphere_obj_scale;
		private NumericUpDown phong_size;
		private Label phong_size_label;
		private Label refractive_label;
		private NumericUpDown refractive_index;
		private NumericUpDown cylinder_height;
		private NumericUpDown cylinder_w_radius;
		private Label cylinder_scale_h_label;
		private Label cylinder_scale_w_label;
		private NumericUpDown cylinder_d_radius;
		private Label cylinder_scale_d_label;
		private Button angle_zero;
		private Button angle_minus_45;
		private Button angle_plus_45;
		private NumericUpDown cylinder_obj_scale;
		private Label cylinder_scale_label;
		private NumericUpDown sphere_w_radius;
		private Label sphere_scale_h_label;
		private Label sphere_scale_d_label;
		private Label sphere_scale_w_label;
		private Label sphere_scale_label;
		private NumericUpDown sphere_h_radius;
		private NumericUpDown sphere_d_radius;
		private GroupBox box_scale_groupBox;
		private NumericUpDown box_h;
		private NumericUpDown box_d;
		private NumericUpDown box_w;
		private Label box_scale_h_label;
		private Label box_scale_d_label;
		private Label box_scale_w_label;
		private Label box_scale_label;
		private NumericUpDown box_obj_scale;
		private ListBox box_map;
		private CheckBox aa_on;
		private ListBox cylinder_map;
		private ListBox sphere_map;
		private GroupBox luster_groupBox;
		private GroupBox lighting_vector_groupBox;
		private GroupBox lighting_color_groupBox;
		private Label llight_r_abel;
		private NumericUpDown light_r;
		private Label llight_b_label;
		private Label llight_g_label;
		private NumericUpDown light_g;
		private NumericUpDown light_b;
		private GroupBox lambert_groupBox;
		private Label aa_level_label;
		private Label anisotropy_y_label;
		private Label anisotropy_x_label;
		private NumericUpDown anisotropy_y;
		private GroupBox anisotropy_groupBox;
		private GroupBox isotropy_groupBox;
		/// <summary>
		/// The selected tab of this control sets the phong flag, with no separate control for it:
		/// tab 0 means true and any other tab means false.
		/// </summary>
		private TabControl hilight_model;
		private TabPage PhongTab;
		private TabPage CookTorranceTab;
		private RadioButton lustertype_isotropy;
		private RadioButton lustertype_anisotropy;
		private NumericUpDown isotropy;
		private CheckBox hilight_on;
		private AngleChooserControl rotate_3;
		private AngleChooserControl rotate_2;
		private AngleChooserControl rotate_1;
		private Panel cylinder_tex_scale_panel;
		private Label cylinder_txt_scale_label;
		private NumericUpDown cylinder_tex_scale;
		private Panel box_edge_panel;
		private Label box_edge_label;
		private NumericUpDown box_edge_round;
		private Panel sphere_tex_scale_panel;
		private Label sphere_txt_scale_label;
		private NumericUpDown sphere_tex_scale;
		private Panel box_tex_panel;
		private Label box_txt_scale_label;
		private NumericUpDown box_tex_scale;
		private Panel cylinder_edge_panel;
		private Label cylinder_edge_label;
		private NumericUpDown cylinder_edge_round;
		private NumericUpDown cylinder_top_scale;
		private Label sphere_txt_rotate_label;
		private RadioButton sphere_tx_90;
		private RadioButton sphere_tx_0;
		private Panel sphere_txt_rotate_panel;
		private RadioButton sphere_tx_270;
		private RadioButton sphere_tx_180;
		private Panel cylinder_txt_rotate_panel;
		private RadioButton cylinder_tx_0;
		private Label cylinder_txt_rotate_label;
		private RadioButton cylinder_tx_270;
		private RadioButton cylinder_tx_90;
		private RadioButton cylinder_tx_180;
		private Panel box_txt_rotate_panel;
		private RadioButton box_tx_0;
		private Label box_txt_rotate_label;
		private RadioButton box_tx_270;
		private RadioButton box_tx_90;
		private RadioButton box_tx_180;
		private SplitContainer main_splitContainer;
		private Button reset_button;
		private Button box_all_face;
		private Panel box_face_checkboxlist;
		private CheckBox box_face_top;
		private CheckBox box_face_rear;
		private CheckBox box_face_front;
		private CheckBox box_face_right;
		private CheckBox box_face_left;
		private CheckBox box_face_bottom;
		private StatusStrip statusStrip1;
		private ToolStripDropDownButton status_xml;
		private ToolStripMenuItem status_xml_load;
		private ToolStripMenuItem status_xml_all_save;
		private ToolStripDropDownButton status_lang;
		private ToolStripMenuItem status_lang_en;
		private ToolStripMenuItem status_lang_jp;
		private NumericUpDown cylinder_bottom_scale;
		private Panel cylinder_end_scroll_pane;
		private Label cylinder_end_label;
		private Panel cylinder_end_main_panel;
		private Label cylinder_top_label;
		private Label cylinder_bottom_label;
		private Panel cylinder_face_checkboxlist;
		private CheckBox cylinder_face_bottom;
		private CheckBox cylinder_face_body;
		private CheckBox cylinder_face_top;
		private Button cylinder_all_face;
		private Panel cylinder_top_style_panel;
		private RadioButton cylinder_top_style_flat;
		private RadioButton cylinder_top_style_ball;
		private Panel cylinder_bottom_style_panel;
		private RadioButton cylinder_bottom_style_ball;
		private RadioButton cylinder_bottom_style_flat;
		private Label cylinder_end_style_label;
		private Label cylinder_end_sphere_h_label;
		private Panel cylinder_end_header_panel;
		private GroupBox sphere_txt_map_groupBox;
		private GroupBox cylinder_txt_map_groupBox;
		private GroupBox box_txt_map_groupBox;
		private GroupBox obj_move_groupBox;
		private NumericUpDown obj_move_x;
		private Label move_x_label;
		private Label move_y_label;
		/// <summary>
		/// The token keeps this value with the opposite sign, so entering 10 here stores -10, and a
		/// stored -10 shows here as 10.
		/// </summary>
		private NumericUpDown obj_move_y;
		private Button position_reset;
		private Label obj_move;
		private ImageList pan_imageList;
		private OpenFileDialog load_dialog;
		private SaveFileDialog save_dialog;
		private Button sphere_size_reset;
		private Button rotation_reset;
		private Button light_v_reset;
		private Button light_c_reset;
		private Button cylinder_size_reset;
		private Button box_size_reset;
		private Button hilight_reaet;
		private Panel bottom_button_panel;
		private Panel main_panel;
		private Panel panel1_main;
		private Panel panel2_main;
		private ToolStrip panel2_header_toolStrip;
		private ToolStripButton panel2_hedaer_button_min;
		private ToolStripButton panel2_hedaer_button_harf;
		private ToolStripButton panel2_hedaer_button_max;
		private ToolStrip panel1_header_toolStrip;
		private ToolStripButton panel1_hedaer_button_max;
		private ToolStripButton panel1_hedaer_button_harf;
		private ToolStripButton panel1_hedaer_button_min;
		private Panel panel1_header;
		private Panel panel2_header;
		private ToolStripDropDownButton status_setting;
		private ToolStripMenuItem default_save;
		private ToolStripMenuItem default_delete;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem status_win;
		private Button buttonCancel;

		/// <summary>
		/// Only builds the controls, so they show their designer values until a token is applied
		/// through InitDialogFromToken.
		/// </summary>
		public EffectPluginConfigDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Both token methods cast to EffectPluginConfigToken, so the token created here must stay
		/// of that type; any other type makes those casts throw InvalidCastException.
		/// </summary>
		protected override void InitialInitToken()  
		{
			theEffectToken = new EffectPluginConfigToken();
		}

		/// <summary>
		/// Each radio group becomes an index by testing its buttons in order and using the last
		/// value when none of the earlier buttons is checked. With neither axis_1_x nor axis_1_y
		/// checked, axis_1 is 2, and with none of tx_0, tx_90 or tx_180 checked, the texture
		/// rotation is 3. Decimal values become float, or int through a cast that truncates toward
		/// zero, so 2.9 gives 2. List indexes are copied as they are, which gives -1 when nothing
		/// is selected. InitDialogFromToken reverses each of these mappings.
		/// </summary>
		protected override void InitTokenFromDialog() 	//OKボタン押下時、tokenデータを更新
		{
			((EffectPluginConfigToken)EffectToken).axis_select = axis1_change.Checked ? 0 : ((axis2_change.Checked) ? 1 : 2 ) ;
			((EffectPluginConfigToken)EffectToken).obj = obj.SelectedIndex;

			((EffectPluginConfigToken)EffectToken).rotate_angle_1 = (float)rotate_angle_1.Value;
			((EffectPluginConfigToken)EffectToken).axis_1 = axis_1_x.Checked ? 0 : ( axis_1_y.Checked ? 1 : 2 ) ;
			((EffectPluginConfigToken)EffectToken).rotate_angle_2 = (float)rotate_angle_2.Value;
			((EffectPluginConfigToken)EffectToken).axis_2 = axis_2_x.Checked ? 0 : ( axis_2_y.Checked ? 1 : 2 ) ;
			((EffectPluginConfigToken)EffectToken).rotate_angle_3 = (float)rotate_angle_3.Value;
			((EffectPluginConfigToken)EffectToken).axis_3 = axis_3_x.Checked ? 0 : ( axis_3_y.Checked ? 1 : 2 ) ;

			((EffectPluginConfigToken)EffectToken).aa = (int)aa_level.Value;
			((EffectPluginConfigToken)EffectToken).aa_on = aa_on.Checked;

			((EffectPluginConfigToken)EffectToken).lighting = lighting_on.Checked;
			((EffectPluginConfigToken)EffectToken).light_x = (float)light_x.Value;
			((EffectPluginConfigToken)EffectToken).light_y = (float)light_y.Value;
			((EffectPluginConfigToken)EffectToken).light_z = (float)light_z.Value;
			((EffectPluginConfigToken)EffectToken).light_r = (int)light_r.Value;
			((EffectPluginConfigToken)EffectToken).light_g = (int)light_g.Value;
			((EffectPluginConfigToken)EffectToken).light_b = (int)light_b.Value;

			((EffectPluginConfigToken)EffectToken).alpha_on = alpha_on.Checked;
			((EffectPluginConfigToken)EffectToken).alpha_base = (int)alpha_base.Value;

			((EffectPluginConfigToken)EffectToken).light_strong = (float)light_strong.Value;
			((EffectPluginConfigToken)EffectToken).diffused_reflection = (float)diffused_reflection.Value;
			((EffectPluginConfigToken)EffectToken).ambient = (float)ambient.Value;

			((EffectPluginConfigToken)EffectToken).hilight_on = hilight_on.Checked;
			((EffectPluginConfigToken)EffectToken).phong = hilight_model.SelectedIndex == 0 ? true : false;
			((EffectPluginConfigToken)EffectToken).lustertype_isotyopy = lustertype_isotropy.Checked;
			((EffectPluginConfigToken)EffectToken).specular_reflection = (float)specular_reflection.Value;
			((EffectPluginConfigToken)EffectToken).isotropy = (float)isotropy.Value;
			((EffectPluginConfigToken)EffectToken).anisotropy_x = (float)anisotropy_x.Value;
			((EffectPluginConfigToken)EffectToken).anisotropy_y = (float)anisotropy_y.Value;
			((EffectPluginConfigToken)EffectToken).specular_coefficient = (int)phong_size.Value;
			((EffectPluginConfigToken)EffectToken).refractive_index = (float)refractive_index.Value;


			((EffectPluginConfigToken)EffectToken).camera_angle = (float)camera_angle.Value;
			((EffectPluginConfigToken)EffectToken).obj_move_x     = (float)obj_move_x.Value;
			((EffectPluginConfigToken)EffectToken).obj_move_y     = -(float)obj_move_y.Value;


			((EffectPluginConfigToken)EffectToken).sphere_obj_scale = (float)sphere_obj_scale.Value;
			((EffectPluginConfigToken)EffectToken).sphere_w_radius = (float)sphere_w_radius.Value;
			((EffectPluginConfigToken)EffectToken).sphere_d_radius = (float)sphere_d_radius.Value;
			((EffectPluginConfigToken)EffectToken).sphere_h_radius = (float)sphere_h_radius.Value;
			((EffectPluginConfigToken)EffectToken).sphere_map = (int)sphere_map.SelectedIndex;
			((EffectPluginConfigToken)EffectToken).sphere_tex_scale = (float)sphere_tex_scale.Value;
			((EffectPluginConfigToken)EffectToken).sphere_texture_rotate = sphere_tx_0.Checked ? 0 : sphere_tx_90.Checked ? 1 :  sphere_tx_180.Checked ? 2 : 3 ;


			((EffectPluginConfigToken)EffectToken).cylinder_obj_scale = (float)cylinder_obj_scale.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_w_radius = (float)cylinder_w_radius.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_d_radius = (float)cylinder_d_radius.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_height = (float)cylinder_height.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_map = (int)cylinder_map.SelectedIndex;
			((EffectPluginConfigToken)EffectToken).cylinder_tex_scale = (float)cylinder_tex_scale.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_texture_rotate = cylinder_tx_0.Checked ? 0 : cylinder_tx_90.Checked ? 1 :  cylinder_tx_180.Checked ? 2 : 3 ;
			((EffectPluginConfigToken)EffectToken).cylinder_edge_round = (float)cylinder_edge_round.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_top_sphere = cylinder_top_style_ball.Checked;
			((EffectPluginConfigToken)EffectToken).cylinder_top_scale = (float)cylinder_top_scale.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_bottom_sphere = cylinder_bottom_style_ball.Checked;
			((EffectPluginConfigToken)EffectToken).cylinder_bottom_scale = (float)cylinder_bottom_scale.Value;
			((EffectPluginConfigToken)EffectToken).cylinder_face_top = cylinder_face_top.Checked;
			((EffectPluginConfigToken)EffectToken).cylinder_face_body = cylinder_face_body.Checked;
			((EffectPluginConfigToken)EffectToken).cylinder_face_bottom = cylinder_face_bottom.Checked;


			((EffectPluginConfigToken)EffectToken).box_obj_scale = (float)box_obj_scale.Value;
			((EffectPluginConfigToken)EffectToken).box_w = (float)box_w.Value;
			((EffectPluginConfigToken)EffectToken).box_d = (float)box_d.Value;
			((EffectPluginConfigToken)EffectToken).box_h = (float)box_h.Value;
			((EffectPluginConfigToken)EffectToken).box_map = box_map.SelectedIndex;
			((EffectPluginConfigToken)EffectToken).box_tex_scale = (float)box_tex_scale.Value;
			((EffectPluginConfigToken)EffectToken).box_texture_rotate = box_tx_0.Checked ? 0 : box_tx_90.Checked ? 1 :  box_tx_180.Checked ? 2 : 3 ;
			((EffectPluginConfigToken)EffectToken).box_edge_round = (float)box_edge_round.Value;
			((EffectPluginConfigToken)EffectToken).box_face_front = box_face_front.Checked;
			((EffectPluginConfigToken)EffectToken).box_face_rear = box_face_rear.Checked;
			((EffectPluginConfigToken)EffectToken).box_face_top = box_face_top.Checked;
			((EffectPluginConfigToken)EffectToken).box_face_bottom = box_face_bottom.Checked;
			((EffectPluginConfigToken)EffectToken).box_face_left = box_face_left.Checked;
			((EffectPluginConfigToken)EffectToken).box_face_right = box_face_right.Checked;
		}
		// 保存データからダイアログを更新
		protected override void InitDialogFromToken(PaintDotNet.Effects.EffectConfigToken effectTokenCopy)
		{
			// A token of another type throws InvalidCastException here, and a null token passes
			// the cast but fails at the first field read below.
			EffectPluginConfigToken token = (EffectPluginConfigToken)effectTokenCopy;
			// Any axis_select other than 0 or 1, such as 2, 5 or -1, checks the third button,
			// which matches InitTokenFromDialog writing 2 whenever neither of the first two
			// buttons is checked.
			if(token.axis_select == 0)
			{
				axis1_change.Checked = true;
			}
			else if(token.axis_select == 1)
			{
				axis2_change.Checked = true;
			}
			else
			{
				axis3_change.Checked = true;
			}
			// token.obj is the tab index stored by InitTokenFromDialog, so the order of the tabs
			// decides which shape each number means.
			obj.SelectedIndex = token.obj;
			// Each Value assignment throws ArgumentOutOfRangeException if the number lies outside
			// that control's Minimum to Maximum range, and the controls after it keep their old
			// values. A NaN or infinite float throws OverflowException in the decimal cast. A
			// float with up to seven significant digits, such as 0.1f, converts back to exactly
			// 0.1, so values typed in the dialog survive the round trip.
			rotate_angle_1.Value = (decimal)token.rotate_angle_1;

			// As with axis_select, the value 2 or any value outside 0 and 1 falls through to the Z
			// button.
			if(token.axis_1 == 0)
			{
				axis_1_x.Checked = true;
			}
			else if(token.axis_1 == 1)
			{
				axis_1_y.Checked = true;
			}
			else
			{
				axis_1_z.Checked = true;
			}

			rotate_angle_2.Value = (decimal)token.rotate_angle_2;

			if(token.axis_2 == 0)
			{
				axis_2_x.Checked = true;
			}
			else if(token.axis_2 == 1)
			{
				axis_2_y.Checked = true;
			}
			else
			{
				axis_2_z.Checked = true;
			}

			rotate_angle_3.Value = (decimal)token.rotate_angle_3;

			if(token.axis_3 == 0)
			{
				axis_3_x.Checked = true;
			}
			else if(token.axis_3 == 1)
			{
				axis_3_y.Checked = true;
			}
			else
			{
				axis_3_z.Checked = true;
			}

			// token.aa came from an int cast that truncates, so a level typed as 2.7 comes back as
			// 2.
			aa_level.Value = (decimal)token.aa;
			aa_on.Checked = token.aa_on;

			lighting_on.Checked = token.lighting;
			light_x.Value = (decimal)token.light_x;
			light_y.Value = (decimal)token.light_y;
			light_z.Value = (decimal)token.light_z;
			// The colour parts were stored as int, so only whole numbers return to these controls.
			light_r.Value = (decimal)token.light_r;
			light_g.Value = (decimal)token.light_g;
			light_b.Value = (decimal)token.light_b;

			alpha_on.Checked = token.alpha_on;
			alpha_base.Value = (decimal)token.alpha_base;

			light_strong.Value = (decimal)token.light_strong;
			diffused_reflection.Value = (decimal)token.diffused_reflection;
			ambient.Value = (decimal)token.ambient;

			
			hilight_on.Checked = token.hilight_on ;
			// This reverses the tab test in InitTokenFromDialog: true selects tab 0 and false
			// selects tab 1.
			hilight_model.SelectedIndex = token.phong ? 0 : 1 ;
			// The token keeps a single flag for the isotropy and anisotropy pair, and only the
			// isotropy button is written from it.
			lustertype_isotropy.Checked = token.lustertype_isotyopy ;
			specular_reflection.Value = (decimal)token.specular_reflection;
			isotropy.Value = (decimal)token.isotropy;
			anisotropy_x.Value = (decimal)token.anisotropy_x;
			anisotropy_y.Value = (decimal)token.anisotropy_y;
			// specular_coefficient was saved from phong_size through an int cast, so it returns as
			// a whole number.
			phong_size.Value = (decimal)token.specular_coefficient;
			refractive_index.Value = (decimal)token.refractive_index;


			camera_angle.Value = (decimal)token.camera_angle;
			obj_move_x.Value = (decimal)token.obj_move_x;
			// Negating again restores the sign shown to the user, so a stored -10 appears as 10.
			obj_move_y.Value = -(decimal)token.obj_move_y;

			sphere_obj_scale.Value = (decimal)token.sphere_obj_scale;
			sphere_w_radius.Value = (decimal)token.sphere_w_radius;
			sphere_d_radius.Value = (decimal)token.sphere_d_radius;
			sphere_h_radius.Value = (decimal)token.sphere_h_radius;
			// A stored -1 clears the selection and round-trips the empty state, while an index
			// below -1 or at or beyond the item count throws ArgumentOutOfRangeException.
			sphere_map.SelectedIndex = token.sphere_map;
			sphere_tex_scale.Value = (decimal)token.sphere_tex_scale;
			// Every rotation button is assigned true or false explicitly, and the tx_0 button
			// takes any value outside 1 to 3. For a stored 2, tx_90, tx_270 and tx_0 get false and
			// tx_180 gets true. For a stored 7 or -1, only tx_0 gets true.
			sphere_tx_90.Checked =   token.sphere_texture_rotate == 1 ? true : false;
			sphere_tx_180.Checked =   token.sphere_texture_rotate == 2 ? true : false;
			sphere_tx_270.Checked =   token.sphere_texture_rotate == 3 ? true : false;
			sphere_tx_0.Checked   =   token.sphere_texture_rotate < 1  || token.sphere_texture_rotate > 3  ? true : false;

			// The cylinder settings follow the same rules as the sphere: range-checked values, a
			// list index of -1 for no selection, and rotation values outside 1 to 3 falling back
			// to the tx_0 button.
			cylinder_obj_scale.Value = (decimal)token.cylinder_obj_scale;
			cylinder_w_radius.Value = (decimal)token.cylinder_w_radius;
			cylinder_d_radius.Value = (decimal)token.cylinder_d_radius;
			cylinder_height.Value = (decimal)token.cylinder_height;
			cylinder_map.SelectedIndex = token.cylinder_map;
			cylinder_tex_scale.Value = (decimal)token.cylinder_tex_scale;
			cylinder_tx_90.Checked =   token.cylinder_texture_rotate == 1 ? true : false;
			cylinder_tx_180.Checked =   token.cylinder_texture_rotate == 2 ? true : false;
			cylinder_tx_270.Checked =   token.cylinder_texture_rotate == 3 ? true : false;
			cylinder_tx_0.Checked   =   token.cylinder_texture_rotate < 1  || token.cylinder_texture_rotate > 3  ? true : false;
			cylinder_edge_round.Value = (decimal)token.cylinder_edge_round;
			// The token holds one flag for each end, and true means the ball style; only the ball
			// button is written from it.
			cylinder_top_style_ball.Checked = token.cylinder_top_sphere;
			cylinder_top_scale.Value = (decimal)token.cylinder_top_scale;
			cylinder_bottom_style_ball.Checked = token.cylinder_bottom_sphere;
			cylinder_bottom_scale.Value = (decimal)token.cylinder_bottom_scale;
			// Each face flag maps one to one onto its checkbox, with no check that at least one
			// face stays on.
			cylinder_face_top.Checked = token.cylinder_face_top;
			cylinder_face_body.Checked = token.cylinder_face_body;
			cylinder_face_bottom.Checked = token.cylinder_face_bottom;

			// The box settings use the same scale, map and rotation encodings as the sphere and
			// cylinder.
			box_obj_scale.Value = (decimal)token.box_obj_scale;
			box_w.Value = (decimal)token.box_w;
			box_d.Value = (decimal)token.box_d;
			box_h.Value = (decimal)token.box_h;
			box_map.SelectedIndex = token.box_map;
			box_tex_scale.Value = (decimal)token.box_tex_scale;
			box_tx_90.Checked =   token.box_texture_rotate == 1 ? true : false;
			box_tx_180.Checked =   token.box_texture_rotate == 2 ? true : false;
			box_tx_270.Checked =   token.box_texture_rotate == 3 ? true : false;
			box_tx_0.Checked   =   token.box_texture_rotate < 1  || token.box_texture_rotate > 3  ? true : false;
			// The six face flags below are copied straight into their checkboxes, in the same
			// order InitTokenFromDialog reads them.
			box_edge_round.Value = (decimal)token.box_edge_round;
			box_face_front.Checked = token.box_face_front;
			box_face_rear.Checked = token.box_face_rear;
			box_face_top.Checked = token.box_face_top;
			box_face_bottom.Checked = token.box_face_bottom;
			box_face_left.Checked = token.box_face_left;
			box_face_right.Checked = token.box_face_right;
		}
		/// <summary>
		/// DialogResult is set before Close so that whoever shows the dialog sees OK as the result.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		/// <summary>
		/// No DialogResult is set here, so closing through this button does not report OK.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Fits the dialog onto the screens. The size is shrunk to the smallest working area among
		/// all screens, and the position is pulled back so its far edge stays within the largest
		/// working-area origin plus that smallest size, and its corner no further out than the
		/// smallest working-area origin. Example: screens of 1920x1040 at (0,0) and 1280x984 at
		/// (1920,0) give a far limit from origin (1920,0) and a near limit of (0,0), so a
		/// 1400x1100 dialog at (100,50) becomes 1280x984 at (100,0).
		/// </summary>
		private void displaySize()
		{ 
			// The current position and size are captured first; the code below only ever shrinks
			// the size and pulls the position back.
			var left = Location.X;
			var top = Location.Y;

			var width = Width;
			var height = Height;

			// maxLeft and maxTop start at 0 and only grow, so they never drop below 0. A single
			// screen whose working area starts at (-1920,0) still leaves maxLeft at 0.
			var maxLeft = 0;
			var maxTop = 0;
			var minLeft = 0;
			var minTop = 0;
			var maxWidth = 0;
			var maxHeight = 0;

			// The first screen seeds the minimum trackers so their starting zeros do not win the
			// Math.Min comparisons.
			var first = true;

			foreach (var screen in Screen.AllScreens)
			{
				var w = screen.WorkingArea.Width;
				var h = screen.WorkingArea.Height;

				// width and height end as the smaller of the dialog's own size and every working
				// area's size.
				width = Math.Min(width, w);
				height = Math.Min(height, h);

				if (first)
				{
					maxWidth = w;
					maxHeight = h;
					minLeft = screen.WorkingArea.X;
					minTop = screen.WorkingArea.Y;
					first = false;
				}
				else
				{
					// Despite its name, maxWidth keeps the smallest working-area width, which is
					// the size used as the far limit.
					maxWidth = Math.Min(maxWidth, w);
					maxHeight = Math.Min(maxHeight, h);
					minLeft = Math.Min(minLeft, screen.WorkingArea.X);
					minTop = Math.Min(minTop, screen.WorkingArea.Y);
				}

				// maxLeft and maxTop keep the largest working-area origin, which is where the far
				// limit starts.
				maxLeft = Math.Max(maxLeft, screen.WorkingArea.X);
				maxTop = Math.Max(maxTop, screen.WorkingArea.Y);
			}

			// MinimumSize wins over the screens: with a minimum height of 1000 and a 984-high
			// working area, the height stays 1000 and the window overflows that screen.
			var rwidth = Math.Max(width , MinimumSize.Width);
			var rheight = Math.Max(height , MinimumSize.Height);

			// The size is applied before the position is worked out, because the edge tests below
			// use the final rwidth and rheight.
			Size = new Size(rwidth, rheight);

			// For a single 1920x1040 screen at (0,0) and an 800x600 dialog at (1500,700), 1500 +
			// 800 = 2300 exceeds 1920, so left becomes 1920 - 800 = 1120.
			if (left + rwidth > maxLeft + maxWidth)
			{
				left = maxLeft + maxWidth - rwidth;
			}
			// In the same example, 700 + 600 = 1300 exceeds 1040, so top becomes 1040 - 600 = 440,
			// and the dialog ends at (1120,440).
			if (top + rheight > maxTop + maxHeight)
			{
				top = maxTop + maxHeight - rheight ;
			}

			// Applied last, this Math.Max keeps the top-left corner no further out than the
			// smallest screen origin even when the shift above pushed it out. In that case the far
			// edge may overflow instead. With the numbers above, left stays 100.
			Location = new Point(Math.Max(minLeft, left), Math.Max(minTop, top));
		}
	}
}
