using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// 表示嵌入式字体。
	/// </summary>
	public class EmbeddedFont
	{
		/// <summary>
		/// Null means unset; Subsetted reads it as false, and HasSubsetSetting tells unset apart
		/// from an explicit false.
		/// </summary>
		bool? _Subsetted;

		readonly DocumentBase _Document;


		EmbeddedFontType _Type;

		FontDataType _DataType;

		IReadOnlyCollection<byte> _Data;

		byte[] _DataBytes;

		Guid _FontKey;

		byte[] _ProcessedData;

		string _label;
		object _context;
		internal EmbeddedFont(DocumentBase document)
		{
			_Document = document;
		}

		internal EmbeddedFont(DocumentBase document, EmbeddedFont source)
		{
			_Document = document;

			Type = source.Type;
			_Subsetted = source._Subsetted;
			// ToArray gives the copy its own byte array, and ProcessedData is recomputed from the
			// source's key.
			SetData(source.DataType, source.Data.ToArray(), source.FontKey);
		}

		/// <summary>
		/// 字体的宿主文档对象。
		/// </summary>
		public DocumentBase Document => _Document;

		/// <summary>
		/// 表示是否禁止修改属性。
		/// </summary>
		public bool IsReadOnly => Document.Document.IsReadOnly;

		/// <summary>
		/// 获取和设置是否使用子集化的字体嵌入到文档。
		/// </summary>
		public bool Subsetted
		{
			get => _Subsetted.GetValueOrDefault();
			set => Set(ref _Subsetted, value);
		}

		/// <summary>
		/// 获取嵌入式字体的类型。
		/// </summary>
		public EmbeddedFontType Type
		{
			get => _Type;
			internal set => _Type = value;
		}

		/// <summary>
		/// 嵌入式字体中嵌入的数据类型。
		/// </summary>
		public FontDataType DataType
		{
			get => _DataType;
			private set => _DataType = value;
		}

		/// <summary>
		/// 以字节表示的字体数据。
		/// </summary>
		public IReadOnlyCollection<byte> Data
		{
			get => _Data;
			private set => _Data = value;
		}

		internal byte[] DataBytes
		{
			get => _DataBytes;
			private set => _DataBytes = value;
		}

		internal Guid FontKey
		{
			get => _FontKey;
			private set => _FontKey = value;
		}

		internal byte[] ProcessedData
		{
			get => _ProcessedData;
			private set => _ProcessedData = value;
		}

		internal string Label
		{
			get => _label;
			set => _label = value;
		}

		internal object Context
		{
			get => _context;
			set => _context = value;
		}

		internal bool HasSubsetSetting => _Subsetted.HasValue;

		internal void SetData(FontDataType dataType, byte[] rawData, Guid fontKey)
		{
			DataType = dataType;
			DataBytes = rawData;
			// Array.AsReadOnly wraps rawData without copying it, so later writes to the caller's
			// array show through both Data and DataBytes.
			Data = Array.AsReadOnly(rawData);
			FontKey = fontKey;
			ProcessedData = XorFontData(dataType, rawData, fontKey);
		}

		internal void SetEncodedData(FontDataType dataType, byte[] rawData, Guid fontKey)
		{
			DataType = dataType;
			ProcessedData = rawData;
			FontKey = fontKey;
			// XOR undoes itself, so the same routine turns transformed bytes back into plain
			// bytes.
			DataBytes = ScrambleFontData(dataType, rawData, fontKey);
			Data = Array.AsReadOnly(DataBytes);
		}

		internal static byte[] ScrambleFontData(FontDataType dataType, byte[] data, Guid fontKey)
		{
			return XorFontData(dataType, data, fontKey);
		}

		/// <summary>
		/// Returns a new array and leaves the input unchanged. Bytes 0–15 and 16–31 are each XORed
		/// with the 16 key bytes in the same order, and every other byte, or the whole array when
		/// the conditions fail, is copied unchanged.
		/// </summary>
		internal static byte[] XorFontData(FontDataType dataType, byte[] data, Guid fontKey)
		{
			var fontData = new byte[data.Length];
			data.CopyTo(fontData, 0);

			if (dataType == FontDataType.ObfuscatedTrueTypeFont && fontKey != Guid.Empty && fontData.Length >= 32)
			{
				byte[] deobKey = fontKey.ToByteArray();
				
				fontData[0]  ^= deobKey[15];
				fontData[1]  ^= deobKey[14];
				fontData[2]  ^= deobKey[13];
				fontData[3]  ^= deobKey[12];
				fontData[4]  ^= deobKey[11];
				fontData[5]  ^= deobKey[10];
				fontData[6]  ^= deobKey[9];
				fontData[7]  ^= deobKey[8];
				fontData[8]  ^= deobKey[6];
				fontData[9]  ^= deobKey[7];
				fontData[10] ^= deobKey[4];
				fontData[11] ^= deobKey[5];
				fontData[12] ^= deobKey[0];
				fontData[13] ^= deobKey[1];
				fontData[14] ^= deobKey[2];
				fontData[15] ^= deobKey[3];
				fontData[16] ^= deobKey[15];
				fontData[17] ^= deobKey[14];
				fontData[18] ^= deobKey[13];
				fontData[19] ^= deobKey[12];
				fontData[20] ^= deobKey[11];
				fontData[21] ^= deobKey[10];
				fontData[22] ^= deobKey[9];
				fontData[23] ^= deobKey[8];
				fontData[24] ^= deobKey[6];
				fontData[25] ^= deobKey[7];
				fontData[26] ^= deobKey[4];
				fontData[27] ^= deobKey[5];
				fontData[28] ^= deobKey[0];
				fontData[29] ^= deobKey[1];
				fontData[30] ^= deobKey[2];
				fontData[31] ^= deobKey[3];
			}

			return fontData;
		}

		/// <summary>
		/// Throws InReadingModeException when the root document is read-only, before the field is
		/// written.
		/// </summary>
		void Set<T>(ref T member, T value)
		{
			if (IsReadOnly)
				throw new InReadingModeException();
			member = value;
		}
	}
}
