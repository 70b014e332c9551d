/*
 * Contract for drawing adorners at a list of points through an IRender.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAdornerRender
    {
        void render(IRender render, List<IPoint> points);
    }
}
