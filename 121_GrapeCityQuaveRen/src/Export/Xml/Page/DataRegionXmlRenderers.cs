using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// A table: its header and footer items, then its groups (an element a group instance, in a collection named by
	/// the groups' DataCollectionName) or its details (an element a detail row, in the detail collection).
	/// </summary>
	internal sealed class TableXmlRenderer : ReportItemContainerRenderer
	{
		private static IEnumerable<IReportItem> Items(IEnumerable<ITableRow> rows)
		{
			return rows == null ? Enumerable.Empty<IReportItem>() : rows.SelectMany(row => row.Cells).SelectMany(cell => cell.ReportItems);
		}

		public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			return reportItem.DataElementOutput == DataElementOutput.NoOutput ? DataElementOutputResults.NoContent : DataElementOutputResults.Default;
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var table = (ITable)reportItem;
			// Header and footer items in one pass, so that their attributes come before any element.
			var result = context.RenderChildren(Items(table.Header).Concat(Items(table.Footer)));
			return result | RenderGroupsOrDetails(context, table.TableGroups, table.Details, table.DetailDataElementOutput,
				table.DetailDataCollectionName, table.DetailDataElementName);
		}

		public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
		{
			if (reportItem.DataElementOutput == DataElementOutput.NoOutput)
				return DataElementOutputResults.NoContent;
			if (reportItem.DataElementOutput == DataElementOutput.ContentsOnly)
				return RenderContents(context, reportItem);
			return base.Render(context, reportItem);
		}

		private static DataElementOutputResults RenderGroupsOrDetails(XmlExportContext context, IItemCollection<ITableGroup> groups,
			IItemCollection<ITableDetail> details, DataElementOutput detailOutput, string detailCollectionName, string detailElementName)
		{
			var writer = context.Writer;
			var result = DataElementOutputResults.NoContent;
			if (groups != null && groups.Count > 0)
			{
				writer.WriteStartElement(groups[0].DataCollectionName);
				foreach (var group in groups)
				{
					context.Cancel.ThrowIfCancellationRequested();
					writer.WriteStartElement(group.DataElementName);
					result |= context.RenderChildren(Items(group.Header).Concat(Items(group.Footer)));
					result |= RenderGroupsOrDetails(context, group.SubGroups, group.Details, group.DetailDataElementOutput,
						group.DetailDataCollectionName, group.DetailDataElementName);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				return result | DataElementOutputResults.XmlElement;
			}

			if (details == null || details.Count == 0 || detailOutput == DataElementOutput.NoOutput)
				return result;
			writer.WriteStartElement(detailCollectionName);
			foreach (var detail in details)
			{
				context.Cancel.ThrowIfCancellationRequested();
				if (detailOutput == DataElementOutput.Output)
					writer.WriteStartElement(detailElementName);
				result |= context.RenderChildren(Items(detail.Rows));
				if (detailOutput == DataElementOutput.Output)
					writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return result | DataElementOutputResults.XmlElement;
		}
	}

	/// <summary>
	/// A matrix: an element a row member instance holding its header item, and at the row leaves an element a column
	/// member instance holding its header item and, at the column leaves, the cell's item.
	/// </summary>
	internal sealed class MatrixXmlRenderer : ReportItemContainerRenderer
	{
		public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			return reportItem.DataElementOutput == DataElementOutput.NoOutput ? DataElementOutputResults.NoContent : DataElementOutputResults.Default;
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var matrix = (IMatrix)reportItem;
			var result = matrix.Corner != null ? context.RenderChildren(new[] { matrix.Corner }) : DataElementOutputResults.NoContent;
			return result | RenderMembers(context, matrix.RowMemberCollection,
				row => RenderMembers(context, matrix.ColumnMemberCollection, column => RenderCell(context, matrix, row, column)));
		}

		private static DataElementOutputResults RenderMembers(XmlExportContext context, IEnumerable<IMatrixMember> members,
			System.Func<IMatrixMember, DataElementOutputResults> renderLeaf)
		{
			var result = DataElementOutputResults.NoContent;
			foreach (var member in members)
			{
				context.Cancel.ThrowIfCancellationRequested();
				if (member.DataElementOutput == DataElementOutput.NoOutput)
					continue;
				var name = member.DataElementName;
				if (!string.IsNullOrEmpty(name))
					context.Writer.WriteStartElement(name);
				if (member.ReportItem != null)
					result |= context.RenderChildren(new[] { member.ReportItem });
				result |= member.Children != null && member.Children.Count > 0
					? RenderMembers(context, member.Children, renderLeaf)
					: renderLeaf(member);
				if (!string.IsNullOrEmpty(name))
					context.Writer.WriteEndElement();
			}
			return result;
		}

		private static DataElementOutputResults RenderCell(XmlExportContext context, IMatrix matrix, IMatrixMember row, IMatrixMember column)
		{
			if (row.MemberCellIndex < 0 || column.MemberCellIndex < 0)
				return DataElementOutputResults.NoContent;
			var cell = matrix.CellCollection[row.MemberCellIndex, column.MemberCellIndex];
			if (cell?.ReportItem == null || cell.DataElementOutput == DataElementOutput.NoOutput)
				return DataElementOutputResults.NoContent;
			if (cell.DataElementOutput != DataElementOutput.Output)
				return context.RenderChildren(new[] { cell.ReportItem });
			context.Writer.WriteStartElement(cell.DataElementName);
			var result = context.RenderChildren(new[] { cell.ReportItem });
			context.Writer.WriteEndElement();
			return result | DataElementOutputResults.XmlElement;
		}
	}

	/// <summary>
	/// A map: an element a shown vector layer, holding an element a shown spatial element with its values as
	/// attributes.
	/// </summary>
	internal sealed class MapXmlRenderer : ReportItemContainerRenderer
	{
		public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			return reportItem.DataElementOutput == DataElementOutput.NoOutput ? DataElementOutputResults.NoContent : DataElementOutputResults.Default;
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var writer = context.Writer;
			foreach (var layer in ((IMap)reportItem).Layers.OfType<IMapVectorLayer>())
			{
				if (layer.VisibilityMode == MapVisibilityMode.Hidden || layer.DataElementOutput == DataElementOutput.NoOutput)
					continue;
				writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(string.IsNullOrEmpty(layer.DataElementName) ? layer.Name : layer.DataElementName));
				var index = 0;
				foreach (var element in layer.Elements)
				{
					context.Cancel.ThrowIfCancellationRequested();
					if (element.Hidden || element.DataElementOutput == DataElementOutput.NoOutput)
						continue;
					writer.WriteStartElement(System.Xml.XmlConvert.EncodeLocalName(
						!string.IsNullOrEmpty(element.DataElementName) ? element.DataElementName : "MapDataRow" + index++));
					var keyIndex = 0;
					foreach (var value in element.Values)
						writer.WriteAttributeString(System.Xml.XmlConvert.EncodeLocalName(string.IsNullOrEmpty(value.Key) ? "Value_" + keyIndex++ : value.Key),
							context.ToXmlString(value.Value) ?? string.Empty);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return DataElementOutputResults.Default;
		}
	}
}
