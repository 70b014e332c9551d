/*
 * Loads content from a file or a stream, and the stream overload can also take a base URI.
 */
using System;
using System.IO;

namespace GrapeCity.Viewer.Common
{
	public interface ILoadableFromFileAndStream
	{
		void LoadFromFile(FileInfo f);

		void LoadFromStream(Stream s);

		void LoadFromStream(Stream s, Uri baseUri);
	}
}
