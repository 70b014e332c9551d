/*
 * Creates form control shapes for a drawing context. It either rebuilds the control inside the
 * worksheet that owns that context, or returns a placeholder that carries the control and the row
 * and column shifts.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Forms
{
	internal class FormControlShapeFactory : IControlShapeFactory
	{
		public ShapeBase CreateControlShape(IControl control, DrawingContext context, FormControlShape shape, int rowShift, int columnShift)
		{
			BaseFormControl formControl = (BaseFormControl)control;
			IWorksheet worksheet = (IWorksheet)context.Loader;
			// A placeholder is returned when the loader is null or its Core is a different
			// context. The row shift is kept in Index and the column shift in Formula.
			if (worksheet == null || !ReferenceEquals(((Worksheet2)worksheet).Core, context))
			{
				return new PlaceholderShape(context)
				{
					Extension = formControl,
					Index = rowShift,
					Formula = columnShift
				};
			}
			// CreateAt adds the new control to the worksheet's collection itself, so no shape is
			// returned.
			formControl.CreateAt((FormControlCollection)worksheet.Controls, shape.Left, shape.Top, rowShift, columnShift);
			return null;
		}

		public IShape GetShape(IControl control)
		{
			// Duplicates the control, adding a copy offset by 12 in the same collection, and
			// returns the copy's shape.
			return ((BaseFormControl)control).CreateCopy().ResolvedShape;
		}
	}
}
