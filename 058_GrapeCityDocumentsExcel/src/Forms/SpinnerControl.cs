/*
 * Spinner form control: reports its type as Spinner and builds a SpinnerFormControl adapter with
 * the control's culture.
 */
namespace GrapeCity.Documents.Excel.Forms
{
	internal class SpinnerControl : ScrollControlBase<SpinnerControl, ISpinner>, ISpinner, IControl<ISpinner>, IControl, IRangeBase, ICellLinkControl<int>, ICellLinkControl
	{
		public override FormControlType FormControlType
		{
			get
			{
				return FormControlType.Spinner;
			}
		}

		public override ControlBuilderBase CreateAdapter()
		{
			return new SpinnerFormControl(((BaseFormControl)this).Culture);
		}
	}
}
