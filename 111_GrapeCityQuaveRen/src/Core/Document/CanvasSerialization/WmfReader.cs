using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
#pragma warning disable 1591

	/// <summary>
	/// Extracts image dimensions with best performance.
	/// </summary>
	internal class WmfReader
	{
		#region Windows WMF structures declaration.

		/// <summary>
		/// WMF File header. Used to extract DPI value.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct WmfPlaceableHeader
		{
			public UInt32 Key;                  // Magic number (always 9AC6CDD7h) 
			public UInt16 Handle;               // Metafile HANDLE number (always 0) 
			public Int16  Left;                 // Left coordinate in metafile units 
			public Int16  Top;                  // Top coordinate in metafile units 
			public Int16  Right;                // Right coordinate in metafile units 
			public Int16  Bottom;               // Bottom coordinate in metafile units 
			public UInt16 Inch;                 // Number of metafile units per inch 
			public UInt32 Reserved;             // Reserved (always 0) 
			public UInt16 Checksum;             // Checksum of previous 10 WORDs 
		};

		/// <summary>
		/// WMF Standard header.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct WmfHeader
		{
			public UInt16 Type;                 // 1 for memory; 2 for disk 
			public UInt16 HeaderSize;           // size of header in WORDS (always 9) 
			public UInt16 Version;              // version of Windows used 
			public UInt16 SizeLow;              // total size of the metafile in WORDs 
			public UInt16 SizeHight;            // total size of the metafile in WORDs 
			public UInt16 NumberOfObjects;      // number of objects in the file 
			public UInt32 MaxRecord;            // size of largest record in WORDs 
			public UInt16 NumberOfMembers;      // not used (always 0) 
		};  

		#endregion

		/// <summary>
		/// Gets size in pixels of image.
		/// </summary>
		/// <param name="reader">Stream containing image.</param>
		public static WmfDimensions GetWmfDimensions(BinaryReader reader)
		{
			reader.BaseStream.Position = 0;

			int width = 0;
			int height = 0;
			float dpiX = 0;
			float dpiY = 0;

			const uint KEY = 0x9AC6CDD7;
			UInt32 metaFileKey = reader.ReadUInt32();
			if (metaFileKey == KEY)
			{
				WmfPlaceableHeader info = new WmfPlaceableHeader(); // Prepare data structure for WMF APM. 
				info.Key = metaFileKey;
				info.Handle = reader.ReadUInt16();
				info.Left = reader.ReadInt16();
				info.Top = reader.ReadInt16();
				info.Right = reader.ReadInt16();
				info.Bottom = reader.ReadInt16();
				info.Inch = reader.ReadUInt16();
				info.Reserved = reader.ReadUInt32();
				info.Checksum = reader.ReadUInt16();

				width = (info.Right - info.Left);
				height = (info.Bottom - info.Top);
				dpiX = info.Inch;
				dpiY = info.Inch;
			}
			else
			{
				reader.BaseStream.Seek( 0, SeekOrigin.Begin); // Standard WMF formats begin with data block with Header. 
				WmfHeader info = new WmfHeader(); // Prepare data structure for WMF format. 
				info.Type = reader.ReadUInt16();
				info.HeaderSize = reader.ReadUInt16();
				info.Version = reader.ReadUInt16();
				info.SizeLow = reader.ReadUInt16();
				info.SizeHight = reader.ReadUInt16();
				info.NumberOfObjects = reader.ReadUInt16();
				info.MaxRecord = reader.ReadUInt32();
				info.NumberOfMembers = reader.ReadUInt16();

				while (reader.BaseStream.Position < reader.BaseStream.Length)
				{
					// Size of record data (DWORD * 2) in bytes (WORD is 2 bytes) 
					UInt32 recordSizeInWord = reader.ReadUInt32();
					UInt16 recordFunction = reader.ReadUInt16();
					switch (recordFunction)
					{
						case 0x020C:  // 0x20C is SetWindowExt (524) 
							height = reader.ReadInt16();
							width = reader.ReadInt16();
							break;
						case 0x0000:  // 0x0 is end-of-file record 
							return new WmfDimensions(width, height, dpiX, dpiY);
						case 0x0410:  // 0x410 is ScaleWindowExt (1040) 
						case 0x0940: // 0x940 is DIBBitBlt (2368) 
						case 0xB41: // 0xB41 is DIBStretchBlt (2881) 
							reader.BaseStream.Seek( recordSizeInWord * 2 - 6, SeekOrigin.Current); // Junk 
							break;
						default:
							reader.BaseStream.Seek(recordSizeInWord * 2 - 6, SeekOrigin.Current); // Junk; 
							break;
					}
				}
			}
			return new WmfDimensions(width, height, dpiX, dpiY);
		}
	}
#pragma warning restore 1591
}
