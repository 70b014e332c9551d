using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
	/// <summary>
	/// The toolbox the section designer uses when its host has none: it holds no items and selects
	/// nothing, so the designer's toolbox queries come back empty.
	/// </summary>
	internal sealed class NullableToolboxService : IToolboxService
	{
		public static readonly NullableToolboxService Instance = new NullableToolboxService();

		private NullableToolboxService()
		{
		}

		public CategoryNameCollection CategoryNames => new CategoryNameCollection(new string[0]);

		public string SelectedCategory { get; set; }

		public void AddCreator(ToolboxItemCreatorCallback creator, string format) { }
		public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host) { }
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host) { }
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host) { }
		public void AddToolboxItem(ToolboxItem toolboxItem) { }
		public void AddToolboxItem(ToolboxItem toolboxItem, string category) { }
		public ToolboxItem DeserializeToolboxItem(object serializedObject) => null;
		public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host) => null;
		public ToolboxItem GetSelectedToolboxItem() => null;
		public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) => null;
		public ToolboxItemCollection GetToolboxItems() => new ToolboxItemCollection(new ToolboxItem[0]);
		public ToolboxItemCollection GetToolboxItems(IDesignerHost host) => GetToolboxItems();
		public ToolboxItemCollection GetToolboxItems(string category) => GetToolboxItems();
		public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) => GetToolboxItems();
		public bool IsSupported(object serializedObject, IDesignerHost host) => false;
		public bool IsSupported(object serializedObject, ICollection filterAttributes) => false;
		public bool IsToolboxItem(object serializedObject) => false;
		public bool IsToolboxItem(object serializedObject, IDesignerHost host) => false;
		public void Refresh() { }
		public void RemoveCreator(string format) { }
		public void RemoveCreator(string format, IDesignerHost host) { }
		public void RemoveToolboxItem(ToolboxItem toolboxItem) { }
		public void RemoveToolboxItem(ToolboxItem toolboxItem, string category) { }
		public void SelectedToolboxItemUsed() { }
		public object SerializeToolboxItem(ToolboxItem toolboxItem) => null;
		public bool SetCursor() => false;
		public void SetSelectedToolboxItem(ToolboxItem toolboxItem) { }
	}
}
