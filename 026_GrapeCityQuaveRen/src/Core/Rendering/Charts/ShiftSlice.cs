/*
 * Holds a read-only shift amount and slice flag, which default to zero and false.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ShiftSlice
	{
		private int shift;
		private bool slice;
		public ShiftSlice()
		{
			shift = 0;
			slice = false;
		}

		public ShiftSlice(int Shift, bool Slice)
		{
			shift = Shift;
			slice = Slice;
		}

		public int Shift
		{
			get
			{
				return shift;
			}
		}

		public bool Slice
		{
			get
			{
				return slice;
			}
		}
	}
}
