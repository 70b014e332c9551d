/*
 * Keeps a registry of MenuCommand objects keyed by CommandID and builds WinForms context menus on
 * demand for the report designer. ShowContextMenu looks up a builder delegate for the requested
 * menu id. Hand-written builders compose fixed items, and any other id goes to a path that reads
 * the item list from a command bar manager and asks an ICommandTarget for each item's status. Each
 * menu item carries its DesignerVerb in Tag. A click first runs a registered command with the same
 * CommandID and otherwise invokes the verb. The builder table, image map and shortcut map are
 * filled lazily on first use, and Dispose releases the cached images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Services;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// Implements IMenuCommandService over the designer host; every service it needs (UI,
	/// selection, command target, report designer) is fetched from that host at the moment it is
	/// used.
	/// </summary>
	internal class MenuCommandService : IMenuCommandService, IDisposable
	{
		#region static ctor
		/// <summary>
		/// Static constructor to inject resources for this assembly
		/// </summary>
		static MenuCommandService()
		{
			// Runs once, before the type is first used, so resource lookups through
			// CommonResources are ready before any menu is built.
			Tools.EmbeddedResourceManager.InjectTo(typeof(Resources.CommonResources));
		}
		#endregion


		#region fields

		/// <summary>
		/// Set once in the constructor and never null afterwards.
		/// </summary>
		private IDesignerHost _host;
		/// <summary>
		/// At most one command per CommandID: AddCommand ignores later registrations for an id that
		/// is already present.
		/// </summary>
		private System.Collections.Generic.IDictionary<CommandID, MenuCommand> _commands
			= new System.Collections.Generic.Dictionary<CommandID, MenuCommand>();
		/// <summary>
		/// Filled by InitializeImageMap the first time an item is created while the map is empty;
		/// the images are disposed in Dispose.
		/// </summary>
		private System.Collections.Generic.IDictionary<CommandID, System.Drawing.Image> _menuItemsImages
			= new System.Collections.Generic.Dictionary<CommandID, System.Drawing.Image>();
		/// <summary>
		/// Filled lazily by InitializeShortcutMap, guarded the same way as the image map.
		/// </summary>
		private System.Collections.Generic.IDictionary<CommandID, System.Windows.Forms.Keys> _menuItemShortcuts
			= new System.Collections.Generic.Dictionary<CommandID, System.Windows.Forms.Keys>();

		/// <summary>
		/// Cached after the first successful lookup in ShowContextMenu; while it is null the lookup
		/// is retried on each call.
		/// </summary>
		private IUIServiceEx _uiServiceEx;
		/// <summary>
		/// Maps a menu id to the method that fills the new menu's items; ids with no entry are
		/// built from the command bar definition instead.
		/// </summary>
		private System.Collections.Generic.IDictionary<CommandID, Action<ToolStripItemCollection>> _menus
			= new System.Collections.Generic.Dictionary<CommandID, Action<ToolStripItemCollection>>();
		/// <summary>
		/// Created on first access through the CommandBarManager property and then reused.
		/// </summary>
		private DdrDesigner.ReportViewerWinForms.Tools.ICommandBarManager _commandBarManager;
		#endregion

		/// <summary>
		/// A null host is rejected here, so later code can call _host without checking it.
		/// </summary>
		public MenuCommandService(IDesignerHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			this._host = host;
		}

		/// <summary>
		/// Must run only while _menus is empty, because Dictionary.Add throws on a duplicate key;
		/// ShowContextMenu calls it only when Count is zero.
		/// </summary>
		private void InitializeMenus()
		{
			_menus.Add(MenuCommands.ContainerMenu, CreateContainerMenuItems);
			_menus.Add(MenuCommands.SelectionMenu, CreateSelectionMenu);
			_menus.Add(ARMenuCommands.SelectedObjectMenu, CreateSelectedObjectMenu);
			_menus.Add(ARMenuCommands.SelectedSectionMenu, CreateSelectedSelectionMenu);
			_menus.Add(ARMenuCommands.SelectedRtfMenu, CreateSelectedRtfMenu);
			_menus.Add(ARMenuCommands.SelectedScriptEditorMenu, CreateSelectedScriptEditorMenu);
			_menus.Add(MenuCommands.TraySelectionMenu, CreateTraySelectionMenu);
			_menus.Add(MenuCommands.ComponentTrayMenu, CreateComponentTrayMenu);
			_menus.Add(DdrCommands.DataExplorerMenuCommand, CreateDataExplorerMenu);
			_menus.Add(DdrCommands.SelectedScriptEditorMenu, CreateDdrSelectedScriptEditorMenu);
		}

		/// <summary>
		/// Runs only when the map is empty; Dictionary.Add would throw if it ran twice. Several
		/// command ids share the same resource image.
		/// </summary>
		private void InitializeImageMap()
		{
			// initialize map of images for menu items.
			_menuItemsImages.Add(StandardCommands.AlignBottom, Resources.Images.CmdAlignBottom);
			_menuItemsImages.Add(StandardCommands.Copy, Resources.Images.CmdCopy);
			_menuItemsImages.Add(StandardCommands.Paste, Resources.Images.CmdPaste);
			_menuItemsImages.Add(StandardCommands.Delete, Resources.Images.CmdDelete);
			_menuItemsImages.Add(StandardCommands.Cut, Resources.Images.CmdCut);

			_menuItemsImages.Add(StandardCommands.BringToFront, Resources.Images.CmdBringToFront);
			_menuItemsImages.Add(StandardCommands.SendToBack, Resources.Images.CmdSendToBack);
			_menuItemsImages.Add(StandardCommands.AlignToGrid, Resources.Images.CmdAlignToGrid);
			_menuItemsImages.Add(StandardCommands.SizeToGrid, Resources.Images.CmdSizeToGrid);
			_menuItemsImages.Add(StandardCommands.Properties, Resources.Images.CmdProperties);
			_menuItemsImages.Add(ARMenuCommands.FormatBorder, Resources.CommonResources.BorderPreset5);
			// The icon resource is converted to a Bitmap so it can be stored as a menu item image.
			_menuItemsImages.Add(ARMenuCommands.ReorderGroups, Resources.CommonResources.ReorderGroups.ToBitmap());
			_menuItemsImages.Add(ARMenuCommands.InsertField, Resources.Images.CmdField);
			_menuItemsImages.Add(ARMenuCommands.MouseModeSelect, Resources.Images.CmdMouseModeSelect);
			_menuItemsImages.Add(ARMenuCommands.MouseModePan, Resources.Images.CmdMouseModePan);

			_menuItemsImages.Add(DdrCommands.MouseModeSelect, Resources.Images.CmdMouseModeSelect);
			_menuItemsImages.Add(DdrCommands.MouseModePan, Resources.Images.CmdMouseModePan);

			_menuItemsImages.Add(DdrCommands.DataExplorerAddDataSource, Resources.Images.bAdd_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerAddDataSet, Resources.Images.bAdd_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerEdit, Resources.Images.bEdit_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerRemove, Resources.Images.RemoveItem);
			_menuItemsImages.Add(DdrCommands.DataExplorerShareDataSource, Resources.Images.bShareDS_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerEditSharedDataSource, Resources.Images.bEditSharedDS_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerAddEmbeddedImage, Resources.Images.bAdd_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerAddParameter, Resources.Images.bAdd_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerAddSlicer, Resources.Images.bAdd_Image);
			_menuItemsImages.Add(DdrCommands.DataExplorerAddEmbeddedStyleSheet, Resources.Images.bAdd_Image);
		}

		/// <summary>
		/// These keys are set as ShortcutKeys on items whose verb has a matching CommandID; other
		/// items get no shortcut.
		/// </summary>
		private void InitializeShortcutMap()
		{
			_menuItemShortcuts.Add(StandardCommands.Copy, Keys.C | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Paste, Keys.V | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Cut, Keys.X | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Delete, Keys.Delete);
		}

		/// <summary>
		/// Handles clicks for every item made by CreateMenuItem and CreateScriptEditorMenuItem,
		/// which store the verb in Tag. Any exception, from the cast or from the command, is caught
		/// and reported to the user, so it does not leave this handler.
		/// </summary>
		private void MenuItemClicked(object sender, EventArgs e)
		{
			// show error dialogs
			try
			{
				// A registered command with the same id wins over the verb's own handler. For
				// verbs made by CreateVerb, that handler does nothing.
				DesignerVerb verb = (DesignerVerb)((ToolStripItem)sender).Tag;
				// first see if global command
				if (!GlobalInvoke(verb.CommandID))
				{
					// invoke the verb
					verb.Invoke();
				}
			}
			catch (Exception ex)
			{
				// if we can find the UIService, display a nice dialog to the user...
				IUIService uiSvc = _host.GetService(typeof(IUIService)) as IUIService;
				// Prefers the host's IUIService dialog and falls back to a plain message box when
				// that service is unavailable.
				if (null != uiSvc)
				{
					// The resource text is formatted with the exception message as its argument.
					uiSvc.ShowError(string.Format(Resources.CommonResources.COMPONENTDESIGNERCRASH, ex.Message));
				}
				else
				{
					MessageBox.Show(ex.Message, Resources.CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		#region IMenuCommandService Members

		/// <summary>
		/// Duplicate ids are silently ignored and the first registered command stays. A null
		/// command throws when its CommandID is read.
		/// </summary>
		public void AddCommand(MenuCommand command)
		{
			if (null == FindCommand(command.CommandID))
			{
				_commands.Add(command.CommandID, command);
			}
		}

		/// <summary>
		/// AddVerb and RemoveVerb do nothing here; the Verbs property builds verbs from the primary
		/// selection's designer instead.
		/// </summary>
		public void AddVerb(DesignerVerb verb) { }

		public void RemoveVerb(DesignerVerb verb) { }

		/// <summary>
		/// Removes by id, so whatever command is stored under that id goes, even a different
		/// instance. An unknown id is a no-op.
		/// </summary>
		public void RemoveCommand(MenuCommand command)
		{
			_commands.Remove(command.CommandID);
		}

		/// <summary>
		/// Returns null when no command is registered for the id.
		/// </summary>
		public MenuCommand FindCommand(CommandID commandId)
		{
			MenuCommand c;
			_commands.TryGetValue(commandId, out c);
			return c;
		}

		/// <summary>
		/// Returns false without invoking anything when the id is not registered; MenuItemClicked
		/// uses this to fall back to the verb.
		/// </summary>
		public bool GlobalInvoke(CommandID commandId)
		{
			MenuCommand c = FindCommand(commandId);
			if (null != c)
			{
				c.Invoke();
				return true;
			}
			return false;
		}

		/// <summary>
		/// A fresh themed ContextMenuStrip is built on every call. If no IUIServiceEx can be found,
		/// the menu is built but never shown.
		/// </summary>
		public void ShowContextMenu(CommandID menuId, int x, int y)
		{
			ContextMenuStrip contextMenu = new ContextMenuStrip() { Renderer = GrapeCity.QuaveRen.Viewer.Win.Theming.ColorableToolStrip.Instance };
			ToolStripItemCollection items = contextMenu.Items;

			if (_menus.Count == 0)
			{
				// The lazy fill happens here because the builders are instance methods that need
				// the host.
				InitializeMenus();
			}

			Action<ToolStripItemCollection> buildMenu;
			if (_menus.TryGetValue(menuId, out buildMenu))
			{
				buildMenu(items);
			}
			else
			{
				// Ids without a hand-written builder are looked up in the command bar definition.
				BuildDdrContextMenu(menuId, items);
			}

			if (_uiServiceEx == null)
				_uiServiceEx = _host.GetService(typeof(IUIServiceEx)) as IUIServiceEx;

			if (_uiServiceEx != null)
			{
				// show the menu...
				_uiServiceEx.ShowContextMenu(contextMenu, new System.Drawing.Point(x, y));
			}
		}

	/// <summary>
	/// The manager is created once, on the first command-bar-based menu, and then reused.
	/// </summary>
	private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools.ICommandBarManager CommandBarManager =>
	  _commandBarManager ?? (_commandBarManager = CreateCommandBarManager());

	private GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools.ICommandBarManager CreateCommandBarManager()
	{
	  // The PkgCmd resource bytes are read as text and handed to ToolbarBuilder with image,
	  // command and string resolvers, which turn the definition into the manager's menus.
	  using (StreamReader reader = new StreamReader((Stream) new MemoryStream(Resources.CommonResources.PkgCmd)))
		return global::GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools.ToolbarBuilder.CreateUI(reader.ReadToEnd(), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.ImageResolver(), new GrapeCity.QuaveRen.Design.DdrDesigner.CommandResolver(), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.StringResolver());
	}

		/// <summary>
		/// Leaves the menu empty when the manager has no menu for the id or the host has no
		/// ICommandTarget. Whether mouse-mode items are added and whether the menu counts as
		/// internal both depend only on the numeric id.
		/// </summary>
		private void BuildDdrContextMenu(CommandID menuID, ToolStripItemCollection menuItems)
		{
			IList<Design.DdrDesigner.ReportViewerWinForms.Tools.CommandBarItem> contextMenu = CommandBarManager.GetContextMenu(menuID);
			if (contextMenu == null)
				return;

			ICommandTarget commandTarget = (ICommandTarget)this._host.GetService(typeof(ICommandTarget));
			if (commandTarget == null)
				return;
			FillDdrMenu(commandTarget, contextMenu, menuItems, WithMouseModeMenu(menuID.ID), IsInternalMenu(menuID.ID));
		}

	/// <summary>
	/// Internal menus are the adorner and report-section menus listed below. For these,
	/// AppendDdrAdditionalItems skips the create-report-part entry.
	/// </summary>
	private bool IsInternalMenu(int menuId)
	{
	  return new System.Collections.Generic.List<int>
	  {
		DdrDesigner.Services.Infrastructure.CommandConstants.MapLayersAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.ChartDataAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.ChartSeriesAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.ChartCategoriesAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartValuesAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartCategoryAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartDetailsAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartColorAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartShapeAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartSizeAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartTextAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.ReportSectionContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartCustomLabelAdornerContextMenu,
		DdrDesigner.Services.Infrastructure.CommandConstants.DvChartPointerAdornerContextMenu
	  }.Contains(menuId);
	}

		/// <summary>
		/// Every command-bar menu gets the select/pan mouse-mode items except the three ids listed
		/// here.
		/// </summary>
		private bool WithMouseModeMenu(int id)
		{
			return id != DdrDesigner.Services.Infrastructure.CommandConstants.FixedPageTabContextMenu &&
				id != DdrDesigner.Services.Infrastructure.CommandConstants.MapLayersAdornerContextMenu &&
				id != DdrDesigner.Services.Infrastructure.CommandConstants.ReportSectionContextMenu;
		}

		/// <summary>
		/// Both items show a checked state from the report designer; clicks run through
		/// InvokeDdrCommand unless a command with that id is registered.
		/// </summary>
		private void AppendDdrMouseModeMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateDdrVerb(Resources.CommonResources.SelectionMouseMode, DdrCommands.MouseModeSelect), contextMenu, true, DesignerAction.MouseModeSelect);
			AppendVerbMenuItem(CreateDdrVerb(Resources.CommonResources.PanMouseMode, DdrCommands.MouseModePan), contextMenu, true, DesignerAction.MouseModePan);
		}

		/// <summary>
		/// Returns how many visible items it added, so FillDdrMenu adds a separator only when this
		/// is above zero. For example, with a report item selected, the create-report-part entry
		/// visible and the set-master item shown, the count is 2.
		/// </summary>
		private int AppendDdrAdditionalItems(ICommandTarget commandTarget, ToolStripItemCollection contextMenu, bool isInternalMenu)
		{
			int commandItemsCount = 0;
			var selectionService = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService != null && !isInternalMenu)
			{
				// The array is sized from SelectionCount and then filled by copying the selected
				// components into it.
				IComponent[] selectedComponents = new IComponent[selectionService.SelectionCount];
				selectionService.GetSelectedComponents().CopyTo(selectedComponents, 0);
				// The create-report-part entry appears only if at least one selected component is
				// a ReportItem, and takes its enabled and visible state from the command target.
				if (selectedComponents.Any(i => i is PageReportModel.ReportItem))
				{
					var cmdVerb = CreateDdrVerb(Resources.CommonResources.MenuCreateReportPart, DdrCommands.CreateReportPart);
					var item = CreateMenuItem(cmdVerb);
					item.Image = Resources.CommonResources.ReportParts;
					contextMenu.Add(item);
					var status = commandTarget.QueryStatus(cmdVerb.CommandID);
					item.Enabled = status.IsEnabled;
					item.Visible = status.IsVisible;
					if (item.Visible)
						commandItemsCount++;
				}
			}

			// The set-master-report item is considered only when the primary selection is the
			// report model or the PageReport itself.
			if (selectionService == null || !(selectionService.PrimarySelection is PageReportModel.Report || selectionService.PrimarySelection is PageReport))
				return commandItemsCount;

			if (IsSetMasterCommandStatusVisible())
			{
				// The parent item has no verb and no click handler; only its child item runs
				// SetMasterReport. Each item gets its own clone of the image.
				var setMasterReportItem = new ToolStripMenuItem(Resources.CommonResources.ReportMenuSetMasterReport)
				{
					Image = Resources.Images.CmdSetMasterReport.Clone() as System.Drawing.Image,
					Enabled = true
				};
				contextMenu.Add(setMasterReportItem);
				commandItemsCount++;
				var setMasterReportCommandVerb = CreateDdrVerb(Resources.CommonResources.ReportMenuSetMasterReportFromFile, DdrCommands.SetMasterReport);
				var setMasterReportFileItem = CreateMenuItem(setMasterReportCommandVerb);
				setMasterReportFileItem.Image = Resources.Images.CmdSetMasterReport.Clone() as System.Drawing.Image;
				setMasterReportFileItem.Enabled = true;
				setMasterReportItem.DropDownItems.Add(setMasterReportFileItem);
			}

			return commandItemsCount;
		}

		/// <summary>
		/// Returns false when the root is not a PageReport, when the designer is in dashboard mode,
		/// when no IMasterContentService is available, for FPL reports, and when the report is
		/// already a master.
		/// </summary>
		private bool IsSetMasterCommandStatusVisible()
		{
			if (!(_host.RootComponent is PageReport pageReport) || Utils.GetReportDefinitionDesigner(pageReport).Mode == DesignMode.Dashboard)
			{
				return false;
			}

			var service = _host.GetService(typeof(PageReportModel.IMasterContentService)) as PageReportModel.IMasterContentService;
			if (service == null)
			{
				return false;
			}

			return !Utils.IsFplReport(pageReport) && !service.IsMaster;
		}

		/// <summary>
		/// Hides a command only when a report designer with a PageReport is available; a command
		/// with a null CommandId is never hidden here.
		/// </summary>
		private bool IsDdrCommandHidden(Design.DdrDesigner.ReportViewerWinForms.Tools.CommandBarItem command)
		{
			if (!(_host.GetService(typeof(IReportDesignerImpl)) is IReportDesignerImpl designer && designer.Report is PageReport report))
				return false;

			if (command.CommandId == null)
				return false;
			switch (command.CommandId.ID)
			{
				// These ids are hidden for dashboard reports.
				case 259:
				case 260:
					return Utils.IsDashboardReport(report);
				// This id is hidden when the host reports that the report cannot be a library.
				case 546:
					return !_host.CanReportBeLibrary();
				case 4610:
				case 4611:
					return Utils.IsDashboardReport(report);
				default:
					return false;
			}
		}

		/// <summary>
		/// Fills one menu level and recurses into submenus with mouse-mode items turned off. The
		/// order is: mouse-mode items and a separator, then additional items and a separator if any
		/// were added, then the command bar items. Hidden items and items the target reports as
		/// invisible are skipped.
		/// </summary>
		private void FillDdrMenu(ICommandTarget commandTarget, System.Collections.Generic.IEnumerable<Design.DdrDesigner.ReportViewerWinForms.Tools.CommandBarItem> commandBarItems, ToolStripItemCollection menuItems,
			bool withMouseModeMenu, bool isInternalMenu)
		{
			if (withMouseModeMenu)
			{
				AppendDdrMouseModeMenu(menuItems);
				AppendSeparator(menuItems);
			}

			if (AppendDdrAdditionalItems(commandTarget, menuItems, isInternalMenu) > 0)
				AppendSeparator(menuItems);
			foreach (var commandBarItem in commandBarItems)
			{
				if (IsDdrCommandHidden(commandBarItem))
				{
					continue;
				}
				if (commandBarItem is Design.DdrDesigner.ReportViewerWinForms.Tools.CommandBarSeparator)
				{
					// AppendSeparator ignores a separator right after another one, so runs of
					// separators collapse to one.
					AppendSeparator(menuItems);
					continue;
				}

				var verb = CreateDdrVerb(commandBarItem.Text, commandBarItem.CommandId);
				var item = CreateMenuItem(verb);

				if (commandBarItem.Image != null)
				{
					// Each menu item gets its own copy of the bar item's image.
					item.Image = (System.Drawing.Image)commandBarItem.Image.Clone();
				}

				var menu = commandBarItem as DdrDesigner.ReportViewerWinForms.Tools.CommandBarMenu;
				if (menu != null)
				{
					// The submenu is filled before the parent's status is checked, so submenu
					// items are built even if the parent is then dropped as invisible.
					FillDdrMenu(commandTarget, menu.Items, item.DropDownItems, false, isInternalMenu);
				}

				var status = commandTarget.QueryStatus(commandBarItem.CommandId);
				// A submenu whose group status is unknown keeps its default enabled state and
				// stays in the menu; plain commands and known groups take visibility and enabled
				// state from the target.
				if (status.IsGroupKnown || menu == null)
				{
					if (!status.IsVisible)
						continue;
					item.Enabled = status.IsEnabled;
				}

				item.Checked = status.IsSelected;

				// The entry with this id is not added as it is. The trailing separator is removed,
				// and AppendPropertiesMenuItem then adds one separator followed by the standard
				// Properties item.
				if (commandBarItem.CommandId.ID == 397)
				{
					RemoveLastSeparator(menuItems);
					AppendPropertiesMenuItem(menuItems);
					continue;
				}

				menuItems.Add(item);
			}
			// Each menu level is trimmed so it does not end with a separator.
			RemoveLastSeparator(menuItems);
		}

		/// <summary>
		/// Removes a single trailing separator; that is enough because AppendSeparator never adds
		/// two in a row.
		/// </summary>
		private static void RemoveLastSeparator(ToolStripItemCollection menuItems)
		{
			var lastItem = menuItems.Cast<ToolStripItem>().LastOrDefault();
			if (lastItem is ToolStripSeparator)
			{
				// remove separator
				menuItems.RemoveAt(menuItems.Count - 1);
			}
		}

		#endregion

		#region IDesignerHost menu methods

		/// <summary>
		/// Takes verbs from the designer of the primary selection. PageDescriptor components supply
		/// their own verb list, and duplicates are removed with Distinct. The result is empty when
		/// nothing is selected or the selection has no designer.
		/// </summary>
		public DesignerVerbCollection Verbs
		{
			get
			{
				var sel = (ISelectionService)_host.GetService(typeof(ISelectionService));
				var verbs = Enumerable.Empty<DesignerVerb>();
				if (sel != null && sel.PrimarySelection != null)
				{
					var designer = _host.GetDesigner((IComponent)sel.PrimarySelection);
					if (designer != null)
					{
						var vrbs = designer.Component is DdrDesigner.Designers.FixedPage.PageDescriptor pageDescriptor ? pageDescriptor.Verbs : designer.Verbs;
						if (designer.Verbs != null)
						{
							verbs = vrbs.Cast<DesignerVerb>().Distinct();
						}
					}
				}

				return new DesignerVerbCollection(verbs.ToArray());
			}
		}

		/// <summary>
		/// Menu for the component tray background: paste, icon layout commands and Properties.
		/// </summary>
		private void CreateComponentTrayMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuLineUpIcons, StandardCommands.LineupIcons), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuShowLargeIcons, StandardCommands.ShowLargeIcons), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Menu for a selected tray component: its designer verbs, then edit commands and
		/// Properties.
		/// </summary>
		private void CreateTraySelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbs(contextMenu);
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Unlike the other edit menus, these items take their enabled state from the
		/// ICommandTarget, and clicks run through InvokeDdrCommand.
		/// </summary>
		private void CreateDdrSelectedScriptEditorMenu(ToolStripItemCollection contextMenu)
		{
			// cut\copy\paste\delete
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(Resources.CommonResources.menuCut, StandardCommands.Cut)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(Resources.CommonResources.menuCopy, StandardCommands.Copy)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(Resources.CommonResources.menuPaste, StandardCommands.Paste)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(Resources.CommonResources.menuDelete, StandardCommands.Delete)));
		}

		/// <summary>
		/// Same image and shortcut setup as CreateMenuItem, but the enabled state comes from the
		/// command target instead of registered commands, and visibility is not changed.
		/// </summary>
		private ToolStripMenuItem CreateScriptEditorMenuItem(DesignerVerb verb)
		{
			var item = new ToolStripMenuItem(verb.Text) { Tag = verb };
			item.Click += MenuItemClicked;

			if (_menuItemsImages.Count == 0)
			{
				InitializeImageMap();
			}
			if (_menuItemShortcuts.Count == 0)
			{
				InitializeShortcutMap();
			}
			Keys shortcut;
			if (_menuItemShortcuts.TryGetValue(verb.CommandID, out shortcut))
			{
				item.ShortcutKeys = shortcut;
			}
			System.Drawing.Image image;
			if (_menuItemsImages.TryGetValue(verb.CommandID, out image))
			{
				item.Image = image;
			}
			var commandTarget = (ICommandTarget)_host.GetService(typeof(ICommandTarget));
			// The item is disabled when the host has no ICommandTarget.
			item.Enabled = commandTarget != null && commandTarget.QueryStatus(verb.CommandID).IsEnabled;


			return item;
		}
		private void CreateSelectedScriptEditorMenu(ToolStripItemCollection contextMenu)
		{
			// cut\copy\paste\delete
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
		}

		private void CreateSelectedRtfMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuInsertField, ARMenuCommands.InsertField), contextMenu);
			AppendSeparator(contextMenu);
			// cut\copy\paste\delete
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
		}

		/// <summary>
		/// Menu for a selected section: mouse modes, the insert submenu, reorder groups, verbs,
		/// paste, delete and Properties.
		/// </summary>
		private void CreateSelectedSelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendMouseModeMenu(contextMenu);
			AppendSeparator(contextMenu);
			AppendInsertCommandMenuItems(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuReorderGroups, ARMenuCommands.ReorderGroups), contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbs(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuDelete, StandardCommands.Delete), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Each data explorer item is a no-op verb, so a click does something only when a command
		/// with that id has been registered.
		/// </summary>
		private void CreateDataExplorerMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddDataSource, DdrCommands.DataExplorerAddDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddDataSet, DdrCommands.DataExplorerAddDataSet), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddParameter, DdrCommands.DataExplorerAddParameter), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddSlicer, DdrCommands.DataExplorerAddSlicer), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddEmbeddedImage, DdrCommands.DataExplorerAddEmbeddedImage), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddEmbeddedStyleSheet, DdrCommands.DataExplorerAddEmbeddedStyleSheet), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuEdit, DdrCommands.DataExplorerEdit), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuRemove, DdrCommands.DataExplorerRemove), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuShareDataSource, DdrCommands.DataExplorerShareDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerEditSharedDataSource, DdrCommands.DataExplorerEditSharedDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.DataExplorerMenuAddDataSet, DdrCommands.DataExplorerAddSharedDataSet), contextMenu);
		}

		private void AppendMouseModeMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.SelectionMouseMode, ARMenuCommands.MouseModeSelect), contextMenu, true, DesignerAction.MouseModeSelect);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.PanMouseMode, ARMenuCommands.MouseModePan), contextMenu, true, DesignerAction.MouseModePan);
		}

		/// <summary>
		/// Menu for selected report objects: mouse modes, insert submenu, verbs, edit commands,
		/// z-order, border formatting and Properties, with separators between groups.
		/// </summary>
		private void CreateSelectedObjectMenu(ToolStripItemCollection contextMenu)
		{
			AppendMouseModeMenu(contextMenu);
			AppendSeparator(contextMenu);
			AppendInsertCommandMenuItems(contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbs(contextMenu);

			AppendCutCopyPasteDeleteMenuItems(contextMenu);
			AppendSeparator(contextMenu);

			AppendZOrderMenuItems(contextMenu);

			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuFormatBorder, ARMenuCommands.FormatBorder), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		private void CreateSelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendZOrderMenuItems(contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuAlignToGrid, StandardCommands.AlignToGrid), contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuLockControls, StandardCommands.LockControls), contextMenu);
			AppendSeparator(contextMenu);
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		private void CreateContainerMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendZOrderMenuItems(contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuAlignToGrid, StandardCommands.AlignToGrid), contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuLockControls, StandardCommands.LockControls), contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// The handler does nothing: a click on such an item has an effect only through
		/// GlobalInvoke finding a registered command with the same id.
		/// </summary>
		private static DesignerVerb CreateVerb(string text, CommandID commandId) => new DesignerVerb(text, (_, __) => { }, commandId);

		private DesignerVerb CreateDdrVerb(string text, CommandID commandId) => new DesignerVerb(text, InvokeDdrCommand, commandId);

		/// <summary>
		/// MenuCommand.Invoke passes the verb itself as sender, which supplies the CommandID. The
		/// command runs through the ICommandTarget with no arguments, and its output values are
		/// ignored.
		/// </summary>
		private void InvokeDdrCommand(object sender, EventArgs args)
		{
			if (!(sender is MenuCommand mc))
				return;
			ICommandTarget commandTarget = (ICommandTarget)this._host.GetService(typeof(ICommandTarget));
			if (commandTarget == null)
				return;
			ICollection outValues = null;
			commandTarget.Execute(mc.CommandID, null, out outValues);
		}

		private ToolStripMenuItem CreateMenuItem(DesignerVerb verb) => CreateMenuItem(verb, false, DesignerAction.MouseModeSelect);

		/// <summary>
		/// With no registered command for the id, the item is enabled and visible; otherwise it
		/// mirrors that command's Enabled and Visible. Checked state is set only when requested,
		/// and is false when no report designer is available.
		/// </summary>
		private ToolStripMenuItem CreateMenuItem(DesignerVerb verb, bool showSheckedState, DesignerAction action)
		{
			var item = new ToolStripMenuItem(verb.Text) {Tag = verb};
			item.Click += MenuItemClicked;

			if (_menuItemsImages.Count == 0)
			{
				InitializeImageMap();
			}
			if (_menuItemShortcuts.Count == 0)
			{
				InitializeShortcutMap();
			}

			Keys shortcut;
			if (_menuItemShortcuts.TryGetValue(verb.CommandID, out shortcut))
			{
				item.ShortcutKeys = shortcut;
			}
			System.Drawing.Image image;
			if (_menuItemsImages.TryGetValue(verb.CommandID, out image))
			{
				item.Image = image;
			}

			var command = FindCommand(verb.CommandID);
			item.Enabled = null == command || command.Enabled;
			item.Visible = null == command || command.Visible;

			if (showSheckedState)
			{
				IReportDesignerImpl designer = _host.GetService(typeof(IReportDesignerImpl)) as IReportDesignerImpl;
				item.Checked = designer != null && designer.QueryActionChecked(action);
			}
			return item;
		}

		/// <summary>
		/// Skipped when more than one component is selected. The SmartDialogProperties verb is
		/// never shown, and a separator follows only if at least one verb was added.
		/// </summary>
		private void AppendVerbs(ToolStripItemCollection contextMenu)
		{
			if (IsMultipleSelection())
				return;
			var verbs = Verbs;
			if (verbs.Count == 0)
				return;

			bool separatorNeeded = false;
			foreach (DesignerVerb verb in verbs)
			{
				if (verb.CommandID != ARMenuCommands.SmartDialogProperties)
				{
					separatorNeeded = true;
					AppendVerbMenuItem(verb, contextMenu);
				}
			}
			if (separatorNeeded)
			{
				AppendSeparator(contextMenu);
			}
		}

		/// <summary>
		/// Skips the add when the menu already ends with a separator; an empty menu still gets one.
		/// </summary>
		private static void AppendSeparator(ToolStripItemCollection contextMenu)
		{
			if (contextMenu.Cast<ToolStripItem>().LastOrDefault() is ToolStripSeparator)
			{
				return;
			}
			contextMenu.Add(new ToolStripSeparator());
		}

		private ToolStripMenuItem AppendVerbMenuItem(DesignerVerb verb, ToolStripItemCollection contextMenu)
		{
			return AppendVerbMenuItem(verb, contextMenu, false, DesignerAction.MouseModeSelect);
		}

		private ToolStripMenuItem AppendVerbMenuItem(DesignerVerb verb, ToolStripItemCollection contextMenu, bool showCheckedState, DesignerAction action)
		{
			// Only mouse-mode items ask for the checked state; the other overload passes false.
			var menuItem = showCheckedState ? CreateMenuItem(verb, true, action) : CreateMenuItem(verb);
			contextMenu.Add(menuItem);
			return menuItem;
		}

		private void AppendCutCopyPasteDeleteMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuCut, StandardCommands.Cut), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuCopy, StandardCommands.Copy), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuDelete, StandardCommands.Delete), contextMenu);
		}

		private void AppendInsertCommandMenuItems(ToolStripItemCollection contextMenu)
		{
			// The header, report/page header-footer and group header-footer entries go into the
			// Insert item's submenu, not the top-level menu.
			var menuItem = AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuInsert, ARMenuCommands.InsertSection), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuInsertReportHeaderFooter, ARMenuCommands.InsertReportHF), menuItem.DropDownItems);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuInsertPageHeaderFooter, ARMenuCommands.InsertPageHF), menuItem.DropDownItems);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuInsertGroupHeaderFooter, ARMenuCommands.InsertGroupHF), menuItem.DropDownItems);
		}

		private void AppendZOrderMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuBringtoFront, StandardCommands.BringToFront), contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuSendToBack, StandardCommands.SendToBack), contextMenu);
		}

		/// <summary>
		/// Puts a separator before Properties unless the menu already ends with one.
		/// </summary>
		private void AppendPropertiesMenuItem(ToolStripItemCollection contextMenu)
		{
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(Resources.CommonResources.menuProperties, StandardCommands.Properties), contextMenu);
		}

		private bool IsMultipleSelection()
		{
			// Counts the selected components; this requires the host to provide ISelectionService.
			return ((ISelectionService)_host.GetService(typeof(ISelectionService))).GetSelectedComponents().Count > 1;
		}
		#endregion

		#region
		/// <summary>
		/// Number of registered commands.
		/// </summary>
		public int CommandsCount { get { return _commands.Count; } }
		#endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Disposes and clears the cached images; a later item creation would refill the map
		/// because its Count is zero. Registered commands and menu builders are left as they are.
		/// </summary>
		public void Dispose()
		{
			_menuItemsImages.Values.ForEach(i => i.Dispose());
			_menuItemsImages.Clear();
		}

		#endregion
	}
}
