using FluentResults;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Dto;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Interfaces
{
    /// <summary>
    /// SMS queries of the EDI responses and the [Config] values (DatabaseService).
    /// </summary>
    public interface IDatabaseService
    {
        DataTable GetOrderIdsForPurchaseOrderAcknowledgments(SqlConnection sqlConnection, int companyId);

        DataTable GetOrderIdsForInvoicing(SqlConnection sqlConnection, int companyId);

        DataTable GetPurchaseOrderAcknowledgement(SqlConnection sqlConnection, long orderId, SqlTransaction transaction = null);

        DataTable GetInvoiceAsync(SqlConnection sqlConnection, long orderId);

        Task<string> GetConfigValueAsync(string configKey, string defaultConfigValue = null);

        Task UpdateValue(SqlConnection sqlConnection, string configKey, string configValue);
    }

    /// <summary>
    /// Downloads, parses and imports the EDI orders of one buyer.
    /// </summary>
    public interface IEdiOrchestrator
    {
        Task<Result> RetrieveAndParseEdis(DownloadConfig downloadConfig);
    }

    /// <summary>
    /// The download and parse steps the buyers' orchestrators share.
    /// </summary>
    public interface ISharedOrchestratorService
    {
        Task<(Result, List<EdiInterchange>)> RetrieveAndParseEdis(DownloadConfig downloadConfig);
    }

    /// <summary>
    /// Turns a buyer's raw EDI messages into interchanges.
    /// </summary>
    public interface IEdiParser
    {
        (List<EdiInterchange> interchanges, List<IError> errors) ParseEdiMessages(List<EdiMessage> ediMessages);
    }

    /// <summary>
    /// Imports parsed EDI orders as SMS orders.
    /// </summary>
    public interface IOrderImporter
    {
        Task<Result> ImportOrdersAsync(List<EdiInterchange> ediInterchanges, bool isAutoApproved = false);
    }

    /// <summary>
    /// Builds and uploads one kind of EDI response (acknowledgement, invoice).
    /// </summary>
    public interface IResponseSender
    {
        Task<Result> SendResponse(TaskConfigBase config);
    }
}
