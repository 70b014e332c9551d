/*
 * Models a banded list, made of report header and footer bands, a detail band and an ordered list
 * of groups, and converts it into a CustomReportItem. The CustomReportItem property copies
 * position and style and moves the outer bands' report items into the item. It then builds a chain
 * of nested DataGrouping objects from the groups through RecursiveGroupCreation, and stores the
 * list's XML configuration from InnerXml. WriteXml defines that configuration. Unnamed lists draw
 * names from a shared static counter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Imports.Access.CustomControls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class BandedListControl
	{
		#region Constructors
		public BandedListControl():
			this("")
		{
		}
		public BandedListControl(string name)
		{
			// Post-increment: the name uses the current counter value. The first unnamed list is
			// "BandedList1", and the counter then moves to 2.
			if (String.IsNullOrEmpty(name))
				this._name = DEFAULT_NAME + _nameIndex++.ToString();
			else
				this._name = name;
		}
		#endregion

		#region Public properties
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		public string DataSetName
		{
			get
			{
				return _dataSetName;
			}
			set
			{
				_dataSetName = value;
			}
		}
		public Length Top
		{
			get
			{
				return _top;
			}
			set
			{
				_top = value;
			}
		}
		public Length Left
		{
			get
			{
				return _left;
			}
			set
			{
				_left = value;
			}
		}
		/// <summary>
		/// Computed, not stored: the sum of every group's header and footer heights plus the list
		/// header, footer and detail heights. Example: one group with 0.25in header and 0.25in
		/// footer, a list header of 0.5in, and 0in footer and detail gives 1in. Groups without an
		/// expression are counted too.
		/// </summary>
		public Length Height
		{
			get
			{
				Length totalHeight = (Length) "0in";
				foreach (Group g in _groups)
				{
					totalHeight += g.Header.Height;
					totalHeight += g.Footer.Height;
				}
				totalHeight += _header.Height;
				totalHeight += _footer.Height;
				totalHeight += _detail.Height;
				return totalHeight;
			}
		}
		public Length Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}
		public Style Style
		{
			get
			{
				return _style;
			}
			set
			{
				_style = value;
			}
		}
		public DetailBand Detail
		{
			get
			{
				return _detail;
			}
			set
			{
				_detail = value;
			}
		}
		public HeaderFooterBand Header
		{
			get
			{
				return _header;
			}
			set
			{
				_header = value;
			}
		}
		public HeaderFooterBand Footer
		{
			get
			{
				return _footer;
			}
			set
			{
				_footer = value;
			}
		}
		public GroupCollection Groups
		{
			get
			{
				return _groups;
			}
		}
		#endregion
		/// <summary>
		/// Writes a BandedListConfig element in the given namespace containing the header band, the
		/// footer band, a Groups element and, when a detail band exists, Details. Header and footer
		/// are written without a null check, so both must be set.
		/// </summary>
		public void WriteXml(XmlTextWriter writer)
		{
			writer.WriteStartElement(BANDEDLIST, "http://schemas.reporting.example/2005/02/reportdefinition/");
				_header.WriteXml(writer, BandType.HeaderBand);
				_footer.WriteXml(writer, BandType.FooterBand);
				writer.WriteStartElement("Groups");
					foreach (Group group in _groups)
					{
						// A null entry ends the loop, so no later group is written. A group
						// without an expression is only skipped, and later groups are still
						// written.
						if (group == null)
							break;
						if (group.GroupExpression != null)
							group.WriteXml(writer);
					}
				writer.WriteEndElement();
				if (_detail != null)
				{
					writer.WriteStartElement("Details");
					_detail.WriteXml(writer);
					writer.WriteEndElement();
				}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Serialises WriteXml output to an invariant-culture string indented with one tab per
		/// level. The writer is flushed and closed before the text is read.
		/// </summary>
		public string InnerXml
		{
			get
			{
				StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);

				XmlTextWriter xtw = new XmlTextWriter(sw);
					xtw.Indentation = 1;
					xtw.IndentChar = '\t';
					xtw.Formatting = Formatting.Indented;
					this.WriteXml(xtw);
				xtw.Flush();
				xtw.Close();
				return sw.ToString();
			}
		}

		/// <summary>
		/// Builds a new CustomReportItem on every read. Header and footer items go into the item's
		/// own ReportItems, while group and detail items go into the DataGrouping tree.
		/// </summary>
		public CustomReportItem CustomReportItem
		{
			get
			{
				CustomReportItem customReport = new CustomReportItem();
					customReport.Name = _name;
					customReport.Top = _top;
					customReport.Left = _left;
					customReport.Height = this.Height;
					customReport.Width = _width;
					customReport.Style = _style;

					AddReportItems(_header, customReport.ReportItems);
					AddReportItems(_footer, customReport.ReportItems);

					customReport.CustomData = new CustomData();
						customReport.CustomData.DataSetName = _dataSetName;
						// Index 0 starts the recursion at the first group; the returned root
						// grouping holds the whole nested chain.
						customReport.CustomData.DataRowGroupings.Add(this.RecursiveGroupCreation(0, customReport));

					customReport.InnerXml = this.InnerXml;
					customReport.Type = DEFAULT_NAME;
				return customReport;
			}
		}


		/// <summary>
		/// Appends every report item of the band, in order, to the target collection.
		/// </summary>
		private static void AddReportItems(ReportBand currentBand, ReportItemCollection targetContainer)
		{
			foreach (ReportItem ri in currentBand.ReportItems)
				targetContainer.Add(ri);
		}
		/// <summary>
		/// Appends a group or detail band's items, in order, to a DataGrouping's item collection.
		/// </summary>
		private static void AddGroupReportItems(ReportBand currentBand, ReportItemCollection targetContainer)
		{
			foreach (ReportItem ri in currentBand.ReportItems)
				targetContainer.Add(ri);
		}
		/// <summary>
		/// Builds one grouping level per qualifying group, each nesting the next. Example: groups
		/// A(expr), B(no expr), C(expr) give A, then C inside it, then a detail-only level; B's
		/// band items are not placed anywhere. An index above Count can only come from the caller
		/// and throws.
		/// </summary>
		private DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner)
		{
      DataGrouping dataGrouping = null;

      // Skips groups that have a name but no expression. The scan stops at a group with an
      // expression or with an empty name, and such an unnamed group becomes a level even though
      // its expression is null.
      while (index != _groups.Count)
      {
        if (string.IsNullOrEmpty(_groups[index].Name)) break;
        if (_groups[index].GroupExpression != null) break;

        index += 1;
      }

      // Past the last group, the innermost level carries only the detail band's items.
      if (index == _groups.Count)
      {
        dataGrouping = new DataGrouping();
        AddGroupReportItems(_detail, dataGrouping.ReportItems);
      }
      else if (index < _groups.Count)
			{
        // Each level takes the group's name, header and footer items, expression and sort keys,
        // then nests the grouping built from the groups after it.
        dataGrouping = new DataGrouping();
				dataGrouping.Grouping.Name = _groups[index].Name;
				AddGroupReportItems(_groups[index].Header, dataGrouping.ReportItems);
				AddGroupReportItems(_groups[index].Footer, dataGrouping.ReportItems);
				dataGrouping.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);
				foreach (SortBy sortBy in _groups[index].Sorting)
					dataGrouping.Sorting.Add(sortBy);
				index++;
				dataGrouping.DataGroupings.Add(this.RecursiveGroupCreation(index, owner));
			}
			else
				throw new Exception("Group does not exist");

			return dataGrouping;
		}
		#region Private declarations
		private string _name;
		private string _dataSetName;
		private Length _top = Length.Empty;
		private Length _left = Length.Empty;
		private Length _width = Length.Empty;
		private Style _style;
		private DetailBand _detail = new DetailBand();
		private HeaderFooterBand _header = new HeaderFooterBand();
		private HeaderFooterBand _footer = new HeaderFooterBand();
		private GroupCollection _groups = new GroupCollection();
		#endregion
		#region Constants
		private const string BANDEDLIST = "BandedListConfig";
		private const string DEFAULT_NAME = "BandedList";
    #endregion
    #region Static
    private static int _nameIndex = 1;
    #endregion
  }
}
