namespace C1.Win.Input
{
    using System.ComponentModel;

    /// <summary>
    /// Reads the value a data-bound list item holds under a member path ("Name" or "Address.City"), as combo box items
    /// take their display text and value from their data source's items.
    /// </summary>
    internal static class ReflectionHelper
    {
        /// <summary>
        /// The item itself for an empty path; null when a member along the path is missing or null.
        /// </summary>
        internal static object GetSubValue(object item, string memberPath)
        {
            if (item == null || string.IsNullOrEmpty(memberPath))
                return item;
            object value = item;
            foreach (string name in memberPath.Split('.'))
            {
                if (value == null)
                    return null;
                PropertyDescriptor property = TypeDescriptor.GetProperties(value).Find(name, true);
                if (property == null)
                    return null;
                value = property.GetValue(value);
            }
            return value;
        }
    }
}
