namespace DataVisualization.Financial.models
{
    /// <summary>
    /// Model of a stock plot (candlestick, HLOC): a cartesian plot model.
    /// </summary>
    internal interface IStockPlotModel : DataVisualization.models.ICartesianPlotModel
    {
    }
}
