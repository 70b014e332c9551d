/*
 * Lets an item expose a replaceable IItemLayout through Layout3.
 */
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IHasLayout
    {
        IItemLayout Layout3 { get; set; }
    }

}
