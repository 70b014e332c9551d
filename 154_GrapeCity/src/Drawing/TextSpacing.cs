using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// A spacing value with the unit encoded in the sign. Zero or positive means a percentage
    /// fraction, negative means an absolute amount, and NaN means unspecified.
    /// </summary>
    internal struct TextSpacing
    {
        /// <summary>
        /// Represents an instance of the <see cref="TextSpacing"/> structure whose members have their default values (the <see cref="Double.NaN"/> value to conform
        /// the unspecified state).
        /// </summary>
        internal static readonly TextSpacing Empty;
        private double _value;

        static TextSpacing()
        {
            Empty._value = double.NaN;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextSpacing"/> structure.
        /// </summary>
        /// <param name="spacing">The spacing value of either the percentage based or point based space reduction for a series of text paragraphs.</param>
        /// <param name="percentage">A value indicating whether a percentage or absolute value is specified: the value of <b>true</b> to indicate a percentage value, the value of <b>false</b> to indicate an absolute value.</param>
        public TextSpacing(double spacing, bool percentage)
        {
            this._value = percentage ? spacing : -spacing;
        }

        /// <summary>
        /// Gets the value of the spacing.
        /// </summary>
        /// <value>
        /// The spacing value of either the percentage based or point based space reduction for a series of text paragraphs.
        /// </value>
        public double Spacing => Math.Abs(this._value);

        /// <summary>
        /// Gets a value indicating whether the percentage or absolute value is specified.
        /// </summary>
        /// <value>
        /// <b>true</b> the value of a percentage, <b>false</b> the value of an absolute value.
        /// </value>
        public bool IsPercentage => this._value >= 0;

        /// <summary>
        /// Returns true when a value is present, not when the value is empty.
        /// </summary>
        internal bool IsEmpty()
        {
            return !double.IsNaN(this._value);
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string name)
        {
            // NaN means "not set" and writes nothing. Zero is written as a percentage.
            if (!double.IsNaN(this._value))
            {
                writer.WriteStartElement("a", name, null);
                writer.WriteStartElement("a", double.IsNaN(this._value) ? "buSzTx" : IsPercentage ? "spcPct" : "spcPts", null);
                if (!double.IsNaN(this._value))
                {
                    // Percentages are scaled by 100000, so 1.5 becomes "150000". Absolute values
                    // are written as their magnitude, so a stored -1200 becomes "1200".
                    writer.WriteAttributeString("val", ((long)(this._value < 0 ? -this._value : this._value * 100000)).ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the child of a spacing element such as lnSpc, then returns at the first
        /// EndElement. An unparsable val leaves the previous value in place.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            while (reader.Read())
            {
                var nodeType = reader.NodeType;
                if (nodeType != XmlNodeType.Element)
                {
                    if (nodeType != XmlNodeType.EndElement)
                        continue;
                    return;
                }

                bool isEmptyNow;
                switch (reader.LocalName)
                {
                    case "spcPct":
                        isEmptyNow = reader.IsEmptyElement;
                        // The percentage is stored as a fraction, so "150000" becomes 1.5.
                        if (long.TryParse(reader.GetAttribute("val"), out long percentX1000))
                        {
                            this._value = (double)percentX1000 / 100000;
                        }
                        if (isEmptyNow)
                        {
                            continue;
                        }
                        break;
                    case "spcPts":
                        isEmptyNow = reader.IsEmptyElement;
                        if (int.TryParse(reader.GetAttribute("val"), out int pts))
                        {
                            this._value = -pts;
                        }
                        if (isEmptyNow)
                        {
                            continue;
                        }
                        break;
                }
                // Non-empty or unknown children are skipped as whole subtrees so the loop resumes
                // after them.
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }
    }
}
