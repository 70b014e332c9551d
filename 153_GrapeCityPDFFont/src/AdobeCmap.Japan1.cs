/*
 * Nests an internal subclass of AdobeCmapBase whose only constructor passes an empty string to the
 * base.
 */
namespace GrapeCity.PDF.Font;

public partial class AdobeCmap
{
    #region 子类型 - AdobeCmapJapan1

    internal partial class AdobeCmapJapan1 : AdobeCmapBase
    {
        internal AdobeCmapJapan1() : base("")
        {
        }
    }


    #endregion
}
