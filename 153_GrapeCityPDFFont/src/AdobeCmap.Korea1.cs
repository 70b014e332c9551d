/*
 * Declares a nested internal CMap type whose only member forwards construction to its base class.
 */
namespace GrapeCity.PDF.Font
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapKorea1 : AdobeCmapBase
        {
            internal AdobeCmapKorea1() : base(@"")
            { }
        }
    }
}
