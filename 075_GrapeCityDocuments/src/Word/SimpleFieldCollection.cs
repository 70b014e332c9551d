using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection containing all the simple fields in a <see cref="Range"/>.
	/// </summary>
	public class SimpleFieldCollection : ContentObjectCollection<SimpleField>
	{
		internal SimpleFieldCollection(RangeBase parentRange)
			: base(parentRange)
		{
		}

		internal SimpleFieldCollection(RangeBase parentRange, Func<ContentSource<SimpleField>> enumeratorCreator)
			: base(parentRange, enumeratorCreator)
		{
		}

		/// <summary>
		/// Adds a simple field after the last field in this collection and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <returns> The created field.</returns>
		public SimpleField Add(string code)
		{
			return Insert(code, InsertLocation.End);
		}

		/// <summary>
		/// Adds a simple field after the last field in this collection and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">The field result.</param>
		/// <returns>The created field.</returns>
		public SimpleField Add(string code, string result)
		{
			return Insert(code, result, InsertLocation.End);
		}

		/// <summary>
		/// Inserts a simple field in the specified position of this collection and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="location">Where the field will be inserted.</param>
		/// <returns> The created field.</returns>
		public SimpleField Insert(string code, InsertLocation location)
		{
			return Insert(code, null, location);
		}

		/// <summary>
		/// Inserts a simple field in the specified position of this collection and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">The field result.</param>
		/// <param name="location">Where the field will be inserted.</param>
		/// <returns> The created field.</returns>
		public SimpleField Insert(string code, string result, InsertLocation location)
		{
			// The field is inserted first; its code is set afterwards and the result run is added
			// inside it.
			var sf = Insert4(new SimpleField(Range.OwnerBody), location);
			sf.Code = code;
			// A null result leaves the field with no result run.
			if (result != null)
			{
				sf.GetRange().Runs.Insert(result, InsertLocation.End);
			}
			return sf;
		}

		internal bool CanInsert(InsertLocation location, out Exception lastException)
		{
			// Tries with a throwaway field to report whether an insert would succeed at that
			// location.
			return TryInsert(new SimpleField(Range.OwnerBody), location, out lastException);
		}
	}
}
