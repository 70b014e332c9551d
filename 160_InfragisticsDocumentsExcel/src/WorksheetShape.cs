namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a shape object in a <see cref="Worksheet"/>. A shape can be added to a <see cref="WorksheetShapeCollection"/>.
	/// </summary>
	public partial class WorksheetShape
	{
	}
}
