/*
 * Serializes a ReportParameterCollection of ReportParameter entries under a ReportParameters
 * element. Everything except the element name comes from CollectionSerializer.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ReportParametersSerializer : GrapeCity.QuaveRen.Core.Rdl.Serialization.CollectionSerializer<GrapeCity.QuaveRen.PageReportModel.ReportParameterCollection, GrapeCity.QuaveRen.PageReportModel.ReportParameter>
	{
		public ReportParametersSerializer(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager) : base(manager)
		{
		}

		public override string ElementName
		{
			get
			{
				return "ReportParameters";
			}
		}
	}
}
