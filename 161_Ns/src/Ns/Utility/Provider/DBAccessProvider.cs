/*
 * Implements IDBAccessProvider as a facade over the controller classes. Each call builds fresh
 * controllers, fills a model with UserInfo.CustomerId plus the program and list IDs, and
 * delegates. CreateDispItemSetBasic and DispItemSettingSaveProcess open one DBCommon transaction
 * and pass it to every controller call, so their steps commit or roll back together. Any sequence
 * numbers they need are taken from Numbering.ExecuteAsync before that transaction begins.
 */
using Ns.Utility.Provider.Controller;
using Ns.Utility.Provider.Common;
using System.Threading.Tasks;
using Ns.Common.Interface.Model;
using System.Collections.Generic;
using System.Data;
using Ns.Common;
using Ns.Common.Interface;

namespace Ns.Utility.Provider
{
  /// <summary>
  /// Declares no fields, so nothing carries over between calls apart from UserInfo.
  /// </summary>
  public class DBAccessProvider : Ns.Common.Interface.IDBAccessProvider
  {
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// データから取得する
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="parameters"></param>
    /// <returns>SQL実行結果</returns>
    public async Task<DataTable> GetDataAsync(string sql, Dictionary<string, object> parameters, bool isConnectToSystem = false)
    {
      var result = new DataTable();

      var contoroller = new DBAccessController();
      // Passes null as the connection argument. The caller's parameters dictionary comes back
      // holding the customer and user ID entries that GetData adds.
      return await contoroller.GetData(sql, parameters, null, isConnectToSystem);
    }
    /// <summary>
    /// SQLを実行する
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="parameters"></param>
    /// <param name="numbering">登録するときに採番を行うか</param>
    /// <returns></returns>
    public async Task ExecuteSqlAsync(string sql, Dictionary<string, object> parameters, List<string> numbering = null)
    {
      var contoroller = new DBAccessController();


      // 採番番号を取得
      if (numbering != null)
      {
        // Each entry names a key already present in parameters. That key's current value is sent
        // as the numbering code, and the returned number replaces it. For example, with numbering
        // ["@ID"] and parameters["@ID"] = "X1", "@ID" ends up holding the result of
        // Numbering.ExecuteAsync(customer, "X1", 1). A name missing from parameters makes the
        // dictionary read throw KeyNotFoundException.
        foreach (var 採番コード in numbering)
        {
          parameters[NsConvert.toString(採番コード)] = await Numbering.ExecuteAsync(UserInfo.CustomerId, NsConvert.toString(parameters[NsConvert.toString(採番コード)]), 1);
        }
      }

      // Runs after all numbers are assigned, so the SQL sees the substituted values.
      await contoroller.ExecuteAsync(sql, parameters, null);

    }
    /// <summary>
    /// 画面カスタマイズ
    /// 表示項目設定削除処理
    /// </summary>
    /// <param name="programId">プログラムID</param>
    /// <param name="listId">リストID</param>
    /// <param name="dispItemSetSeq">表示項目設定SEQ</param>
    /// <returns></returns>
    public async Task DeleteDispItemSet(string programId, string listId, int dispItemSetSeq)
    {
      // The record pins one set by customer, program, list and 表示項目設定SEQ before UpdateDeleteFlg is
      // called with it.
      var contoroller = new DispItemSetController();

      var record = new DispItemSetModel();
      record.CustomerId = (UserInfo.CustomerId);
      record.プログラムID = (programId);
      record.リストID = (listId);
      record.表示項目設定SEQ = (dispItemSetSeq);

      await contoroller.UpdateDeleteFlg(record);
    }

    /// <summary>
    /// 使用中の表示項目設定を下位層に共通化
    /// </summary>
    /// <param name="programId">プログラムID</param>
    /// <param name="listId">リストID</param>
    /// <returns></returns>
    public async Task SetLowerAllAppyFlg(string programId, string listId)
    {
      // Only customer, program and list are set here. Unlike SetTargetAppyFlg, no 表示項目設定SEQ is
      // filled in before UpdateApplyFlg.
      var controller = new DispItemSetController();

      var record = new DispItemSetModel();
      record.CustomerId = (UserInfo.CustomerId);
      record.プログラムID = (programId);
      record.リストID = (listId);

      await controller.UpdateApplyFlg(record);

    }

    /// <summary>
    /// 共通設定を個人に所有させる
    /// </summary>
    /// <param name="programId">プログラムID</param>
    /// <param name="listId">リストID</param>
    /// <param name="lisdispItemSetSeqtId">表示項目設定SEQ</param>
    /// <returns></returns>
    public async Task SetTargetAppyFlg(string programId, string listId, int lisdispItemSetSeqtId)
    {
      var contoroller = new DispItemSetController();

      var record = new DispItemSetModel();

      var dbCon = new DBCommon();

      await dbCon.BeginTransaction();


      try
      {
        record.CustomerId = (UserInfo.CustomerId);
        record.プログラムID = (programId);
        record.リストID = (listId);
        record.表示項目設定SEQ = (lisdispItemSetSeqtId);

        // UpdateApplyFlg runs before UpdateSetApplyFlg, both with the SEQ-bearing record. Any
        // exception triggers TransRollback on dbCon and is rethrown.
        await contoroller.UpdateApplyFlg(record);

        // 使用中設定を変更する
        await contoroller.UpdateSetApplyFlg(record);

        dbCon.TransCommit();
      }
      catch (System.Exception)
      {
        dbCon.TransRollback();
        throw;
      }


    }

    /// <summary>
    /// デフォルトで作成されている前提となる表示項目設定を作成する
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <param name="models"></param>
    /// <returns></returns>
    public async Task CreateDispItemSetBasic(string programId, string listId, List<DispItemBasicModel> models)
    {

      var dbCon = new DBCommon();
      var con = new DispItemBasicController();
      var setCon = new DispItemSetController();
      List<DispItemBasicModel> baseModels = new List<DispItemBasicModel>();

      var dispitemSetModel = new DispItemSetModel();
      var result = new DispItemSetModel();

      bool isDispItemSetExists = false;
      bool isCompareResult = false;

      int dispItemSetSeq = 0;


      // Loads the currently stored basic rows as models, using a connection that
      // SearchDispItemBasic opens and closes itself.
      baseModels = con.GetModelList(await con.SearchDispItemBasic(programId, listId));

      dispitemSetModel.CustomerId = (UserInfo.CustomerId);
      dispitemSetModel.プログラムID = (programId);
      dispitemSetModel.リストID = (listId);
      dispitemSetModel.デフォルト有無 = "1";

      // The lookup uses デフォルト有無 "1", so it checks only for a default set for this customer,
      // program and list.
      isDispItemSetExists = setCon.GetDispItemSetExists(await setCon.GetDefaultDispItemSet(dispitemSetModel));

      isCompareResult = DispItemSetCommon.CompareModel(baseModels, models);

      // Three outcomes follow. If CompareModel reports a match and a default set exists, the
      // method returns with no numbering and no transaction. If they match but no default set
      // exists, the basic rows are left alone and only the set and its details are created. If
      // they differ, the basic rows are rebuilt and the set is created as well.
      if (isCompareResult && isDispItemSetExists)
      {
        return;
      }

      // The SEQ is taken before BeginTransaction, so a later rollback does not give this number
      // back.
      dispItemSetSeq = await Numbering.ExecuteAsync(UserInfo.CustomerId, "SY01", 1);
      await dbCon.BeginTransaction();

      try
      {
        // Basic rows are replaced only when they differ: all rows for the pair are deleted, then
        // each passed model is inserted. Both steps run on dbCon, so DeleteDispItemBasic leaves
        // commit and close to this method.
        if (!isCompareResult)
        {

          await con.DeleteDispItemBasic(programId, listId, dbCon);

          foreach (var model in models)
          {
            await con.Insert(model, dbCon);
          }
        }

        //表示項目設定マスタ作成
        await DispItemSetCommon.CreateDefaultDispItemSet(programId, listId, dispItemSetSeq, dbCon);

        //表示項目設定明細作成
        await DispItemSetCommon.CreateDefaultDispItemSetDtl(programId, listId, dispItemSetSeq, dbCon);


        // The rebuilt basic rows, the default set and its details are committed together. A
        // failure in any of them reaches the catch and rolls all of them back.
        dbCon.TransCommit();

      }
      catch (System.Exception)
      {
        dbCon.TransRollback();
        throw;
      }
    }

    /// <summary>
    /// デバッグ用設定登録処理
    /// </summary>
    /// <param name="prmModel"></param>
    /// <param name="prmDtlModel"></param>
    /// <param name="isNew"></param>
    /// <returns></returns>
    public async Task DispItemSettingSaveProcess(DispItemSetModel prmModel, List<DispItemSetDtlModel> prmDtlModel = null, bool isNew = true)
    {
      int dispItemSetSeq = 0;

      var dbCon = new DBCommon();

      DispItemSetModel dispItemSettingModel = new DispItemSetModel();
      List<DispItemSetDtlModel> dispItemSettingDtlModel = new List<DispItemSetDtlModel>();

      var controller = new DispItemSetController();
      var dtlController = new DispItemSetDtlController();

      try
      {

        // A new set gets a fresh SEQ. An existing set reuses the SEQ carried in prmModel and draws
        // no number.
        if (isNew)
        {
          dispItemSetSeq = await Numbering.ExecuteAsync(UserInfo.CustomerId, "CN01", 1);


          await dbCon.BeginTransaction();

          // This return happens after BeginTransaction, so the transaction is rolled back and the
          // connection closed here; the sequence taken above stays used.
          if (prmDtlModel == null)
          {
            dbCon.TransRollback();
            dbCon.Close();
            return;
          }

          // UpdateApplyFlg runs on dbCon before the new master row is inserted, so both changes
          // share the transaction.
          dispItemSettingModel = controller.CreateInsertModel(prmModel, dispItemSetSeq, isNew);

          //使用中フラグを変更
          await controller.UpdateApplyFlg(dispItemSettingModel, dbCon);

          //表示項目設定マスタ作成
          await controller.InsertDispItemSet(dispItemSettingModel, dbCon);

          dispItemSettingDtlModel = dtlController.CreateInsertModel(prmDtlModel, dispItemSetSeq, isNew);

          //明細を全件登録
          foreach (var dispItemSetDtl in dispItemSettingDtlModel)
          {
            await dtlController.InsertDispItemSetDtl(dispItemSetDtl, dbCon);
          }
        }
        else
        {
          await dbCon.BeginTransaction();

          // No number is drawn on this branch. The update targets the SEQ already in prmModel.
          dispItemSetSeq = prmModel.表示項目設定SEQ;

          dispItemSettingModel = controller.CreateInsertModel(prmModel, dispItemSetSeq, isNew);

          //表示項目設定マスタ更新
          await controller.UpdateDispItemSet(dispItemSettingModel, dbCon);

          // When the built model's 削除フラグ is "1", only the master row is updated and the detail
          // rows are left untouched.
          if (dispItemSettingModel.削除フラグ != "1")
          {
            dispItemSettingDtlModel = dtlController.CreateInsertModel(prmDtlModel, dispItemSetSeq, isNew);

            //明細を全件登録
            foreach (var dispItemSetDtl in dispItemSettingDtlModel)
            {
              await dtlController.Update(dispItemSetDtl, dbCon);
            }
          }

        }




        dbCon.TransCommit();
      }
      catch (System.Exception)
      {
        dbCon.TransRollback();
        throw;
      }

    }

    /// <summary>
    /// 表示項目基礎工を取得する
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <returns></returns>
    public async Task<DataTable> GetTargetDispItemBasic(string programId, string listId)
    {

      DispItemBasicController contoroller = new DispItemBasicController();

      DataTable dt = new DataTable();

      // No connection is passed, so SearchDispItemBasic opens and closes its own.
      return await contoroller.SearchDispItemBasic(programId, listId);

    }

    /// <summary>
    /// SQLを指定してデータを取得する
    /// </summary>
    /// <param name="sql">SQL</param>
    /// <param name="parameters">パラメータ</param>
    /// <returns>取得したデータ</returns>
    public async Task<DataTable> GetDataFromSqlAsync(string sql, Dictionary<string, object> parameters = null)
    {

      DataTable dt = new DataTable();

      var controller = new DispItemSetController();

      // parameters may be null here and is forwarded unchanged.
      return await controller.GetDispItemSetDataFromSql(sql,parameters);
    }

    /// <summary>
    /// 表示項目設定保存リストを取得
    /// SELETE SQL BY プログラムID リストID
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <returns></returns>
    public async Task<DataTable> GetSaveDispItemSetList(string programId, string listId)
    {

      DataTable dt = new DataTable();

      var controller = new DispItemSetController();

      var record = new DispItemSetModel();

      record.CustomerId = (UserInfo.CustomerId);
      record.プログラムID = programId;
      record.リストID = listId;

      return await controller.GetSaveDispItemSetList(record);
    }

    /// <summary>
    /// 表示項目設定保存リストを取得→モデルにして返す
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <returns></returns>
    public async Task<List<DispItemSetModel>> GetSaveDispItemSetModelList(string programId, string listId)
    {
      DataTable dt = new DataTable();

      var controller = new DispItemSetController();

      var record = new DispItemSetModel();

      List<DispItemSetModel> models = new List<DispItemSetModel>();

      record.CustomerId = (UserInfo.CustomerId);
      record.プログラムID = programId;
      record.リストID = listId;

      // Same query as GetSaveDispItemSetList, with the rows then converted into models by
      // GetModelList.
      return controller.GetModelList(await controller.GetSaveDispItemSetList(record));
    }

    /// <summary>
    /// 表示項目設定明細保存リストを取得→モデルにして返す
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <returns></returns>
    public async Task<List<DispItemSetDtlModel>> GetSaveDispItemSetDtlModelList(string programId, string listId)
    {
      var basicCon = new DispItemBasicController();
      var contoroller = new DispItemSetDtlController();
      var record = new DispItemSetDtlModel();
      var basic = new DispItemBasicModel();

      List<DispItemSetDtlModel> models = new List<DispItemSetDtlModel>();
      List<DispItemBasicModel> basicModels = new List<DispItemBasicModel>();

      Dictionary<string, DispItemBasicModel> dicBasicModelMap = new Dictionary<string, DispItemBasicModel>();

      record.CustomerId = (UserInfo.CustomerId);
      record.プログラムID = programId;
      record.リストID = listId;

      models = contoroller.GetModelList(await contoroller.GetSaveDispItemSetDtlList(record));

      foreach (var model in basicCon.GetModelList(await basicCon.SearchDispItemBasic(programId, listId)))
      {
        // Keyed by 表示項目ID. If two basic rows share an ID, the later one overwrites the earlier.
        dicBasicModelMap[model.表示項目ID] = model;
      }

      foreach (var model in models)
      {

        // A detail with no matching basic row keeps whatever dispItemBasicModel it already had,
        // and the detail list is returned whether or not a match was found.
        if (dicBasicModelMap.ContainsKey(model.表示項目ID))
        {
          model.dispItemBasicModel = dicBasicModelMap[model.表示項目ID];
        }
      }

      return models;
    }
  }
}
