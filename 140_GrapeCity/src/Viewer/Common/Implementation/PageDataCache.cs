/*
 * Defines bitmap-or-metafile cache formats and a read-only, count-plus-indexer item collection
 * interface.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace GrapeCity.Viewer.Common.Implementation
{
	public enum CacheFormat
	{
		Bitmap,
		Metafile
	}
	public interface IItemCollection<T>
	{
		int Count { get; }
		T this[int index] { get; }
	}
}
