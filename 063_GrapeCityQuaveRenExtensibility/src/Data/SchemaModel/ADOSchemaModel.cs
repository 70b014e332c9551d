using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Typed column information.
    /// </summary>
    [DebuggerDisplay("{Name}, DataType={DataType}{IsPrimaryKey ? \", IsPrimaryKey\" : \"\",nq}")]
    public sealed class Column
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Column(string name, Type dataType, bool isPrimaryKey)
        {
            // An empty name is accepted, but null is not. Column does not override Equals, so
            // columns compare by reference.
            if (name == null)
                throw new ArgumentNullException("name");
            if (dataType == null)
                throw new ArgumentNullException("dataType");

            DataType = dataType;
            Name = name;
            IsPrimaryKey = isPrimaryKey;
        }

        /// <summary>
        /// Returns column name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns column type.
        /// </summary>
        public Type DataType { get; private set; }

        /// <summary>
        /// Is it primary key column.
        /// </summary>
        public bool IsPrimaryKey { get; private set; }
    }

    /// <summary>
    /// Database schema information.
    /// </summary>
    public sealed class DataSchema
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tables">Tables.</param>
        /// <param name="foreighKeys">Primary key - foreign key relations.</param>
        public DataSchema(IEnumerable<Table> tables, IEnumerable<ForeignKey> foreighKeys)
        {
            // Both sequences are required but may be empty, as Empty shows.
            if(tables == null) throw new ArgumentNullException("tables");
            if(foreighKeys == null) throw new ArgumentNullException("foreighKeys");

            // The collections are built once here, and the properties have no public setter.
            Tables = tables.ToItemCollection();
            ForeignKeys = foreighKeys.ToItemCollection();
        }

        /// <summary>
        /// Tables.
        /// </summary>
        public IItemCollection<Table> Tables { get; private set; }

        /// <summary>
        /// Primary key - foreign key relations.
        /// </summary>
        public IItemCollection<ForeignKey> ForeignKeys { get; private set; }

        /// <summary>
        /// Gets empty data schema.
        /// </summary>
        public static readonly DataSchema Empty = new DataSchema(Enumerable.Empty<Table>(), Enumerable.Empty<ForeignKey>());
    }

    /// <summary>
    /// Schema name and owner.
    /// </summary>
    [DebuggerDisplay("Name=[{Name,nq}], Schema=[{Schema,nq}]")]
    public sealed class DbName
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Table name.</param>
        /// <param name="schema">Owner (schema).</param>
        public DbName(string name, string schema = null)
        {
            // A null or empty table name throws ArgumentNullException. Schema may be null or
            // empty.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            Name = name;
            Schema = schema;
        }

        /// <summary>
        /// Table name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Owner (schema).
        /// </summary>
        public string Schema { get; private set; }

		/// <summary>
		/// Returns an string, representing a view table name.
		/// </summary>
		/// <returns>Table name suitable to use in query.</returns>
		public override string ToString()
		{
			// For example, Name "Orders" with Schema "dbo" gives "[dbo].[Orders]", and with no
			// schema gives "[Orders]".
			return ((String.IsNullOrEmpty(Schema)) ? "" : ("[" + Schema + "].")) + "[" + Name + "]";
		}

		/// <summary>
		/// Names are compared ignoring case in the invariant culture. The caller has already
		/// excluded null.
		/// </summary>
		private bool Equals(DbName other)
		{
			return string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) &&
				   string.Equals(Schema, other.Schema, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the current System.Object.</param>
		/// <returns>True if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj is DbName && Equals((DbName)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current System.Object.</returns>
		public override int GetHashCode()
		{
			// unchecked lets the multiply and xor wrap on overflow instead of throwing.
			unchecked
			{
				return ((Name != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name) : 0) * 397) ^
					   (Schema != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Schema) : 0);
			}
		}
	}

    /// <summary>
    /// Provides primary key - foreign key mapping.
    /// </summary>
    [DebuggerDisplay("{Source} -> {Destination}")]
    public sealed class ForeignKey
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ForeignKey(Table source, Table destination, IEnumerable<Column> sourceColumns, IEnumerable<Column> destinationColumns)
        {
            // All four arguments are required. The column lists may be empty, and their counts are
            // not checked against each other.
            if (null == source)
                throw new ArgumentNullException("source");
            if (null == destination)
                throw new ArgumentNullException("destination");
            if (sourceColumns == null)
                throw new ArgumentNullException("sourceColumns");
            if (destinationColumns == null)
                throw new ArgumentNullException("destinationColumns");

            Source = source;
            Destination = destination;
            SourceColumns = sourceColumns.ToItemCollection();
            DestinationColumns = destinationColumns.ToItemCollection();
        }

        /// <summary>
        /// Primary key table.
        /// </summary>
        public Table Source { get; private set; }

        /// <summary>
        /// Foreign key table.
        /// </summary>
        public Table Destination { get; private set; }

        /// <summary>
        /// Presents a collection of primary key columns.
        /// </summary>
        public IItemCollection<Column> SourceColumns { get; private set; }

        /// <summary>
        /// Presents a collection of foreign key columns.
        /// </summary>
        public IItemCollection<Column> DestinationColumns { get; private set; }
    }
    
    /// <summary>
    /// Database table information.
    /// </summary>
    [DebuggerDisplay("{Name}, TableType={TableType}, Columns={Columns.Count}")]
    public sealed class Table : IEquatable<Table>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Table name.</param>
        /// <param name="tableType">Table type.</param>
        /// <param name="columns">Table columns.</param>
        public Table(DbName name, TableType tableType, IEnumerable<Column> columns)
        {
            // tableType is not range-checked.
            if (name == null)
                throw new ArgumentNullException("name");
            if (columns == null)
                throw new ArgumentNullException("columns");

            Name = name;
            TableType = tableType;
            Columns = columns.ToItemCollection();
        }

        /// <summary>
        /// Table name.
        /// </summary>
        public DbName Name { get; private set; }

        /// <summary>
        /// Table type.
        /// </summary>
        public TableType TableType { get; private set; }

        /// <summary>
        /// Table columns.
        /// </summary>
        public IItemCollection<Column> Columns { get; private set; }

		public override string ToString()
		{
			return Name.ToString();
		}

		/// <summary>
		/// Name and Schema are compared with ==, which is ordinal and case-sensitive, unlike
		/// DbName.Equals. Columns are not part of table equality.
		/// </summary>
		public bool Equals(Table anotherTable)
		{
			if (null == anotherTable)
				return false;
			return Name.Name == anotherTable.Name.Name && Name.Schema ==  anotherTable.Name.Schema && TableType == anotherTable.TableType;
		}

		public override bool Equals(object obj)
		{
			// A null or a non-Table argument becomes null here and yields false.
			return Equals(obj as Table);
		}

		public override int GetHashCode()
		{
			// This hash uses the same three fields as Equals, so equal tables hash alike.
			int code = TableType.GetHashCode();
			if (null != Name.Schema)
				code ^= Name.Schema.GetHashCode();
			if (null != Name.Name)
				code ^= Name.Name.GetHashCode();
			return code;
		}

		public static bool operator == (Table firstTable, Table secondTable)
		{
			// ReferenceEquals covers two nulls. The object casts keep the null checks from calling
			// this operator recursively.
			if (ReferenceEquals(firstTable, secondTable))
				return true;
			if (null == (object)firstTable || (null == (object)secondTable))
				return false;
			return firstTable.Equals(secondTable);
		}

		public static bool operator !=(Table firstTable, Table secondTable)
		{
			return !(firstTable == secondTable);
		}
    }
}
