/*
 * Resolves a point identifier against a point view. "@POINT" yields the point view itself; longer
 * identifiers are read as a property of the point view through _AnyValueBinding. Anything else, or
 * a null point view, gives null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PointViewIdentifierProxyUtility
    {
        public static object getIdentifierValue(IPointView pointView, string identifier)
        {
            var regResult = identifier == "@POINT";
            if(regResult)
            {
                return pointView;
            }
            else
            {
                var regResult1 = identifier.Length >= 10;
                if(regResult1)
                {
                    var regResult2 = StringExtension.substring(identifier, 0, 9) == "@POINT.";
                    if(regResult2)
                    {
                        var regResult3 = pointView != null;
                        if(regResult3)
                        {
                            // The property name is the text from index 9 to the end, and a new
                            // binding is made on each call.
                            var property = StringExtension.substring(identifier, 9);
                            var valueBinding = new _AnyValueBinding(property);
                            return valueBinding._getValue(pointView);
                        }
                    }
                }
            }
            return null;
        }
    }
}
