/*
 * Describes a tree of drawable elements: each element knows its parent, carries its own transform
 * and clipping, and draws itself onto an IRenderEngineApi.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderEngineElement
    {
        IRenderEngineElementParent parent { get; }

        IMatrix transform { get; set; }

        IRegion clipping { get; set; }

        void draw(IRenderEngineApi renderEngine);
    }

    public interface IRenderEngineElementParent : IRenderEngineElement  // 作为children's parent
    {
        List<IRenderEngineElement> children { get; }
    }    
}
