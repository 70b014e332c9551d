/*
 * Lets a user edit which users may access which 事業所. It works in two modes held in nowProcType. In
 * mode "1" the left sheet lists users and the right sheet lists 事業所 with checkboxes. In mode "2"
 * the left sheet lists 事業所 and the right sheet lists every user with checkboxes. Each load stores
 * a baseline in BeforeEditData, and GetDifferenceProc compares it with the right sheet as read
 * back by GetAuthoritySpreadData. Every way of leaving the current record (double-click,
 * next/prev, refresh, mode change, form closing) first checks that diff, and saves turn each diff
 * row into an insert or delete inside one transaction, after an admin check. ShowDetailForUser or
 * ShowDetailForJgy must run first, because they set the mode, hook the selector click and load the
 * first record.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using Ns.Common;
using Ns.Common.Enums;
using Galvetix.Controls.DB.UI.GrantJgy.Controller.@base;
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Ns.Spread;
using Ns.Utility;
using Ns.Utility.Provider.Common;
using System.Data;
using Galvetix.Utility;
using Galvetix.Controls.DB.UI.GrantJgy.Controller;

namespace Ns.Controls.DB.UI.GrantJgy
{
    public partial class NsGrantJgy : UserControl
    {
        #region プロパティ

        // 選択用スプレッドの列
        private enum SpSelectorColumn
        {
            /// <summary>
            /// Left-sheet column indexes. In user mode column 0 holds the user id column and column
            /// 1 the mail value, which is the key this control passes around. In 事業所 mode column 0
            /// holds 事業所SEQ and column 1 事業所コード. DataDisplayFromSelector reads one of these back,
            /// depending on the mode.
            /// </summary>
            hide_UserId_JgySEQ,
            hide_Mail_JgyCode,
            DISPLAYNAME,
        }
        // 操作対象スプレッドの列
        private enum SpAuthorityListColumn
        {
            /// <summary>
            /// Right-sheet column indexes. CHECKBOX is what GetAuthoritySpreadData names "権限有無".
            /// JgySEQ_UserId holds 事業所SEQ in user mode and the user's mail in 事業所 mode.
            /// SetControlsText gives this column and DISPLAYNAME the labels that become DataTable
            /// column names for diffing.
            /// </summary>
            CHECKBOX,
            CUSTOMERID,
            JgySEQ_UserId,
            DISPLAYNAME,
        }

        // 差分変更チェック用の、データベース参照から取得した、変更前のグレイドデータ
        private DataTable BeforeEditData;
        // 画面が、「UserId選択」⇔「JgySEQ選択」のどちらのモードか
        private string nowProcType;
        // 対象ユーザ
        private string targetUserId;
        // 対象事業所
        private int targetJgySEQ;
        // 選択行データの表示行
        private int selectingSelectorRowIndex;
        // アプリ全体で取引先マスタの前後移動変数(true=next)
        private bool _NextPrevMoveDirection;

        #endregion

        /// <summary>
        /// Only builds the controls; no data is loaded until ShowDetailForUser or ShowDetailForJgy
        /// is awaited.
        /// </summary>
        public NsGrantJgy()
        {
            InitializeComponent();
        }

        #region イベント

        /// <summary>
        /// Raised by CloseForm when the back button is pressed; the control itself neither closes
        /// nor disposes anything.
        /// </summary>
        public event EventHandler UcClose;

        #endregion

        #region 初期化

        /// <summary>
        /// AppSetting
        /// </summary>
        private void AppSettinig()
        {
            // Runs from the Load handler, so the control must already sit inside a Form; the cast
            // throws if the top-level control is not a Form.
            var frm = (Form)TopLevelControl;
            // Hooks form closing so that unsaved checkbox changes can stop the window from
            // closing.
            frm.FormClosing += Frm_FormClosing;
        }

        #region FormClosing

        /// <summary>
        /// FormClosing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Returns false only when unsaved diffs exist and the user picked something other than
            // the first dialog button, so only then is the close cancelled.
            if (!CanEditValueDDDDestruction(nowProcType))
            {
                e.Cancel = true;
                return;
            }
        }
        #endregion

        /// <summary>
        /// 指定したユーザーの権限データとして画面を構築する
        /// </summary>
        public async Task ShowDetailForUser(string userId)
        {
            // ユーザーモードにする
            nowProcType = "1";
            // 選択用スプレッド列の見出し文字初期化 → 中でUserIdで再描画される
            spSelectorList.SetSpreadStyle(AllowOrder: false);
            // No spread selection drawing; the current row is marked instead by
            // SetSelectingRowHighlight with a back color.
            spSelectorList.ActiveSheet.SelectionStyle = SelectionStyles.None;
            // The handler cancels single clicks, so only the designer-wired double-click switches
            // the record.
            spSelectorList.CellClick += SpSelectorList_CellClick;
            spAuthorityList.SetSpreadStyle(AllowOrder: false);
            // Save and back stay hidden until the load has set BeforeEditData and the target, so
            // neither can act on a half-built screen.
            btnBack.Visible = false;
            btnSave.Visible = false;

            // viewProcessForUser rethrows on failure, so the buttons stay hidden, Show is skipped
            // and the exception reaches the caller.
            await viewProcessForUser(userId);

            btnBack.Visible = true;
            btnSave.Visible = true;
            // Shows the control only after both sheets are filled.
            Show();
        }
        /// <summary>
        /// 指定した事業所の権限データとして画面を構築する
        /// </summary>
        public async Task ShowDetailForJgy(int JgySEQ)
        {
            // 事業所モードにする
            nowProcType = "2";
            // 選択用スプレッド列の見出し文字初期化 → 中でUserIdで再描画される
            spSelectorList.SetSpreadStyle(AllowOrder: false);
            // Same setup as the user-mode entry point; only the mode value and the loader differ.
            spSelectorList.ActiveSheet.SelectionStyle = SelectionStyles.None;
            spSelectorList.CellClick += SpSelectorList_CellClick;
            spAuthorityList.SetSpreadStyle(AllowOrder: false);
            btnBack.Visible = false;
            btnSave.Visible = false;

            // Rethrows on failure like the user-mode path, leaving save and back hidden.
            await viewProcessForJgy(JgySEQ);

            btnBack.Visible = true;
            btnSave.Visible = true;
            Show();
        }

        /// <summary>
        /// ユーザーの選択状態から表示データを更新する処理
        /// ※ユーザー側から見た、事業所との権限の紐づけを設定しているのでユーザー視点。
        /// ※FormOpen時に呼ばれる処理。
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task<bool> viewProcessForUser(string userId)
        {
            var result = false;
            try
            {
                // 選択データ初期ハイライト削除
                ResetSelectorHighlight(spSelectorList.ActiveSheet);

                // Labels must be set before loading, because the right sheet's labels decide the
                // DataTable column names that GetDifferenceProc compares.
                SetControlsText("1");
                await SetSpreadForUserMode(userId);

                // Scrolls so that the selected user sits about a third of the way down the visible
                // rows.
                SetRowVisibler(selectingSelectorRowIndex, spSelectorList);
                // 選択データハイライト
                SetSelectingRowHighlight(selectingSelectorRowIndex, spSelectorList.ActiveSheet);
            }
            catch (Exception)
            {
                // Shows the generic error, then rethrows so that the caller also stops.
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
                throw;
            }
            return result;
        }
        /// <summary>
        /// 左の表の表示
        /// </summary>
        /// <param name="userId"></param>
        private async Task SetSpreadForUserMode(string userId)
        {
            // One fetch feeds both the index lookup and the left sheet, so targetRowIndex and the
            // sheet rows refer to the same ordering.
            var userDt = await AzureCommon.GetDataForUserSelector();

            // Matches userId against the "mail" column, so in user mode the key is the mail value.
            // Example: mails a, b, c with userId b gives index 1; no match gives -1.
            var targetRowIndex = userDt.AsEnumerable().Select((r, i) => new { Row = r, Index = i })
                .FirstOrDefault(x => NsConvert.toString(x.Row.Field<string>("mail")) == userId)?.Index ?? -1;

            // 対象ユーザーが見つからない場合は例外とする
            if (targetRowIndex == -1)
            {
                // An unknown user aborts the load; viewProcessForUser shows its error dialog and
                // rethrows.
                throw new Exception();
            }

            //指定ユーザー名表示
            lblUserName.Text = NsConvert.toString(userDt.Rows[targetRowIndex]["displayName"]);
            // ユーザー選択スプレッドの表示
            selectingSelectorRowIndex = SetUserSelectorSpread(spSelectorList, userDt, userId);
            // 権限設定スプレッドの表示
            await SetJgyGrantsListForUser(userId);
            // Widens the name column to at least 400.
            HeaderWidthSetter(spAuthorityList, (int)SpAuthorityListColumn.DISPLAYNAME);
        }

        /// <summary>
        /// 左の表の表示
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="dt"></param>
        /// <param name="userId"></param>
        /// <returns>ハイライトする行</returns>
        private static int SetUserSelectorSpread(RalraNo spread, DataTable dt, string userId)
        {
            SheetView sheet = spread.ActiveSheet;
            // Resizing to the table's row count drops rows left over from a longer list or from
            // the other mode.
            sheet.RowCount = dt.Rows.Count;
            var targetRowIndex = -1;

            foreach ((DataRow dtRow, int rowIndex) in dt.Rows.Cast<DataRow>().Select((dtRow, rowIndex) => (dtRow, rowIndex)))
            {
                sheet.Cells[rowIndex, (int)SpSelectorColumn.hide_UserId_JgySEQ].Value = NsConvert.toString(dtRow[AzureCommon.DT_COLUMN_USERID]);
                sheet.Cells[rowIndex, (int)SpSelectorColumn.hide_Mail_JgyCode].Value = NsConvert.toString(dtRow[AzureCommon.DT_COLUMN_MAIL]);
                var addText = "";
                // With duplicate mails, every match gets the prefix and targetRowIndex ends on the
                // last one, while SetSpreadForUserMode's lookup picks the first.
                if (userId == NsConvert.toString(dtRow[AzureCommon.DT_COLUMN_MAIL]))
                {
                    addText = "（選択中）";
                    targetRowIndex = rowIndex;
                }
                sheet.Cells[rowIndex, (int)SpSelectorColumn.DISPLAYNAME].Value = addText + NsConvert.toString(dtRow[AzureCommon.DT_COLUMN_DISPLAYNAME]);
            }

            // -1 means no row is marked; callers pass it on to SetRowVisibler, which then does
            // nothing.
            return targetRowIndex;
        }
        /// <summary>
        /// ユーザーの選択状態から権限形件データを作成
        /// </summary>
        /// <param name="userId"></param>
        private async Task SetJgyGrantsListForUser(string userId)
        {
            try
            {
                // One row per 事業所, carrying the 権限有無, CustomerId, 事業所SEQ and 事業所名称 columns read
                // below.
                var dt = await GetTargetUserAllowedJgyList(userId);

                var sheet = spAuthorityList.ActiveSheet;
                // The sheet gets exactly one row per returned 事業所.
                sheet.RowCount = dt.Rows.Count;
                foreach ((DataRow dtRow, int rowIndex) in dt.Rows.Cast<DataRow>().Select((dtRow, rowIndex) => (dtRow, rowIndex)))
                {
                    // チェックボックス初期値
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.CHECKBOX].Value = NsConvert.toString(dtRow["権限有無"]) == "1" ? true : false;
                    // CustomerId
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.CUSTOMERID].Value = NsConvert.toString(dtRow["CustomerId"]);
                    // 事業所SEQ
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.JgySEQ_UserId].Value = NsConvert.toInt(dtRow["事業所SEQ"]);
                    // 事業所名称
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.DISPLAYNAME].Value = NsConvert.toString(dtRow["事業所名称"]);
                    // 選択事業所SEQを保持する
                    if (targetJgySEQ == 0)
                    {
                        targetJgySEQ = NsConvert.toInt(dtRow["事業所SEQ"]);
                    }
                }
                // In user mode the baseline is the query result itself, not a read-back of the
                // sheet. Its column names must therefore match the sheet-derived names 権限有無,
                // CustomerId and 事業所SEQ that GetDifferenceProc compares.
                BeforeEditData = dt;
                // Set only after the sheet is filled, so on failure next/prev and refresh still
                // use the previous user.
                targetUserId = userId;
            }
            catch (Exception)
            {
                // Shows the load error, then rethrows so that SetSpreadForUserMode and its caller
                // stop too.
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
                throw;
            }
        }

        /// <summary>
        /// 選択中のユーザーが参照可能な事業所を取得する
        /// </summary>
        /// <param name="userId"></param>
        private static async Task<DataTable> GetTargetUserAllowedJgyList(string userId)
        {
            // Scoped to the signed-in user's CustomerId; the controller returns every 事業所 with a
            // flag for this user.
            var model = new JgyAuthorityModel() { CustomerId = UserInfo.CustomerId, UserId = userId };
            return await new JgyAuthorityController().GetListForUserSettingMode(model);
        }
        /// <summary>
        /// ユーザーを選択中の保存処理
        /// </summary>
        /// <param name="dtDiff"></param>
        private async Task saveProcessForUser(DataTable dtDiff)
        {
            // Created outside the try so that the catch and finally blocks can roll back and close
            // it.
            var dbCon = new DBCommon();
            try
            {
                // 管理者判定
                if (!await IsAdmin(UserInfo.Mail, (Form)TopLevelControl))
                {
                    // IsAdmin has already shown its own message; this throw jumps to the catch,
                    // which shows the save-failure dialog as well and rethrows.
                    throw new Exception();
                }
                var con = new JgyAuthorityController();
                // One timestamp is shared by every row inserted in this save.
                var updateTime = DateTime.Now;
                // トランザクション
                await dbCon.BeginTransaction(false);
                foreach (DataRow dtRow in dtDiff.Rows)
                {
                    var model = new JgyAuthorityModel();
                    var addingFlg = false;
                    // A diff row flagged "1" means the box is now checked and becomes an insert;
                    // any other value becomes a delete. Only inserts get the updater id and time.
                    if (NsConvert.toString(dtRow.Field<string>("権限有無")) == "1")
                    {
                        addingFlg = true;
                        model.更新者ID = NsConvert.toString(UserInfo.UserId);
                        model.更新日時 = updateTime;
                    }
                    model.CustomerId = UserInfo.CustomerId;
                    // targetUserId holds the mail value, so UserId is stored as mail. This matches
                    // 事業所 mode, which checks the same table's UserId against mail.
                    model.UserId = targetUserId;
                    // Read as a string and converted, because diff rows come from sheet data whose
                    // columns are strings.
                    model.事業所SEQ = NsConvert.toInt(dtRow.Field<string>("事業所SEQ"));
                    if (addingFlg)
                    {
                        await con.insert(model, dbCon);
                    }
                    else
                    {
                        await con.delete(model, dbCon);
                    }
                }
                // Commit happens only after every row succeeded.
                dbCon.TransCommit();
            }
            catch (Exception)
            {
                // Any failure, including the admin check, undoes the whole batch before the dialog
                // is shown.
                dbCon.TransRollback();
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000016",
                   null);
                // Rethrown so that the caller reports failure and does not move on.
                throw;
            }
            finally
            {
                // The connection closes on success and on failure alike.
                dbCon.Close();
            }
        }
        /// <summary>
        /// ユーザーを前後に選択する
        /// </summary>
        /// <param name="isNext"></param>
        /// <param name="selectedUserId"></param>
        private async Task NextPrevSelectUser(bool isNext, string selectedUserId)
        {
            // Re-fetches the user list, so next/prev follows the current ordering rather than what
            // the left sheet showed.
            var dt = await AzureCommon.GetDataForUserSelector();
            var list = dt.AsEnumerable().ToList();
            // -1 if the current user is no longer listed; nothing then changes.
            var targetIndex = list.FindIndex(searchTargetRow => NsConvert.toString(searchTargetRow["mail"]) == selectedUserId);
            if (targetIndex != -1)
            {
                // Wraps around at both ends; see GetTargetKey.
                var id = GetTargetKey<string>(list, targetIndex, "mail", isNext);
                // Reloads both sheets for the neighbour and updates selectingSelectorRowIndex and
                // BeforeEditData.
                await SetSpreadForUserMode(id);
                // Scrolls to the new row; MoveToNextPrevData applies the highlight afterwards.
                SetRowVisibler(selectingSelectorRowIndex, spSelectorList);
            }
        }


        /// <summary>
        /// 事業所の選択状態から表示データを更新する処理
        /// ※ユーザーの、事業所との権限付けを設定する視点から見て、ユーザーとの権限の紐づけを設定しているのでユーザー視点。
        /// ※FormOpen時に呼ばれる処理。
        /// </summary>
        /// <param name="JgySEQ"></param>
        /// <returns></returns>
        private async Task<bool> viewProcessForJgy(int JgySEQ)
        {
            var result = false;
            try
            {
                // 選択データ初期ハイライト削除
                ResetSelectorHighlight(spSelectorList.ActiveSheet);

                // Sets the 事業所-mode labels, including "@UserId", before loading, so read-backs
                // produce a UserId column.
                SetControlsText("2");
                // SetSpreadForJgyMode shows its own dialog before rethrowing, so a failure here
                // shows two dialogs in a row.
                await SetSpreadForJgyMode(JgySEQ);

                SetRowVisibler(selectingSelectorRowIndex, spSelectorList);
                // 選択データハイライト
                SetSelectingRowHighlight(selectingSelectorRowIndex, spSelectorList.ActiveSheet);
            }
            catch (Exception)
            {
                // Generic error, then rethrow so that ShowDetailForJgy and refresh callers stop.
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
                throw;
            }
            return result;
        }
        /// <summary>
        /// 左の表の表示
        /// </summary>
        /// <param name="JgySEQ"></param>
        private async Task SetSpreadForJgyMode(int JgySEQ)
        {
            var dbCon = new DBCommon();
            try
            {
                // One open connection serves both the 事業所 list query and the authority query
                // below.
                await dbCon.Open(false);
                var model = new JgyMasterModel() { CustomerId = UserInfo.CustomerId };
                // All 事業所 for the signed-in customer; this table feeds both the lookup and the
                // left sheet.
                var dt = await new JgyMasterController().GetJgyList(model, dbCon);

                // Reads 事業所SEQ as int, so the column must be an int column for Field<int> not to
                // throw.
                var targetRowIndex = dt.AsEnumerable().Select((r, i) => new { Row = r, Index = i })
                    .FirstOrDefault(x => NsConvert.toInt(x.Row.Field<int>("事業所SEQ")) == JgySEQ)?.Index ?? -1;

                // 対象が見つからない場合は例外とする
                if (targetRowIndex == -1)
                {
                    // An unknown 事業所SEQ aborts the load and reaches the catch below.
                    throw new Exception();
                }

                //指定事業所名称表示
                lblUserName.Text = NsConvert.toString(dt.Rows[targetRowIndex]["事業所名称"]);
                // ユーザー選択スプレッドの表示
                selectingSelectorRowIndex = SetJgySelectorSpread(spSelectorList, dt, JgySEQ);
                // 権限設定スプレッドの表示
                await SetJgyGrantsListForJgy(JgySEQ, dbCon);
                HeaderWidthSetter(spAuthorityList, (int)SpAuthorityListColumn.DISPLAYNAME);
            }
            catch
            {
                // Save-failure message, then rethrow to viewProcessForJgy, which adds its own
                // message.
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000016",
                   null);
                throw;
            }
            finally
            {
                // Closes the shared connection on every path.
                dbCon.Close();
            }
        }

        /// <summary>
        /// 左の表の表示
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="dt"></param>
        /// <param name="JgySEQ"></param>
        /// <returns>ハイライトする行</returns>
        private static int SetJgySelectorSpread(RalraNo spread, DataTable dt, int JgySEQ)
        {
            SheetView sheet = spread.ActiveSheet;
            sheet.RowCount = dt.Rows.Count;
            var targetRowIndex = -1;

            foreach ((DataRow dtRow, int rowIndex) in dt.Rows.Cast<DataRow>().Select((dtRow, rowIndex) => (dtRow, rowIndex)))
            {
                // Stored as int; DataDisplayFromSelector reads this cell's text back to reload the
                // 事業所.
                sheet.Cells[rowIndex, (int)SpSelectorColumn.hide_UserId_JgySEQ].Value = NsConvert.toInt(dtRow["事業所SEQ"]);
                sheet.Cells[rowIndex, (int)SpSelectorColumn.hide_Mail_JgyCode].Value = NsConvert.toString(dtRow["事業所コード"]);
                var addText = "";
                // The matching row gets the "（選択中）" prefix; with duplicates, the last match wins.
                if (JgySEQ == NsConvert.toInt(dtRow["事業所SEQ"]))
                {
                    addText = "（選択中）";
                    targetRowIndex = rowIndex;
                }
                sheet.Cells[rowIndex, (int)SpSelectorColumn.DISPLAYNAME].Value = addText + NsConvert.toString(dtRow["事業所名称"]);
            }

            // -1 when JgySEQ is not in the table.
            return targetRowIndex;
        }

        /// <summary>
        /// 事業所の選択状態から権限形件データを作成
        /// </summary>
        /// <param name="JgySEQ"></param>
        /// <param name="dbCon"></param>
        private async Task SetJgyGrantsListForJgy(int JgySEQ, DBCommon dbCon)
        {
            try
            {
                // Rows of users who currently hold access to this 事業所, keyed by their UserId
                // value.
                var dt = await GetTargetJgyAllowedUserList(JgySEQ, dbCon);

                var sheet = spAuthorityList.ActiveSheet;
                // The right sheet lists every user from the user source, not only those with
                // access, so any user can be granted access here.
                var authUserDt = await AzureCommon.GetDataForUserSelector();
                sheet.RowCount = authUserDt.Rows.Count;

                // 権限ユーザーデータの中から、事業所を参照可能なユーザーを検索
                HashSet<string> authUserIds = null;
                // An empty or null result leaves authUserIds null, and every checkbox starts
                // unchecked.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A set makes each per-user lookup below constant time.
                    authUserIds = new HashSet<string>(dt.AsEnumerable()
                        .Select(userIds => NsConvert.toString(userIds["UserId"])));
                }

                // Azureから取ってきた各ユーザーと、事業所選択効きのユーザー権限データを突き合わせて、保持してるならチェックつける
                foreach ((DataRow dtRow, int rowIndex) in authUserDt.Rows.Cast<DataRow>().Select((dtRow, rowIndex) => (dtRow, rowIndex)))
                {
                    var mail = NsConvert.toString(dtRow["mail"]);
                    // Access is decided by finding the user's mail in the stored UserId values,
                    // the same value saveProcessForUser writes.
                    var isChecked = authUserIds != null && authUserIds.Contains(mail);

                    // チェックボックス初期値
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.CHECKBOX].Value = isChecked;
                    // CustomerId
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.CUSTOMERID].Value = NsConvert.toString(dtRow["CustomerId"]);
                    // CustomerIdは非表示でもいいので事業所SEQにAzureのmailを保持
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.JgySEQ_UserId].Value = mail;
                    // ユーザー名
                    sheet.Cells[rowIndex, (int)SpAuthorityListColumn.DISPLAYNAME].Value = NsConvert.toString(dtRow["displayName"]);
                }
                // Here the baseline is read back from the sheet itself, so both sides of the diff
                // have identical string columns and formatting.
                BeforeEditData = GetAuthoritySpreadData(spAuthorityList);
                // Set only on success; a failure keeps the previous target and baseline.
                targetJgySEQ = JgySEQ;
            }
            catch (Exception)
            {
                // Shows the error but does not rethrow, so the caller continues with whatever the
                // sheet holds.
                NsMessageBox.ShowCustomDialog(
                  (Form)TopLevelControl,
                  "SYSCOMMON_W000011",
                  null);
            }
        }

        /// <summary>
        /// 選択中の事業所に権限を持っているユーザーを取得する
        /// </summary>
        /// <param name="JgySEQ"></param>
        /// <param name="dbCon"></param>
        private static async Task<DataTable> GetTargetJgyAllowedUserList(int JgySEQ, DBCommon dbCon)
        {
            // Filters by customer and 事業所 and reuses the caller's open connection.
            var model = new JgyAuthorityModel() { CustomerId = UserInfo.CustomerId, 事業所SEQ = JgySEQ };
            return await new JgyAuthorityController().GetListForJgySettingMode(model, dbCon);
        }
        /// <summary>
        /// 事業所を選択中の保存処理
        /// </summary>
        /// <param name="dtDiff"></param>
        private async Task<bool> saveProcessForJgy(DataTable dtDiff)
        {
            // Stays false unless the commit below succeeds.
            var result = false;
            // Created outside the try for rollback and close.
            var dbCon = new DBCommon();
            try
            {
                // 管理者判定
                if (!await IsAdmin(UserInfo.Mail, (Form)TopLevelControl))
                {
                    // Non-admin: IsAdmin already showed why; the throw leads to rollback, a second
                    // dialog and a rethrow.
                    throw new Exception();
                }
                var con = new JgyAuthorityController();
                // One timestamp for every insert in this batch.
                var updateTime = DateTime.Now;
                // トランザクション
                await dbCon.BeginTransaction(false);
                foreach (DataRow dtRow in dtDiff.Rows)
                {
                    var model = new JgyAuthorityModel();
                    var addingFlg = false;
                    // "1" in the diff means the box is checked now and becomes an insert;
                    // otherwise the row becomes a delete.
                    if (NsConvert.toString(dtRow.Field<string>("権限有無")) == "1")
                    {
                        addingFlg = true;
                        model.更新者ID = NsConvert.toString(UserInfo.UserId);
                        model.更新日時 = updateTime;
                    }
                    model.CustomerId = UserInfo.CustomerId;
                    // The UserId column of the diff row holds the user's mail, taken from the
                    // sheet's JgySEQ_UserId column.
                    model.UserId = NsConvert.toString(dtRow.Field<string>("UserId"));
                    // Every row targets the 事業所 currently shown.
                    model.事業所SEQ = targetJgySEQ;
                    if (addingFlg)
                    {
                        await con.insert(model, dbCon);
                    }
                    else
                    {
                        await con.delete(model, dbCon);
                    }
                }
                // Commit after all rows succeeded.
                dbCon.TransCommit();
                result = true;
            }
            catch (Exception)
            {
                // Undo everything, report, and rethrow to the caller.
                dbCon.TransRollback();
                NsMessageBox.ShowCustomDialog(
                (Form)TopLevelControl,
                "SYSCOMMON_W000016",
                null);
                throw;
            }
            finally
            {
                // Connection closed on every path.
                dbCon.Close();
            }
            return result;
        }
        /// <summary>
        /// 事業所を前後に選択する
        /// </summary>
        /// <param name="isNext"></param>
        /// <param name="JgySEQ"></param>
        private async Task NextPrevSelectJgy(bool isNext, int JgySEQ)
        {
            var model = new JgyMasterModel() { CustomerId = UserInfo.CustomerId };
            // Same customer-scoped 事業所 list as the left sheet, fetched afresh so that the order is
            // current.
            var dt = await new JgyMasterController().GetJgyList(model);
            var list = dt.AsEnumerable().ToList();
            // -1 when the current 事業所 has disappeared; nothing is changed then.
            var targetIndex = list.FindIndex(searchTargetRow => NsConvert.toInt(searchTargetRow["事業所SEQ"]) == JgySEQ);
            if (targetIndex != -1)
            {
                // Wraps at both ends; the int type parameter converts the boxed column value.
                var id = GetTargetKey<int>(list, targetIndex, "事業所SEQ", isNext);
                // Reloads both sheets and resets the baseline for the neighbour.
                await SetSpreadForJgyMode(id);
                SetRowVisibler(selectingSelectorRowIndex, spSelectorList);
            }
        }

        #endregion

        #region ロジック

        /// <summary>
        /// ダイアログ文言細かく判定して出す
        /// </summary>
        /// <returns></returns>
        private int ShowSaveCheckForMove(bool doNotSaveCheck, bool checkWhenDataTableIsEmpty, DataTable dtDiff)
        {
            // スキップ設定ありなら、確認せずに保存して続行する
            if (doNotSaveCheck)
            {
                // 2 is the same code the dialog's third button ("save and continue") returns, so
                // skipping the dialog means saving straight away.
                return 2;
            }
            // テーブルなしでもチェックする場合以外は、テーブルが空ならチェック処理に入らない
            if (dtDiff.Rows.Count == 0 && !checkWhenDataTableIsEmpty)
            {
                // An empty diff needs no question; the caller sees 2 with zero rows and moves on
                // without saving.
                return 2;
            }

            // Callers read the result by button position: 0 cancel, 1 continue without saving, 2
            // save and continue.
            var buttons = new List<ucButton>();

            var button1 = new ucButton { Title = "キャンセル" };
            buttons.Add(button1);
            var button2 = new ucButton { Title = "保存せず続行" };
            // The two longer titles get extra width so that their text fits.
            button2.Width += 20;
            buttons.Add(button2);
            var button3 = new ucButton { Title = "保存して続行" };
            button3.Width += 20;
            button3.ApplyStyle = ucButton.ButtonStyle.Blue;
            buttons.Add(button3);
            var msg = "編集内容が保存されていません。\n" + "保存せずに次のデータを表示しますか？";
            // テーブルが空の場合は、差分チェックせずに行く場合のダイアログ表示で行くことにする
            var diffDetail = GetDiffDetail(dtDiff, nowProcType);
            var result = NsMessageBox.ShowCustomDialog((Form)TopLevelControl, msg, "", NsMessageBoxIcon.Warning, buttons, 0, diffDetail);
            return result;
        }

        /// <summary>
        /// 保存処理
        /// </summary>
        /// <param name="dtDiff"></param>
        /// <param name="procType"></param>
        /// <returns></returns>
        private async Task saveProcess(DataTable dtDiff, string procType)
        {
            // "1" selects the user-mode save; any other value takes the 事業所 path.
            if (procType == "1")
            {
                await saveProcessForUser(dtDiff);
            }
            else
            {
                await saveProcessForJgy(dtDiff);
            }
        }

        #region 画面上にある差分チェック系の関数

        /// <summary>
        /// 差分チェック、差分あったら保存確認、確認したら保存
        /// </summary>
        /// <returns>true=保存された</returns>
        private async Task<bool> SaveConfirmToSaveWithDisplayUpdate(string procType)
        {
            try
            {
                // 差分チェック
                var afterDt = GetAuthoritySpreadData(spAuthorityList);
                // Compares the baseline with the sheet just read, using the key columns for this
                // mode.
                var dt = GetDifferenceProc(procType, afterDt);
                if (dt == null)
                {
                    // A null diff is treated as an error; the catch shows it and returns false, so
                    // navigation stops.
                    throw new Exception();
                }
                // チェックスキップの場合は差分が無くてもダイアログ出す。スキップしない場合は差分が存在するときにチェックする。
                // この場合、差分のない編集をもとに戻すだけのケースと、新規データがスプレッドに無かった時にチェックが抜けるケースがある
                var showingDiffErrorCheckDialog = false;
                // With the checkbox on, the dialog is skipped and the result is 2, so changes are
                // saved without asking.
                var result = ShowSaveCheckForMove(NsConvert.toBool(chkNoConfirmToNext.Checked), showingDiffErrorCheckDialog, dt);

                // キャンセルが押されたら
                if (result == 0)
                {
                    return false;
                }
                // 保存しないで先に進むが押されたら
                if (result == 1)
                {
                    return true;
                }
                // データ保存して先に進むが押されたら
                if (result == 2)
                {
                    // Nothing changed, so moving on needs no save.
                    if (dt.Rows.Count == 0)
                    {
                        return true;
                    }

                    // A save failure rethrows into the catch below, which returns false and keeps
                    // the user on the current record.
                    await saveProcess(dt, procType);
                    // BeforeEditData is not refreshed here; the caller's reload of the next record
                    // replaces it.
                    NsMessageBox.ShowCustomDialog(
                       (Form)TopLevelControl,
                       "SYSCOMMON_I000001",
                       null);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                     (Form)TopLevelControl,
                     "SYSCOMMON_W000011",
                     null);
                return false;
            }
        }

        /// <summary>
        /// 管理者判定
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="frm"></param>
        /// <returns></returns>
        private static async Task<bool> IsAdmin(string userId, Form frm)
        {
            // Checks admin rights by the value passed in, which callers supply as the signed-in
            // user's mail.
            if (!(await AzureCommon.IsAdminThisUserId(userId)))
            {
                // Tells the user why, so callers only need to abort.
                NsMessageBox.ShowCustomDialog(
                       frm,
                       "管理者権限が取得できていない為、手続きを続行できませんでした。",
                       "",
                       NsMessageBoxIcon.Information,
                       NsMessageButtons.OK,
                       null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// スプレッドからデータテーブル作成
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        private static DataTable GetAuthoritySpreadData(RalraNo spread)
        {
            // The active sheet is copied into a DataTable whose column names match what
            // GetDifferenceProc and GetDiffDetail look up.
            SheetView sheet = spread.ActiveSheet;
            var dt = new DataTable();  // データテーブルを作成
            // スプレッドシートの列名を取得してデータテーブルの列に変換
            for (int col = 0; col < sheet.ColumnCount; col++)
            {
                // Every checkbox column becomes "権限有無"; the others take their header label.
                var columnName = sheet.Columns[col].CellType is CheckBoxCellType ? "権限有無" : sheet.Columns[col].Label;
                // Strips a leading "@", so "@事業所SEQ" becomes 事業所SEQ and "@UserId" becomes UserId.
                columnName = columnName.StartsWith("@") ? columnName.Substring(1) : columnName;
                if (string.IsNullOrEmpty(columnName))
                {
                    // An empty label becomes a position name; e.g. col 1 becomes "Column2". Two
                    // columns with the same label make DataTable throw on Add.
                    columnName = $"Column{col + 1}";  // ヘッダーが空の場合はデフォルトの列名を生成
                }
                // Added without a type, so every column is a string column and all values below
                // are stored as strings.
                dt.Columns.Add(columnName);
            }
            // セルの値をデータテーブルに変換
            for (int row = 0; row < sheet.RowCount; row++)
            {
                DataRow dataRow = dt.NewRow();
                for (int col = 0; col < sheet.ColumnCount; col++)
                {
                    // チェックボックス（nullなら未チェック"0"，true(チェック中)なら"1"，falseなら"0"）
                    if (sheet.Cells[row, col].CellType is CheckBoxCellType)
                    {
                        // Null and false both become "0", and true becomes "1", matching the flag
                        // values that the saves test.
                        if (sheet.Cells[row, col].Value is null)
                        {
                            dataRow[col] = "0";  // 数値に変換
                        }
                        else
                        {
                            if ((bool)sheet.Cells[row, col].Value)
                            {
                                dataRow[col] = "1";  // 数値に変換
                            }
                            else
                            {
                                dataRow[col] = "0";  // 数値に変換
                            }
                        }
                    }
                    else
                    {
                        // Other values go in as they are and are stored as strings; e.g. an int 12
                        // becomes "12".
                        dataRow[col] = sheet.Cells[row, col].Value;
                    }
                }
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// 変更前のデータと現在のスプレッドのデータから差分行を取得する
        /// </summary>
        /// <param name="procType"></param>
        /// <param name="dtAfter"></param>
        /// <returns></returns>
        private DataTable GetDifferenceProc(string procType, DataTable dtAfter = null)
        {
            // Key columns per mode: user mode compares flag, customer and 事業所SEQ; 事業所 mode
            // compares flag, customer, UserId and user name.
            var searchCondArray = procType == "1" ? new string[] { "権限有無", "CustomerId", "事業所SEQ" } : new string[] { "権限有無", "CustomerId", "UserId", "ユーザー名" };
            var dtBefore = BeforeEditData;
            if (dtAfter == null)
            {
                // Callers that pass nothing, such as the close and mode-change checks, get the
                // current right sheet.
                dtAfter = GetAuthoritySpreadData(spAuthorityList);
            }
            // Returns the rows that differ between the baseline and the current sheet under those
            // key columns.
            var dtForCheck = Util.GetDifferenceRows(dtBefore, dtAfter, searchCondArray, "1");
            return dtForCheck;
        }
        /// <summary>
        /// Builds one name per line under a heading. E.g. changed 事業所 A and B give
        /// "権限変更事業所：\nA\nB". The diff rows need a 事業所名称 or ユーザー名 column, which the sheet labels
        /// supply.
        /// </summary>
        private static string GetDiffDetail(DataTable dt, string procType)
        {
            var result = "";
            if (procType == "1")
            {
                result = "権限変更事業所：";
                foreach (DataRow dataRow in dt.Rows)
                {
                    result += "\n" + NsConvert.toString(dataRow["事業所名称"]);
                }
            }
            else
            {
                result = "権限変更ユーザー：";
                foreach (DataRow dataRow in dt.Rows)
                {
                    result += "\n" + NsConvert.toString(dataRow["ユーザー名"]);
                }
            }
            return result;
        }

        /// <summary>
        /// 画面終了時の差分チェック
        /// </summary>
        /// <returns></returns>
        private bool CanEditValueDDDDestruction(string procType)
        {
            // Diffs against the live sheet.
            var dt = GetDifferenceProc(procType);
            if (dt is null || dt.Rows.Count == 0)
            {
                // 0件 or Nullは左の処理
                return true;
            }
            else
            {
                // Asks whether to discard the unsaved changes.
                var result = NsMessageBox.ShowCustomDialog((Form)TopLevelControl, "SYSCOMMON_W000005", null);
                // Button 0 means go on and drop the edits.
                if (result == 0) // はい:続行する
                {
                    return true;
                }
            }
            // Any other answer keeps the user here; callers cancel their action.
            return false;
        }

        #endregion 画面上にある差分チェック系の関数

        /// <summary>
        /// 画面「保存して閉じる」押下時のアレ
        /// </summary>
        private void SetControlsEnable(bool toEnable)
        {
            btnModeChange.Enabled = toEnable;
            chkNoConfirmToNext.Enabled = toEnable;
            btnBack.Enabled = toEnable;
            btnSave.Enabled = toEnable;
            btnNext.Enabled = toEnable;
            btnPrev.Enabled = toEnable;
            spSelectorList.Enabled = toEnable;
            spAuthorityList.Enabled = toEnable;
        }
        private void SetControlsText(string procType)
        {
            // Labels on the right sheet double as DataTable column names after
            // GetAuthoritySpreadData strips "@", so renaming them breaks GetDifferenceProc and
            // GetDiffDetail.
            if (procType == "1")
            {
                lblListPerMode.Text = "ユーザーモード";
                btnNext.Title = "次の人へ";
                btnPrev.Title = "前の人へ";
                // チェックボックス幅調整するので2がユーザー名列
                spSelectorList.ActiveSheet.Columns[(int)SpSelectorColumn.DISPLAYNAME].Label = "ユーザー名";
                // チェックボックス幅調整するので2が事業所SEQ非表示列
                spAuthorityList.ActiveSheet.Columns[(int)SpAuthorityListColumn.JgySEQ_UserId].Label = "@事業所SEQ";
                // チェックボックス幅調整するので3が事業所名列
                spAuthorityList.ActiveSheet.Columns[(int)SpAuthorityListColumn.DISPLAYNAME].Label = "事業所名称";
            }
            else
            {
                lblListPerMode.Text = "事業所モード";
                btnNext.Title = "次の事業所へ";
                btnPrev.Title = "前の事業所へ";
                // チェックボックス幅調整するので2が事業所名列
                spSelectorList.ActiveSheet.Columns[(int)SpSelectorColumn.DISPLAYNAME].Label = "事業所名称";
                // チェックボックス幅調整するので2がUserId非表示列
                spAuthorityList.ActiveSheet.Columns[(int)SpAuthorityListColumn.JgySEQ_UserId].Label = "@UserId";
                // チェックボックス幅調整するので3がユーザー名列
                spAuthorityList.ActiveSheet.Columns[(int)SpAuthorityListColumn.DISPLAYNAME].Label = "ユーザー名";
            }
        }

        /// <summary>
        /// 指定した列が最小幅より狭い場合に幅を調整するメソッド
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="colIndex"></param>
        private static void HeaderWidthSetter(RalraNo spread, int colIndex, float minimumWid = 400f)
        {
            // Never narrower than minimumWid. E.g. a preferred width of 250 gives 400, and 520
            // stays 520.
            var column = spread.ActiveSheet.Columns[colIndex];
            var wid = column.GetPreferredWidth();
            if (wid > minimumWid)
            {
                column.Width = wid;
            }
            else
            {
                column.Width = (int)minimumWid;
            }
        }

        /// <summary>
        /// 前後選択処理
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="selectingRow"></param>
        /// <param name="keyName"></param>
        /// <param name="isNext"></param>
        /// <returns></returns>
        private static T GetTargetKey<T>(List<DataRow> rows, int selectingRow, string keyName, bool isNext)
        {
            // Moves one row and wraps at both ends. E.g. with 3 rows, next from index 2 gives row
            // 0, and previous from index 0 gives row 2. Callers only call this after finding the
            // index, so the list is never empty.
            object result;
            if (isNext) // 次へ
            {
                // 最終行でない場合はインデックスを進める
                if (selectingRow < rows.Count - 1)
                {
                    result = rows[selectingRow + 1][keyName];
                }
                else // 最終行だった場合は先頭に戻す
                {
                    result = rows[0][keyName];
                }
            }
            else // 前に戻る
            {
                // 先頭行でない場合はインデックスを戻す
                if (selectingRow != 0)
                {
                    result = rows[selectingRow - 1][keyName];
                }
                else // 先頭行だった場合は最終行に戻す
                {
                    result = rows[rows.Count - 1][keyName];
                }
            }

            // Converts the boxed column value to the caller's key type, a string mail or an int
            // 事業所SEQ.
            return (T)Convert.ChangeType(result, typeof(T));
        }

        #region スプレッドの見た目系まとめ

        /// <summary>
        /// 指定した行を表示範囲の上から３分の１くらいに表示する
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="spread"></param>
        private static void SetRowVisibler(int rowIndex, RalraNo spread)
        {
            // -1 means no row was matched, and the scroll position is left as it is.
            if (rowIndex != -1)
            {
                // Counts visible rows in viewport (0,0). E.g. rows 10 to 30 give 20; rowIndex 50
                // then gives a top row of 50 - 20/3 = 44, while rowIndex 3 is clamped to 0.
                var viewportHeight = spread.GetViewportBottomRow(0, 0) - spread.GetViewportTopRow(0, 0);
                var topVisibleRow = Math.Max(0, rowIndex - viewportHeight / 3);
                spread.SetViewportTopRow(0, 0, topVisibleRow);
            }
        }
        /// <summary>
        /// 選択中の行をハイライトする
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="sheet"></param>
        private static void SetSelectingRowHighlight(int rowIndex, SheetView sheet)
        {
            // Back color stands in for selection, since SelectionStyle is None on this sheet.
            sheet.Rows[rowIndex].BackColor = ColorTranslator.FromHtml("#E3E3E3");
        }
        // セレクト部分ハイライト削除
        private static void ResetSelectorHighlight(SheetView sheet)
        {
            // Resets the back color over the whole sheet, removing the previous selection mark.
            sheet.Cells[0, 0, sheet.RowCount - 1, sheet.ColumnCount - 1].ResetBackColor();
        }

        #endregion

        #region 中身複雑観一部防止で関数化

        #region イベント中身関数化

        private void CloseForm()
        {
            // Nothing happens when no one has subscribed.
            UcClose?.Invoke(this, EventArgs.Empty);
        }

        private void ConfirmAndSaveSelectedData(CellClickEventArgs e)
        {
            // 差分チェック
            var canMove = false;
            // canMove is set inside the lambda handed to the loading helper and read as soon as
            // the helper returns.
            Util.ShowLoadingDisplayBoolForSave((Form)TopLevelControl, async (string t) => canMove = await SaveConfirmToSaveWithDisplayUpdate(t), nowProcType);
            if (!canMove)
            {
                // On cancel or a failed save, the current record stays on screen.
                return;
            }
            // 新規表示データ取得
            Util.ShowLoadingDisplay((Form)TopLevelControl, DataDisplayFromSelector, e);
        }

        private void ConfirmAndSaveNextPrev(string procType)
        {
            // 差分チェック
            var canMove = false;
            // Same flow as the selector path; procType is passed through to the save confirmation.
            Util.ShowLoadingDisplayBoolForSave((Form)TopLevelControl, async (string t) => canMove = await SaveConfirmToSaveWithDisplayUpdate(t), procType);
            if (!canMove)
            {
                // Cancelled or failed: do not move.
                return;
            }
            // 新規表示データ取得
            Util.ShowLoadingDisplay((Form)TopLevelControl, MoveToNextPrevData, procType);
        }


        /// <summary>
        /// セレクトスプレッド押下時の表示データ取得
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private async Task DataDisplayFromSelector(CellClickEventArgs e)
        {
            // Clears the old mark; the load below fills in a new selectingSelectorRowIndex.
            ResetSelectorHighlight(spSelectorList.ActiveSheet);
            var clickedSheet = spSelectorList.ActiveSheet;
            if (nowProcType == "1")
            {
                // ユーザーID取得
                var targetUserId = "";
                // The local targetUserId hides the field; the field itself is updated inside
                // SetSpreadForUserMode once the load succeeds.
                targetUserId = NsConvert.toString(clickedSheet.Cells[e.Row, clickedSheet.Columns[(int)SpSelectorColumn.hide_Mail_JgyCode].Index].Text);
                // An empty mail cell is treated as an error and propagates out of the loading
                // call.
                if (targetUserId != "")
                {
                    await SetSpreadForUserMode(targetUserId);
                }
                else
                {
                    throw new Exception();
                }
            }
            else
            {
                // 事業所SEQ取得
                var targetJgySEQ = -1;
                // Reads the hidden 事業所SEQ cell's text; only a -1 result counts as an error.
                targetJgySEQ = NsConvert.toInt(clickedSheet.Cells[e.Row, clickedSheet.Columns[(int)SpSelectorColumn.hide_UserId_JgySEQ].Index].Text);
                if (targetJgySEQ != -1)
                {
                    await SetSpreadForJgyMode(targetJgySEQ);
                }
                else
                {
                    throw new Exception();
                }
            }

            // Marks the row that the reload found for the new key.
            SetSelectingRowHighlight(selectingSelectorRowIndex, spSelectorList.ActiveSheet);
        }

        /// <summary>
        /// 次へ/前へ押下時の表示データ取得
        /// </summary>
        /// <param name="procType"></param>
        /// <returns></returns>
        private async Task MoveToNextPrevData(string procType)
        {
            ResetSelectorHighlight(spSelectorList.ActiveSheet);

            if (procType == "1")
            {
                // Starts from the field targetUserId, which holds the record currently shown.
                await NextPrevSelectUser(_NextPrevMoveDirection, targetUserId);
            }
            else
            {
                await NextPrevSelectJgy(_NextPrevMoveDirection, targetJgySEQ);
            }

            // Highlights the row found for the neighbour.
            SetSelectingRowHighlight(selectingSelectorRowIndex, spSelectorList.ActiveSheet);
        }

        /// <summary>
        /// 更新ボタン
        /// </summary>
        private async Task RefreshDisplay()
        {
            // Reloads the same record from the data source and drops any sheet edits; the caller
            // checks for diffs first.
            if (nowProcType == "1")
            {
                await viewProcessForUser(targetUserId);
            }
            else
            {
                await viewProcessForJgy(targetJgySEQ);
            }
        }

        /// <summary>
        /// ユーザーモード⇔事業所モード切り替えボタン
        /// </summary>
        private async Task SettingModeChange()
        {
            // The mode is switched before loading, so the loaders and labels use the new mode.
            if (nowProcType == "1")
            {
                nowProcType = "2";
                // Opens the 事業所 last held in targetJgySEQ, which the first user-mode load fills if
                // it was still 0.
                await viewProcessForJgy(targetJgySEQ);
            }
            else
            {
                nowProcType = "1";
                // User mode always reopens on the signed-in user, not on the last user shown.
                await viewProcessForUser(UserInfo.Mail);
            }
        }

        /// <summary>
        /// 保存ボタン
        /// </summary>
        private async Task SingleSave(string procType)
        {
            // The same read-back serves as the diff input and, after saving, as the new baseline.
            var allData = GetAuthoritySpreadData(spAuthorityList);
            var dt = GetDifferenceProc(procType, allData);
            if (dt == null)
            {
                throw new Exception();
            }
            // No changes: the success message still appears and nothing is written.
            if (dt.Rows.Count == 0)
            {
                NsMessageBox.ShowCustomDialog(
                       (Form)TopLevelControl,
                       "SYSCOMMON_I000001",
                       null);
            }
            else
            {
                await saveProcess(dt, procType);
                NsMessageBox.ShowCustomDialog(
                       (Form)TopLevelControl,
                       "SYSCOMMON_I000001",
                       null);
                // Replaces the baseline so that the saved state no longer counts as a diff.
                BeforeEditData = allData;
            }
        }

        #endregion

        #endregion

        #endregion

        #region イベントハンドラ

        private void BtnBack_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Asks for confirmation first; 0 means "yes, save".
                var result = NsMessageBox.ShowCustomDialog(
                           (Form)TopLevelControl,
                           "SYSCOMMON_Q000002",
                           null);
                if (result != 0) // はい:保存する
                {
                    return;
                }
                // The save runs behind the loading display with the current mode.
                Util.ShowLoadingDisplayBoolForSave((Form)TopLevelControl, SingleSave, nowProcType);
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                       (Form)TopLevelControl,
                       "SYSCOMMON_W000011",
                       null);
            }
        }

        private void BtnModeChange_Click(object sender, EventArgs e)
        {
            try
            {
                // 差分チェック
                if (!CanEditValueDDDDestruction(nowProcType))
                {
                    return;
                }
                // ロード表示位置指定
                Util.ShowLoadingDisplay((Form)TopLevelControl, SettingModeChange);
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                           (Form)TopLevelControl,
                           "SYSCOMMON_W000011",
                           null);
            }
        }

        private void BtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // Must be set before ConfirmAndSaveNextPrev, because MoveToNextPrevData reads the
                // field rather than taking a parameter.
                _NextPrevMoveDirection = true;
                ConfirmAndSaveNextPrev(nowProcType);
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
            }
        }

        private void BtnPrev_Click(object sender, EventArgs e)
        {
            try
            {
                // false means move to the previous row, with wraparound from the first row to the
                // last.
                _NextPrevMoveDirection = false;
                ConfirmAndSaveNextPrev(nowProcType);
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
            }
        }
        private void BtnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // 差分チェック
                if (!CanEditValueDDDDestruction(nowProcType))
                {
                    return;
                }
                // ロード表示位置指定
                Util.ShowLoadingDisplay((Form)TopLevelControl, RefreshDisplay);
            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                           (Form)TopLevelControl,
                           "SYSCOMMON_W000011",
                           null);
            }
        }

        #endregion

        private void SpAuthorityList_CellClick(object sender, CellClickEventArgs e)
        {
            var sheet = spAuthorityList.ActiveSheet;

            // A click on a header checkbox toggles the whole column.
            if (e.ColumnHeader)
            {
                var cell = sheet.ColumnHeader.Cells[e.Row, e.Column];
                if (cell.CellType is CheckBoxCellType)
                {
                    // A null header value counts as unchecked. E.g. null becomes true, and every
                    // row in that column is then set to true.
                    var oldValue = cell.Value is not null && (bool)cell.Value;
                    cell.Value = !oldValue;
                    for (int i = 0; i < sheet.RowCount; i++)
                    {
                        sheet.Cells[i, e.Column].Value = cell.Value;
                    }
                }
                // Cancels the spread's own handling for any header click.
                e.Cancel = true;
            }
            else
            {
                // 1列目はシングルクリックで値をトグル
                if (e.Column == (int)SpAuthorityListColumn.CHECKBOX)
                {
                    // A null cell counts as unchecked and becomes true.
                    var value = (bool?)sheet.Cells[e.Row, e.Column].Value;
                    sheet.Cells[e.Row, e.Column].Value = !value.GetValueOrDefault();
                    // Cancels the spread's own handling so that the toggle applied here stands
                    // alone.
                    e.Cancel = true;
                }
            }
        }
        private void SpSelectorList_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            try
            {
                // Double-clicking a header does not switch records.
                if (e.ColumnHeader)
                {
                    e.Cancel = true;
                    return;
                }
                // データ外押したらキャンセル
                if (e.Row < 0 || e.Column < 0)
                {
                    e.Cancel = true;
                    return;
                }
                // Checks for unsaved diffs, asks or saves as needed, then loads the clicked row.
                ConfirmAndSaveSelectedData(e);

            }
            catch (Exception)
            {
                NsMessageBox.ShowCustomDialog(
                   (Form)TopLevelControl,
                   "SYSCOMMON_W000011",
                   null);
            }
        }
        /// <summary>
        /// Hooked by the ShowDetail methods, not in InitializeComponent.
        /// </summary>
        private void SpSelectorList_CellClick(object sender, CellClickEventArgs e)
        {
            // シングルクリック時は何もさせない
            e.Cancel = true;
        }

        private void NsGrantJgy_Load(object sender, EventArgs e)
        {
            // Registers the form-closing check once the control is on its form.
            AppSettinig();
        }
    }
}
