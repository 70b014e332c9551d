/*
 * Holds the settings for one set of axis ticks: a tick line, a grid line, a step, a tick length
 * and a visibility flag, all behind plain get/set properties.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	#region class Tick
	/// <summary>
	/// Summary description for Tick.
	/// </summary>
	sealed internal class Tick
	{
		#region Fields
		/// <summary>
		/// Both lines are created with the tick, so Line and GridLine are non-null unless a caller
		/// sets them to null.
		/// </summary>
		private GrapeCity.QuaveRen.Chart.Graphics.Line _line = new GrapeCity.QuaveRen.Chart.Graphics.Line();
		private GrapeCity.QuaveRen.Chart.Graphics.Line _gridLine = new GrapeCity.QuaveRen.Chart.Graphics.Line();
		/// <summary>
		/// Step starts at zero until it is assigned.
		/// </summary>
		private double _step = 0.0f;
		private float _tickLength = 2;
		/// <summary>
		/// A new Tick is hidden until Visible is set to true.
		/// </summary>
		private bool _visible = false;
		#endregion

		#region Properties
		public bool Visible 
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line Line 
		{
			get { return _line; }
			set { _line = value; }
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line GridLine 
		{
			get { return _gridLine; }
			set { _gridLine = value; }
		}

		public double Step 
		{
			get { return _step; }
			set { _step = value; }
		}

		public float TickLength 
		{
			get { return _tickLength; }
			set { _tickLength = value; }
		}
		#endregion

		#region Constructor
		public Tick()
		{}
		#endregion
	}

	#endregion
}
