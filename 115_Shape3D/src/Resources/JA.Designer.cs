namespace Shape3D.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class JA {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JA() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Shape3D.Resources.JA", typeof(JA).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AA_Level {
            get {
                return ResourceManager.GetString("AA_Level", resourceCulture);
            }
        }
        
        internal static string All_Face {
            get {
                return ResourceManager.GetString("All_Face", resourceCulture);
            }
        }
        
        internal static string Alpha_Channel {
            get {
                return ResourceManager.GetString("Alpha_Channel", resourceCulture);
            }
        }
        
        internal static string Ambient_Lighting {
            get {
                return ResourceManager.GetString("Ambient_Lighting", resourceCulture);
            }
        }
        
        internal static string Anisotropy {
            get {
                return ResourceManager.GetString("Anisotropy", resourceCulture);
            }
        }
        
        internal static string Anti_Alias {
            get {
                return ResourceManager.GetString("Anti_Alias", resourceCulture);
            }
        }
        
        internal static string Axis_1 {
            get {
                return ResourceManager.GetString("Axis_1", resourceCulture);
            }
        }
        
        internal static string Axis_1_Radio {
            get {
                return ResourceManager.GetString("Axis_1_Radio", resourceCulture);
            }
        }
        
        internal static string Axis_2 {
            get {
                return ResourceManager.GetString("Axis_2", resourceCulture);
            }
        }
        
        internal static string Axis_2_Radio {
            get {
                return ResourceManager.GetString("Axis_2_Radio", resourceCulture);
            }
        }
        
        internal static string Axis_3 {
            get {
                return ResourceManager.GetString("Axis_3", resourceCulture);
            }
        }
        
        internal static string Axis_3_Radio {
            get {
                return ResourceManager.GetString("Axis_3_Radio", resourceCulture);
            }
        }
        
        internal static string Box_D {
            get {
                return ResourceManager.GetString("Box_D", resourceCulture);
            }
        }
        
        internal static string Box_Face_Bottom {
            get {
                return ResourceManager.GetString("Box_Face_Bottom", resourceCulture);
            }
        }
        
        internal static string Box_Face_Front {
            get {
                return ResourceManager.GetString("Box_Face_Front", resourceCulture);
            }
        }
        
        internal static string Box_Face_Left {
            get {
                return ResourceManager.GetString("Box_Face_Left", resourceCulture);
            }
        }
        
        internal static string Box_Face_Rear {
            get {
                return ResourceManager.GetString("Box_Face_Rear", resourceCulture);
            }
        }
        
        internal static string Box_Face_Right {
            get {
                return ResourceManager.GetString("Box_Face_Right", resourceCulture);
            }
        }
        
        internal static string Box_Face_Top {
            get {
                return ResourceManager.GetString("Box_Face_Top", resourceCulture);
            }
        }
        
        internal static string Box_H {
            get {
                return ResourceManager.GetString("Box_H", resourceCulture);
            }
        }
        
        internal static string Box_Map_0 {
            get {
                return ResourceManager.GetString("Box_Map_0", resourceCulture);
            }
        }
        
        internal static string Box_Map_1 {
            get {
                return ResourceManager.GetString("Box_Map_1", resourceCulture);
            }
        }
        
        internal static string Box_Map_10 {
            get {
                return ResourceManager.GetString("Box_Map_10", resourceCulture);
            }
        }
        
        internal static string Box_Map_2 {
            get {
                return ResourceManager.GetString("Box_Map_2", resourceCulture);
            }
        }
        
        internal static string Box_Map_3 {
            get {
                return ResourceManager.GetString("Box_Map_3", resourceCulture);
            }
        }
        
        internal static string Box_Map_4 {
            get {
                return ResourceManager.GetString("Box_Map_4", resourceCulture);
            }
        }
        
        internal static string Box_Map_5 {
            get {
                return ResourceManager.GetString("Box_Map_5", resourceCulture);
            }
        }
        
        internal static string Box_Map_6 {
            get {
                return ResourceManager.GetString("Box_Map_6", resourceCulture);
            }
        }
        
        internal static string Box_Map_7 {
            get {
                return ResourceManager.GetString("Box_Map_7", resourceCulture);
            }
        }
        
        internal static string Box_Map_8 {
            get {
                return ResourceManager.GetString("Box_Map_8", resourceCulture);
            }
        }
        
        internal static string Box_Map_9 {
            get {
                return ResourceManager.GetString("Box_Map_9", resourceCulture);
            }
        }
        
        internal static string Box_Scaling {
            get {
                return ResourceManager.GetString("Box_Scaling", resourceCulture);
            }
        }
        
        internal static string Box_Size {
            get {
                return ResourceManager.GetString("Box_Size", resourceCulture);
            }
        }
        
        internal static string Box_W {
            get {
                return ResourceManager.GetString("Box_W", resourceCulture);
            }
        }
        
        internal static string Camera_Angle {
            get {
                return ResourceManager.GetString("Camera_Angle", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Chinese {
            get {
                return ResourceManager.GetString("Chinese", resourceCulture);
            }
        }
        
        internal static string Cylinder_D {
            get {
                return ResourceManager.GetString("Cylinder_D", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Ball {
            get {
                return ResourceManager.GetString("Cylinder_End_Ball", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Bottom {
            get {
                return ResourceManager.GetString("Cylinder_End_Bottom", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Flat {
            get {
                return ResourceManager.GetString("Cylinder_End_Flat", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Height_Of_Ball {
            get {
                return ResourceManager.GetString("Cylinder_End_Height_Of_Ball", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Style {
            get {
                return ResourceManager.GetString("Cylinder_End_Style", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Top {
            get {
                return ResourceManager.GetString("Cylinder_End_Top", resourceCulture);
            }
        }
        
        internal static string Cylinder_End_Top_Bottom {
            get {
                return ResourceManager.GetString("Cylinder_End_Top_Bottom", resourceCulture);
            }
        }
        
        internal static string Cylinder_Face_Body {
            get {
                return ResourceManager.GetString("Cylinder_Face_Body", resourceCulture);
            }
        }
        
        internal static string Cylinder_Face_Bottom {
            get {
                return ResourceManager.GetString("Cylinder_Face_Bottom", resourceCulture);
            }
        }
        
        internal static string Cylinder_Face_Top {
            get {
                return ResourceManager.GetString("Cylinder_Face_Top", resourceCulture);
            }
        }
        
        internal static string Cylinder_H {
            get {
                return ResourceManager.GetString("Cylinder_H", resourceCulture);
            }
        }
        
        internal static string Cylinder_Map_0 {
            get {
                return ResourceManager.GetString("Cylinder_Map_0", resourceCulture);
            }
        }
        
        internal static string Cylinder_Map_1 {
            get {
                return ResourceManager.GetString("Cylinder_Map_1", resourceCulture);
            }
        }
        
        internal static string Cylinder_Map_2 {
            get {
                return ResourceManager.GetString("Cylinder_Map_2", resourceCulture);
            }
        }
        
        internal static string Cylinder_Map_3 {
            get {
                return ResourceManager.GetString("Cylinder_Map_3", resourceCulture);
            }
        }
        
        internal static string Cylinder_Map_4 {
            get {
                return ResourceManager.GetString("Cylinder_Map_4", resourceCulture);
            }
        }
        
        internal static string Cylinder_Scaling {
            get {
                return ResourceManager.GetString("Cylinder_Scaling", resourceCulture);
            }
        }
        
        internal static string Cylinder_Size {
            get {
                return ResourceManager.GetString("Cylinder_Size", resourceCulture);
            }
        }
        
        internal static string Cylinder_W {
            get {
                return ResourceManager.GetString("Cylinder_W", resourceCulture);
            }
        }
        
        internal static string Default_Delete {
            get {
                return ResourceManager.GetString("Default_Delete", resourceCulture);
            }
        }
        
        internal static string Default_Set {
            get {
                return ResourceManager.GetString("Default_Set", resourceCulture);
            }
        }
        
        internal static string DefaultDeleteMessage {
            get {
                return ResourceManager.GetString("DefaultDeleteMessage", resourceCulture);
            }
        }
        
        internal static string DefaultSetMessage {
            get {
                return ResourceManager.GetString("DefaultSetMessage", resourceCulture);
            }
        }
        
        internal static string Diffuse_Reflection_Rate {
            get {
                return ResourceManager.GetString("Diffuse_Reflection_Rate", resourceCulture);
            }
        }
        
        internal static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        internal static string French {
            get {
                return ResourceManager.GetString("French", resourceCulture);
            }
        }
        
        internal static string German {
            get {
                return ResourceManager.GetString("German", resourceCulture);
            }
        }
        
        internal static string Hilight_TabPage_0 {
            get {
                return ResourceManager.GetString("Hilight_TabPage_0", resourceCulture);
            }
        }
        
        internal static string Hilight_TabPage_1 {
            get {
                return ResourceManager.GetString("Hilight_TabPage_1", resourceCulture);
            }
        }
        
        internal static string Isotropy {
            get {
                return ResourceManager.GetString("Isotropy", resourceCulture);
            }
        }
        
        internal static string Japanese {
            get {
                return ResourceManager.GetString("Japanese", resourceCulture);
            }
        }
        
        internal static string Korean {
            get {
                return ResourceManager.GetString("Korean", resourceCulture);
            }
        }
        
        internal static string Lambert {
            get {
                return ResourceManager.GetString("Lambert", resourceCulture);
            }
        }
        
        internal static string Lang {
            get {
                return ResourceManager.GetString("Lang", resourceCulture);
            }
        }
        
        internal static string Lighting {
            get {
                return ResourceManager.GetString("Lighting", resourceCulture);
            }
        }
        
        internal static string Lighting_Color {
            get {
                return ResourceManager.GetString("Lighting_Color", resourceCulture);
            }
        }
        
        internal static string Lighting_Direction {
            get {
                return ResourceManager.GetString("Lighting_Direction", resourceCulture);
            }
        }
        
        internal static string Lighting_Strength {
            get {
                return ResourceManager.GetString("Lighting_Strength", resourceCulture);
            }
        }
        
        internal static string Load {
            get {
                return ResourceManager.GetString("Load", resourceCulture);
            }
        }
        
        internal static string Luster {
            get {
                return ResourceManager.GetString("Luster", resourceCulture);
            }
        }
        
        internal static string Obj_TabPage_0 {
            get {
                return ResourceManager.GetString("Obj_TabPage_0", resourceCulture);
            }
        }
        
        internal static string Obj_TabPage_1 {
            get {
                return ResourceManager.GetString("Obj_TabPage_1", resourceCulture);
            }
        }
        
        internal static string Obj_TabPage_2 {
            get {
                return ResourceManager.GetString("Obj_TabPage_2", resourceCulture);
            }
        }
        
        internal static string Object_Rotation {
            get {
                return ResourceManager.GetString("Object_Rotation", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string Pan {
            get {
                return ResourceManager.GetString("Pan", resourceCulture);
            }
        }
        
        internal static string Pan_X {
            get {
                return ResourceManager.GetString("Pan_X", resourceCulture);
            }
        }
        
        internal static string Pan_Y {
            get {
                return ResourceManager.GetString("Pan_Y", resourceCulture);
            }
        }
        
        internal static string Phong_Size {
            get {
                return ResourceManager.GetString("Phong_Size", resourceCulture);
            }
        }
        
        internal static string Portuguese {
            get {
                return ResourceManager.GetString("Portuguese", resourceCulture);
            }
        }
        
        internal static string Projection {
            get {
                return ResourceManager.GetString("Projection", resourceCulture);
            }
        }
        
        internal static string Refractive_Rate {
            get {
                return ResourceManager.GetString("Refractive_Rate", resourceCulture);
            }
        }
        
        internal static string Reset_All {
            get {
                return ResourceManager.GetString("Reset_All", resourceCulture);
            }
        }
        
        internal static string Reset_Hilight {
            get {
                return ResourceManager.GetString("Reset_Hilight", resourceCulture);
            }
        }
        
        internal static string Reset_Light_Color {
            get {
                return ResourceManager.GetString("Reset_Light_Color", resourceCulture);
            }
        }
        
        internal static string Reset_Light_Direction {
            get {
                return ResourceManager.GetString("Reset_Light_Direction", resourceCulture);
            }
        }
        
        internal static string Reset_Position {
            get {
                return ResourceManager.GetString("Reset_Position", resourceCulture);
            }
        }
        
        internal static string Reset_Rotation {
            get {
                return ResourceManager.GetString("Reset_Rotation", resourceCulture);
            }
        }
        
        internal static string Reset_Size {
            get {
                return ResourceManager.GetString("Reset_Size", resourceCulture);
            }
        }
        
        internal static string Rounded_Edges {
            get {
                return ResourceManager.GetString("Rounded_Edges", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string Setting {
            get {
                return ResourceManager.GetString("Setting", resourceCulture);
            }
        }
        
        internal static string Spanish {
            get {
                return ResourceManager.GetString("Spanish", resourceCulture);
            }
        }
        
        internal static string Specular_Hilight {
            get {
                return ResourceManager.GetString("Specular_Hilight", resourceCulture);
            }
        }
        
        internal static string Specular_Reflection_Rate {
            get {
                return ResourceManager.GetString("Specular_Reflection_Rate", resourceCulture);
            }
        }
        
        internal static string Sphere_D {
            get {
                return ResourceManager.GetString("Sphere_D", resourceCulture);
            }
        }
        
        internal static string Sphere_H {
            get {
                return ResourceManager.GetString("Sphere_H", resourceCulture);
            }
        }
        
        internal static string Sphere_Map_0 {
            get {
                return ResourceManager.GetString("Sphere_Map_0", resourceCulture);
            }
        }
        
        internal static string Sphere_Map_1 {
            get {
                return ResourceManager.GetString("Sphere_Map_1", resourceCulture);
            }
        }
        
        internal static string Sphere_Map_2 {
            get {
                return ResourceManager.GetString("Sphere_Map_2", resourceCulture);
            }
        }
        
        internal static string Sphere_Map_3 {
            get {
                return ResourceManager.GetString("Sphere_Map_3", resourceCulture);
            }
        }
        
        internal static string Sphere_Map_4 {
            get {
                return ResourceManager.GetString("Sphere_Map_4", resourceCulture);
            }
        }
        
        internal static string Sphere_Scaling {
            get {
                return ResourceManager.GetString("Sphere_Scaling", resourceCulture);
            }
        }
        
        internal static string Sphere_Size {
            get {
                return ResourceManager.GetString("Sphere_Size", resourceCulture);
            }
        }
        
        internal static string Sphere_W {
            get {
                return ResourceManager.GetString("Sphere_W", resourceCulture);
            }
        }
        
        internal static string Texture_Map {
            get {
                return ResourceManager.GetString("Texture_Map", resourceCulture);
            }
        }
        
        internal static string Texture_Rotate {
            get {
                return ResourceManager.GetString("Texture_Rotate", resourceCulture);
            }
        }
        
        internal static string Texture_Scale {
            get {
                return ResourceManager.GetString("Texture_Scale", resourceCulture);
            }
        }
        
        internal static string Transparency {
            get {
                return ResourceManager.GetString("Transparency", resourceCulture);
            }
        }
        
        internal static string WindowPositionSize {
            get {
                return ResourceManager.GetString("WindowPositionSize", resourceCulture);
            }
        }
        
        internal static string XML {
            get {
                return ResourceManager.GetString("XML", resourceCulture);
            }
        }
    }
}
