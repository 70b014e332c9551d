/*
 * Converts a form control's properties part into a ControlState and stores it in the workbook
 * context's FormControls map, keyed by the file name given at construction. WriteTo hands the
 * stream to a ControlPropertiesPart, creates the map on first use, and overwrites any entry
 * already under the same key.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.ControlProperties;
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel
{
    internal class ControlPropertiesPartLoader : JsonPartReader
    {
        private readonly string _fileNameWithoutExtension;

        public ControlPropertiesPartLoader(string fileNameWithoutExtension, WorkbookContext context)
        {
            // Rejects null or empty names, since the name serves as the dictionary key.
            if (string.IsNullOrEmpty(fileNameWithoutExtension))
            {
                throw new ArgumentException("'fileNameWithoutExtension' cannot be null or empty.", "fileNameWithoutExtension");
            }
            _fileNameWithoutExtension = fileNameWithoutExtension;
            base.Workbook = context;
        }

        /// <summary>
        /// Hides the base Workbook property, so inside this class Workbook means the key name and
        /// base.Workbook means the context.
        /// </summary>
        public new string Workbook => _fileNameWithoutExtension;

        public override void WriteTo(Stream stream)
        {
            var part = new ControlPropertiesPart();
            part.Write(stream);

            if (base.Workbook.FormControls == null) base.Workbook.FormControls = new Dictionary<string, ControlState>();
            // A part without Properties stores null under the key instead of skipping it.
            base.Workbook.FormControls[Workbook] = Convert(part.ControlProperties?.Properties);
        }

        private static ControlState Convert(ControlPropertySet xl)
        {
            if (xl == null)
                return null;

            // Enum fields are given Button, Unchecked and Single as fallbacks, ParseInt fields are
            // given "0", and ToNullableInt fields stay null when the source value is absent.
            var result = new ControlState()
            {
                ControlType  = ValueConversions.ParseEnum<LegacyControlKind>(xl.Name, LegacyControlKind.Button),
                Anchor       = ValueConversions.ParseEnum<CheckState>(xl.Title, CheckState.Unchecked),
                ScrollValue  = xl.Font?.ToNullableInt(),
                Macro        = xl.Text,
                ColumnOffset = xl.Border?.ToNullableInt(),
                RowOffset    = ValueConversions.ParseInt(xl.Tag, "0"),
                Caption      = xl.Label,
                AltText      = xl.Formula,
                TabIndex     = ValueConversions.ParseInt(xl.Format, "0"),
                Right        = xl.Fill?.ToNullableInt(),
                Row          = ValueConversions.ParseInt(xl.Value, "0"),
                Left         = xl.Line?.ToNullableInt(),
                Top          = xl.Shadow?.ToNullableInt(),
                Column       = ValueConversions.ParseInt(xl.Linked, "0"),
                Bottom       = xl.Alignment?.ToNullableInt(),
                Flags        = xl.Margin?.ToNullableInt(),
                ShapeFrame   = ValueConversions.ParseEnum<ListSelectionMode>(xl.Placeholder, ListSelectionMode.Single),
                ZIndex       = xl.Effects?.ToNullableInt()
            };

            if (xl.SelectedIndices != null)
            {
                // Indices are appended to the list the new ControlState already holds.
                result.SelectedIndices.AddRange(xl.SelectedIndices);
            }

            return result;
        }
    }
}
