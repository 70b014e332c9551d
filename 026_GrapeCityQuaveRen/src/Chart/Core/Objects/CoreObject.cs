namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Any object in the API</summary>
	internal abstract class CoreObject
	{
		/// <summary>Constructor</summary>
		protected CoreObject()
		{
		}
	}
}
