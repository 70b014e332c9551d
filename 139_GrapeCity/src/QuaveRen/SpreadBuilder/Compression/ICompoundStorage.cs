/*
 * Disposable compound-storage contract that creates named streams and nested storages and writes
 * itself to a given stream; EditorBrowsable Never hides it from editor member lists.
 */
using System;
using System.IO;
using NPOI.POIFS.FileSystem;
using ComponentModel = System.ComponentModel;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    internal interface ICompoundStorage:IDisposable
    {
        System.IO.Stream CreateStream(string name);
        ICompoundStorage CreateStorage(string name);
        void WriteToStream(Stream stream);
    }
}
