/*
 * A panel of four buttons lets the user pick a search method or close. Each click stores a code in
 * selectResult, sets booNormalEnd to true and then raises FormClose_Eve. The host can then read
 * both public fields from the event handler to decide what to do next. Both fields are written
 * before the event is raised, so a handler always sees the values from the click.
 */
using System;
using System.Windows.Forms;

namespace Galvetix.Controls.DB.UI.Search.PostNoSearch
{
    public partial class NsSelectSearchMethod : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Starts false and is set to true by every button, the close button included, so it stays
        /// false only until the first click.
        /// </summary>
        public bool booNormalEnd = false;

        /// <summary>
        /// Empty until a click; then "1" for the postal code button, "2" for address, "3" for
        /// address furigana, "4" for close.
        /// </summary>
        public string selectResult = "";
        #region "客先イベント作成"
        /// <summary>
        /// フォームクローズトリガー
        /// </summary>
        public event EventHandler FormClose_Eve;
        #endregion
        public NsSelectSearchMethod()
        {
            InitializeComponent();
        }

        #region ボタンクリックイベント

        /// <summary>
        /// 郵便番号検索ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPostNo_Click(object sender, EventArgs e)
        {
            selectResult = "1";
            // This must be set before ThisClose so a handler reading it sees true.
            booNormalEnd = true;
            ThisClose();
        }
        /// <summary>
        /// 住所検索ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddr_Click(object sender, EventArgs e)
        {
            selectResult = "2";
            booNormalEnd = true;
            ThisClose();
        }

        /// <summary>
        /// 住所フリガナ検索ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddrKana_Click(object sender, EventArgs e)
        {
            selectResult = "3";
            booNormalEnd = true;
            ThisClose();
        }
        /// <summary>
        /// 閉じるボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            selectResult = "4";
            booNormalEnd = true;
            ThisClose();
        }
        #endregion

        /// <summary>
        /// 親画面のフォームクローズ
        /// </summary>
        private void ThisClose()
        {
            // With no subscriber, the null-conditional call skips the event, and a click only
            // updates the fields.
            FormClose_Eve?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
