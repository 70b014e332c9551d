using System;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response.Interfaces;

namespace Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices
{
    /// <summary>
    /// What differs per client (CurrentClient): the order list query and which downloaded orders
    /// and customers are taken.
    /// </summary>
    public interface IFunctionsService
    {
        Func<DownloadOrderConfig, string> GetOrderListDownloadUri { get; }

        Func<TResponse, bool> GetWhereClause<TResponse>() where TResponse : IHasBusinessName;
    }
}
