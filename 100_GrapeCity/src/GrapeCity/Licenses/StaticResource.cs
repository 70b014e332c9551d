/*
 * Lazily creates a ResourceManager bound to this class's full name and assembly, and reads two
 * binary resources through it as byte arrays on every access. Lookups use the Culture override, or
 * the thread's UI culture while that override is null.
 */
namespace GrapeCity.Licenses
{
    using System.Globalization;
    using System.Resources;
    using System.Diagnostics.CodeAnalysis;

    internal static class StaticResource
    {
        private static global::System.Globalization.CultureInfo resourceCulture;

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(StaticResource));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static byte[] gsac
        {
            get
            {
                // A missing entry yields null; an entry stored as another type makes the cast
                // throw InvalidCastException.
                return ((byte[])(ResourceManager.GetObject("gsac", resourceCulture)));
            }
        }

        internal static byte[] gsac64
        {
            get
            {
                return ((byte[])(ResourceManager.GetObject("gsac64", resourceCulture)));
            }
        }
    }
}
