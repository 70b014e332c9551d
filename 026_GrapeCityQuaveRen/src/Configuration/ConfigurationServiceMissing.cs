/*
 * Exposes read-only configuration collections for rendering extensions, report items, data
 * providers, item designers, toolbox items, settings and map tile providers.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Configuration
{
  /// <summary>
  /// Provides access to the configuration objects.
  /// </summary>
  public interface IConfigurationManager
  {
    RenderingExtensionInfoCollection RenderingExtensions { get; }
    ReportItemsConfigurationDictionary ReportItems { get; }
    DataProviderInfoCollection DataProviders { get; }
    CustomDesignerConfigurationDictionary CustomItemDesigners { get; }
    System.Collections.ICollection ToolboxItems { get; }
    /// <summary>
    /// A NameValueCollection can hold several values under one key.
    /// </summary>
    System.Collections.Specialized.NameValueCollection Settings { get; }
    /// <summary>
    /// Marked obsolete, so any use raises a compiler warning; the attribute message points to
    /// TileProviders.
    /// </summary>
    [Obsolete("Use TileProviders instead")]
    GrapeCity.QuaveRen.ReportsCore.Configuration.MapTileServerConfiguration MapTileServerConfiguration { get; }
    IEnumerable<Rendering.Components.Map.TileProviders.TileProviderInfo> TileProviders { get;}
  }

}
