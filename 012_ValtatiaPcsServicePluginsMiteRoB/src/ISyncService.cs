namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using System;
    using System.Collections.Generic;
    using FluentResults;
    using PlantControlSystem.Service.DataContracts;

    /// <summary>
    /// Интерфейс сервиса, отвечающего за логику синхронизации Over-Receipt.
    /// </summary>
    public interface ISyncService
    {
        /// <summary>
        /// Синхронизирует заказы из БД с таковыми из SMS.
        /// </summary>
        /// <param name="dicDbOrdersByPurchaseOrderNumber">Словарь заказов из БД,
        /// ключом является значение SMS-свойства OrderReference.</param>
        /// <param name="dicRetailReceivingLines">Словарь строк возвратов, ключом является
        /// значение SMS-свойства OrderReference.</param>
        /// <param name="dicDuplicateRetailReceivingLines">Словарь дубликат строк.</param>
        /// <param name="tdTaskData">Данные плагина.</param>
        /// <param name="plLoggerService">Экземпляр логгера.</param>
        /// <returns>
        /// Значение <see cref="Result"/> с <see cref="Result"/> с объектом-тюплом.
        /// </returns>
        ValueTuple<Result, Result<(RequestDictionary<List<PatchRetailReceivingLine>> Patches,
            RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> OverReceipts)>> SyncOrders(
            Dictionary<string, DbSmsOrders> dicDbOrdersByPurchaseOrderNumber,
            ReceivingLinesDictionary<ReceivingLineList> dicRetailReceivingLines,
            ReceivingLinesDictionary<ReceivingLineList> dicDuplicateRetailReceivingLines,
            TaskData tdTaskData,
            IPluginLoggerService plLoggerService);
    }
}
