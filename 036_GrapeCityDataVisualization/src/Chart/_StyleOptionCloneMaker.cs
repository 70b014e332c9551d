/*
 * Makes a new _StyleOption from an existing style. It sets the underlying option object, the two
 * opacities, the stroke width and the dash array from the source. Fill and stroke are passed
 * through the color clone maker, and a null color stays null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StyleOptionCloneMaker : ICloneMaker<IStyleOption>
    {
        public IStyleOption _cloneOf(IStyleOption other)
        {
            var tar = new _StyleOption(null, null);
            tar._setOption(other.option());
            tar._setFillOpacity(other.fillOpacity);
            tar._setStrokeOpacity(other.strokeOpacity);
            // The null check keeps a null stroke from reaching the color clone maker.
            tar._setStroke(other.stroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(other.stroke));
            tar._setStrokeWidth(other.strokeWidth);
            tar._setStrokeDasharray(other.strokeDasharray);
            tar._setFill(other.fill == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(other.fill));
            return tar;
        }
        public static readonly _StyleOptionCloneMaker _styleOptionCloneMaker = new _StyleOptionCloneMaker();
    }
}
