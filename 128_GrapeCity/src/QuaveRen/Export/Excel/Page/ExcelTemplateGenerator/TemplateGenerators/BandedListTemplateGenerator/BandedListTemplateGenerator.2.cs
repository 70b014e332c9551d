/*
 * Wraps a custom report item of type "BandedList" so it can be laid out on an Excel sheet. It
 * reads the item's inner XML into a list header, detail band, list footer and groups, then stacks
 * the bands from the item's Top. For each band and each band item it records a rectangle and a top
 * offset from the list. Horizontal values are inches times SingleUnitWidth and vertical values are
 * points (inches times 72). Callers then collect edge coordinates, including those of nested
 * containers, grow bands to fit their content and push later bands down, or move everything by an
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
	internal sealed class BandedListWrapper
	{
		#region Fields
		private DetailBand _detail;
		private HeaderFooterBand _header;
		private HeaderFooterBand _footer;
		private List<Group> _groups;
		private readonly CustomReportItem _customReportItem;
		private List<Band> _allBands;
		/// <summary>
		/// Rectangles keyed by band or report item, on the same scale as the rest of the sheet
		/// layout.
		/// </summary>
		private readonly Dictionary<object, RectangleF> _items = new Dictionary<object, RectangleF>();
		/// <summary>
		/// Items that are containers or subreports; their own generators add coordinates for their
		/// contents.
		/// </summary>
		private readonly List<ReportItem> _childContainters = new List<ReportItem>();
		/// <summary>
		/// Distance in points from the list's Top to the top of the band holding each key; unknown
		/// keys read as 0 through GetItemTopOffset.
		/// </summary>
		private readonly Dictionary<object, float> _itemOffsets = new Dictionary<object, float>();
		private ReportItemCollection _allReportItems;
		/// <summary>
		/// Absolute origin of the parent: the list's resolved offset minus its own Left or Top, so
		/// band items can be placed relative to it.
		/// </summary>
		private float _parentLeft;
		private float _parentTop;
		/// <summary>
		/// Band laid out most recently; after layout it is the bottom band, which AdjustLastBand
		/// stretches.
		/// </summary>
		private Band _lastBand;
		#endregion
		#region Constructors
		internal BandedListWrapper(CustomReportItem customReportItem)
		{
			// Only "BandedList" items carry the BandedListConfig XML this class parses.
			if (customReportItem == null || customReportItem.Type != "BandedList")
				throw new ArgumentException("CustomReportItem must not be null and must be of type 'BandedList'.", nameof(customReportItem));
			_customReportItem = customReportItem;
			// FindReportItem reads CustomData.DataRowGroupings, so CustomData must exist.
			if (_customReportItem.CustomData == null)
				_customReportItem.CustomData = new CustomData();

			// Bands must be read before ProcessCoordinates walks AllBands, or no rectangles would
			// be recorded.
			BuildBandedListWrapper();
			ProcessCoordinates();
		}
		#endregion
		#region Public properties
		internal string Name
		{
			get => ((ReportItem)_customReportItem).Name;
			set => ((ReportItem)_customReportItem).Name = value;
		}
		internal Length Top
		{
			get => ((ReportItem)_customReportItem).Top;
			set => ((ReportItem)_customReportItem).Top = value;
		}
		internal Length Left
		{
			get => ((ReportItem)_customReportItem).Left;
			set => ((ReportItem)_customReportItem).Left = value;
		}
		internal Length Height
		{
			get => ((ReportItem)_customReportItem).Height;
			set => ((ReportItem)_customReportItem).Height = value;
		}
		/// <summary>
		/// Recomputed on every read, because it may come from a table or matrix map.
		/// </summary>
		internal float Width => GetWidth();
		internal DetailBand Detail => _detail;
		internal HeaderFooterBand Header => _header;
		internal HeaderFooterBand Footer => _footer;
		internal List<Group> Groups => _groups;
		internal CustomReportItem CustomReportItem => _customReportItem;

		internal float GetItemTopOffset(ReportItem item)
		{
			if (!_itemOffsets.TryGetValue(item, out var offset))
				return 0;
			return offset;
		}
		#endregion
		#region Private properties
		/// <summary>
		/// Built on first access and cached, so bands read afterwards would not be included.
		/// </summary>
		private List<Band> AllBands
		{
			get
			{
				if (_allBands == null)
					GetAllBands();
				return _allBands;
			}
		}
		internal ReportItemCollection ReportItems
		{
			get
			{
				if (_allReportItems == null)
					GetReportItems();
				return _allReportItems;
			}
		}
		#endregion
		#region Reading inner xml
		/// <summary>
		/// Without a BandedListConfig root element nothing is read. A repeated element reuses the
		/// existing band and reads into it again instead of replacing it.
		/// </summary>
		private void ReadInnerXml(string innerXml)
		{
			if (string.IsNullOrEmpty(innerXml))
			{
				System.Diagnostics.Trace.TraceInformation("InnerXml is null or empty.");
				return;
			}
			var rdr = new XmlTextReader(new StringReader(innerXml));
			// With no resolver, external DTDs and entities referenced by the XML are not fetched.
			rdr.XmlResolver = null;
			if (!rdr.IsStartElement("BandedListConfig"))
				return;
			while (rdr.Read())
			{
				if (rdr.NodeType == XmlNodeType.EndElement && "BandedListConfig" == rdr.LocalName)
					return;
				if (rdr.NodeType != XmlNodeType.Element)
					continue;
				switch (rdr.LocalName)
				{
					case "Details":
						if(_detail == null)
							_detail = new DetailBand(this);
						_detail.ReadXml(rdr);
						break;
					case "HeaderBand":
						if (_header == null)
							_header = new HeaderFooterBand(BandType.HeaderBand, this);
						_header.ReadXml(rdr);
						break;
					case "FooterBand":
						if (_footer == null)
							_footer = new HeaderFooterBand(BandType.FooterBand, this);
						_footer.ReadXml(rdr);
						break;
					case "Groups":
						if (_groups == null)
							_groups = new List<Group>();
						ReadGroups(rdr);
						break;
					default:
						System.Diagnostics.Trace.TraceInformation("Unused node for {0}: {1}", "BandedListConfig", rdr.LocalName);
						break;
				}
			}
		}

		/// <summary>
		/// Reads until the end tag named like the opening element. Each "Group" child becomes a
		/// Group named from its Name attribute, and other elements are only traced. An empty
		/// element returns at once.
		/// </summary>
		private void ReadGroups(XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
				return;
			var groupListElementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "Group")
						{
							var groupName = reader.GetAttribute("Name");
							var group = new Group(this) { Name = groupName };
							group.ReadXml(reader);
							_groups.Add(group);
						}
						else
							System.Diagnostics.Trace.TraceWarning("Unexpected node for Groups: {0},", reader.LocalName);
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == groupListElementName)
							return;
						break;
				}
			}
		}
		#endregion
		#region Build
		private void BuildBandedListWrapper()
		{
			// Set before parsing so Groups is never null, even when the XML has no Groups element.
			_groups = new List<Group>();
			ReadInnerXml(_customReportItem.InnerXml);
			InitializeBands();
		}

		private void InitializeBands()
		{
			_header?.InitializeReportItems();
			_detail?.InitializeReportItems();
			_footer?.InitializeReportItems();
			foreach (var group in _groups)
				group.InitializeBands();
		}

		/// <summary>
		/// Searches the item's direct report items first, then its row groupings depth first,
		/// nested groupings included. The first name match wins, and null means no match.
		/// </summary>
		internal ReportItem FindReportItem(string reportItemName)
		{
			return FindReportItem(reportItemName, _customReportItem.ReportItems) ?? FindReportItem(reportItemName, _customReportItem.CustomData.DataRowGroupings);
		}

		private static ReportItem FindReportItem(string reportItemName, DataGroupingCollection dataGroupings)
		{
			foreach (DataGrouping grouping in dataGroupings)
			{
				ReportItem result = FindReportItem(reportItemName, grouping.ReportItems);
				if (result == null && grouping.DataGroupings != null && grouping.DataGroupings.Count > 0)
					result = FindReportItem(reportItemName, grouping.DataGroupings);
				if (result == null)
					continue;
				return result;
			}
			return null;
		}
		private static ReportItem FindReportItem(string reportItemName, ReportItemCollection reportItems)
		{
			foreach (ReportItem item in reportItems)
			{
				if (item.Name == reportItemName)
					return item;
			}
			return null;
		}
		#endregion
		#region Get geometry
		/// <summary>
		/// Inside a table cell, the width comes from the table generator's map for that cell.
		/// Inside a matrix, it comes from the matrix map. Otherwise it is the item's width in
		/// inches times SingleUnitWidth.
		/// </summary>
		private float GetWidth()
		{
			var parent = Utils.GetParentReportItem(CustomReportItem);
			if (parent is Table table && TemplateGeneratorProcessor.GetGenerator(table) is TableTemplateGenerator tableGenerator)
				return tableGenerator.GetTableMap((Table)parent)[((ReportItem) CustomReportItem).Parent as TableCell].Width;
			if (parent is Matrix && TemplateGeneratorProcessor.GetGenerator(parent) is MatrixTemplateGenerator matrixGenerator)
				return matrixGenerator.GetMatrixMap((Matrix)parent)[CustomReportItem].Width;
			return CustomReportItem.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
		}

		/// <summary>
		/// Stretches the bottom band so its rectangle ends at the list's resolved bottom. For
		/// example, a band top of 100 points and a list bottom of 150 gives a height of 50.
		/// </summary>
		private void AdjustLastBand()
		{
			if (_lastBand == null)
				return;
			var r = _items[_lastBand];
			r.Height = CoordinatesResolver.GetItemBottom(CustomReportItem) - r.Top;
			_items[_lastBand] = r;
		}

		/// <summary>
		/// The band rectangle spans the list's full Width at the running offset. Items are placed
		/// relative to that offset. Dictionary.Add throws if a band or item is added twice.
		/// Example: with Top at 1in and a header 0.5in high, header items get offset 0 and detail
		/// items get offset 36 points.
		/// </summary>
		private void AddBand(Band band, ref Length topOffset)
		{
			if (band == null)
				return;
			_lastBand = band;
			_itemOffsets.Add(band, topOffset.ToPoints() - Top.ToPoints());
			_items.Add(band, GetCoodinates(CustomReportItem, topOffset, Left, Width, band.Height));
			foreach (var item in band.ReportItems)
			{
				_items.Add(item, GetCoodinates(item, topOffset, Left));
				_itemOffsets.Add(item, topOffset.ToPoints() - Top.ToPoints());
				// Items without a parent are attached to the list, so later parent lookups resolve
				// to it.
				if (item.Parent == null)
					item.Parent = CustomReportItem;
				if (item is IReportComponentContainer || item is Subreport)
					_childContainters.Add(item);
			}
			topOffset += band.Height;
		}

		private void ProcessCoordinates()
		{
			_parentLeft = CoordinatesResolver.GetItemLeftOffset(CustomReportItem) - CustomReportItem.Left.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
			_parentTop = CoordinatesResolver.GetItemTopOffset(CustomReportItem) - CustomReportItem.Top.ToPoints();
			_lastBand = null;
			// The first band starts at the list's Top, and each later band starts below the
			// previous band's height.
			var currentOffset = Top;
			foreach (var band in AllBands)
				AddBand(band, ref currentOffset);
			AdjustLastBand();
		}

		internal RectangleF GetCoordinates(object keyObject)
		{
			return _items[keyObject];
		}

		/// <summary>
		/// Returns the left and right edge of every recorded rectangle plus the coordinates
		/// reported by nested containers. Duplicates are kept.
		/// </summary>
		internal IEnumerable<float> GetHorizontalCoordinates()
		{
			var result = new List<float>(_items.Count * 2);
			foreach (var rectF in _items)
			{
				result.Add(rectF.Value.Left);
				result.Add(rectF.Value.Right);
			}
			foreach (var reportItem in _childContainters)
			{
				var generator = TemplateGeneratorProcessor.GetGenerator(reportItem);
				result.AddRange(generator.GetHorizontalCoordinates(reportItem));
			}
			return result;
		}

		internal IEnumerable<float> GetVerticalCoordinates()
		{
			var result = new List<float>(_items.Count * 2);
			foreach (var rectF in _items)
			{
				result.Add(rectF.Value.Top);
				result.Add(rectF.Value.Bottom);
			}
			foreach (var reportItem in _childContainters)
			{
				var generator = TemplateGeneratorProcessor.GetGenerator(reportItem);
				result.AddRange(generator.GetVerticalCoordinates(reportItem));
			}
			return result;
		}

		/// <summary>
		/// A negative size flips the rectangle so its size is positive. For example, left 2in with
		/// width -0.5in becomes left 1.5in with width 0.5in. All values are in inches.
		/// </summary>
		private static RectangleF NormalizeCoordinates(ReportItem item)
		{
			var left = item.Left.ToInches();
			var height = item.Height.ToInches();
			var width = item.Width.ToInches();
			var top = item.Top.ToInches();
			if (width < 0)
			{
				left += width;
				width = -width;
			}
			if (height < 0)
			{
				top += height;
				height = -height;
			}
			return new RectangleF(left, top, width, height);
		}

		/// <summary>
		/// The item's Top and Left are relative to its band. Top becomes points from the parent
		/// origin, and left and width are converted to sheet units and rounded with
		/// Utils.RoundPoints.
		/// </summary>
		public RectangleF GetCoodinates(ReportItem item, Length topShift, Length leftShift)
		{
			var r = NormalizeCoordinates(item);
			var top = _parentTop + (topShift.ToInches() + r.Top) * 72;
			var left = Utils.RoundPoints(_parentLeft + (leftShift.ToInches() + r.Left) * ReportItemTemplateGenerator.SingleUnitWidth, 4);
			return new RectangleF(left, top, Utils.RoundPoints(r.Width * ReportItemTemplateGenerator.SingleUnitWidth, 4), r.Height * 72);
		}

		/// <summary>
		/// Used for band rectangles: position comes only from the shifts, and width is already in
		/// sheet units.
		/// </summary>
		public RectangleF GetCoodinates(ReportItem item, Length topShift, Length leftShift, float width, Length height)
		{
			var top = _parentTop + topShift.ToPoints();
			var left = Utils.RoundPoints(_parentLeft + leftShift.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth, 4);
			return new RectangleF(left, top, Utils.RoundPoints(width, 4), height.ToPoints());
		}
		#endregion
		#region Filling all bands & items via custom data

		private void CollectBand(Band band)
		{
			if (band == null)
				return;
			_allBands.Add(band);
		}

		/// <summary>
		/// Order is list header, group headers from first to last, detail, group footers from last
		/// to first, then list footer. This nests each group's footer inside its header.
		/// </summary>
		private void GetAllBands()
		{
			_allBands = new List<Band>();
			CollectBand(Header);
			foreach (var group in Groups)
			{
				CollectBand(group.Header);
			}
			CollectBand(Detail);
			for (var i = Groups.Count - 1; i >= 0 ; i--)
				CollectBand(Groups[i].Footer);
			CollectBand(_footer);
		}

		/// <summary>
		/// Concatenates band items in AllBands order and caches the result.
		/// </summary>
		private void GetReportItems()
		{
			_allReportItems = new ReportItemCollection();
			foreach (var band in AllBands)
			{
				if (band == null)
					continue;
				_allReportItems.AddRange(band.ReportItems);
			}
		}
		#endregion
		#region Update sizes
		/// <summary>
		/// Moves the band and its items down by topShift points and raises their stored offsets.
		/// Non-positive shifts are ignored.
		/// </summary>
		private void ApplyBandShift(Band band, float topShift)
		{
			if (band == null)
				return;
			if (topShift <= 0)
				return;
			foreach (ReportItem item in band.ReportItems)
			{
				var r = _items[item];
				r.Y += topShift;
				_items[item] = r;
				_itemOffsets[item] += topShift;
			}
			var bandRect = _items[band];
			bandRect.Y += topShift;
			_items[band] = bandRect;
		}

		/// <summary>
		/// Excess is in inches. Only positive components widen (times SingleUnitWidth) or heighten
		/// (times 72) the item's rectangle.
		/// </summary>
		private void BlGrowthAction(ReportItem child, SizeF excess)
		{
			if (excess.IsEmpty)
				return;
			var r = _items[child];
			if (excess.Width > 0)
				r.Width += excess.Width * ReportItemTemplateGenerator.SingleUnitWidth;
			if (excess.Height > 0)
				r.Height += excess.Height * 72;
			_items[child] = r;
		}

		/// <summary>
		/// Same conversion as growth, but it moves the rectangle right or down instead of resizing
		/// it.
		/// </summary>
		private void BlPushAction(ReportItem item, SizeF offset)
		{
			if (offset.IsEmpty)
				return;
			var r = _items[item];
			if (offset.Width > 0)
				r.X += offset.Width * ReportItemTemplateGenerator.SingleUnitWidth;
			if (offset.Height > 0)
				r.Y += offset.Height * 72;
			_items[item] = r;
		}

		/// <summary>
		/// After growth, copies each item's current Width and Height back into its rectangle. Items
		/// without a rectangle are skipped.
		/// </summary>
		private void UpdateSizes(ReportItemCollection reportItems)
		{
			foreach (ReportItem child in reportItems)
			{
				if (!_items.TryGetValue(child, out var r))
					continue;
				if (child.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth != r.Width ||
				    child.Height.ToPoints() != r.Height)
				{
					r.Width = child.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
					r.Height = child.Height.ToPoints();
					_items[child] = r;
				}
			}
		}

		/// <summary>
		/// Compares the grown content height against the band's absolute bottom. Example: blTop
		/// 100, offset 36 and height 36 give a bottom of 172. Content of 2.5in is 180 points, so
		/// the band gains 8 points and 8 is returned.
		/// </summary>
		private float GrowBand(Band band, GrowthWrapper growthWrapper, float blTop, out SizeF childSize)
		{
			if (band == null)
			{
				childSize = new SizeF();
				return 0;
			}
			childSize = ReportItemTemplateGenerator.GrowCollection(band.ReportItems, growthWrapper, BlGrowthAction, BlPushAction, true);
			UpdateSizes(band.ReportItems);
			var r = _items[band];
			float excess = childSize.Height*72 - (blTop + _itemOffsets[band] + r.Height);
			if (excess <= 0)
				return 0;
			r.Height += excess;
			_items[band] = r;
			return excess;
		}

		/// <summary>
		/// Grows each band and keeps the widest child. Width beyond the list's right edge widens
		/// the list and every band. Height growth is the sum of band excesses, in inches. Each band
		/// then moves down by the excesses of the bands above it: shifts [0,8,4] move the bands by
		/// 0, 0 and 8 points.
		/// </summary>
		internal SizeF GrowContainer(GrowthWrapper growthWrapper)
		{
			var ris = ReportItems;
			if (ris == null || ris.Count == 0)
				return SizeF.Empty;
			var blTop = CoordinatesResolver.GetItemTopOffset(CustomReportItem);
			var childSize = SizeF.Empty;
			var shift = new float[AllBands.Count];
			for (var i = 0; i < AllBands.Count; i++)
			{
				shift[i] = GrowBand(AllBands[i], growthWrapper, blTop, out var s);
				childSize.Width = Math.Max(childSize.Width, s.Width);
			}
			childSize.Width -= CoordinatesResolver.GetItemRightInches(CustomReportItem);
			growthWrapper.GrowWidth(CustomReportItem, childSize.Width);
			float totalShift = 0;
			foreach (var s in shift)
				totalShift += s;
			childSize.Height = totalShift / 72;
			growthWrapper.GrowHeight(CustomReportItem, childSize.Height);
			if (childSize.Width > 0)
			{
				foreach (var b in AllBands)
				{
					var r = _items[b];
					r.Width += childSize.Width * ReportItemTemplateGenerator.SingleUnitWidth;
					_items[b] = r;
				}
			}
			if (childSize.Height > 0)
			{
				var runningShift = 0f;
				for (var i = 0; i < AllBands.Count; i++)
				{
					ApplyBandShift(AllBands[i], runningShift);
					runningShift += shift[i];
				}
			}
			return Utils.TrimExcess(childSize);
		}

		/// <summary>
		/// The offset is in inches. Rectangles move in sheet units, while each item's generator
		/// receives the original offset so nested content moves too.
		/// </summary>
		internal void OffsetContainer(GrowthWrapper growthWrapper, SizeF offset)
		{
			var inOffset = new SizeF(offset)
			{
				Width = offset.Width * ReportItemTemplateGenerator.SingleUnitWidth, 
				Height = offset.Height*72
			};
			foreach (var ri in ReportItems)
			{
				var r = _items[ri];
				r.X += inOffset.Width;
				r.Y += inOffset.Height;
				_items[ri] = r;
				TemplateGeneratorProcessor.GetGenerator(ri).OffsetContainer(ri, growthWrapper, offset);
			}
			foreach(var band in AllBands)
			{
				var r = _items[band];
				r.X += inOffset.Width;
				r.Y += inOffset.Height;
				_items[band] = r;
			}
		}
		#endregion
	}

	/// <summary>
	/// A band named "Details" that adds nothing to Band.
	/// </summary>
	internal sealed class DetailBand : Band
	{
		internal DetailBand(BandedListWrapper bandedList) : base(bandedList, "Details")
		{
		}
	}
}
