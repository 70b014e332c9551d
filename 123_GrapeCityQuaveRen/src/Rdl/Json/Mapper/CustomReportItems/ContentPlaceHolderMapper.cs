/*
 * Maps a content placeholder between the design model and a page model CustomReportItem, keeping
 * its text and white-space flag as custom properties and its child report items in the item's own
 * collection; each direction also runs MapHelper.ConvertReportItem for the shared data.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ContentPlaceHolder = GrapeCity.QuaveRen.Rdl.Json.Design.ContentPlaceHolder;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
	internal static class ContentPlaceHolderMapper
	{
		internal const string Text = "Text";
		internal const string ConsumeWhiteSpace = "ConsumeWhiteSpace";

		public static ContentPlaceHolder Convert(CustomReportItem reportItem)
		{
			// A null child list becomes an empty array, so the design object never holds a null
			// ReportItems.
			var contentplaceholder = new ContentPlaceHolder
			{
				ReportItems = reportItem.ReportItems?.ToArray() ?? Enumerable.Empty<ReportItem>().ToArray(),
			};

			reportItem.CustomProperties
				.SetIfNotNullAndRemove(Text, (ExpressionInfo ei) => { contentplaceholder.Text = (string)ei; })
				.SetIfNotNullAndRemove(ConsumeWhiteSpace, ei => { contentplaceholder.ConsumeWhiteSpace = ei.ToBoolean(false); });
			MapHelper.ConvertReportItem(contentplaceholder, reportItem);

			return contentplaceholder;
		}

		public static CustomReportItem Convert(ContentPlaceHolder contentPlaceHolder)
		{
			var cri = new CustomReportItem();
			MapHelper.ConvertReportItem(cri, contentPlaceHolder);

			cri.Type = MapHelper.GetCustomReportItemRomType(contentPlaceHolder.Type);
			cri.ReportItems.AddRange(contentPlaceHolder.ReportItems ?? Enumerable.Empty<ReportItem>());

			// ConsumeWhiteSpace is written in its text form, which the other direction reads back
			// with ToBoolean given false as its default.
			var customProperties = new CustomPropertyDefinitionCollection()
				.AddIfNotNullOrEmpty(Text, contentPlaceHolder.Text)
				.AddIfNotNullOrEmpty(ConsumeWhiteSpace, contentPlaceHolder.ConsumeWhiteSpace.ToString());

			cri.CustomProperties.AddRange(customProperties);

			return cri;
		}
	}
}
