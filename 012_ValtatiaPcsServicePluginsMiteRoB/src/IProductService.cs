namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using FluentResults;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Threading.Tasks;

    /// <summary>
    /// Интерфейс сервиса, отвечающего за выполнение операций, связанных с товарами.
    /// </summary>
    public interface IProductService
    {
        /// <summary>
        /// Загружает список товаров из SMS.
        /// </summary>
        /// <param name="scSmsConnection">SQL Connection для SMS.</param>
        /// <returns>Объект <see cref="Result"/> со словарем.</returns>
        Task<Result<Dictionary<string, DbSmsProduct>>> LoadProductsDictionary(
            SqlConnection scSmsConnection);
    }
}
