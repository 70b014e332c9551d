namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>The relationships a sheet part gives its related parts, by their id, for the sheet's element to name.</summary>
	internal sealed class SheetRelationships
	{
		internal string DrawingRelationshipId { get; set; }

		internal string LegacyDrawingRelationshipId { get; set; }

		internal string LegacyDrawingHFRelationshipId { get; set; }
	}
}
