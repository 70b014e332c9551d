/*
 * Builds a list of tile provider descriptions from the MapTileProvider elements under the section.
 * Each element that has a Name attribute yields one TileProviderInfo holding its name and its
 * optional display name and type. An optional Settings child is read as name/value pairs and
 * copied into that info's Settings. Entries keep document order, and same-named providers are not
 * merged.
 */
namespace GrapeCity.QuaveRen.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Xml;
	using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
	using GrapeCity.QuaveRen.ReportsCore.Tools;

	internal sealed class MapTileProvidersConfigurationHandler : System.Configuration.IConfigurationSectionHandler
	{
		private const string TileProviderSectionName = "MapTileProvider";
		private const string ProviderNameAttribute = "Name";
		private const string ProviderDisplayNameAttribute = "DisplayName";
		private const string ProviderTypeAttributeName = "Type";
		private const string ProviderSettingsSectionName = "Settings";

		#region IConfigurationSectionHandler Members
		public object Create(object parent, object configContext, XmlNode section)
		{
			List<TileProviderInfo> tileProviders = new List<TileProviderInfo>();
			
			// The XPath is relative, so only direct children named MapTileProvider match.
			XmlNodeList tileProvidersNodeList = section.SelectNodes(TileProviderSectionName);
			if (tileProvidersNodeList != null)
			{
				foreach (XmlNode tileProviderNode in tileProvidersNodeList)
				{
					// Only the presence of Name is checked, so an empty Name still produces an
					// entry.
					if (tileProviderNode.Attributes != null && tileProviderNode.Attributes[ProviderNameAttribute] != null)
					{
						string providerName = tileProviderNode.Attributes[ProviderNameAttribute].Value;
						string providerDisplayName = tileProviderNode.Attributes[ProviderDisplayNameAttribute] != null
							? tileProviderNode.Attributes[ProviderDisplayNameAttribute].Value
							: null;
						string providerType = tileProviderNode.Attributes[ProviderTypeAttributeName] != null
							? tileProviderNode.Attributes[ProviderTypeAttributeName].Value
							: null;
						TileProviderInfo tileProviderInfo = new TileProviderInfo(providerName, providerDisplayName, providerType);
						tileProviders.Add(tileProviderInfo);

						// The indexer returns the first child element named Settings; any later
						// one is ignored.
						XmlElement providerSettings = tileProviderNode[ProviderSettingsSectionName];
						if (providerSettings != null)
						{
							NameValueSectionHandler handler = new NameValueSectionHandler();
							// Passing null as parent means the collection holds only what this
							// Settings element declares.
							var configurationSettings = (System.Collections.Specialized.NameValueCollection)handler.Create(null, configContext, providerSettings);
							NameValueCollectionExtension.SetFrom(tileProviderInfo.Settings, configurationSettings);
						}
					}
				}
			}

			return tileProviders;
		}
		#endregion
	}
}
