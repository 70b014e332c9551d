/*
 * Wraps one TextRenderHint flag value as a canvas item. Write emits a two-byte payload after the
 * tagged header, and ReadContents rebuilds the item from that payload.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a render item for TextRenderHint property
	/// </summary>
	public sealed class TextRenderHintItem : CanvasItem
	{
		internal TextRenderHintItem()
			: this(TextRenderHint.None)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextRenderHintItem(TextRenderHint hint)
			: base(CanvasType.TextRenderHint)
		{
			// The hint is written as an unsigned 16-bit word, so wider values are rejected here
			// rather than cut short on write.
			if ((int)hint > ushort.MaxValue)
				throw new ArgumentException("Hint value exceeds boundaries", "hint");

			_hint = hint;
		}

		public TextRenderHint Hint
		{
			get { return _hint; }
		}

		public override CanvasItem Clone()
		{
			return new TextRenderHintItem(_hint);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.TextRenderHint, 2);
			writer.Write((ushort)_hint);
		}

		public override string ToString()
		{
			// Lists each defined flag that shares a bit with the hint, joined by " | ".
			// Zero-valued members never match, so an empty hint yields only the prefix.
			return "TextRenderHint: " + string.Join(" | ", Enum.GetValues(typeof(TextRenderHint))
																											.Cast<TextRenderHint>()
																											.Where(hint => (_hint & hint) != 0)
																											.Select(hint => hint.ToString())
																											.ToArray());
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextRenderHintItem ReadContents(BinaryReader reader)
		{
			return new TextRenderHintItem((TextRenderHint)reader.ReadInt16());
		}

		private readonly TextRenderHint _hint;
	}
}
