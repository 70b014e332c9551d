namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Contains representation for the data point that consists of the point value and the <i>IsDerived</i> flag.
	/// The <i>IsDerived</i> flag is set to <b>true</b> if the point value was interpolated.
	/// </summary>
	internal struct DerivedValue
	{
		public bool IsDerived;
		public double Value;

		/// <summary>
		/// Flags whether the value was interpolated rather than taken from the data.
		/// </summary>
		public DerivedValue(bool isDerived, double val)
		{
			IsDerived = isDerived;
			Value = val;
		}
	}
}
