namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Hands the "theme" part to the workbook theme reader using the host culture and this part's
	/// nesting index.
	/// </summary>
	internal class ThemeReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public ThemeReader(Worksheet3 sheet) : base()
		{
			this.PartName = "theme";
			this.sheet = sheet;
			this.Index = 2;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			(new ThemePartReader(this.Workbook.Host.RenderContext.Styles.ThemeSettings, this.Workbook.Host.Culture.Info, this.Index)).WriteTo(reader);
			return;
		}
	}
}
