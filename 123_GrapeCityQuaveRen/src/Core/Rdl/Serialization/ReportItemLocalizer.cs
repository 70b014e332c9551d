/*
 * Adapts one report item to ILocalizationService by passing every property read and write to
 * RomUtils for that item.
 */
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ReportItemLocalizer : ILocalizationService
	{
		private readonly ReportItem _reportItem;

		internal ReportItemLocalizer(ReportItem reportItem)
		{
			_reportItem = reportItem;
		}

		public ExpressionInfo GetLocalizedValue(string propertyName, ExpressionInfo defaultValue)
		{
			var expression = RomUtils.GetLocalizedValue(_reportItem, propertyName, defaultValue, ExpressionInfo.FromString);
			// Null or empty results become ExpressionInfo.EmptyString, so callers always receive a
			// usable expression.
			if (expression.IsNullOrEmpty())
				expression = ExpressionInfo.EmptyString;

			return expression;
		}

		public bool SetLocalizedValue(string propertyName, ExpressionInfo value)
		{
			return RomUtils.SetLocalizedValue(_reportItem, propertyName, value);
		}
	}
}
