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
    }
}
