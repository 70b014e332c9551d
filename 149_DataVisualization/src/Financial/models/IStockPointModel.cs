/*
 * A Cartesian point model that also exposes its FinancailData item.
 */
using DataVisualization.models;

namespace DataVisualization.Financial.models
{
    internal interface IStockPointModel : ICartesianPointModel
    {
        FinancailData item { get; }
    }
}
