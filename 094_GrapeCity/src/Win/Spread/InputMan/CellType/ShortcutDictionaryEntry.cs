using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents an element of <see cref="ShortcutDictionary"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [TypeConverter (typeof(ShortcutDictionaryEntryConverter))]
    public class ShortcutDictionaryEntry
    {
        private Keys _key;
        private string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutDictionaryEntry"/> class.
        /// </summary>
        /// <param name="key">The key that starts the command.</param>
        /// <param name="value">The key command.</param>
        public ShortcutDictionaryEntry(Keys key, string value)
        {
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Gets the shortcut key.
        /// </summary>
        public Keys Key
        {
            get { return _key; }
        }

        /// <summary>
        /// Gets a value indicating an action of key.
        /// </summary>
        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Lets the designer write each entry as a call to the (Keys, string) constructor.
    /// </summary>
    internal class ShortcutDictionaryEntryConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ShortcutDictionaryEntry entry = value as ShortcutDictionaryEntry;
            if (entry != null && destinationType == typeof(InstanceDescriptor))
            {
                // The constructor looked up here must keep the (Keys, string) signature, or the
                // serialized code cannot be produced.
                ConstructorInfo constructorInfo =
                    typeof(ShortcutDictionaryEntry).GetConstructor(new Type[] { typeof(Keys), typeof(string) });
                return
                    new InstanceDescriptor(constructorInfo, new object[] { entry.Key, entry.Value });
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
