/*
 * Base for render components that have no child components and offer no services; subclasses
 * override either member to supply them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal abstract class RenderComponent : IRenderComponent
    {
        public virtual IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();
        public virtual object GetService(Type serviceType) => null;
    }
}
