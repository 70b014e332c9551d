/*
 * Builds the nested TOC and TOCI structure elements for one table-of-contents entry in the tagged
 * PDF. PreRender follows the area's named ancestors down from the document's first structure
 * element to the enclosing TOC element and works out the current depth from where the last TOCI
 * sits. GetParent then picks or creates a parent TOC element that carries a Level attribute.
 * Before a new marked TOCI element is added, extra TOC elements are pushed when the entry is
 * deeper, or entries are popped from the shared PageTagState stack when it is shallower. The
 * helpers walk TOC and TOCI subtrees depth-first, so "last added" means last in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	using Page = GrapeCity.Documents.Pdf.Page;
	using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;

	/// <summary>
	/// Tags a layout area whose owner is a TOC item as a TOCI element inside the matching TOC
	/// level.
	/// </summary>
	internal class TableOfContentsItem : TagRenderer
	{
		public TableOfContentsItem(PageTagState state) : base(state, TagType.TOCI)
		{
		}

		public override void PreRender(ILayoutArea area, Page page, StructElement parentstr = null)
		{
			// The stack's top is the outermost named ancestor, and FindTocRoot consumes it.
			Stack<NamedArea> layoutAreaNames = GetNamedAreas(area);
			ITocItem tocItem = area.ContentRange.Owner as ITocItem;
			// Structure lookups start from the first child of the tree root, the same base that
			// TagRenderer.PreRender uses.
			StructElement root = page.Doc.StructTreeRoot.Children[0];
			// get the root toc item
			StructElement rootTocChild = FindTocRoot(root, layoutAreaNames);
			int currentTocLevel = CurrentTOCLevel(rootTocChild);
			// parent for a new toc
			StructElement parent = GetParent(rootTocChild, area.ContentRange.Owner as ITocItem, out currentTocLevel);
			// Deeper entries get their own TOC element under the chosen parent, for example under
			// the last TOCI when one exists. AddContent pushes that element unmarked onto the
			// shared stack.
			if (tocItem.Level > currentTocLevel)
			{
				StructElement nestedToc = CreateToc(page, parent.Title, tocItem.Level);
				AddContent(parent, nestedToc, null);
				parent = nestedToc;
			}
			// Each level the entry climbs drops one stack entry. For example, a current level of 3
			// and an item at level 1 pop two entries.
			for (; currentTocLevel > tocItem.Level; currentTocLevel--)
			{
				EndNestedToc(page);
			}

			StructElement elem = CreateStructElement(page, _type, GetTitle(area));
			AddMarkedContent(page, parent, elem, area);
		}

		/// <summary>
		/// When no TOCI exists yet and the item is deeper, it adds TOC elements for each missing
		/// level directly under tocRoot. For example, going from level 1 to item level 3 creates
		/// Level 2 and then Level 3, and the equal-level branch then returns the last of them. If a
		/// TOCI exists, it returns that TOCI and leaves the level unchanged.
		/// </summary>
		public StructElement GetParent(StructElement tocRoot, ITocItem tocItem, out int currentLevel)
		{
			StructElement parent = tocRoot;
			int level = this.CurrentTOCLevel(tocRoot);
			currentLevel = level;
			if (tocItem.Level > level)
			{
				var lastTOCI = this.FindLastAddedTOCI(tocRoot);
				if (lastTOCI == null)
				{
					while (level != tocItem.Level)
					{
						level++;
						StructElement nestedToc = this.CreateToc(tocRoot.DefaultPage, tocRoot.Title, level);
						this.AddContent(tocRoot, nestedToc, (ILayoutArea)null);
						parent = nestedToc;
					}
					currentLevel = level;
				}
				else
				{
					parent = lastTOCI;
				}
			}

			if (tocItem.Level == level)
			{
				parent = this.FindLastAddedToC(tocRoot);
			}
			else if (tocItem.Level < level)
			{
				parent = this.FindLastAddedToCWithLevel(tocRoot, tocItem.Level);
			}

			return parent;
		}

		private StructElement CreateToc(Page page, string parentName, int level)
		{
			// Titled with the name passed in, not the TOC item's own text. The Level attribute is
			// what the level lookups read back later.
			StructElement tocElem = CreateStructElement(page, TagType.TOC, parentName);
			Attr attr = new Attr();
			attr.Set(new PdfName("Level"), new PdfNumber(level));
			tocElem.Attrs.Add(attr);
			return tocElem;
		}

		/// <summary>
		/// Matches each popped name against child titles and stops at the first match of type TOC.
		/// It returns null if none is found.
		/// </summary>
		private StructElement FindTocRoot(StructElement root, Stack<NamedArea> layoutAreaName)
		{
			StructElement parent = root;
			StructElement rootTocChild = null;
			while (layoutAreaName.Count > 0)
			{
				NamedArea leaf = layoutAreaName.Pop();
				StructElement structElement = parent.Children.FirstOrDefault(x => x.Title == leaf.Name);
				if (structElement?.Type == TagType.TOC.ToString())
				{
					rootTocChild = structElement;
					break;
				}
				parent = structElement;
			}
			return rootTocChild;
		}

		private StructElement FindLastAddedToC(StructElement tocRoot)
		{
			var alltoc = FinalAllTOC(tocRoot);
			return alltoc.Count() > 0 ? alltoc.Last() : tocRoot;
		}

		private StructElement FindLastAddedToCWithLevel(StructElement tocRoot, int level)
		{
			// Reads Level from the first attribute set, treats a missing value as 0, and falls
			// back to tocRoot when nothing matches.
			var alltoc = FinalAllTOC(tocRoot).Where((StructElement x) => x.Attrs[0].Attr.GetInt(new PdfName("Level"), 0) == level);
			return alltoc.Count() > 0 ? Enumerable.Last(alltoc) : tocRoot;
		}

		private StructElement FindLastAddedTOCI(StructElement tocRoot)
		{
			var allTOCI = FinalAllTOCI(tocRoot);
			return allTOCI.Count() == 0 ? null : allTOCI.Last();
		}

		/// <summary>
		/// Pre-order list of TOC descendants, searching through TOCI children as well. Subtrees
		/// under any other element type are not searched.
		/// </summary>
		private IEnumerable<StructElement> FinalAllTOC(StructElement tocRoot)
		{
			var tocs = tocRoot.Children.Where(x => x.Type == TagType.TOCI.ToString() || x.Type == TagType.TOC.ToString());
			List<StructElement> toc = new List<StructElement>();
			foreach (var child in tocs)
			{
				if (child.Type == TagType.TOC.ToString())
				{
					toc.Add(child);
					toc.AddRange(FinalAllTOC(child));
				}

				if (child.Type == TagType.TOCI.ToString())
				{
					toc.AddRange(FinalAllTOC(child));
				}
			}

			return toc;
		}
		
		private IEnumerable<StructElement> FinalAllTOCI(StructElement tocRoot)
		{
			var tocis = tocRoot.Children.Where(x => x.Type == TagType.TOCI.ToString() || x.Type == TagType.TOC.ToString());
			List<StructElement> toci = new List<StructElement>();
			foreach (var child in tocis)
			{
				if (child.Type == TagType.TOC.ToString())
				{
					toci.AddRange(FinalAllTOCI(child));
				}

				if (child.Type == TagType.TOCI.ToString())
				{
					toci.Add(child);
					toci.AddRange(FinalAllTOCI(child));
				}
			}

			return toci;
		}

		/// <summary>
		/// Returns 1 when there is no TOCI or the last one sits directly under tocRoot. Otherwise
		/// it returns the Level of the last TOCI's parent, or 1 if that parent has no attributes.
		/// </summary>
		private int CurrentTOCLevel(StructElement tocRoot)
		{
			var allTOCI = FinalAllTOCI(tocRoot);
			if (allTOCI.Count() == 0)
			{
				return 1;
			}
			var last = allTOCI.Last();
			var parent = last.Parent;
			if (tocRoot == parent)
			{
				return 1;
			}
			return parent.Attrs.Count == 0 ? 1 : parent.Attrs[0].Attr.GetInt(new PdfName("Level"), 0);
		}

		/// <summary>
		/// Drops the top stack entry without ending any marked-content sequence, unlike PostRender.
		/// </summary>
		internal void EndNestedToc(Page page)
		{
			_state.Contents.Pop();
		}
	}
}
