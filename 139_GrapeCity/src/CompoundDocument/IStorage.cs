/*
 * Disposable storage node that creates named child streams and substorages and can write itself to
 * a stream.
 */
namespace GrapeCity.CompoundDocument
{
	using System;
	using System.ComponentModel;
	using System.IO;

	using GrapeCity.SpreadBuilder;

	[EditorBrowsable(EditorBrowsableState.Never)]
	interface IStorage : IDisposable
	{
		void WriteToStream(Stream stream);
		Stream CreateStream(String name);
		IStorage CreateStorage(String name);
	}
}
