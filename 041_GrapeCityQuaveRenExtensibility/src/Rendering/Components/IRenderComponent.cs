using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of any renderable component.
    /// </summary>
    public interface IRenderComponent : IServiceProvider
    {
        /// <summary>
        /// Gets or sets object containing this object.
        /// </summary>
        IRenderComponent Parent { get; set; }
        /// <summary>
        /// Gets render components.
        /// </summary>
        IRenderComponentCollection RenderComponents { get; }
    }
}
