/*
 * Resolves a design-time service from a provider, falling back to the provider's IDesignerHost;
 * returns null when neither supplies a service of type T.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal static class DesignExtensions
    {
        public static T GetDesignService<T>(this IServiceProvider provider) where T : class
        {
            var instance = provider.GetService(typeof(T)) as T;
            if (instance != null) return instance;

            var designerHost = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost == null) return default(T);

            return designerHost.GetService(typeof(T)) as T;
        }
    }
}
