/*
 * A two-dimensional grid of scalar values that can be transposed, resized, or filled from an
 * object. SetValue returns a bool saying whether the input was taken. Arrays can be compared for
 * equality.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public interface IValuesArray : IEquatable<IValuesArray>
    {
        int RowCount { get; }
        int ColumnCount { get; }

        IPrimitiveValue this[int row, int column] { get; }

        void Transpose();
        void Resize(int rowCount, int columnCount);

        bool SetValue(object values);
    }
}
