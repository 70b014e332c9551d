/*
 * Runs caller-supplied SQL through a connection held in inherited members. Each method opens with
 * DbOpen, stores the statement in sql, stamps the parameter dictionary with the current customer
 * and user IDs, runs it on dbCon, and calls DbClose in a finally block.
 */
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;


namespace Ns.Utility.Provider.Controller
{
  /// <summary>
  /// インターフェース
  /// 照会系SQLデータアクセスクラス
  /// </summary>
  public class DBAccessController : Provider.Controller.Base.DBAccessBaseController
  {

    /// <summary>
    /// 指定したSQLで照会を行う
    /// </summary>
    /// <param name="prmSql">取得SQL</param>
    /// <returns>Select結果</returns>
    public async Task<DataTable> GetData(string prmSql, Dictionary<string, object> param,DBCommon con = null,bool isConnectToSystem = false)
    {
      // SQL実行結果
      DataTable result = new DataTable();

      await DbOpen(con, isConnectToSystem);

      sql = prmSql;

      
      // These four entries are written into the caller's dictionary and replace any keys with the
      // same names. Every statement therefore receives these four values whether it uses them or
      // not, and the caller's dictionary still holds them after the call.
      param["@CustomerId"] = UserInfo.CustomerId;
      param["@削除者ID"] = UserInfo.UserId;
      param["@作成者ID"] = UserInfo.UserId;
      param["@更新者ID"] = UserInfo.UserId;

      try
      {
        result = await dbCon.GetDataAsync(sql, param);
      }
      finally
      {
        DbClose();
      }

      return result;
    }

    /// <summary>
    /// 指定したSQLを実行する
    /// </summary>
    /// <param name="prmSql">実行SQL</param>
    public async Task ExecuteAsync(string prmSql, Dictionary<string, object> param, DBCommon con = null)
    {
      // Unlike GetData, this method takes no isConnectToSystem flag, so DbOpen is always called
      // with its default for that argument.
      await DbOpen(con);

      sql = prmSql;

      param["@CustomerId"] = UserInfo.CustomerId;
      param["@削除者ID"] = UserInfo.UserId;
      param["@作成者ID"] = UserInfo.UserId;
      param["@更新者ID"] = UserInfo.UserId;

      try
      {
        //SQL実行
        await dbCon.ExecuteAsync(sql, param);
      }
      finally
      {
        // Runs even when the command throws.
        DbClose();
      }
    }


  }
}
