namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// IDataPointLabelProvider realization that returns "&lt;empty&gt;" caption for any point
	/// Needed to determine reality of point in case of null value casting.
	/// </summary>
	internal class EmptyPointNameProvider : IDataPointNameProvider
	{
		#region IDataPointLabelProvider Members

		/// <summary>
		/// Return "&lt;empty&gt;" caption for any point
		/// </summary>
		/// <param name="pointNo">Point number to return info</param>
		/// <returns>"&lt;empty&gt;" caption for any point</returns>
		public object GetPointName( int pointNo )
		{
			return "<empty>";
		}
		#endregion
	}
}
