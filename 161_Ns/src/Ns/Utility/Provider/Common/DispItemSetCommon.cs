/*
 * Helpers for display item settings. One compares two lists of basic models; the others write a
 * new default setting record and its detail rows for the current user's customer. Both create
 * methods send every statement through the DBCommon passed in, so the caller's connection and
 * transaction govern the outcome.
 */
using Ns.Common;
using Ns.Common.Interface.Model;
using Ns.Utility.Provider.Controller;
using System.Data;

namespace Ns.Utility.Provider.Common
{
    internal static class DispItemSetCommon
    {
        /// <summary>
        /// The lists are equal only when the counts match and each pair at the same index passes
        /// Compare, so order matters. A null baseModel returns false.
        /// </summary>
        public static bool CompareModel(this List<DispItemBasicModel> baseModel, List<DispItemBasicModel> compareModel)
        {
            if (baseModel == null)
            {
                return false;
            }

            if (baseModel.Count != compareModel.Count)
            {
                return false;
            }

            for (int index = 0; index <= baseModel.Count - 1; index++)
            {
                if (!baseModel[index].Compare(compareModel[index]))
                {
                    return false;
                }
            }

            return true;
        }

        public static async Task CreateDefaultDispItemSet(string programId, string listId, int dispItemSetSeq, DBCommon dbCon)
        {
            DispItemSetController dispItemSetCon = new();

            DispItemSetModel dispItemSetModel = new();

            DataTable defaultItemSet = new();

            dispItemSetModel.CustomerId = UserInfo.CustomerId;
            dispItemSetModel.プログラムID = programId;
            dispItemSetModel.リストID = listId;

            //既存のデフォルト表示項目設定があれば削除フラグを更新する
            defaultItemSet = await dispItemSetCon.GetDefaultDispItemSet(dispItemSetModel, dbCon);
            // Only the first existing default row is flagged through UpdateDeleteFlg. The model's
            // SEQ is then replaced by dispItemSetSeq before the insert.
            if (defaultItemSet is not null && defaultItemSet.Rows.Count >= 1)
            {
                dispItemSetModel.表示項目設定SEQ = NsConvert.toInt(defaultItemSet.Rows[0]["表示項目設定SEQ"]);
                await dispItemSetCon.UpdateDeleteFlg(dispItemSetModel, dbCon);
            }

            dispItemSetModel.表示項目設定SEQ = dispItemSetSeq;
            // The new record is marked as applied, default and not deleted, with the current user
            // as both creator and updater.
            dispItemSetModel.表示項目設定名称 = "初期設定";
            dispItemSetModel.適用フラグ = "1";
            dispItemSetModel.デフォルト有無 = "1";
            dispItemSetModel.削除フラグ = "0";
            dispItemSetModel.削除者ID = "";
            dispItemSetModel.作成者ID = UserInfo.UserId;
            dispItemSetModel.更新者ID = UserInfo.UserId;

            //表示項目設定マスタをinsert
            await dispItemSetCon.InsertDispItemSet(dispItemSetModel, dbCon);
        }

        public static async Task CreateDefaultDispItemSetDtl(string programId, string listId, int dispItemSetSeq, DBCommon dbCon)
        {
            DispItemSetDtlController dispItemSetDtlCon = new();

            DispItemSetDtlModel dispItemSetDtlModel = new();

            dispItemSetDtlModel.CustomerId = UserInfo.CustomerId;
            dispItemSetDtlModel.プログラムID = programId;
            dispItemSetDtlModel.リストID = listId;
            // Only the key fields and user IDs are set here. Every other field keeps the value a
            // new DispItemSetDtlModel has when it is passed to InsertDispItemSetDtlFromBasic.
            dispItemSetDtlModel.表示項目設定SEQ = dispItemSetSeq;
            dispItemSetDtlModel.作成者ID = UserInfo.UserId;
            dispItemSetDtlModel.更新者ID = UserInfo.UserId;

            //表示項目設定詳細マスタをinsert
            await dispItemSetDtlCon.InsertDispItemSetDtlFromBasic(dispItemSetDtlModel, dbCon);
        }
    }
}
