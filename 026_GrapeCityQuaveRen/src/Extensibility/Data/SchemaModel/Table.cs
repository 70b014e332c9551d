/*
 * Schema table identified by a DbName and a TableType, with its columns held as an item
 * collection. Identity covers only the name, schema and table type, so tables with different
 * column lists still compare equal. The == and != operators route through the same Equals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	[DebuggerDisplay(@"{Name}, TableType={TableType}, Columns={Columns.Count}")]
    public sealed class Table : IEquatable<Table>
    {
        public Table(DbName name, TableType tableType, IEnumerable<Column> columns)
        {
            if (name == null)
                throw new ArgumentNullException("name"); 
            if (columns == null)
                throw new ArgumentNullException("columns");

            Name = name;
            TableType = tableType;
            Columns = columns.ToItemCollection();
        }

        public DbName Name { get; private set; }

		public TableType TableType { get; private set; }

		public IItemCollection<Column> Columns { get; private set; }

        public override string ToString() => Name.ToString();
        
        /// <summary>
        /// Compares names and schemas with string ==, which is ordinal and case-sensitive, unlike
        /// DbName.Equals. For example, dbo.Orders and DBO.Orders are equal DbNames but different
        /// Tables.
        /// </summary>
        public bool Equals(Table anotherTable)
        {
            if (null == anotherTable)
            {
                return false;
            }

            return Name.Name == anotherTable.Name.Name && Name.Schema == anotherTable.Name.Schema && TableType == anotherTable.TableType;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Table);
        }

        /// <summary>
        /// XOR of the table type, schema and name hashes, skipping null parts. It uses only the
        /// fields that Equals compares, so equal tables get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var result = TableType.GetHashCode();

            if (Name.Schema != null)
            {
                result = result ^ Name.Schema.GetHashCode();
            }
            if (Name.Name != null)
            {
                result = result ^ Name.Name.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// The reference check first also makes two nulls equal; if only one side is null, the
        /// result is false before Equals runs.
        /// </summary>
        public static bool operator ==(Table firstTable, Table secondTable)
        {
            if (ReferenceEquals(firstTable, secondTable)) return true;
            if (ReferenceEquals(firstTable, null) || ReferenceEquals(secondTable, null)) return false;

            return firstTable.Equals(secondTable);
        }

        public static bool operator !=(Table firstTable, Table secondTable)
        {
            return !(firstTable == secondTable);
        }
    }
}
