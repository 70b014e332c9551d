/*
 * Indexed view of the double values of a series between FirstIndex and LastIndex, with checks for
 * membership, visibility and emptiness.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface ISeriesRange
    {
        Int32 FirstIndex { get; }

        Int32 LastIndex { get; }

        Double this[Int32 index] { get; }

        bool ContainsIndex(Int32 index);
        bool IsIndexVisible(Int32 index);

        bool IsEmpty { get; }

    }
}
