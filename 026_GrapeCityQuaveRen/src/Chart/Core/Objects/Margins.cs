/*
 * Holds four float offsets, one per edge, each behind a plain get/set property that stores any
 * value as given, with no range check.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	#region struct Margins
	/// <summary>
	/// Summary description for Margins.
	/// </summary>
	internal struct Margins
	{
		#region Fields
		/// <summary>
		/// A default Margins has all four offsets at zero.
		/// </summary>
		private float _left;
		private float _right;
		private float _top;
		private float _bottom;
		#endregion

		#region Properties
		public float Left 
		{
			get { return _left; }
			set { _left = value; }
		}

		public float Right 
		{
			get { return _right; }
			set { _right = value; }
		}

		public float Top 
		{
			get { return _top; }
			set { _top = value; }
		}

		public float Bottom 
		{
			get { return _bottom; }
			set { _bottom = value; }
		}
		#endregion
	}
	#endregion
}
