/*
 * Base for behaviors bound to one section surface: it joins that surface's behaviors list and
 * gives subclasses the surface, its design view, the view's container surface and the designer
 * host.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal abstract class SectionBehaviorBase : BehaviorBase
    {
        private readonly SectionSurface _surfaceItem;

        protected SectionBehaviorBase(SectionSurface surfaceItem) : base(surfaceItem.BehaviorsList)
        {
            _surfaceItem = surfaceItem;
        }

        public SurfaceItemBase SurfaceItem => _surfaceItem;

        public DesignSurfaceView HostControl => _surfaceItem.DesignSurfaceView;

        public IDesignSurface ContainerSurface => HostControl.ContainerSurface;

        public System.ComponentModel.Design.IDesignerHost DesignerHost => _surfaceItem.DesignerHost;
    }
}
