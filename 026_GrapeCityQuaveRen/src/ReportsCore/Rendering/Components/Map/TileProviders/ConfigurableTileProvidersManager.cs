/*
 * Extends the base set of tile providers with settings from a configuration manager. Each provider
 * already in the map gets the tile server's API key and timeout, then each configured provider is
 * merged into the map or added to it. A null manager or null section leaves the base providers
 * unchanged.
 */
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
  /// <summary>
  /// Class managing tile providers.
  /// </summary>
  public class ConfigurableTileProvidersManager : TileProvidersManager
  {
    /// <summary>
    /// Constructs the tile providers manager.
    /// </summary>
    /// <param name="configurationManager">Configuration manager for tile providers.</param>
    public ConfigurableTileProvidersManager(IConfigurationManager configurationManager)
      : base()
    {
      if (configurationManager != null)
      {
        var config = configurationManager.MapTileServerConfiguration;
        if (config != null)
        {
          // This runs before the configured providers are merged, so providers that Ensure adds
          // later don't receive these two settings here.
          foreach (var provider in ProvidersMap.Values)
          {
            provider.Settings["ApiKey"] = config.AppID;
            // Timeout is multiplied by 1000 and stored as text; for example, 30 becomes "30000".
            provider.Settings["Timeout"] = (config.Timeout*1000).ToString();
          }
        }

        if (configurationManager.TileProviders != null)
        {
          foreach (var provider in configurationManager.TileProviders)
            Ensure(provider);
        }
      }
    }

    private void Ensure(TileProviderInfo tileProviderConfiguration)
    {
      if (ProvidersMap.ContainsKey(tileProviderConfiguration.Name))
      {
        var provider = ProvidersMap[tileProviderConfiguration.Name];
        // Null configuration values keep the existing display name and type name.
        provider.DisplayName = tileProviderConfiguration.DisplayName ?? provider.DisplayName;
        provider.AssemblyQualifiedName = tileProviderConfiguration.AssemblyQualifiedName ??
                                         provider.AssemblyQualifiedName;
        provider.Settings.SetFrom(tileProviderConfiguration.Settings);
      }
      else
      {
        // An unknown name stores the configuration object itself as the provider.
        ProvidersMap[tileProviderConfiguration.Name] = tileProviderConfiguration;
      }
    }

  }
}
