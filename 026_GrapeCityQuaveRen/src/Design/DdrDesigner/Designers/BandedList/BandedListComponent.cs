/*
 * Wraps a "BandedList" custom report item as a design-time component, keeping header, footer,
 * detail and group bands plus page-layout flags in memory and mirroring them back into the report
 * item. On construction it reads the item's InnerXml configuration, names and initializes the
 * bands, and recomputes the item's height from the band heights. Setters and band edits flow
 * through UpdateCustomReportItemAndNotify, which rebuilds the item's flat report items and nested
 * row groupings from the bands, serializes the configuration back to InnerXml and raises a
 * component-changed event. Static helpers read group names and report items straight from a report
 * item without building a component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	sealed internal class BandedListComponent : Component
	{
		private DetailBand _detail;
		private HeaderFooterBand _header;
		private HeaderFooterBand _footer;
		/// <summary>
		/// Created empty before the XML is read, so it is non-null once construction finishes.
		/// </summary>
		private GroupCollection _groups;
		private readonly CustomReportItem _customReportItem;
		/// <summary>
		/// Null when the report item has no site; UpdateCustomReportItemAndNotify then does nothing
		/// unless forced.
		/// </summary>
		private readonly IComponentChangeService _changeService;
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _keepTogether;
		private bool _newSection;
		/// <summary>
		/// Fixed sizes are written to the XML only when IsValid, so an invalid value means no fixed
		/// size.
		/// </summary>
		private Length _fixedWidth;
		private Length _fixedHeight;
		private string _overflowName;
		private bool _preventOrphanedHeader;
		private bool _preventOrphanedFooter;
		private bool _consumeWhiteSpace;

		internal BandedListComponent(CustomReportItem customReportItem)
		{
			// Only custom items whose Type is exactly "BandedList" are accepted.
			if (customReportItem == null || customReportItem.Type != "BandedList")
				throw new ArgumentException("CustomReportItem must not be null and must be of type 'BandedList'.", "customReportItem");
			_customReportItem = customReportItem;
			// CustomData must exist before building, because reading groups looks up their
			// settings in CustomData.DataRowGroupings and the filter and parameter properties read
			// from it.
			if (customReportItem.CustomData == null)
				customReportItem.CustomData = new CustomData();
			BuildBandedListComponent();
			// Resolved from the item's site after building, and stays null for an unsited item.
			_changeService = customReportItem.Site != null ? customReportItem.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService : null;
			Site = customReportItem.Site;
		}

		internal string Name
		{
			get { return _customReportItem.Name; }
			set { _customReportItem.Name = value; }
		}

		internal string DataSetName
		{
			get { return _customReportItem.CustomData.DataSetName; }
			set { _customReportItem.CustomData.DataSetName = value; }
		}

		internal IList<Parameter> DataSetParameters
		{
			get { return _customReportItem.CustomData.DataSetParameters; }
		}

		public IList<Filter> Filters
		{
			get { return _customReportItem.CustomData.Filters; }
		}

		/// <summary>
		/// Like the other flag setters, every assignment calls UpdateCustomReportItemAndNotify,
		/// even when the value is unchanged.
		/// </summary>
		public bool PageBreakAtStart
		{
			get { return _pageBreakAtStart; }
			set
			{
				_pageBreakAtStart = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		public bool PageBreakAtEnd
		{
			get { return _pageBreakAtEnd; }
			set
			{
				_pageBreakAtEnd = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		public bool KeepTogether
		{
			get { return _keepTogether; }
			set
			{
				_keepTogether = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		public bool PreventOrphanedHeader
		{
			get { return _preventOrphanedHeader; }
			set
			{
				_preventOrphanedHeader = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		public bool PreventOrphanedFooter
		{
			get { return _preventOrphanedFooter; }
			set
			{
				_preventOrphanedFooter = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		public bool NewSection
		{
			get { return _newSection; }
			set
			{
				_newSection = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Unlike the other flags, this one is kept in the item's CustomProperties as "True" or
		/// "False" text rather than in InnerXml, and only a real change triggers an update.
		/// </summary>
		public bool ConsumeWhiteSpace
		{
			get { return _consumeWhiteSpace; }
			set
			{
				if (_consumeWhiteSpace != value)
				{
					_consumeWhiteSpace = value;
					if (_customReportItem.CustomProperties["ConsumeWhiteSpace"] != null)
					{
						_customReportItem.CustomProperties["ConsumeWhiteSpace"].Value = _consumeWhiteSpace.ToString();
					}
					else
					{
						_customReportItem.CustomProperties.Add(new CustomPropertyDefinition("ConsumeWhiteSpace", _consumeWhiteSpace.ToString()));
					}
					UpdateCustomReportItemAndNotify();
				}
			}
		}

        /// <summary>
        /// Rewrites InnerXml and raises the change event directly, without recomputing height or
        /// regrouping report items, and whether or not a change service exists.
        /// </summary>
        public Length FixedWidth
        {
            get { return _fixedWidth; }
            set
            {
                _fixedWidth = value;
                _customReportItem.InnerXml = GetInnerXml();
                RaiseComponentChanged();
            }
        }

        public Length FixedHeight
        {
            get { return _fixedHeight; }
            set
            {
                _fixedHeight = value;
                _customReportItem.InnerXml = GetInnerXml();
                RaiseComponentChanged();
            }
        }

		public string OverflowName
		{
			get { return _overflowName; }
			set
			{
				_overflowName = value;
				UpdateCustomReportItemAndNotify();
			}
		}

		internal Length Top
		{
			get { return _customReportItem.Top; }
			set { _customReportItem.Top = value; }
		}

		internal Length Left
		{
			get { return _customReportItem.Left; }
			set { _customReportItem.Left = value; }
		}

		internal Length Height
		{
			get { return _customReportItem.Height; }
			set { _customReportItem.Height = value; }
		}

		/// <summary>
		/// Sums the heights of the list header, footer, detail band and every group's header and
		/// footer; for example header 0.25in, detail 0.5in and one group with a 0.25in header and
		/// no footer give 1in. The sum starts from the culture service's zero length, or
		/// Length.Empty when that service is missing, and the total passes through
		/// Utils.EnsureLength.
		/// </summary>
		private Length DetermineHeight()
		{
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			var height = cultureService == null ? Length.Empty : cultureService.ZeroLength;
			if (_groups != null)
			{
				foreach (Group group in _groups)
				{
					if (group.Header != null) height += group.Header.Height;
					if (group.Footer != null) height += group.Footer.Height;
				}
			}
			if (_header != null) height += _header.Height;
			if (_footer != null) height += _footer.Height;
			if (_detail != null) height += _detail.Height;
			return Utils.EnsureLength(height);
		}

		internal Length Width
		{
			get { return _customReportItem.Width; }
			set { _customReportItem.Width = value; }
		}

		internal DetailBand Detail
		{
			get { return _detail; }
		}

		internal HeaderFooterBand Header
		{
			get { return _header; }
		}

		internal HeaderFooterBand Footer
		{
			get { return _footer; }
		}

		internal GroupCollection Groups
		{
			get { return _groups; }
		}

		/// <summary>
		/// Collects the item's top-level report items followed by every item in its row groupings,
		/// depth-first with each grouping before its children; a null item gives an empty list.
		/// </summary>
		internal static ICollection<ReportItem> GetReportItems(CustomReportItem cri)
		{
			var reportItems = new List<ReportItem>();
			if (cri == null) return reportItems;
			reportItems.AddRange(cri.ReportItems);
			if (cri.CustomData != null)
				reportItems.AddRange(GetDataGroupingItems(cri.CustomData.DataRowGroupings));
			return reportItems;
		}

		private static IEnumerable<ReportItem> GetDataGroupingItems(IEnumerable<DataGrouping> groupingCollection)
		{
			var reportItems = new List<ReportItem>();
			foreach (DataGrouping group in groupingCollection)
			{
				reportItems.AddRange(group.ReportItems);
				if (group.DataGroupings.Count > 0)
					reportItems.AddRange(GetDataGroupingItems(group.DataGroupings));
			}
			return reportItems;
		}

		/// <summary>
		/// Emits the root config element in the constants' namespace, then each flag only when
		/// true, fixed sizes only when valid and the overflow name only when non-empty, so a
		/// missing element reads back as the default. Bands follow in the order header, footer,
		/// groups, detail.
		/// </summary>
		private void WriteXml(XmlTextWriter writer)
		{
			writer.WriteStartElement(BandedListConstants.BandedListConfigElementName, BandedListConstants.XmlNameSpace);
			if (_pageBreakAtStart) writer.WriteElementString(BandedListConstants.PageBreakAtStartElementName, XmlConvert.ToString(_pageBreakAtStart));
			if (_pageBreakAtEnd) writer.WriteElementString(BandedListConstants.PageBreakAtEndElementName, XmlConvert.ToString(_pageBreakAtEnd));
			if (_keepTogether) writer.WriteElementString(BandedListConstants.KeepTogetherElementName, XmlConvert.ToString(_keepTogether));
			if (_preventOrphanedHeader) writer.WriteElementString(BandedListConstants.PreventOrphanedHeaderElementName, XmlConvert.ToString(_preventOrphanedHeader));
			if (_preventOrphanedFooter) writer.WriteElementString(BandedListConstants.PreventOrphanedFooterElementName, XmlConvert.ToString(_preventOrphanedFooter));
			if (_newSection) writer.WriteElementString(BandedListConstants.NewSectionElementName, XmlConvert.ToString(_newSection));
			if (_fixedWidth.IsValid) writer.WriteElementString(BandedListConstants.FixedWidthElementName, _fixedWidth.ToString());
			if (_fixedHeight.IsValid) writer.WriteElementString(BandedListConstants.FixedHeightElementName, _fixedHeight.ToString());
			if (!string.IsNullOrEmpty(_overflowName)) writer.WriteElementString(BandedListConstants.OverflowNameElementName, _overflowName);
			if (_header != null) _header.WriteXml(writer);
			if (_footer != null) _footer.WriteXml(writer);
			if (_groups != null)
			{
				writer.WriteStartElement(BandedListConstants.GroupsElementName);
				foreach (Group group in _groups)
				{
					// Group output stops at the first null entry; groups after it are not
					// serialized.
					if (group == null) break;
					group.WriteXml(writer);
				}
				writer.WriteEndElement();
			}
		    _detail?.WriteXml(writer);
		    writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes with tab indentation into an invariant-culture StringWriter; closing the
		/// writer writes out any pending end tags, so the string is complete only after Close.
		/// </summary>
		private string GetInnerXml()
		{
			var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			var xmlTextWriter = new XmlTextWriter(stringWriter) { Indentation = 1, IndentChar = '\t', Formatting = Formatting.Indented };
			WriteXml(xmlTextWriter);
			xmlTextWriter.Flush();
			xmlTextWriter.Close();
			return stringWriter.ToString();
		}

		/// <summary>
		/// Parses the config into the fields, leaving everything untouched when the text is empty
		/// or does not start with a BandedListConfig element. Bands and the group collection are
		/// created the first time their element is seen and then fill themselves from the reader;
		/// reading stops at the closing BandedListConfig tag.
		/// </summary>
		private void ReadInnerXml(string innerXml)
		{
			if (string.IsNullOrEmpty(innerXml))
			{
				Trace.TraceInformation("InnerXml is null or empty.");
				return;
			}
			// With XmlResolver set to null, external resources referenced by the text are not
			// resolved.
			var reader = new XmlTextReader(new StringReader(innerXml)) { XmlResolver = null };
			if (!reader.IsStartElement(BandedListConstants.BandedListConfigElementName))
				return;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case BandedListConstants.DetailsBandElementName:
								if (_detail == null)
									_detail = new DetailBand(this);
								_detail.ReadXml(reader);
								break;
							case BandedListConstants.HeaderBandElementName:
								if (_header == null)
									_header = new HeaderFooterBand(BandType.HeaderBand, this);
								_header.ReadXml(reader);
								break;
							case BandedListConstants.FooterBandElementName:
								if (_footer == null)
									_footer = new HeaderFooterBand(BandType.FooterBand, this);
								_footer.ReadXml(reader);
								break;
							case BandedListConstants.GroupsElementName:
								if (_groups == null)
									_groups = new GroupCollection(this);
								ReadGroups(reader);
								break;
							case BandedListConstants.PageBreakAtStartElementName:
								// Convert.ToBoolean accepts "true" or "false" in any letter case
								// and throws FormatException for other text, which propagates out
								// of the constructor.
								_pageBreakAtStart = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.PageBreakAtEndElementName:
								_pageBreakAtEnd = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.KeepTogetherElementName:
								_keepTogether = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.PreventOrphanedHeaderElementName:
								_preventOrphanedHeader = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.PreventOrphanedFooterElementName:
								_preventOrphanedFooter = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.NewSectionElementName:
								_newSection = Convert.ToBoolean(reader.ReadString());
								break;
							case BandedListConstants.FixedWidthElementName:
								_fixedWidth = new Length(reader.ReadString());
								break;
							case BandedListConstants.FixedHeightElementName:
								_fixedHeight = new Length(reader.ReadString());
								break;
							case BandedListConstants.OverflowNameElementName:
								_overflowName = reader.ReadString();
								break;
							// Unknown elements are only traced; the loop then continues into their
							// content.
							default:
								Trace.TraceWarning("Unexpected node for {0}: {1}", BandedListConstants.BandedListConfigElementName, reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (BandedListConstants.BandedListConfigElementName == reader.LocalName)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Reads each Group child until the matching end tag; an empty Groups element adds nothing.
		/// A group whose Name attribute clashes with an existing name, as Utils.NameExists reports,
		/// gets a fresh name. Its band content is then read, its sorting, expressions and grouping
		/// settings are copied from the row grouping of the same name, and it is appended.
		/// </summary>
		private void ReadGroups(XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
				return;
			var endElementName = reader.LocalName;
			INameCreationService nameCreationService = null;
			IDesignerHost designerHost = GetDesignerHost();
			if (designerHost != null)
				nameCreationService = designerHost.GetService(typeof(INameCreationService)) as INameCreationService;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == BandedListConstants.GroupElementName)
						{
							var groupName = reader.GetAttribute(BandedListConstants.NameAttributeName);
							// The clash check is skipped when there is no designer host or name
							// service, so names are kept as read.
							if (nameCreationService != null && Utils.NameExists(nameCreationService, designerHost.Container, groupName, CustomReportItem))
								groupName = CreateUniqueGroupName(true);
							var group = new Group(this) { Name = groupName };
							group.ReadXml(reader);
							UpdateGroupSortingAndGroupExpression(group);
							_groups.Add(group);
						}
						else
						{
							Trace.TraceWarning("Unexpected node for Groups: {0},", reader.LocalName);
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == endElementName)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Order matters: the group collection must exist before the XML adds to it, bands must be
		/// read before they are renamed and initialized, and height is computed last from the
		/// loaded band heights.
		/// </summary>
		private void BuildBandedListComponent()
		{
			_groups = new GroupCollection(this);
			ReadInnerXml(_customReportItem.InnerXml);
			var consumeWhiteSpace = _customReportItem.CustomProperties["ConsumeWhiteSpace"];
			if (consumeWhiteSpace != null)
				bool.TryParse(Convert.ToString(consumeWhiteSpace.Value, CultureInfo.InvariantCulture), out _consumeWhiteSpace);
			RenameBands();
			InitializeBands();
			Height = DetermineHeight();
		}

		/// <summary>
		/// Names bands after the list; for example a list named "List1" gets "List1_Header",
		/// "List1_Details" and "List1_Footer". Each group then renames its own bands.
		/// </summary>
		internal void RenameBands()
		{
			if (_header != null)
				_header.SetName(Name + "_Header");
			if (_detail != null)
				_detail.SetName(Name + "_Details");
			if (_footer != null)
				_footer.SetName(Name + "_Footer");
			foreach (Group group in _groups)
			{
				group.RenameBands();
			}
		}

		private void InitializeBands()
		{
			if (_header != null)
				_header.InitializeReportItems();
			if (_detail != null)
				_detail.InitializeReportItems();
			if (_footer != null)
				_footer.InitializeReportItems();
			foreach (Group group in _groups)
			{
				group.InitializeBands();
			}
		}

		internal void UpdateCustomReportItemAndNotify()
		{
			UpdateCustomReportItemAndNotify(false);
		}

		/// <summary>
		/// Without a change service nothing is rebuilt unless force is true. Otherwise the item's
		/// height is reset from the bands and its report items are rebuilt from the header and
		/// footer only. Its row groupings are replaced by one chain built from the groups, with the
		/// detail items at the bottom, before InnerXml is rewritten and the change is raised.
		/// </summary>
		internal void UpdateCustomReportItemAndNotify(bool force)
		{
			if (_changeService == null && !force)
				return;
			// The point serves only as a holder for the computed height in its Top coordinate.
			var size = new DesignPoint(default(Length), DetermineHeight());
			if (size.Top != _customReportItem.Height)
				_customReportItem.Height = size.Top;
			_customReportItem.ReportItems.Clear();
			if (_header != null)
				AddReportItems(_header, _customReportItem.ReportItems);
			if (_footer != null)
				AddReportItems(_footer, _customReportItem.ReportItems);
			_customReportItem.CustomData.DataRowGroupings.Clear();
			if (_groups != null)
				_customReportItem.CustomData.DataRowGroupings.Add(CreateGroupsRecursively(0));
			_customReportItem.InnerXml = GetInnerXml();
			RaiseComponentChanged();
		}

        private void RaiseComponentChanged()
        {
            if (_changeService != null)
                _changeService.OnComponentChanged(this, null, null, null);
        }

        private static void AddReportItems(Band currentBand, ReportItemCollection targetContainer)
		{
			foreach (ReportItem reportItem in currentBand.ReportItems)
			{
				targetContainer.Add(reportItem);
			}
		}

		/// <summary>
		/// Builds a chain of nested row groupings starting at groupIndex. Groups that have a name
		/// but no group expressions are skipped. The first group with an empty name or with
		/// expressions becomes a grouping carrying its header and footer items, sorting, filters
		/// and settings, and recursion continues after it. When no group remains, a grouping with
		/// the detail items ends the chain. Example: groups A (with expressions), B (named, no
		/// expressions) and C (with expressions) give A, then C, then the detail grouping.
		/// </summary>
		private DataGrouping CreateGroupsRecursively(int groupIndex)
		{
			for (; groupIndex != _groups.Count; groupIndex++)
			{
				if (string.IsNullOrEmpty(_groups[groupIndex].Name) || _groups[groupIndex].GroupExpressions.Count != 0)
				{
					break;
				}
			}

			DataGrouping rowGrouping;
			if (groupIndex == _groups.Count)
			{
				rowGrouping = new DataGrouping();
				if (_detail != null)
					AddReportItems(_detail, rowGrouping.ReportItems);
			}
			else if (groupIndex < _groups.Count)
			{
				var currentGroup = _groups[groupIndex];
				rowGrouping = new DataGrouping();
				rowGrouping.Grouping.Name = currentGroup.Name;
				if (currentGroup.Header != null)
					AddReportItems(currentGroup.Header, rowGrouping.ReportItems);
				if (currentGroup.Footer != null)
					AddReportItems(currentGroup.Footer, rowGrouping.ReportItems);
			    rowGrouping.Grouping.GroupExpressions.AddRange(currentGroup.GroupExpressions);
				rowGrouping.Sorting.AddRange(currentGroup.Sorting);
				rowGrouping.Grouping.DataCollectionName = currentGroup.DataCollectionName;
				rowGrouping.Grouping.DataElementName = currentGroup.DataElementName;
				rowGrouping.Grouping.DataElementOutput = currentGroup.DataElementOutput;
				rowGrouping.Grouping.Filters.AddRange(currentGroup.Filters);
				rowGrouping.Grouping.Label = currentGroup.Label;
				rowGrouping.Grouping.PageBreakAtEnd = currentGroup.PageBreakAtEnd;
				rowGrouping.Grouping.PageBreakAtStart = currentGroup.PageBreakAtStart;
				rowGrouping.Grouping.Parent = currentGroup.Parent;
				groupIndex++;
				rowGrouping.DataGroupings.Add(CreateGroupsRecursively(groupIndex));
			}
			else
				throw new Exception("Group does not exist");

			return rowGrouping;
		}

		/// <summary>
		/// Copies grouping data saved in the row groupings back onto a group just read from XML,
		/// matching by name. Nothing is copied when no grouping has that name, and only sorting is
		/// copied when its Grouping is null. Lists are appended to, not replaced.
		/// </summary>
		private void UpdateGroupSortingAndGroupExpression(Group group)
		{
			var dataGrouping = FindGrouping(group.Name, _customReportItem.CustomData.DataRowGroupings);
			if (dataGrouping == null)
			    return;
		    group.Sorting.AddRange(dataGrouping.Sorting);
		    if (dataGrouping.Grouping == null)
		        return;
		    if (dataGrouping.Grouping.GroupExpressions != null && dataGrouping.Grouping.GroupExpressions.Count > 0)
		        group.GroupExpressions.AddRange(dataGrouping.Grouping.GroupExpressions);
		    if (dataGrouping.Grouping.Filters != null)
		        group.Filters.AddRange(dataGrouping.Grouping.Filters);
		    group.Parent = dataGrouping.Grouping.Parent;
		    group.DataCollectionName = dataGrouping.Grouping.DataCollectionName;
		    group.DataElementName = dataGrouping.Grouping.DataElementName;
		    group.Label = dataGrouping.Grouping.Label;
		    group.DataElementOutput = dataGrouping.Grouping.DataElementOutput;
		}

		internal CustomReportItem CustomReportItem
		{
			get { return _customReportItem; }
		}

		/// <summary>
		/// Depth-first search that returns the first grouping with a matching name, checking each
		/// grouping before its children; null when none matches.
		/// </summary>
		private static DataGrouping FindGrouping(string groupName, DataGroupingCollection dataGroupings)
		{
			foreach (var dataGrouping in dataGroupings)
			{
				if (dataGrouping.Grouping.Name == groupName)
					return dataGrouping;
				if (dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
				{
					var foundInInner = FindGrouping(groupName, dataGrouping.DataGroupings);
					if (foundInInner != null)
						return foundInInner;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the top-level report items first, then the row groupings depth-first; the first
		/// item with exactly that name wins, or null.
		/// </summary>
		internal ReportItem FindReportItem(string reportItemName)
		{
			return FindReportItem(reportItemName, _customReportItem.ReportItems) ??
				   FindReportItem(reportItemName, _customReportItem.CustomData.DataRowGroupings);
		}

		private static ReportItem FindReportItem(string reportItemName, DataGroupingCollection dataGroupings)
		{
			foreach(var dataGrouping in dataGroupings)
			{
				var item = FindReportItem(reportItemName, dataGrouping.ReportItems);
				if (item == null && dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
					item = FindReportItem(reportItemName, dataGrouping.DataGroupings);
				if(item != null)
					return item;
			}
			return null;
		}

		private static ReportItem FindReportItem(string reportItemName, IEnumerable<ReportItem> reportItems)
		{
			return reportItems.FirstOrDefault(item => item.Name == reportItemName);
		}

		/// <summary>
		/// Uses the culture's default header and footer height; without a culture service no header
		/// is created. The new band replaces any existing header, and only in-memory state changes
		/// until UpdateCustomReportItemAndNotify runs.
		/// </summary>
		internal void CreateHeader()
		{
			var cultureService = GlobalServices.Instance.GetService(typeof (DesignerCultureService)) as DesignerCultureService;
			if (cultureService != null)
				CreateHeader(cultureService.BandedListHeaderFooterDefaultHeight);
		}

		internal void CreateHeader(Length height)
		{
			_header = new HeaderFooterBand(BandType.HeaderBand, this);
			_header.SetHeight(height);
			RenameBands();
		}

		/// <summary>
		/// Only drops the band reference; the report item reflects it on the next
		/// UpdateCustomReportItemAndNotify.
		/// </summary>
		internal void DestroyHeader()
		{
			_header = null;
		}

		internal void CreateFooter()
		{
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (cultureService != null)
				CreateFooter(cultureService.BandedListHeaderFooterDefaultHeight);
		}

		internal void CreateFooter(Length height)
		{
			_footer = new HeaderFooterBand(BandType.FooterBand, this);
			_footer.SetHeight(height);
			RenameBands();
		}

		internal void DestroyFooter()
		{
			_footer = null;
		}

		internal void CreateDetail()
		{
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (cultureService != null)
				CreateDetail(cultureService.BandedListDetailDefaultHeight);
		}

		internal void CreateDetail(Length height)
		{
			_detail = new DetailBand(this);
			_detail.SetHeight(height);
			RenameBands();
		}

		internal void DestroyDetail()
		{
			_detail = null;
		}

		/// <summary>
		/// Appends a new group with header and footer bands, named by CreateUniqueGroupName without
		/// checking the loaded groups.
		/// </summary>
		internal void CreateGroup()
		{
			var group = new Group(this) { Name = CreateUniqueGroupName(false) };
			group.CreateHeader();
			group.CreateFooter();
			Groups.Add(group);
		}

		internal void DestroyGroup(Group group)
		{
			if (Groups.Contains(group))
				Groups.Remove(group);
		}

		/// <summary>
		/// Without a designer host the name is the list name plus "_Group" and the next count, for
		/// example "List1_Group3" when two groups exist, with no collision check. With a host it
		/// tries suffixes 1, 2 and so on until one is free. When checkInGroups is false, a name
		/// counts as taken if a component named it plus "_Header" exists; when true, if the
		/// container holds the name itself or a loaded group already uses it.
		/// </summary>
		private string CreateUniqueGroupName(bool checkInGroups)
		{
			IDesignerHost designerHost = GetDesignerHost();
			if (designerHost == null)
				return string.Format(CultureInfo.InvariantCulture, "{0}_Group{1}", Name, _groups.Count + 1);
			var prefix = string.Format("{0}_Group", Name);
			string name;
			int suffix = 1;
			Func<string, bool> exists = groupName =>
				!checkInGroups
					? NameCreationService.NameExists(designerHost.Container, groupName + "_Header")
					: NameCreationService.NameExists(designerHost.Container, groupName) ||
						_groups.Cast<Group>().Any(g => g.Name == groupName);
			do
			{
				name = string.Format(CultureInfo.InvariantCulture, "{0}{1}", prefix, suffix++);
			}
			while (exists(name));
			return name;
		}
	
		/// <summary>
		/// Null when the report item is not sited or its site offers no designer host.
		/// </summary>
		private IDesignerHost GetDesignerHost()
		{
			ISite site = _customReportItem.Site;
			return site != null ? site.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
		}
	
		/// <summary>
		/// Reads group names straight from InnerXml without building a component; a null item,
		/// empty XML or missing groups all give an empty list.
		/// </summary>
		internal static ICollection<string> GetGroupNames(CustomReportItem cri)
		{
			return cri == null ? new List<string>() : GetGroupNames(cri.InnerXml) ?? new List<string>();
		}
	
		private static ICollection<string> GetGroupNames(string innerXml)
		{
			if (string.IsNullOrEmpty(innerXml))
				return null;
			var reader = new XmlTextReader(new StringReader(innerXml)) { XmlResolver = null };
			if (!reader.IsStartElement(BandedListConstants.BandedListConfigElementName))
				return null;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// When the current element is not Groups, ReadToNextSibling moves forward
						// among its siblings to one.
						if (reader.LocalName == BandedListConstants.GroupsElementName || reader.ReadToNextSibling(BandedListConstants.GroupsElementName))
							return GetGroupNames(reader);
						break;
					case XmlNodeType.EndElement:
						if (BandedListConstants.BandedListConfigElementName == reader.LocalName)
							return null;
						break;
				}
			}
			return null;
		}
	
		/// <summary>
		/// Collects each Group element's Name attribute in document order, null for a group lacking
		/// it, until the closing Groups tag. An empty Groups element gives null, which the public
		/// overload turns into an empty list.
		/// </summary>
		private static ICollection<string> GetGroupNames(XmlReader reader)
		{
			if (reader.IsEmptyElement)
				return null;
			var endElementName = reader.LocalName;
			var names = new List<string>();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == BandedListConstants.GroupElementName || reader.ReadToNextSibling(BandedListConstants.GroupElementName))
						names.Add(reader.GetAttribute(BandedListConstants.NameAttributeName));
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
				{
					break;
				}
			}
			return names;
		}
	}
}
