/*
 * Static entry point that chooses an IStorage implementation. A StorageType of Default, and every
 * filename or stream request, goes to the managed compound file code; any other StorageType
 * returns a new DorviNixStorage. Each call builds a new instance.
 */
using System.ComponentModel;
using GrapeCity.CompoundDocument.Managed;
using GrapeCity.CompoundDocument.DorviNix;

namespace GrapeCity.CompoundDocument
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class Storage 
	{
        public static IStorage CreateStorage(StorageType type)
        {
            if (type == StorageType.Default)
                return Managed.Storage.CreateStorage();
            else
                return new DorviNixStorage();
        }

        /// <summary>A new compound file of that name, written when the storage is closed.</summary>
        public static IStorage CreateStorage(string filename)
        {
            return Managed.Storage.CreateStorage(filename);
        }

        public static IStorage OpenStorage(string filename, bool readOnly)
        {
            return Managed.Storage.OpenStorage(filename, readOnly);
        }

        public static IStorage OpenStorage(System.IO.Stream inputStream)
        {
            return Managed.Storage.OpenStorage(inputStream);
        }
    }
}
