/*
 * Holds a toolbar's tools and is prefilled on construction with the default layout, where command
 * tools are grouped and split by named separators. The string indexer returns the first tool whose
 * Name matches. Adding and inserting both pass through InsertItem, which rejects null and any name
 * already present, so added names stay unique.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Web.Controls
{
	public sealed class ToolsCollection : Collection<ToolBase>
	{
		public enum ToolCommands
		{
			TOCButton,
			PrintButton,
			PageRangeButton,
			SearchButton,
			ZoomOutButton,
			ZoomBox,
			ZoomInButton,
			SinglePageViewButton,
			MultiPageBox,
			ContinuousViewButton,
			PreviousPageButton,
			NextPageButton,
			CurPageTextArea,
			BackwardButton,
			ForwardButton
		}

		public ToolsCollection()
		{
			AddDefaultItems();
		}

		public ToolBase this[string name]
		{
			get
			{
				// This is a linear scan that returns null when no name matches, and InsertItem
				// relies on that null to detect duplicates.
				return this.FirstOrDefault((ToolBase t) => t.Name == name);
			}
		}

		protected override void InsertItem(int index, ToolBase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// A name that is already present throws ArgumentOutOfRangeException, not
			// ArgumentException.
			if (this[item.Name] != null)
			{
				throw new ArgumentOutOfRangeException("item");
			}
			base.InsertItem(index, item);
		}

		private void AddDefaultItems()
		{
			// base.Add still routes through the overridden InsertItem, so every default item must
			// have a distinct name or construction throws.
			base.Add(Tool.Create(ToolsCollection.ToolCommands.TOCButton));
			base.Add(Tool.CreateSeparator("PrintGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.PrintButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.PageRangeButton));
			base.Add(Tool.CreateSeparator("SearchGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.SearchButton));
			base.Add(Tool.CreateSeparator("ZoomGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.ZoomOutButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.ZoomBox));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.ZoomInButton));
			base.Add(Tool.CreateSeparator("ViewGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.SinglePageViewButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.MultiPageBox));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.ContinuousViewButton));
			base.Add(Tool.CreateSeparator("PageGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.PreviousPageButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.NextPageButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.CurPageTextArea));
			base.Add(Tool.CreateSeparator("NavigationGroupSeparator"));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.BackwardButton));
			base.Add(Tool.Create(ToolsCollection.ToolCommands.ForwardButton));
		}
	}
}
