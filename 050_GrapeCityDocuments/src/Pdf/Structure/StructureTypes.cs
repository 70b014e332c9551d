using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
	/// <summary>
	/// Represents an item that can be referenced from the structure tree.
	/// </summary>
	internal interface IContentItem : IPdfDict
	{
		/// <summary>
		/// Gets or sets the StructParent entry.
		/// </summary>
		int? StructParent { get; set; }
		/// <summary>
		/// Gets or sets the StructParents entry.
		/// </summary>
		int? StructParents { get; set; }
	}

	/// <summary>
	/// Standard structure types.
	/// </summary>
	internal static class StandardStructureTypes
	{
		/// <summary>
		/// An artifact.
		/// </summary>
		public const string Artifact = "Artifact";

		/// <summary>
		/// Grouping elements.
		/// </summary>
		internal static class GroupingElements
		{
			/// <summary>
			/// A complete document.
			/// </summary>
			public const string Document = "Document";
			/// <summary>
			/// A large division of a document.
			/// </summary>
			public const string Part = "Part";
			/// <summary>
			/// An article.
			/// </summary>
			public const string Art = "Art";
		}
	}
}
