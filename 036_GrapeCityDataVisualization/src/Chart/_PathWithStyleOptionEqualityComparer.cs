/*
 * Treats two styled path options as equal when their content values compare equal with == and
 * their styles match under the default style comparer; the same reference, including two nulls, is
 * equal at once.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _PathWithStyleOptionEqualityComparer : IEqualityComparer<IPathWithStyleOption>
    {
        public bool _equalsWith(IPathWithStyleOption a, IPathWithStyleOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // Content is checked first, so the style comparer runs only when the contents already
            // agree.
            if (a.content == b.content)
            {
                if (_StyleOptionEqualityComparer._defaultEqualityComparer._equalsWith(a.style, b.style))
                {
                    return true;
                }
            }

            return false;
        }
        public static readonly _PathWithStyleOptionEqualityComparer _staticInstance = new _PathWithStyleOptionEqualityComparer();

        #region array type
        public static readonly _ArrayEqualityComparer<IPathWithStyleOption> _pathWithStyleOptionArrayEqualityComparer = new _ArrayEqualityComparer<IPathWithStyleOption>(_staticInstance);
        #endregion
    }
}
