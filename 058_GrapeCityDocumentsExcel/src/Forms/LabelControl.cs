/*
 * Label control that only supplies its control type and its own shape builder on top of the shared
 * content control base.
 */
namespace GrapeCity.Documents.Excel.Forms
{
	internal class LabelControl : ContentFormControlBase<LabelControl, ILabel>, ILabel, IControl<ILabel>, IControl, IContentControl
	{
		public override FormControlType FormControlType => FormControlType.Label;

		public override ControlBuilderBase CreateAdapter()
		{
			return new LabelShapeFactory(Culture);
		}
	}
}
