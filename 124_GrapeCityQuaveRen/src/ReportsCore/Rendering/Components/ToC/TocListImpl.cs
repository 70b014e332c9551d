/*
 * Builds the entries of a table of contents by flattening a document map into list contents, each
 * holding one TOC item text box styled by its level. Identity, layout and behavior members forward
 * to the wrapped TOC item. Fixed size and horizontal growth are copied once at construction.
 * Contents are computed on first read from the document map delegate and then cached for the life
 * of this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
	internal sealed class TocListImpl : ITocList
	{
		private readonly ITocList _item;

		private readonly IProgramServices _services;

		private readonly Lazy<IItemCollection<ITocLevel>> _levels;

		private readonly Lazy<IItemCollection<IListContent>> _contents;

		private readonly string _licenseBannerText;

		public TocListImpl(IReport report, ITocList item, IProgramServices services, Func<DocumentMapNode> documentMap, Lazy<IItemCollection<ITocLevel>> levels, string licenseBannerText)
		{
			_item = item;
			_services = services;
			_levels = levels;
			_licenseBannerText = licenseBannerText;

			// These values are snapshots, so later changes on the wrapped item are not seen. When
			// the item lacks these interfaces, the values keep their defaults.
			if (item is IFixedSizeItem fixedSizeItem)
			{
				FixedWidth = fixedSizeItem.FixedWidth;
				FixedHeight = fixedSizeItem.FixedHeight;
			}

			if (item is IList list)
				CanGrowHorizontally = list.CanGrowHorizontally;

			// Because creation is deferred, the document map is fetched at the first Contents read
			// rather than now, so a map completed after construction is still used.
			_contents = new Lazy<IItemCollection<IListContent>>(() => CreateContents(report, documentMap()));
		}

		public object GetService(Type serviceType)
		{
			return _item.GetService(serviceType);
		}

		public IEnumerable<IRenderComponent> RenderComponents
		{
			get { return Contents.Cast<IRenderComponent>(); }
		}

		public string Name => _item.Name;

		public string DataElementName => _item.DataElementName;

		public DataElementOutput DataElementOutput => _item.DataElementOutput;

		public Length Top => _item.Top;

		public Length Left => _item.Left;

		public Length Width => _item.Width;

		public Length Height => _item.Height;

		public string Bookmark => _item.Bookmark;

		public string ToolTip => _item.ToolTip;

		public string Label => _item.Label;

		public int ZIndex => _item.ZIndex;

		public IStyle Style => _item.Style;

		public bool Hidden => _item.Hidden;

		public IAction Action => _item.Action;

		public string ToggleItem => _item.ToggleItem;

		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			_item.Initialize(dataContext, properties);
		}

		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return _item.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}

		public bool IsDynamicallyHidden => _item.IsDynamicallyHidden;

		public string StyleName => _item.StyleName;

		public TargetDeviceKind TargetDevice => _item.TargetDevice;

		public string OverflowName => _item.OverflowName;

		public bool NewSection => _item.NewSection;

		public string DataSetName => _item.DataSetName;

		public string NoRowsMessage => _item.NoRowsMessage;
		public bool NoRows => _item.NoRows;

		public bool KeepTogether => _item.KeepTogether;

		public bool PageBreakAtStart => _item.PageBreakAtStart;

		public bool PageBreakAtEnd => _item.PageBreakAtEnd;

		public EndSection EndSection => _item.EndSection;

		public ITextBox NoRowsTextBox => _item.NoRowsTextBox;

		public Length FixedWidth { get; private set; }

		public Length FixedHeight { get; private set; }

		public IEnumerable<IListContent> Contents => _contents.Value;

		public bool CanGrowHorizontally { get; private set; }

		private IItemCollection<IListContent> CreateContents(IReport report, DocumentMapNode documentMap)
		{
			// Top-level map nodes count as level 1. With MaxLevel 2, nodes at depths 1 and 2 are
			// listed depth-first, each parent before its children, and depth 3 and below are
			// dropped. A MaxLevel of zero or less means there is no depth limit.
			var contents = Flatten(documentMap.Children, x => x.Children, 1, MaxLevel);

			// For any license level other than Professional or ProfessionalTrial, a banner entry
			// goes first. Its levels array holds a single zero, so it passes the filter below and
			// gets index 0.
			if (!(report.LicenseLevel == LicenseLevel.Professional || report.LicenseLevel == LicenseLevel.ProfessionalTrial))
			{
				var licenseBanner = new LicenseDocumentMapNode(_licenseBannerText, "", new int[1], null);
				contents = new[] {licenseBanner}.Concat(contents);
			}

			// Nodes with null or empty levels are skipped before numbering, so an entry's index
			// counts only the kept entries. The banner flag is recovered from the node type.
			return contents
				.Where(level => level.Levels != null && level.Levels.Length != 0)
				.Select((level, idx) => (IListContent)new LevelContent(report, this, _services, level, level is LicenseDocumentMapNode, idx))
				.ToLazyItemCollection();
		}
		/// <summary>
		/// One TOC row: a memory report item whose single text box is its only report item, its
		/// only render component and the target of its service lookups.
		/// </summary>
		class LevelContent : MemoryReportItem, IListContent
		{
			private readonly ITextBox _textbox;

			public LevelContent(IReport report, ITocList list, IProgramServices services, DocumentMapNode levelInfo, bool isLicenseBanner, int index)
			{
				TargetDevice = list.TargetDevice;
				Name = "";
				Style = list.Style;
				Width = list.Width;
				Height = list.Height;
				DataElementName = "Item";

				// The depth is the sum of the node's levels array, and it picks the level
				// definition below.
				var level = levelInfo.Levels.Sum();

				var levelDef = GetLevel(list, level);

				var levelStyle = levelDef.Style;

				// The banner is never indented; other rows use their level style's left padding as
				// the indent.
				var indent = isLicenseBanner ? Length.Zero : levelStyle.PaddingLeft;

				// Here list is the TocListImpl, so this lookup reaches the wrapped TOC item;
				// without an evaluator the row's construction throws.
				var expressionEvaluatorService = list.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
				if (expressionEvaluatorService == null)
					throw new InvalidOperationException();

				var data = new TocItem.Data
				{
					LevelDef = levelDef,
					LabelExpression = levelDef.Style.LabelExpression,
					Evaluator = expressionEvaluatorService,
					Label = levelInfo.Label,
					Levels = levelInfo.Levels,
					Bookmark = levelInfo.Bookmark,
					Indent = indent,
					IsLicenseBanner = isLicenseBanner,
					displayFillCharacters = levelDef.Style.LabelExpression.Contains("Chr(9)")
				};

				// When the level's label expression does not contain Chr(9) and page numbers are
				// displayed, the expression is replaced with the label, a tab character and the
				// page number.
				if (!data.displayFillCharacters && data.DisplayPageNumber)
					data.LabelExpression = ExpressionInfo.FromString("=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber");

				var wrappingStyleEvaluator = new WrappingStyleEvaluator(levelStyle);

				// Banner styling overrides the level style, and its label expression is reset to
				// the plain label, which also discards any page-number expression set above.
				if (isLicenseBanner)
				{
					wrappingStyleEvaluator.SetColor("Red");
					wrappingStyleEvaluator.SetTextAlign("Center");
					wrappingStyleEvaluator.SetFontSizePoints(10);
					wrappingStyleEvaluator.SetFontFamily("Arial");
					wrappingStyleEvaluator.SetFontStyle("Normal");
					wrappingStyleEvaluator.SetFontWeight("Normal");
					wrappingStyleEvaluator.SetTextDecoration("None");
					wrappingStyleEvaluator.SetBackgroundColor("Transparent");
					wrappingStyleEvaluator.SetPaddingsToZero();
					data.LabelExpression = ExpressionInfo.FromString("=DocumentMap.Label");
				}

				_textbox = new TocItem(report, this, services, data, wrappingStyleEvaluator, index) { Width = list.Width };
			}

			public override object GetService(Type serviceType)
			{
				return _textbox.GetService(serviceType);
			}

			public string DataCollectionName => null;

			public object LabelValue => null;

			public string Custom => null;

			public CustomPropertyCollection CustomProperties { get; private set; } = new CustomPropertyCollection();

			public IEnumerable<IReportItem> ReportItems
			{
				get { yield return _textbox; }
			}

			public override IEnumerable<IRenderComponent> RenderComponents
			{
				get { yield return _textbox; }
			}
			public bool NewSection => false;

			private static ITocLevel GetLevel(ITocList list, int level)
			{
				// This maps a depth to a zero-based index clamped to the last defined level. With
				// two levels, depth 1 gives 0, depth 3 gives min(2, 1) = 1, and the banner's depth
				// 0 gives min(1, 1) = 1.
				return list.Levels[Math.Min(Math.Abs(level - 1), list.Levels.Count - 1)];
			}

			public bool ConsumeWhiteSpace => false;

			public PageBreakLocation PageBreak => PageBreakLocation.None;

			public EndSection EndSection => EndSection.PageBreak;
		}

		private class LicenseDocumentMapNode : DocumentMapNode
		{
			public LicenseDocumentMapNode(string label, string bookmark, int[] levels, IEnumerable<DocumentMapNode> children)
				: base(label, bookmark, levels, null, children) { }
		}

		public bool ConsumeWhiteSpace => false;

		public int MaxLevel => _item.Style.MaxLevel;

		public IItemCollection<ITocLevel> Levels => _levels.Value;

		private static IEnumerable<T> Flatten<T>(IEnumerable<T> source, Func<T, IEnumerable<T>> childSelector, int level, int maxLevel)
		{
			// The depth check runs at the start of each call, so a recursion past maxLevel returns
			// at once and nothing below that depth is yielded.
			if (maxLevel > 0 && level > maxLevel)
				yield break;

			foreach (var item in source)
			{
				yield return item;

				foreach (var child in Flatten(childSelector(item), childSelector, level + 1, maxLevel))
					yield return child;
			}
		}
	}
}
