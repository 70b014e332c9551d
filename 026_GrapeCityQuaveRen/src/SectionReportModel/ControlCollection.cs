/*
 * Holds the ordered controls of one section and keeps each control's parent section, report,
 * back-reference and style sheet in step with that section. Every addition goes through
 * AddInternal, which refuses changes while the shape lock is set, refuses null or unnamed
 * controls, and refuses cross-section controls outside header sections. It also registers unsited
 * controls with the report's designer container when there is one. Each public mutation bumps a
 * version counter and raises Changed, while the CollectionBase hooks pass add and remove
 * notifications to the parent section. ReadXml rebuilds the list from "Control" XML nodes,
 * choosing a control type from the Type attribute, and WriteXml writes the controls back in list
 * order.
 */
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections.Generic;

	using MivoVia;

	/// <summary>
	/// Collection of the controls contained in a section.
	/// </summary>
	[DescriptionRes("Desc_ControlCollection")]
	[Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ControlsCollectionTypeEditor, "
	 + "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
	public class ControlCollection :
		CollectionBase,
		System.IDisposable
	{
		/// <summary>
		/// When true, CheckLock makes Add, AddRange, Insert, Remove, RemoveNoDestroy, RemoveAt,
		/// Clear and ReadXml throw; BringToFront and SendToBack do not check it. Nothing in this
		/// class sets it.
		/// </summary>
		internal bool _bShapeLocked = false;
		private Section _parent = null;
		private bool _disposed = false;
		/// <summary>
		/// Last value passed to SetStyleSheet; it is applied to each control as it is inserted and
		/// again around each control's ReadXml.
		/// </summary>
		private MivoVia.StyleSheet _styleSheet;
		/// <summary>
		/// Only RaiseChanged increments this, so a caller can keep an old value and compare it to
		/// detect any change made since.
		/// </summary>
		int _version;
		internal int Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>A <see cref="ControlCollection"/> has been changed by adding, removing or moving 
		/// some <see cref="ARControl"/>class Controls or by changing the position of some 
		/// <see cref="ARControl"/> class Controls in the collection.</summary>
		public event EventHandler Changed;
		/// <summary>
		/// Default constructor for ARControlCollection
		/// </summary>
		/// <param name="section">Parent Section of all Controls in this collection</param>
		public ControlCollection(Section section)
		{
			_parent = section;
		}

		/// <summary>
		/// Setting a different section pushes it to every contained control; assigning the current
		/// value touches nothing.
		/// </summary>
		internal Section Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if (_parent != value)
				{
					_parent = value;
					foreach (ARControl control in this)
					{
						control.Parent = _parent;
					}
				}
			}
		}
		/// <summary>
		/// IDisposable
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Runs at most once and only for disposing == true. Under a sited parent it brackets the
		/// work with component changing/changed notifications and destroys each control through the
		/// designer host so the designer forgets it; otherwise it just disposes each control.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_disposed) return;
				PropertyDescriptor modifiedProperty = null;
				IDesignerHost host = null;
				IComponentChangeService cc = null;
				if (_parent != null && _parent.Site != null)
				{
					host = _parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					cc = _parent.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					modifiedProperty = TypeDescriptor.GetProperties(_parent)["Controls"];
				}
				if (cc != null)
				{
					cc.OnComponentChanging(_parent, modifiedProperty);
				}
				// Walks from the last index down, so indexes not yet visited stay valid even if
				// destroying a control takes it out of this list.
				for (int i = List.Count - 1; i > -1; i--)
				{
					ARControl c = (ARControl)this.List[i];
					if (host != null)
					{
						host.DestroyComponent(c);
					}
					else
					{
						c.Dispose();
					}
				}
				if (cc != null)
				{
					cc.OnComponentChanged(_parent, modifiedProperty, null, null);
				}
				_disposed = true;
			}
		}

		private void CheckLock()
		{
			if (_bShapeLocked)
			{
				throw new ReportException(Resources.ControlsException1)
				{
					ErrorCode = ReportProcessingError.InvalidReport
				};
			}
		}
		/// <summary>
		/// The version is bumped even when nobody subscribes to Changed; subscribers receive null
		/// event args.
		/// </summary>
		private void RaiseChanged()
		{
			_version++;
			if (Changed != null)
			{
				this.Changed(this, null);
			}
		}

		/// <summary>
		/// Overwrites the style sheet of every current control, including with null.
		/// </summary>
		internal void SetStyleSheet(MivoVia.StyleSheet value)
		{
			_styleSheet = value;
			for (int i = 0; i < this.List.Count; i++)
			{
				ARControl ctl = this.List[i] as ARControl;
				ctl.SetStyleSheet(_styleSheet);
			}
		}

		/// <summary>
		/// Checks whether the collection contains the specified control.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Contains")]
		public bool Contains(ARControl control)
		{
			return this.List.Contains(control);
		}

		/// <summary>
		/// Skips only the IsDuplicateName test used when the report has no site; a name clash
		/// inside a designer container still throws. Unlike Add, it raises no Changed.
		/// </summary>
		internal void AddWithoutNameCheck(ARControl control)
		{
			AddInternal(-1, control, false);
		}

		private void AddInternal(ARControl control)
		{
			AddInternal(-1, control, true);
		}

		/// <summary>
		/// An index of -1 appends and any other index inserts there. The checks run in order: lock,
		/// null control, null name, cross-section placement, then name uniqueness. A failure at any
		/// step leaves the list unchanged.
		/// </summary>
		private void AddInternal(int index, ARControl control, bool withNameCheck)
		{
			CheckLock();

			//does not allow adding a null control
			if (control == null)
			{
				throw new Exception(Resources.ControlsException5);
			}

			if (control.Name == null)
			{
				throw new Exception(string.Format(Resources.ControlsException1, "null"));
			}

			// Cross-section controls may only live in ReportHeader, PageHeader or GroupHeader
			// sections.
			if (control is CrossSectionControl && this.Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.ReportHeader && this.Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader && this.Parent.Type != GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader)
			{
				throw new System.InvalidOperationException(Resources.CrossSectionControlsInsertException);
			}
			IComponent reportContainer;
			IDesignerHost designerHost;
			// For an unsited control in a section that belongs to a report: under a designer host,
			// a control with an empty name is added to the container without a name, and a named
			// control is added under that name, throwing if the container already holds a
			// component with that name.
			if (((IComponent)control).Site == null && _parent != null && _parent._report != null)
			{
				reportContainer = _parent._report;
				if (reportContainer.Site != null)
				{
					designerHost =
					reportContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

					// Add control to DesignerHost.Container so that control can access Report (Site not set) and
					// can call DesignerHost.CreateComponent method
					if (designerHost != null)
					{
						if (string.Empty == control.Name)
						{
							designerHost.Container.Add(control);
						}
						else if (designerHost.Container.Components[control.Name] != null)
						{
							throw new Exception(string.Format(Resources.ControlsException4, control.Name));
						}
						else
						{
							designerHost.Container.Add(control, control.Name);
						}
					}
				}
				else if (_parent._report.IsDuplicateName(control) && withNameCheck)
				{
					throw new Exception(string.Format(Resources.ControlsException4, control.Name));
				}
			}
			else
			{
				// The control is already sited, or there is no report. Under a designer host whose
				// site's string form equals the named DesignSite type, re-adding a control that is
				// already in the container under its name and already in this list returns
				// silently instead of adding it twice.
				reportContainer = _parent._report;
				if (reportContainer != null && reportContainer.Site != null)
				{
					designerHost = reportContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					bool designerHostIsNotNull = designerHost != null;
					bool designerHostFromDesignerIsCorrect = reportContainer.Site.ToString() == "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";

					if (designerHostIsNotNull && designerHostFromDesignerIsCorrect)
					{
						var oldControl = designerHost.Container.Components[control.Name];
						if (oldControl != null && oldControl == control && List.Contains(control))
							return;
					}
				}
			}

			// Parent and report are assigned before the list changes, so the OnInsertComplete
			// callback fired by List.Add or List.Insert sees a fully wired control.
			control.Parent = this._parent;
			control.m_theReport = this._parent._report;

			if (index == -1)
			{
				List.Add(control);
			}
			else
			{
				List.Insert(index, control);
			}
		}

		/// <summary>
		/// Add new Control to the collection.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Add")]
		public void Add(ARControl control)
		{
			AddInternal(control);
			RaiseChanged();
		}

		/// <summary>
		/// Add a range of controls.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_AddRange")]
		public void AddRange(ARControl[] controls)
		{
			// Raises Changed once for the whole batch. If one control fails validation, the
			// controls added before it stay in the list and no Changed is raised.
			foreach (ARControl c in controls)
			{
				AddInternal(c);
			}
			RaiseChanged();
		}

		/// <summary>
		/// Remove the specified control from the collection.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Remove")]
		public void Remove(ARControl control)
		{
			// An absent control is ignored. Otherwise the order is: OnRemove notifies the section,
			// Changed fires, then DestroyComponent takes the control out of the designer
			// container.
			CheckLock();
			int index = List.IndexOf(control);
			if (index == -1)
			{
				return;
			}
			List.RemoveAt(index);
			RaiseChanged();
			DestroyComponent(control);
		}

		/// <summary>
		/// Remove the specified control from the collection, though do not destroy it.
		/// This allows the control to be added elsewhere while the designer continues to track it.
		/// </summary>
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RemoveNoDestroy(ARControl control)
		{
			// Same as Remove but skips DestroyComponent, so the control stays registered with the
			// designer and can be added to another collection.
			CheckLock();
			int index = List.IndexOf(control);
			if (index == -1)
			{
				return;
			}
			List.RemoveAt(index);
			RaiseChanged();
		}

		/// <summary>
		/// Remove the specified index from the collection.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_RemoveAt")]
		public void RemoveAt(int index)
		{
			CheckLock();
			// An index at or past Count is silently ignored; a negative index reaches List and
			// throws ArgumentOutOfRangeException.
			if (index >= List.Count)
			{
				return;
			}
			ARControl control = List[index] as ARControl;
			// Remove the specified index.
			List.RemoveAt(index);
			RaiseChanged();
			DestroyComponent(control);
		}

		/// <summary>
		/// Find a control with the specified index from the collection
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Item")]
		public ARControl this[int index]
		{
			get
			{
				return List[index] as ARControl;
			}
		}

		/// <summary>
		/// Gets a reference to a ARControl class Control given a specific name 
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Item")]
		public ARControl this[string name]
		{
			// Linear scan that returns the first control whose name is equal by string equality
			// (case-sensitive). It throws ArgumentException when no control matches.
			get
			{
				int nCount = this.Count;
				for (int i = 0; i < nCount; i++)
				{
					ARControl control = (ARControl)this.List[i];
					if (control.Name == name) return control;
				}
				throw new ArgumentException(Resources.ControlsException2, Resources.ControlsException3);
			}
		}

		/// <summary>
		/// Remove all the controls from the collection.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_Clear")]
		public void Clear()
		{
			// Sends a removal notification for each control before the lock check and before
			// CollectionBase clears the list. Controls are not destroyed in the designer.
			for (int i = 0; i < this.Count; i++)
			{
				ARControl ctl = List[i] as ARControl;
				if (_parent != null) _parent.OnControlRemoved(new ARControlEventArgs(ctl, i));
			}
			CheckLock();
			List.Clear();
			RaiseChanged();
		}

		/// <summary>
		/// Copy the contents of the collection to an array.
		/// </summary>
		public void CopyTo(ARControl[] values, int index)
		{
			List.CopyTo(values, index);
		}

		/// <summary>
		/// Insert the control in the desired index.
		/// </summary>
		public void Insert(int index, ARControl control)
		{
			// Count itself is a valid index and appends; for example, with 3 controls, indexes 0
			// to 3 are accepted and 4 throws.
			int nCount = List.Count;
			if (index < 0 || index > nCount)
			{
				throw new ArgumentException("Index is out of bounds");
			}
			AddInternal(index, control, true);
			RaiseChanged();
		}

		/// <summary>
		/// Appends first, then removes the old slot. Because that slot is below the end, the
		/// appended copy is untouched: [A,B,C] with B becomes [A,B,C,B], then [A,C,B]. The section
		/// sees an add notification and then a remove notification.
		/// </summary>
		internal void BringToFront(ARControl control)
		{
			int index = List.IndexOf(control);
			if ((index != -1) && (index != List.Count - 1))
			{
				List.Add(control);
				List.RemoveAt(index);
				RaiseChanged();
			}
		}

		/// <summary>
		/// Returns the index of the specified control in the collection.
		/// </summary>
		[DescriptionRes("Desc_ControlCollection_IndexOf")]
		public int IndexOf(ARControl control)
		{
			return this.List.IndexOf(control);
		}

		/// <summary>
		/// Called after an element is added. (Overridden from CollectionBase)
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ARControl c = value as ARControl;
			if (c == null) return;
			c.m_parentControls = this;
			if (_styleSheet != null)
			{
				c.SetStyleSheet(_styleSheet);
			}
			if (_parent != null) _parent.OnControlAdded(new ARControlEventArgs(c, index));
		}

		/// <summary>
		/// Called when an element is removed. (Overridden from CollectionBase)
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			base.OnRemove(index, value);
			if (_parent != null) _parent.OnControlRemoved(new ARControlEventArgs(value as ARControl, index));
		}
		/// <summary>
		/// Called when all elements have been removed from collection
		/// </summary>
		protected override void OnClear()
		{
			base.OnClear();
			int nCount = Count;
			if (nCount < 1) return;
			IComponent reportContainer = _parent;
			if (reportContainer == null || reportContainer.Site == null)
				return;
			var designerHost = reportContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
				return;
			for (int i = 0; i < nCount; i++)
			{
				if (_parent != null) _parent.OnControlRemoved(new ARControlEventArgs(List[i] as ARControl, i));
			}
		}

		/// <summary>
		/// Removes, then reinserts at index 0: [A,B,C] with C becomes [A,B], then [C,A,B].
		/// </summary>
		internal void SendToBack(ARControl control)
		{
			int index = List.IndexOf(control);
			if ((index != -1) && (index != 0))
			{
				List.RemoveAt(index);
				List.Insert(0, control);
				RaiseChanged();
			}
		}

		/// <summary>
		/// Each control's name is verified against the report, and its "Control" element is
		/// appended to the section node before the control writes into it. The bool result of the
		/// control's write is discarded.
		/// </summary>
		internal void WriteXml(XmlElement sectionNode)
		{
			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				ARControl control = (ARControl)List[i];
				Parent._report.VerifyReportComponentName(control);
				XmlElement controlNode = sectionNode.OwnerDocument.CreateElement("Control");
				sectionNode.AppendChild(controlNode);
				_ = ((IPersistControl)control).WriteXml(controlNode);
			}
		}

		/// <summary>
		/// Create the ARControl
		/// </summary>
		private static ARControl CreateARControl(IDesignerHost host, Type controlType, string controlName)
		{
			ARControl control;
			if (host != null)
			{
				control = controlName != null
						? (ARControl)host.CreateComponent(controlType, controlName)
						: (ARControl)host.CreateComponent(controlType);
			}
			else
			{
				control = (ARControl)Activator.CreateInstance(controlType);
			}
			return control;
		}

		/// <summary>
		/// Order matters: a changing notification, then Loading is set, the list is cleared and
		/// rebuilt, Loading is reset in finally even on exceptions, and Changed plus the changed
		/// notification follow only after a successful rebuild.
		/// </summary>
		internal void ReadXml(XmlNode sectionNode, SectionReport report)
		{
			int nodes;
			IDesignerHost host = null;
			IComponent reportContainer = _parent;
			IComponentChangeService cc = null;
			PropertyDescriptor modifiedProperty = null;
			if (reportContainer != null && reportContainer.Site != null)
			{
				host =
				reportContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				cc =
				reportContainer.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				modifiedProperty = TypeDescriptor.GetProperties(reportContainer)["Controls"];
			}
			if (cc != null && modifiedProperty != null)
				cc.OnComponentChanging(reportContainer, modifiedProperty);



			if (_parent != null)
			{
				_parent.Loading = true;
			}
			try
			{
				// Throws if the shape lock is set, before any node is read.
				Clear();
				nodes = sectionNode.ChildNodes.Count;
				for (int i = 0; i < nodes; i++)
				{
					XmlNode node = sectionNode.ChildNodes[i];
					// Only child elements named exactly "Control" with a Type attribute are read;
					// other nodes are skipped.
					if (node.Name.CompareTo("Control") == 0)
					{
						XmlNode attribute = node.Attributes.GetNamedItem("Type");

						if (attribute != null)
						{
							ARControl control = null;
							string controlType = attribute.Value;

							string controlName = null;
							XmlNode nameAttribute = node.Attributes.GetNamedItem("Name");
							// An empty Name attribute is treated like a missing one, so
							// CreateARControl uses the nameless creation overload.
							if (nameAttribute != null && nameAttribute.Value != null &&
								nameAttribute.Value != string.Empty)
							{
								controlName = nameAttribute.Value;
							}

							// Matching is case-insensitive. "ar.frame" produces no control, the
							// data-control entries produce no control but may set the report's
							// data source, and unrecognised types become a plain ARControl.
							switch (controlType.ToLower(CultureInfo.InvariantCulture))
							{
								case "ar.frame":
									break;
								case "ar.label":
									control = CreateARControl(host, typeof(Label), controlName);
									break;
								case "ar.field":
									control = CreateARControl(host, typeof(TextBox), controlName);
									break;
								case "ar.checkbox":
									control = CreateARControl(host, typeof(CheckBox), controlName);
									break;
								case "ar.shape":
									control = CreateARControl(host, typeof(Shape), controlName);

									break;

								case "ar.pagebreak":
									control = CreateARControl(host, typeof(PageBreak), controlName);

									break;

								case "ar.subreport":
									control = CreateARControl(host, typeof(SubReport), controlName);

									break;

								case "ar.line":
									control = CreateARControl(host, typeof(Line), controlName);

									break;
								case "ar.image":
									control = CreateARControl(host, typeof(Picture), controlName);

									break;
								case "ar.barcode":
									control = CreateARControl(host, typeof(Barcode), controlName);

									break;
								case "ar.rtf":
									control = CreateARControl(host, typeof(RichTextBox), controlName);

									break;
								case "ar.customcontrol":
									control = CreateARControl(host, typeof(CustomControl), controlName);
									break;
									// AR2 migration data controls
								case "ar.datacontrol":
								case "ar.dao":
								case "ar.rdo":
								case "ar.xml":
									MigrateAR2DataSources(controlType, node, report);
									break;

								case "ar.chartcontrol":
									control = CreateARControl(host, typeof(ChartControl), controlName);
									control.m_theReport = report;
									break;
								case "ar.ole":
								case "ar.oleobject":
									control = CreateARControl(host, typeof(OleObject), controlName);
									break;

								case "ar.activex":
								case "ar.reportinfo":
									control = CreateARControl(host, typeof(ReportInfo), controlName);
									control.m_theReport = report;
									break;
								case "ar.crosssectionbox":
									control = CreateARControl(host, typeof(CrossSectionBox), controlName);
									break;
								case "ar.crosssectionline":
									control = CreateARControl(host, typeof(CrossSectionLine), controlName);
									break;
								default:
									if (host != null)
									{
										control = (ARControl)host.CreateComponent(typeof(ARControl));
									}
									else
									{
										control = new ARControl();
									}

									break;

							}


							// The style sheet is applied before and after the control reads its
							// XML. The control is added only when its ReadXml returns true, and
							// Add runs the usual name checks and raises Changed for each control.
							if (control != null)
							{
								control.SetStyleSheet(_styleSheet);
								control.m_theReport = report;
								if (((IPersistControl)(control)).ReadXml(node))
								{
									control.SetStyleSheet(_styleSheet);
									Add(control);
								}
							}
						}
					}
				}
			}
			finally
			{
				if (_parent != null)
				{
					_parent.Loading = false;
				}
			}
			RaiseChanged();

			if (cc != null && modifiedProperty != null)
				cc.OnComponentChanged(reportContainer, modifiedProperty, null, null);
		}
		/// <summary>
		/// Compares case-sensitively against "AR.XML" and "AR.DataControl", so other casings and
		/// the "ar.dao"/"ar.rdo" entries change nothing. Each match replaces report.DataSource, so
		/// the last matching node wins.
		/// </summary>
		private static void MigrateAR2DataSources(string controlType, XmlNode controlNode, SectionReport report)
		{
			if (controlType == "AR.XML")
			{
				GrapeCity.QuaveRen.Data.XMLDataSource dbControl = new GrapeCity.QuaveRen.Data.XMLDataSource();
				string dataSourceProperty = null;
				XmlNames.ReadString(controlNode, "FileURL", ref dataSourceProperty);
				dbControl.FileURL = dataSourceProperty;

				dataSourceProperty = null;
				XmlNames.ReadString(controlNode, "RecordsetPattern", ref dataSourceProperty);
				dbControl.RecordsetPattern = dataSourceProperty;
				report.DataSource = dbControl;
			}
			else if (controlType == "AR.DataControl")
			{
				Data.OleDBDataSource dbControl = new GrapeCity.QuaveRen.Data.OleDBDataSource();
				string dataSourceProperty = null;
				XmlNames.ReadString(controlNode, "ConnectionString", ref dataSourceProperty);
				dbControl.ConnectionString = dataSourceProperty;

				dataSourceProperty = null;
				XmlNames.ReadString(controlNode, "RecordSource", ref dataSourceProperty);
				dbControl.SQL = dataSourceProperty;
				report.DataSource = dbControl;
			}
		}

		/// <summary>
		/// Rewires every control to the parent section's report; it requires a non-null parent.
		/// </summary>
		internal void SetReport()
		{
			foreach (ARControl ctl in List)
			{
				ctl.m_theReport = this._parent._report;
			}
		}

		/// <summary>
		/// Destroys the components of the control collection.
		/// </summary>
		/// <param name="host">host to use</param>
		internal void DestroyComponents(IDesignerHost host)
		{
			// A null host does nothing; otherwise the host destroys every control, last index
			// first.
			if (host == null) return;
			for (int i = List.Count - 1; i > -1; i--)
			{
				host.DestroyComponent(List[i] as ARControl);
			}
		}

		/// <summary>
		/// Tells the host to destroy the passed ARControl, which will remove it from the designer when they exist and doesn't
		/// have an affect when they don't.
		/// </summary>
		/// <param name="control">ARControl to destroy</param>
		private void DestroyComponent(ARControl control)
		{
			// Acts only under a report site whose string form equals the named DesignSite type,
			// with a designer host available. It removes the control from the container only when
			// a component with the control's name is present there.
			if (_parent == null || _parent._report == null) return;
			IComponent reportContainer = _parent._report;
			if (reportContainer == null || reportContainer.Site == null)
				return;
			if (reportContainer.Site.ToString() != "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite") return;
			var host = reportContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null) return;
			if (host.Container.Components[control.Name] != null)
			{
				host.Container.Remove(control);
			}

		}
	}
}
