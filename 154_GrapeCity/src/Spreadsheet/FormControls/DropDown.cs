/*
 * Implements a drop-down list form control on top of ListControl, adding a visible line count,
 * custom painting and drop-down-specific VML and control-property export. PaintCore draws a frame,
 * a square arrow button on the trailing edge and the text of the selected item. Selection stays
 * 1-based in ListIndex, with 0 meaning nothing selected, and IControlFormat.ListIndex shifts it to
 * 0-based. Import, export and cloning each carry DropDownLines alongside the state handled by the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.FormControls
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class DropDown : ListControl, IDropDown, IControlFormat
	{
		/// <summary>
		/// A new drop-down starts with 8 visible lines and with PerformActionOnClick turned off.
		/// </summary>
		public DropDown()
		{
			DropDownLines = 8;
			PerformActionOnClick = false;
		}

		internal override FormControl FormControlType
		{
			get
			{
				return FormControl.DropDown;
			}
		}

		/// <summary>
		/// The minimum is fixed at 0 and assignments are ignored. The base ListControl uses 1, so
		/// here a selection of 0 (nothing selected) falls inside Min..Max.
		/// </summary>
		internal override int Min
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		protected internal override bool IsSupportedText()
		{
			return false;
		}

		/// <summary>
		/// No range check is applied, so imported or assigned values are stored as given.
		/// </summary>
		internal override int DropDownLines
		{ get; set; }

		/// <summary>
		/// Unlike the internal property, setting through the interface also asks the UI to refresh.
		/// </summary>
		int IDropDown.DropDownLines
		{
			get
			{
				return this.DropDownLines;
			}
			set
			{
				this.DropDownLines = value;
				this.NotifyUI(true, true, true);
			}
		}

		/// <summary>
		/// The index is this control's position among the IDropDown controls of its worksheet
		/// drawing.
		/// </summary>
		private protected override int ResolveIndex()
		{
			return this.WorksheetDrawing.GetControlIndex<IDropDown>(this);
		}

		protected internal override bool IsAssignedAction()
		{
			return true;
		}

		/// <summary>
		/// Converts between the 0-based interface value and the 1-based ListIndex. With no
		/// selection, ListIndex 0 reads as -1, and setting -1 clears the selection through
		/// SetListIndex.
		/// </summary>
		int IControlFormat.ListIndex
		{
			get
			{
				return this.ListIndex - 1;
			}
			set
			{
				this.SetListIndex(value + 1);
			}
		}

		protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
		{
			bool display3DShading = this.Display3DShading;
			rect.Round();
			// The clip state is restored at the end, so every drawing step below stays inside the
			// rounded control bounds.
			object clipState = drawingContext.IntersectClip(rect);
			// The 3D style draws a button-like frame and consumes 2 pixels per side. The flat
			// style draws a 1-pixel inset border and consumes 1 pixel per side.
			if (display3DShading)
			{
				DrawingRenderer.DrawButton(drawingContext, rect, ControlState.Normal, Brushes.ControlBorderLight, Brushes.Window, Brushes.ControlBorder, Brushes.Control, Brushes.Window);
				rect.Inflate(-2.0, -2.0);
			}
			else
			{
				Pen border = new Pen(GrapeCity.Core.SchemeColor.CreateArgbColor(-8222832), 1);
				border.Alignment = PenAlignment.Inset;
				drawingContext.DrawRectangle(Brushes.Window, border, rect.Extend(-1.0, -1.0));
				rect.Inflate(-1.0, -1.0);
			}
			// When nothing is left after the frame, the button, arrow and text are all skipped.
			if (rect.Height > 0)
			{
				// The button is a square whose side equals the inner height. It sits on the right
				// edge, or on the left edge when drawing right-to-left.
				Rectangle buttonRect = rect;
				if (drawingContext.RightToLeft)
				{
					buttonRect.right = rect.left + rect.Height;
				}
				else
				{
					buttonRect.left = rect.right - rect.Height;
				}
				DrawingRenderer.DrawButton(drawingContext, buttonRect, ControlState.Normal);
				Rectangle entireButtonRect = buttonRect;
				buttonRect.Inflate(-2.0, -2.0);
				// Sizing example for a 20-pixel button: after the 2-pixel inset it is 16 wide,
				// 16/5 rounds to 3, and 16-6 gives 10, made odd as 9. The height is 16/3,
				// truncated to 5. Since 9/2=4 is not above 5, the height becomes 4+1=5, giving a
				// 9×5 arrow.
				int arrowWidth = (int)(buttonRect.Width - Math.Round(buttonRect.Width / 5.0, MidpointRounding.AwayFromZero) * 2.0);
				if ((arrowWidth & 1) == 0)
				{
					--arrowWidth;
				}
				int arrowHeight = (int)(buttonRect.Height / 3.0);
				if (arrowWidth / 2 > arrowHeight)
				{
					arrowWidth = arrowHeight * 2 - 1;
				}
				else
				{
					arrowHeight = arrowWidth / 2 + 1;
				}
				DrawingRenderer.DrawArrow(workbook._workbookSet._factory, drawingContext, buttonRect, Direction.Down, Brushes.WindowText, arrowWidth, arrowHeight, ControlState.Normal);
				// ListIndex is 1-based, so text is drawn only for a selection that maps inside
				// Items and is not empty.
				int selectedItemIndex = this.ListIndex - 1;
				if (selectedItemIndex >= 0)
				{
					IList<string> items = this.Items;
					if (selectedItemIndex < items.Count)
					{
						string selectedItem = items[selectedItemIndex];
						if (!string.IsNullOrEmpty(selectedItem))
						{
							Font controlFont = workbook._styles.ControlFont;
							// A text padding derived from the control font size and the horizontal
							// DPI, rounded away from zero (0.01388… is 1/72).
							int offset = (int)Math.Round(controlFont.Size * drawingContext.DpiX * 0.013888888888888888 * 0.1979166716337204, MidpointRounding.AwayFromZero);
							// The text area runs from the far edge to the button, padded on the
							// outer side. In right-to-left mode it is also padded next to the
							// button.
							if (drawingContext.RightToLeft)
							{
								rect.left = entireButtonRect.right + offset;
								rect.right -= offset;
							}
							else
							{
								rect.right = entireButtonRect.left;
								rect.left += offset;
							}
							drawingContext.DrawText(selectedItem, controlFont, rect, DrawingTextFormat.VerticalCenter, 0.0);
						}
					}
				}
			}
			drawingContext.RestoreClip(clipState);
		}

		/// <summary>
		/// Only DropLines is handled here, parsed as an integer. Every other VML field goes to the
		/// base import.
		/// </summary>
		internal override void ImportVmlData(string name, string text)
		{
			if (name == "DropLines")
			{
				this.DropDownLines = int.Parse(text);
				return;
			}
			base.ImportVmlData(name, text);
		}

		/// <summary>
		/// Base data, including the list source, is written first. Then come the current selection
		/// and fixed single-select combo settings, followed by DropDownLines.
		/// </summary>
		internal override void ExportVmlData(XmlWriter writer, ExportContext context)
		{
			base.ExportVmlData(writer, context);
			writer.WriteElementString("x", "Sel", null, this.ListIndex.ToString(SpreadsheetHelper.InvariantCultureInfo));
			writer.WriteElementString("x", "SelType", null, "Single");
			writer.WriteElementString("x", "LCT", null, "Normal");
			writer.WriteElementString("x", "DropStyle", null, "Combo");
			writer.WriteElementString("x", "DropLines", null, this.DropDownLines.ToString(SpreadsheetHelper.InvariantCultureInfo));
		}

		internal override void ExportCtrlProp(XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("dropStyle", "combo");
			base.ExportCtrlProp(writer, context);
		}

		/// <summary>
		/// The val attribute is omitted when _value is zero, so a control with no selection writes
		/// no val.
		/// </summary>
		private protected override void WriteControlPropValues(XmlWriter writer)
		{
			System.Globalization.CultureInfo culture = SpreadsheetHelper.InvariantCultureInfo;
			if (this._value != 0)
			{
				writer.WriteAttributeString("val", this.Value.ToString(culture));
			}
		}

		private protected override DrawingObject CreateInstance()
		{
			return new DropDown();
		}

		/// <summary>
		/// DropDownLines is the only state copied here beyond what base.CloneCore copies.
		/// </summary>
		private protected override DrawingObject CloneCore(WorksheetDrawing destWS, bool externalSource, bool updateName)
		{
			DropDown drawingObject = (DropDown)base.CloneCore(destWS, externalSource, updateName);
			drawingObject.DropDownLines = this.DropDownLines;
			return drawingObject;
		}

		/// <summary>
		/// This control provides no visual shape. Callers get NotSupportedException.
		/// </summary>
		internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			throw new NotSupportedException();
		}
	}
}
