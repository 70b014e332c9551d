#pragma warning disable CS0019
#pragma warning disable CS8632 // Allow nullable annotations outside of nullable-aware context.
#nullable disable
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders;

/// <summary>
/// Таблица SMSOrders.SpotlessProcessedOrders<br />
/// Структура сквозной обработки заказов через СМС
/// </summary>
internal class DbSmsSpotlessProcessedOrder : INotifyPropertyChanged
{

    #region Константы и описание полей
    /// <summary>Таймаут по-умолчанию для всех команд SQL (в секундах)</summary>
    public const int SQLTIMEOUT = 30000;

    /// <summary>Имя поля для хранения информации об изменении записи при массовом MERGE</summary>
    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

    /// <summary>Перечень экранированных имён полей для SQL-запросов SELECT</summary>
    public static readonly string[] EscapedSelectFields = ["[SpotlessID]", "[PayloadID]", "[OrderID]", "[BuyerOrderID]", "[SpotlessBranchID]", "[MincomAxis]"];

    /// <summary>Длины полей (для строковых типов)</summary>
    public static readonly int?[] FieldLengths = [null, 100, null, 50, 20, 20];

    /// <summary>Точность для вещественных и числовых полей (null = не применимо)</summary>
    public static readonly int?[] FieldPrecisions = [null, null, null, null, null, null];

    /// <summary>
    /// These are the same lengths as the matching entries of FieldLengths, so change both together.
    /// </summary>
    public static readonly int FieldLength_PayloadID = 100;
    public static readonly int FieldLength_BuyerOrderID = 50;
    public static readonly int FieldLength_SpotlessBranchID = 20;
    public static readonly int FieldLength_MincomAxis = 20;

    /// <summary>Индекс записи в таблице</summary>
    private int m_intSpotlessID;

    /// <summary>Значение поля PayloadID</summary>
    private string m_strPayloadID;

    /// <summary>Значение поля OrderID</summary>
    private int m_intOrderID;

    /// <summary>Значение поля BuyerOrderID</summary>
    private string m_strBuyerOrderID;

    /// <summary>Значение поля SpotlessBranchID</summary>
    private string m_strSpotlessBranchID;

    /// <summary>Значение поля MincomAxis</summary>
    private string m_strMincomAxis;
    #endregion

    #region События

    /// <summary>Событие на изменение значения свойства</summary>
    private PropertyChangedEventHandler PropertyChangedEvent;

    /// <summary>Событие на изменение значения свойства</summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            // This is a lock-free add. It builds the combined delegate from a snapshot and swaps
            // it in only if the field still holds that snapshot; if another thread changed it
            // meanwhile, the loop retries with the new value.
            PropertyChangedEventHandler propertyChangedEventHandler = PropertyChangedEvent;
            PropertyChangedEventHandler propertyChangedEventHandler2;
            do
            {
                propertyChangedEventHandler2 = propertyChangedEventHandler;
                var value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, propertyChangedEventHandler2);
            }
            while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
        }
        remove
        {
            // The same compare-and-swap loop handles removal, so concurrent subscribe and
            // unsubscribe calls do not lose each other's changes.
            PropertyChangedEventHandler propertyChangedEventHandler = PropertyChangedEvent;
            PropertyChangedEventHandler propertyChangedEventHandler2;
            do
            {
                propertyChangedEventHandler2 = propertyChangedEventHandler;
                var value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, propertyChangedEventHandler2);
            }
            while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
        }
    }
    #endregion

    #region Свойства
    /// <summary>Индекс записи в таблице</summary>
    public int SpotlessID
    {
        get { return m_intSpotlessID; }
        set
        {
            // Unlike the other setters, this one does not set the dirty flag. Assigning the
            // identity returned by an insert or MERGE therefore does not mark the record for
            // another save, though it still raises PropertyChanged.
            if (!Equals(m_intSpotlessID, value))
            {
                m_intSpotlessID = value;
                RaisePropertyChanged("SpotlessID");
            }
        }
    }

    /// <summary>Значение поля PayloadID</summary>
    public string PayloadID
    {
        get { return m_strPayloadID; }
        set
        {
            if (!Equals(m_strPayloadID, value))
            {
                m_strPayloadID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("PayloadID");
            }
        }
    }

    /// <summary>Значение поля OrderID</summary>
    public int OrderID
    {
        get { return m_intOrderID; }
        set
        {
            if (!Equals(m_intOrderID, value))
            {
                m_intOrderID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("OrderID");
            }
        }
    }

    /// <summary>Значение поля BuyerOrderID</summary>
    public string BuyerOrderID
    {
        get { return m_strBuyerOrderID; }
        set
        {
            if (!Equals(m_strBuyerOrderID, value))
            {
                m_strBuyerOrderID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("BuyerOrderID");
            }
        }
    }

    /// <summary>Значение поля SpotlessBranchID</summary>
    public string SpotlessBranchID
    {
        get { return m_strSpotlessBranchID; }
        set
        {
            if (!Equals(m_strSpotlessBranchID, value))
            {
                m_strSpotlessBranchID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("SpotlessBranchID");
            }
        }
    }

    /// <summary>Значение поля MincomAxis</summary>
    public string MincomAxis
    {
        get { return m_strMincomAxis; }
        set
        {
            if (!Equals(m_strMincomAxis, value))
            {
                m_strMincomAxis = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("MincomAxis");
            }
        }
    }
    #endregion

    #region Поля класса
    /// <summary>Запись новая?</summary>
    private bool m_blnIsNew;

    /// <summary>Данные изменены?</summary>
    private bool m_blnIsDirty;
    #endregion

    #region Создание и инициализация
    /// <summary>
    /// Создание новой записи в таблице SpotlessProcessedOrders
    /// </summary>
    public DbSmsSpotlessProcessedOrder()
        : base()
    {
        // Only this constructor marks a record as new; records built from a reader are treated as
        // existing rows.
        m_blnIsNew = true;
    }
    #endregion

    #region Инициализация
    /// <summary>
    /// Конструктор для загрузки объекта из SQL-выборки
    /// с использованием оптимизатора по полям данных
    /// </summary>
    /// <param name="drReader">SQL-выборка</param>
    protected DbSmsSpotlessProcessedOrder(SqlDataReader drReader)
        : base()
    {
        m_intSpotlessID = Conversions.ToInteger(drReader[0]);
        m_strPayloadID = Conversions.ToString(drReader[1]);
        m_intOrderID = Conversions.ToInteger(drReader[2]);
        m_strBuyerOrderID = Conversions.ToString(drReader[3]);
        m_strSpotlessBranchID = Conversions.ToString(drReader.IsDBNull(4) ? null : drReader[4]);
        m_strMincomAxis = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
    }

    /// <summary>
    /// Конструктор для загрузки объекта из SQL-выборки
    /// с использованием оптимизатора по полям данных
    /// </summary>
    /// <param name="drReader">SQL-выборка</param>
    public DbSmsSpotlessProcessedOrder(SqlDataReader drReader, Ordinals oOrdinals)
        : base()
    {
        if (oOrdinals.FieldSpotlessID > -1)
        {
            m_intSpotlessID = Conversions.ToInteger(drReader[oOrdinals.FieldSpotlessID]);
        }
        if (oOrdinals.FieldPayloadID > -1)
        {
            m_strPayloadID = Conversions.ToString(drReader[oOrdinals.FieldPayloadID]);
        }
        if (oOrdinals.FieldOrderID > -1)
        {
            m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
        }
        if (oOrdinals.FieldBuyerOrderID > -1)
        {
            m_strBuyerOrderID = Conversions.ToString(drReader[oOrdinals.FieldBuyerOrderID]);
        }
        if (oOrdinals.FieldSpotlessBranchID > -1)
        {
            m_strSpotlessBranchID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSpotlessBranchID) ? null : drReader[oOrdinals.FieldSpotlessBranchID]);
        }
        if (oOrdinals.FieldMincomAxis > -1)
        {
            m_strMincomAxis = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldMincomAxis) ? null : drReader[oOrdinals.FieldMincomAxis]);
        }
    }

    public sealed class Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
    {
        public int FieldSpotlessID = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "spotlessid");

        public int FieldPayloadID = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "payloadid");

        public int FieldOrderID = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "orderid");

        public int FieldBuyerOrderID = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "buyerorderid");

        public int FieldSpotlessBranchID = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "spotlessbranchid");

        public int FieldMincomAxis = new List<string>(from n in Enumerable.Range(0, drReader.FieldCount)
                                                                              select drReader.GetName(n).ToLower()).IndexOf((strFieldPrefix ?? string.Empty) + "mincomaxis");
    }
    #endregion

    #region Методы

    protected void RaisePropertyChanged(string strPropertyName)
    {
        // The delegate is copied to a local so that an unsubscribe on another thread, between the
        // null check and the call, cannot leave a null delegate to invoke.
        PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
        propertyChangedEvent?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
    }

    /// <summary>Сохранение параметров в запрос Insert</summary>
    /// <param name="scCommand">Запрос Insert</param>
    protected void SetParamsInsert(SqlCommand scCommand)
    {
        // Parameters are filled by position, in the order CreateInsert declares them. The two
        // nullable columns send DBNull for null.
        scCommand.Parameters[0].Value = m_strPayloadID;
        scCommand.Parameters[1].Value = m_intOrderID;
        scCommand.Parameters[2].Value = m_strBuyerOrderID;
        scCommand.Parameters[3].Value = (object)m_strSpotlessBranchID ?? DBNull.Value;
        scCommand.Parameters[4].Value = (object)m_strMincomAxis ?? DBNull.Value;
    }

    /// <summary>Сохранение параметров в запрос Update</summary>
    /// <param name="scCommand">Запрос Update</param>
    protected void SetParamsUpdate(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_intSpotlessID;
        scCommand.Parameters[1].Value = m_strPayloadID;
        scCommand.Parameters[2].Value = m_intOrderID;
        scCommand.Parameters[3].Value = m_strBuyerOrderID;
        scCommand.Parameters[4].Value = (object)m_strSpotlessBranchID ?? DBNull.Value;
        scCommand.Parameters[5].Value = (object)m_strMincomAxis ?? DBNull.Value;
    }

    /// <summary>Сохранение параметров в запрос Delete</summary>
    /// <param name="scCommand">Запрос Delete</param>
    protected void SetParamsDelete(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_intSpotlessID;
    }

    /// <summary>Сохранение параметров записи в строку массового обновления</summary>
    /// <param name="drRow">Строка массового обновления</param>
    protected void SetRowMerge(DataRow drRow)
    {
        // Column positions follow CreateBulkMergeTable, and index 6 is the modified flag that the
        // MERGE update branch tests. New records are inserted whatever this flag holds.
        drRow[0] = m_intSpotlessID;
        drRow[1] = m_strPayloadID;
        drRow[2] = m_intOrderID;
        drRow[3] = m_strBuyerOrderID;
        drRow[4] = (object)m_strSpotlessBranchID ?? DBNull.Value;
        drRow[5] = (object)m_strMincomAxis ?? DBNull.Value;
        drRow[6] = m_blnIsDirty;
    }

    /// <summary>Сохранение параметров записи в строку массового обновления при удалении</summary>
    /// <param name="drRow">Строка массового обновления</param>
    protected void SetRowDelete(DataRow drRow)
    {
        drRow[0] = m_intSpotlessID;
    }

    /// <summary>Подсчитать количество записей в таблице</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scSQL = CreateCount(null, null, scConnection, stTransaction);
        return Conversions.ToInteger(LoadFromScalar(scSQL));
    }

    /// <summary>Подсчитать количество записей в таблице асинхронно</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scSQL = CreateCount(null, null, scConnection, stTransaction);
        return Conversions.ToInteger(await LoadFromScalarAsync(scSQL));
    }

    /// <summary>Загрузить все записи таблицы</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static List<DbSmsSpotlessProcessedOrder> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using var scSQL = CreateSelect(null, null, null, scConnection, stTransaction);
        return LoadFromCommandList(scSQL);
    }

    /// <summary>Загрузить все записи таблицы асинхронно</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<List<DbSmsSpotlessProcessedOrder>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using var scSQL = CreateSelect(null, null, null, scConnection, stTransaction);
        return await LoadFromCommandListAsync(scSQL);
    }

    /// <summary>Загрузить запись таблицы по заданному индексу</summary>
    /// <param name="intSpotlessID">SpotlessID - Индекс записи в таблице</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static DbSmsSpotlessProcessedOrder LoadByID(int intSpotlessID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scSQL = CreateSelect(["[SpotlessID] = @SpotlessID"], [CreateParam("@SpotlessID", SqlDbType.Int, intSpotlessID)], null, scConnection, stTransaction);
        return LoadFromCommand(scSQL);
    }

    /// <summary>Загрузить запись таблицы по заданному индексу асинхронно</summary>
    /// <param name="intSpotlessID">SpotlessID - Индекс записи в таблице</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<DbSmsSpotlessProcessedOrder> LoadByIDAsync(int intSpotlessID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using var scSQL = CreateSelect(["[SpotlessID] = @SpotlessID"], [CreateParam("@SpotlessID", SqlDbType.Int, intSpotlessID)], null, scConnection, stTransaction);
        return await LoadFromCommandAsync(scSQL);
    }

    /// <summary>Сохранить изменения в БД</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // A new record always goes through INSERT, even if no property was set. An existing record
        // is written only when dirty; otherwise nothing is sent.
        if (m_blnIsNew)
        {
            using SqlCommand scSQL = CreateInsert(scConnection, stTransaction);
            SetParamsInsert(scSQL);
            using SqlDataReader drReader = scSQL.ExecuteReader();
            try
            {
                if (drReader.Read())
                {
                    SpotlessID = Conversions.ToInteger(drReader[0]);
                }
            }
            finally
            {
                // The reader must be closed before another command runs on this connection,
                // because without MARS a connection allows only one open reader.
                drReader.Close();
            }
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            using SqlCommand scSQL = CreateUpdate(scConnection, stTransaction);
            SetParamsUpdate(scSQL);
            scSQL.ExecuteNonQuery();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }

    /// <summary>Сохранить изменения в БД асинхронно</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (m_blnIsNew)
        {
            using SqlCommand scSQL = CreateInsert(scConnection, stTransaction);
            SetParamsInsert(scSQL);
            using SqlDataReader drReader = await scSQL.ExecuteReaderAsync();
            try
            {
                if (await drReader.ReadAsync())
                {
                    SpotlessID = Conversions.ToInteger(drReader[0]);
                }
            }
            finally
            {
                drReader.Close();
            }
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            using SqlCommand scSQL = CreateUpdate(scConnection, stTransaction);
            SetParamsUpdate(scSQL);
            await scSQL.ExecuteNonQueryAsync();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }

    /// <summary>Удалить запись из таблицы в БД</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // A record that was never saved has no row, so nothing is sent.
        if (!m_blnIsNew)
        {
            using SqlCommand scSQL = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scSQL);
            scSQL.ExecuteNonQuery();
        }
    }

    /// <summary>Удалить запись из таблицы в БД асинхронно</summary>
    /// <param name="scConnection">Соединение базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            using SqlCommand scSQL = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scSQL);
            await scSQL.ExecuteNonQueryAsync();
        }
    }

    /// <summary>Сохранить изменения в БД (только insert / update, делает массовое обновление)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static Changes Save(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        var linkedRecords = new LinkedList<DbSmsSpotlessProcessedOrder>();
        foreach (DbSmsSpotlessProcessedOrder objRecord in lstRecords)
        {
            if (objRecord.m_blnIsNew || objRecord.m_blnIsDirty)
            {
                linkedRecords.AddLast(objRecord);
            }
        }
        return BulkMerge(linkedRecords.ToArray(), true, true, false, scConnection, stTransaction);
    }

    /// <summary>Сохранить изменения в БД асинхронно (только insert / update, делает массовое обновление)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<Changes> SaveAsync(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        var linkedRecords = new LinkedList<DbSmsSpotlessProcessedOrder>();
        foreach (DbSmsSpotlessProcessedOrder objRecord in lstRecords)
        {
            if (objRecord.m_blnIsNew || objRecord.m_blnIsDirty)
            {
                linkedRecords.AddLast(objRecord);
            }
        }
        return await BulkMergeAsync(linkedRecords.ToArray(), true, true, false, scConnection, stTransaction);
    }

    /// <summary>Сохранить изменения в БД (делает массовое обновление и удаление в таблице)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static Changes Sync(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
    }

    /// <summary>Сохранить изменения в БД асинхронно (делает массовое обновление и удаление в таблице)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<Changes> SyncAsync(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
    }

    /// <summary>Удалить записи из БД (делает массовое удаление в таблице)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static int Delete(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
    }

    /// <summary>Удалить записи из БД асинхронно (делает массовое удаление в таблице)</summary>
    /// <param name="lstRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<int> DeleteAsync(List<DbSmsSpotlessProcessedOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
    }

    /// <summary>Массовое обновление таблицы (MERGE)</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="blnInsert">Вставлять данные, если их нет в таблице</param>
    /// <param name="blnUpdate">Обновлять данные в таблице, если данные уже существуют</param>
    /// <param name="blnDelete">Удалять записи из таблицы, если их нет в источнике</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static Changes BulkMerge(DbSmsSpotlessProcessedOrder[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes chgChanges = default;
        Exception excException = null;
        // #Source is a session temp table, so creation, upload, MERGE and drop must all run on
        // this one connection. No other bulk call may run on it until the drop, because they all
        // use the same name.
        CreateMergeSourceTempTable(scConnection, stTransaction);
        try
        {
            UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
            using (var scSQL = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
            {
                chgChanges = ProcessMerge(atRecords, scSQL, scConnection, stTransaction);
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var excCaught = ex;
            excException = excCaught;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // On success, or when no transaction is used, #Source is dropped here. After a failure
            // inside a transaction the drop is skipped: the table was created in that transaction
            // and goes away with its rollback, and another command on a failed transaction could
            // raise its own error in place of the caught one. Until that rollback, a further bulk
            // call on the same connection fails on CREATE TABLE [#Source].
            if (excException == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (excException != null)
        {
            throw excException;
        }
        // Flags are cleared only after the whole MERGE has succeeded. On an exception every record
        // keeps its new and dirty flags, so the same list can be saved again.
        foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
        {
            objRecord.m_blnIsNew = false;
            objRecord.m_blnIsDirty = false;
        }
        return chgChanges;
    }

    /// <summary>Массовое обновление таблицы асинхронно (MERGE)</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="blnInsert">Вставлять данные, если их нет в таблице</param>
    /// <param name="blnUpdate">Обновлять данные в таблице, если данные уже существуют</param>
    /// <param name="blnDelete">Удалять записи из таблицы, если их нет в источнике</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task<Changes> BulkMergeAsync(DbSmsSpotlessProcessedOrder[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes chgChanges = default;
        Exception excException = null;
        await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
            using (var scSQL = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
            {
                chgChanges = await ProcessMergeAsync(atRecords, scSQL, scConnection, stTransaction);
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            var excCaught = ex;
            excException = excCaught;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (excException == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (excException != null)
        {
            throw excException;
        }
        foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
        {
            objRecord.m_blnIsNew = false;
            objRecord.m_blnIsDirty = false;
        }
        return chgChanges;
    }

    /// <summary>Массовое удаление записей из таблицы</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static int BulkDelete(DbSmsSpotlessProcessedOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intRows = default;
        Exception excException = null;
        CreateDeleteSourceTempTable(scConnection, stTransaction);
        try
        {
            using (DataTable dtbSQL = CreateBulkDeleteTable())
            {
                foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
                {
                    DataRow drwRow = dtbSQL.NewRow();
                    objRecord.SetRowDelete(drwRow);
                    dtbSQL.Rows.Add(drwRow);
                }
                using var objBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                objBulk.DestinationTableName = "#Source";
                IEnumerator enumerator = dtbSQL.Columns.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var dclColumn = (DataColumn)enumerator.Current;
                    _ = objBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dclColumn.ColumnName, dclColumn.ColumnName));
                }
                objBulk.WriteToServer(dtbSQL);
            }
            using (var scSQL = CreateBulkDelete(scConnection, stTransaction))
            {
                intRows = scSQL.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception excCaught = ex;
            excException = excCaught;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (excException == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (excException != null)
        {
            throw excException;
        }
        return intRows;
    }

    /// <summary>Массовое удаление записей из таблицы асинхронно</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task<int> BulkDeleteAsync(DbSmsSpotlessProcessedOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intRows = default;
        Exception excException = null;
        await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            using (DataTable dtbSQL = CreateBulkDeleteTable())
            {
                foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
                {
                    DataRow drwRow = dtbSQL.NewRow();
                    objRecord.SetRowDelete(drwRow);
                    dtbSQL.Rows.Add(drwRow);
                }
                using var objBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                objBulk.DestinationTableName = "#Source";
                IEnumerator enumerator = dtbSQL.Columns.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var dclColumn = (DataColumn)enumerator.Current;
                    _ = objBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dclColumn.ColumnName, dclColumn.ColumnName));
                }
                await objBulk.WriteToServerAsync(dtbSQL);
            }
            using (var scSQL = CreateBulkDelete(scConnection, stTransaction))
            {
                intRows = await scSQL.ExecuteNonQueryAsync();
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception excCaught = ex;
            excException = excCaught;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (excException == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (excException != null)
        {
            throw excException;
        }
        return intRows;
    }

    /// <summary>Выполнение запроса массового обновления и обработка полученных результатов</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scMerge">Запрос массового обновления</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static Changes ProcessMerge(DbSmsSpotlessProcessedOrder[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInserted = default, intUpdated = default, intDeleted = default;
        using (var drReader = scMerge.ExecuteReader())
        {
            try
            {
                while (drReader.Read())
                {
                    if (!drReader.IsDBNull(2))
                    {
                        atRecords[Conversions.ToInteger(drReader[2])].SpotlessID = Conversions.ToInteger(drReader[0]);
                    }
                    // $action comes back in upper case as INSERT, UPDATE or DELETE, so it is
                    // lowered before the compare. Any other value is not counted.
                    switch (Conversions.ToString(drReader[1]).ToLower())
                    {
                        case "insert":
                            {
                                // checked makes a count past int.MaxValue throw OverflowException
                                // rather than wrap.
                                intInserted = checked(intInserted + 1);
                                break;
                            }
                        case "update":
                            {
                                intUpdated = checked(intUpdated + 1);
                                break;
                            }
                        case "delete":
                            {
                                intDeleted = checked(intDeleted + 1);
                                break;
                            }
                    }
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return new Changes(intInserted, intUpdated, intDeleted);
    }

    /// <summary>Выполнение запроса массового обновления и обработка полученных результатов асинхронно</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scMerge">Запрос массового обновления</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task<Changes> ProcessMergeAsync(DbSmsSpotlessProcessedOrder[] atRecords, SqlCommand scMerge,
        SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInserted = 0, intUpdated = 0, intDeleted = 0;
        using (var drReader = await scMerge.ExecuteReaderAsync())
        {
            try
            {
                while (await drReader.ReadAsync())
                {
                    if (!drReader.IsDBNull(2))
                    {
                        atRecords[Conversions.ToInteger(drReader[2])].SpotlessID = Conversions.ToInteger(drReader[0]);
                    }
                    switch (Conversions.ToString(drReader[1]).ToLower())
                    {
                        case "insert":
                            {
                                intInserted = checked(intInserted + 1);
                                break;
                            }
                        case "update":
                            {
                                intUpdated = checked(intUpdated + 1);
                                break;
                            }
                        case "delete":
                            {
                                intDeleted = checked(intDeleted + 1);
                                break;
                            }
                    }
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return new Changes(intInserted, intUpdated, intDeleted);
    }

    /// <summary>Закачка записей в TEMPDB на SQL-сервер для массового обновления</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static void UploadMergeRecordsToTemp(DbSmsSpotlessProcessedOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using (DataTable dtbSQL = CreateBulkMergeTable())
        {
            foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
            {
                DataRow drwRow = dtbSQL.NewRow();
                objRecord.SetRowMerge(drwRow);
                dtbSQL.Rows.Add(drwRow);
            }
            using var objBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
            objBulk.DestinationTableName = "#Source";
            // Columns are mapped by name, not by position. #Source has __RecordIndex__ between
            // MincomAxis and __MODIFIED__, so ordinal mapping would send the flag into the
            // identity column. Leaving __RecordIndex__ unmapped lets the server fill it.
            IEnumerator enumerator = dtbSQL.Columns.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var dclColumn = (DataColumn)enumerator.Current;
                _ = objBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dclColumn.ColumnName, dclColumn.ColumnName));
            }
            objBulk.WriteToServer(dtbSQL);
        }
    }

    /// <summary>Закачка записей в TEMPDB на SQL-сервер для массового обновления асинхронно</summary>
    /// <param name="atRecords">Массив записей для обработки</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task UploadMergeRecordsToTempAsync(DbSmsSpotlessProcessedOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using (DataTable dtbSQL = CreateBulkMergeTable())
        {
            foreach (DbSmsSpotlessProcessedOrder objRecord in atRecords)
            {
                DataRow drwRow = dtbSQL.NewRow();
                objRecord.SetRowMerge(drwRow);
                dtbSQL.Rows.Add(drwRow);
            }
            using var objBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
            objBulk.DestinationTableName = "#Source";
            IEnumerator enumerator = dtbSQL.Columns.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var dclColumn = (DataColumn)enumerator.Current;
                _ = objBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dclColumn.ColumnName, dclColumn.ColumnName));
            }
            await objBulk.WriteToServerAsync(dtbSQL);
        }
    }

    /// <summary>Создание исходной таблицы в TEMPDB-таблице на SQL-сервере</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "CREATE TABLE [#Source] ([SpotlessID] INT, [PayloadID] VARCHAR(MAX), [OrderID] INT, [BuyerOrderID] VARCHAR(MAX), [SpotlessBranchID] VARCHAR(MAX), [MincomAxis] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        // SQLTIMEOUT is in seconds: 30000 s is 500 minutes, about 8 h 20 min. It applies to
        // SqlCommand only; SqlBulkCopy keeps its own BulkCopyTimeout.
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = scSQL.ExecuteNonQuery();
    }

    /// <summary>Создание исходной таблицы в TEMPDB-таблице на SQL-сервере асинхронно</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "CREATE TABLE [#Source] ([SpotlessID] INT, [PayloadID] VARCHAR(MAX), [OrderID] INT, [BuyerOrderID] VARCHAR(MAX), [SpotlessBranchID] VARCHAR(MAX), [MincomAxis] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = await scSQL.ExecuteNonQueryAsync();
    }

    /// <summary>Создание исходной таблицы для массового удаления</summary>
    /// <param name="scConnection">Соединение с SQL-сервером</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "CREATE TABLE [#Source] ([SpotlessID] INT)";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = scSQL.ExecuteNonQuery();
    }

    /// <summary>Создание исходной таблицы для массового удаления асинхронно</summary>
    /// <param name="scConnection">Соединение с SQL-сервером</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "CREATE TABLE [#Source] ([SpotlessID] INT)";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = await scSQL.ExecuteNonQueryAsync();
    }

    /// <summary>Удаление исходной таблицы в TEMPDB на SQL-сервере</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DROP TABLE [#Source]";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = scSQL.ExecuteNonQuery();
    }

    /// <summary>Удаление исходной таблицы в TEMPDB на SQL-сервере асинхронно</summary>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DROP TABLE [#Source]";
        using var scSQL = new SqlCommand(strSQL, scConnection, stTransaction);
        scSQL.CommandTimeout = SQLTIMEOUT;
        _ = await scSQL.ExecuteNonQueryAsync();
    }
    #endregion

    #region Подготовка таблиц для массового обновления
    /// <summary>Создание таблицы для массового обновления</summary>
    protected static DataTable CreateBulkMergeTable()
    {
        // Column order must match the indices used in SetRowMerge, and names must match #Source
        // for the name-based bulk copy mapping.
        return new DataTable("SpotlessProcessedOrders")
        {
            Columns =
            {
                { "SpotlessID", typeof(int) },
                { "PayloadID", typeof(string) },
                { "OrderID", typeof(int) },
                { "BuyerOrderID", typeof(string) },
                { "SpotlessBranchID", typeof(string) },
                { "MincomAxis", typeof(string) },
                { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
            }
        };
    }
    #endregion

    #region Подготовка таблиц для массового удаления
    /// <summary>Создание таблицы для массового удаления</summary>
    protected static DataTable CreateBulkDeleteTable()
    {
        return new DataTable("SpotlessProcessedOrders")
        {
            Columns =
            {
                { "SpotlessID", typeof(int) }
            }
        };
    }
    #endregion

    #region Загрузка записи из выборки
    /// <summary>Загрузка записи при помощи скалярного запроса</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static object LoadFromScalar(SqlCommand scCommand)
    {
        return scCommand.ExecuteScalar();
    }

    /// <summary>Загрузка записи при помощи скалярного запроса асинхронно</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
    {
        return await scCommand.ExecuteScalarAsync();
    }

    /// <summary>Загрузка записи при помощи заданного SQL-запроса</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static DbSmsSpotlessProcessedOrder LoadFromCommand(SqlCommand scCommand)
    {
        DbSmsSpotlessProcessedOrder objRecord = null;
        using (SqlDataReader drReader = scCommand.ExecuteReader())
        {
            try
            {
                if (drReader.Read())
                {
                    // Only the first row is read, and the result is null when no row matches.
                    objRecord = new DbSmsSpotlessProcessedOrder(drReader);
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return objRecord;
    }

    /// <summary>Загрузка записи при помощи заданного SQL-запроса асинхронно</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static async Task<DbSmsSpotlessProcessedOrder> LoadFromCommandAsync(SqlCommand scCommand)
    {
        DbSmsSpotlessProcessedOrder objRecord = null;
        using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                if (await drReader.ReadAsync())
                {
                    objRecord = new DbSmsSpotlessProcessedOrder(drReader);
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return objRecord;
    }

    /// <summary>Загрузка списка записей заданного SQL-запроса</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static List<DbSmsSpotlessProcessedOrder> LoadFromCommandList(SqlCommand scCommand)
    {
        var objList = new List<DbSmsSpotlessProcessedOrder>();
        using (SqlDataReader drReader = scCommand.ExecuteReader())
        {
            try
            {
                while (drReader.Read())
                {
                    // One record is built per row, in server order since no sort is given; an
                    // empty table gives an empty list.
                    objList.Add(new DbSmsSpotlessProcessedOrder(drReader));
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return objList;
    }

    /// <summary>Загрузка списка записей заданного SQL-запроса асинхронно</summary>
    /// <param name="scCommand">SQL-Запрос с параметрами</param>
    protected static async Task<List<DbSmsSpotlessProcessedOrder>> LoadFromCommandListAsync(SqlCommand scCommand)
    {
        var objList = new List<DbSmsSpotlessProcessedOrder>();
        using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                while (await drReader.ReadAsync())
                {
                    objList.Add(new DbSmsSpotlessProcessedOrder(drReader));
                }
            }
            finally
            {
                drReader.Close();
            }
        }
        return objList;
    }
    #endregion

    #region SQL-запросы
    /// <summary>Создание и подготовка параметра для SQL-запроса</summary>
    /// <param name="strName">Название параметра</param>
    /// <param name="sdtType">Тип параметра</param>
    /// <param name="objValue">Значение параметра</param>
    protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
    {
        return new SqlParameter(strName, sdtType)
        {
            Value = objValue
        };
    }

    /// <summary>Создать SQL-запрос COUNT</summary>
    /// <param name="astrWhere">Перечень условий для запросов WHERE</param>
    /// <param name="aspParams">Перечень параметров</param>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "SELECT COUNT(*)\r\nFROM [SpotlessProcessedOrders]";
        if (astrWhere != null)
        {
            if (astrWhere.Length > 0)
            {
                // A null or empty astrWhere counts the whole table; otherwise conditions are
                // joined as in CreateSelect.
                strSQL = strSQL + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
        }
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        if (aspParams != null)
        {
            if (aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
        }
        return scCommand;
    }

    /// <summary>Создать SQL-запрос SELECT на выборку данных</summary>
    /// <param name="astrWhere">Перечень условий для запросов WHERE</param>
    /// <param name="aspParams">Перечень параметров</param>
    /// <param name="astrSort">Поля сортировки</param>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
    }

    /// <summary>Создать SQL-запрос SELECT на выборку данных с ограничением по кол-ву записей</summary>
    /// <param name="astrWhere">Перечень условий для запросов WHERE</param>
    /// <param name="aspParams">Перечень параметров</param>
    /// <param name="astrSort">Поля сортировки</param>
    /// <param name="intLimit">Количество записей</param>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection,
        SqlTransaction stTransaction)
    {
        // A negative limit means no TOP, while 0 gives TOP (0) and returns no rows. Example: 5
        // yields "SELECT TOP (5) ".
        var strLimit = intLimit < 0 ? "SELECT " : "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
        var strSQL = strLimit + "[SpotlessID], [PayloadID], [OrderID], [BuyerOrderID], [SpotlessBranchID], [MincomAxis]\r\nFROM [SpotlessProcessedOrders]";
        if (astrWhere != null)
        {
            if (astrWhere.Length > 0)
            {
                // Conditions are raw SQL fragments joined with AND, each in parentheses: ["a = 1",
                // "b = @b"] gives WHERE (a = 1) AND (b = @b). Values belong in aspParams, not in
                // the text.
                strSQL = strSQL + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
        }
        if (astrSort != null)
        {
            if (astrSort.Length > 0)
            {
                // Sort entries are inserted as written, so each must be an escaped column name
                // with optional ASC or DESC.
                strSQL = strSQL + "\r\nORDER BY " + string.Join(", ", astrSort);
            }
        }
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        if (aspParams != null)
        {
            if (aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
        }
        return scCommand;
    }

    /// <summary>Создать SQL-запрос INSERT на вставку данных</summary>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DECLARE @Output TABLE([SpotlessID] INT);\r\n";
        strSQL += "INSERT INTO [SpotlessProcessedOrders] ([PayloadID], [OrderID], [BuyerOrderID], [SpotlessBranchID], [MincomAxis])\r\n";
        // OUTPUT goes INTO a table variable and is read back by a separate SELECT. SQL Server
        // rejects a bare OUTPUT clause when the target table has enabled triggers, but accepts the
        // INTO form.
        strSQL += "OUTPUT INSERTED.[SpotlessID] INTO @Output\r\n";
        strSQL += "VALUES (@PayloadID, @OrderID, @BuyerOrderID, @SpotlessBranchID, @MincomAxis);\r\n";
        strSQL += "SELECT * FROM @Output";
        return new SqlCommand(strSQL, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters =
            {
                { "@PayloadID", SqlDbType.NVarChar },
                { "@OrderID", SqlDbType.Int },
                { "@BuyerOrderID", SqlDbType.NVarChar },
                { "@SpotlessBranchID", SqlDbType.NVarChar },
                { "@MincomAxis", SqlDbType.NVarChar }
            }
        };
    }

    /// <summary>Создать SQL-запрос UPDATE на обновление записи</summary>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "UPDATE [SpotlessProcessedOrders]\r\n";
        strSQL += "SET [PayloadID] = @PayloadID, [OrderID] = @OrderID, [BuyerOrderID] = @BuyerOrderID, [SpotlessBranchID] = @SpotlessBranchID, [MincomAxis] = @MincomAxis\r\n";
        strSQL += "WHERE ([SpotlessID] = @SpotlessID)";
        return new SqlCommand(strSQL, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters =
            {
                { "@SpotlessID", SqlDbType.Int },
                { "@PayloadID", SqlDbType.NVarChar },
                { "@OrderID", SqlDbType.Int },
                { "@BuyerOrderID", SqlDbType.NVarChar },
                { "@SpotlessBranchID", SqlDbType.NVarChar },
                { "@MincomAxis", SqlDbType.NVarChar }
            }
        };
    }

    /// <summary>Создать SQL-запрос DELETE на удаление записи</summary>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DELETE FROM [SpotlessProcessedOrders]\r\n";
        strSQL += "WHERE [SpotlessID] = @SpotlessID";
        return new SqlCommand(strSQL, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters =
            {
                { "@SpotlessID", SqlDbType.Int }
            }
        };
    }

    /// <summary>Создать SQL-запрос MERGE на выполнение операций загрузки, вставки, обновления и удаления записей</summary>
    /// <param name="blnInsert">true, если необходимо вставлять записи в таблицу</param>
    /// <param name="blnUpdate">true, если необходимо обновлять записи в таблице</param>
    /// <param name="blnDelete">true, если необходимо удалять записи из таблицы, чтобы источник был равен по размеру целевой таблице</param>
    /// <param name="astrPartitionFields">Поля разделения (для обновления в заданном разделе)</param>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DECLARE @Output TABLE([SpotlessID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n";
        strSQL += "MERGE INTO [SpotlessProcessedOrders] AS d\r\n";
        strSQL += "USING [#Source] AS s\r\n";
        strSQL += "ON (((d.[SpotlessID] IS NOT NULL AND s.[SpotlessID] IS NOT NULL AND d.[SpotlessID] = s.[SpotlessID]) OR (d.[SpotlessID] IS NULL AND s.[SpotlessID] IS NULL)))\r\n";
        if (astrPartitionFields != null && astrPartitionFields.Length > 0)
        {
            // Partition fields narrow the match to rows that also agree on every listed column,
            // with names escaped by EscapeSqlName.
            strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => $"d.{EscapeSqlName(strField)} = s.{EscapeSqlName(strField)}").ToArray()) + ")\r\n";
        }
        if (blnInsert)
        {
            strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
            strSQL += "    THEN INSERT ([PayloadID], [OrderID], [BuyerOrderID], [SpotlessBranchID], [MincomAxis])\r\n";
            strSQL += "    VALUES (s.[PayloadID], s.[OrderID], s.[BuyerOrderID], s.[SpotlessBranchID], s.[MincomAxis])\r\n";
        }
        if (blnDelete)
        {
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                // This restricts the delete to the given partition by comparing the target to
                // parameters named @ plus the field name. Those parameters are not created here,
                // so the caller must add one per field before executing.
                strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => $"d.{EscapeSqlName(strField)} = @{strField}").ToArray()) + ")\r\n";
            }
            else
            {
                strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
            }

            strSQL += "    THEN DELETE\r\n";
        }
        if (blnUpdate)
        {
            strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
            strSQL += "    THEN UPDATE SET d.[PayloadID] = s.[PayloadID], d.[OrderID] = s.[OrderID], d.[BuyerOrderID] = s.[BuyerOrderID], d.[SpotlessBranchID] = s.[SpotlessBranchID], d.[MincomAxis] = s.[MincomAxis]\r\n";
        }
        strSQL += "OUTPUT INSERTED.[SpotlessID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
        strSQL += "SELECT * FROM @Output";
        return new SqlCommand(strSQL, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
    }

    /// <summary>Создать SQL-запрос для массового удаления</summary>
    /// <param name="scConnection">Соединение SQL</param>
    /// <param name="stTransaction">Транзакция</param>
    protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var strSQL = "DELETE d\r\n";
        strSQL += "FROM [SpotlessProcessedOrders] d\r\n";
        strSQL += "INNER JOIN [#Source] s ON (((d.[SpotlessID] IS NOT NULL AND s.[SpotlessID] IS NOT NULL AND d.[SpotlessID] = s.[SpotlessID]) OR (d.[SpotlessID] IS NULL AND s.[SpotlessID] IS NULL)))";
        return new SqlCommand(strSQL, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
    }

    /// <summary>Подготовка названия поля к использованию в запросах SQL</summary>
    /// <param name="strName">Исходное название</param>
    protected static string EscapeSqlName(string strName)
    {
        // The name is bracketed and any closing bracket is doubled: "a]b" becomes "[a]]b]".
        return "[" + strName.Replace("]", "]]") + "]";
    }

    /// <summary>Загрузить запись таблицы по заданному PayloadID</summary>
    /// <param name="strPayloadID">Заголовок заявки на печать</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static DbSmsSpotlessProcessedOrder LoadByPayloadID(string strPayloadID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scSQL = CreateSelect(["[PayloadID] = @PayloadID"], [CreateParam("@PayloadID", SqlDbType.NVarChar, strPayloadID)], null, scConnection, stTransaction);
        // PayloadID is compared with =, and only the first matching row is returned; with no match
        // the result is null.
        return LoadFromCommand(scSQL);
    }

    /// <summary>Загрузить запись таблицы по заданному PayloadID асинхронно</summary>
    /// <param name="strPayloadID">Заголовок заявки на печать</param>
    /// <param name="scConnection">Соединение с базой данных</param>
    /// <param name="stTransaction">Транзакция</param>
    public static async Task<DbSmsSpotlessProcessedOrder> LoadByPayloadIDAsync(string strPayloadID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scSQL = CreateSelect(["[PayloadID] = @PayloadID"], [CreateParam("@PayloadID", SqlDbType.NVarChar, strPayloadID)], null, scConnection, stTransaction);
        return await LoadFromCommandAsync(scSQL);
    }
    #endregion

    #region Класс для возврата изменений
    public struct Changes(int intInserted, int intUpdated, int intDeleted)
    {
        /// <summary>
        /// Total is summed with overflow checking, so counts whose sum exceeds int.MaxValue throw.
        /// </summary>
        public int Total = checked(intInserted + intUpdated + intDeleted);

        public int Inserted = intInserted;

        public int Updated = intUpdated;

        public int Deleted = intDeleted;
    }
    #endregion
}
