using System;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Describes an item that contains the new <see cref="WrapMode"/> and <see cref="bool"/> of kinsoku.
	/// </summary>
	public sealed class WrapModeItem : CanvasItem
	{
		private readonly WrapMode _mode;
		private readonly bool _kinsoku;
		private const int KinsokuMask = 0x8000;

		/// <summary>
		/// Constructor for reading.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WrapModeItem(WrapMode mode, bool enableKinsoku)
			: base(CanvasType.WrapMode)
		{
			if ((int)mode >= KinsokuMask)
				throw new ArgumentException("WrapMode value exceeds boundaries", "mode");

			_mode = mode;
			_kinsoku = enableKinsoku;
		}

		/// <summary>
		///Gets the value of the <see cref="WrapMode"/> field for this item.
		/// </summary>
		public WrapMode Mode
		{
			get { return _mode; }
		}

		/// <summary>
		///Gets the value of the kinsoku field for this item.
		/// </summary>
		public bool Kinsoku
		{
			get { return _kinsoku; }
		}

		/// <summary>
		/// Creates a new <see cref="WrapModeItem"/> with the same values as this instance and then returns the new object.
		/// </summary>
		/// <returns>The new clone of current item.</returns>
		public override CanvasItem Clone()
		{
			return new WrapModeItem(_mode, _kinsoku);
		}

		/// <summary>
		/// Writes a <see cref="WrapModeItem"/> instance to a <see cref="BinaryWriter"/>.
		/// </summary>
		/// <param name="writer">The <see cref="BinaryWriter"/> to write to.</param>
		/// <param name="fileVersion"></param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.WrapMode, sizeof(ushort));
			int mode = (int)_mode | (_kinsoku ? KinsokuMask : 0);
			writer.Write((ushort)mode);
		}

		/// <summary>
		/// Returns a string representation of this value.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString()
		{
			return string.Format("WrapMode: {0}, Kinsoku: {1}", _mode.ToString(), _kinsoku);
		}

		/// <summary>
		/// Read a <see cref="WrapModeItem"/> from a <see cref="BinaryReader"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static WrapModeItem ReadContents(BinaryReader reader)
		{
			ushort combined = reader.ReadUInt16();
			bool kinsoku = ((combined & KinsokuMask) != 0);
			return new WrapModeItem((WrapMode)(combined & ~KinsokuMask), kinsoku);
		}
	}
}
