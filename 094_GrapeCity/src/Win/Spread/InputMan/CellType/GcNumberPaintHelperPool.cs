/*
 * Caches GcNumber instances used to paint number cells, one for each distinct sequence of field
 * types. The cache is two parallel lists: position i in the key list holds the field types whose
 * helper sits at position i in the helper list. A cell type's fields are matched by count and by
 * the runtime type at each position. On a miss a new borderless, transparent helper without side
 * buttons is built, stored and returned.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class GcNumberPaintHelperPool
    {
        private List<List<Type>> _keys = new List<List<Type>>();
        private List<GcNumber> _paintHelpers = new List<GcNumber>();

        private List<List<Type>> Keys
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

        private List<GcNumber> PaintHelpers
        {
            get
            {
                if (_paintHelpers == null)
                {
                    _paintHelpers = new List<GcNumber>();
                }
                return _paintHelpers;
            }
        }

        /// <summary>
        /// Display fields take priority. Fields are used only when the cell type has no display
        /// fields. If both are empty, the key is an empty list, and it matches any earlier empty
        /// key.
        /// </summary>
        public GcNumber GetPaintHelper(GcNumberCellType gcNumberCellType)
        {
            System.Collections.IList fields;
            if (gcNumberCellType.DisplayFields.Count > 0)
            {
                fields = gcNumberCellType.DisplayFields;
            }
            else
            {
                fields = new List<NumberFieldInfo>(gcNumberCellType.Fields);
            }

            for (int i = 0; i < Keys.Count; i++)
            {
                // The first stored key with the same count and the same type at every position
                // wins. Field settings are not compared, so cell types whose fields have equal
                // types get the same helper.
                if (Keys[i].Count == fields.Count)
                {
                    bool itemEqual = true;
                    for (int j = 0; j < (Keys[i]).Count; j++)
                    {
                        if (Keys[i][j] != fields[j].GetType())
                        {
                            itemEqual = false;
                            break;
                        }
                    }
                    if (itemEqual)
                    {
                        return PaintHelpers[i];
                    }
                }
            }
            List<Type> key = new List<Type>();
            for (int i = 0; i < fields.Count; i++)
            {
                key.Add(fields[i].GetType());
            }

            GcNumber paintHelper = new GcNumberEditingControl();
            paintHelper.TextEditor.BackColor = System.Drawing.Color.Transparent;
            paintHelper.SideButtons.Clear();
            // Inner layout is suspended on the new helper and is not resumed in this method.
            paintHelper.SuspendInnerVisualLayout();
            // Display-field copies are made only in the display-field case. When the key came from
            // Fields, no fields are added to the helper here.
            if (gcNumberCellType.DisplayFields.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    paintHelper.DisplayFields.Add((fields[i] as DisplayFieldInfo).CreateEditingControlObject() as NumberDisplayField);
                }
            }
            // Both lists are appended together, which keeps each key at the same index as its
            // helper.
            Keys.Add(key);
            PaintHelpers.Add(paintHelper);
            return paintHelper;
        }
    }
}
