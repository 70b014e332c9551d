/*
 * Turns a command-table XML string into a ToolbarBuilderContext holding key bindings, menus,
 * groups, buttons and a tree of command placements. Every element is keyed by a "guid:id" string,
 * and children find their parent through a matching ParentId. CreateUI then builds, for each
 * context menu, a list of command bar items from the buttons, nested menus and placements under
 * that menu's groups. The resolvers supply command IDs, localized text and images. Each list is
 * then sorted, and separators go in wherever the group priority changes.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
#pragma warning disable S3881 // "IDisposable" should be implemented correctly
	internal static class ToolbarBuilder
	{
		/// <summary>
		/// Runs once before ToolbarBuilder is first used. It passes the two resource types to
		/// EmbeddedResourceManager.InjectTo.
		/// </summary>
		static ToolbarBuilder()
		{
			global::GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources), typeof(GrapeCity.QuaveRen.Design.Resources.Ddr.ToolbarBuilderResources));
		}

		/// <summary>
		/// The calls must run in this order. Building the context fills the lookups that item
		/// creation reads, and sorting only sees the lists that CreateCommandBarManager has stored.
		/// </summary>
		public static ICommandBarManager CreateUI(string xml, IImageResolver imageResolver, ICommandResolver commandResolver, IStringResolver stringResolver)
		{
			var context = CreateToolbarBuilderContext(xml, imageResolver, commandResolver, stringResolver);
			var commandBarManager = CreateCommandBarManager(context);
			SortAndAdjustCommandBars(context);
			return commandBarManager;
		}

		/// <summary>
		/// The returned context may be partly filled. Each section that is absent is skipped, and
		/// parsing stops early if there is no root or no Commands element.
		/// </summary>
		private static ToolbarBuilderContext CreateToolbarBuilderContext(string xml, IImageResolver imageResolver, ICommandResolver commandResolver, IStringResolver stringResolver)
		{
			var commandsDocument = new XmlDocument();
			// LoadXml throws XmlException on malformed XML, so CreateUI fails before any items are
			// built.
			commandsDocument.LoadXml(xml);

			var context = new ToolbarBuilderContext(imageResolver, commandResolver, stringResolver);

			var commandUIElement = commandsDocument.DocumentElement;
			if (commandUIElement == null)
			{
				return context;
			}

			// An XPath starting with // searches the whole document, so the first KeyBindings
			// element at any depth is used.
			var keyBindingsNode = commandUIElement.SelectSingleNode("//*[local-name()='KeyBindings']");
			if (keyBindingsNode != null)
			{
				LoadKeyBindings(keyBindingsNode, context);
			}

			var commandsElement = commandUIElement.SelectSingleNode("//*[local-name()='Commands']") as XmlElement;
			if (commandsElement == null)
			{
				return context;
			}

			// SelectSingleNode is called on commandsElement, but the // path still searches from
			// the document root. Menus, Groups and Buttons are therefore found even outside
			// Commands.
			var menusNode = commandsElement.SelectSingleNode("//*[local-name()='Menus']");
			if (menusNode != null)
			{
				LoadMenus(menusNode, context);
			}

			var groupsNode = commandsElement.SelectSingleNode("//*[local-name()='Groups']");
			if (groupsNode != null)
			{
				context.SetGroups(LoadGroups(groupsNode));
			}

			var buttonsNode = commandsElement.SelectSingleNode("//*[local-name()='Buttons']");
			if (buttonsNode != null)
			{
				context.SetButtons(LoadButtons(buttonsNode));
			}

			var commandPlacementsNode = commandUIElement.SelectSingleNode("//*[local-name()='CommandPlacements']");
			if (commandPlacementsNode != null)
			{
				// If the matched node is not an element, the cast gives null and
				// LoadCommandPlacements returns a root with no children.
				context.SetCommandPlacements(LoadCommandPlacements(commandPlacementsNode as XmlElement));
			}

			return context;
		}

		/// <summary>
		/// Reads each child element as a Menu and files it as a context menu or an ordinary menu.
		/// Text and comment nodes are skipped by OfType.
		/// </summary>
		private static void LoadMenus(XmlNode menusNode, ToolbarBuilderContext context)
		{
			foreach (var menuElement in menusNode.ChildNodes.OfType<XmlElement>())
			{
				var id = string.Empty;
				var parentId = string.Empty;
				int priority = 0;
				MenuType menuType = MenuType.Menu;
				var commandStrings = new CommandStrings();

				if (menuElement.HasAttribute("guid") && menuElement.HasAttribute("id"))
				{
					// Example: guid="g" and id="0x100" give the key "g:0x100". If either attribute
					// is missing, the id stays empty.
					id = menuElement.GetAttribute("guid") + ":" + menuElement.GetAttribute("id");
				}

				if (menuElement.HasAttribute("priority"))
				{
					// The priority is read as hexadecimal. "100" and "0x100" both give 256, and
					// text that is not hex throws FormatException.
					priority = Convert.ToInt32(menuElement.GetAttribute("priority"), 16);
				}

				if (menuElement.HasAttribute("type"))
				{
					// Enum.Parse here is case-sensitive, and a name that is not a MenuType member
					// throws ArgumentException.
					menuType = (MenuType)Enum.Parse(typeof(MenuType), menuElement.GetAttribute("type"));
				}

				foreach (XmlNode node in menuElement.ChildNodes)
				{
					switch (node.LocalName)
					{
						case "Parent":
							var parentElement = node as XmlElement;
							if (parentElement != null)
							{
								if (parentElement.HasAttribute("guid") && parentElement.HasAttribute("id"))
								{
									parentId = parentElement.GetAttribute("guid") + ":" + parentElement.GetAttribute("id");
								}
							}
							break;
						case "Strings":
							commandStrings = CreateCommandStrings(node as XmlElement);
							break;
					}
				}

				var menu = new Menu(id, parentId, priority, menuType, commandStrings);

				// Only Context and Menu types are kept. Menus of type Toolbar, MenuController or
				// any other type are parsed and then dropped.
				switch (menu.MenuType)
				{
					case MenuType.Context:
						context.ContextMenus.Add(menu);
						break;
					case MenuType.Menu:
						context.Menus.Add(menu);
						break;
				}
			}
		}

		/// <summary>
		/// Builds one Button per child element, with the same "guid:id" and hex priority rules as
		/// menus. Unknown child elements are ignored.
		/// </summary>
		private static List<Button> LoadButtons(XmlNode buttonsNode)
		{
			var buttons = new List<Button>();

			foreach (var buttonElement in buttonsNode.ChildNodes.OfType<XmlElement>())
			{
				var id = string.Empty;
				var parentId = string.Empty;
				int priority = 0;
				CommandStrings commandStrings = new CommandStrings();
				// The default GuidId has null fields, so IsEmpty is true unless an Icon element
				// has both guid and id.
				GuidId icon = new GuidId();

				if (buttonElement.HasAttribute("guid") && buttonElement.HasAttribute("id"))
				{
					id = buttonElement.GetAttribute("guid") + ":" + buttonElement.GetAttribute("id");
				}

				if (buttonElement.HasAttribute("priority"))
				{
					priority = Convert.ToInt32(buttonElement.GetAttribute("priority"), 16);
				}

				foreach (XmlNode node in buttonElement.ChildNodes)
				{
					switch (node.LocalName)
					{
						case "Parent":
							var parentElement = node as XmlElement;
							if (parentElement != null)
							{
								if (parentElement.HasAttribute("guid") && parentElement.HasAttribute("id"))
								{
									parentId = parentElement.GetAttribute("guid") + ":" + parentElement.GetAttribute("id");
								}
							}
							break;
						case "Strings":
							commandStrings = CreateCommandStrings(node as XmlElement);
							break;
						case "Icon":
							var iconElement = node as XmlElement;
							if (iconElement != null)
							{
								if (iconElement.HasAttribute("guid") && iconElement.HasAttribute("id"))
								{
									icon.Guid = iconElement.GetAttribute("guid");
									icon.Id = iconElement.GetAttribute("id");
								}
							}
							break;
					}
				}

				var button = new Button(id, parentId, priority, commandStrings, icon);
				buttons.Add(button);
			}

			return buttons;
		}

		private static List<Group> LoadGroups(XmlNode groupsNode)
		{
			var groups = new List<Group>();

			foreach (var groupElement in groupsNode.ChildNodes.OfType<XmlElement>())
			{
				var parentId = string.Empty;

				// Groups use the same "guid:id" key scheme. The parent key links a group to the
				// menu that will show it.
				string id = groupElement.HasAttribute("guid") && groupElement.HasAttribute("id") ? groupElement.GetAttribute("guid") + ":" + groupElement.GetAttribute("id") : string.Empty;

				int priority = groupElement.HasAttribute("priority") ? Convert.ToInt32(groupElement.GetAttribute("priority"), 16) : 0;

				foreach (XmlNode node in groupElement.ChildNodes)
				{
					if (node.LocalName == "Parent")
					{
						var parentElement = node as XmlElement;
						if (parentElement != null && parentElement.HasAttribute("guid") && parentElement.HasAttribute("id"))
						{
							parentId = parentElement.GetAttribute("guid") + ":" + parentElement.GetAttribute("id");
						}
					}
				}

				var group = new Group(id, parentId, priority);
				groups.Add(group);
			}

			return groups;
		}

		/// <summary>
		/// Only the first binding is read, from key1 and mod1. A binding without both guid and id
		/// is skipped.
		/// </summary>
		private static void LoadKeyBindings(XmlNode keyBindingsNode, ToolbarBuilderContext context)
		{
			foreach (var bindingElement in keyBindingsNode.ChildNodes.OfType<XmlElement>())
			{
				string id = string.Empty;
				if (bindingElement.HasAttribute("guid") && bindingElement.HasAttribute("id"))
				{
					id = bindingElement.GetAttribute("guid") + ":" + bindingElement.GetAttribute("id");
				}

				if (!string.IsNullOrEmpty(id))
				{
					var keyString = string.Empty;
					var modString = string.Empty;

					if (bindingElement.HasAttribute("key1"))
					{
						keyString = bindingElement.GetAttribute("key1");
					}

					if (bindingElement.HasAttribute("mod1"))
					{
						modString = bindingElement.GetAttribute("mod1");
					}


					Keys keys = CreateKeys(keyString, modString);

					context.Keys.Add(id, keys);
				}
			}
		}

		/// <summary>
		/// Converts a key string and modifier string to Keys. Traces: "0x41" gives 65, then "A",
		/// then Keys.A. "VK_F5" is stripped to "F5", giving Keys.F5. "65" is all digits, giving 65,
		/// then "A". Any multi-character text without a 0x or VK_ prefix that is not all digits,
		/// such as "Tab", gives Keys.None.
		/// </summary>
		private static Keys CreateKeys(string key, string mod)
		{
			if (string.IsNullOrEmpty(key))
			{
				return Keys.None;
			}

			var intKey = -1;

			if (key.StartsWith("0x") || key.StartsWith("0X"))
			{
				intKey = Convert.ToInt32(key, 16);
			}
			else if (key.StartsWith("VK_"))
			{
				key = key.Substring(3);
			}
			else if (key.Length > 1)
			{
				bool isDigit = true;
				// The loop only clears the flag when some character is not a digit. Its loop
				// variable is never read.
				foreach (var keyChar in key.Where(c => !char.IsDigit(c)))
				{
					isDigit = false;
				}

				if (isDigit)
				{
					intKey = Convert.ToInt32(key);
				}
				else
				{
					return Keys.None;
				}
			}

			if (intKey != -1)
			{
				// Numeric codes are turned into a one-character string so they can be parsed by
				// name. For example, 0x46 becomes "F".
				key = new string((char)intKey, 1);
			}

			// The parse ignores case and also accepts numeric text. Any other name not in Keys
			// throws ArgumentException.
			var value = (Keys)Enum.Parse(typeof(Keys), key, true);

			// Modifiers are matched as substrings, so the short and long spellings both hit. For
			// example, "CS" gives Control|Shift, and "ALT" matches through "A".
			if (!string.IsNullOrEmpty(mod))
			{
				if (mod.IndexOf("A") != -1 || mod.IndexOf("ALT") != -1 || mod.IndexOf("Alt") != -1)
				{
					value |= Keys.Alt;
				}

				if (mod.IndexOf("S") != -1 || mod.IndexOf("SHIFT") != -1 || mod.IndexOf("Shift") != -1)
				{
					value |= Keys.Shift;
				}

				if (mod.IndexOf("C") != -1 || mod.IndexOf("CONTROL") != -1 || mod.IndexOf("Control") != -1)
				{
					value |= Keys.Control;
				}
			}

			return value;
		}

		/// <summary>
		/// Builds a two-level tree. Under the root sits one node per parent key, and each of those
		/// holds the placements under that parent as values.
		/// </summary>
		private static TreeNode LoadCommandPlacements(XmlElement commandPlacementsElement)
		{
			var root = new TreeNode("root");

			if (commandPlacementsElement == null)
			{
				return root;
			}

			foreach (var cpElement in commandPlacementsElement.ChildNodes.OfType<XmlElement>())
			{
				var id = string.Empty;
				var parentId = string.Empty;
				int priority = 0;

				if (cpElement.HasAttribute("guid") && cpElement.HasAttribute("id"))
				{
					id = cpElement.GetAttribute("guid") + ":" + cpElement.GetAttribute("id");
				}

				if (cpElement.HasAttribute("priority"))
				{
					priority = Convert.ToInt32(cpElement.GetAttribute("priority"), 16);
				}

				foreach (XmlNode node in cpElement.ChildNodes)
				{
					if (node.LocalName == "Parent")
					{
						var parentElement = node as XmlElement;
						if (parentElement != null)
						{
							if (parentElement.HasAttribute("guid") && parentElement.HasAttribute("id"))
							{
								parentId = parentElement.GetAttribute("guid") + ":" + parentElement.GetAttribute("id");
							}
						}
					}
				}

				var cp = new CommandPlacement(id, parentId, priority);
				// Placements that share a ParentId are collected under one node. The node is
				// created the first time that parent key appears.
				var parentNode = root.Search(cp.ParentId);
				if (parentNode == null)
				{
					parentNode = new TreeNode(cp.ParentId);
					root.Nodes.Add(parentNode);
				}

				parentNode.Nodes.Add(new TreeNode(cp.Id, parentNode, cp));
			}

			return root;
		}

		/// <summary>
		/// Fills ButtonText and CommandName through the resource lookup. A null element gives both
		/// fields null.
		/// </summary>
		private static CommandStrings CreateCommandStrings(XmlElement commandStringsElement)
		{
			var value = new CommandStrings();

			if (commandStringsElement == null)
			{
				return value;
			}

			foreach (var child in commandStringsElement.ChildNodes.OfType<XmlElement>())
			{
				// This switch matches child.Name, which includes any namespace prefix, while the
				// other readers use LocalName.
				switch (child.Name)
				{
					case "ButtonText":
						value.ButtonText = GetLocalizedString(child.InnerText);
						break;
					case "CommandName":
						value.CommandName = GetLocalizedString(child.InnerText);
						break;
				}

			}

			return value;
		}

		/// <summary>
		/// The XML text is used as a resource key. If the key is missing or maps to an empty
		/// string, the text itself is returned. For example, "Copy" with no resource stays "Copy".
		/// </summary>
		private static string GetLocalizedString(string value)
		{
			var text = Resources.Ddr.ToolbarBuilderResources.ResourceManager.GetString(value);
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}

			return value;
		}

		/// <summary>
		/// Only context menus become top-level lists. Ordinary menus appear only as nested items
		/// under some group. The context itself is returned as the manager.
		/// </summary>
		private static ICommandBarManager CreateCommandBarManager(ToolbarBuilderContext context)
		{
			foreach (var menu in context.ContextMenus)
			{
				IList<CommandBarItem> items = new List<CommandBarItem>();

				foreach (var groupId in GatherGroups(menu.Id, context))
				{
					CreateCommandBarButtonsFromButtons(groupId, items, context);
					CreateCommandBarMenuFromMenus(groupId, items, context);
					CreateCommandBarButtonsFromCommandPlacements(groupId, items, context);
				}

				// Each list is keyed by the command ID generated from the context menu's "guid:id"
				// key.
				context.CommandBarContextMenus.Add(context.CommandResolver.GenerateCommandId(menu.Id), items);
			}

			return context;
		}

		/// <summary>
		/// Recurses through CreateCommandBarMenuFromMenus and the placement path, so a submenu's
		/// children are built before it is returned.
		/// </summary>
		private static CommandBarMenu CreateCommandBarMenu(Menu menu, ToolbarBuilderContext context)
		{
			if (menu == null)
			{
				return null;
			}

			// The menu name comes from the string resolver, looked up by the raw menu key. If that
			// gives nothing, the XML CommandName is used.
			var text = context.StringResolver.GetString(menu.Id, StringType.CommandName);
			var cbm = new CommandBarMenu(string.IsNullOrEmpty(text) ? menu.Strings.CommandName : text);

			foreach (var groupId in GatherGroups(menu.Id, context))
			{
				CreateCommandBarButtonsFromButtons(groupId, cbm.Items, context);
				CreateCommandBarMenuFromMenus(groupId, cbm.Items, context);
				CreateCommandBarButtonsFromCommandPlacements(groupId, cbm.Items, context);
			}

			cbm.CommandId = context.CommandResolver.GenerateCommandId(menu.Id);
			cbm.Priority = menu.Priority;

			return cbm;
		}

		/// <summary>
		/// Each menu whose parent is the group is added, stamped with the group's priority so
		/// SortItems can place separators.
		/// </summary>
		private static void CreateCommandBarMenuFromMenus(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
		{
			foreach (var menu in context.Menus.Where(m => m.ParentId == groupId.Id))
			{
				var cbm = CreateCommandBarMenu(menu, context);
				cbm.GroupPriority = groupId.Priority;
				items.Add(cbm);
			}
		}

		/// <summary>
		/// Adds a button for every defined Button whose ParentId equals the group key, stamped with
		/// the group priority.
		/// </summary>
		private static void CreateCommandBarButtonsFromButtons(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
		{
			foreach (var button in context.Buttons.Values.Where(b => b.ParentId == groupId.Id))
			{
				var cbb = CreateCommandBarButton(button, context);

				cbb.GroupPriority = groupId.Priority;

				items.Add(cbb);
			}
		}

		/// <summary>
		/// Text, image and shortcut each come from the resolvers or key bindings first, and fall
		/// back to the XML data.
		/// </summary>
		private static CommandBarButton CreateCommandBarButton(Button b, ToolbarBuilderContext context)
		{
			var cbb = new CommandBarButton();
			cbb.CommandId = context.CommandResolver.GenerateCommandId(b.Id);

			var text = context.StringResolver.GetString(cbb.CommandId, StringType.ButtonText);
			if (string.IsNullOrEmpty(text))
			{
				cbb.Text = b.Strings.ButtonText;
			}
			else
			{
				cbb.Text = text;
			}

			// Without an icon, the image is looked up by command ID. With an icon, its id is
			// mapped to a bitmap id, and that is used only when it is positive.
			if (b.Icon.IsEmpty())
			{
				cbb.Image = context.ImageResolver.GetImage(cbb.CommandId);
			}
			else
			{
				var ids = context.CommandResolver.FindBitmapId(b.Icon.Id);
				if (ids > 0)
				{
					cbb.Image = context.ImageResolver.GetImage(ids);
				}
				else
				{
					cbb.Image = context.ImageResolver.GetImage(cbb.CommandId);
				}
			}

			// Shortcuts are looked up by the button's "guid:id" key. Keys.None leaves the button's
			// shortcut unset.
			if (context.Keys.TryGetValue(b.Id, out Keys key))
			{
				if (key != Keys.None)
				{
					cbb.Shortcut = key;
				}
			}

			cbb.Priority = b.Priority;

			return cbb;
		}

		/// <summary>
		/// Each placement under the group reuses a defined Button or Menu with the same key.
		/// Otherwise a bare button is made whose text comes from GetText, falling back to the raw
		/// "guid:id" key.
		/// </summary>
		private static void CreateCommandBarButtonsFromCommandPlacements(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
		{
			var groupNode = context.CommandPlacements.Search(groupId.Id);
			if (groupNode == null)
			{
				return;
			}

			foreach (TreeNode tn in groupNode.Nodes)
			{
				var cp = tn.Value as CommandPlacement;
				if (cp != null)
				{
					CommandBarItem cbb;
					if (context.Buttons.TryGetValue(cp.Id, out Button b))
					{
						cbb = CreateCommandBarButton(b, context);
					}
					else
					{
						var menu = context.Menus.FirstOrDefault(x => x.Id == cp.Id);
						if (menu != null)
						{
							cbb = CreateCommandBarMenu(menu, context);
						}
						else
						{
							cbb = new CommandBarButton { CommandId = context.CommandResolver.GenerateCommandId(cp.Id) };
							cbb.Text = GetText(cbb.CommandId);
							if (string.IsNullOrEmpty(cbb.Text))
							{
								cbb.Text = cp.Id;
							}

							cbb.Image = context.ImageResolver.GetImage(cbb.CommandId);
						}
					}

					// The placement's priority overrides the priority taken from the Button or
					// Menu definition.
					cbb.Priority = cp.Priority;
					cbb.GroupPriority = groupId.Priority;
					// Menus get no shortcut. Only buttons take key bindings here.
					if (cbb is CommandBarButton button)
					{
						if (context.Keys.TryGetValue(cp.Id, out Keys value))
						{
							if (value != Keys.None)
							{
								button.Shortcut = value;
							}
						}
					}

					items.Add(cbb);
				}
			}
		}

		/// <summary>
		/// The cast holds because each list stored in CreateCommandBarManager was created as a List
		/// of CommandBarItem.
		/// </summary>
		private static void SortAndAdjustCommandBars(ToolbarBuilderContext context)
		{
			foreach (List<CommandBarItem> items in context.CommandBarContextMenus.Values)
			{
				// Sort uses the item type's own comparison. SortItems then sorts the nested menus
				// and adds separators.
				items.Sort();
				SortItems(items);
			}
		}

		/// <summary>
		/// Walks backwards so that inserting at i + 1 never shifts items still to be visited. Trace
		/// for group priorities [1,1,2]: i=2 sets the current priority to 2. At i=1, 1 differs from
		/// 2, so a separator goes in at 2, giving [1,1,sep,2]. At i=0 nothing changes.
		/// </summary>
		private static void SortItems(IList<CommandBarItem> items)
		{
#pragma warning disable S3267 // Loops should be simplified with "LINQ" expressions
			var groupPriority = -1;
			for (var i = items.Count - 1; i >= 0; i--)
			{
				var item = items[i];
				if (item is CommandBarMenu cbm)
				{
					// Each submenu is sorted before its separators are added, because the outer
					// Sort only orders the current level.
					cbm.Items.Sort();
					SortItems(cbm.Items);
				}
				if (groupPriority == -1)
				{
					groupPriority = item.GroupPriority;
				}
				else if (item.GroupPriority != groupPriority)
				{
					items.Insert(i + 1, new CommandBarSeparator());
					groupPriority = item.GroupPriority;
				}
			}
#pragma warning restore S3267 // Loops should be simplified with "LINQ" expressions
		}

		/// <summary>
		/// A menu's groups are the Group entries whose parent is the menu, plus any placements
		/// directly under the menu. Each one becomes an IdPriority.
		/// </summary>
		private static IEnumerable<IdPriority> GatherGroups(string id, ToolbarBuilderContext context)
		{
			var groupIds = context.FindGroups(id);

			var groupNode = context.CommandPlacements.Search(id);
			if (groupNode != null)
			{
				groupIds.AddRange(groupNode.Nodes.Select(cpNode => cpNode.Value).OfType<CommandPlacement>().Select(cp => new IdPriority(cp.Id, cp.Priority)));
			}

			return groupIds;
		}

		/// <summary>
		/// Maps known numeric command IDs to their localized resource strings. Any other ID gives
		/// an empty string, so the caller falls back to the placement key.
		/// </summary>
		private static string GetText(CommandID command)
		{
			switch (command.ID)
			{
				// layout toolbar
				case 1:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignBottom;
				case 2:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignHorizCenters;
				case 3:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignLeft;
				case 4:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignRight;
				case 5:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignToGrid;
				case 6:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignTop;
				case 7:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarAlignVertCenters;
				case 11:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarBringToFront;
				case 12:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarCenterHorizontally;
				case 13:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarCenterVerically;
				case 21:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarHorizSpaceConcatenate;
				case 22:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarHorizSpaceDecrease;
				case 23:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarHorizSpaceIncrease;
				case 24:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarHorizSpaceMakeEqual;
				case 33:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarSendToBack;
				case 35:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarSizeToControl;
				case 36:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarSizeToControlHeight;
				case 37:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarSizeToControlWidth;
				case 39:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarSizeToGrid;
				case 46:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarVertSpaceConcatenate;
				case 47:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarVertSpaceDecrease;
				case 48:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarVertSpaceIncrease;
				case 49:
					return Design.Resources.ReportViewerWinForms.Resources.LayoutToolbarVertSpaceMakeEqual;

				// format toolbar
				case 51:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarBackColor;
				case 52:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarBold;
				case 69:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarForeColor;
				case 70:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarItalic;
				case 71:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarJustifyCenter;
				case 73:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarJustifyLeft;
				case 74:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarJustifyRight;
				case 77:
					return Design.Resources.ReportViewerWinForms.Resources.FormatToolbarUnderline;

				case 103:
					return Design.Resources.ReportViewerWinForms.Resources.FormatMenuShowGrid;

				// Edit Menu
				case 15:
					return Design.Resources.ReportViewerWinForms.Resources.EditMenuCopy;
				case 16:
					return Design.Resources.ReportViewerWinForms.Resources.EditMenuCut;
				case 17:
					return Design.Resources.ReportViewerWinForms.Resources.EditMenuDelete;
				case 397:
					return Design.Resources.ReportViewerWinForms.Resources.ContextMenuProperties;
				case 26:
					return Design.Resources.ReportViewerWinForms.Resources.EditMenuPaste;
				case 373:
					return Design.Resources.CommonResources.ReportMenuFixedLayoutProperties;
				default:
					return string.Empty;
			}
		}

		#region Structs
		/// <summary>
		/// An icon reference, counted as set only when both Guid and Id are non-empty.
		/// </summary>
		internal struct GuidId
		{
			internal string Guid;
			internal string Id;

			internal bool IsEmpty()
			{
				return string.IsNullOrEmpty(Guid) || string.IsNullOrEmpty(Id);
			}
		}

		/// <summary>
		/// Pairs a group key with that group's priority. The priority is copied into each item's
		/// GroupPriority.
		/// </summary>
		internal struct IdPriority
		{
			internal string Id;
			internal int Priority;

			internal IdPriority(string id, int priority)
			{
				this.Id = id;
				this.Priority = priority;
			}
		}
		#endregion

		#region Classes

#pragma warning disable SA1124 // Do not use regions
		#region Button
#pragma warning restore SA1124 // Do not use regions
		/// <summary>
		/// An immutable button definition read from XML. The Icon may be empty.
		/// </summary>
		internal sealed class Button
		{
			internal Button(string id, string parentId, int priority, CommandStrings strings, GuidId icon)
			{
				Id = id;
				ParentId = parentId;
				Priority = priority;
				Strings = strings;
				Icon = icon;
			}

			internal string Id { get; private set; }

			internal string ParentId { get; private set; }

			internal int Priority { get; private set; }

			internal CommandStrings Strings { get; private set; }

			internal GuidId Icon { get; private set; }
		}
		#endregion

		#region Group
		/// <summary>
		/// A grouping level. Items whose ParentId equals Id are gathered under it, and they share
		/// its Priority.
		/// </summary>
		[DebuggerDisplay("Group {Id}")]
		internal sealed class Group
		{
			internal Group(string id, string parentId, int priority)
			{
				Id = id;
				ParentId = parentId;
				Priority = priority;
			}

			internal string Id { get; private set; }

			internal string ParentId { get; private set; }

			internal int Priority { get; private set; }
		}
		#endregion

#pragma warning disable SA1124 // Do not use regions
		#region Menu
#pragma warning restore SA1124 // Do not use regions
		/// <summary>
		/// Parsed from the menu's type attribute. Only Context and Menu are kept by LoadMenus.
		/// </summary>
		internal enum MenuType
		{
			Context,
			Menu,
			MenuController,
			MenuControllerLatched,
			Toolbar,
			ToolWindowToolbar
		}

		/// <summary>
		/// An immutable menu definition. It becomes a top-level list when its type is Context, and
		/// otherwise a nested CommandBarMenu.
		/// </summary>
		internal sealed class Menu
		{
			internal Menu(string id, string parentId, int priority, MenuType menuType, CommandStrings strings)
			{
				Id = id;
				ParentId = parentId;
				Priority = priority;
				MenuType = menuType;
				Strings = strings;
			}

			internal string Id { get; private set; }

			internal string ParentId { get; private set; }

			internal int Priority { get; private set; }

			internal MenuType MenuType { get; private set; }

			internal CommandStrings Strings { get; private set; }
		}
		#endregion

		#region CommandPlacement
		/// <summary>
		/// A placement links an existing command key to a parent with its own priority. Keys with
		/// no Button or Menu become bare buttons.
		/// </summary>
		private sealed class CommandPlacement
		{
			internal CommandPlacement(string id, string parentId, int priority)
			{
				Id = id;
				ParentId = parentId;
				Priority = priority;
			}

			internal string Id { get; private set; }

			internal string ParentId { get; private set; }

			internal int Priority { get; private set; }
		}
		#endregion

#pragma warning disable SA1124 // Do not use regions
		#region CommandStrings
#pragma warning restore SA1124 // Do not use regions
		/// <summary>
		/// Both texts are resource-resolved when read. They are null when the Strings element or
		/// that child is absent.
		/// </summary>
		internal struct CommandStrings
		{
			internal string ButtonText;
			internal string CommandName;
		}
		#endregion
		#endregion
	}
}
