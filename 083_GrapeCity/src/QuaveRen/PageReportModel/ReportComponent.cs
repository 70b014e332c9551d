using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents base abstract class of RDL report components that can be added to the report collection.
	/// </summary>
	[System.Serializable]
	public abstract class ReportComponent : System.ComponentModel.Component, IReportComponent
	{
		/// <summary>
		/// Set by the owning container; null until the component is added.
		/// </summary>
		private IReportComponentContainer _parent;

		/// <inheritdoc />
		public virtual IReportComponentContainer Parent
		{
			get
			{
				return _parent;
			}

			set
			{
				_parent = value;
			}
		}
	}
}
