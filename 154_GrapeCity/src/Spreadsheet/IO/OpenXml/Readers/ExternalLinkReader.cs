using GrapeCity.IO.Packaging;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal sealed partial class ExternalLinkReader : PackagePartReader<ExternalLink>
  {
    [SecuritySafeCritical]
    public override ExternalLink Load(PackagePart packagePart, ImportContext context, ExternalLink defaultInstance = default)
    {
      // The path is set before the part XML is read, so IsMissing and FullName are known while the
      // book is read.
      UpdateExternalLinkFromPhysicalPath(packagePart, context, ref defaultInstance);

      using XmlReader reader = GetReader(packagePart, true);
      while(reader.Read())
      {
        if(reader.NodeType != XmlNodeType.Element)
          break;

        // The fifth letter tells elements apart; 'r' matches externalBook. A name shorter than
        // five characters throws.
        switch(reader.LocalName[4])
        {
          case 'r':
            ReadExternalBook(reader, context.Workbook, ref defaultInstance.Workbook);
            break;
          default:
            OpenXmlHelper.IgnoreReadingElement(reader);
            break;
        }
      }

      return defaultInstance;
    }

    /// <summary>
    /// Takes the first external relationship as the link target. A bare file name is resolved
    /// against the workbook path, then the last saved path, and is kept only if a file exists
    /// there.
    /// </summary>
    internal static void UpdateExternalLinkFromPhysicalPath(PackagePart packagePart, ImportContext context, ref ExternalLink defaultInstance)
    {
      foreach(PackageRelationship relationship in packagePart.GetRelationships())
      {
        if(relationship.TargetMode == TargetMode.External)
        {
          string path = Uri.UnescapeDataString(relationship.TargetUri);

          try
          {
            if(string.IsNullOrEmpty(Path.GetDirectoryName(path)))
            {
              string workbookPath = context.Workbook._path;

              if(!string.IsNullOrEmpty(workbookPath))
              {
                string combinedPath = Path.Combine(workbookPath, path);
                if(File.Exists(combinedPath))
                  path = combinedPath;
                else if(!string.IsNullOrEmpty(workbookPath = context.Workbook._lastSavedPath))
                {
                  combinedPath = Path.Combine(workbookPath, path);
                  if(File.Exists(combinedPath))
                    path = combinedPath;
                }
              }
            }
          }
          catch
          {
          }

          defaultInstance.FullName = path;

          // Marks the linked book as missing when the relationship type is the xlPathMissing type.
          defaultInstance.Workbook.IsMissing = (defaultInstance.RelationshipType = relationship.RelationshipType) == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing";

          break;
        }
      }
    }
  }
}
