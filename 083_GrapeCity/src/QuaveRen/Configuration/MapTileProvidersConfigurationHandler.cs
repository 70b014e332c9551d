using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class MapTileProvidersConfigurationHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Key that identifies the name of a map tile provider nodes in configuration section.
        /// </summary>
        private const string TileProviderSectionName = "MapTileProvider";

        /// <summary>
        /// Name of the attribute to read provider name from in configuration settings.
        /// </summary>
        private const string ProviderNameAttribute = "Name";

        /// <summary>
        /// Name of the attribute to read provider display name from in configuration settings.
        /// </summary>
        private const string ProviderDisplayNameAttribute = "DisplayName";

        /// <summary>
        /// Name of the attribute to read provider type name (preferably, in assembly qualified form) from in configuration settings.
        /// </summary>
        private const string ProviderTypeAttributeName = "Type";

        /// <summary>
        /// Name of the section containing provider name/value pairs from in configuration settings.
        /// </summary>
        private const string ProviderSettingsSectionName = "Settings";

        /// <inheritdoc cref="IConfigurationSectionHandler.Create"/>
        public object Create(object parent, object configContext, XmlNode section)
        {
            // Each MapTileProvider child with a Name attribute becomes an entry in file order;
            // duplicate names are all kept.
            var result = new List<TileProviderInfo>();

            var nodes = section.SelectNodes(TileProviderSectionName);
            if (nodes != null)
            {
                foreach (XmlNode providerNode in nodes)
                {
                    // skip the provider in case when don't have name specified.
                    if (providerNode.Attributes == null || providerNode.Attributes[ProviderNameAttribute] == null)
                        continue;

                    var providerName = providerNode.Attributes[ProviderNameAttribute].Value;
                    // DisplayName and Type are optional and come through as null when they are
                    // absent.
                    var providerDisplayName = providerNode.Attributes[ProviderDisplayNameAttribute]?.Value;
                    var providerTypeName = providerNode.Attributes[ProviderTypeAttributeName]?.Value;

                    var info = new TileProviderInfo(providerName, providerDisplayName, providerTypeName);
                    // The info is added before its settings are filled, so the same object is
                    // updated in place by SetFrom below.
                    result.Add(info);

                    // Only the first direct child element named Settings is read.
                    var settingsSectionNode = providerNode[ProviderSettingsSectionName];
                    if (settingsSectionNode != null)
                    {
                        // The standard name/value handler parses the add/remove/clear entries
                        // inside Settings into a NameValueCollection.
                        var handler = new NameValueSectionHandler();
                        var settings = (NameValueCollection)handler.Create(null, configContext, settingsSectionNode);
                        info.Settings.SetFrom(settings);
                    }
                }
            }

            return result;
        }
    }
}
