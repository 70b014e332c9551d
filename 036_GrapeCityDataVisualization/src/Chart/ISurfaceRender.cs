/*
 * Pairs a disposable surface with the IRender it hands out, so the holder can release the surface
 * through Dispose.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISurfaceRender:IDisposable
    {
        IRender _render();
    }
}
