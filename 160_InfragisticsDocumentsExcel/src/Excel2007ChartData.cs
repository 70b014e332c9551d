/*
 * Holds a chart's raw binary parts: its main data, three string-and-data parts, and package
 * relationships paired with image data.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel
{
	internal class Excel2007ChartData
	{
		internal BinaryData Data;
		internal Tuple<string, BinaryData> ColorStyle;
		internal Tuple<string, BinaryData> Style;
		internal Tuple<string, BinaryData> UserShape;
		internal System.Collections.Generic.List<Tuple<Core.Packaging.IPackageRelationship, ImageData>> ImageRels;
	}
}
