using System;


// Disable warning CS1591 Missing XML comment for publicly visible type or member 'Type_or_Member'
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{

    /// <summary>
    /// An object that provides Name/Value pairs for a report item.
    /// </summary>
    [Serializable]
    public sealed class ReportItem
    {

        /// <summary>
        /// Only this assembly creates report items; Name and Value are fixed after construction.
        /// </summary>
        internal ReportItem(string name, object value)
        {
            Value = value;
            Name = name;
        }

        public object Value { get; private set; }
        public string Name { get; private set; }


        /// <summary>
        /// Access an internal property by name.
        /// Valid names are "Value" and "Name".
        /// </summary>
        /// <param name="name">Name of the internal ReportItem property to retrieve.</param>
        /// <returns>The value in the property.</returns>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public object this[string name]
        {
            get
            {
                // Names are compared ignoring case; anything besides "Value" and "Name" gives
                // null.
                if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase))
                    return Value;
                if (string.Equals(name, "Name", StringComparison.OrdinalIgnoreCase))
                    return Name;
                return null;
            }
        }
    }
}
