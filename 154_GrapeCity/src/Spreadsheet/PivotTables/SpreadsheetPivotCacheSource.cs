/*
 * Abstract pivot cache source that reports its source type, keeps a connection id and is read from
 * a package part's XML.
 */
using System.Xml;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal abstract class SpreadsheetPivotCacheSource : PivotCacheSource
	{
		internal uint _connectionId;

		internal abstract PivotCacheSourceType Type { get; }

		protected SpreadsheetPivotCacheSource() { }
		protected internal abstract void Import(PackagePart packagePart, XmlReader reader);
	}
}
