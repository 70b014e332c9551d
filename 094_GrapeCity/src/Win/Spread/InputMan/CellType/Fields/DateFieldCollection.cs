/*
 * Checks the fields added to a date-only collection: it collects the types of the DateInputField
 * items being added, refuses any time-of-day type, refuses any type already held by the fields
 * that stay, and refuses a year field next to an era or era-year field. It replaces the type check
 * of DateTimeFieldCollection, which its OnValidateNewItems calls after the base validation, so
 * these rules apply to every insert or replacement the base reports there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    internal sealed class DateFieldCollection : DateTimeFieldCollection
    {
        #region コンストラクタ

        internal DateFieldCollection(GrapeCity.Win.Views.DateFieldCollection fieldImps)
            : base(fieldImps)
        {
        }

        #endregion

        #region Internal Method
        /// <summary>
        /// Does not call the base version, so the hour and AM/PM exclusion pairs of
        /// DateTimeFieldCollection are not used here; those types are refused outright below
        /// instead.
        /// </summary>
        internal override void ValidateNewItemsType(object oldItem, object[] newItems)
        {
            List<Type> addingTypes = new List<Type>();
            for (int i = 0; i < newItems.Length; i++)
            {
                // New items that are not DateInputField are not collected, so they pass this check
                // unexamined.
                if (newItems[i] is DateInputField)
                    addingTypes.Add(newItems[i].GetType());
            }

            // With no input fields among the new items there is nothing to compare, so the method
            // returns without looking at the existing fields.
            if (addingTypes.Count <= 0)
                return;

            // 未変更のFieldsと変更分のFieldのTypeが重複していないか確認
            List<Type> tempTypes = new List<Type>();
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                DateInputField field = this.InnerList[i] as DateInputField;
                // The item being replaced is left out by reference, so replacing a DateYearField
                // with another DateYearField does not count as a duplicate.
                if (field != null && field != oldItem)
                    tempTypes.Add(field.GetType());
            }

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type field = addingTypes[i];

                // These are the five time-of-day field types; any one of them in the batch throws,
                // naming the type and GcDate.
                if (field == typeof(DateAmPmField) || field == typeof(DateHourField) ||
                    field == typeof(DateMinuteField) || field == typeof(DateSecondField) ||
                    field == typeof(DateShortHourField))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.NotAllowedFieldType", field.Name, typeof(GcDate).Name));

                // Each accepted type is added to tempTypes, so a duplicate inside the same batch
                // is caught as well: two DateMonthField items in one call make the second throw.
                if (tempTypes.Contains(field))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", field.Name));
                else
                    tempTypes.Add(field);
            }

            // Each key cannot share the collection with any type in its array; the pairs are
            // listed in both directions, so the result does not depend on which field came first.
            Dictionary<Type, Type[]> invisibleFields = new Dictionary<Type, Type[]>();
            invisibleFields.Add(typeof(DateEraField), new Type[] { typeof(DateYearField) });
            invisibleFields.Add(typeof(DateEraYearField), new Type[] { typeof(DateYearField) });
            invisibleFields.Add(typeof(DateYearField), new Type[] { typeof(DateEraField), typeof(DateEraYearField) });

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type[] internalTypes;
                // tempTypes now holds both the kept and the new types, so an era and a year added
                // together in one batch also fail.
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
