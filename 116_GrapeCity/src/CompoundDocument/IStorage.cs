/*
 * Defines a disposable compound-document storage made of named streams and nested storages, each
 * created or opened by name and optionally read-only. GetStreams and GetStorages return the names,
 * and WriteToStream writes the storage out to a stream.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.CompoundDocument
{
	/// <summary>
	/// Storage of a compound document.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IStorage : IDisposable
	{
		Stream CreateStream(string name);
		Stream OpenStream(string name);
		Stream OpenStream(string name, bool readOnly);
		IStorage CreateStorage(string name);
		IStorage OpenStorage(string name);
		IStorage OpenStorage(string name, bool readOnly);
		string[] GetStreams();
		string[] GetStorages();
		void Close();
		void WriteToStream(Stream stream);
	}
}
