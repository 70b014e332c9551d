/*
 * Clones a shape option into a new _BELROVANShapeOption. The raw option and content are carried
 * over as they are, while labelCenter and shapeScale are copied item by item into new lists, so
 * changing a list on the clone leaves the source untouched.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANShapeOptionCloneMarker : ICloneMaker<IGCESShapeOption>
    {
        public static readonly _BELROVANShapeOptionCloneMarker _belrovanShapeOptionCloneMarker = new _BELROVANShapeOptionCloneMarker();

        public IGCESShapeOption _cloneOf(IGCESShapeOption other)
        {
            var inst = new _BELROVANShapeOption();
            List<double> labelCenter = null;
            // A null list stays null in the clone rather than becoming an empty list; the same
            // rule applies to shapeScale below.
            if (other.labelCenter != null)
            {
                labelCenter = new List<double>();
                foreach (var t in other.labelCenter)
                {
                    labelCenter.push(t);
                }
            }

            inst._setOption(other.option());
            inst.content = other.content;
            inst.labelCenter = labelCenter;
            List<double> shapeScale = null;
            if (other.shapeScale != null)
            {
                shapeScale = new List<double>();
                foreach (var t in other.shapeScale)
                {
                    shapeScale.push(t);
                }
            }

            inst.shapeScale = shapeScale;
            return inst;
        }
    }
}
