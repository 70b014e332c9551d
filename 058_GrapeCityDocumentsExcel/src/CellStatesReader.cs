/*
 * Reads the cellStates part, an object keyed by a numeric state whose values are objects keyed by
 * a numeric area, each holding an array of entries with a range and a style. WriteTo walks the two
 * key levels, and ReadStates turns each entry into a StyleKey built from the range and the
 * lossless style, filing it in sheet.Cache.PageBreaks under state, then area. Keys are parsed with
 * Convert.ToInt32, so a non-numeric key throws FormatException.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class CellStatesReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public CellStatesReader(Worksheet3 sheet) : base()
		{
			this.PartName = "cellStates";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			int depth = reader.GetDepth();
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
				// Example: {"3":{"0":[...]}} gives stateKey 3 here and areaKey 0 below.
				int stateKey = System.Convert.ToInt32(reader.ReadRaw());
				int stateDepth = reader.GetDepth();
				// Steps onto the state's StartObject, which has the property name's depth, so the
				// inner loop ends at that object's EndObject.
				reader.Read();
				while (reader.Read())
				{
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && stateDepth == reader.GetDepth())
					{
						break;
					}
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
					{
						continue;
					}
					int areaKey = System.Convert.ToInt32(reader.ReadRaw());
					CellStatesReader.ReadStates(this.sheet, reader, stateKey, areaKey);
				}
			}
			return;
		}

		private static void ReadStates(Worksheet3 sheet, JsonReaderBase reader, int stateKey, int areaKey)
		{
			while (reader.Read())
			{
				// Depth is read from the current token, so the check below matches the first
				// EndArray met at any level.
				int depth = reader.GetDepth();
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
				{
					continue;
				}
				int objectDepth = reader.GetDepth();
				CellRange4? range = null;
				GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style = null;
				while (reader.Read())
				{
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && objectDepth == reader.GetDepth())
					{
						break;
					}
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
					{
						string name = reader.ReadRaw() as string;
						if (name == "range")
						{
							reader.Read();
							range = JsonModelHelper.ReadRange(reader);
						}
						else if (name == "style")
						{
							style = GrapeCity.Documents.Excel.AutoIo.JsonHelper.ReadJson<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>(reader, new Func<Newtonsoft.Json.JsonReader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>(GrapeCity.Documents.Excel.AutoIo.StyleJsonReader.ReadLosslessStyle));
						}
					}
					// Every token read after both range and style are known adds a StyleKey; with
					// those two properties last in the object, that is a single add.
					if (!range.HasValue || style == null)
					{
						continue;
					}
					StyleKey styleKey = new StyleKey()
					{
						Range = range.Value,
						Style = style.Color,
						Protection = StyleConverter.ToStyleRecord(style),
						Format = StyleConverter.ToStyleModel(style)
					};
					// A missing state or area key gets a fresh container; an existing list is
					// appended to, so duplicate ranges are kept.
					Dictionary<int, Dictionary<int, List<StyleKey>>> states = sheet.Cache.PageBreaks;
					if (!states.ContainsKey(stateKey))
					{
						Dictionary<int, List<StyleKey>> areas = new Dictionary<int, List<StyleKey>>()
						{
							{ areaKey, new List<StyleKey>() { styleKey } }
						};
						states.Add(stateKey, areas);
					}
					else
					{
						Dictionary<int, List<StyleKey>> areas = states[stateKey];
						if (!areas.ContainsKey(areaKey))
						{
							areas.Add(areaKey, new List<StyleKey>()
							{
								styleKey
							});
						}
						else
						{
							areas[areaKey].Add(styleKey);
						}
					}
				}
			}
			return;
		}
	}
}
