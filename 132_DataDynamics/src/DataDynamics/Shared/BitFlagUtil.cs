namespace DataDynamics.Shared
{
	/// <summary>Tests of bit flags held in integers.</summary>
	internal static class BitFlagUtil
	{
		/// <summary>True when every bit of <paramref name="flag"/> is set in <paramref name="value"/>.</summary>
		public static bool IsFlagSet(int flag, int value)
		{
			return (value & flag) == flag;
		}
	}
}
