using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Used to store the section collection. Overrides CollectionBase.
	/// </summary>
	public class SectionCollection : CollectionBase, IDisposable, IEnumerable
	{
		internal const int GroupsCount = 32;
		/// <summary>
		/// Height in inches of new report page header/footer section created on the Report.NeedDataSource event.
		/// </summary>
		internal static readonly float DEFAULT_PAGEHF_HEIGHT = float.Parse(Resources.DefaultPageHeaderFooterHeight, CultureInfo.InvariantCulture);

		/// <summary>
		/// Height in inches of new report group header/footer section created on the Report.NeedDataSource event.
		/// </summary>
		internal static readonly float DEFAULT_GROUPHF_HEIGHT = float.Parse(Resources.DefaultGroupHeaderFooterHeight, CultureInfo.InvariantCulture);

		/// <summary>
		/// Height in inches of new report header/footer section created on the Report.NeedDataSource event.
		/// </summary>
		internal static readonly float DEFAULT_REPORTHF_HEIGHT = float.Parse(Resources.DefaultReportHeaderFooterHeight, CultureInfo.InvariantCulture);
		#region private members

		private static readonly string DefaultPageheaderName = Resources.DefaultPageHeaderName;
		private static readonly string DefaultPagefooterName = Resources.DefaultPageFooterName;
		private static readonly string DefaultReportheaderName = Resources.DefaultReportHeaderName;
		private static readonly string DefaultReportfooterName = Resources.DefaultReportFooterName;
		private static readonly string DefaultGroupheaderName = Resources.DefaultGroupHeaderName;
		private static readonly string DefaultGroupfooterName = Resources.DefaultGroupFooterName;

		private bool _disposed;
		private readonly SectionReport _report;
		internal bool m_bPrintDetailFlag;
		private bool _isLocked ;
		private DesignTimeHelper _designTimeHelper;

		/// <summary>
		/// Event raised every time when section has changed.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Holds sections added while the report is initializing. They are merged into the list
		/// when initialization completes.
		/// </summary>
		private IList<Section> _initializingCollection = new List<Section>();
		#endregion

		#region constructor/destructor
		internal SectionCollection(SectionReport report)
		{
			if(report == null)
				throw new ArgumentNullException("report");
			_report = report;
			_report.InitializationStarted += OnReportInitializationStarted;
			_report.InitializationCompleted += OnReportInitializationCompleted;
		}
		#endregion

		/// <summary>
		/// Disposes resources used by SectionCollection.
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
					// A copy is iterated because items are removed from the buffer during the
					// loop.
					foreach (var section in new List<Section>(_initializingCollection))
					{
						_initializingCollection.Remove(section);
						section.Dispose();
					}
				}
				foreach (Section section in this)
				{
					section.Dispose();
				}
			}
		}

		/// <summary>
		/// Merges sections that were added while the report was initializing into the sections
		/// already present, such as those of a base layout. An existing report header, page header,
		/// detail, page footer or report footer wins over an incoming one of the same type.
		/// Incoming group headers go just before the detail position, and incoming group footers go
		/// just after it.
		/// </summary>
		private void OnReportInitializationCompleted(object sender, SectionReport.InitializationCompletedEventArgs e)
		{
			if (_initializingCollection == null || _initializingCollection.Count == 0)
				return;
			var detailSectionIndex = -1;
			var groupSectionsStartIndex = -1;
			var detailExists = false;
			var reportHeaderExists = false;
			var reportFooterExists = false;
			var pageHeaderExists = false;
			var pageFooterExists = false;
			// This scan finds the detail position. If there is no detail, the position falls back
			// to the first group, page or report footer, because a detail would sit right before
			// it.
			for (var i = 0; i < Count; i++)
			{
				switch (this[i].Type)
				{
					case SectionType.ReportHeader:
						reportHeaderExists = true;
						break;
					case SectionType.PageHeader:
						pageHeaderExists = true;
						break;
					case SectionType.Detail:
						detailSectionIndex = i;
						detailExists = true;
						break;
					case SectionType.PageFooter:
						pageFooterExists = true;
						break;
					case SectionType.ReportFooter:
						reportFooterExists = true;
						break;
				}
				if (this[i].Type == SectionType.GroupFooter || this[i].Type == SectionType.PageFooter || this[i].Type == SectionType.ReportFooter)
				{
					if (detailSectionIndex == -1)
					{
						detailSectionIndex = 0;
						if (i > 0) detailSectionIndex = i;
					}
				}
			}

			// With no detail and no footer, the detail position is the end of the list. For an
			// empty list it is 0.
			if (detailSectionIndex == -1 && Count > 0)
				detailSectionIndex = Count;
			else if (detailSectionIndex == -1)
				detailSectionIndex = 0;

			// When the initializing layout brings its own detail, the existing one is dropped, so
			// the incoming detail takes its place in the loop below.
			if (detailExists && e.UseLocalDetail)
			{
				List.RemoveAt(detailSectionIndex);
				detailExists = false;
			}

			var count = _initializingCollection.Count;
			for (var i = 0; i < count; i++)
			{
				var section = _initializingCollection[i];
				switch (section.Type)
				{
					case SectionType.ReportHeader:
						if (reportHeaderExists) continue; //If master report already has report header ignore header in inherited class
						Insert(0, section);
						// Every insert ahead of the detail shifts it right by one, so the tracked
						// index must follow.
						detailSectionIndex++;
						reportHeaderExists = true;
						break;
					case SectionType.PageHeader:
						if (pageHeaderExists) continue;//If master report already has page header ignore header in inherited class
						// The page header goes after the report header when one exists, for
						// example index 1 in [ReportHeader, Detail].
						var index = reportHeaderExists ? 1 : 0;
						Insert(index, section);
						detailSectionIndex++;
						pageHeaderExists = true;
						break;
					case SectionType.GroupHeader:
						// section is added before Detail
						// in reverse order other GroupHeaders are inherited
						Insert(detailSectionIndex, section);
						detailSectionIndex++;
						break;
					case SectionType.Detail:
						if (detailExists) continue; //If master report already has Detail header ignore Detail in inherited class
						Insert(detailSectionIndex, section);
						detailExists = true;
						// Each following group footer is placed after the previous one, so footers
						// keep their incoming order directly after the detail.
						groupSectionsStartIndex = detailSectionIndex + 1;// GroupHeaders (and GroupFooters) in inherited class will be added after Detail
						break;
					case SectionType.GroupFooter:
						// With no detail at all, group footers start at the detail position, i.e.
						// where the first footer-type section sits.
						if (groupSectionsStartIndex == -1 && !detailExists) groupSectionsStartIndex = detailSectionIndex;
						if (groupSectionsStartIndex == -1)
						{
							if (detailExists) groupSectionsStartIndex = detailSectionIndex + 1;
						}
						Insert(groupSectionsStartIndex, section);
						groupSectionsStartIndex++;
						break;
					case SectionType.PageFooter:
						if (pageFooterExists) continue; //If master report already has page footer ignore footer in inherited class
						// The page footer must stay just inside the report footer, which is
						// assumed to be last.
						if (reportFooterExists) Insert(Count - 1, section);
						else Add(section);
						pageFooterExists = true;
						break;
					case SectionType.ReportFooter:
						if (reportFooterExists) continue; //If master report already has report footer ignore footer in inherited class
						Add(section);
						reportFooterExists = true;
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
					_designTimeHelper = new DesignTimeHelper(_report);
				return _designTimeHelper;
			}
		}

		/// <summary>
		/// Rebuilds band order from only the sections that belong to the given components and are
		/// not inherited. It uses the same placement rules as the merge after initialization, but
		/// builds a fresh list instead of changing this collection.
		/// </summary>
		private ICollection SectionsForSerialization(ICollection localComponents)
		{
			var detailSectionIndex = 0;
			var groupSectionsStartIndex = -1;
			var detailExists = false;
			var reportHeaderExists = false;
			var reportFooterExists = false;
			var pageHeaderExists = false;
			var pageFooterExists = false;
			var result = new ArrayList();
			for (var i = 0; i < Count; i++)
			{
				Section iSection = List[i] as Section;
				bool addByLocalComponents = false;
				foreach (IComponent component in localComponents)
				{
					if (iSection == component && !DesignHelper.IsInherited(component))
					{
						addByLocalComponents = true;
						break;
					}
					// by default when inherited report without own layout window is open in designer - own detail not exists 
					// in master report, the own Detail section appear in sections collection at report runtime - this code fix it
					if (iSection.Type == SectionType.Detail && component is Section &&
					    ((component as Section).Type == SectionType.Detail) && !_report.MasterReport)
					{
						iSection = component as Section; 
						addByLocalComponents = true;
						break;
					}
				}
				if (!addByLocalComponents) continue;
				switch (iSection.Type)
				{
					case SectionType.ReportHeader:
						if (reportHeaderExists) continue; //If master report already has report header ignore header in inherited class
						result.Insert(0, iSection);
						detailSectionIndex++;
						reportHeaderExists = true;
						break;
					case SectionType.PageHeader:
						if (pageHeaderExists) continue;//If master report already has page header ignore header in inherited class
						if (reportHeaderExists) result.Insert(1, iSection);
						else result.Insert(0, iSection);
						detailSectionIndex++;
						pageHeaderExists = true;
						break;
					case SectionType.GroupHeader:
						// section is added before Detail
						// in reverse order other GroupHeaders are inherited
						result.Insert(detailSectionIndex, iSection);
						detailSectionIndex++;
						break;
					case SectionType.Detail:
						if (detailExists) continue; //If master report already has Detail header ignore Detail in inherited class
						result.Insert(detailSectionIndex, iSection);
						detailExists = true;
						groupSectionsStartIndex = detailSectionIndex + 1;// GroupHeaders (and GroupFooters) in inherited class will be added after Detail
						break;
					case SectionType.GroupFooter:
						// If no detail has been placed yet and no start was set, footers start at
						// the current detail index.
						if (groupSectionsStartIndex == -1 && !detailExists) groupSectionsStartIndex = detailSectionIndex;
						result.Insert(groupSectionsStartIndex, iSection);
						groupSectionsStartIndex++; 
						break;
					case SectionType.PageFooter:
						if (pageFooterExists) continue; //If master report already has page footer ignore footer in inherited class
						else if (reportFooterExists) result.Insert(result.Count - 1, iSection);
							else result.Add(iSection);
						pageFooterExists = true;
						break;
					case SectionType.ReportFooter:
						if (reportFooterExists) continue; //If master report already has report footer ignore footer in inherited class
						else result.Add(iSection);
						reportFooterExists = true;
						break;
				}
			}
			return result;
		}

		internal void AddRange(params Section[] sections)
		{
			foreach (var section in sections)
				Add(section);
		}

		/// <summary>
		/// Creates new section of the specified type and adds it to the section collection at the runtime.
		/// </summary>
		/// <param name="type">The type of the section to create.</param>
		/// <param name="name">The name that is assigned to the section.</param>
		/// <returns>Created new section.</returns>
		public Section Add(SectionType type, string name)
		{
			CheckLock();
			Section section = Insert(Count, type, name);
			section.StyleSheet = _report._styleSheet;
			return section;
		}

		/// <summary>
		/// Adds new Section to the section collection at the runtime.
		/// </summary>
		/// <param name="section">Section to be added.</param>
		/// <returns><see cref="Int32"/>Section index.</returns>
		public int Add(Section section)
		{
			CheckLock();
			section.StyleSheet = _report._styleSheet;
			int retVal = -1;
			// During initialization, sections are buffered and merged on completion, and -1 is
			// returned because no index exists yet.
			if (!_report.Initializing)
				retVal = List.Add(section);
			else
				_initializingCollection.Add(section);
			section._report = _report;
			section.Controls.SetReport();
			return retVal;
		}

		/// <summary>
		/// Adds new Section to the section collection by the specified <paramref name="index"/> at the runtime.
		/// </summary>
		/// <param name="index">Zero-based index of section to be added.</param>
		/// <param name="section">Section to be added.</param>
		/// <remarks>
		/// If index is greater than <see cref="SectionCollection.Count"/>, object is added to the end of the SectionCollection. 
		/// This is different from the behavior of the IList interface.
		/// </remarks>
		public void Insert(int index, Section section)
		{
			CheckLock();
			section._report = _report;

			// Inserting a section that is already present moves it. The index is clamped after
			// removal because the list is one shorter. For example, moving the last of 3 items to
			// index 3 lands at index 2.
			if (List.Contains(section))
			{
				var prevIndex = List.IndexOf(section);
				if (prevIndex != index)
				{
					List.RemoveAt(prevIndex);
					if (index > Count) index = Count;
					List.Insert(index, section);
				}
			}
			else
			{
				section.StyleSheet = _report._styleSheet;
				if (index > Count) index = Count;
				List.Insert(index, section);
			}
			section.Controls.SetReport();
		}

		/// <summary>
		/// Inside a designer, sections are created through the host so they are sited and named by
		/// the designer. Outside one, a plain instance is used.
		/// </summary>
		private T CreateSection<T>(string name) where T : Section, new()
		{
			IDesignerHost host = null;
			var c = _report as IComponent;
			if (c != null && c.Site != null)
				host = c.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host != null)
				return name != null ? (T)host.CreateComponent(typeof(T), name) : (T)host.CreateComponent(typeof(T));
			return new T();
		}

		/// <summary>
		/// Inserts a section of the specified type in the collection at the given index.
		/// </summary>
		/// <param name="index">The location into which to insert the section.</param>
		/// <param name="type">The type of the section to insert.</param>
		/// <param name="name">The name of the section.</param>
		/// <returns><see cref="Section"/>Created section.</returns>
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
					int gHCount = 0;
					int count = Count;
					for (int i = 0; i < count; i++)
					{
						if (List[i] is GroupHeader)
							gHCount++;
					}
					// At most GroupsCount (32) group headers are allowed. The 33rd throws.
					if (gHCount >= GroupsCount)
					{
            ReportException ex = new ReportException(Resources.SectionException5);
					    ex.ErrorCode = ReportProcessingError.InvalidReport;
					    throw ex;
					}
					section = CreateSection<GroupHeader>(name);
					break;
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
					ReportException ex1 = new ReportException(Resources.SectionException6);
					ex1.ErrorCode = ReportProcessingError.InvalidReport;
					throw ex1;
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
			var changed = Changed;
			if (changed != null)
				changed(this, null);
		}

		/// <summary>
		/// Gets the section at the specified index.
		/// </summary>
		public Section this[int index] => (Section)List[index];

		/// <summary>
		/// Gets the section with the specified name.
		/// </summary>
		public Section this[string name]
		{
			get
			{
				foreach (Section section in this)
					if (section.Name == name)
						return section;
				return null;
			}
		}

		private bool SectionTypeExists(SectionType type)
		{
			foreach (Section item in this)
				if (item.Type == type)
					return true;
			return false;
		}

		/// <summary>
		/// Adds a report header at index 0 and a report footer at the end, but only if no report
		/// header exists yet. The change is wrapped in changing and changed notifications so the
		/// designer can record it for undo.
		/// </summary>
		private void InsertReportHF(string reportHeaderName, string reportFooterName)
		{
			CheckLock();
			if (
				SectionTypeExists(SectionType.ReportHeader))
				return;
			IDesignerHost host = null;
			Section hfSection;
			IComponent c = _report;
			if (c != null && c.Site != null)
				host = c.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			IComponentChangeService changeService = null;
			PropertyDescriptor member = TypeDescriptor.GetProperties(_report)["Sections"];
			if (host != null)
			{
				hfSection = (reportHeaderName != null)
					? host.CreateComponent(typeof(ReportHeader), reportHeaderName) as Section
					: host.CreateComponent(typeof(ReportHeader)) as Section;
				changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
			else
			{
				hfSection = new ReportHeader();
				hfSection.Name = DefaultReportheaderName;
			}
			hfSection._report = _report;
			hfSection.StyleSheet = _report._styleSheet;
			if (changeService != null && member != null)
				changeService.OnComponentChanging(_report, member);
			List.Insert(0, hfSection);
			if (host != null)
				hfSection = (reportFooterName != null)
					? host.CreateComponent(typeof(ReportFooter), reportFooterName) as Section
					: host.CreateComponent(typeof(ReportFooter)) as Section;
			else
			{
				hfSection = new ReportFooter();
				hfSection.Name = DefaultReportfooterName;
			}
			hfSection._report = _report;
			hfSection.StyleSheet = _report._styleSheet;
			List.Add(hfSection);
			if (changeService != null && member != null)
				changeService.OnComponentChanged(_report, member, null, null);
		}

		/// <summary>
		/// Inserts <see cref="SectionReport.ReportHeader"/> and <see cref="SectionReport.ReportFooter"/> sections into the report.
		/// </summary>
		public void InsertReportHF()
		{
			InsertReportHF(null, null);
		}

		/// <summary>
		/// Inserts <see cref="SectionReport.PageHeader"/> and <see cref="SectionReport.PageFooter"/> sections into the report.
		/// </summary>
		public void InsertPageHF()
		{
			InsertPageHF(null, null);
		}

		private void InsertPageHF(string pageHeaderName, string pageFooterName)
		{
			CheckLock();
			if (SectionTypeExists(SectionType.PageHeader))
				return;
			IDesignerHost host = null;
			IComponentChangeService changeService = null;
			IComponent c = _report;
			if (c != null && c.Site != null)
			{
				host = c.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
					changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
			PropertyDescriptor member = TypeDescriptor.GetProperties(_report)["Sections"];
			Section pageHeader = null;
			if (host != null)
				pageHeader = (pageHeaderName != null)
					? host.CreateComponent(typeof(PageHeader), pageHeaderName) as PageHeader
					: host.CreateComponent(typeof(PageHeader)) as PageHeader;
			else
			{
				pageHeader = new PageHeader();
				pageHeader.Name = DefaultPageheaderName;
			}
			pageHeader._report = _report;
			pageHeader.StyleSheet = _report._styleSheet;
			Section pageFooter;
			if (host != null)
				pageFooter = (pageFooterName != null)
					? host.CreateComponent(typeof(PageFooter), pageFooterName) as PageFooter
					: host.CreateComponent(typeof(PageFooter)) as PageFooter;
			else
			{
				pageFooter = new PageFooter();
				pageFooter.Name = DefaultPagefooterName;
			}
			pageFooter._report = _report;
			pageFooter.StyleSheet = _report._styleSheet;
			if (changeService != null && member != null)
				changeService.OnComponentChanging(_report, member);
			// A report header occupies index 0 and a report footer the last index, so the page
			// bands go just inside them.
			if (SectionTypeExists(SectionType.ReportHeader))
			{
				List.Insert(1, pageHeader);
				List.Insert(List.Count - 1, pageFooter);
			}
			else
			{
				List.Insert(0, pageHeader);
				List.Add(pageFooter);
			}
			if (changeService != null)
				if (member != null) changeService.OnComponentChanged(_report, member, null, null);
		}

		/// <summary>
		/// Inserts <see cref="SectionReport.GroupHeader"/> and <see cref="SectionReport.GroupFooter"/> sections into the report.
		/// </summary>
		public void InsertGroupHF()
		{
			InsertGroupHF(null, null);
		}

		/// <summary>
		/// Inserts <see cref="SectionReport.GroupHeader"/> and <see cref="SectionReport.GroupFooter"/> sections into the report.
		/// </summary>
		/// <param name="grHeaderName">The name of the group header section.</param>
		/// <param name="grFooterName">The name of the group footer section.</param>
		public void InsertGroupHF(string grHeaderName, string grFooterName)
		{
			CheckLock();
			var detailExists = false;
			// The returned index is the detail, or else the first footer-type section, or 0. The
			// group header is inserted there, which pushes the detail to index + 1, so the footer
			// goes to index + 2. Without a detail, the footer goes to index + 1.
			var index = GetDetailSectionIndex(out detailExists);
			int gHCount = 0;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				if (List[i] is GroupHeader)
					gHCount++;
			}
			if (gHCount >= GroupsCount)
			{
				ReportException ex = new ReportException(Resources.SectionException8);
				ex.ErrorCode = ReportProcessingError.InvalidReport;
				throw ex;
			}
			var host = DesignHelper.Host;
			GroupHeader groupHeader;
			
			if (host != null)
			{
				groupHeader = (grHeaderName != null) ?
					host.CreateComponent(typeof(GroupHeader), grHeaderName) as GroupHeader :
						host.CreateComponent(typeof(GroupHeader)) as GroupHeader;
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
				groupFooter = (grFooterName != null) ?
					host.CreateComponent(typeof(GroupFooter), grFooterName) as GroupFooter :
						host.CreateComponent(typeof(GroupFooter)) as GroupFooter;
			}
			else
			{
				groupFooter = new GroupFooter();
				groupFooter.Name = grFooterName ?? GetNewSectionName(DefaultGroupfooterName);
			}
			groupFooter._report = _report;
			groupFooter.StyleSheet = _report._styleSheet;

			DesignHelper.UpdateCollection(_report, "Sections", (member) =>
				{
					List.Insert(index, groupHeader);
					if (detailExists)
						List.Insert(index + 2, groupFooter);
					else
						List.Insert(index + 1, groupFooter);
				});
		}

		private int GetDetailSectionIndex(out bool detailExists)
		{
			int count = Count;
			detailExists = false;
			for (int i = 0; i < count; i++)
			{
				if (((Section)List[i]).Type == SectionType.Detail)
				{
					detailExists = true;
				}
				if (((Section)List[i]).Type == SectionType.Detail || ((Section)List[i]).Type == SectionType.GroupFooter ||
					((Section)List[i]).Type == SectionType.PageFooter || ((Section)List[i]).Type == SectionType.ReportFooter) return i;
			}
			return 0;
		}

		/// <summary>
		/// Gets the index of the specified section.
		/// </summary>
		public int IndexOf(Section section)
		{
			return List.IndexOf(section);
		}

		/// <summary>
		/// Copies entire section collection starting at the specified index.
		/// </summary>
		/// <param name="sections">The one-dimensional section array that is the destination of the elements copied from collection.</param>
		/// <param name="index">A 32-bit integer that represents the index in array at which copying begins.</param>
		public void CopyTo(Section[] sections, int index)
		{
			List.CopyTo(sections, index);
		}

		internal int IndexOf(string name)
		{
			for (int c = 0; c < List.Count; c++)
			{
				Section s = (Section)List[c];
				if (s.Name == name) return c;
			}
			return -1;
		}

		/// <summary>
		/// Returns the prefix followed by one more than the largest numeric suffix found. For
		/// example, with "GroupHeader1" and "GroupHeader3" present, the result is "GroupHeader4".
		/// Names with non-numeric suffixes are ignored.
		/// </summary>
		private String GetNewSectionName(string prefix)
		{
			int num = 0;
			for (int c = 0; c < Count; c++)
				if (this[c].Name.StartsWith(prefix))
				{
					var numStr = this[c].Name.Substring(prefix.Length);
					int num2;
					if (int.TryParse(numStr, out num2) && num2 > num)
						num = num2;
				}
			num++;
			return prefix + num;
		}

		/// <summary>
		/// This method is for internal use only. 
		/// It is not intended to be called by your code, and may be removed in a future version.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.")]
		public string GetNewSectionName(SectionType sectionType)
		{
			var retVal = "";
			switch(sectionType)
			{
				case SectionType.GroupHeader:
					retVal = GetNewSectionName(DefaultGroupheaderName);
					break;
				case SectionType.GroupFooter:
					retVal = GetNewSectionName(DefaultGroupfooterName);
					break;
				case SectionType.PageHeader:
					retVal = DefaultPageheaderName;
					break;
				case SectionType.PageFooter:
					retVal = DefaultPagefooterName;
					break;
				case SectionType.ReportHeader:
					retVal = DefaultReportheaderName;
					break;
				case SectionType.ReportFooter:
					retVal = DefaultReportfooterName;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Removes the first occurrence of a specific section from the collection.
		/// Section is removed only if it is not inherited.
		/// </summary>
		/// <param name="section">The section to remove from the collection.</param>
		public void Remove(Section section)
		{
			var index = List.IndexOf(section);
			if (index != -1)
				RemoveSection(index);
		}

		/// <summary>
		/// Removes the section at the specified index.
		/// Section is removed only if it is not inherited.
		/// </summary>
		/// <param name="index">The zero-based index of the section to remove.</param>
		public void Remove(int index)
		{
			RemoveSection(index);
		}

		/// <summary>
		/// Removal is recorded as a designer collection change before the component is destroyed,
		/// so the undo system sees the removal first.
		/// </summary>
		private void RemoveSection(int index)
		{
			CheckLock();
			var component = (IComponent)List[index];
			DesignHelper.UpdateCollection(_report, "Sections", (member) =>
			{
				List.RemoveAt(index);
			});
			DesignHelper.DestroyComponent(component);
		}

		/// <summary>
		/// Clears the collection from not inherited sections.
		/// </summary>
		public void Clear()
		{
			CheckLock();
			DesignHelper.UpdateCollection(_report, "Sections", (member) =>
			{
				// Iterating backwards keeps the remaining indices valid while items are removed.
				// Inherited sections stay.
				for (int i = Count - 1; i >= 0; i--)
					if (!DesignHelper.IsInherited(List[i] as IComponent))
						List.RemoveAt(i);
			});
		}
		/// <summary>
		/// Determines whether a section is in the collection.
		/// </summary>
		/// <param name="section">The section to locate in the collection.</param>
		/// <returns>SectionCollection.</returns>
		public bool Contains(Section section)
		{
			return List.Contains(section);
		}

		internal bool LockShape
		{
			set
			{
				_isLocked = value;
				foreach(Section section in this)
				{
					section._bShapeLocked = value;
					ControlCollection cc = section.Controls;
					if(cc != null)
						cc._bShapeLocked = value;
				}
			}
			get { return _isLocked; }
		}

		private void CheckLock()
		{
			if (_isLocked)
			{
				ReportException re = new ReportException(Resources.SectionException9);
				re.ErrorCode = ReportProcessingError.InvalidReport;
				throw re;
			}
		}

		/// <summary>
		/// Every insertion path, including direct List calls, reapplies the report's stylesheet and
		/// raises the report and Changed notifications.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			var sec = value as Section;
			sec.StyleSheet = _report._styleSheet;
			_report.OnSectionAdded(new SectionEventArgs(sec, index));
			FireChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if (_report != null)
				_report.OnSectionRemoved(new SectionEventArgs(value as Section, index));
			FireChanged();
		}

		#region XML IO Methods

		/// <summary>
		/// Loads the band layout. The XML must be strictly nested: an optional ReportHeader, an
		/// optional PageHeader, N GroupHeaders, the Detail, N GroupFooters, then a PageFooter only
		/// if a PageHeader was present, and a ReportFooter only if a ReportHeader was present.
		/// Anything else throws. An empty Sections node resets the collection to a Detail plus page
		/// header and footer.
		/// </summary>
		internal void ReadXml(XmlNode sectionsNode)
		{
			var oldSectionCount = Count;
			var hasRH = false;
			var hasPH = false;
			var groupsCount = 0;
			var sectionsCount = sectionsNode.ChildNodes.Count;
			if (sectionsCount == 0)
			{
				DesignHelper.UpdateCollection(_report, "Sections", (member) =>
				{
					List.Clear();
					Add(SectionType.Detail, "Detail");
					InsertPageHF();
				});
				return;
			}
			var pEl = new XmlNode[sectionsCount];
			var pType = new SectionType[sectionsCount];
			var pName = new string[sectionsCount];
			for (int i = 0; i < sectionsCount; i++)
			{
				XmlNode cEl = sectionsNode.ChildNodes[i];
				var name = cEl.Attributes.GetNamedItem("Name").InnerXml;
				var type = Section.TypeNameToType(cEl.Attributes.GetNamedItem("Type").InnerXml);
				pEl[i] = cEl;
				pType[i] = type;
				pName[i] = name;
			}
			int pos = 0;
			// An empty list returned earlier, so index 0 exists here.
			if (pType[pos] == SectionType.ReportHeader)
			{
				hasRH = true;
				pos++;
			}

			if (pos < sectionsCount && pType[pos] == SectionType.PageHeader)
			{
				hasPH = true;
				pos++;
			}
			for (; pos < sectionsCount && pType[pos] == SectionType.GroupHeader; pos++)
			{
				groupsCount++;
			}
			var isValid = pos < sectionsCount && pType[pos] == SectionType.Detail;
			if (isValid)
			{
				pos++;
				for (int gro = 0; gro < groupsCount && isValid; gro++)
				{
					if (pos < sectionsCount && pType[pos] == SectionType.GroupFooter)
						pos++;
					else
						isValid = false;
				}
				if (isValid && hasPH)
				{
					if (pos < sectionsCount && pType[pos] == SectionType.PageFooter)
						pos++;
					else
						isValid = false;
				}
				if (isValid && hasRH)
				{
					if (pos < sectionsCount && pType[pos] == SectionType.ReportFooter)
						pos++;
					else
						isValid = false;
				}
				// if it is successfully parsed, we believe that the structural
				// conditions are met and we can proceed.
				isValid = isValid && pos == sectionsCount;
			}
			if (!isValid)
			{
				ReportException re = new ReportException(Resources.ARException3);
				re.ErrorCode = ReportProcessingError.InvalidReport;
				throw re;
			}

			var hasInheritedRH = false;
			var hasInheritedPH = false;
			var hasInheritedDetail = false;
			var inheritedGrHFsCount = 0;
			var localCount = List.Count;
			int lastDetailPos = 0;
			// Counts what the current (possibly inherited) collection already has, so that only
			// the difference is created or removed below.
			for(int sec = 0; sec < localCount; sec++)
			{
				switch (this[sec].Type)
				{
					case SectionType.ReportHeader:
						hasInheritedRH = true;
						continue;
					case SectionType.PageHeader:
						hasInheritedPH = true;
						continue;
					case SectionType.GroupHeader:
						inheritedGrHFsCount++;
						continue;
					case SectionType.Detail:
						hasInheritedDetail = true;
						lastDetailPos = sec;
						continue;
					case SectionType.GroupFooter:
					case SectionType.PageFooter:
					case SectionType.ReportFooter:
						if (lastDetailPos == 0)
							lastDetailPos = sec;
						continue;
				}
			}
			// In a valid symmetric layout the detail is the middle element. For example, with 7
			// elements [RH, PH, GH, Detail, GF, PF, RF], (7 - 1) / 2 = 3.
			int midpos = (pEl.Length - 1) / 2;
			DesignHelper.BeginUpdateCollection(_report, "Sections");
			if (hasInheritedDetail == false)
			{
				var detailName = pName[midpos];
				if (midpos != lastDetailPos)
					Insert(lastDetailPos, SectionType.Detail, detailName);
				else
					Add(SectionType.Detail, detailName);
			}
			if (hasRH != hasInheritedRH)
			{
				// add it at runtime if it does not exist
				if (hasRH && !hasInheritedRH)
				{
					int count = pType.Length;
					string rhName = null;
					string rfName = null;

					for (int i = 0; i < count; i++)
					{
						switch (pType[i])
						{
							case SectionType.ReportHeader:
								rhName = pName[i];
								break;
							case SectionType.ReportFooter:
								rfName = pName[i];
								break;
						}
					}

					InsertReportHF(rhName, rfName);
				}
				// delete it at runtime if it exists
				if (!hasRH && hasInheritedRH)
				{
					for (int i = Count - 1; i >= 0; i--)
					{
						var s = this[i];
						if (!DesignHelper.IsInherited(s) &&
							(s.Type == SectionType.ReportHeader || s.Type == SectionType.ReportFooter))
							Remove(s);
					}
				}
			}
			if (hasPH != hasInheritedPH)
			{
				if (hasPH && !hasInheritedPH)
				{
					int count = pType.Length;
					string phName = null;
					string pfName = null;

					for (int i = 0; i < count; i++)
					{
						switch (pType[i])
						{
							case SectionType.PageHeader:
								phName = pName[i];
								break;
							case SectionType.PageFooter:
								pfName = pName[i];
								break;
						}
					}

					InsertPageHF(phName, pfName);
				}
				if (!hasPH && hasInheritedPH)
				{
					for (int i = Count - 1; i >= 0; i--)
					{
						var s = this[i];
						if (!DesignHelper.IsInherited(s) &&
							(s.Type == SectionType.PageHeader || s.Type == SectionType.PageFooter))
							Remove(s);
					}
				}
			}
			if (inheritedGrHFsCount < groupsCount)
			{
				int pp0;
				int pOffset = 0;
				// determine the offset of the first group header in the array pType
				if (hasRH)
				{
					pOffset = hasPH ? 2 : 1;
				}
				else
				{
					pOffset = hasPH ? 1 : 0;
				}
				// Group footers mirror headers around the detail. The footer for the header at
				// pOffset + k sits at Length - 1 - (pOffset + k). For example, with 7 elements and
				// pOffset 2, header index 2 pairs with footer index 4.
				var pPos = pEl.Length - 1;
				for (pp0 = 0; pp0 < groupsCount - inheritedGrHFsCount; pp0++)
				{
					var grHeaderName = pName[pOffset + pp0];
					var grFooterName = pName[pPos - (pOffset + pp0)];
					InsertGroupHF(grHeaderName, grFooterName);
				}
			}
			else if (inheritedGrHFsCount > groupsCount)
			{
				int pp0;
				for (pp0 = 0; pp0 < Count; pp0++)
				{
					if (this[pp0].Type == SectionType.Detail)
						break;
				}
				for (int pp1 = 0; pp1 < inheritedGrHFsCount - groupsCount; pp1++)
				{
					// Surplus local groups are removed next to the detail: the footer after it,
					// then the header before it. The detail index is stepped back after removing
					// the header.
					var gh1 = List[pp0 + 1] as Section;
					if (!DesignHelper.IsInherited(gh1))
					{
						RemoveSection(pp0 + 1);
						gh1 = List[pp0 - 1] as Section;
						if (!DesignHelper.IsInherited(gh1))
						{
							RemoveSection(pp0 - 1);
							pp0--;
						}
					}
				}
			}
			sectionsCount = pEl.Length;
			//add this to give the section some unique name at runtime
			if (DesignHelper.IsDesignTime && oldSectionCount > 0)
			{
				var rnd = new Random();
				string r = rnd.Next().ToString();
				for (int i = 0; i < sectionsCount; ++i)
				{
					var nm = string.Format("section{0}{1}", r, i);
					Section sc = this[i];
					if (!DesignHelper.IsInherited(sc))
					{
						var prop = TypeDescriptor.GetProperties(this[i])["Name"];
						if (prop != null) 
							prop.SetValue(sc, nm);
					}
				}
			}
			DesignHelper.EndUpdateCollection(_report, "Sections");

			// Attributes and controls are read by position, which assumes the collection now lines
			// up one-to-one with the XML elements.
			sectionsCount = pEl.Length;
			for (int i = 0; i < sectionsCount; i++)
			{
				if (DesignHelper.IsInherited(this[i]))
					continue;
				var el = pEl[i];
				this[i].XMLReadAttributes(el);
			}
			sectionsCount = pEl.Length;
			for (int i = 0; i < sectionsCount; i++)
			{
				Section sec = this[i];
				if (DesignHelper.IsInherited(sec))
					continue;
				XmlNode el = pEl[i];
				sec.Controls.SetStyleSheet(_report._styleSheet);
				sec.Controls.ReadXml(el, _report);
			}
			FireChanged();

			// A freshly loaded layout starts unmodified.
			for (int i = 0; i < Count; i++)
				if (!DesignHelper.IsInherited(this[i]))
					this[i].SetDirty(false);
		}

		/// <summary>
		/// Writes sections in collection order. Reading accepts that order only if it follows the
		/// nesting rule checked by ReadXml.
		/// </summary>
		internal void WriteXML(XmlDocument layoutDoc)
		{
			if (layoutDoc == null)
				throw new ArgumentNullException("layoutDoc");
			XmlElement sectionsEl = layoutDoc.CreateElement("Sections");
			layoutDoc.DocumentElement.AppendChild(sectionsEl);
			int c = Count;
			for (int i = 0; i < c; i++)
			{
				var section = (Section)List[i];
				_report.VerifyReportComponentName(section);
				XmlElement sctEl = layoutDoc.CreateElement("Section");
				sectionsEl.AppendChild(sctEl);
				section.WriteXml(sctEl);
			}
		}

		#endregion

		internal void DestroyComponents()
		{
			if (DesignHelper.IsDesignTime)
			{
				foreach (Section section in this)
				{
					if (!DesignHelper.IsInherited(section))
						section.Controls.DestroyComponents(DesignHelper.Host);
				}
			}
		}
		/// <summary>
		/// While the report is being serialized inside a designer container, enumeration yields
		/// only the sections found in the container's components, rebuilt into band order.
		/// Otherwise it yields a snapshot copy, so callers may add or remove sections while
		/// iterating without invalidating the enumerator.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			IComponent report = _report;
			if (_report != null && _report.IsSerializing && report.Site != null && report.Site.Container != null)
			{
				return SectionsForSerialization(report.Site.Container.Components).GetEnumerator();
			}

			var c = new Section[List.Count];
			List.CopyTo(c, 0);
			return c.GetEnumerator();
		}
	}
}
