using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Threading;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Data member for the <see cref="BDEExplorer"/> control.
	/// </summary>
	/// <remarks>
	/// This is <i>not</i> the BDEExplorer itself, but the element of its TreeView.
	/// </remarks>
	internal class ArExplorerModel : ExplorerModelBase
	{
		//report, section, control
		private static Bitmap cmdReportImage = Images.CmdReport;
		private static Bitmap cmdSection = Images.CmdSection;
		private static Bitmap cmdControl = Images.CmdControl;

		//fields
		private static Bitmap cmdFields = Images.CmdFields;
		private static Bitmap cmdBoundFields = Images.CmdBoundFields;

		private static Bitmap cmdParameters = Images.CmdParameters;
		private static Bitmap cmdParameter = Images.CmdParameter;

		//other images
		private static Bitmap cmdProperties = Images.CmdProperties;

		private static Bitmap cmdXmlDocument = Images.CmdXmlDocument;
		private static Bitmap cmdXmlAttribute = Images.CmdXmlAttribute;
		private static Bitmap cmdXmlNode = Images.CmdXmlNode;
		private static Bitmap cmdXmlArrow = Images.CmdXmlArrow;

		//The order of RootElements determines the order they will be displayed in Explorer.
		protected enum RootTag { Structure, Fields, Parameters, Settings, BoundFields, CalculatedFields }
		private readonly ExplorerItemBase _boundFieldsRoot;

		private readonly ExplorerItemBase _calculatedFieldsRoot;
		private readonly ExplorerItemBase _structureRoot;
		private readonly ExplorerItemBase _fieldsRoot;
		private readonly ExplorerItemBase _settingsRoot;
		private readonly ExplorerItemBase _parametersRoot;
		private AsyncFieldInfo _asyncFieldInfo;

		private readonly AsyncFieldGrabber _asyncFieldGrabber = new AsyncFieldGrabber();

		private System.ComponentModel.Design.IComponentChangeService _componentChangeService;

		// The report, obtained when designer host is created. At this moment this.host.RootComponent is null
		// and viable reports are these components in this.host.Container.Components that are of 
		// SectionReport type.
		private SectionReportWrapper _report;

		private Designer _reportDesigner;

		// internal channel for test classes
		// ReSharper disable InconsistentNaming
		internal ManualResetEvent FOR_TEST_ONLY_AsyncDbFieldsReadySignal = new ManualResetEvent(false);
		public int FOR_TESTS_ONLY_DataSetWrappingCount = 0;
		// ReSharper restore InconsistentNaming

		// Needed by dispose to avoid even trying twice.
		private bool _isDisposed;

		/// <summary>
		/// Icon to use when drawing the report root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdReportImage => cmdReportImage;

		/// <summary>
		/// Icon to use when drawing the detail section root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdDetailImage => cmdSection;

		/// <summary>
		/// Icon to use when drawing the detail section root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdPageHeaderImage => cmdSection;

		/// <summary>
		/// Icon to use when drawing the detail section root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdPageFooterImage => cmdSection;

		/// <summary>
		/// Icon to use when drawing the detail section root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdControlImage => cmdControl;

		/// <summary>
		/// Icon to use when drawing Fields element.
		/// </summary>
		protected virtual Bitmap CmdFieldsImage => cmdFields;

		/// <summary>
		/// Icon to use when drawing BoundFields element.
		/// </summary>
		protected virtual Bitmap CmdBoundFieldsImage => cmdBoundFields;

		/// <summary>
		/// Icon to use when drawing CalculatedFields element.
		/// </summary>
		protected virtual Bitmap CmdCalculatedFieldsImage => cmdFields;

		/// <summary>
		/// Icon to use when drawing bound field.
		/// </summary>
		protected virtual Bitmap CmdBoundFieldImage => cmdFields;

		/// <summary>
		/// Icon to use when drawing calculated field.
		/// </summary>
		protected virtual Bitmap CmdCalculatedFieldImage => cmdFields;

		/// <summary>
		/// Icon to use when drawing the parameter section root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdParametersImage => cmdParameters;

		/// <summary>
		/// Icon to use when drawing the parameter root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdParameterImage => cmdParameter;

		/// <summary>
		/// Icon to use when drawing the properties root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdPropertiesImage => cmdProperties;

		/// <summary>
		/// Icon to use when drawing the XML document root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdXmlDocumentImage => cmdXmlDocument;

		/// <summary>
		/// Icon to use when drawing the XML attribute root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdXmlAttributeImage => cmdXmlAttribute;

		/// <summary>
		/// Icon to use when drawing the XML node root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdXmlNodeImage => cmdXmlNode;

		/// <summary>
		/// Icon to use when drawing the XML iterator root.
		/// </summary>
		/// <remarks>
		/// Insert your own in inherited classes to customize icons.
		/// </remarks>
		protected virtual Bitmap CmdXmlArrowImage => cmdXmlArrow;

		/// <summary>
		/// Root items indexes in the report explorer tree.
		/// </summary>
		private readonly Dictionary<RootTag, int> RootElementsIndex = new Dictionary<RootTag, int>()
		{
			{RootTag.Structure, 0},{RootTag.Parameters, 1},{ RootTag.Fields, 2},{RootTag.Settings, 3}
		};

		// Constructor just fills in this explorer with four empty roots.
		public ArExplorerModel()
		{
			// Bound and calculated field roots are built first, because the Fields root takes them
			// as children.
			_boundFieldsRoot = CreateExplorerItem(
				CommonResources.BoundFields, NoItems, RootTag.BoundFields,
				false, CmdBoundFieldsImage, true);
			_calculatedFieldsRoot = CreateExplorerItem(
				CommonResources.CalculatedFields, NoItems, RootTag.CalculatedFields,
				false, CmdCalculatedFieldsImage, true);

			_fieldsRoot = CreateExplorerItem(
				CommonResources.Fields, new ExplorerItemBase[] { _boundFieldsRoot, _calculatedFieldsRoot },
				RootTag.Fields, false, CmdFieldsImage, true);

			_structureRoot = CreateExplorerItem(CommonResources.ReportTitle, NoItems, RootTag.Structure,
				false, CmdReportImage, true);
			// The structure root opens on its own so sections are visible without a click.
			_structureRoot.AutoExpand = true;

			_settingsRoot = CreateExplorerItem(CommonResources.ReportSettings, NoItems, RootTag.Settings,
				false, CmdPropertiesImage, true);

			_parametersRoot = CreateExplorerItem(CommonResources.Parameters, NoItems, RootTag.Parameters,
				false, CmdParametersImage, true);

			// This array order is not RootTag order. CreateRoots later uses Structure, Fields,
			// Parameters, Settings.
			Roots = new[] { _structureRoot, _fieldsRoot, _parametersRoot, _settingsRoot };
		}

		public override IExplorerItem SelectedItem
		{
			get => _selectedItem;
			set
			{
				if (_selectedItem == value)
					return;
				// Only roots may have no parent. An orphaned child would mean a stale node from a
				// tree that has been rebuilt.
				Debug.Assert(value == null || value.Parent != null || Roots.Contains(value));
				_selectedItem = value;

				object newSelection = null;
				if (_selectedItem != null)
				{
					var tag = _selectedItem.Tag;
					// Root nodes and bound fields never become designer selections. Only
					// calculated fields, which are real report components, are passed on.
					if (tag != null && !(tag is RootTag)
						&& (!tag.GetType().InheritsFrom(typeof(Field)) || _calculatedFieldsRoot.Children.Contains(_selectedItem)))
					{
						newSelection = tag;
					}
				}

				if (SelectionService != null)
				{
					// We don't want to chain excess ComponentSelectionChanged events, hence the disconnection. 
					SelectionService.SelectionChanged -= ComponentSelectionChanged;

					// A disposed SectionReport cannot be selected. The selection is left untouched
					// in that case, but the tree still raises its own event.
					if (!(newSelection is SectionReport) || !((SectionReport) newSelection).IsDisposed)
					{
						object[] s = newSelection != null ? new[] {newSelection} : null;
						SelectionService.SetSelectedComponents(s);
					}

					SelectionService.SelectionChanged += ComponentSelectionChanged;
				}
				RaiseSelectionChangedEvent();
			}
		}

		#region StuffBelongingToUserActions

		public override void ProcessDoubleClick(IExplorerItem item)
		{
			// Dialogs need a sited report. Double-click does nothing on other nodes.
			if (_report == null || _report.Site == null)
				return;

			if (item == _settingsRoot)
			{
				var uiService = _report.Site.GetService(typeof(IUIService)) as IUIService;
				var settingsDialog = new ReportSettingsDlg((SectionReport)_report.Component);
				if (uiService == null)
				{
					settingsDialog.ShowDialog();
					return;
				}
				uiService.ShowDialog(settingsDialog);
			}
		}

		public override void ProcessMouseClick(IExplorerItem item)
		{
			//No operation.
		}

		/// <summary>
		/// Shows context menu for the element at the <paramref name="screenMouseCoords"/>.
		/// </summary>
		/// <param name="item">Element under the mouse cursor.</param>
		/// <param name="screenMouseCoords">Mouse pointer screen coordinates.</param>
		public override void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords)
		{
			if (_report == null || _report.Site == null)
				return;

			var menuItems = GetContextMenuItemsFor(item);
			if (menuItems == null)
				return;

			var menu = new ContextMenuStrip();
			menu.Items.AddRange(menuItems);

			menu.Show(screenMouseCoords);
		}

		public override void ProcessKeyDown(Keys key)
		{
			if (_report == null || _report.Site == null)
			{
				return;
			}

			if (SelectedItem == null)
			{
				return;
			}

			if (key == Keys.Delete)
			{
				DeleteItem(SelectedItem);
			}

			if (key == Keys.Insert)
			{
				InsertItem(SelectedItem);
			}

			if (key == Keys.Return)
			{
				ProcessDoubleClick(SelectedItem);
			}
		}

		private ToolStripMenuItem[] GetContextMenuItemsFor(IExplorerItem item)
		{
			if (item == _settingsRoot)
			{
				return new[]
				{
					new ToolStripMenuItem(CommonResources.ExplorerTreeViewShow,null, (b, a) => ProcessDoubleClick(item))
				};
			}
			Debug.Assert(_report != null && _report.Site != null);

			// Only the calculated fields and parameters roots offer Add, and parameters only when
			// they are modifiable.
			if (item == _calculatedFieldsRoot || (item == _parametersRoot && ParametersModifiable))
			{
				return new[]
				{
					new ToolStripMenuItem(CommonResources.ExplorerTreeViewAdd,null,(b,a) => InsertItem(item))
				};
			}

			var tagType = item.Tag?.GetType();
			// tagType may be null for untagged nodes. This relies on InheritsFrom accepting a null
			// receiver.
			if (tagType.InheritsFrom(typeof(ARControl))
				|| (tagType.InheritsFrom(typeof(Parameter)) && _parametersModifiable)
				|| (tagType.InheritsFrom(typeof(Field)) && _calculatedFieldsRoot.Children.Contains(item)))
			{
				return new[]
				{
					new ToolStripMenuItem(CommonResources.ExplorerTreeViewDelete, null, (b, a) => DeleteItem(item))
				};
			}

			return null;
		}

		public override object GetItemDragnDropValue(IExplorerItem item)
		{
			ArrayList values = new ArrayList();
			if ((item.Tag?.GetType()).InheritsFrom(typeof(Field)))
			{
				GrapeCity.QuaveRen.Data.Field field = null;
				// The lambda only names the Name property for GetPropertyValue. The local field
				// stays null and is never dereferenced.
				values.Add(item.Tag.GetPropertyValue<GrapeCity.QuaveRen.Data.Field, string>(_ => field.Name));
			}
			else if ((item.Tag?.GetType()).InheritsFrom(typeof(Parameter)))
			{
				// Parameters are dragged as a "param:" prefixed label so the drop target can tell
				// them apart from field names.
				values.Add(string.Format("param:{0}", item.Label));
			}
			else
			{
				// Only fields and parameters can be dragged. Any other node throws, so callers
				// must filter first.
				throw new ArgumentException(item.Tag + " doesn't support drag'n'drop");
			}
			// The drop target must recognise this format id. Both branches put a single string
			// into the list.
			return new DataObject("{FCED4213-77BB-42ec-8358-0482CEDDA500}", values);
		}

		#endregion

		#region Task326Stuff

		public override IServiceProvider ServiceProvider { get; protected set; }

		protected void InsertItem(IExplorerItem item)
		{
			// Sections are never inserted or deleted from the explorer.
			if ((item.Tag?.GetType()).InheritsFrom(typeof(Section)))
				return;
			if (_parametersModifiable && item == _parametersRoot)
			{
				ExecuteInTransaction(host => _report.CreateParameter(host), nameof(SectionReport.Parameters),
					CommonResources.AddParameter);
			}
			else if (item == _calculatedFieldsRoot)
			{
				ExecuteInTransaction(
					host => _report.CreateCalculatedField(host),
					nameof(SectionReport.CalculatedFields),
					CommonResources.AddFields);
			}
		}

		protected void DeleteItem(IExplorerItem item)
		{
			if ((item.Tag?.GetType()).InheritsFrom(typeof(Section)))
				return;

			// Root nodes are never deletable, even though some carry a tag.
			if (Roots.Contains(item))
				return;

			if (((item.Tag?.GetType()).InheritsFrom(typeof(Parameter))) && !ParametersModifiable)
				return;

			// Confirmation comes after all the cheap rejections, so the user is never asked about
			// something that cannot be deleted.
			if (DeletePrompt.CheckIfUserCancelledDeletion())
				return;

			// deciding what we're deleting and performing deletion in transaction
			if (ParametersModifiable && _parametersRoot.Children.Contains(item))
			{
				ExecuteInTransaction(host => _report.RemoveParameter((IComponent)item.Tag, host),
					nameof(SectionReport.Parameters), CommonResources.RemoveParameter);
			}
			else if (_calculatedFieldsRoot.Children.Contains(item))
			{
				ExecuteInTransaction(host => _report.RemoveCalculatedField((IComponent)item.Tag, host),
					nameof(SectionReport.CalculatedFields),
					CommonResources.DeleteFields);
			}
			else if ((item.Tag?.GetType()).InheritsFrom(typeof(ARControl)))
			{
				var section = _report.FindSection((IComponent)item.Tag);
				if (section == null)
					return;

				// Controls are removed in a transaction on their section, not on the report, so
				// the change belongs to the component that owns Controls.
				ExecuteInTransaction(section.Component, host =>
				{
					var designerService = host.GetService(typeof(IARDesignerService)) as IARDesignerService;
					var allow = true;
					if (designerService != null)
					{
						designerService.OnLayoutChanging(LayoutChangeType.ControlDelete, SelectionType.Control,
							new ControlWrapper((IComponent)item.Tag).Name, null, null, null, null, ref allow);
					}
					// The designer service can veto the deletion through the ref flag. The
					// transaction then commits with no change.
					if (!allow)
					{
						return;
					}
					section.RemoveControl((IComponent)item.Tag, host);

					// After deletion the owning section becomes the selection, so the removed
					// control is no longer selected.
					if (SelectionService != null)
						SelectionService.SetSelectedComponents(new object[] { section.Component }, SelectionTypes.Replace);

					if (designerService != null)
					{
						designerService.OnLayoutChanged(LayoutChangeType.ControlDelete);
					}
				}, nameof(SectionWrapper.Controls), CommonResources.DeleteControl);
			}
		}

		#endregion Task326Stuff

		#region Util_Methods

		private bool IsNotInherited(IComponent component)
		{
			if (_report == null || _report.Site == null)
				return true;

			var host = _report.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return true;

			var inheritanceService = host.GetService(typeof(IInheritanceService)) as IInheritanceService;
			if (inheritanceService == null)
				return true;

			// Inherited components are hidden from the tree. When any service in the chain is
			// missing, every component counts as not inherited and is shown.
			return inheritanceService.GetInheritanceAttribute(component).InheritanceLevel
				   == InheritanceLevel.NotInherited;
		}

		#endregion

		#region Task308GrabbingFieldsStuff

		private IExplorerItem WrapControl(ControlWrapper control)
		{
			return CreateExplorerItem(control.Name, NoItems, control.Component, false, CmdControlImage, true);
		}

		private IEnumerable<IExplorerItem> WrapControls(IList<ControlWrapper> controls)
		{
			return from c in controls
				   where IsNotInherited(c.Component)
				   select WrapControl(c);
		}

		private IExplorerItem WrapSection(SectionWrapper section)
		{
			if (section.Type == SectionType.PageHeader)
				return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdPageHeaderImage, true);
			if (section.Type == SectionType.PageFooter)
				return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdPageFooterImage, true);
			return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdDetailImage, true);
		}

		private IEnumerable<IExplorerItem> WrapSections(IList<SectionWrapper> sections)
		{
			if (sections == null)
				return new IExplorerItem[] { };
			return from s in sections
				   where IsNotInherited(s.Component)
				   select WrapSection(s);
		}

		private IExplorerItem WrapField(FieldWrapper field, bool isCalculated)
		{
			return CreateExplorerItem(field.Name, NoItems, field.Component, true, isCalculated ? CmdCalculatedFieldImage : CmdBoundFieldImage, true);
		}

		private IEnumerable<IExplorerItem> WrapFields(IList<FieldWrapper> fields, bool isCalculated)
		{
			if (fields == null)
				return new IExplorerItem[] { };
			return from field in fields select WrapField(field, isCalculated);
		}

		private IExplorerItem WrapParameter(ParameterWrapper parameter)
		{
			return CreateExplorerItem(parameter.Key, NoItems, parameter.Component, true, CmdParameterImage, true);
		}

		private IEnumerable<IExplorerItem> WrapParameters(IList<ParameterWrapper> parameters)
		{
			// Parameters created from a query are not listed, so they cannot be edited or deleted
			// here.
			return from p in parameters where !p.QueryCreated select WrapParameter(p);
		}

		public SectionReportWrapper Report
		{
			get => _report;
			set
			{
				if (_report != null)
				{
					UnsubscribeFromReportChanges(_report);
					UnsubscribeFromDesignerHostEvents();
				}
				// Actions queued against the previous report refer to its sections and must not
				// run on the new one.
				ClearUpdateActionsQueue();
				_report = value;
				_structureRoot.Tag = value != null ? value.Component : null;

				if (_report == null)
				{
					Roots = NoItems;
				}
				else
				{
					Roots = CreateRoots().ToArray();
					SubscribeToReportChanges(_report);
					SubscribeToDesignerHostEvents();

					// Synchronize the selected component of report tree view with
					// primary selection of report designer.
					if (SelectionService != null)
					{
						// The backing field is set directly so that building the tree does not
						// push the selection back into the designer.
						_selectedItem = FindElementByTag(SelectionService.PrimarySelection);
					}
				}

				Refresh();
			}
		}

		private IEnumerable<IExplorerItem> CreateRoots()
		{
			// When contents are hidden or no report is set the sequence is empty and Roots becomes
			// an empty array.
			if (!ContentsVisible || _report == null)
				yield break;

			_structureRoot.Children = WrapSections(_report.Sections).ToArray();
			yield return _structureRoot;

			if ((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0)
			{
				// Children are reset here because the report is new. OnBoundedFieldsModified then
				// starts an asynchronous load for the bound fields.
				_fieldsRoot.Children = new[] { _boundFieldsRoot, _calculatedFieldsRoot };
				OnBoundedFieldsModified();
				_calculatedFieldsRoot.Children = WrapFields(_report.CalculatedFields, true).ToArray();
				yield return _fieldsRoot;
			}

			if ((VisibleNodes & ReportExplorerNodes.Parameters) != 0)
			{
				_parametersRoot.Children = WrapParameters(_report.Parameters).ToArray();
				yield return _parametersRoot;
			}

			// The settings node appears only for a real SectionReport, because the settings dialog
			// casts the component to that type.
			if ((VisibleNodes & ReportExplorerNodes.Settings) != 0 && _report.Component is SectionReport)
			{
				yield return _settingsRoot;
			}
		}

		private void OnComponentChangeServiceComponentRename(object sender, ComponentRenameEventArgs e)
		{
			var found = ExplorerModelBase.BreadthFirstFind(Roots, e.Component);
			if (found != null)
			{
				found.Label = e.NewName;
			}
		}

		/// <summary>
		/// Subscribes for the following report events:
		/// - item added or removed,
		/// - its data source changed,
		/// - set of its parameters changed,
		/// - set of its calculated fields changed.
		/// </summary>
		/// <param name="report"></param>
		private void SubscribeToReportChanges(SectionReportWrapper report)
		{
			// This tests the field, not the argument. The Report setter assigns _report before
			// calling, so the two are the same there.
			if (_report != null)
			{
				report.DataSourceChanged += OnReportDataSourceChanged;
				report.CalculatedFieldsChanged += OnCalculatedFieldsModified;
				report.ParametersChanged += OnParametersModified;
				report.SectionAdded += OnReportSectionAdded;
				report.SectionRemoved += OnReportSectionRemoved;
				report.ControlAdded += OnSectionControlAdded;
				report.ControlRemoved += OnSectionControlRemoved;

				// Chaining selection: component selection in report tree view should
				// select component on report.
				if (report.Site != null)
				{
					// SelectionService can be null in case of test harness uses it 
					SelectionService = report.Site.GetService(typeof(ISelectionService)) as ISelectionService;
					if (SelectionService != null)
					{
						SelectionService.SelectionChanged += ComponentSelectionChanged;
						// The initial call syncs the tree with whatever the designer already has
						// selected.
						ComponentSelectionChanged(this, EventArgs.Empty);
					}

					_componentChangeService = report.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					if (_componentChangeService != null)
					{
						_componentChangeService.ComponentRename += OnComponentChangeServiceComponentRename;
					}
				}
			}
		}

		private void UnsubscribeFromReportChanges(SectionReportWrapper report)
		{
			if (report != null)
			{
				report.DataSourceChanged -= OnReportDataSourceChanged;
				report.CalculatedFieldsChanged -= OnCalculatedFieldsModified;
				report.ParametersChanged -= OnParametersModified;

				report.SectionAdded -= OnReportSectionAdded;
				report.SectionRemoved -= OnReportSectionRemoved;
				report.ControlAdded -= OnSectionControlAdded;
				report.ControlRemoved -= OnSectionControlRemoved;

				if (_componentChangeService != null)
				{
					_componentChangeService.ComponentRename -= OnComponentChangeServiceComponentRename;
					_componentChangeService = null;
				}

				if (SelectionService != null)
				{
					SelectionService.SelectionChanged -= ComponentSelectionChanged;
					SelectionService = null;
				}
			}
		}

		private void OnCalculatedFieldsModified(object sender, EventArgs e)
		{
			// After a change, the last calculated field is selected, on the assumption that
			// additions are appended at the end.
			_calculatedFieldsRoot.Children = WrapFields(_report.CalculatedFields, true).ToList().AsReadOnly();
			var last = _calculatedFieldsRoot.Children.LastOrDefault();
			if ((last != null) && ContentsVisible && (SelectionService != null) &&
				((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0))
			{
				SelectionService.SetSelectedComponents(new[] { last.Tag });
			}
		}

		private void OnReportDataSourceChanged(object sender, EventArgs e)
		{
			OnBoundedFieldsModified();
		}

		private void OnXmlFieldsReady(object sender, EventArgs e)
		{
			var xmlTreeBuilder = null as XmlFieldTreeBuilder;

			// Shared with the background field grab, so every read or write of the bound fields
			// node happens under this lock. The tree building below runs outside it to keep the
			// lock short.
			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Label = CommonResources.BoundFields;

				// exiting
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
				{
					return;
				}

				// handling exception
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;

					Exception exc = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = string.Format(CommonResources.BoundFieldsError, exc.Message);

					return;
				}

				// is not expected type
				var xmlFieldInfo = _asyncFieldInfo as AsyncXmlFieldInfo;
				if (xmlFieldInfo == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				// result is null
				xmlTreeBuilder = xmlFieldInfo.XmlTreeBuilder;
				if (xmlTreeBuilder == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

			}

			// mapping
			var items = new List<IExplorerItem>();
			var root = CreateExplorerItem(CommonResources.ReportExplorerXmlDocument, items, null, false, CmdXmlDocumentImage, true);
			var dic = new Dictionary<string, ExplorerItemBase>();
			foreach (var xmlField in xmlTreeBuilder.Items)
			{
				var item = CreateExplorerItem(
					xmlField.Name,
					new List<IExplorerItem>(),
					new Data.Field() { Name = xmlTreeBuilder.GetRelativePath(xmlField) },
					true,
					(xmlField.IsAttribute && !xmlField.IsIterator) ? CmdXmlAttributeImage : CmdXmlNodeImage,
					true);
				var parentPath = xmlField.Parent == null ? null : xmlField.Parent.GetFullPath();
				if (parentPath != null && dic.ContainsKey(parentPath))
				{
					((IList)dic[parentPath].Children).Add(item);
				}
				else
				{
					items.Add(item);
					item.Image = CmdXmlNodeImage;
				}
				if (xmlField.IsIterator)
				{
					item.Image = CmdXmlArrowImage;
				}
				dic[xmlField.GetFullPath()] = item;
			}

			lock (_boundFieldsRoot)
			{
				// A newer grab may have started while the tree was built outside the lock. Only a
				// grab that is still current gets to publish its children.
				if (!_asyncFieldInfo.IsAborted)
				{
					// inserting
					_boundFieldsRoot.Children = new[] { root };
				}
			}
		}

		private void OnCsvFieldsReady(object sender, EventArgs e)
		{
			var csvHeader = null as List<string>;

			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Label = CommonResources.BoundFields;

				// exiting
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
				{
					return;
				}

				// handling exception
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;

					Exception exc = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = string.Format(CommonResources.BoundFieldsError, exc.Message);

					return;
				}

				// is not expected type
				var csvFieldInfo = _asyncFieldInfo as AsyncCsvFieldInfo;
				if (csvFieldInfo == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				// result is null
				csvHeader = csvFieldInfo.Header;
				if (csvHeader == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

			}

			// mapping
			var items = new List<IExplorerItem>();
			var root = CreateExplorerItem(CommonResources.ReportExplorerXmlDocument, items, null, false, CmdFieldsImage, true);
			foreach(var c in csvHeader)
			{
				var item = CreateExplorerItem(
					c,
					new List<IExplorerItem>(),
					new Data.Field() { Name = c },
					true,
					CmdBoundFieldImage,
					true);
				items.Add(item);
			}

			lock (_boundFieldsRoot)
			{
				// Same abort check as for XML: stale CSV headers must not replace the children of
				// a newer load.
				if (!_asyncFieldInfo.IsAborted)
				{
					// inserting
					_boundFieldsRoot.Children = new[] { root };
				}
			}
		}

		private void OnSectionControlRemoved(object sender, IndexedEventArgs e)
		{
			var sectionWrapper = (SectionWrapper)sender;
			// While a transaction is open the section's control list may be mid-change. The
			// rebuild is queued under the section name and runs when OnTransactionClosed flushes
			// the queue.
			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(sectionWrapper.Name, () =>
				{
					var updatedSectionItem = ExplorerModelBase.BreadthFirstFind(_structureRoot.Children, sectionWrapper.Component);
					if (updatedSectionItem != null)
					{
						updatedSectionItem.Children = this.WrapControls(sectionWrapper.Controls).ToList().AsReadOnly();
					}
				});

			}
			else
			{
				var sectionItem = ExplorerModelBase.BreadthFirstFind(_structureRoot.Children, sectionWrapper.Component);
				if (sectionItem == null)
					return;
				IList<IExplorerItem> sectionChildren = new List<IExplorerItem>(sectionItem.Children);
				// Outside a transaction the single removed control is dropped by its index, so the
				// children must still mirror the section's control order.
				sectionItem.Children = sectionChildren.Where(child => sectionChildren.IndexOf(child) != e.Index).ToList().AsReadOnly();
			}

		}

		private void OnSectionControlAdded(object sender, IndexedEventArgs e)
		{
			var sectionWrapper = (SectionWrapper)sender;

			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(sectionWrapper.Name, () =>
				{
					var updatedSectionItem = ExplorerModelBase.BreadthFirstFind(_structureRoot.Children, sectionWrapper.Component);
					if (updatedSectionItem != null)
					{
						updatedSectionItem.Children = this.WrapControls(sectionWrapper.Controls).ToList().AsReadOnly();
					}
				});
			}
			else
			{
				var sectionItem = ExplorerModelBase.BreadthFirstFind(_structureRoot.Children, sectionWrapper.Component);
				if (sectionItem != null)
				{
					sectionItem.Children = this.WrapControls(sectionWrapper.Controls).ToList().AsReadOnly();
				}

			}
		}

		private void OnReportSectionRemoved(object sender, IndexedEventArgs e)
		{
			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(string.Empty, () => { _structureRoot.Children = WrapSections(_report.Sections).ToList().AsReadOnly(); });
			}
			else
			{
				// The section is already gone from the report, so keep only items whose section remains.
				_structureRoot.Children = _structureRoot.Children.Where(i => _report.Sections.Any(s => object.ReferenceEquals(s.Component, i.Tag))).ToList().AsReadOnly();
			}
		}

		private void OnReportSectionAdded(object sender, IndexedEventArgs e)
		{
			Action sectionAddAction = () => { _structureRoot.Children = WrapSections(_report.Sections).ToList().AsReadOnly(); };
			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(string.Empty, sectionAddAction);
			}
			else
			{
				sectionAddAction();
			}
		}

		private void OnParametersModified(object sender, EventArgs e)
		{
			_parametersRoot.Children = WrapParameters(_report.Parameters).ToArray();
			// The last parameter is selected, the same as for calculated fields, so a newly added
			// one becomes the designer selection.
			var last = _parametersRoot.Children.LastOrDefault();
			if (last != null && ContentsVisible && SelectionService != null &&
				(VisibleNodes & ReportExplorerNodes.Parameters) != 0)
			{
				SelectionService.SetSelectedComponents(new[] { last.Tag });
			}
		}

		/// <summary>
		/// Clears the node and marks it as loading before a new grab starts. The handler attached
		/// below must match the kind of info object created, or the result is ignored as an
		/// unexpected type.
		/// </summary>
		private void OnBoundedFieldsModified()
		{
			FOR_TESTS_ONLY_DataSetWrappingCount++;
			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Children = NoItems;
				_boundFieldsRoot.Label = CommonResources.BoundFieldsLoading;
			}

			// Data source types are compared by type name rather than by type identity.
			if (_report.DataSource?.GetType().Name == typeof(CsvDataSource).Name)
			{
				_asyncFieldInfo = new AsyncCsvFieldInfo(_report.DataSource, _report.ResourceLocator);
				_asyncFieldInfo.ResultReady += OnCsvFieldsReady;
			}
			else if (_report.DataSource?.GetType().Name == typeof(XMLDataSource).Name)
			{
				_asyncFieldInfo = new AsyncXmlFieldInfo(_report.DataSource);
				_asyncFieldInfo.ResultReady += OnXmlFieldsReady;
			}
			else
			{
				_asyncFieldInfo = new AsyncDbFieldInfo(_report);
				_asyncFieldInfo.ResultReady += OnDbFieldsReady;
			}

			_asyncFieldGrabber.GrabFields(_asyncFieldInfo);
		}

		private void OnDbFieldsReady(object sender, EventArgs e)
		{
			IList<FieldWrapper> fields = null;

			lock (_boundFieldsRoot)
			{
				// Assuming that _report holds duplicated names - _report.DuplicateFieldNames - then display
				// ALL the affected fields with a message and DONT BIND ANYTHING.
				if (_report != null && _report.DuplicateFieldNames.Count > 0)
				{
					string duplicateFieldNames = String.Join(", ", _report.DuplicateFieldNames);
					_boundFieldsRoot.Label = String.Format(CommonResources.DuplicatedFieldsError, duplicateFieldNames);
					return;
				}

				if ((sender is AsyncDbFieldInfo asyncResultData) && (asyncResultData.Fields != null) && (asyncResultData.Fields.Count > 0))
				{
					// A data reader can return the same column name twice, for example two joined
					// tables that both have "Id". Those names are listed and nothing is bound.
					var duplicatedFields = asyncResultData.Fields.GroupBy(field => field.Name).Where(groupedFields => groupedFields.Count() > 1).Select(group => group.Key).ToList();
					if (duplicatedFields.Count > 0)
					{
						string duplicateFieldNames = String.Join(", ", duplicatedFields);
						_boundFieldsRoot.Label = String.Format(CommonResources.DuplicatedFieldsError, duplicateFieldNames);
						return;
					}
				}
				
				_boundFieldsRoot.Label = CommonResources.BoundFields;

				// exiting
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
				{
					return;
				}

				// handling exception
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;

					Exception exc = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = String.Format(CommonResources.BoundFieldsError, exc.Message);

					return;
				}

				// is not db filed info
				AsyncDbFieldInfo dbFieldInfo = _asyncFieldInfo as AsyncDbFieldInfo;
				if (dbFieldInfo == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				// result is null
				fields = dbFieldInfo.Fields;
				if (fields == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}
			}

			// wrapping
			IEnumerable<IExplorerItem> wrappedFields = NoItems;
			// Errors while wrapping leave the tree empty. Only argument and database errors also
			// show their message on the label.
			try
			{
				wrappedFields = WrapFields(fields, false).ToList().AsReadOnly();
			}
			catch (ReportDataException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (ArgumentException ex)
			{
				// odbc returns System.ArgumentException : ODBC data source requires unnamed parameter's type information, Parameter: '1'
				lock (_boundFieldsRoot)
				{
					_boundFieldsRoot.Label = String.Format(CommonResources.BoundFieldsError, ex.Message);
				}

			}
			catch (DbException ex)
			{
				lock (_boundFieldsRoot)
				{
					_boundFieldsRoot.Label = String.Format(CommonResources.BoundFieldsError, ex.Message);
				}
			}


			// insert subtree
			lock (_boundFieldsRoot)
			{
				// Results are applied only if this grab was not aborted in the meantime, so a data
				// source change made while wrapping does not let stale fields overwrite the newer
				// load.
				if (!_asyncFieldInfo.IsAborted)
				{
					_boundFieldsRoot.Children = wrappedFields ?? NoItems;
				}
			}

			// Needed by integration tests
			FOR_TEST_ONLY_AsyncDbFieldsReadySignal.Set();
		}

		protected override void OnContentsVisibilityChanged()
		{
			RaiseContentsVisibleChangedEvent();
			Roots = CreateRoots().ToArray();
			Refresh();
		}

		protected override void OnNodesVisibilityChanged()
		{
			if (!ContentsVisible)
				return;

			// Every optional root is removed and then reinserted according to the flags. Each
			// insert goes to index 2, so the one inserted last ends up first among them.
			Roots = Roots.Where(el => !RootTag.Parameters.Equals(el.Tag)).ToArray();
			Roots = Roots.Where(el => !RootTag.Fields.Equals(el.Tag)).ToArray();
			Roots = Roots.Where(el => !RootTag.Settings.Equals(el.Tag)).ToArray();

			if ((VisibleNodes & ReportExplorerNodes.Parameters) != 0)
			{
				// With Structure at 0 and two more inserts at 2 after this one, the final order is
				// Structure, Settings, Fields, Parameters when all flags are set.
				Roots = Roots.InsertOrAppend(_parametersRoot, 2).ToArray();
			}

			if ((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0)
			{
				Roots = Roots.InsertOrAppend(_fieldsRoot, 2).ToArray();
			}
			if ((VisibleNodes & ReportExplorerNodes.Settings) != 0)
			{
				Roots = Roots.InsertOrAppend(_settingsRoot, 2).ToArray();
			}

			Refresh();
		}

		#endregion Task308GrabbingFieldsStuff

		#region MyStuff

		public override Designer ReportDesigner
		{
			get => _reportDesigner;

			set
			{
				if (_reportDesigner == value)
					return;

				// Subscribe / unsubscribe layout change to / from the report designer events
				UnsubscribeFromDesignerEvents();
				// Host events are detached before the designer is swapped, because DesignerHost
				// resolves through the current report and the old host would be unreachable
				// afterwards.
				UnsubscribeFromDesignerHostEvents();
				_reportDesigner = value;
				SubscribeToDesignerEvents();

				Report = _reportDesigner?.ARReport != null ? new SectionReportWrapper(_reportDesigner.ARReport) : null;
				SubscribeToDesignerHostEvents();
			}
		}

		private void UnsubscribeFromDesignerHostEvents()
		{
			if (this.DesignerHost != null)
				this.DesignerHost.TransactionClosed -=
					new DesignerTransactionCloseEventHandler(OnTransactionClosed);
		}

		private void SubscribeToDesignerHostEvents()
		{
			// host\rootComponent is not created until the first report is added
			if (this.DesignerHost != null)
			{
				// Removing before adding keeps the handler from being attached twice when both the
				// ReportDesigner setter and the Report setter call this.
				this.DesignerHost.TransactionClosed -= OnTransactionClosed;
				this.DesignerHost.TransactionClosed += OnTransactionClosed;
			}
		}

		private void SubscribeToDesignerEvents()
		{
			if (_reportDesigner == null)
				return;

			_reportDesigner.DesignerHostUnload += OnDesignerHostUnload;

			// this reports  events 
			_reportDesigner.LayoutChanged += OnReportDesignerLayoutChanged;

			if (_reportDesigner.DesignerHost == null || _reportDesigner.ARReport == null)
				return;

			var designer =
				(Design.ArDesigner.ReportDesigner.ReportDesigner)
				_reportDesigner.DesignerHost.GetDesigner(_reportDesigner.ARReport);
		}

		private void UnsubscribeFromDesignerEvents()
		{
			if (_reportDesigner == null)
				return;

			_reportDesigner.LayoutChanged -= OnReportDesignerLayoutChanged;
			_reportDesigner.DesignerHostUnload -= OnDesignerHostUnload;
			var host = _reportDesigner.DesignerHost;
			var report = _reportDesigner.ARReport;

			if (host == null)
				return;

			var temp = report;
			if (temp != null)
			{
				var designer =
					(GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner)host.GetDesigner(temp);
			}
		}

		/// <summary>
		/// Queued updates are executed after transaction is closed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
			FlushActions();
		}

		private void OnDesignerHostUnload(object sender, EventArgs e)
		{
			// Clearing Report detaches every report subscription and empties the roots.
			Report = null;
		}

		private void OnReportDesignerLayoutChanged(object sender, LayoutChangedArgs e)
		{
			switch (e.Type)
			{
				case LayoutChangeType.ReportLoad:
				case LayoutChangeType.ReportClear:
					{
						UnsubscribeFromDesignerEvents();
						// On load or tab change the report object may differ, so designer events
						// are rewired around rebuilding the wrapper.
						Report = ReportDesigner?.ARReport != null ? new SectionReportWrapper(ReportDesigner.ARReport) : null;
						SubscribeToDesignerEvents();
					}
					break;
			}
		}

		protected override IDesignerHost DesignerHost
		{
			get
			{
				var component = _report?.Component;
				// Once the report is sited, its container serves as the host. Before that the base
				// host is used.
				return (component == null || component.Site == null) ? base.DesignerHost : (IDesignerHost)component.Site.Container;
			}
		}

		#endregion MyStuff

		#region IDisposable Members
		/// <summary>
		/// Removes the event subscriptions to the report designer and the report.
		/// Should always be called by the report explorer when it's disposed.
		/// </summary>
		public override void Dispose()
		{
			// The flag makes a second Dispose a no-op, so handlers are detached only once.
			if (_isDisposed)
				return;

			UnsubscribeFromDesignerEvents();

			if (_report != null)
			{
				UnsubscribeFromReportChanges(_report);
			}

			_isDisposed = true;
		}

		#endregion IDisposable Members

		/// <summary>
		/// Executes an <paramref name="action"/> and wraps it to a designer transaction.
		/// </summary>
		/// <param name="action">Action to execute.</param>
		/// <param name="propertyDescriptorName">Description property name for the executed action.</param>
		/// <param name="transactionName">Localized transaction description</param>
		/// <remarks>
		/// Notifies the underlying component changing/changed services in this transaction.
		/// </remarks>
		private void ExecuteInTransaction(Action<IDesignerHost> action, string propertyDescriptorName, string transactionName)
		{
			ExecuteInTransaction(this._report.Component, action, propertyDescriptorName, transactionName);
		}

		private static void ExecuteInTransaction(IComponent component, Action<IDesignerHost> action, string propertyDescriptorName, string transactionName)
		{
			if (component == null)
				return;

			// Site is dereferenced without a check, so the component must be sited.
			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;

			var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changeService == null)
				return;

			// The BeginTransaction \ EndTransaction are done on the component that cotains
			// Controls (SectionReport.Sections[0]) so all the events related to control manipulation
			// (like parent container changing) will be bundled into the transaction.
			// Without the transaction Undo of ControlDelete doesn't work correctly for example.
			using (var transaction = host.CreateTransaction(transactionName))
			{
				// The property descriptor named here is what the changing and changed
				// notifications report to undo and serialization. A name the component lacks
				// yields a null descriptor.
				var desc = System.ComponentModel.TypeDescriptor.GetProperties(component)
					[propertyDescriptorName];
				changeService.OnComponentChanging(component, desc);
				action(host);
				changeService.OnComponentChanged(component, desc, null, null);
				transaction.Commit();
			}
		}

		internal IExplorerItem FOR_TEST_ONLY_BoundFieldsRoot => _boundFieldsRoot;

		internal IExplorerItem FOR_TEST_ONLY_CalculatedFieldsRoot => _calculatedFieldsRoot;

		internal IExplorerItem FOR_TEST_ONLY_StructureRoot => _structureRoot;

		internal IExplorerItem FOR_TEST_ONLY_FieldsRoot => _fieldsRoot;

		internal IExplorerItem FOR_TEST_ONLY_ParameterRoot => _parametersRoot;

		internal IExplorerItem FOR_TEST_ONLY_SettingsRoot => _settingsRoot;
	}

}
