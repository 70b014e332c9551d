/*
 * Keeps float positions as dictionary keys, each paired with an int that starts at -1 when the
 * collection is built from bare positions. Boundary wraps a single float, BoundaryComparer orders
 * boundaries by that float, and a float array converts implicitly into a collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
	internal class BoundaryCollection : Dictionary<Boundary, int>
	{
		public BoundaryCollection()
		{
		}

		public BoundaryCollection(IDictionary<Boundary, int> boundaries) : base(boundaries)
		{
		}

		public BoundaryCollection(IEnumerable<Boundary> keys)
		{
			foreach (var key in keys)
			{
				// Writing through the indexer lets a repeated position simply keep -1 rather than
				// throw.
				this[key] = -1;
			}
		}

		/// <summary>
		/// ToDictionary throws on a repeated position, unlike the IEnumerable constructor; every
		/// value starts at -1.
		/// </summary>
		public static implicit operator BoundaryCollection(float[] boundaries)
			=> new BoundaryCollection(boundaries.ToDictionary(f => new Boundary(f), f => -1));
	}

	internal struct Boundary
	{
		private float _position;

		public Boundary(float position)
		{
			_position = position;
		}

		public float Position { get => _position; set => _position = value; }

		public static implicit operator Boundary(float position) => new Boundary(position);

		public override string ToString() => _position.ToString();
	}

	internal class BoundaryComparer : IComparer<Boundary>
	{
		public int Compare(Boundary x, Boundary y) => x.Position.CompareTo(y.Position);
	}
}
