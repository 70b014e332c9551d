using GrapeCity.Spreadsheet.IO.OpenXml;

#if INTERNAL_COMPILER
namespace GrapeCity.Spreadsheet.Compiler
#else
namespace GrapeCity.Spreadsheet
#endif
{
    /// <summary>
    /// Represents the enable status of the features.
    /// </summary>
    public sealed class Features
    {
        Workbook _workbook;

        internal Features(Workbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a default format is applied to cell on input.
        /// When the value is true, default format is applied when user inputs different value in cell.
        /// </summary>
        /// <value>
        /// <c>true</c> if a default format is applied, otherwise, <c>false</c>. The default value is <c>true</c>.
        /// </value>
        public bool AutoFormatting
        {
            get
            {
                return _workbook._featuresData.AutoFormatting;
            }
            set
            {
                _workbook._featuresData.AutoFormatting = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a range with empty style is strictly judged.
        /// </summary>
        /// <value>
        /// <c>true</c> if a range with empty style is strictly judged, otherwise, <c>false</c>.
        /// The default value is <c>false</c>.
        /// </value>
        /// <remarks>
        /// A range with empty style can be judged not empty if this property is <c>true</c>.
        /// </remarks>
        public bool StyleRangeStrict
        {
            get
            {
                return _workbook._featuresData.StyleRangeStrict;
            }
            set
            {
                _workbook._featuresData.StyleRangeStrict = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether invisible or empty range will be skipped during paste operations.
        /// </summary>
        /// <value>
        /// <c>true</c> if skip during paste operations, otherwise, <c>false</c>.
        /// The default value is <c>false</c>.
        /// </value>
        public bool PasteSkipInvisibleRange
        {
            get
            {
                return _workbook._featuresData.PasteSkipInvisibleRange;
            }
            set
            {
                _workbook._featuresData.PasteSkipInvisibleRange = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether invisible or empty range will be skipped during copy operations.
        /// </summary>
        /// <value>
        /// <c>true</c> if skip during copy operations, otherwise, <c>false</c>.
        /// The default value is <c>false</c>.
        /// </value>
        public bool CopySkipInvisibleRange
        {
            get
            {
                return _workbook._featuresData.CopySkipInvisibleRange;
            }
            set
            {
                _workbook._featuresData.CopySkipInvisibleRange = value;
            }
        }

        /// <summary>
        /// Gets or sets the pasting exceeded values.
        /// </summary>
        /// <value>
        /// One of the <see cref="T:PastingExceededValues" /> constants that configures the paste range to the selected range or adjusts the pasted data to the layout of the source range.
        /// The default value is <see cref="F:PastingExceededValues.Default" />.
        /// </value>
        public PastingExceededValues PastingExceededValues
        {
            get
            {
                return _workbook._featuresData.PastingExceededValues;
            }
            set
            {
                _workbook._featuresData.PastingExceededValues = value;
            }
        }

        internal struct FeaturesData
        {
            public bool AutoFormatting;
            public bool ExcelCompatibleKeyboardShortcuts;
            public bool PasteSkipInvisibleRange;
            public bool CopySkipInvisibleRange;
            public bool StyleRangeStrict;
            public PastingExceededValues PastingExceededValues;

            internal void ExportAttributes(System.Xml.XmlWriter writer)
            {
                writer.WriteAttributeString("aFmt", this.AutoFormatting ? "1" : "0");
                writer.WriteAttributeString("excelShortcuts", this.ExcelCompatibleKeyboardShortcuts ? "1" : "0");

                if (PasteSkipInvisibleRange)
                    writer.WriteAttributeString("pasteSkipHidden", "1");
                if (CopySkipInvisibleRange)
                    writer.WriteAttributeString("copySkipHidden", "1");
                if (StyleRangeStrict)
                    writer.WriteAttributeString("styleRangeStrict", "1");
                if (this.PastingExceededValues != PastingExceededValues.Default)
                    writer.WriteAttributeString("pastingExceededValues", ((int)this.PastingExceededValues).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            internal void ImportAttributes(System.Xml.XmlReader reader)
            {
                PasteSkipInvisibleRange = false;
                CopySkipInvisibleRange = false;
                this.PastingExceededValues = PastingExceededValues.Default;

                switch (reader.LocalName)
                {
                    case "aFmt":
                        this.AutoFormatting = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "excelShortcuts":
                        this.ExcelCompatibleKeyboardShortcuts = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "pasteSkipHidden":
                        PasteSkipInvisibleRange = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "copySkipHidden":
                        CopySkipInvisibleRange = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "styleRangeStrict":
                        StyleRangeStrict = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "pastingExceededValues":
                        this.PastingExceededValues = (PastingExceededValues)reader.ReadContentAsInt();
                        break;
                }
            }

        }
    }
}
