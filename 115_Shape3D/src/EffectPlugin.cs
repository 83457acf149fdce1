/*
 * Renders the source image as a texture on a sphere, cylinder or box, ray-traced per pixel with
 * lighting, shadows and highlights, as a Paint.NET effect under the Render menu. Render picks the
 * shape from the token and runs that shape's setup (SVa, CVa or BVa, each calling B1Va and then
 * GVa) to fill the instance fields. It then walks every pixel of each rectangle. Per pixel, the
 * shape's *Sa method supersamples; each sample (*Mp) casts a ray from the rotated camera, finds
 * the near and far surface hits, samples the texture bilinearly through the shape's mapping and
 * SgS, lights each hit with Ling, and composites the near hit over the far one with BCF2. Setup
 * and pixel code share state only through fields, so setup must run before the pixel loop, and
 * Render holds a lock over both.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace Shape3D
{
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class EffectPlugin : PaintDotNet.Effects.Effect
    {
        /// <summary>
        /// Loaded once from a manifest resource resolved relative to EffectPlugin's namespace, and
        /// handed to the base constructor as the menu icon.
        /// </summary>
        private static readonly Bitmap StaticIcon = new Bitmap(typeof(EffectPlugin), "EffectPluginIcon.png");

        private const string StaticName = "Shape3D";

        /// <summary>
        /// Texture wrap mode taken from the current shape's map index: all wraps the image once
        /// around the shape, half spreads it over the front half, and repeat spreads it twice
        /// around; which indices set each flag differs per shape (see SVa, CVa, BVa).
        /// </summary>
        private bool type_all;
        private bool type_half;
        private bool type_repeat;
        private float width, height; // float型にしておかないと計算中に誤差が出る。
        /// <summary>
        /// Half of width and height; the pixel loops subtract them so the image centre maps to the
        /// world origin.
        /// </summary>
        private float w2, h2;
        /// <summary>
        /// Base size of every shape: 0.707 of the smaller half-dimension, e.g. 800x600 gives
        /// min(400,300)*0.707 = 212.1; shape sizes, moves and the camera distance all scale from
        /// it.
        /// </summary>
        private float radius;
        private float pi;
        private float pi2;
        /// <summary>
        /// Also reused by BVa as world units per pixel for the box's sphere-style unwrapping.
        /// </summary>
        private float sphere_rw; // 球のrx。
        private float sphere_rh; // 球のry。
        /// <summary>
        /// Cylinder counterpart of sphere_rw/sphere_rh: cylinder_rw is radians of longitude per
        /// pixel, while CVa sets cylinder_rh as world height per image row; BVa reuses both for its
        /// cylinder-style box unwrapping.
        /// </summary>
        private float cylinder_rw;
        private float cylinder_rh;
        /// <summary>
        /// Per-pixel world sizes for the flat mapping: a mapped coordinate divided by these gives a
        /// pixel offset from the image centre; plane_rd is the depth counterpart CMC uses for z.
        /// </summary>
        private float plane_rw;
        private float plane_rh;
        private float plane_rd;
        /// <summary>
        /// Supersampling level: when aa_on is set and aa is above 0, each pixel is sampled on an
        /// (aa+1) x (aa+1) grid by SSa, CSa and BSa.
        /// </summary>
        private int aa;
        private bool aa_on;
        private bool x_repeat;
        private bool y_repeat;
        private bool alpha_on;
        /// <summary>
        /// Opacity factor in 0..1 applied to texels in Ling and to occluders in the shadow tests;
        /// GVa sets it to 1 when transparency is off.
        /// </summary>
        private float alpha_base;
        /// <summary>
        /// Guards Render, because every value the pixel methods read lives in the fields of this
        /// single instance.
        /// </summary>
        private readonly object renderLock = new object();

        /// <summary>
        /// 材質
        /// </summary>
        private bool lighting;
        /// <summary>
        /// Unit light direction after rotation into the shape's frame; zero when all three token
        /// values are zero.
        /// </summary>
        private float light_x, light_y, light_z;
        /// <summary>
        /// Light colour packed as 0xRRGGBB, unpacked again per channel in Ling.
        /// </summary>
        private uint light_color;
        private float light_strong;
        
        /// <summary>
        /// Added unchanged to each channel's light factor in Ling, so it brightens texels even
        /// where no direct light falls.
        /// </summary>
        private float ambient;

        private bool hilight_on;
        private bool phong;
        private bool lustertype_isotyopy;
        /// <summary>
        /// Magnitude below which values count as zero in normalisation, tangent and shading checks.
        /// </summary>
        private float s_Epsilon = 1.4e-30f;

        // Camera
        private float camera_length;
        /// <summary>
        /// Z of the plane, before rotation, on which the pixel grid lies; rays run from the rotated
        /// camera location through each rotated pixel point.
        /// </summary>
        private float projective_z;

        /// <summary>
        /// 乱反射光
        /// </summary>
        private float diffused_reflection;

        /// <summary>
        /// hilight_on=ON,phong=OFF,lustertype_isotyopy=ON
        /// </summary>
        private float isotropy;

        /// <summary>
        /// hilight_on=ON,phong=OFF,lustertype_isotyopy=OFF
        /// </summary>
        private float anisotropy_x, anisotropy_y;
        /// <summary>
        /// Weight of the specular highlight; multiplied by light_strong and the chosen highlight
        /// model's term in Ling.
        /// </summary>
        private float specular_reflection;

        /// <summary>
        /// hilight_on=ON,phong=ON
        /// </summary>
        private int specular_coefficient;
        /// <summary>
        /// Used as the refractive index n in CT_F's Fresnel term; n = 1 gives zero reflectance at
        /// normal incidence.
        /// </summary>
        private float refractive_index;

        /// <summary>
        /// 視点
        /// </summary>
        private float location_x, location_y, location_z;
        /// <summary>
        /// Quarter-turn count 0..3 that SgS applies to texture coordinates before sampling.
        /// </summary>
        private int texture_rotate;
        /// <summary>
        /// Object offset in pixels, set by B1Va from the token's move values scaled by radius.
        /// </summary>
        private float move_x, move_y;

        // 球用
        private float sphere_radius;
        /// <summary>
        /// The squared ratios below feed LSCP as (w/h)^2 and (w/d)^2 weights, so the surface solved
        /// is x^2 + (w/h)^2 y^2 + (w/d)^2 z^2 = sphere_radius^2; the inverse ratios feed PF2N's
        /// gradient normal.
        /// </summary>
        private float sphere_h_scale;
        private float sphere_w_scale;
        private float sphere_d_scale;
        private float sphere_dw2;
        private float sphere_hw2;
        private float sphere_wd2;
        private float sphere_wh2;
        /// <summary>
        /// Sphere map index: 0 all, 1 half, 2 repeat, 3 flat, 4 plane (see SMC).
        /// </summary>
        private int sphere_map;
        /// <summary>
        /// Texture scale times object scale; the plane mapping divides world coordinates by it to
        /// get pixels.
        /// </summary>
        private float sphere_tex_scale;

        // 円柱用
        private float cylinder_rh_diff;
        /// <summary>
        /// Half-height of the body along y; LC3CP treats -cylinder_height as the top end (face 1)
        /// and +cylinder_height as the bottom end (face 3).
        /// </summary>
        private float cylinder_radius;
        private float cylinder_height;
        private float cylinder_w_scale;
        private float cylinder_d_scale;
        private float cylinder_dw2;
        private float cylinder_wd2;
        /// <summary>
        /// Squared scale ratios for the ellipsoidal end caps: the hw2 values divide y in CF2N's cap
        /// normal, the wh2 values weight y in LC3CP's cap intersection, and CVa forces a wh2 value
        /// to 0 when its cap is off or degenerate.
        /// </summary>
        private float cylinder_top_hw2;
        private float cylinder_top_wh2;
        private float cylinder_bottom_hw2;
        private float cylinder_bottom_wh2;
        private int cylinder_map;
        /// <summary>
        /// Per-face visibility for faces 1 (top), 2 (body) and 3 (bottom), read through CFS.
        /// </summary>
        private bool cylinder_face_top;
        private bool cylinder_face_body;
        private bool cylinder_face_bottom;
        /// <summary>
        /// When set, the corresponding end is an ellipsoidal cap instead of a flat disc.
        /// </summary>
        private bool cylinder_top_sphere;
        private bool cylinder_bottom_sphere;
        private float cylinder_tex_scale;
        /// <summary>
        /// Edge rounding radius (token value times object scale) used by CF2N to bend normals near
        /// the body's ends and the flat discs' rims.
        /// </summary>
        private float cylinder_edge_round;

        // hexhedron/box 用
        private float box_width;
        /// <summary>
        /// Box half-extents in world units; the box spans [-box_width, box_width) on x and likewise
        /// on y and z.
        /// </summary>
        private float box_height;
        private float box_depth;
        /// <summary>
        /// (box_width + box_depth) / 2, the extra height BTxS gives the top and bottom bands in the
        /// sphere-style box unwrapping.
        /// </summary>
        private float box_top;
        private float box_w_scale;
        private float box_h_scale;
        private float box_d_scale;
        /// <summary>
        /// Box map index: 0 whole image per face, 1 and 2 dice layouts, 3-5 sphere-style, 6-8
        /// cylinder-style, 9 flat, 10 plane (see BMC).
        /// </summary>
        private int box_map;
        private float box_tex_scale;
        /// <summary>
        /// Edge rounding for the box normals in BF2N; token value times object scale.
        /// </summary>
        private float box_edge_round;
        /// <summary>
        /// Per-face visibility read through BFS by face id: left 1, right 2, top 3, bottom 4, rear
        /// 5, front 6.
        /// </summary>
        private bool box_face_front;
        private bool box_face_rear;
        private bool box_face_top;
        private bool box_face_bottom;
        private bool box_face_left;
        private bool box_face_right;

        // 三次元回転
        private float m00, m01, m02; // 回転行列
        private float m10, m11, m12;
        private float m20, m21, m22;
        /// <summary>
        /// Matrix filled by Q2M_I from the inverse of the same quaternion.
        /// </summary>
        private float im00, im01, im02; // 回転行列(逆変換用)
        private float im10, im11, im12;
        private float im20, im21, im22;

        // constructor
        public EffectPlugin()
            : base("Shape3D", StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {
        }

        // CreateConfigDialogは、エフェクト設定用のダイアログを作成して返す必要があり、 ここで提供されたデフォルトのダイアログを変更する必要はありません。
        public override EffectConfigDialog CreateConfigDialog()
        {
            // Paint.NET calls this to build the settings dialog whose token Render later receives.
            return new EffectPluginConfigDialog();
        }

        /// <summary>
        /// Shared first step of every shape setup: stores the image size and its halves, derives
        /// radius, caches pi and pi/2, and converts the token's move values from radius units to
        /// pixels, e.g. obj_move_x 0.5 with radius 212.1 gives 106 px. Later setup steps depend on
        /// radius and pi, so it must run first.
        /// </summary>
        private void B1Va(EffectPluginConfigToken token, int w, int h)
        {
            width = w;
            height = h;
            w2 = w / 2f;
            h2 = h / 2f;
            radius = Math.Min(w2, h2) * 0.707f;

            pi = (float)Math.PI;
            pi2 = pi / 2f;

            move_x = token.obj_move_x * radius;
            move_y = token.obj_move_y * radius;
        }

        /// <summary>
        /// Second setup step shared by all shapes, needing radius and pi from B1Va. It composes
        /// three axis-angle rotations into one quaternion, builds the matrices, then copies
        /// antialiasing, transparency, camera, light and highlight settings into fields, rotating
        /// the camera and light with the new matrix.
        /// </summary>
        private void GVa(EffectPluginConfigToken token, int w, int h)
        {
            // Rotation matrix
            float ax = token.rotate_angle_1 / 180f * pi;
            // Degrees become radians; anything above pi is shifted down by 2*pi, e.g. 270 degrees
            // gives 4.712 - 6.283 = -1.571.
            if (ax > pi) ax -= pi * 2f;
            float ay = token.rotate_angle_2 / 180f * pi;
            if (ay > pi) ay -= pi * 2f;
            float az = token.rotate_angle_3 / 180f * pi;
            if (az > pi) az -= pi * 2f;
            // Axis index 0, 1 or 2 selects x, y or z as a unit axis, with x and z taken negative;
            // any other index gives a zero axis, whose quaternion reduces to cos(angle/2) with no
            // vector part.
            float a1x = token.axis_1 == 0 ? -1f : 0f;
            float a1y = token.axis_1 == 1 ? 1f : 0f;
            float a1z = token.axis_1 == 2 ? -1f : 0f;
            float q1w, q1x, q1y, q1z;
            // QRP multiplies each new rotation on the left of the running quaternion, so the
            // result is q3*q2*q1.
            Qg(a1x, a1y, a1z, ax, out q1w, out q1x, out q1y, out q1z);
            float a2x = token.axis_2 == 0 ? -1f : 0f;
            float a2y = token.axis_2 == 1 ? 1f : 0f;
            float a2z = token.axis_2 == 2 ? -1f : 0f;
            float q2w, q2x, q2y, q2z;
            QRP(a2x, a2y, a2z, ay, q1w, q1x, q1y, q1z, out q2w, out q2x, out q2y, out q2z);
            float a3x = token.axis_3 == 0 ? -1f : 0f;
            float a3y = token.axis_3 == 1 ? 1f : 0f;
            float a3z = token.axis_3 == 2 ? -1f : 0f;
            float qw, qx, qy, qz;
            QRP(a3x, a3y, a3z, az, q2w, q2x, q2y, q2z, out qw, out qx, out qy, out qz);
            // The forward matrix is the one Qtr uses for camera, pixel and light; the inverse is
            // kept alongside it.
            Q2M(qw, qx, qy, qz);
            Q2M_I(qw, qx, qy, qz);

            // AA
            aa = token.aa;
            aa_on = token.aa_on;

            // 透過
            alpha_on = token.alpha_on;
            // Token alpha_base is 0..255 and is stored as 0..1, e.g. 128 gives 0.502.
            alpha_base = alpha_on ? (token.alpha_base / 255f) : 1f;

            // 視点座標を求める。
            float cameraang = token.camera_angle / 180f * pi2;
            if (cameraang >= 0 && cameraang <= 0.0001f)
            {
                cameraang = 0.0001f;
            }
            else if (cameraang < 0 && cameraang >= -0.0001f)
            {
                cameraang = -0.0001f;
            }
            // With radius 212.1 and angle 0.5236 (sin 0.5): camera_length = 424.2 and projective_z
            // = 424.2 * (1 - cos 0.5236) = 56.8, so the pixel plane sits 367.4 units in front of
            // the camera.
            camera_length = radius / (float)Math.Sin(cameraang); // 視線の長さ
            projective_z = camera_length - camera_length * (float)Math.Sin((double)pi2 - cameraang); // 投影面の z座標。
            // Only the camera point, pixel plane and light are rotated; the shapes stay
            // axis-aligned at the origin, which keeps every intersection test in simple axis form.
            Qtr(0f, 0f, camera_length, out location_x, out location_y, out location_z);

            // 照明位置を求める。
            lighting = token.lighting;
            // The y input is negated before rotation because image rows grow downward; VN then
            // scales the result to unit length.
            Qtr(token.light_x, -token.light_y, token.light_z, out light_x, out light_y, out light_z);
            VN(light_x, light_y, light_z, (float)Math.Sqrt((double)light_x * light_x + (double)light_y * light_y + (double)light_z * light_z),
                out light_x, out light_y, out light_z); // 単位ベクトルを得る。
            light_strong = token.light_strong;
            // Each channel is assumed to be 0..255 so it fits its own byte.
            light_color = (uint)((token.light_r << 16) | (token.light_g << 8) | (token.light_b));
            diffused_reflection = token.diffused_reflection;

            ambient = token.ambient;

            // ハイライトの条件
            hilight_on = token.hilight_on;
            phong = token.phong;
            lustertype_isotyopy = token.lustertype_isotyopy;
            specular_reflection = token.specular_reflection;
            isotropy = token.isotropy;
            anisotropy_x = token.anisotropy_x;
            anisotropy_y = token.anisotropy_y;
            specular_coefficient = token.specular_coefficient;
            refractive_index = token.refractive_index;
        }

        /// <summary>
        /// Sphere setup. Order matters: B1Va supplies radius for sphere_radius, GVa needs pi and
        /// radius, and the per-pixel scales afterwards use w2, h2 and the sphere values.
        /// </summary>
        private void SVa(EffectPluginConfigToken token, int w, int h)
        {
            B1Va(token, w, h);

            // パラメータ構造体から必要な変数を取り込む。
            sphere_map = token.sphere_map;
            // Map 0 sets type_all, 1 type_half, 2 type_repeat; 3 (flat) and 4 (plane) set none.
            type_all = (sphere_map == 0);
            type_half = (sphere_map == 1);
            type_repeat = (sphere_map == 2);

            // Semi-axis along x; the y and z semi-axes follow from the ratios below, e.g. radius
            // 212.1, object scale 1 and width ratio 1 give 212.1.
            sphere_radius = radius * token.sphere_obj_scale * token.sphere_w_radius;
            sphere_w_scale = token.sphere_w_radius;
            sphere_h_scale = token.sphere_h_radius;
            sphere_d_scale = token.sphere_d_radius;
            sphere_dw2 = sphere_d_scale / sphere_w_scale;
            sphere_dw2 *= sphere_dw2;
            sphere_wd2 = sphere_w_scale / sphere_d_scale;
            sphere_wd2 *= sphere_wd2;
            sphere_hw2 = sphere_h_scale / sphere_w_scale;
            sphere_hw2 *= sphere_hw2;
            sphere_wh2 = sphere_w_scale / sphere_h_scale;
            sphere_wh2 *= sphere_wh2;

            GVa(token, w, h);

            // 単位長さあたりの角度を求める。
            sphere_rw = pi2 / w2;
            if (type_all) sphere_rw *= 2;
            sphere_rh = pi2 / h2;
            // For the flat mapping x/sphere_w_scale ranges over +/-radius*object scale, so
            // dividing by this maps it to +/-w2 pixels; plane_rh does the same for rows.
            plane_rw = (sphere_radius / sphere_w_scale) / w2;
            plane_rh = (sphere_radius / sphere_w_scale) / h2;
            // Wraps horizontally for maps 0 and 2; half, flat and plane leave texels outside the
            // image transparent, and sphere mapping never wraps vertically.
            x_repeat = (!type_half && sphere_map < 3);
            y_repeat = false;

            texture_rotate = token.sphere_texture_rotate;
            // Multiplied by the object scale so the plane-mapped texture grows with the shape.
            sphere_tex_scale = token.sphere_tex_scale * token.sphere_obj_scale;
        }

        /// <summary>
        /// Cylinder setup in the same order as SVa: base values, size ratios, rotation and lighting
        /// via GVa, then face flags, cap ratios and per-pixel texture scales.
        /// </summary>
        private void CVa(EffectPluginConfigToken token, int w, int h)
        {
            B1Va(token, w, h);

            // パラメータ構造体から必要な変数を取り込む。
            cylinder_map = token.cylinder_map;
            type_all = (cylinder_map == 0);
            type_half = (cylinder_map == 1);
            type_repeat = (cylinder_map == 2);

            float radius2 = radius;
            // Horizontal radius and half body height in world units; the z radius follows from
            // cylinder_wd2.
            cylinder_radius = radius2 * token.cylinder_obj_scale * token.cylinder_w_radius;
            cylinder_height = radius2 * token.cylinder_obj_scale * token.cylinder_height;
            cylinder_w_scale = token.cylinder_w_radius;
            cylinder_d_scale = token.cylinder_d_radius;
            cylinder_dw2 = cylinder_d_scale / cylinder_w_scale;
            cylinder_dw2 *= cylinder_dw2;
            cylinder_wd2 = cylinder_w_scale / cylinder_d_scale;
            cylinder_wd2 *= cylinder_wd2;

            // 3次元回転
            GVa(token, w, h);

            // 単位面
            cylinder_face_top = token.cylinder_face_top;
            cylinder_face_body = token.cylinder_face_body;
            cylinder_face_bottom = token.cylinder_face_bottom;

            cylinder_top_sphere = token.cylinder_top_sphere;
            float tp_scale = token.cylinder_top_scale; // 上の球のスケール。
            // Cap height in world units, or 0 when the top cap is off; a zero height makes
            // cylinder_top_wh2 zero.
            float cs_top_h = cylinder_top_sphere ? (radius2 * token.cylinder_obj_scale * tp_scale) : 0;
            cylinder_top_hw2 = tp_scale / cylinder_w_scale;
            cylinder_top_hw2 *= cylinder_top_hw2;
            cylinder_top_wh2 = cs_top_h < s_Epsilon ? 0 : (cylinder_w_scale / tp_scale);
            cylinder_top_wh2 *= cylinder_top_wh2;
            // Replaces NaN from a zero scale, and tiny values, by 0 before LC3CP uses them.
            if (float.IsNaN(cylinder_top_wh2) || cylinder_top_wh2 < s_Epsilon) cylinder_top_wh2 = 0;
            cylinder_bottom_sphere = token.cylinder_bottom_sphere;
            float btm_scale = token.cylinder_bottom_scale;
            float cs_bottom_h = cylinder_bottom_sphere ? (radius2 * token.cylinder_obj_scale * btm_scale) : 0;
            cylinder_bottom_hw2 = btm_scale / cylinder_w_scale;
            cylinder_bottom_hw2 *= cylinder_bottom_hw2;
            cylinder_bottom_wh2 = cs_bottom_h < s_Epsilon ? 0 : cylinder_w_scale / btm_scale;
            cylinder_bottom_wh2 *= cylinder_bottom_wh2;
            if (float.IsNaN(cylinder_bottom_wh2) || cylinder_bottom_wh2 < s_Epsilon) cylinder_bottom_wh2 = 0;

            cylinder_edge_round = token.cylinder_edge_round * token.cylinder_obj_scale;

            // 単位長さあたりの角度を求める。
            cylinder_rw = pi2 / w2;
            if (type_all) cylinder_rw *= 2;
            // Example: h2 = 300, a top cap of 0.5, no bottom cap, body height 1: 300 * 0.5 / (2 +
            // 0.5) = 60 rows, the shift CMC adds to every row.
            cylinder_rh_diff = (float)(h2 * ((cylinder_top_sphere ? tp_scale : 0d) - (cylinder_bottom_sphere ? btm_scale : 0d)) / (token.cylinder_height * 2d + (cylinder_top_sphere ? tp_scale : 0d) + (cylinder_bottom_sphere ? btm_scale : 0d)));
            // World height per image row over the body and both caps; e.g. radius 212.1, scale 1,
            // height 1, no caps: 424.2 / 600 = 0.707, so the body fills all 600 rows.
            cylinder_rh = (cylinder_height + cs_top_h + cylinder_height + cs_bottom_h) / (float)height;
            // Flat and plane maps of the cylinder project along y, so the second scale is for
            // depth rather than height.
            plane_rw = (cylinder_radius / cylinder_w_scale) / w2;
            plane_rd = (cylinder_radius / cylinder_w_scale) / h2;
            x_repeat = !type_half && cylinder_map < 3;
            y_repeat = false;

            texture_rotate = token.cylinder_texture_rotate;
            cylinder_tex_scale = token.cylinder_tex_scale * token.cylinder_obj_scale;
        }

        /// <summary>
        /// Box setup in the same order as SVa; the box reuses sphere_rw/rh and cylinder_rw/rh as
        /// length-per-pixel scales for its sphere-style and cylinder-style unwrappings.
        /// </summary>
        private void BVa(EffectPluginConfigToken token, int w, int h)
        {
            B1Va(token, w, h);

            box_map = token.box_map;
            // Maps 0-3 and 6 count as type_all, 4 and 7 as half, 5 and 8 as repeat; flat 9 and
            // plane 10 set none.
            type_all = (box_map <= 3 || box_map == 6);
            type_half = (box_map == 4 || box_map == 7);
            type_repeat = (box_map == 5 || box_map == 8);

            float radius2 = radius;
            box_w_scale = token.box_w;
            box_h_scale = token.box_h;
            box_d_scale = token.box_d;
            // Half extents in world units, e.g. radius 212.1, object scale 1 and box_w 0.5 give
            // box_width 106.
            box_width = radius2 * token.box_obj_scale * token.box_w;
            box_height = radius2 * token.box_obj_scale * token.box_h;
            box_depth = radius2 * token.box_obj_scale * token.box_d;

            GVa(token, w, h);

            // 単位面
            box_face_front = token.box_face_front;
            box_face_rear = token.box_face_rear;
            box_face_top = token.box_face_top;
            box_face_bottom = token.box_face_bottom;
            box_face_left = token.box_face_left;
            box_face_right = token.box_face_right;

            box_edge_round = token.box_edge_round * token.box_obj_scale;

            // 単位長さあたりの角度を求める。
            sphere_rw = (float)(box_width * 2d + box_depth * 2d) / width;
            if (type_all) sphere_rw *= 2;
            box_top = (float)(((double)box_width + box_depth) / 2d);
            // Vertical extent of the sphere-style unwrapping: box height plus the box_top band,
            // mapped onto h2 rows.
            sphere_rh = (box_height + box_top) / (float)h2;
            cylinder_rw = (float)(box_width * 2d + box_depth * 2d) / width;
            if (type_all) cylinder_rw *= 2;
            // Cylinder-style and flat unwrappings map +/-box_height onto +/-h2 rows; flat also
            // maps +/-box_width onto +/-w2 columns.
            cylinder_rh = (float)box_height / (float)h2;
            plane_rw = (float)box_width / w2;
            plane_rh = (float)box_height / (float)h2;
            // Repeats horizontally for every unwrapping map unless half; only the dice maps 1 and
            // 2 also repeat vertically.
            x_repeat = !type_half && box_map < 9;
            y_repeat = !type_half && (box_map == 1 || box_map == 2);

            texture_rotate = token.box_texture_rotate;
            box_tex_scale = token.box_tex_scale * token.box_obj_scale;
        }

        // エフェクトの実行
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, Int32 startIndex, Int32 length)
        {
            // The token carries all settings; obj selects sphere 0, cylinder 1 or box 2, and any
            // other value writes nothing.
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;

            // The lock covers both setup and pixel loops, so calls on different threads run one
            // after another and never see each other's half-written fields; each call re-runs the
            // setup for its own batch of rectangles.
            lock (renderLock)
            if (token.obj == 0)
            {
                // 球面
                SVa(token, srcArgs.Width, srcArgs.Height);
                for (int i = startIndex; i < startIndex + length; ++i)
                {
                    SRa(dstArgs.Surface, srcArgs.Surface, rois[i], token);
                }
            }
            else if (token.obj == 1)
            {
                // 円柱
                CVa(token, srcArgs.Width, srcArgs.Height);
                for (int i = startIndex; i < startIndex + length; ++i)
                {
                    CRa(dstArgs.Surface, srcArgs.Surface, rois[i], token);
                }
            }
            else if (token.obj == 2)
            {
                // 直方体
                BVa(token, srcArgs.Width, srcArgs.Height);
                for (int i = startIndex; i < startIndex + length; ++i)
                {
                    BRa(dstArgs.Surface, srcArgs.Surface, rois[i], token);
                }
            }
        }

        /// <summary>
        /// Walks every pixel of one rectangle and writes the shaded sphere sample; pixels whose ray
        /// misses get 0, fully transparent black.
        /// </summary>
        private void SRa(Surface dst, Surface src, Rectangle rect, EffectPluginConfigToken token)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Pixel centre relative to the image centre, minus the object offset: with w2 =
                // 400 and move_x 0, column 0 gives -399.5.
                float py = (y - h2 + 0.5f) - move_y;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    float px = ((x - w2 + 0.5f) - move_x);
                    uint c = 0;
                    SSa(src, px, py, ref c);
                    dst[x, y] = ColorBgra.FromUInt32(c);
                }
            }
        }
        /// <summary>
        /// Supersampled colour for one pixel. Without antialiasing it traces one ray; otherwise an
        /// n x n grid with n = aa + 1, e.g. aa = 2 gives offsets -1/3, 0, +1/3 around the pixel
        /// centre.
        /// </summary>
        private void SSa(Surface src, float X, float Y, ref uint c)
        {
            if (!aa_on || aa == 0)
            {
                SMp(src, X, Y, ref c);
                return;
            }

            int n = aa + 1;
            float d = 1f / (n);
            float n2 = n * n;
            float r = 0, g = 0, b = 0, a = 0;
            float py = (float)(Y - 0.5 + 0.5 * d);
            float pxx = (float)(X - 0.5 + 0.5 * d);
            for (int j = 0; j < n; ++j)
            {
                float px = pxx;
                for (int i = 0; i < n; ++i)
                {
                    uint bp = 0;
                    SMp(src, px, py, ref bp);
                    if (bp != 0)
                    {
                        // Each sample adds alpha/n^2, so a ends as the mean alpha, and colours are
                        // summed weighted by that share so transparent samples do not darken the
                        // average.
                        float la = ((bp >> 24) & 0xff) / n2;
                        a += la;
                        r += ((bp >> 16) & 0xff) * la;
                        g += ((bp >> 8) & 0xff) * la;
                        b += ((bp) & 0xff) * la;
                    }

                    px += d;
                }

                py += d;
            }

            // Truncated mean alpha: with 9 samples, 4 opaque and 5 empty, a = 4*255/9 = 113.3
            // gives alpha 113 with the opaque samples' colour; a mean below 1 yields 0.
            uint ab = (uint)a;
            if (ab != 0)
            {
                uint rb = (uint)(r / a);
                uint gb = (uint)(g / a);
                uint bb = (uint)(b / a);
                c = ((ab & 0xff) << 24) | ((rb & 0xff) << 16) | ((gb & 0xff) << 8) | (bb & 0xff);
            }
            else
            {
                c = 0;
            }
        }
        /// <summary>
        /// Colour for one sample ray through the ellipsoid: the front hit is textured and lit,
        /// then, unless it is nearly opaque, the far hit seen through it is lit with inward normals
        /// and blended behind.
        /// </summary>
        private void SMp(Surface src, float X, float Y, ref uint c)
        {
            float bx1 = 0, by1 = 0, bz1 = 0; // １つ目の交点
            float bx2 = 0, by2 = 0, bz2 = 0; // ２つ目の交点
            float atx = 0, aty = 0, atz = 0, thx = 0, thy = 0, thz = 0;
            float c_x = 0, c_y = 0, c_z = 0, h_x = 0, h_y = 0, h_z = 0;
            uint lc = 0;

            // 視線位置も回転させる。
            float px, py, pz;
            // The pixel point on the projection plane is rotated with the same matrix as the
            // camera, so the ray runs from location to this point in the shape's frame.
            Qtr(X, Y, projective_z, out px, out py, out pz);

            // 交点=物体面
            if (!LSCP(0, 0, 0, sphere_radius, location_x, location_y, location_z, px, py, pz, sphere_wh2, sphere_wd2, ref bx1, ref by1, ref bz1, ref bx2, ref by2, ref bz2))
            {
                return;
            }

            float sx, sy;
            float lcx, lcy, lcz;
            // c receives the bilinear texel at the front hit; a zero texel skips its lighting so
            // only the far surface can show.
            POC(src, bx1, by1, bz1, ref c, out sx, out sy);
            if (c != 0)
            {
                // 法線計算
                PF2N(bx1, by1, bz1, out thx, out thy, out thz);
                // For the front surface the same normal serves as both the geometric and the
                // shading normal in Ling.
                float tt_x = thx, tt_y = thy, tt_z = thz;

                // 視線、反射光
                C_H(bx1, by1, bz1, out c_x, out c_y, out c_z, out h_x, out h_y, out h_z);

                // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
                // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
                float os_x = 0, os_y = 0, os_z = 0;
                float l2m = 1f;
                // When the ray toward the light crosses the surface again, the light is scaled by
                // the transparency of that occluding texel: l2m = 1 - alpha*alpha_base/255, e.g.
                // alpha 255 with alpha_base 1 gives 0 and alpha 128 gives 0.498.
                if (SSw(bx1, by1, bz1, ref os_x, ref os_y, ref os_z))
                {
                    uint oc = 0; // 透明度調査用。
                    POC(src, os_x, os_y, os_z, ref oc, out sx, out sy); // テクスチャUVを取得し、UVからピクセルを取得する。
                    l2m = (float)(1d - ((oc >> 24) & 0xff) * (double)alpha_base / 255d);
                }

                // テクスチャ座標と単位接線ベクトル
                CT_T(bx1, bz1, sphere_w_scale, sphere_d_scale, out lcx, out lcy, out lcz); // カメラベクトル
                Ling(hilight_on, c_x, c_y, c_z, light_x, light_y, light_z, h_x, h_y, h_z,
                    thx, thy, thz, tt_x, tt_y, tt_z, lcx, lcy, lcz, bx1, by1, bz1, light_strong * l2m, light_color, ref c);
            }

            // Front texels with alpha 248 or more hide the far surface, so its work is skipped.
            if (((c >> 24) & 0xff) >= 248) return;
            POC(src, bx2, by2, bz2, ref lc, out sx, out sy);
            if (lc == 0) return;

            // 法線計算
            PF2N(bx2, by2, bz2, out atx, out aty, out atz);
            float st_x = atx, st_y = aty, st_z = atz;

            // 視線、反射光
            float c2_x, c2_y, c2_z;
            float h2_x, h2_y, h2_z;
            C_H(bx2, by2, bz2, out c2_x, out c2_y, out c2_z, out h2_x, out h2_y, out h2_z);

            // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
            // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
            float os2_x = 0, os2_y = 0, os2_z = 0;
            float l2m2 = 1f;
            if (SSw(bx2, by2, bz2, ref os2_x, ref os2_y, ref os2_z))
            {
                uint oc2 = 0; // 透明度調査用。
                POC(src, os2_x, os2_y, os2_z, ref oc2, out sx, out sy);
                l2m2 = (float)(1d - ((oc2 >> 24) & 0xff) * (double)alpha_base / 255d);
            }

            // テクスチャ座標と単位接線ベクトル
            CT_T(bx2, bz2, sphere_w_scale, sphere_d_scale, out lcx, out lcy, out lcz);
            // Negated normals point into the ellipsoid, toward a camera that sees the inner side
            // of the far wall.
            Ling(hilight_on, c2_x, c2_y, c2_z, light_x, light_y, light_z, h2_x, h2_y, h2_z,
                -st_x, -st_y, -st_z, -atx, -aty, -atz, lcx, lcy, lcz, bx2, by2, bz2, light_strong * l2m2, light_color, ref lc);

            // A transparent far result leaves the front colour; otherwise BCF2 composites the
            // front over it.
            if ((lc & 0xff000000) == 0) return;
            c = BCF2(c, lc);
        }
        /// <summary>
        /// Texture lookup for a world point: SMC gives image coordinates and SgS the bilinearly
        /// blended pixel.
        /// </summary>
        private void POC(Surface src, float px, float py, float pz, ref uint c, out float sx, out float sy)
        {
            SMC(px, py, pz, out sx, out sy); // UV座標を計算
            c = SgS(src, sx, sy); // UV座標からピクセルを取得。
        }
        /// <summary>
        /// Shadow test for the sphere: casts the line from the surface point toward point + light
        /// direction against the same ellipsoid; the crossing farther along that direction ends in
        /// bx, by, bz.
        /// </summary>
        private bool SSw(float px, float py, float pz, ref float bx, ref float by, ref float bz)
        {
            float bz1 = 0, bz2 = 0;
            float lcx = light_x + px, lcy = light_y + py, lcz = light_z + pz;
            double ldi = (double)light_x * light_x + (double)light_y * light_y + (double)light_z * light_z;
            if (LSCP(0, 0, 0, sphere_radius, px, py, pz, lcx, lcy, lcz, sphere_wh2, sphere_wd2, ref bz1, ref bz2, ref bz, ref bx, ref by, ref bz))
            {
                double vax = bx - px, vay = by - py, vaz = bz - pz;
                double vbx = bx - lcx, vby = by - lcy, vbz = bz - lcz;
                double l2 = vax * vax + vay * vay + vaz * vaz;
                double lb2 = vbx * vbx + vby * vby + vbz * vbz;
                // A squared distance above 0.005 rules out finding the starting point itself
                // again.
                if (l2 > 0.005)
                {
                    // Shadowed when the crossing is nearer the light-side point than the surface
                    // point, or within the light vector's length (1 once normalised) of that
                    // light-side point.
                    if (lb2 < l2 || lb2 < ldi)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// World point to texture pixel. Plane (4) and flat (3) project x and y straight onto the
        /// image; the others use longitude atan2(x, z) and latitude atan2(y, horizontal distance).
        /// Example: a point on the +z axis gives longitude 0 and sx = w2 - 0.5, the image's centre
        /// line.
        /// </summary>
        private void SMC(float x, float y, float z, out float sx, out float sy) /* 3D->2D */
        {
            float x2 = x / sphere_w_scale, y2 = y / sphere_h_scale, z2 = z / sphere_d_scale;

            if (sphere_map == 4) // plane
            {
                // x2 * sphere_w_scale is just x, so the plane map depends only on world position
                // and texture scale.
                sx = x2 * sphere_w_scale / sphere_tex_scale;
                sx = sx + w2 - 0.5f;
                sy = y2 * sphere_h_scale / sphere_tex_scale;
                sy = sy + h2 - 0.5f;
                return;
            }
            else if (sphere_map == 3) // flat
            {
                sx = x2 / plane_rw;
                sx = sx + w2 - 0.5f;
                sy = y2 / plane_rh;
                sy = sy + h2 - 0.5f;
                return;
            }
            sx = (float)Math.Atan2(x2, z2) / sphere_rw;
            sx = sx + w2 - 0.5f;
            // Latitude +/-pi/2 divided by sphere_rh = (pi/2)/h2 spans +/-h2 rows.
            sy = (float)Math.Atan2(y2, Math.Sqrt((double)x2 * x2 + (double)z2 * z2)) / sphere_rh;
            sy = sy + h2 - 0.5f;
        }
        private void PF2N(float px, float py, float pz, out float nx, out float ny, out float nz) /* 3D球体の法線ベクトルを求めます。 */
        {
            // Dividing by (h/w)^2 and (d/w)^2 gives the ellipsoid's gradient (x, y*(w/h)^2,
            // z*(w/d)^2), the outward normal before normalising.
            VN(px, py / sphere_hw2, pz / sphere_dw2, out nx, out ny, out nz);
        }

        /// <summary>
        /// Cylinder version of SRa, with the same centring and offset.
        /// </summary>
        private void CRa(Surface dst, Surface src, Rectangle rect, EffectPluginConfigToken token)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                float py = (y - h2 + 0.5f) - move_y;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    float px = ((x - w2 + 0.5f) - move_x);
                    uint c = 0;
                    CSa(src, px, py, ref c);
                    dst[x, y] = ColorBgra.FromUInt32(c);
                }
            }
        }
        /// <summary>
        /// Same n x n alpha-weighted supersampling as SSa, sampling through CMp.
        /// </summary>
        private void CSa(Surface src, float X, float Y, ref uint c)
        {
            if (!aa_on || aa == 0)
            {
                CMp(src, X, Y, ref c);
                return;
            }

            int n = aa + 1;
            float d = 1f / (n);
            float n2 = n * n;
            float r = 0, g = 0, b = 0, a = 0;
            float py = (float)(Y - 0.5 + 0.5 * d);
            float pxx = (float)(X - 0.5 + 0.5 * d);
            for (int j = 0; j < n; ++j)
            {
                float px = pxx;
                for (int i = 0; i < n; ++i)
                {
                    uint bp = 0;
                    CMp(src, px, py, ref bp);
                    if (bp != 0)
                    {
                        float la = ((bp >> 24) & 0xff) / n2;
                        a += la;
                        r += ((bp >> 16) & 0xff) * la;
                        g += ((bp >> 8) & 0xff) * la;
                        b += ((bp) & 0xff) * la;
                    }

                    px += d;
                }

                py += d;
            }

            uint ab = (uint)a;
            if (ab != 0)
            {
                uint rb = (uint)(r / a);
                uint gb = (uint)(g / a);
                uint bb = (uint)(b / a);
                c = ((ab & 0xff) << 24) | ((rb & 0xff) << 16) | ((gb & 0xff) << 8) | (bb & 0xff);
            }
            else
            {
                c = 0;
            }
        }
        /// <summary>
        /// Colour for one sample ray through the cylinder. Face ids from LC3CP decide which face's
        /// texture, normal and visibility apply; hidden faces are skipped so the far side can show
        /// through them.
        /// </summary>
        private void CMp(Surface src, float X, float Y, ref uint c)
        {
            float bx1 = 0, by1 = 0, bz1 = 0; // １つ目の交点
            float bx2 = 0, by2 = 0, bz2 = 0; // ２つ目の交点
            float atx = 0, aty = 0, atz = 0, thx = 0, thy = 0, thz = 0;
            float c_x = 0, c_y = 0, c_z = 0, h_x = 0, h_y = 0, h_z = 0;
            uint lc = 0;
            int f1 = 0, f2 = 0;

            // 視線位置も回転させる。
            float px, py, pz;
            Qtr(X, Y, projective_z, out px, out py, out pz);

            // 交点=物体面
            if (!LC3CP(0, 0, 0, cylinder_radius, cylinder_height, -cylinder_height, location_x, location_y, location_z, px, py, pz, cylinder_wd2,
                ref f1, ref f2, ref bx1, ref by1, ref bz1, ref bx2, ref by2, ref bz2))
            {
                return;
            }

            // 単位法線ベクトルを求める。
            if (CFS(f1))
            {
                float sx, sy;
                COC(src, f1, bx1, by1, bz1, ref c, out sx, out sy);
                if (c != 0)
                {
                    // 法線計算
                    CF2N(f1, 1, bx1, by1, bz1, out thx, out thy, out thz);
                    float tt_x = thx, tt_y = thy, tt_z = thz;

                    // 視線、反射光
                    float lcx, lcy, lcz;
                    C_H(bx1, by1, bz1, out c_x, out c_y, out c_z, out h_x, out h_y, out h_z);

                    // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
                    // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
                    float os_x = 0f, os_y = 0f, os_z = 0;
                    float l2m = 1f;
                    int sf1 = 0;
                    // The shadow ray starts from the hit moved one unit along the camera vector,
                    // just off the surface; an occluder on a hidden face casts no shadow.
                    if (CSw(f1, bx1 + c_x, by1 + c_y, bz1 + c_z, ref os_x, ref os_y, ref os_z, ref sf1) && CFS(sf1))
                    {
                        uint oc = 0;
                        COC(src, sf1, os_x, os_y, os_z, ref oc, out sx, out sy);
                        l2m = (float)(1d - ((oc >> 24) & 0xff) * (double)alpha_base / 255d);
                    }

                    // テクスチャ座標と単位接線ベクトル
                    CT_T(bx1, bz1, cylinder_w_scale, cylinder_d_scale, out lcx, out lcy, out lcz);
                    Ling(hilight_on, c_x, c_y, c_z, light_x, light_y, light_z, h_x, h_y, h_z,
                        thx, thy, thz, tt_x, tt_y, tt_z, lcx, lcy, lcz, bx1, by1, bz1, light_strong * l2m, light_color, ref c);
                }
            }

            // The far face is skipped when it is hidden or when the front colour is nearly opaque.
            if (!CFS(f2) || (((c >> 24) & 0xff) >= 248)) return;
            else
            {
                float sx, sy;
                COC(src, f2, bx2, by2, bz2, ref lc, out sx, out sy);
                if (lc == 0) return;

                // 法線計算
                CF2N(f2, -1, bx2, by2, bz2, out atx, out aty, out atz);
                float st_x = atx, st_y = aty, st_z = atz;

                // 視線、反射光
                float c2_x, c2_y, c2_z;
                float h2_x, h2_y, h2_z;
                float lcx, lcy, lcz;
                C_H(bx2, by2, bz2, out c2_x, out c2_y, out c2_z, out h2_x, out h2_y, out h2_z);

                // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
                // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
                float os2_x = 0, os2_y = 0, os2_z = 0;
                float l2m2 = 1f;
                int sf2 = 0;
                if (CSw(f2, bx2 + c2_x, by2 + c2_y, bz2 + c2_z, ref os2_x, ref os2_y, ref os2_z, ref sf2) && CFS(sf2))
                {
                    uint oc2 = 0;
                    COC(src, sf2, os2_x, os2_y, os2_z, ref oc2, out sx, out sy);
                    l2m2 = (float)(1d - ((oc2 >> 24) & 0xff) * (double)alpha_base / 255d);
                }

                // テクスチャ座標と単位接線ベクトル
                CT_T(bx2, bz2, cylinder_w_scale, cylinder_d_scale, out lcx, out lcy, out lcz);
                Ling(hilight_on, c2_x, c2_y, c2_z, light_x, light_y, light_z, h2_x, h2_y, h2_z,
                    st_x, st_y, st_z, atx, aty, atz, lcx, lcy, lcz, bx2, by2, bz2, light_strong * l2m2, light_color, ref lc);
            }

            if ((lc & 0xff000000) == 0) return;
            c = BCF2(c, lc);
        }
        /// <summary>
        /// Face visibility: 1 top, 2 body, 3 bottom; any other id is hidden.
        /// </summary>
        private bool CFS(int f)
        {
            return (cylinder_face_top && f == 1)
                || (cylinder_face_body && f == 2)
                || (cylinder_face_bottom && f == 3);
        }
        /// <summary>
        /// Samples the texture only for visible faces; for hidden faces c keeps its value and the
        /// coordinates are -1.
        /// </summary>
        private void COC(Surface src, int f, float px, float py, float pz, ref uint c, out float sx, out float sy)
        {
            if (CFS(f))
            {
                CMC(px, py, pz, out sx, out sy); // テクスチャUVを取得し、UVからピクセルを取得する。
                c = SgS(src, sx, sy);
            }
            else
            {
                sx = -1; sy = -1;
            }
        }
        /// <summary>
        /// Cylinder shadow test like SSw, but the crossing farther along the light direction, whose
        /// face id lands in f2, must be on a visible face, and a crossing on a face other than f
        /// counts even within the 0.005 squared distance.
        /// </summary>
        private bool CSw(int f, float px, float py, float pz, ref float bx, ref float by, ref float bz, ref int f2)
        {
            float bz0 = 0, bz1 = 0;
            float lcx = light_x + px, lcy = light_y + py, lcz = light_z + pz;
            double ldi = (double)light_x * light_x + (double)light_y * light_y + (double)light_z * light_z;
            int f1 = 0;

            // Reset first so a miss reports face 0, which CFS treats as hidden.
            f2 = 0;
            if (LC3CP(0, 0, 0, cylinder_radius, cylinder_height, -cylinder_height, px, py, pz, lcx, lcy, lcz, cylinder_wd2,
                ref f1, ref f2, ref bz0, ref bz1, ref bz, ref bx, ref by, ref bz)
                && CFS(f2))
            {
                double vax = bx - px, vay = by - py, vaz = bz - pz;
                double vbx = bx - lcx, vby = by - lcy, vbz = bz - lcz;
                double l2 = vax * vax + vay * vay + vaz * vaz;
                double lb2 = vbx * vbx + vby * vby + vbz * vbz;
                if (f != f2 || (l2 > 0.005))
                {
                    if (lb2 < l2 || lb2 < ldi)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Cylinder texture coordinates: plane (4) and flat (3) project along y onto x and z;
        /// otherwise longitude atan2(x, z) gives columns and height gives rows. Example: no caps
        /// and y = 0 give sy = h2 - 0.5, the centre row.
        /// </summary>
        private void CMC(float x, float y, float z, out float sx, out float sy) /* 3D->2D */
        {
            float x2 = x / cylinder_w_scale, y2 = y, z2 = z / cylinder_d_scale;

            if (cylinder_map == 4) // plane
            {
                sx = x2 * cylinder_w_scale / cylinder_tex_scale;
                sx = sx + w2 - 0.5f;
                sy = z2 * cylinder_d_scale / cylinder_tex_scale;
                sy = sy + h2 - 0.5f;
                return;
            }
            else if (cylinder_map == 3) // flat
            {
                sx = x2 / plane_rw;
                sx = sx + w2 - 0.5f;
                sy = z2 / plane_rd;
                sy = sy + h2 - 0.5f;
                return;
            }
            sx = (float)Math.Atan2(x2, z2) / cylinder_rw;
            sx = sx + w2 - 0.5f;
            // y divided by world height per row, then shifted by cylinder_rh_diff for unequal
            // caps.
            sy = y2 / cylinder_rh + cylinder_rh_diff;
            sy = sy + h2 - 0.5f;
        }
        /// <summary>
        /// Shading normal on a cylinder face; v = 1 gives the outward normal and v = -1 the inward
        /// one for far walls. The body normal is horizontal except near unrounded ends; caps use
        /// the ellipsoid gradient or a plain +/-y, with flat disc rims bent outward when rounding
        /// is on.
        /// </summary>
        private void CF2N(int f, int v, float px, float py, float pz, out float nx, out float ny, out float nz) /* 単位曲面の法線ベクトルを計算する */
        {
            float r = cylinder_edge_round;
            float px2 = px * v, py2 = 0, pz2 = pz / cylinder_dw2 * v; // 既存の足の法線。
            VN(px2, py2, pz2, out px2, out py2, out pz2); // 正規化
            // Example: cylinder_height 212 and r 20 give ah = 192, so the last 20 units at each
            // end are bent.
            float ah = cylinder_height < r ? 0 : (cylinder_height - r); // 丸い部分以外の直線部分のY座標位置
            if (f == 2) // body
            {
                // 丸み付け処理
                if (r > 0)
                {
                    if (py < -ah && !cylinder_top_sphere)
                    {
                        // Tilts toward the top end: at py = -202 with ah 192 and r 20, vy = -0.5,
                        // mixed with the unit horizontal normal and renormalised.
                        float vy = (py + ah) / r;
                        VN(px2, vy * v, pz2, out nx, out ny, out nz);
                        return;
                    }
                    else if (py > ah && !cylinder_bottom_sphere)
                    {
                        float vy = (py - ah) / r;
                        VN(px2, vy * v, pz2, out nx, out ny, out nz);
                        return;
                    }
                }
                nx = px2; ny = py2; nz = pz2;
            }
            else if (f == 1) // top
            {
                if (cylinder_top_sphere)
                {
                    // Gradient of the cap ellipsoid centred at y = -cylinder_height, with the same
                    // per-axis weighting as PF2N.
                    VN(px * v, (py + cylinder_height) / cylinder_top_hw2 * v, pz / cylinder_dw2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = -1 * v; nz = 0;
                }
            }
            else
            {
                if (cylinder_bottom_sphere)
                {
                    VN(px * v, (py - cylinder_height) / cylinder_bottom_hw2 * v, pz / cylinder_dw2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = 1 * v; nz = 0;
                }
            }

            // 平らな上下面の縁に丸みを付ける場合。
            float ox = 0, oz = 0;
            // LC2CP follows the horizontal normal outward from the point to the disc's elliptic
            // rim; d is how far the point lies inside that rim, measured as distance from the
            // axis.
            if (r > 0 && ((f == 1 && !cylinder_top_sphere) || (f == 3 && !cylinder_bottom_sphere))
                && LC2CP(0, 0, cylinder_radius, px - px2, pz - pz2, px, pz, cylinder_wd2, ref ox, ref oz)) // 法線を求める
            {
                double onz = Math.Sqrt((double)ox * ox + (double)oz * oz);
                double pnz = Math.Sqrt((double)px * px + (double)pz * pz);
                double d = onz - pnz; // 球の内側に入っている長さを求める。
                if (d < r)
                {
                    // Within r of the rim the horizontal normal is blended in: 5 units inside with
                    // r = 20 gives vp = 0.75, added to the flat ny and renormalised.
                    double vp = (-d + r) / r; // 割合
                    float cx = px2 * (float)vp, cz = pz2 * (float)vp; // 法線ベクトルをする。
                    VN(cx, ny, cz, out nx, out ny, out nz);
                }
            }
        }

        /// <summary>
        /// Box version of SRa.
        /// </summary>
        private void BRa(Surface dst, Surface src, Rectangle rect, EffectPluginConfigToken token)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                float py = (y - h2 + 0.5f) - move_y;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    float px = ((x - w2 + 0.5f) - move_x);
                    uint c = 0;
                    BSa(src, px, py, ref c);
                    dst[x, y] = ColorBgra.FromUInt32(c);
                }
            }
        }
        /// <summary>
        /// Same supersampling as SSa, sampling through BMp.
        /// </summary>
        private void BSa(Surface src, float X, float Y, ref uint c)
        {
            if (!aa_on || aa == 0)
            {
                BMp(src, X, Y, ref c);
                return;
            }

            int n = aa + 1;
            float d = 1f / (n);
            float n2 = n * n;
            float r = 0, g = 0, b = 0, a = 0;
            float py = (float)(Y - 0.5 + 0.5 * d);
            float pxx = (float)(X - 0.5 + 0.5 * d);
            for (int j = 0; j < n; ++j)
            {
                float px = pxx;
                for (int i = 0; i < n; ++i)
                {
                    uint bp = 0;
                    BMp(src, px, py, ref bp);
                    if (bp != 0)
                    {
                        float la = ((bp >> 24) & 0xff) / n2;
                        a += la;
                        r += ((bp >> 16) & 0xff) * la;
                        g += ((bp >> 8) & 0xff) * la;
                        b += ((bp) & 0xff) * la;
                    }

                    px += d;
                }

                py += d;
            }

            uint ab = (uint)a;
            if (ab != 0)
            {
                uint rb = (uint)(r / a);
                uint gb = (uint)(g / a);
                uint bb = (uint)(b / a);
                c = ((ab & 0xff) << 24) | ((rb & 0xff) << 16) | ((gb & 0xff) << 8) | (bb & 0xff);
            }
            else
            {
                c = 0;
            }
        }
        /// <summary>
        /// Colour for one sample ray through the box. The ray direction is left unnormalised;
        /// LBSCPt finds the entry face (v = 1) and exit face (v = -1) and the hits on them, then
        /// each visible face is textured, lit and composited like the cylinder.
        /// </summary>
        private void BMp(Surface src, float X, float Y, ref uint c)
        {
            float bx1 = 0, by1 = 0, bz1 = 0; // １つ目の交点
            float bx2 = 0, by2 = 0, bz2 = 0; // ２つ目の交点
            float atx = 0, aty = 0, atz = 0, thx = 0, thy = 0, thz = 0;
            float c_x = 0, c_y = 0, c_z = 0, h_x = 0, h_y = 0, h_z = 0;
            uint lc = 0; // 裏側の色

            // 視線位置も回転させる。
            int n1 = 1;
            float px, py, pz;
            Qtr(X, Y, projective_z, out px, out py, out pz);

            // 視点から回転させた単位位置ベクトルを使わずに交点を求める。
            double xk = px - location_x;
            double yk = py - location_y;
            double zk = pz - location_z;

            // 交点=物体面
            int fa = LBSCPt(n1, location_x, location_y, location_z, xk, yk, zk, ref bx1, ref by1, ref bz1);
            // No entry face means the ray misses the box.
            if (fa == 0) return;
            int fb = LBSCPt(-n1, location_x, location_y, location_z, xk, yk, zk, ref bx2, ref by2, ref bz2);

            // 単位法線ベクトルを求める。
            if (BFS(fa))
            {
                float sx, sy;
                BOC(src, fa, bx1, by1, bz1, ref c, out sx, out sy);
                if (c != 0)
                {
                    // 法線計算
                    BF2N(fa, n1, bx1, by1, bz1, out thx, out thy, out thz);
                    float tt_x = thx, tt_y = thy, tt_z = thz;

                    // 視線、反射光
                    float lcx, lcy, lcz;
                    C_H(bx1, by1, bz1, out c_x, out c_y, out c_z, out h_x, out h_y, out h_z);

                    // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
                    // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
                    float os_x = 0, os_y = 0, os_z = 0;
                    float l2m = 1f;
                    int f1 = fa; // フラグ1
                    // The shadow ray starts just off the surface, one unit toward the camera.
                    if (BSw(fa, ref f1, bx1 + c_x, by1 + c_y, bz1 + c_z,
                        ref os_x, ref os_y, ref os_z) && BFS(f1))
                    {
                        uint oc = 0;
                        BOC(src, f1, os_x, os_y, os_z, ref oc, out sx, out sy);
                        l2m = (float)(1d - ((oc >> 24) & 0xff) * (double)alpha_base / 255d);
                    }

                    // テクスチャ座標と単位接線ベクトル
                    BF2T(fa, bx1, by1, bz1, out lcx, out lcy, out lcz);
                    Ling(hilight_on, c_x, c_y, c_z, light_x, light_y, light_z, h_x, h_y, h_z,
                        thx, thy, thz, tt_x, tt_y, tt_z, lcx, lcy, lcz, bx1, by1, bz1, light_strong * l2m, light_color, ref c);
                }
            }

            if (!BFS(fb) || (((c >> 24) & 0xff) >= 248)) return;
            else
            {
                float sx, sy;
                BOC(src, fb, bx2, by2, bz2, ref lc, out sx, out sy);
                if (lc == 0) return;

                // 法線計算
                BF2N(fb, -n1, bx2, by2, bz2, out atx, out aty, out atz);
                float st_x = atx, st_y = aty, st_z = atz;

                // 視線、反射光
                float c2_x, c2_y, c2_z;
                float h2_x, h2_y, h2_z;
                float lcx, lcy, lcz;
                C_H(bx2, by2, bz2, out c2_x, out c2_y, out c2_z, out h2_x, out h2_y, out h2_z);

                // 照明位置からサンプル座標へ向かうベクトルを計算して、照明と同じ側に何かあるか調べて、
                // 物体表面と照明の間にわずかでも他の物体が挟まっていたら光で照らさない。
                float os2_x = 0, os2_y = 0, os2_z = 0;
                float l2m2 = 1f;
                int f2 = fb; // フラグ2
                if (BSw(fb, ref f2, bx2 + c2_x, by2 + c2_y, bz2 + c2_z,
                    ref os2_x, ref os2_y, ref os2_z) && BFS(f2))
                {
                    uint oc2 = 0;
                    BOC(src, f2, os2_x, os2_y, os2_z, ref oc2, out sx, out sy);
                    l2m2 = (float)(1d - ((oc2 >> 24) & 0xff) * (double)alpha_base / 255d);
                }

                // テクスチャ座標と単位接線ベクトル
                BF2T(fb, bx2, by2, bz2, out lcx, out lcy, out lcz);
                Ling(hilight_on, c2_x, c2_y, c2_z, light_x, light_y, light_z, h2_x, h2_y, h2_z,
                    st_x, st_y, st_z, atx, aty, atz, lcx, lcy, lcz, bx2, by2, bz2, light_strong * l2m2, light_color, ref lc);
            }

            if ((lc & 0xff000000) == 0) return;
            c = BCF2(c, lc);
        }
        /// <summary>
        /// Texture lookup only for visible faces; hidden faces leave c unchanged.
        /// </summary>
        private void BOC(Surface src, int f, float px, float py, float pz, ref uint c, out float sx, out float sy)
        {
            if (BFS(f))
            {
                BMC(f, px, py, pz, out sx, out sy); // テクスチャUVを取得し、UVからピクセルを取得する。
                c = SgS(src, sx, sy);
            }
            else
            {
                sx = 0; sy = 0;
            }
        }
        /// <summary>
        /// Face id to visibility flag; 0 or any unknown id is hidden.
        /// </summary>
        private bool BFS(int f)
        {
            return (f == 1 && box_face_left) || (f == 2 && box_face_right) || (f == 3 && box_face_top)
                || (f == 4 && box_face_bottom) || (f == 5 && box_face_rear) || (f == 6 && box_face_front);
        }
        /// <summary>
        /// Box shadow test: bf receives the id of the face where the line from the point along the
        /// light direction leaves the box (0 for none); the same distance rules as CSw then apply.
        /// </summary>
        private bool BSw(int f, ref int bf, float px, float py, float pz, ref float bx, ref float by, ref float bz)
        {
            float lcx = light_x + px, lcy = light_y + py, lcz = light_z + pz;
            double ldi = (double)light_x * light_x + (double)light_y * light_y + (double)light_z * light_z;

            bf = LBSCPt(-1, px, py, pz, light_x, light_y, light_z, ref bx, ref by, ref bz);
            if (bf != 0)
            {
                double vax = bx - px, vay = by - py, vaz = bz - pz;
                double vbx = bx - lcx, vby = by - lcy, vbz = bz - lcz;
                double l2 = vax * vax + vay * vay + vaz * vaz;
                double lb2 = vbx * vbx + vby * vby + vbz * vbz;
                if (f != bf || (l2 > 0.005))
                {
                    if (lb2 < l2 || lb2 < ldi)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Box texture coordinates by map index: 10 plane, 9 flat, 1 dice cross, 2 proportional
        /// dice, 3-5 sphere-style, 6-8 cylinder-style, anything else the whole image per face.
        /// </summary>
        private void BMC(int f, float px, float py, float pz, out float sx, out float sy)
        {
            // 直方体・テクスチャ座標計算。
            if (box_map == 10) // plane
            {
                // Plane and flat project x and y and ignore z, so front and rear show the same
                // texels.
                sx = px / box_tex_scale;
                sx = sx + w2 - 0.5f;
                sy = py / box_tex_scale;
                sy = sy + h2 - 0.5f;
            }
            else if (box_map == 9) // flat
            {
                sx = px / plane_rw;
                sx = sx + w2 - 0.5f;
                sy = py / plane_rh;
                sy = sy + h2 - 0.5f;
            }
            else if (box_map == 1) // dice_x
            {
                BTxD_X(f, px, py, pz, out sx, out sy);
            }
            else if (box_map == 2) // dice_full
            {
                BTxD_F(f, px, py, pz, out sx, out sy);
            }
            else if (box_map >= 3 && box_map <= 5) // sphere
            {
                BTxS(f, px, py, pz, out sx, out sy);
            }
            else if (box_map >= 6 && box_map <= 8) // cylind.
            {
                BTxC(f, px, py, pz, out sx, out sy);
            }
            else // all_tex
            {
                BTxA(f, px, py, pz, out sx, out sy);
            }
        }
        /// <summary>
        /// Every face gets the whole image: face coordinates 0..1 stretch over width and height.
        /// </summary>
        private void BTxA(int f, float px, float py, float pz, out float sx, out float sy)
        {
            float bfx;
            float bfy;
            BFC(f, px, py, pz, out bfx, out bfy);
            sx = (float)(bfx * width - 0.5);
            sy = (float)(bfy * height - 0.5);
        }
        /// <summary>
        /// Cross layout on a 4 x 3 grid of cells when type_all: left (0,1), top (1,0), front (1,1),
        /// right (2,1), bottom (1,2), rear (3,1). Example 800x600: cells 200x150, and the front
        /// centre gives sx = 1.5*200 - 0.5 = 299.5, sy = 224.5.
        /// </summary>
        private void BTxD_X(int f, float px, float py, float pz, out float sx, out float sy)
        {
            float bfx;
            float bfy;
            BFC(f, px, py, pz, out bfx, out bfy);

            float w4 = width / (type_all ? 4 : 2);
            float h3 = height / (type_all ? 3 : 2);
            int a;
            int b;
            if (f == 1) { a = 0; b = 1; }
            else if (f == 2) { a = 2; b = 1; }
            else if (f == 3) { a = 1; b = 0; }
            else if (f == 4) { a = 1; b = 2; }
            else if (f == 5) { a = 3; b = 1; }
            else { a = 1; b = 1; }
            sx = (float)(((double)a + bfx) * w4 - 0.5);
            sy = (float)(((double)b + bfy) * h3 - 0.5);
        }
        /// <summary>
        /// Cross layout with cells sized by the box's own half-extents instead of equal cells; with
        /// type_all the layout is 2(d+w) wide and 2d+h tall.
        /// </summary>
        private void BTxD_F(int f, float px, float py, float pz, out float sx, out float sy)
        {
            float bfx;
            float bfy;
            BFC(f, px, py, pz, out bfx, out bfy);

            // 1面の幅・高さを求める。
            float wLen = (float)(((double)box_depth + box_width) * (type_all ? 2 : 1));
            // Example: w = h = d = 100 gives 400 by 300, the same proportions as the 4 x 3 grid; a
            // deeper box widens the side, top and bottom cells.
            float hLen = box_depth * (type_all ? 2f : 1) + box_height;

            float a, b, c, d;
            if (f == 1) { a = 0; b = box_depth; c = box_depth; d = box_height; }
            else if (f == 2) { a = box_depth + box_width; b = box_depth; c = box_depth; d = box_height; }
            else if (f == 3) { a = box_depth; b = 0; c = box_width; d = box_depth; }
            else if (f == 4) { a = box_depth; b = box_depth + box_height; c = box_width; d = box_depth; }
            else if (f == 5) { a = box_depth * 2 + box_width; b = box_depth; c = box_width; d = box_height; }
            else { a = box_depth; b = box_depth; c = box_width; d = box_height; }
            // a and b are the cell's corner and c and d its size in layout units; the sum is
            // scaled to image pixels.
            sx = (float)((a + (double)bfx * c) / wLen * width - 0.5);
            sy = (float)((b + (double)bfy * d) / hLen * height - 0.5);
        }
        /// <summary>
        /// Sphere-style unwrap of the box. Horizontally the point is followed around the perimeter:
        /// within 45 degrees of +z it is projected onto the front face, nearer the sides it adds
        /// the distance along the side from the front corner, and toward the rear the remaining
        /// width, giving a signed arc length in +/-2(w+d).
        /// </summary>
        private void BTxS(int f, float px, float py, float pz, out float sx, out float sy)
        {
            float x1 = px / box_w_scale, z1 = pz / box_d_scale;
            float wd_sc = px == 0 ? 0 : (box_width / Math.Abs(px));
            float dd_sc = pz == 0 ? 0 : (box_depth / Math.Abs(pz));
            // Angle around y of the scaled x and z, as a fraction of pi: 0 straight ahead, 0.25 at
            // 45 degrees, 1 straight behind.
            float ag = Math.Abs((float)Math.Atan2(x1, z1)) / pi;
            float x2 = ag <= 0.25 ? Math.Abs(px) * dd_sc :
                (ag <= 0.75 ? (box_width + (-pz * wd_sc + box_depth))
                    : (float)(box_width + box_depth * 2d + (box_width - (double)Math.Abs(px) * dd_sc)));
            if (px < 0) x2 = -x2;
            sx = x2 / sphere_rw;
            sx = sx + w2 - 0.5f;

            // Vertically, steep points (elevation of at least 45 degrees) get box_height plus a
            // share of the box_top band; others get their height projected onto the side at the
            // nearer horizontal scale.
            float y1 = py / box_h_scale;
            float hd_sc = py == 0 ? 0 : (box_height / Math.Abs(py));
            float w_sc, n;
            if (wd_sc < dd_sc) { w_sc = wd_sc; n = Math.Abs(x1); }
            else { w_sc = dd_sc; n = Math.Abs(z1); }
            float y2 = Math.Abs((float)Math.Atan2(Math.Abs(y1), n)) / pi2 >= 0.5 ? box_height + (box_top - (w_sc == 0 ? 0 : box_top / w_sc) * hd_sc) : Math.Abs(py) * w_sc;
            if (py < 0) y2 = -y2;
            sy = y2 / sphere_rh;
            sy = sy + h2 - 0.5f;
        }
        /// <summary>
        /// Cylinder-style unwrap: the same perimeter arc length as BTxS for columns, with rows
        /// taken straight from y.
        /// </summary>
        private void BTxC(int f, float px, float py, float pz, out float sx, out float sy)
        {
            float x1 = px / box_w_scale, z1 = pz / box_d_scale;
            float wd_sc = px == 0 ? 0 : (box_width / Math.Abs(px));
            float dd_sc = pz == 0 ? 0 : (box_depth / Math.Abs(pz));
            float ag = Math.Abs((float)Math.Atan2(x1, z1)) / pi;
            float x2 = ag <= 0.25 ? Math.Abs(px) * dd_sc :
                (ag <= 0.75 ? (box_width + (-pz * wd_sc + box_depth))
                    : (float)(box_width + box_depth * 2d + (box_width - (double)Math.Abs(px) * dd_sc)));
            if (px < 0) x2 = -x2;
            sx = x2 / cylinder_rw;

            sy = py / cylinder_rh;
            sx = sx + w2 - 0.5f;
            sy = sy + h2 - 0.5f;
        }
        /// <summary>
        /// Face-local coordinates in 0..1 by central projection from the box centre: the two
        /// in-plane scaled coordinates are divided by twice the face's own axis value. Example
        /// front face: x2/z2 runs -1..1, so x runs 0..1 from the left edge to the right.
        /// </summary>
        private void BFC(int f, float px, float py, float pz, out float x, out float y)
        {
            float x2 = px / box_w_scale, y2 = py / box_h_scale, z2 = pz / box_d_scale;
            // 左
            if (f == 1)
            {
                x = (float)(0.5 - z2 / (2d * x2));
                y = (float)(0.5 - y2 / (2d * x2));
            }
            // 右
            else if (f == 2)
            {
                x = (float)(0.5 - z2 / (2d * x2));
                y = (float)(0.5 + y2 / (2d * x2));
            }
            // 上
            else if (f == 3)
            {
                x = (float)(0.5 - x2 / (2d * y2));
                y = (float)(0.5 - z2 / (2d * y2));
            }
            // 下
            else if (f == 4)
            {
                x = (float)(0.5 + x2 / (2d * y2));
                y = (float)(0.5 - z2 / (2d * y2));
            }
            // 後
            else if (f == 5)
            {
                x = (float)(0.5 + x2 / (2d * z2));
                y = (float)(0.5 - y2 / (2d * z2));
            }
            // 前
            else
            {
                x = (float)(0.5 + x2 / (2d * z2));
                y = (float)(0.5 + y2 / (2d * z2));
            }
        }
        /// <summary>
        /// Shading normal on a box face. Without rounding it is the face's axis times v; with
        /// rounding r it points from an inner box shrunk by r to the hit, tilting toward the
        /// neighbour face near edges. Example r = 10, box_depth 100 (dz = 90), left face at pz =
        /// 95: (-10, 0, 5) normalises to (-0.894, 0, 0.447).
        /// </summary>
        private void BF2N(int f, int v, float px, float py, float pz, out float nx, out float ny, out float nz) /* x,y,z : 交点 */
        {
            float r = box_edge_round;
            // Inner box half-extents; 0 when r exceeds the extent.
            float dz = box_depth < r ? 0 : (box_depth - r);
            float wx = box_width < r ? 0 : (box_width - r);
            float hy = box_height < r ? 0 : (box_height - r);
            // 直方体
            // 左
            if (f == 1)
            {
                if (r > 0)
                {
                    float x2 = -r;
                    float y2 = 0;
                    float z2 = 0;
                    if (pz < -dz) z2 = pz + dz;
                    else if (pz > dz) z2 = pz - dz;
                    if (py < -hy) y2 = py + hy;
                    else if (py > hy) y2 = py - hy;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = -1 * v; ny = 0; nz = 0;
                }
            }
            // 右
            else if (f == 2)
            {
                if (r > 0)
                {
                    float x2 = r;
                    float y2 = 0;
                    float z2 = 0;
                    if (pz < -dz) z2 = pz + dz;
                    else if (pz > dz) z2 = pz - dz;
                    if (py < -hy) y2 = py + hy;
                    else if (py > hy) y2 = py - hy;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 1 * v; ny = 0; nz = 0;
                }
            }
            // 上
            else if (f == 3)
            {
                if (r > 0)
                {
                    float x2 = 0;
                    float y2 = -r;
                    float z2 = 0;
                    if (px < -wx) x2 = px + wx;
                    else if (px > wx) x2 = px - wx;
                    if (pz < -dz) z2 = pz + dz;
                    else if (pz > dz) z2 = pz - dz;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = -1 * v; nz = 0;
                }
            }
            // 下
            else if (f == 4)
            {
                if (r > 0)
                {
                    float x2 = 0;
                    float y2 = r;
                    float z2 = 0;
                    if (px < -wx) x2 = px + wx;
                    else if (px > wx) x2 = px - wx;
                    if (pz < -dz) z2 = pz + dz;
                    else if (pz > dz) z2 = pz - dz;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = 1 * v; nz = 0;
                }
            }
            // 後
            else if (f == 5)
            {
                if (r > 0)
                {
                    float x2 = 0;
                    float y2 = 0;
                    float z2 = -r;
                    if (px < -wx) x2 = px + wx;
                    else if (px > wx) x2 = px - wx;
                    if (py < -hy) y2 = py + hy;
                    else if (py > hy) y2 = py - hy;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = 0; nz = -1 * v;
                }
            }
            // 前
            else
            {
                if (r > 0)
                {
                    float x2 = 0;
                    float y2 = 0;
                    float z2 = r;
                    if (px < -wx) x2 = px + wx;
                    else if (px > wx) x2 = px - wx;
                    if (py < -hy) y2 = py + hy;
                    else if (py > hy) y2 = py - hy;
                    VN(x2 * v, y2 * v, z2 * v, out nx, out ny, out nz);
                }
                else
                {
                    nx = 0; ny = 0; nz = 1 * v;
                }
            }
        }
        /// <summary>
        /// Tangent for the hit face: CT_T gets the face's two in-plane coordinates and scales, and
        /// its outputs are permuted so the tangent lies in that face's plane.
        /// </summary>
        private void BF2T(int f, float px, float py, float pz, out float tx, out float ty, out float tz)
        {
            if (f == 1 || f == 2) CT_T(pz, py, box_d_scale, box_h_scale, out tz, out tx, out ty);
            else if (f == 3 || f == 4) CT_T(px, pz, box_w_scale, box_d_scale, out tx, out ty, out tz);
            else CT_T(px, py, box_w_scale, box_h_scale, out tx, out tz, out ty);
        }

        /// <summary>
        /// Finds which box face a line crosses: with v = 1 the face it enters through, with v = -1
        /// the one it leaves by. A face is tried only when the direction's sign along its axis
        /// matches, and the first face in this order whose bounds contain the crossing wins; ids
        /// are 1 -x, 2 +x, 3 -y, 4 +y, 5 -z, 6 +z, and 0 means no hit.
        /// </summary>
        private int LBSCPt(int v, float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            int n1 = 1;
            int n2 = 2;
            int n3 = 3;
            int n4 = 4;
            int n5 = 5;
            int n6 = 6;
            if (x21 * v > 0 && B_x0(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n1;
            }
            if (x21 * v < 0 && B_x1(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n2;
            }
            if (y21 * v > 0 && B_y0(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n3;
            }
            if (y21 * v < 0 && B_y1(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n4;
            }
            if (z21 * v > 0 && B_z0(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n5;
            }
            if (z21 * v < 0 && B_z1(x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz))
            {
                return n6;
            }
            return 0;
        }
        /// <summary>
        /// Plane x = -box_width with outward normal -x; accepted only when the crossing lies inside
        /// the face's half-open y and z ranges.
        /// </summary>
        private bool B_x0(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = -box_width, y0 = 0, z0 = 0;
            float nx = -1, ny = 0, nz = 0;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && py >= -box_height && py < box_height
                && pz >= -box_depth && pz < box_depth) return true;

            return false;
        }
        private bool B_x1(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = box_width, y0 = 0, z0 = 0;
            float nx = 1, ny = 0, nz = 0;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && py >= -box_height && py < box_height
                && pz >= -box_depth && pz < box_depth) return true;

            return false;
        }
        private bool B_y0(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = 0, y0 = -box_height, z0 = 0;
            float nx = 0, ny = -1, nz = 0;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && px >= -box_width && px < box_width
                && pz >= -box_depth && pz < box_depth) return true;

            return false;
        }
        private bool B_y1(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = 0, y0 = box_height, z0 = 0;
            float nx = 0, ny = 1, nz = 0;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && px >= -box_width && px < box_width
                && pz >= -box_depth && pz < box_depth) return true;

            return false;
        }
        private bool B_z0(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = 0, y0 = 0, z0 = -box_depth;
            float nx = 0, ny = 0, nz = -1;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && px >= -box_width && px < box_width
                && py >= -box_height && py < box_height) return true;

            return false;
        }
        private bool B_z1(float x1, float y1, float z1, double x21, double y21, double z21, ref float px, ref float py, ref float pz)
        {
            float x0 = 0, y0 = 0, z0 = box_depth;
            float nx = 0, ny = 0, nz = 1;
            if (LPCP(x0, y0, z0, nx, ny, nz, x1, y1, z1, x21, y21, z21, ref px, ref py, ref pz)
                && px >= -box_width && px < box_width
                && py >= -box_height && py < box_height) return true;

            return false;
        }
        /// <summary>
        /// Line-plane crossing: t = ((p0 - p1) . n) / (d . n), point = p1 + t*d; parallel lines
        /// return false, and t is not limited in sign. Example: plane x = -100, n = (-1,0,0), start
        /// (0,0,400), d = (-50,0,-400): t = 100/50 = 2, point (-100,0,-400).
        /// </summary>
        private bool LPCP(float x0, float y0, float z0, float nx, float ny, float nz, float x1, float y1, float z1, double x21, double y21, double z21,
            ref float px, ref float py, ref float pz) /* 直線と平面の交点 */
        {
            double i21 = x21 * nx + y21 * ny + z21 * nz;
            if (i21 == 0) return false;
            else
            {
                double x10 = (double)x0 - x1, y10 = (double)y0 - y1, z10 = (double)z0 - z1;
                double i1210 = x10 * nx + y10 * ny + z10 * nz;
                double d = i1210 / i21;
                px = x1 + (float)(d * x21);
                py = y1 + (float)(d * y21);
                pz = z1 + (float)(d * z21);
                return true;
            }
        }
        /// <summary>
        /// Line against an axis-aligned ellipsoid centred at (x0,y0,z0): with d = p2 - p1 and
        /// weights on y and z, solves a t^2 + 2b t + c = 0 in half-b form, writing the hit at the
        /// smaller t first. Example: unit weights, r = 1, from (0,0,5) toward (0,0,4): a = 1, b =
        /// -5, c = 24, roots 4 and 6, hits z = 1 then z = -1.
        /// </summary>
        private bool LSCP(float x0, float y0, float z0, float r, float x1, float y1, float z1, float x2, float y2, float z2,
            float wh_scale, float wd_scale, ref float px1, ref float py1, ref float pz1, ref float px2, ref float py2, ref float pz2) /* 3次元の球体と直線の交点 */
        {
            // Equal points give no direction, and a zero radius or weight gives a degenerate
            // surface, so both report no hit.
            if (x1 == x2 && y1 == y2 && z1 == z2) return false;
            if (r == 0 || wh_scale == 0 || wd_scale == 0) return false;
            double xb = (double)x2 - x1, yb = (double)y2 - y1, zb = (double)z2 - z1;
            double xa = (double)x1 - x0, ya = (double)y1 - y0, za = (double)z1 - z0;
            double a = xb * xb + wh_scale * yb * yb + wd_scale * zb * zb;
            if (a == 0) return false;
            double b = xb * xa + wh_scale * yb * ya + wd_scale * zb * za;
            double c = xa * xa + wh_scale * ya * ya + wd_scale * za * za - (double)r * r;
            double dt = b * b - a * c;
            // A negative discriminant means the line misses; zero gives a tangent with both hits
            // equal.
            if (dt < 0) return false;
            double d1 = Math.Sqrt(dt);
            double d2 = (-b - d1) / a;
            double d3 = (-b + d1) / a;
            px1 = x1 + (float)(d2 * xb);
            py1 = y1 + (float)(d2 * yb);
            pz1 = z1 + (float)(d2 * zb);
            px2 = x1 + (float)(d3 * xb);
            py2 = y1 + (float)(d3 * yb);
            pz2 = z1 + (float)(d3 * zb);
            return true;
        }
        /// <summary>
        /// Line against a capped elliptic cylinder along y. The infinite wall is solved first as a
        /// 2D quadratic in x and z, and its two crossings are clipped to y in [l, h]; crossings
        /// beyond an end are replaced by the flat end, interpolated along the line, or, when that
        /// end has a cap, by the cap ellipsoid's hit. Face ids: 1 for the l end, 2 the wall, 3 the
        /// h end.
        /// </summary>
        private bool LC3CP(float x0, float y0, float z0, float r, float ht, float hb, float x1, float y1, float z1, float x2, float y2, float z2, float scale, ref int f1, ref int f2,
            ref float px1, ref float py1, ref float pz1, ref float px2, ref float py2, ref float pz2) /* 円柱 */
        {
            if (r == 0 || scale == 0 || ht == hb) return false;
            float h, l;
            if (ht > hb) { h = ht; l = hb; }
            else { h = hb; l = ht; }
            double xb = (double)x2 - x1, yb = (double)y2 - y1, zb = (double)z2 - z1;
            double xa = (double)x1 - x0, za = (double)z1 - z0;
            // A line parallel to the axis returns no hit.
            if (xb == 0 && zb == 0) return false;
            double al = xb * xb + scale * zb * zb;
            if (al == 0) return false;
            double be = xb * xa + scale * zb * za;
            double ga = xa * xa + scale * za * za - (double)r * r;
            double dt = be * be - al * ga;
            if (dt < 0) return false;
            double sr = Math.Sqrt(dt);
            double d2 = (-be - sr) / al;
            double d3 = (-be + sr) / al;
            double cy1 = y1 + d2 * yb;
            double cy2 = y1 + d3 * yb;
            // Both wall crossings beyond the same flat end: the line passes the cylinder.
            if ((!cylinder_bottom_sphere && cy1 > h && cy2 > h) || (!cylinder_top_sphere && cy1 < l && cy2 < l)) return false;
            else
            {
                double cx1 = x1 + d2 * xb, cz1 = z1 + d2 * zb;
                double cx2 = x1 + d3 * xb, cz2 = z1 + d3 * zb;
                if (!cylinder_bottom_sphere && cy1 > h)
                {
                    f1 = 3;
                    // n is where the line reaches y = h as a fraction between the two wall
                    // crossings, e.g. cy1 = 250, cy2 = 150, h = 200 gives 0.5, the midpoint.
                    double n = (h - cy1) / (cy2 - cy1);
                    px1 = (float)(cx1 + (cx2 - cx1) * n);
                    py1 = h;
                    pz1 = (float)(cz1 + (cz2 - cz1) * n);
                }
                else if (!cylinder_top_sphere && cy1 < l)
                {
                    f1 = 1;
                    double n = (l - cy1) / (cy2 - cy1);
                    px1 = (float)(cx1 + (cx2 - cx1) * n);
                    py1 = l;
                    pz1 = (float)(cz1 + (cz2 - cz1) * n);
                }
                else if (cylinder_bottom_sphere && cy1 > h)
                {
                    float bpx1 = 0, bpy1 = 0, bpz1 = 0, bpx2 = 0, bpy2 = 0, bpz2 = 0;
                    // The near hit of the cap ellipsoid, centred at the end with
                    // cylinder_bottom_wh2 weighting y, replaces the wall crossing.
                    if (!LSCP(0, h, 0, r, x1, y1, z1, x2, y2, z2, cylinder_bottom_wh2, scale,
                        ref bpx1, ref bpy1, ref bpz1, ref bpx2, ref bpy2, ref bpz2)) return false;
                    f1 = 3;
                    px1 = bpx1; py1 = bpy1; pz1 = bpz1;
                }
                else if (cylinder_top_sphere && cy1 < l)
                {
                    float bpx1 = 0, bpy1 = 0, bpz1 = 0, bpx2 = 0, bpy2 = 0, bpz2 = 0;
                    if (!LSCP(0, l, 0, r, x1, y1, z1, x2, y2, z2, cylinder_top_wh2, scale,
                        ref bpx1, ref bpy1, ref bpz1, ref bpx2, ref bpy2, ref bpz2)) return false;
                    f1 = 1;
                    px1 = bpx1; py1 = bpy1; pz1 = bpz1;
                }
                else
                {
                    f1 = 2;
                    px1 = (float)cx1; py1 = (float)cy1; pz1 = (float)cz1;
                }

                if (!cylinder_bottom_sphere && cy2 > h)
                {
                    f2 = 3;
                    double n = (h - cy1) / (cy2 - cy1);
                    px2 = (float)(cx1 + (cx2 - cx1) * n);
                    py2 = h;
                    pz2 = (float)(cz1 + (cz2 - cz1) * n);
                }
                else if (!cylinder_top_sphere && cy2 < l)
                {
                    f2 = 1;
                    double n = (l - cy1) / (cy2 - cy1);
                    px2 = (float)(cx1 + (cx2 - cx1) * n);
                    py2 = l;
                    pz2 = (float)(cz1 + (cz2 - cz1) * n);
                }
                else if (cylinder_bottom_sphere && cy2 > h)
                {
                    float bpx1 = 0, bpy1 = 0, bpz1 = 0, bpx2 = 0, bpy2 = 0, bpz2 = 0;
                    // The far crossing takes the cap ellipsoid's far hit.
                    if (!LSCP(0, h, 0, r, x1, y1, z1, x2, y2, z2, cylinder_bottom_wh2, scale,
                        ref bpx1, ref bpy1, ref bpz1, ref bpx2, ref bpy2, ref bpz2)) return false;
                    f2 = 3;
                    px2 = bpx2; py2 = bpy2; pz2 = bpz2;
                }
                else if (cylinder_top_sphere && cy2 < l)
                {
                    float bpx1 = 0, bpy1 = 0, bpz1 = 0, bpx2 = 0, bpy2 = 0, bpz2 = 0;
                    if (!LSCP(0, l, 0, r, x1, y1, z1, x2, y2, z2, cylinder_top_wh2, scale,
                        ref bpx1, ref bpy1, ref bpz1, ref bpx2, ref bpy2, ref bpz2)) return false;
                    f2 = 1;
                    px2 = bpx2; py2 = bpy2; pz2 = bpz2;
                }
                else
                {
                    f2 = 2;
                    px2 = (float)cx2; py2 = (float)cy2; pz2 = (float)cz2;
                }
            }
            return f1 != 0 && f2 != 0;
        }
        /// <summary>
        /// Line against an ellipse in x-z; returns only the crossing at the larger parameter, the
        /// one ahead in the line's direction from a start inside.
        /// </summary>
        private bool LC2CP(float x0, float z0, float r, float x1, float z1, float x2, float z2, float scale, ref float px2, ref float pz2) /* 円 */
        {
            if (r == 0 || scale == 0) return false;
            double xb = (double)x2 - x1, zb = (double)z2 - z1;
            double xa = (double)x1 - x0, za = (double)z1 - z0;
            if (xb == 0 && zb == 0) return false;
            double al = xb * xb + scale * zb * zb;
            if (al == 0) return false;
            double be = xb * xa + scale * zb * za;
            double ga = xa * xa + scale * za * za - (double)r * r;
            double dt = be * be - al * ga;
            if (dt < 0) return false;
            double sr = Math.Sqrt(dt);
            double d2 = (-be + sr) / al;
            px2 = x1 + (float)(d2 * xb);
            pz2 = z1 + (float)(d2 * zb);
            return true;
        }
        /// <summary>
        /// Horizontal unit tangent built from (gzu/gx, 0, 1), with gzu = (1 - z/d^2) * w^2; where x
        /// is near zero or NaN it falls back to (1, 0, 0).
        /// </summary>
        private void CT_T(float px, float pz, float w_scale, float d_scale, out float tx, out float ty, out float tz)
        {
            float gx = px, gz = pz;
            if (float.IsNaN(gx) || (gx >= -s_Epsilon && gx <= s_Epsilon))
            {
                tx = 1; ty = 0; tz = 0;
                return;
            }
            float gzu = (float)((1 - gz / ((double)d_scale * d_scale)) * ((double)w_scale * w_scale));
            VN(gzu / gx, 0, 1, out tx, out ty, out tz);
        }
        /// <summary>
        /// Unit vector from the point to the camera, and the normalised half vector between it and
        /// the light direction, both in the shape's frame.
        /// </summary>
        private void C_H(float px, float py, float pz, out float camera_x, out float camera_y, out float camera_z, out float hx, out float hy, out float hz)
        {
            VN(location_x - px, location_y - py, location_z - pz, out camera_x, out camera_y, out camera_z); // カメラベクトルの計算
            VN(camera_x + light_x, camera_y + light_y, camera_z + light_z, out hx, out hy, out hz); // 反射光ベクトル計算
        }
        /// <summary>
        /// Shades colour c in place: each channel becomes texel * (ambient + diffuse + light
        /// passing through translucent texels) plus a specular term, clamped to 0..255; nothing
        /// changes when lighting is off. nx0 is the geometric normal and nx the shading normal.
        /// </summary>
        private void Ling(bool hilight_on, float camera_x, float camera_y, float camera_z, float light_x, float light_y, float light_z, float hx, float hy, float hz,
            float nx0, float ny0, float nz0, float nx, float ny, float nz, float tx, float ty, float tz, float px, float py, float pz, float light_strong,
            uint l, ref uint c)
        {
            if (!lighting) return;

            double cgf = (c >> 24) & 0xff;
            // alpha_base is applied here, so the written alpha includes it.
            cgf *= alpha_base; // 元の色の透過を考慮。
            double cgr = (c >> 16) & 0xff;
            double cgg = (c >> 8) & 0xff;
            double cgb = (c) & 0xff;

            double lgr = (l >> 16) & 0xff;
            double lgg = (l >> 8) & 0xff;
            double lgb = l & 0xff;

            float cosa = VD(nx0, ny0, nz0, light_x, light_y, light_z);

            // 照明ベクトルの内積=光度ではなく、cosが負の値（照明から見て裏側の面よりも鈍角）の場合。
            float cos = VD(nx, ny, nz, light_x, light_y, light_z);
            float cos1 = Math.Max(0, cos);
            // If the geometric normal faces away from the light, a tilted shading normal cannot
            // add direct light.
            if (cosa < 0) cos1 = 0;

            // 乱反射
            double diff_v = (double)light_strong * diffused_reflection;
            double rc_rs = lgr / 255 * diff_v;
            double rc_gs = lgg / 255 * diff_v;
            double rc_bs = lgb / 255 * diff_v;

            // 乱反射光表面透過光
            double rc_rs_o = 0;
            double rc_gs_o = 0;
            double rc_bs_o = 0;
            // Translucent texels also pass light arriving from behind, in proportion to 1 -
            // alpha/255 and the cosine with the reversed normal.
            if (cgf < 254)
            {
                float ot_cos = Math.Max(0, VD(-nx, -ny, -nz, light_x, light_y, light_z));
                double ot_m = Math.Max(0, 1 - cgf / 255);
                rc_rs_o = ot_m * rc_rs * ot_cos;
                rc_gs_o = ot_m * rc_gs * ot_cos;
                rc_bs_o = ot_m * rc_bs * ot_cos;
            }

            // 光度計算。
            double r = ambient + rc_rs * cos1 + rc_rs_o;
            double g = ambient + rc_gs * cos1 + rc_gs_o;
            double b = ambient + rc_bs * cos1 + rc_bs_o;

            // 比視感
            double hrc_x = 0;
            double crh_r = cgr * r;
            double crh_g = cgg * g;
            double crh_b = cgb * b;

            // 鏡面反射光(反射角と視線方向を完全に一致させなくても光度を得る方式)
            // I=Ia*ka
            // H=(V+L)/|V+L|
            // csb=ks*max{(N*H)^n,0}
            // csb=ks*max{(N*H),0}*{D(Sn,T)*G(H)*F(L)}
            bool rofkS = (cos > s_Epsilon) // 正反射光
                && (Math.Abs(hx) > s_Epsilon || Math.Abs(hy) > s_Epsilon || Math.Abs(hz) > s_Epsilon);
            // Highlights need the light in front of the surface and a non-zero half vector.
            if ((hilight_on && rofkS))
            {
                float NH = Math.Max(0, (VD(nx, ny, nz, hx, hy, hz)));
                double brd;

                // フォン陰影
                if (phong)
                {
                    // Phong exponent NH^n with the dialog's coefficient; infinity clamps to 1 and
                    // NaN to 0.
                    brd = Math.Pow(NH, specular_coefficient);
                    if (double.IsInfinity(brd)) brd = 1;
                    else if (double.IsNaN(brd)) brd = 0;
                }
                else
                {
                    // Otherwise a Cook-Torrance style product F * D * G / NE is used, with 1 in
                    // place of it when NE is near zero.
                    float EH = VD(camera_x, camera_y, camera_z, hx, hy, hz);
                    float NE = VD(nx, ny, nz, camera_x, camera_y, camera_z);

                    // フレネル項
                    double grf1 = CT_F(EH);

                    // 法線分布項
                    double grf2 = CT_D(NH, nx, ny, nz, hx, hy, hz, tx, ty, tz);

                    // 幾何減衰項
                    double grf3 = CT_G(NE, cos, EH, NH);

                    brd = (NE < -s_Epsilon || NE > s_Epsilon ? (grf2 * grf3 * grf1 / NE) : 1);
                }
                // hrc_x is a fraction of the light colour's 0..255 channels, added on top of the
                // diffuse result.
                hrc_x = (double)light_strong * specular_reflection * brd;
                if (hrc_x < 0) hrc_x = 0;
                else
                {
                    double grxr = lgr * hrc_x;
                    double grxg = lgg * hrc_x;
                    double grxb = lgb * hrc_x;
                    crh_r += grxr;
                    crh_g += grxg;
                    crh_b += grxb;
                }
            }
            if (crh_r > 255) crh_r = 255;
            if (crh_g > 255) crh_g = 255;
            if (crh_b > 255) crh_b = 255;
            if (crh_r < 0) crh_r = 0;
            if (crh_g < 0) crh_g = 0;
            if (crh_b < 0) crh_b = 0;

            // Highlights raise alpha so they show on transparent texels: alpha 100 with hrc_x 0.5
            // gives 100 + 155*0.5 + 0.5 = 178.
            double fa = (cgf + ((255 - (cgf)) * (hrc_x))) + 0.5;
            if (fa > 255) fa = 255;
            if (fa < 0) fa = 0;
            uint fac = (uint)(fa);
            uint sc = (uint)(crh_r);
            uint fbc = (uint)(crh_g);
            uint ffc = (uint)(crh_b);

            c = ((fac & 0xff) << 24) | ((sc & 0xff) << 16) | ((fbc & 0xff) << 8) | (ffc & 0xff);
        }
        /// <summary>
        /// Fresnel reflectance with g = sqrt(n^2 + c^2 - 1); t at or below epsilon returns 0.
        /// Example n = 1.5, c = 1: g = 1.5, a = 2.5, b = 0.5, d = 0.25/12.5 * (2.25/2.25 + 1) =
        /// 0.04.
        /// </summary>
        private double CT_F(float c) /* フレネル項(ガラス)：反射率を求める際に完全に反射して透過光がゼロになる時の最小角度を境に1.0と0.0が入れ替わる。 */
        {
            double R0 = refractive_index;
            double t = R0 * R0 + (double)c * c - 1;
            if (t <= s_Epsilon) return 0;
            double g = Math.Sqrt(t);
            double a = g + c;
            double b = g - c;
            double d = (b * b) / (2 * a * a) * (((c * a - 1) * (c * a - 1)) / ((c * b + 1) * (c * b + 1)) + 1);
            if (double.IsInfinity(d)) return 1;
            if (double.IsNaN(d)) return 0;
            return d;
        }
        /// <summary>
        /// Beckmann-style distribution. Isotropic: exp(-(1 - NH^2)/(s^2 NH^2)) / (s^2 NH^4), e.g.
        /// NH = 1 gives 1/s^2. Anisotropic: the half vector's part off the normal is projected on
        /// the tangent to mix the two roughness values.
        /// </summary>
        private double CT_D(float NH, float nx, float ny, float nz, float hx, float hy, float hz, float tx, float ty, float tz) /* 法線分布項：完全反射はsi=1(NH=0) */
        {
            // Both formulas divide by NH, so a near-zero NH returns before them.
            if (NH >= -s_Epsilon && NH <= s_Epsilon) // NH=0 : 完全反射。
            {
                return 1;
            }
            double s1;
            if (lustertype_isotyopy) // 等方性。
            {
                double s = isotropy;
                return 1 / (s * s * NH * NH * NH * NH) * Math.Exp(-(1 - (double)NH * NH) / (s * s * NH * NH));
            }
            else // 異方性。
            {
                double sx = anisotropy_x;
                double sy = anisotropy_y;
                float hvx = hx - NH * nx, hvy = hy - NH * ny, hvz = hz - NH * nz;
                VN(hvx, hvy, hvz, out hvx, out hvy, out hvz);
                float x_dot = VD(tx, ty, tz, hvx, hvy, hvz);
                s1 = 1 / (sx * sy * NH * NH * NH * NH) * Math.Exp(((double)x_dot * x_dot / (sx * sx) + (1 - (double)x_dot * x_dot) / (sy * sy))
                    * ((double)NH * NH - 1) / ((double)NH * NH));
            }
            if (double.IsInfinity(s1)) return 1;
            else if (double.IsNaN(s1)) return 0;
            return s1;
        }
        /// <summary>
        /// Geometric attenuation min(1, 2 NH NE / EH, 2 NH NL / EH); e.g. NH 0.9, NE 0.3, NL 0.8,
        /// EH 0.7 gives min(1, 0.771, 2.057) = 0.771.
        /// </summary>
        private double CT_G(float NE, float NL, float EH, float NH) /* 幾何減衰項 */
        {
            if (EH >= -s_Epsilon && EH <= s_Epsilon) // EH=0はNL=NH=NE=1
            {
                return 1;
            }
            double d1 = 2d * NH * NE / EH; // シャドウイング。
            double d2 = 2d * NH * NL / EH; // マスキング。
            return Math.Min(1, Math.Min(d1, d2));
        }
        /// <summary>
        /// Composites c1 over c2: the back alpha is scaled by (255 - a1)/255 with a rounded shift,
        /// then colours are averaged by alpha. Example a1 128 over opaque: a2t = 32385, a2 = (127 +
        /// 32513) &gt;&gt; 8 = 127, total 255.
        /// </summary>
        private uint BCF2(uint c1, uint c2) // 二色を合成する。c1=この色,c2=背後の色
        {
            if ((c2 & 0xff000000) == 0) return c1;
            else if ((c1 & 0xff000000) == 0) return c2;
            else
            {
                uint a1 = (c1 >> 24) & 0xff;
                uint a2t = (255 - a1) * ((c2 >> 24) & 0xff);
                uint a2 = (a2t + 128 >> 8) + a2t + 128 >> 8;
                uint a0 = a1 + a2;
                uint r, g, b;
                if (a0 == 0) { r = 0; g = 0; b = 0; }
                else
                {
                    r = (((c1 >> 16) & 0xff) * a1 + ((c2 >> 16) & 0xff) * a2) / a0;
                    g = (((c1 >> 8) & 0xff) * a1 + ((c2 >> 8) & 0xff) * a2) / a0;
                    b = (((c1) & 0xff) * a1 + ((c2) & 0xff) * a2) / a0;
                }
                uint a = a0;
                return ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
            }
        }

        /// <summary>
        /// テクスチャ画像のx,yが範囲内にあるか調べる。
        /// </summary>
        private bool RC(int left, int top, int right, int bottom, float x, float y)
        {
            // Half-open bounds: right and bottom are exclusive.
            return (x >= left && x < right && y >= top && y < bottom);
        }
        /// <summary>
        /// src上のサンプルの位置(s)が対応するテクスチャ画像データ上の位置に入る画素データを求める。
        /// </summary>
        private uint SgS(Surface src, float x, float y)
        {
            float x1 = x;
            float y1 = y;
            bool xr = x_repeat;
            bool yr = y_repeat;
            if (texture_rotate == 1) // Rotation 90°
            {
                // For 90 degrees the texture's rows become columns, rescaled by the image aspect
                // so the full range still covers the image.
                float tx = ((y + 0.5f) / src.Height) * src.Width;
                float ty = (src.Height - 1) - ((x + 0.5f) / src.Width) * src.Height;
                x1 = tx - 0.5f;
                y1 = ty + 0.5f;
                xr = y_repeat;
                yr = x_repeat;
            }
            else if (texture_rotate == 2) // Rotation 180°
            {
                float tx = (src.Width - 1) - (x + 0.5f);
                float ty = (src.Height - 1) - (y + 0.5f);
                x1 = tx + 0.5f;
                y1 = ty + 0.5f;
            }
            else if (texture_rotate == 3) // Rotation 270°
            {
                float tx = (src.Width - 1) - ((y + 0.5f) / src.Height) * src.Width;
                float ty = ((x + 0.5f) / src.Width) * src.Height;
                x1 = tx + 0.5f;
                y1 = ty - 0.5f;
                xr = y_repeat;
                yr = x_repeat;
            }

            // ドットに分割する為の作業
            int px = (int)Math.Floor(x1);
            // Fraction in 1/256 steps: x1 = 10.25 gives px 10, lx 64 and rx 192, so column 10
            // weighs 192 and column 11 weighs 64.
            uint lx = (uint)(256 * ((double)x1 - px));
            uint rx = 256 - lx;
            int py = (int)Math.Floor(y1);
            uint ly = (uint)(256 * ((double)y1 - py));
            uint ry = 256 - ly;

            // 比率
            uint ulm = rx * ry;
            uint ulp = lx * ry;
            uint urm = rx * ly;
            uint urp = lx * ly;

            // テクスチャ取得位置
            int x2 = px; // 左上位置
            int x3 = x2 + 1; // 右上位置
            int y2 = py; // 左上位置
            int y3 = y2 + 1; // 左下位置

            // 画像より外に出た位置が混じっていたら位置を折り返す。
            if (xr)
            {
                // Modulo keeps the index in range; negative remainders are moved up by one width.
                x2 = x2 %= src.Width;
                if (x2 < 0) x2 += src.Width;
                x3 = x3 %= src.Width;
                if (x3 < 0) x3 += src.Width;
            }
            else
            {
                // Without wrapping, up to half a pixel outside an edge reuses the edge pixel so
                // borders are not faded.
                if (x < 0 && x >= -0.51f) x2 = 0;
                if (x + 1 > src.Width && x + 1 <= src.Width + 0.51f) x3 = src.Width - 1;
            }
            if (yr)
            {
                y2 = y2 %= src.Height;
                if (y2 < 0) y2 += src.Height;
                y3 = y3 %= src.Height;
                if (y3 < 0) y3 += src.Height;
            }
            else
            {
                if (y < 0 && y >= -0.51f) y2 = 0;
                if (y + 1 > src.Height && y + 1 <= src.Height + 0.51f) y3 = src.Height - 1;
            }
            // Out-of-range neighbours count as fully transparent, lowering alpha without tinting
            // the colour.
            uint ulu = (uint)(RC(0, 0, src.Width, src.Height, x2, y2) ? src[x2, y2].Bgra : 0);
            uint ulp2 = (uint)(RC(0, 0, src.Width, src.Height, x3, y2) ? src[x3, y2].Bgra : 0);
            uint ulp3 = (uint)(RC(0, 0, src.Width, src.Height, x2, y3) ? src[x2, y3].Bgra : 0);
            uint ulp4 = (uint)(RC(0, 0, src.Width, src.Height, x3, y3) ? src[x3, y3].Bgra : 0);

            // 色ごとに重み付けする。
            return BlendColors4W16IP(ulu, ulm, ulp2, ulp, ulp3, urm, ulp4, urp);
        }
        /// <summary>
        /// Weighted mix of four colours whose weights sum to 65536. Alpha is the weighted average
        /// rounded to 8 bits; colours are weighted by weight times alpha and divided by the alpha
        /// sum, so transparent texels do not darken the result.
        /// </summary>
        private uint BlendColors4W16IP(uint c1, uint w1, uint c2, uint w2, uint c3, uint w3, uint c4, uint w4)
        {
            uint a1 = (((c1 >> 24) & 0xff));
            uint r1 = (((c1 >> 16) & 0xff));
            uint g1 = (((c1 >> 8) & 0xff));
            uint b1 = (((c1) & 0xff));
            uint a2 = (((c2 >> 24) & 0xff));
            uint r2 = (((c2 >> 16) & 0xff));
            uint g2 = (((c2 >> 8) & 0xff));
            uint b2 = (((c2) & 0xff));
            uint a3 = (((c3 >> 24) & 0xff));
            uint r3 = (((c3 >> 16) & 0xff));
            uint g3 = (((c3 >> 8) & 0xff));
            uint b3 = (((c3) & 0xff));
            uint a4 = (((c4 >> 24) & 0xff));
            uint r4 = (((c4 >> 16) & 0xff));
            uint g4 = (((c4 >> 8) & 0xff));
            uint b4 = (((c4) & 0xff));

            // １６ビット値を８ビット値に変換して透過度を計算
            uint a0 = ((a1 * w1) + (a2 * w2) + (a3 * w3) + (a4 * w4));
            uint a = ((a0 + 32768) >> 16);
            uint r, g, b;
            if (a == 0) { r = 0; g = 0; b = 0; }
            else
            {
                r = (uint)(((r1 * (ulong)a1 * w1) + (r2 * (ulong)a2 * w2) + (r3 * (ulong)a3 * w3) + (r4 * (ulong)a4 * w4)) / (ulong)a0);
                g = (uint)(((g1 * (ulong)a1 * w1) + (g2 * (ulong)a2 * w2) + (g3 * (ulong)a3 * w3) + (g4 * (ulong)a4 * w4)) / (ulong)a0);
                b = (uint)(((b1 * (ulong)a1 * w1) + (b2 * (ulong)a2 * w2) + (b3 * (ulong)a3 * w3) + (b4 * (ulong)a4 * w4)) / (ulong)a0);
            }
            uint c = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);

            return c;
        }
        private float VD(float v1x, float v1y, float v1z, float v2x, float v2y, float v2z)
        {
            return (float)((double)v1x * v2x + (double)v1y * v2y + (double)v1z * v2z);
        }
        private void VC(float v1x, float v1y, float v1z, float v2x, float v2y, float v2z, out float vx, out float vy, out float vz)
        {
            double dvx = (double)v1y * v2z - (double)v1z * v2y;
            double dvy = (double)v1z * v2x - (double)v1x * v2z;
            double dvz = (double)v1x * v2y - (double)v1y * v2x;
            vx = (float)dvx;
            vy = (float)dvy;
            vz = (float)dvz;
        }
        /// <summary>
        /// Unit vector; a length below epsilon or NaN gives the zero vector, and components within
        /// epsilon of zero are set to 0.
        /// </summary>
        private void VN(float x, float y, float z, out float nx, out float ny, out float nz)
        {
            float len = (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);
            VN(x, y, z, len, out nx, out ny, out nz);
        }
        private void VN(float x, float y, float z, float len, out float nx, out float ny, out float nz)
        {
            if (float.IsNaN(len) || len < s_Epsilon)
            {
                nx = 0; ny = 0; nz = 0;
            }
            else
            {
                nx = float.IsNaN(x) || (x >= -s_Epsilon && x <= s_Epsilon) ? 0 : (x / len);
                ny = float.IsNaN(y) || (y >= -s_Epsilon && y <= s_Epsilon) ? 0 : (y / len);
                nz = float.IsNaN(z) || (z >= -s_Epsilon && z <= s_Epsilon) ? 0 : (z / len);
            }
        }
        /// <summary>
        /// Axis-angle quaternion (cos t/2, axis * sin t/2) for a unit axis. Example: axis y, angle
        /// pi/2 gives w = 0.707, y = 0.707.
        /// </summary>
        private void Qg(float ax, float ay, float az, float radian, out float qw, out float qx, out float qy, out float qz) /* ax, ay, az:(x,y,z)を原点とする回転軸,radian: 角度 */
        {  /* クォータニオンで回転※回転の順序=この関数の呼び出し順序。 */
            float t = radian * 0.5f;
            float s = (float)Math.Sin(t);
            qw = (float)Math.Cos(t);
            qx = ax * s;
            qy = ay * s;
            qz = az * s;
        }
        /// <summary>
        /// Hamilton product q1 * q2.
        /// </summary>
        private void QM(float q1w, float q1x, float q1y, float q1z, float q2w, float q2x, float q2y, float q2z, out float qw, out float qx, out float qy, out float qz)
        { /* q1 : １つ目の軸, q2 : ２つ目の軸 */
            float t1, t2, t3, t4;
            t1 = (float)((double)q1w * q2w - (double)q1x * q2x - (double)q1y * q2y - (double)q1z * q2z);
            t2 = (float)((double)q1y * q2z - (double)q1z * q2y + (double)q1w * q2x + (double)q1x * q2w);
            t3 = (float)((double)q1z * q2x - (double)q1x * q2z + (double)q1w * q2y + (double)q1y * q2w);
            t4 = (float)((double)q1x * q2y - (double)q1y * q2x + (double)q1w * q2z + (double)q1z * q2w);
            qw = t1;
            qx = t2;
            qy = t3;
            qz = t4;
        }
        /// <summary>
        /// Returns Qg(axis, angle) * q1.
        /// </summary>
        private void QRP(float ax, float ay, float az, float radian, float q1w, float q1x, float q1y, float q1z, out float qw, out float qx, out float qy, out float qz)
        { /* 回転軸と角度のクォータニオンを、回転元のクォータニオンに掛け合わせる。 */
            float q2w, q2x, q2y, q2z;
            Qg(ax, ay, az, radian, out q2w, out q2x, out q2y, out q2z);
            QM(q2w, q2x, q2y, q2z, q1w, q1x, q1y, q1z, out qw, out qx, out qy, out qz);
        }
        /// <summary>
        /// Fills m00..m22 from the quaternion's pairwise products; Qtr reads them in row order.
        /// </summary>
        private void Q2M(float qw, float qx, float qy, float qz)
        { /* クォータニオンから回転行列を計算する。 */
            float qx2 = qx * qx;
            float qy2 = qy * qy;
            float qz2 = qz * qz;
            float qyz = qy * qz;
            float qxz = qx * qz;
            float qxy = qx * qy;
            float wqx = qw * qx;
            float wqy = qw * qy;
            float wqz = qw * qz;

            this.m00 = (float)(1d - 2d * ((double)qy2 + qz2));
            this.m01 = (float)(2d * ((double)qxy + wqz));
            this.m02 = (float)(2d * ((double)qxz - wqy));
            this.m10 = (float)(2d * ((double)qxy - wqz));
            this.m11 = (float)(1d - 2d * ((double)qx2 + qz2));
            this.m12 = (float)(2d * ((double)qyz + wqx));
            this.m20 = (float)(2d * ((double)qxz + wqy));
            this.m21 = (float)(2d * ((double)qyz - wqx));
            this.m22 = (float)(1d - 2d * ((double)qx2 + qy2));
        }
        /// <summary>
        /// Multiplies the point by m00..m22 as a column vector.
        /// </summary>
        private void Qtr(float px, float py, float pz,
            out float tx, out float ty, out float tz)
        {
            tx = (float)((double)m00 * px + (double)m01 * py + (double)m02 * pz);
            ty = (float)((double)m10 * px + (double)m11 * py + (double)m12 * pz);
            tz = (float)((double)m20 * px + (double)m21 * py + (double)m22 * pz);
        }
        private void Qr(float qw, float qx, float qy, float qz,
            float vx, float vy, float vz, out float x, out float y, out float z)
        {
            float x2 =
                (float)(vx * (1d - 2d * ((double)qy * qy + (double)qz * qz)) +
                        vy * (2d * ((double)qx * qy + (double)qw * qz)) +
                        vz * (2d * ((double)qx * qz - (double)qw * qy)));
            float y2 =
                (float)(vx * (2d * ((double)qx * qy - (double)qw * qz)) +
                        vy * (1d - 2d * ((double)qx * qx + (double)qz * qz)) +
                        vz * (2d * ((double)qy * qz + (double)qw * qx)));
            float z2 =
                (float)(vx * (2d * ((double)qx * qz + (double)qw * qy)) +
                        vy * (2d * ((double)qy * qz - (double)qw * qx)) +
                        vz * (1d - 2d * ((double)qx * qx + (double)qy * qy)));
            x = x2;
            y = y2;
            z = z2;
        }

        /// <summary>
        /// The quaternion's conjugate divided by its squared norm, which is its inverse, feeds the
        /// same formula as Q2M; a zero quaternion is used unchanged.
        /// </summary>
        private void Q2M_I(float qw, float qx, float qy, float qz)
        { /* クォータニオンから逆回転行列を計算する。 */
            float m = (float)((double)qw * qw + (double)qx * qx + (double)qy * qy + (double)qz * qz);
            float qww, ww, wz, y;
            if (m == 0.0)
            {
                qww = qw;
                ww = qx;
                wz = qy;
                y = qz;
            }
            else
            {
                float n = 1.0f / m;
                qww = qw * n;
                ww = (-qx) * n;
                wz = (-qy) * n;
                y = (-qz) * n;
            }
            float wx2 = (float)(ww * ww);
            float wy2 = (float)(wz * wz);
            float y2 = (float)(y * y);
            float yz = (float)(wz * y);
            float xz = (float)(ww * y);
            float xy = (float)(ww * wz);
            float wqx = (float)(qww * ww);
            float wqy = (float)(qww * wz);
            float wqz = (float)(qww * y);
            this.im00 = (float)(1d - 2d * ((double)wy2 + y2));
            this.im01 = (float)(2d * ((double)xy + wqz));
            this.im02 = (float)(2d * ((double)xz - wqy));
            this.im10 = (float)(2d * ((double)xy - wqz));
            this.im11 = (float)(1d - 2d * ((double)wx2 + y2));
            this.im12 = (float)(2d * ((double)yz + wqx));
            this.im20 = (float)(2d * ((double)xz + wqy));
            this.im21 = (float)(2d * ((double)yz - wqx));
            this.im22 = (float)(1d - 2d * ((double)wx2 + wy2));
        }
        private void Qtr_I(float px, float py, float pz,
            out float tx, out float ty, out float tz)
        {
            tx = (float)((double)im00 * px + (double)im01 * py + (double)im02 * pz);
            ty = (float)((double)im10 * px + (double)im11 * py + (double)im12 * pz);
            tz = (float)((double)im20 * px + (double)im21 * py + (double)im22 * pz);
        }
    }
}
