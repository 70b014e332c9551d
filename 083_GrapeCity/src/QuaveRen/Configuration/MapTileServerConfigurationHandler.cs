using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Defines the section handler for map tile server configuration options.
    /// </summary>
    internal sealed class MapTileServerConfigurationHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Name of the application ID token property.
        /// </summary>
        private const string AppIdPropertyName = "AppID";

        /// <summary>
        /// Name of the application max connections property.
        /// </summary>
        private const string MaxConnectionsPropertyName = "MaxConnections";

        /// <summary>
        /// Name of the timeout property.
        /// </summary>
        private const string TimeoutPropertyName = "Timeout";

        /// <inheritdoc cref="IConfigurationSectionHandler.Create"/>
        public object Create(object parent, object configContext, XmlNode section)
        {
            MapTileServerConfiguration result = new MapTileServerConfiguration();
            
            // Unknown child elements are ignored; if an element appears more than once, the last
            // one wins.
            foreach (XmlNode childNode in section.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case AppIdPropertyName:
                        result.AppID = childNode.InnerText;
                        break;
                    case MaxConnectionsPropertyName:
                        // Text that is not an integer, including whitespace around the number,
                        // gives 0; for example "abc" gives 0 and "8" gives 8.
                        result.MaxConnections = TryParseAsInt(childNode.InnerText, 0);
                        break;
                    case TimeoutPropertyName:
                        result.Timeout = TryParseAsInt(childNode.InnerText, 0);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Falls back to defaultValue when parsing fails, including on null, empty or out-of-range
        /// text such as "99999999999".
        /// </summary>
        private static int TryParseAsInt(string content, int defaultValue)
        {
            return int.TryParse(content, out int result) ? result: defaultValue;
        }
    }
}
