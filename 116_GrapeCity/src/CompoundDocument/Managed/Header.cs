using System;
using System.Runtime.InteropServices;

namespace GrapeCity.CompoundDocument.Managed
{
	#region Header Class

	[StructLayout(LayoutKind.Explicit)]
	internal class Header
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		[FieldOffset(0)]
		public byte[] Sig0 = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		[FieldOffset(8)]
		public byte[] ClsId = new byte[16];
		
		[FieldOffset(24)]
		public UInt16 MinorVersion = 0x3E;
		
		[FieldOffset(26)]
		public UInt16 DllVersion = 0x3;
		
		[FieldOffset(28)]
		public UInt16 byteOrder = 0xFFFE;
        
		[FieldOffset(30)]
		public UInt16 SectorShift = 0x9; // Specifies the sector size of the compound file as a power of 2.
        
		[FieldOffset(32)]
		public UInt16 MiniSectorShift = 0x6; // Specifies the sector size of the Mini Stream as a power of 2.
        
		[FieldOffset(34)]
		public UInt16 Reserved = 0x0;
        
		[FieldOffset(36)]
		public UInt32 Reserved1 = 0x0;

		[FieldOffset(40)]
		public UInt32 NumOfSectInDir = 0; // Specifies the total number of sectors used for the directory.
		
		[FieldOffset(44)]
		public UInt32 NumberOfSectsInFat = 0x1; // Specifies the total number of sectors used for the sector allocation table.
		
		[FieldOffset(48)]
		public UInt32 DirSector = 0; // Specifies the SecID of the first sector of the directory stream.
		
		[FieldOffset(52)]
		public UInt32 Signature = 0;
		
		[FieldOffset(56)]
		public UInt32 MiniSectorCutOff = 0x00001000; // Specifies the maximum size for a mini stream.
        
		[FieldOffset(60)]
		public UInt32 MiniFatSector = 0xFFFFFFFE; // Specifies the SecID of the first sector of the mini sector allocation table.
		
		[FieldOffset(64)]
		public UInt32 NumberOfMiniFatSectors = 0; // Specifies the total number of sectors used for the mini sector allocation table.
		
		[FieldOffset(68)]
		public UInt32 DifatSector = 0xFFFFFFFE; // Specifies the SecID of the first sector of the master sector allocation table.
		
		[FieldOffset(72)]
		public UInt32 NumberOfSectsInDifat = 0; // Specifies the total number of sectors used for the master sector allocation table.
		
		[FieldOffset(76)]
		public UInt32 Fat0;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 108, ArraySubType = UnmanagedType.U4)]
		[FieldOffset(80)]
		public UInt32[] Fat1_109 = new UInt32[108];

		public FatSectors FatSectors
		{
			get
			{
				return new FatSectors(this);
			}
		}
        //0000  OFFSET 0000  :  Header Signature
        //0008  OFFSET 0008  :  CLSID
        //0018  OFFSET 0018  :  Minor File Revision
        //001A  OFFSET 001A  :  Major DLL Revision
        //001C  OFFSET 001C  :  Byte ordering
        //001E  OFFSET 001E  :  Sector size (Power of 2) as a bit shift
        //0020  OFFSET 0020  :  Mini-doc sector size (Power of 2) as bit shift
        //0022  OFFSET 0022  :  Reserved
        //0024  OFFSET 0024  :  Reserved(0)
        //0028  OFFSET 0028  :  Number of directory sectors
        //002C  OFFSET 002C  :  Number of FAT Sectors
        //0030  OFFSET 0030  :  First sector number of Directory chain
        //0034  OFFSET 0034  :  Not Used? (Normally Zero)
        //0038  OFFSET 0038  :  Mini stream Cut off
        //003C  OFFSET 003C  :  First mini stream sector number
        //0040  OFFSET 0040  :  Number of mini stream sectors
        //0044  OFFSET 0044  :  First DIF sector number (0xfffffffe if none)
        //0048  OFFSET 0048  :  Number of DIF sectors
        //004C  OFFSET 004C  :  FAT Section Sector numbers
        //0050  OFFSET 0050  :  ...........
        //                      ...........
        //01EC  OFFSET 1EC   :  ..........................
        //01F0
    }
	#endregion

	internal class FatSectors
	{
		private readonly Header _header;

		public FatSectors(Header header)
		{
			this._header = header;
		}

		public UInt32 this[UInt32 index]
		{
			get
			{
				return this[(int)index];
			}
			set
			{
				this[(int)index] = value;
			}
		}

		public UInt32 this[int index]
		{
			get
			{
				if (index == 0)
				{
					return _header.Fat0;
				}
				return _header.Fat1_109[index - 1];
			}
			set
			{
				if (index == 0)
				{
					_header.Fat0 = value;
				}
                else
                {
				    _header.Fat1_109[index - 1] = value;
                }
			}
		}
	}
}
