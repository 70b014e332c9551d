namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using FluentResults;
    using System.Collections.Generic;

    /// <summary>
    /// Интерфейс сервиса, отвечающего за логику создания строк возвратов
    /// в случае перерасхода номенклатуры.
    /// </summary>
    public interface IOverReceiptService
    {
        /// <summary>
        /// Создает словарь строк, представляющих перерасход номенклатуры для заказов на поступление.
        /// </summary>
        /// <param name="dicLinesToPatch">
        /// Словарь строк, созданных в T081, с оригинальной строкой и строкой,
        /// содержащей устаревшую информацию/требующей обновления. Строки в этом словаре будут модифицированы так,
        /// чтобы устранить перерасход номенклатуры.
        /// </param>
        /// <param name="dicLinesToCreate">
        /// Словарь для новых строк, которые необходимо создать для устранения перерасхода номенклатуры.
        /// </param>
        /// <param name="tdTaskData">Данные задачи/плагина.</param>
        /// <returns>
        /// Объект <see cref="Result"/> со значением <see langword="int"/>.
        /// </returns>
        Result<int> CreateOverReceiptLines(RequestDictionary<List<(PatchRetailReceivingLine p, RetailReceivingLine o)>> dicLinesToPatch,
            RequestDictionary<List<CreateRetailReceivingLineOverReceipt>> dicLinesToCreate,
            TaskData tdTaskData);
    }
}
