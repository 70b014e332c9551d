/*
 * Reads the outlineColumnOptions part into sheet.OutlineColumn: column index, flags, maximum
 * level, indicator images, an image list and the set of checked item ids. Image strings go through
 * ParseImage, and the data object is walked by ReadCheckedData. When IsStyleExcluded reports true,
 * every value is still read so the reader keeps its place, but nothing is stored.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;

namespace GrapeCity.Documents.Excel
{
	internal class OutlineColumnOptionsReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public OutlineColumnOptionsReader(Worksheet3 sheet) : base()
		{
			this.PartName = "outlineColumnOptions";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			bool skip = this.IsStyleExcluded();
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
				string name = reader.ReadRaw() as string;
				if (name == null)
				{
					continue;
				}
				switch (name)
				{
					case "columnIndex":
					{
						reader.Read();
						if (skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.ColumnIndex = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
						continue;
					}
					case "showImage":
					{
						reader.Read();
						if (skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.ShowImage = System.Convert.ToBoolean(reader.ReadRaw());
						continue;
					}
					case "images":
					{
						reader.Read();
						this.ReadImages(reader, skip);
						continue;
					}
					case "showCheckBox":
					{
						reader.Read();
						if (skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.ShowCheckBox = System.Convert.ToBoolean(reader.ReadRaw());
						continue;
					}
					case "showIndicator":
					{
						reader.Read();
						if (skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.ShowIndicator = System.Convert.ToBoolean(reader.ReadRaw());
						continue;
					}
					case "expandIndicator":
					{
						reader.Read();
						// A null or empty indicator string makes ParseImage return null, and the
						// indicator keeps its earlier value.
						Tuple<object, ImageType> tuple = this.ParseImage(reader.ReadRaw() as string);
						if (tuple == null || skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.ExpandIndicator = tuple;
						continue;
					}
					case "collapseIndicator":
					{
						reader.Read();
						Tuple<object, ImageType> tuple1 = this.ParseImage(reader.ReadRaw() as string);
						if (tuple1 == null || skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.CollapseIndicator = tuple1;
						continue;
					}
					case "maxLevel":
					{
						reader.Read();
						if (skip)
						{
							continue;
						}
						this.sheet.OutlineColumn.MaxLevel = System.Convert.ToInt32(reader.ReadRaw(), InvariantFormats.Provider);
						continue;
					}
					case "data":
					{
						reader.Read();
						this.ReadCheckedData(this.sheet, reader, skip);
						continue;
					}
				}
			}
			return;
		}

		private void ReadImages(JsonReaderBase reader, bool skip)
		{
			int depth = reader.GetDepth();
			while (reader.Read())
			{
				if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
				{
					break;
				}
				// Every array token goes through ParseImage, so a null or empty entry adds a null
				// tuple to Images when not skipped.
				Tuple<object, ImageType> tuple = this.ParseImage(reader.ReadRaw() as string);
				if (skip)
				{
					continue;
				}
				this.sheet.OutlineColumn.Images.Add(tuple);
			}
			return;
		}

		/// <summary>
		/// A string holding a comma and the text base64 is treated as a data URL: the text after
		/// the last comma is base64-decoded, throwing FormatException if malformed, and the image
		/// type is taken from the prefix by StyleWriter.ParseImageFormat. Any other string is kept
		/// as is with type PNG; for example "icon.png" gives ("icon.png", PNG).
		/// </summary>
		private Tuple<object, ImageType> ParseImage(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			Tuple<object, ImageType> tuple = null;
			int num = value.LastIndexOf(",", System.StringComparison.Ordinal);
			if (num == -1 || !value.Contains("base64"))
			{
				tuple = new Tuple<object, ImageType>(value, ImageType.PNG);
			}
			else
			{
				byte[] numArray = System.Convert.FromBase64String(value.Substring(num + 1));
				ImageType imageType = ChartTypeHelper.FromModelImageType(StyleWriter.ParseImageFormat(value));
				tuple = new Tuple<object, ImageType>(numArray, imageType);
			}
			return tuple;
		}

		private void ReadCheckedData(Worksheet3 sheet, JsonReaderBase reader, bool skip)
		{
			// The data object is keyed by item id, each value an object whose checked property is
			// read; only true adds the id to CheckedItems. Example: {"4":{"checked":true}} adds 4.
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
				int num = System.Convert.ToInt32(reader.ReadRaw());
				int itemDepth = reader.GetDepth();
				// Steps onto the item's StartObject, which shares the key's depth, so the inner
				// loop ends at that object's EndObject.
				reader.Read();
				while (reader.Read())
				{
					if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && itemDepth == reader.GetDepth())
					{
						break;
					}
					if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName || !object.Equals(reader.ReadRaw() as string, "checked"))
					{
						continue;
					}
					reader.Read();
					if (!skip && System.Convert.ToBoolean(reader.ReadRaw()))
					{
						sheet.OutlineColumn.CheckedItems.Add(num);
					}
				}
			}
			return;
		}

		private bool IsStyleExcluded()
		{
			// With no workbook or no open options, nothing is excluded.
			if (this.Workbook == null || this.Workbook.OpenOptions == null || this.Workbook.OpenOptions.IncludeStyles)
			{
				return false;
			}
			return true;
		}
	}
}
