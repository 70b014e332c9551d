/*
 * Renders a rectangle container item by reading container settings from its definition. Its nested
 * report items are built through the rendering context in the rectangle's own data scope, and
 * those items also serve as its render components. The data output and whitespace properties
 * adjust the raw definition values before exposing them.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Defines the report item in the form of a rectangle. 
    /// </summary>
    [DoNotObfuscate]
    internal sealed class Rectangle : ShapeBase, IRectangle
    {
        public Rectangle(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        private PageReportModel.Container RectangleDefinition
        {
            get { return (PageReportModel.Container)(object)this.ReportItemDefinition; }
        }

        /// <summary>
        /// An Auto setting is replaced with ContentsOnly before conversion, so a rectangle left on
        /// Auto is treated as ContentsOnly. Every other value goes to the converter unchanged.
        /// </summary>
        public override Extensibility.Rendering.Components.DataElementOutput DataElementOutput
        {
            get
            {
                var output = this.ReportItemDefinition.DataElementOutput;
                if (output == PageReportModel.DataElementOutput.Auto)
                {
                    output = PageReportModel.DataElementOutput.ContentsOnly;
                }
                return RenderTools.ConvertRdlDataElementOutput(output, this.RectangleDefinition);
            }
        }

        public override IEnumerable<IRenderComponent> RenderComponents
        {
            get
            {
                return ReportItems.Cast<IRenderComponent>();
            }
        }

        public IEnumerable<IReportItem> ReportItems
        {
            get
            {
                // Children are created with the rectangle's own DataScope, so their expressions
                // resolve against the same scope as the rectangle.
                return RenderingContext.CreateReportItems(this.RectangleDefinition.ReportItems, DataScope);  
            }
        }

        public bool PageBreakAtStart
        {
            get { return RectangleDefinition.PageBreakAtStart; }
        }

        public bool PageBreakAtEnd
        {
            get { return RectangleDefinition.PageBreakAtEnd; }
        }

        public bool ConsumeWhiteSpace
        {
            // Whitespace is consumed if either the report-wide setting or this rectangle's own
            // flag is on, so a single rectangle cannot switch off the report setting.
            get { return ParentReport.ConsumeContainerWhitespace || RectangleDefinition.ConsumeWhiteSpace; }
        }
    }
}
