using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a field code.
	///	<para>We can do searching: \h; specifying the format (e.g. number, general text): \* Upper, \* MERGEFORMAT; etc.</para>
	/// </summary>
	public class FieldCode : Text
	{
		private ComplexField field;

		internal FieldCode(Body body, string text, bool preserveSpace, ComplexField field)
			: base(body, text, preserveSpace)
		{
			Field = field;
		}

		/// <summary>
		/// Gets the owner complex field.
		/// </summary>
		public ComplexField Field
		{
			get => field;
			internal set => field = value;
		}

		/// <summary>
		/// Deletes the owner run.
		/// </summary>
		public override void Delete()
		{
			var fieldCode = this;
			// Deleting the last code of a field deletes the whole field.
			if (fieldCode.Field != null && fieldCode.Field.CodeFields.Count == 1)
			{
				fieldCode.Field.Delete();
			}
			else if (fieldCode.ParentRun.Children.Count() == 1)
			{
				fieldCode.ParentRun.Delete();
			}
			else
			{
				base.Remove(true);
			}
		}

		/// <summary>
		/// Throws.
		/// </summary>
		public override Text Split(int position) => throw new ContentNotSplittableException();

		internal override ContentKind ContentKind => ContentKind.FieldCode;
		internal override ContentObject Split2() => throw new ContentNotSplittableException();
		/// <summary>
		/// A clone belongs to no field and its null value becomes empty.
		/// </summary>
		internal override ContentObject Clone(Body body) => new FieldCode(body, Value ?? string.Empty, PreserveSpace, null);

		internal override void Remove(bool update)
		{
			// Removing the only code removes the field's marks as well.
			if (Field != null && Field.CodeFields.Count == 1)
			{
				Field.RemoveMarks(true);
			}
			else
			{
				base.Remove(true);
			}
		}
	}
}
