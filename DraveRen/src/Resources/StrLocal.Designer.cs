namespace Melvitia.ObtaZa.Resources {
    /// <summary>
    ///   Strongly Typed Resource Class
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StrLocal {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StrLocal() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melvitia.ObtaZa.Resources.StrLocal", typeof(StrLocal).Assembly);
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

        internal static string FixDraveRenOk {
            get {
                return ResourceManager.GetString("FixDraveRenOk", resourceCulture);
            }
        }

        internal static string FixDraveRenUnsupportedVersion {
            get {
                return ResourceManager.GetString("FixDraveRenUnsupportedVersion", resourceCulture);
            }
        }

        internal static string FixDraveRenUnableToLogIn {
            get {
                return ResourceManager.GetString("FixDraveRenUnableToLogIn", resourceCulture);
            }
        }

        internal static string FixDraveRenServerUnreachable {
            get {
                return ResourceManager.GetString("FixDraveRenServerUnreachable", resourceCulture);
            }
        }

        internal static string FixDraveRenNotExistsOrNoRights {
            get {
                return ResourceManager.GetString("FixDraveRenNotExistsOrNoRights", resourceCulture);
            }
        }

        internal static string FixDraveRenIsSystem {
            get {
                return ResourceManager.GetString("FixDraveRenIsSystem", resourceCulture);
            }
        }

        internal static string FixDraveRenIsAccesibleButInsufficientRights {
            get {
                return ResourceManager.GetString("FixDraveRenIsAccesibleButInsufficientRights", resourceCulture);
            }
        }

        internal static string FixDraveRenIsReadAccesible {
            get {
                return ResourceManager.GetString("FixDraveRenIsReadAccesible", resourceCulture);
            }
        }

        internal static string FixDraveRenIsReadWriteAccesible {
            get {
                return ResourceManager.GetString("FixDraveRenIsReadWriteAccesible", resourceCulture);
            }
        }

        internal static string FixDraveRenIsWithSameAppVerDbVer {
            get {
                return ResourceManager.GetString("FixDraveRenIsWithSameAppVerDbVer", resourceCulture);
            }
        }

        internal static string FixDraveRenAppVerGreaterThenDBVer {
            get {
                return ResourceManager.GetString("FixDraveRenAppVerGreaterThenDBVer", resourceCulture);
            }
        }

        internal static string FixDraveRenAppVerLowerThenDBVer {
            get {
                return ResourceManager.GetString("FixDraveRenAppVerLowerThenDBVer", resourceCulture);
            }
        }

        internal static string FixDraveRenCorrupted {
            get {
                return ResourceManager.GetString("FixDraveRenCorrupted", resourceCulture);
            }
        }

        internal static string FixDraveRenUnknown {
            get {
                return ResourceManager.GetString("FixDraveRenUnknown", resourceCulture);
            }
        }

        internal static string FixDraveRenEmpty {
            get {
                return ResourceManager.GetString("FixDraveRenEmpty", resourceCulture);
            }
        }

        internal static string FixDraveRenUnavailable {
            get {
                return ResourceManager.GetString("FixDraveRenUnavailable", resourceCulture);
            }
        }

        internal static string FixDraveRenAvailableForReadOnly {
            get {
                return ResourceManager.GetString("FixDraveRenAvailableForReadOnly", resourceCulture);
            }
        }

        internal static string FixDraveRenAvailableForReadWrite {
            get {
                return ResourceManager.GetString("FixDraveRenAvailableForReadWrite", resourceCulture);
            }
        }
    }
}
