using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// TextBoundsRange is a <see cref="CanvasItem"/> that holds first and last position of a text chunk on the page.
	/// </summary>
	public class TextBoundsRange : CanvasItem
	{
		internal TextBoundsRange(float startPos = 0, float endPos = 0) : base(CanvasType.TextBoundsRange)
		{
			this.StartPosition = startPos;
			this.EndPosition = endPos;
		}

		/// <summary>
		/// Clone the instance into a new <see cref="TextBoundsRange"/> instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new TextBoundsRange(StartPosition, EndPosition);
		}

		/// <summary>
		/// Returns a string representation for this <see cref="TextBoundsRange"/> instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Top: {0}, Bottom: {1}",
				StartPosition, EndPosition);
		}

		/// <summary>
		/// Top position of the text chunk
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float StartPosition { get; set; }

		/// <summary>
		/// Bottom position of the text chunk
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float EndPosition { get; set; }

		/// <summary>
		/// Creates and reads TextBoundsRange instance
		/// </summary>
		/// <param name="reader">A reader to retrieve item structure</param>
		/// <param name="fileVersion">Represents the version of the CanvasItem.</param>
		/// <returns>A new instance of the <see cref="TextBoundsRange" /> class.</returns>
		public static TextBoundsRange CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new TextBoundsRange(0, 0);
			item.Read(reader, fileVersion);
			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 12)
				return;

			this.StartPosition = reader.ReadSingle();
			this.EndPosition = reader.ReadSingle();
		}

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
