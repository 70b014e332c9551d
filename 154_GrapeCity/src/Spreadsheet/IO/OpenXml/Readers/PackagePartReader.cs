/*
 * Base types for the OpenXML part readers: PackagePartReader<T> declares Load, which turns one
 * package part into a T, and PackagePartReaderBase supplies shared helpers. GetReader opens a
 * part's stream as an XmlReader already positioned on the root element. The GetPackagePart helpers
 * follow relationships from a part or a package to their target parts, resolving relative targets
 * against the source URI. ResolveElement hands unhandled elements to the import context's resolver
 * and skips them when the resolver declines.
 */
using GrapeCity.IO.Packaging;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal abstract class PackagePartReader<T> : PackagePartReaderBase
  {
    /// <summary>
    /// Each reader uses defaultInstance in its own way: some fill the instance given, some create
    /// one when it is null, and PivotCacheRecordsReader ignores it.
    /// </summary>
    public abstract T Load(PackagePart packagePart, ImportContext context, T defaultInstance = default);
  }

  internal abstract class PackagePartReaderBase
  {
    private static WeakReference _xmlReaderSettingsWeakRef = new(null);

    /// <summary>
    /// The name table is pre-seeded with the OpenXML and related namespace URIs, so the reader
    /// atomizes them to those same string instances. Comments are dropped, character checking is
    /// off so that invalid XML characters do not stop reading, and CloseInput makes disposing the
    /// reader also close the part stream.
    /// </summary>
    internal static XmlReaderSettings GetXmlReaderSettings(bool ignoreWhitespace)
    {
      var settings = _xmlReaderSettingsWeakRef.Target as XmlReaderSettings;

      if(settings == null)
      {
        var nameTable = new NameTable();
        nameTable.Add("http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        nameTable.Add("http://schemas.microsoft.com/office/excel/2006/main");
        nameTable.Add("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        nameTable.Add("http://schemas.openxmlformats.org/markup-compatibility/2006");
        nameTable.Add("http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        nameTable.Add("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
        nameTable.Add("http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
        nameTable.Add("http://schemas.openxmlformats.org/drawingml/2006/main");
        nameTable.Add("http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
        nameTable.Add("http://schemas.openxmlformats.org/drawingml/2006/chart");
        nameTable.Add("http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
        nameTable.Add("http://schemas.openxmlformats.org/package/2006/content-types");
        nameTable.Add("http://schemas.openxmlformats.org/package/2006/relationships");
        nameTable.Add("http://schemas.microsoft.com/office/drawing/2010/slicer");
        nameTable.Add("http://schemas.microsoft.com/office/drawing/2012/slicer");
        nameTable.Add("http://schemas.grapecity.com/office/spreadsheet/2018/main");

        settings = new XmlReaderSettings
        {
          IgnoreComments    = true,
          IgnoreWhitespace  = ignoreWhitespace,
          CloseInput        = true,
          NameTable         = nameTable,
          CheckCharacters   = false
        };

        _xmlReaderSettingsWeakRef.Target = _xmlReaderSettingsWeakRef;
      }

      return settings;
    }

    /// <summary>
    /// Returns a reader that MoveToContent has placed on the root element, which is where the Load
    /// methods expect to start; the caller owns the reader and disposes it.
    /// </summary>
    internal static XmlReader GetReader(PackagePart packagePart, bool ignoreWhitespace = true, bool preprocessHtmlBreakTag = false)
    {
      var stream = packagePart.GetStream();
      XmlReader reader;
      // With preprocessHtmlBreakTag, the whole part is read into a string and every exact "<br>"
      // is removed, because an unclosed br tag would make the XML not well-formed. Variants such
      // as "<br/>" or "<BR>" are left as they are.
      if(preprocessHtmlBreakTag)
      {
        string text;
        using(var textReader = new StreamReader(stream))
        {
          text = textReader.ReadToEnd();
          reader = XmlReader.Create(new StringReader(text.Replace("<br>", "")), GetXmlReaderSettings(ignoreWhitespace));
          stream.Dispose();
        }
      }
      else
      {
        reader = XmlReader.Create(stream, GetXmlReaderSettings(ignoreWhitespace));
      }

      reader.MoveToContent();

      return reader;
    }

    /// <summary>
    /// Only the first relationship of the given type is followed. The method returns null when
    /// there is none or when its resolved target part does not exist, even if a later relationship
    /// of that type would match.
    /// </summary>
    internal static PackagePart GetPackagePartFromRelationshipType(PackagePart packagePart, string relationshipType)
    {
      var iter = packagePart.GetRelationshipsByType(relationshipType).GetEnumerator();
      var package = packagePart.Package;
      if(iter.MoveNext())
      {
        PackageRelationship rel = iter.Current;
        Uri resolvedPartUri = PackUriHelper.ResolvePartUri(rel.SourceUri, new(rel.TargetUri, UriKind.RelativeOrAbsolute));

        if(package.PartExists(resolvedPartUri))
          return packagePart.Package.GetPart(PackUriHelper.ResolvePartUri(rel.SourceUri, new Uri(rel.TargetUri, UriKind.RelativeOrAbsolute)));
      }

      return null;
    }

    /// <summary>
    /// Works like the part-level overload but for package-level relationships, and it fetches the
    /// target part without checking that it exists.
    /// </summary>
    internal static PackagePart GetPackagePartFromRelationshipType(Package package, string relationshipType)
    {
      var iter = package.GetRelationshipsByType(relationshipType).GetEnumerator();
      if(iter.MoveNext())
      {
        PackageRelationship rel = iter.Current;
        return package.GetPart(PackUriHelper.ResolvePartUri(rel.SourceUri, new Uri(rel.TargetUri, UriKind.RelativeOrAbsolute)));
      }

      return null;
    }

    /// <summary>
    /// Looks up a relationship by id and resolves its target against the source part; it returns
    /// null when no relationship comes back for the id, and otherwise whatever GetPartOrNull
    /// returns.
    /// </summary>
    internal static PackagePart GetPackagePartFromRelationship(PackagePart packagePart, string relationshipId)
    {
      PackageRelationship relationship = packagePart.GetRelationship(relationshipId);
      if(relationship == null)
        return null;

      return packagePart.Package.GetPartOrNull(
      PackUriHelper.ResolvePartUri(
        relationship.SourceUri,
        new Uri(relationship.TargetUri, UriKind.RelativeOrAbsolute)
      ));
    }
    internal static PackagePart GetPackagePartFromRelationship(PackagePart packagePart, PackageRelationship relationship)
    {
      return packagePart.Package.GetPartOrNull(
                PackUriHelper.ResolvePartUri(
                  relationship.SourceUri,
                  new Uri(relationship.TargetUri, UriKind.RelativeOrAbsolute)
                ));
    }

    /// <summary>
    /// extLst is always skipped. Anything else goes to the context's resolver, and if the resolver
    /// declines, the reader is moved back from any attribute to the element so that the whole
    /// element is skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void ResolveElement(PackagePart packagePart, ImportContext context, object contextObject, XmlReader contextReader)
    {
      if(contextReader.LocalName == "extLst")
      {
        OpenXmlHelper.IgnoreReadingElement(contextReader);
        return;
      }

      if(!context.Resolver.ResolveElement(packagePart, context, contextObject, contextReader))
      {
        contextReader.MoveToElement();

        OpenXmlHelper.IgnoreReadingElement(contextReader);
      }
    }

    /// <summary>
    /// Reports malformed part XML as an IOException.
    /// </summary>
    protected void ThrowCorruptException()
    {
      throw new IOException("Corrupt XML document.");
    }
  }
}
