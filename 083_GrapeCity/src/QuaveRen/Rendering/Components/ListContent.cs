/*
 * One instance of a list's repeated content, bound to a single member data scope, which builds its
 * child report items in that scope. When the list definition has group expressions, its export
 * name, output, label and page breaks come from the grouping. It also exposes itself as an IGroup.
 */
using System;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Internal;
using GrapeCity.QuaveRen.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Formatters;
using GrapeCity.QuaveRen.Rendering.Process;
using GrapeCity.QuaveRen.Rendering.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;
using RDL = GrapeCity.QuaveRen.PageReportModel;
using EXT = GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using RND = GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Style;
using GrapeCity.QuaveRen.Rendering.ChartingSvg;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Rendering.Value;
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[DoNotObfuscate]
	internal sealed class ListContent : ReportItem, EXT.IListContent, IGroup
	{
		internal ListContent(IReportItemProgram<RDL.ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		public override object GetRenderer(Type rendererType)
		{
			if (rendererType == typeof(RND.Drawing.IGraphicsRenderer))
				return new GraphicalRenderer();
			return base.GetRenderer(rendererType);
		}

		/// <summary>
		/// A constant hidden expression yields false here because List.Hidden handles that case
		/// through its base property; otherwise the program evaluates hiding in this content's
		/// scope.
		/// </summary>
		public override bool Hidden
		{
			get
			{
				var visibility = ReportItemDefinition.Visibility;
				if (visibility == null)
					return false;
				if (visibility.Hidden.IsConstant)
					return false;
				return Program.Hidden(DataScope);
			}
		}

		private RDL.List Definition
		{
			get { return (RDL.List)ReportItemDefinition; }
		}

		public override string DataElementName
		{
			get
			{
				// With group expressions this is the grouping's DataElementName, falling back to
				// the grouping Name; without them it is the list's DataElementName or, if empty,
				// "Item".
				var retValue = "";
				if (Definition.Grouping.GroupExpressions.Count > 0)
				{
					retValue = Definition.Grouping.DataElementName;
					if (string.IsNullOrEmpty(retValue))
						retValue = Definition.Grouping.Name;
				}
				else
				{
					retValue = Definition.DataElementName;
					if (string.IsNullOrEmpty(retValue))
						retValue = "Item";
				}
				return retValue;
			}
		}

		public override EXT.DataElementOutput DataElementOutput
		{
			get
			{
				// The grouping's DataElementOutput is used only when group expressions exist;
				// otherwise the list definition's own setting applies.
				if (Definition.Grouping.GroupExpressions.Count > 0)
					return RenderTools.ConvertRdlDataElementOutput(Definition.Grouping.DataElementOutput, Definition);
				return RenderTools.ConvertRdlDataElementOutput(Definition.DataElementOutput, Definition);
			}
		}

		private bool IsGrouping
		{
			get
			{
				// True only when a grouping exists with at least one group expression.
				if (Definition.Grouping != null && Definition.Grouping.GroupExpressions != null && Definition.Grouping.GroupExpressions.Count > 0)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Each list instance is always kept together.
		/// </summary>
		public override bool KeepTogether => true;

		public override IEnumerable<EXT.IRenderComponent> RenderComponents
		{
			get
			{
				return ReportItems.Cast<EXT.IRenderComponent>();
			}
		}

		public IEnumerable<EXT.IReportItem> ReportItems
		{
			get
			{
				// Child items are created anew on each access from the definition's ReportItems
				// and bound to this content's data scope.
				return this.RenderingContext.CreateReportItems(Definition.ReportItems, DataScope);
			}
		}

		public bool PageBreakAtStart
		{
			get
			{
				// Page breaks apply only to grouped lists.
				if (!IsGrouping)
					return false;
				return Definition.Grouping.PageBreakAtStart;
			}
		}

		public bool PageBreakAtEnd
		{
			get
			{
				if (!IsGrouping)
					return false;
				return Definition.Grouping.PageBreakAtEnd;
			}
		}

		string IGroup.DataCollectionName
		{
			get
			{
				DiagContext.Render.TraceWarning("Not yet implemented"); return "ListContent";
			}
		}

		public override string Label
		{
			get
			{
				// Ungrouped content has no label; otherwise the grouping Label expression is
				// evaluated as a string in this scope.
				if (!IsGrouping)
					return null;
				return ((IExpressionEvaluatorService)DataScope).Evaluate<String>(Definition.Grouping.Label);
			}
		}

		/// <summary>
		/// Empty when ungrouped.
		/// </summary>
		string IGroup.Name => IsGrouping == false ? string.Empty : Definition.Grouping.Name;

		object IGroup.LabelValue => Label;

		string IGroup.Custom => (this.Definition.Grouping.Custom).InnerXML;

		CustomPropertyCollection IGroup.CustomProperties => (null);
		public bool ConsumeWhiteSpace => Definition.ConsumeWhiteSpace;

		/// <summary>
		/// Read directly from the grouping.
		/// </summary>
		public bool NewSection => Definition.Grouping.NewSection;
	}
}
