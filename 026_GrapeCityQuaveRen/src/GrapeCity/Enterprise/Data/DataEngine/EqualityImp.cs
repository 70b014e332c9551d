/*
 * Provides the ordered, element-wise comparisons and the hash combination used by the definition
 * classes. ListEquals and IsApplicable follow the same steps: two nulls match, a null and a
 * non-null do not, the counts must agree, and then each pair at the same position must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    static class EqualityImp
    {
        public static bool ArrIsApplicable<T>(T[] arr, T[] other)
        {
            return arr.IsApplicable(other);
        }

        public static bool IsApplicable<T>(this IList<T> arr, IList<T> other)
        {
            if (arr == null)
                return other == null;
            if (other == null)
                return false;
            if (arr.Count != other.Count)
                return false;
            for (int i = 0; i < arr.Count; i++)
            {
                // An element that implements IIsApplicable<T> decides for itself; any other
                // element falls back to object.Equals.
                var asApplicable = arr[i] as IIsApplicable<T>;
                if (asApplicable != null)
                {
                    if (!asApplicable.IsApplicable(other[i]))
                        return false;
                }
                else
                {
                    if (!Equals(arr[i], other[i]))
                        return false;
                }
            }
            return true;
        }

        public static bool ArrEq<T>(T[] arr, T[] other)
        {
            return arr.ListEquals(other);
        }

        public static bool ListEquals<T>(this IList<T> arr, IList<T> other)
        {
            if (arr == null)
                return other == null;
            if (other == null)
                return false;
            if (arr.Count != other.Count)
                return false;
            for (int i = 0; i < arr.Count; i++)
            {
                // Only the left element's IEquatable<T> is used; a null element there goes to
                // object.Equals, which handles nulls.
                var asEquatable = arr[i] as IEquatable<T>;
                if (asEquatable != null)
                {
                    if (!asEquatable.Equals(other[i]))
                        return false;
                }
                else
                {
                    if (!Equals(arr[i], other[i]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// XOR ignores order and skips null items, so [a, b] and [b, a] hash alike and [a, a]
        /// hashes to 0. The list itself must not be null, because foreach would throw.
        /// </summary>
        public static int EvalHashCode<T>(IList<T> list)
        {
            var hc = 0;
            foreach (var item in list)
            {
                if (item != null)
                    hc ^= item.GetHashCode();
            }
            return hc;
        }
    }
}
