using System.Globalization;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Contains settings for theLineSpacing of text
	/// </summary>
	public class SetLineSpacing : CanvasItem
	{
		private float _lineSpacing;

		internal SetLineSpacing(float lineSpacing) :
			base(CanvasType.SetLineSpacing)
		{
			_lineSpacing = lineSpacing;
		}

		/// <summary>
		/// Creates a new <see cref="SetLineSpacing"/> with the same values as this instance and then returns the new object.
		/// </summary>
		/// <returns>The new <see cref="SetLineSpacing"/> object</returns>
		public override CanvasItem Clone()
		{
			return new SetLineSpacing(_lineSpacing);
		}

		/// <summary>
		/// Converts this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "LineSpacing: {0}", _lineSpacing);
		}

		/// <summary>
		/// Gets or sets the value of the lineSpacing.
		/// </summary>
		/// <value>
		/// The value of the lineSpacing.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LineSpacing
		{
			get { return _lineSpacing; }
			set { _lineSpacing = value; }
		}

		/// <summary>
		/// Read a <see cref="SetLineSpacing"/> instance from a <see cref="BinaryReader"/>.
		/// </summary>
		public static SetLineSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new SetLineSpacing(0);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// Read a <see cref="SetLineSpacing"/> from a <see cref="BinaryReader"/>.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_lineSpacing = reader.ReadSingle();
		}

		/// <summary>
		/// Write a <see cref="SetLineSpacing"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_lineSpacing);
		}
	}
}
