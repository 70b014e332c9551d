using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection containing all the fields in a <see cref="Range"/>.
	/// </summary>
	public class ComplexFieldCollection : ContentRangeCollection<ComplexField>
	{
		internal ComplexFieldCollection(RangeBase parentRange) : base(parentRange)
		{
		}

		/// <summary>
		/// Adds a complex field after the last field in this collection and returns the created field,
		/// insert a field separator after the field code if you specified.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">The field result. Do not insert a field separator if the value is null.</param>
		/// <returns>The created field.</returns>
		public ComplexField Add(string code, string result = null)
		{
			return Insert(code, result, InsertLocation.End);
		}

		/// <summary>
		/// Inserts an empty complex field in the specified position of this collection
		/// and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="location">Where the field will be inserted.</param>
		/// <returns>The created field.</returns>
		public ComplexField Insert(string code, InsertLocation location)
		{
			return Insert(code, null, location);
		}

		/// <summary>
		/// Inserts a complex field in the specified position of this collection, insert a field separator after the field code
		/// if you specified, and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">The field result. Do not insert a field separator if the value is null.</param>
		/// <param name="location">Where the field will be inserted.</param>
		/// <returns>The created field.</returns>
		public ComplexField Insert(string code, string result, InsertLocation location)
		{
			// A null code becomes an empty field code, so a code run always exists.
			code = code ?? string.Empty;
			var field = new ComplexField(Range.OwnerBody);
			// Runs in order: begin char, code, optional separator and result text, end char.
			var run1 = Range.Runs.Insert(location);
			field.BeginChar.Insert(run1, InsertLocation.Start, true, false);
			var run2 = run1.GetRange().Runs.Insert(InsertLocation.After);
			// insert the field code
			var fc = new FieldCode(Range.OwnerBody, code, true, field);
			fc.Insert(run2, InsertLocation.Start, true, false);
			// With a null result no separator or result run is added and the end char goes right after the
			// code run.
			var run4 = run2;
			if (result != null)
			{
				var run3 = run2.GetRange().Runs.Insert(InsertLocation.After);
				var sep = new FieldChar(Range.OwnerBody, field, FieldCharType.Separator);
				sep.Insert(run3, InsertLocation.Start, true, false);
				run4 = run3.GetRange().Runs.Insert(result, InsertLocation.After);
			}
			var run5 = run4.GetRange().Runs.Insert(InsertLocation.After);
			field.EndChar.Insert(run5, InsertLocation.Start, true, false);
			return field;
		}

		internal bool CanInsert(InsertLocation location, out Exception lastException)
		{
			return Range.Runs.TryInsert(location, out lastException);
		}
	}
}
