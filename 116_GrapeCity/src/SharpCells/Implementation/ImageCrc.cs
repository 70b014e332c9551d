using System;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// It's container for crc value assotiated with image.
	/// </summary>
	internal class ImageCrc
	{
		/// <summary>
		/// Creates the crc value for some block of data.
		/// </summary>
		/// <param name="data">The block of data.</param>
		public ImageCrc(byte[] data)
		{
			// Splits the data into four equal segments and checks each one. Any trailing bytes
			// from a length not divisible by 4 are not covered, so for 10 bytes only bytes 0 to 7
			// count.
			int segmentSize = data.Length/4;			
			for (int i = 0; i < 4; i++)
			{
				value[i] = new Crc(data, i*segmentSize, segmentSize);
			}			
		}

		private Crc[] value = new Crc[4];

		/// <summary>
		/// Returns crc value.
		/// </summary>
		public Crc[] Value
		{
			get 
			{
				return value;
			}
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="o">The other object for comparing.</param>
		public override bool Equals(object o)
		{
			bool result=true;
			// The cast throws for objects of any other type.
			ImageCrc anotherCrc = (ImageCrc)o;
			for(int i=0;i<4;i++)
			{
				if (!anotherCrc.value[i].Equals(this.value[i]))
				{
					result=false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Retrieves the hash code.
		/// </summary>
		public override int GetHashCode()
		{
			int res=0;
			for(int i=0;i<4;i++)
			{
				// XOR of the four segment values, consistent with Equals comparing every segment.
				res^=value[i].Value;
			}
			return res;
		}
	}
}
