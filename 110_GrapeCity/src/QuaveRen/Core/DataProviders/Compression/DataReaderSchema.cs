using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
  internal static class DataReaderSchema
  {
    /// <summary>
    /// Walks every record and adds each field as a column of parent; nested reader fields recurse
    /// into child tables, which are named by their path from the root.
    /// </summary>
    private static void CollectTables(
      System.Data.IDataReader reader,
      TableDescriptor parent,
      List<TableDescriptor> tables,
      List<RelationDescriptor> relations,
      string parentPath = null)
    {
      foreach (System.Data.IDataRecord record in reader.ReadRecords())
      {
        int fieldCount = record.FieldCount;
        for (int ordinal = 0; ordinal < fieldCount; ++ordinal)
        {
          Pair<string, Type> field = new Pair<string, Type>(record.GetName(ordinal), record.GetFieldType(ordinal));
          string columnName;
          // At the top level a field named "table/column" becomes "column"; a slash in the first
          // position, or no slash, leaves the name unchanged.
          if (string.IsNullOrEmpty(parentPath))
          {
            int num = field.First.IndexOf('/');
            columnName = num <= 0 ? field.First : field.First.Substring(num + 1);
          }
          else
            columnName = field.First;
          Type fieldType = field.Second;
          RelationDescriptor relation = (RelationDescriptor) null;
          if (typeof (System.Data.IDataReader).IsAssignableFrom(field.Second))
          {
            string tableName;
            if (!string.IsNullOrEmpty(parentPath))
              tableName = parentPath + ResourceStrings.GetString(19086) + field.First;
            else
              tableName = field.First;
            // Tables are matched by full path, so a nested reader repeated across rows is merged
            // into one table, and only its first occurrence adds a relation.
            TableDescriptor table = tables.FirstOrDefault<TableDescriptor>(t => t.Name.Equals(tableName));
            if (table == null)
            {
              table = new TableDescriptor(tableName, new List<ColumnDescriptor>());
              tables.Add(table);
              relation = new RelationDescriptor(parent, table, columnName);
              relations.Add(relation);
            }
            // Recursion runs for every row, so later rows can add columns the earlier rows did not
            // carry.
            DataReaderSchema.CollectTables(record.GetData(ordinal), table, tables, relations, tableName);
          }
          // Column names are unique per table; the type seen first is kept.
          if (!parent.Columns.Any<ColumnDescriptor>(c => c.Name.Equals(columnName)))
          {
            ColumnDescriptor column = new ColumnDescriptor(columnName, fieldType);
            parent.Columns.Add(column);
          }
        }
      }
    }

    /// <summary>Obtains database metadata.</summary>
    /// <param name="connection">Opened data connection.</param>
    /// <returns>Result.</returns>
    public static SchemaDescriptor ReadSchema(DbConnection connection)
    {
      using (DbCommand dbCommand = connection.CreateCommand())
      {
        dbCommand.CommandText = ResourceStrings.GetString(19035);
        using (DbDataReader reader = dbCommand.ExecuteReader())
        {
          // The main table name is the part before the first slash in the first column's name; a
          // reader with no columns makes GetName(0) throw.
          TableDescriptor mainDataset = new TableDescriptor(reader.GetName(0).Split('/')[0], new List<ColumnDescriptor>());
          List<TableDescriptor> datasets = new List<TableDescriptor>(1)
          {
            mainDataset
          };
          List<RelationDescriptor> relations = new List<RelationDescriptor>();
          // The main table is added before recursion, so it is always the first table in the
          // result.
          DataReaderSchema.CollectTables((System.Data.IDataReader) reader, mainDataset, datasets, relations, (string) null);
          return new SchemaDescriptor((IEnumerable<TableDescriptor>) datasets, (IEnumerable<RelationDescriptor>) relations);
        }
      }
    }

    /// <summary>Provides iterator for IDataReader.</summary>
    /// <param name="reader">The reader to iterate.</param>
    /// <returns>Iterator.</returns>
    public static IEnumerable<System.Data.IDataRecord> ReadRecords(this System.Data.IDataReader reader)
    {
      // Yields the reader itself each time, so a record is valid only until the next iteration
      // advances the reader.
      while (reader.Read())
        yield return (System.Data.IDataRecord) reader;
    }

    /// <summary>Describes the nested data readers inside one data reader. Usefull when importing nested XML documents. If no nested readers found will contain only one dataset that was passed to the method.</summary>
    public class SchemaDescriptor
    {
      private IReadOnlyCollection<TableDescriptor> tables;
      private IReadOnlyCollection<RelationDescriptor> relations;

      internal SchemaDescriptor(IEnumerable<TableDescriptor> tables, IEnumerable<RelationDescriptor> relations)
      {
        // Inputs are copied into read-only lists, so later edits to the source lists do not show
        // in the descriptor.
        this.Tables = tables.ToList<TableDescriptor>().AsReadOnly();
        this.Relations = relations.ToList<RelationDescriptor>().AsReadOnly();
      }

      /// <summary>Gets collection of datasets.</summary>
      /// <value>Collection of datasets.</value>
      public IReadOnlyCollection<TableDescriptor> Tables
      {
        get
        {
          return this.tables;
        }
        private set
        {
          this.tables = value;
        }
      }

      /// <summary>
      /// Gets collection of relations between datasets. Describes parents for all nested datasets.
      /// </summary>
      /// <value>The relations between datasets.</value>
      public IReadOnlyCollection<RelationDescriptor> Relations
      {
        get
        {
          return this.relations;
        }
        private set
        {
          this.relations = value;
        }
      }
    }

    /// <summary>Describes xml like dataset.</summary>
    public class TableDescriptor
    {
      private string name;
      private List<ColumnDescriptor> columns;

      public TableDescriptor(string name, List<ColumnDescriptor> columns)
      {
        this.Name = name;
        this.Columns = columns;
      }

      /// <summary>Gets the name of the dataset.</summary>
      /// <value>Name of the dataset.</value>
      public string Name
      {
        get
        {
          return this.name;
        }
        private set
        {
          this.name = value;
        }
      }

      /// <summary>Gets the collection of properties describing dataset fields.</summary>
      /// <value>The collection of properties describing dataset fields.</value>
      public List<ColumnDescriptor> Columns
      {
        get
        {
          return this.columns;
        }
        private set
        {
          this.columns = value;
        }
      }
    }

    /// <summary>
    /// Describes relation between data readers. Usefull when importing nested XML documents.
    /// </summary>
    public class RelationDescriptor
    {
      private TableDescriptor parentTable;
      private TableDescriptor childTable;
      private string relationName;

      internal RelationDescriptor(TableDescriptor parentTable, TableDescriptor childTable, string relationName)
      {
        this.ParentTable = parentTable;
        this.ChildTable = childTable;
        this.RelationName = relationName;
      }

      /// <summary>Gets the parent dataset.</summary>
      /// <value>The parent dataset.</value>
      public TableDescriptor ParentTable
      {
        get
        {
          return this.parentTable;
        }
        private set
        {
          this.parentTable = value;
        }
      }

      /// <summary>Gets the child dataset.</summary>
      /// <value>The child dataset.</value>
      public TableDescriptor ChildTable
      {
        get
        {
          return this.childTable;
        }
        private set
        {
          this.childTable = value;
        }
      }

      /// <summary>Gets the name of the field.</summary>
      /// <value>The name of the field.</value>
      public string RelationName
      {
        get
        {
          return this.relationName;
        }
        private set
        {
          this.relationName = value;
        }
      }
    }

    /// <summary>
    /// Describes one dataset field by its name and CLR type; nested readers appear as columns of a
    /// reader type.
    /// </summary>
    public class ColumnDescriptor
    {
      private string name;
      private Type type;

      internal ColumnDescriptor(string name, Type type)
      {
        this.Type = type;
        this.Name = name;
      }

      /// <summary>Gets the name of the field.</summary>
      /// <value>The name of the field.</value>
      public string Name
      {
        get
        {
          return this.name;
        }
        private set
        {
          this.name = value;
        }
      }

      /// <summary>Gets the type of the field.</summary>
      /// <value>The type of the field.</value>
      public Type Type
      {
        get
        {
          return this.type;
        }
        private set
        {
          this.type = value;
        }
      }
    }
  }
}
