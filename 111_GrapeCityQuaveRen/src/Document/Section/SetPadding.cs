using System.Globalization;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Contains settings for the padding of text
	/// </summary>
	public class SetPadding : CanvasItem
	{
		private PaddingEx _padding = PaddingEx.Empty;

		internal SetPadding(PaddingEx padding) :
			base(CanvasType.SetPadding)
		{
			_padding = padding;
		}

		/// <summary>
		/// Creates a new <see cref="SetPadding"/> with the same values as this instance and then returns the new object.
		/// </summary>
		/// <returns>The new <see cref="SetPadding"/> object</returns>
		public override CanvasItem Clone()
		{
			return new SetPadding(_padding);
		}

		/// <summary>
		/// Converts this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "SetPadding: {0}", _padding);
		}

		/// <summary>
		/// Gets or sets the value of the padding.
		/// </summary>
		/// <value>
		/// The value of the padding.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PaddingEx Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		/// <summary>
		/// Read a <see cref="SetPadding"/> instance from a <see cref="BinaryReader"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static SetPadding CreateRead(BinaryReader reader, short fileVersion)
		{
			SetPadding item = new SetPadding(PaddingEx.Empty);
			item.Read(reader, fileVersion);
			return item;
		}

		/// <summary>
		/// Read a <see cref="SetPadding"/> from a <see cref="BinaryReader"/>.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			int l = reader.ReadInt32();
			int t = reader.ReadInt32();
			int r = reader.ReadInt32();
			int b = reader.ReadInt32();
			_padding = new PaddingEx(l, t, r, b);
		}

		/// <summary>
		/// Write a <see cref="SetPadding"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_padding.Left);
			writer.Write(_padding.Top);
			writer.Write(_padding.Right);
			writer.Write(_padding.Bottom);
		}
	}
}
