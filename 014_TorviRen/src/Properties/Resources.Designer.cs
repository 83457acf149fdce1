#pragma warning disable 1591

namespace TorviRen.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorviRen.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string BackgroundSources_AverageColor {
            get {
                return ResourceManager.GetString("BackgroundSources_AverageColor", resourceCulture);
            }
        }
        
        internal static string BackgroundSources_ClipboardImage {
            get {
                return ResourceManager.GetString("BackgroundSources_ClipboardImage", resourceCulture);
            }
        }
        
        internal static string BackgroundSources_DominantColor {
            get {
                return ResourceManager.GetString("BackgroundSources_DominantColor", resourceCulture);
            }
        }
        
        internal static string BackgroundSources_PrimaryColor {
            get {
                return ResourceManager.GetString("BackgroundSources_PrimaryColor", resourceCulture);
            }
        }
        
        internal static string BackgroundSources_SecondaryColor {
            get {
                return ResourceManager.GetString("BackgroundSources_SecondaryColor", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
