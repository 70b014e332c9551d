/*
 * Exposes an XmlConnection's ResourceLocator through any DbConnection reference.
 */
using System.Data.Common;
using GrapeCity.QuaveRen;

namespace GrapeCity.BI.Data.DataProviders.Xml
{
    public static class XmlConnectionExtensions
    {
        public static ResourceLocator GetXmlResourceLocator(this DbConnection connection)
        {
            // A null connection returns null, while any connection that is not an XmlConnection
            // throws InvalidCastException from the cast.
            return ((XmlConnection)connection)?.ResourceLocator;
        }
    }
}
