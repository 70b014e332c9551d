namespace GrapeCity.QuaveRen.Diagnostics
{
	public interface ITimer
	{
		/// <summary>
		/// Start the counting of elapsed time.
		/// </summary>
		void Start();

		/// <summary>
		/// Stop returns the elapsed seconds as well as ending the measurement.
		/// </summary>
		double Stop();

		double Elapsed
		{
			get;
		}

	}
}
