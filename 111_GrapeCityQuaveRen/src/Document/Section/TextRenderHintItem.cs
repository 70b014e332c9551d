using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Describes an item that contains rendering hint for drawing text.
	/// </summary>
	public sealed class TextRenderHintItem : CanvasItem
	{
		private readonly TextRenderHint _hint;

		/// <summary>
		/// Creates a new <see cref="TextRenderHintItem"/> with none hints.
		/// </summary>
		internal TextRenderHintItem()
			: this(TextRenderHint.None)
		{ }

		/// <summary>
		/// Constructor for reading.
		/// </summary>
		/// <param name="hint">The new value of the hint flags.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextRenderHintItem(TextRenderHint hint)
			: base(CanvasType.TextRenderHint)
		{
			if ((int)hint > 0xFFFF)
				throw new ArgumentException("Hint value exceeds boundaries", "hint");

			_hint = hint;
		}

		/// <summary>
		///Gets the value of the hint flags for this item.
		/// </summary>
		public TextRenderHint Hint
		{
			get { return _hint; }
		}

		/// <summary>
		/// Creates a new <see cref="TextRenderHintItem"/> with the same values as this instance and then returns the new object.
		/// </summary>
		/// <returns>The new clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new TextRenderHintItem(_hint);
		}

		/// <summary>
		/// Writes a <see cref="TextRenderHintItem"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		/// <param name="writer">The <see cref="BinaryWriter"/> to write to.</param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.TextRenderHint, sizeof(ushort));
			writer.Write((ushort)_hint);
		}

		/// <summary>
		/// Returns a string representation of this value.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString()
		{
			return "TextRenderHint: " +
				string.Join(" | ",
				Enum.GetValues(typeof(TextRenderHint))
				.Cast<TextRenderHint>()
				.Where(hint => (_hint & hint) != 0)
				.Select(hint => hint.ToString())
				.ToArray());
		}

		/// <summary>
		/// Read a <see cref="TextRenderHintItem"/> from a <see cref="BinaryReader"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextRenderHintItem ReadContents(BinaryReader reader)
		{
			return new TextRenderHintItem((TextRenderHint)reader.ReadInt16());
		}
	}
}
