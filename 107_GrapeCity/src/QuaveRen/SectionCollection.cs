using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// A collection of <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> objects.
	/// </summary>
	public class SectionCollection : CollectionBase, IDisposable, IEnumerable
	{
		/// <summary>
		/// Default height of <see cref="!:PageHeader"/> and <see cref="!:PageFooter"/>.
		/// </summary>
		internal static readonly float DEFAULT_PAGEHF_HEIGHT;

		/// <summary>
		/// Default height of <see cref="!:GroupHeader"/> and <see cref="!:GroupFooter"/>.
		/// </summary>
		internal static readonly float DEFAULT_GROUPHF_HEIGHT;

		/// <summary>
		/// Default height of <see cref="!:ReportHeader"/> and <see cref="!:ReportFooter"/>.
		/// </summary>
		internal static readonly float DEFAULT_REPORTHF_HEIGHT;

		private static readonly string DefaultPageheaderName;

		private static readonly string DefaultPagefooterName;

		private static readonly string DefaultReportheaderName;

		private static readonly string DefaultReportfooterName;

		private static readonly string DefaultGroupheaderName;

		private static readonly string DefaultGroupfooterName;

		internal const int GroupsCount = 32;

		private bool _disposed;

		private readonly SectionReport _report;

		internal bool m_bPrintDetailFlag;

		private bool _isLocked;

		private DesignTimeHelper _designTimeHelper;

		/// <summary>
		/// Occurs when collection is changed.
		/// </summary>
		public event EventHandler Changed;

		private IList<Section> _initializingCollection = new List<Section>();

		internal SectionCollection(SectionReport report)
		{
			if (report == null)
			{
				throw new ArgumentNullException("report");
			}
			_report = report;
			// These handlers are removed again in Dispose.
			_report.InitializationStarted += OnReportInitializationStarted;
			_report.InitializationCompleted += OnReportInitializationCompleted;
		}

		/// <summary>
		/// Dispose section collection
		/// </summary>
		public void Dispose()
		{
			if (!_disposed)
			{
				_disposed = true;
				if (_report != null)
				{
					_report.InitializationStarted -= OnReportInitializationStarted;
					_report.InitializationCompleted -= OnReportInitializationCompleted;
				}
				if (_initializingCollection != null)
				{
					// Iterates over a copy because items are removed from the list inside the
					// loop.
					foreach (Section item in new List<Section>(_initializingCollection))
					{
						_initializingCollection.Remove(item);
						item.Dispose();
					}
				}
				// GetEnumerator yields a snapshot, so disposing while enumerating does not disturb
				// the list.
				foreach (object item2 in this)
				{
					((Section)item2).Dispose();
				}
			}
		}

		/// <summary>
		/// Merges the sections recorded during report initialization into the existing collection
		/// while keeping band order. ReportHeader goes first and PageHeader right after it. Group
		/// headers go before the Detail and group footers after it, in the order they were added.
		/// PageFooter goes before a ReportFooter, and ReportFooter goes last. A unique band type
		/// that already exists is skipped.
		/// </summary>
		private void OnReportInitializationCompleted(object sender, SectionReport.ReportInitializationArgs e)
		{
			IList<Section> initializingCollection = _initializingCollection;
			if (initializingCollection == null || _initializingCollection.Count == 0)
			{
				return;
			}
			// num is where the next group header or Detail goes. It is the Detail's index if there
			// is one, otherwise the index of the first footer-type band, otherwise the end of the
			// collection.
			int num = -1;
			int num2 = -1;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			for (int i = 0; i < base.Count; i++)
			{
				switch (this[i].Type)
				{
				case SectionType.ReportHeader:
					flag2 = true;
					break;
				case SectionType.PageHeader:
					flag4 = true;
					break;
				case SectionType.Detail:
					num = i;
					flag = true;
					break;
				case SectionType.PageFooter:
					flag5 = true;
					break;
				case SectionType.ReportFooter:
					flag3 = true;
					break;
				}
				if (this[i].Type == SectionType.GroupFooter || this[i].Type == SectionType.PageFooter || this[i].Type == SectionType.ReportFooter)
				{
					if (num == -1)
					{
						num = 0;
						if (i > 0)
						{
							num = i;
						}
					}
				}
			}
			if (num == -1 && base.Count > 0)
			{
				num = base.Count;
			}
			else if (num == -1)
			{
				num = 0;
			}
			// With UseLocalDetail, the existing Detail is dropped, so a Detail from the
			// initializing list takes its slot at num.
			if (flag && e.UseLocalDetail)
			{
				base.List.RemoveAt(num);
				flag = false;
			}
			int count = _initializingCollection.Count;
			for (int j = 0; j < count; j++)
			{
				Section section = _initializingCollection[j];
				switch (section.Type)
				{
				case SectionType.ReportHeader:
					if (!flag2)
					{
						Insert(0, section);
						// Inserting ahead of num pushes the insertion point one place to the
						// right.
						num++;
						flag2 = true;
					}
					break;
				case SectionType.PageFooter:
					if (!flag5)
					{
						if (flag3)
						{
							Insert(base.Count - 1, section);
						}
						else
						{
							Add(section);
						}
						flag5 = true;
					}
					break;
				case SectionType.PageHeader:
					if (!flag4)
					{
						int index = (flag2 ? 1 : 0);
						Insert(index, section);
						num++;
						flag4 = true;
					}
					break;
				case SectionType.ReportFooter:
					if (!flag3)
					{
						Add(section);
						flag3 = true;
					}
					break;
				case SectionType.GroupHeader:
					Insert(num, section);
					num++;
					break;
				case SectionType.GroupFooter:
					// num2 is where the next group footer goes. It is num when no Detail is
					// present yet, otherwise just after the Detail.
					if (num2 == -1 && !flag)
					{
						num2 = num;
					}
					if (num2 == -1 && flag)
					{
						num2 = num + 1;
					}
					Insert(num2, section);
					num2++;
					break;
				case SectionType.Detail:
					if (!flag)
					{
						Insert(num, section);
						flag = true;
						// Group footers that follow are placed right after the new Detail.
						num2 = num + 1;
					}
					break;
				}
			}
		}

		private void OnReportInitializationStarted(object sender, EventArgs e)
		{
			_initializingCollection = new List<Section>();
		}

		private DesignTimeHelper DesignHelper
		{
			get
			{
				if (_designTimeHelper == null)
				{
					_designTimeHelper = new DesignTimeHelper(_report);
				}
				return _designTimeHelper;
			}
		}

		/// <summary>
		/// Builds the list the designer serializer writes. It keeps only sections that appear among
		/// the container's components and are not inherited. A Detail is swapped for the
		/// container's own Detail component when the report is not a master report. The result is
		/// ordered with the same placement rules as the initialization merge.
		/// </summary>
		private ICollection SectionsForSerialization(ICollection localComponents)
		{
			int i = 0;
			int num = 0;
			int num2 = -1;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			ArrayList arrayList = new ArrayList();
			for (; i < base.Count; i++)
			{
				Section section = base.List[i] as Section;
				bool flag6 = false;
				foreach (IComponent item in localComponents)
				{
					if (section == item && !DesignHelper.IsInherited(item))
					{
						flag6 = true;
						break;
					}
					if (section.Type == SectionType.Detail && item is Section && (item as Section).Type == SectionType.Detail && !_report.MasterReport)
					{
						section = item as Section;
						flag6 = true;
						break;
					}
				}
				if (!flag6)
				{
					continue;
				}
				switch (section.Type)
				{
				case SectionType.ReportHeader:
					if (!flag2)
					{
						arrayList.Insert(0, section);
						num++;
						flag2 = true;
					}
					break;
				case SectionType.PageFooter:
					if (!flag5)
					{
						if (flag3)
						{
							arrayList.Insert(arrayList.Count - 1, section);
						}
						else
						{
							arrayList.Add(section);
						}
						flag5 = true;
					}
					break;
				case SectionType.PageHeader:
					if (!flag4)
					{
						if (flag2)
						{
							arrayList.Insert(1, section);
						}
						else
						{
							arrayList.Insert(0, section);
						}
						num++;
						flag4 = true;
					}
					break;
				case SectionType.ReportFooter:
					if (!flag3)
					{
						arrayList.Add(section);
						flag3 = true;
					}
					break;
				case SectionType.GroupHeader:
					arrayList.Insert(num, section);
					num++;
					break;
				case SectionType.GroupFooter:
					if (num2 == -1 && !flag)
					{
						num2 = num;
					}
					arrayList.Insert(num2, section);
					num2++;
					break;
				case SectionType.Detail:
					if (!flag)
					{
						arrayList.Insert(num, section);
						flag = true;
						num2 = num + 1;
					}
					break;
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Adds ranges of <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> objects to the section collection.
		/// </summary>
		/// <param name="sections">A range of sections to add.</param>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The error occurred while trying to add a section.</exception>
		internal void AddRange(params Section[] sections)
		{
			Section[] array = sections;
			foreach (Section section in array)
			{
				Add(section);
			}
		}

		/// <summary>
		/// Adds a new section of the specified type with the specified name to the collection.
		/// </summary>
		/// <param name="type">Type of the section to add.</param>
		/// <param name="name">The name of the section to add.</param>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The requested action cannot be done because collection is locked.</exception>
		/// <returns>The section that was added.</returns>
		public Section Add(SectionType type, string name)
		{
			CheckLock();
			Section section = Insert(base.Count, type, name);
			section.StyleSheet = _report._styleSheet;
			return section;
		}

		/// <summary>
		/// Adds a new <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> to the collection.
		/// </summary>
		/// <param name="section"><see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> to add.</param>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The requested action cannot be done because collection is locked.</exception>
		/// <returns>The index of the added section, or -1 while the report is initializing.</returns>
		public int Add(Section section)
		{
			CheckLock();
			// While the report is initializing, the section is only recorded for the merge in
			// OnReportInitializationCompleted, and the caller gets -1. It still receives the
			// report and style sheet now.
			int result = ((!_report.Initializing) ? base.List.Add(section) : (-1));
			if (_report.Initializing)
			{
				_initializingCollection.Add(section);
			}
			section.StyleSheet = _report._styleSheet;
			section._report = _report;
			section.Controls.SetReport();
			return result;
		}

		/// <summary>
		/// Inserts a <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object into the collection at the specified index location.
		/// </summary>
		/// <param name="index">The zero-based index location where the <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object is to be inserted within the collection.</param>
		/// <param name="section">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object to insert.</param>
		public void Insert(int index, Section section)
		{
			CheckLock();
			section._report = _report;
			// A section already in the list is moved rather than added twice.
			if (List.Contains(section))
			{
				int num = List.IndexOf(section);
				if (num != index)
				{
					List.RemoveAt(num);
					// After the removal the list is one shorter, so the target is clamped. Moving
					// the first of three sections to index 3 lands it at index 2.
					if (index > base.Count)
					{
						index = base.Count;
					}
					List.Insert(index, section);
				}
			}
			else
			{
				section.StyleSheet = _report._styleSheet;
				if (index > base.Count)
				{
					index = base.Count;
				}
				List.Insert(index, section);
			}
			section.Controls.SetReport();
		}

		private T CreateSection<T>(string name) where T : Section, new()
		{
			IDesignerHost designerHost = null;
			ISite site;
			if (_report != null && (site = _report.Site) != null)
			{
				designerHost = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}
			T val;
			if (designerHost != null)
			{
				val = (T)((name != null) ? designerHost.CreateComponent(typeof(T), name) : designerHost.CreateComponent(typeof(T)));
			}
			else
			{
				val = new T();
			}
			return val;
		}

		/// <summary>
		/// Dynamically creates a section of the specified type and adds it to the section collection at specified index.
		/// </summary>
		/// <param name="index">The index of section in collection.</param>
		/// <param name="type">The type of the section to add.</param>
		/// <param name="name">The name of the section.</param>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The <paramref name="type"/> parameter specifies an invalid value, the requested action cannot be done because collection is locked or more than 32 GroupHeaders are added to the report.</exception>
		/// <returns>The section, that was added to collection.</returns>
		public Section Insert(int index, SectionType type, string name)
		{
			CheckLock();
			Section section;
			switch (type)
			{
			case SectionType.Detail:
				section = CreateSection<Detail>(name);
				break;
			case SectionType.GroupFooter:
				section = CreateSection<GroupFooter>(name);
				break;
			case SectionType.GroupHeader:
			{
				int num = base.Count;
				int num2 = 0;
				for (int i = 0; i < num; i++)
				{
					if (List[i] is GroupHeader)
					{
						num2++;
					}
				}
				// Counts the existing group headers and rejects a 33rd; the limit matches
				// GroupsCount.
				if (num2 >= 32)
				{
					throw new ReportException(Resources.SectionException5)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				}
				section = CreateSection<GroupHeader>(name);
				break;
			}
			case SectionType.PageFooter:
				section = CreateSection<PageFooter>(name);
				break;
			case SectionType.PageHeader:
				section = CreateSection<PageHeader>(name);
				break;
			case SectionType.ReportFooter:
				section = CreateSection<ReportFooter>(name);
				break;
			case SectionType.ReportHeader:
				section = CreateSection<ReportHeader>(name);
				break;
			default:
				throw new ReportException(Resources.SectionException6)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
			section.Name = name;
			section._report = _report;
			section.Controls.SetReport();
			section.StyleSheet = _report._styleSheet;
			List.Insert(index, section);
			return section;
		}

		internal void FireChanged()
		{
			if (this.Changed != null)
			{
				this.Changed(this, null);
			}
		}

		/// <summary>
		/// Gets an item at the specified index as a <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object.
		/// </summary>
		/// <param name="index">The zero-based index of the object in the collection.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">The <see cref="T:System.ArgumentOutOfRangeException"></see> exception is thrown for the following conditions: 
		///                     <list type="bullet">
		///                         <item>
		///                             <description>The value of <paramref name="index"></paramref> parameter is less than zero.</description>
		///                         </item>
		///                         <item>
		///                             <description>The value of the <paramref name="index"></paramref> parameter is greater than or equal to the number of items in the <see cref="T:GrapeCity.QuaveRen.SectionCollection"></see>.</description>
		///                         </item>
		///                     </list>
		///                 </exception>
		public Section this[int index] => (Section)base.List[index];

		/// <summary>
		/// Gets an item with the specified name.
		/// </summary>
		/// <param name="name">The name of the object in the collection.</param>
		/// <returns>The section with the specified name, or null if it is not found.</returns>
		public Section this[string name]
		{
			get
			{
				// Linear search that returns the first section with a matching name.
				foreach (Section item in this)
				{
					if (item.Name == name)
					{
						return item;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Determines whether a section of the specified type exists in the collection.
		/// </summary>
		/// <param name="type">The value indicating a type of a section.</param>
		/// <returns>True if a section with the specified type is found; otherwise, false.</returns>
		private bool SectionTypeExists(SectionType type)
		{
			foreach (object item in this)
			{
				if (((Section)item).Type == type)
				{
					return true;
				}
			}
			return false;
		}

		private void InsertReportHF(string reportHeaderName, string reportFooterName)
		{
			CheckLock();
			// Does nothing when a ReportHeader already exists; only the header's presence is
			// checked.
			if (SectionTypeExists(SectionType.ReportHeader))
			{
				return;
			}
			IDesignerHost designerHost = null;
			ISite site;
			if (_report != null && (site = _report.Site) != null)
			{
				designerHost = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}
			IComponentChangeService componentChangeService = null;
			PropertyDescriptor memberDescriptor = TypeDescriptor.GetProperties(_report)["Sections"];
			Section section;
			if (designerHost != null)
			{
				if (reportHeaderName != null)
				{
					section = designerHost.CreateComponent(typeof(ReportHeader), reportHeaderName) as Section;
				}
				else
				{
					section = designerHost.CreateComponent(typeof(ReportHeader)) as Section;
				}
				componentChangeService = designerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
			else
			{
				section = new ReportHeader();
				section.Name = DefaultReportheaderName;
			}
			section._report = _report;
			section.StyleSheet = _report._styleSheet;
			// Raised before the header insert and completed after the footer is added, so both
			// count as one change.
			if (componentChangeService != null && memberDescriptor != null)
			{
				componentChangeService.OnComponentChanging(_report, memberDescriptor);
			}
			List.Insert(0, section);
			if (designerHost != null)
			{
				if (reportFooterName != null)
				{
					section = designerHost.CreateComponent(typeof(ReportFooter), reportFooterName) as Section;
				}
				else
				{
					section = designerHost.CreateComponent(typeof(ReportFooter)) as Section;
				}
			}
			else
			{
				section = new ReportFooter();
				section.Name = DefaultReportfooterName;
			}
			section._report = _report;
			section.StyleSheet = _report._styleSheet;
			List.Add(section);
			if (componentChangeService != null && memberDescriptor != null)
			{
				componentChangeService.OnComponentChanged(_report, memberDescriptor, null, null);
			}
		}

		/// <summary>
		/// Inserts the report header and footer.
		/// </summary>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The requested action cannot be done because collection is locked.</exception>
		public void InsertReportHF()
		{
			InsertReportHF(null, null);
		}

		/// <summary>
		/// Inserts the page header and footer.
		/// </summary>
		public void InsertPageHF()
		{
			InsertPageHF(null, null);
		}

		private void InsertPageHF(string pageHeaderName, string pageFooterName)
		{
			CheckLock();
			if (SectionTypeExists(SectionType.PageHeader))
			{
				return;
			}
			IDesignerHost designerHost = null;
			IComponentChangeService componentChangeService = null;
			IComponent component = _report;
			if (component != null && component.Site != null)
			{
				designerHost = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (designerHost != null)
				{
					componentChangeService = designerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				}
			}
			PropertyDescriptor memberDescriptor = TypeDescriptor.GetProperties(_report)["Sections"];
			Section section = null;
			if (designerHost != null)
			{
				if (pageHeaderName != null)
				{
					section = designerHost.CreateComponent(typeof(PageHeader), pageHeaderName) as PageHeader;
				}
				else
				{
					section = designerHost.CreateComponent(typeof(PageHeader)) as PageHeader;
				}
			}
			else
			{
				section = new PageHeader();
				section.Name = DefaultPageheaderName;
			}
			section._report = _report;
			section.StyleSheet = _report._styleSheet;
			Section section2;
			if (designerHost != null)
			{
				if (pageFooterName != null)
				{
					section2 = designerHost.CreateComponent(typeof(PageFooter), pageFooterName) as PageFooter;
				}
				else
				{
					section2 = designerHost.CreateComponent(typeof(PageFooter)) as PageFooter;
				}
			}
			else
			{
				section2 = new PageFooter();
				section2.Name = DefaultPagefooterName;
			}
			section2._report = _report;
			section2.StyleSheet = _report._styleSheet;
			// The changing/changed notifications bracket both inserts, so the designer sees a
			// single change to Sections.
			if (componentChangeService != null && memberDescriptor != null)
			{
				componentChangeService.OnComponentChanging(_report, memberDescriptor);
			}
			// With a report header present, the page pair goes inside it: the header at 1 and the
			// footer just before the last band, which the code takes to be the report footer.
			if (SectionTypeExists(SectionType.ReportHeader))
			{
				List.Insert(1, section);
				List.Insert(List.Count - 1, section2);
			}
			else
			{
				List.Insert(0, section);
				List.Add(section2);
			}
			if (componentChangeService != null && memberDescriptor != null)
			{
				componentChangeService.OnComponentChanged(_report, memberDescriptor, null, null);
			}
		}

		/// <summary>
		/// Inserts the group header and footer.
		/// </summary>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The requested action cannot be done because collection is locked.</exception>
		public void InsertGroupHF()
		{
			InsertGroupHF(null, null);
		}

		/// <summary>
		/// Inserts the group header and footer with the specified names.
		/// </summary>
		/// <param name="grHeaderName">Name of the header.</param>
		/// <param name="grFooterName">Name of the footer.</param>
		public void InsertGroupHF(string grHeaderName, string grFooterName)
		{
			CheckLock();
			int num = 0;
			int num2 = Count;
			for (int i = 0; i < num2; i++)
			{
				if (List[i] is GroupHeader)
				{
					num++;
				}
			}
			// Same cap of 32 group headers as Insert by type.
			if (num >= 32)
			{
				throw new ReportException(Resources.SectionException8)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
			// index is the Detail's position, or else the first footer-type band's, or 0. The
			// header goes there. With a Detail, the header pushes it to index + 1, so the footer
			// goes to index + 2. Example: PageHeader, Detail, PageFooter gives index 1, header at
			// 1, Detail at 2, footer at 3.
			int index = GetDetailSectionIndex(out var detailExists);
			IDesignerHost host = DesignHelper.Host;
			GroupHeader groupHeader;
			if (host != null)
			{
				if (grHeaderName != null)
				{
					groupHeader = host.CreateComponent(typeof(GroupHeader), grHeaderName) as GroupHeader;
				}
				else
				{
					groupHeader = host.CreateComponent(typeof(GroupHeader)) as GroupHeader;
				}
			}
			else
			{
				groupHeader = new GroupHeader();
				groupHeader.Name = grHeaderName ?? GetNewSectionName(DefaultGroupheaderName);
			}
			groupHeader._report = _report;
			groupHeader.StyleSheet = _report._styleSheet;
			GroupFooter groupFooter;
			if (host != null)
			{
				if (grFooterName != null)
				{
					groupFooter = host.CreateComponent(typeof(GroupFooter), grFooterName) as GroupFooter;
				}
				else
				{
					groupFooter = host.CreateComponent(typeof(GroupFooter)) as GroupFooter;
				}
			}
			else
			{
				groupFooter = new GroupFooter();
				groupFooter.Name = grFooterName ?? GetNewSectionName(DefaultGroupfooterName);
			}
			groupFooter._report = _report;
			groupFooter.StyleSheet = _report._styleSheet;
			// Both inserts happen inside one designer update of the Sections property.
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				List.Insert(index, groupHeader);
				if (detailExists)
				{
					List.Insert(index + 2, groupFooter);
				}
				else
				{
					List.Insert(index + 1, groupFooter);
				}
			});
		}

		private int GetDetailSectionIndex(out bool detailExists)
		{
			int count = Count;
			detailExists = false;
			for (int i = 0; i < count; i++)
			{
				SectionType type = this[i].Type;
				if (type == SectionType.Detail)
				{
					detailExists = true;
				}
				if (type == SectionType.Detail || type == SectionType.GroupFooter || type == SectionType.PageFooter || type == SectionType.ReportFooter)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Searches for the specified <paramref name="section"></paramref> and returns the zero-based index of the first occurrence within the entire <see cref="T:GrapeCity.QuaveRen.SectionCollection"></see>.
		/// </summary>
		/// <param name="section">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object.</param>
		///                 <returns>The zero-based index of the <paramref name="section"></paramref> within the entire <see cref="T:GrapeCity.QuaveRen.SectionCollection"></see>, if found; otherwise, –1.</returns>
		public int IndexOf(Section section)
		{
			return List.IndexOf(section);
		}

		/// <summary>
		/// Copies the <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object to the specified array.
		/// </summary>
		/// <param name="sections">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> array.</param>
		/// <param name="index">The zero-based index of the <paramref name="sections"></paramref> array where copying starts.</param>
		public void CopyTo(Section[] sections, int index)
		{
			List.CopyTo(sections, index);
		}

		internal int IndexOf(string name)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (((Section)List[i]).Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the prefix plus one more than the largest numeric suffix among names starting
		/// with it; names whose suffix is not a number are ignored. Existing "prefix1" and
		/// "prefix3" give "prefix4", and none give "prefix1".
		/// </summary>
		private string GetNewSectionName(string prefix)
		{
			int num = 0;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name.StartsWith(prefix) && int.TryParse(this[i].Name.Substring(prefix.Length), out var result) && result > num)
				{
					num = result;
				}
			}
			num++;
			return prefix + num.ToString();
		}

		/// <summary>
		/// Gets the new name of the section based on its type.
		/// </summary>
		/// <param name="sectionType">A type of the newly created section.</param>
		/// <returns>New section name.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.")]
		public string GetNewSectionName(SectionType sectionType)
		{
			string result = "";
			return sectionType switch
			{
				SectionType.GroupHeader => GetNewSectionName(DefaultGroupheaderName), 
				SectionType.GroupFooter => GetNewSectionName(DefaultGroupfooterName), 
				SectionType.PageHeader => DefaultPageheaderName, 
				SectionType.PageFooter => DefaultPagefooterName, 
				SectionType.ReportHeader => DefaultReportheaderName, 
				SectionType.ReportFooter => DefaultReportfooterName, 
				_ => result, 
			};
		}

		/// <summary>
		/// Removes the specified item from the collection.
		/// </summary>
		/// <param name="section">The item to remove.</param>
		public void Remove(Section section)
		{
			int num = List.IndexOf(section);
			if (num != -1)
			{
				RemoveSection(num);
			}
		}

		/// <summary>
		/// Removes the specified item from the collection at the specified position.
		/// </summary>
		/// <param name="index">A zero-based index of the item to remove from a collection.</param>
		public void Remove(int index)
		{
			RemoveSection(index);
		}

		private void RemoveSection(int index)
		{
			CheckLock();
			Section section = (Section)List[index];
			// The section is taken out inside a designer update and only then destroyed as a
			// component.
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				List.RemoveAt(index);
			});
			DesignHelper.DestroyComponent(section);
		}

		/// <summary>
		/// Clears the entire collection.
		/// </summary>
		/// <exception cref="T:GrapeCity.QuaveRen.ReportException">The requested action cannot be done because collection is locked.</exception>
		public void Clear()
		{
			CheckLock();
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				// Runs backwards so RemoveAt does not shift items not yet visited. Inherited
				// sections are kept.
				for (int num = Count - 1; num >= 0; num--)
				{
					if (!DesignHelper.IsInherited(List[num] as IComponent))
					{
						List.RemoveAt(num);
					}
				}
			});
		}

		/// <summary>
		/// Determines whether the collection contains the specified <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object.
		/// </summary>
		/// <param name="section">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section"></see> object to locate in the collection.</param>
		///                 <returns>True if item is found in the collection; otherwise, false.</returns>
		public bool Contains(Section section)
		{
			return List.Contains(section);
		}

		internal bool LockShape
		{
			get
			{
				return _isLocked;
			}
			set
			{
				_isLocked = value;
				// Propagates the lock flag to every section and its control collection.
				foreach (Section item in this)
				{
					item._bShapeLocked = value;
					ControlCollection controls = item.Controls;
					if (controls != null)
					{
						controls._bShapeLocked = value;
					}
				}
			}
		}

		/// <summary>
		/// Every mutating member calls this, so while LockShape is true they throw a
		/// ReportException.
		/// </summary>
		private void CheckLock()
		{
			if (_isLocked)
			{
				throw new ReportException(Resources.SectionException9)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
		}

		/// <summary>Performs additional custom processes after adding a value to the instance.</summary>
		/// <param name="index">The zero-based index at which the value is located.</param>
		/// <param name="value">The value of the element to insert. The value can be <see langword="null" /> for reference types.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			(value as Section).StyleSheet = _report._styleSheet;
			base.OnInsertComplete(index, value);
			// The report is notified first, then Changed is raised.
			_report.OnSectionAdded(new SectionEventArgs(value as Section, index));
			FireChanged();
		}

		/// <summary>Performs additional custom processes after removing a value to the instance.</summary>
		/// <param name="index">The zero-based index at which the value is located.</param>
		/// <param name="value">The value of the element to remove. The value can be <see langword="null" /> for reference types.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if (_report != null)
			{
				_report.OnSectionRemoved(new SectionEventArgs(value as Section, index));
			}
			FireChanged();
		}

		/// <summary>Performs additional custom processes when removing a value from the instance.</summary>
		/// <param name="index">The zero-based index at which the value of <paramref name="value" /> can be found.</param>
		/// <param name="value">The value of the element to remove. The value can be <see langword="null" /> for reference types.</param>
		protected override void OnRemove(int index, object value)
		{
			if (_report != null)
			{
				// The report is told before the removal, while the section is still at index.
				_report.OnSectionRemoving(new SectionEventArgs(value as Section, index));
			}
			base.OnRemove(index, value);
		}

		internal void ReadXml(XmlNode sectionsNode)
		{
			int count = Count;
			int num = 0;
			bool flag = false;
			bool flag2 = false;
			int num2 = sectionsNode.ChildNodes.Count;
			// An empty Sections element produces a default layout: one Detail named "Detail",
			// wrapped by a page header and footer.
			if (num2 == 0)
			{
				DesignHelper.UpdateCollection(_report, "Sections", delegate
				{
					List.Clear();
					Add(SectionType.Detail, "Detail");
					InsertPageHF();
				});
				return;
			}
			XmlNode[] array = new XmlNode[num2];
			SectionType[] array2 = new SectionType[num2];
			string[] array3 = new string[num2];
			int num3 = 0;
			for (; num3 < num2; num3++)
			{
				XmlNode xmlNode = sectionsNode.ChildNodes[num3];
				string innerXml = xmlNode.Attributes.GetNamedItem("Name").InnerXml;
				SectionType sectionType = Section.TypeNameToType(xmlNode.Attributes.GetNamedItem("Type").InnerXml);
				array[num3] = xmlNode;
				array2[num3] = sectionType;
				array3[num3] = innerXml;
			}
			// Nothing is changed until the node types pass this check. The accepted order is an
			// optional ReportHeader, an optional PageHeader, any number of GroupHeaders, one
			// Detail, exactly as many GroupFooters as GroupHeaders, then a PageFooter and a
			// ReportFooter only if their headers were found. No node may be left over, and any
			// other order throws a ReportException.
			num3 = 0;
			if (array2[num3] == SectionType.ReportHeader)
			{
				flag = true;
				num3++;
			}
			if (num3 < num2 && array2[num3] == SectionType.PageHeader)
			{
				flag2 = true;
				num3++;
			}
			while (num3 < num2 && array2[num3] == SectionType.GroupHeader)
			{
				num++;
				num3++;
			}
			if (array2[num3] != SectionType.Detail)
			{
				throw new ReportException(Resources.ARException3)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
			num3++;
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					if (num3 >= num2 || array2[num3] != SectionType.GroupFooter)
					{
						throw new ReportException(Resources.ARException3)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
					}
					num3++;
				}
			}
			if (flag2)
			{
				if (num3 >= num2 || array2[num3] != SectionType.PageFooter)
				{
					throw new ReportException(Resources.ARException3)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				}
				num3++;
			}
			if (flag)
			{
				if (num3 >= num2 || array2[num3] != SectionType.ReportFooter)
				{
					throw new ReportException(Resources.ARException3)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				}
				num3++;
			}
			if (num3 != num2)
			{
				throw new ReportException(Resources.ARException3)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
			bool flag4 = false;
			bool flag5 = false;
			bool flag6 = false;
			int num4 = 0;
			int num5 = 0;
			num2 = List.Count;
			// Surveys the current collection: whether the unique bands exist, how many group
			// headers there are, and where the Detail sits. With no Detail, num5 falls back to the
			// index of a footer-type band.
			for (num3 = 0; num3 < num2; num3++)
			{
				switch (this[num3].Type)
				{
				case SectionType.ReportHeader:
					flag5 = true;
					continue;
				case SectionType.PageHeader:
					flag6 = true;
					continue;
				case SectionType.GroupHeader:
					num4++;
					continue;
				case SectionType.Detail:
					flag4 = true;
					num5 = num3;
					continue;
				case SectionType.GroupFooter:
				case SectionType.PageFooter:
				case SectionType.ReportFooter:
					break;
				default:
					continue;
				}
				if (num5 == 0)
				{
					num5 = num3;
				}
			}
			// The validated layout is symmetric around the Detail band because every header has a
			// matching footer, so the middle node is the Detail. For ReportHeader, PageHeader,
			// GroupHeader, Detail, GroupFooter, PageFooter, ReportFooter that is (7 - 1) / 2 = 3.
			int num6 = (array.Length - 1) / 2;
			// Every structural change below falls inside this begin/end pair on the Sections
			// property.
			DesignHelper.BeginUpdateCollection(_report, "Sections");
			if (!flag4)
			{
				string name = array3[num6];
				if (num6 != num5)
				{
					Insert(num5, SectionType.Detail, name);
				}
				else
				{
					Add(SectionType.Detail, name);
				}
			}
			if (flag && !flag5)
			{
				int num7 = array2.Length;
				string reportHeaderName = null;
				string reportFooterName = null;
				for (int j = 0; j < num7; j++)
				{
					switch (array2[j])
					{
					case SectionType.ReportHeader:
						reportHeaderName = array3[j];
						break;
					case SectionType.ReportFooter:
						reportFooterName = array3[j];
						break;
					}
				}
				InsertReportHF(reportHeaderName, reportFooterName);
			}
			if (!flag)
			{
				if (flag5)
				{
					num3 = Count - 1;
					for (; num3 >= 0; num3--)
					{
						Section section = this[num3];
						if (!DesignHelper.IsInherited(section) && (section.Type == SectionType.ReportHeader || section.Type == SectionType.ReportFooter))
						{
							Remove(section);
						}
					}
				}
			}
			if (flag2 && !flag6)
			{
				int num8 = array2.Length;
				string pageHeaderName = null;
				string pageFooterName = null;
				for (int k = 0; k < num8; k++)
				{
					switch (array2[k])
					{
					case SectionType.PageHeader:
						pageHeaderName = array3[k];
						break;
					case SectionType.PageFooter:
						pageFooterName = array3[k];
						break;
					}
				}
				InsertPageHF(pageHeaderName, pageFooterName);
			}
			if (!flag2 && flag6)
			{
				num3 = Count - 1;
				for (; num3 >= 0; num3--)
				{
					Section section2 = this[num3];
					if (!DesignHelper.IsInherited(section2) && (section2.Type == SectionType.PageHeader || section2.Type == SectionType.PageFooter))
					{
						Remove(section2);
					}
				}
			}
			if (num4 < num)
			{
				int num9 = ((flag && flag2) ? 2 : ((flag || flag2) ? 1 : 0));
				int num10 = array.Length - 1;
				for (num3 = 0; num3 < num - num4; num3++)
				{
					// Group headers start right after the report and page headers. Each group
					// footer's name comes from the mirrored position counted from the end. With
					// seven nodes and both report and page headers, num9 is 2, so the first added
					// pair takes its header name from node 2 and its footer name from node 6 - 2 =
					// 4.
					string grHeaderName = array3[num9 + num3];
					string grFooterName = array3[num10 - (num9 + num3)];
					InsertGroupHF(grHeaderName, grFooterName);
				}
			}
			else if (num4 > num)
			{
				// Surplus groups are removed from the inside out. The band just after the Detail
				// is the innermost group footer and the band just before it is the innermost group
				// header. Inherited bands are left in place.
				for (num3 = 0; num3 < Count && this[num3].Type != SectionType.Detail; num3++)
				{
				}
				for (int l = 0; l < num4 - num; l++)
				{
					Section section3 = List[num3 + 1] as Section;
					if (!DesignHelper.IsInherited(section3))
					{
						RemoveSection(num3 + 1);
						section3 = List[num3 - 1] as Section;
						if (!DesignHelper.IsInherited(section3))
						{
							RemoveSection(num3 - 1);
							// Removing the header shifts the Detail one place to the left, so the
							// index follows it.
							num3--;
						}
					}
				}
			}
			num2 = array.Length;
			// Runs only in the designer, and only when sections existed before the load. Each
			// non-inherited section gets a name built from one shared random number plus its
			// index. The name is set through the property descriptor so the change goes through
			// the component model.
			if (DesignHelper.IsDesignTime && count > 0)
			{
				string text = new Random().Next().ToString();
				for (num3 = 0; num3 < num2; num3++)
				{
					string value = string.Format("section{0}{1}", text, num3);
					Section section4 = this[num3];
					if (!DesignHelper.IsInherited(section4))
					{
						PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this[num3])["Name"];
						if (propertyDescriptor != null)
						{
							propertyDescriptor.SetValue(section4, value);
						}
					}
				}
			}
			DesignHelper.EndUpdateCollection(_report, "Sections");
			// This pairs this[i] with the i-th XML node. It relies on the collection matching the
			// file's order and count after the reconciliation above.
			num3 = 0;
			while (num3 < num2)
			{
				if (!DesignHelper.IsInherited(this[num3]))
				{
					XmlNode nodeRef = array[num3];
					this[num3].XMLReadAttributes(nodeRef);
				}
				num3++;
			}
			// Controls are read in a second pass, after every section has read its attributes.
			num2 = array.Length;
			num3 = 0;
			while (num3 < num2)
			{
				Section section5 = this[num3];
				if (!DesignHelper.IsInherited(section5))
				{
					XmlNode node = array[num3];
					section5.Controls.SetStyleSheet(_report._styleSheet);
					section5.Controls.ReadXml(node, _report);
				}
				num3++;
			}
			FireChanged();
			// Clears the dirty flag on the loaded sections, so the load itself does not count as a
			// modification.
			for (num3 = 0; num3 < Count; num3++)
			{
				if (!DesignHelper.IsInherited(this[num3]))
				{
					this[num3].SetDirty(false);
				}
			}
		}

		internal void WriteXML(XmlDocument layoutDoc)
		{
			if (layoutDoc == null)
			{
				throw new ArgumentNullException("layoutDoc");
			}
			XmlElement xmlElement = layoutDoc.CreateElement("Sections");
			// The document must already have a root element. One Section child is written per
			// band, in collection order.
			layoutDoc.DocumentElement.AppendChild(xmlElement);
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				Section section = (Section)List[i];
				// The section's name is checked with the report before its XML is written.
				_report.VerifyReportComponentName(section);
				XmlElement xmlElement2 = layoutDoc.CreateElement("Section");
				xmlElement.AppendChild(xmlElement2);
				section.WriteXml(xmlElement2);
			}
		}

		internal void DestroyComponents()
		{
			// Does nothing outside the designer, and inherited sections are skipped.
			if (!DesignHelper.IsDesignTime)
			{
				return;
			}
			foreach (Section item in this)
			{
				if (!DesignHelper.IsInherited(item))
				{
					item.Controls.DestroyComponents(DesignHelper.Host);
				}
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An enumerator for the sections of the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// While the report is being serialized inside a designer container, enumeration yields
			// only the sections chosen for serialization.
			if (_report != null && _report.IsSerializing && _report.Site != null && _report.Site.Container != null)
			{
				return SectionsForSerialization(_report.Site.Container.Components).GetEnumerator();
			}
			// Otherwise it enumerates a copy, so sections may be added or removed inside a foreach
			// over this collection.
			Section[] array = new Section[List.Count];
			List.CopyTo(array, 0);
			return array.GetEnumerator();
		}

		static SectionCollection()
		{
			// Parsed with the invariant culture, so the resource heights read the same under any
			// current culture.
			DEFAULT_PAGEHF_HEIGHT = float.Parse(Resources.DefaultPageHeaderFooterHeight, CultureInfo.InvariantCulture);
			DEFAULT_GROUPHF_HEIGHT = float.Parse(Resources.DefaultGroupHeaderFooterHeight, CultureInfo.InvariantCulture);
			DEFAULT_REPORTHF_HEIGHT = float.Parse(Resources.DefaultReportHeaderFooterHeight, CultureInfo.InvariantCulture);
			DefaultPageheaderName = Resources.DefaultPageHeaderName;
			DefaultPagefooterName = Resources.DefaultPageFooterName;
			DefaultReportheaderName = Resources.DefaultReportHeaderName;
			DefaultReportfooterName = Resources.DefaultReportFooterName;
			DefaultGroupheaderName = Resources.DefaultGroupHeaderName;
			DefaultGroupfooterName = Resources.DefaultGroupFooterName;
		}
	}
}
