/*
 * Holds a sheet's merged-cell rectangles as MergeArea entries in insertion order, hands them out
 * by position or enumeration, and renders them as a text dump tagged with the record id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.SpreadBuilder.Cells
{
   internal class MergeAreasRecord : IEnumerable
   {
      /// <summary>
      /// Record id printed by ToString; nothing else in the class uses it.
      /// </summary>
      private const short sid = 229;
      private IList<MergeArea> _areas;

      public MergeAreasRecord()
      {
         _areas = new List<MergeArea>();
      }

      public int Count
      {
         get
         {
            return _areas.Count;
         }
      }

      /// <summary>
      /// Returns the new area's position, e.g. 0 on the first call and 1 on the second; note the
      /// parameter order rowFrom, rowTo, columnFrom, columnTo.
      /// </summary>
      public int AddNew(ushort rowFrom, ushort rowTo, ushort columnFrom, ushort columnTo)
      {
         if (_areas == null)
            _areas = new List<MergeArea>();

         MergeArea area = new MergeArea(rowFrom, rowTo, columnFrom, columnTo);

         _areas.Add(area);

         return _areas.Count - 1;
      }

      public MergeArea this[int index]
      {
         get
         {
            return _areas[index];
         }
      }

      public void RemoveAt(int index)
      {
         // Later areas shift down one place, so positions returned earlier by AddNew stop matching
         // after a removal.
         _areas.RemoveAt(index);
      }

      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();

         sb.Append("[MERGEDCELLS]").Append('\n');
         sb.Append("\t.sid=").Append(sid).Append('\n');
         sb.Append("\t.numregions=").Append(_areas.Count).Append('\n');
         for (int i = 0; i < _areas.Count; i++)
         {
            MergeArea area = _areas[i];
            // Printed as rowfrom, colfrom, rowto, colto, which differs from the AddNew parameter
            // order.
            sb.Append("\t.rowfrom = ").Append(area.RowFrom).Append("\n");
            sb.Append("\t.colfrom = ").Append(area.ColumnFrom).Append("\n");
            sb.Append("\t.rowto = ").Append(area.RowTo).Append("\n");
            sb.Append("\t.colto = ").Append(area.ColumnTo).Append("\n");
         }
         sb.Append("[MERGEDCELLS]").Append("\n");


         return sb.ToString();
      }

      #region IEnumerable Members

      public IEnumerator GetEnumerator()
      {
         return _areas.GetEnumerator();
      }

      #endregion

   }
}
