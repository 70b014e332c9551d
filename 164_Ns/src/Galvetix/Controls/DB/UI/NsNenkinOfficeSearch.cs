/*
 * Lets the user search pension offices. setScreen loads the prefecture combo from the prefecture
 * master, optionally preselects one, then calls searchProcess. searchProcess fetches offices
 * joined with prefecture names for the selected prefecture, filters them by the typed name and
 * fills the grid. Clicking a header toggles that column's sort. Double-clicking a data row copies
 * the row's codes and names into the public fields, sets booNormalEnd and raises
 * spDoubleClick_FormClose_Eve so the host can read them.
 */
using Ns.Common;
using Ns.Common.Enums;
using Ns.Controls.DB.UI.Search.BankSearch;
using Ns.Controls.DB.UI.Search.NenkinOfficeSearch.Controller;
using Ns.Controls.DB.UI.Search.NenkinOfficeSearch.Model;
using Galvetix.Spread;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
	public partial class NsNenkinOfficeSearch : UserControl
	{
		#region "外部取得用"

		/// <summary>
		/// The host reads these after spDoubleClick_FormClose_Eve; they stay empty strings, and
		/// booNormalEnd stays false, until a row is double-clicked.
		/// </summary>
		public string valuePrefCode;

		public string valuePrefName;

		public string valueNenkinCode;

		public string valueNenkinName;

		public bool booNormalEnd;

		#endregion "外部取得用"

		DataTable dtTodoFuKen = new DataTable();

		public NsNenkinOfficeSearch()
		{
			InitializeComponent();

			// コントロール初期化
			setScreenInit();
		}

		public event EventHandler spDoubleClick_FormClose_Eve;

		private void setScreenInit()
		{
			// 値初期化
			valuePrefCode = "";
			valuePrefName = "";
			valueNenkinCode = "";
			valueNenkinName = "";
			booNormalEnd = false;

			// スプレッドのスタイル設定
			spList.SetSpreadStyle(true, true, false, true, false, true, true, false);
			spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
		}

		public async Task setScreen(string prefCode = "")
		{
			// コンボボックスマスタの設定
			dtTodoFuKen = await new MasterController().searchMasterListNowData("都道府県マスタ", "都道府県コード, 都道府県名", "", "CAST(都道府県コード AS INT)");
			cmbPref.ShowControl(dtTodoFuKen);
			// With the default empty prefCode the combo keeps its designer SelectIndex of -1.
			if (prefCode != "")
			{
				cmbPref.SelectValue = NsConvert.toString(prefCode);
			}

			await searchProcess();
		}

		private async Task searchProcess()
		{
			// アイテムクラスの初期化
			MasterModel model = new MasterModel();
			MasterController controller = new MasterController();

			// 年金事務所検索の呼び出し
			DataTable dt = new DataTable();
			model.都道府県コード = NsConvert.toString(this.cmbPref.SelectValue);
			dt = await controller.searchMasterListJoinPref(model, "年金事務所マスタ", "A.*, B.都道府県名", "", "CAST(A.年金事務所コード AS INT)");
			// A null result only shows an error dialog; the grid keeps whatever rows it already
			// had.
			if (dt == null)
			{
				// エラーメッセージ表示
				NsMessageBox.ShowCustomDialog(
					(Form)this.TopLevelControl,
					"予期せぬエラーが発生しました。",
					"エラー",
					NsMessageBoxIcon.Error);
			}
			else
			{
				List<string> fuzzySearchTarget = new List<string>() { "年金事務所名称" };
				// The name filter runs in memory on the fetched table, against the 年金事務所名称 column
				// only.
				dt = NsSpread.SearchFuzzy(dt, fuzzySearchTarget, NsConvert.toString(this.txtNenkinOfficeName.InputText));
				// スプレッドに行毎のデータを出力
				NsSpread.SetSpreadColumnSetting(ref spList);
				NsSpread.SetSpreadData(ref spList, dt, 40);
			}
		}

		private async void btnSearch_Click(object sender, EventArgs e)
		{
			await searchProcess();
		}

		private void spBankList_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet as FarPoint.Win.Spread.SheetView;
			if (e.ColumnHeader)
			{
				int sortColIndex = e.Column;
				// Ascending flips to descending, and any other indicator, including none, becomes
				// ascending, so a first click sorts ascending.
				FarPoint.Win.Spread.Model.SortIndicator nextSortMode = ((sheet.Columns[sortColIndex].SortIndicator == FarPoint.Win.Spread.Model.SortIndicator.Ascending)
					? FarPoint.Win.Spread.Model.SortIndicator.Descending
					: FarPoint.Win.Spread.Model.SortIndicator.Ascending);
				NsSpread.setSpreadColumnSort(ref spList,
					new Dictionary<int, FarPoint.Win.Spread.Model.SortIndicator>() { { sortColIndex, nextSortMode } });
				e.Cancel = true;
			}
		}

		private void spBankList_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet as FarPoint.Win.Spread.SheetView;
			if (e.ColumnHeader)
			{
				e.Cancel = true;
				return;
			}

			// A negative row or column means the double-click missed a data cell, so no values are
			// taken and the event is not raised.
			if (e.Row < 0)
			{
				return;
			}
			if (e.Column < 0)
			{
				return;
			}

			// 値取得
			foreach (FarPoint.Win.Spread.Column column in sheet.Columns)
			{
				// Columns are matched by Tag, not position, so order does not matter; a tag that
				// is absent leaves its field at its earlier value.
				switch (column.Tag as string)
				{
					case "都道府県コード":
						valuePrefCode =
							NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
						break;

					case "都道府県名":
						valuePrefName =
							NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
						break;

					case "年金事務所コード":
						valueNenkinCode =
							NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
						break;

					case "年金事務所名称":
						valueNenkinName =
							NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
						break;

					default:
						break;
				}
			}

			// Set before the event fires so the handler can tell that a row was chosen.
			booNormalEnd = true;
			ThisClose();
		}

		private void ThisClose()
		{
			// Nothing happens if no handler is subscribed; the control does not close any form
			// itself.
			spDoubleClick_FormClose_Eve?.Invoke(this, EventArgs.Empty);
		}
	}
}
