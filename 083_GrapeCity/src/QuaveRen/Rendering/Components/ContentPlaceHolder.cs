using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using ReportItemDef = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>Specifies content that is not defined at the time the report layout is created.</summary>
    [SmartAssembly.Attributes.DoNotObfuscateAttribute]
    internal sealed class ContentPlaceHolder : ReportItem, IContentPlaceHolder
    {
        public ContentPlaceHolder(IReportItemProgram<ReportItemDef> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        /// <summary>
        /// The definition is expected to be a CustomReportItem; a failed cast is reported through
        /// the diagnostic assertion and null is returned.
        /// </summary>
        internal CustomReportItem ReportItemDefinition
        {
            get
            {
                var d = base.ReportItemDefinition as CustomReportItem;
                DiagContext.Data.Assert(d != null, "Invalid content placeholder definition.");
                return d;
            }
        }

        /// <summary>
        /// Method that returns the object that is able to render the item
        /// </summary>
        /// <returns>Object that is able to render the item for a specific rendering extension</returns>
        public override object GetRenderer(Type rendererType)
        {
            // Only the graphics renderer is handled here; every other renderer type falls back to
            // the base lookup.
            if (rendererType == typeof(Extensibility.Rendering.Drawing.IGraphicsRenderer)) return new GraphicalRenderer();
            return base.GetRenderer(rendererType);
        }

        /// <summary>
        /// Gets the value that indicates whether the item generates data that should be outputted to data-centric renderers
        /// </summary>
        public override DataElementOutput DataElementOutput
        {
            // The placeholder itself adds no data element, so data exports see only the items it
            // contains.
            get { return DataElementOutput.ContentsOnly; }
        }

        /// <summary>
        /// Gets the collection of report items
        /// </summary>
        public IEnumerable<IReportItem> ReportItems
        {
            // Child items are created on each read, in the placeholder's own data scope.
            get { return RenderingContext.CreateReportItems(ReportItemDefinition.ReportItems, DataScope); }
        }

        /// <summary>
        /// When the parent report consumes container white space, this is always true and the
        /// custom property is ignored.
        /// </summary>
        public bool ConsumeWhiteSpace
        {
            get
            {
                if (!ParentReport.ConsumeContainerWhitespace)
                {
                    // Only the text "True" in any letter case turns it on; a missing property or
                    // any other value gives false.
                    if (ReportItemDefinition.CustomProperties["ConsumeWhiteSpace"] != null)
                        return ReportItemDefinition.CustomProperties["ConsumeWhiteSpace"].Value.ToString().Equals("True", System.StringComparison.InvariantCultureIgnoreCase);
                    return false;
                }
                return true;
            }
        }
        
    }
}
