	/// <summary>
	/// Empty abstract base that holds no state and has only a protected constructor.
	/// </summary>
	internal abstract class ShapeBase2
	{
		protected ShapeBase2()
		{
		}
	}
