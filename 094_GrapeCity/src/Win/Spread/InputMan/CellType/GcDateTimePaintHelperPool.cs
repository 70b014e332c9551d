/*
 * Caches GcDateTime controls used for painting date-time cells, one per distinct sequence of field
 * types. A cell type's display fields are used when it has any, otherwise its fields; a cell type
 * whose types match an earlier one, in order and count, gets the same helper back. Helpers are
 * never removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
  internal class GcDateTimePaintHelperPool
  {
    /// <summary>
    /// Parallel to _paintHelpers: the type list at index i describes the helper at index i, so both
    /// lists must always be added to together.
    /// </summary>
    List<List<Type>> _keys = new List<List<Type>>();
    List<List<Type>> Keys
    {
      get
      {
        if (_keys == null)
        {
          _keys = new List<List<Type>>();
        }
        return _keys;
      }
    }
    List<GcDateTime> _paintHelpers = new List<GcDateTime>();


    private List<GcDateTime> PaintHelpers
    {
      get
      {
        if (_paintHelpers == null)
        {
          _paintHelpers = new List<GcDateTime>();
        }
        return _paintHelpers;
      }
    }


    /// <summary>
    /// Linear search over the cached keys; a match needs the same count and the same type at every
    /// position.
    /// </summary>
    public GcDateTime GetPaintHelper(GcDateTimeCellType gcDateCellType)
    {
      System.Collections.IList thisFields;
      if (gcDateCellType.DisplayFields.Count > 0)
      {
        thisFields = gcDateCellType.DisplayFields;
      }
      else
      {
        thisFields = gcDateCellType.Fields;
      }

      for (int i = 0; i < Keys.Count; i++)
      {

        if (Keys[i].Count == thisFields.Count)
        {
          bool match = true;
          for (int j = 0; j < Keys[i].Count; j++)
          {
            if (Keys[i][j] != thisFields[j].GetType())
            {
              match = false;
              break;
            }
          }
          if (match)
          {
            return PaintHelpers[i];
          }
        }
      }

      List<Type> newKey = new List<Type>();
      for (int i = 0; i < thisFields.Count; i++)
      {
        newKey.Add(thisFields[i].GetType());
      }
      // The helper is a borderless editing control with no parent, with a transparent text area
      // and no side buttons, so only the field text is drawn.
      var gcTime = new GcDateTimeEditingControl();
      gcTime.TextEditor.BackColor = System.Drawing.Color.Transparent;

        gcTime.SideButtons.Clear();

      // Layout stays suspended, since the helper is only used for painting.
      gcTime.SuspendInnerVisualLayout();

      if (gcDateCellType.DisplayFields.Count > 0)
      {
        for (int i = 0; i < thisFields.Count; i++)
        {
          gcTime.DisplayFields.Add(((thisFields[i] as DisplayFieldInfo).CreateEditingControlObject() as DateDisplayField));
        }
      }
      else
      {
        // Existing fields are cleared before the cell type's fields are copied in, so the helper
        // holds exactly those fields.
        gcTime.Fields.Clear();

        for (int i = 0; i < thisFields.Count; i++)
        {
          gcTime.Fields.Add(((thisFields[i] as FieldInfo).CreateEditingControlObject() as DateField));
        }
      }

      Keys.Add(newKey);
      PaintHelpers.Add(gcTime);

      return gcTime;
    }
  }
}
