/*
 * Holds the ordered sections of a SectionReport and keeps them in band order: report header, page
 * header, group headers, detail, group footers, page footer, report footer. While the report is
 * initializing, Add puts sections into a buffer list, and the InitializationCompleted handler
 * merges that buffer into the live list in band order. The paired Insert*HF methods create
 * header/footer pairs, through the designer host when the report is sited, and wrap each change in
 * component-change notifications. ReadXml checks a serialized layout's order, reshapes the current
 * list to match it, and then loads each section's attributes and controls, while WriteXML writes
 * each section out. A lock flag blocks structural changes, and every completed insert or removal
 * notifies the report and raises Changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Detail = GrapeCity.QuaveRen.SectionReportModel.Detail;
using GroupFooter = GrapeCity.QuaveRen.SectionReportModel.GroupFooter;
using GroupHeader = GrapeCity.QuaveRen.SectionReportModel.GroupHeader;
using PageFooter = GrapeCity.QuaveRen.SectionReportModel.PageFooter;
using PageHeader = GrapeCity.QuaveRen.SectionReportModel.PageHeader;
using ReportFooter = GrapeCity.QuaveRen.SectionReportModel.ReportFooter;
using ReportHeader = GrapeCity.QuaveRen.SectionReportModel.ReportHeader;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// A collection containing section instances.
	/// </summary>
	public class SectionCollection : CollectionBase, IDisposable, IEnumerable
	{
		/// <summary>
		/// Makes Dispose run its body once; a second call does nothing.
		/// </summary>
		private bool _disposed = false;
		private readonly SectionReport _report;
		/// <summary>
		/// Holds the sections passed to Add while _report.Initializing is true. A fresh list
		/// replaces it on each InitializationStarted, and OnReportInitializationCompleted merges it
		/// into the live list.
		/// </summary>
		private IList<Section> _initializingCollection = new List<Section>();

		/// <summary>
		/// Maximum number of groups
		/// </summary>
		internal const int GroupsCount = 32;

		/// <summary>
		/// Subscribes to the report's initialization events so buffered sections can be merged;
		/// Dispose removes both handlers. A null report throws.
		/// </summary>
		internal SectionCollection(SectionReport report)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			_report = report;
			_report.InitializationStarted += OnReportInitializationStarted;
			_report.InitializationCompleted += OnReportInitializationCompleted;
		}

		/// <summary>
		/// Disposes the item contained in the collection.
		/// </summary>
		public void Dispose()
		{
			if(!_disposed)
			{
				_disposed = true;

				if (_report != null)
				{
					_report.InitializationStarted -= OnReportInitializationStarted;
					_report.InitializationCompleted -= OnReportInitializationCompleted;
				}

				if(_initializingCollection != null)
				{
					// Iterates over a copy because removing items from the list it is enumerating
					// would make the enumerator throw.
					foreach(var s in new List<Section>(_initializingCollection))
					{
						_initializingCollection.Remove(s);
						s.Dispose();
					}
				}

				// Goes through GetEnumerator, which returns a snapshot array or, while
				// serializing, the serialization subset.
				foreach(GrapeCity.QuaveRen.SectionReportModel.Section section in this)
				{
					section.Dispose();
				}
			}
		}

		/// <summary>
		/// Merges the buffered sections into the live list. The first pass records which
		/// single-instance sections already exist and where the detail is, or where it would go.
		/// The second pass inserts each buffered section at its band position and moves detailIndex
		/// forward whenever an insert lands before it.
		/// </summary>
		private void OnReportInitializationCompleted(object sender, SectionReport.InitializationCompletedEventArgs e)
		{
			if (_initializingCollection == null || _initializingCollection.Count == 0)
				return;

			var detailIndex = -1;
			var groupHeaderIndex = -1;
			bool detailExists = false;
			bool reportFooterExists = false;
			bool reportHeaderExists = false;
			bool pageHeaderExist = false;
			bool pageFooterExist = false;

			// Get current layout state
			for (int i = 0; i < Count; i++)
			{
				switch (this[i].Type)
				{
					case SectionType.ReportHeader:
						reportHeaderExists = true;
						break;
					case SectionType.PageHeader:
						pageHeaderExist = true;
						break;
					// Get the index of detail
					case SectionType.Detail:
						detailIndex = i;
						detailExists = true;
						break;
					case SectionType.PageFooter:
						pageFooterExist = true;
						break;
					case SectionType.ReportFooter:
						reportFooterExists = true;
						break;
				}
				// Get the index of group header
				if (this[i].Type == SectionType.GroupFooter || this[i].Type == SectionType.PageFooter || this[i].Type == SectionType.ReportFooter)
				{
					// With no detail seen yet, the first footer-type section marks the detail
					// slot. For example, [PageHeader, PageFooter] gives detailIndex 1.
					if (detailIndex == -1)
					{
						detailIndex = 0;
						if (i > 0)
							detailIndex = i;
					}
				}
			}
			// With no detail and no footer, the slot is the end of the list, or 0 when the list is
			// empty.
			if (detailIndex == -1 && Count > 0)
				detailIndex = Count;
			else if (detailIndex == -1)
				detailIndex = 0;

			//At first need to prepare current layout
			if (detailExists && e.UseLocalDetail)
			{
				// With UseLocalDetail, the existing detail is dropped so that the buffered detail
				// takes its place.
				base.List.RemoveAt(detailIndex);
				detailExists = false;
			}

			//Prepare collection of sections for processing, by changing sections order and adding if needed
			var sectionsCount = _initializingCollection.Count;
			// Sections are processed in buffer order, so the insert positions depend on that order
			// as well as on type. Duplicates of single-instance types are ignored.
			for (int i = 0; i < sectionsCount; i++)
			{
				Section section = _initializingCollection[i];
				switch (section.Type)
				{
					case SectionType.ReportHeader:
						if (!reportHeaderExists)
						{
							// Report header must be first
							Insert(0, section);
							//Detail index is changed, need to increase
							detailIndex += 1;
							reportHeaderExists = true;
						}
						break;
					case SectionType.PageHeader:
						if (!pageHeaderExist)
						{
							// The page header goes right after the report header when there is
							// one, otherwise first.
							int reportHeaderIndex = reportHeaderExists ? 1 : 0;
							Insert(reportHeaderIndex, section);
							detailIndex += 1;
							pageHeaderExist = true;
						}
						break;
					case SectionType.GroupHeader:
						// Each group header goes directly before the detail slot, and the slot
						// then moves down. The first buffered header therefore ends up outermost.
						Insert(detailIndex, section);
						detailIndex += 1;
						break;
					case SectionType.Detail:
						if (!detailExists)
						{
							Insert(detailIndex, section);
							detailExists = true;
							// Group footers start directly after the newly placed detail.
							groupHeaderIndex = detailIndex + 1;
						}
						break;
					case SectionType.GroupFooter:
						{
							// With no detail placed yet, footers start at the detail slot. With a
							// detail already in the list, they start just after it. Each footer is
							// then placed after the previous one.
							if (groupHeaderIndex == -1 && !detailExists)
								groupHeaderIndex = detailIndex;
							if ((groupHeaderIndex == -1) && detailExists) // if detailExists in colection and group header doesn't ...
								groupHeaderIndex = detailIndex + 1;
							Insert(groupHeaderIndex, section);
							groupHeaderIndex += 1;
							break;
						}
					case SectionType.PageFooter:
						if (!pageFooterExist)
						{
							// The page footer goes before the report footer, which is assumed to
							// be the last element, or at the end otherwise.
							if (reportFooterExists)
								Insert(Count - 1, section);
							else
								Add(section);
							pageFooterExist = true;
						}
						break;
					case SectionType.ReportFooter:
						if (!reportFooterExists)
						{
							Add(section);
							reportFooterExists = true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Starts a new buffer for each initialization cycle.
		/// </summary>
		private void OnReportInitializationStarted(object sender, EventArgs e)
		{
			_initializingCollection = new List<Section>();
		}

		/// <summary>
		/// Created on first use from the report.
		/// </summary>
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
		/// Builds the list written during designer serialization: only sections that match a
		/// non-inherited component in the container, rebuilt in band order. When the report is not
		/// a master report, a Detail slot is filled by the first Detail section among the
		/// components, which may be a different instance from the one in the list.
		/// </summary>
		private ICollection SectionsForSerialization(ICollection localComponents)
		{
			// Counts the headers placed so far, so the next group header or detail goes right
			// after them.
			int sectionIndex = 0; // current insert index

			// Holds the position for the next group footer, set just after the detail once the
			// detail is placed.
			int insertDetailAt = -1; // if groups exist, need to insert details after group header

			// how much sections exist
			bool reportHeaderExists = false,
				pageHeaderExists = false,
				detailExists = false,
				pageFooterExists = false,
				reportFooterExists = false;

			var sections = new ArrayList();

			for(int i = 0; i < Count; i++)
			{
				GrapeCity.QuaveRen.SectionReportModel.Section section = List[i] as GrapeCity.QuaveRen.SectionReportModel.Section;
				bool exists = false;

				// search section between the other sections
				foreach(IComponent component in localComponents)
				{
					// An inherited component does not count as a match here, so inherited sections
					// are left out of the result.
					if(section == component && !DesignHelper.IsInherited(component))
					{
						exists = true;
						break;
					}
					// search in the list of inherited detail sections
					var detail = component as GrapeCity.QuaveRen.SectionReportModel.Section;
					if (section.Type == SectionType.Detail && detail != null && (detail).Type == SectionType.Detail && !_report.MasterReport)
					{
						section = detail; // refer to local section and add it 
						exists = true; 
						break;
					}
				}
				// add the section to collection
				if(exists)
				{
					switch(section.Type)
					{
						case SectionType.ReportHeader:
							// The continue statements skip further copies of single-instance
							// types.
							if(reportHeaderExists) continue;
							sections.Insert(0,section);
							sectionIndex++;
							reportHeaderExists = true;
							break;
						case SectionType.PageHeader:
							if(pageHeaderExists) continue;
							if (reportHeaderExists)
								sections.Insert(1, section);
							else
								sections.Insert(0, section);
							sectionIndex++;
							pageHeaderExists = true;
							break;
						case SectionType.GroupHeader:
							sections.Insert(sectionIndex, section);
							sectionIndex++;
							break;
						case SectionType.Detail:
							if(detailExists) continue;
							sections.Insert(sectionIndex, section);
							detailExists = true;
							// For example, with local sections [RH, GH1, D, GF1, RF]: RH goes at 0
							// (sectionIndex 1), GH1 at 1 (sectionIndex 2), D at 2 (next footer at
							// 3), GF1 at 3, and RF is appended.
							insertDetailAt = sectionIndex + 1;
							break;
						case SectionType.GroupFooter:
							// A group footer that comes before any detail starts at the current
							// header position.
							if (insertDetailAt == -1 && !detailExists)
								insertDetailAt = sectionIndex;
							sections.Insert(insertDetailAt, section);
							insertDetailAt++;
							break;
						case SectionType.PageFooter:
							if(pageFooterExists) continue;
							// The page footer goes before the report footer, which is always
							// appended last.
							if(reportFooterExists)
								sections.Insert(sections.Count - 1, section);
							else
								sections.Add(section);
							pageFooterExists = true;
							break;
						case SectionType.ReportFooter:
							if(reportFooterExists) continue;
							sections.Add(section);
							reportFooterExists = true;
							break;
					}
				}
			}
			return sections;
		}

		/// <summary>
		/// Each section goes through Add, so during initialization they are buffered.
		/// </summary>
		internal void AddRange(params GrapeCity.QuaveRen.SectionReportModel.Section[] sections)
		{
			foreach (GrapeCity.QuaveRen.SectionReportModel.Section section in sections)
				Add(section);
		}

		/// <summary>
		/// Adds a section to the collection.
		/// </summary>
		/// <param name="type">SectionType</param>
		/// <param name="name">Section name</param>
		/// <returns>The added detail section</returns>
		public GrapeCity.QuaveRen.SectionReportModel.Section Add(SectionType type, string name)
		{
			// Creates and appends through Insert(int, SectionType, string), which does not check
			// Initializing. The new section therefore goes straight into the live list even during
			// initialization.
			CheckLock();

			GrapeCity.QuaveRen.SectionReportModel.Section section = Insert(Count, type, name);
		section.StyleSheet = _report._styleSheet;
			return section;
		}

		/// <summary>
		/// Adds a section to the collection.
		/// </summary>
		/// <param name="section">The section to be added.</param>
		/// <returns></returns>
		public int Add(GrapeCity.QuaveRen.SectionReportModel.Section section)
		{
			// Returns -1 when the section is buffered during initialization, otherwise the index
			// it gets in the list. Report wiring happens in both cases.
			CheckLock();
			int ret = -1;

			section.StyleSheet = _report._styleSheet;

			if (!_report.Initializing)
				ret = List.Add(section);
			else
				_initializingCollection.Add(section);

			section._report = _report;
			section.Controls.SetReport();

			return ret;
		}
		/// <summary>
		/// Insert an already existent section at a specific position
		/// </summary>
		/// <param name="index"></param>
		/// <param name="section"></param>
		public void Insert(int index, GrapeCity.QuaveRen.SectionReportModel.Section section)
		{
			CheckLock();
			section._report = _report;
			// A section already in the list is moved. Removing it first raises SectionRemoved and
			// then SectionAdded, and Changed fires twice.
			if(List.Contains(section))
			{
				int currentIndex = List.IndexOf(section);
				if(currentIndex != index)
				{
					object obj = List[currentIndex];
					List.RemoveAt(currentIndex);
					// The index is clamped after the removal. For example, with three sections and
					// the section at 0, Insert(3, s) removes it (Count is 2) and puts it last at
					// 2. Negative indexes are not clamped, and List.Insert throws for them.
					if(index > Count)
                        index = Count;
					List.Insert(index, section);
				}
			}
			else
			{
				section.StyleSheet = _report._styleSheet;
				if(index > Count)
                    index = Count;
				List.Insert(index, section);
			}
			section.Controls.SetReport();
		}

		private T CreateSection<T>(string name) where T : Section, new()
		{
			// With a designer host, the host creates the component so the designer can register
			// it, and a null name lets the host pick one. Without a host the plain constructor is
			// used.
			IDesignerHost host = _report != null ? ((IComponent)_report).Site?.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
			T section;
			if (host != null)
				section = name == null ? (T)host.CreateComponent(typeof(T)) : (T)host.CreateComponent(typeof(T), name);
			else
				section = new T();
			return section;
		}

		/// <summary>
		/// Insert a new section at a specific position
		/// </summary>
		public GrapeCity.QuaveRen.SectionReportModel.Section Insert(int index, SectionType type, string name)
		{
			// Unlike the Insert overload that takes a section, this one neither clamps index nor
			// merges into the initialization buffer.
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
					// Counts existing group headers. Creating a header when GroupsCount (32)
					// already exist throws, so a 33rd group header is rejected.
					int k = 0;
					for (int i = 0, count = Count; i < count; ++i)
					{
						if (List[i] is GroupHeader)
							++k;
					}
					if (k >= SectionCollection.GroupsCount)
						throw new ReportException(Resources.SectionException5)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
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
					throw new ReportException(Resources.SectionException6)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
			}

			// Name is assigned in every case, including when it is null after the host has picked
			// a name.
			section.Name = name;
			section._report = _report;
			section.Controls.SetReport();
			section.StyleSheet = _report._styleSheet;
			List.Insert(index, section);
			return section;
		}

		/// <summary>
		/// Raises Changed with null event arguments.
		/// </summary>
		internal void FireChanged()
		{
			if (Changed != null)
				Changed(this, null);
		}

		/// <summary>
		/// Gets a section by index from the collection.
		/// </summary>
		public GrapeCity.QuaveRen.SectionReportModel.Section this[int index]
		{
			get
			{
				return (GrapeCity.QuaveRen.SectionReportModel.Section)List[index];
			}
		}

		/// <summary>
		/// Gets a section by name from the collection.
		/// </summary>
		public GrapeCity.QuaveRen.SectionReportModel.Section this[string name]
		{
			get
			{
				// Returns the first section whose name equals name (ordinal, case-sensitive), or
				// null.
				foreach(GrapeCity.QuaveRen.SectionReportModel.Section section in this)
					if(section.Name == name)
						return section;
				return null;
			}
		}

		private bool SectionTypeExists(SectionType type)
		{
			foreach (GrapeCity.QuaveRen.SectionReportModel.Section aSection in this)
			{
				if (aSection.Type == type) return true;
			}

			return false;
		}

		private void InsertReportHF(string reportHeaderName, string reportFooterName)
		{
			CheckLock();

			// Does nothing if a report header exists; the footer is not checked.
			if (SectionTypeExists(SectionType.ReportHeader))
			{
				return;
			}

			IDesignerHost host = _report != null ? ((IComponent)_report).Site?.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
			GrapeCity.QuaveRen.SectionReportModel.Section section;

			var cms = host != null ? host.GetService(typeof(IComponentChangeService)) as IComponentChangeService : null;
			// The report's Sections property descriptor is what the change service reports as
			// changing, so the designer treats the insertion as one edit.
			var el = TypeDescriptor.GetProperties(_report)["Sections"];
			if (host != null)
				section = reportHeaderName == null ? host.CreateComponent(typeof(ReportHeader)) as GrapeCity.QuaveRen.SectionReportModel.Section : host.CreateComponent(typeof(ReportHeader), reportHeaderName) as GrapeCity.QuaveRen.SectionReportModel.Section;
			else
			{
				section = new ReportHeader();
				section.Name = SectionCollection.DefaultReportheaderName;
			}

			section._report = _report;
			section.StyleSheet = _report._styleSheet;
			// The change service is notified after the header is created and before the list is
			// modified, and OnComponentChanged follows after the footer is appended. The header
			// goes at 0 and the footer at the end.
			if (cms != null && el != null)
			{
				cms.OnComponentChanging(_report, el);
			}
			List.Insert(0, section);
			if (host != null)
				section = reportFooterName == null ? host.CreateComponent(typeof(ReportFooter)) as GrapeCity.QuaveRen.SectionReportModel.Section : host.CreateComponent(typeof(ReportFooter), reportFooterName) as GrapeCity.QuaveRen.SectionReportModel.Section;
			else
			{
				section = new ReportFooter();
				section.Name = SectionCollection.DefaultReportfooterName;
			}

			section._report = _report;
			section.StyleSheet = _report._styleSheet;
			List.Add(section);
			if (cms != null && el != null)
			{
				cms.OnComponentChanged(_report, el, null, null);
			}
		}

		/// <summary>
		/// Inserts a new ReportHeader/ReportFooter pair.
		/// </summary>
		public void InsertReportHF()
		{
			this.InsertReportHF(null, null);
		}

		/// <summary>
		/// Inserts a new PageHeader/PageFooter pair.
		/// </summary>
		public void InsertPageHF()
		{
			this.InsertPageHF(null, null);
		}

		private void InsertPageHF(string pageHeaderName, string pageFooterName)
		{
			CheckLock();

			if (SectionTypeExists(SectionType.PageHeader))
			{
				return;
			}

			IDesignerHost host = null;
			IComponentChangeService cms = null;
			var sections = _report;
			if (sections != null && ((IComponent)sections).Site != null)
			{
				host = ((IComponent)sections).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
					cms = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
			var el = TypeDescriptor.GetProperties(_report)["Sections"];

			GrapeCity.QuaveRen.SectionReportModel.Section section = null;
			if (host != null)
				section = pageHeaderName == null ? host.CreateComponent(typeof(PageHeader)) as GrapeCity.QuaveRen.SectionReportModel.Section : host.CreateComponent(typeof(PageHeader), pageHeaderName) as GrapeCity.QuaveRen.SectionReportModel.Section;
			else
			{
				section = new PageHeader();
				section.Name = SectionCollection.DefaultPageheaderName;
			}

			section._report = _report;
			section.StyleSheet = _report._styleSheet;

			GrapeCity.QuaveRen.SectionReportModel.Section section2;
			if (host != null)
				section2 = pageFooterName == null ? host.CreateComponent(typeof(PageFooter)) as GrapeCity.QuaveRen.SectionReportModel.Section : host.CreateComponent(typeof(PageFooter), pageFooterName) as GrapeCity.QuaveRen.SectionReportModel.Section;
			else
			{
				section2 = new PageFooter();
				section2.Name = SectionCollection.DefaultPagefooterName;
			}

			section2._report = _report;
			section2.StyleSheet = _report._styleSheet;
			if (cms != null && el != null)
			{
				cms.OnComponentChanging(_report, el);
			}
			// A report header is taken to mean a report footer sits last. For example, [RH, D, RF]
			// becomes [RH, PH, D, RF] and then [RH, PH, D, PF, RF].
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
			if (cms != null && el != null)
			{
				cms.OnComponentChanged(_report, el, null, null);
			}
		}

		/// <summary>
		/// Inserts a new GroupHeader/GroupFooter pair.
		/// </summary>
		public void InsertGroupHF()
		{
			this.InsertGroupHF(null, null);
		}

		/// <summary>
		/// Insert a new group header/footer pair in the layout with specific names
		/// </summary>
		public void InsertGroupHF(string grHeaderName, string grFooterName)
		{
			// Inserts a header/footer pair directly around the detail, so the new group becomes
			// the innermost one. For example, [PH, GH1, D, GF1, PF] gives index 2, the header goes
			// at 2 and the footer at 4, which yields [PH, GH1, GH2, D, GF2, GF1, PF].
			GroupHeader groupHeader;
			GroupFooter groupFooter;
			CheckLock();

			bool detailExists = false;
			// detailExists is true exactly when the returned index is the detail itself, so the
			// footer skips over it.
			int index = GetDetailSectionIndex(out detailExists);

			int groupCh = 0;
			for (int i = 0, count = Count; i < count; ++i)
			{
				if (this.List[i] is GroupHeader)
					++groupCh;
			}
			if (groupCh >= SectionCollection.GroupsCount)
				throw new ReportException(Resources.SectionException8)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			IDesignerHost host = DesignHelper.Host;
			if (host != null)
			{
				groupHeader = grHeaderName == null ? host.CreateComponent(typeof(GroupHeader)) as GroupHeader : host.CreateComponent(typeof(GroupHeader), grHeaderName) as GroupHeader;
			}
			else
			{
				groupHeader = new GroupHeader();
				groupHeader.Name = grHeaderName ?? GetNewSectionName(SectionCollection.DefaultGroupheaderName);
			}

			groupHeader._report = _report;
			groupHeader.StyleSheet = _report._styleSheet;

			if (host != null)
				groupFooter = grFooterName == null ? host.CreateComponent(typeof(GroupFooter)) as GroupFooter : host.CreateComponent(typeof(GroupFooter), grFooterName) as GroupFooter;
			else
			{
				groupFooter = new GroupFooter();
				groupFooter.Name = grFooterName ?? GetNewSectionName(SectionCollection.DefaultGroupfooterName);
			}

			groupFooter._report = _report;
			groupFooter.StyleSheet = _report._styleSheet;

			// The list changes run inside UpdateCollection, and both sections are created and
			// wired before that. Without a host, null names become the next numbered default.
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				List.Insert(index, groupHeader);
				if (detailExists)
					List.Insert(index + 2, groupFooter);
				else
					List.Insert(index + 1, groupFooter);
			});
		}

		/// <summary>
		/// Returns the index of the first Detail, GroupFooter, PageFooter or ReportFooter. It
		/// returns 0 when there is none; for example, [RH, PH] gives 0.
		/// </summary>
		private int GetDetailSectionIndex(out bool detailExists)
		{
			int count = Count;
			detailExists = false;
			for (int index = 0; index < count; ++index)
			{
				if (((Section)List[index]).Type == SectionType.Detail)
					detailExists = true;
				if (((Section)List[index]).Type == SectionType.Detail || 
					((Section)List[index]).Type == SectionType.GroupFooter ||
					((Section)List[index]).Type == SectionType.PageFooter ||
					((Section)List[index]).Type == SectionType.ReportFooter)
					return index;
			}
			return 0;
		}

		/// <summary>
		/// Returns the index of a specified  section in the collection.
		/// </summary>
		/// <returns>The idex of the section</returns>
		public int IndexOf(GrapeCity.QuaveRen.SectionReportModel.Section section)
		{
			return List.IndexOf(section);
		}

		/// <summary>
		/// Copies the collection into an array.
		/// </summary>
		/// <param name="sections"></param>
		/// <param name="index"></param>
		public void CopyTo(GrapeCity.QuaveRen.SectionReportModel.Section[] sections, int index)
		{
			List.CopyTo(sections, index);
		}

		/// <summary>
		/// Returns the index of the first section with that name, or -1.
		/// </summary>
		internal int IndexOf(string name)
		{
			for(int i = 0; i < List.Count; i++)
				if(((GrapeCity.QuaveRen.SectionReportModel.Section)List[i]).Name == name)
					return i;
			return -1;
		}

		/// <summary>
		/// Returns prefix plus one more than the highest numeric suffix found. For example,
		/// prefix+"1" and prefix+"3" give prefix+"4", and no matches give prefix+"1".
		/// </summary>
		private string GetNewSectionName(string prefix)
		{
			int max = 0;
			for (int i = 0; i < Count; i++)
			{
				int num;
				// Names with a non-numeric or empty suffix fail TryParse and are ignored.
				if (this[i].Name.StartsWith(prefix) && Int32.TryParse(this[i].Name.Substring(prefix.Length), out num))
				{
					if (num > max)
						max = num;
				}
			}
			max++;
			return prefix + max;
		}
		/// <summary>
		/// For internal using only
		/// </summary>
		/// <param name="sectionType"></param>
		/// <returns></returns>
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.", false), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public string GetNewSectionName(SectionType sectionType)
		{
			// Group headers and footers get numbered names, while page and report sections get
			// their fixed default names. Detail and any other type return an empty string.
			var res = "";
			switch (sectionType)
			{
				case SectionType.GroupHeader:
					res = GetNewSectionName(SectionCollection.DefaultGroupheaderName);
					break;
				case SectionType.GroupFooter:
					res = GetNewSectionName(SectionCollection.DefaultGroupfooterName);
					break;
				case SectionType.PageHeader:
					res = SectionCollection.DefaultPageheaderName;
					break;
				case SectionType.PageFooter:
					res = SectionCollection.DefaultPagefooterName;
					break;
				case SectionType.ReportHeader:
					res = SectionCollection.DefaultReportheaderName;
					break;
				case SectionType.ReportFooter:
					res = SectionCollection.DefaultReportfooterName;
					break;
			}
			return res;
		}
		
		/// <summary>
		/// Removes a section from the collection.
		/// </summary>
		/// <param name="section">The section to be removed.</param>
		public void Remove(GrapeCity.QuaveRen.SectionReportModel.Section section)
		{
			// Does nothing if the section is not in the list.
			int i = List.IndexOf(section);
			if(i != -1)
				RemoveSection(i);
		}

		/// <summary>
		/// Removes a section from the collection by index.
		/// </summary>
		/// <param name="index"></param>
		public void Remove(int index)
		{
			// No range check here; an index out of range throws when the list is read.
			RemoveSection(index);
		}

		private void RemoveSection(int index)
		{
			CheckLock();
			IComponent section = (IComponent)List[index];
			// The section is read before the removal, removed inside the designer update, and then
			// destroyed as a component.
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				List.RemoveAt(index);
			} );
			DesignHelper.DestroyComponent(section);

		}
		/// <summary>
		/// Removes all the sections.
		/// </summary>
		public void Clear()
		{
			CheckLock();
			DesignHelper.UpdateCollection(_report, "Sections", delegate
			{
				// Walks backward so that removals do not shift indexes still to be visited.
				// Inherited sections stay, and the removed ones are not destroyed.
				for (int i = Count - 1; i >= 0; --i)
				{
					if (!DesignHelper.IsInherited(List[i] as IComponent))
						List.RemoveAt(i);
				}
			} );
		}
		
		/// <summary>
		/// Determine whether the collection contains a specific section.
		/// </summary>
		/// <param name="section">The section to be located.</param>
		/// <returns></returns>
		public bool Contains(GrapeCity.QuaveRen.SectionReportModel.Section section)
		{
			return List.Contains(section);
		}

		/// <summary>
		/// private var to indicate if current are fixed and no more band could be added or removed
		/// used for data binding where indexes are fixed.
		/// </summary>
		private bool _isLocked = false;
		/// <summary>
		/// Setting the flag also sets the lock on every section and on each section's controls.
		/// While it is set, CheckLock makes Add, Insert, the Insert*HF methods, RemoveSection and
		/// Clear throw.
		/// </summary>
		internal bool LockShape
		{
			get
			{
				return _isLocked;
			}
			set
			{
				_isLocked = value;
				foreach (GrapeCity.QuaveRen.SectionReportModel.Section section in this)
				{
					section._bShapeLocked = value;
					var controlCollection = section.Controls;
					if (controlCollection != null)
						controlCollection._bShapeLocked = value;
				}
			}
		}

		private void CheckLock()
		{
			if(_isLocked)
				throw new ReportException(Resources.SectionException9)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
		}

		/// <summary>
		/// Gets fired when a section is added to the collection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			// Runs for every List insert, including the merge of buffered sections. It reapplies
			// the report stylesheet, raises the report's SectionAdded, and then Changed.
			base.OnInsertComplete(index, value);
			(value as GrapeCity.QuaveRen.SectionReportModel.Section).StyleSheet = _report._styleSheet;
			_report.OnSectionAdded(new SectionEventArgs((GrapeCity.QuaveRen.SectionReportModel.Section)value, index));
			FireChanged();
		}
		
		/// <summary>
		/// Gets fired when a section is removed from the collection.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			// Skips the report notification when there is no report, but Changed still fires.
			if(_report != null)
        		_report.OnSectionRemoved(new SectionEventArgs((GrapeCity.QuaveRen.SectionReportModel.Section)value, index));
			FireChanged();
		}

		/// <summary>
		/// Reads the xml of sections.
		/// </summary>
		/// <param name="sectionsNode">The xml node.</param>
		internal void ReadXml(XmlNode sectionsNode)
		{
			// The count before loading decides later whether existing sections are renamed.
			int oldCount = Count;
			int hfCount = 0;
			bool isReportHF = false;
			bool isPageHF = false;
			int numOfSectionNodes = sectionsNode.ChildNodes.Count;
			// An empty Sections node resets the layout to [PageHeader, Detail, PageFooter] with
			// the detail named "Detail". List.Clear goes through OnClear/OnClearComplete rather
			// than OnRemoveComplete, so no SectionRemoved events are raised for the cleared
			// sections.
			if (numOfSectionNodes == 0)
			{
				DesignHelper.UpdateCollection(_report, "Sections", delegate
				{
					List.Clear();
					Add(SectionType.Detail, "Detail");
					InsertPageHF();
				});
				return;
			}

			// Names and types go into arrays parallel to the nodes. They must match the pattern
			// [ReportHeader] [PageHeader] GroupHeader×n Detail GroupFooter×n [PageFooter]
			// [ReportFooter], with each footer present exactly when its header is and nothing
			// after. Any other order throws ARException3.
			XmlNode[] sectionNodes = new XmlNode[numOfSectionNodes];
			SectionType[] sectionTypes = new SectionType[numOfSectionNodes];
			string[] sectionNames = new string[numOfSectionNodes];

			// Each node needs Name and Type attributes. If one is missing, GetNamedItem returns
			// null and reading InnerXml fails.
			for (int i = 0; i < numOfSectionNodes; i++)
			{
				XmlNode sectionNode = sectionsNode.ChildNodes[i];
				string strSectionName = sectionNode.Attributes.GetNamedItem("Name").InnerXml;
				SectionType nSectionType = Section.TypeNameToType(sectionNode.Attributes.GetNamedItem("Type").InnerXml);
				sectionNodes[i] = sectionNode;
				sectionTypes[i] = nSectionType;
				sectionNames[i] = strSectionName;
			}

			// Validate the types and order of xml nodes
			int index = 0;
			// Check for "ReportHeader"
			if (sectionTypes[index] == SectionType.ReportHeader)
			{
				isReportHF = true;
				index++;
			}
			// Check for "PageHeader"
			if (index < sectionTypes.Length && sectionTypes[index] == SectionType.PageHeader)
			{
				isPageHF = true;
				index++;
			}

			// Check for "GroupHeader"
			while (index < numOfSectionNodes && sectionTypes[index] == SectionType.GroupHeader)
			{
				// The number of group headers read here is the number of group footers required
				// after the detail.
				hfCount++;
				index++;
			}

			// Check for "Detail"
			if (sectionTypes[index] == SectionType.Detail)
			{
				// A Detail must come right after the headers.
				index++;

				// Check for "GroupFooter"
				if (hfCount > 0)
					for (int i = 0; i < hfCount; i++)
						if (index < numOfSectionNodes && sectionTypes[index] == SectionType.GroupFooter)
							index++;
						else
							throw new ReportException(Resources.ARException3)
							{
								ErrorCode = ReportProcessingError.InvalidReport
							};
				// Check for "PageFooter"
				if (isPageHF)
					if (index < numOfSectionNodes && sectionTypes[index] == SectionType.PageFooter)
						index++;
					else
						throw new ReportException(Resources.ARException3)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
				// Check for "ReportFooter"
				if (isReportHF)
					if (index < numOfSectionNodes && sectionTypes[index] == SectionType.ReportFooter)
						index++;
					else
						throw new ReportException(Resources.ARException3)
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
			}
			else
			{
				throw new ReportException(Resources.ARException3)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}

			// All nodes must be read.
			if (index != numOfSectionNodes)
				throw new ReportException(Resources.ARException3)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};

			// Get current status of report
			// Is there ReportHeader section?
			bool isCurrentReportHF = false;
			// Is there PageHeader section?
			bool isCurrentPageHF = false;
			// Is there Detail section?
			bool isCurrentDetail = false;
			// Scans the current list. detailIndex becomes the detail position or the first
			// footer-type position, and 0 stands for both "none" and "index 0".
			int detailIndex = 0;
			int currentHFCount = 0;
			int currentCount = List.Count;
			for (index = 0; index < currentCount; index++)
			{
				switch (this[index].Type)
				{
					case SectionType.ReportHeader:
						isCurrentReportHF = true;
						break;
					case SectionType.PageHeader:
						isCurrentPageHF = true;
						break;
					case SectionType.GroupHeader:
						currentHFCount++;
						break;
					case SectionType.Detail:
						isCurrentDetail = true;
						detailIndex = index;
						break;
					case SectionType.GroupFooter:
					case SectionType.PageFooter:
					case SectionType.ReportFooter:
						if (detailIndex == 0) { detailIndex = index; }
						break;
					default:
						break;
				}
			}

			// Define where to put default Detail section
			int detailNodeIndex = (sectionNodes.Length - 1) / 2;
			// Structural changes up to EndUpdateCollection are grouped as one designer update of
			// Sections.
			DesignHelper.BeginUpdateCollection(_report, "Sections");

			// Start sections setting
			// Should Add Detail?
			if (!isCurrentDetail)
			{
				// A valid layout is symmetric around the detail, so node (n-1)/2 is the detail
				// node. For example, 7 nodes give index 3.
				string detailName = sectionNames[detailNodeIndex];
				if (detailIndex != 0)
					Insert(detailIndex, SectionType.Detail, detailName);
				else
					Add(SectionType.Detail, detailName);
			}
			// Should Add ReportHF?
			if (isReportHF && !isCurrentReportHF)
			{
				// Takes the report header and footer names from the layout, and InsertReportHF
				// places them at the start and end.
				int sectionTypesLength = sectionTypes.Length;
				string reportHeaderName = null;
				string reportFooterName = null;
				for (int i = 0; i < sectionTypesLength; i++)
				{
					switch (sectionTypes[i])
					{
						case SectionType.ReportHeader:
							reportHeaderName = sectionNames[i];
							break;
						case SectionType.ReportFooter:
							reportFooterName = sectionNames[i];
							break;
						default:
							break;
					}
				}
				InsertReportHF(reportHeaderName, reportFooterName);
			}
			else if (!isReportHF)
			{
				// The layout has no report header, so the current non-inherited report header and
				// footer are removed, walking backward.
				if (isCurrentReportHF)
					for (index = Count - 1; index >= 0; --index)
					{
						Section section = this[index];
						if (DesignHelper.IsInherited(section))
							continue;
						var remove = section.Type == SectionType.ReportHeader || section.Type == SectionType.ReportFooter;
						if (remove)
							Remove(section);
					}
			}
			// Should Add PageHF?
			if (isPageHF && !isCurrentPageHF)
			{
				int sectionTypesLength = sectionTypes.Length;
				string pageHeaderName = null;
				string pageFooterName = null;
				for (int i = 0; i < sectionTypesLength; i++)
				{
					switch (sectionTypes[i])
					{
						case SectionType.PageHeader:
							pageHeaderName = sectionNames[i];
							break;
						case SectionType.PageFooter:
							pageFooterName = sectionNames[i];
							break;
						default:
							break;
					}
				}
				InsertPageHF(pageHeaderName, pageFooterName);
			}
			else if (!isPageHF)
			{
				if (isCurrentPageHF)
					for (index = Count - 1; index >= 0; --index)
					{
						Section section = this[index];
						if (DesignHelper.IsInherited(section))
							continue;
						var remove = section.Type == SectionType.PageHeader || section.Type == SectionType.PageFooter;
						if (remove)
							Remove(section);
					}
			}
			// Should Add HFs?
			if (hfCount > currentHFCount)
			{
				// hfsIndex counts the leading report and page header nodes, so node hfsIndex+k is
				// the k-th group header and its mirror from the end is the matching footer.
				int hfsIndex = 0;
				if (isReportHF & isPageHF)
					hfsIndex = 2;
				else if (isReportHF | isPageHF)
					hfsIndex = 1;
				else
					hfsIndex = 0;

				int sectionNodesLastIndex = sectionNodes.Length - 1;

				for (index = 0; index < hfCount - currentHFCount; index++)
				{
					// For example, with 7 nodes including a report header and a page header,
					// hfsIndex is 2 and the last index is 6. For k=0 the header name comes from
					// node 2 and the footer name from node 4.
					string grNameHeader = sectionNames[hfsIndex + index];
					string grNameFooter = sectionNames[sectionNodesLastIndex - (hfsIndex + index)];
					InsertGroupHF(grNameHeader, grNameFooter);
				}
			}
			else if (hfCount < currentHFCount)
			{
				// there are HFs, but there are GH or GF before/after detail
				for(index = 0; index < Count; index++)
				{
					// Finds the detail, and then removes the innermost pairs, the section just
					// after the detail and the one just before it, skipping inherited ones.
					if(this[index].Type == SectionType.Detail)
						break;
				}
				for(int i = 0; i < currentHFCount - hfCount; i++)
				{
					// For example, [GH1, GH2, D, GF2, GF1] with one target group: index is 2, GF2
					// at 3 is removed, then GH2 at 1, leaving [GH1, D, GF1].
					var g1 = List[index+1] as Section;
					if (DesignHelper.IsInherited(g1))
					{
						continue;
					}
					RemoveSection(index+1);
					var g2 = List[index-1] as Section;
					if (DesignHelper.IsInherited(g2))
					{
						continue;
					}
					RemoveSection(index-1);
					index--;
				}
			}

			int sectionNodesLength = sectionNodes.Length;
			// At design time, when sections existed before, the first n sections get temporary
			// names built from a random prefix. This keeps the names the XML attributes are about
			// to assign from clashing with the old ones. The names are set through the property
			// descriptor so the designer sees the change.
			if (DesignHelper.IsDesignTime && oldCount > 0)
			{
				// Reset names to avoid new and old sections name conflict
				string prefix = (new Random()).Next().ToString();
				for (index = 0; index < sectionNodesLength; index++)
				{
					string name = String.Format("section{0}{1}", prefix, index);
					Section section = this[index];
					if (DesignHelper.IsInherited(section))
						continue;
					var prop = TypeDescriptor.GetProperties(this[index])["Name"];
					if (prop != null) prop.SetValue(section, name);
				}
			}
			DesignHelper.EndUpdateCollection(_report, "Sections");

			// Read sections properties
			for (index = 0; index < sectionNodesLength; index++)
			{
				// Pairs list position i with node i, which relies on the reshaping above having
				// left the list in the same band order as the nodes. Inherited sections keep their
				// own attributes.
				if (DesignHelper.IsInherited(this[index]))
					continue;
				XmlNode sectionNode = sectionNodes[index];
				this[index].XMLReadAttributes(sectionNode);
			}

			// Read sections controls
			sectionNodesLength = sectionNodes.Length;
			for (index = 0; index < sectionNodesLength; index++)
			{
				// Controls are read in a separate pass after every section's attributes are
				// loaded, and each section's controls get the report stylesheet first.
				Section section = this[index];
				if (DesignHelper.IsInherited(section))
					continue;
				XmlNode sectionNode = sectionNodes[index];
				section.Controls.SetStyleSheet(_report._styleSheet);
				section.Controls.ReadXml(sectionNode, _report);
			}

			// After one Changed notification, non-inherited sections are marked clean so that the
			// freshly loaded layout counts as unmodified.
			FireChanged();

			for (index = 0; index < Count; index++)
			{
				if (!DesignHelper.IsInherited(this[index]))
					this[index].SetDirty(false);
			}
		}

		internal void WriteXML(XmlDocument layoutDoc)
		{
			// Appends a Sections element under the document element, with one Section child per
			// section in list order.
			if (layoutDoc == null)
				throw new ArgumentNullException(nameof(layoutDoc));
			XmlElement root = layoutDoc.CreateElement("Sections");
			layoutDoc.DocumentElement.AppendChild(root);
			// Reads List directly, so the serialization filtering in GetEnumerator does not apply
			// here.
			for (int i = Count, index = 0; index < i; index++)
			{
				Section section = (Section)List[index];
				// The report checks each section's component name before the section writes
				// itself.
				_report.VerifyReportComponentName(section);
				XmlElement node = layoutDoc.CreateElement("Section");
				root.AppendChild(node);
				section.WriteXml(node);
			}
		}			

		internal void DestroyComponents()
		{
			// Only at design time, and only for non-inherited sections: their controls are
			// destroyed through the host, while the sections themselves are not.
			if(DesignHelper.IsDesignTime)
			{
				foreach(GrapeCity.QuaveRen.SectionReportModel.Section section in this)
				{
					if(!DesignHelper.IsInherited(section))
					{
						section.Controls.DestroyComponents(DesignHelper.Host);
					}
				}
			}
		}

	/// <summary>
	/// Returns an enumerator that iterates throw the collection.
	/// </summary>
	/// <returns></returns>
	public IEnumerator GetEnumerator()
		{
			// While the report is serializing inside a sited container, enumeration yields the
			// filtered, reordered list from SectionsForSerialization.
			var component = _report;
			if (_report != null && _report.IsSerializing && (component as IComponent).Site != null && (component as IComponent).Site.Container != null)
			{
				return SectionsForSerialization((component as IComponent).Site.Container.Components).GetEnumerator();
			}
			else
			{
				// Otherwise it returns a snapshot array, so changing the collection during a
				// foreach, as Dispose and LockShape could, does not break the enumeration.
				var sections = new GrapeCity.QuaveRen.SectionReportModel.Section[List.Count];
				List.CopyTo(sections, 0);
				return sections.GetEnumerator();
			}
		}

		/// <summary>
		/// Occurs when a section is added, removed, or when a section is reordered in the collection.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// The default heights are parsed from resource strings with the invariant culture, so the
		/// decimal separator does not depend on the current culture.
		/// </summary>
		internal static readonly float DEFAULT_PAGEHF_HEIGHT = float.Parse(Resources.DefaultPageHeaderFooterHeight, System.Globalization.CultureInfo.InvariantCulture);
		internal static readonly float DEFAULT_GROUPHF_HEIGHT = float.Parse(Resources.DefaultGroupHeaderFooterHeight, System.Globalization.CultureInfo.InvariantCulture);
		internal static readonly float DEFAULT_REPORTHF_HEIGHT = float.Parse(Resources.DefaultReportHeaderFooterHeight, System.Globalization.CultureInfo.InvariantCulture);
		internal bool m_bPrintDetailFlag;
		private DesignTimeHelper _designTimeHelper;

		/// <summary>
		/// Default names used when no designer host names the sections, and as the numbering
		/// prefixes for group headers and footers.
		/// </summary>
		private static readonly string DefaultPageheaderName = Resources.DefaultPageHeaderName;
		private static readonly string DefaultPagefooterName = Resources.DefaultPageFooterName;
		private static readonly string DefaultReportheaderName = Resources.DefaultReportHeaderName;
		private static readonly string DefaultReportfooterName = Resources.DefaultReportFooterName;
		private static readonly string DefaultGroupheaderName = Resources.DefaultGroupHeaderName;
		private static readonly string DefaultGroupfooterName = Resources.DefaultGroupFooterName;
	}
}
