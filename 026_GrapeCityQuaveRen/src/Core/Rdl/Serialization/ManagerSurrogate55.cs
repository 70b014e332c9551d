using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Provides read/write methods for <see cref="Chart"/>
	/// </summary>
	internal sealed partial class ManagerSurrogate55 : DataRegionSerializer<Chart>
	{
		/// <summary>
		/// "DVChart" is the element name handled by this surrogate, the same as the root element
		/// written by OnWrite.
		/// </summary>
		public ManagerSurrogate55(RdlManager manager)
			: base(manager, "DVChart")
		{
		}
	}
}
