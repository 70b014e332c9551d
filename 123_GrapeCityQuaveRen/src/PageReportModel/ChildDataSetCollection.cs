using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of IChildDataSet objects.
	/// </summary>
	/// <seealso cref="System.Collections.ObjectModel.Collection{IChildDataSet}" />
	[System.Serializable]
	internal sealed class ChildDataSetCollection : Collection<IChildDataSet>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChildDataSetCollection"/> class.
		/// </summary>
		public ChildDataSetCollection()
		{
		}
	}
}
