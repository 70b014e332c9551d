/*
 * Builds and keeps the tree that a report explorer shows for a section report inside a design-time
 * host. The tree has a structure root listing sections and their controls, a fields root split
 * into bound and calculated fields, a parameters root and a settings root. Setting ReportDesigner
 * or Report detaches from the old report, rebuilds the roots, and hooks the new report's change
 * events, the selection and component-change services, and the host's TransactionClosed event.
 * Report events rewrite the affected node's children at once, or, while a designer transaction is
 * open, queue the rewrite until the transaction closes. Bound fields load in the background
 * through a loader chosen by data source kind, and the ready handlers publish results under a lock
 * on the bound-fields root.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using GrapeCity.QuaveRen.Document;
using System.Reflection;
using System.Threading;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// The Report Explorer Model wrapping an QuaveRen report document.
	/// </summary>
	///
	internal class ArExplorerModel : ExplorerModelBase
	{
		/// <summary>
		/// Holds the bound fields. Its Label shows the plain, loading or error text. It is also the
		/// lock object that guards Children, Label and the abort check shared by
		/// OnBoundedFieldsModified and the background ready handlers.
		/// </summary>
		private readonly ExplorerItemBase _boundFieldsRoot;
		/// <summary>
		/// Bound and calculated fields both carry Data.Field tags. Membership in this root's
		/// Children is how selection, the context menu and deletion tell a calculated field apart
		/// from a bound one.
		/// </summary>
		private readonly ExplorerItemBase _calculatedFieldsRoot;
		/// <summary>
		/// Its Tag is the report component. Its Children hold one item per non-inherited section,
		/// and each of those holds items for the section's non-inherited controls.
		/// </summary>
		private readonly ExplorerItemBase _structureRoot;
		/// <summary>
		/// Parent of the bound and calculated roots, with no data of its own.
		/// </summary>
		private readonly ExplorerItemBase _fieldsRoot;
		private readonly ExplorerItemBase _settingsRoot;
		private readonly ExplorerItemBase _parametersRoot;
		/// <summary>
		/// Describes the latest background field load and is replaced on every reload. Ready
		/// handlers read this field, not their sender, to check for abort or error.
		/// </summary>
		private AsyncFieldInfo _asyncFieldInfo;
		/// <summary>
		/// Kept so the rename handler can be detached when the report is unsubscribed.
		/// </summary>
		private IComponentChangeService _componentChangeService;
		private SectionReportWrapper _report;
		private Designer _reportDesigner;
		/// <summary>
		/// Passed to the database field loader.
		/// </summary>
		private readonly Control _owner;
		#region EXTERALLY ACCESSED (TEST-ONLY)
		/// <summary>
		/// Incremented each time a bound-field reload starts.
		/// </summary>
		public int FOR_TESTS_ONLY_DataSetWrappingCount = 0;
		#endregion

		#region Consts
		/// <summary>
		/// These are virtual so a subclass can swap icons. By default several section and field
		/// kinds share one bitmap.
		/// </summary>
		protected virtual Bitmap CmdReportImage => cmdReportImage;
		protected virtual Bitmap CmdDetailImage => cmdSection;
		protected virtual Bitmap CmdPageHeaderImage => cmdSection;
		protected virtual Bitmap CmdPageFooterImage => cmdSection;
		protected virtual Bitmap CmdControlImage => cmdControl;
		protected virtual Bitmap CmdFieldsImage => cmdFields;
		protected virtual Bitmap CmdBoundFieldsImage => cmdBoundFields;
		protected virtual Bitmap CmdCalculatedFieldsImage => cmdFields;
		protected virtual Bitmap CmdBoundFieldImage => cmdFields;
		protected virtual Bitmap CmdCalculatedFieldImage => cmdFields;
		protected virtual Bitmap CmdParametersImage => cmdParameters;
		protected virtual Bitmap CmdParameterImage => cmdParameter;
		protected virtual Bitmap CmdPropertiesImage => cmdProperties;
		protected virtual Bitmap CmdXmlDocumentImage => cmdXmlDocument;
		protected virtual Bitmap CmdXmlAttributeImage => cmdXmlAttribute;
		protected virtual Bitmap CmdXmlNodeImage => cmdXmlNode;
		protected virtual Bitmap CmdXmlArrowImage => cmdXmlArrow;
		#endregion


		#region Fields

		/// <summary>
		/// Loaded once per type and shared by every instance.
		/// </summary>
		private static Bitmap cmdReportImage = Resources.Images.CmdReport;
		private static Bitmap cmdSection = Resources.Images.CmdSection;
		private static Bitmap cmdControl = Resources.Images.CmdControl;
		private static Bitmap cmdFields = Resources.Images.CmdFields;
		private static Bitmap cmdBoundFields = Resources.Images.CmdBoundFields;
		private static Bitmap cmdParameters = Resources.Images.CmdParameters;
		private static Bitmap cmdParameter = Resources.Images.CmdParameter;
		private static Bitmap cmdProperties = Resources.Images.CmdProperties;
		private static Bitmap cmdXmlDocument = Resources.Images.CmdXmlDocument;
		private static Bitmap cmdXmlAttribute = Resources.Images.CmdXmlAttribute;
		private static Bitmap cmdXmlNode = Resources.Images.CmdXmlNode;
		private static Bitmap cmdXmlArrow = Resources.Images.CmdXmlArrow;

		/// <summary>
		/// This assembly's major and minor version. GetTypeImageResolver uses them to take toolbox
		/// icons only from items of the same version.
		/// </summary>
		private static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
		private static int MinorVersion = Assembly.GetExecutingAssembly().GetName().Version.Minor;

		#endregion // Fields

		#region Helper Enumerations
		/// <summary>
		/// Tags put on the root items so roots can be recognized by Tag and kept out of the
		/// designer selection.
		/// </summary>
		protected enum RootTag
		{
			Structure,
			Fields,
			Parameters,
			Settings,
			BoundFields,
			CalculatedFields
		}
		#endregion // Helper Enumerations

		/// <summary>
		/// Creates every root item once. The same root objects are reused for every report, and
		/// only their children and tags change. Until a report is set, Roots lists structure,
		/// fields, parameters and settings, all without children.
		/// </summary>
		public ArExplorerModel(Control owner)
		{
			_owner = owner;
			_boundFieldsRoot = CreateExplorerItem(Resources.CommonResources.BoundFields, NoItems, RootTag.BoundFields, false, CmdBoundFieldsImage);
			_calculatedFieldsRoot = CreateExplorerItem(Resources.CommonResources.CalculatedFields, NoItems, RootTag.CalculatedFields, false, CmdCalculatedFieldsImage);
			// The fields root always has exactly the bound and calculated roots as children.
			_fieldsRoot = CreateExplorerItem(Resources.CommonResources.Fields, new ExplorerItemBase[] { _boundFieldsRoot, _calculatedFieldsRoot }, RootTag.Fields, false, CmdFieldsImage);
			_structureRoot = CreateExplorerItem(Resources.CommonResources.ReportTitle, NoItems, RootTag.Structure, false, CmdReportImage);
			_structureRoot.AutoExpand = true;
			_settingsRoot = CreateExplorerItem(Resources.CommonResources.ReportSettings, NoItems, RootTag.Settings, false, CmdPropertiesImage);
			_parametersRoot = CreateExplorerItem(Resources.CommonResources.Parameters, NoItems, RootTag.Parameters, false, CmdParametersImage);
			Roots = new ExplorerItemBase[] { _structureRoot, _fieldsRoot, _parametersRoot, _settingsRoot };
		}

		#region Overridden ExplorerModelBase Properties
		/// <summary>
		/// The currently selected explorer item
		/// </summary>
		public override IExplorerItem SelectedItem
		{
			get => _selectedItem;
			set
			{
				// Assigning the item that is already selected does nothing and raises no event.
				if (_selectedItem == value) return;

				// Only items in the tree can be selected: either a root or an item that has a
				// parent.
				Debug.Assert(value == null || value.Parent != null || Roots.Contains(value),
							 "The value of the SelectedItem property has to be an item of the underlying data source");

				// For the report control selection purpose we should set another wrapped object
				_selectedItem = value;

				// The item's tag becomes the designer selection. Root tags, null tags and
				// bound-field tags become null, so no component is selected. Calculated fields,
				// sections, controls, parameters and the report keep their tag.
				object tag = null;
				if (_selectedItem != null)
				{
					tag = _selectedItem.Tag;
					if (tag is not RootTag && tag != null &&
						(!GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper.Utils.InheritsFrom(tag.GetType(), typeof(Data.Field)) || _calculatedFieldsRoot.Children.Contains(_selectedItem)))
						tag = tag;
					else
						tag = null;

				}

				if (SelectionService != null)
				{
					// The handler is detached while this model pushes its own selection, so
					// ComponentSelectionChanged does not react to it. It is reattached afterwards.
					SelectionService.SelectionChanged -= ComponentSelectionChanged;
					// A disposed report component is never handed to the selection service, and
					// the designer selection is left as it was.
					if (tag is not SectionReport reportComponent || !reportComponent.IsDisposed)
						SelectionService.SetSelectedComponents(tag != null ? new[] { tag } : null);
					SelectionService.SelectionChanged += ComponentSelectionChanged;
				}
				// Listeners are notified even when no component was selected, for example when a
				// root was clicked.
				RaiseSelectionChangedEvent();
			}
		}

		/// <summary>
		/// Handles double click behavior which is "Settings" menu item selection
		/// </summary>
		/// <param name="item">Double clicked item</param>
		public override void ProcessDoubleClick(IExplorerItem item)
		{
			// Only the settings root reacts to a double click, and only when the report is sited.
			if (_report == null || _report.Site == null) return;

			if (item != _settingsRoot) return;

			// Settings Dialog has been selected
			if (_report.Site.GetService(typeof(IUIService)) is not IUIService ui)
			{
				// Without an IUIService the dialog is shown modally and disposed here. With one,
				// the service shows it.
				using var dlg = new ReportSettingsDlg(_report.Component as SectionReport);
				dlg.ShowDialog();
			}
			else
			{
				ui.ShowDialog(new ReportSettingsDlg(_report.Component as SectionReport));
			}
		}

		/// <summary>
		/// Processes a mouse click
		/// </summary>
		/// <param name="item">Clicked item</param>
		public override void ProcessMouseClick(IExplorerItem item)
		{
		}

		/// <summary>
		/// Processes a mouse right click
		/// </summary>
		/// <param name="item">Right clicked item</param>
		/// <param name="screenMouseCoords">Mouse position</param>
		public override void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords)
		{
			// No menu appears without a sited report, or when the item has no applicable action.
			if (_report == null || _report.Site == null) return;

			var menuItems = GetContextMenuItemsFor(item);
			if (menuItems == null)
				return;

			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.AddRange(menuItems);
			menu.Show(screenMouseCoords);
		}

		/// <summary>
		/// Delete removes, Insert adds and Return acts like a double click, always on the selected
		/// item. Each path applies its own guards, so Return only has an effect on the settings
		/// root.
		/// </summary>
		public override void ProcessKeyDown(Keys key)
		{
			if (_report == null || _report.Site == null) return;
			if (_selectedItem == null) return;
			if (key == Keys.Delete) DeleteItem(_selectedItem);
			if (key == Keys.Insert) InsertItem(_selectedItem);
			if (key == Keys.Return) ProcessDoubleClick(_selectedItem);
		}

		/// <summary>
		/// Returns at most one menu item: Show for settings, Add for the calculated-fields or
		/// parameters root, Delete for controls, parameters and calculated fields. Anything else,
		/// such as sections, bound fields and other roots, gets null.
		/// </summary>
		private ToolStripMenuItem[] GetContextMenuItemsFor(IExplorerItem item)
		{
			if (item == _settingsRoot)
				return new[]
				{
					new ToolStripMenuItem(
						Resources.CommonResources.ExplorerTreeViewShow, CmdPropertiesImage, (_, _) =>
						{
							// Run the show report settings command handler
							ProcessDoubleClick(item);
						})
				};

			// && binds tighter than ||, so the Parameters flag gates only the parameters root. The
			// calculated-fields root always gets Add.
			if (item == _calculatedFieldsRoot || item == _parametersRoot && EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters))
			{
				return new[]
				{
					new ToolStripMenuItem(Resources.CommonResources.ExplorerTreeViewAdd, Resources.Images.bAdd_Image , (_, _) =>
					{
						InsertItem(item);
					})
				};
			}
			else if (item.Tag?.GetType().InheritsFrom(typeof(ARControl)) == true ||
					 item.Tag?.GetType().InheritsFrom(typeof(Parameter)) == true && EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters) ||
					 item.Tag?.GetType().InheritsFrom(typeof(Data.Field)) == true && _calculatedFieldsRoot.Children.Contains(item))
			{
				// Bound fields also carry Data.Field tags. Requiring membership in the calculated
				// root keeps them out of Delete.
				return new[]
				{
					new ToolStripMenuItem(Resources.CommonResources.ExplorerTreeViewDelete, Resources.Images.RemoveItem, (_, _) =>
					{
						// Run the delete command handler
						DeleteItem(item);
					})
				};
			}
			return null;
		}

		/// <summary>
		/// Called to enable drag and drop behavior for the explorer model
		/// </summary>
		/// <param name="item">dragged explorer item</param>
		/// <returns>DataObject ready for drag and drop to designer</returns>
		public override object GetItemDragnDropValue(IExplorerItem item)
		{
			// Builds the drag payload. A field contributes its name, and a parameter contributes
			// "param:" plus its label, so a parameter labelled Year yields "param:Year".
			var arrayList = new ArrayList();
			if (item.Tag?.GetType().InheritsFrom(typeof(Data.Field)) == true)
			{
				var field = item.Tag as Data.Field;
				// For XML bound fields the name is the relative path set when the tree was built,
				// so dropping a nested node passes that path.
				arrayList.Add(GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper.Utils.GetPropertyValue<Data.Field, string>(item.Tag, _ => field.Name));
			}
			else if (item.Tag?.GetType().InheritsFrom(typeof(GrapeCity.QuaveRen.SectionReportModel.Parameter)) == true)
			{
				arrayList.Add($"param:{item.Label}");
			}
			else
			{
				// Sections, controls and roots cannot be dragged, and the caller gets an
				// ArgumentException.
				throw new ArgumentException($"{item.Tag?.ToString()} doesn't support drag'n'drop");
			}

			// The list is stored under a fixed custom format string. A drop target must query that
			// same string to read it.
			return new DataObject("{FCED4213-77BB-42ec-8358-0482CEDDA500}", arrayList);
		}
		#endregion

		public override IServiceProvider ServiceProvider { get; protected set; }

		/// <summary>
		/// Adds a new parameter or calculated field inside a host transaction. Every other item,
		/// including sections, is ignored.
		/// </summary>
		protected void InsertItem(IExplorerItem item)
		{
			if (item.Tag?.GetType().InheritsFrom(typeof(GrapeCity.QuaveRen.SectionReportModel.Section)) == true)
				return;

			if (EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters) && item == _parametersRoot)
			{
				// The first string names the report property announced as changing. The resource
				// string becomes the transaction's name.
				ExecuteInTransaction(host =>
				{
					_report.CreateParameter(host);
				}, "Parameters", Resources.CommonResources.AddParameter);

				return;
			}

			if (item == _calculatedFieldsRoot)
			{
				ExecuteInTransaction(host =>
				{
					_report.CreateCalculatedField(host);
				}, "CalculatedFields", Resources.CommonResources.AddFields);
			}
		}

		/// <summary>
		/// Sections, roots and, while the node is disabled, parameters are refused before the user
		/// is asked. Only after the prompt is accepted is the item removed as a parameter, a
		/// calculated field or a control, in that order of checks.
		/// </summary>
		protected void DeleteItem(IExplorerItem item)
		{
			if (item.Tag?.GetType().InheritsFrom(typeof(GrapeCity.QuaveRen.SectionReportModel.Section)) == true)
				return;
			if (Roots.Contains(item))
				return;
			if (item.Tag?.GetType().InheritsFrom(typeof(GrapeCity.QuaveRen.SectionReportModel.Parameter)) == true && !EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters))
				return;

			// Stops here if the user cancels the confirmation prompt.
			if (DeletePrompt.CheckIfUserCancelledDeletion(new[] { item.Label }))
				return;

			if (EnabledNodes.HasFlag(ReportExplorerEnabledNodes.Parameters) && _parametersRoot.Children.Contains(item))
			{
				ExecuteInTransaction(host =>
				{
					_report.RemoveParameter(item.Tag as IComponent, host);
				}, "Parameters", Resources.CommonResources.RemoveParameter);

				return;
			}

			if (_calculatedFieldsRoot.Children.Contains(item))
			{
				ExecuteInTransaction(host =>
				{
					_report.RemoveCalculatedField(item.Tag as IComponent, host);
				}, "CalculatedFields", Resources.CommonResources.DeleteFields);

				return;
			}

			if (item.Tag?.GetType().InheritsFrom(typeof(ARControl)) == true)
			{
				// A control is removed from its owning section, and the transaction runs on the
				// section component, not on the report. A control whose section cannot be found is
				// left alone.
				var section = _report.FindSection(item.Tag as IComponent);
				if (section == null) return;
				ExecuteInTransaction(section.Component, host =>
				{
					IARDesignerService designer = host.GetService(typeof(IARDesignerService)) as IARDesignerService;
					bool raiseChange = true;
					// The designer service is told about the pending delete first. It may veto the
					// delete by clearing raiseChange.
					designer?.OnLayoutChanging(LayoutChangeType.ControlDelete,
						SelectionType.Control,
						new ControlWrapper(item.Tag as IComponent).Name,
						null,
						null,
						null,
						null,
						ref raiseChange);
					// On a veto the control stays, and OnLayoutChanged is not raised.
					if (!raiseChange) return;
					// After removal the parent section replaces the deleted control in the
					// selection. OnLayoutChanged then closes the notification pair opened by
					// OnLayoutChanging.
					section.RemoveControl(item.Tag as IComponent, host);

					//Select containing this control in parent section.
					SelectionService?.SetSelectedComponents(new[] { section.Component }, SelectionTypes.Replace);
					//Select Parent in LayoutChanged
					designer?.OnLayoutChanged(LayoutChangeType.ControlDelete);
				}, "Controls", Resources.CommonResources.DeleteControl);
			}
		}

		/// <summary>
		/// Reports a component as not inherited whenever the report, its site, the host or the
		/// inheritance service is missing, so in those cases everything is listed. Otherwise
		/// inherited components are hidden from the tree.
		/// </summary>
		private bool IsNotInherited(IComponent component)
		{
			if (_report == null || _report.Site == null)
				return true;

			if (_report.Site.GetService(typeof(IDesignerHost)) is not IDesignerHost host)
				return true;

			if (host.GetService(typeof(IInheritanceService)) is not IInheritanceService inheritanceService)
				return true;

			var attr = inheritanceService.GetInheritanceAttribute(component);
			return attr.InheritanceLevel == InheritanceLevel.NotInherited;
		}

		/// <summary>
		/// A null image falls back to the generic control icon.
		/// </summary>
		private IExplorerItem WrapControl(ControlWrapper control, Image image = null)
		{
			if (image == null)
				image = CmdControlImage;
			return CreateExplorerItem(control.Name, NoItems, control.Component, false, image);
		}

		/// <summary>
		/// An empty list returns early without querying the toolbox. Otherwise one icon resolver is
		/// built and shared by all controls in the list.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapControls(IList<ControlWrapper> controls)
		{
			if (controls.Count == 0)
				return Enumerable.Empty<IExplorerItem>();

			var imageFor = GetTypeImageResolver();

			// This is lazy: inheritance is checked and items are created only when the result is
			// enumerated, which callers do at once with ToArray or ToList.
			return controls
				.Where(c => IsNotInherited(c.Component))
				.Select(control => WrapControl(control, imageFor(control.Component.GetType())));
		}

		/// <summary>
		/// Returns null when there is no host, no toolbox service, or the service throws
		/// NotImplementedException.
		/// </summary>
		private static IEnumerable<ToolboxItem> TryGetToolboxItems(IDesignerHost designerHost)
		{
			if (designerHost?.GetService(typeof(IToolboxService)) is not IToolboxService toolboxService)
				return null;
			try
			{
				return toolboxService.GetToolboxItems().Cast<ToolboxItem>();
			}
			catch (NotImplementedException) // On macOS it's not implemented.
			{
				return null;
			}
		}

		/// <summary>
		/// Maps a control type to the icon of its toolbox item. When no item matches it returns
		/// null, and WrapControl then uses the default control icon.
		/// </summary>
		private Func<Type, Image> GetTypeImageResolver()
		{
			var toolboxItems = TryGetToolboxItems(DesignerHost);
			if (toolboxItems == null)
				return _ => null;

			// Keeps only toolbox items for types in the section report model namespace whose
			// assembly has this assembly's major and minor version, newest assembly first.
			var ctrlsToolboxitems = toolboxItems
				.Where(item =>
					item.TypeName.StartsWith("GrapeCity.QuaveRen.SectionReportModel") &&
					item.AssemblyName?.Version?.Major == MajorVersion &&
					item.AssemblyName?.Version.Minor == MinorVersion)
				.OrderByDescending(item => item.AssemblyName.Version);

			// Items arrive newest first, so the first bitmap stored for a type name wins. If
			// builds 2 and 1 both list the same type, build 2's icon is kept.
			var typeImages = new Dictionary<string, Bitmap>(); // without duplicates, prefer latest assembly
			foreach (var item in ctrlsToolboxitems)
			{
				if (!typeImages.ContainsKey(item.TypeName))
					typeImages.Add(item.TypeName, item.Bitmap);
			}

			// The control's full type name is matched against the toolbox item's TypeName.
			return type => typeImages.TryGetValue(type.FullName, out var image) ? image : null;
		}

		/// <summary>
		/// Page header and page footer have their own icon properties. Every other section type
		/// uses the detail icon.
		/// </summary>
		private IExplorerItem WrapSection(SectionWrapper section)
		{
			if (section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader)
				return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdPageHeaderImage);
			if (section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageFooter)
				return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdPageFooterImage);
			return CreateExplorerItem(section.Name, WrapControls(section.Controls).ToArray(), section.Component, false, CmdDetailImage);
		}

		/// <summary>
		/// A null list yields no items. An inherited section is skipped together with all its
		/// controls.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapSections(IList<SectionWrapper> sections)
		{
			if (sections == null)
				return new IExplorerItem[] { };

			return sections
				.Where(s => IsNotInherited(s.Component))
				.Select(section => WrapSection(section));
		}

		/// <summary>
		/// Calculated and bound field items differ only in which icon property they use.
		/// </summary>
		private IExplorerItem WrapField(FieldWrapper field, bool isCalculated)
		{
			return CreateExplorerItem(field.Name, NoItems, field.Component, true, isCalculated ? CmdCalculatedFieldImage : CmdBoundFieldImage);
		}

		private IEnumerable<IExplorerItem> WrapFields(IList<FieldWrapper> fields, bool isCalculated)
		{
			if (fields == null)
				return new IExplorerItem[] { };

			return fields.Select(field => WrapField(field, isCalculated));
		}

		private IExplorerItem WrapParameter(ParameterWrapper parameter)
		{
			return CreateExplorerItem(parameter.Key, NoItems, parameter.Component, true, CmdParameterImage);
		}

		/// <summary>
		/// Parameters flagged QueryCreated are left out. Unlike the section and field wrappers,
		/// this expects a non-null list.
		/// </summary>
		private IEnumerable<IExplorerItem> WrapParameters(IList<ParameterWrapper> parameters)
		{
			return parameters.Where(p => !p.QueryCreated)
				.Select(parameter => WrapParameter(parameter));
		}

		/// <summary>
		/// Switching reports detaches from the old report, drops queued updates, rebuilds the
		/// roots, attaches to the new report, and then restores the explorer selection from the
		/// designer's primary selection.
		/// </summary>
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

				// Queued update actions were built for the old report's tree, so they are
				// discarded before the switch.
				ClearUpdateActionsQueue();

				_report = value;
				// The structure root's tag is the report component, so selecting that root selects
				// the report in the designer.
				_structureRoot.Tag = value?.Component;

				if (_report == null)
				{
					// With no report the tree is empty.
					Roots = NoItems;
					Refresh();
					return;
				}
				// Roots are built before subscribing, so the initial ComponentSelectionChanged
				// call in SubscribeToReportChanges already sees the new tree.
				Roots = CreateRoots().ToArray();

				SubscribeToReportChanges(_report);

				SubscribeToDesignerHostEvents();

				// The backing field is set directly so the selection is not pushed back to the
				// selection service.
				if (SelectionService != null)
					_selectedItem = FindElementByTag(SelectionService.PrimarySelection);

				Refresh();
			}
		}

		/// <summary>
		/// This is an iterator, so the Children assignments below run only when it is enumerated;
		/// callers use ToArray. Hidden contents or no report yield no roots. Otherwise structure
		/// comes first, then fields, parameters and settings as the VisibleNodes flags allow.
		/// </summary>
		private IEnumerable<IExplorerItem> CreateRoots()
		{
			if (!ContentsVisible || _report == null)
				yield break;

			_structureRoot.Children = WrapSections(_report.Sections).ToArray();

			yield return _structureRoot;

			if (VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields))
			{
				_fieldsRoot.Children = new[] { _boundFieldsRoot, _calculatedFieldsRoot };
				// Each rebuild with fields visible starts a fresh background load of the bound
				// fields.
				OnBoundedFieldsModified();
				_calculatedFieldsRoot.Children = WrapFields(_report.CalculatedFields, true).ToArray();

				yield return _fieldsRoot;
			}

			if (VisibleNodes.HasFlag(ReportExplorerNodes.Parameters))
			{
				_parametersRoot.Children = WrapParameters(_report.Parameters).ToArray();

				yield return _parametersRoot;
			}

			// Settings appear only when the component is a SectionReport, which is the type the
			// settings dialog is given.
			if (VisibleNodes.HasFlag(ReportExplorerNodes.Settings))
				if (_report.Component is SectionReport)
					yield return _settingsRoot;
		}

		/// <summary>
		/// Relabels whichever item in the tree is tagged with the renamed component. Renames of
		/// components not in the tree are ignored.
		/// </summary>
		private void OnComponentChangeServiceComponentRename(object sender, ComponentRenameEventArgs e)
		{
			var item = BreadthFirstFind(Roots, e.Component);
			if (item != null)
				item.Label = (string)e.NewName;
		}

		/// <summary>
		/// Hooks the report's change events. When the report is sited it also hooks the selection
		/// and component-change services from the site. The immediate ComponentSelectionChanged
		/// call syncs the explorer with the current designer selection.
		/// </summary>
		private void SubscribeToReportChanges(SectionReportWrapper report)
		{
			// Does nothing while no report is current.
			if (_report == null) return;
			report.DataSourceChanged += OnReportDataSourceChanged;

			report.CalculatedFieldsChanged += OnCalculatedFieldsModified;
			report.ParametersChanged += OnParametersModified;

			report.SectionAdded += OnReportSectionAdded;
			report.SectionRemoved += OnReportSectionRemoved;

			report.ControlAdded += OnSectionControlAdded;
			report.ControlRemoved += OnSectionControlRemoved;

			if (report.Site != null)
			{
				SelectionService = report.Site.GetService(typeof(ISelectionService)) as ISelectionService;
				if (SelectionService != null)
				{
					SelectionService.SelectionChanged += ComponentSelectionChanged;
					ComponentSelectionChanged(this, EventArgs.Empty);
				}

				_componentChangeService = report.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (_componentChangeService != null)
					_componentChangeService.ComponentRename += OnComponentChangeServiceComponentRename;
			}
		}

		/// <summary>
		/// Undoes SubscribeToReportChanges. The services are set to null so that a later
		/// subscription fetches them from the new report's site.
		/// </summary>
		private void UnsubscribeFromReportChanges(SectionReportWrapper report)
		{
			if (report == null)
				return;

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

		/// <summary>
		/// Rebuilds every calculated-field item. Then, when contents and the fields node are
		/// visible, it selects the component of the last item.
		/// </summary>
		private void OnCalculatedFieldsModified(object sender, EventArgs e)
		{
			_calculatedFieldsRoot.Children = WrapFields(_report.CalculatedFields, true).ToList().AsReadOnly();

			var lastRootItem = _calculatedFieldsRoot.Children.LastOrDefault();
			if (lastRootItem != null && (ContentsVisible && SelectionService != null && VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields)))
				SelectionService.SetSelectedComponents(new[] { lastRootItem.Tag });
		}

		private void OnReportDataSourceChanged(object sender, EventArgs e)
		{
			OnBoundedFieldsModified();
		}

		/// <summary>
		/// Runs when the background XML load finishes. Inside the lock it checks the abort and
		/// error state and takes the tree builder. The items are built outside the lock and
		/// published only if the load was not aborted in the meantime.
		/// </summary>
		private void OnXmlFieldsReady(object sender, EventArgs e)
		{
			XmlFieldTreeBuilder tree = null;
			lock (_boundFieldsRoot)
			{
				// The loading label is reset first, so every exit below leaves either the plain
				// label or the error label.
				_boundFieldsRoot.Label = Resources.CommonResources.BoundFields;
				// An aborted load belongs to a superseded reload and must not touch the root.
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
					return;
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;
					var ex = _asyncFieldInfo.GetException();
					// The error format is filled with the exception message and shown as the
					// root's label.
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError,
														   ex.Message);
					return;
				}

				var info = _asyncFieldInfo as AsyncXmlFieldInfo;
				if (info == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				tree = info.XmlTreeBuilder;
				if (tree == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}
			}

			var fields = new List<IExplorerItem>();
			// All XML nodes hang under one document item, which wraps the list filled below.
			var root = CreateExplorerItem(Resources.CommonResources.ReportExplorerXmlDocument,
										  fields, null, false, CmdXmlDocumentImage);

			// Maps each node's full path to its item so a child can find its parent. This relies
			// on tree.Items listing parents before children; a child whose parent is not yet in
			// the map lands at top level.
			var fieldLookup = new Dictionary<string, ExplorerItemBase>();
			foreach (var node in tree.Items)
			{
				var field = CreateExplorerItem(node.Name,
											   new List<IExplorerItem>(),
											   new Data.Field() { Name = tree.GetRelativePath(node) },
											   true,
											   node.IsAttribute && !node.IsIterator ? CmdXmlAttributeImage : CmdXmlNodeImage
											  );
				var parentPath = node.Parent == null ? null : node.Parent.GetFullPath();
				if (parentPath != null && fieldLookup.ContainsKey(parentPath))
				{
					((IList)fieldLookup[parentPath].Children).Add(field);
				}
				else
				{
					fields.Add(field);
					// Top-level items always get the node icon, even for attributes.
					field.Image = CmdXmlNodeImage;
				}

				// Iterator nodes get the arrow icon at any level.
				if (node.IsIterator)
					field.Image = CmdXmlArrowImage;

				fieldLookup[node.GetFullPath()] = field;
			}
			lock (_boundFieldsRoot)
			{
				// Checked again because the load may have been aborted while the items were being
				// built.
				if (!_asyncFieldInfo.IsAborted)
				{
					_boundFieldsRoot.Children = new[] { root };
				}
			}
		}

		/// <summary>
		/// Same flow as the XML handler, except that each header name becomes a flat item directly
		/// under the bound-fields root, with no wrapping document item.
		/// </summary>
		private void OnJsonFieldsReady(object sender, EventArgs e)
		{
			List<string> header = null;
			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Label = Resources.CommonResources.BoundFields;
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
					return;
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;
					var ex = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError,
														   ex.Message);
					return;
				}

				var jsonInfo = _asyncFieldInfo as AsyncJsonFieldInfo;
				if (jsonInfo == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				header = jsonInfo.Header;
				if (header == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}
			}

			var children = new List<IExplorerItem>();
			foreach (var field in header)
			{
				var root = CreateExplorerItem(field, new List<IExplorerItem>(), new Data.Field() { Name = field }, true, CmdBoundFieldImage);
				children.Add(root);
			}
			lock (_boundFieldsRoot)
			{
				if (!_asyncFieldInfo.IsAborted)
				{
					_boundFieldsRoot.Children = children;
				}
			}
		}

		/// <summary>
		/// Same flow as the JSON handler, except that the header names sit under one wrapping item,
		/// which reuses the XML document label and the fields icon.
		/// </summary>
		private void OnCsvFieldsReady(object sender, EventArgs e)
		{
			List<string> header = null;
			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Label = Resources.CommonResources.BoundFields;
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
					return;
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;
					var ex = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError,
														   ex.Message);
					return;
				}

				var csvInfo = _asyncFieldInfo as AsyncCsvFieldInfo;
				if (csvInfo == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				header = csvInfo.Header;
				if (header == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}
			}

			var fields = new List<IExplorerItem>();
			var root = CreateExplorerItem(Resources.CommonResources.ReportExplorerXmlDocument,
										  fields, null, false, CmdFieldsImage);
			foreach (var field in header)
			{
				var root2 = CreateExplorerItem(field, new List<IExplorerItem>(), new Data.Field() { Name = field }, true, CmdBoundFieldImage);
				fields.Add(root2);
			}
			lock (_boundFieldsRoot)
			{
				if (!_asyncFieldInfo.IsAborted)
				{
					_boundFieldsRoot.Children = new[] { root };
				}
			}
		}

		/// <summary>
		/// Removes the child at the event's index from the section's item. During an open
		/// transaction, the section's children are instead rebuilt from scratch when the
		/// transaction closes, and the action is queued under the section name.
		/// </summary>
		private void OnSectionControlRemoved(object sender, IndexedEventArgs e)
		{
			var section = sender as SectionWrapper;

			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(section.Name, () =>
				{
					var found = BreadthFirstFind(_structureRoot.Children, section.Component);
					if (found != null)
						found.Children = WrapControls(section.Controls).ToList().AsReadOnly();
				});
				return;
			}

			var item = BreadthFirstFind(_structureRoot.Children, section.Component);
			if (item == null)
				return;
			var oldWayOfChildren = new List<IExplorerItem>(item.Children);
			// Filters by position. For example, children A, B, C with Index 1 leave A, C.
			item.Children = oldWayOfChildren.Where(child => oldWayOfChildren.IndexOf(child) != e.Index).ToList().AsReadOnly();
		}

		/// <summary>
		/// Rebuilds the section's control items, either now or when the open transaction closes.
		/// </summary>
		private void OnSectionControlAdded(object sender, Wrapper.IndexedEventArgs e)
		{
			var section = sender as SectionWrapper;

			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(section.Name, () =>
				{
					var found = BreadthFirstFind(_structureRoot.Children, section.Component);
					if (found != null)
						found.Children = WrapControls(section.Controls).ToList().AsReadOnly();
				});
				return;
			}

			var item = BreadthFirstFind(_structureRoot.Children, section.Component);
			if (item != null)
				item.Children = WrapControls(section.Controls).ToList().AsReadOnly();
		}

		/// <summary>
		/// During a transaction, the whole structure is rebuilt on close. Otherwise only items
		/// whose section is still in the report are kept, which reuses the remaining sections'
		/// control items.
		/// </summary>
		private void OnReportSectionRemoved(object sender, Wrapper.IndexedEventArgs e)
		{
			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(string.Empty, () =>
				{
					_structureRoot.Children = WrapSections(_report.Sections).ToList().AsReadOnly();
				});
				return;
			}

			// The section is already gone from the report, so keep only items whose section remains.
			_structureRoot.Children = _structureRoot.Children.Where(i => _report.Sections.Any(s => ReferenceEquals(s.Component, i.Tag))).ToList().AsReadOnly();
		}

		private void OnReportSectionAdded(object sender, Wrapper.IndexedEventArgs e)
		{
			// Rebuilds every section item, either now or after the open transaction.
			void function() => _structureRoot.Children = WrapSections(_report.Sections).ToList().AsReadOnly();
			if (IsTransactionRunning)
			{
				EnqueueUpdateAction(string.Empty, function);
				return;
			}
			function();
		}

		/// <summary>
		/// Rebuilds the parameter items. Then, when contents and the parameters node are visible,
		/// it selects the component of the last item.
		/// </summary>
		private void OnParametersModified(object sender, EventArgs e)
		{
			_parametersRoot.Children = WrapParameters(_report.Parameters).ToArray();

			var lastRootItem = _parametersRoot.Children.LastOrDefault();
			if (lastRootItem != null && (ContentsVisible && SelectionService != null && VisibleNodes.HasFlag(ReportExplorerNodes.Parameters)))
				SelectionService.SetSelectedComponents(new[] { lastRootItem.Tag });
		}

		#region EXTERNAL ACCESS (TEST-ONLY)
		/// <summary>
		/// Set each time a database field load has been processed, so a waiting caller can
		/// continue.
		/// </summary>
		internal ManualResetEvent FOR_TEST_ONLY_AsyncDbFieldsReadySignal = new ManualResetEvent(false);
		#endregion

		/// <summary>
		/// Starts each background field load.
		/// </summary>
		private readonly AsyncFieldGrabber _asyncFieldGrabber = new AsyncFieldGrabber();
		private readonly Dictionary<RootTag, int> RootElementsIndex = new Dictionary<RootTag, int>()
		{
			{RootTag.Structure, 0},
			{RootTag.Parameters, 1},
			{RootTag.Fields, 2},
			{RootTag.Settings, 3},
		};

		/// <summary>
		/// Starts a background load of the bound fields. Under the lock it clears the root and
		/// shows the loading label. It then picks a loader by the data source's type name: CSV, XML
		/// and JSON each have their own loader and handler, and anything else, including no data
		/// source, goes to the database loader.
		/// </summary>
		private void OnBoundedFieldsModified()
		{
			FOR_TESTS_ONLY_DataSetWrappingCount++;
			lock (_boundFieldsRoot)
			{
				_boundFieldsRoot.Children = NoItems;
				_boundFieldsRoot.Label = Resources.CommonResources.BoundFieldsLoading;
			}

			// Short type names are compared, not types, so a class with the same short name in
			// another namespace also matches.
			if (_report.DataSource?.GetType().Name ==
				typeof(CsvDataSource).Name)
			{
				_asyncFieldInfo = new AsyncCsvFieldInfo(
					_report.DataSource,
					_report.ResourceLocator
				);

				_asyncFieldInfo.ResultReady += OnCsvFieldsReady;
			}
			else if (_report.DataSource?.GetType().Name ==
				typeof(XMLDataSource).Name)
			{
				_asyncFieldInfo = new AsyncXmlFieldInfo(
					_report.DataSource
				);

				_asyncFieldInfo.ResultReady += OnXmlFieldsReady;
			}
			else if (_report.DataSource?.GetType().Name ==
				typeof(JsonDataSource).Name)
			{
				_asyncFieldInfo = new AsyncJsonFieldInfo(
					_report.DataSource,
					_report.ResourceLocator
				);

				_asyncFieldInfo.ResultReady += OnJsonFieldsReady;
			}
			else
			{
				_asyncFieldInfo = new AsyncDbFieldInfo(
					_report,
					_owner
				);

				_asyncFieldInfo.ResultReady += OnDbFieldsReady;
			}
			// The new info is stored in _asyncFieldInfo before the grab starts, so ready handlers
			// check the abort flag of the latest load.
			_asyncFieldGrabber.GrabFields(_asyncFieldInfo);
		}

		/// <summary>
		/// Runs when the database load finishes. Duplicate field names, whether reported by the
		/// report or found among the loaded fields, replace the label with an error. The children
		/// are left as they are, which is empty since the reload began.
		/// </summary>
		private void OnDbFieldsReady(object sender, EventArgs e)
		{
			IList<FieldWrapper> fields = null;
			lock (_boundFieldsRoot)
			{
				if (_report != null && _report.DuplicateFieldNames.Count > 0)
				{
					var duplicatedFieldNames = string.Join(", ", _report.DuplicateFieldNames);
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.DuplicatedFieldsError, duplicatedFieldNames);
					return;
				}

				var dbInfo = sender as AsyncDbFieldInfo;
				if(dbInfo != null && dbInfo.Fields != null && dbInfo.Fields.Count > 0)
                {
					// Groups the fields by name. For example, fields ID, Name, ID give the list
					// [ID], and the label then names ID.
					List<string> duplicatedFields = dbInfo.Fields.GroupBy(field => field.Name).Where(groupedFields => groupedFields.Count() > 1).Select(duplicatedFields => duplicatedFields.Key).ToList();
					if (duplicatedFields.Count > 0)
					{
						var duplicatedFieldsString = string.Join(", ", duplicatedFields);
						_boundFieldsRoot.Label = string.Format(Resources.CommonResources.DuplicatedFieldsError, duplicatedFieldsString);
						return;
					}
				}

				_boundFieldsRoot.Label = Resources.CommonResources.BoundFields;
				if (_asyncFieldInfo == null || _asyncFieldInfo.IsAborted)
					return;
				if (_asyncFieldInfo.HasException())
				{
					_boundFieldsRoot.Children = NoItems;
					var ex = _asyncFieldInfo.GetException();
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError,
														   ex.Message);
					return;
				}

				var info = _asyncFieldInfo as AsyncDbFieldInfo;
				if (info == null || _report == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}

				fields = info.Fields;
				if (fields == null)
				{
					_boundFieldsRoot.Children = NoItems;
					return;
				}
			}
			// Wrapping happens outside the lock. A caught exception leaves the list empty, and
			// argument or database errors also show their message in the label.
			IEnumerable<IExplorerItem> wrappedFields = NoItems;
			try
			{
				// ToList forces the lazy Select to run inside this try, so exceptions raised by
				// the wrappers are caught here.
				wrappedFields = WrapFields(fields, false).ToList().AsReadOnly();
			}
			catch (ReportDataException) { }
			catch (InvalidOperationException) { }
			catch (ArgumentException exc)
			{
				lock (_boundFieldsRoot)
				{
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError, exc.Message);
				}
			}
			catch(DbException exc)
			{
				lock (_boundFieldsRoot)
				{
					_boundFieldsRoot.Label = string.Format(Resources.CommonResources.BoundFieldsError, exc.Message);
				}
			}
			lock (_boundFieldsRoot)
			{
				if (!_asyncFieldInfo.IsAborted)
				{
					// Still NoItems when an exception was caught.
					_boundFieldsRoot.Children = wrappedFields ?? NoItems;
				}
			}

			FOR_TEST_ONLY_AsyncDbFieldsReadySignal.Set();
		}

		/// <summary>
		/// Showing or hiding the contents rebuilds every root. Hidden contents give an empty tree.
		/// </summary>
		protected override void OnContentsVisibilityChanged()
		{
			RaiseContentsVisibleChangedEvent();

			Roots = CreateRoots().ToArray();
			Refresh();
		}

		/// <summary>
		/// Removes the optional roots, then reinserts each visible one through InsertOrAppend at
		/// position 2. The structure root is untouched, and the fields root is not reloaded.
		/// </summary>
		protected override void OnNodesVisibilityChanged()
		{
			if (!ContentsVisible)
				return;
			Roots = Roots.Where(el => !RootTag.Parameters.Equals(el.Tag)).ToArray();
			Roots = Roots.Where(el => !RootTag.Fields.Equals(el.Tag)).ToArray();
			Roots = Roots.Where(el => !RootTag.Settings.Equals(el.Tag)).ToArray();
			if (VisibleNodes.HasFlag(ReportExplorerNodes.Parameters))
				Roots = Helper.InsertOrAppend<IExplorerItem>(Roots, _parametersRoot, 2).ToArray();
			if (VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields))
				Roots = Helper.InsertOrAppend<IExplorerItem>(Roots, _fieldsRoot, 2).ToArray();
			if (VisibleNodes.HasFlag(ReportExplorerNodes.Settings))
				Roots = Helper.InsertOrAppend<IExplorerItem>(Roots, _settingsRoot, 2).ToArray();
			Refresh();
		}

		/// <summary>
		/// Moves event subscriptions to the new designer and wraps its ARReport as the new report.
		/// A designer without a report clears the tree.
		/// </summary>
		public override Designer ReportDesigner
		{
			get => _reportDesigner;
			set
			{
				if (_reportDesigner == value)
					return;

				// DesignerHost is derived from the current report, so host events are detached
				// before the report changes and reattached afterwards.
				UnsubscribeFromDesignerEvents();
				UnsubscribeFromDesignerHostEvents();

				_reportDesigner = value;

				SubscribeToDesignerEvents();

				Report = _reportDesigner?.ARReport != null ? new SectionReportWrapper(_reportDesigner.ARReport) : null;

				SubscribeToDesignerHostEvents();
			}
		}

		private void UnsubscribeFromDesignerHostEvents()
		{
			if (DesignerHost != null)
			{
				DesignerHost.TransactionClosed -= OnTransactionClosed;
			}
		}

		/// <summary>
		/// Removing before adding ensures that repeated calls never attach the handler twice.
		/// </summary>
		private void SubscribeToDesignerHostEvents()
		{
			if (DesignerHost != null)
			{
				DesignerHost.TransactionClosed -= OnTransactionClosed;
				DesignerHost.TransactionClosed += OnTransactionClosed;
			}
		}

		/// <summary>
		/// Host unload and layout changes are handled even when the designer has no host or report
		/// yet.
		/// </summary>
		private void SubscribeToDesignerEvents()
		{
			if (_reportDesigner == null)
				return;
			_reportDesigner.DesignerHostUnload += OnDesignerHostUnload;
			_reportDesigner.LayoutChanged += OnReportDesignerLayoutChanged;

			if (_reportDesigner.DesignerHost == null || _reportDesigner.ARReport == null)
				return;

			_ = (GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner)_reportDesigner.DesignerHost.GetDesigner(_reportDesigner.ARReport);
		}

		private void UnsubscribeFromDesignerEvents()
		{
			if (_reportDesigner == null) return;
			_reportDesigner.LayoutChanged -= OnReportDesignerLayoutChanged;
			_reportDesigner.DesignerHostUnload -= OnDesignerHostUnload;
			var host = _reportDesigner.DesignerHost;
			if (host == null)
				return;
			var report = _reportDesigner.ARReport;
			if (report != null)
				_ = (GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner)host.GetDesigner(report);
		}

		/// <summary>
		/// Runs the update actions that the report event handlers queued while the transaction was
		/// open.
		/// </summary>
		private void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
			FlushActions();
		}

		/// <summary>
		/// Unloading the host clears the tree and unsubscribes from the report.
		/// </summary>
		private void OnDesignerHostUnload(object sender, EventArgs e)
		{
			Report = null;
		}

		/// <summary>
		/// A report title or settings change rewraps the designer's report from scratch, which
		/// rebuilds every root. Other layout changes are ignored here.
		/// </summary>
		private void OnReportDesignerLayoutChanged(object sender, LayoutChangedArgs e)
		{
			switch (e.Type)
			{
				case LayoutChangeType.ReportTitle:
				case LayoutChangeType.ReportSettings:
					UnsubscribeFromDesignerEvents();
					Report = ReportDesigner?.ARReport != null ? new SectionReportWrapper(ReportDesigner.ARReport) : null;
					SubscribeToDesignerEvents();
					break;
			}
		}

		/// <summary>
		/// Uses the report component's site container when the component is sited, and otherwise
		/// falls back to the base class.
		/// </summary>
		protected override IDesignerHost DesignerHost
		{
			get
			{
				var component = _report?.Component;
				return component == null || component.Site == null ? base.DesignerHost : (IDesignerHost)component.Site.Container;
			}
		}

		private bool _isDisposed;

		/// <summary>
		/// Detaches designer and report handlers. Repeated calls do nothing.
		/// </summary>
		public override void Dispose()
		{
			if (_isDisposed)
				return;

			UnsubscribeFromDesignerEvents();
			if (_report != null)
				UnsubscribeFromReportChanges(_report);

			_isDisposed = true;
		}

		/// <summary>
		/// Runs the edit against the report component.
		/// </summary>
		private void ExecuteInTransaction(Action<IDesignerHost> action, string propertyDescriptorName, string transactionName)
		{
			ExecuteInTransaction(_report.Component, action, propertyDescriptorName, transactionName);
		}

		/// <summary>
		/// Wraps an edit in a named host transaction, between OnComponentChanging and
		/// OnComponentChanged for the named property, so the edit joins undo and change tracking.
		/// It does nothing if the component, host or change service is missing. If the action
		/// throws, the transaction is disposed without Commit, which cancels it.
		/// </summary>
		private static void ExecuteInTransaction(IComponent component, Action<IDesignerHost> action,
			string propertyDescriptorName, string transactionName)
		{
			if (component == null) return;
			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null) return;
			var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changeService == null) return;

			using (var transaction = host.CreateTransaction(transactionName))
			{
				var prop = TypeDescriptor.GetProperties(component)[propertyDescriptorName];
				changeService.OnComponentChanging(component, prop);
				action(host);
				changeService.OnComponentChanged(component, prop, null, null);
				// Committing closes the transaction, which raises the host's TransactionClosed.
				// OnTransactionClosed then flushes the tree updates queued during the action.
				transaction.Commit();
			}
		}

		#region Tests specific

		/// <summary>
		/// Exposes the root items for tests.
		/// </summary>
		internal IExplorerItem FOR_TEST_ONLY_BoundFieldsRoot => _boundFieldsRoot;
		internal IExplorerItem FOR_TEST_ONLY_CalculatedFieldsRoot => _calculatedFieldsRoot;
		internal IExplorerItem FOR_TEST_ONLY_StructureRoot => _structureRoot;
		internal IExplorerItem FOR_TEST_ONLY_FieldsRoot => _fieldsRoot;
		internal IExplorerItem FOR_TEST_ONLY_ParameterRoot => _parametersRoot;
		internal IExplorerItem FOR_TEST_ONLY_SettingsRoot => _settingsRoot;
		#endregion

	}
}
