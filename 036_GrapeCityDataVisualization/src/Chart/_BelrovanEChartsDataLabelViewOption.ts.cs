/*
 * Deep-copies the options of the radial data label: the data label option, its shape option and
 * its connecting-line option. Each cloner starts from a new option object, copies the wrapped
 * option through _setOption, then copies its own fields. Nested objects go through their own
 * cloners, so a clone shares no stroke color, shape or list with its source. Each class exposes
 * one shared static instance for reuse.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EChartsConnectingLineOptionCloneMarker : ICloneMaker<IBelrovanRadialPlotSmartDataLabelConnectingLineOption>
    {
        public static readonly _EChartsConnectingLineOptionCloneMarker _defaultCloneMarker = new _EChartsConnectingLineOptionCloneMarker();
        public IBelrovanRadialPlotSmartDataLabelConnectingLineOption _cloneOf(IBelrovanRadialPlotSmartDataLabelConnectingLineOption other)
        {
            var cloned = new _EChartsSmartDataLabelConnectingLineOption();
            // Length, length2, width, opacity and dash settings are copied as values; only the
            // stroke color is cloned, and a null stroke stays null.
            cloned._setOption((other.option()));
            cloned.strokeOpacity = (other.strokeOpacity);
            cloned.stroke = other.stroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(other.stroke);
            cloned.strokeWidth = (other.strokeWidth);
            cloned.strokeDasharray = (other.strokeDasharray);
            cloned.length = (other.length);
            cloned.length2 = (other.length2);
            return cloned;
        }
    }
    public class _EChartsDataLabelOptionCloneMarker : ICloneMaker<IDataLabelOption>
    {
        public static readonly _EChartsDataLabelOptionCloneMarker _defaultCloneMarker = new _EChartsDataLabelOptionCloneMarker();
        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            _EChartsSmartDataLabelOption cloned = null!;
            cloned = new _EChartsSmartDataLabelOption();
            cloned._setOption((other.option()));
            // The cast requires other to implement the radial smart data label option interface;
            // any other IDataLabelOption makes it throw InvalidCastException.
            this._copy((IBelrovanRadialPlotSmartDataLabelOption)other, cloned);
            return cloned;
        }


        private void _copy(IBelrovanRadialPlotSmartDataLabelOption from, IBelrovanRadialPlotSmartDataLabelOption to)
        {
            // Base data label fields are copied first by the shared cloner, then the fields the
            // radial option adds.
            _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker._copy(from, to);
            to.hideOverlap = (from.hideOverlap);

            // A null shape or connecting-line style stays null in the copy instead of getting a
            // default object.
            to.shape = from.shape == null ? null : _EChartsLabelShapeOptionCloneMarker._defaultCloneMarker._cloneOf(from.shape);
            to.connectingLineStyle = from.connectingLineStyle == null ? null : _EChartsConnectingLineOptionCloneMarker._defaultCloneMarker._cloneOf(from.connectingLineStyle);
        }
    }
    public class _EChartsLabelShapeOptionCloneMarker : ICloneMaker<IBelrovanRadialPlotLabelShapeOption>
    {
        public static readonly _EChartsLabelShapeOptionCloneMarker _defaultCloneMarker = new _EChartsLabelShapeOptionCloneMarker();
        public IBelrovanRadialPlotLabelShapeOption _cloneOf(IBelrovanRadialPlotLabelShapeOption other)
        {
            _EChartsLabelShapeOption cloned = null!;
            System.Collections.Generic.List<double>? labelCenter = default!;
            System.Collections.Generic.List<double>? shapeScale = default!;
            cloned = new _EChartsLabelShapeOption();
            cloned._setOption((other.option()));
            cloned.content = (other.content);
            labelCenter = null;
            // A new list is made so later edits to either option's labelCenter or shapeScale do
            // not reach the other; a null list stays null and an empty list becomes a new empty
            // list.
            if (other.labelCenter != null) {
                labelCenter = new System.Collections.Generic.List<double>();
                foreach (var item in other.labelCenter) {
                    labelCenter.push(item);
                }
            }
            cloned.labelCenter = (labelCenter);
            shapeScale = null;
            if (other.shapeScale != null) {
                shapeScale = new System.Collections.Generic.List<double>();
                foreach (var item in other.shapeScale) {
                    shapeScale.push(item);
                }
            }
            cloned.shapeScale = (shapeScale);
            return cloned;
        }
    }
}
