using System.Data;
using Ns.Common.Interface.Model;

namespace Ns.Common.Interface;

/// <summary>
/// Database access that screens are handed: SQL with parameters, and the display-item settings
/// (表示項目基礎 / 表示項目設定 / 表示項目設定詳細) of a screen's lists. Ns.Utility.Provider.DBAccessProvider
/// implements it.
/// </summary>
public interface IDBAccessProvider
{
    void Initialize();
    Task<DataTable> GetDataAsync(string sql, Dictionary<string, object> parameters, bool isConnectToSystem = false);
    Task ExecuteSqlAsync(string sql, Dictionary<string, object> parameters, List<string> numbering = null);
    Task DeleteDispItemSet(string programId, string listId, int dispItemSetSeq);
    Task SetLowerAllAppyFlg(string programId, string listId);
    Task SetTargetAppyFlg(string programId, string listId, int lisdispItemSetSeqtId);
    Task CreateDispItemSetBasic(string programId, string listId, List<DispItemBasicModel> models);
    Task DispItemSettingSaveProcess(DispItemSetModel prmModel, List<DispItemSetDtlModel> prmDtlModel = null, bool isNew = true);
    Task<DataTable> GetTargetDispItemBasic(string programId, string listId);
    Task<DataTable> GetDataFromSqlAsync(string sql, Dictionary<string, object> parameters = null);
    Task<DataTable> GetSaveDispItemSetList(string programId, string listId);
    Task<List<DispItemSetModel>> GetSaveDispItemSetModelList(string programId, string listId);
    Task<List<DispItemSetDtlModel>> GetSaveDispItemSetDtlModelList(string programId, string listId);
}
