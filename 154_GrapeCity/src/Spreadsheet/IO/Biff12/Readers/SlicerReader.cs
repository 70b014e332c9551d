/*
 * Reads the binary slicer part and builds a Slicer from each BrtBeginSlicer record, linking it to
 * its slicer cache and style in the workbook. The other records are read past.
 */
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class SlicerReader : PackagePartReaderBase<Slicer>
    {
        private protected override Slicer LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, Slicer slicer)
        {
            Workbook workbook = context.Workbook;

            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtBeginSlicer:
                        {
                            slicer = new Slicer();

                            // Flag bits: 0x01 shows the header, 0x02 means a caption string is
                            // present, 0x04 means a style name is present, and 0x08 locks the
                            // slicer.
                            byte flags = record.ReadByte();
                            slicer.DisplayHeader = (flags & 0x01) != 0;
                            slicer.Locked = (flags & 0x08) != 0;

                            slicer.StartItemIndex = record.ReadInt32();
                            slicer.NumberOfColumns = record.ReadInt32();

                            // The fields are read in their fixed record order, so the item height
                            // has to be read past even though only the row height that follows is
                            // kept.
                            uint itemHeight = record.ReadUInt32();
                            // The row height is stored in EMUs and converted to pixels with the
                            // import context's unit converter.
                            slicer.RowHeight = context.UnitConverter.EmusToPixels(record.ReadUInt32());
                            slicer.Name = record.ReadXLWideString();
                            // The slicer cache name is read right after the slicer name and
                            // resolved against the workbook.
                            slicer.ImportSlicerCache(workbook, record.ReadXLWideString());

                            // The caption and style name are present only when their flag bits are
                            // set, and must be read in this order.
                            if ((flags & 0x02) != 0)
                            {
                                slicer._caption = record.ReadXLWideString();
                            }

                            if ((flags & 0x04) != 0)
                            {
                                slicer.ImportStyle(workbook, record.ReadXLWideString());
                            }

                            // The style is refined only after the optional style name has been
                            // imported.
                            slicer.RefineStyleAfterImport(workbook);
                        }
                        break;
                    case RecordType.BrtEndSlicer:
                        break;
                    case RecordType.BrtBeginSlicers:
                        break;
                }
            }

            return null;
        }
    }
}
