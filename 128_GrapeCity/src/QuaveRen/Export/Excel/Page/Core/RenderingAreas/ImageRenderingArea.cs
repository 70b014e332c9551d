/*
 * Places a picture over a cell range and keeps the shape that Range.SetImage returns, so Shift can
 * move the shape's first and last rows and columns by the same offsets as the range.
 */
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	sealed class ImageRenderingArea : ComponentRenderingArea
	{
		internal ImageRenderingArea(string name, ExcelGenerator.Range range)
			: base(name, range)
		{
		}

		internal Shape Image { get; set; }

		internal void SetImage(byte[] image)
		{
			Image = Range.SetImage(image);
		}

		internal override void Shift(int rowOffset, int columnOffset, bool shiftChildren, bool moveContents)
		{
			if (moveContents)
			{
				if (Image != null)
				{
					Image.FirstRow += rowOffset;
					Image.LastRow += rowOffset;
					Image.FirstColumn += columnOffset;
					Image.LastColumn += columnOffset;
				}
			}

			base.Shift(rowOffset, columnOffset, shiftChildren, moveContents);
		}
		/// <summary>
		/// The copy gets only the offset range, so its Image stays null until SetImage is called on
		/// it.
		/// </summary>
		internal override ComponentRenderingArea CreateDuplicateRenderingArea(int offsetRow, int offsetColumn)
		{
			return new ImageRenderingArea(Name, Range.Copy(offsetRow, offsetColumn));
		}

	}
}
