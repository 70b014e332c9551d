/*
 * Holds a column's name, element type and position as a mutable, serializable record that can be
 * copied and compared field by field.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.Data
{
    [Serializable]
    internal class ColumnInfo : IEquatable<ColumnInfo>, ICloneable<ColumnInfo>
    {
        string columnName;
        Type dataType;
        int index;

        /// <summary>
        /// Stores -1 as the index, which stays until Index is assigned.
        /// </summary>
        public ColumnInfo(string columnName, Type dataType)
            :this(columnName, dataType, -1)
        {}

        public ColumnInfo(string columnName, Type dataType, int index)
        {
            this.columnName = columnName;
            this.dataType = dataType;
            this.index = index;
        }

        /// <summary>
        /// Builds a new instance from the same three values, so later setter calls on either copy
        /// leave the other unchanged.
        /// </summary>
        public ColumnInfo Clone()
        {
            return new ColumnInfo(columnName, dataType, index);
        }

        public string ColumnName
        {
            get { return this.columnName; }
            set {this.columnName = value; }
        }

        public Type DataType
        {
            get { return this.dataType; }
            set { this.dataType = value; }
        }

        public int Index
        {
            get { return this.index; }
            set {this.index = value;}
        }

        /// <summary>
        /// The string == here is ordinal and case-sensitive, so columns named "Id" and "id" are
        /// unequal.
        /// </summary>
        public bool Equals(ColumnInfo other)
        {
            // Equality compares Index, ColumnName and DataType.
            // Object.Equals and GetHashCode are not overridden here.
            return other != null && this.index == other.index
                && this.columnName == other.columnName && this.dataType == other.dataType;
        }
    }
}
