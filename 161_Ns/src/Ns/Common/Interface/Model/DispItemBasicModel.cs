using Ns.Common.Interface.Model.Base;

namespace Ns.Common.Interface.Model;

public class DispItemBasicModel : DispItemBasicBaseModel
{
    /// <summary>
    /// True when both describe the same item the same way (ids, names, category, field, order and
    /// visibility); who wrote the rows and when is not compared.
    /// </summary>
    public bool Compare(DispItemBasicModel other)
    {
        return other != null && プログラムID == other.プログラムID && リストID == other.リストID && 表示項目ID == other.表示項目ID
            && 項目名称 == other.項目名称 && カテゴリーID == other.カテゴリーID && カテゴリー名称 == other.カテゴリー名称
            && フィールド名称 == other.フィールド名称 && 表示順 == other.表示順 && 表示フラグ == other.表示フラグ;
    }
}
