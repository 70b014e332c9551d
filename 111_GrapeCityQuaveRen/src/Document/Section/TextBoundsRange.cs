using System.Globalization;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Contains settings for the text bounds range.
	/// </summary>
	public class TextBoundsRange : CanvasItem
	{
		internal TextBoundsRange(float startPos = 0, float endPos = 0) :
			base(CanvasType.TextBoundsRange)
		{
			StartPosition = startPos;
			EndPosition = endPos;
		}

		/// <summary>
		/// Creates a new <see cref="TextBoundsRange"/> with the same values as this instance and then returns the new object.
		/// </summary>
		/// <returns>The new <see cref="TextBoundsRange"/> object</returns>
		public override CanvasItem Clone()
		{
			return new TextBoundsRange(StartPosition, EndPosition);
		}

		/// <summary>
		/// Converts this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"Top: {0}, Bottom: {1}",
				StartPosition,
				EndPosition);
		}

		/// <summary>
		/// Gets or sets the value of the Text calculated startring point.
		/// </summary>
		/// <value>
		/// The value of the startring point.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float StartPosition { get; set; }

		/// <summary>
		/// Gets or sets the value of the Text calculated ending point.
		/// </summary>
		/// <value>
		/// The value of the ending point.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float EndPosition { get; set; }

		/// <summary>
		/// Read a <see cref="TextBoundsRange"/> instance from a <see cref="BinaryReader"/>.
		/// </summary>
		public static TextBoundsRange CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new TextBoundsRange();
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// Read a <see cref="TextBoundsRange"/> from a <see cref="BinaryReader"/>.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 12)
				return;

			StartPosition = reader.ReadSingle();
			EndPosition = reader.ReadSingle();
		}

		/// <summary>
		/// Write a <see cref="TextBoundsRange"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			if (fileVersion < 12)
				return;

			base.Write(writer, fileVersion);
			writer.Write(StartPosition);
			writer.Write(EndPosition);
		}
	}
}
