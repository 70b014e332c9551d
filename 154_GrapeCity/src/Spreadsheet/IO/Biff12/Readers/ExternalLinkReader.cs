/*
 * Reads the binary external-link part and fills the ExternalWorkbook of the given ExternalLink
 * with sheet names, cached cell values and defined names. It first lets the OpenXml reader settle
 * the link's physical path, then walks the records with nested loops. Each nested loop owns the
 * records between one begin record and its matching end record. The BrtSupTabs branch creates the
 * external worksheets that later BrtExternTableStart records refer to by position. From there it
 * goes on to read the cached tables and the defined names. Each name is stored on the external
 * workbook and also registered with the import context's BIFF12 data.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class ExternalLinkReader : PackagePartReaderBase<ExternalLink>
    {
        /// <summary>
        /// Returns the same ExternalLink instance it was given, possibly replaced by the path
        /// update below, after loading the records into its workbook.
        /// </summary>
        private protected override ExternalLink LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, ExternalLink externalLink)
        {
            // The link is passed by ref, so the path update may swap in another ExternalLink; its
            // Workbook is read only after this call.
            OpenXml.Readers.ExternalLinkReader.UpdateExternalLinkFromPhysicalPath(packagePart, context, ref externalLink);

            ExternalWorkbook externalWorkbook = externalLink.Workbook;

            // Read External Link
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    // A goto is needed to leave both the switch and the while loop at once; the
                    // method then returns the link.
                    case RecordType.BrtEndSupBook:
                        goto End;
                    case RecordType.BrtBeginSupBook:
                        {
                            // The link type decides how the two strings that follow are encoded:
                            // type 0 reads both as nullable wide strings, type 1 reads both as
                            // plain wide strings, and type 2 reads a nullable string and then a
                            // plain one. Any other type reads no strings.
                            short externalLinkType = record.ReadInt16();
                            string str2 = externalLinkType switch
                            {
                                0 => record.ReadXLNullableWideString(),
                                1 => record.ReadXLWideString(),
                                2 => record.ReadXLNullableWideString(),
                                _ => null,
                            };
                            string str3 = externalLinkType switch
                            {
                                0 => record.ReadXLNullableWideString(),
                                1 => record.ReadXLWideString(),
                                2 => record.ReadXLWideString(),
                                _ => null,
                            };
                        }
                        break;
                    case RecordType.BrtSupTabs:
                        // The sheet names follow as a count-prefixed list of wide strings.
                        int sheetCount = record.ReadInt32();
                        for (int i = 0; i < sheetCount; i++)
                        {
                            string sheetName = record.ReadXLWideString();

                            // Sheets are created in record order, so a sheet's position in this
                            // list is the index that later table records and name-scope values
                            // refer to.
                            externalWorkbook.CreateExternalWorksheet(externalWorkbook._ownerWorkbook._workbookSet.SharedWorkbook, null, sheetName);
                        }

                        // One ParsedFormula is built for the external workbook and reused by every
                        // defined-name formula below.
                        ParsedFormula parsedFormula = new ParsedFormula(ParsedFormula.ParsedType.ExternalName, externalWorkbook, context.Biff12Data);

                        // This loop has no case that ends it early, so it consumes records until
                        // the stream runs out; the outer loop then ends as well.
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtExternTableStart:
                                    {
                                        // Zero-based index into the worksheets created from
                                        // BrtSupTabs, followed by a flags byte.
                                        int index = record.ReadInt32();
                                        int flags = record.ReadByte();

                                        ExternalWorksheet externalSheet = externalWorkbook._externalWorksheets[index];
                                        // Bit 0 of the flags marks the sheet's cached data as a
                                        // refresh error.
                                        externalSheet._refreshError = (flags & 0x01) != 0;

                                        WorksheetDataStorage dataStorage = externalSheet._dataStorage;

                                        // Cell records carry only a column, so the row comes from
                                        // the last BrtExternRowHdr; cells that come before any
                                        // header are stored in row 0.
                                        int row = 0;
                                        while (record.MoveNextRecord())
                                        {
                                            switch (record.Type)
                                            {
                                                case RecordType.BrtExternTableEnd:
                                                    goto EndTable;
                                                case RecordType.BrtExternRowHdr:
                                                    row = record.ReadInt32();
                                                    break;
                                                case RecordType.BrtExternCellBlank:
                                                    {
                                                        int col = record.ReadInt32();
                                                        // A blank cell stores no value but is still marked
                                                        // as read, the same as the typed cells below.
                                                        externalSheet.MarkRead(row, col);
                                                    }
                                                    break;
                                                case RecordType.BrtExternCellReal:
                                                    {
                                                        int col = record.ReadInt32();
                                                        double rk = record.ReadXNum();

                                                        // The value is written into the column's storage at
                                                        // the current row, for example row 5 and col 2 puts
                                                        // the number in column 2 at row 5.
                                                        dataStorage.GetColumn(col).SetValue(row, rk);
                                                        externalSheet.MarkRead(row, col);
                                                    }
                                                    break;
                                                case RecordType.BrtExternCellBool:
                                                    {
                                                        int col = record.ReadInt32();
                                                        // Only a byte equal to 1 gives true; any other value
                                                        // gives false.
                                                        bool val = record.ReadByte() == 1;

                                                        dataStorage.GetColumn(col).SetValue(row, val);
                                                        externalSheet.MarkRead(row, col);
                                                    }
                                                    break;
                                                case RecordType.BrtExternCellError:
                                                    {
                                                        int col = record.ReadInt32();
                                                        CalcError error = record.ReadBErr();

                                                        dataStorage.GetColumn(col).SetValue(row, error);
                                                        externalSheet.MarkRead(row, col);
                                                    }
                                                    break;
                                                case RecordType.BrtExternCellString:
                                                    {
                                                        int col = record.ReadInt32();
                                                        string str = record.ReadXLWideString();

                                                        dataStorage.GetColumn(col).SetValue(row, str);
                                                        externalSheet.MarkRead(row, col);
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                EndTable: ;
                                    break;
                                case RecordType.BrtSupNameStart:
                                    {
                                        // The scope stays null unless a BrtSupNameBits record
                                        // gives a sheet, which makes the name workbook-level. The
                                        // expression stays null unless a formula record appears.
                                        string definedName = record.ReadXLWideString();
                                        ExternalWorksheet scope = null;
                                        Expression expression = null;

                                        while (record.MoveNextRecord())
                                        {
                                            switch (record.Type)
                                            {
                                                case RecordType.BrtSupNameEnd:
                                                    goto EndDefinedName;
                                                case RecordType.BrtSupNameFmla:
                                                    // The shared ParsedFormula is refilled, and its
                                                    // Expression is taken at once, before the next name
                                                    // overwrites it.
                                                    record.ReadExternalNameFormula(ref parsedFormula);
                                                    expression = parsedFormula.Expression;
                                                    break;
                                                case RecordType.BrtSupNameBits:
                                                    // A 16-bit field is read past before the sheet
                                                    // index.
                                                    record.ReadUInt16();
                                                    int sheetIndex = record.ReadInt32();

                                                    // Sheet index 0 means no sheet scope; any other
                                                    // value is one-based, so 2 selects the worksheet
                                                    // created second, which is at index 1.
                                                    if (sheetIndex != 0)
                                                    {
                                                        scope = (ExternalWorksheet)externalWorkbook.GetWorksheetBase(sheetIndex - 1);
                                                    }
                                                    break;
                                            }
                                        }
                                    EndDefinedName:
                                        {
                                            // The name is built once its end record is reached,
                                            // even if no formula record came, in which case its
                                            // expression is null.
                                            ExternalDefinedName name = new ExternalDefinedName();
                                            name.Name = definedName;
                                            name._expression = expression;

                                            externalWorkbook._names.AddDefinedName(scope, name);

                                            // The same name object is also registered with the
                                            // BIFF12 import data under this external workbook's
                                            // index.
                                            context.Biff12Data.AddExternalDefinedName(externalWorkbook._workbookIndex, name);
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case RecordType.BrtSupNameStart:
                        // A defined name met at this level is not loaded; its records are skipped
                        // up to BrtSupNameEnd, including any nested value block up to its
                        // BrtSupNameValueEnd.
                        while (record.MoveNextRecord())
                        {
                            if (record.Type == RecordType.BrtSupNameEnd)
                                break;
                            if (record.Type == RecordType.BrtSupNameValueStart)
                            {
                                while (record.MoveNextRecord())
                                {
                                    if (record.Type == RecordType.BrtSupNameValueEnd)
                                        break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        End:
            return externalLink;
        }
    }
}
