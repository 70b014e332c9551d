/*
 * Walks the rowInfos array from row 0, where a null entry or an object each takes one row, and
 * stores each object's starSize as a one-row text run; every other property is skipped. Example:
 * [null, {"starSize":...}] stores the value at row 1.
 */
namespace GrapeCity.Documents.Excel
{
	internal class RowInfosReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public RowInfosReader(Worksheet3 sheet) : base()
		{
			this.PartName = "rowInfos";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			int depth = reader.GetDepth();
			int row = 0;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
				{
					row++;
				}
				else
				{
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
					{
						continue;
					}
					this.ReadRowInfo(reader, row);
					row++;
				}
			}
			return;
		}

		private void ReadRowInfo(JsonReaderBase reader, int row)
		{
			// The run goes on the axis named ColumnAxis, indexed by the row number.
			AxisLayout axis = this.sheet.ColumnAxis;
			int depth = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName || !object.Equals(reader.ReadRaw() as string, "starSize"))
				{
					continue;
				}
				axis.TextRuns.AssignAt(row, 1, reader.ReadString());
			}
			return;
		}
	}
}
