namespace Shape3D
{
    using PaintDotNet.Effects;
    using System.Windows.Forms;
    using Shape3D.Properties;

    /// <summary>
    /// Dialog for the default effect configuration UI.
    /// </summary>
    public partial class EffectPluginConfigDialog
        : PaintDotNet.Effects.EffectConfigDialog
    {
        void cylinder_size_reset_gr()
        {
            cylinder_obj_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_Scaling, cylinder_obj_scale.Minimum, cylinder_obj_scale.Maximum, 1f);
            cylinder_w_radius.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_HorizontalRadius, cylinder_w_radius.Minimum, cylinder_w_radius.Maximum, 1f);
            cylinder_d_radius.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_DepthRadius, cylinder_d_radius.Minimum, cylinder_d_radius.Maximum, 1f);
            cylinder_height.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_Height, cylinder_height.Minimum, cylinder_height.Maximum, 1f);
        }
        void box_size_reset_gr()
        {
            box_obj_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_Scaling, box_obj_scale.Minimum, box_obj_scale.Maximum, 1f);
            box_w.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_Width, box_w.Minimum, box_w.Maximum, 1f);
            box_d.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_Depth, box_d.Minimum, box_d.Maximum, 1f);
            box_h.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_Height, box_h.Minimum, box_h.Maximum, 1f);
        }
        void rotation_reset_gr()
        {
            ClampRadio3(Shape3D_DefaultData.Default.AxisSelect, axis1_change, axis2_change, axis3_change, 0);
            ClampRadio3(Shape3D_DefaultData.Default.Axis1_Type, axis_1_x, axis_1_y, axis_1_z, 0);
            ClampRadio3(Shape3D_DefaultData.Default.Axis2_Type, axis_2_x, axis_2_y, axis_2_z, 1);
            ClampRadio3(Shape3D_DefaultData.Default.Axis3_Type, axis_3_x, axis_3_y, axis_3_z, 2);
            rotate_angle_1.Value = Clamp((decimal)Shape3D_DefaultData.Default.Axis1_Angle, rotate_angle_1.Minimum, rotate_angle_1.Maximum, 0f);
            rotate_angle_2.Value = Clamp((decimal)Shape3D_DefaultData.Default.Axis2_Angle, rotate_angle_2.Minimum, rotate_angle_2.Maximum, 0f);
            rotate_angle_3.Value = Clamp((decimal)Shape3D_DefaultData.Default.Axis3_Angle, rotate_angle_3.Minimum, rotate_angle_3.Maximum, 0f);
        }
        void position_reset_gr()
        {
            obj_move_x.Value = Clamp((decimal)Shape3D_DefaultData.Default.MovePosition_X, obj_move_x.Minimum, obj_move_x.Maximum, 0f);
            obj_move_y.Value = Clamp((decimal)-Shape3D_DefaultData.Default.MovePosition_Y, obj_move_y.Minimum, obj_move_y.Maximum, 0f);
        }
        void light_v_reaset_gr()
        {
            light_x.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Direction_X, light_x.Minimum, light_x.Maximum, -0.75f);
            light_y.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Direction_Y, light_y.Minimum, light_y.Maximum, 1f);
            light_z.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Direction_Z, light_z.Minimum, light_z.Maximum, 0.5f);
        }
        void light_c_reset_gr()
        {
            light_r.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Color_R, light_r.Minimum, light_r.Maximum, 255);
            light_g.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Color_G, light_g.Minimum, light_g.Maximum, 255);
            light_b.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_Color_B, light_b.Minimum, light_b.Maximum, 255);
        }
        void hilight_reaet_gr()
        {
            hilight_on.Checked = Shape3D_DefaultData.Default.SpecularHilight_Switch;
            specular_reflection.Value = Clamp((decimal)Shape3D_DefaultData.Default.SpecularHilight_SpecularReflectionRate, specular_reflection.Minimum, specular_reflection.Maximum, 0.3f);
            hilight_model.SelectedIndex = Clamp(Shape3D_DefaultData.Default.SpecularHilight_HilightModel, 0, hilight_model.TabCount - 1, 0);
            phong_size.Value = Clamp((decimal)Shape3D_DefaultData.Default.Phong_PhongSize, phong_size.Minimum, phong_size.Maximum, 50);
            refractive_index.Value = Clamp((decimal)Shape3D_DefaultData.Default.CookTorrance_RefractiveRate, refractive_index.Minimum, refractive_index.Maximum, 1.4f);
            lustertype_isotropy.Checked = ClampBool(Shape3D_DefaultData.Default.LusterType, 0, 0, 1, 1);
            isotropy.Value = Clamp((decimal)Shape3D_DefaultData.Default.Isotropy, isotropy.Minimum, isotropy.Maximum, 0.2f);
            anisotropy_x.Value = Clamp((decimal)Shape3D_DefaultData.Default.AnisotropyX, anisotropy_x.Minimum, anisotropy_x.Maximum, 0.3f);
            anisotropy_y.Value = Clamp((decimal)Shape3D_DefaultData.Default.AnisotropyY, anisotropy_y.Minimum, anisotropy_y.Maximum, 0.15f);
        }
        void ClampRadio3(int val, RadioButton r0, RadioButton r1, RadioButton r2, int def)
        {
            if (val == 0) r0.Checked = true;
            else if (val == 1) r1.Checked = true;
            else if (val == 2) r2.Checked = true;
            else if (def == 0) r0.Checked = true;
            else if (def == 1) r1.Checked = true;
            else r2.Checked = true;
        }
        void ClampRadio4(int val, RadioButton r0, RadioButton r1, RadioButton r2, RadioButton r3, int def)
        {
            if (val == 0) r0.Checked = true;
            else if (val == 1) r1.Checked = true;
            else if (val == 2) r2.Checked = true;
            else if (val == 3) r3.Checked = true;
            else if (def == 0) r0.Checked = true;
            else if (def == 1) r1.Checked = true;
            else if (def == 2) r2.Checked = true;
            else r3.Checked = true;
        }
        bool ClampBool(int val, int truevalue, int min, int max, int def)
        {
            if (val >= min && val <= max) return (val == truevalue);
            else return (def == truevalue);
        }
        int Clamp(int val, int min, int max, int def)
        {
            if (val < min || val > max) return def;
            else return val;
        }
        decimal Clamp(decimal val, decimal min, decimal max, int def)
        {
            if (val < min || val > max) return (decimal)def;
            else return val;
        }
        decimal Clamp(decimal val, decimal min, decimal max, float def)
        {
            if (val < min || val > max) return (decimal)def;
            else return val;
        }

        private void sphere_size_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            sphere_size_reset_gr();
            non_update = false;
            Render();
        }

        private void cylinder_size_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            cylinder_size_reset_gr();
            non_update = false;
            Render();
        }

        private void box_size_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            box_size_reset_gr();
            non_update = false;
            Render();
        }

        private void rotation_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            rotation_reset_gr();
            non_update = false;
            Render();
        }

        private void position_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            position_reset_gr();
            non_update = false;
            Render();
        }

        private void light_v_reaset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            light_v_reaset_gr();
            non_update = false;
            Render();
        }

        private void light_c_reset_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            light_c_reset_gr();
            non_update = false;
            Render();
        }

        private void hilight_reaet_Click(object sender, System.EventArgs e)
        {
            non_update = true;
            hilight_reaet_gr();
            non_update = false;
            Render();
        }

        private void default_save_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(this, default_set_mes, "Shape3D Setting", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                Shape3D_DefaultData.Default.Reset();
                Shape3D_DefaultData.Default.Data_Version = 1;
                Shape3D_DefaultData.Default.Shape3DDefaultDataRead = true;
                Shape3D_DefaultData.Default.AxisSelect = axis1_change.Checked ? 0 : (axis2_change.Checked ? 1 : 2);
                Shape3D_DefaultData.Default.ObjectType = obj.SelectedIndex;
                Shape3D_DefaultData.Default.Axis1_Angle = (float)rotate_angle_1.Value;
                Shape3D_DefaultData.Default.Axis1_Type = axis_1_x.Checked ? 0 : (axis_1_y.Checked ? 1 : 2);
                Shape3D_DefaultData.Default.Axis2_Angle = (float)rotate_angle_2.Value;
                Shape3D_DefaultData.Default.Axis2_Type = axis_2_x.Checked ? 0 : (axis_2_y.Checked ? 1 : 2);
                Shape3D_DefaultData.Default.Axis3_Angle = (float)rotate_angle_3.Value;
                Shape3D_DefaultData.Default.Axis3_Type = axis_3_x.Checked ? 0 : (axis_3_y.Checked ? 1 : 2);
                Shape3D_DefaultData.Default.AntiAlias_Leval = (int)aa_level.Value;
                Shape3D_DefaultData.Default.AntiAlias_Switch = aa_on.Checked;
                Shape3D_DefaultData.Default.Lighting_Switch = lighting_on.Checked;
                Shape3D_DefaultData.Default.Lighting_Direction_X = (float)light_x.Value;
                Shape3D_DefaultData.Default.Lighting_Direction_Y = (float)light_y.Value;
                Shape3D_DefaultData.Default.Lighting_Direction_Z = (float)light_z.Value;
                Shape3D_DefaultData.Default.Lighting_Color_R = (int)light_r.Value;
                Shape3D_DefaultData.Default.Lighting_Color_G = (int)light_g.Value;
                Shape3D_DefaultData.Default.Lighting_Color_B = (int)light_b.Value;
                Shape3D_DefaultData.Default.Transparency_Switch = alpha_on.Checked;
                Shape3D_DefaultData.Default.Transparency_AlphaChannel = (int)alpha_base.Value;
                Shape3D_DefaultData.Default.Lighting_StrengthOfLight = (float)light_strong.Value;
                Shape3D_DefaultData.Default.Lambert_DiffuseReflectionRate = (float)diffused_reflection.Value;
                Shape3D_DefaultData.Default.Lambert_AmbientLighting = (float)ambient.Value;
                Shape3D_DefaultData.Default.SpecularHilight_Switch = hilight_on.Checked;
                Shape3D_DefaultData.Default.SpecularHilight_SpecularReflectionRate = (float)specular_reflection.Value;         
                Shape3D_DefaultData.Default.SpecularHilight_HilightModel = hilight_model.SelectedIndex;
                Shape3D_DefaultData.Default.LusterType = lustertype_isotropy.Checked ? 0 : 1;
                Shape3D_DefaultData.Default.CookTorrance_RefractiveRate = (float)refractive_index.Value;
                Shape3D_DefaultData.Default.Phong_PhongSize = (int)phong_size.Value;
                Shape3D_DefaultData.Default.Isotropy = (float)isotropy.Value;
                Shape3D_DefaultData.Default.AnisotropyX = (float)anisotropy_x.Value;
                Shape3D_DefaultData.Default.AnisotropyY = (float)anisotropy_y.Value;
                Shape3D_DefaultData.Default.CameraAngle = (float)camera_angle.Value;
                Shape3D_DefaultData.Default.MovePosition_X = (float)obj_move_x.Value; 
                Shape3D_DefaultData.Default.MovePosition_Y = -(float)obj_move_y.Value;

                Shape3D_DefaultData.Default.Sphere_Scaling = (float)sphere_obj_scale.Value;
                Shape3D_DefaultData.Default.Sphere_HorizontalRadius = (float)sphere_w_radius.Value;
                Shape3D_DefaultData.Default.Sphere_DepthRadius = (float)sphere_d_radius.Value;
                Shape3D_DefaultData.Default.Sphere_VerticalRadius = (float)sphere_h_radius.Value;
                Shape3D_DefaultData.Default.Sphere_TextureMap = (int)sphere_map.SelectedIndex;
                Shape3D_DefaultData.Default.Sphere_TextureScale = (float)sphere_tex_scale.Value;
                Shape3D_DefaultData.Default.Sphere_TextureRotate = sphere_tx_0.Checked ? 0 : (sphere_tx_90.Checked ? 1 : (sphere_tx_180.Checked ? 2 : 3));

                Shape3D_DefaultData.Default.Cylinder_Scaling = (float)cylinder_obj_scale.Value;
                Shape3D_DefaultData.Default.Cylinder_HorizontalRadius = (float)cylinder_w_radius.Value;
                Shape3D_DefaultData.Default.Cylinder_DepthRadius = (float)cylinder_d_radius.Value;
                Shape3D_DefaultData.Default.Cylinder_Height = (float)cylinder_height.Value;
                Shape3D_DefaultData.Default.Cylinder_TextureMap = (int)cylinder_map.SelectedIndex;
                Shape3D_DefaultData.Default.Cylinder_TextureScale = (float)cylinder_tex_scale.Value;
                Shape3D_DefaultData.Default.Cylinder_TextureRotate = cylinder_tx_0.Checked ? 0 : (cylinder_tx_90.Checked ? 1 : (cylinder_tx_180.Checked ? 2 : 3));
                Shape3D_DefaultData.Default.Cylinder_RoundedEdges = (float)cylinder_edge_round.Value;
                Shape3D_DefaultData.Default.CylinderEnd_TopStyle = cylinder_top_style_ball.Checked ? 1 : 0;
                Shape3D_DefaultData.Default.CylinderEnd_TopHeightOfBall = (float)cylinder_top_scale.Value;
                Shape3D_DefaultData.Default.CylinderEnd_BottomStyle = cylinder_bottom_style_ball.Checked ? 1 : 0;
                Shape3D_DefaultData.Default.CylinderEnd_BottomHeightOfBall = (float)cylinder_bottom_scale.Value;
                Shape3D_DefaultData.Default.CylinderFace_Top = cylinder_face_top.Checked ;
                Shape3D_DefaultData.Default.CylinderFace_Body = cylinder_face_body.Checked ;
                Shape3D_DefaultData.Default.CylinderFace_Bottom = cylinder_face_bottom.Checked;

                Shape3D_DefaultData.Default.Box_Scaling = (float)box_obj_scale.Value;
                Shape3D_DefaultData.Default.Box_Width = (float)box_w.Value;
                Shape3D_DefaultData.Default.Box_Depth = (float)box_d.Value;
                Shape3D_DefaultData.Default.Box_Height = (float)box_h.Value;
                Shape3D_DefaultData.Default.Box_TextureMap = (int)box_map.SelectedIndex;
                Shape3D_DefaultData.Default.Box_TextureScale = (float)box_tex_scale.Value;
                Shape3D_DefaultData.Default.Box_TextureRotate = box_tx_0.Checked ? 0 : (box_tx_90.Checked ? 1 : (box_tx_180.Checked ? 2 : 3));
                Shape3D_DefaultData.Default.Box_RoundedEdges = (float)box_edge_round.Value;
                Shape3D_DefaultData.Default.BoxFace_Front = box_face_front.Checked;
                Shape3D_DefaultData.Default.BoxFace_Rear = box_face_rear.Checked;
                Shape3D_DefaultData.Default.BoxFace_Top = box_face_top.Checked;
                Shape3D_DefaultData.Default.BoxFace_Bottom = box_face_bottom.Checked;
                Shape3D_DefaultData.Default.BoxFace_Left = box_face_left.Checked;
                Shape3D_DefaultData.Default.BoxFace_Right = box_face_right.Checked;

                Shape3D_DefaultData.Default.Save();
            }
            default_delete.Enabled = Shape3D_DefaultData.Default.Shape3DDefaultDataRead;
        }

        private void default_reset_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(this, default_delete_mes, "Shape3D Setting", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                Shape3D_DefaultData.Default.Reset();
            }
            default_delete.Enabled = Shape3D_DefaultData.Default.Shape3DDefaultDataRead;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
