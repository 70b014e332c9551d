/*
 * Declares an internal RdlxDocumentRenderer with an empty nested Factory; neither class has
 * members.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Web.Models;
using GrapeCity.QuaveRen.Web.Runtimes;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class RdlxDocumentRenderer
    {
        internal sealed class Factory
        {
        }
    }
}
