/*
 * Writes a tablix report item to XML through the context's XmlWriter, as one element named by its
 * DataElementName. Row and column hierarchy members are walked recursively, and each is matched to
 * a body cell through its MemberCellIndex. Header, cell and corner report items are passed back to
 * context.RenderReportItem, and their result flags are ORed together. Members and cells whose
 * output is Output get wrapped in their own named element. All renders share
 * context.XmlExportSettings.WriteEmptyAttributes, which is set just before each header or cell
 * render and reset afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Export.Xml.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Text.Page.Data
{
	/// <summary>
	/// Stateless renderer: every helper is static and takes all its state from the XmlRenderContext
	/// it is given.
	/// </summary>
	internal sealed class TablixXmlRenderer : ReportItemRenderer
	{
		/// <summary>
		/// The hint reflects only DataElementOutput: a NoOutput tablix reports NoContent and any
		/// other setting reports Default, whatever Hidden holds.
		/// </summary>
		public override DataElementOutputResults GetRenderResultHint(XmlRenderContext context, IReportItem reportItem)
		{
			var result = DataElementOutputResults.Default;

			if (reportItem.DataElementOutput == DataElementOutput.NoOutput)
				result = DataElementOutputResults.NoContent;

			return result;
		}

		public override DataElementOutputResults Render(XmlRenderContext context, IReportItem reportItem)
		{
			var tablix = (ITablix)reportItem;
			var result = DataElementOutputResults.NoContent;

			// Returns before anything is written, so a hidden or NoOutput tablix leaves no trace
			// in the XML and reports NoContent.
			if (tablix.DataElementOutput == DataElementOutput.NoOutput || tablix.Hidden)
				return result;

			result |= DataElementOutputResults.XmlElement;

			var writer = context.Writer;

			// Every write in this method goes inside this element, which the WriteEndElement at
			// the end closes, so the body, corner and row parts must stay between the two calls.
			writer.WriteStartElement(tablix.DataElementName);

			result |= RenderBody(context, tablix);

			if (tablix.Corner != null)
				result |= RenderCorner(context, tablix.Corner);

			// This pass runs when the tablix has rows, or when no NoRows message is set.
			if (!tablix.NoRows || string.IsNullOrEmpty(tablix.NoRowsMessage))
				result |= RenderNoRows(context, tablix);

			writer.WriteEndElement();

			return result;
		}

		/// <summary>
		/// Walks the row members with the scoped four-argument RenderMembers. Expanded members
		/// cross the column hierarchy through the cell-level Render, and Output members render
		/// their body cells as attributes.
		/// </summary>
		private static DataElementOutputResults RenderNoRows(XmlRenderContext context, ITablix tablix)
		{
			return RenderMembers(context, tablix.RowHierarchy.MemberCollection,
				renderBody: member => Render(context, tablix, member, tablix.ColumnHierarchy.MemberCollection),
				renderTail: member => Render(context, member, tablix));
		}

		/// <summary>
		/// Walks only ContentsOnly row members. Each leaf row's ContentsOnly column cells are
		/// written as attributes of the current element.
		/// </summary>
		private static DataElementOutputResults RenderBody(XmlRenderContext context, ITablix tablix)
		{
			return RenderMembers(context, tablix.RowHierarchy.MemberCollection,
				member => Render(context, member, tablix));
		}

		/// <summary>
		/// Example: a row member with MemberCellIndex 2 and a column member with index 1 read
		/// Body.RowCollection[2].Cells[1]. An index of -1 on either side gives NoContent and reads
		/// no cell.
		/// </summary>
		private static DataElementOutputResults Render(
			XmlRenderContext context, ITablix tablix,
			ITablixMember rowMember,
			IEnumerable<ITablixMember> columnHierarchyMemberCollection)
		{
			if (rowMember.MemberCellIndex < 0)
				return DataElementOutputResults.NoContent;

			var row = tablix.Body.RowCollection[rowMember.MemberCellIndex];

			// Expanded column members render their cell with forced empty attributes. Output
			// column members only emit ContentsOnly cells, as attributes.
			return RenderMembers(context, columnHierarchyMemberCollection,
				member => member.MemberCellIndex < 0
					? DataElementOutputResults.NoContent
					: RenderCell(context, row.Cells[member.MemberCellIndex], true),
				member => member.MemberCellIndex < 0
					? DataElementOutputResults.NoContent
					: RenderBodyCell(context, row.Cells[member.MemberCellIndex]));
		}

		/// <summary>
		/// Renders one row's ContentsOnly cells as attributes, forcing empty ones, for every
		/// ContentsOnly column member.
		/// </summary>
		private static DataElementOutputResults Render(XmlRenderContext context, ITablixMember member, ITablix tablix)
		{
			if (member.MemberCellIndex < 0)
				return DataElementOutputResults.NoContent;

			var row = tablix.Body.RowCollection[member.MemberCellIndex];
			return RenderMembers(context, tablix.ColumnHierarchy.MemberCollection,
				columnMember => columnMember.MemberCellIndex < 0
					? DataElementOutputResults.NoContent
					: RenderBodyCell(context, row.Cells[columnMember.MemberCellIndex], true));
		}

		/// <summary>
		/// Members set to NoOutput are skipped entirely. Every other member gets an element scope,
		/// and it is named only if it has a DataElementName. Inside that scope, Output members
		/// render their header and tail, and members with RenderMembers set expand their children.
		/// </summary>
		private static DataElementOutputResults RenderMembers(XmlRenderContext context, IEnumerable<ITablixMember> members, Func<ITablixMember, DataElementOutputResults> renderBody, Func<ITablixMember, DataElementOutputResults> renderTail)
		{
			var result = DataElementOutputResults.NoContent;

			foreach (var tablixMember in members)
			{
				// Checked once per member, so a long hierarchy can be stopped between members.
				context.Cancel.ThrowIfCancellationRequested();
				if (tablixMember.DataElementOutput == DataElementOutput.NoOutput)
					continue;

				using (GetRenderScope(context, tablixMember))
				{
					if (tablixMember.DataElementOutput == DataElementOutput.Output)
					{
						result |= RenderTablixMember(context, tablixMember, renderTail);
					}

					if (tablixMember.RenderMembers)
					{
						result |= RenderNestedMemberList(context, tablixMember, renderBody, renderTail);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the member's header item with empty attributes kept, then renders a leaf with
		/// renderBody or recurses into the children with the same pair of callbacks.
		/// </summary>
		private static DataElementOutputResults RenderNestedMemberList(XmlRenderContext context, ITablixMember tablixMember, Func<ITablixMember, DataElementOutputResults> renderBody, Func<ITablixMember, DataElementOutputResults> renderTail)
		{
			context.XmlExportSettings.WriteEmptyAttributes = true;

			var result = RenderMemberTablixHeader(context, tablixMember);

			context.XmlExportSettings.WriteEmptyAttributes = false;

			if (tablixMember.Children.Count == 0)
			{
				result |= renderBody(tablixMember);
			}
			else
			{
				result |= RenderMembers(context, tablixMember.Children, renderBody, renderTail);
			}

			return result;
		}

		/// <summary>
		/// Visits only ContentsOnly members and opens no element scope, so their headers and cells
		/// land on the enclosing element.
		/// </summary>
		private static DataElementOutputResults RenderMembers(XmlRenderContext context,
			IEnumerable<ITablixMember> members,
			Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
		{
			return members
				.WithCancellation(context.Cancel)
				.Where(member => member.DataElementOutput == DataElementOutput.ContentsOnly)
				.Aggregate(DataElementOutputResults.NoContent, (currentResults, tablixMember) => currentResults | RenderTablixMember(context, tablixMember, renderBodyAttributes))
				;
		}

		/// <summary>
		/// Empty attributes are kept for headers of members that have children and dropped for leaf
		/// headers. The flag is then cleared before the body callback or recursion.
		/// </summary>
		private static DataElementOutputResults RenderTablixMember(XmlRenderContext context, ITablixMember tablixMember, Func<ITablixMember, DataElementOutputResults> renderBodyAttributes)
		{
			context.XmlExportSettings.WriteEmptyAttributes = tablixMember.Children.Count != 0;

			var result = RenderTablixHeaderCorner(context, tablixMember);

			context.XmlExportSettings.WriteEmptyAttributes = false;

			if (tablixMember.Children.Count == 0)
			{
				result |= renderBodyAttributes(tablixMember);
			}
			else
			{
				result |= RenderMembers(context, tablixMember.Children, renderBodyAttributes);
			}

			return result;
		}

		private static IDisposable GetRenderScope(XmlRenderContext context, object obj)
		{
			return new ElementScope(context.Writer, obj);
		}

		/// <summary>
		/// Skips a missing or hidden header item, and also one whose hint includes XmlElement.
		/// </summary>
		private static DataElementOutputResults RenderMemberTablixHeader(XmlRenderContext context, ITablixMember member)
		{
			var reportItem = member.TablixHeader?.CellContents?.ReportItem;
			if (reportItem == null || reportItem.Hidden)
				return DataElementOutputResults.NoContent;

			if (context.GetRenderHint(reportItem).HasFlag(DataElementOutputResults.XmlElement))
				return DataElementOutputResults.NoContent;

			return context.RenderReportItem(member.TablixHeader.CellContents.ReportItem);
		}

		/// <summary>
		/// Unlike RenderMemberTablixHeader, Hidden is not checked here, and the skip keys on the
		/// XmlAttribute flag.
		/// </summary>
		private static DataElementOutputResults RenderTablixHeaderCorner(XmlRenderContext context, ITablixMember member)
		{
			var reportItem = member.TablixHeader?.CellContents?.ReportItem;
			if (reportItem == null)
				return DataElementOutputResults.NoContent;

			if (context.GetRenderHint(reportItem).HasFlag(DataElementOutputResults.XmlAttribute))
				return DataElementOutputResults.NoContent;

			return context.RenderReportItem(reportItem);
		}

		private static DataElementOutputResults RenderCell(XmlRenderContext context, ITablixCell tablixCell)
		{
			return RenderCell(context, tablixCell, false);
		}

		/// <summary>
		/// A NoOutput cell, or one with no report item, writes nothing. forceAttributes becomes the
		/// WriteEmptyAttributes setting for the cell's render.
		/// </summary>
		private static DataElementOutputResults RenderCell(XmlRenderContext context, ITablixCell tablixCell, bool forceAttributes)
		{
			if (tablixCell.DataElementOutput == DataElementOutput.NoOutput)
				return DataElementOutputResults.NoContent;

			var reportItem = tablixCell.CellContents?.ReportItem;
			if (reportItem == null)
				return DataElementOutputResults.NoContent;

			context.XmlExportSettings.WriteEmptyAttributes = forceAttributes;

			DataElementOutputResults result;

			// Output cells are wrapped in an element named by the cell's DataElementName. The flag
			// is not cleared on this path.
			if (tablixCell.DataElementOutput == DataElementOutput.Output)
			{
				using (GetRenderScope(context, tablixCell))
					result = context.RenderReportItem(reportItem);
			}
			else
			{
				// Other settings render only when the item's hint includes XmlElement, and then
				// write directly into the current element.
				if (!context.GetRenderHint(reportItem).HasFlag(DataElementOutputResults.XmlElement))
					return DataElementOutputResults.NoContent;

				var innerResult = context.RenderReportItem(reportItem);
				context.XmlExportSettings.WriteEmptyAttributes = false;
				return innerResult;
			}

			return result;
		}

		private static DataElementOutputResults RenderBodyCell(XmlRenderContext context, ITablixCell tablixCell)
		{
			return RenderBodyCell(context, tablixCell, false);
		}

		/// <summary>
		/// Only ContentsOnly cells with a visible report item are rendered, and only when the hint
		/// includes XmlAttribute.
		/// </summary>
		private static DataElementOutputResults RenderBodyCell(XmlRenderContext context, ITablixCell tablixCell, bool forceAttributes)
		{
			if (tablixCell.DataElementOutput != DataElementOutput.ContentsOnly)
				return DataElementOutputResults.NoContent;

			// unnecessary safety valve to avoid NPE here if some weird implementation of ITablixCell returns null
			var reportItem = tablixCell.CellContents?.ReportItem;
			if (reportItem == null || reportItem.Hidden)
				return DataElementOutputResults.NoContent;

			context.XmlExportSettings.WriteEmptyAttributes = forceAttributes;

			// WriteEmptyAttributes is already set when this check returns early, so it stays as
			// forceAttributes until the next render sets it.
			if (!context.GetRenderHint(reportItem).HasFlag(DataElementOutputResults.XmlAttribute))
				return DataElementOutputResults.NoContent;

			var result = context.RenderReportItem(reportItem);
			context.XmlExportSettings.WriteEmptyAttributes = false;
			return result;
		}

		/// <summary>
		/// Flattens the corner grid row by row and drops cells without a report item, so only real
		/// corner items reach the renderer.
		/// </summary>
		private static DataElementOutputResults RenderCorner(XmlRenderContext context, ITablixCorner tablixCorner)
		{
			return RenderCorner(context, tablixCorner.RowCollection
				.WithCancellation(context.Cancel)
				.SelectMany(row => row.CellCollection.WithCancellation(context.Cancel), (row, cell) => new { row, cell })
				.Where(t => t.cell.CellContents?.ReportItem != null)
				.Select(t => t.cell.CellContents.ReportItem)
			);
		}

		/// <summary>
		/// Renders each corner item in order with no wrapping element and ORs their flags together.
		/// </summary>
		private static DataElementOutputResults RenderCorner(XmlRenderContext context, IEnumerable<IReportItem> cornerCellReportItems)
		{
			return cornerCellReportItems
				.WithCancellation(context.Cancel)
				.Aggregate(DataElementOutputResults.NoContent, (currentResults, reportItem) => currentResults | context.RenderReportItem(reportItem));
		}

		/// <summary>
		/// Opens an XML element when created and closes it on Dispose. A null or empty name writes
		/// nothing at either end.
		/// </summary>
		private sealed class ElementScope : IDisposable
		{
			private readonly XmlWriter writer;
			private readonly string name;

			public ElementScope(XmlWriter writer, object obj)
			{
				this.writer = writer;
				name = GetRenderScopeName(obj);

				if (!string.IsNullOrEmpty(name))
				{
					writer.WriteStartElement(name);
				}
			}

			public void Dispose()
			{
				if (!string.IsNullOrEmpty(name))
				{
					// After a failed write, an XmlWriter in Error state throws on any further
					// call, so the end tag is skipped to let the original exception propagate.
					if (writer.WriteState != WriteState.Error)
					{
						writer.WriteEndElement();
					}
				}
			}

			/// <summary>
			/// The scope name is the DataElementName of a tablix member or cell.
			/// </summary>
			private static string GetRenderScopeName(object e)
			{
				return
					e.Match<object, string>(e as string)
						.When<ITablixMember>(member => member.DataElementName)
						.When<ITablixCell>(cell => cell.DataElementName)
						.End
					;
			}
		}
	}

}
