/*
 * Normalizes a list of gradient positions into a pair whose first entry has a start or end keyword
 * and whose second has a middle or custom keyword. A single entry gets a partner, two entries are
 * checked and reordered, and longer lists are reported as a type error.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _GradientPositionsValidator : _BaseValidator<List<IGradientPositionOption>>
    {
        public _GradientPositionsValidator(bool strictMode) : base(strictMode)
        {
        }

        public override List<IGradientPositionOption> validate(List<IGradientPositionOption> value, string propName = default, object instance = default)
        {
            // Null and empty lists are treated alike: a new list of two default positions is
            // returned and the argument is left untouched.
            if (value == null || value.Count == 0)
            {
                var result = new List<IGradientPositionOption>();
                var startPosition = new _GradientPositionOption();
                var endPosition = new _GradientPositionOption();
                result.push(startPosition, endPosition);
                return result;
            }
            else
            {
                // l is the same list object as value, so the push and reverse below change the
                // caller's list.
                var l = value;
                // A lone entry gets a partner at offset 0 from the other group: [end] becomes
                // [end, middle at 0], and [custom] becomes [custom, start at 0].
                if (l.Count == 1)
                {
                    var p = new _GradientPositionOption();
                    switch (l.get(0).keyword)
                    {
                        case GradientPositionKeyword.start:
                        case GradientPositionKeyword.end:
                            p.keyword = GradientPositionKeyword.middle;
                            p.offset = 0;
                            break;
                        case GradientPositionKeyword.middle:
                        case GradientPositionKeyword.custom:
                            p.keyword = GradientPositionKeyword.start;
                            p.offset = 0;
                            break;
                        default:
                            break;
                    }

                    l.push(p);
                }

                if (l.Count == 2)
                {
                    // Two positions from the same group cannot form a pair; the name of the second
                    // entry's keyword is reported as an enum-value error and an empty list is
                    // returned instead of the input.
                    if (l.get(0).keyword == GradientPositionKeyword.start ||
                        l.get(0).keyword == GradientPositionKeyword.end)
                    {
                        if (l.get(1).keyword == GradientPositionKeyword.start ||
                        l.get(1).keyword == GradientPositionKeyword.end)
                        {
                            var str = _NativeExtension._enumValueToString((int)value.get(1).keyword, typeof(GradientPositionKeyword));
                            _processError(str, propName, instance, ErrorCode.EnumValue);
                            return new List<IGradientPositionOption>();
                        }
                    }
                    if (l.get(0).keyword == GradientPositionKeyword.middle ||
                        l.get(0).keyword == GradientPositionKeyword.custom)
                    {
                        if (l.get(1).keyword == GradientPositionKeyword.middle ||
                        l.get(1).keyword == GradientPositionKeyword.custom)
                        {
                            var str = _NativeExtension._enumValueToString((int)value.get(1).keyword, typeof(GradientPositionKeyword));
                            _processError(str, propName, instance, ErrorCode.EnumValue);
                            return new List<IGradientPositionOption>();
                        }
                        // Puts the start or end entry first: [middle at 0.3, start at 0] becomes
                        // [start at 0, middle at 0.3].
                        l.reverse();
                    }
                    return l;
                }

                // Three or more entries end up here; they are reported as a type error and the
                // list is returned unchanged.
                _processError(value, propName, instance, ErrorCode.Type);
                return value;
            }
        }
    }
}
