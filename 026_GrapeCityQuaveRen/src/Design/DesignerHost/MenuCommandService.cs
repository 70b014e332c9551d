/*
 * Builds the designer's WinForms context menus and keeps a table of registered MenuCommand objects
 * keyed by CommandID. ShowContextMenu looks up a builder delegate for the requested menu ID in a
 * lazily filled table. Known IDs are composed from selection verbs and standard commands, using
 * shared image and shortcut maps. Unknown IDs are built from command-bar definitions loaded from
 * an embedded command structure and queried through ICommandTarget. Each menu item carries its
 * DesignerVerb in Tag, and every click goes through MenuItemClicked, which prefers a registered
 * command with the same ID over the verb's own handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// Menu command service that builds the designer's context menus.
	/// </summary>
	internal class MenuCommandService : IMenuCommandService, IDisposable
	{
		/// <summary>
		/// Every service lookup goes through this host: selection, UI, command target, report
		/// designer and master content.
		/// </summary>
		private readonly IDesignerHost _host;
		/// <summary>
		/// Looked up on the first ShowContextMenu call and cached; once it is non-null it is never
		/// queried again.
		/// </summary>
		private IUIServiceEx _uiServiceEx;
		/// <summary>
		/// Created on first use through the CommandBarManager property, so the embedded command
		/// structure is parsed at most once per instance.
		/// </summary>
		private ICommandBarManager _commandBarManager;
		
		/// <summary>
		/// Create instance of command service.
		/// </summary>
		/// <param name="host">Current designer host.</param>
		public MenuCommandService(IDesignerHost host)
		{
			// A null host is rejected here, so later GetService calls can rely on _host being set.
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			_host = host;
		}

		/// <summary>
		/// Holds one command per ID. AddCommand keeps the first registration for an ID, and later
		/// ones with the same ID are dropped.
		/// </summary>
		private readonly IDictionary<CommandID, MenuCommand> _commands = new Dictionary<CommandID, MenuCommand>();
		/// <summary>
		/// Filled on first menu item creation, whenever the map is found empty. Menu items receive
		/// these instances directly, not clones, and Dispose disposes them.
		/// </summary>
		private readonly IDictionary<CommandID, Image> _menuItemsImages = new Dictionary<CommandID, Image>();
		/// <summary>
		/// Filled lazily, the same way as the image map; it is consulted by CommandID when a menu
		/// item is created.
		/// </summary>
		private readonly IDictionary<CommandID, Keys> _menuItemShortcuts = new Dictionary<CommandID, Keys>();
		/// <summary>
		/// Maps a menu ID to the delegate that fills a fresh item collection. IDs missing from this
		/// table go to BuildDdrContextMenu.
		/// </summary>
		private readonly IDictionary<CommandID, Action<ToolStripItemCollection>> _menus = new Dictionary<CommandID, Action<ToolStripItemCollection>>();

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so this must run only once; ShowContextMenu
		/// calls it only while the table is empty.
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
		/// Lookups use CommandID equality, so any verb whose ID matches a key gets that image,
		/// whichever builder created it.
		/// </summary>
		private void InitializeImageMap()
		{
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

            // The ReorderGroups resource is converted with ToBitmap, so this map stores a bitmap
            // rather than the icon itself.
            _menuItemsImages.Add(ARMenuCommands.FormatBorder,  CommonResources.BorderPreset5);
			_menuItemsImages.Add(ARMenuCommands.ReorderGroups, CommonResources.ReorderGroups.ToBitmap());

			_menuItemsImages.Add(ARMenuCommands.InsertField, GrapeCity.QuaveRen.Design.Resources.Images.CmdField);
			_menuItemsImages.Add(ARMenuCommands.MouseModeSelect, GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModeSelect);
			_menuItemsImages.Add(ARMenuCommands.MouseModePan, GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModePan);

			// The DDR mouse-mode IDs reuse the same images as the ARMenuCommands ones, so both
			// kinds of mouse-mode item show icons.
			_menuItemsImages.Add(DdrCommands.MouseModeSelect, GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModeSelect);
			_menuItemsImages.Add(DdrCommands.MouseModePan, GrapeCity.QuaveRen.Design.Resources.Images.CmdMouseModePan);
		}

		private void InitializeShortcutMap()
		{
			// Only these four commands get ShortcutKeys on their menu items; every other item is
			// created without one.
			_menuItemShortcuts.Add(StandardCommands.Copy, Keys.C | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Paste, Keys.V | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Cut, Keys.X | Keys.Control);
			_menuItemShortcuts.Add(StandardCommands.Delete, Keys.Delete);
		}

		/// <summary>
		/// Tag always holds the DesignerVerb set by the item factories. GlobalInvoke runs a
		/// registered command with the same ID first, and the verb's own handler runs only when
		/// none exists. For verbs from CreateVerb that handler is empty, so such items act only
		/// through registered commands.
		/// </summary>
		private void MenuItemClicked(object sender, EventArgs e)
		{
			try
			{
				DesignerVerb command = (DesignerVerb)((ToolStripItem)sender).Tag;
				if (!GlobalInvoke(command.CommandID))
				{
					command.Invoke();
				}
			}
			catch (Exception ex)
			{
				// Exceptions from either path are shown to the user rather than rethrown. The
				// host's IUIService is preferred, and a plain MessageBox is the fallback.
				IUIService uiService = _host.GetService(typeof(IUIService)) as IUIService;
				if (uiService != null)
				{
					uiService.ShowError(string.Format(CommonResources.COMPONENTDESIGNERCRASH, ex.Message));
				}
				else
				{
					MessageBox.Show(ex.Message, CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Registers the specified command with the parent designer.
		/// </summary>
		/// <param name="command">Command to register.</param>
		public void AddCommand(MenuCommand command)
		{
			// Skipping an existing ID avoids the exception Dictionary.Add would throw, so
			// re-registering an ID is silently ignored.
			if (FindCommand(command.CommandID) == null)
			{
				_commands.Add(command.CommandID, command);
			}
		}

		/// <summary>
		/// Verbs are not stored by this service; the Verbs property reads them from the selected
		/// component's designer each time.
		/// </summary>
		public void AddVerb(DesignerVerb verb)
		{
		}

		public void RemoveVerb(DesignerVerb verb)
		{
		}

		/// <summary>
		/// Removes the specified command from the collection of registered commands.
		/// </summary>
		/// <param name="command">Command to remove.</param>
		public void RemoveCommand(MenuCommand command)
		{
			// Removal is by ID, so it removes whatever command is registered under that ID, even a
			// different instance.
			_commands.Remove(command.CommandID);
		}

		/// <summary>
		/// Searches the mapping and returns the command currently registered for the specified command ID.
		/// </summary>
		/// <param name="commandId">Command ID to find registered.</param>
		/// <returns>Menu command.</returns>
		public MenuCommand FindCommand(CommandID commandId)
		{
			// TryGetValue leaves result null when the ID is not registered, so callers receive
			// null rather than an exception.
			MenuCommand result;
			_commands.TryGetValue(commandId, out result);
			return result;
		}

		/// <summary>
		/// Searches the mapping and invokes command currently registered for the specified command ID.
		/// </summary>
		/// <param name="commandId">Command ID to find registered.</param>
		public bool GlobalInvoke(CommandID commandId)
		{
			// Returns true only when a registered command was found and invoked. MenuItemClicked
			// uses false to fall back to the verb.
			var command = FindCommand(commandId);
			if (command != null)
			{
				command.Invoke();
				return true;
			}
			return false;
		}

		#region IMenuCommandService Members

		/// <summary>
		/// A new ContextMenuStrip is built on every call, so item state (enabled, checked, visible)
		/// reflects the moment the menu opens.
		/// </summary>
		public void ShowContextMenu(CommandID menuId, int x, int y)
		{
			ContextMenuStrip contextMenuStrip = new ContextMenuStrip { Renderer = ColorableToolStrip.Instance };
			ToolStripItemCollection contextMenu = contextMenuStrip.Items;

			// The builder table is filled on first use, not in the constructor.
			if (_menus.Count == 0)
			{
				InitializeMenus();
			}

			Action<ToolStripItemCollection> builder;
			if (_menus.TryGetValue(menuId, out builder))
			{
				builder?.Invoke(contextMenu);
			}
			else
			{
				// Any ID without a registered builder is treated as a command-bar menu. If no
				// definition exists for it, the menu stays empty.
				BuildDdrContextMenu(menuId, contextMenu);
			}

			// If the host has no IUIServiceEx, the menu is built but never shown.
			if (_uiServiceEx == null)
			{
				_uiServiceEx = _host.GetService(typeof(IUIServiceEx)) as IUIServiceEx;
			}

			_uiServiceEx?.ShowContextMenu(contextMenuStrip, new Point(x, y));
		}

		/// <summary>
		/// Null-coalescing assignment creates the manager on first access and returns the cached
		/// one afterwards.
		/// </summary>
		private ICommandBarManager CommandBarManager =>
			_commandBarManager ?? (_commandBarManager = CreateCommandBarManager());

		/// <summary>
		/// Reads the PkgCmd resource bytes as text through a reader and passes that text to
		/// ToolbarBuilder.CreateUI together with image, command and string resolvers.
		/// </summary>
		private ICommandBarManager CreateCommandBarManager()
		{
			// load command struct
			var reader = new System.IO.StreamReader(new System.IO.MemoryStream(CommonResources.PkgCmd));
			// create managed menu bars / tool bars
			var uiService = _host.GetService(typeof(IUIService)) as IUIService;
			// A FlatDesigner UI service selects the flat image set; any other UI service, or none,
			// selects the default ImageResolver.
			var isFlatUi = uiService is FlatDesigner;
			var commandBarManager = ToolbarBuilder.CreateUI(reader.ReadToEnd(),
				isFlatUi ? (IImageResolver)new FlatImageResolver() : new ImageResolver(),
				new CommandResolver(),
				new StringResolver());

			return commandBarManager;
		}

		/// <summary>
		/// Returns without adding anything when the manager has no context menu for this ID or the
		/// host offers no ICommandTarget.
		/// </summary>
		private void BuildDdrContextMenu(CommandID menuID, ToolStripItemCollection menuItems)
		{
			var commandBarItems = CommandBarManager.GetContextMenu(menuID);
			if (commandBarItems == null)
			{
				return;
			}
			var commandTarget = (ICommandTarget)_host.GetService(typeof(ICommandTarget));
			if (commandTarget == null)
			{
				return;
			}

			FillDdrMenu(commandTarget, commandBarItems, menuItems, WithMouseModeMenu(menuID.ID));
		}

		/// <summary>
		/// Mouse-mode items are shown on every command-bar menu except these two IDs.
		/// </summary>
		private bool WithMouseModeMenu(int id)
		{
			return id != CommandConstants.FixedPageTabContextMenu &&
				   id != CommandConstants.MapLayersAdornerContextMenu;
		}

		/// <summary>
		/// These verbs come from CreateDdrVerb, so their clicks reach ICommandTarget. Their checked
		/// state comes from IReportDesignerImpl.QueryActionChecked.
		/// </summary>
		private void AppendDdrMouseModeMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateDdrVerb(CommonResources.SelectionMouseMode, DdrCommands.MouseModeSelect),
				contextMenu, showSheckedState: true, action: DesignerAction.MouseModeSelect);

			AppendVerbMenuItem(CreateDdrVerb(CommonResources.PanMouseMode, DdrCommands.MouseModePan),
				contextMenu, showSheckedState: true, action: DesignerAction.MouseModePan);
		}

		/// <summary>
		/// Returns how many top-level items were added, which is 0 or 1. Anything is added only
		/// when the primary selection is a Report or a PageReport.
		/// </summary>
		private int AppendDdrAdditionalItems(ICommandTarget commandTarget, ToolStripItemCollection contextMenu)
		{
			int addedItemsCount = 0;
			var selectionService = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null
				|| (!(selectionService.PrimarySelection is Report) && !(selectionService.PrimarySelection is PageReport)))
			{
				return addedItemsCount;
			}

			if (IsSetMasterCommandStatusVisible())
			{
				// This parent item has no Tag and no click handler; only its child item, which
				// runs SetMasterReport through the command target, does anything.
				var setMasterReportMenuItem = new ToolStripMenuItem(CommonResources.ReportMenuSetMasterReport)
				{
					Image = Images.CmdSetMasterReport.Clone() as Image,
					Enabled = true
				};
				contextMenu.Add(setMasterReportMenuItem);
				++addedItemsCount;
				var verb = CreateDdrVerb(CommonResources.ReportMenuSetMasterReportFromFile, DdrCommands.SetMasterReport);
				var menuItem = CreateMenuItem(verb);
				// The image is cloned for each item, so the parent and the child each hold their
				// own instance.
				menuItem.Image = Images.CmdSetMasterReport.Clone() as Image;
				menuItem.Enabled = true;
				setMasterReportMenuItem.DropDownItems.Add(menuItem);
			}

			return addedItemsCount;
		}

		/// <summary>
		/// True only when the root component is a PageReport, an IMasterContentService is
		/// available, and Utils.IsFplReport and IsMaster are both false.
		/// </summary>
		private bool IsSetMasterCommandStatusVisible()
		{
			var page = _host.RootComponent as PageReport;
			if (page == null)
			{
				return false;
			}
			var service = _host.GetService(typeof(IMasterContentService)) as IMasterContentService;
			if (service == null)
			{
				return false;
			}
			return !(GrapeCity.QuaveRen.Design.Utils.IsFplReport(page) || service.IsMaster);
		}

		/// <summary>
		/// Order is mouse-mode items, extra report items, then the command-bar items. Separators go
		/// between groups only when a group added something. Nested menus recurse with
		/// withMouseModeMenu set to false, so submenus never get mouse-mode items.
		/// </summary>
		private void FillDdrMenu(
			ICommandTarget commandTarget,
			IEnumerable<CommandBarItem> commandBarItems,
			ToolStripItemCollection menuItems,
			bool withMouseModeMenu)
		{
			if (withMouseModeMenu)
			{
				AppendDdrMouseModeMenu(menuItems);
				AppendSeparator(menuItems);
			}

			if (AppendDdrAdditionalItems(commandTarget, menuItems) > 0)
			{
				AppendSeparator(menuItems);
			}

			foreach (var commandBarItem in commandBarItems)
			{
				// AppendSeparator collapses consecutive separators, so hidden items between two
				// separators never leave a double line.
				if (commandBarItem is CommandBarSeparator)
				{
					AppendSeparator(menuItems);
					continue;
				}

				var verb = CreateDdrVerb(commandBarItem.Text, commandBarItem.CommandId);
				var menuItem = CreateMenuItem(verb);
				if (commandBarItem.Image != null)
				{
					// Each menu item gets its own clone, so the command-bar definition's image is
					// not shared with the menu.
					menuItem.Image = (Image)commandBarItem.Image.Clone();
				}

				CommandBarMenu commandBarMenu = commandBarItem as CommandBarMenu;
				if (commandBarMenu != null)
				{
					// Children are built before this item's own status is checked, so a submenu
					// that turns out hidden still has its children queried.
					FillDdrMenu(commandTarget, commandBarMenu.Items, menuItem.DropDownItems, false);
				}

				// Visibility and enabled state are applied to plain items and to submenus whose
				// group is known. A submenu with an unknown group is always added and stays
				// enabled. Hidden items are skipped before Checked is set.
				var commandStatus = commandTarget.QueryStatus(commandBarItem.CommandId);
				if (commandStatus.IsGroupKnown || commandBarMenu == null)
				{
					if (!commandStatus.IsVisible)
					{
						continue;
					}

					menuItem.Enabled = commandStatus.IsEnabled;
				}
				menuItem.Checked = commandStatus.IsSelected;

				// An item with this command ID is never added itself. Instead, a trailing
				// separator is removed and the standard Properties item is appended;
				// AppendPropertiesMenuItem then puts back a single separator before it.
				if (commandBarItem.CommandId.ID == 397)
				{
					RemoveLastSeparator(menuItems);
					AppendPropertiesMenuItem(menuItems);
				}
				else
				{
					menuItems.Add(menuItem);
				}
			}

			// The menu is kept from ending on a separator. One removal is enough because
			// AppendSeparator never leaves two in a row.
			RemoveLastSeparator(menuItems);
		}

		private static void RemoveLastSeparator(ToolStripItemCollection menuItems)
		{
			var lastMenuItem = menuItems.Cast<ToolStripItem>().LastOrDefault();
			if (lastMenuItem is ToolStripSeparator)
			{
				menuItems.RemoveAt(menuItems.Count - 1);
			}
		}

		/// <summary>
		/// Collects the verbs of the primary selection's designer. A PageDescriptor component
		/// supplies its own Verbs instead of the designer's. Distinct drops repeated verb objects,
		/// and with no selection or no designer the collection is empty.
		/// </summary>
		public DesignerVerbCollection Verbs
		{
			get
			{
				var selectionService = (ISelectionService)_host.GetService(typeof(ISelectionService));
				var verbs = Enumerable.Empty<DesignerVerb>();
				if (selectionService != null && selectionService.PrimarySelection != null)
				{
					var designer = _host.GetDesigner((IComponent)selectionService.PrimarySelection);
					if (designer != null)
					{
						var verbsSource =
							designer.Component is PageDescriptor ? ((PageDescriptor)designer.Component).Verbs : designer.Verbs;

						if (designer.Verbs != null)
						{
							verbs = verbsSource.Cast<DesignerVerb>().Distinct();
						}
					}
				}
				return new DesignerVerbCollection(verbs.ToArray());
			}
		}

		/// <summary>
		/// Menu for the empty component tray: paste, icon layout commands, then Properties.
		/// </summary>
		private void CreateComponentTrayMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuLineUpIcons, StandardCommands.LineupIcons), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuShowLargeIcons, StandardCommands.ShowLargeIcons), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Tray selection: designer verbs first, then clipboard commands, then Properties.
		/// </summary>
		private void CreateTraySelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbs(contextMenu);
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// The DDR script editor uses CreateScriptEditorMenuItem, so enabled state comes from
		/// ICommandTarget, and clicks fall back to InvokeDdrCommand when no command is registered.
		/// </summary>
		private void CreateDdrSelectedScriptEditorMenu(ToolStripItemCollection contextMenu)
		{
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(CommonResources.menuCut, StandardCommands.Cut)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(CommonResources.menuCopy, StandardCommands.Copy)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(CommonResources.menuPaste, StandardCommands.Paste)));
			contextMenu.Add(CreateScriptEditorMenuItem(CreateDdrVerb(CommonResources.menuDelete, StandardCommands.Delete)));
		}

		/// <summary>
		/// Works like CreateMenuItem except for the enabled state: the item is enabled only when a
		/// command target exists and reports the command as enabled. Visible and Checked are left
		/// at their defaults.
		/// </summary>
		private ToolStripMenuItem CreateScriptEditorMenuItem(DesignerVerb verb)
		{
			var menuItem = new ToolStripMenuItem(verb.Text) { Tag = verb };
			menuItem.Click += MenuItemClicked;
			if (_menuItemsImages.Count == 0)
			{
				InitializeImageMap();
			}
			if (_menuItemShortcuts.Count == 0)
			{
				InitializeShortcutMap();
			}
			Keys shortcutKeys;
			if (_menuItemShortcuts.TryGetValue(verb.CommandID, out shortcutKeys))
			{
				menuItem.ShortcutKeys = shortcutKeys;
			}
			Image image;
			if (_menuItemsImages.TryGetValue(verb.CommandID, out image))
			{
				menuItem.Image = image;
			}

			var commandTarget = (ICommandTarget)_host.GetService(typeof(ICommandTarget));
			menuItem.Enabled = commandTarget != null && commandTarget.QueryStatus(verb.CommandID).IsEnabled;
			return menuItem;
		}

		/// <summary>
		/// The AR script editor menu contains only the four clipboard items, with their state taken
		/// from registered commands.
		/// </summary>
		private void CreateSelectedScriptEditorMenu(ToolStripItemCollection contextMenu)
		{
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
		}

		/// <summary>
		/// Rich-text selection: Insert Field, a separator, then the clipboard items.
		/// </summary>
		private void CreateSelectedRtfMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.menuInsertField, ARMenuCommands.InsertField), contextMenu);
			AppendSeparator(contextMenu);
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
		}

		/// <summary>
		/// Section selection: mouse modes, insert submenu and reorder groups, then verbs, paste,
		/// delete and Properties.
		/// </summary>
		private void CreateSelectedSelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendMouseModeMenu(contextMenu);
			AppendSeparator(contextMenu);
			AppendInsertCommandMenuItems(contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuReorderGroups,
				ARMenuCommands.ReorderGroups),
			contextMenu);
			AppendSeparator(contextMenu);
			AppendVerbs(contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuDelete, StandardCommands.Delete), contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Every item uses CreateVerb, so each one does something only when a MenuCommand with the
		/// same ID is registered.
		/// </summary>
		private void CreateDataExplorerMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddDataSource, DdrCommands.DataExplorerAddDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddDataSet, DdrCommands.DataExplorerAddDataSet), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddParameter, DdrCommands.DataExplorerAddParameter), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddEmbeddedImage, DdrCommands.DataExplorerAddEmbeddedImage), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddEmbeddedStyleSheet, DdrCommands.DataExplorerAddEmbeddedStyleSheet), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuEdit, DdrCommands.DataExplorerEdit), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuRemove, DdrCommands.DataExplorerRemove), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuShareDataSource, DdrCommands.DataExplorerShareDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerEditSharedDataSource, DdrCommands.DataExplorerEditSharedDataSource), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.DataExplorerMenuAddDataSet, DdrCommands.DataExplorerAddSharedDataSet), contextMenu);
	}

		/// <summary>
		/// Checked state is read from IReportDesignerImpl for the matching DesignerAction; if that
		/// service is missing, neither item is checked.
		/// </summary>
		private void AppendMouseModeMenu(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.SelectionMouseMode, ARMenuCommands.MouseModeSelect),
				contextMenu, showSheckedState: true, action: DesignerAction.MouseModeSelect);

			AppendVerbMenuItem(CreateVerb(CommonResources.PanMouseMode, ARMenuCommands.MouseModePan),
				contextMenu, showSheckedState: true, action: DesignerAction.MouseModePan);
		}

		/// <summary>
		/// Object selection: mouse modes, insert submenu, verbs, clipboard items, z-order, Format
		/// Border, then Properties. AppendSeparator keeps separators from doubling up when a group
		/// is empty.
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
			AppendVerbMenuItem(CreateVerb(CommonResources.menuFormatBorder,
				ARMenuCommands.FormatBorder),
			contextMenu);

			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Menu for a plain selection: z-order, align to grid, lock controls, clipboard items and
		/// Properties, each group separated.
		/// </summary>
		private void CreateSelectionMenu(ToolStripItemCollection contextMenu)
		{
			AppendZOrderMenuItems(contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuAlignToGrid, StandardCommands.AlignToGrid), contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuLockControls, StandardCommands.LockControls), contextMenu);
			AppendSeparator(contextMenu);
			AppendCutCopyPasteDeleteMenuItems(contextMenu);
			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// Same layout as the selection menu, except that the clipboard group is reduced to Paste.
		/// </summary>
		private void CreateContainerMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendZOrderMenuItems(contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuAlignToGrid, StandardCommands.AlignToGrid), contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuLockControls, StandardCommands.LockControls), contextMenu);
			AppendSeparator(contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuPaste, StandardCommands.Paste), contextMenu);

			AppendPropertiesMenuItem(contextMenu);
		}

		/// <summary>
		/// The handler does nothing. Clicking such an item has an effect only through a registered
		/// MenuCommand with the same ID, found in MenuItemClicked.
		/// </summary>
		private static DesignerVerb CreateVerb(string text, CommandID commandId)
		{
			return new DesignerVerb(text, delegate { }, commandId);
		}

		/// <summary>
		/// The handler sends the command to ICommandTarget, but MenuItemClicked still tries a
		/// registered command with the same ID first.
		/// </summary>
		private DesignerVerb CreateDdrVerb(string text, CommandID commandId)
		{
			return new DesignerVerb(text, new EventHandler(InvokeDdrCommand), commandId);
		}

		/// <summary>
		/// MenuCommand.Invoke passes the command itself as sender, which is how the CommandID is
		/// recovered here.
		/// </summary>
		private void InvokeDdrCommand(object sender, EventArgs args)
		{
			var verb = sender as MenuCommand;
			if (verb == null)
			{
				return;
			}

			var commandTarget = (ICommandTarget)_host.GetService(typeof(ICommandTarget));
			if (commandTarget == null)
			{
				return;
			}

			// The command runs with no argument, and its result collection is not used.
			ICollection result;
			commandTarget.Execute(verb.CommandID, null, out result);
		}

		/// <summary>
		/// -1 marks "no action"; the action is read only when showSheckedState is true.
		/// </summary>
		private ToolStripMenuItem CreateMenuItem(DesignerVerb verb)
		{
			return CreateMenuItem(verb, false, (DesignerAction)(-1));
		}

		/// <summary>
		/// Enabled and Visible default to true when no MenuCommand is registered for the ID;
		/// otherwise they copy that command's state at the moment the item is built.
		/// </summary>
		private ToolStripMenuItem CreateMenuItem(DesignerVerb verb, bool showSheckedState, DesignerAction action)
		{
			var menuItem = new ToolStripMenuItem(verb.Text) { Tag = verb };
			menuItem.Click += MenuItemClicked;
			if (_menuItemsImages.Count == 0)
			{
				InitializeImageMap();
			}
			if (_menuItemShortcuts.Count == 0)
			{
				InitializeShortcutMap();
			}
			Keys shortcutKeys;
			if (_menuItemShortcuts.TryGetValue(verb.CommandID, out shortcutKeys))
			{
				menuItem.ShortcutKeys = shortcutKeys;
			}
			Image image;
			if (_menuItemsImages.TryGetValue(verb.CommandID, out image))
			{
				menuItem.Image = image;
			}

			MenuCommand cmd = FindCommand(verb.CommandID);
			menuItem.Enabled = cmd == null || cmd.Enabled;
			menuItem.Visible = cmd == null || cmd.Visible;

			if (showSheckedState)
			{
				// Without an IReportDesignerImpl, the item is shown unchecked.
				var reportDesigner = _host.GetService(typeof(IReportDesignerImpl)) as IReportDesignerImpl;
				menuItem.Checked = reportDesigner != null && reportDesigner.QueryActionChecked(action);
			}

			return menuItem;
		}

		/// <summary>
		/// Nothing is added when more than one component is selected or the designer has no verbs.
		/// SmartDialogProperties is skipped, and a separator follows only when at least one verb
		/// was appended.
		/// </summary>
		private void AppendVerbs(ToolStripItemCollection contextMenu)
		{
			if (IsMultipleSelection())
			{
				return;
			}

			var verbs = Verbs;
			if (verbs.Count == 0)
			{
				return;
			}

			// Have to ignore "Smart Dialog Properties" verb
			bool hasVerb = false;
			foreach (DesignerVerb verb in verbs)
			{
				if (verb.CommandID != ARMenuCommands.SmartDialogProperties)
				{
					hasVerb = true;
					AppendVerbMenuItem(verb, contextMenu);
				}
			}
			if (hasVerb)
			{
				AppendSeparator(contextMenu);
			}
		}

		/// <summary>
		/// Adds a separator unless the last item already is one. An empty collection still gets
		/// one, because LastOrDefault returns null there.
		/// </summary>
		private static void AppendSeparator(ToolStripItemCollection contextMenu)
		{
			var lastMenuItem = contextMenu.Cast<ToolStripItem>().LastOrDefault();
			if (lastMenuItem is ToolStripSeparator)
			{
				return;
			}

			contextMenu.Add(new ToolStripSeparator());
		}

		private ToolStripMenuItem AppendVerbMenuItem(DesignerVerb verb, ToolStripItemCollection contextMenu)
		{
			return AppendVerbMenuItem(verb, contextMenu, false, (DesignerAction)(-1));
		}

		/// <summary>
		/// Returns the created item so that callers such as AppendInsertCommandMenuItems can add
		/// children to its DropDownItems.
		/// </summary>
		private ToolStripMenuItem AppendVerbMenuItem(
			DesignerVerb verb,
			ToolStripItemCollection contextMenu,
			bool showSheckedState,
			DesignerAction action)
		{
			ToolStripMenuItem menuItem = showSheckedState ? CreateMenuItem(verb, true, action) : CreateMenuItem(verb);
			contextMenu.Add(menuItem);
			return menuItem;
		}

		private void AppendCutCopyPasteDeleteMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.menuCut, StandardCommands.Cut), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuCopy, StandardCommands.Copy), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuPaste, StandardCommands.Paste), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuDelete, StandardCommands.Delete), contextMenu);
		}

		/// <summary>
		/// The Insert item gets a submenu with report, page and group header/footer items. Insert
		/// and its children all go through CreateMenuItem, so each takes its state from its own
		/// registered command.
		/// </summary>
		private void AppendInsertCommandMenuItems(ToolStripItemCollection contextMenu)
		{
			var menuItem = AppendVerbMenuItem(CreateVerb(CommonResources.menuInsert,
				ARMenuCommands.InsertSection),
			contextMenu);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuInsertReportHeaderFooter,
				ARMenuCommands.InsertReportHF),
			menuItem.DropDownItems);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuInsertPageHeaderFooter,
				ARMenuCommands.InsertPageHF),
			menuItem.DropDownItems);

			AppendVerbMenuItem(CreateVerb(CommonResources.menuInsertGroupHeaderFooter,
				ARMenuCommands.InsertGroupHF),
			menuItem.DropDownItems);
		}

		/// <summary>
		/// Bring to Front and Send to Back take their images from the shared image map.
		/// </summary>
		private void AppendZOrderMenuItems(ToolStripItemCollection contextMenu)
		{
			AppendVerbMenuItem(CreateVerb(CommonResources.menuBringtoFront, StandardCommands.BringToFront), contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuSendToBack, StandardCommands.SendToBack), contextMenu);
		}

		/// <summary>
		/// Properties is always placed after a separator.
		/// </summary>
		private void AppendPropertiesMenuItem(ToolStripItemCollection contextMenu)
		{
			AppendSeparator(contextMenu);
			AppendVerbMenuItem(CreateVerb(CommonResources.menuProperties, StandardCommands.Properties), contextMenu);
		}

		/// <summary>
		/// True when more than one component is selected. Only AppendVerbs calls this, to hide
		/// verbs in that case.
		/// </summary>
		private bool IsMultipleSelection()
		{
			return ((ISelectionService)_host.GetService(typeof(ISelectionService))).GetSelectedComponents().Count > 1;
		}

		#endregion

		/// <summary>
		/// Counts only commands registered through AddCommand, not menu items or verbs.
		/// </summary>
		public int CommandsCount
		{
			get { return _commands.Count; }
		}

		/// <summary>
		/// After Clear the map is empty, so the next menu item creation runs InitializeImageMap
		/// again and reloads the images.
		/// </summary>
		public void Dispose()
		{
			_menuItemsImages.Values.ForEach(i =>
			{
				i.Dispose();
			});
			_menuItemsImages.Clear();
		}
	}
}
