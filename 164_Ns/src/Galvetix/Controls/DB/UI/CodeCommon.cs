/*
 * Builds lookup tables for selection lists; each table is a DataTable with a CODE column and a
 * VALUE column. GetTargetItem maps a string type key to a builder. Fixed lists are assembled in
 * memory through the CreateClassData helpers. Master lists are queried through controllers,
 * filtered by the current customer and, for several of them, by the selected office. Keys that
 * match no case fall through to the externally assigned codeCon object. GetNameConvertToArray and
 * GetValueConvertToArray turn a table into parallel name and code arrays, and GetTargetName finds
 * a name by its numeric code.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Threading.Tasks;

using Galvetix.Utility;
using Ns.Utility.Provider.Common;

namespace Galvetix.Controls.DB.UI
{
    /// <summary>
    /// The TYPE_ keys are strings, so callers must pass "1", not the number 1, and a key reaches
    /// its builder only when it equals a case label in GetTargetItem exactly.
    /// </summary>
    public static class CodeCommon
    {

        #region "定数"

        /// <summary>
        /// 1：性別
        /// </summary>
        public const string TYPE_GENDER = "1";
        /// <summary>
        /// 2：入社追加区分
        /// </summary>
        public const string TYPE_ENTRY = "2";
        /// <summary>
        /// 3：雇用形態
        /// </summary>
        public const string TYPE_WORKING = "3";
        /// <summary>
        /// 4：配偶者
        /// </summary>
        public const string TYPE_SPOUSE = "4";
        /// <summary>
        /// 5：対象者
        /// </summary>
        public const string TYPE_INSUREPERSON = "5";
        /// <summary>
        /// 6：住宅区分
        /// </summary>
        public const string TYPE_RESIDENCE = "6";
        /// <summary>
        /// 7：あり、なし
        /// </summary>
        public const string TYPE_YESNO = "7";
        /// <summary>
        /// 8：取込開始行の扱い
        /// </summary>
        public const string TYPE_STARTROWHANDLING = "8";
        /// <summary>
        /// 9：締日
        /// </summary>
        public const string TYPE_CREATECLOSEDATE = "9";
        /// <summary>
        /// 10：支給日
        /// </summary>
        public const string TYPE_PAYMENTDATE = "10";
        /// <summary>
        /// 11：支給月区分
        /// </summary>
        public const string TYPE_PAYMENTMONTHTYPE = "11";
        /// <summary>
        /// 12：休日時の支給日区分
        /// </summary>
        public const string TYPE_HOLIDAYPAYMENTDATE = "12";
        /// <summary>
        /// 13：月単位表示
        /// </summary>
        public const string TYPE_MONTHLYDISPLAY = "13";
        /// <summary>
        /// 14：共通：都道府県
        /// </summary>
        public const string TYPE_COMMON_PREF = "14";
        /// <summary>
        /// 15：NSJ100：協会健保
        /// </summary>
        public const string TYPE_NSJ100_KYOKAI_KENPO = "15";
        /// <summary>
        /// 16：NSJ100：共済
        /// </summary>
        public const string TYPE_NSJ100_KUMIAI = "16";
        /// <summary>
        /// 17：NSJ100：基金
        /// </summary>
        public const string TYPE_NSJ100_KIKIN = "17";
        /// <summary>
        /// 18：NSJ100：労災事業種類
        /// </summary>
        public const string TYPE_NSJ100_ROUSAI_BIZ = "18";
        /// <summary>
        /// 19：NSJ100：税務署
        /// </summary>
        public const string TYPE_NSJ100_TAX_OFFICE = "19";
        /// <summary>
        /// 20：NSJ100：年金事務所
        /// </summary>
        public const string TYPE_NSJ100_NENKIN_OFFICE = "20";
        /// <summary>
        /// 21：NSK-JN：国籍地域マスタ
        /// </summary>
        public const string TYPE_NSKJN_COUNTRY_AREA_CD = "21";
        /// <summary>
        /// 22：NSK-JN：在留資格マスタ
        /// </summary>
        public const string TYPE_NSKJN_ALIEN_ABLE_CD = "22";
        /// <summary>
        /// 23：NSK-JN：対系グループ名称マスタ
        /// </summary>
        public const string TYPE_NSKJN_TAIKEI_GROUP = "23";
        /// <summary>
        /// 24：NSK-JN：当事業所所ティマスタ
        /// </summary>
        public const string TYPE_NSKJN_SYOTEI_MST = "24";
        /// <summary>
        /// 25：NSK-JN：当事業所ロケーションマスタ
        /// </summary>
        public const string TYPE_NSKJN_LOCATION_MST = "25";
        /// <summary>
        /// 26：NSK-JN：労災事業種類マスタ
        /// </summary>
        public const string TYPE_NSKJN_BIZ_KIND_CODE = "26";
        /// <summary>
        /// 27：NSJ100：事務組合
        /// </summary>
        public const string TYPE_NSJ100_JIMU_UNION = "27";
        /// <summary>
        /// 28：NSJ100：労働基準監督署
        /// </summary>
        public const string TYPE_NSJ100_LABOUR_STD = "28";
        /// <summary>
        /// 29：NSJ100：公共職業安定所
        /// </summary>
        public const string TYPE_NSJ100_JOB_CENTER = "29";
        /// <summary>
        /// 30：共通：地方公共団体
        /// </summary>
        public const string TYPE_COMMON_LOCAL_GOV_ORG = "30";
        /// <summary>
        /// 31：NSK-JN：給与ID編集区分
        /// </summary>
        public const string TYPE_NSKJN_KY_PAY_ID_PROCESSING = "31";
        /// <summary>
        /// 32：NSK-JN：取引銀行コードマスタ
        /// </summary>
        public const string TYPE_NSKJN_TRANS_BANK = "32";
        #endregion
        /// <summary>
        /// コードリスト作成用オブジェクト
        /// </summary>
        public static Galvetix.Utility.CodeCommon codeCon;
        /// <summary>
        /// 取得するコードの種類
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>コードの一覧</returns>
        public static async Task<DataTable> GetTargetItem(string type)
        {
            // This empty table, with no columns, is returned only from the default branch, and
            // only when codeCon has not been assigned.
            DataTable dt = new DataTable();
            // Cases compare the exact text, so "01" or " 1" matches nothing and goes to default.
            // Keys 1 to 13 return tables built in memory without suspending. The remaining keys
            // await a database query.
            switch (type)
            {
                // 性別を返す
                case TYPE_GENDER: // 1
                    // 性別リストを返す
                    return CreateGender();
                // 入社追加区分を返す
                case TYPE_ENTRY: // 2
                    // 入社追加区分を返す
                    return CreateEntryType();
                // 雇用形態を返す
                case TYPE_WORKING: // 3
                    // 雇用形態リストを返す
                    return CreateWorkingType();
                // 配偶者を返す
                case TYPE_SPOUSE: // 4
                    // 配偶者を返す
                    return CreateSpouseType();
                // 対象者を返す
                case TYPE_INSUREPERSON: // 5
                    // 対象者を返す
                    return CreateInsurePerson();
                // 住宅区分を返す
                case TYPE_RESIDENCE: // 6
                    // 住宅区分を返す
                    return CreateResidence();
                // あり、なしを返す
                case TYPE_YESNO: // 7
                    // あり、なしを返す
                    return CreateYesNo();
                // 取込開始行の扱いを返す
                case TYPE_STARTROWHANDLING: // 8
                    // 取込開始行の扱い
                    return CreateStartRowHandling();
                // 締日を返す
                case TYPE_CREATECLOSEDATE: // 9
                    // 締日リストを返す
                    return CreateCloseDate();
                // 支給日を返す
                case TYPE_PAYMENTDATE: // 10
                    return CreatePaymentDate();
                // 支給月区分を返す
                case TYPE_PAYMENTMONTHTYPE: // 11
                    return CreatePaymentMonthType();
                // 休日時の支給日区分を返す
                case TYPE_HOLIDAYPAYMENTDATE: // 12
                    return CreateHolidayPaymentDate();
                // 月単位表示を返す
                case TYPE_MONTHLYDISPLAY: // 13
                    return CreateMonthlyDisplay();
                // 共通：都道府県を返す
                case TYPE_COMMON_PREF: // 14
                    // CreateMasterList receives a table name and a column list aliased to CODE and
                    // VALUE. This gives the database lists the same column names as the in-memory
                    // lists, even though the underlying columns are named differently.
                    return await CreateMasterList("都道府県マスタ", "都道府県コード AS CODE, 都道府県名 AS VALUE");
                // NSJ100：協会けんぽ
                case TYPE_NSJ100_KYOKAI_KENPO: // 15
                    return await CreateKyokaiKenpoList();
                // NSJ100：共済
                case TYPE_NSJ100_KUMIAI: // 16
                    return await CreateKumiaiList();
                // NSJ100：基金
                case TYPE_NSJ100_KIKIN: // 17
                    return await CreateKikinList();
                // NSJ100：労災事業種類
                case TYPE_NSJ100_ROUSAI_BIZ: // 18
                    return await CreateRousaiBizClassList();
                // NSJ100：税務署
                case TYPE_NSJ100_TAX_OFFICE: // 19
                    return await CreateMasterList("税務署マスタ", "税務署コード AS CODE, 税務署名称 AS VALUE");
                // NSJ100：年金事務所
                case TYPE_NSJ100_NENKIN_OFFICE: // 20
                    return await CreateMasterList("年金事務所マスタ", "年金事務所コード AS CODE, 年金事務所名称 AS VALUE");
                // NSK-JN：国籍地域名称
                case TYPE_NSKJN_COUNTRY_AREA_CD: // 21
                    // Passing true for isTaikei makes CreateMasterList call searchMasterListData
                    // instead of searchMasterListNowData. The empty string passes no extra where
                    // text.
                    return await CreateMasterList("国籍地域マスタ", "国籍地域コード AS CODE, 国籍地域名称 AS VALUE", "", true);
                // NSK-JN：在留資格名称
                case TYPE_NSKJN_ALIEN_ABLE_CD: // 22
                    return await CreateMasterList("在留資格マスタ", "在留資格コード AS CODE, 在留資格名称 AS VALUE", "", true);
                // NSK-JN：対系グループ名称
                case TYPE_NSKJN_TAIKEI_GROUP: // 23
                    return await CreateTaikeiGroupList();
                // NSK-JN：当事業所所ティ情報
                case TYPE_NSKJN_SYOTEI_MST: // 24
                    return await CreateSyoteiMstList();
                // NSK-JN：当事業所ロケーション情報
                case TYPE_NSKJN_LOCATION_MST: // 25
                    return await CreateLocationMstList();
                // NSK-JN：労災事業種類
                case TYPE_NSKJN_BIZ_KIND_CODE: // 26
                    return await CreateMasterList("労災事業種類マスタ", "事業種類コード AS CODE, 事業種類名称 AS VALUE", "", true);
                // NSJ100：事務組合
                case TYPE_NSJ100_JIMU_UNION: // 27
                    return await CreateJimuUnionList();
                // NSJ100：労働基準監督署
                case TYPE_NSJ100_LABOUR_STD: // 28
                    return await CreateMasterList("労働基準監督署マスタ", "監督署コード AS CODE, 監督署名称 AS VALUE");
                // NSJ100：公共職業安定所
                case TYPE_NSJ100_JOB_CENTER: // 29
                    return await CreateMasterList("公共職業安定所マスタ", "安定所コード AS CODE, 安定所名称 AS VALUE");
                // 共通：地方公共団体
                case TYPE_COMMON_LOCAL_GOV_ORG:
                    return await CreateMasterList("地方公共団体マスタ", "団体コード AS CODE, 団体名 AS VALUE");
                // NSK-JN：給与ID編集区分
                case TYPE_NSKJN_KY_PAY_ID_PROCESSING:
                    return await CreateKyPayIdProcessing();
                // NSK-JN：取引銀行コードマスタ
                case TYPE_NSKJN_TRANS_BANK:
                    return await CreateTransBankMstList();
                // Any key that matches no case reaches this branch, and so does null, because no
                // case label is null. The result is an empty table without columns until codeCon
                // is assigned; after that, GetCodeList decides the result.
                default:
                    // 該当無しならコードリスト作成用オブジェクトから取得する（未設定なら空のデータテーブルを返す）
                    return codeCon == null ? dt : codeCon.GetCodeList(type);
            }
        }

        /// <summary>
        /// 性別を返す
        /// </summary>
        /// <returns>性別のデータテーブル</returns>
        public static DataTable CreateGender()
        {
            // 性別リスト
            List<string> names = new List<string>
            {
                { "男性" },
                { "女性" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            // This calls the int overload of CreateClassData. Its CODE column holds strings, so 1
            // and 2 are stored as "1" and "2".
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 入社追加区分を返す
        /// </summary>
        /// <returns>入社追加区分のデータテーブル</returns>
        public static DataTable CreateEntryType()
        {
            List<string> names = new List<string>
            {
                { "普通" },
                { "中途" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 雇用形態を返す
        /// </summary>
        /// <returns>雇用形態のデータテーブル</returns>
        public static DataTable CreateWorkingType()
        {
            List<string> names = new List<string>
            {
                { "正社員" },
                { "パート" },
                { "アルバイト" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2, 3 };
            // Names and values are paired by position. Adding an option means extending both lists
            // at the same index; the three entries here give codes 1 to 3.
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 配偶者を返す
        /// </summary>
        /// <returns>配偶者のデータテーブル</returns>
        public static DataTable CreateSpouseType()
        {
            List<string> names = new List<string>
            {
                { "配偶者あり" },
                { "配偶者なし" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 対象者を返す
        /// </summary>
        /// <returns>対象者のデータテーブル</returns>
        public static DataTable CreateInsurePerson()
        {
            List<string> names = new List<string>
            {
                { "対象者あり" },
                { "対象者なし" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 住宅区分を返す
        /// </summary>
        /// <returns>住宅区分のデータテーブル</returns>
        public static DataTable CreateResidence()
        {
            List<string> names = new List<string>
            {
                { "持ち家" },
                { "賃貸" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            return CreateClassData(names, values);
        }

        /// <summary>
        /// あり、なしを返す
        /// </summary>
        /// <returns>あり、なしのデータテーブル</returns>
        public static DataTable CreateYesNo()
        {
            List<string> names = new List<string>
            {
                { "あり" },
                { "なし" },
            };
            // 表示リスト
            List<int> values = new List<int> { 1, 2 };
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 取込開始行の扱い
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreateStartRowHandling()
        {
            List<string> names = new List<string>
            {
                { "項目名称として使用" },
                { "1件目のデータとして取り込む" },
                { "無視する" },
            };
            // 表示リスト
            List<int> values = new List<int> { 0, 1, 2 };
            // This uses CreateClassData2, which places CODE as the first column. Its codes start
            // at 0, so the first option has code 0, whereas the other fixed lists start at 1.
            return CreateClassData2(names, values);
        }

        /// <summary>
        /// 締日を作成してデータテーブルで返す
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreateCloseDate()
        {
            // Codes are kept as strings so that they can carry a leading zero and the special
            // month-end code.
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            // コード文字列作成
            for (int i = 1; i <= 31; i++)
            {
                // 31日までループ
                if (i == 31)
                {
                    // 無条件で月末扱い
                    values.Add("99");
                    // The last loop pass, i = 31, adds code "99" instead of a day. The finished
                    // table has 31 rows: codes "01" to "30" followed by "99".
                    names.Add("月末");
                }
                else
                {
                    // Days 1 to 30 become two-digit codes and plain day labels; for example, i = 5
                    // gives code "05" and name "5日".
                    values.Add(i.ToString().PadLeft(2, '0'));
                    names.Add(i.ToString() + "日");
                }
            }
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 支給日を作成してデータテーブルで返す
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreatePaymentDate()
        {
            // This produces the same 31 rows as CreateCloseDate ("01" to "30", then "99"), but it
            // builds them separately, so a change to one list does not carry over to the other.
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            // コード文字列作成
            for (int i = 1; i <= 31; i++)
            {
                // 31日までループ
                if (i == 31)
                {
                    // 無条件で月末扱い
                    values.Add("99");
                    names.Add("月末");
                }
                else
                {
                    values.Add(i.ToString().PadLeft(2, '0'));
                    names.Add(i.ToString() + "日");
                }
            }
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 支給月区分を取得し、データテーブルを作成して返す
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreatePaymentMonthType()
        {
            List<string> names = new List<string>
            {
                { "当月" },
                { "翌月" },
                { "翌々月" },
                { "前月" }
            };
            // コード文字列作成
            List<string> values = new List<string> { "1", "2", "3", "4" };

            // The string codes "1" to "4" follow the order of the names, so in this list "4" is
            // the previous month.
            return CreateClassData(names, values);
        }

        /// <summary>
        /// 休日時の支給日区分を取得し、データテーブルを作成して返す
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreateHolidayPaymentDate()
        {
            List<string> names = new List<string>
            {
                { "何もしない" },
                { "前倒し" },
                { "後倒し" }
            };
            // コード文字列作成
            List<string> values = new List<string> { "0", "1", "2" };

            // In this list the codes start at "0", which stands for doing nothing on a holiday.
            return CreateClassData(names, values);
        }
        /// <summary>
        /// 月単位表示を取得し、データテーブルを作成して返す
        /// </summary>
        /// <returns>データテーブル</returns>
        public static DataTable CreateMonthlyDisplay()
        {
            List<string> names = new List<string>
            {
                { "当月" },
                { "前月" },
                { "翌月" },
                { "翌々月" }
            };
            // コード文字列作成
            List<string> values = new List<string> { "1", "2", "3", "4" };

            // The names are the same as in CreatePaymentMonthType but in a different order: here
            // "2" is the previous month and "3" the next month. A code taken from one list
            // therefore does not read correctly against the other.
            return CreateClassData(names, values);
        }

        /// <summary>
        /// データテーブル作成
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">抽出列</param>
        /// <param name="where">条件節</param>
        /// <param name="isTaikei">対系からか？使用すると対系から取得する</param>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateMasterList(string tableName, string select, string where = "", bool isTaikei = false)
        {
            Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.MasterController controller = new Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.MasterController();
            DataTable dt = new DataTable();

            // select and where are passed on unchanged, so the where text must fit the query that
            // the chosen search method builds. CreateKyPayIdProcessing, for example, passes a
            // fragment that starts with AND.
            if (!isTaikei)
            {
                dt = await controller.searchMasterListNowData(tableName, select, where);
            }
            else
            { 
                dt = await controller.searchMasterListData(tableName, select, where);
            }

            return dt;

        }

        /// <summary>
        /// 協会けんぽリストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateKyokaiKenpoList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.InsurerMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.InsurerMstModel();
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.InsurerMstController controller = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.InsurerMstController();
            DataTable dt = new DataTable();

            // 保険者区分を入れる
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            // The insurer category is fixed to "1" for this list and combined with the logged-in
            // customer's id.
            model.保険者区分 = "1";
            return await controller.searchKyokaiKenpoList(model);
        }

        /// <summary>
        /// 共済組合リストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateKumiaiList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.KenpoUnionMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.KenpoUnionMstModel();
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.KenpoUnionMstController controller = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.KenpoUnionMstController();
            DataTable dt = new DataTable();

            // モデル用項目入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            // Only CustomerId filters this list; unlike the office-bound lists, it does not set
            // 事業所SEQ.
            return await controller.searchKumiaiList(model);
        }

        /// <summary>
        /// 基金リストを取得する
        /// </summary>
        /// <returns>基金リスト</returns>
        public static async Task<DataTable> CreateKikinList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.KikinOrgMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.KikinOrgMstModel();
            Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.KikinOrgMstController controller = new Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.KikinOrgMstController();
            DataTable dt = new DataTable();

            // モデル用項目入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            return await controller.searchList(model);
        }

        /// <summary>
        /// 労災事業種類リストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateRousaiBizClassList()
        {
            Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.MasterController controller = new Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.MasterController();
            DataTable dt = new DataTable();

            // This calls searchMasterList directly, not through CreateMasterList, and passes a
            // full WHERE clause that keeps only rows whose 削除フラグ is '0'.
            return await controller.searchMasterList("労災事業種類マスタ", "事業種類コード AS CODE, 事業種類名称 AS VALUE", "WHERE 削除フラグ = '0'");
        }

        /// <summary>
        /// 対系グループ名称リストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateTaikeiGroupList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TaikeiGroupModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TaikeiGroupModel();
            Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.TaikeiGroupController controller = new Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller.TaikeiGroupController();
            DataTable dt = new DataTable();

            // モデルにデータ入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            // The office selected in UserSetting is read at call time, so the list reflects
            // whichever office is selected when the call is made.
            model.事業所SEQ = Ns.Common.User.UserSetting.SelectedJgy;
            return await controller.searchList(model);
        }

        /// <summary>
        /// 当事業所所ティリストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateSyoteiMstList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JgySyoteiMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JgySyoteiMstModel();
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JgySyoteiMstController controller = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JgySyoteiMstController();
            DataTable dt = new DataTable();

            // モデルにデータ入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            // As in the group and location lists, both the customer and the selected office narrow
            // the rows.
            model.事業所SEQ = Ns.Common.User.UserSetting.SelectedJgy;
            return await controller.searchList(model);
        }

        /// <summary>
        /// 当事業所ロケーションリストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateLocationMstList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JgyLocationMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JgyLocationMstModel();
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JgyLocationMstController controller = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JgyLocationMstController();
            DataTable dt = new DataTable();

            // モデルにデータ入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            model.事業所SEQ = Ns.Common.User.UserSetting.SelectedJgy;
            return await controller.searchList(model);
        }

        /// <summary>
        /// 事務組合リストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateJimuUnionList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JimuUnionMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.JimuUnionMstModel();
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JimuUnionMstController controller = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.JimuUnionMstController();
            DataTable dt = new DataTable();

            // モデル用項目入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            // Like CreateKumiaiList, this list is filtered by customer only.
            return await controller.searchList(model);
        }

        /// <summary>
        /// 給与ID編集区分を作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateKyPayIdProcessing()
        {
            // 給与ID編集区分はコードマスタの値から持ってくる
            DataTable dt = new DataTable();
            // The code master is read with isTaikei true, limited to rows whose コードキー is
            // ky_pay_id. コード区分 is aliased to CODE and コード区分名称 to VALUE.
            dt = await CreateMasterList("コードマスタ", "コード区分 AS CODE, コード区分名称 AS VALUE", "AND コードキー = 'ky_pay_id'", true);
            // 無しを挿入する
            DataRow dr = dt.NewRow();
            dr["CODE"] = "0";
            dr["VALUE"] = "無し（削除）";
            // Inserting at index 0 puts the none/delete entry, code "0", ahead of every master
            // row, so it appears first in the list.
            dt.Rows.InsertAt(dr, 0);

            return dt;
        }

        /// <summary>
        /// 取引銀行リストを作成
        /// </summary>
        /// <returns>データテーブル</returns>
        public static async Task<DataTable> CreateTransBankMstList()
        {
            Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TransBankMstModel model = new Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TransBankMstModel();
            NSKJN.KyPayMethod.Controller.TransBankMstController controller = new NSKJN.KyPayMethod.Controller.TransBankMstController();
            DataTable dt = new DataTable();

            // モデル用項目入力
            model.CustomerId = Galvetix.Utility.UserInfo.CustomerId;
            model.事業所SEQ = Ns.Common.User.UserSetting.SelectedJgy;
            // The controller comes from the NSKJN namespace. Its query filters by customer and
            // selected office, and builds each name from bank name plus branch name.
            return await controller.searchList(model);
        }

        /// <summary>
        /// 名称一覧配列に変換
        /// </summary>
        /// <param name="dt">データテーブル</param>
        /// <param name="none">空の値を入れるか</param>
        /// <returns>データリスト（配列版）</returns>
        public static string[] GetNameConvertToArray(DataTable dt, bool none = false)
        {
            String[] arr;

            // offset is 1 when a blank first entry is requested and 0 otherwise. For example, 3
            // rows with none = true give a 4-element array: arr[0] is "" and arr[1] to arr[3] come
            // from rows 0 to 2.
            int offset = none == true ? 1 : 0;
            // サイズ作成
            arr = new string[dt.Rows.Count + offset];

            if (none)
            {
                // none指定がされているので２件目から値を入れる
                arr[0] = "";
            }

            // データをコピー
            for (int k = offset; k <= (dt.Rows.Count + offset) - 1; k++)
            {
                // k - offset converts an array position back to a row index. The method reads the
                // VALUE column, so the table must have one.
                arr[k] = Ns.Common.NsConvert.toString(dt.Rows[k - offset]["VALUE"]);
            }

            return arr;

        }

        /// <summary>
        /// コード一覧配列に変換
        /// </summary>
        /// <param name="dt">データテーブル</param>
        /// <param name="none">空の値を入れるか</param>
        /// <returns>データリスト（配列版）</returns>
        public static string[] GetValueConvertToArray(DataTable dt, bool none = false)
        {
            String[] arr;

            int offset = none == true ? 1 : 0;
            // サイズ作成
            arr = new string[dt.Rows.Count + offset];

            // The placeholder code is "-1" where the name array has "". Calling both methods with
            // the same none flag therefore gives arrays whose entries pair up index by index.
            if (none)
            {
                // none指定がされているので２件目から値を入れる
                arr[0] = "-1";
            }

            // データをコピー
            for (int k = offset; k <= (dt.Rows.Count + offset) - 1; k++)
            {
                // This reads the CODE column, so the table must use the same CODE/VALUE column
                // names as the builders above.
                arr[k] = Ns.Common.NsConvert.toString(dt.Rows[k - offset]["CODE"]);
            }

            return arr;
  
        }


        /// <summary>
        /// 取得対象となるアイテムからvalueに一致するnameを返す
        /// </summary>
        /// <param name="type">対象アイテム</param>
        /// <param name="value">探す対象のvalue</param>
        /// <returns>該当valueに一致したname</returns>
        public static string GetTargetName(DataTable type, int value)
        {
            DataTable dt = new DataTable();
            string ret = "";

            // This assignment replaces the new table created above with the argument, so the
            // caller's table is read directly.
            dt = type;

            // Rows are scanned in order and the loop stops at the first match; if nothing matches,
            // the result stays "".
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                // The comparison is between integers, after NsConvert.toInt converts each CODE
                // value, not between the stored text values.
                if (Ns.Common.NsConvert.toInt(dt.Rows[i]["CODE"]) == value)
                {
                    // 一致したのでnameを取る
                    ret = Ns.Common.NsConvert.toString(dt.Rows[i]["VALUE"]);
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// データテーブルを作る（int -> int用）
        /// </summary>
        /// <param name="name">名称一覧</param>
        /// <param name="value">値一覧</param>
        /// <returns>データテーブル</returns>
        private static DataTable CreateClassData(List<string> name, List<int> value)
        {
            DataTable dt = new DataTable();
            // Columns added by name only are string columns, so integer codes are stored as text.
            // VALUE is the first column in this layout.
            dt.Columns.Add("VALUE");
            dt.Columns.Add("CODE");

            for (int i = 0; i <= name.Count - 1; i++)
            {
                DataRow dr = dt.NewRow();
                dr["VALUE"] = name[i];
                // Pairing is by index, and the loop runs over name.Count, so value must have at
                // least as many entries as name.
                dr["CODE"] = value[i];
                dt.Rows.Add(dr);
            }

            return dt;
        }
        /// <summary>
        /// データテーブルを作る（int -> int用、CODE列が先頭）
        /// </summary>
        /// <param name="name">名称一覧</param>
        /// <param name="value">値一覧</param>
        /// <returns>データテーブル</returns>
        private static DataTable CreateClassData2(List<string> name, List<int> value)
        {
            DataTable dt = new DataTable();
            // The only difference from the int overload of CreateClassData is that CODE is added
            // before VALUE. This matters to anything that reads the columns by position.
            dt.Columns.Add("CODE");
            dt.Columns.Add("VALUE");

            for (int i = 0; i <= name.Count - 1; i++)
            {
                DataRow dr = dt.NewRow();
                dr["CODE"] = value[i];
                dr["VALUE"] = name[i];
                dt.Rows.Add(dr);
            }

            return dt;
        }
        /// <summary>
        /// データテーブルを作る（string -> string用）
        /// </summary>
        /// <param name="name">名称一覧</param>
        /// <param name="value">値一覧</param>
        /// <returns>データテーブル</returns>
        private static DataTable CreateClassData(List<string> name, List<string> value)
        {
            DataTable dt = new DataTable();
            // This has the same VALUE-then-CODE layout as the int overload. Codes are kept exactly
            // as given, for example "05" or "99".
            dt.Columns.Add("VALUE");
            dt.Columns.Add("CODE");

            for (int i = 0; i <= name.Count - 1; i++)
            {
                DataRow dr = dt.NewRow();
                dr["VALUE"] = name[i];
                dr["CODE"] = value[i];
                dt.Rows.Add(dr);
            }

            return dt;
        }
    }    
}
