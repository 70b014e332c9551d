using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection containing all the <see cref="FieldCode"/>s in a <see cref="ComplexField"/>.
	/// </summary>
	public class FieldCodeCollection : ContentObjectCollection<FieldCode>
	{
		private ComplexField field;

		internal FieldCodeCollection(ComplexField field)
			: base(field.PersistedResult)
		{
			this.field = field;
		}

		internal FieldCodeCollection(ComplexField field, Func<ContentSource<FieldCode>> enumeratorCreator)
			: this(field)
		{
			this.rangeFactory = enumeratorCreator;
		}

		internal FieldCodeCollection(RangeBase parentRange, Func<ContentSource<FieldCode>> enumeratorCreator)
			: base(parentRange, enumeratorCreator)
		{
		}

		/// <summary>
		/// Adds a <see cref="FieldCode"/> after the last <see cref="FieldCode"/> in this collection
		/// and returns the created <see cref="FieldCode"/>.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <returns> The <see cref="FieldCode"/> that was added.</returns>
		public FieldCode Add(string code)
		{
			return Insert(code, null);
		}

		/// <summary>
		/// Inserts a <see cref="FieldCode"/> in the specified position and returns the created <see cref="FieldCode"/>.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="before">which existing field code included in this field the new field code should be inserted before,
		/// null to insert the new field code at the end of this field.</param>
		/// <returns> The <see cref="FieldCode"/> that was inserted.</returns>
		public FieldCode Insert(string code, FieldCode before)
		{
			// A code from another field cannot serve as an insert position.
			if (before != null && before.Field != field)
			{
				throw new InvalidInsertPositionException(string.Format(LocalizedMessages.Message058, "before"));
			}
			var run = new Run(Range.OwnerBody);
			if (before == null)
			{
				// Appended at the end of the code range, which ends before the separator or end
				// char.
				Range.Runs.Insert4(run, InsertLocation.End);
			}
			else
			{
				// Placed before the run that holds the given code.
				Range.Runs.Insert3(run, InsertLocation.Before, before.ParentContent.GetRange(), true);
			}
			var fc = new FieldCode(Range.OwnerBody, code, true, field);
			// A fresh run holds only this code.
			fc.Insert(run, InsertLocation.Start, false, false);
			return fc;
		}

		internal override ContentSource<FieldCode> CreateCursor()
		{
			// A supplied factory takes precedence over the field-filtered enumerator.
			if (this.rangeFactory != null)
				return rangeFactory();
			return new FieldCodeEnumerator(field, Range);
		}

		class FieldCodeEnumerator : RangeObjectEnumerator<FieldCode>
		{
			ComplexField field;

			public FieldCodeEnumerator(ComplexField field, RangeBase containerRange) : base(containerRange)
			{
				this.field = field;
			}

			protected override bool IsMatch(ContentObject content)
			{
				if (!base.IsMatch(content))
					return false;

				var fc = (FieldCode)content;
				// Only codes owned by this field match, so codes of nested fields in the same
				// range are skipped.
				return fc.Field == field;
			}
		}
	}
}
