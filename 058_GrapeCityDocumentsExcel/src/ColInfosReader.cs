/*
 * Reads the colInfos array, one entry per column starting at column 0, where a null entry only
 * advances the column. ReadColumnInfo spreads each object's properties over several sheet stores:
 * tags go to Pivots.Columns, starSize to ColumnAxis2.TextRuns, hidden columns to HiddenRuns and
 * sizes to the sizes map. The remaining settings are gathered into a TextStyleSettings that is
 * added to Bindings.Columns only when one of them was set.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ColInfosReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		/// <summary>
		/// Created anew by each WriteTo call, mapping one-column runs to the size values read.
		/// </summary>
		private RangeMap<double> sizes;

		public ColInfosReader(Worksheet3 sheet) : base()
		{
			this.PartName = "colInfos";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			this.sizes = new RangeMap<double>();
			reader.ResolveStrings = this.PreserveRaw;
			int depth = reader.GetDepth();
			int column = 0;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Null)
				{
					column++;
				}
				else
				{
					// Tokens other than null or an object are skipped without advancing the
					// column. Example: [null, {"width":80}] leaves column 0 untouched and gives
					// column 1 a Scale of 80.
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
					{
						continue;
					}
					this.ReadColumnInfo(reader, column);
					column++;
				}
			}
			return;
		}

		private void ReadColumnInfo(JsonReaderBase reader, int column)
		{
			int depth = reader.GetDepth();
			TextStyleSettings settings = new TextStyleSettings();
			bool hasSettings = false;
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && depth == reader.GetDepth())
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
				switch (name)
				{
					case "colTag":
					{
						object tag = JsonModelHelper.ReadJsonValue(reader);
						this.sheet.Pivots.Columns.Add(0, column, tag);
						continue;
					}
					case "starSize":
					{
						this.sheet.ColumnAxis2.TextRuns.AssignAt(column, 1, reader.ReadString());
						continue;
					}
					case "visible":
					{
						// Only false hides the column (the writer's "visible": false); true needs nothing.
						if (reader.ReadBool())
						{
							continue;
						}
						this.sheet.ColumnAxis2.HiddenRuns.InsertMerge(column, 1);
						continue;
					}
					case "resizable":
					{
						bool? resizable = new bool?(reader.ReadBool());
						if (!resizable.HasValue)
						{
							continue;
						}
						settings.Visible = resizable.Value;
						hasSettings = true;
						continue;
					}
					case "pageBreak":
					{
						// The pageBreak value is consumed so the reader sits before the next
						// property, and is then dropped.
						reader.ReadBool();
						continue;
					}
					case "name":
					{
						settings.Format = reader.ReadString();
						hasSettings = true;
						continue;
					}
					case "displayName":
					{
						settings.Pattern = reader.ReadString();
						hasSettings = true;
						continue;
					}
					case "formatter":
					{
						settings.Label = reader.ReadString();
						hasSettings = true;
						continue;
					}
					case "width":
					{
						reader.Read();
						Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
						// Only numeric widths are kept; a string or null width leaves Scale unset.
						if (tokenType != Newtonsoft.Json.JsonToken.Float && tokenType != Newtonsoft.Json.JsonToken.Integer)
						{
							continue;
						}
						settings.Scale = new double?(System.Convert.ToDouble(reader.ReadRaw()));
						hasSettings = true;
						continue;
					}
					case "size":
					{
						reader.Read();
						if (reader.ReadRaw() == null)
						{
							continue;
						}
						double size = System.Convert.ToDouble(reader.ReadRaw());
						this.sizes.AddRange(column, 1, size, true);
						continue;
					}
					case "cellType":
					{
						// Setting Style does not set hasSettings, so a column whose only setting
						// is cellType adds nothing to Bindings.
						settings.Style = GrapeCity.Documents.Excel.AutoIo.JsonHelper.ReadJson<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec>(reader, new System.Func<Newtonsoft.Json.JsonReader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler, GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec>(GrapeCity.Documents.Excel.AutoIo.StyleJsonReader.ReadCellTypeChoice));
						continue;
					}
					default:
					{
						continue;
					}
				}
			}
			// colTag, starSize, visible and size go to their stores directly and never count
			// toward hasSettings.
			if (hasSettings)
			{
				this.sheet.Bindings.Columns.Add(0, column, settings);
			}
			return;
		}
	}
}
