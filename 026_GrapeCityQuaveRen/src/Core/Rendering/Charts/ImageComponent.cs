/*
 * Prepares an image report item for rendering by compiling its value, MIME type, alignment and
 * source expressions into evaluators, and records whether it has a drillthrough with
 * data-dependent parameters and whether it can stay static.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using System.Linq;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ImageComponent : ItemComponent2<Image>
	{
		public readonly EvalFunc<object> Value;
		public readonly EvalFunc<string> MimeType;
		public readonly EvalFunc<string> HorizontalAlignment;
		public readonly EvalFunc<string> VerticalAlignment;
		public readonly EvalFunc<ImageSource> Source;
		public IImage StaticInstance { get; set; }
		public bool HasDrillthroughAction { get; private set; }
		public ImageComponent(IProgramServices services, Image item, Content dataContent)
			: base(services, item, dataContent, null)
		{
			// Value, MIMEType and Source go through RomUtils.GetLocalizedValue so a localized
			// override can replace the item's expression; the alignments are compiled as they are.
			var imageValue = RomUtils.GetLocalizedValue(item, "Value", item.Value, _ => GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(_));

			Value = CompileExpression<object>(imageValue);

			var mimeType = RomUtils.GetLocalizedValue(item, "MIMEType", item.MIMEType, _ => GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(_));
			MimeType = CompileExpression(mimeType, string.Empty);
			HorizontalAlignment = CompileExpression(item.HorizontalAlignment, string.Empty);
			VerticalAlignment = CompileExpression(item.VerticalAlignment, string.Empty);
			// Source is an enum on the item, so it is turned into a string expression first to
			// share the same localization path.
			var imageSource = RomUtils.GetLocalizedValue(item, "Source", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(item.Source.ToString()), _ => GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(_));
			Source = CompileExpression(imageSource, ImageSource.External);
			HasDrillthroughAction = item.Action.Drillthrough != null && item.Action.Drillthrough.Parameters.Any(p => !p.Value.IsConstant);

			// The item stays static only when its source, evaluated with a null argument, is
			// External or Embedded.
			if (IsStatic)
			{
				var src = Source(null);
				if (src != ImageSource.External && src != ImageSource.Embedded)
					IsStatic = false;
			}
		}
	}
}
