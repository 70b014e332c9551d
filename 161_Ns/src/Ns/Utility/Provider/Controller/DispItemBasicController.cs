/*
 * Reads and deletes 表示項目基礎 rows for one program ID and list ID pair. Both methods take an optional
 * DBCommon. If the caller passes one, the caller owns opening, committing and closing it. If it is
 * null, the method creates its own connection (and, for the delete, its own transaction) and
 * releases it before returning.
 */
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Ns.Common;

namespace Ns.Utility.Provider.Controller
{
  public class DispItemBasicController : Base.DispItemBasicBaseController
  {
    /// <summary>
    /// プログラムID、リストIDを条件に登録されているモデルを返す
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    public async Task<DataTable> SearchDispItemBasic(string programId, string listId, DBCommon con = null)
    {

      string sql = "";
      Dictionary<string, object> parameters = new Dictionary<string, object>();

      bool flgNull = false;

      sql = "SELECT * FROM 表示項目基礎 "
        + "WHERE プログラムID = @プログラムID "
        + "AND リストID = @リストID "
        + "AND 削除フラグ = '0' "
        + "ORDER BY プログラムID,リストID,表示項目ID";

      parameters = new Dictionary<string, object>();
      parameters["@プログラムID"] = NsConvert.ToDBString(programId);
      parameters["@リストID"] = NsConvert.ToDBString(listId);

      // flgNull records that the connection was created here, so only such a connection is closed.
      // A connection passed in by the caller stays open for the caller's further work.
      if (con == null)
      {
        flgNull = true;
        con = new DBCommon();

        await con.Open(true);
      }

      try
      {
        return await con.GetDataAsync(sql, parameters);
      }
      finally
      {
        if (flgNull)
        {
          con.Close(true);
        }
      }
    }

    /// <summary>
    /// 表示項目基礎を削除する
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="listId"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    public async Task DeleteDispItemBasic(string programId, string listId, DBCommon con = null)
    {

      string sql = "";
      Dictionary<string, object> parameters = new Dictionary<string, object>();

      bool flgNull = false;

      // Unlike the search, this matches rows whatever their 削除フラグ is and physically removes them.
      sql = "DELETE FROM 表示項目基礎 "
      + "WHERE プログラムID = @プログラムID "
      + "AND リストID = @リストID";

      parameters = new Dictionary<string, object>();
      parameters["@プログラムID"] = NsConvert.ToDBString(programId);
      parameters["@リストID"] = NsConvert.ToDBString(listId);

      if (con == null)
      {
        flgNull = true;
        con = new DBCommon();

        await con.BeginTransaction(true);
      }

      try
      {
        await con.ExecuteAsync(sql.ToString(), parameters);

        // Commit and rollback apply only to a transaction this method started. With a caller's
        // connection, the exception is simply rethrown and the caller decides whether to commit.
        if (flgNull)
        {
          con.TransCommit();
        }
      }
      catch (Exception)
      {
        if (flgNull)
        {
          con.TransRollback();
        }
        throw;
      }
      finally
      {
        if (flgNull)
        {
          con.Close(true);
        }
      }
    }
  }
}
