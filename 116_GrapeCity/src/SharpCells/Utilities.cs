/*
 * Converts between zero-based column indexes and column letters: GetLetter(26) gives "AA", and
 * GetColumnNumber("AA") sums 1 + 1×26 = 27 and returns 26.
 */
namespace GrapeCity.SharpCells
{
	internal class Utilities
	{
		public static string GetLetter(int index)
		{
			int power = index / 26;
			if (power > 0)
			{
				return GetLetter(power - 1) + ((char)(index % 26 + 65)).ToString();
			}

			return ((char)(index % 26 + 65)).ToString() ?? "";
		}

		public static int GetColumnNumber(string letter)
		{
			int sum = 0;
			int mul = 1;
			for (int i = letter.Length - 1; i >= 0; i--)
			{
				// Letters must be uppercase; 'A' counts as 1, so the final subtraction makes "A"
				// map to 0.
				sum += (letter[i] - 65 + 1) * mul;
				mul *= 26;
			}
			return sum - 1;
		}
	}
}
