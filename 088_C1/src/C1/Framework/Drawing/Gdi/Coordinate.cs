/*
 * Wraps a two-element float vector as a point whose X and Y read and write slots 0 and 1, and
 * converts both ways with System.Drawing.Point.
 */
using C1.Framework.Mathematics;

namespace C1.Framework.Drawing.Gdi
{
	internal sealed class Coordinate : Vector<float>
	{
		public Coordinate(float x, float y)
		: base( new float [] { x, y } )
		{
	
		}
	
		public float X 
		{
			get 
			{
				return this._data[0];
			}
			set 
			{
				this._data[0] = value;
			}
		}

		public float Y 
		{
			get 
			{
				return this._data[1];
			}
			set 
			{
				this._data[1] = value;
			}
		}
	
		public static implicit operator Coordinate(System.Drawing.Point value)
		{
			return new Coordinate(value.X, value.Y);
		}

		public static implicit operator System.Drawing.Point(Coordinate value)
		{
			// The int casts truncate toward zero, so (2.7, -1.9) becomes Point (2, -1).
			return new System.Drawing.Point((int)value.X, (int)value.Y);
		}

	}
}
