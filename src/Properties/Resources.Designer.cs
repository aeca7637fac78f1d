namespace LANNOLOR.Welrilio.PropertyExplorer.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LANNOLOR.Welrilio.PropertyExplorer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WelrilioProperties {
            get {
                object obj = ResourceManager.GetObject("WelrilioProperties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap NodeImage {
            get {
                object obj = ResourceManager.GetObject("NodeImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data type.
        /// </summary>
        internal static string PropertyExploreView_Data_type {
            get {
                return ResourceManager.GetString("PropertyExploreView_Data_type", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default Value.
        /// </summary>
        internal static string PropertyExploreView_Default_Value {
            get {
                return ResourceManager.GetString("PropertyExploreView_Default_Value", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default Values.
        /// </summary>
        internal static string PropertyExploreView_Default_Values {
            get {
                return ResourceManager.GetString("PropertyExploreView_Default_Values", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EUM Name.
        /// </summary>
        internal static string PropertyExploreView_EUM_Name {
            get {
                return ResourceManager.GetString("PropertyExploreView_EUM_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Field.
        /// </summary>
        internal static string PropertyExploreView_Field {
            get {
                return ResourceManager.GetString("PropertyExploreView_Field", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        internal static string PropertyExploreView_Status {
            get {
                return ResourceManager.GetString("PropertyExploreView_Status", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        internal static string PropertyExploreView_Unit {
            get {
                return ResourceManager.GetString("PropertyExploreView_Unit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Units.
        /// </summary>
        internal static string PropertyExploreView_Units {
            get {
                return ResourceManager.GetString("PropertyExploreView_Units", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap View_Property {
            get {
                object obj = ResourceManager.GetObject("View_Property", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Properties.
        /// </summary>
        internal static string ViewMainPropertiesCaption {
            get {
                return ResourceManager.GetString("ViewMainPropertiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Properties panel.
        /// </summary>
        internal static string ViewMainPropertiesHint {
            get {
                return ResourceManager.GetString("ViewMainPropertiesHint", resourceCulture);
            }
        }
    }
}
