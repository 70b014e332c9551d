using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// The CalendarNoteItem class represents the held note quotations in the calendar NotesCollection collection.
    /// </summary>
    [TypeConverter(typeof(CalendarNoteItemConverter))]
    public class CalendarNoteItem
    {
        /// <summary>
        /// Initializes a new instance of the CalendarNoteItem class.
        /// </summary>
        /// <param name="key">Data identification</param>
        /// <param name="note">Notes</param>
        /// <param name="showHolidayName">Determines whether to show the name on holiday</param>
        public CalendarNoteItem(object key, CalendarNote note, bool showHolidayName)
        {
            Key = key;
            // The flag is stored on the note itself, so with a null note it is dropped and
            // ShowHolidayName reads false.
            Note = note;
            if (Note != null)
            {
                // This writes into the passed note, so every other holder of the same CalendarNote
                // sees the changed flag.
                Note.ShowHolidayName = showHolidayName;
            }
        }

        /// <summary>
        /// Gets the identification of the notes information.
        /// </summary>
        public Object Key { get; private set; }

        /// <summary>
        /// Holiday notes to be displayed on the calendar.
        /// </summary>
        public CalendarNote Note { get; private set; }

        /// <summary>
        /// Gets a value indicating whether showing the name on holiday.
        /// </summary>
        public bool ShowHolidayName => Note != null && Note.ShowHolidayName;

        /// <summary>
        /// Compares the receiver for equality with other objects.
        /// </summary>
        /// <param name="obj">The object with which to compare</param>
        /// <returns><c>true</c> if the objects are the same, <c>false</c> otherwise</returns>
        public override bool Equals(object obj)
        {
            // Two items are equal when key, note and flag all match; anything else falls back to
            // reference equality.
            CalendarNoteItem target = obj as CalendarNoteItem;
            if (target != null &&
                object.Equals(target.Key, Key) &&
                object.Equals(target.Note, Note) &&
                (ShowHolidayName == target.ShowHolidayName))
            {
                return true;
            }

            // Reached when fields differ, so this is true only if obj is this same instance.
            return base.Equals(obj);
        }

        /// <summary>
        /// Calculates a new hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Null key or note hashes as 0, matching Equals, which treats two nulls as equal.
            int keyHash = Key == null ? 0 : Key.GetHashCode();
            int noteHash = Note == null ? 0 : Note.GetHashCode();
            // XOR keeps equal items on equal hashes; a key and note with the same hash cancel to
            // 0, which only costs spread.
            return keyHash ^ noteHash ^ ShowHolidayName.GetHashCode();
        }
    }

    /// <summary>
    /// Converter class for CalendarNotesItem.
    /// </summary>
    internal class CalendarNoteItemConverter : TypeConverter
    {
        /// <summary>
        /// the object can be converted to another type, the return value.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides the context information</param>
        /// <param name="destinationType">the Type to which you want to convert this Type</param>
        /// <returns>true if converter can convert to the destination type, otherwise false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor support lets the form designer write this item as a constructor
            // call in generated code.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides the context information</param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed</param>
        /// <param name="value">The value of the Object to be converted</param>
        /// <param name="destinationType">the Type of the type to convert the object to</param>
        /// <returns>The converted object</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) throw new ArgumentNullException();

            if (destinationType == typeof(InstanceDescriptor)
                && value is CalendarNoteItem)
            {
                CalendarNoteItem item = (CalendarNoteItem)value;
                MemberInfo ctor;
                Type itemType = typeof(CalendarNoteItem);

                // The signature must match the public constructor exactly; if it changes, the
                // lookup yields null and the base converter is used.
                ctor = itemType.GetConstructor(new Type[] { typeof(object), typeof(CalendarNote), typeof(bool) });

                if (ctor != null)
                {
                    // Arguments follow constructor order; ShowHolidayName is passed so reloading
                    // reapplies it to the note.
                    return new InstanceDescriptor(ctor, new object[] { item.Key, item.Note, item.ShowHolidayName });
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
