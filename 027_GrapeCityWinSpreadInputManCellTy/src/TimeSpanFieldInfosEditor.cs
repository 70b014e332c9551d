/*
 * Supplies design-time collection editors for a time-span cell's input fields and display fields,
 * with rules on which field types may be added or removed. Each editor form passes menu updates to
 * the static helper. The helper collects the runtime types of the current fields and enables the
 * menu item only when the proposed type passes the matching check. The input-field form also
 * widens a removal that would leave a decimal field as the only input field, so that field is
 * removed as well.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TimeSpanCollectionEditorMenuHelper
    {
        /// <summary>
        /// The edited array in e.Value is used first, and a non-null value that is not a
        /// TimeSpanFieldInfo array disables the item. Without a value, the Fields of a
        /// GcTimeSpanCellType target are used, and any other target disables the item. A null menu
        /// or a null target leaves Enabled unchanged.
        /// </summary>
        public static void UpdateTimeSpanFieldInfosMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            if ((menu != null) && (e.Value != null))
            {
                TimeSpanFieldInfo[] array = (e.Value as TimeSpanFieldInfo[]);
                if (array != null)
                {
                    List<Type> list = new List<Type>(array.Length);
                    foreach (object obj in array)
                    {
                        list.Add(obj.GetType());
                    }
                    menu.Enabled = TimeSpanCollectionEditorMenuHelper.CheckTimeSpanNewFieldInfoValidity(list, e.Type);
                    return;
                }
                menu.Enabled = false;
                return;
            }
            else if ((menu != null) && (e != null) && (e.Target != null))
            {
                GcTimeSpanCellType gcTimeSpanCellType = e.Target as GcTimeSpanCellType;
                if (gcTimeSpanCellType != null)
                {
                    List<Type> list2 = new List<Type>(gcTimeSpanCellType.Fields.Count);
                    foreach (object obj2 in gcTimeSpanCellType.Fields)
                    {
                        list2.Add(obj2.GetType());
                    }
                    menu.Enabled = TimeSpanCollectionEditorMenuHelper.CheckTimeSpanNewFieldInfoValidity(list2, e.Type);
                    return;
                }
                menu.Enabled = false;
            }
        }

        /// <summary>
        /// Works like UpdateTimeSpanFieldInfosMenu, but reads DisplayFields and applies the
        /// display-field check.
        /// </summary>
        public static void UpdateTimeSpanDisplayFieldInfosMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            if ((menu != null) && (e.Value != null))
            {
                TimeSpanDisplayFieldInfo[] array = (e.Value as TimeSpanDisplayFieldInfo[]);
                if (array != null)
                {
                    List<Type> list = new List<Type>(array.Length);
                    foreach (object obj in array)
                    {
                        list.Add(obj.GetType());
                    }
                    menu.Enabled = TimeSpanCollectionEditorMenuHelper.CheckTimeSpanNewDisplayFieldInfoValidity(list, e.Type);
                    return;
                }
                menu.Enabled = false;
                return;
            }
            else if ((menu != null) && (e != null) && (e.Target != null))
            {
                GcTimeSpanCellType gcTimeSpanCellType = e.Target as GcTimeSpanCellType;
                if (gcTimeSpanCellType != null)
                {
                    List<Type> list2 = new List<Type>(gcTimeSpanCellType.DisplayFields.Count);
                    foreach (object obj2 in gcTimeSpanCellType.DisplayFields)
                    {
                        list2.Add(obj2.GetType());
                    }
                    menu.Enabled = TimeSpanCollectionEditorMenuHelper.CheckTimeSpanNewDisplayFieldInfoValidity(list2, e.Type);
                    return;
                }
                menu.Enabled = false;
            }
        }

        private static bool CheckTimeSpanNewFieldInfoValidity(List<Type> existTypes, Type newType)
        {
            // Literal and sign fields are accepted any number of times, because these tests come
            // before the duplicate test.
            if (newType == typeof(TimeSpanLiteralFieldInfo))
            {
                return true;
            }
            if (newType == typeof(TimeSpanSignFieldInfo))
            {
                return true;
            }
            // With no existing fields, every type except decimal is accepted, including a null
            // newType, since null differs from the decimal type.
            if (existTypes == null || existTypes.Count == 0)
            {
                return newType != typeof(TimeSpanDecimalFieldInfo);
            }
            if (newType == null)
            {
                return false;
            }
            // Every other type may appear once, so existing [Hour, Literal] rejects another Hour.
            if (existTypes.Contains(newType))
            {
                return false;
            }
            // A decimal field also needs a day, hour, minute or second field: existing [Hour,
            // Literal] gives true, while [Literal] gives false.
            if (newType == typeof(TimeSpanDecimalFieldInfo))
            {
                return !existTypes.Contains(newType) && (existTypes.Contains(typeof(TimeSpanDayFieldInfo)) || existTypes.Contains(typeof(TimeSpanHourFieldInfo)) || existTypes.Contains(typeof(TimeSpanMinuteFieldInfo)) || existTypes.Contains(typeof(TimeSpanSecondFieldInfo)));
            }
            return !existTypes.Contains(newType);
        }

        /// <summary>
        /// Only the decimal display field is limited, to one instance. Other display types, or a
        /// null type, are always allowed, and a null list allows decimal too.
        /// </summary>
        private static bool CheckTimeSpanNewDisplayFieldInfoValidity(List<Type> existTypes, Type newType)
        {
            return newType != typeof(TimeSpanDecimalDisplayFieldInfo) || (existTypes == null || !existTypes.Contains(newType));
        }
    }

    /// <summary>
    /// GetForm supplies the nested form, so menu enabling and removals follow the time-span rules
    /// of the helper.
    /// </summary>
    public class GcTimeSpanFieldInfosEditor : BaseCollectionEditor<TimeSpanFieldInfo>
    {
        public override string GetFormText()
        {
            return SR.GetString("FieldsEditor.FormText");
        }

        protected override CollectionEditor.CollectionForm GetForm()
        {
            return new GcTimeSpanFieldInfosEditor.CollectionEditorForm(this);
        }

        public override bool AddRangeForCollectionBase
        {
            get
            {
                return true;
            }
        }

        private class CollectionEditorForm : BaseCollectionEditor<TimeSpanFieldInfo>.FieldInfosCollectionEditorForm
        {
            public CollectionEditorForm(BaseCollectionEditor<TimeSpanFieldInfo> owner)
                : base(owner)
            {
            }

            internal override void OnUpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
            {
                TimeSpanCollectionEditorMenuHelper.UpdateTimeSpanFieldInfosMenu(menu, e);
            }

            /// <summary>
            /// For a removal, the remaining fields are worked out as e.Fields minus e.ChangeFields.
            /// If exactly one input field would remain and it is a decimal field, that field is
            /// appended to e.ChangeFields. Example: with fields [Hour, Decimal], removing Hour
            /// makes ChangeFields [Hour, Decimal].
            /// </summary>
            internal override void OnFieldInfosCollectionChanging(object sender, FieldsCollectionChangeEventArgs<TimeSpanFieldInfo> e)
            {
                if (e.Action == CollectionChangeAction.Remove)
                {
                    // Each entry in ChangeFields removes only one matching occurrence.
                    List<TimeSpanFieldInfo> list = new List<TimeSpanFieldInfo>(e.Fields);
                    foreach (TimeSpanFieldInfo item in e.ChangeFields)
                    {
                        list.Remove(item);
                    }
                    List<TimeSpanFieldInfo> list2 = list.FindAll((TimeSpanFieldInfo field) => field is TimeSpanInputFieldInfo);
                    if (list2.Count == 1 && list2[0].GetType() == typeof(TimeSpanDecimalFieldInfo))
                    {
                        // A new array one slot longer is built, with the decimal field placed
                        // last.
                        TimeSpanFieldInfo[] array = new TimeSpanFieldInfo[e.ChangeFields.Length + 1];
                        e.ChangeFields.CopyTo(array, 0);
                        array[array.Length - 1] = list2[0];
                        e.ChangeFields = array;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The display-field editor does not override AddRangeForCollectionBase and adjusts no
    /// removals; it applies only the display-field menu rule.
    /// </summary>
    public class GcTimeSpanDisplayFieldInfosEditor : BaseCollectionEditor<TimeSpanDisplayFieldInfo>
    {
        public override string GetFormText()
        {
            return SR.GetString("DisplayFieldsEditor.FormText");
        }

        protected override CollectionEditor.CollectionForm GetForm()
        {
            return new GcTimeSpanDisplayFieldInfosEditor.CollectionEditorForm(this);
        }

        private class CollectionEditorForm : BaseCollectionEditor<TimeSpanDisplayFieldInfo>.FieldInfosCollectionEditorForm
        {
            public CollectionEditorForm(BaseCollectionEditor<TimeSpanDisplayFieldInfo> owner)
                : base(owner)
            {
            }

            internal override void OnUpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
            {
                TimeSpanCollectionEditorMenuHelper.UpdateTimeSpanDisplayFieldInfosMenu(menu, e);
            }
        }
    }
}
