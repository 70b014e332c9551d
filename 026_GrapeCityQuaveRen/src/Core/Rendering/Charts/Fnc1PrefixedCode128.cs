/*
 * Puts Fnc1Symbol in front of EncodedBytes and counts it in FixLength when a fixed length is set,
 * then runs the Code128Barcode encoding on the longer bytes.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Fnc1PrefixedCode128 : Code128Barcode
	{
		protected override void PrepareValue()
		{
			var buf = new byte[EncodedBytes.Length + 1];

			buf[0] = Fnc1Symbol;

			int j = 0;

			while (j < EncodedBytes.Length)
			{
				buf[j + 1] = EncodedBytes[j];
				j++;
			}

			EncodedBytes = buf;

			if (FixLength != -1)
			{
				FixLength++;
			}

			base.PrepareValue();
		}

		public Fnc1PrefixedCode128()
		{
		}
	}
}
