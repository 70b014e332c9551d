/*
 * Builds a tree of named objects, fields and collections from a rendered page report so that a
 * text exporter can write out the report's data. GetData starts at the report and walks its
 * sections, keeping only items for the target device. Body then orders each item list by vertical
 * position and sends every item to a builder for its kind: text items become fields, while lists,
 * tables, tablixes, charts, maps, custom items and subreports become nested objects and
 * collections. At each level DataElementOutput decides whether a node is wrapped under its own
 * name, flattened into its parent, or dropped. Most results are lazy LINQ or iterator sequences,
 * so the walk runs each time a consumer enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using DV = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using Rendering = GrapeCity.QuaveRen.Extensibility.Rendering;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using MapVisibilityMode = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapVisibilityMode;
using GrapeCity.QuaveRen.Export.Text.Page;

namespace GrapeCity.QuaveRen.Core.Export.Text.Page.Data
{
	internal static class DataMemberBuilder
	{
		/// <summary>
		/// Kind of node: a Field carries a Value, while an Object or Collection carries Children.
		/// </summary>
		public enum DataType
		{
			Object,
			Field,
			Collection
		}

		/// <summary>
		/// Node of the data tree. Fields are set only by the constructors, and an Object's Name may
		/// be null, as for table detail rows.
		/// </summary>
		public class DataMember
		{
			public readonly DataType Type;
			public readonly string Name;
			public readonly object Value;
			public readonly IEnumerable<DataMember> Children;

			/// <summary>
			/// Used for Object and Collection nodes, so Value stays null.
			/// </summary>
			private DataMember(string name, DataType type, IEnumerable<DataMember> children)
			{
				Type = type;
				Children = children;
				Name = name;
			}

			/// <summary>
			/// A field's Children is the shared empty sequence, so consumers can enumerate any node
			/// without a null check.
			/// </summary>
			private DataMember(string name, object value)
			{
				Type = DataType.Field;
				Name = name;
				Value = value;
				Children = Empty;
			}

			internal static DataMember Object(IEnumerable<DataMember> fields) => new DataMember(null, DataType.Object, fields);

			internal static DataMember Object(string name, IEnumerable<DataMember> fields) => new DataMember(name, DataType.Object, fields);

			internal static DataMember Field(string name, object value) => new DataMember(name, value);

			internal static DataMember Collection(string name, IEnumerable<DataMember> children) => new DataMember(name, DataType.Collection, children);

			/// <summary>
			/// For example, Field("Price", null) prints "[Field] Price : null". Objects and
			/// collections use the default type name.
			/// </summary>
			public override string ToString()
			{
				if (Type == DataType.Field)
				{
					return "[Field] " + (Name ?? "null") + " : " + (Value ?? "null");
				}

				return base.ToString();
			}
		}

		/// <summary>
		/// DataGroupings keeps only grouping members whose Hidden flag equals this value.
		/// </summary>
		private const bool OutputHidden = false;

		/// <summary>
		/// Field name under which a custom report item's DataElementValue is written.
		/// </summary>
		private static readonly string DataElementValueAttribute = "DataElementValue";
		#region FromPageSection

		/// <summary>
		/// Shared empty child sequence for nodes that have no children.
		/// </summary>
		private static IEnumerable<DataMember> Empty = Enumerable.Empty<DataMember>();

		/// <summary>
		/// Style flags for tablix cell passes. Attribute collects attribute-style cells and Element
		/// collects body cells. IsHidden compares text items against them.
		/// </summary>
		private static DataElementStyle Attribute = DataElementStyle.AttributeNormal;

		private static DataElementStyle Element = DataElementStyle.ElementNormal;

		/// <summary>
		/// Get data set by list control.
		/// </summary>
		/// <param name="e">List control.</param>
		/// <returns>Data set.</returns>
		private static DataMember GetListData(IBandedList e)
		{
			return DataMember.Object(e.DataElementName, GetListItems(e));
		}

		/// <summary>
		/// Get data set by list control.
		/// </summary>
		/// <param name="e">List control.</param>
		/// <returns>Data sets.</returns>
		private static IEnumerable<DataMember> GetListItems(IBandedList e)
		{
			if (e.Header != null)
			{
				foreach (var item in Body(e.Header.ReportItems))
				{
					yield return item;
				}
			}

			if (e.Footer != null)
			{
				foreach (var item in Body(e.Footer.ReportItems))
				{
					yield return item;
				}
			}

			// Groups take precedence over details. The collection is named after the first group's
			// DataCollectionName, and each group becomes an object.
			if (e.Groups != null && e.Groups.Count > 0)
			{
				yield return DataMember.Collection(e.Groups[0].DataCollectionName, e.Groups.Select(GetListGroupData));
			}
			else if (e.Details != null && e.Details.Count > 0)
			{
				yield return DataMember.Collection("Details", e.Details.Select(band => DataMember.Object("Detail", Body(band.ReportItems))));
			}
		}

		/// <summary>
		/// Get data set by list group.
		/// </summary>
		/// <param name="e">List group.</param>
		/// <returns>Data set.</returns>
		private static DataMember GetListGroupData(IBandedListGroup e)
		{
			return DataMember.Object(e.DataElementName, GetListGroupItems(e));
		}

		/// <summary>
		/// Get data set by list group.
		/// </summary>
		/// <param name="e">List group.</param>
		/// <returns>Data sets.</returns>
		private static IEnumerable<DataMember> GetListGroupItems(IBandedListGroup e)
		{
			if (e.GroupHeader != null)
			{
				foreach (var item in Body(e.GroupHeader.ReportItems))
				{
					yield return item;
				}
			}

			if (e.GroupFooter != null)
			{
				foreach (var item in Body(e.GroupFooter.ReportItems))
				{
					yield return item;
				}
			}

			// Same rule one level down: subgroups recurse through GetListGroupData, and otherwise
			// details are used.
			if (e.SubGroups != null && e.SubGroups.Count > 0)
			{
				yield return DataMember.Collection(e.SubGroups[0].DataCollectionName, e.SubGroups.Select(GetListGroupData));
			}
			else if (e.Details != null && e.Details.Count > 0)
			{
				yield return DataMember.Collection("Details", e.Details.Select(band => DataMember.Object("Detail", Body(band.ReportItems))));
			}
		}

		private static DataMember GetChartData(IChart e)
		{
			// A chart with no rows still writes its element, with no children.
			if (e.NoRows)
			{
				return DataMember.Object(e.DataElementName, Empty);
			}

			var fields = GetChartMembers(e.SeriesMemberCollection, e);
			// When no series member produces output, no collection is added, so an empty series
			// collection is never written. Its name comes from the first series member.
			var data = fields.Any() ? new[] {DataMember.Collection(e.SeriesMemberCollection[0].DataCollectionName, fields)} : Empty;
			return DataMember.Object(e.DataElementName, data);
		}

		/// <summary>
		/// Series members go through the same loop as categories, but each one is expanded by
		/// GetChartMemberTree, which finds its own series index.
		/// </summary>
		private static IEnumerable<DataMember> GetChartMembers(IItemCollection<IChartMember> e, IChart chart)
		{
			return InternalGetChartMembers(0, e, chart, (index, c, series) => GetChartMemberTree(c, series));
		}

		/// <summary>
		/// Category level: each leaf category is resolved against series index i by
		/// GetChartMemberData.
		/// </summary>
		private static IEnumerable<DataMember> InternalGetChartMembers(int i, IEnumerable<IChartMember> e, IChart o)
		{
			return InternalGetChartMembers(i, e, o, GetChartMemberData);
		}

		/// <summary>
		/// Non-leaf series members recurse. A hidden leaf yields nothing. A visible leaf writes its
		/// static categories inline, followed by one collection of dynamic categories, and only
		/// when that collection would be non-empty.
		/// </summary>
		private static IEnumerable<DataMember> GetChartMemberTree(IChart dataChart, IChartMember chartMember)
		{
			if (!chartMember.Children.IsNullOrEmpty())
			{
				return GetChartMembers(chartMember.Children, dataChart);
			}

			if (!chartMember.Hidden)
			{
				// The series position among the leaf series selects the row of DataPointCollection
				// used for this series' values.
				var s = Array.IndexOf(dataChart.PlainSeriesMembers, chartMember);
				var categories = InternalGetChartMembers(s, dataChart.CategoryMemberCollection.Where(m => m.IsStatic), dataChart);
				var data = InternalGetChartMembers(s, dataChart.CategoryMemberCollection.Where(m => !m.IsStatic), dataChart);
				var result = categories;
				if (data.Any())
				{
					result = result.Concat(new[] {DataMember.Collection(dataChart.CategoryMemberCollection[0].DataCollectionName, data)});
				}

				return result;
			}

			return Enumerable.Empty<DataMember>();
		}

		/// <summary>
		/// Members with NoOutput are skipped. A static member that has a parent but no label adds
		/// nothing of its own: its children are yielded straight into the parent.
		/// </summary>
		private static IEnumerable<DataMember> InternalGetChartMembers(
			int i,
			IEnumerable<IChartMember> e,
			IChart o,
			Func<int, IChart, IChartMember, IEnumerable<DataMember>> getMemberData)
		{
			foreach (var member in e.Where(m => m.DataElementOutput != DataElementOutput.NoOutput))
			{
				var children = getMemberData(i, o, member);
				var label = member.LabelValue?.ToString();
				if (member.IsStatic && member.Parent != null && string.IsNullOrEmpty(label))
				{
					foreach (var child in children)
					{
						yield return child;
					}

					continue;
				}

				// The Label field comes first when present. For example, label "Q1" gives
				// Object(name, [Label = "Q1", ...children]).
				var labelField = string.IsNullOrEmpty(label) ? Empty : new[] {DataMember.Field("Label", member.LabelValue)};
				yield return DataMember.Object(
					member.DataElementName,
					labelField.Concat(children));
			}
		}

		/// <summary>
		/// Non-leaf members recurse with the same series index. Hidden leaves, and leaves not found
		/// among PlainCategoryMembers (IndexOf returns -1), yield nothing.
		/// </summary>
		private static IEnumerable<DataMember> GetChartMemberData(int seriesIndex, IChart chart, IChartMember member)
		{
			if (member.Children != null && member.Children.Count > 0)
			{
				foreach (var item in InternalGetChartMembers(seriesIndex, member.Children, chart))
				{
					yield return item;
				}

				yield break;
			}

			if (member.Hidden)
			{
				yield break;
			}

			var categoryIndex = Array.IndexOf(chart.PlainCategoryMembers, member);
			if (categoryIndex < 0)
			{
				yield break;
			}

			// The data point sits at [series, category] in the two-dimensional collection.
			var dataPoint = chart.DataPointCollection[seriesIndex, categoryIndex];
			foreach (var item in GetChartDataPoint(dataPoint))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Field names keep the original index, so null values leave gaps. For example, values [5,
		/// null, 7] give DataValue0 = 5 and DataValue2 = 7.
		/// </summary>
		private static IEnumerable<DataMember> GetChartDataPoint(IChartDataPoint e)
		{
			if (e.DataElementOutput == DataElementOutput.NoOutput)
			{
				yield break;
			}

			var dataValues = e.DataValues;
			for (var index = 0; index < dataValues.Length; index++)
			{
				if (dataValues[index] == null) continue;
				yield return DataMember.Field("DataValue" + index, dataValues[index]);
			}
		}

		/// <summary>
		/// Get data set by report.
		/// </summary>
		/// <param name="report">Report.</param>
		/// <param name="target">Target device.</param>
		/// <returns>Data set.</returns>
		public static DataMember GetData(this IReport report, TargetDeviceKind target)
		{
			return DataMember.Object(report.DataElementName, GetReportData(((ReportBase)report).ReportSections, target));
		}

		private static IEnumerable<DataMember> GetReportData(IEnumerable<ReportSectionBase> e, TargetDeviceKind target)
		{
			return e.SelectMany(section => section.GetReportSectionData(target));
		}

		/// <summary>
		/// Get data set by report sections.
		/// </summary>
		/// <param name="section">Report section.</param>
		/// <param name="target">Target device.</param>
		/// <returns>Data set.</returns>
		public static IEnumerable<DataMember> GetReportSectionData(this ReportSectionBase section, TargetDeviceKind target)
		{
			switch (section.DataElementOutput)
			{
				case DataElementOutput.ContentsOnly:
					return Body(section.Body, target);
				case DataElementOutput.Output when !string.IsNullOrEmpty(section.DataElementName):
					return new[] { DataMember.Object(section.DataElementName, Body(section.Body, target)) };
				default:
					return Enumerable.Empty<DataMember>();
			}
		}

		/// <summary>
		/// TargetDevice is a flag set. An item is kept when it shares at least one bit with target.
		/// </summary>
		private static IEnumerable<DataMember> Body(IBody e, TargetDeviceKind target)
		{
			return Body(e.ReportItems.Where(item => (item.TargetDevice & target) != 0));
		}

		/// <summary>
		/// Items are sorted by Top in twips so the output follows vertical layout. OrderBy is
		/// stable, so equal tops keep their source order. The null filter drops the null that
		/// Subreport returns for a missing report.
		/// </summary>
		private static IEnumerable<DataMember> Body(IEnumerable<IReportItem> e)
		{
			return e.OrderBy(item => item.Top.ToTwips()).SelectMany(GetReportItemData).Where(v => v != null);
		}

		/// <summary>
		/// Get data set by report item.
		/// </summary>
		/// <param name="item">Report item.</param>
		/// <returns>Data set.</returns>
		public static IEnumerable<DataMember> GetReportItemData(IReportItem item)
		{
			if (item.DataElementOutput == DataElementOutput.NoOutput)
			{
				return Enumerable.Empty<DataMember>();
			}

			DataMember data;
			if (item is IDataRegion region && !string.IsNullOrEmpty(region.NoRowsMessage) && region.NoRows)
			{
				data = DataMember.Object(region.DataElementName, Empty);
			}
			else
			{
				data = GetReportItemDataElement(item);
			}

			if (item.DataElementOutput != DataElementOutput.Output)
			{
				return data.Children;
			}
			else
			{
				return IEnumerableOf(data);
			}
		}

		/// <summary>
		/// Wraps one value as a one-element sequence. A null value stays as a single null element.
		/// </summary>
		private static IEnumerable<T> IEnumerableOf<T>(T e)
		{
			yield return e;
		}

		/// <summary>
		/// The first matching case wins, so an item that implements several of these interfaces
		/// goes to the earliest one. The IReportItemContainer case is the catch-all for containers,
		/// and any other kind becomes an empty named object.
		/// </summary>
		private static DataMember GetReportItemDataElement(IReportItem e)
		{
			switch (e)
			{
				case ITextItem item:
					return TextItem(item);
				case ITable item:
					return Table(item);
				case IMap item:
					return Map(item);
				case ITablix item:
					return Tablix(item);
				case IList item:
					return List(item);
				case IBandedList item:
					return GetListData(item);
				case IFixedPage item:
					return FixedPage(item);
				case ISubreport item:
					return Subreport(item);
				case IChart item:
					return GetChartData(item);
				case DV.IChart item:
					return DataVisualizationChart(item);
				case ICustomReportItem item:
					return CustomReportItem(item);
				case IContentPlaceHolder item:
					return ContentPlaceHolder(item);
				case IReportItemContainer item:
					return ReportItemContainer(e.DataElementName, item);
				default:
					return DataMember.Object(e.DataElementName, Enumerable.Empty<DataMember>());
			}
		}

		private static DataMember ContentPlaceHolder(IContentPlaceHolder e)
		{
			return DataMember.Object(e.DataElementName, Body(e.ReportItems));
		}

		private static DataMember ReportItemContainer(string name, IReportItemContainer e)
		{
			return DataMember.Object(name, Body(e.ReportItems));
		}

		/// <summary>
		/// Field named by DataElementName that holds the item's rendered Value.
		/// </summary>
		private static DataMember TextItem(ITextItem e)
		{
			return DataMember.Field(e.DataElementName, e.Value);
		}

		/// <summary>
		/// Always one "Contents" collection, with one "Page" object per page across all contents,
		/// in order.
		/// </summary>
		private static DataMember FixedPage(IFixedPage e)
		{
			return DataMember.Object(e.DataElementName,
				Enumerable.Repeat(
					DataMember.Collection("Contents", e.Contents
						.SelectMany((IFixedPageContent content) => content.Pages)
						.Select((IPage page) => DataMember.Object("Page", Body(page.ReportItems)))) , 1));
		}

		/// <summary>
		/// Subreport sections are read for every target device, whatever target the caller used.
		/// The result is null when no report is attached.
		/// </summary>
		private static DataMember Subreport(ISubreport e)
		{
			return e.Report != null
				? DataMember.Object("Subreport", new[] {DataMember.Object("Report", GetReportData(((ReportBase)e.Report).ReportSections, TargetDeviceKind.All))})
				: null;
		}

		private static DataMember List(IList e)
		{
			// Each content is cast to IReportItem for its name, so contents that are not report
			// items would throw here.
			var members = e.Contents.Select(c => DataMember.Object(((IReportItem)c).DataElementName, Body(c.ReportItems)));
			return DataMember.Collection(e.DataElementName, members);
		}

		/// <summary>
		/// Children are row groupings, then column groupings, then the DataElementValue field last,
		/// added only when that value is non-empty.
		/// </summary>
		private static DataMember CustomReportItem(ICustomReportItem e)
		{
			var children = e.CustomData != null
				? DataGroupings(e.CustomData.DataRowGroupings).Concat(DataGroupings(e.CustomData.DataColumnGroupings))
				: Enumerable.Empty<DataMember>();
			var item = string.IsNullOrEmpty(e.DataElementValue) ? null : DataMember.Field(DataElementValueAttribute, e.DataElementValue);
			if (item != null)
			{
				children = children.Concat(new[] {item});
			}

			return DataMember.Object(e.DataElementName, children);
		}

		/// <summary>
		/// A null collection yields nothing. Members are skipped when null, hidden or NoOutput, and
		/// the rest expand through Children in index order.
		/// </summary>
		private static IEnumerable<DataMember> DataGroupings(Extensibility.Rendering.DataGroupingCollection e)
		{
			if (e == null)
			{
				yield break;
			}

			for (var index = 0; index < e.Count; index++)
			{
				foreach (var member in e[index].Where(c => c != null && c.Hidden == OutputHidden && c.DataElementOutput != DataElementOutput.NoOutput))
				{
					foreach (var item in Children(member))
					{
						yield return item;
					}
				}
			}
		}

		/// <summary>
		/// Each custom property becomes a field with its name and value, in index order.
		/// </summary>
		private static IEnumerable<DataMember> Properties(Extensibility.Rendering.CustomPropertyCollection e)
		{
			if (e == null)
			{
				yield break;
			}

			for (var index = 0; index < e.Count; index++)
			{
				var item = e[index];
				yield return DataMember.Field(item.Name, item.Value);
			}
		}

		/// <summary>
		/// Custom properties come before nested groupings. With Output they are wrapped in an
		/// object, named "DataMember" when DataElementName is empty. Otherwise they are flattened
		/// into the parent.
		/// </summary>
		private static IEnumerable<DataMember> Children(Extensibility.Rendering.DataMember e)
		{
			var children = Properties(e.CustomProperties).Concat(DataGroupings(e.Children));
			if (e.DataElementOutput == DataElementOutput.Output)
			{
				var name = e.DataElementName;
				if (string.IsNullOrEmpty(name))
				{
					name = "DataMember";
				}

				yield return DataMember.Object(name, children);
			}
			else
			{
				foreach (var item in children)
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Each chart data entry is read as a dictionary, and its non-empty values become fields.
		/// The collection is named after e.Name, not DataElementName.
		/// </summary>
		private static DataMember DataVisualizationChart(DV.IChart e)
		{
			if (e.NoRows)
			{
				return DataMember.Object(e.DataElementName, Empty);
			}

			IEnumerable<DataMember> data = e.ChartData.SelectMany(c => PointValues(c as Dictionary<string, object>));
			return DataMember.Collection(e.Name, data);
		}

		/// <summary>
		/// Entries whose value is null, or whose string form is empty, are left out.
		/// </summary>
		private static IEnumerable<DataMember> PointValues(Dictionary<string, object> e) => e
			.Where(kvp => !string.IsNullOrEmpty(kvp.Value?.ToString()))
			.Select(kvp => DataMember.Field(kvp.Key, kvp.Value));

		private static DataMember Map(IMap e)
		{
			if (e.DataElementOutput == DataElementOutput.NoOutput)
			{
				return DataMember.Object(e.DataElementName, Enumerable.Empty<DataMember>());
			}

			// One child object per vector layer that passes the checks in Layers.
			return DataMember.Object(e.DataElementName, Layers(e.Layers));
		}

		/// <summary>
		/// Only vector layers are read. A layer is skipped when hidden, NoOutput, or when its first
		/// element is null, which also covers a layer with no elements. DataElementName is
		/// preferred, then Name.
		/// </summary>
		private static IEnumerable<DataMember> Layers(IEnumerable<IMapLayer> e)
		{
			foreach (var layer in e.OfType<IMapVectorLayer>())
			{
				if (layer.VisibilityMode == MapVisibilityMode.Hidden || layer.DataElementOutput == DataElementOutput.NoOutput ||
				    layer.Elements.FirstOrDefault() == null)
				{
					continue;
				}

				var name = !string.IsNullOrEmpty(layer.DataElementName) ? layer.DataElementName : layer.Name;
				yield return DataMember.Object(name, Elements(layer.Elements));
			}
		}

		/// <summary>
		/// Each value yields a Field named by its row, whose Value is itself a key/value Field. The
		/// row counter advances only for visible unnamed elements. For example, unnamed, "A",
		/// unnamed gives "MapDataRow 0", "A", "MapDataRow 1".
		/// </summary>
		private static IEnumerable<DataMember> Elements(IEnumerable<IMapSpatialElement> e)
		{
			var index = 0;
			foreach (var element in e)
			{
				if (element.Hidden || element.DataElementOutput == DataElementOutput.NoOutput)
				{
					continue;
				}

				var row = string.IsNullOrEmpty(element.Name) ? $"MapDataRow {index++}" : element.Name;
				var keyIndex = 0;
				foreach (var value in element.Values)
				{
					// keyIndex restarts for each element and counts only unnamed keys.
					var key = string.IsNullOrEmpty(value.Key) ? $"Value_{keyIndex++}" : value.Key;
					yield return DataMember.Field(row, DataMember.Field(key, value.Value));
				}
			}
		}

		private static DataMember Table(ITable e)
		{
			return DataMember.Object(e.DataElementName, TableContents(e));
		}

		/// <summary>
		/// Header cells, then footer cells, then exactly one trailing collection: groups when
		/// present, otherwise details.
		/// </summary>
		private static IEnumerable<DataMember> TableContents(ITable e)
		{
			if (!e.Header.IsNullOrEmpty())
			{
				foreach (var item in Table(e.Header))
				{
					yield return item;
				}
			}

			if (!e.Footer.IsNullOrEmpty())
			{
				foreach (var item in Table(e.Footer))
				{
					yield return item;
				}
			}

			yield return !e.TableGroups.IsNullOrEmpty() ? TableGroup(e.TableGroups) : DataMember.Collection(e.DetailDataCollectionName, TableDetails(e.Details));
		}

		/// <summary>
		/// Each detail becomes a nameless object that holds its rows' cell data.
		/// </summary>
		private static IEnumerable<DataMember> TableDetails(IItemCollection<ITableDetail> e)
		{
			return e.Select(detail => Table(detail));
		}

		/// <summary>
		/// Walks all rows and cells in row-major order. Each cell's items pass through Body, so
		/// they are sorted by Top within the cell.
		/// </summary>
		private static IEnumerable<DataMember> Table<TRow>(IItemCollection<TRow> e) where TRow: ITableRow {
			return e.SelectMany(row => row.Cells).SelectMany(cell => Body(cell.ReportItems));
		}

		private static DataMember Table(ITableDetail e)
		{
			return DataMember.Object(null, Table(e.Rows));
		}

		/// <summary>
		/// Reads e[0] for the collection name, so e must be non-empty. Both callers check
		/// IsNullOrEmpty first.
		/// </summary>
		private static DataMember TableGroup(IItemCollection<ITableGroup> e)
		{
			return DataMember.Collection(e[0].DataCollectionName, e.Select(group => DataMember.Object(group.DataElementName, TableGroupContents(group))));
		}

		private static IEnumerable<DataMember> TableGroupContents(ITableGroup e)
		{
			if (!e.Header.IsNullOrEmpty())
			{
				foreach (var item in Table(e.Header))
				{
					yield return item;
				}
			}

			if (!e.Footer.IsNullOrEmpty())
			{
				foreach (var item in Table(e.Footer))
				{
					yield return item;
				}
			}

			yield return !e.SubGroups.IsNullOrEmpty() ? TableGroup(e.SubGroups) : DataMember.Collection(e.DetailDataCollectionName, TableDetails(e.Details));
		}

		/// <summary>
		/// Order is row-hierarchy header data, then corner cells, then body data.
		/// </summary>
		private static DataMember Tablix(ITablix e)
		{
			return DataMember.Object(e.DataElementName, TablixRowHierarchy(e).Concat(Corner(e.Corner)).Concat(TablixBody(e)));
		}

		private static IEnumerable<DataMember> TablixRowHierarchy(ITablix e)
		{
			// Walks the ContentsOnly row members. At a leaf row, TablixColumnHierarchy collects
			// attribute-style cells of that row's body cells.
			return TablixRowHierarchy(e.RowHierarchy.MemberCollection, member => TablixColumnHierarchy(member, e));
		}

		private static IEnumerable<DataMember> TablixColumnHierarchy(ITablixMember e, ITablix tablix)
		{
			// A negative MemberCellIndex means the member has no body row, so there is nothing to
			// read.
			if (e.MemberCellIndex < 0)
			{
				return Enumerable.Empty<DataMember>();
			}

			var row = tablix.Body.RowCollection[e.MemberCellIndex];
			return TablixRowHierarchy(tablix.ColumnHierarchy.MemberCollection, member => GetCellData(row.Cells[member.MemberCellIndex], DataElementStyle.AttributeNormal));
		}

		/// <summary>
		/// Adds this member's header item unless IsHidden rejects it for flag. A leaf then adds
		/// o(e). Otherwise os walks the children with the same o, which recurses through the
		/// hierarchy.
		/// </summary>
		private static IEnumerable<DataMember> GetCellData(DataElementStyle flag, ITablixMember e, Func<ITablixMember, IEnumerable<DataMember>> o, Func<IEnumerable<ITablixMember>, Func<ITablixMember, IEnumerable<DataMember>>, IEnumerable<DataMember>> os)
		{
			var header = e.TablixHeader?.CellContents?.ReportItem;
			var thisCell = IsHidden(header, flag) ? Enumerable.Empty<DataMember>() : GetReportItemData(header);
			if (e.Children.Count == 0)
			{
				return thisCell.Concat(o(e));
			}

			return thisCell.Concat(os(e.Children, o));
		}

		/// <summary>
		/// All non-empty corner cells, across every row, go through Body, so they come out sorted
		/// by Top rather than by cell position.
		/// </summary>
		private static IEnumerable<DataMember> Corner(ITablixCorner e)
		{
			if (e == null)
			{
				return Enumerable.Empty<DataMember>();
			}

			return Body(e.RowCollection
				.SelectMany(x => x.CellCollection, (x, cell) => new {row = x, cell})
				.Where(x => x.cell.CellContents != null && x.cell.CellContents.ReportItem != null)
				.Select(x => x.cell.CellContents.ReportItem));
		}

		/// <summary>
		/// NoOutput drops the member. Output adds the attribute pass, and RenderMembers adds the
		/// body pass. A member that produces nothing returns null and vanishes from its parent.
		/// IsCollection chooses Collection or Object.
		/// </summary>
		private static DataMember TablixMember(ITablixMember e, Func<ITablixMember, IEnumerable<DataMember>> getBody, Func<ITablixMember, IEnumerable<DataMember>> getAttributes)
		{
			if (e.DataElementOutput == DataElementOutput.NoOutput)
			{
				return null;
			}

			var attributes = e.DataElementOutput == DataElementOutput.Output ? GetCellData(Attribute, e, getAttributes, TablixRowHierarchy) : Empty;
			var body = e.RenderMembers ? GetCellData(Element, e, getBody, (members, o) => TablixRowHierarchy(members, o, getAttributes)) : Empty;
			var data = attributes.Concat(body).Where(IsNotNull);
			if (!data.Any())
			{
				return null;
			}

			if (e.IsCollection)
			{
				return DataMember.Collection(e.DataElementName, data);
			}

			return DataMember.Object(e.DataElementName, data);
		}

		private static IEnumerable<DataMember> TablixRowHierarchy(IEnumerable<ITablixMember> e, Func<ITablixMember, IEnumerable<DataMember>> renderBody, Func<ITablixMember, IEnumerable<DataMember>> renderBodyAttributes)
		{
			return e.Select(item => TablixMember(item, renderBody, renderBodyAttributes))
				.Where(IsNotNull);
		}

		/// <summary>
		/// Only ContentsOnly members are kept, and their attribute-style header data is flattened
		/// into the parent, recursing through their children.
		/// </summary>
		private static IEnumerable<DataMember> TablixRowHierarchy(
			IEnumerable<ITablixMember> e,
			Func<ITablixMember, IEnumerable<DataMember>> renderBodyAttributes)
		{
			return e
				.Where(IsContentsOnly)
				.SelectMany(member => GetCellData(Attribute, member, renderBodyAttributes, TablixRowHierarchy));
		}

		/// <summary>
		/// Null or hidden items count as hidden. A text item shows only when its DataElementStyle
		/// matches flag and it is not NoOutput. Any other item shows only in the attribute pass,
		/// because it counts as hidden when flag is ElementNormal.
		/// </summary>
		private static bool IsHidden(IReportItem item, DataElementStyle flag)
		{
			if (item == null || item.Hidden)
			{
				return true;
			}

			if (item is ITextItem text)
			{
				return text.DataElementStyle != flag || text.DataElementOutput == DataElementOutput.NoOutput;
			}

			return flag == DataElementStyle.ElementNormal;
		}

		private static IEnumerable<DataMember> TablixBody(ITablix e)
		{
			// Each top-level row member is built by TablixMember: its body comes from
			// TablixBodyRow, and its attributes come from the column hierarchy.
			return e.RowHierarchy.MemberCollection
				.Select(member => TablixMember(member, row => TablixBodyRow(e, row), row => TablixColumnHierarchy(row, e)))
				.Where(child => child != null);
		}

		private static IEnumerable<DataMember> TablixBodyRow(ITablix e, ITablixMember member)
		{
			if (member.MemberCellIndex < 0)
			{
				return Enumerable.Empty<DataMember>();
			}

			// The row member's MemberCellIndex selects the body row. Each column member then picks
			// a cell from that row, with ElementNormal for body data and AttributeNormal for
			// attributes.
			var row = e.Body.RowCollection[member.MemberCellIndex];
			return e.ColumnHierarchy.MemberCollection
				.Select(column => TablixMember(column,
					cell => GetCellData(row, cell, DataElementStyle.ElementNormal), // render body
					cell => GetCellData(row, cell, DataElementStyle.AttributeNormal))) // render attribute
				.Where(child => child != null);
		}

		private static IEnumerable<DataMember> GetCellData(ITablixRow row, ITablixMember member, DataElementStyle flag)
		{
			if (member.MemberCellIndex < 0)
			{
				return Enumerable.Empty<DataMember>();
			}

			return GetCellData(row.Cells[member.MemberCellIndex], flag);
		}

		/// <summary>
		/// Only cells whose DataElementOutput is ContentsOnly contribute their item.
		/// </summary>
		private static IEnumerable<DataMember> GetCellData(ITablixCell e, DataElementStyle flag)
		{
			if (e.DataElementOutput != DataElementOutput.ContentsOnly)
			{
				return Enumerable.Empty<DataMember>();
			}

			var item = e.CellContents?.ReportItem;
			if (IsHidden(item, flag))
			{
				return Enumerable.Empty<DataMember>();
			}

			return GetReportItemData(item);
		}

		private static bool IsContentsOnly(ITablixMember e)
		{
			return e.DataElementOutput == DataElementOutput.ContentsOnly;
		}

		private static bool IsNotNull(DataMember e)
		{
			return e != null;
		}
		#endregion FromPageSection
	}
}
