/*
 * Reads a pivot cache records part, importing one PivotCacheRecord per r element into an array
 * that is presized from the count attribute, grown by doubling and trimmed to the number of
 * records read. A root with no content yields null.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal sealed class PivotCacheRecordsReader : PackagePartReader<PivotCacheRecords>
  {
    [SecuritySafeCritical]
    public override unsafe PivotCacheRecords Load(PackagePart packagePart, ImportContext context, PivotCacheRecords pivotCacheRecords = null)
    {
      PivotCacheRecord[] records = null;
      using(XmlReader reader = GetReader(packagePart))
      {
        if(!reader.IsEmptyElement)
        {
          int length = 0;

          char[] inputBufferArray = new char[32767];

          // Passed by ref to each record's Import, so a value it updates while reading one record
          // carries over to the next.
          int defaultMembersCount = 1;

          // count is parsed straight from the attribute's raw characters; when the attribute is
          // missing, the array starts with 4 slots.
          int recordsCount;
          fixed(char* inputBuffer = inputBufferArray)
            recordsCount = reader.MoveToAttribute("count") ? Converter.ParseUInt32AsInt32Fast(inputBuffer, reader.ReadValueChunk(inputBufferArray, 0, 32767)) : 4;

          // The starting size is clamped to the range 1 to 65536, so count="0" gives 1 and
          // count="100000" gives 65536; further records still fit because the array doubles when
          // full.
          recordsCount = Math.Min(Math.Max(recordsCount, 1), 65536);

          records = new PivotCacheRecord[recordsCount];

          // The loop stops at the first node that is not an element, such as the root's end tag.
          while(reader.Read() && reader.NodeType == XmlNodeType.Element)
          {
            if(reader.LocalName == "r")
            {
              if(length == recordsCount)
                Array.Resize(ref records, recordsCount <<= 1);

              var record = new PivotCacheRecord();
              record.Import(reader, ref defaultMembersCount);

              records[length++] = record;
            }
            else OpenXmlHelper.IgnoreReadingElement(reader);
          }

          if(length != recordsCount)
            Array.Resize(ref records, length);
        }
      }

      return records is not null ? new PivotCacheRecords(records) : null;
    }
  }
}
