/*
 * Loads a pivot cache definition part by passing a whitespace-ignoring reader, positioned on the
 * root, to the definition's own Import, and creates a new definition when none is passed in.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.PivotTables;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal sealed class PivotCacheDefinitionReader : PackagePartReader<SpreadsheetPivotCacheDefinition>
  {
    [SecuritySafeCritical]
    public override SpreadsheetPivotCacheDefinition Load(PackagePart packagePart, ImportContext context, SpreadsheetPivotCacheDefinition pivotCacheDef = null)
    {
      pivotCacheDef ??= new SpreadsheetPivotCacheDefinition();

      using XmlReader reader = GetReader(packagePart);

      pivotCacheDef.Import(reader, packagePart, context);

      return pivotCacheDef;
    }
  }
}
