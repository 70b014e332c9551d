/*
 * Collects distinct images keyed by their checksum bytes, so that identical image data is stored
 * once and later referred to by position. AddToMap appends to two parallel lists only when no
 * equal checksum is already held. map turns a checksum back into that position, and GetCRCAt and
 * GetImageAt read the pair stored there.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.SpreadBuilder.Drawing;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Style;
using Font = System.Drawing.Font;

namespace GrapeCity.SpreadBuilder.Imaging
{
	internal class CMapCRC
	{
		/// <summary>
		/// Index-aligned with metalist: both are appended together in AddToMap and emptied together
		/// in Clear.
		/// </summary>
		private readonly List<byte[]> crclist;
		private readonly List<OBJImage> metalist;

		public CMapCRC()
		{
			crclist = new List<byte[]>();
			metalist = new List<OBJImage>();
		}

		public void AddToMap(OBJImage pm)
		{
			if (pm == null)
				throw new System.ArgumentNullException("pm", Resources.OBJMETAFILE);

			// GetCRC computes the checksum once and caches it on the image.
			byte[] theCRC = pm.GetCRC();
			//			see if we already have it
			for (int i = 0; i < crclist.Count; i++)
			{
				if (CompareBytes(crclist[i], theCRC))
					return;
			}
			crclist.Add(theCRC);
			metalist.Add(pm);
		}

		/// <summary>
		/// Byte-by-byte equality; arrays of different lengths are never equal, and a null array
		/// throws on its Length.
		/// </summary>
		internal static bool CompareBytes(byte[] a, byte[] b)
		{
			int alen = a.Length;
			int blen = b.Length;
			if (alen != blen)
				return false;
			for (int i = 0; i < alen; i++)
			{
				if (a[i] != b[i])
					return false;
			}
			return true;
		}

		public int map(byte[] pb)
		{
			for (int i = 0; i < crclist.Count; i++)
			{
				byte[] crc = crclist[i];
				if (CompareBytes(pb, crc))
					return i;
			}
			// -1 means no stored checksum matches, for example for an image never passed to
			// AddToMap.
			return -1;
		}

		public void Clear()
		{
			crclist.Clear();
			metalist.Clear();
		}
		public int GetSize()
		{
			return crclist.Count;
		}

		public byte[] GetCRCAt(int cnt)
		{
			return crclist[cnt];
		}
		public OBJImage GetImageAt(int cnt)
		{
			return metalist[cnt];
		}
	}
}
