using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	/// <summary>
	/// A group of the banded list: optional header and footer bands plus page-break, orphan,
	/// visibility, sorting, filter and data-output settings. Most setters call
	/// UpdateCustomReportItemAndNotify so the owning component's report item stays in step with
	/// every change.
	/// </summary>
	internal sealed class Group
	{
		#region Private Fields

		private HeaderFooterBand _header;
		private HeaderFooterBand _footer;
		private string _name = "";
		/// <summary>
		/// Parent and Label start as expressions built from an empty string rather than null, so
		/// readers of these properties need no null check.
		/// </summary>
		private ExpressionInfo _parent = ExpressionInfo.FromString("");
		private ExpressionInfo _label = ExpressionInfo.FromString("");
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _keepTogether;
		private bool _preventOrphanedHeader;
		private bool _preventOrphanedFooter;
		private SortByCollection _sorting;
		private IList<Filter> _filters;
		private ExpressionInfoCollection _groupExpressions;
		private string _dataCollectionName = "";
		private string _dataElementName = "";
		private BandedListComponent _bandedList;
		private Visibility _visibility;
		private bool _newSection;

		#endregion

		#region Construction/Destruction

		/// <summary>
		/// Create new instance of the group object.
		/// </summary>
		/// <param name="bandedList">Owning BandedList component.</param>
		internal Group(BandedListComponent bandedList)
		{
			// New groups contribute to data output by default; ReadXml never changes this value.
			DataElementOutput = DataElementOutput.Output;
			_bandedList = bandedList;
			_sorting = new SortByCollection();
			_groupExpressions = new ExpressionInfoCollection();
			_filters = new List<Filter>();
			_visibility = new Visibility();
		}
		#endregion

		#region Private Properties

		internal BandedListComponent BandedListComponent
		{
			get
			{
				return _bandedList;
			}
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// The header of the group instance is being handled.
		/// </summary>
		internal HeaderFooterBand Header
		{
			get
			{
				return _header;
			}
		}

		/// <summary>
		/// The footer of the group instance is being handled.
		/// </summary>
		internal HeaderFooterBand Footer
		{
			get
			{
				return _footer;
			}
		}

		/// <summary>
		/// Gets or sets name of the group instance is being handled.
		/// </summary>
		internal string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// A null name is stored as an empty string, so Name is never null and the band
				// names built from it stay well formed.
				if (value == null)
					value = "";
				_name = value;
				// Band names derive from the group name, so they must be rebuilt before the
				// component is notified of the change.
				RenameBands();
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		internal ExpressionInfoCollection GroupExpressions
		{
			get
			{
				return _groupExpressions;
			}
		}

		internal bool PageBreakAtStart
		{
			get
			{
				return _pageBreakAtStart;
			}
			set
			{
				_pageBreakAtStart = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}
		internal bool PageBreakAtEnd
		{
			get
			{
				return _pageBreakAtEnd;
			}
			set
			{
				_pageBreakAtEnd = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		public bool KeepTogether
		{
			get
			{
				return _keepTogether;
			}
			set
			{
				_keepTogether = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		public bool PreventOrphanedHeader
		{
			get
			{
				return _preventOrphanedHeader;
			}
			set
			{
				_preventOrphanedHeader = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		public bool PreventOrphanedFooter
		{
			get
			{
				return _preventOrphanedFooter;
			}
			set
			{
				_preventOrphanedFooter = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		internal bool NewSection
		{
			get { return _newSection; }
			set
			{
				_newSection = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets the list of group sorting options for the group.
		/// </summary>
		internal SortByCollection Sorting
		{
			get { return _sorting; }
		}

		/// <summary>
		/// Gets the collection of filters for the group.
		/// </summary>
		internal IList<Filter> Filters
		{
			get { return _filters; }
		}

		/// <summary>
		/// Gets or sets the visibility properties for the group.
		/// </summary>
		internal Visibility Visibility
		{
			get { return _visibility; }
			// Unlike the other settings, assigning Visibility does not notify the banded list
			// component.
			set { _visibility = value; }
		}

		/// <summary>
		/// Gets or sets the definition of the hierarchical structure for the group.
		/// </summary>
		internal ExpressionInfo Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets the definition of the label for the group.
		/// </summary>
		internal ExpressionInfo Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets the name of the collection in the data source so that the group instance is bound to the collection in the data source.
		/// </summary>
		internal string DataCollectionName
		{
			get
			{
				return _dataCollectionName;
			}
			set
			{
				if (value == null)
					value = "";
				// Data collection and data element names are not written by WriteXml and do not
				// notify the component.
				_dataCollectionName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name assigned to the custom element that the group contributes to the data output.
		/// </summary>
		internal string DataElementName
		{
			get
			{
				return _dataElementName;
			}
			set
			{
				if (value == null)
					value = "";
				_dataElementName = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the group instance contributes to data output and whether it contributes grouped data, or the data of its parent group.
		/// </summary>
		internal DataElementOutput DataElementOutput { get; set; }

		#endregion

		#region Internal Methods

		/// <summary>
		/// Writes the group as an XML element.
		/// </summary>
		/// <param name="writer">XmlWriter object that is being handled.</param>
		internal void WriteXml(XmlWriter writer)
		{
			// Boolean settings are written only when true; ReadXml leaves missing elements at
			// their current value, which is false for a new group. The Visibility element is
			// always written, and ToggleItem only when it is not empty.
			writer.WriteStartElement("Group");
			writer.WriteAttributeString("Name", _name);
			if (_pageBreakAtStart)
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(_pageBreakAtStart));
			if (_pageBreakAtEnd)
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(_pageBreakAtEnd));
			if (_keepTogether)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(_keepTogether));
			if (_preventOrphanedHeader)
				writer.WriteElementString("PreventOrphanedHeader", XmlConvert.ToString(_preventOrphanedHeader));
			if (_preventOrphanedFooter)
				writer.WriteElementString("PreventOrphanedFooter", XmlConvert.ToString(_preventOrphanedFooter));
			if (_newSection)
				writer.WriteElementString("NewSection", XmlConvert.ToString(_newSection));
			if (_header != null)
			{
				_header.WriteXml(writer);
			}
			if (_footer != null)
			{
				_footer.WriteXml(writer);
			}
			writer.WriteStartElement("Visibility");
			writer.WriteElementString("Hidden", _visibility.Hidden);
			if (_visibility.ToggleItem.Length > 0)
			{
				writer.WriteElementString("ToggleItem", _visibility.ToggleItem);
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the group from an XML element.
		/// </summary>
		/// <param name="reader">XmlTextReader object that is being handled.</param>
		internal void ReadXml(XmlTextReader reader)
		{
			// The reader must be positioned on the Group start element; otherwise nothing is read
			// and the reader is not moved.
			if (!reader.IsStartElement("Group"))
				return;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "PageBreakAtStart":
								_pageBreakAtStart = Convert.ToBoolean(reader.ReadString());
								continue;
							case "PageBreakAtEnd":
								_pageBreakAtEnd = Convert.ToBoolean(reader.ReadString());
								continue;
							case "KeepTogether":
								_keepTogether = Convert.ToBoolean(reader.ReadString());
								continue;
							case "PreventOrphanedHeader":
								_preventOrphanedHeader = Convert.ToBoolean(reader.ReadString());
								continue;
							case "PreventOrphanedFooter":
								_preventOrphanedFooter = Convert.ToBoolean(reader.ReadString());
								continue;
							case "HeaderBand":
								// An existing band is reused, so reading into a group that already
								// has a header keeps that instance and overwrites its properties.
								if (_header == null)
									_header = new HeaderFooterBand(BandType.HeaderBand, _bandedList);
								_header.ReadXml(reader);
								continue;
							case "FooterBand":
								if (_footer == null)
									_footer = new HeaderFooterBand(BandType.FooterBand, _bandedList);
								_footer.ReadXml(reader);
								continue;
							case "Visibility":
								ReadVisibility(reader);
								continue;
							case "NewSection":
								_newSection = Convert.ToBoolean(reader.ReadString());
								continue;
							default:
								// Unknown elements are only traced, not skipped, so their child
								// elements are visited by this loop too.
								Trace.TraceWarning("Unexpected node for {0}: {1}", "Group", reader.LocalName);
								continue;
						}
					case XmlNodeType.EndElement:
						// Reading stops at the Group end element, so the next group in the stream
						// is left for the caller.
						if ("Group" == reader.LocalName)
							return;
						continue;
				}
			}
		}

		private void ReadVisibility(XmlTextReader reader)
		{
			// The name of the element being read is kept, so the loop ends at its own end element
			// and not at a nested one.
			var parentNode = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Hidden":
								// Hidden is parsed as a Boolean expression, matching how WriteXml
								// stores it as expression text.
								_visibility.Hidden = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Boolean);
								break;
							case "ToggleItem":
								_visibility.ToggleItem = reader.ReadString();
								break;
							default:
								Trace.TraceWarning("Unexpected node for Visibility: {0},", reader.LocalName);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == parentNode)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Initializes the report items of the group's bands.
		/// </summary>
		internal void InitializeBands()
		{
			if (_header != null)
				_header.InitializeReportItems();
			if (_footer != null)
				_footer.InitializeReportItems();
		}

		/// <summary>
		/// Bands are named after the group with a _Header or _Footer suffix, made unique in the
		/// designer container. Example: if "Group1_Header" is already taken, the header becomes
		/// "Group1_Header1".
		/// </summary>
		internal void RenameBands()
		{
			if (_header != null)
				_header.SetName(CreateUniqueGroupBandName(Name + "_Header"));
			if (_footer != null)
				_footer.SetName(CreateUniqueGroupBandName(Name + "_Footer"));
		}

		/// <summary>
		/// Creates the new header for the group instance.
		/// </summary>
		internal void CreateHeader()
		{
			// The service lookup result is not checked for null; a new band takes the default
			// header/footer height supplied by this service.
			DesignerCultureService cs = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			_header = new HeaderFooterBand(BandType.HeaderBand, _bandedList);
			// RenameBands gives the new band a unique name before the component is notified.
			_header.SetHeight(cs.BandedListHeaderFooterDefaultHeight);
			RenameBands();
			_bandedList.UpdateCustomReportItemAndNotify();
		}

		/// <summary>
		/// Deletes the header of the group instance.
		/// </summary>
		internal void DestroyHeader()
		{
			// Removing the band drops it without renaming or touching the other band.
			_header = null;
			_bandedList.UpdateCustomReportItemAndNotify();
		}

		/// <summary>
		/// Creates a new footer for the group instance.
		/// </summary>
		internal void CreateFooter()
		{
			DesignerCultureService cs = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			_footer = new HeaderFooterBand(BandType.FooterBand, _bandedList);
			_footer.SetHeight(cs.BandedListHeaderFooterDefaultHeight);
			RenameBands();
			_bandedList.UpdateCustomReportItemAndNotify();
		}

		/// <summary>
		/// Removes the footer of the group instance.
		/// </summary>
		internal void DestroyFooter()
		{
			_footer = null;
			_bandedList.UpdateCustomReportItemAndNotify();
		}

		/// <summary>
		/// Returns the name unchanged when there is no site or designer host to check it against.
		/// Otherwise it appends 1, 2, 3 and so on until the name is free. Example: with "G_Footer"
		/// and "G_Footer1" taken, the result is "G_Footer2".
		/// </summary>
		private string CreateUniqueGroupBandName(string name)
		{
			if (_bandedList == null || _bandedList.CustomReportItem == null || _bandedList.CustomReportItem.Site == null)
				return name;
			var iHost = _bandedList.CustomReportItem.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (iHost == null)
				return name;

			if (!NameCreationService.NameExists(iHost.Container, name))
				return name;

			string oldName = name;
			int increment = 1;
			do
			{
				name = string.Format("{0}{1}", oldName, increment++);
			} while (NameCreationService.NameExists(iHost.Container, name));
			return name;
		}

		#endregion

	}

	/// <summary>
	/// The collection of group instances.
	/// </summary>
	internal sealed class GroupCollection : System.Collections.IList
	{
		/// <summary>
		/// Wraps a List of groups behind the non-generic IList interface; the object-based members
		/// cast to Group and throw on other types.
		/// </summary>
		private readonly BandedListComponent _bandedListComponent;
		private readonly List<Group> _list = new List<Group>();

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupCollection"/> class with a specified <see cref="BandedListComponent"/> object.
		/// </summary>
		/// <param name="bandedListComponent">The <see cref="BandedListComponent"/> that owns the collection.</param>
		internal GroupCollection(BandedListComponent bandedListComponent)
		{
			_bandedListComponent = bandedListComponent;
		}
		#endregion
		#region Public properties
		internal BandedListComponent BandedListComponent
		{
			get { return _bandedListComponent; }
		}
		#endregion
		#region IList Members

		/// <summary>
		/// Gets a value that indicates whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value that indicates whether the collection has a fixed size.
		/// </summary>
		public bool IsFixedSize
		{
			// These members pass straight through to the inner List, so the collection is never
			// fixed size and never synchronized.
			get { return ((System.Collections.IList)_list).IsFixedSize; }
		}

		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (Group)value; }
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			_list.Insert(index, (Group)value);
		}

		void System.Collections.IList.Remove(object value)
		{
			Remove((Group)value);
		}

		bool System.Collections.IList.Contains(object value)
		{
			return _list.Contains((Group)value);
		}

		/// <summary>
		/// Removes all group instances from the collection.
		/// </summary>
		public void Clear()
		{
			// Clear and the other mutators change only the list and do not notify the banded list
			// component.
			_list.Clear();
		}

		int System.Collections.IList.IndexOf(object value)
		{
			return IndexOf((Group)value);
		}

		int System.Collections.IList.Add(object value)
		{
			return Add((Group)value);
		}

		#endregion
		#region ICollection Members

		/// <summary>
		/// Gets a value on if access to the collection is synchronized (thread safe).
		/// </summary>
		public bool IsSynchronized
		{
			get { return ((System.Collections.ICollection)_list).IsSynchronized; }
		}

		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Copies the elements of the collection to an array, starting at the given index.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			((System.Collections.ICollection)_list).CopyTo(array, index);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_list).SyncRoot; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Находит группу по имени.
		/// </summary>
		/// <param name="name">Имя группы.</param>
		/// <returns>Если группа с запрошенным именем есть в коллекции, возвращает группу. В противном случае возвращает null.</returns>
		public Group this[string name]
		{
			get
			{
				foreach (Group group in _list)
				{
					// The name match is case-sensitive and uses the invariant culture. If several
					// groups share a name, the first is returned; null is returned when none
					// match.
					if (string.Compare(name, group.Name, false, CultureInfo.InvariantCulture) == 0)
						return group;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the group at the given collection index.
		/// </summary>
		/// <param name="index">The index of the element to get.</param>
		/// <returns>The group.</returns>
		public Group this[int index]
		{
			get { return _list[index]; }
			set { _list[index] = value; }
		}

		/// <summary>
		/// Adds an instance of the group class to the collection.
		/// </summary>
		/// <param name="value">The group object to be added to the collection.</param>
		/// <returns>The position into which the new group object was inserted. Returns -1 if the object is not entered into the collection.</returns>
		public int Add(Group value)
		{
			// Goes through IList.Add so the index of the new item is returned.
			return ((System.Collections.IList)_list).Add(value);
		}

		/// <summary>
		/// Returns the index of the specified group object in the collection.
		/// </summary>
		/// <param name="value">The group object for which the collection index position is requested.</param>
		/// <returns>The value of the index position of the specified group object.</returns>
		public int IndexOf(Group value)
		{
			return _list.IndexOf(value);
		}

		/// <summary>
		/// Adds the elements of the object GroupCollection to the collection.
		/// </summary>
		/// <param name="collection">The collection on which the new elements of the group collection are to appended.</param>
		public void AddRange(GroupCollection collection)
		{
			// A null collection is ignored rather than throwing.
			if (collection == null)
				return;

			foreach (Group group in collection)
			{
				Add(group);
			}
		}

		/// <summary>
		/// Inserts the specified group object into the collection at the specified index position.
		/// </summary>
		/// <param name="index">The index position in the collection at which the group object is to be inserted into the collection.</param>
		/// <param name="value">The group object is to be inserted into the collection.</param>
		public void Insert(int index, Group value)
		{
			_list.Insert(index, value);
		}


		/// <summary>
		/// Removes the given instance of the group class to the collection.
		/// </summary>
		/// <param name="value">The group object to be removed from the collection.</param>
		public void Remove(Group value)
		{
			_list.Remove(value);
		}

		/// <summary>
		/// Deletes an instance of an object from the collection using its index position in the collection.
		/// </summary>
		/// <param name="index">The index position in the collection from which the group object will be removed.</param>
		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		/// <summary>
		/// Determines if the collection contains the specified group object.
		/// </summary>
		/// <param name="value">The group object for which to look.</param>
		/// <returns>True if the collection contains the specified object.</returns>
		public bool Contains(Group value)
		{
			return _list.Contains(value);
		}

		/// <summary>
		/// Returns the enumerator that iterates the collection.
		/// </summary>
		/// <returns>The enumerator object.</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		/// <summary>
		/// Returns the array of group instances from the collection.
		/// </summary>
		public Group[] ToArray()
		{
			return _list.ToArray();
		}

		#endregion
	}
}
