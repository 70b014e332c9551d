/*
 * A check-box cell that, while its Enabled flag is false, paints a greyed, disabled check box
 * instead of the stock rendering. Setting Enabled asks the grid to repaint the cell. Clone copies
 * the flag, so cells made from a column template keep its setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Imports.Win
{
	public class DataGridViewDisabledCheckBoxCell : DataGridViewCheckBoxCell
	{
		/// <summary>
		/// Defaults to false, so a new cell paints as disabled until Enabled is set to true.
		/// </summary>
		private bool _enabled;

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if (_enabled != value)
				{
					// Only a real change asks for a repaint. A cell not yet in a grid just stores
					// the value.
					DataGridView?.InvalidateCell(this);
					_enabled = value;
				}
			}
		}

		//Override the Clone method so that the Enabled property is copied.
		public override object Clone()
		{
			DataGridViewDisabledCheckBoxCell cell = (DataGridViewDisabledCheckBoxCell)base.Clone();
			cell.Enabled = Enabled;
			return cell;
		}

		protected override void Paint(
			Graphics graphics,
			Rectangle clipBounds,
			Rectangle cellBounds,
			Int32 rowIndex,
			DataGridViewElementStates elementState,
			Object value,
			Object formattedValue,
			String errorText,
			DataGridViewCellStyle cellStyle,
			DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			// Enabled cells fall back to the stock check-box painting.
			if (Enabled)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			}
			else
			{
				//First paint the borders and background of the cell.
				using (var gridBrush = new SolidBrush((elementState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ?
									  cellStyle.SelectionBackColor : cellStyle.BackColor))
				{
					graphics.FillRectangle(gridBrush, cellBounds);
				}
				PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

				//Calculate the area in which to draw the checkbox.
				Rectangle checkBoxArea = cellBounds;

				//Adjust for the borders.
				Rectangle borderWidths = BorderWidths(advancedBorderStyle);
				checkBoxArea.X += borderWidths.X;
				checkBoxArea.Y += borderWidths.Y;
				checkBoxArea.Height -= borderWidths.Height;
				checkBoxArea.Width -= borderWidths.Width;

				//Draw the icon.
				var valueBoolean = (value as bool?).GetValueOrDefault();
				// Scales a 7-pixel half-width by the DPI. At 96 DPI this gives 7.
				var offset = (int)Math.Round(graphics.DpiX * 100f / 96f * 7f / 100f, 0);
				offset = graphics.DpiX > 140f && !valueBoolean ? offset + 1 : offset;
				// Subtracting the offset from the cell centre places the glyph's top-left corner
				// so that the glyph sits centred.
				Point checkBoxPoint = new Point(cellBounds.X + (cellBounds.Width / 2) - offset, cellBounds.Y + (cellBounds.Height / 2) - offset);
				CheckBoxRenderer.DrawCheckBox(graphics, checkBoxPoint, (valueBoolean ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled));
			}
		}
	}
}
