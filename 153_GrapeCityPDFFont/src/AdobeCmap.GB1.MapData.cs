using System.ComponentModel;

namespace GrapeCity.PDF.Font
{
  public partial class AdobeCmap
  {
    /// <summary>
    /// Adobe-GB1 to CID map.
    /// From ExtremeCMap 1.0B
    /// http://www.adobe.com/devnet/font/pdfs/5014.CIDFont_Spec.pdf#G11.1708520
    /// </summary>
    internal partial class AdobeCmapGB1 : AdobeCmapBase
    {
      public const string c_MapData = @"";
    }
  }
}
