using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services
{
    /// <summary>
    /// Line totals and rounding with the SMS accounting settings (AccountingService).
    /// </summary>
    public interface IAccountingService
    {
        Task<(decimal lineTotal, decimal totalLineTax)> CalculateOrderLineTotals(decimal itemUnitPrice, decimal orderItemWeight, decimal orderItemQuantity, bool? isWeightBased, bool? isTaxable, int lineTotalRoundingDecimalPlaces = 2);

        Task<decimal> RoundCommon(decimal value);

        decimal RoundCommon(decimal value, int precision);
    }
}
