namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using System.Collections.Generic;
    using FluentResults;

    /// <summary>
    /// Интерфейс сервиса, отвечающего за обработку дубликатов
    /// строк возвратов так,чтобы стал возможен перерасход
    /// и обработка OVER_RECEIPT-строк (FR_018).
    /// </summary>
    public interface ISyncDuplicatesService
    {
        /// <summary>
        /// Обрабатывает дубликаты строк возвратов согласно описанному TIS.
        /// </summary>
        /// <param name="dicDuplicateRetailReceivingLines">
        /// Словарь дубликатов строк возвратов, полученных из BC, ключём является номер
        /// заказа в SMS.
        /// </param>
        /// <param name="dicLinesToPatch">
        /// Словарь для строк, обновляемых в Business Central.
        /// </param>
        /// <param name="dicLinesToCreate">
        /// Словарь для новых строк, созданных локально.
        /// </param>
        /// <param name="dicDbOrdersByPurchaseOrderNumber">
        /// Словарь данных заказов, полученных из БД, где ключём является номер заказа в SMS.
        /// </param>
        /// <param name="tdTaskData">Данные задачи/плагина.</param>
        /// <returns>
        /// Экземпляр <see cref="Result"/>.
        /// </returns>
        Result SyncDuplicates(ReceivingLinesDictionary<ReceivingLineList> dicDuplicateRetailReceivingLines,
            RequestDictionary<List<PatchRetailReceivingLine>> dicLinesToPatch,
            RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> dicLinesToCreate,
            Dictionary<string, DbSmsOrders> dicDbOrdersByPurchaseOrderNumber,
            TaskData tdTaskData);
    }
}
