/*
 * Derives ResourcesLink from Resources with no added members, so it inherits everything unchanged.
 */
using GrapeCity.QuaveRen.Export.Pdf;

namespace DataDynamics.JaldaFen
{
    class ResourcesLink : Resources
    {
    }
}
