/*
 * Reads the map tile server section. The AppID, MaxConnections and Timeout child elements set the
 * matching properties of a new MapTileServerConfiguration, and child elements with any other name
 * are ignored. If an element is repeated, the later value overwrites the earlier one, and a
 * missing element leaves its property at its default.
 */
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed class MapTileServerConfigurationHandler : IConfigurationSectionHandler
	{
		private const string AppIdPropertyName = "AppID";
		private const string MaxConnectionsPropertyName = "MaxConnections";
		private const string TimeoutPropertyName = "Timeout";

		public object Create(object parent, object configContext, XmlNode section)
		{
			MapTileServerConfiguration cfg = new MapTileServerConfiguration();
			foreach (XmlNode node in section.ChildNodes)
			{
				switch (node.Name)
				{
					case AppIdPropertyName :
						cfg.AppID = node.InnerText;
						break;
					case MaxConnectionsPropertyName :
						// Text that is not a valid integer, including empty text, yields 0 here
						// and for Timeout.
						cfg.MaxConnections = TryParseAsInt(node.InnerText, 0);
						break;
					case TimeoutPropertyName :
						cfg.Timeout = TryParseAsInt(node.InnerText, 0);
						break;
				}
			}
			return cfg;
		}

		private static int TryParseAsInt(string content, int defaultValue)
		{
			int result;
			if (!int.TryParse(content, out result))
				return defaultValue;
			return result;
		}

	}
}
