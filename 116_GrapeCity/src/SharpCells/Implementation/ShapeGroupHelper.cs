using System;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The workbook's drawing group as a file holds it: the drawing group container split around
	/// its picture store, and the pictures of that store, so that the group can be written again
	/// with other pictures in the store.
	/// </summary>
	internal sealed class ShapeGroupHelper
	{
		private const ushort BStoreType = 0xF001;
		private const ushort BseType = 0xF007;
		private const int HeaderSize = 8;

		public ShapeGroupHelper(byte[] data)
		{
			UniqueImages = new ImageTable();
			int position = HeaderSize;
			while (position + HeaderSize <= data.Length)
			{
				ushort type = BitConverter.ToUInt16(data, position + 2);
				int length = BitConverter.ToInt32(data, position + 4);
				if (type == BStoreType)
				{
					PreBlipData = Slice(data, 0, position);
					int end = Math.Min(data.Length, position + HeaderSize + length);
					ReadPictures(data, position + HeaderSize, end);
					PostBlipData = Slice(data, end, data.Length - end);
					return;
				}
				position += HeaderSize + length;
			}
			PreBlipData = data;
			PostBlipData = new byte[0];
		}

		/// <summary>Where the length of the drawing group container stands.</summary>
		public long DggSizePosition
		{
			get { return 4; }
		}

		public byte[] PreBlipData { get; }

		public byte[] PostBlipData { get; }

		public ImageTable UniqueImages { get; }

		/// <summary>
		/// Each store entry (a BSE record) holds its picture record: a header, one or two 16-byte
		/// ids (two when the instance is odd), a tag byte and the picture bytes.
		/// </summary>
		private void ReadPictures(byte[] data, int position, int end)
		{
			while (position + HeaderSize <= end)
			{
				ushort type = BitConverter.ToUInt16(data, position + 2);
				int length = BitConverter.ToInt32(data, position + 4);
				int next = position + HeaderSize + length;
				// The picture record follows the 36 bytes of the BSE body.
				int blip = position + HeaderSize + 36;
				if (type == BseType && blip + HeaderSize <= next)
				{
					ushort instance = (ushort)(BitConverter.ToUInt16(data, blip) >> 4);
					int blipLength = BitConverter.ToInt32(data, blip + 4);
					int ids = (instance & 1) != 0 ? 32 : 16;
					int start = blip + HeaderSize + ids + 1;
					int count = blipLength - ids - 1;
					if (count > 0 && start + count <= next)
					{
						UniqueImages.Add(new UniqueImage(Slice(data, start, count)));
					}
				}
				position = next;
			}
		}

		private static byte[] Slice(byte[] data, int start, int count)
		{
			byte[] result = new byte[count];
			Array.Copy(data, start, result, 0, count);
			return result;
		}
	}
}
