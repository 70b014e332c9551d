namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Represents a CheckBox Item to be rendered in the output document.
    /// </summary>
    internal sealed class CheckBox : GrapeCity.QuaveRen.Core.Rendering.Charts.ReportItemBase<GrapeCity.QuaveRen.PageReportModel.CheckBox, GrapeCity.QuaveRen.ReportsCore.Rendering.Components.CheckBoxProgram>, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICheckBox
    {
        private string _contentValue;
        /// <summary>
        /// Initializes a new instance of <see cref="CheckBox"/> class.
        /// </summary>
        /// <param name="program">Program for the report item.</param>
        /// <param name="dataScope">Data scope of the item.</param>
        public CheckBox(GrapeCity.QuaveRen.ReportsCore.Rendering.Components.CheckBoxProgram program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        /// <summary>
        /// Gets the data element style of the item
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle DataElementStyle
        {
            get
            {
                var style = ReportItemDefinition.DataElementStyle;
                switch (style)
                {
                    case GrapeCity.QuaveRen.PageReportModel.DataElementStyle.Auto:
                        var reportDataElementStyle = ParentReport?.DataElementStyle;
                        return reportDataElementStyle ?? GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle.AttributeNormal;
                    case GrapeCity.QuaveRen.PageReportModel.DataElementStyle.AttributeNormal:
                        return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle.AttributeNormal;
                    case GrapeCity.QuaveRen.PageReportModel.DataElementStyle.ElementNormal:
                        return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle.ElementNormal;
                    default:
                        System.Diagnostics.Trace.TraceError("Unexpected DataElementStyle for textbox.");
                        break;
                }

                return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle.ElementNormal;
            }
        }

        /// <summary>
        /// Gets the data element output of the element.
        /// </summary>
        public override GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => RenderTools.ConvertRdlDataElementOutput(ReportItemDefinition.DataElementOutput, ReportItemDefinition);

        /// <summary>
        /// Gets the value that indicates whether to show the check mark.
        /// </summary>
        public bool Checked => Program.Checked.Invoke(DataScope);

        /// <summary>
        /// Gets the alignment of the check box element in its parent object.
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.CheckAlignment CheckAlignment => ReportItemDefinition.CheckAlignment;

        /// <summary>
        /// Gets the label of the check box.
        /// </summary>
        public object Value => Program.Value.Invoke(DataScope);

        private bool NeedsEvaluation => Program.AlwaysEvaluate;

        /// <summary>
        /// Gets the formatted content of the check box.
        /// </summary>
        public string ContentValue
        {
            get
            {
                if (_contentValue == null || NeedsEvaluation)
                {
                    var value = Value;
                    if (value == null)
                    {
                        _contentValue = string.Empty;
                    }
                    else
                    {
                        _contentValue = NeedsFormatting ? LayoutService.Format(value, Style) : value.ToString();
                    }
                }

                return _contentValue;
            }
        }

        private bool NeedsFormatting
        {
            get
            {
                var styleExtended = Style as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyleExtended;
                return styleExtended?.NeedsFormatting ?? false;
            }
        }

        private GrapeCity.QuaveRen.Rendering.Components.Interfaces.IFormattingService LayoutService => (GrapeCity.QuaveRen.Rendering.Components.Interfaces.IFormattingService)GetService(typeof(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IFormattingService));
    }

    /// <summary>
    /// Contains available content for a CustomReportItem instance.
    /// </summary>
    internal sealed class ContentPlaceHolder : GrapeCity.QuaveRen.Core.Rendering.Charts.ReportItemRendererBase, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IContentPlaceHolder
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ContentPlaceHolder"/> class.
        /// </summary>
        /// <param name="program">Program for the content placeholder.</param>
        /// <param name="dataScope">Data scope of the content placeholder.</param>
        public ContentPlaceHolder(IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        internal new GrapeCity.QuaveRen.PageReportModel.CustomReportItem ReportItemDefinition => base.ReportItemDefinition as GrapeCity.QuaveRen.PageReportModel.CustomReportItem;

        /// <summary>
        /// Gets the data element output of the report item.
        /// </summary>
        public override GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;

        /// <summary>
        /// Gets the collection of the report items.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem> ReportItems => RenderingContext.CreateReportItems(ReportItemDefinition.ReportItems, DataScope);

        /// <summary>
        /// Indicates whether attached report consumes container of this item.
        /// </summary>
        public bool ConsumeWhiteSpace
        {
            get
            {
                var consumeContainerWhitespace = ParentReport.ConsumeContainerWhitespace;

                if (!consumeContainerWhitespace)
                {
                    return ReportItemDefinition.CustomProperties["ConsumeWhiteSpace"] != null && ReportItemDefinition.CustomProperties["ConsumeWhiteSpace"].Value.ToString().Equals("True", System.StringComparison.InvariantCultureIgnoreCase);
                }

                return true;
            }
        }
    }
}
