/*
 * Holds a control type with the assembly built for it and, when disposed, deletes that assembly's
 * file through kernel32 calls. Dispose clears both references first, so the item is unusable
 * afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace GrapeCity.QuaveRen.Controls
{
	internal class CustomControlItem : IDisposable
	{
		private Assembly compiledAssembly;
		private Type wrappedType;
		private bool disposed = false;

		public CustomControlItem(Type wrappedType, Assembly compiledAssembly)
		{
			this.compiledAssembly = compiledAssembly;
			this.wrappedType = wrappedType;
		}

		public Assembly CompiledAssembly
		{
			get { return compiledAssembly; }
		}

		public Type CompiledType
		{
			get { return wrappedType; }
		}

		#region IDisposable Implementation

		[DllImport("kernel32")]
		private static extern uint DeleteFile(string fileName);

		[DllImport("kernel32")]
		private static extern uint GetLastError();

		[DllImport("kernel32")]
        static extern uint GetFileAttributes(string fileName);
        
		[DllImport("kernel32")]
        static extern uint SetFileAttributes(string fileName, uint ptr);

		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				wrappedType = null;
				// Location is read before the reference is dropped, because the path is still
				// needed for the deletion below.
				string tmpName = compiledAssembly.Location;
				compiledAssembly = null;
				// Any exception from the native calls is swallowed, so disposal completes and the
				// disposed flag is still set.
				try
				{
					SetFileAttributes(tmpName, 31);
					DeleteFile(tmpName);
    	
				}
				catch(Exception)
				{
					//do nothing
				}
			}

			disposed = true;
		}

		#endregion
	}
}
