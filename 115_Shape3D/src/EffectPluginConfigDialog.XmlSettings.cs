/*
 * Moves settings between the dialog's controls and a Shap3DSettingData object whose fields are all
 * strings, and restores the controls to stored defaults. setXMLData reads each string through the
 * XML2Bool, XML2Int, XML2Decimal and XMLAngle2Decimal helpers, which skip null, unparseable or
 * out-of-range text so the control keeps its current state. For data whose version is below 2 it
 * also converts older layouts (a shared cylinder end type, combined texture-map indices and
 * mirrored angles) into the current controls. getXMLData does the reverse and always writes
 * version "2" with invariant-culture numbers. setXMLData and reset_button_Click both set the
 * shared non_update flag while changing many controls, then clear it and call Render once.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Shape3D.Properties;

namespace Shape3D
{
    partial class EffectPluginConfigDialog
        : EffectConfigDialog
    {
        /// <summary>
        /// Applies a loaded settings object to every control. The nested sections
        /// (ObjectData.Sphere, Cylinder.CylinderEnd, Lighting.SpecularHilight.CookTorrance.Luster
        /// and so on) are dereferenced without null checks, so they must all exist even when their
        /// fields are null. A field that is missing or unrecognised leaves its control as it was,
        /// not reset to a default.
        /// </summary>
        private void setXMLData(Shap3DSettingData data)
        {
            // Raised before any control changes and cleared in the finally block, so it is reset
            // and Render still runs even if an assignment below throws.
            non_update = true;
            try
            {
                // Stays 0 when Version is absent; a present but unparseable or negative Version
                // gives -1 from XML2Int. Either value is below 2, so both take the legacy branches
                // below.
                int version = 0;
                if (data.Version != null) version = XML2Int(data.Version);
                // Maps the type name to the obj index: Sphere 0, Cylinder 1, Box 2. The comparison
                // is case-sensitive, and any other string leaves the current selection unchanged,
                // matching the names getXMLData writes.
                if (data.ObjectType != null)
                {
                    if (data.ObjectType.Equals("Sphere"))
                        this.obj.SelectedIndex = 0;
                    else if (data.ObjectType.Equals("Cylinder"))
                        this.obj.SelectedIndex = 1;
                    else if (data.ObjectType.Equals("Box"))
                        this.obj.SelectedIndex = 2;
                }
                // Sphere 球
                XML2Decimal(sphere_obj_scale, data.ObjectData.Sphere.Scaling);
                // Each radius goes through XML2Decimal, so a value outside the spinner's
                // Minimum..Maximum is dropped rather than clamped.
                XML2Decimal(sphere_w_radius, data.ObjectData.Sphere.HorizontalRadius);
                XML2Decimal(sphere_d_radius, data.ObjectData.Sphere.DepthRadius);
                XML2Decimal(sphere_h_radius, data.ObjectData.Sphere.VerticalRadius);
                // sphere_map is a list, so the stored text is an item index; an index at or past
                // the item count is ignored.
                XML2Int(sphere_map, data.ObjectData.Sphere.TextureMap);
                XML2Decimal(sphere_tex_scale, data.ObjectData.Sphere.TextureScale);
                // Only one of the four rotation radios is checked for a known value; checking one
                // radio clears the others in its group in WinForms. Unknown text such as "45"
                // leaves the previous choice.
                if (data.ObjectData.Sphere.TextureRotate != null)
                {
                    if (data.ObjectData.Sphere.TextureRotate.Equals("270"))
                        sphere_tx_270.Checked = true;
                    else if (data.ObjectData.Sphere.TextureRotate.Equals("180"))
                        sphere_tx_180.Checked = true;
                    else if (data.ObjectData.Sphere.TextureRotate.Equals("90"))
                        sphere_tx_90.Checked = true;
                    else if (data.ObjectData.Sphere.TextureRotate.Equals("0"))
                        sphere_tx_0.Checked = true;
                }
                // Cylinder 円柱
                XML2Decimal(cylinder_obj_scale, data.ObjectData.Cylinder.Scaling);
                XML2Decimal(cylinder_w_radius, data.ObjectData.Cylinder.HorizontalRadius);
                XML2Decimal(cylinder_d_radius, data.ObjectData.Cylinder.DepthRadius);
                XML2Decimal(cylinder_height, data.ObjectData.Cylinder.Height);
                XML2Decimal(cylinder_edge_round, data.ObjectData.Cylinder.RoundedEdges);
                XML2Decimal(cylinder_tex_scale, data.ObjectData.Cylinder.TextureScale);
                if (data.ObjectData.Cylinder.TextureRotate != null)
                {
                    if (data.ObjectData.Cylinder.TextureRotate.Equals("270"))
                        cylinder_tx_270.Checked = true;
                    else if (data.ObjectData.Cylinder.TextureRotate.Equals("180"))
                        cylinder_tx_180.Checked = true;
                    else if (data.ObjectData.Cylinder.TextureRotate.Equals("90"))
                        cylinder_tx_90.Checked = true;
                    else if (data.ObjectData.Cylinder.TextureRotate.Equals("0"))
                        cylinder_tx_0.Checked = true;
                }
                // Version 2 data stores the top and bottom end styles separately.
                if (version >= 2)
                {
                    if (data.ObjectData.Cylinder.CylinderEnd.TopStyle != null)
                    {
                        if (data.ObjectData.Cylinder.CylinderEnd.TopStyle.Equals("Flat"))
                            this.cylinder_top_style_flat.Checked = true;
                        else if (data.ObjectData.Cylinder.CylinderEnd.TopStyle.Equals("Ball"))
                            this.cylinder_top_style_ball.Checked = true;
                    }
                    if (data.ObjectData.Cylinder.CylinderEnd.BottomStyle != null)
                    {
                        if (data.ObjectData.Cylinder.CylinderEnd.BottomStyle.Equals("Flat"))
                            this.cylinder_bottom_style_flat.Checked = true;
                        else if (data.ObjectData.Cylinder.CylinderEnd.BottomStyle.Equals("Ball"))
                            this.cylinder_bottom_style_ball.Checked = true;
                    }
                }
                else
                {
                    // Older data has a single end Type, which is copied to both the top and bottom
                    // radios. For example, Type "Ball" checks both ball radios.
                    if (data.ObjectData.Cylinder.CylinderEnd.Type != null)
                    {
                        if (data.ObjectData.Cylinder.CylinderEnd.Type.Equals("Flat"))
                        {
                            cylinder_top_style_flat.Checked = true;
                            cylinder_bottom_style_flat.Checked = true;
                        }
                        else if (data.ObjectData.Cylinder.CylinderEnd.Type.Equals("Ball"))
                        {
                            cylinder_top_style_ball.Checked = true;
                            cylinder_bottom_style_ball.Checked = true;
                        }
                    }
                }
                // This check does not depend on the version. A single HeightOfBall, when present,
                // is applied to both ends; otherwise the separate top and bottom heights that
                // getXMLData writes are used.
                if (data.ObjectData.Cylinder.CylinderEnd.HeightOfBall != null)
                {
                    XML2Decimal(cylinder_top_scale, data.ObjectData.Cylinder.CylinderEnd.HeightOfBall);
                    XML2Decimal(cylinder_bottom_scale, data.ObjectData.Cylinder.CylinderEnd.HeightOfBall);
                }
                else
                {
                    XML2Decimal(cylinder_top_scale, data.ObjectData.Cylinder.CylinderEnd.TopHeightOfBall);
                    XML2Decimal(cylinder_bottom_scale, data.ObjectData.Cylinder.CylinderEnd.BottomHeightOfBall);
                }
                // Version 2 stores the texture map index and the three face switches as separate
                // fields.
                if (version >= 2)
                {
                    XML2Int(cylinder_map, data.ObjectData.Cylinder.TextureMap);
                    XML2Bool(cylinder_face_top, data.ObjectData.Cylinder.Face.Top);
                    XML2Bool(cylinder_face_body, data.ObjectData.Cylinder.Face.Body);
                    XML2Bool(cylinder_face_bottom, data.ObjectData.Cylinder.Face.Bottom);
                }
                else
                {
                    // Older data packs the face choice into the texture map index. -1 from XML2Int
                    // (missing or invalid) is caught by the range check on the next line.
                    int m = XML2Int(data.ObjectData.Cylinder.TextureMap);
                    // Accepts old indices up to three past the current item count, because the
                    // remapping below can reduce an index by up to 3.
                    if (m < 0 || m >= (cylinder_map.Items.Count + 3)) m = 0;
                    switch (m)
                    {
                    // Old indices 0, 2 and 4 select texturing on the body only.
                    case 0:
                    case 2:
                    case 4:
                        {
                            cylinder_face_top.Checked = false;
                            cylinder_face_body.Checked = true;
                            cylinder_face_bottom.Checked = false;
                            break;
                        }
                    // Every other accepted index enables top, body and bottom faces.
                    default:
                        {
                            cylinder_face_top.Checked = true;
                            cylinder_face_body.Checked = true;
                            cylinder_face_bottom.Checked = true;
                        }
                        break;
                    }
                    // Folds the old indices so each even/odd pair collapses onto one current
                    // entry: 0 and 1 become 0, 2 and 3 become 1, 4 and 5 become 2, and anything
                    // above 5 drops by 3. Tracing 5: 5>4 gives 4, 4>2 gives 3, 3>0 gives 2.
                    if (m > 4) m -= 1;
                    if (m > 2) m -= 1;
                    if (m > 0) m -= 1;
                    // After folding, an index that still exceeds the list falls back to the first
                    // entry.
                    if (m < 0 || m >= cylinder_map.Items.Count) m = 0;
                    cylinder_map.SelectedIndex = m;
                }
                // Box 直方体
                XML2Decimal(box_obj_scale, data.ObjectData.Box.Scaling);
                XML2Decimal(box_w, data.ObjectData.Box.Width);
                XML2Decimal(box_d, data.ObjectData.Box.Depth);
                XML2Decimal(box_h, data.ObjectData.Box.Height);
                XML2Decimal(box_edge_round, data.ObjectData.Box.RoundedEdges);
                XML2Int(box_map, data.ObjectData.Box.TextureMap);
                XML2Decimal(box_tex_scale, data.ObjectData.Box.TextureScale);
                if (data.ObjectData.Box.TextureRotate != null)
                {
                    if (data.ObjectData.Box.TextureRotate.Equals("270"))
                        box_tx_270.Checked = true;
                    else if (data.ObjectData.Box.TextureRotate.Equals("180"))
                        box_tx_180.Checked = true;
                    else if (data.ObjectData.Box.TextureRotate.Equals("90"))
                        box_tx_90.Checked = true;
                    else if (data.ObjectData.Box.TextureRotate.Equals("0"))
                        box_tx_0.Checked = true;
                }
                // The six box face switches parse "True"/"False" case-insensitively; any other
                // text leaves the checkbox unchanged.
                XML2Bool(box_face_front, data.ObjectData.Box.Face.Front);
                XML2Bool(box_face_rear, data.ObjectData.Box.Face.Rear);
                XML2Bool(box_face_top, data.ObjectData.Box.Face.Top);
                XML2Bool(box_face_bottom, data.ObjectData.Box.Face.Bottom);
                XML2Bool(box_face_left, data.ObjectData.Box.Face.Left);
                XML2Bool(box_face_right, data.ObjectData.Box.Face.Right);
                // Rotation 軸の向き
                if (data.ObjectRotation.Axis1.Type != null)
                {
                    if (data.ObjectRotation.Axis1.Type.Equals("X"))
                        axis_1_x.Checked = true;
                    else if (data.ObjectRotation.Axis1.Type.Equals("Y"))
                        axis_1_y.Checked = true;
                    else if (data.ObjectRotation.Axis1.Type.Equals("Z"))
                        axis_1_z.Checked = true;
                }
                if (data.ObjectRotation.Axis2.Type != null)
                {
                    if (data.ObjectRotation.Axis2.Type.Equals("X"))
                        axis_2_x.Checked = true;
                    else if (data.ObjectRotation.Axis2.Type.Equals("Y"))
                        axis_2_y.Checked = true;
                    else if (data.ObjectRotation.Axis2.Type.Equals("Z"))
                        axis_2_z.Checked = true;
                }
                if (data.ObjectRotation.Axis3.Type != null)
                {
                    if (data.ObjectRotation.Axis3.Type.Equals("X"))
                        axis_3_x.Checked = true;
                    else if (data.ObjectRotation.Axis3.Type.Equals("Y"))
                        axis_3_y.Checked = true;
                    else if (data.ObjectRotation.Axis3.Type.Equals("Z"))
                        axis_3_z.Checked = true;
                }
                // The version is passed so angles from older data are mirrored against the spinner
                // maximum before the range check.
                XMLAngle2Decimal(rotate_angle_1, data.ObjectRotation.Axis1.Angle, version);
                XMLAngle2Decimal(rotate_angle_2, data.ObjectRotation.Axis2.Angle, version);
                XMLAngle2Decimal(rotate_angle_3, data.ObjectRotation.Axis3.Angle, version);
                // Projection 射影
                XML2Decimal(camera_angle, data.Projection.CameraAngle);
                // Anti-Alias アンチエイリアシング
                XML2Bool(aa_on, data.AntiAlias.Switch);
                // Leval is the field name on the settings class and is read as it stands.
                XML2Decimal(aa_level, data.AntiAlias.Leval);
                // Transparency 透明度
                XML2Bool(alpha_on, data.Transparency.Switch);
                XML2Decimal(alpha_base, data.Transparency.AlphaChannel);
                // Move Position 位置調整
                XML2Decimal(obj_move_x, data.MovePosition.X);
                XML2Decimal(obj_move_y, data.MovePosition.Y);
                // Lighting 陰影
                XML2Bool(lighting_on, data.Lighting.Switch);
                XML2Decimal(light_strong, data.Lighting.StrengthOfLight);
                XML2Decimal(light_x, data.Lighting.Direction.X);
                XML2Decimal(light_y, data.Lighting.Direction.Y);
                XML2Decimal(light_z, data.Lighting.Direction.Z);
                XML2Decimal(light_r, data.Lighting.Color.R);
                XML2Decimal(light_g, data.Lighting.Color.G);
                XML2Decimal(light_b, data.Lighting.Color.B);
                XML2Decimal(ambient, data.Lighting.Lambert.AmbientLighting);
                XML2Decimal(diffused_reflection, data.Lighting.Lambert.DiffuseReflectionRate);
                XML2Bool(hilight_on, data.Lighting.SpecularHilight.Switch);
                XML2Decimal(specular_reflection, data.Lighting.SpecularHilight.SpecularReflectionRate);
                // Only "Phong" (index 0) and "CookTorrance" (index 1) are recognised; other text
                // keeps the current model.
                if (data.Lighting.SpecularHilight.HilightModel != null)
                {
                    if (data.Lighting.SpecularHilight.HilightModel.Equals("Phong"))
                        hilight_model.SelectedIndex = 0;
                    else if (data.Lighting.SpecularHilight.HilightModel.Equals("CookTorrance"))
                        hilight_model.SelectedIndex = 1;
                }
                XML2Decimal(phong_size, data.Lighting.SpecularHilight.Phong.PhongSize);
                XML2Decimal(refractive_index, data.Lighting.SpecularHilight.CookTorrance.RefractiveRate);
                // Luster type selects between the isotropy and anisotropy radios; the numeric
                // values for both are loaded regardless of which is chosen.
                if (data.Lighting.SpecularHilight.CookTorrance.Luster.LusterType != null)
                {
                    if (data.Lighting.SpecularHilight.CookTorrance.Luster.LusterType.Equals("Isotropy"))
                        lustertype_isotropy.Checked = true;
                    else if (data.Lighting.SpecularHilight.CookTorrance.Luster.LusterType.Equals("Anisotropy"))
                        lustertype_anisotropy.Checked = true;
                }
                XML2Decimal(isotropy, data.Lighting.SpecularHilight.CookTorrance.Luster.Isotropy);
                XML2Decimal(anisotropy_x, data.Lighting.SpecularHilight.CookTorrance.Luster.AnisotropyX);
                XML2Decimal(anisotropy_y, data.Lighting.SpecularHilight.CookTorrance.Luster.AnisotropyY);
            }
            finally
            {
                // Cleared before Render so the redraw happens exactly once, after all controls
                // hold the loaded values.
                non_update = false;
                Render();
            }
        }

        /// <summary>
        /// Sets the checkbox only when the text parses as a Boolean; null or unparseable text is a
        /// no-op.
        /// </summary>
        private void XML2Bool(CheckBox ud, string s)
        {
            bool flg;
            if ((s == null) || !Boolean.TryParse(s, out flg)) return;
            ud.Checked = flg;
        }

        /// <summary>
        /// Same rule as the CheckBox overload, for a radio button.
        /// </summary>
        private void XML2Bool(RadioButton ud, string s)
        {
            bool flg;
            if ((s == null) || !Boolean.TryParse(s, out flg)) return;
            ud.Checked = flg;
        }

        /// <summary>
        /// Returns the parsed value only when it is non-negative, otherwise -1, so callers can
        /// treat any negative result as missing or invalid. For example "3" gives 3, while "-2",
        /// "abc" and null all give -1.
        /// </summary>
        private int XML2Int(string s)
        {
            int x;
            if ((s != null) && Int32.TryParse(s, out x) && (x >= 0)) return x;
            return -1;
        }

        /// <summary>
        /// Selects an item only when the index lies in 0..Items.Count-1; an empty list accepts no
        /// index at all.
        /// </summary>
        private void XML2Int(ListBox ud, string s)
        {
            int x;
            if ((s == null) || !Int32.TryParse(s, out x) || (x < 0) || (x >= ud.Items.Count)) return;
            ud.SelectedIndex = x;
        }

        /// <summary>
        /// Parses with NumberStyles.Float and the invariant culture, so "1.5" and "2E-1" are read
        /// the same on any system locale, matching the invariant text getXMLData writes.
        /// </summary>
        private void XML2Decimal(NumericUpDown ud, string s)
        {
            decimal x;
            if ((s == null) || !Decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return;
            // Out-of-range values are rejected rather than clamped, because assigning outside the
            // bounds would make NumericUpDown throw.
            if ((x < ud.Minimum) || (x > ud.Maximum)) return;
            ud.Value = x;
        }

        /// <summary>
        /// Like XML2Decimal, but for rotation angles that older data stores mirrored.
        /// </summary>
        private void XMLAngle2Decimal(NumericUpDown ud, string s, int ver)
        {
            decimal x;
            if ((s == null) || !Decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return;
            // For versions below 2 the angle is measured from the other end of the range. If the
            // spinner's Maximum is 360, a stored 90 becomes 270; the result is still range-checked
            // before it is assigned.
            if (ver < 2) x = ud.Maximum - x;
            if ((x < ud.Minimum) || (x > ud.Maximum)) return;
            ud.Value = x;
        }

        /// <summary>
        /// Builds a settings object from the current control state, the inverse of setXMLData.
        /// Fields are assigned into nested sections without creating them, so the Shap3DSettingData
        /// constructor must provide those sections.
        /// </summary>
        private Shap3DSettingData getXMLData()
        {
            Shap3DSettingData ret = new Shap3DSettingData();
            // Always written as 2, so data saved here is read back through the version 2 branches:
            // separate end styles, separate face flags and unmirrored angles.
            ret.Version = "2";

            // Any index other than 1 or 2, including -1 for no selection, is written as "Sphere".
            ret.ObjectType = (obj.SelectedIndex == 2) ? "Box" : ((obj.SelectedIndex == 1) ? "Cylinder" : "Sphere");
            // Sphere 球
            ret.ObjectData.Sphere.Scaling = sphere_obj_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Sphere.HorizontalRadius = sphere_w_radius.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Sphere.DepthRadius = sphere_d_radius.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Sphere.VerticalRadius = sphere_h_radius.Value.ToString(CultureInfo.InvariantCulture);
            // The selected index is written as is, so -1 is stored when nothing is selected;
            // setXMLData's list overload then ignores it on reload.
            ret.ObjectData.Sphere.TextureMap = sphere_map.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Sphere.TextureScale = sphere_tex_scale.Value.ToString(CultureInfo.InvariantCulture);
            // Checks run from 270 down, and "0" is written when none of the other radios is
            // checked.
            ret.ObjectData.Sphere.TextureRotate = sphere_tx_270.Checked ? "270" : (sphere_tx_180.Checked ? "180" : (sphere_tx_90.Checked ? "90" : "0"));
            // Cylinder 円柱
            ret.ObjectData.Cylinder.Scaling = cylinder_obj_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.HorizontalRadius = cylinder_w_radius.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.DepthRadius = cylinder_d_radius.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.Height = cylinder_height.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.RoundedEdges = cylinder_edge_round.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.TextureMap = cylinder_map.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.TextureScale = cylinder_tex_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.TextureRotate = cylinder_tx_270.Checked ? "270" : (cylinder_tx_180.Checked ? "180" : (cylinder_tx_90.Checked ? "90" : "0"));
            // Only the flat radio is tested; any other state is written as "Ball".
            ret.ObjectData.Cylinder.CylinderEnd.TopStyle = cylinder_top_style_flat.Checked ? "Flat" : "Ball";
            // Writes the separate top and bottom heights rather than the shared HeightOfBall that
            // setXMLData also accepts.
            ret.ObjectData.Cylinder.CylinderEnd.TopHeightOfBall = cylinder_top_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.CylinderEnd.BottomStyle = cylinder_bottom_style_flat.Checked ? "Flat" : "Ball";
            ret.ObjectData.Cylinder.CylinderEnd.BottomHeightOfBall = cylinder_bottom_scale.Value.ToString(CultureInfo.InvariantCulture);
            // bool.ToString gives "True" or "False", which Boolean.TryParse in XML2Bool accepts on
            // reload.
            ret.ObjectData.Cylinder.Face.Top = cylinder_face_top.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.Face.Body = cylinder_face_body.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Cylinder.Face.Bottom = cylinder_face_bottom.Checked.ToString(CultureInfo.InvariantCulture);
            // Box 直方体
            ret.ObjectData.Box.Scaling = box_obj_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Width = box_w.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Depth = box_d.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Height = box_h.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.RoundedEdges = box_edge_round.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.TextureMap = box_map.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.TextureScale = box_tex_scale.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.TextureRotate = box_tx_270.Checked ? "270" : (box_tx_180.Checked ? "180" : (box_tx_90.Checked ? "90" : "0"));
            ret.ObjectData.Box.Face.Front = box_face_front.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Face.Rear = box_face_rear.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Face.Top = box_face_top.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Face.Bottom = box_face_bottom.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Face.Left = box_face_left.Checked.ToString(CultureInfo.InvariantCulture);
            ret.ObjectData.Box.Face.Right = box_face_right.Checked.ToString(CultureInfo.InvariantCulture);
            // Rotation 軸の向き
            ret.ObjectRotation.Axis1.Type = axis_1_x.Checked ? "X" : (axis_1_y.Checked ? "Y" : "Z");
            ret.ObjectRotation.Axis2.Type = axis_2_x.Checked ? "X" : (axis_2_y.Checked ? "Y" : "Z");
            ret.ObjectRotation.Axis3.Type = axis_3_x.Checked ? "X" : (axis_3_y.Checked ? "Y" : "Z");
            // Angles are written unmirrored, matching version 2.
            ret.ObjectRotation.Axis1.Angle = rotate_angle_1.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectRotation.Axis2.Angle = rotate_angle_2.Value.ToString(CultureInfo.InvariantCulture);
            ret.ObjectRotation.Axis3.Angle = rotate_angle_3.Value.ToString(CultureInfo.InvariantCulture);
            // Projection 射影
            ret.Projection.CameraAngle = camera_angle.Value.ToString(CultureInfo.InvariantCulture);
            // Anti-Alias アンチエイリアシング
            ret.AntiAlias.Switch = aa_on.Checked.ToString(CultureInfo.InvariantCulture);
            ret.AntiAlias.Leval = aa_level.Value.ToString(CultureInfo.InvariantCulture);
            // Transparency 透明度
            ret.Transparency.Switch = alpha_on.Checked.ToString(CultureInfo.InvariantCulture);
            ret.Transparency.AlphaChannel = alpha_base.Value.ToString(CultureInfo.InvariantCulture);
            // Move Position 位置調整
            ret.MovePosition.X = obj_move_x.Value.ToString(CultureInfo.InvariantCulture);
            ret.MovePosition.Y = obj_move_y.Value.ToString(CultureInfo.InvariantCulture);
            // Lighting 陰影
            ret.Lighting.Switch = lighting_on.Checked.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.StrengthOfLight = light_strong.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Direction.X = light_x.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Direction.Y = light_y.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Direction.Z = light_z.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Color.R = light_r.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Color.G = light_g.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Color.B = light_b.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Lambert.AmbientLighting = ambient.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.Lambert.DiffuseReflectionRate = diffused_reflection.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.SpecularHilight.Switch = hilight_on.Checked.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.SpecularHilight.SpecularReflectionRate = specular_reflection.Value.ToString(CultureInfo.InvariantCulture);
            // Index 1 writes "CookTorrance"; any other index writes "Phong".
            ret.Lighting.SpecularHilight.HilightModel = (hilight_model.SelectedIndex == 1) ? "CookTorrance" : "Phong";
            ret.Lighting.SpecularHilight.Phong.PhongSize = phong_size.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.SpecularHilight.CookTorrance.RefractiveRate = refractive_index.Value.ToString(CultureInfo.InvariantCulture);
            // Anything other than a checked isotropy radio is written as "Anisotropy".
            ret.Lighting.SpecularHilight.CookTorrance.Luster.LusterType = lustertype_isotropy.Checked ? "Isotropy" : "Anisotropy";
            ret.Lighting.SpecularHilight.CookTorrance.Luster.Isotropy = isotropy.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.SpecularHilight.CookTorrance.Luster.AnisotropyX = anisotropy_x.Value.ToString(CultureInfo.InvariantCulture);
            ret.Lighting.SpecularHilight.CookTorrance.Luster.AnisotropyY = anisotropy_y.Value.ToString(CultureInfo.InvariantCulture);

            return ret;
        }

        /// <summary>
        /// Restores every control from Shape3D_DefaultData.Default. Each numeric default passes
        /// through Clamp along with the control's own bounds and a fallback literal, and the result
        /// is assigned to the control, so the stored defaults are kept separate from the controls'
        /// limits.
        /// </summary>
        private void reset_button_Click(object sender, EventArgs e)
        {
            // Set for the duration of the bulk reset and cleared only at the end, just before the
            // single Render call.
            non_update = true;
            // obj's upper bound comes from its tab count, so the type index is limited by the
            // number of tabs.
            this.obj.SelectedIndex = Clamp(Shape3D_DefaultData.Default.ObjectType, 0, this.obj.TabCount - 1, 0);
            // Sphere 球
            sphere_size_reset_gr();
            this.sphere_map.SelectedIndex = Clamp(Shape3D_DefaultData.Default.Sphere_TextureMap, 0, this.sphere_map.Items.Count - 1, 0);
            sphere_tex_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Sphere_TextureScale, sphere_tex_scale.Minimum, sphere_tex_scale.Maximum, 1.0F);
            // ClampRadio4 picks one of the four rotation radios from the stored default, given 0
            // as a fallback.
            ClampRadio4(Shape3D_DefaultData.Default.Sphere_TextureRotate, this.sphere_tx_0, this.sphere_tx_90, this.sphere_tx_180, this.sphere_tx_270, 0);
            // Cylinder 円柱
            cylinder_size_reset_gr();
            this.cylinder_map.SelectedIndex = Clamp(Shape3D_DefaultData.Default.Cylinder_TextureMap, 0, this.cylinder_map.Items.Count - 1, 0);
            cylinder_tex_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_TextureScale, cylinder_tex_scale.Minimum, cylinder_tex_scale.Maximum, 1.0F);
            ClampRadio4(Shape3D_DefaultData.Default.Cylinder_TextureRotate, this.cylinder_tx_0, this.cylinder_tx_90, this.cylinder_tx_180, this.cylinder_tx_270, 0);
            cylinder_edge_round.Value = Clamp((decimal)Shape3D_DefaultData.Default.Cylinder_RoundedEdges, cylinder_edge_round.Minimum, cylinder_edge_round.Maximum, 0.0F);
            // Only the ball radio is assigned; the flat radio in the same group follows through
            // WinForms radio grouping.
            this.cylinder_top_style_ball.Checked = ClampBool(Shape3D_DefaultData.Default.CylinderEnd_TopStyle, 1, 0, 1, 0);
            cylinder_top_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.CylinderEnd_TopHeightOfBall, cylinder_top_scale.Minimum, cylinder_top_scale.Maximum, 1.0F);
            this.cylinder_bottom_style_ball.Checked = ClampBool(Shape3D_DefaultData.Default.CylinderEnd_BottomStyle, 1, 0, 1, 0);
            cylinder_bottom_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.CylinderEnd_BottomHeightOfBall, cylinder_bottom_scale.Minimum, cylinder_bottom_scale.Maximum, 1.0F);
            // Face switches are plain Boolean defaults and are copied without clamping.
            this.cylinder_face_top.Checked = Shape3D_DefaultData.Default.CylinderFace_Top;
            this.cylinder_face_body.Checked = Shape3D_DefaultData.Default.CylinderFace_Body;
            this.cylinder_face_bottom.Checked = Shape3D_DefaultData.Default.CylinderFace_Bottom;
            // Box 直方体
            box_size_reset_gr();
            this.box_map.SelectedIndex = Clamp(Shape3D_DefaultData.Default.Box_TextureMap, 0, this.box_map.Items.Count - 1, 0);
            box_tex_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_TextureScale, box_tex_scale.Minimum, box_tex_scale.Maximum, 1.0F);
            ClampRadio4(Shape3D_DefaultData.Default.Box_TextureRotate, this.box_tx_0, this.box_tx_90, this.box_tx_180, this.box_tx_270, 0);
            box_edge_round.Value = Clamp((decimal)Shape3D_DefaultData.Default.Box_RoundedEdges, box_edge_round.Minimum, box_edge_round.Maximum, 0.0F);
            this.box_face_front.Checked = Shape3D_DefaultData.Default.BoxFace_Front;
            this.box_face_rear.Checked = Shape3D_DefaultData.Default.BoxFace_Rear;
            this.box_face_top.Checked = Shape3D_DefaultData.Default.BoxFace_Top;
            this.box_face_bottom.Checked = Shape3D_DefaultData.Default.BoxFace_Bottom;
            this.box_face_left.Checked = Shape3D_DefaultData.Default.BoxFace_Left;
            this.box_face_right.Checked = Shape3D_DefaultData.Default.BoxFace_Right;
            // 軸の向き
            rotation_reset_gr();
            // 位置調整
            position_reset_gr();
            // 射影
            this.camera_angle.Value = Clamp((decimal)Shape3D_DefaultData.Default.CameraAngle, this.camera_angle.Minimum, this.camera_angle.Maximum, 23.0F);
            // アンチエイリアシング
            this.aa_on.Checked = Shape3D_DefaultData.Default.AntiAlias_Switch;
            this.aa_level.Value = Clamp((decimal)Shape3D_DefaultData.Default.AntiAlias_Leval, this.aa_level.Minimum, this.aa_level.Maximum, 1);
            // 透明度
            this.alpha_on.Checked = Shape3D_DefaultData.Default.Transparency_Switch;
            this.alpha_base.Value = Clamp((decimal)Shape3D_DefaultData.Default.Transparency_AlphaChannel, this.alpha_base.Minimum, this.alpha_base.Maximum, 208);
            // 陰影
            lighting_on.Checked = Shape3D_DefaultData.Default.Lighting_Switch;
            light_v_reaset_gr();
            light_c_reset_gr();
            light_strong.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lighting_StrengthOfLight, light_strong.Minimum, light_strong.Maximum, 1.0F);
            ambient.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lambert_AmbientLighting, ambient.Minimum, ambient.Maximum, 0.15F);
            diffused_reflection.Value = Clamp((decimal)Shape3D_DefaultData.Default.Lambert_DiffuseReflectionRate, diffused_reflection.Minimum, diffused_reflection.Maximum, 1.0F);
            hilight_reaet_gr();
            // Cleared before Render so the redraw reflects every restored control at once.
            non_update = false;
            Render();
        }

        /// <summary>
        /// Resets the sphere's scale and three radii to their stored defaults, each passed through
        /// Clamp with the spinner's own Minimum and Maximum and 1.0 as the fallback.
        /// </summary>
        private void sphere_size_reset_gr()
        {
            sphere_obj_scale.Value = Clamp((decimal)Shape3D_DefaultData.Default.Sphere_Scaling, sphere_obj_scale.Minimum, sphere_obj_scale.Maximum, 1.0F);
            sphere_w_radius.Value = Clamp((decimal)Shape3D_DefaultData.Default.Sphere_HorizontalRadius, sphere_w_radius.Minimum, sphere_w_radius.Maximum, 1.0F);
            sphere_d_radius.Value = Clamp((decimal)Shape3D_DefaultData.Default.Sphere_DepthRadius, sphere_d_radius.Minimum, sphere_d_radius.Maximum, 1.0F);
            sphere_h_radius.Value = Clamp((decimal)Shape3D_DefaultData.Default.Sphere_VerticalRadius, sphere_h_radius.Minimum, sphere_h_radius.Maximum, 1.0F);

        }
    }
}
