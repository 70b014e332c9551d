/*
 * Pairs a chart number format with a flag that says whether it is linked to the source data.
 * Formatting goes through a formatter built for the workbook's culture and format options. The
 * shared Default value is source-linked with no format code. It counts as empty, and empty values
 * export nothing.
 */
using System.Xml;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
	internal struct LinkedNumberFormat
	{
        /// <summary>
        /// Filled in by the static constructor, which sets it to source-linked with a null format
        /// code.
        /// </summary>
        internal static LinkedNumberFormat Default;

        internal bool SourceLinked { get; private set; }
        internal NumberFormat _numFmt;

        /// <summary>
        /// Builds the NumberFormat from the given format code.
        /// </summary>
        public LinkedNumberFormat(string formatCode, bool sourceLinked)
        {
            _numFmt = new NumberFormat(formatCode);
            this.SourceLinked = sourceLinked;
        }

        static LinkedNumberFormat()
        {
            Default.SourceLinked = true;
            Default._numFmt = new NumberFormat((string)null);
        }

        public string FormatCode { get { return _numFmt._formatString; } }

        public FormatResult Format(Workbook workbook, double value)
        {
            // Passes the instance field by reference so the static overload works on this struct's
            // own _numFmt.
            return Format(workbook, value, ref _numFmt);
        }

        internal static FormatResult Format(Workbook workbook, double value, ref NumberFormat numFmt)
        {
            // The formatter depends on the workbook's culture, so the same format code can produce
            // different output in different workbooks.
            IFormatter formatter = numFmt.GetFormatter(workbook, workbook._workbookSet.Culture);
            return formatter.Format(value, workbook.FormatOptions);
        }

        internal static FormatResult Format(Workbook workbook, object value, ref NumberFormat numFmt)
        {
            IFormatter formatter = numFmt.GetFormatter(workbook, workbook._workbookSet.Culture);
            return formatter.Format(value, workbook.FormatOptions);
        }

        public FormatResult Format(Workbook workbook, object value)
        {
            var formatter = _numFmt.GetFormatter(workbook, workbook._workbookSet.Culture);
            return formatter.Format(value, workbook.FormatOptions);
        }

        internal bool IsGeneralFormat(Workbook workbook)
        {
            var ci = workbook._workbookSet.Culture;

            var formatter = this._numFmt.GetFormatter(workbook, ci);
            // A format counts as general only when the formatter is general and does not also use
            // DBNum formatting.
            return formatter.IsGeneral() && !formatter.IsFormattedWithDBNum();
        }

        internal bool IsEmpty()
        {
            // Empty means source-linked with an empty format. A non-linked format is never empty,
            // even without a format code.
            return SourceLinked && _numFmt.IsEmpty();
        }

        internal void Export(XmlWriter writer, string prefix)
        {
            if (!this.IsEmpty())
            {
                writer.WriteStartElement(prefix, "numFmt", null);

                writer.WriteAttributeString("formatCode", this.FormatCode);
                // The boolean is written as "1" or "0".
                writer.WriteAttributeString("sourceLinked", this.SourceLinked ? "1" : "0");

                writer.WriteEndElement();
            }
        }
    }
}
