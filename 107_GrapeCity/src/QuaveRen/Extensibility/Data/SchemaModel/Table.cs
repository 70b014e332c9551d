using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Represents database table or database view.
    /// </summary>
    [DebuggerDisplay("{Name}, TableType={TableType}, Columns={Columns.Count}")]
    public sealed class Table : IEquatable<Table>
    {
        /// <summary>
        /// Creates instance of <see cref="Table"/> or throws <see cref="ArgumentNullException"/>.
        /// </summary>
        public Table(DbName name, TableType tableType, IEnumerable<Column> columns)
        {
            // A name and a column sequence are required; an empty column sequence gives a table
            // with no columns.
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (columns == null)
                throw new ArgumentNullException(nameof(columns));

            Name = name;
            TableType = tableType;
            Columns = columns.ToItemCollection();
        }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        public DbName Name { get; private set; }
        /// <summary>
        /// Gets the type of the table.
        /// </summary>
        public TableType TableType { get; private set; }
        /// <summary>
        /// Gets columns of the table.
        /// </summary>
        public IItemCollection<Column> Columns { get; private set; }

        /// <summary>
        /// Returns name of the table. <see cref="DbName.ToString"/> of <see cref="Name"/> property is returned.
        /// </summary>
        /// <returns>Name of the table.</returns>
        public override string ToString()
        {
            // The output has the form "[schema].[name]", or just "[name]" when there is no schema.
            return Name.ToString();
        }

        /// <summary>
        /// Indicates whether this instance and another specified <see cref="Table"/> instance are equal.
        /// </summary>
        /// <param name="anotherTable">Another table to check for equality.</param>
        /// <returns><see langword="true"/> if parameter equals to current instance, and <see langword="false"/> - otherwise.</returns>
        /// <remarks>
        /// Two table instances are equal if their name and type are equal.
        /// Columns, even primary key columns, are not taken into consideration while equalisy calculation.
        /// </remarks>
        public bool Equals(Table anotherTable)
        {
            // Names are compared with the == operator here, which is case-sensitive, unlike
            // DbName.Equals. Two tables with the same name but different TableType values are not
            // equal, and columns are ignored.
            return !(null == anotherTable)
                   && Name.Name == anotherTable.Name.Name
                   && Name.Schema == anotherTable.Name.Schema
                   && TableType == anotherTable.TableType;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">An object to check for equality.</param>
        /// <returns><see langword="true"/> if object equals to current instance, and <see langword="false"/> - otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a Table becomes null through the cast and compares as not
            // equal.
            return Equals(obj as Table);
        }

        /// <summary>
        /// Returns hash code of the current instance. Two equal instances have equal hash codes.
        /// </summary>
        /// <remarks>Note that two unequal instances can still have equal hash codes,
        /// so hash code is not a unique number.</remarks>
        /// <returns>Hash code of current instance.</returns>
        /// <remarks>
        /// Hash code depends on name and type of the table.
        /// </remarks>
        public override int GetHashCode()
        {
            // The hash uses the same fields as Equals (TableType, Schema and Name), so equal
            // tables hash alike. XOR is order-insensitive, so swapping Schema and Name gives the
            // same hash.
            var hashCode = TableType.GetHashCode();
            if (Name.Schema != null) hashCode ^= Name.Schema.GetHashCode();
            if (Name.Name != null) hashCode ^= Name.Name.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Indicates whether two tables are equal.
        /// </summary>
        /// <param name="firstTable">First table.</param>
        /// <param name="secondTable">Second table.</param>
        /// <returns>True if first and second tables are equal; False otherwise.</returns>
        public static bool operator ==(Table firstTable, Table secondTable)
        {
            // The reference check comes first, so two nulls compare equal and the same instance
            // skips the field comparison.
            if (ReferenceEquals(firstTable, secondTable))
                return true;
            
            // After the reference check, a single null operand always makes the tables unequal.
            if (firstTable is null) 
                return false;
            
            if (secondTable is null)
                return false;

            return firstTable.Equals(secondTable);
        }

        /// <summary>
        /// Indicates whether two tables are not equal.
        /// </summary>
        /// <param name="firstTable">First table.</param>
        /// <param name="secondTable">Second table.</param>
        /// <returns>True if first and second tables are not equal; False otherwise.</returns>
        public static bool operator !=(Table firstTable, Table secondTable)
        {
            // Defined through ==, so the null handling is the same in both operators.
            return !(firstTable == secondTable);
        }
    }
}
