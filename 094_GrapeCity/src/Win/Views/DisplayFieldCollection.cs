/*
 * Keeps a panel's child elements in step with its typed field collection. Each add, insert,
 * replace, remove and clear is mirrored into the owner's Children list, and most of them are
 * followed by a layout pass on the owner. The typed subclasses reject items of the wrong field
 * type during validation. The time-span variant also rebuilds a carry chain among its input fields
 * after every change, linking them from the smallest unit to the largest whatever their order in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Collections;
using System.Diagnostics.Contracts;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.Win.Views
{
    internal class DisplayFieldCollection : CollectionBase<DisplayField>
    {
        DisplayFieldPanel _owner;

        /// <summary>
        /// A null owner throws at once, so every later hook can use Owner without a null check.
        /// </summary>
        public DisplayFieldCollection(DisplayFieldPanel owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _owner = owner;
        }

        internal DisplayFieldPanel Owner
        {
            get { return _owner; }
        }

        #region Collection Mutation Interceptors

        /// <summary>
        /// Each added item is passed to the owner's Children, and layout runs only once after the
        /// whole range instead of once per item.
        /// </summary>
        protected override void OnAddRangeComplete(object[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                this.Owner.Children.Add(value[i] as IElement);
            }

            base.OnAddRangeComplete(value);

            this.Owner.PerformLayout();
        }

        /// <summary>
        /// The element is appended and then given the same index it has in this collection, so the
        /// child order matches the field order.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            IElement element = value as IElement;
            this.Owner.Children.Add(element);
            this.Owner.Children[element] = index;

            base.OnInsertComplete(index, value);

            this.Owner.PerformLayout();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            this.Owner.Children.Remove(value as IElement);

            base.OnRemoveComplete(index, value);

            this.Owner.PerformLayout();
        }

        /// <summary>
        /// A replacement swaps the old element for the new one and puts the new one at the index of
        /// the old.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            this.Owner.Children.Remove(oldValue as IElement);
            IElement newElement = newValue as IElement;
            this.Owner.Children.Add(newElement);
            this.Owner.Children[newElement] = index;

            base.OnSetComplete(index, oldValue, newValue);

            this.Owner.PerformLayout();
        }

        /// <summary>
        /// Children are emptied before the list itself is cleared, and layout waits for
        /// OnClearComplete, when no fields are left.
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();

            this.Owner.Children.Clear();
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();

            this.Owner.PerformLayout();
        }

        #endregion
    }

    internal class DateDisplayFieldCollection : DisplayFieldCollection
    {
        public DateDisplayFieldCollection(DateDisplayFieldPanel owner) : base(owner) { }

        /// <summary>
        /// Base validation runs first, and then any item that is not a DateDisplayField is refused
        /// with a localized message.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is DateDisplayField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "DateDisplayField"));
            }
        }
    }

    internal class NumberDisplayFieldCollection : DisplayFieldCollection
    {
        public NumberDisplayFieldCollection(NumberDisplayFieldPanel owner) : base(owner) { }

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is NumberDisplayField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "NumberDisplayField"));
            }
        }
    }

    internal class TimeSpanDisplayFieldCollection : DisplayFieldCollection
    {
        internal TimeSpanDisplayFieldCollection(TimeSpanDisplayFieldPanel owner) : base(owner) { }

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is TimeSpanDisplayField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "TimeSpanDisplayField"));
            }
        }

        /// <summary>
        /// Slots 0 to 4 hold the decimal, second, minute, hour and day fields. For a list holding
        /// hour, minute and decimal, the slots become [decimal, null, minute, hour, null], so
        /// decimal carries to minute, minute carries to hour, and hour gets none. If two fields
        /// share a type, the later one in the list takes the slot.
        /// </summary>
        protected override void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            TimeSpanInputDisplayField[] fields = new TimeSpanInputDisplayField[5];
            foreach (DisplayField item in base.List)
            {
                if (item is TimeSpanInputDisplayField)
                {
                    if (item is TimeSpanDecimalDisplayField)
                    {
                        fields[0] = item as TimeSpanDecimalDisplayField;
                    }
                    if (item is TimeSpanSecondDisplayField)
                    {
                        fields[1] = item as TimeSpanSecondDisplayField;
                    }
                    if (item is TimeSpanMinuteDisplayField)
                    {
                        fields[2] = item as TimeSpanMinuteDisplayField;
                    }
                    if (item is TimeSpanHourDisplayField)
                    {
                        fields[3] = item as TimeSpanHourDisplayField;
                    }
                    if (item is TimeSpanDayDisplayField)
                    {
                        fields[4] = item as TimeSpanDayDisplayField;
                    }
                }
            }

            TimeSpanInputDisplayField prevField = null;
            // Empty slots are skipped, so each field carries to the next larger unit that is
            // present.
            foreach (TimeSpanInputDisplayField field in fields)
            {
                if (field != null)
                {
                    if (prevField != null)
                    {
                        prevField.CarryField = field;
                    }
                    prevField = field;
                }
            }
            // The largest unit present is cleared, so a link left over from an earlier arrangement
            // is removed.
            if (prevField != null)
            {
                prevField.CarryField = null;
            }

            base.OnCollectionChanged(e);
        }
    }
}
