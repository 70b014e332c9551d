/*
 * Contracts for configuration: a provider hands out raw configuration text, and a manager exposes
 * typed collections for rendering extensions, report items, data providers, custom item designers,
 * toolbox items, name-value settings and map tile providers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;

namespace GrapeCity.QuaveRen.Configuration
{
    public interface IConfigurationProvider
    {
        string Content { get; }
    }

    public interface IConfigurationManager
    {
        RenderingExtensionInfoCollection RenderingExtensions { get; }
        ReportItemsConfigurationDictionary ReportItems { get; }
        DataProviderInfoCollection DataProviders { get; }
        CustomDesignerConfigurationDictionary CustomItemDesigners { get; }
        /// <summary>
        /// ToolboxItems is a plain ICollection, so callers must cast each element themselves.
        /// </summary>
        ICollection ToolboxItems { get; }
        NameValueCollection Settings { get; }

        [Obsolete("Use TileProviders instead")]
        MapTileServerConfiguration MapTileServerConfiguration { get; }
        IEnumerable<TileProviderInfo> TileProviders { get; }
    }
}
