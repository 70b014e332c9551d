using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a complex field.
	/// </summary>
	public class ComplexField : ContentRange, IBrowsable<ComplexField>
	{
		private bool? locked;
		private bool? dirty;
		private FieldCodeCollection _codeFields;
		private PersistentRange _persistentRange;
		private FieldChar separator;
		private string customData;

		internal ComplexField(Body body)
			: base(body)
		{
		}

		/// <summary>
		/// Gets the previous <see cref="ComplexField"/> in the client owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public ComplexField Previous
		{
			get
			{
				var type = this.BeginChar;
				type = ParentBody.findPreviousContentByDoubleLinkedList<FieldChar>(type.Start);
				// Separator and end chars also appear as FieldChars, so only a Begin char marks
				// another field.
				while (type != null && type.Type != FieldCharType.Begin)
				{
					type = ParentBody.findPreviousContentByDoubleLinkedList<FieldChar>(type.Start);
				}
				return type?.Field;
			}
		}

		/// <summary>
		/// Gets the next <see cref="ComplexField"/> in the client owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public ComplexField Next
		{
			get
			{
				var type = this.BeginChar;
				// Searches from the end of the begin char, so this field's own begin char is
				// skipped.
				type = ParentBody.findNextContentByDoubleLinkedList<FieldChar>(type.End);
				while (type != null && type.Type != FieldCharType.Begin)
				{
					type = ParentBody.findNextContentByDoubleLinkedList<FieldChar>(type.Start);
				}
				return type?.Field;
			}
		}

		/// <summary>
		/// Gets or sets a value which indicates whether the field's contents must be recalculated so they are up to date.
		/// <para>
		/// Specifying <c>Dirty = true</c> has the same effect as specifying the \*Dirty switch for this field.
		/// For more information on that switch, see
		/// <see href="https://support.microsoft.com/en-us/office/field-codes-dirty-509b3753-987c-45e6-be09-e5a4e1da706f">Field codes: Dirty</see>.
		/// </para>
		/// </summary>
		public bool IsDirty
		{
			// An unset flag (null) reads as false; IsDirtySet tells unset from an explicit false.
			get => dirty == true;
			set => dirty = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this field is locked.
		/// <para>
		/// Specifying <c>Locked = true</c> has the same effect as specifying the \*Lock switch for this field.
		/// For more information on that switch, see
		/// <see href="https://support.microsoft.com/en-us/office/field-codes-lock-8b4e8d70-7cba-4de2-bbd0-13af8ea8fc06">Field codes: Lock</see>.
		/// </para>
		/// </summary>
		public bool Locked
		{
			get => locked == true;
			set => locked = value;
		}

		/// <summary>
		/// Gets or sets the field code of this field.
		/// </summary>
		public string Code
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				// Reads through the persistent range from after the begin char up to the separator
				// or end char.
				var fieldCodes = new RangeObjectEnumerator<FieldCode>(PersistedResult);
				while (fieldCodes.MoveNext())
				{
					fieldCodes.Current.AppendText(sb);
				}
				return sb.ToString();
			}
			set
			{
				// A null value is stored as an empty code.
				value = value ?? string.Empty;
				var codes = CodeFields.ToArray();
				if (codes.Length == 0)
				{
					CodeFields.Add(value);
				}
				else
				{
					// The whole code goes into the first code element and any later ones are
					// removed, leaving exactly one.
					codes[0].Value = value;
					// delete other code fields
					for (int i = 1; i < codes.Length; i++)
					{
						// Deletes the whole run holding each extra code, not only the code text.
						codes[i].ParentRun.Delete();
					}
				}
			}
		}

		/// <summary>
		/// Gets a new <see cref="Range"/> which has the same client owner body, start and end positions as this range.
		/// </summary>
		/// <returns>A new range that contains the whole field.</returns>
		public override Range GetRange()
		{
			// The range spans the runs holding the begin and end chars, not only the chars
			// themselves.
			return new Range(ParentBody, Start.ParentContent.Start, End.ParentContent.End);
		}

		/// <summary>
		/// Gets a new <see cref="Range"/> that contains all the content of the field code.
		/// </summary>
		/// <returns>A new range that contains the field code</returns>
		public Range GetCodeRange()
		{
			var start = Start.ParentContent.End;
			// Without a separator the code runs up to the end char.
			var end = SeparatorChar?.ParentContent.Start ?? End.ParentContent.Start;
			return new Range(ParentBody, start, end);
		}

		/// <summary>
		/// Gets a new <see cref="Range"/> that contains all the content of the field result.
		/// </summary>
		/// <returns>A new range that contains the field result</returns>
		public Range GetResultRange()
		{
			// Asking for the result adds a separator when none exists, so this call can change the
			// document.
			if (SeparatorChar == null)
			{
				Run run = GetCodeRange().Runs.Add();
				// The FieldChar constructor records itself as this field's SeparatorChar, so the
				// null-coalescing below never falls back.
				var sch = new FieldChar(ParentBody, this, FieldCharType.Separator);
				sch.Insert(run, InsertLocation.Start, false, false);
			}
			var start = SeparatorChar?.ParentContent.End ?? Start.ParentContent.End;
			var end = End.ParentContent.Start;
			return new Range(ParentBody, start, end);
		}

		/// <summary>
		/// Gets the begin character of this field.
		/// </summary>
		public FieldChar BeginChar => (FieldChar)Start;

		/// <summary>
		/// Gets the end character of this field.
		/// </summary>
		public FieldChar EndChar => (FieldChar)End;

		/// <summary>
		/// Gets the separator character of this field.
		/// </summary>
		public FieldChar SeparatorChar
		{
			get => separator;
			internal set => separator = value;
		}

		/// <summary>
		/// Gets a collection containing all the field codes in this field.
		/// </summary>
		public FieldCodeCollection CodeFields
		{
			get
			{
				if (_codeFields == null)
				{
					_codeFields = new FieldCodeCollection(this);
				}
				return _codeFields;
			}
		}

		/// <summary>
		/// A string in which you can put whatever you want.
		/// </summary>
		public string CustomData
		{
			get => customData;
			set => customData = value;
		}

		/// <summary>
		/// Deletes the contents of this field. This method won't delete the owner paragraph even though it becomes empty.
		/// </summary>
		public override void Delete()
		{
			// Removes everything from the begin run to the end run; the persistent range is
			// disposed once it has been used.
			var ppr = ParentBody.GetPersistentRange(BeginChar.ParentContent, EndChar.ParentContent);
			ppr.Delete();
			ppr.Dispose();
		}

		internal override ContentMark CreateStartMark(Body body) => new FieldChar(body, this, FieldCharType.Begin);
		internal override ContentMark CreateEndMark(Body body) => new FieldChar(body, this, FieldCharType.End);

		internal PersistentRange PersistedResult
		{
			get
			{
				// Built once from the separator state at first use.
				if (_persistentRange == null)
				{
					var start = BeginChar.ParentContent.End;
					var end = SeparatorChar?.ParentContent.Start ?? EndChar.ParentContent.Start;
					_persistentRange = ParentBody.GetPersistentRange(start, end);
				}
				return _persistentRange;
			}
		}

		internal override void RemoveMarks(bool update)
		{
			// Copied to an array first because removing codes changes the collection being
			// enumerated.
			foreach (var fc in CodeFields.ToArray())
			{
				// Each owner link is cleared before Remove, so FieldChar and FieldCode remove only
				// themselves instead of calling back into RemoveMarks.
				fc.Field = null;
				fc.Remove(true);
			}
			if (_persistentRange != null)
			{
				_persistentRange.Dispose();
			}
			if (SeparatorChar != null)
			{
				SeparatorChar.Field = null;
				SeparatorChar.Remove(true);
			}
			BeginChar.Field = null;
			BeginChar.Remove(true);
			EndChar.Field = null;
			EndChar.Remove(true);
		}

		/// <summary>
		/// Makes the field character at <paramref name="marker"/> the separator between the
		/// field's code and its result.
		/// </summary>
		/// <param name="marker">A marker of the separator character.</param>
		/// <param name="replaceExisting">When false, an existing separator is kept.</param>
		internal void SetSeparator(Marker marker, bool replaceExisting)
		{
			var separatorChar = marker?.Content as FieldChar;
			if (separatorChar == null)
				throw new ArgumentException(nameof(marker));
			if (separator != null && !replaceExisting)
				return;
			separator = separatorChar;
			separatorChar.Field = this;
		}

		internal bool IsDirtySet { get => dirty != null; }
		internal bool IsLockedSet { get => locked != null; }
	}
}
