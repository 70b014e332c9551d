namespace Ns.Common.Interface.Model.Base;

/// <summary>
/// One row of 表示項目基礎: an item (column) that a screen's list can show, with its default order
/// and visibility.
/// </summary>
public class DispItemBasicBaseModel
{
    public string プログラムID { get; set; } = string.Empty;
    public string リストID { get; set; } = string.Empty;
    public string 表示項目ID { get; set; } = string.Empty;
    public string 項目名称 { get; set; } = string.Empty;
    public string カテゴリーID { get; set; } = string.Empty;
    public string カテゴリー名称 { get; set; } = string.Empty;
    public string フィールド名称 { get; set; } = string.Empty;
    public int 表示順 { get; set; }
    public string 表示フラグ { get; set; } = string.Empty;
    public string 削除フラグ { get; set; } = string.Empty;
    public DateTime 削除日時 { get; set; }
    public string 削除者ID { get; set; } = string.Empty;
    public DateTime 作成日時 { get; set; }
    public string 作成者ID { get; set; } = string.Empty;
    public DateTime 更新日時 { get; set; }
    public string 更新者ID { get; set; } = string.Empty;
}
