using System.ComponentModel;

namespace GrapeCity.PDF.Font
{
    /// <summary>
    /// Adobe CMap 情報を保存します. 
    /// CMap は Adobe 仕様に規定された、文字コードからグリフIDを引くためのルックアップテーブルです。
    /// 
    /// 
    /// ref : 
    /// AFM 
    /// https://adobe-type-tools.github.io/font-tech-notes/pdfs/5178.CoreFont.pdf 
    /// https://adobe-type-tools.github.io/font-tech-notes/pdfs/5004.AFM_Spec.pdf 
    /// 
    /// CMAP
    /// https://glyphsapp.com/learn/cmap
    /// https://adobe-type-tools.github.io/font-tech-notes/pdfs/5014.CIDFont_Spec.pdf
    /// 
    /// </summary>
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapJapan1 : AdobeCmapBase
        {
            public new const string c_MapData = "";
        }
    }
}
