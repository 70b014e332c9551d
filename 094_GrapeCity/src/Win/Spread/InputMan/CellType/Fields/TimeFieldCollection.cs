/*
 * Checks the fields added to a time-only collection: it collects the types of the DateInputField
 * items being added, refuses any date part, refuses a type already held by the fields that stay,
 * and refuses a 24-hour field next to a 12-hour or AM/PM field. It replaces the type check of
 * DateTimeFieldCollection, whose OnValidateNewItems calls it after the base validation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    internal sealed class TimeFieldCollection : DateTimeFieldCollection
    {
        #region コンストラクタ

        internal TimeFieldCollection(GrapeCity.Win.Views.DateFieldCollection fieldImps)
            : base(fieldImps)
        {
        }

        #endregion

        #region Internal Method
        /// <summary>
        /// Does not call the base version, so the year and era exclusion pairs are not used here;
        /// those types are refused outright below.
        /// </summary>
        internal override void ValidateNewItemsType(object oldItem, object[] newItems)
        {
            List<Type> addingTypes = new List<Type>();
            for (int i = 0; i < newItems.Length; i++)
            {
                // New items that are not DateInputField are not collected and pass unexamined.
                if (newItems[i] is DateInputField)
                    addingTypes.Add(newItems[i].GetType());
            }

            // Returns early when no input field is being added, without reading the existing
            // fields.
            if (addingTypes.Count <= 0)
                return;

            // 未変更のFieldsと変更分のFieldのTypeが重複していないか確認
            List<Type> tempTypes = new List<Type>();
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                DateInputField field = this.InnerList[i] as DateInputField;
                // The replaced item is left out by reference, so a field can be replaced by one of
                // its own type.
                if (field != null && field != oldItem)
                    tempTypes.Add(field.GetType());
            }

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type field = addingTypes[i];

                // These five date types are never allowed here; any of them throws, naming the
                // type and GcTime.
                if (field == typeof(DateYearField) || field == typeof(DateEraField) ||
                    field == typeof(DateEraYearField) || field == typeof(DateMonthField) ||
                    field == typeof(DateDayField))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.NotAllowedFieldType", field.Name, typeof(GcTime).Name));
                
                // Adding each accepted type to tempTypes also catches two fields of one type in
                // the same batch.
                if (tempTypes.Contains(field))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", field.Name));
                else
                    tempTypes.Add(field);
            }

            // A key type cannot share the collection with any type in its array. Example: the
            // collection holds DateAmPmField and DateHourField is added; DateHourField lists
            // DateAmPmField, so FieldIsExcludedByOther is thrown. DateShortHourField and
            // DateAmPmField may appear together.
            Dictionary<Type, Type[]> invisibleFields = new Dictionary<Type, Type[]>();
            invisibleFields.Add(typeof(DateHourField), new Type[] { typeof(DateShortHourField), typeof(DateAmPmField) });
            invisibleFields.Add(typeof(DateShortHourField), new Type[] { typeof(DateHourField) });
            invisibleFields.Add(typeof(DateAmPmField), new Type[] { typeof(DateHourField) });

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type[] internalTypes;
                // tempTypes holds the kept and the new types, so conflicts within one batch are
                // found as well.
                if (invisibleFields.TryGetValue(addingTypes[i], out internalTypes))
                {
                    for (int j = 0; j < internalTypes.Length; j++)
                    {
                        if (tempTypes.Contains(internalTypes[j]))
                            throw new InvalidOperationException(SR.GetString("InvalidOperationException.FieldIsExcludedByOther", addingTypes[i].Name, internalTypes[j].Name));
                    }
                }
            }
        }

        #endregion
    }
}
