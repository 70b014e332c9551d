/*
 * Agent with a type string that filters queryable objects and is notified through _onAttached when
 * an overlay item view attaches.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IAttachmentAgent
    {
        string _type();
        bool _filter(IQueryInterface obj);
        void _onAttached(IOverlayItemView overlayItemView);
    }
}
