using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
  internal static class UniqueNames
  {
    internal const string DefaultColumnName = "Column";

    /// <summary>
    /// Returns one name per column: given column names are kept, then fitting source names, and the
    /// rest get a number suffix, e.g. two empty names become Column1 and Column2.
    /// </summary>
    internal static String[] MakeUniqueNames(String[] names, String[] columnNames = null)
    {
      // without column names all names are generated from the given names
      if ((columnNames == null) || (columnNames.Length == 0)) { columnNames = new String[names.Length]; }
      var colCount = columnNames.Length;
      var colNames = new String[colCount];
      // collect the column names that are already given
      var allUsedNames = new HashSet<String>();
      var cols = new HashSet<int>();
      // Given column names are reserved first so generated names never take them, even if they
      // appear later in the list.
      for (int i = 0; i < columnNames.Length; i++)
      {
        var col = columnNames[i];
        if (!String.IsNullOrEmpty(col))
        {
          colNames[i] = col;
          allUsedNames.Add(col);
        }
      }
      for (int i = 0; i < colNames.Length; i++)
      {
        if ((colNames[i] == null) || (colNames[i] == String.Empty))
        {
          // take the given name
          string name = (names.Length > i) ? names[i] : String.Empty;
          // there is already a name - just check if it exists already
          if ((!String.IsNullOrEmpty(name)) && (!allUsedNames.Contains(name)))
          {
            // store the name
            colNames[i] = name;
            allUsedNames.Add(name);
          }
          else
          {
            //unresolved name - add it to the cols-list
            cols.Add(i);
          }
        }
      }
      //now it's time to get a unique name for the columns in the cols-list
      // create Dictionary for col-names speed up
      var lookUpNames = new Dictionary<string, int>();
      foreach (var col in cols)
      {
        string name = (names.Length > col) ? names[col] : String.Empty;
        if (String.IsNullOrEmpty(name)) { name = "Column"; }
        colNames[col] = GenerateUniqueName(name, allUsedNames, lookUpNames);
        allUsedNames.Add(colNames[col]);
      }
      return colNames;
    }

    /// <summary>
    /// Counters per base name continue from the last suffix issued, so repeated bases avoid
    /// rescanning from 1.
    /// </summary>
    static string GenerateUniqueName(String name, HashSet<string> colNames, Dictionary<string, int> collLookUp)
    {
      int count;
      string newName;
      if (!collLookUp.ContainsKey(name))
      {
        count = 0;
      }
      else
      {
        count = collLookUp[name];
      }
      for (; ; )
      {
        newName = name + (++count);
        if (!colNames.Contains(newName))
        {
          break;
        }
      }
      // store last col number
      collLookUp[name] = count;
      return newName;
    }
  }
}
