/*
 * Renders a report text box as a render item: it evaluates the compiled program's value, formats
 * it into display text (with a tab-separated heading number when auto numbering applies) and
 * reports layout flags. It also handles clicks on the item's ".toggle", ".sorting" and ".action"
 * regions. Toggle and sort changes are stored in the rendering context's shared interactivity
 * state, keyed by this item's key or by a resolved data scope id, and the document map context is
 * reset after each change. Sort targets are resolved to a scope id, with -1 meaning no usable
 * target.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using PageReportTextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using TextBoxProgram = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[SuppressMessage("Maintainability", "HAA0603:Delegate allocation from a method group", Justification = "Allocation happens once, no need to optimize.")]
	internal sealed class TextBox :
		ReportItemBase<PageReportTextBox, TextBoxProgram>,
		IRenderItemProxy,
		ITextBox, ITextItem,
		IDocumentMapItem, IToggleController, ISortingControllerInternal
	{
		/// <summary>
		/// True only when the item has no label, the program has no document map path, the style
		/// has a nonzero heading level, and the parent report gives that level a numbering style
		/// other than None.
		/// </summary>
		private bool WithAutoNumbering
		{
			get
			{
				return
					string.IsNullOrEmpty(Label) && ((Program.Characteristics & Characteristics.HasDocumentMapPath) == 0) &&
					Style.HeadingLevel != 0 &&
					ReportMapExtensions.GetLevelNumberingStyle(ParentReport, Style.HeadingLevel) != PageReportModel.NumberingStyle.None;
			}
		}

		public TextBox(TextBoxProgram program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
			// Toggle items register their key with the shared toggle state store at construction,
			// before IsToggle, IsExpanded or Toggle query it.
			if (program.IsToggleItem)
			{
				Program.RenderingContext.Interactivity.ToggleStates.SetInitialState(ReportItemKey);
			}
		}

		#region Implementation of ITextBox

		string ITextBox.Key => ReportItemKey.ToString();

		public DataElementStyle DataElementStyle
		{
			get
			{
				switch (ReportItemDefinition.DataElementStyle)
				{
					case PageReportModel.DataElementStyle.Auto:
						// Auto takes the parent report's style, or AttributeNormal when there is
						// no parent report.
						return ParentReport?.DataElementStyle ?? DataElementStyle.AttributeNormal;
					case PageReportModel.DataElementStyle.AttributeNormal:
						return DataElementStyle.AttributeNormal;
					case PageReportModel.DataElementStyle.ElementNormal:
						return DataElementStyle.ElementNormal;
				}

				// Reached only for an enum value not handled above; it is logged and ElementNormal
				// is used.
				System.Diagnostics.Trace.TraceError("Unexpected DataElementStyle for textbox.");
				return DataElementStyle.ElementNormal;
			}
		}

		public override DataElementOutput DataElementOutput =>
			RenderTools.ConvertRdlDataElementOutput(ReportItemDefinition.DataElementOutput, ReportItemDefinition);

		public object Value => Program.Value.Invoke(this);

		public string ValueExpression
		{
			get
			{
				// The expression text is exposed only when the program always evaluates the value;
				// otherwise callers get null.
				if (!Program.AlwaysEvaluate)
					return null;

				return Program.ValueExpression.ToString();
			}
		}

		public IItemCollection<TabStop> TabStops => ItemCollectionExtensions.Empty<TabStop>();

		public bool CanGrow
		{
			get
			{
				// Growth is blocked by a fixed page, by the definition, or by ShrinkToFit, in that
				// order.
				if (Program.IsHostedInFixedPage)
					return false;

				if (!ReportItemDefinition.CanGrow)
					return false;

				return !Style.ShrinkToFit;
			}
		}

		public bool CanShrink => ReportItemDefinition.CanShrink;

		public string ContentValue
		{
			get
			{
				if (WithAutoNumbering)
				{
					// For example, a map path "1.2" and value "Intro" give "1.2\tIntro"; a null
					// path gives "\tIntro".
					return string.Join("\t", ((IDocumentMapEntry)this).Path ?? string.Empty, FormatValue());
				}

				return FormatValue();
			}
		}

		private string FormatValue()
		{
			var value = Value;
			// Null and DBNull both render as an empty string; strings are returned unformatted.
			switch (value)
			{
				case null:
				case DBNull _:
					return string.Empty;
				case string strVal:
					return strVal;
			}

			// Extended styles format through ValueFormatter with their own format and culture, or
			// fall back to ToString when no formatting is needed.
			if (Style is IStyleExtended styleExtended)
			{
				if (!styleExtended.NeedsFormatting)
					return value.ToString();

				return ValueFormatter.ApplyFormat(value, styleExtended.Format, styleExtended.Culture);
			}

			// Other styles use the formatting service obtained from the parent report.
			return ((IFormattingService)ParentReport.GetService(typeof(IFormattingService))).Format(value, Style);
		}

		public Characteristics Characteristics => Program.Characteristics;

		bool ITextBox.ShrinkToFit => Style.ShrinkToFit;

		float ITextBox.Angle => Style.Angle;

		#endregion

		#region Interactivity: Actions - OnClick

		public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			if (imageMapId is null)
				throw new ArgumentNullException(nameof(imageMapId));

			// Region ids are matched case-insensitively; toggle and sort both ask for a relayout.
			// DoSort throws when no sort target resolves.
			if (string.Equals(imageMapId, ".toggle", StringComparison.InvariantCultureIgnoreCase))
			{
				Toggle();
				return new ChangeResult(ChangeType.Relayout);
			}

			if (string.Equals(imageMapId, ".sorting", StringComparison.InvariantCultureIgnoreCase))
			{
				DoSort();
				return new ChangeResult(ChangeType.Relayout);
			}

			if (string.Equals(imageMapId, ".action", StringComparison.InvariantCultureIgnoreCase))
			{
				var services = Program?.Services;
				if (services != null)
				{
					// When the program's services report more than one theme, the action click
					// produces no change.
					if (services.ThemeCount > 1)
						return ChangeResult.None;
				}

				return new ChangeResult(Action, ChangeType.Action);
			}

			return ChangeResult.None;
		}
		#endregion

		#region Toggle Items

		/// <summary>
		/// Requires both the program's toggle flag and toggled content registered under this key.
		/// </summary>
		public bool IsToggle => Program.IsToggleItem && RenderingContext.Interactivity.ToggleStates.HasToggledContent(ReportItemKey);

		public bool IsExpanded
		{
			get
			{
				// The initial-state expression is evaluated against the current data scope;
				// "expanded" or "true" in any case means initially expanded, any other value means
				// collapsed.
				bool isInitiallyVisible = string.Equals(Program.InitialToggleState.Invoke(DataScope), "expanded", StringComparison.OrdinalIgnoreCase);
				bool currentToggleInitialValue = isInitiallyVisible || string.Equals(Program.InitialToggleState.Invoke(DataScope), "true", StringComparison.OrdinalIgnoreCase);
				// toggle is considered initially enabled if the initial state is extended or if initial visibility is true

				if (RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(ReportItemKey))
				{
					// A recorded toggle flips the initial value, so expanded-then-toggled reports
					// false.
					return !currentToggleInitialValue;
				}

				return currentToggleInitialValue;
			}
		}

		public void Toggle()
		{
			RenderingContext.Interactivity.ToggleStates.Toggle(ReportItemKey);
			// Both Toggle and DoSort reset the document map context after changing interactivity
			// state.
			RenderingContext.DocumentMapContext.Reset();
		}

		// IsExpanded is the initial state, flipped once the item has been toggled.
		public bool InitialState => IsExpanded != RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(ReportItemKey);

		#endregion

		string IToggleController.ActionKey
		{
			get
			{
				if (!IsToggle)
					return null;

				return new ActionKey(ReportItemKey, ActionKind.Toggle).ToString();
			}
		}

		#region Sorting

		string ISortingController.ActionKey
		{
			get
			{
				int sortTarget = ResolveSortTarget();

				if (sortTarget >= 0)
				{
					// The key combines the resolved target scope id with this item's name and the
					// report's internal name.
					return new ActionKey(
						new ReportItemKey(sortTarget, ReportItemDefinition.Name, RenderingContext.ReportInternalName),
						ActionKind.Sort).ToString();
				}

				return null;
			}
		}

		public bool CanSort => ResolveSortTarget() >= 0;

		public SortState SortTargetState
		{
			get
			{
				int sortTarget = ResolveSortTarget();
				if (sortTarget < 0)
					return SortState.None;

				return RenderingContext.Interactivity.SortStates.GetSortState(sortTarget, ReportItemDefinition.UserSort.SortExpression);
			}
		}

		public void DoSort()
		{
			int sortTarget = ResolveSortTarget();
			// Callers must check CanSort first; an unresolvable target is an error here.
			if (sortTarget < 0)
				throw new InvalidOperationException();

			RenderingContext.Interactivity.SortStates.ToggleSort(
				ReportItemDefinition.UserSort.SortExpression,
				ReportItemDefinition.UserSort.SortExpressionScope,
				sortTarget);

			RenderingContext.DocumentMapContext.Reset();
		}

		/// <summary>
		/// Returns a data scope id, or -1 when no sort applies or the target name cannot be found.
		/// </summary>
		private int ResolveSortTarget()
		{
			var sort = ReportItemDefinition.UserSort;

			if (sort == null || sort.SortExpression.IsNullOrEmpty())
				return -1;

			var scope = DataScope;
			// Without an explicit target the sort applies to the text box's own scope.
			if (string.IsNullOrEmpty(sort.SortTarget))
				return scope.Id;

			// Peer regions reachable from the current scope are tried before the ancestor walk.
			int peerId = ResolvePeerScope(scope as DataScopeBase, sort.SortTarget);
			if (peerId >= 0)
				return peerId;

			// Walks up through the first parent each step, matching either the scope's own name or
			// one of its child regions, case-insensitively.
			while (scope != null)
			{
				if (string.Equals(scope.Name, sort.SortTarget, StringComparison.InvariantCultureIgnoreCase))
					return scope.Id;

				var region = scope.Scope.Regions.FirstOrDefault(r => string.Equals(r.Name, sort.SortTarget, StringComparison.InvariantCultureIgnoreCase));
				if (region != null)
				{
					return region.Scope.Id;
				}

				scope = scope.Parents.FirstOrDefault() as IDataScopeInternal;
			}

			return -1;
		}

		/// <summary>
		/// Relies on the definition regions and the runtime scope regions sharing the same index
		/// order; the match here is ordinal and case-sensitive.
		/// </summary>
		private static int ResolvePeerScope(DataScopeBase scope, string name)
		{
			if (scope != null)
			{
				for (int i = 0; i < scope.DataContent.Regions.Length; i++)
				{
					var region = scope.DataContent.Regions[i];

					if (region is DataSet ds)
					{
						// A data set's nested region is located by index j, which is then used in
						// the runtime region's scope at index i.
						int j = Array.FindIndex(ds.Content.Regions, r => r.Name == name);

						if (j >= 0)
						{
							// A name match inside an empty scope ends the search with -1 rather
							// than trying later regions.
							if (scope.Scope.IsEmpty)
								return -1;

							var dataRegion = scope.Scope.Regions[i];
							if (!dataRegion.Scope.IsEmpty)
							{
								return dataRegion.Scope.Regions[j].Scope.Id;
							}

							return -1;
						}

						continue;
					}

					// Direct regions match by name and map to the runtime region at the same
					// index.
					if (region.Name == name)
					{
						if (!scope.Scope.IsEmpty)
						{
							return scope.Scope.Regions[i].Scope.Id;
						}

						return -1;
					}
				}
			}

			return -1;
		}
		#endregion
	}
}
