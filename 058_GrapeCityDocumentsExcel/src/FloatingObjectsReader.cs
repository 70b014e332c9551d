/*
 * Turns each object in the floatingObjects array into a PictureModel through PictureConverter,
 * re-serializing the full property set into PendingValues for any model whose TypeName is not "1".
 */
namespace GrapeCity.Documents.Excel
{
	internal class FloatingObjectsReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public FloatingObjectsReader(Worksheet3 sheet) : base()
		{
			this.PartName = "floatingObjects";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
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
				// One dictionary is reused, so it is cleared before each object's members are
				// read.
				properties.Clear();
				JsonModelHelper.ReadObjectMembers(properties, reader);
				PictureModel picture = PictureConverter.CreatePictureModel(this.sheet, properties);
				if (picture.TypeName != "1")
				{
					picture.PendingValues = Newtonsoft.Json.JsonConvert.SerializeObject(properties);
				}
				// Without IncludeStyles the model is still built but not added to
				// Workbook.Entries.
				if (!this.Workbook.OpenOptions.IncludeStyles)
				{
					continue;
				}
				this.Workbook.Entries.Add(picture);
			}
			return;
		}
	}
}
