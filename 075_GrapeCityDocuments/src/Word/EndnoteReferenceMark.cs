using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents an endnote reference mark in the body of the document where the associated endnote is shown.
	/// </summary>
	public class EndnoteReferenceMark : ContentObject, IBrowsable<EndnoteReferenceMark>
	{
		internal EndnoteReferenceMark(Body body)
			: base(body, true)
		{
		}

		/// <summary>
		/// Gets the previous endnote reference mark in the owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public EndnoteReferenceMark Previous => ParentBody.findPreviousContentByDoubleLinkedList<EndnoteReferenceMark>(Start);

		/// <summary>
		/// Gets the next endnote reference mark in the owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public EndnoteReferenceMark Next => ParentBody.findNextContentByDoubleLinkedList<EndnoteReferenceMark>(End);

		/// <summary>
		/// Gets the owner <see cref="Run"/> of this object.
		/// </summary>
		[Navigation]
		public Run ParentRun => ParentContent as Run;

		internal override ContentKind ContentKind => ContentKind.EndnoteReferenceMark;
		internal override Type[] AllowedParentTypes => endnoteReferenceMarkParentTypes;
		/// <summary>
		/// A clone carries no state, since the mark has no fields of its own.
		/// </summary>
		internal override ContentObject Clone(Body body) => new EndnoteReferenceMark(body);
		/// <summary>
		/// Only a Run may hold the mark.
		/// </summary>
		private static readonly Type[] endnoteReferenceMarkParentTypes = new Type[] { typeof(Run) };
	}
}
