/*
 * RichValue pairs a structure index with the ordered values that RichData stores for one entry.
 * WebImageSupportingRichData holds one web image's brush plus an extra address, which RichData
 * always sets to null.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Metadata
{
	internal struct RichValue
	{
		internal DynamicArray<CellValue> Datas;

		internal int RichValueStructureId;

		internal RichValue(int richValueStructureId)
		{
			Datas = new DynamicArray<CellValue>(0);
			RichValueStructureId = richValueStructureId;
		}
	}
	internal struct WebImageSupportingRichData
	{
		internal string MoreImageAddress;

		internal ImageBrush Blip;

		public WebImageSupportingRichData(ImageBrush imageBrush, string moreImageAddress)
		{
			this = default(WebImageSupportingRichData);
			Blip = imageBrush;
			MoreImageAddress = moreImageAddress;
		}
	}
}
