/*
 * Forwards each create and open call unchanged to the static Storage factory, which returns
 * Document instances.
 */
using System.IO;

namespace GrapeCity.CompoundDocument.Managed
{
    internal sealed class ManagedStorageImp : StorageImp
    {
        public override IStorage CreateStorage(string filename)
        {
            return Storage.CreateStorage(filename);
        }

        public override IStorage CreateStorage()
        {
            return Storage.CreateStorage();
        }
        
		#region IStorage interface members
		public override IStorage OpenStorage(string filename)
		{
			return Storage.OpenStorage(filename);
		}

		/// <summary>
		/// The stream overload yields a read-only document, so Close on it writes nothing.
		/// </summary>
		public override IStorage OpenStorage(System.IO.Stream inputStream)
		{
			return Storage.OpenStorage(inputStream);
		}

		public override IStorage OpenStorage(string filename, bool readOnly)
		{
			return Storage.OpenStorage(filename, readOnly);
		}

		#endregion
	}
} 
