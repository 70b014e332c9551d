/*
 * Reads the map tile provider section into a list of TileProviderInfo, one for each
 * MapTileProvider child element that has a Name attribute. DisplayName and Type are optional and
 * become null when absent. An optional Settings child is parsed as a name/value section and
 * applied to the provider's settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;

namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed class MapTileProvidersConfigurationHandler : IConfigurationSectionHandler
	{
		private const string TileProviderSectionName = "MapTileProvider";
		private const string ProviderNameAttribute = "Name";
		private const string ProviderDisplayNameAttribute = "DisplayName";
		private const string ProviderTypeAttributeName = "Type";
		private const string ProviderSettingsSectionName = "Settings";

		public object Create(object parent, object configContext, XmlNode section)
		{
			List<TileProviderInfo> providers = new List<TileProviderInfo>();
			// SelectNodes with a bare name matches only direct child elements of that name, in
			// document order.
			XmlNodeList tile_provider_nodes = section.SelectNodes(TileProviderSectionName);
			if (tile_provider_nodes != null)
			{
			foreach (XmlNode tpn in tile_provider_nodes)
			{
				// Elements without a Name attribute are skipped. Duplicate names are not checked,
				// so two elements with the same name produce two entries.
				if (tpn.Attributes != null && tpn.Attributes[ProviderNameAttribute] != null)
				{
					string name = tpn.Attributes[ProviderNameAttribute].Value;
					string display_name = tpn.Attributes[ProviderDisplayNameAttribute] != null
						? tpn.Attributes[ProviderDisplayNameAttribute].Value
						: null;
					string type_name = tpn.Attributes[ProviderTypeAttributeName] != null
						? tpn.Attributes[ProviderTypeAttributeName].Value
						: null;
					TileProviderInfo provider = new TileProviderInfo(name, display_name, type_name);

						providers.Add(provider);
					XmlElement settings_element = tpn[ProviderSettingsSectionName];
					if (settings_element != null)
					{
							// NameValueSectionHandler reads the add, remove and clear elements
							// inside Settings into a NameValueCollection.
							NameValueSectionHandler nameValueSectionHandler = new NameValueSectionHandler();
							var nameValueCollection =
								(NameValueCollection) nameValueSectionHandler.Create(null, configContext, settings_element);
						provider.Settings.SetFrom(nameValueCollection);
					}
				}
			}
			}
			return providers;
		}
	}
}
