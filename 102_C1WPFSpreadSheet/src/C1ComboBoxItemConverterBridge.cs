using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// The converter between a combo box's items and their text. It hands the work to the
    /// combo's ItemConverter when one is set; otherwise an item's text is its DisplayMemberPath
    /// value (or the item itself), and text converts back to the first item showing it.
    /// </summary>
    internal class C1ComboBoxItemConverterBridge : TypeConverter
    {
        private readonly C1ComboBox _comboBox;

        internal C1ComboBoxItemConverterBridge(C1ComboBox comboBox)
        {
            _comboBox = comboBox;
        }

        public TypeConverter Converter { get; set; }

        private TypeConverter Inner
        {
            get { return Converter != null && Converter != this ? Converter : null; }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || (Inner != null && Inner.CanConvertFrom(context, sourceType));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || (Inner != null && Inner.CanConvertTo(context, destinationType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (Inner != null && Inner.CanConvertTo(context, destinationType))
                return Inner.ConvertTo(context, culture, value, destinationType);

            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            return TextOf(value);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (Inner != null && Inner.CanConvertFrom(context, value == null ? typeof(object) : value.GetType()))
                return Inner.ConvertFrom(context, culture, value);

            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            foreach (object item in _comboBox.Items)
            {
                if (string.Equals(TextOf(item), text, StringComparison.CurrentCulture))
                    return item;
            }
            return null;
        }

        /// <summary>The item the text stands for, or null.</summary>
        internal object ConvertFromStringToItem(string text)
        {
            return ConvertFrom(null, CultureInfo.CurrentCulture, text);
        }

        private string TextOf(object item)
        {
            if (item == null)
                return string.Empty;

            object shown = string.IsNullOrEmpty(_comboBox.DisplayMemberPath)
                ? item
                : C1PropertyPathHelper.GetPropertyPathValue(item, _comboBox.DisplayMemberPath);
            return shown == null ? string.Empty : Convert.ToString(shown, CultureInfo.CurrentCulture);
        }
    }
}
