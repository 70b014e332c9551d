/*
 * Compiles an image definition's expressions once into evaluators that each runtime Image instance
 * calls with its own scope. Value, MIME type and source use localized values from the definition.
 * Images stay static only when their source is external or embedded, and for those the bitmap size
 * is measured once and cached here.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Builder.Core;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.ObjectModel;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.ObjectModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
	internal sealed class ImageProgram : ReportItemProgram<PageReportModel.Image>
	{
		public readonly EvalFunc<object> Value;
		public readonly EvalFunc<string> MimeType;
		public readonly EvalFunc<string> HorizontalAlignment;
		public readonly EvalFunc<string> VerticalAlignment;
		public readonly EvalFunc<ImageSource> Source;

		/// <summary>
		/// Image instance for a static image, set outside this class.
		/// </summary>
		public IImage StaticInstance { get; set; }

		/// <summary>
		/// Empty until GetBitmapSize first measures a bitmap.
		/// </summary>
		private Size<int> _bitmapSize;
		/// <summary>
		/// True when a drillthrough action has any non-constant parameter, meaning its target
		/// differs per instance.
		/// </summary>
		public bool HasDrillthroughAction { get; private set; }

		public ImageProgram(IProgramServices services, PageReportModel.Image item, Content dataContent)
			: base(services, item, dataContent)
		{
			// Setup programs to evaluate dynamic image load
			var value = PageReportModel.RomUtils.GetLocalizedValue<ExpressionInfo>(item, "Value", item.Value, ExpressionInfo.FromString);
			Value = this.CompileExpression<object>(value, null, false);
			var mimeType = PageReportModel.RomUtils.GetLocalizedValue<ExpressionInfo>(item, "MIMEType", item.MIMEType, ExpressionInfo.FromString);
			MimeType = this.CompileExpression(mimeType, string.Empty, false);
			HorizontalAlignment = this.CompileExpression(item.HorizontalAlignment, string.Empty, false);
			VerticalAlignment = this.CompileExpression(item.VerticalAlignment, string.Empty, false);

			// The source enum's name is turned into an expression so a localized override can
			// replace it; evaluation defaults to External.
			var source = PageReportModel.RomUtils.GetLocalizedValue<ExpressionInfo>(item, "Source", ExpressionInfo.FromString(item.Source.ToString()), ExpressionInfo.FromString);
			Source = this.CompileExpression<ImageSource>(source, ImageSource.External, false);

			HasDrillthroughAction = item.Action.Drillthrough != null && item.Action.Drillthrough.Parameters.Any(p => !p.Value.IsConstant);

			if (IsStatic)
			{
				// Evaluated with no scope, which works because a static item's expressions do not
				// depend on data.
				switch (Source(null))
				{
					case ImageSource.External:
					case ImageSource.Embedded:
						break;
					default:
						// All other sources are considered dynamic.
						IsStatic = false;
						break;
				}
			}
		}

		// width and height for static image
		public Size<int> GetBitmapSize(IImage image)
		{
			// Measured lazily on the first request.
			if (Equals(_bitmapSize, Size<int>.Empty))
				_bitmapSize = image.MeasureBitmap();

			return _bitmapSize;
		}
	}
}
