/*
 * Reads the shapeCollectionOption object and stores its snapMode as the sheet's ShapeSnapMode;
 * other properties are passed over, and when snapMode is absent ShapeSnapMode is not touched.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ShapeCollectionOptionReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public ShapeCollectionOptionReader(Worksheet3 sheet) : base()
		{
			this.PartName = "shapeCollectionOption";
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
				if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName || !object.Equals(reader.ReadRawString(), "snapMode"))
				{
					continue;
				}
				this.sheet.ShapeSnapMode = new int?(reader.ReadInt());
			}
			return;
		}
	}
}
