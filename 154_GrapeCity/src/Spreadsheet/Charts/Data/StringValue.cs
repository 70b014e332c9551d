/*
 * Represents one chart data point as its text plus its point index. An index of int.MinValue marks
 * the shared ReferenceError value. The point compares to an int by its index, so arrays ordered by
 * Index can be searched by position.
 */
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// Represents the value of a data point.
    /// </summary>
    internal struct StringValue : IComparable<int>
    {
        /// <summary>
        /// Has null text and gets int.MinValue as its index from the static constructor;
        /// IsReferenceError checks for that index.
        /// </summary>
        internal static StringValue ReferenceError;
        private string _value;
        private int _idx;

        static StringValue()
        {
            ReferenceError._idx = int.MinValue;
        }
        public StringValue(int idx, string text)
        {
            _idx = idx;
            _value = text;
        }

        internal bool IsReferenceError()
        {
            return _idx == int.MinValue;
        }

        /// <summary>
        /// Gets the text value of the data point.
        /// </summary>
        internal string Text { get { return _value; } }

        /// <summary>
        /// Gets the index of the data point.
        /// </summary>
        internal int Index { get { return _idx; } }

        /// <summary>
        /// When encapsulateValue is true the text goes into a v child; otherwise it is the content
        /// of pt itself.
        /// </summary>
        internal void Export(XmlWriter writer, string prefix, bool encapsulateValue)
        {
            writer.WriteStartElement(prefix, "pt", null);
            writer.WriteAttributeString("idx", _idx.ToString());
            if (encapsulateValue)
            {
                writer.WriteStartElement(prefix, "v", null);
                writer.WriteString(_value);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteString(_value);
            }
            writer.WriteEndElement();
        }

        int IComparable<int>.CompareTo(int other)
        {
            // Positive when this index is greater than other, negative when smaller, and zero when
            // equal.
            return _idx - other;
        }
    }
}
