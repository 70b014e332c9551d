/*
 * Calculates an order line's total and sales tax from unit price, weight or quantity, and a tax
 * rate read from configuration. Rounding is half away from zero throughout. Prices are rounded to
 * two places and weights to a configured precision before any multiplication.
 */
using System;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;

namespace Valtatia.PcsServicePlugins.OpenText.Services
{
    public class AccountingService : IAccountingService
    {
        private IDatabaseService _databaseService;
        private ITypeParserService _typeParserService;

        public AccountingService(IDatabaseService databaseService, ITypeParserService typeParserService)
        {
            _databaseService = databaseService;
            _typeParserService = typeParserService;
        }

        /// <summary>
        /// Null flags count as false: a null isWeightBased uses quantity, and a null isTaxable
        /// leaves tax at zero. Tax is rounded from the unrounded product rather than from
        /// lineTotal. For example, price 1.005 rounds to 1.01; with quantity 3 and rate 0.1,
        /// lineTotal is 3.03 and tax is round(0.303) = 0.30.
        /// </summary>
        public async Task<(decimal lineTotal, decimal totalLineTax)> CalculateOrderLineTotals(decimal itemUnitPrice, decimal orderItemWeight, decimal orderItemQuantity, bool? isWeightBased, bool? isTaxable, int lineTotalRoundingDecimalPlaces = 2)
        {
            decimal lineTotal;
            var defaultSaleTaxValue = await _databaseService.GetConfigValueAsync("DefaultSaleTax", "0.1");
            var defaultSaleTax = _typeParserService.ParseDecimal(defaultSaleTaxValue, -1, 0m);
            decimal totalLineTax = 0m;

            itemUnitPrice = RoundCommon(itemUnitPrice, 2);
            // The async overload rounds weight to the precision in the
            // "DefaultAccountingAccuracyDigits" setting rather than to two places.
            orderItemWeight = await RoundCommon(orderItemWeight);

            if (isWeightBased.GetValueOrDefault())
            {
                lineTotal = RoundCommon(itemUnitPrice * orderItemWeight, lineTotalRoundingDecimalPlaces);
                if (isTaxable.GetValueOrDefault())
                {
                    totalLineTax = RoundCommon(itemUnitPrice * orderItemWeight * defaultSaleTax, lineTotalRoundingDecimalPlaces);
                }
            }
            else
            {
                lineTotal = RoundCommon(itemUnitPrice * orderItemQuantity, lineTotalRoundingDecimalPlaces);
                if (isTaxable.GetValueOrDefault())
                {
                    totalLineTax = RoundCommon(itemUnitPrice * orderItemQuantity * defaultSaleTax, lineTotalRoundingDecimalPlaces);
                }
            }

            return (lineTotal, totalLineTax);
        }

        public async Task<decimal> RoundCommon(decimal value)
        {
            var precision = int.Parse(await _databaseService.GetConfigValueAsync("DefaultAccountingAccuracyDigits", "4"));
            var sign = Math.Sign(value);
            var factor = (decimal)Math.Pow(10d, precision);
            var rounded = Math.Floor(Math.Abs(value) * factor + 0.5m);
            return sign * rounded / factor;
        }

        /// <summary>
        /// Scales the magnitude, adds 0.5, floors, then restores the sign. For example, -2.345 at
        /// precision 2 becomes 234.5 + 0.5 = 235, giving -2.35. Zero stays zero because Math.Sign
        /// returns 0.
        /// </summary>
        public decimal RoundCommon(decimal value, int precision)
        {
            var sign = Math.Sign(value);
            var factor = (decimal)Math.Pow(10d, precision);
            var rounded = Math.Floor(Math.Abs(value) * factor + 0.5m);
            return sign * rounded / factor;
        }
    }
}
