/*
 * Decides whether a collection-editor menu entry for adding a field of type e.Type should be
 * enabled, for date cell fields and for number display fields. Each update method collects the
 * runtime types of the fields already present and passes them, with the requested type, to a
 * private check whose result becomes menu.Enabled. The date check lets literal fields in freely
 * and refuses duplicates. It also refuses year next to era or era-year, and hour next to short
 * hour or AM/PM. The number check refuses only a second decimal-part field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class CollectionEditorMenuHelper
    {
        public static void UpdateDateFieldInfosMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            if (menu != null && e.Value != null)
            {
                // An edited array in e.Value takes priority; any value that is not a
                // DateFieldInfo[] disables the entry instead of falling back to the target cell
                // type.
                DateFieldInfo[] infos = e.Value as DateFieldInfo[];
                if (infos != null)
                {                  
                    List<Type> existTypes = new List<Type>(infos.Length);
                    foreach (object info in infos)
                    {
                        existTypes.Add(info.GetType());
                    }
                    menu.Enabled = CheckDateNewFieldInfoValidity(existTypes, e.Type);
                }
                else
                {
                    menu.Enabled = false;
                }
            }
            else if (menu != null && e != null && e.Target != null)
            {
                // Reached when e.Value is null, so the existing types come from the target cell
                // type's own Fields collection.
                GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType celltype =
                    e.Target as GrapeCity.Win.Spread.InputMan.CellType.GcDateTimeCellType;
                if (celltype != null)
                {
                    List<Type> existTypes = new List<Type>(celltype.Fields.Count);
                    foreach (object info in celltype.Fields)
                    {
                        existTypes.Add(info.GetType());
                    }
                    menu.Enabled = CheckDateNewFieldInfoValidity(existTypes, e.Type);
                }
                else
                {
                    menu.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The order of tests matters: a literal is accepted before anything else, so any number of
        /// literals may be added; a null existing list means nothing can clash; a null requested
        /// type is refused.
        /// </summary>
        private static bool CheckDateNewFieldInfoValidity(List<Type> existTypes, Type newType)
        {
            if (newType == typeof(DateLiteralFieldInfo))
            {
                return true;
            }

            if (existTypes == null)
            {
                return true;
            }

            if (newType == null)
            {
                return false;
            }

            // Every non-literal field type may appear at most once.
            if (existTypes.Contains(newType))
            {
                return false;
            }

            // Conflict - Year and (Era and/or EraYear)
            // Conflict - Hour and/or ShortHour and/or AmPm
            Dictionary<Type, Type[]> conflict = new Dictionary<Type, Type[]>();
            // Each key lists the existing types that block adding it. E.g. existing
            // {DateYearFieldInfo} and new DateEraFieldInfo: the lookup yields {DateYearFieldInfo},
            // IndexOf finds it, and the result is false.
            conflict.Add(typeof(DateEraFieldInfo), new Type[] { typeof(DateYearFieldInfo) });
            conflict.Add(typeof(DateEraYearFieldInfo), new Type[] { typeof(DateYearFieldInfo) });
            conflict.Add(typeof(DateYearFieldInfo), new Type[] { typeof(DateEraFieldInfo), typeof(DateEraYearFieldInfo) });
            conflict.Add(typeof(DateHourFieldInfo), new Type[] { typeof(DateShortHourFieldInfo), typeof(DateAmPmFieldInfo) });
            conflict.Add(typeof(DateShortHourFieldInfo), new Type[] { typeof(DateHourFieldInfo) });
            conflict.Add(typeof(DateAmPmFieldInfo), new Type[] { typeof(DateHourFieldInfo) });

            Type[] existBreaks;

            // Types with no entry in the table pass once they are known not to be duplicates.
            if (conflict.TryGetValue(newType, out existBreaks))
            {
                foreach (Type existType in existTypes)
                {
                    if (Array.IndexOf<Type>(existBreaks, existType) != -1)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only the target's DisplayFields is consulted; e.Value is never read, and a target that
        /// is not a GcNumberCellType disables the entry.
        /// </summary>
        public static void UpdateNumberDisplayFieldsMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            if (menu != null && e != null)
            {
                GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType celltype =
                    e.Target as GrapeCity.Win.Spread.InputMan.CellType.GcNumberCellType;
                if (celltype != null)
                {
                    List<Type> existTypes = new List<Type>(celltype.DisplayFields.Count);
                    foreach (object info in celltype.DisplayFields)
                    {
                        existTypes.Add(info.GetType());
                    }
                    menu.Enabled = CheckNumerDisplayFieldsNewFieldValidity(existTypes, e.Type);
                }
                else
                {
                    menu.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Any display field type may be added, even repeatedly, except a second
        /// NumberDecimalPartDisplayFieldInfo.
        /// </summary>
        private static bool CheckNumerDisplayFieldsNewFieldValidity(List<Type> existTypes, Type newType)
        {
            return
                (
                newType != typeof(NumberDecimalPartDisplayFieldInfo) ||
                !existTypes.Contains(newType)
                );
        }
    }
}
