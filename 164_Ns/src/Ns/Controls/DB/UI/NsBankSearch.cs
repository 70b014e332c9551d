/*
 * Hosts a bank and branch search for picking one row. The search button turns small kana in the
 * two name boxes into full-size kana, needs at least one of them to be non-empty, awaits
 * MasterController.searchFinance and loads the returned table into spList. A click on a column
 * header toggles that column's sort. A double-click on a data row copies the row's tagged cells
 * into the public value fields, sets booNormalEnd and raises spDoubleClick_FormClose_Eve, so the
 * host reads the fields after the event.
 */
using Ns.Controls.DB.UI.Search.BankSearch.Common;
using Ns.Controls.DB.UI.Search.BankSearch.Controller;
using Ns.Spread;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Ns.Common;
using Ns.Common.Enums;
using Galvetix.Spread;

namespace Ns.Controls.DB.UI;

public partial class NsBankSearch : UserControl
{
    #region "プロパティメソッド"
    /// <summary>
    /// These fields are set only by a row double-click. A column whose tag is missing leaves its
    /// field at the earlier value.
    /// </summary>
    public string valueBankCode = "";
    public string valueBankName = "";
    public string valueBankNameKana = "";
    public string valueBranchCode = "";
    public string valueBranchName = "";
    public string valueBranchNameKana = "";
    public bool booNormalEnd = false;

    /// <summary>
    /// Raised after a row is picked and the value fields are filled. The host should read the
    /// fields in its handler.
    /// </summary>
    public event EventHandler spDoubleClick_FormClose_Eve;
    #endregion

    #region "初期設定"
    /// <summary>
    /// コンストラクタです。
    /// </summary>
    public NsBankSearch()
    {
        // メソッドの初期化
        InitializeComponent();
        // Must run after InitializeComponent, because it styles and fills spList, which the
        // designer code creates.
        setScreenInit();
    }

    /// <summary>
    /// 画面を初期化します。
    /// </summary>
    private void setScreenInit()
    {

        try
        {
            // 変数領域の初期化
            valueBankCode = "";
            valueBankName = "";
            valueBankNameKana = "";
            valueBranchCode = "";
            valueBranchName = "";
            valueBranchNameKana = "";
            booNormalEnd = false;

            // スプレッドの表示初期化
            // タイトル、列のフリーズ、行の並び替え、余白行の表示設定
            Ns.Spread.RalraNoExtention.SetSpreadStyle(spList, true, true, false, true, false, true, true, false);
            // Row selection highlights the whole row, matching the double-click that picks a whole
            // row.
            spList.ActiveSheet.SelectionUnit = SelectionUnit.Row;

            // スプレッドに空の行列を設定
            NsSpread.SetSpreadData(ref spList, new DataTable());
        }
        catch (Exception e)
        {
            return;
        }
    }
    #endregion

    /// <summary>
    /// The handler is async void, so the grid is filled after the search completes.
    /// </summary>
    private async void btnSearch_Click(object sender, EventArgs e)
    {
        MasterController mcMaster = new();
        DataTable dt = new DataTable();

        // 小書きカナを通常のカナへ変換
        string searchBankNm = Search.BankSearch.Common.Utils.ConvertSmallKanaToLarge(NsConvert.toString(txtBankName.InputText));
        string searchBranchNm = Search.BankSearch.Common.Utils.ConvertSmallKanaToLarge(NsConvert.toString(txtBranchName.InputText));

        // The check runs after the kana conversion. If both names are empty it shows a warning,
        // puts focus on the bank name box and does not search.
        if (searchBankNm == "" && searchBranchNm == "")
        {
            NsMessageBox.ShowCustomDialog((Form)TopLevelControl,"銀行名または支店名を入力してください。","警告", NsMessageBoxIcon.Warning,NsMessageButtons.Ok);
            txtBankName.SetForcus();
            return;
        }
        // 銀行情報の検索処理
        dt = await mcMaster.searchFinance(searchBankNm, searchBranchNm);

        // A null result means the search failed. An empty table is still shown and clears the
        // grid.
        if (dt == null)
        {
            NsMessageBox.ShowCustomDialog((Form)TopLevelControl, "予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.Error, NsMessageButtons.Ok);
            return;
        }

        // スプレッド表示
        NsSpread.SetSpreadData(ref spList, dt);
    }

    private void spBankList_CellClick(object sender, CellClickEventArgs e)
    {
        SheetView sv = spList.ActiveSheet;

        // 列ヘッダーのセルクリックイベント
        if (e.ColumnHeader)
        {
            // クリックした列の番号を取得
            int col = e.Column;

            // Ascending flips to Descending, and any other state flips to Ascending. For example,
            // the first click on an unsorted column sorts it ascending and a second click sorts it
            // descending. The built-in click handling is then cancelled.
            SortIndicator ascDesc = (sv.Columns[col].SortIndicator == SortIndicator.Ascending) ? SortIndicator.Descending : SortIndicator.Ascending;

            // 該当スプレッドの情報を指定列、指定の昇順降順でソートを行う
            NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, SortIndicator>
            {
                { col, ascDesc }
            });

            // 既定のクリック処理をキャンセル
            e.Cancel = true;
        }
    }

    private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
    {
        SheetView sv = spList.ActiveSheet;

        // 列ヘッダーのセルダブルクリックは除外
        if (e.ColumnHeader)
        {
            // A header double-click picks nothing and does not raise the close event.
            e.Cancel = true;
            return;
        }

        // 行・列が範囲外の場合は何もしない
        if (e.Row < 0 || e.Column < 0) return;


        // クリックされた行の銀行情報を値に設定
        for (int i = 0; i < sv.Columns.Count; i++)
        {
                // Columns are found by their string Tag, not by position, so a sort or column
                // reorder does not break the mapping. Columns without a string tag are skipped.
                string colTag = sv.Columns[i].Tag as string;
                if (colTag == null) continue;

                switch (colTag)
                {
                    case "全銀コード":
                        valueBankCode = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                    case "金融機関名称":
                        valueBankName = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                    case "金融機関カナ名":
                        valueBankNameKana = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                    case "全銀支店コード":
                        valueBranchCode = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                    case "金融機関支店名称":
                        valueBranchName = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                    case "金融機関支店カナ名":
                        valueBranchNameKana = NsConvert.toString(sv.Cells[e.Row, sv.Columns[i].Index].Text);
                        break;
                }
            }
        // 正常終了
        booNormalEnd = true;
        // ウィンドウ閉じるへ
        ThisClose();


    }
    /// <summary>
    /// フォームを閉じます。
    /// </summary>
    private void ThisClose()
    {
        // With no subscriber nothing happens, but the fields and booNormalEnd stay set.
        this.spDoubleClick_FormClose_Eve?.Invoke(this, EventArgs.Empty);
    }
}
