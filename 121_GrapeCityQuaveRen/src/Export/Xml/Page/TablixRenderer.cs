/*
 * Writes a tablix report item into the XML export as nested elements. The elements follow the row
 * hierarchy, with the column hierarchy nested inside each row leaf and the intersecting body cells
 * at the bottom. Each level runs in two passes. The attributes pass (RenderMembersAttributes,
 * RenderMemberAttributes, RenderCellAttributes) writes what members and cells contribute as
 * attributes. The element pass (RenderMembers, RenderMember, RenderCell) writes child elements,
 * and the attributes pass runs first for the same open element because an XmlWriter accepts
 * attributes only before child content. Both passes set and clear the shared
 * context.XmlExportSettings.WriteEmptyAttributes flag around nested renders, and callers combine
 * the returned DataElementOutputResults flags with OR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
  internal sealed class TablixRenderer : ReportItemXmlRenderer
  {
    /// <summary>
    /// Tells callers before rendering that a tablix set to NoOutput yields no content; it does not
    /// look at Hidden, although Render also skips hidden tablixes.
    /// </summary>
    public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
    {
      return reportItem.DataElementOutput == DataElementOutput.NoOutput ? DataElementOutputResults.NoContent : DataElementOutputResults.Default;
    }

    public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
    {
      var tablix = (ITablix)reportItem;
      var result = DataElementOutputResults.NoContent;

      // Hidden tablixes are dropped like NoOutput ones, so no empty element is written for them.
      if (tablix.DataElementOutput == DataElementOutput.NoOutput || tablix.Hidden)
        return result;

      result |= DataElementOutputResults.XmlElement;
      var writer = context.Writer;
      writer.WriteStartElement(tablix.DataElementName);
      // Attributes from ContentsOnly row members must be written before the corner and row
      // elements, since XmlWriter rejects attributes once an element has child content.
      result |= RenderRowHierarchyAttributes(context, tablix);
      if (tablix.Corner != null)
        result |= RenderCorner(context, tablix.Corner);
      // Rows are skipped only when the tablix has no rows and a NoRowsMessage is set; with no rows
      // and an empty message the hierarchy is still walked.
      if(!tablix.NoRows || string.IsNullOrEmpty(tablix.NoRowsMessage))
        result |= RenderRowHierarchy(context, tablix);
      writer.WriteEndElement();
      return result;
    }

    /// <summary>
    /// Walks row members as elements; at each leaf row member the whole column hierarchy is
    /// rendered for the body row that member points to, so cells end up nested row first, then
    /// column.
    /// </summary>
    private static DataElementOutputResults RenderRowHierarchy(XmlExportContext context, ITablix tablix)
    {
      return RenderMembers(context,
        tablix.RowHierarchy.MemberCollection,
        member => RenderColumnHierarchy(context, tablix, member, tablix.ColumnHierarchy.MemberCollection),
        member => RenderColumnHierarchyAttributes(context, member, tablix)
      );
    }

    private static DataElementOutputResults RenderRowHierarchyAttributes(XmlExportContext context, ITablix tablix)
    {
      return RenderMembersAttributes(context,
        tablix.RowHierarchy.MemberCollection,
        member => RenderColumnHierarchyAttributes(context, member, tablix)
      );
    }

    /// <summary>
    /// A row member with a negative MemberCellIndex has no body row and contributes nothing; for
    /// example row index 2 with a column member of index 1 renders Body.RowCollection[2].Cells[1]
    /// with empty attributes allowed.
    /// </summary>
    private static DataElementOutputResults RenderColumnHierarchy(XmlExportContext context, ITablix tablix, ITablixMember rowMember, IEnumerable<ITablixMember> members)
    {
      if (rowMember.MemberCellIndex < 0)
        return DataElementOutputResults.NoContent;

      var row = tablix.Body.RowCollection[rowMember.MemberCellIndex];

      return RenderMembers(context,
        members,
        columnMember =>
          columnMember.MemberCellIndex >= 0
            ? RenderCell(context, row.Cells[columnMember.MemberCellIndex], true)
            : DataElementOutputResults.NoContent,
        columnMember =>
          columnMember.MemberCellIndex >= 0
            ? RenderCellAttributes(context, row.Cells[columnMember.MemberCellIndex])
            : DataElementOutputResults.NoContent
      );
    }

    /// <summary>
    /// Attribute counterpart of RenderColumnHierarchy: only ContentsOnly column members are
    /// visited, and cell attributes are written with empty values allowed.
    /// </summary>
    private static DataElementOutputResults RenderColumnHierarchyAttributes(XmlExportContext context, ITablixMember rowMember, ITablix tablix)
    {
      if (rowMember.MemberCellIndex < 0)
        return DataElementOutputResults.NoContent;

      var row = tablix.Body.RowCollection[rowMember.MemberCellIndex];
      return RenderMembersAttributes(context,
        tablix.ColumnHierarchy.MemberCollection,
        columnMember =>
        {
          if (columnMember.MemberCellIndex < 0)
            return DataElementOutputResults.NoContent;

          var cell = row.Cells[columnMember.MemberCellIndex];
          return RenderCellAttributes(context, cell, true);
        }
      );
    }

    /// <summary>
    /// Element pass over one level of members: each member not set to NoOutput gets an element
    /// named by its DataElementName, or none if that name is empty. Output members write their
    /// attributes first, then header and body follow when RenderMembers is set.
    /// </summary>
    private static DataElementOutputResults RenderMembers(
      XmlExportContext context,
      IEnumerable<ITablixMember> members,
      Func<ITablixMember, DataElementOutputResults> renderBody,
      Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
    {
      var result = DataElementOutputResults.NoContent;

      foreach (var member in members)
      {
        // Cancellation is checked once per member; the exception leaves through the using blocks,
        // so ElementImpl.Dispose still runs for open elements.
        context.Cancel.ThrowIfCancellationRequested();

        if (member.DataElementOutput != DataElementOutput.NoOutput)
        {
          using (Elem(context, member))
          {
            if (member.DataElementOutput == DataElementOutput.Output)
              result |= RenderMemberAttributes(context, member, renderBodyAttributes);
            if (member.RenderMembers)
              result |= RenderMember(context, member, renderBody, renderBodyAttributes);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Renders the header with empty attributes allowed and then clears the flag. It then recurses
    /// into the children or, at a leaf, calls renderBody, which for row members renders the column
    /// hierarchy and for column members renders one cell.
    /// </summary>
    private static DataElementOutputResults RenderMember(XmlExportContext context, ITablixMember member,
      Func<ITablixMember, DataElementOutputResults> renderBody, Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
    {
      context.XmlExportSettings.WriteEmptyAttributes = true;
      var result = RenderHeader(context, member);
      context.XmlExportSettings.WriteEmptyAttributes = false;
      if (member.Children.Count == 0)
        result |= renderBody(member);
      else
        result |= RenderMembers(context, member.Children, renderBody, renderBodyAttributes);
      return result;
    }

    /// <summary>
    /// Only ContentsOnly members add attributes at this level; results are ORed starting from
    /// NoContent, so an empty or fully filtered list yields NoContent.
    /// </summary>
    private static DataElementOutputResults RenderMembersAttributes(
      XmlExportContext context,
      IEnumerable<ITablixMember> members,
      Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
    {
      return members.WithCancellation(context.Cancel)
        .Where(m => m.DataElementOutput == DataElementOutput.ContentsOnly)
        .Aggregate(
          DataElementOutputResults.NoContent,
          (current, member) => current | RenderMemberAttributes(context, member, renderBodyAttributes));
    }

    private static DataElementOutputResults RenderMemberAttributes(XmlExportContext context, ITablixMember member,
      Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
    {
      // Empty attributes are allowed only for headers of members that have children; the flag is
      // cleared before the leaf or child attributes are written.
      context.XmlExportSettings.WriteEmptyAttributes = member.Children.Count != 0;
      var result = RenderHeaderAttributes(context, member);
      context.XmlExportSettings.WriteEmptyAttributes = false;
      if (member.Children.Count == 0)
      {
        result |= renderBodyAttributes(member);
      }
      else
        result |= RenderMembersAttributes(context, member.Children, renderBodyAttributes);
      return result;
    }

    /// <summary>
    /// Returns a scope whose Dispose closes the element opened here, so the XML nesting follows the
    /// using blocks.
    /// </summary>
    private static IDisposable Elem(XmlExportContext context, object obj) { return new ElementImpl(context.Writer, obj); }

    private static DataElementOutputResults RenderHeader(XmlExportContext context, ITablixMember member)
    {
      // The IfNotNull chain stops at a missing header or cell contents and gives null instead of
      // throwing.
      var reportItem = member.TablixHeader.IfNotNull(header => header.CellContents).IfNotNull(cc => cc.ReportItem);
      if (reportItem == null || reportItem.Hidden)
        return DataElementOutputResults.NoContent;

      if ((context.GetRenderResultHint(reportItem) & DataElementOutputResults.XmlElement) != 0)
        return DataElementOutputResults.NoContent;

      return context.RenderReportItem(member.TablixHeader.CellContents.ReportItem);
    }

    private static DataElementOutputResults RenderHeaderAttributes(XmlExportContext context, ITablixMember member)
    {
      var reportItem = member.TablixHeader.IfNotNull(header => header.CellContents).IfNotNull(cc => cc.ReportItem);
      if (reportItem == null)
        return DataElementOutputResults.NoContent;

      if ((context.GetRenderResultHint(reportItem) & DataElementOutputResults.XmlAttribute) != 0)
        return DataElementOutputResults.NoContent;

      return context.RenderReportItem(reportItem);
    }

    private static DataElementOutputResults RenderCell(XmlExportContext context, ITablixCell cell)
    {
      return RenderCell(context, cell, false);
    }

    /// <summary>
    /// With Output the item is wrapped in an element named by the cell; in any other mode the item
    /// is written straight into the enclosing element, and only when its hint includes XmlElement.
    /// </summary>
    private static DataElementOutputResults RenderCell(XmlExportContext context, ITablixCell cell, bool writeEmpteAttributes)
    {
      if (cell.DataElementOutput == DataElementOutput.NoOutput)
        return DataElementOutputResults.NoContent;

      var reportItem = cell.CellContents.IfNotNull(cc => cc.ReportItem);
      if (reportItem == null)
        return DataElementOutputResults.NoContent;

      context.XmlExportSettings.WriteEmptyAttributes = writeEmpteAttributes;
      if (cell.DataElementOutput == DataElementOutput.Output)
      {
        using (Elem(context, cell))
          return context.RenderReportItem(reportItem);
      }
      else
      {
        if ((context.GetRenderResultHint(reportItem) & DataElementOutputResults.XmlElement) == 0)
          return DataElementOutputResults.NoContent;

        var res = context.RenderReportItem(reportItem);
        context.XmlExportSettings.WriteEmptyAttributes = false;
        return res;
      }
    }

    private static DataElementOutputResults RenderCellAttributes(XmlExportContext context, ITablixCell cell)
    {
      return RenderCellAttributes(context, cell, false);
    }

    /// <summary>
    /// Only ContentsOnly cells whose item is present, visible and hinted to produce XmlAttribute
    /// are rendered here, and the flag is cleared after that render.
    /// </summary>
    private static DataElementOutputResults RenderCellAttributes(XmlExportContext context, ITablixCell cell, bool writeEmptyAttributes)
    {
      if (cell.DataElementOutput != DataElementOutput.ContentsOnly)
        return DataElementOutputResults.NoContent;

      var reportItem = cell.CellContents.IfNotNull(cc => cc.ReportItem);
      if (reportItem == null || reportItem.Hidden)
        return DataElementOutputResults.NoContent;

      context.XmlExportSettings.WriteEmptyAttributes = writeEmptyAttributes;
      if ((context.GetRenderResultHint(reportItem) & DataElementOutputResults.XmlAttribute) == 0)
        return DataElementOutputResults.NoContent;

      var res = context.RenderReportItem(reportItem);
      context.XmlExportSettings.WriteEmptyAttributes = false;
      return res;
    }

    /// <summary>
    /// Flattens the corner's rows into their cells in row order, drops cells without contents or
    /// report item, and renders each remaining item into the tablix element.
    /// </summary>
    private static DataElementOutputResults RenderCorner(XmlExportContext context, ITablixCorner corner)
    {
      return RenderItems(context,
        corner.RowCollection.WithCancellation(context.Cancel)
          .SelectMany(row => row.CellCollection.WithCancellation(context.Cancel), (row, cell) => new {row, cell})
          .Where(c => c.cell.CellContents != null && c.cell.CellContents.ReportItem != null)
          .Select(c => c.cell.CellContents.ReportItem));
    }

    /// <summary>
    /// Results are ORed from NoContent, so an empty sequence returns NoContent.
    /// </summary>
    private static DataElementOutputResults RenderItems(XmlExportContext context, IEnumerable<IReportItem> items)
    {
      return items.WithCancellation(context.Cancel).Aggregate(
        DataElementOutputResults.NoContent,
        (current, item) => current | context.RenderReportItem(item));
    }

    /// <summary>
    /// Disposable scope for an optional element: a null or empty name writes neither start nor end
    /// tag, so children land directly in the parent element.
    /// </summary>
    private sealed class ElementImpl : IDisposable
    {
      private readonly System.Xml.XmlWriter _writer;
      private readonly string _name;

      public ElementImpl(System.Xml.XmlWriter writer, object obj)
      {
        _writer = writer;
        _name = GetElementName(obj);
        if (!string.IsNullOrEmpty(_name))
          writer.WriteStartElement(_name);
      }

      public void Dispose()
      {
        // A writer left in WriteState.Error by a failed write rejects further calls, so the end
        // tag is skipped rather than throwing a second exception from Dispose.
        if (!string.IsNullOrEmpty(_name) && _writer.WriteState != System.Xml.WriteState.Error)
          _writer.WriteEndElement();
      }

      private static string GetElementName(object obj)
      {
        return FunctionalExtensions.Match(obj, obj as string)
          .When<ITablixMember>(x => x.DataElementName)
          .When<ITablixCell>(x => x.DataElementName)
          .End;
      }
    }
  }

  internal static class ObjectExt
  {
    /// <summary>
    /// Comparing with default(TI) treats a value-type default like null, so 0.IfNotNull(x =&gt; x +
    /// 1) returns 0, not 1.
    /// </summary>
    public static TR IfNotNull<TI, TR>(this TI i, Func<TI, TR> getter)
    {
      return !Equals(i, default(TI)) ? getter(i) : default(TR);
    }

    /// <summary>
    /// Same test, but returns fallbackValue instead of default(TR) when i equals its type's
    /// default.
    /// </summary>
    public static TR IfNotNull<TI, TR>(this TI i, Func<TI, TR> getter, TR fallbackValue)
    {
      return !Equals(i, default(TI)) ? getter(i) : fallbackValue;
    }
  }
}
