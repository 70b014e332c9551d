/*
 * Queryable policy for laying out axis labels. It checks word wrapping against a size and a render
 * and gives the separators used for wrapping. It also gives a layout count and chooses an angle
 * and an overflow from an optional angle.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelLayoutPolicy : IQueryInterface
    {
        bool _canWordWrap(string word, double size, IRender render);
        double _autoChangeAngle(double? angle);

        double _layoutCount();

        TextOverflow? _autoOverflow(double? angle);

        List<string> _wordWrapSeparators();
    }
}
