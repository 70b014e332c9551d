/*
 * Compares two text decorations flag by flag on overline, line-through and underline. Two nulls
 * are equal, one null is not, and a shared instance is kept in a static field.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextDecorationOptionEqualityComparer : IEqualityComparer<ITextDecorationOption>
    {
        public bool _equalsWith(
            ITextDecorationOption a, 
            ITextDecorationOption b)
        {
            if (ReferenceEquals(null, a))
            {
                if (ReferenceEquals(null, b))
                {
                    return true;
                }

                return false;
            }

            if (ReferenceEquals(null, b))
            {
                return false;
            }

            // The flags are nullable, so an unset flag matches only another unset flag, not an
            // explicit false. All three must match for the result to be true.
            if (a.overline == b.overline)
            {
                if (a.lineThrough == b.lineThrough)
                {
                    if (a.underline == b.underline)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static readonly _TextDecorationOptionEqualityComparer _textDecorationOptionEqualityComparer = new _TextDecorationOptionEqualityComparer();
    }
}
