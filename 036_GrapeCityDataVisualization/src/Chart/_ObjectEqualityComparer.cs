/*
 * Compares values through their own equalsWith method after handling nulls, so two nulls match and
 * a single null never does.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ObjectEqualityComparer<T> : IEqualityComparer<T> where T : IEquatable<T>
    {
        public bool _equalsWith(T a, T b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            return a.equalsWith(b);
        }
    }
}
