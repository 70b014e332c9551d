/*
 * Mirrors one 128-byte directory record of a compound file at fixed byte offsets, so Document can
 * unmarshal it with Marshal.PtrToStructure. Link fields default to uint.MaxValue, meaning no
 * entry, and Color to black, so a new header starts unlinked.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.CompoundDocument.Managed
{
	[StructLayout(LayoutKind.Explicit, CharSet=CharSet.Ansi)]
	internal class DirectoryHeader 
	{
		[FieldOffset(0)][MarshalAs(UnmanagedType.ByValArray, SizeConst=64, ArraySubType=UnmanagedType.U1)] public byte[] Name;
		[FieldOffset(64)] public ushort NameLength;
		[FieldOffset(66)] public EntryType Type;
		[FieldOffset(67)] public DirColor Color = DirColor.Black;
		[FieldOffset(68)] public uint LeftEntry = uint.MaxValue;
		[FieldOffset(72)] public uint RightEntry = uint.MaxValue;
		[FieldOffset(76)] public uint Child = uint.MaxValue;
		[FieldOffset(80)] public Guid ClsId;
		[FieldOffset(96)] public uint flags;
		[FieldOffset(100)] public ulong time1;
		[FieldOffset(108)] public ulong time2;
		[FieldOffset(116)] public uint StartingSector;
		[FieldOffset(120)] public uint SizeLow;
		[FieldOffset(124)] public uint SizeHigh;
	}
}
