/*
 * Declares a flags enum selecting which parts to patch (relationships, content type, workbook),
 * combinable bitwise.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page
{
    [System.Flags]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal enum OpenXmlTransitionalPatchSettings
    {
        PatchRelationships = 1,
        PatchContentType = 2,
        PatchWorkbook = 4,
        /// <summary>
        /// All is 1 | 2 | 4, which equals 7.
        /// </summary>
        All = PatchRelationships | PatchContentType | PatchWorkbook
    }
}
