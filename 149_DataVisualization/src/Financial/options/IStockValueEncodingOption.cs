/*
 * Holds five string settings for a stock value encoding: high, low, open, close and x.
 */
namespace DataVisualization.Financial.options
{
    internal interface IStockValueEncodingOption
    {
        string high { get; set; }
        string low { get; set; }
        string open { get; set; }
        string close { get; set; }
        string x { get; set; }
    }
}
