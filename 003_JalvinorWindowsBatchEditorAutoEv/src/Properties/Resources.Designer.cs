namespace Jalvinor.Windows.BatchEditor.AutoEvents.Editor.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvinor.Windows.BatchEditor.AutoEvents.Editor.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string BatchEdit_BackscatterCoef {
            get {
                return ResourceManager.GetString("BatchEdit_BackscatterCoef", resourceCulture);
            }
        }
        
        internal static string BatchEdit_GroupIndex {
            get {
                return ResourceManager.GetString("BatchEdit_GroupIndex", resourceCulture);
            }
        }
        
        internal static string FiberType_Jalvinor150m {
            get {
                return ResourceManager.GetString("FiberType_Jalvinor150m", resourceCulture);
            }
        }
        
        internal static string FiberType_Jalvinor1km {
            get {
                return ResourceManager.GetString("FiberType_Jalvinor1km", resourceCulture);
            }
        }
        
        internal static string FiberType_Jalvinor500m {
            get {
                return ResourceManager.GetString("FiberType_Jalvinor500m", resourceCulture);
            }
        }
        
        internal static string FiberType_None {
            get {
                return ResourceManager.GetString("FiberType_None", resourceCulture);
            }
        }
        
        internal static string FiberType_TR {
            get {
                return ResourceManager.GetString("FiberType_TR", resourceCulture);
            }
        }
        
        internal static string FiberType_User {
            get {
                return ResourceManager.GetString("FiberType_User", resourceCulture);
            }
        }
    }
}
