/*
 * Compiles an image item's value, MIME type, alignments and source into evaluators, preferring
 * localized expressions where they exist, and decides whether the image may stay on the static
 * path. The source is evaluated once without data. Any result other than embedded or database
 * takes the image off the static path, even when the base class would call it static.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using ImageSource = GrapeCity.QuaveRen.PageReportModel.ImageSource;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class ImageProgram : ReportItemProgram<Image>
    {
        public IImage StaticInstance { get; set; }

        public readonly EvalFunc<object> Value;
        public readonly EvalFunc<string> MimeType;
        public readonly EvalFunc<string> HorizontalAlignment;
        public readonly EvalFunc<string> VerticalAlignment;
        public readonly EvalFunc<ImageSource> Source;

        public bool HasDrillthroughAction { get; private set; }

        public ImageProgram(IProgramServices services, Image item, Content dataContent)
            : base(services, item, dataContent)
        {
            var valueExpr = RomUtils.GetLocalizedValue(item, nameof(Image.Value), item.Value, ExpressionInfo.FromString);
            Value = CompileExpression<object>(valueExpr);

            var mimeTypeExpr = RomUtils.GetLocalizedValue(item, nameof(Image.MIMEType), item.MIMEType, ExpressionInfo.FromString);
            MimeType = CompileExpression<string>(mimeTypeExpr, string.Empty);

            HorizontalAlignment = CompileExpression(item.HorizontalAlignment, string.Empty);

            VerticalAlignment = CompileExpression(item.VerticalAlignment, string.Empty);

            // The Source enum value is turned into a string expression so that a localized
            // override can replace it, and Embedded is passed as the default.
            var sourceExpr = RomUtils.GetLocalizedValue(item, nameof(Image.Source), ExpressionInfo.FromString(item.Source.ToString()), ExpressionInfo.FromString);
            Source = CompileExpression<ImageSource>(sourceExpr, ImageSource.Embedded);
            // True only when a drillthrough exists and at least one of its parameter values is not
            // a constant expression.
            HasDrillthroughAction = item.Action.Drillthrough != null && item.Action.Drillthrough.Parameters.Any(p => !p.Value.IsConstant);

            // Source is evaluated with a null context, and only when the base reports static; any
            // result other than Embedded or Database sets _notStatic.
            if (IsStatic && Source.Invoke(null) is var source && source != ImageSource.Embedded && source != ImageSource.Database)
            {
                _notStatic = true;
            }
        }

        /// <summary>
        /// Both the base check and the source check must pass for the image to count as static.
        /// </summary>
        public override bool IsStatic => !_notStatic && base.IsStatic;

        private bool _notStatic;
    }
}
