/*
 * Holds every setting of the Shape3D effect as public fields and fills them when a token is
 * created. The parameterless constructor reads each value from Shape3D_DefaultData.Default. It
 * passes numbers through the range-check helpers, which swap any out-of-range value for a fixed
 * fallback instead of pinning it to the nearest bound; on/off switches and face flags are taken as
 * stored. Clone goes through the protected copy constructor, which assigns each field one by one,
 * so a field added to the class must also be assigned there or clones will leave it at zero or
 * false.
 */
using Shape3D.Properties;


namespace Shape3D
{
    /// <summary>
    /// Derives from Paint.NET's EffectConfigToken and overrides Clone; all state lives in the
    /// public fields below, which are read and written directly with no validation after
    /// construction.
    /// </summary>
    public class EffectPluginConfigToken : PaintDotNet.Effects.EffectConfigToken
    {

        /// <summary>
        /// Accepted range 0 to 2 at construction; a stored default outside it becomes 0.
        /// </summary>
        public int axis_select;

        /// <summary>
        /// Shape code loaded from ObjectType, accepted in 0 to 2 with fallback 0.
        /// </summary>
        public int obj;

        /// <summary>
        /// Three angle/axis pairs: each angle must lie in 0 to 360 (else 0) and each axis code in 0
        /// to 2, with fallbacks 0, 1 and 2 for axis_1, axis_2 and axis_3, so bad stored values
        /// still yield three different axis codes.
        /// </summary>
        public float rotate_angle_1;
        public int axis_1;

        public float rotate_angle_2;
        public int axis_2;

        public float rotate_angle_3;
        public int axis_3;

        /// <summary>
        /// Range 1 to 90 with fallback 23; a stored 0 and a stored 120 both become 23, not the
        /// nearest bound.
        /// </summary>
        public float camera_angle;

        #region アンチエイリアス
        /// <summary>
        /// aa accepts 0 to 5 with fallback 1 and is kept apart from the aa_on switch, so the level
        /// is retained while the switch is off.
        /// </summary>
        public int aa;
        public bool aa_on;
        #endregion アンチエイリアス


        #region 透明度
        public bool alpha_on;
        /// <summary>
        /// Alpha value 0 to 255, replaced by 208 when the stored value is out of range.
        /// </summary>
        public int alpha_base;
        #endregion 透明度

        #region 光源

        public bool lighting;

        /// <summary>
        /// Each component is checked on its own against -1 to 1 (fallbacks -0.75, 1 and 0.5); the
        /// vector is not normalized here, so its length can be anything from 0 to about 1.73.
        /// </summary>
        public float light_x;
        public float light_y;
        public float light_z;

        /// <summary>
        /// Light color channels, each 0 to 255 with fallback 255.
        /// </summary>
        public int light_r;
        public int light_g;
        public int light_b;

        /// <summary>
        /// Range 0 to 10, fallback 1.
        /// </summary>
        public float light_strong;
        #endregion 光源

        #region Lambert

        /// <summary>
        /// Both accept 0 to 10; the fallbacks are 1 for diffused_reflection and 0.15 for ambient.
        /// </summary>
        public float diffused_reflection;
        public float ambient;

        #endregion Lambert

        #region スペキュラハイライト
        public bool hilight_on;
        public bool phong;

        /// <summary>
        /// Set by ClampBool with true-value 0: a stored LusterType of 0 gives true, 1 gives false,
        /// and anything else falls back to code 1, which is false.
        /// </summary>
        public bool lustertype_isotyopy;
        public float specular_reflection;
        public float isotropy;
        public float anisotropy_x;
        public float anisotropy_y;

        /// <summary>
        /// Whole number 1 to 100, fallback 50.
        /// </summary>
        public int specular_coefficient;

        /// <summary>
        /// Range 1 to 10, fallback 1.4.
        /// </summary>
        public float refractive_index;

        #endregion スペキュラハイライト



        /// <summary>
        /// Each offset accepts -50 to 50, fallback 0.
        /// </summary>
        public float obj_move_x;
        public float obj_move_y;
        public bool bumpmap_on;
        public float bumpmap_height;


        /// <summary>
        /// Scale, radii and texture scale all share the range 0.01 to 5 with fallback 1, so a
        /// stored zero or negative size is never accepted.
        /// </summary>
        public float sphere_obj_scale;

        public float sphere_w_radius;
        public float sphere_d_radius;
        public float sphere_h_radius;
        /// <summary>
        /// sphere_map accepts codes 0 to 4 and sphere_texture_rotate 0 to 3, both falling back to
        /// 0; the cylinder and box rotate fields use the same 0 to 3 rule.
        /// </summary>
        public int sphere_map;
        public float sphere_tex_scale;
        public int sphere_texture_rotate;



        public float cylinder_obj_scale;

        public float cylinder_w_radius;
        public float cylinder_d_radius;
        public float cylinder_height;
        public int cylinder_map;
        public float cylinder_tex_scale;
        public int cylinder_texture_rotate;
        /// <summary>
        /// Range 0 to 5 with fallback 0, so unlike the size fields zero is allowed.
        /// </summary>
        public float cylinder_edge_round;

        /// <summary>
        /// Each end flag comes from ClampBool with true-value 1 over 0 to 1: stored 1 gives true, 0
        /// gives false, and anything else falls back to 0, which is false.
        /// </summary>
        public bool cylinder_top_sphere;
        public float cylinder_top_scale;

        public bool cylinder_bottom_sphere;
        public float cylinder_bottom_scale;

        /// <summary>
        /// Face flags are copied from the defaults without any check.
        /// </summary>
        public bool cylinder_face_top;
        public bool cylinder_face_body;
        public bool cylinder_face_bottom;


        public float box_obj_scale;

        public float box_w;
        public float box_d;
        public float box_h;
        /// <summary>
        /// box_map allows codes 0 to 10, a wider range than the sphere and cylinder maps (0 to 4).
        /// </summary>
        public int box_map;
        public float box_tex_scale;
        public int box_texture_rotate;
        public float box_edge_round;

        public bool box_face_front;
        public bool box_face_rear;
        public bool box_face_top;
        public bool box_face_bottom;
        public bool box_face_left;
        public bool box_face_right;



        /// <summary>
        /// Builds a token from the stored defaults; each numeric value is range-checked with its
        /// own bounds and fallback, while plain bool switches are copied as stored.
        /// </summary>
        public EffectPluginConfigToken()
            : base()
        {
            axis_select = Clamp(Shape3D_DefaultData.Default.AxisSelect, 0, 2, 0);

            obj = Clamp(Shape3D_DefaultData.Default.ObjectType, 0, 2, 0);

            rotate_angle_1 = Clamp(Shape3D_DefaultData.Default.Axis1_Angle, 0.0f, 360.0f, 0.0f);
            axis_1 = Clamp(Shape3D_DefaultData.Default.Axis1_Type, 0, 2, 0);

            rotate_angle_2 = Clamp(Shape3D_DefaultData.Default.Axis2_Angle, 0.0f, 360.0f, 0.0f);
            axis_2 = Clamp(Shape3D_DefaultData.Default.Axis2_Type, 0, 2, 1);

            rotate_angle_3 = Clamp(Shape3D_DefaultData.Default.Axis3_Angle, 0.0f, 360.0f, 0.0f);
            axis_3 = Clamp(Shape3D_DefaultData.Default.Axis3_Type, 0, 2, 2);

            camera_angle = Clamp(Shape3D_DefaultData.Default.CameraAngle, 1.0f, 90.0f, 23.0f);

            // アンチエイリアス
            aa = Clamp(Shape3D_DefaultData.Default.AntiAlias_Leval, 0, 5, 1);
            aa_on = Shape3D_DefaultData.Default.AntiAlias_Switch;

            // 透明度
            alpha_on = Shape3D_DefaultData.Default.Transparency_Switch;
            alpha_base = Clamp(Shape3D_DefaultData.Default.Transparency_AlphaChannel, 0, 255, 208);

            // 光源
            lighting = Shape3D_DefaultData.Default.Lighting_Switch;

            light_x = Clamp(Shape3D_DefaultData.Default.Lighting_Direction_X, -1.0f, 1.0f, -0.75f);
            light_y = Clamp(Shape3D_DefaultData.Default.Lighting_Direction_Y, -1.0f, 1.0f, 1.0f);
            light_z = Clamp(Shape3D_DefaultData.Default.Lighting_Direction_Z, -1.0f, 1.0f, 0.5f);

            light_r = Clamp(Shape3D_DefaultData.Default.Lighting_Color_R, 0, 255, 255);
            light_g = Clamp(Shape3D_DefaultData.Default.Lighting_Color_G, 0, 255, 255);
            light_b = Clamp(Shape3D_DefaultData.Default.Lighting_Color_B, 0, 255, 255);
            light_strong = Clamp(Shape3D_DefaultData.Default.Lighting_StrengthOfLight, 0.0f, 10.0f, 1.0f);

            // Lambert
            ambient = Clamp(Shape3D_DefaultData.Default.Lambert_AmbientLighting, 0.0f, 10.0f, 0.15f);
            diffused_reflection = Clamp(Shape3D_DefaultData.Default.Lambert_DiffuseReflectionRate, 0.0f, 10.0f, 1.0f);

            // ハイライト
            hilight_on = Shape3D_DefaultData.Default.SpecularHilight_Switch;
            // A HilightModel of 0 maps to true and 1 to false; any other value uses fallback 0 and
            // so also gives true.
            phong = ClampBool(Shape3D_DefaultData.Default.SpecularHilight_HilightModel, 0, 0, 1, 0);

            specular_reflection = Clamp(Shape3D_DefaultData.Default.SpecularHilight_SpecularReflectionRate, 0.0f, 1.0f, 0.3f);

            specular_coefficient = Clamp(Shape3D_DefaultData.Default.Phong_PhongSize, 1, 100, 50);

            refractive_index = Clamp(Shape3D_DefaultData.Default.CookTorrance_RefractiveRate, 1.0f, 10.0f, 1.4f);

            lustertype_isotyopy = ClampBool(Shape3D_DefaultData.Default.LusterType, 0, 0, 1, 1);
            isotropy = Clamp(Shape3D_DefaultData.Default.Isotropy, 0.01f, 1.0f, 0.2f);
            anisotropy_x = Clamp(Shape3D_DefaultData.Default.AnisotropyX, 0.01f, 1.0f, 0.3f);
            anisotropy_y = Clamp(Shape3D_DefaultData.Default.AnisotropyY, 0.01f, 1.0f, 0.15f);

            // オブジェクト位置
            obj_move_x = Clamp(Shape3D_DefaultData.Default.MovePosition_X, -50.0f, 50.0f, 0.0f);
            obj_move_y = Clamp(Shape3D_DefaultData.Default.MovePosition_Y, -50.0f, 50.0f, 0.0f);

            // バンプマップ
            bumpmap_on = false;
            // Unlike the other settings, the bump-map switch and height are fixed here (off, 0.25)
            // and not read from the defaults.
            bumpmap_height = 0.25f;

            // 球体
            sphere_obj_scale = Clamp(Shape3D_DefaultData.Default.Sphere_Scaling, 0.01f, 5f, 1f);

            sphere_w_radius = Clamp(Shape3D_DefaultData.Default.Sphere_HorizontalRadius, 0.01f, 5f, 1f);
            sphere_d_radius = Clamp(Shape3D_DefaultData.Default.Sphere_DepthRadius, 0.01f, 5f, 1f);
            sphere_h_radius = Clamp(Shape3D_DefaultData.Default.Sphere_VerticalRadius, 0.01f, 5f, 1f);
            sphere_map = Clamp(Shape3D_DefaultData.Default.Sphere_TextureMap, 0, 4, 0);
            sphere_tex_scale = Clamp(Shape3D_DefaultData.Default.Sphere_TextureScale, 0.01f, 5f, 1f);
            sphere_texture_rotate = Clamp(Shape3D_DefaultData.Default.Sphere_TextureRotate, 0, 3, 0);

            // 円柱
            cylinder_obj_scale = Clamp(Shape3D_DefaultData.Default.Cylinder_Scaling, 0.01f, 5f, 1f);

            cylinder_w_radius = Clamp(Shape3D_DefaultData.Default.Cylinder_HorizontalRadius, 0.01f, 5f, 1f);
            cylinder_d_radius = Clamp(Shape3D_DefaultData.Default.Cylinder_DepthRadius, 0.01f, 5f, 1f);
            cylinder_height = Clamp(Shape3D_DefaultData.Default.Cylinder_Height, 0.01f, 5f, 1f);
            cylinder_map = Clamp(Shape3D_DefaultData.Default.Cylinder_TextureMap, 0, 4, 0);
            cylinder_tex_scale = Clamp(Shape3D_DefaultData.Default.Cylinder_TextureScale, 0.01f, 5f, 1f);
            cylinder_texture_rotate = Clamp(Shape3D_DefaultData.Default.Cylinder_TextureRotate, 0, 3, 0);
            cylinder_edge_round = Clamp(Shape3D_DefaultData.Default.Cylinder_RoundedEdges, 0f, 5f, 0f);

            cylinder_top_sphere = ClampBool(Shape3D_DefaultData.Default.CylinderEnd_TopStyle, 1, 0, 1, 0);
            cylinder_top_scale = Clamp(Shape3D_DefaultData.Default.CylinderEnd_TopHeightOfBall, 0.01f, 5f, 1f);

            cylinder_bottom_sphere = ClampBool(Shape3D_DefaultData.Default.CylinderEnd_BottomStyle, 1, 0, 1, 0);
            cylinder_bottom_scale = Clamp(Shape3D_DefaultData.Default.CylinderEnd_BottomHeightOfBall, 0.01f, 5f, 1f);

            cylinder_face_top = Shape3D_DefaultData.Default.CylinderFace_Top;
            cylinder_face_body = Shape3D_DefaultData.Default.CylinderFace_Body;
            cylinder_face_bottom = Shape3D_DefaultData.Default.CylinderFace_Bottom;

            // 立方体
            box_obj_scale = Clamp(Shape3D_DefaultData.Default.Box_Scaling, 0.01f, 5f, 1f);

            box_w = Clamp(Shape3D_DefaultData.Default.Box_Width, 0.01f, 5f, 1f);
            box_d = Clamp(Shape3D_DefaultData.Default.Box_Depth, 0.01f, 5f, 1f);
            box_h = Clamp(Shape3D_DefaultData.Default.Box_Height, 0.01f, 5f, 1f);
            box_map = Clamp(Shape3D_DefaultData.Default.Box_TextureMap, 0, 10, 0);
            box_tex_scale = Clamp(Shape3D_DefaultData.Default.Box_TextureScale, 0.01f, 5f, 1f);
            box_texture_rotate = Clamp(Shape3D_DefaultData.Default.Box_TextureRotate, 0, 3, 0);
            box_edge_round = Clamp(Shape3D_DefaultData.Default.Box_RoundedEdges, 0f, 5f, 0f);

            box_face_front = Shape3D_DefaultData.Default.BoxFace_Front;
            box_face_rear = Shape3D_DefaultData.Default.BoxFace_Rear;
            box_face_top = Shape3D_DefaultData.Default.BoxFace_Top;
            box_face_bottom = Shape3D_DefaultData.Default.BoxFace_Bottom;
            box_face_left = Shape3D_DefaultData.Default.BoxFace_Left;
            box_face_right = Shape3D_DefaultData.Default.BoxFace_Right;

        }

        /// <summary>
        /// Copies every field of copyMe after the base class copies its own state; the order
        /// differs from the declaration order, so compare against the full field list when adding a
        /// field.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {

            // その他
            this.axis_select = copyMe.axis_select;
            this.obj = copyMe.obj;

            this.rotate_angle_1 = copyMe.rotate_angle_1;
            this.axis_1 = copyMe.axis_1;

            this.rotate_angle_2 = copyMe.rotate_angle_2;
            this.axis_2 = copyMe.axis_2;

            this.rotate_angle_3 = copyMe.rotate_angle_3;
            this.axis_3 = copyMe.axis_3;

            // アンチエイリアス
            this.aa = copyMe.aa;
            this.aa_on = copyMe.aa_on;

            // 光源
            this.lighting = copyMe.lighting;

            this.light_x = copyMe.light_x;
            this.light_y = copyMe.light_y;
            this.light_z = copyMe.light_z;

            this.light_r = copyMe.light_r;
            this.light_g = copyMe.light_g;
            this.light_b = copyMe.light_b;

            // 透明度
            this.alpha_on = copyMe.alpha_on;
            this.alpha_base = copyMe.alpha_base;

            this.light_strong = copyMe.light_strong;

            // Lambert
            this.diffused_reflection = copyMe.diffused_reflection;
            this.ambient = copyMe.ambient;

            // ハイライト
            this.hilight_on = copyMe.hilight_on;
            this.phong = copyMe.phong;

            this.lustertype_isotyopy = copyMe.lustertype_isotyopy;
            this.specular_reflection = copyMe.specular_reflection;
            this.isotropy = copyMe.isotropy;
            this.anisotropy_x = copyMe.anisotropy_x;
            this.anisotropy_y = copyMe.anisotropy_y;

            this.specular_coefficient = copyMe.specular_coefficient;
            this.refractive_index = copyMe.refractive_index;


            // 物体
            this.camera_angle = copyMe.camera_angle;
            this.obj_move_x = copyMe.obj_move_x;
            this.obj_move_y = copyMe.obj_move_y;
            this.bumpmap_on = copyMe.bumpmap_on;
            this.bumpmap_height = copyMe.bumpmap_height;

            // 球体
            this.sphere_obj_scale = copyMe.sphere_obj_scale;
            this.sphere_w_radius = copyMe.sphere_w_radius;
            this.sphere_d_radius = copyMe.sphere_d_radius;
            this.sphere_h_radius = copyMe.sphere_h_radius;
            this.sphere_map = copyMe.sphere_map;
            this.sphere_tex_scale = copyMe.sphere_tex_scale;
            this.sphere_texture_rotate = copyMe.sphere_texture_rotate;

            // 円柱
            this.cylinder_obj_scale = copyMe.cylinder_obj_scale;
            this.cylinder_w_radius = copyMe.cylinder_w_radius;
            this.cylinder_height = copyMe.cylinder_height;
            this.cylinder_d_radius = copyMe.cylinder_d_radius;
            this.cylinder_map = copyMe.cylinder_map;
            this.cylinder_tex_scale = copyMe.cylinder_tex_scale;
            this.cylinder_texture_rotate = copyMe.cylinder_texture_rotate;
            this.cylinder_edge_round = copyMe.cylinder_edge_round;

            this.cylinder_top_sphere = copyMe.cylinder_top_sphere;
            this.cylinder_top_scale = copyMe.cylinder_top_scale;

            this.cylinder_bottom_sphere = copyMe.cylinder_bottom_sphere;
            this.cylinder_bottom_scale = copyMe.cylinder_bottom_scale;

            this.cylinder_face_top = copyMe.cylinder_face_top;
            this.cylinder_face_body = copyMe.cylinder_face_body;
            this.cylinder_face_bottom = copyMe.cylinder_face_bottom;

            // 立方体
            this.box_obj_scale = copyMe.box_obj_scale;
            this.box_w = copyMe.box_w;
            this.box_h = copyMe.box_h;
            this.box_d = copyMe.box_d;
            this.box_map = copyMe.box_map;
            this.box_tex_scale = copyMe.box_tex_scale;
            this.box_texture_rotate = copyMe.box_texture_rotate;
            this.box_edge_round = copyMe.box_edge_round;

            this.box_face_front = copyMe.box_face_front;
            this.box_face_rear = copyMe.box_face_rear;
            this.box_face_top = copyMe.box_face_top;
            this.box_face_bottom = copyMe.box_face_bottom;
            this.box_face_left = copyMe.box_face_left;
            this.box_face_right = copyMe.box_face_right;

        }


        /// <summary>
        /// Turns a stored integer code into a bool: if val lies in min..max the result is val ==
        /// truevalue, otherwise def is compared instead. Example with truevalue 0, min 0, max 1,
        /// def 0: val 0 gives true, 1 gives false, 5 gives true through the fallback.
        /// </summary>
        private bool ClampBool(int val, int truevalue, int min, int max, int def)
        {
            if (val >= min && val <= max)
            {
                return val == truevalue;
            }
            else
            {
                return def == truevalue;
            }
        }

        /// <summary>
        /// Returns def for any value outside min..max rather than the nearest bound, with both
        /// bounds inclusive: Clamp(7, 0, 5, 1) gives 1, Clamp(5, 0, 5, 1) gives 5.
        /// </summary>
        private int Clamp(int val, int min, int max, int def) { return (val < min || val > max) ? def : val; }
        /// <summary>
        /// Same rule for floats; a NaN fails both comparisons and is returned unchanged.
        /// </summary>
        private float Clamp(float val, float min, float max, float def) { return (val < min || val > max) ? def : val; }


        /// <summary>
        /// Returns a new token filled by the copy constructor; every field is a value type, so the
        /// copy shares no state with this instance.
        /// </summary>
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
