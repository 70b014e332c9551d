/*
 * Holds Factors and Positions float arrays, both sized to the constructor's count, which is zero
 * when no count is given.
 */
namespace GrapeCity.QuaveRen.Drawing
{
	public sealed class BlendEx
	{
		public float[] Factors {
			get => _factors;
			set {
				// Stores a copy, so later edits to the caller's array do not reach this object.
				_factors = new float[value.Length];
				value.CopyTo(_factors, 0);
			}
		}
		public float[] Positions {
			get => _positions;
			set {
				_positions = new float[value.Length];
				value.CopyTo(_positions, 0);
			}
		}

		public BlendEx() : this(0) { }

		public BlendEx(int count)
		{
			_factors = new float[count];
			_positions = new float[count];
		}

		private float[] _factors;
		private float[] _positions;
	}
}
