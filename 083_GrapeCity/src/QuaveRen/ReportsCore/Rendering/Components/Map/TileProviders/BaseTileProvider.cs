using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    /// <summary>
    /// Base tile provider for downloading tiles from Web server.
    /// </summary>
    [DoNotObfuscateType]
    internal abstract class BaseTileProvider
    {
        private string GetCopyright()
        {
            // The key follows the concrete subclass, so BingTileProvider reads
            // "BingTileProvider_TileProviderCopyright".
            string resourceKey = GetType().Name + "_TileProviderCopyright";
            string template = DdrResources.GetString(resourceKey);

            if (!string.IsNullOrEmpty(template) && template != resourceKey)
                return string.Format(template, DateTime.Now.Year);

            return string.Empty;
        }

        /// <summary>
        /// Copyright info.
        ///</summary>
        public virtual string Copyright 
        {
            get { return GetCopyright(); }
        }
    }
}
