/*
 * Wraps an OLE handler object whose type lives in a separate assembly, carried as embedded bytes,
 * written to the temp folder and loaded at runtime, then driven only through reflection. The first
 * use of UOleObject runs its static constructor, which builds one shared InteropAssembly; that
 * instance makes sure the temp file matches the embedded bytes and loads it. Each UOleObject holds
 * at most one handler: CreateNewObject and CreateFromFile always replace it, SetData creates one
 * only when none exists, and the remaining members forward calls by name to the current handler.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Interop
{
	public sealed class UOleObject : IDisposable
	{
		private class InteropAssembly
		{
			private static readonly string TempFile;

			private static readonly Assembly TempAssembly;

			/// <summary>
			/// Runs once per process, on the first use of InteropAssembly; an exception here
			/// surfaces as a TypeInitializationException on every later use of the type.
			/// </summary>
			static InteropAssembly()
			{
				TempFile = Path.Combine(Path.GetTempPath(), x86.Resources.InteropAssemblyName);
				// The returned stream stays open, sharing only reads, until LoadFrom finishes, so
				// no other writer can change the file between checking it and loading it.
				using (FileStream stream = OpenInteropFile(TempFile, x86.Resources.InteropAssembly))
				{
					if (TempAssembly == null)
					{
						TempAssembly = Assembly.LoadFrom(TempFile);
					}
				}
			}

			/// <summary>
			/// Reuses an existing file only when it is byte-for-byte equal to the content.
			/// Otherwise it recreates the file with FileMode.Create, which truncates it, and writes
			/// the bytes. Either way the caller receives an open stream.
			/// </summary>
			private static FileStream OpenInteropFile(string path, byte[] content)
			{
				if (File.Exists(path))
				{
					FileStream existing = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
					if (HasContent(existing, content))
						return existing;
					existing.Dispose();
				}
				FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				stream.Write(content, 0, content.Length);
				stream.Flush();
				return stream;
			}

			private static bool HasContent(Stream stream, byte[] content)
			{
				// Comparing lengths first avoids reading a file of the wrong size; if a read
				// returns 0 before the buffer is full, the file counts as different.
				if (stream.Length != content.Length)
					return false;
				byte[] buffer = new byte[content.Length];
				int read = 0;
				while (read < buffer.Length)
				{
					int count = stream.Read(buffer, read, buffer.Length - read);
					if (count == 0)
						return false;
					read += count;
				}
				for (int i = 0; i < content.Length; i++)
				{
					if (buffer[i] != content[i])
						return false;
				}
				return true;
			}

			public object CreateInteropObject()
			{
				return Activator.CreateInstance(TempAssembly.GetType("GrapeCity.QuaveRen.Interop.UOleObject"));
			}			
			
			public void DisposeInteropObject(object obj)
			{
				if (TempAssembly == null)
					return;
				((IDisposable)obj).Dispose();
			}

			public object CallMethod(object obj, string methodName, object[] parms)
			{
				if (TempAssembly == null)
					throw new System.InvalidOperationException();

				try
				{
					// Looks the method up by name on the handler's runtime type. If no method has
					// that name, the result is null, and callers that unbox it to bool then throw.
					MethodInfo mth = obj.GetType().GetMethod(methodName);
					if (mth != null)
					{
						return mth.Invoke(obj, parms);
					}
				}
				catch (Exception)
				{
					throw;
				}
				return null;
			}

			public object GetProperty(object obj, string propertyName)
			{
				if (TempAssembly == null)
					throw new System.InvalidOperationException();

				try
				{
					PropertyInfo pi = obj.GetType().GetProperty(propertyName);
					if (pi != null)
					{
						return pi.GetValue(obj, null);
					}
				}
				catch (Exception)
				{
					throw;
				}
				return null;
			}
		}

		/// <summary>
		/// One instance is shared by every UOleObject, so the temp assembly is written and loaded
		/// only once.
		/// </summary>
		private static readonly InteropAssembly AssemblyObj;

		static UOleObject()
		{
			AssemblyObj = new InteropAssembly();
		}

		private object _oleHandler;

		public UOleObject() { }

		#region IDisposable Members

		[EditorBrowsable(EditorBrowsableState.Never)]
		void IDisposable.Dispose()
		{
			// Dispose can be called more than once: after the first call the handler is null and
			// later calls return early.
			if (_oleHandler == null)
				return;

			AssemblyObj.DisposeInteropObject(_oleHandler);
			_oleHandler = null;
		}

		#endregion
	
		#region private methods

		/// <summary>
		/// Any existing handler is disposed before a new one replaces it, so no handler is left
		/// undisposed.
		/// </summary>
		private void CreateOleHandler()
		{
			if (_oleHandler != null)
			{
				AssemblyObj.DisposeInteropObject(_oleHandler);
				_oleHandler = null;
			}
			_oleHandler = AssemblyObj.CreateInteropObject();
		}

		#endregion
		#region public methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetData()
		{
			// Returns null before any handler exists, rather than throwing.
			if(_oleHandler == null)return null;
			object ret = null;
			try
			{
				ret = AssemblyObj.CallMethod(_oleHandler, "GetData", new object[]{});
			}
			catch(Exception)
			{
				throw;
			}
			return ret;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetData(IntPtr parentWindowHandle, object data)
		{
			// Creates a handler lazily, so SetData works on a fresh instance.
			if(_oleHandler == null)CreateOleHandler();
			try
			{
				AssemblyObj.CallMethod(_oleHandler, "SetData", new object[]{parentWindowHandle, data} );
			}
			catch(Exception)
			{
				throw;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CreateNewObject(IntPtr parentWindowHandle, string className)
		{
			CreateOleHandler();
			bool ret = false;
			try
			{
				ret = (bool)AssemblyObj.CallMethod(_oleHandler, "CreateNewObject", new object[]{IntPtr.Zero, className} );
			}
			catch(Exception)
			{
				throw;
			}
			return ret;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CreateFromFile(IntPtr parentWindowHandle, string fileName)
		{
			CreateOleHandler();
			bool ret = false;
			try
			{
				ret = (bool)AssemblyObj.CallMethod(_oleHandler, "CreateFromFile", new object[]{IntPtr.Zero, fileName}	);
			}
			catch(Exception)
			{
				throw;
			}
			return ret;
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EditObject(IntPtr parentWindowHandle)
		{
			// Needs a handler created first by SetData, CreateNewObject or CreateFromFile; with a
			// null handler, the GetType call inside CallMethod throws.
			try
			{
				AssemblyObj.CallMethod(_oleHandler, "EditObject", new object[]{parentWindowHandle});
			}
			catch(Exception)
			{
				throw;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Draw(IntPtr parentWindowHandle, int left, int top, int width, int height, int clipLeft, int clipTop, int clipW, int clipH)
		{
			try
			{
				// The clip values are boxed into the argument array in the same order as the
				// parameters, because Invoke matches arguments by position.
				AssemblyObj.CallMethod(_oleHandler, "Draw", 
					new object [] {parentWindowHandle, left, top, width, height, clipLeft, clipTop, clipW, clipH}); 
			}
			catch(Exception)
			{
				throw;
			}
		}

		#endregion
		#region public properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ProgIDResult
		{
			get
			{
				try
				{
					return (string)AssemblyObj.GetProperty(_oleHandler, "ProgIDResult");
				}
				catch(Exception)
				{
					throw;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public float ContentWidth
		{
			get
			{
				try
				{
					// Unboxing to float throws if the handler has no ContentWidth property,
					// because GetProperty then returns null.
					return (float)AssemblyObj.GetProperty(_oleHandler, "ContentWidth");
				}
				catch(Exception)
				{
					throw;
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public float ContentHeight
		{
			get
			{
				try
				{
					return (float)AssemblyObj.GetProperty(_oleHandler, "ContentHeight");
				}
				catch(Exception)
				{
					throw;
				}
			}
		}

		#endregion 
	}
}
