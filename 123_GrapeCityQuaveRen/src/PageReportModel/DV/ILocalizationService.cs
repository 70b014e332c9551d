/*
 * Declares getting a localized expression for a property name, given a default value, and setting
 * one, which returns a bool.
 */
namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    internal interface ILocalizationService
    {
        GrapeCity.Enterprise.Data.Expressions.ExpressionInfo GetLocalizedValue(string propertyName,
      GrapeCity.Enterprise.Data.Expressions.ExpressionInfo defaultValue);

        bool SetLocalizedValue(string propertyName, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo value);
	}
}
