#region Using directives

using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

#endregion

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Represents PageRectangle rendering component.
	/// </summary>
	/// <exclude/>
	internal sealed class Rectangle : ShapeComponentBase, IScrollableRectangle
	{
		/// <summary>
		/// Gets how the rectangle shows content beyond its bounds.
		/// </summary>
		public Overflow Overflow => RectangleDefinition.Overflow;

		public Rectangle(ContainerProgram program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		Container RectangleDefinition => (Container)ReportItemDefinition;

		ContainerProgram MyProgram => (ContainerProgram)Program;

		public override Extensibility.Rendering.Components.DataElementOutput DataElementOutput
		{
			get
			{
				var output = ReportItemDefinition.DataElementOutput;
				// If the definition leaves the value unset, a rectangle treats it as ContentsOnly.
				if (output == default(PageReportModel.DataElementOutput))
					output = PageReportModel.DataElementOutput.ContentsOnly;
				return RenderTools.ConvertRdlDataElementOutput(output, RectangleDefinition);
			}
		}

		/// <summary>
		/// Gets the collection of render components for rendering child report items.
		/// </summary>
		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

		/// <summary>
		/// Gets collection of render components representing child report items of this container.
		/// </summary>
		/// <value>The report items of child <see cref="Rectangle"/> rendering components.</value>
		/// <remarks>For each <see cref="GrapeCity.QuaveRen.PageReportModel.ReportItem"/> child of 
		/// PageRectangle report item definition from this container <see cref="RenderingContext"/> 
		/// creates a <see cref="ReportItem"/> and aggregates it to <see cref="ReportItems"/> collection.
		/// </remarks>
		public IEnumerable<IReportItem> ReportItems
		{
			// Not cached: the child items are created again in this rectangle's data scope each
			// time this is read.
			get { return RenderingContext.CreateReportItems(RectangleDefinition.ReportItems, DataScope); }
		}

		public bool PageBreakAtStart
		{
			get { return RectangleDefinition.PageBreakAtStart; }
		}

		public bool PageBreakAtEnd
		{
			get { return RectangleDefinition.PageBreakAtEnd; }
		}

		/// <summary>
		/// Whitespace is consumed when either the report or this rectangle asks for it.
		/// </summary>
		public bool ConsumeWhiteSpace => ParentReport.ConsumeContainerWhitespace || RectangleDefinition.ConsumeWhiteSpace;

		/// <summary>
		/// Evaluated through the program for the current data scope on each read.
		/// </summary>
		public string PageName => MyProgram.PageName.Invoke(DataScope);
	}

	/// <summary>
	/// A rectangle that can clip or scroll the content beyond its bounds.
	/// </summary>
	public interface IScrollableRectangle : IRectangle
	{
		Overflow Overflow { get; }
	}
}
