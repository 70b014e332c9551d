/*
 * Reads the rows of a DataView one at a time and exposes fields through ordinals created on demand
 * from names. GetOrdinal maps a name to a 1-based ordinal and caches it. MapOrdinal and
 * MapNestedColumn record in ordinalMap whether the name is a plain column, a child relation read
 * as a nested reader, a column reached through one parent relation, or a column reached through a
 * chain of parent relations in a dotted name. GetValue, GetName, GetFieldType and GetDbDataReader
 * look up that entry and resolve it against the row set by Read. GetOrdinal must therefore run for
 * a field before its other accessors, and Read before GetValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.DataProviders;
using System.Diagnostics;
using GrapeCity.BI.Data.DataProviders.DataSet;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
  internal sealed class DataViewReader : TextDbDataReader
  {
    private DataTable table;
    private DataView dataView;
    private int position = 0;
    private DataRowView currentRow;
    private int rowCount;
    /// <summary>
    /// Keys are 1, 2, 3… in creation order. Entries are only ever added, so Count + 1 is always a
    /// fresh key and ordinal 0 is never used.
    /// </summary>
    private IDictionary<int, OrdinalMapEntry> ordinalMap = new Dictionary<int, OrdinalMapEntry>();
    /// <summary>
    /// Cache so repeated GetOrdinal calls for the same name return the same ordinal instead of
    /// adding duplicate entries.
    /// </summary>
    private IDictionary<string, int> nameToOrdinal = new Dictionary<string, int>();    

    public DataViewReader(DataView dataView)
      : base()
    {
      if (dataView == null) { throw new ArgumentNullException("dataView"); }
      // map the data view and the data table
      this.dataView = dataView;
      this.table = dataView.Table;
      // set the total record count
      this.rowCount = this.dataView.Count;
      this.position = 0;
    }
   
    public override bool Read()
    {
      // With 3 rows, Read returns true three times and then false; currentRow keeps the last row.
      if (this.position == this.rowCount) { return false; }
      this.currentRow = this.dataView[this.position];
      this.position++;
      return true;
    }

    public override Type GetFieldType(int fieldIndex)
    {
      // -1 is what GetOrdinal returns for a table without columns. This method and GetName answer
      // it with placeholders, whereas GetValue and GetDbDataReader throw.
      if (fieldIndex == -1)
      {
        Trace.TraceInformation("Don't use GetFieldType with -1");
        return typeof(Object);
      }

      OrdinalMapEntry kind;

      if (!this.ordinalMap.TryGetValue(fieldIndex, out kind))
      {
        throw new ArgumentOutOfRangeException("fieldIndex", "GetFieldType: field not found");
      }

      // Child-relation entries report IDataReader because their value is read as a nested reader.
      if (kind.Kind == OrdinalMapKind.DbDataReader)
      {
        return typeof(IDataReader);
      }

      return kind.Column.DataType;
    }

    public override String GetName(int fieldIndex)
    {
      if (fieldIndex == -1)
      {
        Trace.TraceInformation("Don't use GetName with -1");
        return "";
      }

      OrdinalMapEntry kind;
      if (!this.ordinalMap.TryGetValue(fieldIndex, out kind))
      {
        throw new ArgumentOutOfRangeException("fieldIndex", "GetName: field not found");
      }

      return kind.Name;
    }

    public override int GetOrdinal(String fieldName)
    {
      if (fieldName == null) { throw new ArgumentNullException("fieldName"); }
      // No ordinal is cached in this case, so a later call can still map the name.
      if (this.dataView.Table.Columns.Count == 0) { Trace.TraceInformation("nothing defined yet - just loading"); return -1; };
      int ordinal;
      if (this.nameToOrdinal.TryGetValue(fieldName, out ordinal)) { return ordinal; }
      // no ordinal found, get new one
      int newOrdinal = this.MapOrdinal(fieldName);
      this.nameToOrdinal[fieldName] = newOrdinal;
      return newOrdinal;
    }

    private int MapOrdinal(string name)
    {
      // map the name and add these info to -> (ordinal colInfo)
      if (this.table.Columns.Contains(name))
      {
        var column = this.table.Columns[name];
        DataRelation[] relations = null;
        DataRelation relation = null;
        var fieldName = name;
        // simple column found
        this.ordinalMap[this.ordinalMap.Count + 1] = new OrdinalMapEntry(
              OrdinalMapKind.DataRow,
              column,
              relations,
              relation,
               fieldName
            );
        // Count now equals the key just added; with two prior entries the new key is 3, and 3 is
        // returned.
        return this.ordinalMap.Count;     
      }
      // the column name may be within a child relation table
      if (this.table.ChildRelations.Contains(name))
      {
        // map the name and add these info to -> (ordinal colInfo)
        var childRelation = this.table.ChildRelations[name];
        // The name matched a child relation, so the entry stores that relation for GetDbDataReader
        // and no column.
        this.ordinalMap[this.ordinalMap.Count + 1] = new OrdinalMapEntry(
              OrdinalMapKind.DbDataReader,
              null,
              null,
              childRelation,
        name
              );
        return this.ordinalMap.Count;
      }
      // exception (child tables)
      if (name.IndexOf(".") == -1)
      {
        throw new InvalidFieldNameException("Child tables are not supported");
      }
      if (name.IndexOf(".") > -1)
      {
        var nameParts = name.Split('.');
        // "A.B.C" splits into 3 parts, and the relations array gets 2 slots, one for each step
        // before the final column.
        return this.MapNestedColumn(nameParts, 0, new DataRelation[nameParts.Length - 1], this.table, name);
      }
      throw new InvalidFieldNameException("Child tables are not supported");
    }

    /// <summary>
    /// Walks the parts: each part before the last must name a parent relation of the current table;
    /// it is stored at its index and the walk moves to the parent table. The last part must be a
    /// column of the table reached.
    /// </summary>
    private int MapNestedColumn(string[] names, int index, DataRelation[] relations, DataTable currentTable, string name)
    {
      // last part of the name: it has to be a column of the current table
      if (index == names.Length - 1)
      {
        if (!currentTable.Columns.Contains(names[index]))
        {
          throw new InvalidFieldNameException("Field name could not be resolved");
        }
        OrdinalMapEntry entry;
        // Two parts mean one relation step, stored as a single-relation entry. Longer names keep
        // the whole chain for FindParentRow.
        if (names.Length == 2)
        {
          // special case - it's a column with an 1:1 relation
          entry = new OrdinalMapEntry(OrdinalMapKind.ParentRowColumn,
                                                    currentTable.Columns[names[index]],    // name of the column
                                                    null,
                                                    relations[0],    // list of DataRelation-objects
                                                    name
                                                    );
        }
        else
        {
          entry = new OrdinalMapEntry(OrdinalMapKind.NestedColumn,
                    currentTable.Columns[names[index]],    // name of the column
                    relations,    // list of DataRelation-objects
                    null,
                    name
                    );               
        }
        this.ordinalMap[this.ordinalMap.Count + 1] = entry;
        return this.ordinalMap.Count;
      }
      // the column name may be within a parent relation table
      if (currentTable.ParentRelations.Contains(names[index]))
      {
        DataRelation parentRelation = currentTable.ParentRelations[names[index]];
        relations.SetValue(parentRelation, index);
        int nextIndex = index + 1;
        return this.MapNestedColumn(names, nextIndex, relations, parentRelation.ParentTable, name);
      }
      // the column name is not found with its parents -> compose the [original] complete name (expected column name)
      string colName = "";
      for (int i = index; i < names.Length; i++)
      {
        if ( i == (names.Length - 1) ){ colName += names[i];} 
        else { colName += names[i] + "."; }
      }
      if (currentTable.Columns.Contains(colName))
      {
        OrdinalMapEntry entry;
        // The array length comes from the full name's part count. Length 2 picks the
        // single-relation form with relations[0]. Other lengths keep the array, whose unfilled
        // trailing slots stay null and end FindParentRow early.
        if (relations.Length == 2)
        { 
          // special case - it's a column with an 1:1 relation
          entry = new OrdinalMapEntry( OrdinalMapKind.ParentRowColumn,
                                                    currentTable.Columns[colName],    // name of the column
                                                    null,
                                                    relations[0],    // list of DataRelation-objects
                                                    name
                                                    );
        }
        else
        { 
          entry = new OrdinalMapEntry( OrdinalMapKind.NestedColumn,
                                                    currentTable.Columns[colName],    // name of the column
                                                    relations,    // list of DataRelation-objects
                                                    null,
                                                    name
                                                    );
        }
        this.ordinalMap[this.ordinalMap.Count + 1] = entry;
        return this.ordinalMap.Count;
      }
      // exception
      throw new InvalidFieldNameException("Child tables are not supported");
    }

    /// <summary>
    /// Reports no fields; columns are reached by name through GetOrdinal.
    /// </summary>
    public override int FieldCount
    {
      get { return 0; }
    }

    protected override DbDataReader GetDbDataReader(int fieldIndex)
    {
      if (fieldIndex == -1) { throw new InvalidOperationException("Don't use GetDbDataReader with -1"); }

      OrdinalMapEntry kind;
      if (!this.ordinalMap.TryGetValue(fieldIndex, out kind))
      {
        throw new ArgumentOutOfRangeException("fieldIndex", "GetDbDataReader: field not found");
      }
      if (kind.Kind == OrdinalMapKind.DbDataReader)
      {     
        // Each call builds a new reader over the current row's child rows for that relation, with
        // its own ordinal maps.
        return new DataViewReader(this.currentRow.CreateChildView(kind.Relation));
      }
      else
      {
        throw new InvalidFieldNameException("Don't use GetDbDataReader for natural mapped columns");
      }
    }

    public override object GetValue(int fieldIndex)
    {
      if (fieldIndex == -1) { throw new InvalidOperationException("Don't use GetValue with -1"); }
      OrdinalMapEntry kind;
      if (!this.ordinalMap.TryGetValue(fieldIndex, out kind))
      {
        throw new ArgumentOutOfRangeException("fieldIndex", "GetValue: field not found");
      }
      if (kind.Kind == OrdinalMapKind.DbDataReader)
      {
        throw new InvalidFieldNameException("Don't use GetValue for DbDataReader columns");
      }
      // DataRow entries read the current row. ParentRowColumn entries read through one parent
      // relation. The remaining kind, NestedColumn, follows the relation chain.
      if (kind.Kind == OrdinalMapKind.DataRow)
      {
        return this.currentRow.Row[kind.Column];
      }

      if (kind.Kind == OrdinalMapKind.ParentRowColumn)
      {
        return this.currentRow.Row.GetParentRow(kind.Relation)[kind.Column];
      }
      // the only one left is with DataRelation: NESTED_COLUMN
      return DataViewReader.FindParentRow(this.currentRow.Row, kind.Relations)[kind.Column];
    }

    /// <summary>
    /// Follows relations in order, moving to the parent row at each step. For [r1, r2] it goes row
    /// → parent via r1 → parent via r2. The first null slot stops the walk and returns the row
    /// reached so far.
    /// </summary>
    private static DataRow FindParentRow(DataRow row, DataRelation[] relations)
    {
      for (int i = 0; i < relations.Length; i++)
      {
        DataRelation relation = relations[i];
        if (relation == null)
        {
          return row;
        }
        row = row.GetParentRow(relation);
      }
      return row;
    }

    /// <summary>
    /// Drops the references to the maps, table, view and current row when disposing explicitly.
    /// </summary>
    protected override void Dispose(bool disposing)
    {    
        if (disposing)
        {
            // fuse explicit called references
            this.ordinalMap = null;
            this.table = null;
            this.nameToOrdinal = null;
            this.dataView = null;
            this.currentRow = null;
        }  
    }
  }

  /// <summary>
  /// Which members matter depends on Kind: DataRow uses Column; DbDataReader uses Relation, a child
  /// relation; ParentRowColumn uses Column and Relation; NestedColumn uses Column and Relations.
  /// Name is the name passed to GetOrdinal.
  /// </summary>
  internal struct OrdinalMapEntry
  {
    OrdinalMapKind kind;
    System.Data.DataColumn column;
    System.Data.DataRelation[] relations;
    System.Data.DataRelation relation;
    string name;

    public OrdinalMapEntry(OrdinalMapKind kind, DataColumn column, DataRelation[] relations, DataRelation relation, string name)
    {
      this.kind = kind;
      this.column = column;
      this.relations = relations;
      this.relation = relation;
      this.name = name;
    }

    public OrdinalMapKind Kind
    {
      get { return kind; }
    }

    public DataRelation Relation
    {
      get { return relation; }
    }
    public DataColumn Column
    {
      get { return column; }
    }
    public DataRelation[] Relations
    {
      get { return relations; }
    }
    public string Name
    {
      get { return name; }
    }
  }
}
