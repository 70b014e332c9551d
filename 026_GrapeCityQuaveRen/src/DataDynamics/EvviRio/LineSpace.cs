/*
 * Encodes line spacing in dyaLine: positive for at least, negated for exactly, or lines times 240
 * with fMultLinespace set, so 1.5 gives 360.
 */
namespace DataDynamics.EvviRio
{
	sealed class LineSpace
	{
		public int dyaLine;

		public bool fMultLinespace = false;

		public void SetMulti(float factor)
		{
			dyaLine = (int)(factor * 240);
			fMultLinespace = true;
		}

		public void SetExactly(int amount)
		{
			dyaLine = -amount;
			fMultLinespace = false;
		}

		public void SetAtLeast(int amount)
		{
			dyaLine = amount;
			fMultLinespace = false;
		}
	}
}
