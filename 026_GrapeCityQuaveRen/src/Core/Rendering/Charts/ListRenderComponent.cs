/*
 * Presents a TOC list as a render component whose entries come from the report's document map.
 * Nearly every report item property is forwarded to the wrapped item, while fixed size and
 * horizontal growth are copied once at construction. The entries are built lazily. The first read
 * of Contents or RenderComponents calls the document map factory, walks the tree depth first up to
 * MaxLevel, prepends a license banner when needed, and creates one LevelContentItem for each node
 * that has level numbers.
 */
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.Rendering.Components;
	using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
	using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
	internal sealed partial class ListRenderComponent : ITocList, IList, IDataRegion, IOverflowItem, IReportItem, IRenderComponent, System.IServiceProvider, IDocumentMapItem, ISectionRegion, IPageRegion, IFixedSizeItem
	{
		private readonly ITocList item;
		private readonly IProgramServices services;
		/// <summary>
		/// Levels reads from this caller-supplied collection, and each LevelContentItem indexes it
		/// through this list.
		/// </summary>
		private readonly Lazy<IItemCollection<ITocLevel>> levels;
		private readonly Lazy<IItemCollection<IListContent>> contents;
		private readonly string licenseBannerText;

		public ListRenderComponent(IReport report, ITocList item, IProgramServices services, Func<DocumentMapNode> documentMap, Lazy<IItemCollection<ITocLevel>> levels, string licenseBannerText)
		{
			this.item = item;
			this.services = services;
			this.levels = levels;
			this.licenseBannerText = licenseBannerText;
			// Items that are not IFixedSizeItem leave FixedWidth and FixedHeight at their default
			// value.
			IFixedSizeItem fixedSizeItem = item as IFixedSizeItem;
			if (fixedSizeItem != null)
			{
				FixedWidth = fixedSizeItem.FixedWidth;
				FixedHeight = fixedSizeItem.FixedHeight;
			}
			IList list = item as IList;
			if (list != null)
			{
				CanGrowHorizontally = list.CanGrowHorizontally;
			}
			// Deferred so the document map factory runs only when the contents are first read, not
			// when the component is built.
			contents = new Lazy<IItemCollection<IListContent>>(() => CreateContents(report, documentMap()));
		}

		public object GetService(Type serviceType)
		{
			return item.GetService(serviceType);
		}

		/// <summary>
		/// A renderer of the asked kind, from the wrapped item's services (null when it serves none), as
		/// the other render items give it.
		/// </summary>
		public object GetRenderer(Type rendererType) => GetService(rendererType);

		IRenderComponent IRenderComponent.Parent { get; set; }

		public IEnumerable<IRenderComponent> RenderComponents
		{
			// Each entry is a LevelContentItem, which is also a render component, so the cast
			// holds.
			get { return Contents.Cast<IRenderComponent>(); }
		}

		public string Name
		{
			get { return item.Name; }
		}

		public string DataElementName
		{
			get { return item.DataElementName; }
		}

		public DataElementOutput DataElementOutput
		{
			get { return item.DataElementOutput; }
		}

		public Length Top
		{
			get { return item.Top; }
		}

		public Length Left
		{
			get { return item.Left; }
		}

		public Length Width
		{
			get { return item.Width; }
		}

		public Length Height
		{
			get { return item.Height; }
		}

		public string Bookmark
		{
			get { return item.Bookmark; }
		}

		public string ToolTip
		{
			get { return item.ToolTip; }
		}

		public string Label
		{
			get { return item.Label; }
		}

		public int ZIndex
		{
			get { return item.ZIndex; }
		}

		public IStyle Style
		{
			get { return item.Style; }
		}

		public bool Hidden
		{
			get { return item.Hidden; }
		}

		public IAction Action
		{
			get { return item.Action; }
		}

		public string ToggleItem
		{
			get { return item.ToggleItem; }
		}

		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			item.Initialize(dataContext, properties);
		}

		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return item.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}

		public bool IsDynamicallyHidden
		{
			get { return item.IsDynamicallyHidden; }
		}

		public string StyleName
		{
			get { return item.StyleName; }
		}

		public TargetDeviceKind TargetDevice
		{
			get { return item.TargetDevice; }
		}

		public string OverflowName
		{
			get { return item.OverflowName; }
		}

		public bool NewSection
		{
			get { return item.NewSection; }
		}

		public string DataSetName
		{
			get { return item.DataSetName; }
		}

		public string NoRowsMessage
		{
			get { return item.NoRowsMessage; }
		}

		public bool NoRows
		{
			get { return item.NoRows; }
		}

		public bool KeepTogether
		{
			get { return item.KeepTogether; }
		}

		public bool PageBreakAtStart
		{
			get { return item.PageBreakAtStart; }
		}

		public bool PageBreakAtEnd
		{
			get { return item.PageBreakAtEnd; }
		}

		public ITextBox NoRowsTextBox
		{
			get { return item.NoRowsTextBox; }
		}

		public Length FixedWidth { get; private set; }

		public Length FixedHeight { get; private set; }

		/// <summary>
		/// After the first read, every read returns the same cached collection.
		/// </summary>
		public IEnumerable<IListContent> Contents
		{
			get { return contents.Value; }
		}

		public bool CanGrowHorizontally { get; private set; }

		private IItemCollection<IListContent> CreateContents(IReport report, DocumentMapNode documentMap)
		{
			// The walk starts from the root's children at level 1, so the root node itself never
			// becomes an entry.
			IEnumerable<DocumentMapNode> nodes = EnumerateDescendants(documentMap.Children, x => x.Children, 1, MaxLevel);
			// Every license level other than Professional and ProfessionalTrial gets a banner
			// entry.
			bool licensed = report.LicenseLevel == LicenseLevel.Professional || report.LicenseLevel == LicenseLevel.ProfessionalTrial;
			if (!licensed)
			{
				// The banner's Levels is a single zero, which keeps it through the filter below
				// and gives it level number 0.
				LicenseBannerNode banner = new LicenseBannerNode(licenseBannerText, string.Empty, new int[1], null);
				nodes = new DocumentMapNode[] { banner }.Concat(nodes);
			}
			// Nodes without level numbers are dropped before indexing, so idx counts only the kept
			// entries, and the banner, when present, gets 0.
			return nodes
				.Where(level => level.Levels != null && level.Levels.Length != 0)
				.Select<DocumentMapNode, IListContent>((level, idx) => new LevelContentItem(report, this, services, level, level is LicenseBannerNode, idx))
				.ToLazyItemCollection();
		}

		public bool ConsumeWhiteSpace
		{
			get { return false; }
		}

		/// <summary>
		/// Zero or a negative value turns off the depth limit in EnumerateDescendants.
		/// </summary>
		public int MaxLevel
		{
			get { return item.Style.MaxLevel; }
		}

		public IItemCollection<ITocLevel> Levels
		{
			get { return levels.Value; }
		}

		/// <summary>
		/// A lazy pre-order walk: each node is yielded before its subtree, and its children are
		/// visited one level deeper. With maxLevel 2, nodes at levels 1 and 2 are returned, and the
		/// recursion into level 3 stops at once.
		/// </summary>
		private static IEnumerable<T> EnumerateDescendants<T>(IEnumerable<T> source, Func<T, IEnumerable<T>> childSelector, int level, int maxLevel)
		{
			if (maxLevel > 0 && level > maxLevel)
			{
				yield break;
			}
			foreach (T node in source)
			{
				yield return node;
				foreach (T child in EnumerateDescendants(childSelector(node), childSelector, level + 1, maxLevel))
				{
					yield return child;
				}
			}
		}
	}
}
#pragma warning restore 1591
