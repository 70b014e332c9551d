/*
 * Holds the date and time fields of an input cell and keeps their types consistent.
 * AddRange(string) lets DateFieldsBuilder turn a format into fields and hands them to the base
 * AddRange. OnValidateNewItems runs the base checks and then ValidateNewItemsType, a virtual hook
 * that the date-only and time-only collections replace with stricter rules. The rules here are one
 * field per type among input fields and no pairs that exclude each other, such as a year with an
 * era or a 24-hour field with a 12-hour or AM/PM field.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    
    public class DateTimeFieldCollection : FieldCollection<DateField>
    {
        #region コンストラクタ

        internal DateTimeFieldCollection(GrapeCity.Win.Views.DateFieldCollection fieldImps)
            : base(fieldImps)
        {
        }

        #endregion
        /// <summary>
        /// 書式文字列に基づいたDateFieldを追加します。
        /// </summary>
        public void AddRange(string format)
        {
            // Parsing the format is left entirely to DateFieldsBuilder; this overload only adds
            // the fields it returns.
            base.AddRange(DateFieldsBuilder.BuildFields(format));
        }
        #region Protected method

        protected override void OnValidateNewItems(object oldItem, object[] newItems)
        {
            // The base validation runs first, so its rules apply before the type rules below are
            // checked.
            base.OnValidateNewItems(oldItem, newItems);

            this.ValidateNewItemsType(oldItem, newItems);
        }

        #endregion


        #region Internal Method
        /// <summary>
        /// Virtual so that subclasses can narrow the allowed types; oldItem is the item being
        /// replaced, or one not in the list when adding.
        /// </summary>
        internal virtual void ValidateNewItemsType(object oldItem, object[] newItems)
        {
            List<Type> addingTypes = new List<Type>();
            for (int i = 0; i < newItems.Length; i++)
            {
                if (newItems[i] is DateInputField)
                    addingTypes.Add(newItems[i].GetType());
            }

            if (addingTypes.Count <= 0)
                return;

            // 未変更のFieldsと変更分のFieldのTypeが重複していないか確認
            List<Type> tempTypes = new List<Type>();
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                DateInputField field = this.InnerList[i] as DateInputField;
                // The replaced item is left out by reference, so putting a field of the same type
                // in its place is allowed.
                if (field != null && field != oldItem)
                    tempTypes.Add(field.GetType());
            }

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type field = addingTypes[i];
                // Adding each type to tempTypes after the check also rejects duplicates inside one
                // batch.
                if (tempTypes.Contains(field))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", field.Name));
                else
                    tempTypes.Add(field);
            }

            // Exclusion map: a key type cannot coexist with any type in its array. Example: the
            // collection holds DateShortHourField and DateHourField is added; the key
            // DateHourField lists DateShortHourField, which is in tempTypes, so
            // FieldIsExcludedByOther is thrown naming both. DateShortHourField and DateAmPmField
            // do not exclude each other.
            Dictionary<Type, Type[]> invisibleFields = new Dictionary<Type, Type[]>();
            invisibleFields.Add(typeof(DateEraField), new Type[] { typeof(DateYearField) });
            invisibleFields.Add(typeof(DateEraYearField), new Type[] { typeof(DateYearField) });
            invisibleFields.Add(typeof(DateYearField), new Type[] { typeof(DateEraField), typeof(DateEraYearField) });
            invisibleFields.Add(typeof(DateHourField), new Type[] { typeof(DateShortHourField), typeof(DateAmPmField) });
            invisibleFields.Add(typeof(DateShortHourField), new Type[] { typeof(DateHourField) });
            invisibleFields.Add(typeof(DateAmPmField), new Type[] { typeof(DateHourField) });

            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type[] internalTypes;
                // Lookups use the combined list of kept and new types, so a conflict within one
                // batch fails too.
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
