namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Design;
  using System.Linq;
  using System.Windows.Forms;
  using System.Xml;

  /// <summary>
  /// Constructs a command bar <see cref="ICommandBarManager"/> instance from a toolbar XML
  /// definition.
  /// </summary>
  internal static class ToolbarBuilder
  {
    #region Methods

    /// <summary>
    /// Constructs and returns a <see cref="ICommandBarManager"/> instance from a command string
    /// resolver, a command resolver, an image resolver, and a toolbar XML definition.
    /// </summary>
    /// <param name="xml">
    /// An XML definition of context menus and toolbar buttons. This contains command placement
    /// definitions to describe the relative placement of commands.
    /// </param>
    /// <param name="imageResolver">
    /// An <see cref="IImageResolver"/> used to create images will be applied onto command toolbar
    /// controls.
    /// </param>
    /// <param name="commandResolver">
    /// An <see cref="ICommandResolver"/>, accessed through the toolbar pane. Finds commands
    /// definitions, by identifier, accessed through the toolbar pane.
    /// </param>
    /// <param name="stringResolver">
    /// An <see cref="IStringResolver"/> implementation is also specified for associating element
    /// consent with the built context menus and toolbars.
    /// </param>
    /// <returns>
    /// The constructed <see cref="ICommandBarManager"/> accessed through the toolbar pane.
    /// </returns>
    public static ICommandBarManager CreateUI(
      string xml,
      IImageResolver imageResolver,
      ICommandResolver commandResolver,
      IStringResolver stringResolver)
    {
      // The bars are built in full before anything is sorted, because sorting and separator
      // insertion need every item of every context menu to be in place first.
      var context = CreateToolbarBuilderContext(xml, imageResolver, commandResolver, stringResolver);
      var result = CreateCommandBarManager(context);
      SortAndAdjustCommandBars(context);
      return result;
    }

    /// <summary>
    /// Loads the XML document, and converts its contents into <see cref="Menu"/>,
    /// <see cref="Group"/>, <see cref="Button"/>, and <see cref="CommandPlacement"/> definitions
    /// and places it in a <see cref="ToolbarBuilderContext"/> instance for command bar construction
    /// in the next stage.
    /// </summary>
    /// <param name="xml">An XML toolbar definition.</param>
    /// <param name="imageResolver">
    /// An <see cref="IImageResolver"/> used to create images to apply onto command
    /// toolbar controls.
    /// </param>
    /// <param name="commandResolver">
    /// An <see cref="ICommandResolver"/>, accessed through the toolbar pane. Finds commands
    /// definitions, by identifier, accessed through the toolbar pane.
    /// </param>
    /// <param name="stringResolver">
    /// An <see cref="IStringResolver"/> implementation is also specified for associating element
    /// consent with the built context menus and toolbars.
    /// </param>
    /// <returns>
    /// The <see cref="ToolbarBuilderContext"/> containing the converted XML toolbar definition,
    /// along with the command and string resolvers, and the image resolver.
    /// </returns>
    private static ToolbarBuilderContext CreateToolbarBuilderContext(
      string xml,
      IImageResolver imageResolver,
      ICommandResolver commandResolver,
      IStringResolver stringResolver)
    {
      // LoadXml throws XmlException on malformed input, and nothing here catches it, so a bad
      // definition fails the whole CreateUI call.
      var doc = new XmlDocument();
      doc.LoadXml(xml);
      var result = new ToolbarBuilderContext(imageResolver, commandResolver, stringResolver);

      XmlElement root = doc.DocumentElement;
      if (root == null)
      {
        return result;
      }

      // Key bindings are loaded before the commands so that the Keys map is complete when buttons
      // and placements look up their shortcuts later.
      var keyBindingsNode = root.SelectSingleNode("//*[local-name()='KeyBindings']");
      if (keyBindingsNode != null)
      {
        LoadKeyBindings(keyBindingsNode, result);
      }

      // When there is no Commands element, menus, groups, buttons and placements are all skipped,
      // including placements that sit outside Commands.
      var _commands = root.SelectSingleNode("//*[local-name()='Commands']") as XmlElement;
      if (_commands == null)
      {
        return result;
      }
      // The leading "//" starts the search at the document root rather than at _commands, so the
      // first Menus element anywhere in the document is taken.
      var menusNode = _commands.SelectSingleNode("//*[local-name()='Menus']");
      if (menusNode != null)
      {
        LoadMenus(menusNode, result);
      }

      var groupsNode = _commands.SelectSingleNode("//*[local-name()='Groups']");
      if (groupsNode != null)
      {
        LoadGroups(groupsNode, result);
      }

      var buttonsNode = _commands.SelectSingleNode("//*[local-name()='Buttons']");
      if (buttonsNode != null)
      {
        LoadButtons(buttonsNode, result);
      }

      // Placements are loaded after buttons and menus, but they are only resolved against those
      // collections later, in CreateCommandBarManager.
      var commandPlacementsNode = root.SelectSingleNode("//*[local-name()='CommandPlacements']");
      if (commandPlacementsNode != null)
      {
        LoadCommandPlacements(commandPlacementsNode as XmlElement, result);
      }

      return result;
    }

    /// <summary>
    /// Converts an XML node containing menu definitions into internal <see cref="Menu"/> objects
    /// and appends them to the <see cref="ToolbarBuilderContext"/> instance.
    /// </summary>
    /// <param name="menusNode">An XML node containing a collection of menu definitions.</param>
    /// <param name="context">The <see cref="ToolbarBuilderContext"/> instance.</param>
    private static void LoadMenus(XmlNode menusNode, ToolbarBuilderContext context)
    {
      // Every id here has the form "guid:id", built from the two attributes. If either attribute
      // is missing, the id stays empty, and an empty ParentId matches any other item whose id is
      // also empty.
      foreach (var menuElement in menusNode.ChildNodes.OfType<XmlElement>())
      {
        string id = string.Empty;
        string parentId = string.Empty;
        int priority = default(int);
        var menuType = MenuType.Menu;
        var strings = default(CommandStrings);

        if (menuElement.HasAttribute("guid") && menuElement.HasAttribute("id"))
        {
          id = menuElement.GetAttribute("guid") + ":" + menuElement.GetAttribute("id");
        }

        if (menuElement.HasAttribute("priority"))
        {
          // Priority is read as hexadecimal. For example, "0100" or "0x0100" gives 256. A non-hex
          // value throws FormatException.
          priority = System.Convert.ToInt32(menuElement.GetAttribute("priority"), 16);
        }

        if (menuElement.HasAttribute("type"))
        {
          // Enum.Parse is case-sensitive here, and an unknown type name throws ArgumentException.
          menuType = (MenuType)Enum.Parse(typeof(MenuType), menuElement.GetAttribute("type"));
        }

        foreach (XmlNode childNode in menuElement.ChildNodes)
        {
          switch (childNode.LocalName)
          {
            case "Parent":
              var element = childNode as XmlElement;
              if (element != null && element.HasAttribute("guid") && element.HasAttribute("id"))
              {
                parentId = element.GetAttribute("guid") + ":" + element.GetAttribute("id");
              }
              break;
            case "Strings":
              strings = CreateCommandStrings(childNode as XmlElement);
              break;
          }
        }
        
        var menu = new Menu(id, parentId, priority, menuType, strings);

        // Only Context and Menu types are kept. Menus of any other MenuType are parsed and then
        // dropped.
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
    /// Converts an XML node containing button definitions into internal <see cref="Button"/>
    /// objects and appends them to the <see cref="ToolbarBuilderContext"/> instance.
    /// </summary>
    /// <param name="buttonsNode">An XML node containing a collection of button definitions.</param>
    /// <param name="context">The <see cref="ToolbarBuilderContext"/> instance.</param>
    private static void LoadButtons(XmlNode buttonsNode, ToolbarBuilderContext context)
    {
      // Same attribute rules as LoadMenus: a "guid:id" identifier, a hex priority, and an optional
      // Parent and Strings. Buttons can also carry an Icon.
      foreach (var buttonElement in buttonsNode.ChildNodes.OfType<XmlElement>())
      {
        var id = string.Empty;
        var parentId = string.Empty;
        var priority = default(int);
        var strings = default(CommandStrings);
        var icon = default(GuidId);

        if (buttonElement.HasAttribute("guid") && buttonElement.HasAttribute("id"))
        {
          id = buttonElement.GetAttribute("guid") + ":" + buttonElement.GetAttribute("id");
        }

        if (buttonElement.HasAttribute("priority"))
        {
          priority = System.Convert.ToInt32(buttonElement.GetAttribute("priority"), 16);
        }

        foreach (XmlNode childNode in buttonElement.ChildNodes)
        {
          switch (childNode.LocalName)
          {
            case "Parent":
              var element = childNode as XmlElement;
              if (element != null && element.HasAttribute("guid") && element.HasAttribute("id"))
              {
                parentId = element.GetAttribute("guid") + ":" + element.GetAttribute("id");
              }
              break;
            case "Strings":
              strings = CreateCommandStrings(childNode as XmlElement);
              break;
            case "Icon":
              var iconElement = childNode as XmlElement;
              if (iconElement != null && iconElement.HasAttribute("guid") && iconElement.HasAttribute("id"))
              {
                // An icon is only recorded when both attributes exist, so GuidId.IsEmpty later
                // decides between the bitmap lookup and the command-id image.
                icon.Guid = iconElement.GetAttribute("guid");
                icon.Id = iconElement.GetAttribute("id");
              }
              break;
          }
        }

        var button = new Button(id, parentId, priority, strings, icon);
        // Buttons are keyed by id, so a duplicate "guid:id" throws ArgumentException. Two buttons
        // that both lack guid/id also collide on the empty key.
        context.Buttons.Add(button.Id, button);
      }
    }

    /// <summary>
    /// Converts an XML node containing group definitions into internal <see cref="Group"/>
    /// objects and appends them to the <see cref="ToolbarBuilderContext"/> instance.
    /// </summary>
    /// <param name="groupsNode">An XML node containing a collection of group definitions.</param>
    /// <param name="context">The <see cref="ToolbarBuilderContext"/> instance.</param>
    private static void LoadGroups(XmlNode groupsNode, ToolbarBuilderContext context)
    {
      // Groups become the separator boundaries: every item built under a group takes that group's
      // priority as its GroupPriority.
      foreach (var groupElement in groupsNode.ChildNodes.OfType<XmlElement>())
      {
        string id = String.Empty;
        string parentId = String.Empty;
        int priority = default(int);

        if (groupElement.HasAttribute("guid") && groupElement.HasAttribute("id"))
        {
          id = groupElement.GetAttribute("guid") + ":" + groupElement.GetAttribute("id");
        }

        if (groupElement.HasAttribute("priority"))
        {
          priority = System.Convert.ToInt32(groupElement.GetAttribute("priority"), 16);
        }

        foreach (XmlNode childNode in groupElement.ChildNodes)
        {
          if (childNode.LocalName == "Parent")
          {
            var element = childNode as XmlElement;
            if (element != null && element.HasAttribute("guid") && element.HasAttribute("id"))
            {
              parentId = element.GetAttribute("guid") + ":" + element.GetAttribute("id");
            }
          }
        }

        var group = new Group(id, parentId, priority);
        context.Groups.Add(group);
      }
    }

    /// <summary>
    /// Converts an XML node containing key binding definitions into internal Key-Value pairs,
    /// wherein each pair is appended to <see cref="ToolbarBuilderContext.Keys"/>, where the key
    /// is the command ID and the value is the key modifier/button combination.
    /// </summary>
    /// <param name="keyBindingsNode">
    /// An XML node containing a collection of <b>KeyBinding</b> definitions.
    /// </param>
    /// <param name="context">The <see cref="ToolbarBuilderContext"/> instance.</param>
    private static void LoadKeyBindings(XmlNode keyBindingsNode, ToolbarBuilderContext context)
    {
      // Each binding is keyed by the command's "guid:id". Only key1 and mod1 are read, so one
      // shortcut is stored per command.
      foreach (var child in keyBindingsNode.ChildNodes.OfType<XmlElement>())
      {
        string parentId = String.Empty;
        if (child.HasAttribute("guid") && child.HasAttribute("id"))
        {
          parentId = child.GetAttribute("guid") + ":" + child.GetAttribute("id");
        }

        if (!String.IsNullOrEmpty(parentId))
        {
          string key = String.Empty;
          string mod = String.Empty;

          if (child.HasAttribute("key1"))
          {
            key = child.GetAttribute("key1");
          }

          if (child.HasAttribute("mod1"))
          {
            mod = child.GetAttribute("mod1");
          }

          var keys = CreateKeys(key, mod);
          // Dictionary.Add throws on a second binding for the same command id.
          context.Keys.Add(parentId, keys);
        }
      }
    }

    /// <summary>
    /// Constructs a <see cref="Keys"/> enumeration instance from a series of modifier and a
    /// keyboard key.
    /// </summary>
    /// <param name="key">
    /// A keyboard key capture, the value expected is the literal value such as the letter 'A'.
    /// </param>
    /// <param name="mod">
    /// A key modifier, which may be CTRL, CONTROL, SHIFT, Shift, Control, S, C, A, ALT, or Alt.
    /// </param>
    /// <returns>
    /// A <see cref="Keys"/> instance with the key modifier applied on the supplied literal value.
    /// </returns>
    private static Keys CreateKeys(string key, string mod)
    {
      // An empty key means no shortcut, and callers skip Keys.None.
      if (String.IsNullOrEmpty(key))
      {
        return Keys.None;
      }

      var number = -1;

      // The formats are handled in this order: "0x41" becomes 65 and then the character 'A';
      // "VK_F5" becomes "F5"; "65" becomes 'A'; a single character such as "A" is parsed as is.
      // Any other multi-character name returns None.
      if (key.StartsWith("0x") || key.StartsWith("0X"))
      {
        // This is only reached with a "0x" or "0X" prefix, which Convert.ToInt32 with base 16
        // accepts.
        number = System.Convert.ToInt32(key, 16);
      }
      else if (key.StartsWith("VK_"))
      {
        // After the prefix is stripped, the remainder is parsed by name below, so it must match a
        // Keys member name, ignoring case.
        key = key.Substring(3);
      }
      else if (key.Length > 1)
      {
        bool isDigit = true;
        // The loop only runs for non-digit characters, so isDigit stays true only when every
        // character is a digit.
        foreach (var ch in key.Where(c => !Char.IsDigit(c)))
        {
          isDigit = false;
        }

        if (isDigit)
        {
          number = System.Convert.ToInt32(key);
        }
        else
        {
          return Keys.None;
        }
      }

      if (number != -1)
      {
        // A numeric code is turned into the single character with that code, and then parsed by
        // name. For example, 65 gives "A", which gives Keys.A.
        key = new String((char)number, 1);
      }

      // A name that is not a Keys member throws ArgumentException. A single digit such as "5" is
      // taken by Enum.Parse as the numeric value 5, not as the digit key.
      var result = (Keys)Enum.Parse(typeof(Keys), key, true);
      if (!String.IsNullOrEmpty(mod))
      {
        // These are substring tests, so "ALT" and "Alt" already contain "A". The same holds for
        // "S" and "C", which means "CTRL", "CONTROL" and "Control" all match through "C", and
        // "SHIFT" matches through "S". Any modifier text containing those capitals adds the
        // modifier.
        if (mod.IndexOf("A") != -1 || mod.IndexOf("ALT") != -1 || mod.IndexOf("Alt") != -1)
        {
          result |= Keys.Alt;
        }

        if (mod.IndexOf("S") != -1 || mod.IndexOf("SHIFT") != -1 || mod.IndexOf("Shift") != -1)
        {
          result |= Keys.Shift;
        }

        if (mod.IndexOf("C") != -1 || mod.IndexOf("CONTROL") != -1 || mod.IndexOf("Control") != -1)
        {
          result |= Keys.Control;
        }
      }

      return result;
    }

    /// <summary>
    /// Converts an XML node containing <see cref="CommandPlacement"/> definitions into internal
    /// <see cref="CommandPlacement"/> objects, and indexes them by their parent identifiers in the
    /// <see cref="TreeNode"/> type, built into the <see cref="ToolbarBuilderContext"/> instance.
    /// </summary>
    /// <param name="commandPlacementsElement">
    /// An XML node containing a collection of <b>CommandPlacement</b> definitions.
    /// </param>
    /// <param name="context">The <see cref="ToolbarBuilderContext"/> instance.</param>
    private static void LoadCommandPlacements(XmlElement commandPlacementsElement, ToolbarBuilderContext context)
    {
      // The caller passes the result of an "as XmlElement" cast, so a non-element node arrives
      // here as null.
      if (commandPlacementsElement == null)
      {
        return;
      }

      foreach (var childElement in commandPlacementsElement.ChildNodes.OfType<XmlElement>())
      {
        var id = String.Empty;
        var parentId = String.Empty;
        var priority = default(int);

        if (childElement.HasAttribute("guid") && childElement.HasAttribute("id"))
        {
          id = childElement.GetAttribute("guid") + ":" + childElement.GetAttribute("id");
        }

        if (childElement.HasAttribute("priority"))
        {
          priority = System.Convert.ToInt32(childElement.GetAttribute("priority"), 16);
        }

        foreach (XmlNode childNode in childElement.ChildNodes)
        {
          if (childNode.LocalName == "Parent")
          {
            var element = childNode as XmlElement;
            if (element != null && element.HasAttribute("guid") && element.HasAttribute("id"))
            {
              parentId = element.GetAttribute("guid") + ":" + element.GetAttribute("id");
            }
          }
        }

        var commandPlacement = new CommandPlacement(id, parentId, priority);

        // Placements are indexed under their parent id. A top-level node is created the first time
        // a parent id is seen, and every later placement with the same parent is appended beneath
        // it, in document order.
        var node = context.CommandPlacements.Search(commandPlacement.ParentId);
        if (node == null)
        {
          node = new TreeNode(commandPlacement.ParentId);
          context.CommandPlacements.Nodes.Add(node);
        }

        // Each child node keeps a back-reference to its parent node, and its Value holds the
        // placement, which GatherGroups and CreateCommandBarButtonsFromCommandPlacements read
        // back.
        node.Nodes.Add(new TreeNode(commandPlacement.Id, node, commandPlacement));
      }
    }

    /// <summary>
    /// Constructs and returns a <see cref="CommandStrings" /> instance from a command strings XML
    /// element.
    /// </summary>
    /// <param name="commandStringsElement">
    /// An XML element containing internationalized strings for each context menu and toolbar button
    /// entry.
    /// </param>
    /// <returns>
    /// A <see cref="CommandStrings" /> instance representing the converted
    /// XML string definitions.
    /// </returns>
    private static CommandStrings CreateCommandStrings(XmlElement commandStringsElement)
    {
      // When the element is absent, both strings stay null. Callers then fall back to this null
      // text only when the string resolver also returns nothing.
      var result = default(CommandStrings);
      if (commandStringsElement == null)
      {
        return result;
      }

      foreach (var element in commandStringsElement.ChildNodes.OfType<XmlElement>())
      {
        // This matches on Name, which includes any namespace prefix, unlike the LocalName matching
        // used elsewhere. Only unprefixed ButtonText and CommandName elements are recognised.
        switch (element.Name)
        {
          case "ButtonText":
            result.ButtonText = GetLocalizedString(element.InnerText);
            break;
          case "CommandName":
            result.CommandName = GetLocalizedString(element.InnerText);
            break;
        }
      }

      return result;
    }

    /// <summary>
    /// Loads the localized text resource using the supplied value.
    /// </summary>
    /// <param name="value">A resource key.</param>
    /// <returns>The localized text resource. </returns>
    private static string GetLocalizedString(string value)
    {
      var localized = GrapeCity.QuaveRen.Design.Resources.Ddr.ToolbarBuilderResources.GetString(value);
      // When there is no resource for the key, the raw XML text is shown, so a missing translation
      // still gives a readable label.
      return !string.IsNullOrEmpty(localized) ? localized : value;
    }

    /// <summary>
    /// Constructs a <see cref="ICommandBarManager" /> from the resolvers, context menus, and
    /// toolbar buttons, found in the supplied <paramref name="context" />.
    /// </summary>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="ICommandBarManager" /> window, as well as the
    /// context menus and the toolbar buttons. The key bindings are also provided
    /// here for shortcut key mapping.
    /// </param>
    /// <returns>
    /// Returns the <see cref="ICommandBarManager" /> object constructed from
    /// the supplied <paramref name="context" />.
    /// </returns>
    private static ICommandBarManager CreateCommandBarManager(ToolbarBuilderContext context)
    {
      // Only context menus become top-level entries. Each top-level entry is registered under the
      // CommandID generated from the menu's "guid:id".
      foreach (var menu in context.ContextMenus)
      {
        var items = new List<CommandBarItem>();
        foreach (var group in GatherGroups(menu.Id, context))
        {
          CreateCommandBarButtonsFromButtons(group, items, context);
          CreateCommandBarMenuFromMenus(group, items, context);
          CreateCommandBarButtonsFromCommandPlacements(group, items, context);
        }

        context.CommandBarContextMenus.Add(context.CommandResolver.GenerateCommandId(menu.Id), items);
      }

      // The context itself serves as the returned ICommandBarManager, holding the
      // CommandBarContextMenus filled above.
      return context;
    }

    /// <summary>
    /// Constructs a <see cref="CommandBarMenu" /> from the <see cref="Menu" />,
    /// <see cref="Group" />, <see cref="Button" />, and <see cref="CommandPlacement" />,
    /// pertinent to its internal state.
    /// </summary>
    /// <param name="menu">
    /// A <see cref="Menu" /> from which the <see cref="CommandBarMenu" /> is based.
    /// This also contains other definitions for its dependents, such as other groups
    /// and buttons that parent it.
    /// </param>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="CommandBarMenu" />, as well as the
    /// context menus and the toolbar buttons. The key bindings are also provided
    /// here for shortcut key mapping.
    /// </param>
    /// <returns>
    /// The <see cref="CommandBarMenu" /> constructed from the
    /// supplied arguments.
    /// </returns>
    private static CommandBarMenu CreateCommandBarMenu(Menu menu, ToolbarBuilderContext context)
    {
      if (menu == null)
      {
        return null;
      }

      // Menu text is looked up by the "guid:id" string, whereas button text is looked up by the
      // generated CommandID. If the resolver returns nothing, the text from the XML CommandName is
      // used.
      var text = context.StringResolver.GetString(menu.Id, StringType.CommandName);
      var result = new CommandBarMenu(string.IsNullOrEmpty(text) ? menu.Strings.CommandName : text);
      // This recurses through CreateCommandBarMenuFromMenus, so submenus nest as deep as the
      // Parent links go. A menu that is its own ancestor would recurse without end.
      foreach (var group in GatherGroups(menu.Id, context))
      {
        CreateCommandBarButtonsFromButtons(group, result.Items, context);
        CreateCommandBarMenuFromMenus(group, result.Items, context);
        CreateCommandBarButtonsFromCommandPlacements(group, result.Items, context);
      }

      result.CommandId = context.CommandResolver.GenerateCommandId(menu.Id);
      result.Priority = menu.Priority;
      return result;
    }

    /// <summary>
    /// Creates internal <see cref="CommandBarMenu" /> instances, found nested in the internal
    /// <see cref="CommandBarItem" /> list from the context, and assigns the target's identifier
    /// given, appending them to the indirect <see cref="CommandBarItem" /> list of this function.
    /// Any related <see cref="CommandBarMenu" /> definitions with a <see cref="IdPriority.Id" />
    /// different from the identifier given, is ignored.
    /// </summary>
    /// <param name="groupId">
    /// A group identifier derived from a <see cref="IdPriority" />.
    /// </param>
    /// <param name="items">
    /// This is the list of <see cref="CommandBarItem" /> elements directly created from the
    /// <paramref name="context" />, such as <see cref="CommandBarMenu" />.
    /// </param>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="ICommandBarManager" /> window, as well as the
    /// context menus and the toolbar buttons. This also includes the list of
    /// context menus and toolbar buttons constructed in the earlier stage.
    /// </param>
    private static void CreateCommandBarMenuFromMenus(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
    {
      // This matches on ParentId against the group id. The menu's own priority orders it within
      // the group, and the group's priority controls where separators go.
      foreach (var menu in context.Menus.Where(m => m.ParentId == groupId.Id))
      {
        var item = CreateCommandBarMenu(menu, context);
        item.GroupPriority = groupId.Priority;
        items.Add(item);
      }
    }

    /// <summary>
    /// Creates internal <see cref="CommandBarButton" /> instances, found nested in the internal
    /// list from the context, and assigns the target's identifier given, appending them to the
    /// indirect <see cref="CommandBarItem" /> list of this function. Any related
    /// <see cref="Button" /> definitions with a <see cref="IdPriority.Id" /> different from the
    /// identifier given is ignored.
    /// </summary>
    /// <param name="groupId">
    /// A group identifier derived from a <see cref="IdPriority" />.
    /// </param>
    /// <param name="items">
    /// This is the list of <see cref="CommandBarItem" /> elements directly created from the
    /// <paramref name="context" />, such as <see cref="CommandBarButton" />.
    /// </param>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="ICommandBarManager" /> window, as well as the
    /// context menus and the toolbar buttons. This also includes the list of
    /// context menus and toolbar buttons constructed in the earlier stage. The
    /// key bindings are also provided here for shortcut key mapping.
    /// </param>
    private static void CreateCommandBarButtonsFromButtons(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
    {
      // Enumeration order over the dictionary values is not guaranteed, which is one more reason
      // the final order has to come from the later sort.
      foreach (var button in context.Buttons.Values.Where(b => b.ParentId == groupId.Id))
      {
        var item = CreateCommandBarButton(button, context);
        item.GroupPriority = groupId.Priority;
        items.Add(item);
      }
    }

    /// <summary>
    /// Constructs a <see cref="CommandBarButton" /> from the supplied <see cref="Button" />, the
    /// internal toolbar definition object, as well as from the
    /// <see cref="IImageResolver" />, <see cref="ICommandResolver" />, and
    /// <see cref="IStringResolver" />, found in the <paramref name="context" />.
    /// </summary>
    /// <param name="b">
    /// A <see cref="Button" /> definition, representing the internal canonical
    /// toolbar button, which can fully express the <see cref="CommandBarButton" />,
    /// when constructed.
    /// </param>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="ICommandBarManager" /> window, as well as the
    /// context menus and the toolbar buttons. The key bindings are also provided
    /// here for shortcut key mapping.
    /// </param>
    /// <returns>
    /// A <b>CommandBarButton</b> object constructed from the given internal toolbar definition.
    /// </returns>
    private static CommandBarButton CreateCommandBarButton(Button b, ToolbarBuilderContext context)
    {
      var result = new CommandBarButton();
      result.CommandId = context.CommandResolver.GenerateCommandId(b.Id);
      // Button text is looked up with the generated CommandID. If that yields nothing, the
      // ButtonText from the XML is used, which may be null.
      var text = context.StringResolver.GetString(result.CommandId, StringType.ButtonText);
      if (string.IsNullOrEmpty(text))
      {
        result.Text = b.Strings.ButtonText;
      }
      else
      {
        result.Text = text;
      }

      // An explicit Icon is tried first through its bitmap id. When the icon is missing or
      // FindBitmapId returns 0 or less, the image is looked up by the command itself.
      if (!b.Icon.IsEmpty())
      {
        var iconId = context.CommandResolver.FindBitmapId(b.Icon.Id);
        if (iconId > 0)
        {
          result.Image = context.ImageResolver.GetImage(iconId);
        }
        else
        {
          result.Image = context.ImageResolver.GetImage(result.CommandId);
        }
      }
      else
      {
        result.Image = context.ImageResolver.GetImage(result.CommandId);
      }

      Keys keys;
      // Shortcuts are keyed by the button's "guid:id" string, matching the keys stored by
      // LoadKeyBindings.
      if (context.Keys.TryGetValue(b.Id, out keys) && keys != Keys.None)
      {
        result.Shortcut = keys;
      }

      result.Priority = b.Priority;
      return result;
    }

    /// <summary>
    /// Finds a list of command placements, under a specific group's identifier given, within the
    /// <see cref="ToolbarBuilderContext" /> instance provided as well, constructing
    /// <see cref="CommandBarItem" /> objects and appending them to the list of
    /// <paramref name="items" />.
    /// </summary>
    /// <param name="groupId">
    /// A group identifier derived from a <see cref="IdPriority" />.
    /// </param>
    /// <param name="items">
    /// This is the list of <see cref="CommandBarItem" /> elements directly created from the
    /// <paramref name="context" />, such as <see cref="CommandBarButton" />.
    /// </param>
    /// <param name="context">
    /// A context object containing the command placements, as <see cref="CommandPlacement" />
    /// objects, constructed beforehand from the toolbar definitions. It also contains the
    /// <see cref="IImageResolver" />, <see cref="ICommandResolver" />, and
    /// <see cref="IStringResolver" />, lastly, for building the
    /// <see cref="ICommandBarManager" /> window, as well as the context menus and the toolbar
    /// buttons. The key bindings are also provided here for shortcut key mapping.
    /// </param>
    private static void CreateCommandBarButtonsFromCommandPlacements(IdPriority groupId, IList<CommandBarItem> items, ToolbarBuilderContext context)
    {
      // Placements whose parent is this group are resolved against, in order, a defined Button,
      // then a defined Menu, and finally a bare button built from the id alone.
      var parent = context.CommandPlacements.Search(groupId.Id);
      if (parent == null)
      {
        return;
      }

      foreach (TreeNode node in parent.Nodes)
      {
        var cp = node.Value as CommandPlacement;
        if (cp != null)
        {
          CommandBarItem item;
          Button button;
          if (context.Buttons.TryGetValue(cp.Id, out button))
          {
            item = CreateCommandBarButton(button, context);
          }
          else
          {
            var menu = context.Menus.FirstOrDefault(x => x.Id == cp.Id);
            if (menu != null)
            {
              item = CreateCommandBarMenu(menu, context);
            }
            else
            {
              // For a bare button, the text comes from the built-in table in GetText keyed by the
              // numeric command ID. When that table has nothing, the raw "guid:id" is shown.
              item = new CommandBarButton { CommandId = context.CommandResolver.GenerateCommandId(cp.Id) };
              item.Text = GetText(item.CommandId);
              if (String.IsNullOrEmpty(item.Text))
              {
                item.Text = cp.Id;
              }

              item.Image = context.ImageResolver.GetImage(item.CommandId);
            }
          }

          // The placement's priority and its group's priority override whatever the Button or Menu
          // definition carried, so the same command can sit in different positions in different
          // placements.
          item.Priority = cp.Priority;
          item.GroupPriority = groupId.Priority;

          Keys keys;
          // Submenus never get shortcuts. Only button items are checked against the key bindings.
          var menuButton = item as CommandBarButton;
          if (menuButton != null && context.Keys.TryGetValue(cp.Id, out keys) && keys != Keys.None)
          {
            menuButton.Shortcut = keys;
          }

          items.Add(item);
        }
      }
    }

    /// <summary>
    /// Sorts each context menu's <see cref="CommandBarItem" /> list of the supplied
    /// <paramref name="context" /> according to their priority and identation values.
    /// </summary>
    /// <param name="context">
    /// A context object containing the <see cref="IImageResolver" />,
    /// <see cref="ICommandResolver" />, and <see cref="IStringResolver" />, for
    /// building the <see cref="ICommandBarManager" /> window, as well as the
    /// context menus and the toolbar buttons. The key bindings are also provided
    /// here for shortcut key mapping.
    /// </param>
    private static void SortAndAdjustCommandBars(ToolbarBuilderContext context)
    {
      // Top-level lists are sorted here; the lists inside submenus are sorted inside SortItems.
      // Each list must be sorted before SortItems runs, because separators are only inserted where
      // neighbouring items differ in group priority.
      foreach (List<CommandBarItem> items in context.CommandBarContextMenus.Values)
      {
        items.Sort();
        SortItems(items);
      }
    }

    /// <summary>
    /// Sorts items according to their priority and identation values.
    /// </summary>
    /// <param name="items">
    /// A list of <see cref="CommandBarItem" /> elements containing items of various priority,
    /// to be sorted, and separated with separators in the case of other priority is changed
    /// amidst the loop.
    /// </param>
    ///
    /// <remarks>
    /// This function is also recursive, which means that it calls itself down to the
    /// last command bar menu item, next to its initial call. <see cref="CommandBarMenu" /> focused
    /// assumptions are made in this regard. The code is also singled out to properly apply
    /// <see cref="CommandBarSeparator" /> instances within the sorted input list.
    /// </remarks>
    private static void SortItems(IList<CommandBarItem> items)
    {
      // A value of -1 means "no item seen yet", so the first item visited sets the current group
      // priority without adding a separator.
      var priority = -1;
      // The loop walks backwards so that inserting at i + 1 only shifts items that have already
      // been visited. For example, group priorities [1, 1, 2] become [1, 1, separator, 2].
      for (var i = items.Count - 1; i >= 0; i--)
      {
        var item = items[i];

        var menuItem = item as CommandBarMenu;
        if (menuItem != null)
        {
          // Submenus are sorted and separated before their parent's separators are placed, so
          // every nesting level gets the same treatment.
          menuItem.Items.Sort();
          SortItems(menuItem.Items);
        }

        if (priority == -1)
        {
          priority = item.GroupPriority;
        }
        else if (item.GroupPriority != priority)
        {
          // The separator is a new item whose GroupPriority is never set. Because the loop moves
          // on to index i - 1, the separator itself is not compared.
          items.Insert(i + 1, new CommandBarSeparator());
          priority = item.GroupPriority;
        }
      }
    }

    /// <summary>
    /// Collects a list of groups, by searching for child items, with their <c>guid:id</c>
    /// reference, under a certain parent's identifier. This function also populates a
    /// <see cref="IdPriority" /> item, which contains both an identifier and priority.
    /// </summary>
    /// <param name="id">
    /// This identifier is in the <c>guid:id</c> format; it is used for searching for
    /// associated groups' parents and command placements' parents.
    /// </param>
    /// <param name="context">
    /// A context object containing the command placements, as <see cref="CommandPlacement" />
    /// objects, constructed beforehand from the toolbar definitions, and the groups, as
    /// <see cref="Group" />, constructed also from collection of groups, for
    /// building the <see cref="CommandBarMenu" /> or its items.
    /// </param>
    /// <returns>
    /// An enumeration of <see cref="IdPriority"/> definition references, which is a meta object
    /// around the priority and identifier of an internal group or command placement.
    /// </returns>
    private static IEnumerable<IdPriority> GatherGroups(string id, ToolbarBuilderContext context)
    {
      // Both groups and placements that sit directly under the id count as groups. A placement's
      // children are searched later under its own id, and the placement's own priority becomes the
      // GroupPriority of those children.
      var result = context.Groups
        .Where(g => g.ParentId == id).Select(g => new IdPriority(g.Id, g.Priority)).ToList();

      var placements = context.CommandPlacements.Search(id);
      if (placements != null)
      {
        result.AddRange(placements.Nodes
          .Select(cpNode => cpNode.Value)
          .OfType<CommandPlacement>()
          .Select(cp => new IdPriority(cp.Id, cp.Priority)));
      }

      return result;
    }

    /// <summary>
    /// Gets the localized string equivalent of a command ID.
    /// </summary>
    /// <param name="command">An identifier of a command.</param>
    /// <returns>
    /// A localized string equivalent of the command identifier, or an empty string.
    /// </returns>
    private static string GetText(CommandID command)
    {
      // Only the numeric part of the CommandID is used, so two commands with the same number under
      // different GUIDs get the same text. Any number not listed returns an empty string, which
      // makes the caller fall back to the raw id.
      switch (command.ID)
      {
        case 1:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignBottom);
        case 2:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignHorizCenters);
        case 3:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignLeft);
        case 4:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignRight);
        case 5:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignToGrid);
        case 6:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignTop);
        case 7:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarAlignVertCenters);
        case 11:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarBringToFront);
        case 12:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarCenterHorizontally);
        case 13:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarCenterVerically);
        case 21:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarHorizSpaceConcatenate);
        case 22:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarHorizSpaceDecrease);
        case 23:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarHorizSpaceIncrease);
        case 24:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarHorizSpaceMakeEqual);
        case 33:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarSendToBack);
        case 35:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarSizeToControl);
        case 36:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarSizeToControlHeight);
        case 37:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarSizeToControlWidth);
        case 39:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarSizeToGrid);
        case 46:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarVertSpaceConcatenate);
        case 47:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarVertSpaceDecrease);
        case 48:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarVertSpaceIncrease);
        case 49:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.LayoutToolbarVertSpaceMakeEqual);
        case 51:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarBackColor);
        case 52:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarBold);
        case 69:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarForeColor);
        case 70:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarItalic);
        case 71:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarJustifyCenter);
        case 73:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarJustifyLeft);
        case 74:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarJustifyRight);
        case 77:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatToolbarUnderline);
        case 103:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.FormatMenuShowGrid);
        case 15:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.EditMenuCopy);
        case 16:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.EditMenuCut);
        case 17:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.EditMenuDelete);
        case 397:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.ContextMenuProperties);
        case 26:
          return GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.GetString(GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources.StringsKey.EditMenuPaste);
        // This entry reads from a different resource class than the other cases.
        case 373:
          return GrapeCity.QuaveRen.Design.Resources.CommonResources.ReportMenuFixedLayoutProperties;
      }

      return String.Empty;
    }
    #endregion Methods

    #region Nested Types

    /// <summary>
    /// This holds an icon reference from the XML. Both parts must be non-empty for it to count as
    /// set.
    /// </summary>
    internal struct GuidId
    {
      internal string Guid;
      internal string Id;

      internal bool IsEmpty()
      {
        return String.IsNullOrEmpty(Guid) || String.IsNullOrEmpty(Id);
      }
    }

    /// <summary>
    /// This pairs a group or placement id with the priority that becomes GroupPriority on the items
    /// built under it.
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

    /// <summary>
    /// Only Context and Menu are used by LoadMenus. The other values parse successfully but are
    /// dropped there.
    /// </summary>
    internal enum MenuType
    {
      Context,
      Menu,
      MenuController,
      MenuControllerLatched,
      Toolbar,
      ToolWindowToolbar,
    }

    /// <summary>
    /// Unlike Button and Menu, a placement does not define a command. It only places an existing id
    /// under a parent with its own priority.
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

    internal struct CommandStrings
    {
      internal string ButtonText;
      internal string CommandName;
    }

    #endregion Nested Types
  }
}
