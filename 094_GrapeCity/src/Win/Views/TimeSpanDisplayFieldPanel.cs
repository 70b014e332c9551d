/*
 * Display panel for a time span editor that splits the editor's value across day, hour, minute,
 * second and decimal display fields. AssignValue runs from the constructor and before every
 * layout. An owner value change and any change to the field collection both trigger a layout, so
 * the fields are filled from the current value each time. The value is first rounded by half a
 * unit of the finest field type present. It then passes through the field groups from coarsest to
 * finest, and each group hands on what it leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    class TimeSpanDisplayFieldPanel : DisplayFieldPanel
    {
        #region Constructor
        public TimeSpanDisplayFieldPanel(TimeSpanEditor owner) : base(owner)
        {
            owner.ValueChanged += Owner_ValueChanged;
            AssignValue(Owner.Value);
        }
        #endregion

        public new TimeSpanEditor Owner
        {
            get
            {
                return base.Owner as TimeSpanEditor;
            }
        }

        #region EventHandler
        void Owner_ValueChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }
        #endregion

        protected override DisplayFieldCollection CreateDisplayFieldCollection()
        {
            return new TimeSpanDisplayFieldCollection(this);
        }

        protected virtual void AssignValue(TimeSpan? value)
        {
            var dayDisplayField = DisplayFields.FindAll<TimeSpanDayDisplayField>();
            var hourDisplayField = DisplayFields.FindAll<TimeSpanHourDisplayField>();
            var minuteDisplayField = DisplayFields.FindAll<TimeSpanMinuteDisplayField>();
            var secondDisplayField = DisplayFields.FindAll<TimeSpanSecondDisplayField>();
            var decimalDisplayField = DisplayFields.FindAll<TimeSpanDecimalDisplayField>();

            IList list = null;
            // Picks the finest field type present; the first field of that type sets the rounding
            // unit.
            if (decimalDisplayField.Count > 0)
            {
                list = decimalDisplayField;
            }
            else if (secondDisplayField.Count > 0)
            {
                list = secondDisplayField;
            }
            else if (minuteDisplayField.Count > 0)
            {
                list = minuteDisplayField;
            }
            else if (hourDisplayField.Count > 0)
            {
                list = hourDisplayField;
            }
            else if (dayDisplayField.Count > 0)
            {
                list = dayDisplayField;
            }
            if (list != null)
            {
                if (value != null)
                {
                    var displayField = list[0] as TimeSpanInputDisplayField;
                    // Half of what one unit of that field converts to is added away from zero, so
                    // a field that drops partial units lands on the nearest one. If one unit is a
                    // minute, 1:29:40 becomes 1:30:10, and negative spans move the same half unit
                    // further below zero.
                    var offset = displayField.ToTimeSpan(displayField.ToInnerValue(1).Value / 2d);
                    if (value.Value >= TimeSpan.Zero)
                    {
                        value = value.Value.Add(offset);
                    }
                    else
                    {
                        value = value.Value.Add(-offset);
                    }
                }
                // Each field in a group starts from the same input, so several fields of one type
                // show the same part. What the last field of a group leaves goes to the next
                // group, and an empty group passes the value on unchanged. A null value skips the
                // rounding and reaches every field as null.
                TimeSpan? remainder = value;
                foreach (var field in dayDisplayField)
                {
                    remainder = value;
                    field.AssignValue(ref remainder);
                }
                value = remainder;
                foreach (var field in hourDisplayField)
                {
                    remainder = value;
                    field.AssignValue(ref remainder);
                }
                value = remainder;
                foreach (var field in minuteDisplayField)
                {
                    remainder = value;
                    field.AssignValue(ref remainder);
                }
                value = remainder;
                foreach (var field in secondDisplayField)
                {
                    remainder = value;
                    field.AssignValue(ref remainder);
                }
                value = remainder;
                foreach (var field in decimalDisplayField)
                {
                    remainder = value;
                    field.AssignValue(ref remainder);
                }
            }
        }

        internal void AssignValueInternal(TimeSpan? value)
        {
            AssignValue(value);
        }

        protected override void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Unlike the base, this requests layout even when the panel is not shown.
            PerformLayout();
        }

        #region OverRide
        protected override void OnLayout(EventArgs e)
        {
            // Fields are filled from the owner's current value before the base lays them out.
            AssignValue(Owner.Value);
            base.OnLayout(e);
        }
        #endregion
    }
}
