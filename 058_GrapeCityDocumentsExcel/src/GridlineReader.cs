/*
 * Reads the gridline part, copying showVerticalGridline and showHorizontalGridline onto the sheet
 * view and then deriving ShowGridlines from both; the color value is read past and not used.
 */
namespace GrapeCity.Documents.Excel
{
	internal class GridlineReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public GridlineReader(Worksheet3 sheet) : base()
		{
			this.PartName = "gridline";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			int depth = reader.GetDepth();
			// Both start true, so a flag missing from the part does not turn gridlines off.
			bool showVertical = true;
			bool showHorizontal = true;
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
					case "color":
					{
						reader.Read();
						continue;
					}
					case "showVerticalGridline":
					{
						reader.Read();
						showVertical = System.Convert.ToBoolean(reader.ReadRaw());
						this.sheet.SheetView.ShowVerticalGridlines = new bool?(showVertical);
						continue;
					}
					case "showHorizontalGridline":
					{
						reader.Read();
						showHorizontal = System.Convert.ToBoolean(reader.ReadRaw());
						this.sheet.SheetView.ShowHorizontalGridlines = new bool?(showHorizontal);
						continue;
					}
				}
			}
			// True only when both flags are true. Example: showVerticalGridline false and no
			// horizontal flag gives false.
			this.sheet.SheetView.ShowGridlines = (showVertical ? showHorizontal : false);
			return;
		}
	}
}
