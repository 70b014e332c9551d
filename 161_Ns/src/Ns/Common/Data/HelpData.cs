using System.Data;

namespace Ns.Common.Data;

/// <summary>One help entry (ヘルプマスタ) that an input control's help icon shows.</summary>
public class HelpDataModel
{
    public string ヘルプID { get; set; } = string.Empty;
    public int 連番 { get; set; }
    /// <summary>"1" a message, "2" a web page, "3" a file (html, pdf or other) beside the program.</summary>
    public string ヘルプ表示区分 { get; set; } = string.Empty;
    public string 件名 { get; set; } = string.Empty;
    public string 内容 { get; set; } = string.Empty;
    public DateTime 公開日時 { get; set; }
    public DateTime 終了日時 { get; set; }
    public string 備考 { get; set; } = string.Empty;
    public int 並び順 { get; set; }
    public string 有効フラグ { get; set; } = string.Empty;
    public string 削除フラグ { get; set; } = string.Empty;
    public DateTime 削除日時 { get; set; }
    public string 削除者ID { get; set; } = string.Empty;
    public DateTime 作成日時 { get; set; }
    public string 作成者ID { get; set; } = string.Empty;
    public DateTime 更新日時 { get; set; }
    public string 更新者ID { get; set; } = string.Empty;
}

/// <summary>What an input control's tooltip says about it.</summary>
public class ToolTipDataModel
{
    public bool 必須 { get; set; }
    public bool 特殊文字制限 { get; set; }
    public bool 検索ボタン表示 { get; set; }
}

/// <summary>
/// The help entries of the running program, loaded once from ヘルプマスタ (NsHelpData.Initialize).
/// </summary>
public static class HelpData
{
    private static DataTable helpTable = new DataTable();

    /// <summary>Set by a program that edits help entries: help icons then open the help manager.</summary>
    public static bool isDevelop;

    public static void SetHelpData(DataTable table)
    {
        helpTable = table ?? new DataTable();
    }

    /// <summary>The first (lowest 連番) entry of a help id, or null when there is none.</summary>
    public static HelpDataModel? GetTargetHelpData(string helpId)
    {
        if (string.IsNullOrEmpty(helpId) || !helpTable.Columns.Contains("ヘルプID"))
            return null;
        DataRow? row = helpTable.Rows.Cast<DataRow>()
            .Where(r => NsConvert.toString(r["ヘルプID"]) == helpId)
            .OrderBy(r => helpTable.Columns.Contains("連番") ? NsConvert.toInt(r["連番"]) : 0)
            .FirstOrDefault();
        if (row == null)
            return null;
        string Text(string column) => helpTable.Columns.Contains(column) ? NsConvert.toString(row[column]) : string.Empty;
        return new HelpDataModel
        {
            ヘルプID = helpId,
            連番 = NsConvert.toInt(Text("連番")),
            ヘルプ表示区分 = Text("ヘルプ表示区分"),
            件名 = Text("件名"),
            内容 = Text("内容"),
            備考 = Text("備考"),
        };
    }
}
