using GrapeCity.QuaveRen.Export.Word.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Layout;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Export.Word.Rdl
{
	/// <summary>
	/// Picks the Word HTML renderer of a layout area (written from its callers): grids are
	/// tables, then by the area's report item; items hidden on the target device, and lines, get
	/// none.
	/// </summary>
	internal sealed class RenderersFactory
	{
		private readonly ContainerRenderer _container = new ContainerRenderer();
		private readonly TableRenderer _table;
		private readonly TextBoxRenderer _textBox = new TextBoxRenderer();
		private readonly CheckBoxRenderer _checkBox = new CheckBoxRenderer();
		private readonly ImageRenderer _image = new ImageRenderer();
		private readonly ChartRenderer _chart;
		private readonly FormattedTextRenderer _formattedText = new FormattedTextRenderer();

		public RenderersFactory(IRenderersFactory renderers)
		{
			_table = new TableRenderer(_container);
			_chart = new ChartRenderer(_image);
		}

		public ReportItemRenderer GetRenderer(ILayoutArea area, TargetDeviceKind target)
		{
			var item = area.ReportItem ?? area.ContentRange?.Owner;
			if (item != null && !LayersUtils.IsVisible((Extensibility.Rendering.Components.TargetDeviceKind)item.TargetDevice, (Extensibility.Rendering.Components.TargetDeviceKind)target))
			{
				return null;
			}
			if (area is IGrid)
			{
				return _table;
			}
			switch (item)
			{
				case ICheckBox _:
					return _checkBox;
				case ITextItem _:
					return _textBox;
				case IImage _:
					return _image;
				case IChart _:
					return _chart;
				case IFormattedText _:
					return _formattedText;
				case ILine _:
				case null:
					return null;
				default:
					return _container;
			}
		}
	}
}
