using System.Collections.Generic;
using System.Resources;
using GrapeCity.SpreadBuilder;
using System;

namespace GrapeCity.SpreadBuilder.Imaging
{
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for CMapCRC.
	/// </summary>
	internal class CMapCRC
	{
		public CMapCRC(  )
		{
			this.crclist = new List<byte[]>();
			this.metalist = new List<OBJImage>();
		}
		
		/// <summary>
		/// Adds unique OBJImage in environment
		/// </summary>
		/// <param name="pm"></param>
		public void  AddToMap(OBJImage pm)
		{
			// Images are deduplicated by their checksum bytes, so only the first image with a
			// given checksum is kept and later ones are dropped silently.
			if(pm==null) throw new ArgumentNullException("pm",Resources.OBJMETAFILE);

			byte[] pb = pm.GetCRC();

            for (int i = 0; i < crclist.Count; i++)
            {
                if (CompareBytes(crclist[i], pb))
                    return;
            }
            crclist.Add(pb);
            metalist.Add(pm);
        }

        /// <summary>
        /// Compares by length first, then byte by byte; both arrays must be non-null.
        /// </summary>
        internal static bool CompareBytes(byte[] a, byte[] b)
        {
            int len = a.Length;
            if (len != b.Length)
                return false;

            for (int k = 0; k < len; k++)
            {
                if (a[k] != b[k])
                    return false;
            }
            return true;
        }
		/// <summary>
		/// Maps the data to the class
		/// </summary>
		/// <param name="pb"></param>
		/// <returns></returns>
		public int map(byte[] pb)
		{
			int size = this.crclist.Count;

            for (int i = 0; i < size; i++)
            {
                byte[] crc = this.crclist[i];
                if (CompareBytes(pb, crc))
                    return i;
			}		
			return -1;
		}

		public void  Clear()
		{
			crclist.Clear();
			metalist.Clear();
		}

		public int  GetSize()
		{
            return crclist.Count;
		}

		public byte[]  GetCRCAt(int cnt)
		{
            return crclist[cnt];
		}

		public OBJImage  GetImageAt(int cnt)
		{
            return metalist[cnt];
		}
		private readonly List<byte[]> crclist;
		private readonly List<OBJImage> metalist;
	}

	internal class EscherGlobals
	{
		public const int  LMSODRAWINGMH=138;
		public const int  LMSODRAWING	=58;

		/// <summary>
		/// Only iqu values 1 and 2 turn the horizontal flip off; every other value turns it on.
		/// </summary>
		public static bool map_iqu_to_fFlipH(byte iqu)
		{
			if(iqu==0x02)
				return false;
			if(iqu==0x01)
				return false;
			return true;
		}
		
		public static bool map_iqu_to_fFlipV(byte iqu)
		{
			// The vertical flip is on only for iqu 0 and 1.
			if(iqu>1)
				return false;
			return true;
		}
		/// <summary>
		/// Defines XLS Binary Format specific flags for Image
		/// </summary>
		/// <param name="pmeta">A metafile</param>
		/// <returns>XLS Binary Format specific fmove property</returns>
		public static ushort transform_fmove_tobiff8(OBJImage pmeta)
		{
			OBJhead head = pmeta.head;
			
			if(head.grbit.fAutoSize) return 0;
			if(head.grbit.fMove)	return 2;
			return 3;
		}
		/// <summary>
		/// Defines XLS Binary Format specific flags for Line
		/// </summary>
		/// <param name="pline">A line</param>
		/// <returns>Format specific fmove property</returns>
		public static ushort transform_fmove_tobiff8(OBJ_line pline)
		{
			if(pline.head.grbit.fAutoSize) return 0;
			if(pline.head.grbit.fMove)	return 2;
			return 3;
		}
    }
}
