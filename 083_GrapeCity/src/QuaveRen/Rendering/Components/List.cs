/*
 * A list data region whose data scope is a ListData; each member scope of that data becomes a
 * ListContent, and those instances form both the list's contents and its render components. When
 * the list's hidden expression is not constant, the list's visibility is derived from those
 * contents instead of from the base data region.
 */
using System;
using System.Reflection;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Internal;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Formatters;
using GrapeCity.QuaveRen.Rendering.Process;
using GrapeCity.QuaveRen.Rendering.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;
using RDL = GrapeCity.QuaveRen.PageReportModel;
using EXT = GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Style;
using GrapeCity.QuaveRen.Rendering.Value;
using GrapeCity.QuaveRen.Rendering.ChartingSvg;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Collections.Generic;
using RND = GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[DoNotObfuscate]
	internal sealed class List : DataRegion, EXT.IList
	{
		public List(ReportsCore.Rendering.Components.IReportItemProgram<RDL.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}

		/// <summary>
		/// Only the graphics renderer type gets a new GraphicalRenderer; other types fall through
		/// to DataRegion.
		/// </summary>
		public override object GetRenderer(Type rendererType)
		{
			if (rendererType == typeof(RND.Drawing.IGraphicsRenderer))
				return new GraphicalRenderer();
			return base.GetRenderer(rendererType);
		}

		public RDL.List Definition
		{
			get { return (RDL.List)ReportItemDefinition; }
		}

		/// <summary>
		/// A list can always grow horizontally.
		/// </summary>
		public bool CanGrowHorizontally
		{
			get { return true; }
		}

		/// <summary>
		/// With a per-instance hidden expression, the list is hidden only when no content is
		/// visible; a list with no members has nothing visible and therefore counts as hidden.
		/// </summary>
		public override bool Hidden
		{
			get
			{
				if (CheckIndividualListContentVisibility)
				{
					foreach (var content in Contents)
						if (!content.Hidden)
							return false;
					return true;
				}
				return base.Hidden;
			}
		}

		/// <summary>
		/// A non-constant Visibility.Hidden expression can differ per member scope, so each content
		/// must be checked separately.
		/// </summary>
		internal bool CheckIndividualListContentVisibility => !Definition.Visibility.Hidden.IsConstant;

		public IEnumerable<EXT.IListContent> Contents
		{
			// Each enumeration builds new ListContent objects from the current ListData members,
			// sharing this list's program; the cast requires the data scope to be a ListData.
			get { return ((ListData)DataScope).GetMembers().Select(scope => new ListContent(Program, scope)); }
		}

		public override IEnumerable<EXT.IRenderComponent> RenderComponents
		{
			get
			{
				return Contents.Cast<EXT.IRenderComponent>();
			}
		}

		/// <summary>
		/// When the report's ConsumeContainerWhitespace is true it overrides the list's own
		/// setting.
		/// </summary>
		public bool ConsumeWhiteSpace => ParentReport.ConsumeContainerWhitespace ? true : Definition.ConsumeWhiteSpace;
	}
}
