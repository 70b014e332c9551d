/*
 * Declares the Changing and Changed item events, whose handlers receive the sender and a
 * ChartRendererBase.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal delegate void ItemEventHandler(object sender, ChartRendererBase e);

    internal interface IItemEvents
    {
        event ItemEventHandler Changing;
        event ItemEventHandler Changed;
    }
}
