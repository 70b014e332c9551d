/*
 * Vertical counterpart of the identity map: same two-byte identity lookups, with the Identity-V
 * name and Vertical true, through one shared instance.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class IdentityVCMap : IdentityHCMap
    {
        private IdentityVCMap()
          : base()
        {
            CMapName = PdfName.Std.IdentityV;
        }

        public static readonly IdentityVCMap VerticalInstance = new IdentityVCMap();

        public override bool Vertical
        {
            get { return true; }
        }
    }
}
