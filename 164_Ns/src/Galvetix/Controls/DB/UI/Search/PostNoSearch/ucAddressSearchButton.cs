/*
 * A search button gets a context menu of three search methods when the control loads. Choosing a
 * menu item calls searchMethodJudge with target "1" and a method code from "1" to "3". That method
 * then awaits the matching search task. The two postal code text box references are kept in fields
 * and set through designer-visible properties.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Galvetix.Controls.DB.UI.Search.PostNoSearch
{
    public partial class ucAddressSearchButton : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both fields stay null until a host assigns them; the setters store whatever reference
        /// they are given without checks.
        /// </summary>
        private ucTextBox _postFrontNoControl = null;
        private ucTextBox _postRearNoControl = null;
        #region "プロパティ宣言"

        /// <summary>
        /// 郵便番号の前3桁コントロール
        /// </summary>
        [Category("郵便番号コントロール")]
        [Description("郵便番号の前3桁コントロールを指定します。")]
        public ucTextBox PostFrontNoControl
        {
            get
            {
                return this._postFrontNoControl;
            }
            set
            {
                this._postFrontNoControl = value;
            }
        }
        /// <summary>
        /// 郵便番号の後ろ４桁コントロール
        /// </summary>
        [Category("郵便番号コントロール")]
        [Description("郵便番号の後ろ４桁コントロールを指定します。")]
        public ucTextBox PostRearNoControl
        {
            get
            {
                return this._postRearNoControl;
            }
            set
            {
                this._postRearNoControl = value;
            }
        }
        #endregion

        public ucAddressSearchButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three menu items are added in the Load handler, which runs before the control is
        /// first shown, so the menu is not filled at construction time.
        /// </summary>
        private void ucAddressSearchButton_Load(object sender, EventArgs e)
        {
            // The menu items are added in order, so they line up with method codes "1", "2" and
            // "3".
            cmAddrSearch.Items.Add("郵便番号にて検索する", null, (s, a) =>
            {
                searchMethodJudge("1", "1");
            });
            cmAddrSearch.Items.Add("住所にて検索する", null, (s, b) =>
            {
                searchMethodJudge("1", "2");
            });
            cmAddrSearch.Items.Add("住所フリガナにて検索する", null, (s, c) =>
            {
                searchMethodJudge("1", "3");
            });
        }
        /// <summary>
        /// It is declared async void so the menu click lambdas can call it without awaiting, and
        /// each click returns as soon as the first await yields.
        /// </summary>
        private async void searchMethodJudge(string target, string selectMethod)
        {
            switch (selectMethod)
            {
                case "1":
                    //郵便番号検索
                    await searchPostNo(target);
                    break;
                case "2":// 住所検索
                    await searchAddress(target);
                    break;
                case "3":// 住所フリガナ検索
                    await searchAddressKana(target);
                    break;
                // Any code other than "1" to "3" returns without starting a search.
                default:
                    return;
            }
        }

        /// <summary>
        /// 郵便番号検索処理からの結果を取得
        /// </summary>
        private async Task searchPostNo(string target)
        {

        }
        /// <summary>
        /// 住所検索処理からの結果を取得
        /// </summary>
        private async Task searchAddress(string target)
        {

        }
        /// <summary>
        /// 住所フリガナ検索処理からの結果を取得
        /// </summary>
        private async Task searchAddressKana(string target)
        {

        }
    }
}
