using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Base surrogate that reads the elements common to all report items in the RDL.
	/// </summary>
	internal abstract class ElementSerializer<T> : ElementSurrogate<T> where T : new()
	{
		protected ElementSerializer(RdlManager manager, string elementName)
			: base(manager, elementName)
		{
		}
		/// <summary>
		/// Initialize a report item with the common RDL element values
		/// </summary>
		/// <param name="reader">XML reader object</param>
		/// <param name="reportItem">PageReportModel report item</param>
		/// <param name="surr">Surrogate</param>
		/// <returns>True if the report item is initialized</returns>
		protected static bool FillReportItem(ReportXmlReader reader, ReportItem reportItem, ElementSurrogate<T> surr)
		{
			var name = reader.LocalName;
			// Called once per child element; a false return means the name is not a common item
			// property, so the caller must handle or skip the element itself.
			switch (name)
			{
			// Left, Top, Width and Height are limited to 0in through 160in inclusive; a value
			// outside that range throws rather than being clamped.
			case "Left":
				reportItem.Left = ReadLength(reader, 0, 160);
				break;
			case "Height":
				reportItem.Height = ReadLength(reader, 0, 160);
				break;
			case "Custom":
				reportItem.Custom = surr.ReadSurrogate<Custom>("Custom", reader);
				break;
			// Both element names fill the same Label property, so when both are present the one
			// read later wins.
			case "Label":
			case "DocumentMapLabel":
				reportItem.Label = ReadRdlStringElement(reader);
				break;
			case "Top":
				reportItem.Top = ReadLength(reader, 0, 160);
				break;
			case "Visibility":
				reportItem.Visibility = surr.ReadSurrogate<Visibility>("Visibility", reader);
				break;
			case "Width":
				reportItem.Width = ReadLength(reader, 0, 160);
				break;
			case "ZIndex":
				// A negative z-order is rejected, while any value up to Int32.MaxValue is
				// accepted.
				reportItem.ZIndex = ReadInteger(reader, 0, Int32.MaxValue);
				break;
			case "ToolTip":
				reportItem.ToolTip = ReadRdlStringElement(reader);
				break;
			case "Style":
				reportItem.Style = surr.ReadSurrogateByType<Style>(reader);
				break;
			case "Bookmark":
				reportItem.Bookmark = ReadRdlStringElement(reader);
				break;
			case "DataElementName":
				// Taken as a plain string, not an RDL expression, unlike Label, ToolTip and
				// Bookmark.
				reportItem.DataElementName = reader.ReadString();
				break;
			case "DataElementOutput":
				// The current value is the fallback passed to ReadEnum, so the item's prior
				// setting shapes the result.
				reportItem.DataElementOutput = reader.ReadEnum(reportItem.DataElementOutput, false);
				break;
			default:
				return false;
			}
			return true;
		}
	}
}
