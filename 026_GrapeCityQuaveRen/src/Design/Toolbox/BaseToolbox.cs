using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	/// <summary>
	/// The designer's toolbox (written from its callers: the designer control and the section and
	/// page report designers): the group bar as the designer's toolbox service. Each category is a
	/// group, each toolbox item a check button; the checked button is the selected item, and a
	/// double click hands the item to the root designer of the attached host.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class BaseToolbox : GroupListbar, IToolboxService
	{
		private readonly Dictionary<string, ToolboxItemCreatorCallback> _creators = new Dictionary<string, ToolboxItemCreatorCallback>();

		public BaseToolbox()
		{
			ToolClick += OnToolClick;
		}

		/// <summary>The host whose root designer takes the items picked with a double click.</summary>
		public IDesignerHost DesignerHost { get; set; }

		/// <summary>Selects the first shown category when the selected one is hidden or none is selected.</summary>
		internal void EnsureCategories()
		{
			if (Selected == null || !Selected.Visible)
				Selected = Groups.FirstOrDefault(group => group.Visible);
		}

		private void OnToolClick(object sender, ToolClickEventArgs e)
		{
			if (e.Clicks < 2 || e.Tool?.ToolboxItem == null || DesignerHost?.RootComponent == null)
				return;
			if (DesignerHost.GetDesigner(DesignerHost.RootComponent) is IToolboxUser user && user.GetToolSupported(e.Tool.ToolboxItem))
			{
				user.ToolPicked(e.Tool.ToolboxItem);
				SelectedToolboxItemUsed();
			}
		}

		private Group FindGroup(string category) => Groups.FirstOrDefault(group => group.Text == category);

		private IEnumerable<Tool> Tools(string category) =>
			Groups.Where(group => category == null || group.Text == category).SelectMany(group => group.Tools.Cast<Tool>());

		#region IToolboxService

		public CategoryNameCollection CategoryNames => new CategoryNameCollection(Groups.Select(group => group.Text).ToArray());

		public string SelectedCategory
		{
			get => Selected?.Text;
			set => Selected = FindGroup(value);
		}

		public void AddCreator(ToolboxItemCreatorCallback creator, string format) => AddCreator(creator, format, null);

		public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
		{
			_creators[format] = creator ?? throw new ArgumentNullException(nameof(creator));
		}

		public void RemoveCreator(string format) => _creators.Remove(format);
		public void RemoveCreator(string format, IDesignerHost host) => _creators.Remove(format);

		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host) => AddToolboxItem(toolboxItem);
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host) => AddToolboxItem(toolboxItem, category);

		public void AddToolboxItem(ToolboxItem toolboxItem) => AddToolboxItem(toolboxItem, SelectedCategory ?? string.Empty);

		public void AddToolboxItem(ToolboxItem toolboxItem, string category)
		{
			if (toolboxItem == null)
				throw new ArgumentNullException(nameof(toolboxItem));
			var group = FindGroup(category);
			if (group == null)
			{
				group = new Group { Text = category };
				Groups.Add(group);
			}
			var button = new Button { Text = toolboxItem.DisplayName, ToolboxItem = toolboxItem, ButtonStyle = ButtonStyle.Check, Image = toolboxItem.Bitmap };
			group.Tools.Add(button);
			button.Group = group;
			InternalLayout();
			Invalidate();
		}

		public ToolboxItem DeserializeToolboxItem(object serializedObject) => DeserializeToolboxItem(serializedObject, null);

		public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
		{
			if (serializedObject is IDataObject data)
			{
				if (data.GetDataPresent(typeof(ToolboxItem)))
					return (ToolboxItem)data.GetData(typeof(ToolboxItem));
				foreach (var creator in _creators)
					if (data.GetDataPresent(creator.Key))
						return creator.Value(data, creator.Key);
				return null;
			}
			return serializedObject as ToolboxItem;
		}

		public ToolboxItem GetSelectedToolboxItem() => Groups.Select(group => group.SelectedTool?.ToolboxItem).FirstOrDefault(item => item != null);

		public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) => GetSelectedToolboxItem();

		public ToolboxItemCollection GetToolboxItems() => GetToolboxItems((string)null);
		public ToolboxItemCollection GetToolboxItems(IDesignerHost host) => GetToolboxItems((string)null);
		public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) => GetToolboxItems(category);

		public ToolboxItemCollection GetToolboxItems(string category) =>
			new ToolboxItemCollection(Tools(category).Select(tool => tool.ToolboxItem).Where(item => item != null).ToArray());

		public bool IsSupported(object serializedObject, IDesignerHost host) => DeserializeToolboxItem(serializedObject, host) != null;
		public bool IsSupported(object serializedObject, ICollection filterAttributes) => DeserializeToolboxItem(serializedObject) != null;
		public bool IsToolboxItem(object serializedObject) => DeserializeToolboxItem(serializedObject) != null;
		public bool IsToolboxItem(object serializedObject, IDesignerHost host) => DeserializeToolboxItem(serializedObject, host) != null;

		public new void Refresh()
		{
			InternalLayout();
			Invalidate();
		}

		public void RemoveToolboxItem(ToolboxItem toolboxItem) => RemoveToolboxItem(toolboxItem, null);

		public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
		{
			foreach (var group in Groups.Where(group => category == null || group.Text == category))
				foreach (var tool in group.Tools.Cast<Tool>().Where(tool => tool.ToolboxItem == toolboxItem).ToArray())
					group.Tools.Remove(tool);
			Refresh();
		}

		public void SelectedToolboxItemUsed()
		{
			foreach (var group in Groups)
				group.ClearChecked();
			Invalidate();
		}

		public object SerializeToolboxItem(ToolboxItem toolboxItem) => new DataObject(toolboxItem);

		public bool SetCursor()
		{
			if (GetSelectedToolboxItem() == null)
				return false;
			Cursor.Current = Cursors.Cross;
			return true;
		}

		public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
		{
			if (toolboxItem == null)
			{
				SelectedToolboxItemUsed();
				return;
			}
			var button = Tools(null).OfType<Button>().FirstOrDefault(tool => tool.ToolboxItem == toolboxItem);
			if (button != null)
				button.Checked = true;
		}

		#endregion
	}
}
