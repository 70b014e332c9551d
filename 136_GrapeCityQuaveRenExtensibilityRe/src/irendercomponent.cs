/*
 * Links components into a tree: each has a settable parent and a collection of child components.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System;

    public interface IRenderComponent : IServiceProvider
    {
        IRenderComponent Parent { get; set; }
        IRenderComponentCollection RenderComponents { get; }
    }
}
