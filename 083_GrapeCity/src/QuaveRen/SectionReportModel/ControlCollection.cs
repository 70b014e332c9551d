/*
 * Keeps the ordered list of report controls that belong to one section and links each added
 * control to that section, its report and the current style sheet. Every add goes through
 * AddInternal, which checks the lock, the name, where cross-section controls may go, and name
 * clashes against either a designer container or the report. The CollectionBase hooks then send
 * add and remove notices to the parent section. Each public change bumps a version counter and
 * raises Changed. ReadXml clears the list and rebuilds it from "Control" elements, mapping each
 * Type attribute to a control class; WriteXml writes them back in list order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.SectionReportModel.DDNative;
using GrapeCity.QuaveRen.Document.Section;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents the collection of controls in a section.
	/// </summary>
	[EditorAttribute(
		"GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ControlsCollectionTypeEditor, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", 
		typeof(System.Drawing.Design.UITypeEditor))]
	[DescriptionRes("Desc_ControlCollection")]
	public class ControlCollection : 
		CollectionBase,
		IDisposable
	{
		#region Events
		/// <summary>
		/// Occurs when Collection has been changed.
		/// </summary>
		public event EventHandler Changed;
		#endregion

		#region Private variables
		/// <summary>
		/// This Lock variable is used to not permit changes to the collection.
		/// </summary>
		internal bool _bShapeLocked = false;
		/// <summary>
		/// Section control to which this collection is linked.
		/// </summary>
		private Section _parent = null;
		/// <summary>
		/// To prevent Disposed being called twice
		/// </summary>
		private bool _disposed = false;
		/// <summary>
		/// Style sheet to which all controls in collection will be linked.
		/// </summary>
		private MivoVia.StyleSheet _styleSheet = null;
		/// <summary>
		/// To count collection version
		/// </summary>
		private int _version;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlCollection"/> class.
		/// </summary>
		/// <param name="section">Section to assign to collection.</param>
		public ControlCollection(Section section)
		{
			_parent = section;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the collection version.
		/// </summary>
		internal int Version
		{
			// RaiseChanged increments this, so callers can keep a copy and compare it later to
			// detect changes. SetStyleSheet and Parent changes do not bump it.
			get { return _version; }
		}

		/// <summary>
		/// Sets or gets parent section.
		/// </summary>
		internal Section Parent
		{
			set
			{
				// The reference comparison skips the walk when the same section is assigned again.
				// A new section is pushed to every control so each Parent stays in step with the
				// collection.
				if (!object.ReferenceEquals(_parent, value))
				{
					_parent = value;
					foreach (ARControl c in this)
						c.Parent = _parent;
				}
			}
			get { return _parent; }
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Disposes the <see cref="T:ControlCollection"/>.
		/// </summary>
		/// <remarks>
		/// Calls Dispose(true).
		/// </remarks>
		public void Dispose()
		{
			Dispose(true);
		}
		/// <summary>
		/// Disposes the <see cref="T:ControlCollection"/>.
		/// </summary>
		/// <param name="disposing">A value indicating whether the object is disposing.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// _disposed is set only after the loop finishes, so if destroying a control
				// throws, a later call tries again.
				if (_disposed)
					return;

				IDesignerHost host = null;
				IComponentChangeService ccs = null;
				PropertyDescriptor member = null;
				// Without a sited section there is no host or change service, so controls are
				// disposed directly and no designer notices are sent.
				if (_parent != null && _parent.Site != null)
				{
					host = _parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					ccs = _parent.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					member = TypeDescriptor.GetProperties(_parent)["Controls"];
				}

				// The Changing/Changed pair around the loop reports the whole teardown to the
				// designer as one change of the section's Controls property.
				if (ccs != null)
					ccs.OnComponentChanging(_parent, member);

				// Walking from the end keeps the indexes of unvisited items valid if destroying a
				// control removes it from List.
				for (int ii = List.Count - 1; ii > -1; ii--)
				{
					ARControl control = (ARControl)List[ii];
					if (host != null)
						host.DestroyComponent(control);
					else
						control.Dispose();
				}

				if (ccs != null)
					ccs.OnComponentChanged(_parent, member, null, null);

				_disposed = true;
			}
		}
		#endregion

		#region Private methods
		// Ensures that the shape is not locked for any external changes.
		private void CheckLock()
		{
			// Every public method that changes the list calls this first, except Clear, which
			// first sends removal notices.
			if (_bShapeLocked)
			{
				ReportException rex = new ReportException(Resources.ControlsException1);
				rex.ErrorCode = ReportProcessingError.InvalidReport;
				throw rex;
			}
		}

		private void RaiseChanged()
		{
			// The version is bumped before handlers run, so a handler already reads the new value.
			// Handlers get null event args.
			_version++;
			if (Changed != null)
				Changed(this, null);
		}

		/// <summary>
		/// The stored sheet is applied to controls inserted later in OnInsertComplete, and here to
		/// those already present.
		/// </summary>
		internal void SetStyleSheet(MivoVia.StyleSheet value)
		{
			_styleSheet = value;
			for (int ii = 0; ii < List.Count; ii++)
			{
				ARControl control = (ARControl)List[ii];
				control.SetStyleSheet(_styleSheet);
			}
		}

		[DescriptionRes("Desc_ControlCollection_Contains")]
		public bool Contains(ARControl control)
		{
			return List.Contains(control);
		}

#pragma warning disable CS0612, CS0618
		/// <summary>
		/// withNameCheck false only relaxes the report's IsDuplicateName test. A designer container
		/// still rejects a name that is already taken.
		/// </summary>
		internal void AddWithoutNameCheck(ARControl control)
		{
			AddInternal(-1, control, false);
		}
#pragma warning restore CS0612, CS0618

		private void AddInternal(ARControl control)
		{
			AddInternal(-1, control, true);
		}

		private void AddInternal(int index, ARControl control, bool withNameCheck)
		{
			// The checks run in order: lock, null control, null name, then section type. A
			// CrossSectionControl reads Parent.Type, so it needs a parent section.
			CheckLock();
			if (control == null)
			{
				String sexp = Resources.ControlsException5;
				throw new Exception(sexp);
			}

			if (control.Name == null)
			{
				String sexp = Resources.ControlsException1;
				throw new Exception(String.Format(sexp, "null"));
			}

			// Cross-section controls are accepted only in Normal, GroupHeader and GroupFooter
			// sections. Any other section type throws InvalidOperationException.
			if (control is CrossSectionControl && Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.Normal && Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader && Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.GroupFooter)
                throw new InvalidOperationException(Resources.CrossSectionControlsInsertException);

			{
				IComponent oc;
				// An unsited control in a report that has a designer host is sited by adding it to
				// the host's container. An unsited report checks names through the report itself
				// instead.
				if (control.Site == null && _parent != null && _parent._report != null)
				{
					oc = _parent._report;
					if (oc.Site != null)
					{//to allow report designers adding the controls 
						IDesignerHost cr = oc.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
						if (cr != null)
						{
							// A control with an empty name is added unnamed, so the container
							// supplies the name. A non-empty name that the container already holds
							// throws before the Add call.
							if (String.Empty == control.Name)
								cr.Container.Add(control);
							else
							{
								if (cr.Container.Components[control.Name] != null)
								{
									String sexp = Resources.ControlsException4;
									throw new Exception(String.Format(sexp, control.Name));
								}
								cr.Container.Add(control, control.Name);
							}
						}
					}
					else
					{
						bool isDup = _parent._report.IsDuplicateName(control);
						if (isDup && withNameCheck)
						{
							String sexp = Resources.ControlsException4;
							throw new Exception(String.Format(sexp, control.Name));
						}
					}
				}
				else
				{
					// When the control is already sited and the report sits in the named design
					// site, adding a control that is already in both the container and this list
					// returns early and changes nothing.
					oc = _parent._report;
					if ((oc != null) && (oc.Site != null))
					{
						IDesignerHost cr = oc.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

						bool isDesignerHost = oc.Site.ToString() == "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
						if (cr != null && isDesignerHost)
						{
							IComponent dc = cr.Container.Components[control.Name];
							if (dc != null && dc == control && List.Contains(control))
								return;
						}
					}
				}
				// Parent and report are set before the insert, so OnInsertComplete and the
				// section's OnControlAdded see a fully linked control.
				control.Parent = _parent;
				control.m_theReport = _parent._report;

				// An index of -1 appends the control. Either call makes CollectionBase invoke
				// OnInsertComplete.
				if (index == -1)
					List.Add(control);
				else
					List.Insert(index, control);
			}
		}

		[DescriptionRes("Desc_ControlCollection_Add")]
		public void Add(ARControl control)
		{
			// Add raises Changed once per control. AddRange raises it once at the end, so if one
			// item throws, the earlier items stay added and no Changed is raised.
			AddInternal(control);
			RaiseChanged();
		}

		[DescriptionRes("Desc_ControlCollection_AddRange")]
		public void AddRange(ARControl[] controls)
		{
			int count = controls.Length;
			for (int ii = 0; ii < count; ii++)
			{
				ARControl control = controls[ii];
				AddInternal(control);
			}
			RaiseChanged();
		}

		[DescriptionRes("Desc_ControlCollection_Remove")]
		public void Remove(ARControl control)
		{
			CheckLock();

			// A control that is not in the list is ignored. The order is: removal from List
			// (OnRemove notifies the section), then Changed, then removal from the designer
			// container.
			int index = List.IndexOf(control);
			if (index == -1)
				return;
			List.RemoveAt(index);
			RaiseChanged();
			DestroyComponent(control);
		}

		/// <summary>
		/// Removes <see cref="ControlCollection"/>'s directly.  
		/// </summary>
		/// <param name="control"></param>
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.", false)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveNoDestroy(ARControl control)
		{
			// Same as Remove but leaves the control in the designer container, so it stays sited.
			CheckLock();

			int index = List.IndexOf(control);
			if (index == -1)
				return;
			List.RemoveAt(index);
			RaiseChanged();
		}

		[DescriptionRes("Desc_ControlCollection_RemoveAt")]
		public void RemoveAt(int index)
		{
			CheckLock();

			// Only the upper bound is tested. An index at or past Count is ignored, while a
			// negative index reaches List and throws there.
			if (index >= List.Count)
				return;

			ARControl control = List[index] as ARControl;
			List.RemoveAt(index);
			RaiseChanged();
			DestroyComponent(control);
		}

		[DescriptionRes("Desc_ControlCollection_Item")]
		public ARControl this[int index]
		{
			get
			{
				return List[index] as ARControl;
			}
		}

		[DescriptionRes("Desc_ControlCollection_Item")]
		public ARControl this[string name]
		{
			get
			{
				// The search is linear and the name comparison is case-sensitive; the first match
				// wins. If no control matches, ArgumentException is thrown.
				int count = Count;
				for (int ii = 0; ii < count; ii++)
				{
					ARControl control = (ARControl)List[ii];
					if (control.Name == name)
						return control;
				}
				throw new ArgumentException(Resources.ControlsException2, Resources.ControlsException3);
			}
		}

		[DescriptionRes("Desc_ControlCollection_Clear")]
		public void Clear()
		{
			// The section gets one removal notice per control, with that control's index, before
			// the lock check and the clear. Controls are not removed from any designer container
			// here.
			for (int ii = 0; ii < this.Count; ii++)
			{
				ARControl control = List[ii] as ARControl;
				if (_parent != null)
					_parent.OnControlRemoved(new ARControlEventArgs(control, ii));
			}
			CheckLock();
			List.Clear();
			RaiseChanged();
		}

		public void CopyTo(ARControl[] values, int index)
		{
			List.CopyTo(values, index);
		}

		public void Insert(int index, ARControl control)
		{
			int count = List.Count;
			// An index equal to Count is allowed and appends. Any other index outside 0..Count
			// throws here, before AddInternal runs.
			if (index < 0 || index > count)
				throw new ArgumentException("Index is out of bounds");

			AddInternal(index, control, true);
			RaiseChanged();
		}

		/// <summary>
		/// Appending before removing keeps the original index valid, because the copy lands after
		/// it. For example, [A,B,C] with A gives [A,B,C,A] and then [B,C,A]. The section sees an
		/// add notice and then a remove notice.
		/// </summary>
		internal void BringToFront(ARControl control)
		{
			int index = List.IndexOf(control);
			if (index != -1 && index != List.Count - 1)
			{
				List.Add(control);
				List.RemoveAt(index);
				RaiseChanged();
			}
		}

		[DescriptionRes("Desc_ControlCollection_IndexOf")]
		public int IndexOf(ARControl control)
		{
			return List.IndexOf(control);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			ARControl control = value as ARControl;
			if (control == null)
				return;

			// The back reference lets a control find its owning collection. The section is told
			// the index at which the control landed.
			control.m_parentControls = this;
			if (_styleSheet != null)
				control.SetStyleSheet(_styleSheet);
			if (_parent != null)
				_parent.OnControlAdded(new ARControlEventArgs(control, index));
		}

		protected override void OnRemove(int index, object value)
		{
			// OnRemove runs before the item leaves List, so the index still refers to the removed
			// control.
			base.OnRemove(index, value);
			if (_parent != null)
				_parent.OnControlRemoved(new ARControlEventArgs(value as ARControl, index));
		}

		protected override void OnClear()
		{
			base.OnClear();
			// OnClear runs before CollectionBase empties the list, so Count and List still hold
			// the old items. Notices are sent only when the section has a designer host.
			int count = this.Count;
			if (count < 1)
				return;
			IComponent site = _parent;
			if (site == null || site.Site == null)
				return;

			IDesignerHost host = site.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;

			for (int ii = 0; ii < count; ii++)
			{
				if (_parent != null)
					_parent.OnControlRemoved(new ARControlEventArgs(List[ii] as ARControl, ii));
			}
		}

		internal void SendToBack(ARControl control)
		{
			// Removing first and then inserting at 0 moves the control to the front of the list.
			// For example, [A,B,C] with C gives [C,A,B].
			int index = List.IndexOf(control);
			if (index != -1 && index != 0)
			{
				List.RemoveAt(index);
				List.Insert(0, control);
				RaiseChanged();
			}
		}

		internal void WriteXml(XmlElement sectionNode)
		{
			// Each control's name is checked by the report before its element is written. Parent
			// and its report must be set.
			for (int ii = 0; ii < List.Count; ii++)
			{
				ARControl control = (ARControl)List[ii];

				Parent._report.VerifyReportComponentName(control);
				XmlElement controlNode = sectionNode.OwnerDocument.CreateElement("Control");
				sectionNode.AppendChild(controlNode);
				GrapeCity.QuaveRen.Controls.Design.IPersistControl ipersist = control;
				ipersist.WriteXml(controlNode);
			}


		}


		/// <summary>
		/// With a host, the control is created as a sited component, named if a name was given.
		/// Otherwise it is created through its parameterless constructor.
		/// </summary>
		private static ARControl CreateARControl(IDesignerHost host, Type controlType, string controlName)
		{
			if (host != null)
			{
				if (controlName != null) return (ARControl)host.CreateComponent(controlType, controlName);
				return (ARControl)host.CreateComponent(controlType);
			}
			else
			{
				return (ARControl)Activator.CreateInstance(controlType);
			}
		}

		internal void ReadXml(XmlNode sectionNode, SectionReport report)
		{
			int ii;
			ARControl control;
			string ctype;
			XmlNode xmlTypeNode;
			IDesignerHost host = null;

			// Change notices are sent only when both the change service and the section's Controls
			// property were found.
			IComponent site = _parent;
			IComponentChangeService ccs = null;
			PropertyDescriptor member = null;
			if (site != null && site.Site != null)
			{
				host = site.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				ccs = site.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				member = TypeDescriptor.GetProperties(site)["Controls"];
			}

			if (ccs != null && member != null)
				ccs.OnComponentChanging(site, member);
			// Loading stays true for the whole rebuild and the finally block resets it. If an
			// exception escapes, RaiseChanged and OnComponentChanged are skipped.
			if (_parent != null)
				_parent.Loading = true;
			try
			{
				// Clearing first makes a load replace the existing controls rather than merge with
				// them.
				Clear();
				int numNodes = sectionNode.ChildNodes.Count;

				XmlNode childNode;
				for (ii = 0; ii < numNodes; ii++)
				{
					childNode = sectionNode.ChildNodes[ii];
					if (childNode.Name.CompareTo("Control") == 0)
					{
						xmlTypeNode = childNode.Attributes.GetNamedItem("Type");
						if (xmlTypeNode == null)
							continue;

						control = null;
						ctype = xmlTypeNode.Value;

						string name = null;

						XmlNode xmlNameNode = childNode.Attributes.GetNamedItem("Name");
						if (xmlNameNode != null && xmlNameNode.Value != null && xmlNameNode.Value != string.Empty)
							name = xmlNameNode.Value;

						// Type names are matched case-insensitively. "ar.frame" is skipped, the
						// data source types add no control, and unknown types become a plain
						// ARControl.
						switch (ctype.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						{
							case "ar.frame":
								continue;
							case "ar.label":
								control = CreateARControl(host, typeof(Label), name);
								break;
							case "ar.field":
								control = CreateARControl(host, typeof(TextBox), name);
								break;
							case "ar.checkbox":
								control = CreateARControl(host, typeof(CheckBox), name);
								break;
							case "ar.shape":
								control = CreateARControl(host, typeof(Shape), name);
								break;
							case "ar.pagebreak":
								control = CreateARControl(host, typeof(PageBreak), name);
								break;
							case "ar.subreport":
								control = CreateARControl(host, typeof(SubReport), name);
								break;
							case "ar.line":
								control = CreateARControl(host, typeof(Line), name);
								break;
							case "ar.image":
								control = CreateARControl(host, typeof(Picture), name);
								break;
							case "ar.barcode":
								control = CreateARControl(host, typeof(Barcode), name);
								break;
							case "ar.rtf":
								control = CreateARControl(host, typeof(RichTextBox), name);
								break;
							case "ar.customcontrol":
								control = CreateARControl(host, typeof(CustomControl), name);
								break;
							case "ar.datacontrol":
							case "ar.dao":
							case "ar.rdo":
							case "ar.xml":
								MigrateAR2DataSources(ctype, childNode, report);
								break;
							case "ar.chartcontrol":
								control = CreateARControl(host, typeof(ChartControl), name);
								control.m_theReport = report;
								break;
							case "ar.ole":
							case "ar.oleobject":
								control = CreateARControl(host, typeof(OleObject), name);
								break;
							case "ar.activex":
							case "ar.reportinfo":
								control = CreateARControl(host, typeof(ReportInfo), name);
								control.m_theReport = report;
								break;
							case "ar.crosssectionbox":
								control = CreateARControl(host, typeof(CrossSectionBox), name);
								break;
							case "ar.crosssectionline":
								control = CreateARControl(host, typeof(CrossSectionLine), name);
								break;
							default:
								if (host != null)
									control = (ARControl)host.CreateComponent(typeof(ARControl));
								else
									control = new ARControl();
								break;
						}

						if (control != null)
						{
							control.SetStyleSheet(_styleSheet);
							control.m_theReport = report;
							// Only controls whose ReadXml returns true are added. They go through
							// Add, so name checks run and Changed is raised for each one.
							if (((GrapeCity.QuaveRen.Controls.Design.IPersistControl)control).ReadXml(childNode))
							{
								control.SetStyleSheet(_styleSheet);
								Add(control);
							}
						}
					}
				} // end for
			}
			finally
			{
				if (_parent != null)
					_parent.Loading = false;
			}

			RaiseChanged();
			if (ccs != null && member != null)
				ccs.OnComponentChanged(site, member, null, null);
		}
		private static void MigrateAR2DataSources(string controlType, XmlNode controlNode, SectionReport report)
		{
			// Matching here is case-sensitive, unlike the switch. Only the exact spellings AR.XML
			// and AR.DataControl create a data source; other spellings, such as ar.dao or ar.rdo,
			// do nothing.
			if (controlType == "AR.XML")
			{
				GrapeCity.QuaveRen.Data.XMLDataSource xmlds = new GrapeCity.QuaveRen.Data.XMLDataSource();
				string value = null;
				// Resetting value before each read keeps one element's text from carrying into the
				// next property if ReadString leaves the reference unchanged.
				XmlNames.ReadString(controlNode, "FileURL", ref value);
				xmlds.FileURL = value;
				value = null;
				XmlNames.ReadString(controlNode, "RecordsetPattern", ref value);
				xmlds.RecordsetPattern = value;
				report.DataSource = xmlds;
			}
			else if (controlType == "AR.DataControl")
			{
				GrapeCity.QuaveRen.Data.OleDBDataSource oledbds = new GrapeCity.QuaveRen.Data.OleDBDataSource();
				string value = null;
				XmlNames.ReadString(controlNode, "ConnectionString", ref value);
				oledbds.ConnectionString = value;
				value = null;
				XmlNames.ReadString(controlNode, "RecordSource", ref value);
				oledbds.SQL = value;
				report.DataSource = oledbds;
			}
		}

		internal void SetReport()
		{
			// Each control is repointed at the parent section's report, so Parent must be set.
			foreach (ARControl c in List)
			{
				c.m_theReport = Parent._report;
			}
		}

		internal void DestroyComponents(IDesignerHost host)
		{
			if (host == null)
				return;
			// This does nothing without a host. Walking backwards keeps the remaining indexes
			// valid if destroying a control shrinks the list.
			for (int ii = List.Count - 1; ii > -1; ii--)
				host.DestroyComponent(List[ii] as ARControl);
		}

		private void DestroyComponent(ARControl control)
		{//DestroyComponent will throw exception if site is not initialized. We don't need to do this for non-designer
			// Controls are removed from the container only when the report sits in the named
			// design site. The container lookup is by name, not by reference.
			if (_parent == null || _parent._report == null)
				return;
			
			IComponent site = _parent._report;
			if (site == null || site.Site == null) return;
			if (site.Site.ToString() != "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite") return;
			IDesignerHost host = site.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

			if (host == null)
				return;
			if (host.Container.Components[control.Name] != null)
				host.Container.Remove(control);
        }
		#endregion
    }
}
