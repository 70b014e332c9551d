/*
 * Base overlay contract: a type string, optional display mode, conditional rules, and animations
 * for load, update and hover.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IOverlayOption
        :IOption
    {
        string type { get; set; }
        OverlayDisplay? display { get; set; }
        List<IRuleOption> rules { get; set; }
        IAnimationOption loadAnimation { get; set; }
        IAnimationOption updateAnimation { get; set; }
        IHoverAnimationOption hoverAnimation { get; set; }
    }
}
