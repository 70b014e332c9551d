namespace Ns.Common.OperationLog;

/// <summary>One row of 操作ログ (the operation log); unset keys are stored as NULL.</summary>
public class OperationLogModel
{
    public int 操作ログタイプ { get; set; }
    public string 操作ログ説明 { get; set; } = string.Empty;
    public string プログラムID { get; set; } = string.Empty;
    public string ユーザーID { get; set; } = string.Empty;
    public string CustomerId { get; set; } = string.Empty;
    public int? 事業所SEQ { get; set; }
    public int? 個人SEQ { get; set; }
    public int? 家族SEQ { get; set; }
    public string? 対象年月日 { get; set; }
    public int? その他SEQ_01 { get; set; }
    public int? その他SEQ_02 { get; set; }
    public int? その他SEQ_03 { get; set; }
    public int? その他SEQ_04 { get; set; }
    public int? その他SEQ_05 { get; set; }
    public string? その他キー_01 { get; set; }
    public string? その他キー_02 { get; set; }
    public string? その他キー_03 { get; set; }
    public string? その他キー_04 { get; set; }
    public string? その他キー_05 { get; set; }
}
