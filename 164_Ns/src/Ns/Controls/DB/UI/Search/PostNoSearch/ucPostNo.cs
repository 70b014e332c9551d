/*
 * A composite input for a Japanese-style postal code, with a 3-character front box and a
 * 4-character rear box. It lets the host read or write the code with or without hyphens, and looks
 * the code up in three ways: on leaving the boxes when both are full, on pressing the search
 * button, or through the context menu, which can also search by the host's address or kana fields.
 * Each accepted match is copied into result and then announced through Address_Selected.
 * savePostNo holds the code as it was on entering a box, so leaving raises the event only when the
 * code changed. Showing the search button or help icon widens the control, and error state
 * recolours the boxes and attaches a message label.
 */
using FarPoint.Win.Spread.CellType;
using Ns.Common;
using Ns.Common.Data;
using Ns.Common.Function;
using Ns.Controls.DB.UI.Search.PostNoSearch.Model;
using Galvetix.Controls.DB.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Ns.Controls.DB.UI.Search.PostNoSearch
{
    public partial class ucPostNo : UserControl
    {
        /// <summary>
        /// Back colour of both boxes when Mandatory is on and no error is shown; errorColor below
        /// replaces it while SetErrorState(true) is in effect.
        /// </summary>
        Color mandatoryColor = ColorTranslator.FromHtml("#E1E6F2");
        Color errorColor = ColorTranslator.FromHtml("#DA696B");

        /// <summary>
        /// 選択された住所情報が存在する時のイベント
        /// </summary>
        public event EventHandler<AddressSelectedEventArgs> Address_Selected;
        /// <summary>
        /// ヘルプクリック時
        /// </summary>
        public event EventHandler btnHelp_Click;
        /// <summary>
        /// Carries only the reason; the selected address itself is read from the public result
        /// field, which every raising path assigns just before invoking Address_Selected.
        /// </summary>
        public class AddressSelectedEventArgs : EventArgs
        {
            public AddressSelectedReason Reason { get; set; }
        }
        /// <summary>住所を選択された時の理由</summary>
        public enum AddressSelectedReason
        {
            /// <summary>住所検索した時</summary>
            Search,
            /// <summary>住所入力欄から離れた時</summary>
            Leave,
        }
        /// <summary>
        /// 住所入力欄の表示方法を設定。
        /// </summary>
        public enum DisplayType
        {
            /// <summary>
            /// 新規(カーソルあり)
            /// </summary>
            New,
            /// <summary>
            /// 修正(カーソルなし)
            /// </summary>
            Edit,
        }

        private bool isFocus;
        /// <summary>
        /// 郵便番号の検索
        /// </summary>
        private NsSearchPostNo nsPostNo;
        /// <summary>
        /// 住所情報の検索
        /// </summary>
        private NsSearchAddress nsAddress;
        /// <summary>
        /// 住所カナ情報の検索
        /// </summary>
        private NsSearchAddressKana nsAddressKana;

        /// <summary>
        /// 郵便番号入力欄にフォーカスが当たったかどうかのフラグ
        /// </summary>
        private bool flgDataChanged;

        /// <summary>
        /// Backing for AllowSearch; also read by SetErrorState to add the button's width, and by
        /// the tooltip model.
        /// </summary>
        private bool allowSearch;

        private bool _mandatory;
        #region バック及びエラーメッセージ判定関連
        /// <summary>
        /// Written only by SetErrorState; ErrorState exposes it read-only.
        /// </summary>
        public bool errorState;
        /// <summary>
        /// Model情報格納
        /// </summary>
        public PostNumberSearchModel result = new PostNumberSearchModel();
        /// <summary>
        /// Label handed to clsControls.SetErrorMessage; clearing an error removes it from Controls
        /// and swaps in a fresh instance for the next message.
        /// </summary>
        GrapeCity.Win.Buttons.GcLabel errorMessage = new GrapeCity.Win.Buttons.GcLabel();
        #endregion
        #region 住所入力欄関連
        /// <summary>
        /// The six address and kana boxes are supplied by the host; any left null is read as empty
        /// text when a search string is built.
        /// </summary>
        private ucTextBox _uctxtAddr1;
        private ucTextBox _uctxtAddr2;
        private ucTextBox _uctxtAddr3;
        private ucTextBox _uctxtAddrKana1;
        private ucTextBox _uctxtAddrKana2;
        private ucTextBox _uctxtAddrKana3;
        private DisplayType _displayType;
        #endregion
        #region ヘルプアイコン関連
        /// <summary>
        /// Mirrors HelpIconVisible; Load only takes the hide-and-shrink branch when this is true.
        /// </summary>
        private bool helpIconVisible;

        private HelpDataModel _helpModel = new HelpDataModel();
        #endregion
        #region 前回値保存
        /// <summary>
        /// The seven-character code last treated as current; utxtAddrNo_Leave raises
        /// Address_Selected only when the boxes differ from it.
        /// </summary>
        private string savePostNo = "";
        #endregion

        #region ucTextBoxのコピー
        /// <summary>
        /// Grows or shrinks the control by 80 only when the value actually flips, so repeated
        /// assignments of the same value leave the width alone. Example: width 130, false to true
        /// gives 210; setting true again stays 210. The 80 matches SetErrorState's btnSearch.Width
        /// + 10 with the 70-wide button.
        /// </summary>
        [Description("検索ボタンの表示/非表示を設定します。")]
        [Category("表示/非表示")]
        public bool AllowSearch
        {
            get
            {
                return allowSearch;
            }
            set
            {
                bool changed = allowSearch != value;
                allowSearch = value;
                btnSearch.Visible = value;
                if (changed) { this.Width = allowSearch ? this.Width + 80 : (this.Width - 80); }
            }
        }
        /// <summary>
        /// Also decides whether DataCheck reports a blank code, which back colour SetErrorState
        /// restores, and the tooltip's required flag.
        /// </summary>
        [Description("郵便番号の必須を設定します。")]
        public bool Mandatory
        {
            get { return _mandatory; }
            set
            {
                _mandatory = value;
                if (_mandatory)
                {
                    numFrontPostNumber.Mandatory = true;
                    numRearPostNumber.Mandatory = true;
                }
                else
                {
                    numFrontPostNumber.Mandatory = false;
                    numRearPostNumber.Mandatory = false;
                }
            }
        }
        [Category("ToolTip")]
        public string ToolTipMessage
        {
            get { return toolTipMessage; }
            set
            {
                toolTipMessage = value;
            }
        }
        [Category("ToolTip")]
        public bool AllowToolTip
        {
            get { return _allowToolTip; }
            set
            {
                _allowToolTip = value;
            }
        }
        /// <summary>
        /// Passed straight to clsControls.SetErrorMessage for the error label.
        /// </summary>
        [Description("tableLayoutPanelの上など、親コントロールのフォントサイズに依存してしまう場合に設定します。\n 0 が指定されているとデフォルトに従ってサイズ設定されます。")]
        public int ErrorMsgFontSize
        {
            get { return errorMsgFontSize; }
            set
            {
                errorMsgFontSize = value;
            }
        }

        /// <summary>
        /// When false, SetErrorMessage does nothing, so an error still recolours the boxes but no
        /// label appears.
        /// </summary>
        public bool ErrorMessageShow
        {
            get { return errorMessageShow; }
            set { errorMessageShow = value; }
        }
        [Description("エラー状態を取得します。")]
        public bool ErrorState
        {
            get
            {
                return errorState;
            }
        }
        #endregion
        #region 住所入力欄に表示されているテキストを取得するプロパティ
        [Category("住所入力欄")]
        [Description("住所入力欄1を設定します。")]
        public ucTextBox AddressControl1
        {
            get { return _uctxtAddr1; }
            set { _uctxtAddr1 = value; }
        }
        [Category("住所入力欄")]
        [Description("住所入力欄2を設定します。")]
        public ucTextBox AddressControl2
        {
            get { return _uctxtAddr2; }
            set { _uctxtAddr2 = value; }
        }
        [Category("住所入力欄")]
        [Description("住所入力欄3を設定します。")]
        public ucTextBox AddressControl3
        {
            get { return _uctxtAddr3; }
            set { _uctxtAddr3 = value; }
        }
        [Category("住所カナ入力欄")]
        [Description("住所入力欄1を設定します。")]
        public ucTextBox AddressKanaControl1
        {
            get { return _uctxtAddrKana1; }
            set { _uctxtAddrKana1 = value; }
        }
        [Category("住所カナ入力欄")]
        [Description("住所入力欄2を設定します。")]
        public ucTextBox AddressKanaControl2
        {
            get { return _uctxtAddrKana2; }
            set { _uctxtAddrKana2 = value; }
        }
        [Category("住所カナ入力欄")]
        [Description("住所入力欄3を設定します。")]
        public ucTextBox AddressKanaControl3
        {
            get { return _uctxtAddrKana3; }
            set { _uctxtAddrKana3 = value; }
        }

        [Category("住所カナ入力欄")]
        [Description("住所入力欄3を設定します。")]
        public DisplayType SetDisplayType
        {
            set { _displayType = value; }
        }
        #endregion
        #region ヘルプアイコンの表示/非表示
        /// <summary>
        /// Shows or hides picHelp and adjusts width by 30 only when visibility really changes.
        /// Shown, the icon sits right after the rear box: X 70 plus width 60 gives 130. Hidden, it
        /// moves back to the rear box's X of 70.
        /// </summary>
        [Description("*廃止* ヘルプアイコンの表示/非表示を設定します。")]
        [Category("表示/非表示")]
        public bool HelpIconVisible
        {
            get { return helpIconVisible; }
            set
            {
                helpIconVisible = value;
                if (helpIconVisible)
                {
                    if (!picHelp.Visible)
                    {
                        picHelp.Visible = true;
                        this.Width += 30;
                        picHelp.Location = new System.Drawing.Point(numRearPostNumber.Location.X + numRearPostNumber.Width, picHelp.Location.Y);
                    }
                }
                else
                {
                    if (picHelp.Visible)
                    {
                        picHelp.Visible = false;
                        this.Width -= 30;
                        picHelp.Location = new System.Drawing.Point(numRearPostNumber.Location.X, picHelp.Location.Y);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Used by Load to look up help data and passed to the help manager tool in develop mode.
        /// </summary>
        private string _helpId = "";

        [Description("ヘルプIDプロパティ")]
        public string HelpId
        {
            get { return _helpId; }
            set { _helpId = value; }
        }
        /// <summary>
        /// Public backing fields for ToolTipMessage, AllowToolTip, ErrorMsgFontSize and
        /// ErrorMessageShow.
        /// </summary>
        public string toolTipMessage = "";
        public bool _allowToolTip = true;
        public int errorMsgFontSize = 9;
        public bool errorMessageShow = true;

        #region プロパティ
        /// <summary>
        /// 郵便番号の前3文字と後4文字を文字列で取得または設定
        /// </summary>
        [Description("郵便番号を設定します(ハイフンの有無問わず)")]
        public string Value
        {
            get
            {
                // Plain concatenation of both boxes, so "123" and "4567" read back as "1234567"
                // with no hyphen.
                return NsConvert.toString(this.numFrontPostNumber.InputText) + NsConvert.toString(this.numRearPostNumber.InputText);
            }
            set
            {
                string postNo = NsConvert.toString(value);
                // Empty input clears both boxes; savePostNo is reset only while no box has had
                // focus yet.
                if (postNo.Length < 1)
                {
                    this.numFrontPostNumber.InputText = null;
                    this.numRearPostNumber.InputText = null;
                    if (!flgDataChanged) { savePostNo = ""; }
                    return;
                }
                // Every ASCII hyphen and every Unicode hyphen character is removed before
                // splitting, so "123-4567" becomes "1234567".
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "-", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "‐", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                // Split by stripped length. Seven characters split 3+4 ("1234567" gives
                // "123"/"4567"). Six or more go 3 plus the rest ("123456" gives "123"/"456", and
                // eight characters put five in the rear). Three to five characters go whole into
                // the front box and clear the rear. One or two characters change neither box.
                if (postNo.Length == 7)
                {
                    this.numFrontPostNumber.InputText = NsConvert.toString(postNo.Substring(0, 3));
                    this.numRearPostNumber.InputText = NsConvert.toString(postNo.Substring(3, 4));
                }
                else if (postNo.Length >= 6)
                {
                    this.numFrontPostNumber.InputText = NsConvert.toString(postNo.Substring(0, 3));
                    this.numRearPostNumber.InputText = NsConvert.toString(postNo.Substring(3, (postNo.Length - 3)));
                }
                else if (postNo.Length >= 3)
                {
                    this.numFrontPostNumber.InputText = NsConvert.toString(postNo);
                    this.numRearPostNumber.InputText = null;
                }
                // Until a box first gets focus (flgDataChanged), programmatic assignments define
                // the baseline that leaving is compared against. After that, only PostNumber_Enter
                // updates savePostNo.
                if (!flgDataChanged) { savePostNo = numFrontPostNumber.InputText + numRearPostNumber.InputText; }
            }
        }
        /// <summary>
        /// 郵便番号の前3文字を文字列で取得または設定
        /// </summary>
        [Description("郵便番号の前3文字を設定します。(ハイフンの有無問わず)")]
        public string FrontValue
        {
            get { return NsConvert.toString(this.numFrontPostNumber.InputText); }
            set
            {
                string postNo = NsConvert.toString(value);
                if (postNo.Length < 1)
                {
                    this.numFrontPostNumber.InputText = null;
                    return;
                }
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "-", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "‐", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                // Up to three characters are kept as is; longer input keeps the first three, so
                // "1234" becomes "123".
                if (postNo.Length <= 3)
                {
                    this.numFrontPostNumber.InputText = NsConvert.toString(postNo);
                }
                else
                {
                    this.numFrontPostNumber.InputText = NsConvert.toString(postNo.Substring(0, 3));
                }
                // Prepends to savePostNo, while RearValue appends; from an empty savePostNo,
                // assigning FrontValue "123" and then RearValue "4567" yields "1234567".
                if (!flgDataChanged) { savePostNo = numFrontPostNumber.InputText + savePostNo; }
            }
        }
        /// <summary>
        /// 郵便番号の後ろ4文字を文字列で取得または設定
        /// </summary>
        [Description("郵便番号の後ろ4文字を設定します(ハイフンの有無問わず)")]
        public string RearValue
        {
            get { return NsConvert.toString(this.numRearPostNumber.InputText); }
            set
            {
                string postNo = NsConvert.toString(value);
                if (postNo.Length < 1)
                {
                    this.numRearPostNumber.InputText = null;
                    if (!flgDataChanged) { savePostNo = ""; }
                    return;
                }
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "-", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                postNo = Microsoft.VisualBasic.Strings.Replace(postNo, "‐", "", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                // Up to four characters are kept as is; longer input keeps the first four, so
                // "45678" becomes "4567".
                if (postNo.Length <= 4)
                {
                    this.numRearPostNumber.InputText = NsConvert.toString(postNo);
                }
                else
                {
                    this.numRearPostNumber.InputText = NsConvert.toString(postNo.Substring(0, 4));
                }
                if (!flgDataChanged) { savePostNo = savePostNo + numRearPostNumber.InputText; }
            }
        }
        #endregion

        /// <summary>
        /// ucPostNoコンストラクタ
        /// </summary>
        public ucPostNo()
        {
            // Only builds the designer layout; menu items and extra handlers are attached in Load.
            InitializeComponent();
        }

        /// <summary>
        /// ucPostNo初期処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucPostNo_Load(object sender, EventArgs e)
        {
            // コンテキストメニュー
            this.cmAddrSearch.Items.Add("郵便番号にて検索する", null, (s, b) =>
            {
                // All three menu items pass target "1"; only the second argument picks
                // postal-code, address or kana search.
                searchMethodJudge("1", "1");
            });
            this.cmAddrSearch.Items.Add("住所にて検索する", null, (s, c) =>
            {
                searchMethodJudge("1", "2");
            });
            this.cmAddrSearch.Items.Add("住所フリガナにて検索する", null, (s, i) =>
            {
                searchMethodJudge("1", "3");
            });

            // Runs alongside utxtAddrNo_Leave, which the designer also wires to Leave, so leaving
            // a box both validates and may trigger a lookup.
            this.numFrontPostNumber.Leave += (s, b) =>
            {
                DataCheck();
            };
            this.numRearPostNumber.Leave += (s, b) =>
            {
                DataCheck();
            };

            // flgDataChanged is set here and never cleared in this class, so after the first focus
            // the value setters stop touching savePostNo.
            numFrontPostNumber.UcTextBox_GetFocus += (s, b) =>
            {
                flgDataChanged = true;
            };
            numRearPostNumber.UcTextBox_GetFocus += (s, b) =>
            {
                flgDataChanged = true;
            };
            ToolTipSetting.SetToolTipSetting(this.toolTip);
            if (AllowToolTip)
            {
                // Both boxes get the same tooltip, built with the date-text-box control type and
                // the required/search flags from SetToolTipDateModel.
                this.toolTip.SetToolTip(numFrontPostNumber.InputTextBoxControl, ToolTipSetting.GetToolTipMessage(ToolTipSetting.ControlType.日付テキストボックス, SetToolTipDateModel(), toolTipMessage));
            }
            if (AllowToolTip)
            {
                this.toolTip.SetToolTip(numRearPostNumber.InputTextBoxControl, ToolTipSetting.GetToolTipMessage(ToolTipSetting.ControlType.日付テキストボックス, SetToolTipDateModel(), toolTipMessage));
            }
            _helpModel = HelpData.GetTargetHelpData(this.HelpId);
            // Since && binds tighter than ||, this reads as: help content exists, or develop mode
            // is on. Either case shows the icon and widens the control by 30 if it was hidden.
            if (_helpModel != null && NsConvert.toString(_helpModel.内容) != "" || HelpData.isDevelop)
            {
                if (!picHelp.Visible)
                {
                    picHelp.Visible = true;
                    this.Width += 30;
                    picHelp.Location = new System.Drawing.Point(numRearPostNumber.Location.X + numRearPostNumber.Width, picHelp.Location.Y);
                }
            }
            else
            {
                // In the no-help branch, the icon is hidden and the width reduced only when
                // HelpIconVisible had been set true.
                if (helpIconVisible)
                {
                    picHelp.Visible = false;
                    this.Width -= 30;
                    picHelp.Location = new System.Drawing.Point(numRearPostNumber.Location.X, picHelp.Location.Y);
                }
            }
            this.Show();
        }
        /// <summary>
        /// 検索方法(郵便番号検索 / 住所検索)の結果判定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="selectMethod"></param>
        private async void searchMethodJudge(string target, string selectMethod)
        {
            // Runs as async void from the menu clicks; any selectMethod other than "1" to "3" does
            // nothing.
            switch (selectMethod)
            {
                case "1":
                    // 郵便番号で検索
                    await searchPostNo();
                    break;
                case "2":
                    // 住所で検索
                    await searchAddress(target);
                    break;
                case "3":
                    // 住所カナで検索
                    await searchAddressKana(target);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 郵便番号の検索
        /// </summary>
        /// <returns></returns>
        private async Task searchPostNo()
        {
            // A new searcher each call; this path passes false to searchProcess and shows a picker
            // dialog, whereas the direct lookups pass true and read directResult.
            nsPostNo = new NsSearchPostNo();
            string strNoAddr_v = NsConvert.toString(numFrontPostNumber.InputText);
            string strNoAddr2_v = NsConvert.toString(numRearPostNumber.InputText);

            await nsPostNo.searchProcess(NsConvert.toString(strNoAddr_v), NsConvert.toString(strNoAddr2_v), false);

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)TopLevelControl, nsPostNo, "郵便番号で探す", formHeight: 0, formWidth: 0);
            // If the modal manager returns no form, the search result is dropped and no event is
            // raised.
            if (frm == null) { return; }

            nsPostNo.FormClose_Eve += (s, e) =>
            {
                // Result is taken only on a normal end with selectBtn "1"; here the event is
                // raised before the form is closed, the reverse of the address and kana searches.
                if (nsPostNo.booNormalEnd && nsPostNo.selectBtn == "1")
                {
                    result = nsPostNo.result;
                    Address_Selected?.Invoke(s, new AddressSelectedEventArgs { Reason = AddressSelectedReason.Search });
                }
                frm.CloseForm(true);
            };

            // NsModalManagerがメインフォームに干渉しないようにするためにBegininvoke()を使用。
            BeginInvoke(new Action(() =>
            {
                frm?.Show();
            }));
        }

        /// <summary>
        /// 住所の検索
        /// </summary>
        private async Task searchAddress(string target)
        {
            string strSearchTarget = "";
            nsAddress = new NsSearchAddress();
            // Targets "1" and "2" build the same string by joining the three address boxes, with
            // null boxes counted as empty; e.g. "A" + null + "B" gives "AB". Any other target
            // returns before searching.
            switch (target)
            {
                case "1":
                    strSearchTarget = (_uctxtAddr1 == null ? "" : _uctxtAddr1.InputText) + (_uctxtAddr2 == null ? "" : _uctxtAddr2.InputText) + (_uctxtAddr3 == null ? "" : _uctxtAddr3.InputText);
                    break;
                case "2":
                    strSearchTarget = (_uctxtAddr1 == null ? "" : _uctxtAddr1.InputText) + (_uctxtAddr2 == null ? "" : _uctxtAddr2.InputText) + (_uctxtAddr3 == null ? "" : _uctxtAddr3.InputText);
                    break;
                default:
                    return;
            }

            await nsAddress.searchProcess(NsConvert.toString(strSearchTarget));

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)TopLevelControl, nsAddress, "住所で探す", formHeight: 0, formWidth: 0);
            if (frm == null) { return; }

            nsAddress.FormClose_Eve += (s, e) =>
            {
                // The form is closed first, then the selection is copied into result and
                // announced.
                frm.CloseForm(true);
                if (nsAddress.booNormalEnd && nsAddress.selectBtn == "1")
                {
                    result = nsAddress.result;
                    Address_Selected?.Invoke(s, new AddressSelectedEventArgs { Reason = AddressSelectedReason.Search });
                }
            };

            // NsModalManagerがメインフォームに干渉しないようにするためにBegininvoke()を使用。
            BeginInvoke(new Action(() =>
            {
                frm?.Show();
            }));
        }

        /// <summary>
        /// 住所カナの検索
        /// </summary>
        private async Task searchAddressKana(string target)
        {
            string strSearchTarget = "";
            nsAddressKana = new NsSearchAddressKana();
            // Same flow as searchAddress, but the search text comes from the three kana boxes.
            switch (target)
            {
                case "1":
                    strSearchTarget = (_uctxtAddrKana1 == null ? "" : _uctxtAddrKana1.InputText) + (_uctxtAddrKana2 == null ? "" : _uctxtAddrKana2.InputText) + (_uctxtAddrKana3 == null ? "" : _uctxtAddrKana3.InputText);
                    break;
                case "2":
                    strSearchTarget = (_uctxtAddrKana1 == null ? "" : _uctxtAddrKana1.InputText) + (_uctxtAddrKana2 == null ? "" : _uctxtAddrKana2.InputText) + (_uctxtAddrKana3 == null ? "" : _uctxtAddrKana3.InputText);
                    break;
                default:
                    return;
            }

            await nsAddressKana.searchProcess(NsConvert.toString(strSearchTarget));

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)this.TopLevelControl, nsAddressKana, "住所カナで探す", formHeight: 0, formWidth: 0);
            if (frm == null) { return; }

            nsAddressKana.FormClose_Eve += (s, e) =>
            {
                frm.CloseForm(true);
                if (nsAddressKana.booNormalEnd && nsAddressKana.selectBtn == "1")
                {
                    result = nsAddressKana.result;
                    Address_Selected?.Invoke(s, new AddressSelectedEventArgs { Reason = AddressSelectedReason.Search });
                }
            };

            // NsModalManagerがメインフォームに干渉しないようにするためにBegininvoke()を使用。
            BeginInvoke(new Action(() =>
            {
                frm?.Show();
            }));
        }

        /// <summary>
        /// 必須データが空白かどうかの判定
        /// </summary>
        /// <returns></returns>
        public bool DataCheck()
        {
            bool bresult = true;
            // While focus is still inside one of the boxes and both convert to 0, the check passes
            // without touching error state.
            if (ActiveControl == numFrontPostNumber || ActiveControl == numRearPostNumber)
            {
                if (NsConvert.toInt(numFrontPostNumber.InputText) == 0 && NsConvert.toInt(numRearPostNumber.InputText) == 0)
                {
                    return true;
                }
            }
            // Every other call first clears any error, so a previous message disappears even when
            // the check passes.
            SetErrorState(false);
            // Blank here means NsConvert.toInt gives 0 for both boxes; only then, and only if
            // Mandatory, is the required message set and false returned.
            if (Mandatory && NsConvert.toInt(numFrontPostNumber.InputText) == 0 && NsConvert.toInt(numRearPostNumber.InputText) == 0)
            {
                SetMessage(message: "入力は必須です。");
                bresult = false;
            }
            return bresult;
        }
        /// <summary>
        /// エラー状態にする
        /// </summary>
        /// <param name="state"></param>
        private void SetErrorState(bool state, string msg = "")
        {
            // Child sizes are saved and restored around the state change because the boxes, label,
            // icon and button are anchored Top|Bottom. Resizing this control or adding the message
            // label could otherwise stretch or move them.
            Size fron = numFrontPostNumber.Size;
            Size lblSeparator_v = lblSeparator.Size;
            Size rear = numRearPostNumber.Size;
            Size help = picHelp.Size;
            Size btn = btnSearch.Size;
            int tmp = 0;
            if (state)
            {
                errorState = true;
                numFrontPostNumber.BackColor = errorColor;
                numRearPostNumber.BackColor = errorColor;
                SetErrorMessage(msg);
            }
            else
            {
                errorState = false;
                numFrontPostNumber.BackColor = Mandatory ? mandatoryColor : numFrontPostNumber.BgColor;
                numRearPostNumber.BackColor = Mandatory ? mandatoryColor : numRearPostNumber.BgColor;
                // A non-error message keeps the normal colours but still shows the label.
                if (msg != "")
                {
                    SetErrorMessage(msg);
                }
                else
                {
                    // Rebuilt width: 50 + 20 + 60 = 130, plus 30 with the help icon, plus 80 with
                    // the search button, so 240 with both. Height follows the front box, 30.
                    tmp = picHelp.Visible ? picHelp.Width : 0;
                    tmp += allowSearch ? btnSearch.Width + 10 : 0;
                    this.Size = new System.Drawing.Size(numFrontPostNumber.Width + lblSeparator.Width + numRearPostNumber.Width + tmp, numFrontPostNumber.Height);
                    this.Controls.Remove(errorMessage);
                    errorMessage = new GrapeCity.Win.Buttons.GcLabel();
                }
            }
            numFrontPostNumber.Size = fron;
            lblSeparator.Size = lblSeparator_v;
            numRearPostNumber.Size = rear;
            picHelp.Size = help;
            btnSearch.Size = btn;
        }

        /// <summary>
        /// エラーメッセージ セット
        /// </summary>
        /// <param name="message"></param>
        private void SetErrorMessage(string message)
        {
            if (ErrorMessageShow == true)
            {
                clsControls.SetErrorMessage(errorMessage, this, this.numFrontPostNumber, message, ErrorMsgFontSize);
            }
        }


        public void SetMessage(string message, bool error = true)
        {
            // For an error, the first call clears any old label and restores size, then the second
            // shows the new message in error colours. For a non-error, only the first call runs,
            // showing the message with normal colours.
            SetErrorState(false, error ? "" : message);
            if (error)
            {
                SetErrorState(error, message);
            }
        }

        /// <summary>
        /// ヘルプアイコンクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picHelp_Click(object sender, EventArgs e)
        {
            string strHelpDisplayTarget = "";
            // Develop mode launches the external help manager with HelpId and returns, so no help
            // is shown and btnHelp_Click is not raised.
            if (HelpData.isDevelop)
            {
                string helpExePath = Path.Combine(Application.StartupPath, "HelpIconManager", "HelpIconManager.exe");
                if (!File.Exists(helpExePath))
                {
                    NsMessageBox.ShowCustomDialog(NsMessageBox.MainForm, "ヘルプアイコン管理ツールが存在しません。", "ヘルプアイコン管理ツールエラー", Ns.Common.Enums.NsMessageBoxIcon.Information);
                    return;
                }
                ExeLauncher.LaunchWaitForExit(helpExePath, false, HelpId);
                return;
            }

            // Content is treated as a path under the startup folder; Path.Combine returns it
            // unchanged if it is already absolute.
            strHelpDisplayTarget = Path.Combine(Application.StartupPath, _helpModel.内容);
            // Kind "1" shows the subject and content in a popup, "2" opens the content as given in
            // a browser, and "3" opens the resolved file by extension. Any other kind shows
            // nothing, but the event below is still raised.
            switch (_helpModel.ヘルプ表示区分)
            {
                case "1":
                    ucHelpMessageDisplay ucMessage = new ucHelpMessageDisplay();
                    ucMessage.ucHelpMessageDisplay_Show((Form)TopLevelControl, _helpModel.件名, _helpModel.内容);
                    break;
                case "2":
                    // HTMLファイル表示
                    NsFunctions.OpenBrowser(_helpModel.内容);
                    break;
                case "3":
                    switch (Path.GetExtension(_helpModel.内容).ToLower())
                    {
                        case ".html":
                        case ".htm":
                            NsFunctions.OpenBrowser(strHelpDisplayTarget);
                            break;
                        case ".pdf":
                            NsFunctions.OpenPDF(strHelpDisplayTarget);
                            break;
                        default:
                            NsFunctions.OpenWithDefaultApp(strHelpDisplayTarget);
                            break;
                    }
                    break;
            }

            // Raised after the help is shown, with the icon's own sender and arguments.
            if (btnHelp_Click != null)
                btnHelp_Click(sender, e);
        }
        #region フォーカスを当てる
        /// <summary>
        /// フォーカスを当てる
        /// </summary>
        public void SetFocusForFront()
        {
            numFrontPostNumber.Focus();
        }
        public void SetFocusForRear()
        {
            numRearPostNumber.Focus();
        }
        #endregion
        /// <summary>
        /// 検索ボタンマウスクリック処理
        /// </summary>
        private async void btnSearch_MouseDown(object sender, MouseEventArgs e)
        {
            // Runs on MouseDown without checking e.Button. It does a direct lookup: no match shows
            // a warning, two or more open the picker through searchPostNo, which searches again,
            // and exactly one is taken at once.
            nsPostNo = new NsSearchPostNo();
            await nsPostNo.searchProcess(NsConvert.toString(numFrontPostNumber.InputText), NsConvert.toString(numRearPostNumber.InputText), true);
            if (nsPostNo.directResult == null || nsPostNo.directResult.Count <= 0)
            {
                NsMessageBox.ShowCustomDialog((Form)TopLevelControl, "SYSCOMMON_W000028", (Dictionary<string, string>)null, null);
                return;
            }
            else if (nsPostNo.directResult.Count >= 2)
            {
                await searchPostNo();
            }
            else
            {
                result = nsPostNo.directResult[0];
                Address_Selected?.Invoke(sender, new AddressSelectedEventArgs { Reason = AddressSelectedReason.Search });
            }
        }
        /// <summary>
        /// 郵便番号入力欄離脱時処理
        /// </summary>
        private async void utxtAddrNo_Leave(object sender, EventArgs e)
        {
            // A lookup runs only when both boxes are exactly full, compared as strings: 3 and 4
            // characters. "123"/"456" fails the rear check and falls to the message-clearing
            // branch.
            if (NsConvert.toString(numFrontPostNumber.InputText.Length) == NsConvert.toString(numFrontPostNumber.MaxLength)
                && NsConvert.toString(numRearPostNumber.InputText.Length) == NsConvert.toString(numRearPostNumber.MaxLength))
            {
                nsPostNo = new NsSearchPostNo();
                await nsPostNo.searchProcess(NsConvert.toString(numFrontPostNumber.InputText), NsConvert.toString(numRearPostNumber.InputText), true);

                if (nsPostNo.directResult == null || nsPostNo.directResult.Count <= 0)
                {
                    // A miss only warns; result and savePostNo keep their old values.
                    NsMessageBox.ShowCustomDialog((Form)TopLevelControl, "該当の郵便番号はありません。", "警告", Ns.Common.Enums.NsMessageBoxIcon.Information);
                }
                else
                {
                    string checkPostNo = NsConvert.toString(numFrontPostNumber.InputText) + NsConvert.toString(numRearPostNumber.InputText);
                    // Raises only if the code differs from the one captured on Enter. Example:
                    // entering the rear box sets savePostNo to "123"; typing "4567" and leaving
                    // gives "1234567", so the event fires. Re-entering and leaving unchanged does
                    // not fire it.
                    if (savePostNo != checkPostNo)
                    {
                        savePostNo = checkPostNo;
                        result = nsPostNo.directResult[0];
                        Address_Selected?.Invoke(sender, new AddressSelectedEventArgs { Reason = AddressSelectedReason.Leave });

                    }
                }
            }
            else
            {
                // Clears any per-box message on each box when the code is incomplete.
                numFrontPostNumber.SetMessage("", false);
                numRearPostNumber.SetMessage("", false);
            }
        }

        /// <summary>
        /// ToolTipのデータモデル作生成
        /// </summary>
        /// <returns></returns>
        private ToolTipDataModel SetToolTipDateModel()
        {
            ToolTipDataModel dataModel = new ToolTipDataModel();
            {
                // Feeds the tooltip text: required follows Mandatory, the special-character limit
                // is always off, and search-button display follows AllowSearch.
                dataModel.必須 = Mandatory;
                dataModel.特殊文字制限 = false;
                dataModel.検索ボタン表示 = AllowSearch;
            };
            return dataModel;
        }

        private void PostNumber_Enter(object sender, EventArgs e)
        {
            // Wired to both boxes' Enter, so moving from front to rear re-captures the partial
            // code as the comparison baseline.
            savePostNo = NsConvert.toString(numFrontPostNumber.InputText) + NsConvert.toString(numRearPostNumber.InputText);
        }
    }
}
