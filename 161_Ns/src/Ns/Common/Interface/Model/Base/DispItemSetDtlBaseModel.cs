namespace Ns.Common.Interface.Model.Base;

/// <summary>
/// One row of 表示項目設定詳細: an item of a display-item set, its order and whether it shows.
/// </summary>
public class DispItemSetDtlBaseModel
{
    public string CustomerId { get; set; } = string.Empty;
    public string プログラムID { get; set; } = string.Empty;
    public string リストID { get; set; } = string.Empty;
    public int 表示項目設定SEQ { get; set; }
    public string 表示項目ID { get; set; } = string.Empty;
    public int 表示順 { get; set; }
    public string 表示フラグ { get; set; } = string.Empty;
    public DateTime 作成日時 { get; set; }
    public string 作成者ID { get; set; } = string.Empty;
    public DateTime 更新日時 { get; set; }
    public string 更新者ID { get; set; } = string.Empty;
}
