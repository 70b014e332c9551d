/*
 * A line report item bound to one data scope that supplies a graphical renderer when the graphics
 * renderer type is requested and otherwise relies on the base report item.
 */
using System;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Internal;
using GrapeCity.QuaveRen.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using RDL = GrapeCity.QuaveRen.PageReportModel;
using EXT = GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using RND = GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[DoNotObfuscate]
	internal sealed class Line : ReportItem, EXT.ILine, EXT.IDocumentMapItem
	{
		public Line(ReportsCore.Rendering.Components.IReportItemProgram<RDL.ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		/// <summary>
		/// Only the graphics renderer type gets a GraphicalRenderer, newly created on each call;
		/// every other requested type is resolved by ReportItem.
		/// </summary>
		public override object GetRenderer(Type rendererType)
		{
			if (rendererType == typeof(RND.Drawing.IGraphicsRenderer))
				return new GraphicalRenderer();
			return base.GetRenderer(rendererType);
		}
	}
}
