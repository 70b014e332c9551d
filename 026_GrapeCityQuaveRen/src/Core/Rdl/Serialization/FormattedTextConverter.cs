/*
 * Converts a FormattedText design item to and from a CustomReportItem. Two custom properties,
 * EncodeMailMergeFields and Html, carry the item's own settings. Every other custom property is
 * treated as a mail-merge field.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class FormattedTextConverter
  {
    private const string EncodeMailMergeFieldsKey = "EncodeMailMergeFields";
    private const string HtmlKey = "Html";

    /// <summary>
    /// Copies the shared fields, then stores EncodeMailMergeFields as text and Html. After those it
    /// appends the MailMergeFields entries unchanged.
    /// </summary>
    internal static CustomReportItem FormattedTextToCustomReportItem(FormattedText formattedText)
    {
      CustomReportItem reportItem = new CustomReportItem();
      ReportConverter2.ConvertReportItem(reportItem, (JsonDesign.ReportItem) formattedText);
      reportItem.Type = ReportConverter2.GetCustomReportItemRomType(formattedText.Type);
      CustomPropertyDefinitionCollection propertyDefinitions = new CustomPropertyDefinitionCollection();
      propertyDefinitions.AddIfNotNullOrEmpty("EncodeMailMergeFields", (ExpressionInfo) formattedText.EncodeMailMergeFields.ToString()).AddIfNotNullOrEmpty("Html", formattedText.Html);
      // A null or empty MailMergeFields adds nothing.
      if (formattedText.MailMergeFields != null && ((IEnumerable<CustomPropertyDefinition>) formattedText.MailMergeFields).Any<CustomPropertyDefinition>())
        propertyDefinitions.AddRange(formattedText.MailMergeFields);
      reportItem.CustomProperties.AddRange(propertyDefinitions);
      return reportItem;
    }

    internal static FormattedText ToFormattedText(CustomReportItem reportItem)
    {
      FormattedText formattedText = new FormattedText();
      CustomReportItem reportItem1 = reportItem;
      ReportConverter2.ConvertReportItem((JsonDesign.ReportItem) formattedText, (PageReportModel.ReportItem) reportItem1);
      // EncodeMailMergeFields is parsed with ToBoolean, which falls back to
      // DefaultValues3.EncodeMailMergeFields.
      reportItem1.CustomProperties.SetIfNotNull("EncodeMailMergeFields", ei => formattedText.EncodeMailMergeFields = new bool?(ei.ToBoolean(DefaultValues3.EncodeMailMergeFields))).SetIfNotNull("Html", ei => formattedText.Html = ei);
      // Every property other than the two reserved names becomes a mail-merge field, including any
      // unrelated custom property. The string comparison is case-sensitive, and with no such
      // properties the result is an empty array.
      formattedText.MailMergeFields = reportItem.CustomProperties.Where<CustomPropertyDefinition>(x => x.Name != "EncodeMailMergeFields" && x.Name != "Html").ToArray<CustomPropertyDefinition>();
      return formattedText;
    }
  }
}
