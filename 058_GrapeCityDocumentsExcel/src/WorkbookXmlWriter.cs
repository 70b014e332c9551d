/*
 * Produces xl/workbook.xml from a WorkbookDocument. Write opens the part, declares the r, mc and
 * x15 namespaces on the root, and calls the helpers in the element order the SpreadsheetML
 * workbook schema expects: fileSharing, workbookPr, an optional absPath block, workbookProtection,
 * bookViews, sheets, externalReferences, definedNames, calcPr, customWorkbookViews, pivotCaches,
 * and an extLst for slicer caches. A single relId counter starting at 1 is passed by ref through
 * the sheet, external-reference, pivot-cache and slicer-cache steps. Each step continues the
 * numbering left by the one before, and this order must match the one WorkbookRelationshipsWriter
 * uses. Most helpers omit an attribute when it holds its default value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Writes the xl/workbook.xml file.
  /// </summary>
  internal static class WorkbookXmlWriter
  {
    /// <summary>
    /// These are the extension URIs of the two slicer-cache ext blocks. WriteSlicerCaches pairs
    /// LocalSlicerCachesExtUri with the x14 namespace and WorkbookSlicerCachesExtUri with x15.
    /// </summary>
    private static readonly string WorkbookSlicerCachesExtUri = "{46BE6895-7355-4a93-B00E-2C351335B9C9}";
    private static readonly string LocalSlicerCachesExtUri = "{BBE1A952-AA13-448e-AADC-164F8A28A991}";
    private static readonly string X14Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
    private static readonly string X15Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main";

    internal static void Write(IPackageArchive archive, WorkbookDocument workbook, CommentOptions options)
    {
      var entry = archive.GetEntry("xl/workbook.xml");
      var settings = new XmlWriterSettings();
      settings.Encoding = new UTF8Encoding();

      // Passing relId by ref lets each later step continue the sequence. For example, if two
      // sheets use rId1 and rId2, the first external reference gets rId3.
      int relId = 1;

      using (var stream = entry.OpenStream())
      using (var writer = XmlWriter.Create(stream, settings))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("workbook", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
        // mc:Ignorable="x15" lets consumers that do not know the x15 namespace skip its elements
        // instead of rejecting the file.
        writer.WriteAttributeString("mc", "Ignorable", null, "x15");
        writer.WriteAttributeString("xmlns", "x15", null,
          "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
        WriteFileSharing(writer, workbook);
        WriteWorkbookProperties(writer, workbook);

        // alternate content
        if (!string.IsNullOrEmpty(workbook.Owner3))
        {
          // This block is written only when Owner3 is non-empty. It is an mc:AlternateContent with
          // one Choice requiring x15, which holds an x15ac:absPath whose url is Owner3. The three
          // WriteEndElement calls close absPath, Choice and AlternateContent in that order.
          writer.WriteStartElement("mc", "AlternateContent", "http://schemas.openxmlformats.org/markup-compatibility/2006");
          writer.WriteAttributeString("xmlns", "mc", null,
            "http://schemas.openxmlformats.org/markup-compatibility/2006");
          writer.WriteStartElement("mc", "Choice", "http://schemas.openxmlformats.org/markup-compatibility/2006");
          writer.WriteAttributeString("Requires", "x15");
          writer.WriteStartElement("x15ac", "absPath", "http://schemas.microsoft.com/office/spreadsheetml/2010/11/ac");
          writer.WriteAttributeString("url", workbook.Owner3);
          writer.WriteAttributeString("xmlns", "x15ac", null,
            "http://schemas.microsoft.com/office/spreadsheetml/2010/11/ac");
          writer.WriteEndElement();
          writer.WriteEndElement();
          writer.WriteEndElement();
        }

        WriteWorkbookProtection(writer, workbook);

        BookViewsWriter.WriteBookViews(writer, "", "bookViews", "", workbook.SheetViewLists);

        WriteSheets(writer, workbook, ref relId);

        // external references
        if (workbook.ExternalLinks.Count > 0)
        {
          // Each externalReference takes the next rId in list order, matching the externalLink
          // relationships that follow the sheet relationships in workbook.xml.rels. The whole
          // element is omitted when there are no links.
          writer.WriteStartElement("externalReferences");
          foreach (var externalLink in workbook.ExternalLinks)
          {
            writer.WriteStartElement("externalReference");
            writer.WriteAttributeString("r", "id", null, "rId" + relId);
            relId++;
            writer.WriteEndElement();
          }

          writer.WriteEndElement();
        }

        // options.IsPrinted becomes the forFormulaEval flag, which turns on filtering of names
        // against the engine's used-name table.
        WriteDefinedNames(writer, workbook, options.IsPrinted);

        // calcPr
        writer.WriteStartElement("calcPr");
        // calcId is always 0. calcMode is written only for non-Automatic modes: Semiautomatic maps
        // to autoNoTable and Manual maps to manual, and any other value leaves it as an empty
        // string.
        writer.WriteAttributeString("calcId", "0");
        if (workbook.Styles.CalculationMode != CalculationMode.Automatic)
        {
          string calcMode = "";
          switch (workbook.Styles.CalculationMode)
          {
            case CalculationMode.Semiautomatic:
              calcMode = "autoNoTable";
              break;
            case CalculationMode.Manual:
              calcMode = "manual";
              break;
          }

          writer.WriteAttributeString("calcMode", calcMode);
        }

        if (workbook.IsCalculated)
        {
          writer.WriteAttributeString("refMode", "R1C1");
        }

        if (workbook.CalculationEngine.IterativeCalculations)
        {
          writer.WriteAttributeString("iterate", "1");
        }

        // iterateCount and iterateDelta are written only when they differ from 100 and 0.001. The
        // delta is compared exactly as a double.
        if (workbook.CalculationEngine.IterationLimit != 100)
        {
          writer.WriteAttributeString("iterateCount", workbook.CalculationEngine.IterationLimit.ToString());
        }

        if (workbook.CalculationEngine.IterationDelta != 0.001)
        {
          writer.WriteAttributeString("iterateDelta", workbook.CalculationEngine.IterationDelta.ToString(CultureInfo.InvariantCulture));
        }

        writer.WriteEndElement();

        WorkbookXmlWriter.WriteCustomWorkbookViews(writer, workbook.CustomViews);

        WritePivotCaches(writer, workbook, ref relId);
        WriteSlicerCaches(writer, workbook, ref relId);

        writer.WriteEndDocument();
      }
    }

    /// <summary>
    /// customWorkbookViews is written only when the list has entries. Each view always gets name,
    /// guid, window geometry and activeSheetId, while includePrintSettings, includeHiddenRowCol and
    /// maximized appear only when they differ from their defaults.
    /// </summary>
    private static void WriteCustomWorkbookViews(System.Xml.XmlWriter writer, System.Collections.Generic.List<CustomViewInfo> customViews)
    {
      if (customViews.Count > 0)
      {
        writer.WriteStartElement("customWorkbookViews");
        foreach (var customView in customViews)
        {
          writer.WriteStartElement("customWorkbookView");
          writer.WriteAttributeString("name", customView.Name);
          writer.WriteAttributeString("guid", customView.Id);
          if (!customView.PrintSettings)
            writer.WriteAttributeString("includePrintSettings", "0");
          if (!customView.RowColSettings)
            writer.WriteAttributeString("includeHiddenRowCol", "0");
          if (customView.Maximized)
            writer.WriteAttributeString("maximized", "1");
          writer.WriteAttributeString("xWindow", customView.XWindow.ToString());
          writer.WriteAttributeString("yWindow", customView.YWindow.ToString());
          writer.WriteAttributeString("windowWidth", customView.WindowWidth.ToString());
          writer.WriteAttributeString("windowHeight", customView.WindowHeight.ToString());
          writer.WriteAttributeString("activeSheetId", customView.ActiveSheetId.ToString());
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes one sheet element per sheet from EnumerateSheets(false). The name goes through
    /// XmlHelper.EncodeEscapes, sheetId comes from sheet.Scale, and state is added only for sheets
    /// that are not Visible.
    /// </summary>
    private static void WriteSheets(XmlWriter writer, WorkbookDocument workbook, ref int relNo)
    {
      writer.WriteStartElement("sheets");
      foreach (var sheet in workbook.EnumerateSheets(false))
      {
        writer.WriteStartElement("sheet");
        writer.WriteAttributeString("name", XmlHelper.EncodeEscapes(sheet.Name));
        writer.WriteAttributeString("sheetId", sheet.Scale.ToString(InvariantFormats.Culture));
        if (sheet.Visible != Visibility.Visible)
        {
          writer.WriteAttributeString("state", StringHelper.ToCamelCase(sheet.Visible.ToString()));
        }

        // Only sheets whose IsVisible is false take an rId and advance relNo; the others get an
        // empty r:id. WorkbookRelationshipsWriter writes relationships for exactly the same
        // sheets, so this test must change in both places together.
        if (sheet.IsVisible == false)
        {
          writer.WriteAttributeString("r", "id", null, "rId" + relNo);
          relNo++;
        }
        else
        {
          writer.WriteAttributeString("r", "id", null, string.Empty);
        }

        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Nothing is written when no fileSharing setting is set (IsEmpty).
    /// </summary>
    private static void WriteFileSharing(System.Xml.XmlWriter writer, WorkbookDocument workbook)
    {
      // The fileSharing settings come from workbook.Hyperlinks. When HasPassword is set, userName
      // is always written, followed either by the legacy reservationPassword when it is non-empty
      // or by the algorithm, hash, salt and spin-count group, never both.
      var fileSharing = workbook.Hyperlinks;
      if (fileSharing.IsEmpty)
        return;

      writer.WriteStartElement("fileSharing");
      if (fileSharing.ReadOnlyRecommended)
      {
        writer.WriteAttributeString("readOnlyRecommended", "1");
      }

      if (fileSharing.HasPassword)
      {
        writer.WriteAttributeString("userName", fileSharing.UserName);
        if (!string.IsNullOrEmpty(fileSharing.ReservationPassword))
        {
          writer.WriteAttributeString("reservationPassword", fileSharing.ReservationPassword);
        }
        else
        {
          writer.WriteAttributeString("algorithmName", fileSharing.AlgorithmName);
          writer.WriteAttributeString("hashValue", fileSharing.HashValue);
          writer.WriteAttributeString("saltValue", fileSharing.SaltValue);
          writer.WriteAttributeString("spinCount", fileSharing.SpinCount.ToString());
        }
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes workbookProtection unless the settings are empty. The unbraced else below binds to
    /// the inner LegacyPassword test, so a password writes either the legacy attribute or the hash
    /// group, and no password writes neither. lockStructure and lockWindows are written
    /// independently of the password.
    /// </summary>
    private static void WriteWorkbookProtection(XmlWriter writer, WorkbookDocument workbook)
    {
      var protection = workbook.Protection;
      if (protection.IsEmpty)
        return;

      writer.WriteStartElement("workbookProtection");

      if (protection.HasPassword)
        if (!string.IsNullOrEmpty(protection.LegacyPassword))
        {
          writer.WriteAttributeString("workbookPassword", protection.LegacyPassword);
        }
        else
        {
          writer.WriteAttributeString("workbookAlgorithmName", protection.AlgorithmName);
          writer.WriteAttributeString("workbookHashValue", protection.HashValue);
          writer.WriteAttributeString("workbookSaltValue", protection.SaltValue);
          writer.WriteAttributeString("workbookSpinCount", protection.SpinCount.ToString());
        }

      if (protection.LockStructure)
        writer.WriteAttributeString("lockStructure", "1");
      if (protection.LockWindows)
        writer.WriteAttributeString("lockWindows", "1");

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes workbookPr from workbook.Shapes, emitting each flag only when it differs from the
    /// default it is tested against, so an all-default workbook yields an empty workbookPr element.
    /// codeName is written whenever it is non-null, even if it is empty.
    /// </summary>
    private static void WriteWorkbookProperties(System.Xml.XmlWriter writer, WorkbookDocument workbook)
    {
      writer.WriteStartElement("workbookPr");

      var properties = workbook.Shapes;
      if (properties.Date1904)
        writer.WriteAttributeString("date1904", "1");

      if (properties.ShowObjects != ShapeDisplayMode.All)
        writer.WriteAttributeString("showObjects", StringHelper.ToCamelCase(properties.ShowObjects.ToString()));

      if (!properties.ShowBorderUnselectedTables)
        writer.WriteAttributeString("showBorderUnselectedTables", "0");

      if (properties.FilterPrivacy)
        writer.WriteAttributeString("filterPrivacy", "1");
      if (properties.PromptedSolutions)
        writer.WriteAttributeString("promptedSolutions", "1");
      if (!properties.ShowInkAnnotation)
        writer.WriteAttributeString("showInkAnnotation", "0");

      if (properties.BackupFile)
        writer.WriteAttributeString("backupFile", "1");
      if (!properties.SaveExternalLinkValues)
        writer.WriteAttributeString("saveExternalLinkValues", "0");

      if (properties.UpdateLinks != AutoExtendMode.UserSet)
        writer.WriteAttributeString("updateLinks", StringHelper.ToCamelCase(properties.UpdateLinks.ToString()));

      if (properties.CodeName != null)
        writer.WriteAttributeString("codeName", properties.CodeName);

      if (properties.HidePivotFieldList)
        writer.WriteAttributeString("hidePivotFieldList", "1");
      if (properties.ShowPivotChartFilter)
        writer.WriteAttributeString("showPivotChartFilter", "1");
      if (properties.AllowRefreshQuery)
        writer.WriteAttributeString("allowRefreshQuery", "1");
      if (properties.PublishItems)
        writer.WriteAttributeString("publishItems", "1");
      if (properties.CheckCompatibility)
        writer.WriteAttributeString("checkCompatibility", "1");
      if (!properties.AutoCompressPictures)
        writer.WriteAttributeString("autoCompressPictures", "0");
      if (properties.RefreshAllConnections)
        writer.WriteAttributeString("refreshAllConnections", "1");

      // A positive defaultThemeVersion is written as is, and -1 writes the fixed value 166925.
      // Zero or any other negative value omits the attribute.
      if (properties.DefaultThemeVersion > 0)
        writer.WriteAttributeString("defaultThemeVersion", properties.DefaultThemeVersion.ToString(InvariantFormats.Culture));
      else if (properties.DefaultThemeVersion == -1)
      {
        int dThemeVersion = 166925;
        writer.WriteAttributeString("defaultThemeVersion", dThemeVersion.ToString(InvariantFormats.Culture));
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes definedNames in two passes: sheet-scoped names from each worksheet's
    /// CalculationOptions.Workbook first, then workbook-scoped names from the calculation engine,
    /// skipping Locked workbook names.
    /// </summary>
    private static void WriteDefinedNames(System.Xml.XmlWriter writer, WorkbookDocument workbook, bool forFormulaEval)
    {
      // This pre-scan decides whether to open definedNames at all. It stops at the first
      // sheet-scoped name or unlocked workbook name.
      bool hasDefName = false;

      // have at least one defined name to be saved
      foreach (var sheet in workbook.Sheets)
      {
        if (sheet.CalculationOptions.Workbook.Count > 0)
        {
          hasDefName = true;
          break;
        }
      }

      if (!hasDefName)
      {
        foreach (var name in workbook.CalculationEngine.Workbook)
        {
          if (name.Locked == false)
          {
            hasDefName = true;
            break;
          }
        }
      }

      if (!hasDefName)
        return;

      Dictionary<StringPairKey, bool> internalNames = null;
      // The used-name table is built only when filtering. Otherwise internalNames stays null, and
      // ShouldSkipDefinedName never reads it.
      if (forFormulaEval)
        internalNames = workbook.CalculationEngine.GetUsedNames();

      writer.WriteStartElement("definedNames");

      // save sheet level names
      for (int i = 0; i < workbook.Sheets.Count; i++)
      {
        Worksheet3 worksheet = workbook.Sheets[i];
        foreach (var nm in worksheet.CalculationOptions.Workbook)
        {
          if (ShouldSkipDefinedName(internalNames, nm.Caption, worksheet.Name, forFormulaEval))
            continue;

          writer.WriteStartElement("definedName");

          writer.WriteAttributeString("name", nm.Caption);
          // Comments are cut to at most 255 characters, so a 300-character description is written
          // as its first 255 characters, while shorter ones are written whole.
          if (!string.IsNullOrEmpty(nm.Description))
            writer.WriteAttributeString("comment", nm.Description.Substring(0, nm.Description.Length >= 255 ? 255 : nm.Description.Length));

          // localSheetId is the worksheet's index i in workbook.Sheets, so a name on the third
          // sheet gets localSheetId 2.
          writer.WriteAttributeString("localSheetId", i.ToString(InvariantFormats.Culture));

          if (nm.Visible)
            writer.WriteAttributeString("hidden", "1");

          // The formula text becomes the element's content, and XmlWriter escapes it.
          writer.WriteString(nm.Text);
          writer.WriteEndElement();
        }
      }

      foreach (var name in workbook.CalculationEngine.Workbook)
      {
        if (name.Locked || ShouldSkipDefinedName(internalNames, name.Caption, null, forFormulaEval))
          continue;

        writer.WriteStartElement("definedName");

        writer.WriteAttributeString("name", name.Caption);
        if (!string.IsNullOrEmpty(name.Description))
          writer.WriteAttributeString("comment", name.Description.Substring(0, name.Description.Length >= 255 ? 255 : name.Description.Length));

        if (name.Visible)
          writer.WriteAttributeString("hidden", "1");

        writer.WriteString(name.Text);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Returns false without touching internalNames unless forFormulaEval is set. Otherwise the
    /// name is skipped when the table maps (name, worksheetName) to false; workbook-scoped names
    /// pass a null worksheetName. The key must be present, because the Dictionary indexer throws
    /// KeyNotFoundException for a missing key.
    /// </summary>
    public static bool ShouldSkipDefinedName(Dictionary<StringPairKey, bool> internalNames,
      string name, string worksheetName, bool forFormulaEval)
    {
      if (!forFormulaEval)
        return false;

      StringPairKey key = new StringPairKey(name, worksheetName);
      return !internalNames[key];
    }

    /// <summary>
    /// pivotCaches is written only when ObjectHelper is a TableRangeTracker with at least one
    /// tracked range. Entries that are not loaded use no cacheId and no rId, so cacheId counts
    /// loaded entries from 0 while r:id continues from relNo.
    /// </summary>
    private static void WritePivotCaches(XmlWriter writer, WorkbookDocument workbook, ref int relNo)
    {
      var tracker = workbook.ObjectHelper as TableRangeTracker;
      if (tracker == null)
        return;

      if (tracker.TrackedRanges.Count > 0)
      {
        writer.WriteStartElement("pivotCaches");
        int cacheInd = 0;
        foreach (var pivotCache in tracker.TrackedRanges)
        {
          if (pivotCache.isLoaded)
          {
            writer.WriteStartElement("pivotCache");
            writer.WriteAttributeString("cacheId", cacheInd.ToString(InvariantFormats.Culture));
            writer.WriteAttributeString("r", "id", null, "rId" + relNo);
            cacheInd++;
            relNo++;
            writer.WriteEndElement();
          }
        }

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Splits the caches into workbook-scoped ones (LinkedTable set) and local ones (SourceTables
    /// non-empty), keying each kept cache by the next id. Caches with neither use no id. The keys
    /// become the r:id values, so with id at 5, a local cache followed by a linked one gets rId5
    /// and rId6.
    /// </summary>
    private static void WriteSlicerCaches(System.Xml.XmlWriter writer, WorkbookDocument workbook, ref int id)
    {
      if (workbook.DrawingObjects.Shapes.Count > 0)
      {
        var localScopeSlicerCaches = new Dictionary<int, SlicerCache3>();
        var workbookScopeSlicerCaches = new Dictionary<int, SlicerCache3>();

        foreach (SlicerCache3 slicerCache in workbook.DrawingObjects.Shapes)
        {
          if (slicerCache.LinkedTable != null)
          {
            workbookScopeSlicerCaches.Add(id, slicerCache);
          }
          else if (slicerCache.SourceTables != null && slicerCache.SourceTables.Count > 0)
          {
            localScopeSlicerCaches.Add(id, slicerCache);
          }
          else
          {
            continue;
          }

          id++;
        }

        // All ext blocks share this one extLst, which Write emits as the last child of workbook.
        // It is written whenever slicer caches exist, even if none of them qualify for an ext
        // block.
        writer.WriteStartElement("extLst");

        if (localScopeSlicerCaches.Count > 0)
        {
          writer.WriteStartElement("ext");
          writer.WriteAttributeString("uri", LocalSlicerCachesExtUri);
          writer.WriteAttributeString("xmlns", "x14", null, X14Namespace);
          writer.WriteStartElement("x14", "slicerCaches", null);
          foreach (var slicerCachePart in localScopeSlicerCaches)
          {
            writer.WriteStartElement("x14", "slicerCache", null);
            writer.WriteAttributeString("r", "id", null, "rId" + slicerCachePart.Key);
            writer.WriteEndElement();
          }

          writer.WriteEndElement();
          writer.WriteEndElement();
        }

        if (workbookScopeSlicerCaches.Count > 0)
        {
          writer.WriteStartElement("ext");
          writer.WriteAttributeString("uri", WorkbookSlicerCachesExtUri);
          // The workbook-scoped block puts slicerCaches in the x15 namespace but declares x14 and
          // uses it for the slicerCache children.
          writer.WriteAttributeString("xmlns", "x15", null, X15Namespace);
          writer.WriteStartElement("x15", "slicerCaches", null);
          writer.WriteAttributeString("xmlns", "x14", null, X14Namespace);
          foreach (var slicerCachePart in workbookScopeSlicerCaches)
          {
            writer.WriteStartElement("x14", "slicerCache", null);
            writer.WriteAttributeString("r", "id", null, "rId" + slicerCachePart.Key);
            writer.WriteEndElement();
          }

          writer.WriteEndElement();
          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }
    }
  }
}
