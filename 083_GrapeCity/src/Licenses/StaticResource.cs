namespace GrapeCity.Licenses {
    using System;
    using SmartAssembly.Attributes;

    [DoNotObfuscate] 
    internal static class StaticResource {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        private static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    // Lazy creation is unsynchronized, so concurrent first calls may build
                    // duplicate managers and the last one written is kept.
                    resourceMan = new System.Resources.ResourceManager(typeof(StaticResource));
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] gsac {
            get {
                object obj = ResourceManager.GetObject("gsac", resourceCulture);
                // A missing resource returns null, and a non-byte[] resource throws
                // InvalidCastException.
                return ((byte[])(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] gsac64 {
            get {
                object obj = ResourceManager.GetObject("gsac64", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
