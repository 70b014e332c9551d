/*
 * Clones a value option by building a new _ValueOption and copying the source's option, value and
 * type into it; one shared static instance serves all callers.
 */
using GrapeCity.DataVisualization.Options;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionCloneMarker : ICloneMaker<IValueOption>
    {
        public static readonly _ValueOptionCloneMarker _valueOptionCloneMarker = new _ValueOptionCloneMarker();

        public IValueOption _cloneOf(IValueOption other)
        {
            var option = new _ValueOption();
            option._setOption(other.option());
            option.value = other.value;
            option.type = other.type;

            return option;
        }
    }
}
