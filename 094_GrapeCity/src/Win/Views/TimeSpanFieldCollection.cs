/*
 * Holds the fields of a TimeSpanEditor and accepts only TimeSpanField instances. Whenever a
 * collection change is reported, it first relinks the input fields into a carry chain from the
 * smallest unit to the largest, and only then notifies listeners.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// TimeSpanFieldのコレクションです。
    /// </summary>
    internal class TimeSpanFieldCollection : FieldCollection
    {
        /// <summary>
        /// TimeSpanFieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public TimeSpanFieldCollection(TimeSpanEditor owner)
            : base(owner)
        {
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/>
        /// </summary>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/></param>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Base validation runs first, then any value that is not a TimeSpanField is refused.
            if (!(value is TimeSpanField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "TimeSpanField"));
            }
        }

        /// <summary>
        /// 各入力フィールドの繰り上がり先フィールド(CarryField)を更新します。
        /// </summary>
        /// <param name="e">更新コレクションからのイベントデータ</param>
        protected override void OnCollectionChanged(System.ComponentModel.CollectionChangeEventArgs e)
        {
            // One slot per unit, smallest first: decimal, second, minute, hour, day. A later field
            // of the same kind in the list replaces an earlier one in its slot.
            TimeSpanInputField[] orderedFields = new TimeSpanInputField[5];
            foreach (Field field in this.List)
            {
                if (field is TimeSpanInputField)
                {
                    if (field is TimeSpanDecimalField)
                    {
                        orderedFields[0] = field as TimeSpanDecimalField;
                    }
                    if (field is TimeSpanSecondField)
                    {
                        orderedFields[1] = field as TimeSpanSecondField;
                    }
                    if (field is TimeSpanMinuteField)
                    {
                        orderedFields[2] = field as TimeSpanMinuteField;
                    }
                    if (field is TimeSpanHourField)
                    {
                        orderedFields[3] = field as TimeSpanHourField;
                    }
                    if (field is TimeSpanDayField)
                    {
                        orderedFields[4] = field as TimeSpanDayField;
                    }
                }
            }
            TimeSpanInputField prev = null;
            // Each present field carries into the next larger unit that is present, skipping empty
            // slots. For example, with only seconds, minutes and hours, seconds carry into minutes
            // and minutes into hours.
            foreach (TimeSpanInputField field in orderedFields)
            {
                if (field != null)
                {
                    if (prev != null)
                    {
                        prev.CarryField = field;
                    }
                    prev = field;
                }
            }
            // The largest present unit gets no carry target. With no input fields at all, nothing
            // is changed.
            if (prev != null)
            {
                prev.CarryField = null;
            }
            // Notification runs last, so handlers already see the updated carry links.
            base.OnCollectionChanged(e);
        }
    }
}
