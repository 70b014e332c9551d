/*
 * Read-only view of configured extensions, providers, designers, toolbox items and name-value
 * settings, each exposed as a getter with no setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;

namespace GrapeCity.QuaveRen.Configuration {
    public interface IConfigurationManager {
        RenderingExtensionInfoCollection RenderingExtensions { get; }
        ReportItemsConfigurationDictionary ReportItems { get; }
        DataProviderInfoCollection DataProviders { get; }
        CustomDesignerConfigurationDictionary CustomItemDesigners { get; }
        ICollection ToolboxItems { get; }
        NameValueCollection Settings { get; }

        /// <summary>
        /// Obsolete makes each use of this property raise a compiler warning that points callers to
        /// TileProviders, while both properties stay readable.
        /// </summary>
        [Obsolete("Use TileProviders instead")]
        MapTileServerConfiguration MapTileServerConfiguration { get; }

        IEnumerable<TileProviderInfo> TileProviders { get; }
    }
}
