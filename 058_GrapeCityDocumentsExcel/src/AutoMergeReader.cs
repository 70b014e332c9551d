/*
 * Reads the autoMerge part of a sheet's JSON into AutoMergeRangeInfo objects. WriteTo scans the
 * part object for an autoMergeRangeInfos property and hands its array to ReadRangeInfos, which
 * builds one AutoMergeRangeInfo per array object. Each object's range comes from ReadRangeValue,
 * its four numeric fields are cast to enums, and the finished info is appended to the sheet's
 * OutlineHolder.Groups. All three methods advance the same reader, so each must stop on the
 * closing token of what it read for the caller's loop to resume in step.
 */
namespace GrapeCity.Documents.Excel
{
	internal class AutoMergeReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public AutoMergeReader(Worksheet3 sheet) : base()
		{
			this.PartName = "autoMerge";
			this.sheet = sheet;
			// WriteTo stops at the EndObject whose depth equals Index, so the part's object is
			// expected to close at depth 2.
			this.Index = 2;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && this.Index == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName || !object.Equals(reader.ReadRaw() as string, "autoMergeRangeInfos"))
				{
					continue;
				}
				this.ReadRangeInfos(reader);
			}
			return;
		}

		private void ReadRangeInfos(JsonReaderBase reader)
		{
			// Taken on the property name, whose array value sits at this same depth, so the
			// array's EndArray matches here while each entry object opens and closes at depth + 1.
			int depth = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
				{
					continue;
				}
				AutoMergeRangeInfo info = new AutoMergeRangeInfo();
				while (reader.Read())
				{
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth + 1)
					{
						break;
					}
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
					{
						continue;
					}
					string name = reader.ReadRawString();
					if (name == null)
					{
						continue;
					}
					if (name == "range")
					{
						CellRange4? range = this.ReadRangeValue(reader);
						if (!range.HasValue)
						{
							continue;
						}
						info.Range = range.Value;
					}
					else if (name == "direction")
					{
						info.Direction = (SelectionDirection)System.Convert.ToInt32(reader.ReadInt());
					}
					else if (name == "mode")
					{
						info.Mode = (ProtectionMode)System.Convert.ToInt32(reader.ReadInt());
					}
					else if (name == "sheetArea")
					{
						info.SheetArea = (HitArea)System.Convert.ToInt32(reader.ReadInt());
					}
					else if (name == "selectionMode")
					{
						info.SelectionMode = (CellSource)System.Convert.ToInt32(reader.ReadInt());
					}
				}
				// The info is added even when some fields were absent; those fields keep whatever
				// the AutoMergeRangeInfo constructor gave them.
				this.sheet.OutlineHolder.Groups.Add(info);
			}
			return;
		}

		private CellRange4? ReadRangeValue(JsonReaderBase reader)
		{
			// Fields missing from the range object stay -1. Example:
			// {"row":2,"col":1,"rowCount":3,"colCount":4} gives CellRange4(2, 1, 3, 4).
			int row = -1;
			int column = -1;
			int rowCount = -1;
			int columnCount = -1;
			while (reader.Read())
			{
				// The opening StartObject fails the PropertyName test below and is skipped; the
				// first EndObject met ends the range.
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
				{
					continue;
				}
				string name = reader.ReadRaw() as string;
				if (name == null)
				{
					continue;
				}
				if (name == "row")
				{
					reader.Read();
					if (reader.ReadRaw() == null)
					{
						continue;
					}
					row = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
				}
				else if (name == "col")
				{
					reader.Read();
					if (reader.ReadRaw() == null)
					{
						continue;
					}
					column = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
				}
				else if (name == "rowCount")
				{
					reader.Read();
					rowCount = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
				}
				else
				{
					if (name != "colCount")
					{
						continue;
					}
					reader.Read();
					columnCount = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
				}
			}
			CellRange4 range = new CellRange4(row, column, rowCount, columnCount);
			return new CellRange4?(range);
		}
	}
}
