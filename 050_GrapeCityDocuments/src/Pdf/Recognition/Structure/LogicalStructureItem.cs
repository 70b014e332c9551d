using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Base class for logical structure items.
	/// </summary>
	public abstract class LogicalStructureItem
	{
		/// <summary>
		/// Holds the source structure item; Element casts it to StructElement.
		/// </summary>
		private protected StructTreeItem m_StructureItem;

	}
}
