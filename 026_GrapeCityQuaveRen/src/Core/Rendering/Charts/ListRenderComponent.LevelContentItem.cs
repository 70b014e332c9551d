/*
 * Turns one document map node into a single list entry. The constructor picks the TOC level
 * definition from the node's level numbers, builds the entry's data and style, and wraps them in a
 * DocumentMapPath text box. That text box is the entry's only child and render component, and
 * service lookups are passed to it, so the entry itself is little more than a frame sized and
 * styled like the owning list. License banner entries get a fixed red, centered look, no indent
 * and no padding.
 */
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Expressions;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.Expressions;
	internal sealed partial class ListRenderComponent
	{
		private sealed class LevelContentItem : MemoryReportItem, IListContent, IReportItem, IRenderComponent, System.IServiceProvider, IDocumentMapItem, IReportItemContainer, IGroup, ISectionRegion
		{
			private readonly ITextBox textBox;

			public LevelContentItem(IReport report, ITocList list, IProgramServices services, DocumentMapNode levelInfo, bool isLicenseBanner, int index)
			{
				CustomProperties = new CustomPropertyCollection();
				TargetDevice = list.TargetDevice;
				Name = "";
				Style = list.Style;
				Width = list.Width;
				Height = list.Height;
				DataElementName = "Item";
				// The level number is the sum of the node's Levels array: {1, 1} gives 2, and the
				// banner node's {0} gives 0.
				int levelNumber = levelInfo.Levels.Sum();
				ITocLevel levelDef = GetLevel(list, levelNumber);
				IStyle levelStyle = levelDef.Style;
				// Banner entries are never indented; other entries take the level style's left
				// padding as their indent.
				Length indent = !isLicenseBanner ? levelStyle.PaddingLeft : Length.Zero;
				IExpressionEvaluatorService evaluator = list.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
				// Without an expression evaluator on the list the label cannot be computed, so
				// construction fails here.
				if (evaluator == null)
				{
					throw new InvalidOperationException();
				}
				DocumentMapPath.Data data = new DocumentMapPath.Data
				{
					LevelDef = levelDef,
					LabelExpression = (ExpressionInfo)levelDef.Style.LabelExpression,
					Evaluator = evaluator,
					Label = levelInfo.Label,
					Levels = levelInfo.Levels,
					Bookmark = levelInfo.Bookmark,
					Indent = indent,
					IsLicenseBanner = isLicenseBanner
				};
				OverlayStyle style = new OverlayStyle(levelStyle);
				if (isLicenseBanner)
				{
					style.SetColor("Red");
					style.SetTextAlign("Center");
					style.SetFontSize(10f);
					style.SetFontFamily("Arial");
					style.SetFontStyle("Normal");
					style.SetFontWeight("Normal");
					style.SetTextDecoration("None");
					style.SetBackgroundColor("Transparent");
					style.SetPaddingsToZero();
					// The banner ignores the level's own label expression and uses one over
					// DocumentMap.Label instead.
					data.LabelExpression = ExpressionInfo.FromString("=DocumentMap.Label");
				}
				textBox = new DocumentMapPath(report, this, services, data, style, index) { Width = list.Width };
			}

			public override object GetService(Type serviceType)
			{
				return textBox.GetService(serviceType);
			}

			public string DataCollectionName
			{
				get { return null; }
			}

			public bool PageBreakAtEnd
			{
				get { return false; }
			}

			public bool PageBreakAtStart
			{
				get { return false; }
			}

			public object LabelValue
			{
				get { return null; }
			}

			public string Custom
			{
				get { return null; }
			}

			public CustomPropertyCollection CustomProperties { get; private set; }

			public IEnumerable<IReportItem> ReportItems
			{
				get
				{
					yield return textBox;
				}
			}

			public override IEnumerable<IRenderComponent> RenderComponents
			{
				get
				{
					yield return textBox;
				}
			}

			public bool NewSection
			{
				get { return false; }
			}

			/// <summary>
			/// Maps a level number to a zero-based index clamped to the last defined level: 1 gives
			/// 0, 3 gives 2, 0 gives 1 through the absolute value (with at least two levels), and 7
			/// with three levels gives 2.
			/// </summary>
			private static ITocLevel GetLevel(ITocList list, int level)
			{
				return list.Levels[Math.Min(Math.Abs(level - 1), list.Levels.Count - 1)];
			}

			public bool ConsumeWhiteSpace
			{
				get { return false; }
			}
		}
	}
}
#pragma warning restore 1591
