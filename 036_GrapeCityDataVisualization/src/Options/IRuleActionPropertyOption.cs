/*
 * Name/value pair whose value is an untyped object.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRuleActionPropertyOption:IOption
    {
        string name { get; set; }
        object value { get; set; }
    }
}
