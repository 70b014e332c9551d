/*
 * Drop-down form control that adds a line count. The count is stored as ScrollValue in the control
 * state and mirrored to the VML client Width. After the common import, it is read from the Text12
 * layout string.
 */
using System;
namespace GrapeCity.Documents.Excel.Forms
{
	internal class DropDownControl : SelectorControlBase<DropDownControl, IDropDown, DropDownItem>, IDropDown, IControl<IDropDown>, IControl, ISelector<DropDownItem>, ISelector, ICellLinkControl<int>, ICellLinkControl
	{
		public int DropDownLines
		{
			get
			{
				// An unset ScrollValue reads as 8. The setter accepts 0 through 30000 inclusive.
				int? num = Context.ControlState.ScrollValue;
				if (!num.HasValue)
				{
					return 8;
				}
				return num.GetValueOrDefault();
			}
			set
			{
				if (value < 0 || value > 30000)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				Context.ControlState.ScrollValue = value;
				Context.VmlShape.ClientInfo.Width = value;
			}
		}

		public override FormControlType FormControlType => FormControlType.DropDown;

		public override ControlBuilderBase CreateAdapter()
		{
			return new DropDownBuilder(((BaseFormControl)this).Culture);
		}

		public override void ImportProperties(ControlImportContext context)
		{
			base.ImportProperties(context);
			// The base import only calls the empty base ImportDefaults, so this method runs the
			// drop-down's own import afterwards.
			this.ImportDefaults(context);
		}

		public void ImportDefaults(ControlImportContext context)
		{
			// An empty value keeps the current count. A non-number logs a type error, and an
			// out-of-range number such as "40000" logs an import error without throwing.
			string lines = context.Properties.Layout?.Text12;
			if (string.IsNullOrEmpty(lines))
			{
				return;
			}
			if (!int.TryParse(lines, out var result))
			{
				context.AddTypeError("DropDownLines", "Int32");
			}
			else if (result < 0 || result > 30000)
			{
				context.AddImportError("DropDownLines", "Value must be in [0,30000]");
			}
			else
			{
				DropDownLines = result;
			}
		}
	}
}
