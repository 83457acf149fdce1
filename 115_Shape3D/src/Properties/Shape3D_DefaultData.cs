/*
 * Keeps per-user settings for axes, camera, lighting, highlights, luster and the sphere, cylinder
 * and box shapes in one shared settings object. Each property is a typed view onto the base
 * class's string-keyed store: the getter unboxes the stored value, and the setter boxes it back
 * under the same key, so the key text must match the property name exactly. Until a value has been
 * stored for the user, the store returns the DefaultSettingValue text converted to the property's
 * type. Set values stay in memory and reach the user's settings file only when the base class's
 * Save runs.
 */
using System.Configuration;
using System.Drawing;

namespace Shape3D.Properties
{
    /// <summary>
    /// The user's saved default settings, read by a new token and by the dialog's reset buttons.
    /// </summary>
    internal sealed class Shape3D_DefaultData : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that indexer reads and writes from different
        /// threads are serialized. The static initializer runs before the class is first used, so
        /// every caller gets this same object.
        /// </summary>
        private static Shape3D_DefaultData defaultInstance = (Shape3D_DefaultData)Synchronized(new Shape3D_DefaultData());

        /// <summary>
        /// All reads and writes go through this one object, so a value set by one caller is seen at
        /// once by every other caller that reads Default.
        /// </summary>
        public static Shape3D_DefaultData Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// An int with default 0. The property applies no range check, so any int can be stored and
        /// read back unchanged.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int AxisSelect
        {
            get { return (int)this["AxisSelect"]; }
            set { this["AxisSelect"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ObjectType
        {
            get { return (int)this["ObjectType"]; }
            set { this["ObjectType"] = value; }
        }

        /// <summary>
        /// The text "0" is converted to float 0f. The getter's cast works only because the stored
        /// value is a boxed float; unboxing it as double or int would throw InvalidCastException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Axis1_Angle
        {
            get { return (float)this["Axis1_Angle"]; }
            set { this["Axis1_Angle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Axis1_Type
        {
            // The three axis types default to 0, 1 and 2 (this one, Axis2_Type and Axis3_Type), so
            // a user with no saved values starts with a different type on each axis. Their angles
            // all default to 0.
            get { return (int)this["Axis1_Type"]; }
            set { this["Axis1_Type"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Axis2_Angle
        {
            get { return (float)this["Axis2_Angle"]; }
            set { this["Axis2_Angle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int Axis2_Type
        {
            get { return (int)this["Axis2_Type"]; }
            set { this["Axis2_Type"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Axis3_Angle
        {
            get { return (float)this["Axis3_Angle"]; }
            set { this["Axis3_Angle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int Axis3_Type
        {
            get { return (int)this["Axis3_Type"]; }
            set { this["Axis3_Type"] = value; }
        }

        /// <summary>
        /// A float with default 23. It is stored exactly as given, with no clamping or unit
        /// conversion on set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("23")]
        public float CameraAngle
        {
            get { return (float)this["CameraAngle"]; }
            set { this["CameraAngle"] = value; }
        }

        /// <summary>
        /// An int with default 1, stored apart from AntiAlias_Switch. Turning the switch off leaves
        /// the saved level as it was.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int AntiAlias_Leval
        {
            get { return (int)this["AntiAlias_Leval"]; }
            set { this["AntiAlias_Leval"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AntiAlias_Switch
        {
            get { return (bool)this["AntiAlias_Switch"]; }
            set { this["AntiAlias_Switch"] = value; }
        }

        /// <summary>
        /// Default False. Transparency_AlphaChannel keeps its own value, default 208, whatever this
        /// flag holds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Transparency_Switch
        {
            get { return (bool)this["Transparency_Switch"]; }
            set { this["Transparency_Switch"] = value; }
        }

        /// <summary>
        /// Declared int, not byte, so the setter accepts values outside 0 to 255 without change.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("208")]
        public int Transparency_AlphaChannel
        {
            get { return (int)this["Transparency_AlphaChannel"]; }
            set { this["Transparency_AlphaChannel"] = value; }
        }

        /// <summary>
        /// Default True: lighting starts switched on for a user with no saved value, unlike
        /// anti-aliasing and transparency, which start off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Lighting_Switch
        {
            get { return (bool)this["Lighting_Switch"]; }
            set { this["Lighting_Switch"] = value; }
        }

        /// <summary>
        /// The three components default to (-0.75, 1, 0.5). That vector has length √(0.5625 + 1 +
        /// 0.25) ≈ 1.35, not 1. Each component is stored separately, and nothing here normalizes
        /// them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("-0.75")]
        public float Lighting_Direction_X
        {
            get { return (float)this["Lighting_Direction_X"]; }
            set { this["Lighting_Direction_X"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Lighting_Direction_Y
        {
            get { return (float)this["Lighting_Direction_Y"]; }
            set { this["Lighting_Direction_Y"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public float Lighting_Direction_Z
        {
            get { return (float)this["Lighting_Direction_Z"]; }
            set { this["Lighting_Direction_Z"] = value; }
        }

        /// <summary>
        /// Red, green and blue are three separate ints, each with default 255. Nothing in the
        /// setters limits them to 0 to 255, and each is saved under its own key.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("255")]
        public int Lighting_Color_R
        {
            get { return (int)this["Lighting_Color_R"]; }
            set { this["Lighting_Color_R"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("255")]
        public int Lighting_Color_G
        {
            get { return (int)this["Lighting_Color_G"]; }
            set { this["Lighting_Color_G"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("255")]
        public int Lighting_Color_B
        {
            get { return (int)this["Lighting_Color_B"]; }
            set { this["Lighting_Color_B"] = value; }
        }

        /// <summary>
        /// A float with default 1, stored as given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Lighting_StrengthOfLight
        {
            get { return (float)this["Lighting_StrengthOfLight"]; }
            set { this["Lighting_StrengthOfLight"] = value; }
        }

        /// <summary>
        /// Ambient and diffuse rates default to 0.15 and 1. They are independent floats, so nothing
        /// here keeps their sum or either value within any range.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0.15")]
        public float Lambert_AmbientLighting
        {
            get { return (float)this["Lambert_AmbientLighting"]; }
            set { this["Lambert_AmbientLighting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Lambert_DiffuseReflectionRate
        {
            get { return (float)this["Lambert_DiffuseReflectionRate"]; }
            set { this["Lambert_DiffuseReflectionRate"] = value; }
        }

        /// <summary>
        /// Default True. SpecularHilight_HilightModel, SpecularHilight_SpecularReflectionRate,
        /// Phong_PhongSize and CookTorrance_RefractiveRate keep their values whether this flag is
        /// on or off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SpecularHilight_Switch
        {
            get { return (bool)this["SpecularHilight_Switch"]; }
            set { this["SpecularHilight_Switch"] = value; }
        }

        /// <summary>
        /// An int index with default 0. The property does not check it against any list of models.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SpecularHilight_HilightModel
        {
            get { return (int)this["SpecularHilight_HilightModel"]; }
            set { this["SpecularHilight_HilightModel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.3")]
        public float SpecularHilight_SpecularReflectionRate
        {
            get { return (float)this["SpecularHilight_SpecularReflectionRate"]; }
            set { this["SpecularHilight_SpecularReflectionRate"] = value; }
        }

        /// <summary>
        /// An int, unlike the float rates around it, with default 50. Reading it as float would
        /// throw InvalidCastException.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public int Phong_PhongSize
        {
            get { return (int)this["Phong_PhongSize"]; }
            set { this["Phong_PhongSize"] = value; }
        }

        /// <summary>
        /// A float with default 1.4. The text "1.4" is converted to float when no value has been
        /// saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1.4")]
        public float CookTorrance_RefractiveRate
        {
            get { return (float)this["CookTorrance_RefractiveRate"]; }
            set { this["CookTorrance_RefractiveRate"] = value; }
        }

        /// <summary>
        /// An int with default 1, which differs from the 0 that most other int selectors here use.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int LusterType
        {
            get { return (int)this["LusterType"]; }
            set { this["LusterType"] = value; }
        }

        /// <summary>
        /// Isotropy, AnisotropyX and AnisotropyY default to 0.2, 0.3 and 0.15. Each is stored on
        /// its own.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0.2")]
        public float Isotropy
        {
            get { return (float)this["Isotropy"]; }
            set { this["Isotropy"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.3")]
        public float AnisotropyX
        {
            get { return (float)this["AnisotropyX"]; }
            set { this["AnisotropyX"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.15")]
        public float AnisotropyY
        {
            get { return (float)this["AnisotropyY"]; }
            set { this["AnisotropyY"] = value; }
        }

        /// <summary>
        /// MovePosition_X and MovePosition_Y both default to 0, so a user with no saved values
        /// starts with no offset.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float MovePosition_X
        {
            get { return (float)this["MovePosition_X"]; }
            set { this["MovePosition_X"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float MovePosition_Y
        {
            get { return (float)this["MovePosition_Y"]; }
            set { this["MovePosition_Y"] = value; }
        }

        /// <summary>
        /// Sphere scaling and its three radii all default to 1. Each is a separate float, so the
        /// radii can differ and give an uneven shape.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Sphere_Scaling
        {
            get { return (float)this["Sphere_Scaling"]; }
            set { this["Sphere_Scaling"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Sphere_HorizontalRadius
        {
            get { return (float)this["Sphere_HorizontalRadius"]; }
            set { this["Sphere_HorizontalRadius"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Sphere_DepthRadius
        {
            get { return (float)this["Sphere_DepthRadius"]; }
            set { this["Sphere_DepthRadius"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Sphere_VerticalRadius
        {
            get { return (float)this["Sphere_VerticalRadius"]; }
            set { this["Sphere_VerticalRadius"] = value; }
        }

        /// <summary>
        /// Texture map and rotation are ints, while texture scale is a float. Each getter's cast
        /// must match its own type. The cylinder and box keep the same trio under their own keys.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Sphere_TextureMap
        {
            get { return (int)this["Sphere_TextureMap"]; }
            set { this["Sphere_TextureMap"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Sphere_TextureScale
        {
            get { return (float)this["Sphere_TextureScale"]; }
            set { this["Sphere_TextureScale"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Sphere_TextureRotate
        {
            get { return (int)this["Sphere_TextureRotate"]; }
            set { this["Sphere_TextureRotate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Cylinder_Scaling
        {
            get { return (float)this["Cylinder_Scaling"]; }
            set { this["Cylinder_Scaling"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Cylinder_HorizontalRadius
        {
            get { return (float)this["Cylinder_HorizontalRadius"]; }
            set { this["Cylinder_HorizontalRadius"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Cylinder_DepthRadius
        {
            get { return (float)this["Cylinder_DepthRadius"]; }
            set { this["Cylinder_DepthRadius"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Cylinder_Height
        {
            get { return (float)this["Cylinder_Height"]; }
            set { this["Cylinder_Height"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Cylinder_TextureMap
        {
            get { return (int)this["Cylinder_TextureMap"]; }
            set { this["Cylinder_TextureMap"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Cylinder_TextureScale
        {
            get { return (float)this["Cylinder_TextureScale"]; }
            set { this["Cylinder_TextureScale"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Cylinder_TextureRotate
        {
            get { return (int)this["Cylinder_TextureRotate"]; }
            set { this["Cylinder_TextureRotate"] = value; }
        }

        /// <summary>
        /// A float with default 0. The box keeps its own Box_RoundedEdges with the same default,
        /// and the two are stored apart.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Cylinder_RoundedEdges
        {
            get { return (float)this["Cylinder_RoundedEdges"]; }
            set { this["Cylinder_RoundedEdges"] = value; }
        }

        /// <summary>
        /// Top and bottom end styles are ints with default 0. Each has its own float height,
        /// default 1, stored whatever the style.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CylinderEnd_TopStyle
        {
            get { return (int)this["CylinderEnd_TopStyle"]; }
            set { this["CylinderEnd_TopStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float CylinderEnd_TopHeightOfBall
        {
            get { return (float)this["CylinderEnd_TopHeightOfBall"]; }
            set { this["CylinderEnd_TopHeightOfBall"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CylinderEnd_BottomStyle
        {
            get { return (int)this["CylinderEnd_BottomStyle"]; }
            set { this["CylinderEnd_BottomStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float CylinderEnd_BottomHeightOfBall
        {
            get { return (float)this["CylinderEnd_BottomHeightOfBall"]; }
            set { this["CylinderEnd_BottomHeightOfBall"] = value; }
        }

        /// <summary>
        /// Top, body and bottom flags all default to True. Each is stored on its own, so any mix,
        /// including all three off, can be saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CylinderFace_Top
        {
            get { return (bool)this["CylinderFace_Top"]; }
            set { this["CylinderFace_Top"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CylinderFace_Body
        {
            get { return (bool)this["CylinderFace_Body"]; }
            set { this["CylinderFace_Body"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CylinderFace_Bottom
        {
            get { return (bool)this["CylinderFace_Bottom"]; }
            set { this["CylinderFace_Bottom"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Box_Scaling
        {
            get { return (float)this["Box_Scaling"]; }
            set { this["Box_Scaling"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Box_Width
        {
            get { return (float)this["Box_Width"]; }
            set { this["Box_Width"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Box_Depth
        {
            get { return (float)this["Box_Depth"]; }
            set { this["Box_Depth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Box_Height
        {
            get { return (float)this["Box_Height"]; }
            set { this["Box_Height"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Box_TextureMap
        {
            get { return (int)this["Box_TextureMap"]; }
            set { this["Box_TextureMap"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public float Box_TextureScale
        {
            get { return (float)this["Box_TextureScale"]; }
            set { this["Box_TextureScale"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Box_TextureRotate
        {
            get { return (int)this["Box_TextureRotate"]; }
            set { this["Box_TextureRotate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Box_RoundedEdges
        {
            get { return (float)this["Box_RoundedEdges"]; }
            set { this["Box_RoundedEdges"] = value; }
        }

        /// <summary>
        /// The six box face flags all default to True and are stored independently of each other
        /// and of the cylinder face flags.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Front
        {
            get { return (bool)this["BoxFace_Front"]; }
            set { this["BoxFace_Front"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Rear
        {
            get { return (bool)this["BoxFace_Rear"]; }
            set { this["BoxFace_Rear"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Top
        {
            get { return (bool)this["BoxFace_Top"]; }
            set { this["BoxFace_Top"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Bottom
        {
            get { return (bool)this["BoxFace_Bottom"]; }
            set { this["BoxFace_Bottom"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Left
        {
            get { return (bool)this["BoxFace_Left"]; }
            set { this["BoxFace_Left"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool BoxFace_Right
        {
            get { return (bool)this["BoxFace_Right"]; }
            set { this["BoxFace_Right"] = value; }
        }

        /// <summary>
        /// An int with default 0. The property stores whatever number it is given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Data_Version
        {
            get { return (int)this["Data_Version"]; }
            set { this["Data_Version"] = value; }
        }

        /// <summary>
        /// Default False. It is a plain stored flag, so it stays False until something sets it and
        /// the settings are saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Shape3DDefaultDataRead
        {
            get { return (bool)this["Shape3DDefaultDataRead"]; }
            set { this["Shape3DDefaultDataRead"] = value; }
        }
    }
}
