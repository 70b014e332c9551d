/*
 * Stores a wrap mode plus a kinsoku flag and packs both into one 16-bit word: the mode goes in the
 * low byte and the flag in the top bit. ReadContents unpacks that word.
 */
using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Drawing;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a render item for WrapMode property
	/// </summary>
	public sealed class WrapModeItem : CanvasItem
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WrapModeItem(WrapMode mode, bool enableKinsoku)
			: base(CanvasType.WrapMode)
		{
			if ((byte)mode >= KinsokuMask)
				throw new ArgumentException("WrapMode value exceeds boundaries", "mode");

			_mode = mode;
			_kinsoku = enableKinsoku;
		}

		public WrapMode Mode
		{
			get { return _mode; }
		}

		public bool Kinsoku
		{
			get { return _kinsoku; }
		}

		public override CanvasItem Clone()
		{
			return new WrapModeItem(_mode, _kinsoku);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			WriteCanvasItemType(writer, CanvasType.WrapMode, 2);
			// A mode with value 2 and kinsoku on gives 0x8002; with kinsoku off it gives 2.
			var data = (byte) _mode | (_kinsoku ? KinsokuMask : 0);
			writer.Write((ushort)data);
		}

		public override string ToString()
		{
			return string.Format("WrapMode: {0}, Kinsoku: {1}", _mode.ToString(), _kinsoku);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static WrapModeItem ReadContents(BinaryReader reader)
		{
			var data = reader.ReadUInt16();
			bool kinsoku = (data & KinsokuMask) != 0;
			// Clearing the flag bit leaves the mode, which is narrowed to a byte to match how
			// Write packed it.
			return new WrapModeItem((WrapMode) (byte) (data & ~KinsokuMask), kinsoku);
		}

		private readonly WrapMode _mode;
		private readonly bool _kinsoku;
		private const int KinsokuMask = 0x8000; // highest bit
	}
}
