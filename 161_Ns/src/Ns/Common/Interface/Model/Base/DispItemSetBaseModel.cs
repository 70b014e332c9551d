namespace Ns.Common.Interface.Model.Base;

/// <summary>
/// One row of 表示項目設定: a named set of shown items of a customer's screen list.
/// </summary>
public class DispItemSetBaseModel
{
    public string CustomerId { get; set; } = string.Empty;
    public string プログラムID { get; set; } = string.Empty;
    public string リストID { get; set; } = string.Empty;
    public int 表示項目設定SEQ { get; set; }
    public string 表示項目設定名称 { get; set; } = string.Empty;
    public string 適用フラグ { get; set; } = string.Empty;
    public string デフォルト有無 { get; set; } = string.Empty;
    public string 削除フラグ { get; set; } = string.Empty;
    public DateTime 削除日時 { get; set; }
    public string 削除者ID { get; set; } = string.Empty;
    public DateTime 作成日時 { get; set; }
    public string 作成者ID { get; set; } = string.Empty;
    public DateTime 更新日時 { get; set; }
    public string 更新者ID { get; set; } = string.Empty;
}
