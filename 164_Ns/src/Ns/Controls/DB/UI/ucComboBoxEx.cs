/*
 * Wraps a GrapeCity GcComboBox in a user control that shows a DataTable as a multi-column,
 * auto-filtering dropdown and maps the selection back to table rows. SetList binds the table and
 * keeps a reference to it. SelectedData and SelectIndex then treat the combo's SelectedIndex as a
 * row index in that table, so they rely on the list showing rows in table order. The derived class
 * loads prefecture rows from the database and hands them to SetList.
 */
using System.Windows.Forms;
using System.Data;
using GrapeCity.Win.Editors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ns.Utility;

/*
 * NsComboBoxBasic, NsComboBoxCityを１つファイルにまとめました。
 * NsComboBoxBasicから継承している場合はSetList(DataTable dt)を実装する必要はありません
 */


namespace Ns.Controls.DB.UI
{
    //自分class
    public class NsComboBoxBasic : UserControl
    {
        private readonly GcComboBox _combo;
        /// <summary>
        /// Table last passed to SetList; SelectedData and SelectIndex read rows from it.
        /// </summary>
        DataTable _dt = new DataTable(); // ユーザーコントロールのローカル変数

        public NsComboBoxBasic()
        {
            _combo = new GcComboBox { Dock = DockStyle.Fill }; // コントロール内にGcComboBoxを配置
            _combo.AutoFilter.Enabled = true; // AutoFilter
            _combo.AutoFilter.Interval = 100; // AutoFilter
            // The flags are combined, so typed text matches items that either start with it or
            // contain it.
            _combo.AutoFilter.MatchingMode = AutoCompleteMatchingMode.StartsWith | AutoCompleteMatchingMode.Contains; // AutoFilter

            //結合したコンボボックス設定
            _combo.DropDown.AutoWidth = true;
            _combo.BorderStyle = BorderStyle.FixedSingle;
            _combo.SingleBorderColor = Color.LightGray;
            var template = new ItemTemplate
            {
                BackColor = Color.LightGray,
                Font = new Font("メイリオ", 10)
            };
            _combo.ListItemTemplates.Add(template);
            template = new ItemTemplate
            {
                BackColor = Color.White,
                Font = new Font("メイリオ", 10)   // フォント
            };
            _combo.ListItemTemplates.Add(template);


            _combo.AutoSelect = true; // カーソルが移動した時に↓を押してコンボボックスのドロップダウンを開ける
            Controls.Add(_combo); // インスタンスを内部で
        }

        // _comboをpublic
        public GcComboBox InnerComboBox
        {
            get { return _combo; }
        }

        public void SetList(DataTable dt)
        {
            _dt = dt; // dataTableを渡す
            InnerComboBox.DataSource = dt;
            InnerComboBox.ListColumns.Clear();

            var columnNames = dt.Columns.Cast<DataColumn>().Select(col => col.ColumnName).ToList();

            var ListCol = new ListColumn(DataDisplayType.Text);
            foreach (var columnName in columnNames)
            {
                // Columns whose name contains "@" are bound but not shown, yet their values stay
                // readable through SelectedData.
                if (!columnName.Contains("@"))   // "@"が含まれていない場合
                {
                    ListCol = new ListColumn(DataDisplayType.Text)
                    {
                        DataPropertyName = columnName,
                        AutoWidth = true,
                        Header = new ListHeader { Text = columnName }
                    };
                    InnerComboBox.ListColumns.Add(ListCol);
                }
            }
            InnerComboBox.ListHeaderPane.Visible = true; // ヘッダーを表示

            InnerComboBox.AutoSelect = true;
            // Starts with nothing selected, so SelectedData returns an empty string until a row is
            // picked.
            InnerComboBox.SelectedIndex = -1; // 初期値無し

        }

        public string SelectedData(string columnName)
        {
            // SelectedIndex:コンボボックスで選択した値
            var index = InnerComboBox.SelectedIndex;

            if (index == -1)    //未選択
            {
                return string.Empty;
            }

            // The combo index is used directly as a row index: with SelectedIndex 2 this returns
            // row 2's value in columnName as text.
            return _dt?.Rows[index][columnName].ToString() ?? string.Empty;
        }

        public void SelectIndex(string columnName, string value)
        {

            var index = -1;
            // When _dt is null the comparison with a null count is false, so the loop is skipped
            // and the selection is cleared to -1. Only the first matching row is chosen, and no
            // match also gives -1.
            for (var i = 0; i < _dt?.Rows.Count; i++)
            {
                if (_dt.Rows[i][columnName].ToString() == value)
                {
                    index = i;
                    break;
                }

            }
            InnerComboBox.SelectedIndex = index;
        }

    }


    //都道府県名
    public class NsComboBoxCity : NsComboBoxBasic
    {
        /// <summary>
        /// A separate field from the base one; SetList stores the same table in the base field,
        /// which the lookups read.
        /// </summary>
        DataTable _dt = new DataTable(); // ユーザーコントロールのローカル変数

        public NsComboBoxCity() : base()
        {

        }

        public async void SetListCity()
        {
            // Dbとの接続
            var dbHelper = new DatabaseHelper("", false);
            await dbHelper.OpenConnectionAsync();

            var searchParam = new Dictionary<string, object>
            {
                { "@date", DateTime.Now.ToString("yyyyMMdd") }
            };

            // SQL文を作成
            _dt = await dbHelper.GetDataAsync("SELECT 都道府県コード AS '@コード',都道府県名 AS 名称,都道府県カナ名 AS カナ FROM 都道府県マスタ WHERE 適用開始日<=@date AND 適用終了日>=@date", searchParam);

            // DataTableがNULLの場合
            if (_dt is null)
            {
                return;
            }

            dbHelper.Dispose();
            SetList(_dt);
        }

        // 選択されたコード
        public string SelectedCode()
        {
            // Reads the hidden code column that the query aliases as "@コード".
            return SelectedData("@コード");
        }
    }

}
