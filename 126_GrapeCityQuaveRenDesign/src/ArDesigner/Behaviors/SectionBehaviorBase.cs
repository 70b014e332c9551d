/*
 * Base for behaviors tied to one section surface. It passes the surface's behavior list to the
 * base behavior and exposes the surface, its design view, that view's container surface and the
 * designer host.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal abstract class SectionBehaviorBase : BehaviorBase
    {
        private readonly SectionSurface _surfaceItem;

        protected SectionBehaviorBase(SectionSurface surfaceItem)
            : base(surfaceItem.BehaviorsList)
        {
            _surfaceItem = surfaceItem;
        }

        public SurfaceItemBase SurfaceItem => _surfaceItem;

        public DesignSurfaceView HostControl => _surfaceItem.DesignSurfaceView;

        public IDesignSurface ContainerSurface => HostControl.ContainerSurface;

        public IDesignerHost DesignerHost => _surfaceItem.DesignerHost;
    }
}
