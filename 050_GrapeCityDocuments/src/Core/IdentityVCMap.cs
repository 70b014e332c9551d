/*
 * Identity-V differs from Identity-H only in its name and in reporting Vertical as true; code
 * reading and all lookups are inherited. Its own Instance hides the base one.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace

namespace GrapeCity.Documents.Core
{
    internal class IdentityVCMap : IdentityHCMap
    {
        private IdentityVCMap()
        {
            e = PdfName.Std.IdentityV;
        }

        public static new readonly IdentityVCMap Instance = new IdentityVCMap();

        #region part of PdfObject

        public override bool Vertical => true;

        #endregion part of PdfObject
    }
}
