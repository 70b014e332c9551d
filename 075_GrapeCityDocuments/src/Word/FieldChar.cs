/*
 * Marks the begin, separator or end point of a ComplexField inside a run, and it is linked both
 * ways to its field.
 */
using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents the begin character or end character of a complex field.
	/// </summary>
	public class FieldChar : ContentMark
	{
		private ComplexField field;
		private readonly FieldCharType type;

		internal FieldChar(Body body, ComplexField field, FieldCharType type)
			: base(body, field)
		{
			this.type = type;
			Field = field;
			// A separator registers itself as its field's SeparatorChar, so GetResultRange finds
			// it.
			if (field != null)
			{
				if (type == FieldCharType.Separator)
				{
					field.SeparatorChar = this;
				}
			}
		}

		/// <summary>
		/// Gets the owner field.
		/// </summary>
		public ComplexField Field
		{
			get => field;
			internal set
			{
				field = value;
				if (field != null)
				{
					Attach(field);
				}
			}
		}

		/// <summary>
		/// Gets the char type.
		/// </summary>
		public FieldCharType Type { get => type; }

		internal override ContentKind ContentKind => ContentKind.FieldChar;
		internal override Type[] AllowedParentTypes => validParents;
		internal override ContentObject Clone(Body body) => new FieldChar(body, null, Type) { Reference = Reference };

		/// <summary>
		/// When a field owns this mark, all of that field's marks are removed together.
		/// ComplexField.RemoveMarks clears Field before it calls Remove, so each mark then falls to
		/// base.Remove and the calls do not recurse.
		/// </summary>
		internal override void Remove(bool update)
		{
			if (Field != null)
			{
				Field.RemoveMarks(true);
			}
			else
			{
				base.Remove(true);
			}
		}

		internal override void AppendText(StringBuilder sb)
		{
			switch (Type)
			{
				case FieldCharType.Begin:
					sb.Append("{");
					break;
				case FieldCharType.Separator:
					sb.Append("}");
					break;
				default:
					// An end mark closes the braces only when no separator has already written
					// "}".
					sb.Append(Field?.SeparatorChar != null ? string.Empty : "}");
					break;
			}
		}

		/// <summary>
		/// Only a separator is unanchored.
		/// </summary>
		internal override bool IsAnchored => Type != FieldCharType.Separator;
		private static readonly Type[] validParents = new Type[] { typeof(Run) };

		internal override bool MatchesStructure(ContentObject content)
		{
			var fc = (FieldChar)content;
			// Compares only the char type, not the field.
			return Type == fc.Type;
		}

		internal AdjustValueCollection Reference { get; set; }
	}
}
