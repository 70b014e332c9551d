/*
 * Reads a chart style part by always building a new ChartStyle and letting its Import parse the
 * part, ignoring any chartStyle passed in.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	internal sealed class ChartStyleReader : PackagePartReader<ChartStyle>
	{
		public override ChartStyle Load(PackagePart packagePart, ImportContext context, ChartStyle chartStyle = null)
		{
			chartStyle = new ChartStyle();
			using (XmlReader xmlReader = PackagePartReaderBase.GetReader(packagePart, true, false))
			{
				chartStyle.Import(xmlReader, packagePart, context);
			}
			return chartStyle;
		}
	}
}
