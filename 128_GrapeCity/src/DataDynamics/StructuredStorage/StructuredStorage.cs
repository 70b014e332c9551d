/*
 * Declares the ole32 structured-storage flags and COM interface layouts that InMemoryDocFile,
 * StreamViewOfIStream, IStreamBuilder and StructuredStorageHelper marshal through. Modes are built
 * by OR-ing STGM members into one grfMode value. The interfaces are called through COM vtables, so
 * their shape here must match ole32's exactly.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591, 1574

namespace DataDynamics.StructuredStorage
{
	#region defines
	/// <summary>
	/// READ and DIRECT are zero, so they are the mode when no access or transaction bit is set.
	/// Example: READWRITE | SHARE_EXCLUSIVE | CREATE is 0x2 | 0x10 | 0x1000 = 0x1012, the mode
	/// InMemoryDocFile passes to StgCreateDocfileOnILockBytes.
	/// </summary>
	[System.FlagsAttribute ()]
	internal enum STGM
	{
		DIRECT = 0x00000000,
		TRANSACTED = 0x00010000,
		SIMPLE = 0x08000000,
		READ = 0x00000000,
		WRITE = 0x00000001,
		READWRITE = 0x00000002,
		SHARE_DENY_NONE = 0x00000040,
		/// <summary>
		/// Share modes overlap rather than being single bits: SHARE_DENY_READ 0x30 equals
		/// SHARE_DENY_WRITE 0x20 | SHARE_EXCLUSIVE 0x10. Test them after masking with 0x70, not
		/// with a plain bit test.
		/// </summary>
		SHARE_DENY_READ = 0x00000030,
		SHARE_DENY_WRITE = 0x00000020,
		SHARE_EXCLUSIVE = 0x00000010,
		PRIORITY = 0x00040000,
		DELETEONRELEASE = 0x04000000,
		NOSCRATCH = 0x00100000,
		CREATE = 0x00001000,
		CONVERT = 0x00020000,
	}

	[System.FlagsAttribute ()]
	internal enum STGC
	{
		DEFAULT = 0x00000000,
		OVERWRITE = 0x00000001,
		ONLYIFCURRENT = 0x00000002,
		DANGEROUSLYCOMMITMERELYTODISKCACHE = 0x00000004,
		CONSOLIDATE = 0x00000008,
	}

	internal enum STGTY
	{
		STORAGE = 0x00000001,
		STREAM = 0x00000002,
		LOCKBYTES = 0x00000003,
		PROPERTY = 0x00000004,
	}

	internal enum STGMOVE
	{
		STGMOVE_MOVE = 0,
		STGMOVE_COPY = 1,
		STGMOVE_SHALLOWCOPY = 2,
	}

	/// <summary>
	/// StreamViewOfIStream.Length passes STATFLAG_NONAME so Stat skips returning the element name;
	/// only cbSize is read.
	/// </summary>
	internal enum STATFLAG
	{
		STATFLAG_DEFAULT = 0x00000000,
		STATFLAG_NONAME = 0x00000001,
		STATFLAG_NOOPEN = 0x00000002,
	}
	#endregion
	#region Component Interface
	/// <summary>
	/// InterfaceIsIUnknown maps members to vtable slots in declaration order after IUnknown's
	/// three. Reordering, adding or removing a member here shifts every later call to the wrong
	/// native method.
	/// </summary>
	[Guid("0000000B-0000-0000-C000-000000000046"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IStorage 
	{
		[return:MarshalAsAttribute(UnmanagedType.Interface)]
		System.Runtime.InteropServices.ComTypes.IStream CreateStream ([In, MarshalAsAttribute (UnmanagedType.LPWStr)]
			String pwcsName, STGM grfMode, Int32 reserved1, Int32 reserved2);


		[return:MarshalAsAttribute(UnmanagedType.Interface)]
		System.Runtime.InteropServices.ComTypes.IStream OpenStream(
			[In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsName, 
			int reserved1, 
			STGM grfMode, 
			int reserved2);
		
		[return:MarshalAsAttribute(UnmanagedType.Interface)]
		IStorage CreateStorage (
			[In, MarshalAsAttribute(UnmanagedType.LPWStr)]
			String pwcsName, STGM grfMode, 
			Int32 reserved1, Int32 reserved2);

			
		/// <summary>
		/// pstgPriority and snbExclude are typed int, so a caller can pass zero for them but no
		/// interface or name block.
		/// </summary>
		[return:MarshalAsAttribute(UnmanagedType.Interface)]
		IStorage OpenStorage( 
			[In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsName, 
			int pstgPriority, 
			STGM grfMode, 
			int snbExclude, 
			int reserved);

		void CopyTo(Int32 ciidExclude, UUID rgiidExclude, [In, MarshalAsAttribute(UnmanagedType.LPWStr)] 
			String snbExclude, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest);

		void MoveElementTo( [In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsName, 
			[In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest, 
			[In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsNewName, 
			STGMOVE grfFlags);
			
		void Commit ( STGC grfCommitFlags);

		void Revert ();

		/// <summary>
		/// Enumera los elementos de un IStorage
		/// </summary>
		IEnumSTATSTG EnumElements(int reserved1, int reserved2, int reserved3);

		/// <summary>
		/// Destruye un elemento determinado de un IStorage
		/// </summary>
		/// <param name="pwcsName">nombre del elemento</param>
		void DestroyElement([In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsName);

		/// <summary>
		/// Renombra un elemento determinado de un IStorage
		/// </summary>
		void RenameElement([In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsOldName, [In, MarshalAsAttribute(UnmanagedType.LPWStr)] string pwcsNewName);

		void SetElementTimes ( [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, decimal pctime, decimal patime, decimal pmtime);

		void SetClass(UUID clsid);

		void SetStateBits(Int32 grfStateBits, Int32 grfMask);

		void Stat (out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, STATFLAG grfStatFlag);
	}
		
	
	#region Otros
	
	[StructLayout(LayoutKind.Sequential)]
	internal struct UUID
	{
		int Data1;
		short Data2;
		short Data3;
		byte[] Data4;
	}

	/// <summary>
	/// Same vtable-order rule as IStorage; IStorage.EnumElements hands out this enumerator.
	/// </summary>
	[Guid ("0000000D-0000-0000-C000-000000000046"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IEnumSTATSTG
	{
		int Next ( int celt, out System.Runtime.InteropServices.ComTypes.STATSTG rgelt, out int pceltFetched);

		void Skip ( int celt );

		void Reset ();

		IEnumSTATSTG Clone ( );
	}
	#endregion // Otros
	#endregion // Component
}
