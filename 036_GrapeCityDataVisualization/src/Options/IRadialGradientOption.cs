namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    /// <summary>
    /// Radial gradient whose extent keyword sets how the radius is measured from the center.
    /// </summary>
    public interface IRadialGradientOption
        : IColorOption, IOption
    {
        //closest-corner:the closest corner of the ellipse to its center  
        //closest-side:the closest distance from a side of the ellipse to its center  
        //farthest-corner:the farthest corner of the ellipse to its center  
        //farthest-side:the farthest distance from a side of the ellipse to its center  
        //代表着从中心点径向渐变的半径如何确定
        GradientExtentKeyword extentKeyword { get; set; }

        /// <summary>
        /// Center position and color stops are both lists.
        /// </summary>
        List<IGradientPositionOption> position { get; set; }

        List<IColorStopOption> colorStops { get; set; }
    }
}
