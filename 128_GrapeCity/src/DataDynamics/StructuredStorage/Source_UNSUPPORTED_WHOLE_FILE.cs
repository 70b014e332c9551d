using System;
using System.Runtime.InteropServices;
using AR = GrapeCity.QuaveRen.Export.Excel.AR;

namespace DataDynamics.StructuredStorage
{
	/// <summary>
	/// Implementación de IInMemoryDocFile, de forma que cree un documento compuesto 
	/// en memoria sin necesidad de dejar ningún fichero en disco. 
	/// </summary>
	[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode=true)]
	internal class InMemoryDocFile : IInMemoryDocFile, IDisposable
	{
		#region Fields

		/// <summary>
		/// Once true, Close returns at once and every creation method throws
		/// InvalidOperationException.
		/// </summary>
		bool disposed;
		IStorage storage;
		/// <summary>
		/// Kept as a plain object because it is only handed back to ole32 calls. It holds the
		/// HGLOBAL that backs the whole compound document.
		/// </summary>
		Object lockBytes;

		#endregion Fields

		#region External declaration
		/// <summary>
		/// With fDeleteOnRelease set to true, the HGLOBAL is freed when the lock bytes object is
		/// released, so the bytes must be copied out before that happens.
		/// </summary>
		[DllImport("ole32", EntryPoint="CreateILockBytesOnHGlobal")]
		private static extern void CreateILockBytesOnHGlobalExtern(IntPtr hGlobal, bool fDeleteOnRelease, [MarshalAs(UnmanagedType.IUnknown)] out Object ppLkbyt);
		
		
		[DllImport("ole32", EntryPoint="StgCreateDocfileOnILockBytes")]
		private static extern void StgCreateDocfileOnILockBytesExtern([MarshalAs(UnmanagedType.IUnknown)]Object plkbyt, STGM grfMode, uint reserved, out IStorage ppstgOpen);

		[DllImport("ole32", EntryPoint="GetHGlobalFromILockBytes")]
		private static extern void GetHGlobalFromILockBytesExtern([MarshalAs(UnmanagedType.IUnknown)] Object pLkbyt, out IntPtr phglobal);

		[DllImport("kernel32", EntryPoint="GlobalSize")]
		private static extern IntPtr GlobalSizeExtern(IntPtr hMem);
		
		[DllImport("kernel32", EntryPoint="GlobalLock")]
		private static extern IntPtr GlobalLockExtern(IntPtr hMem);

		[DllImport("kernel32", EntryPoint="GlobalUnlock")]
		private static extern bool GlobalUnlockExtern(IntPtr hMem);
		#endregion External declaration

		#region Constructor
		/// <summary>
		/// Crear un documento compuesto en memoria
		/// </summary>
		public InMemoryDocFile()
		{
			// Order matters: the lock bytes come first and the docfile is built on top of them. If
			// the second step fails, lockBytes is cleared before throwing.
			lock(this)
			{
				disposed = false;
				storage = null;
				lockBytes = null;

				try
				{
					// IntPtr.Zero lets ole32 allocate a new, growable HGLOBAL.
					CreateILockBytesOnHGlobalExtern(IntPtr.Zero, true, out lockBytes);
				}
				catch(Exception e)
				{
					throw new COMException(AR.Resources.CREATEILOCKBYTESONHGLOBALSFAILED, e);
				}
				if (lockBytes == null)
					throw new NullReferenceException(AR.Resources.NULLILOCKBYTES);

				// CREATE makes a new root docfile rather than opening one. Exclusive read-write is
				// required for the root.
				STGM lockBytesFlags = STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE;
				try
				{
					StgCreateDocfileOnILockBytesExtern(lockBytes, lockBytesFlags, 0, out storage);
				}
				catch(Exception e)
				{
					lockBytes = null;
					throw new COMException(AR.Resources.STGCREATEDOCFILEONILOCKBYTESFAILED, e);
				}
				if (storage == null) 
				{
					lockBytes = null;
					throw new NullReferenceException(AR.Resources.NULLDOCFILE);
				}
			}
		}
		#endregion Constructor

		#region Semi Properties
		/// <summary>
		/// Devuelve el IStorage del documento compuesto que la clase maneja.
		/// </summary>
		internal IStorage Storage
		{
			get {return storage;}
		}
		#endregion Semi Properties

		#region Tools
		/// <summary>
		/// Lanza una excepción si el objeto está liberado
		/// </summary>
		/// <param name="disposed">true/false</param>
		private static void ThrowIfDisposed(bool disposed)
		{
			if(disposed)
				throw new InvalidOperationException(AR.Resources.OBJECTISDISPOSED);
		}
		#endregion Tools   

		#region IInMemoryDocFile methods
	
		#region Close methods

		public void Close()
		{
			lock(this)
			{
				// Later calls do nothing, including the finalizer's call after an explicit Close.
				if(disposed) return;
				disposed = true;
		
				// Release errors are swallowed, so Close does not throw from here, even on the
				// finalizer thread.
				try
				{
					if (storage != null) Marshal.ReleaseComObject(storage);
					GC.SuppressFinalize(this);
				}
				catch(Exception)
				{
					// ignored
				}
			}
		}
	
		void IInMemoryDocFile.Close()
		{
			Close();
		}

		/// <summary>
		/// Dispose managed and unmanaged resourses.
		/// </summary>
		void IDisposable.Dispose()
		{
			Close();
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~InMemoryDocFile()
		{
			Close();
		}
		#endregion Close methods

		#region Stream Creation methods

		/// <summary>
		/// Crea un stream dentro del documento compuesto que la clase maneja.
		/// </summary>
		/// <param name="streamName">Nombre del nuevo stream</param>
		/// <returns>Devuelve un StreamAdapter para el nuevo stream creado.</returns>
		StreamViewOfIStream IInMemoryDocFile.CreateStream(string streamName)
		{
			// These are fixed flags, and both reserved arguments must be zero.
			return new StreamViewOfIStream(InternalCreateIStream(streamName, STGM.SIMPLE | STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE, 0, 0));
		}

		/// <summary>
		/// Crea un IStream dentro del documento compuesto que la clase maneja.
		/// </summary>
		/// <param name="streamName">Nombre del nuevo stream</param>
		/// <param name="grfMode">Modo</param>
		/// <param name="reserved1">reserved1</param>
		/// <param name="reserved2">reserved2</param>
		/// <returns>Devuelve un IStream para el nuevo stream creado.</returns>
		System.Runtime.InteropServices.ComTypes.IStream IInMemoryDocFile.CreateIStream(string streamName, STGM grfMode, int reserved1, int reserved2)
		{
			return InternalCreateIStream (streamName, grfMode, reserved1, reserved2);
		}

		/// <summary>
		/// Crea un stream dentro del documento compuesto que la clase maneja.
		/// </summary>
		/// <param name="streamName">Nombre del nuevo stream</param>
		/// <param name="grfMode">Modo</param>
		/// <param name="reserved1">reserved1</param>
		/// <param name="reserved2">reserved2</param>
		/// <returns>Devuelve un IStorage para el nuevo stream creado.</returns>
		private System.Runtime.InteropServices.ComTypes.IStream InternalCreateIStream(string streamName, STGM grfMode, int reserved1, int reserved2)
		{
			// Argument checks run outside the lock; only the COM call is serialized.
			ThrowIfDisposed(disposed);
			if(streamName == null)
				throw new ArgumentNullException(streamName);
			if(streamName == string.Empty)
				throw new ArgumentException(AR.Resources.STREAMNAMECANNOTBEEMPTY);

			System.Runtime.InteropServices.ComTypes.IStream objIStream = null;

			lock(this)
			{
				try
				{
					// A failed HRESULT surfaces as an exception and is wrapped as IOException. A
					// null result becomes NullReferenceException.
					objIStream = this.storage.CreateStream(streamName, grfMode, reserved1, reserved2);
				}
				catch(Exception ex)
				{
					objIStream = null;
					throw new System.IO.IOException(AR.Resources.UNEXPECTEDERRORWORKBOOKSTREAM, ex);
				}
				if(objIStream == null) 
					throw new NullReferenceException(AR.Resources.FAILEDTOCREATEWORKBOOKSTREAM);

				return objIStream;
			}
		}
		
		/// <summary>
		/// Crea un IStorage dentro del documento compuesto que la clase maneja.
		/// </summary>
		/// <param name="storageName">Nombre del nuevo stream</param>
		/// <param name="grfMode">Modo</param>
		/// <param name="reserved1">reserved1</param>
		/// <param name="reserved2">reserved2</param>
		/// <returns>Devuelve un IStorage para el nuevo stream creado.</returns>
		IStorage IInMemoryDocFile.CreateStorage(string storageName, STGM grfMode, int reserved1, int reserved2)
		{
			ThrowIfDisposed(disposed);
			if(storageName == null)
				throw new ArgumentNullException(storageName);
			if(storageName == string.Empty)
				throw new ArgumentException(AR.Resources.STREAMNAMECANNOTBEEMPTY);

            IStorage objIStorage = null;

			lock(this)
			{
				try
				{
					// The grfMode argument is not used here; the child storage always gets these
					// flags.
					objIStorage = this.storage.CreateStorage(storageName, 
						STGM.SIMPLE | STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE, 0, 0);
				}
				catch(Exception ex)
				{
					objIStorage = null;
					throw new System.IO.IOException(AR.Resources.UNEXPECTEDERRORWORKBOOKSTREAM, ex);
				}
				if(objIStorage == null) 
					throw new NullReferenceException(AR.Resources.FAILEDTOCREATEWORKBOOKSTREAM);

				return objIStorage;
			}
		}
		#endregion Stream Creation methods

		#region Methods
		/// <summary>
		/// Obtiene una referencia a los bytes que representan el documento compuesto.
		/// Advertencia: todas la implementaciones que se obtengan del documento compuesto serán invalidadas.
		/// </summary>
		/// <returns>Array de bytes</returns>
		byte[] IInMemoryDocFile.GetDocFileBytes()
		{
			// After this call the object is closed: the root storage is released, then Close runs.
			// Any stream or storage taken from it can no longer be used.
			ThrowIfDisposed(disposed);
			byte[] result = null;
			lock(this)
			{
				Marshal.ReleaseComObject(this.storage);

				IntPtr pHGlob = IntPtr.Zero;
				GetHGlobalFromILockBytesExtern(lockBytes, out pHGlob);
				IntPtr globalSize = GlobalSizeExtern(pHGlob);
				// A zero size means GlobalSize failed for this handle.
				if (globalSize == IntPtr.Zero)
					throw new COMException(AR.Resources.GLOBALSIZEFAILED);
				// ToInt32 limits the document to int.MaxValue bytes. A larger size throws
				// OverflowException in a 64-bit process.
				int len = globalSize.ToInt32();
				if (len > 0)
				{
					try
					{
						// The memory is locked only while it is copied.
						IntPtr fileBaseAddress = GlobalLockExtern(pHGlob);
						result = new byte[len];
						Marshal.Copy(fileBaseAddress, result, 0, len);
						GlobalUnlockExtern(pHGlob);
					}
					catch (Exception e)
					{
						throw new System.IO.IOException(AR.Resources.ERRORUNMANAGEDBYTEMARSHALING, e);
					}
				}
			}
			this.Close();
			return result;
		}
		#endregion Methods
		#endregion IInMemoryDocFile methods
	}

	/// <summary>
	/// Stream to wrap IStream
	/// </summary>
	internal class StreamViewOfIStream : System.IO.Stream
	{
		#region Fields
		/// <summary>
		/// This wrapper owns the IStream, and Close releases it.
		/// </summary>
		System.Runtime.InteropServices.ComTypes.IStream m_pIStream;
		byte[] _lastBuffer;
		#endregion

		#region Constructor

		internal StreamViewOfIStream(System.Runtime.InteropServices.ComTypes.IStream pCOMStream)
		{
			this.m_pIStream = pCOMStream;
		}

		#endregion

		#region Overrides

		public override bool CanRead
		{
			get{return true;}
		}

		public override bool CanSeek
		{
			get{return true;}
		}

		public override bool CanWrite
		{
			get{return true;}
		}

		/// <summary>
		/// NONAME skips allocating the element name, since only cbSize is read.
		/// </summary>
		public override long Length
		{
			get
			{
				System.Runtime.InteropServices.ComTypes.STATSTG stat;
				this.m_pIStream.Stat(out stat, (int)STATFLAG.STATFLAG_NONAME);
				return stat.cbSize;
			}
		}

		/// <summary>
		/// Position goes through Seek, so every get or set is a COM call.
		/// </summary>
		public override long Position
		{
			get
			{
				return this.Seek(0, System.IO.SeekOrigin.Current);
			}
			set
			{
				this.Seek(value, System.IO.SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Release errors are ignored. The stream must not be used after Close.
		/// </summary>
		public override void Close()
		{
			try
			{
				Marshal.ReleaseComObject(this.m_pIStream);
			}
			catch(Exception)
			{
				// ignored. 
			}

		}

		/// <summary>
		/// Writes go straight to the IStream, so there is nothing buffered here.
		/// </summary>
		public override void Flush()
		{
			// ignored			
		}

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			throw new NotSupportedException(AR.Resources.BEGINREADISNOTSUPPORTED);
		}

		public override int EndRead(IAsyncResult asyncResult)
		{
			throw new NotSupportedException(AR.Resources.ENDREADISNOTSUPPORTED);
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			throw new NotSupportedException(AR.Resources.BEGINWRITEISNOTSUPPORTED);
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			throw new NotSupportedException(AR.Resources.ENDWRITEISNOTSUPPORTED);
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			// These map SeekOrigin onto the IStream seek origins set, current and end (0, 1, 2).
			int origin_ = 0;
			switch (origin)
			{
				case System.IO.SeekOrigin.Begin:
					origin_ = 0;
					break;
                case System.IO.SeekOrigin.Current:
					origin_ = 1;
					break;
                case System.IO.SeekOrigin.End:
					origin_ = 2;
					break;
				default :
                    throw new ArgumentOutOfRangeException("origin", origin, AR.Resources.INVALIDSEEKORIGINVALUE);
			}

			// IStream.Seek reports the new position through an unmanaged pointer, so 8 bytes are
			// allocated and freed on each call.
			IntPtr pNewPosition = Marshal.AllocHGlobal(8);
			try
			{
				// Preset to long.MaxValue; if Seek leaves the slot unwritten, that value is
				// returned.
				Marshal.WriteInt64(pNewPosition, long.MaxValue);
				this.m_pIStream.Seek(offset, origin_, pNewPosition);
				return Marshal.ReadInt64(pNewPosition);
			}
			finally
			{
				Marshal.FreeHGlobal(pNewPosition);
			}
		}


        public override void SetLength(long value)
		{
			this.m_pIStream.SetSize(value);
		}

		/// <summary>
		/// IStream.Read always fills from index 0. A nonzero offset therefore reads into a
		/// temporary array and copies the result, so Read(buf, 10, 4) lands the bytes in
		/// buf[10..13].
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// Allocate memory for pcbRead arg
			IntPtr pcbRead = Marshal.AllocHGlobal(4);
			try
			{
				// Zeroed so that a call that reads nothing returns 0, which callers take as end of
				// stream.
				Marshal.WriteInt32(pcbRead, 0);
				if (offset != 0 && count > 0)
				{
					byte[] temp = new byte[count];
					this.m_pIStream.Read(temp, count, pcbRead);
					int read = Marshal.ReadInt32(pcbRead);
					Array.Copy(temp, 0, buffer, offset, read);
					return read;
				}
				this.m_pIStream.Read(buffer, count, pcbRead);
				return Marshal.ReadInt32(pcbRead);
			}
			finally
			{
				//Release resources
				Marshal.FreeHGlobal(pcbRead);
			}
		}

		public override int ReadByte()
		{
			
			byte[] res = new byte[1];
			// A read of 0 bytes means end of stream, which Stream requires as -1.
			if (this.Read(res ,0, 1) == 0) return -1;
			return res[0];
		}

		public override void Write(byte[] buffer, int offset, int count)
		{

			// Para evitar problemas con buffers de gran tamaño, tenemos que crear uno del tamaño que nos
			// indican en count, y volcar sobre él los datos del buffer recibido.
			
			int accumOffset = offset + count;
			// offset + count must fit in buffer. For example, length 100, offset 90 and count 20
			// gives 110 and throws ArgumentException.
			if (accumOffset > buffer.Length)
				throw new ArgumentException(AR.Resources.EXCEEDEDARRAYLENGTH);
            
			if (offset != 0 && count > 0)
			{
				// The copy buffer is reused while count stays the same, so a run of equal-sized
				// writes allocates once.
				if (_lastBuffer == null || _lastBuffer.Length != count)
					_lastBuffer = new byte[count];
				Array.Copy(buffer, offset, _lastBuffer, 0, count);
				// A null bytes-written pointer means the written count is not reported back.
				m_pIStream.Write(_lastBuffer, count, new IntPtr(0));
			}
			else
				m_pIStream.Write(buffer, count, new IntPtr(0));
		}

		public override void WriteByte(byte value)
		{
            
			byte[] abValue = new byte[1];
			abValue[0]= value;
			this.Write(abValue, 0, 1);
		}

		protected override System.Threading.WaitHandle CreateWaitHandle()
		{
			throw new NotSupportedException (AR.Resources.CREATEWAITHANDLEISNOTSUPPORTEDONSTREAM);
		}
		#endregion
	}

	/// <summary>
	/// IStreamBuilder
	/// </summary>
	internal sealed class IStreamBuilder : IDisposable
	{
		#region Fields
		System.Runtime.InteropServices.ComTypes.IStream _IStream;
		readonly System.IO.BinaryWriter _binWriter;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates the named stream in stg and wraps it in a BinaryWriter. CREATE replaces an
		/// existing stream of the same name.
		/// </summary>
		public IStreamBuilder (string name, IStorage stg)
		{
			try
			{
				_IStream = stg.CreateStream (name, STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE, 0, 0);
			}
			catch (Exception e)
			{
				_IStream = null;
				throw new System.IO.IOException (AR.Resources.UNEXPECTEDERROR, e);
			}
            if (_IStream == null)
            {
                throw new System.IO.IOException (AR.Resources.COULDNOTCREATEWORKBOOKSTREAM);
            }

			StreamViewOfIStream stream = new StreamViewOfIStream(_IStream);
			try
			{
				// With Unicode encoding, chars and strings are written as UTF-16 little-endian, so
				// 'A' becomes 41 00.
				_binWriter = new System.IO.BinaryWriter((System.IO.Stream)stream, System.Text.Encoding.Unicode);
			}
			catch (Exception e)
			{
				throw new ApplicationException (AR.Resources.ERRORCREATINGBINARYWRITER, e);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Flushing first pushes pending bytes to the IStream. Closing the writer then closes the
		/// StreamViewOfIStream, which releases the IStream.
		/// </summary>
		void Close ()
		{
			try
			{
				_binWriter.Flush ();
				_binWriter.Close ();
			}
			catch (Exception)
			{
				// ignored
			}
			_IStream = null;
		}
		#endregion

		#region Properties
		public System.IO.BinaryWriter Writer
		{
			get
			{
				return _binWriter;
			}
		}
		#endregion
		#region Implementation of IDisposable
		public void Dispose ()
		{
			Close ();
		}
		#endregion
	}

	/// <summary>
	/// Helper
	/// </summary>
	internal class StructuredStorageHelper
	{
		#region Define API Call to the StructuredStorage system
		[DllImport("ole32", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		private static extern
			void StgCreateDocfile(String pwcsName, STGM grfMode, Int32 reserved, out IStorage ppstgOpen);
				    
		[DllImport("ole32", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		private static extern
			void StgOpenStorage(String pwcsName, IStorage pstgPriority, STGM grfMode, Int32 snbExclude, Int32 reserved, out IStorage ppstgOpen);
		#endregion

		#region Public Methods

		/// <summary>
		/// Create a structured storage file.
		/// </summary>
		/// <param name="sFileName">FileName</param>
		/// <param name="grfMode">Mode</param>
		/// <returns>IStorage from the new file.</returns>
		public static IStorage CreateDocFile (string sFileName, STGM grfMode)
		{
			IStorage rootStorage = null;
			try 
			{
				// Any failing HRESULT becomes an IOException naming sFileName.
				StgCreateDocfile(
					sFileName, 
					grfMode, 
					0, 
					out rootStorage);
			}
			catch (Exception ex)
			{
				rootStorage = null;
				throw new System.IO.IOException(string.Format(AR.Resources.ERRORCREATINGFILE, sFileName), ex);
			}

			if(rootStorage == null)
				throw new System.IO.IOException(string.Format(AR.Resources.COULDNOTCREATEFILE, sFileName));

			return rootStorage;
		}

		/// <summary>
		/// Create a nested storage inside a structured storage.
		/// </summary>
		/// <param name="name">nestted storage name</param>
		/// <param name="parentStorage">parent storage where the opened storage will be nested</param>
		/// <returns>nested storage</returns>
		public static IStorage CreateStorage(string name, IStorage parentStorage)
		{
			IStorage storage;
			try
			{
				// CREATE replaces an existing element of the same name in parentStorage.
				storage = parentStorage.CreateStorage (name, STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE, 0, 0);
			}
			catch (Exception ex)
			{
                storage = null;
				throw new System.IO.IOException (AR.Resources.UNEXPECTEDERROR, ex);
			}
			return storage ?? throw new System.IO.IOException (AR.Resources.UNEXPECTEDERROR);
		}
		#endregion
	}
}
