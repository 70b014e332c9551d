/*
 * Gives the framework's NameValueSectionHandler an internal sealed name and adds no behaviour of
 * its own.
 */
using System.Configuration;

namespace GrapeCity.QuaveRen.Internal
{
    internal sealed class DefaultNameValueSectionHandler : NameValueSectionHandler
    {
        public DefaultNameValueSectionHandler()
            : base()
        {
        }
    }
}
