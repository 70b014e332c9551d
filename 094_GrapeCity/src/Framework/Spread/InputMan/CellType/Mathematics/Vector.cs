using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Mathematics
{
    /// <summary>A tuple of values; subclasses name the positions (Coordinate: X and Y).</summary>
    internal class Vector<T> : ICloneable
    {
        protected T[] _data;

        public Vector(T[] data)
        {
            _data = data;
        }

        public int Length => _data.Length;

        public T this[int index]
        {
            get { return _data[index]; }
            set { _data[index] = value; }
        }

        public object Clone()
        {
            Vector<T> copy = (Vector<T>)MemberwiseClone();
            copy._data = (T[])_data.Clone();
            return copy;
        }
    }

    /// <summary>
    /// A rectangular table of values. Two matrices are equal when their sizes and all their values
    /// are, so a transform can be compared with a freshly made unit matrix.
    /// </summary>
    internal class Matrix<T> : ICloneable
    {
        protected T[,] _data;

        public int Rows => _data.GetLength(0);

        public int Columns => _data.GetLength(1);

        public T this[int row, int column]
        {
            get { return _data[row, column]; }
            set { _data[row, column] = value; }
        }

        /// <summary>This = other × this: the other matrix applies to row vectors before this one.</summary>
        public void LeftMultiply(Matrix<T> other)
        {
            _data = Multiply(other._data, _data);
        }

        /// <summary>This = this × other: the other matrix applies to row vectors after this one.</summary>
        public void RightMultiply(Matrix<T> other)
        {
            _data = Multiply(_data, other._data);
        }

        private static T[,] Multiply(T[,] a, T[,] b)
        {
            int rows = a.GetLength(0), inner = a.GetLength(1), columns = b.GetLength(1);
            if (b.GetLength(0) != inner)
                throw new ArgumentException("The matrices do not fit for multiplication.");
            T[,] result = new T[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < inner; k++)
                        sum += Convert.ToDouble(a[i, k]) * Convert.ToDouble(b[k, j]);
                    result[i, j] = (T)Convert.ChangeType(sum, typeof(T));
                }
            }
            return result;
        }

        public object Clone()
        {
            Matrix<T> copy = (Matrix<T>)MemberwiseClone();
            copy._data = (T[,])_data.Clone();
            return copy;
        }

        public override bool Equals(object obj)
        {
            Matrix<T> other = obj as Matrix<T>;
            if (other == null || other.Rows != Rows || other.Columns != Columns)
                return false;
            for (int i = 0; i < Rows; i++)
                for (int j = 0; j < Columns; j++)
                    if (!EqualityComparer<T>.Default.Equals(_data[i, j], other._data[i, j]))
                        return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (T value in _data)
                hash = hash * 31 + EqualityComparer<T>.Default.GetHashCode(value);
            return hash;
        }

        public static bool operator ==(Matrix<T> left, Matrix<T> right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;
            return left.Equals(right);
        }

        public static bool operator !=(Matrix<T> left, Matrix<T> right)
        {
            return !(left == right);
        }
    }
}
