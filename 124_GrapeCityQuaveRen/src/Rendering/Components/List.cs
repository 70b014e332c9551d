/*
 * Turns list, rectangle, shape, overflow placeholder and subreport definitions into render
 * components that read their settings from the report definition and their values from a data
 * scope. A List takes the members of its group data scope and wraps each one in a ListContent. All
 * of these contents share one content program that the List builds in its constructor. ListContent
 * takes its data element name, page breaks and label from the list's grouping when group
 * expressions exist, and splits its size across columns or rows. Rectangle and ListContent build
 * their child report items through the rendering context each time they are read. Subreport builds
 * its report lazily and keeps either the report or the exception it hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.I;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using CustomPropertyCollection = GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class List : DataRegionBase, IListGrid
	{
		/// <summary>
		/// Built once and reused by every ListContent that Contents creates, so group members do
		/// not each get their own program.
		/// </summary>
		private readonly IReportItemProgram<ReportItem> _contentProgram;

		/// <summary>
		/// The data scope must be a GroupDataScope, or the cast throws InvalidCastException; its
		/// GroupContent definition drives the content program.
		/// </summary>
		public List(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope) =>
			_contentProgram = new CtorProgram<PageReportModel.List>(RenderingContext, Definition, ((GroupDataScope) dataScope).Definition.GroupContent);

		public new PageReportModel.List Definition => (PageReportModel.List) ReportItemDefinition;
		public bool CanGrowHorizontally => true;

		public IAction Action => NullAction.Instance;

		/// <summary>
		/// Nothing is cached here: each enumeration creates new ListContent objects, one per group
		/// member, so Hidden and RenderComponents each get their own set.
		/// </summary>
		public IEnumerable<IListContent> Contents =>
			((GroupDataScope) DataScope).GetMembers().Select(scope => (IListContent) new ListContent(_contentProgram, scope));

		public override IEnumerable<IRenderComponent> RenderComponents => Contents;

		// When the visibility is an expression, the list is hidden only if every list content is hidden
		public override bool Hidden
		{
			get
			{
				// With three members where only the second is visible, the loop returns false at
				// the second. With no members it returns true, so an empty list whose visibility
				// is an expression counts as hidden.
				if (CheckIndividualListContentVisibility)
				{
					foreach (var c in Contents)
					{
						if (!c.Hidden)
							return false;
					}

					return true;
				}

				// Constant visibility, or none at all, is decided by the base class.
				return base.Hidden;
			}
		}

		// Some internal properties for convenience
		internal bool CheckIndividualListContentVisibility => Definition.Visibility?.Hidden.IsConstant == false;

		/// <summary>
		/// True when the report or this list asks to consume container whitespace.
		/// </summary>
		public bool ConsumeWhiteSpace => ParentReport.ConsumeContainerWhitespace || Definition.ConsumeWhiteSpace;
		public int RowsOrColumnsCount => Definition.RowsOrColumnsCount;
		public GrowDirection GrowDirection => Definition.GrowDirection;
	}

	/// <summary>
	/// One instance per group member; it shares the list's definition and content program but has
	/// its own member data scope.
	/// </summary>
	internal sealed class ListContent : SimpleReportItem, IListContent
	{
		/// <summary>
		/// Width and height are worked out on first read while undefined and reused after that.
		/// </summary>
		private Length _width;
		private Length _height;

		internal ListContent(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		/// <summary>
		/// Callers must not read style from a content; the style belongs to the owning List.
		/// </summary>
		public override IStyle Style => throw new System.InvalidOperationException($"The 'Style' property of IListContent should not be used");

		/// <summary>
		/// Hiding is worked out per member only for expression visibility; constant visibility
		/// gives false here and is left to List.Hidden.
		/// </summary>
		public override bool Hidden => Definition.Visibility?.Hidden.IsConstant == false ? Program.Hidden(DataScope) : false;

		private PageReportModel.List Definition => (PageReportModel.List) ReportItemDefinition;

		public override string DataElementName
		{
			get
			{
				string elementName;
				// With no Grouping, the null-conditional yields null, and null > 0 is false.
				// Example: grouped with an empty DataElementName and group name "G1" gives "G1";
				// ungrouped with no name gives "Item".
				if (Definition.Grouping?.GroupExpressions.Count > 0)
				{
					elementName = Definition.Grouping.DataElementName;
					if (string.IsNullOrEmpty(elementName))
						elementName = Definition.Grouping.Name;
					return elementName;
				}

				elementName = Definition.DataElementName;

				if (string.IsNullOrEmpty(elementName))
					return "Item";
				return elementName;
			}
		}

		public override DataElementOutput DataElementOutput
		{
			get
			{
				// Uses the same grouping test as DataElementName, so element name and output come
				// from the same source.
				if (Definition.Grouping?.GroupExpressions.Count > 0)
					return RenderTools.ConvertRdlDataElementOutput(Definition.Grouping.DataElementOutput, Definition);
				else
					return RenderTools.ConvertRdlDataElementOutput(Definition.DataElementOutput, Definition);
			}
		}

		private bool IsGrouping => Definition?.Grouping?.GroupExpressions?.Count > 0;

		public override bool KeepTogether => true;

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

		public override IAction Action => Program.Action?.Create(DataScope, null) ?? NullAction.Instance;

		public IEnumerable<IReportItem> ReportItems => RenderingContext.CreateReportItems(Definition.ReportItems, DataScope);

		// Grouping parameters - Should only come into play if there is a grouping on the List

		public PageBreakLocation PageBreak => IsGrouping ? (Definition?.Grouping == null ? PageBreakLocation.None : Definition.Grouping.PageBreak.BreakLocation) : PageBreakLocation.None;
		/// <summary>
		/// An ungrouped content reports EndSection.PageBreak, and PageBreak above reports None;
		/// only a grouping with expressions supplies real settings.
		/// </summary>
		public EndSection EndSection => IsGrouping ? (Definition?.Grouping == null ? EndSection.PageBreak : Definition.Grouping.PageBreak.NewPage.ToEndSection()) : EndSection.PageBreak;
		string IGroup.DataCollectionName => "ListContent";
		/// <summary>
		/// The label is evaluated against this member's scope, so each member gets its own label;
		/// LabelValue returns the same value.
		/// </summary>
		public override string Label => IsGrouping ? ((IExpressionEvaluatorService) DataScope).Evaluate<string>(Definition.Grouping.Label) : null;
		/// <summary>
		/// An ungrouped content has an empty group name, not null.
		/// </summary>
		string IGroup.Name => IsGrouping ? Definition.Grouping.Name : string.Empty;
		object IGroup.LabelValue => Label;
		/// <summary>
		/// Empty string when there is no grouping or no custom XML.
		/// </summary>
		string IGroup.Custom => Definition?.Grouping?.Custom?.InnerXML??string.Empty;
		CustomPropertyCollection IGroup.CustomProperties => null;

		public bool ConsumeWhiteSpace => Definition.ConsumeWhiteSpace;
		/// <summary>
		/// False without a grouping.
		/// </summary>
		public bool NewSection => Definition.Grouping?.NewSection??false;

		// Overrides to handle RowsOrColumnsCount > 1
		public override Length Width
		{
			get
			{
				// Example: RowsOrColumnsCount 3, GrowDirection Right and a base width of 6in give
				// each content 2in. Down or RightThenDown leave the width whole and split the
				// height instead.
				if (_width.IsUndefined)
					_width = Definition.RowsOrColumnsCount > 1 && (Definition.GrowDirection == GrowDirection.Right || Definition.GrowDirection == GrowDirection.DownThenRight) ? Length.DivideBy(base.Width, Definition.RowsOrColumnsCount) : base.Width;
				return _width;
			}
		}

		public override Length Height
		{
			get
			{
				// Mirrors Width: only Down and RightThenDown divide the height by the count.
				if (_height.IsUndefined)
					_height = Definition.RowsOrColumnsCount > 1 && (Definition.GrowDirection == GrowDirection.Down || Definition.GrowDirection == GrowDirection.RightThenDown) ? Length.DivideBy(base.Height, Definition.RowsOrColumnsCount) : base.Height;
				return _height;
			}
		}
	}

	internal sealed class OverflowPlaceHolder : SimpleReportItem, IOverflowPlaceHolder
	{
		public OverflowPlaceHolder(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		internal new PageReportModel.OverflowPlaceHolder Definition => (PageReportModel.OverflowPlaceHolder) ReportItemDefinition;
		/// <summary>
		/// Read straight from the definition with no evaluation.
		/// </summary>
		public string OverflowName => Definition.OverflowName;

#nullable restore
	}

	internal sealed class Rectangle : ShapeItem, IRectangle
	{
		public Rectangle(RectangleProgram program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		private PageReportModel.Container RectangleDefinition => (PageReportModel.Container) ReportItemDefinition;
		private RectangleProgram MyProgram => (RectangleProgram) Program;

		public override DataElementOutput DataElementOutput
		{
			get
			{
				// Auto is turned into ContentsOnly before conversion, so the rectangle's children
				// are written without a wrapper element of its own.
				PageReportModel.DataElementOutput dataElementOutput = ReportItemDefinition.DataElementOutput == PageReportModel.DataElementOutput.Auto ? PageReportModel.DataElementOutput.ContentsOnly : ReportItemDefinition.DataElementOutput;
				return RenderTools.ConvertRdlDataElementOutput(dataElementOutput, RectangleDefinition);
			}
		}

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();
		/// <summary>
		/// The child items are created again on every read; RenderComponents casts the same
		/// sequence.
		/// </summary>
		public IEnumerable<IReportItem> ReportItems => RenderingContext.CreateReportItems(RectangleDefinition.ReportItems, DataScope);

		public bool PageBreakAtStart => RectangleDefinition.PageBreakAtStart;
		public bool PageBreakAtEnd => RectangleDefinition.PageBreakAtEnd;
		public EndSection EndSection => RectangleDefinition.NewPage.ToEndSection();

		public bool ConsumeWhiteSpace => ParentReport.ConsumeContainerWhitespace || RectangleDefinition.ConsumeWhiteSpace;

		public bool CanGrow => RectangleDefinition.CanGrow;

		/// <summary>
		/// Auto becomes Hidden for PDF export and Scroll for every other case, including a parent
		/// that is not a ReportBase.
		/// </summary>
		public Overflow Overflow
			=> RectangleDefinition.Overflow == Overflow.Auto
				? (ParentReport is ReportBase rb && rb.ViewerType == ViewerType.PdfExport
					? Overflow.Hidden
					: Overflow.Scroll)
				: RectangleDefinition.Overflow;
		public string PageName => MyProgram.PageName(DataScope);

#nullable restore
	}

	internal sealed class Shape : ShapeItem, IAccessibleItem
	{
		public Shape(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}
		public string? AccessibleDescription => ExpressionEvaluator.Evaluate(((PageReportModel.Shape)ReportItemDefinition).AccessibleDescription)?.ToString();
	}

	internal sealed class Subreport : ReportItemBase<PageReportModel.Subreport, SubreportProgram>, ISubreport
	{
		/// <summary>
		/// Text shown by ErrorTextBox when the subreport fails.
		/// </summary>
		internal readonly string ErrorMessage;
		private IReport _report;
		private Exception _error;

		public Subreport(SubreportProgram program, ReportDataScope dataScope, string errorMessage)
			: base(program, dataScope)
		{
			ErrorMessage = errorMessage;
		}

		public string NoRowsMessage => Program.NoRowsMessage(DataScope);

		/// <summary>
		/// True only after a creation attempt has thrown.
		/// </summary>
		public bool ProcessedWithError => Report == null && _error != null;

		public IReport? Report
		{
			get
			{
				// Creation runs at most once: a success is cached in _report, and a failure is
				// cached in _error so later reads return null without trying again.
				if ( _report != null)
					return _report;

				if (_error != null)
					return null;

				try
				{
					_report = RenderingContext.CreateSubreportReport(ReportItemDefinition, DataScope
						, Program.Report.Culture);
					// The result is discarded, but since this sits inside the try, an exception
					// while checking data regions also marks the subreport as failed.
					CalcNoRows(_report);
				}
				catch (Exception e)
				{
					_report = null;
					_error = e;
				}

				return _report;
			}
		}

		/// <summary>
		/// Reading Report here can trigger creation; a failed subreport reports false.
		/// </summary>
		public bool NoRows => !ProcessedWithError && CalcNoRows(Report);

		/// <summary>
		/// A null report gives true. A body with two data regions where one has rows gives false,
		/// and so does a body with no data regions, because Any fails. The cast requires a
		/// ReportBase.
		/// </summary>
		private static bool CalcNoRows(IReport report)
		{
			if ( report == null )
				return true;
			var dataRegions = ((ReportBase) report).ReportSections
				.SelectMany(s => s.Body.ReportItems.OfType<IDataRegion>()).ToArray();
			return dataRegions.Any() && dataRegions.All(r => r.NoRows);
		}

		/// <summary>
		/// The name is built from the subreport's name so it stays unique per subreport.
		/// </summary>
		public ITextBox NoRowsTextBox => CreateCoveringTextBox(this, Name + "_NoRowsMessage", ReportItemDefinition.NoRows, DataScope);
		public ITextBox ErrorTextBox => CreateCoveringTextBox(this, Name + "_ErrorMessage", ExpressionInfo.FromString(ErrorMessage), DataScope);

		public string? OverflowName => ReportItemDefinition.OverflowName;

		public string PageName => Program.PageName(DataScope);

		/// <summary>
		/// Builds a text box definition at offset zero with the item's width, height and style, so
		/// it lies over the item's area. It then asks the rendering context for the matching
		/// program in the given scope.
		/// </summary>
		internal static ITextBox CreateCoveringTextBox(ReportItemInternal itemInternal, string name, ExpressionInfo value, IDataScopeInternal dataScope)
		{
			var tbDef = new PageReportModel.TextBox
			{
				Name = name,
				Value = value,
				Left = Length.Zero,
				Top = Length.Zero,
				Width = itemInternal.ReportItemDefinition.Width,
				Height = itemInternal.ReportItemDefinition.Height,
				Style = itemInternal.ReportItemDefinition.Style,
			};
			return new TextBox((TextBoxProgram) itemInternal.Program.RenderingContext.GetProgram(tbDef, dataScope), dataScope);
		}

#nullable restore
	}
}
