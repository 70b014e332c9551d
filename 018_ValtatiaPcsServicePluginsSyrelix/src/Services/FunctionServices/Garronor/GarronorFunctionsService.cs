/*
 * Builds the order-download query string for this variant and supplies an order filter that keeps
 * every response. The query carries a date window counted in whole days from the local clock.
 */
using Autofac;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using System;

namespace Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices.Garronor
{
    public class GarronorFunctionsService : IFunctionsService
    {
        public Func<DownloadOrderConfig, string> GetOrderListDownloadUri => (orderConfig) =>
        {
            if (string.IsNullOrWhiteSpace(orderConfig.OrdersQueryString))
            {
                // With a start cutoff of 7 and an end cutoff of 1, start_date is seven days before
                // now and end_date is tomorrow, both written day-month-year.
                return $"start_date={DateTime.Now.AddDays(-(orderConfig.OrderDownloadStartDateCutoff)):dd-MM-yyyy}&end_date={DateTime.Now.AddDays(orderConfig.OrderDownloadEndDateCutoff):dd-MM-yyyy}";
            }

            // A configured query string goes first and the date pair is joined to it with an
            // ampersand.
            return $"{orderConfig.OrdersQueryString}&start_date={DateTime.Now.AddDays(-(orderConfig.OrderDownloadStartDateCutoff)):dd-MM-yyyy}&end_date={DateTime.Now.AddDays(orderConfig.OrderDownloadEndDateCutoff):dd-MM-yyyy}";
        };

        Func<TResponse, bool> IFunctionsService.GetWhereClause<TResponse>() => _ => true;
    }
}
