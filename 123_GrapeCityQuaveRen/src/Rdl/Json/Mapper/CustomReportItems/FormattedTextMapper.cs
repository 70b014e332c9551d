/*
 * Converts formatted text between the design model and a page model CustomReportItem, storing the
 * encode flag and the HTML under fixed keys and carrying mail merge fields as extra custom
 * properties beside them.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using FormattedText = GrapeCity.QuaveRen.Rdl.Json.Design.FormattedText;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
    using FormattedText = GrapeCity.QuaveRen.Rdl.Json.Design.FormattedText;

	internal static class FormattedTextMapper
	{
		private const string EncodeMailMergeFields = "EncodeMailMergeFields";
		private const string Html = "Html";

		internal static CustomReportItem Convert(FormattedText formattedText)
		{
			CustomReportItem customReportItem = new CustomReportItem();
			MapHelper.ConvertReportItem(customReportItem, formattedText);
			customReportItem.Type = MapHelper.GetCustomReportItemRomType(formattedText.Type);

			var customProperties = new CustomPropertyDefinitionCollection()
				.AddIfNotNullOrEmpty(EncodeMailMergeFields, formattedText.EncodeMailMergeFields.ToString())
				.AddIfNotNullOrEmpty(Html, formattedText.Html);

			// Mail merge fields are appended after the two fixed keys, and only when at least one
			// exists.
			if(formattedText.MailMergeFields != null &&
			   formattedText.MailMergeFields.Any())
			{
				customProperties.AddRange(formattedText.MailMergeFields);
			}

			customReportItem.CustomProperties.AddRange(customProperties);

			return customReportItem;
		}

		internal static FormattedText Convert(CustomReportItem reportItem)
		{
			FormattedText formattedText = new FormattedText();

			reportItem.CustomProperties
				.SetIfNotNullAndRemove(EncodeMailMergeFields, (ExpressionInfo ei) => { formattedText.EncodeMailMergeFields = ei.ToBoolean(Defaults.EncodeMailMergeFields); })
				.SetIfNotNullAndRemove(Html, (ExpressionInfo ei) => { formattedText.Html = ei; });

			// Any property not named EncodeMailMergeFields or Html counts as a mail merge field,
			// so entries Html, Customer and Total give MailMergeFields of Customer and Total;
			// Clear then empties the source list, so ConvertReportItem receives none of them.
			formattedText.MailMergeFields = reportItem.CustomProperties.Where(x => x.Name != EncodeMailMergeFields && x.Name != Html).ToArray();
			reportItem.CustomProperties.Clear();

			MapHelper.ConvertReportItem(formattedText, reportItem);

			return formattedText;
		}
	}
}
