/*
 * Creates shapes, text effects, form controls and charts on a worksheet, builds shape ranges from
 * indexes, names or objects, rotates shapes and looks up pictures and option buttons. Creation
 * mostly follows one path: a pixel rectangle goes through TryGetAnchorPoint, which turns it into
 * start and end cell anchors clamped by CorrectAnchorPoints. PlaceShape, PlaceShapeInCell or
 * AddChartInternal then store anchors or absolute values according to the object's placement mode,
 * set the transform and pass the object to Add. Most public creators then apply settings, call
 * NotifyUI and, when a UI manager is attached, raise a Create shape event. The methods share the
 * _shapes, _drawingObjects, selectedShapes, _controlShapes and _pictures lists.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.Charts;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.FormControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class WorksheetDrawing :
		Charts.IChartObjects,
		IShapes,
		IPictures,
		FormControls.IButtons, IReadonlyArray<IButton>,
		FormControls.IDropDowns, IReadonlyArray<IDropDown>,
		FormControls.ICheckBoxes, IReadonlyArray<ICheckBox>,
		FormControls.ISpinners, IReadonlyArray<ISpinner>,
		FormControls.IListBoxes, IReadonlyArray<IListBox>,
		FormControls.IOptionButtons, IReadonlyArray<IOptionButton>,
		FormControls.IGroupBoxes, IReadonlyArray<IGroupBox>,
		FormControls.ILabels, IReadonlyArray<ILabel>,
		FormControls.IScrollBars, IReadonlyArray<IScrollBar>,
		Slicers.ISlicers
	{
		/// <summary>
		/// Returns null when shapes are not supported or when the workbook's ShapeEngine
		/// compatibility flag is set. The shape's size comes from measuring the text, and a NaN or
		/// infinite coordinate falls back to the active cell's position.
		/// </summary>
		IShape IShapes.AddTextEffect(PresetTextEffect presetTextEffect, string textFormatString, string fontName, double fontSize, bool fontBold, bool fontItalic, double x, double y)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape))
				return null;

			var sheet = ownerWorksheet;

			if (sheet._workbook.CompatibleFeatures.ShapeEngine)
				return null;

			var shape = new Shape(AutoShapeType.TextEffect);
			var size = GetTextSize(textFormatString);

			// When x is not a finite number, both coordinates come from the distance between the
			// sheet origin and the top-left of the active cell. y is replaced only if it is also
			// not finite; a valid y is kept.
			if (double.IsInfinity(x) || double.IsNaN(x))
			{
				int row;
				int col;
				sheet._view.GetActiveCell(out row, out col);
				var point = new AnchorPoint(row, 0, col, 0);
				double distY;
				this.GetDistance(ref AnchorPoint.Origin, ref point, out x, out distY);

				if (double.IsInfinity(y) || double.IsNaN(y))
					y = distY;
			}
			else if (double.IsInfinity(y) || double.IsNaN(y))
			{
				int row;
				int col;
				sheet._view.GetActiveCell(out row, out col);
				var point = new AnchorPoint(row, 0, col, 0);
				double distX;
				this.GetDistance(ref AnchorPoint.Origin, ref point, out distX, out y);
			}

			// The shape is placed and added before the text effect is applied, so ApplyTextEffect
			// works on a shape that is already in the collection.
			if (!PlaceShape(shape, x, y, size.Width, size.Height, false))
				return null;

			ApplyTextEffect(shape, presetTextEffect, textFormatString, fontName, fontSize, fontBold, fontItalic);
			shape.NotifyUI(true, true);
			WorkbookSet workbookSet;

			if ((workbookSet = ownerWorksheet._workbookSet)._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs((IShape)shape, ShapeChangeType.Create));

			return shape;
		}

		/// <summary>
		/// Same flow as AddTextEffect, but the shape is anchored at zero offsets within the given
		/// cell. PlaceShapeInCell rejects a measured width or height of zero or less, and the
		/// method then returns null.
		/// </summary>
		IShape IShapes.AddTextEffectToCell(PresetTextEffect presetTextEffect, string textFormatString, string fontName, double fontSize, bool fontBold, bool fontItalic, int cellColumn, int cellRow)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape))
				return null;

			var sheet = ownerWorksheet;

			if (sheet._workbook.CompatibleFeatures.ShapeEngine)
				return null;

			var shape = new Shape(AutoShapeType.TextEffect);
			var size = GetTextSize(textFormatString);

			if (!this.PlaceShapeInCell(shape, new AnchorPoint(cellColumn, 0, cellRow, 0), size.Width, size.Height))
				return null;

			ApplyTextEffect(shape, presetTextEffect, textFormatString, fontName, fontSize, fontBold, fontItalic);
			shape.NotifyUI(true, true);
			WorkbookSet workbookSet;

			if ((workbookSet = ownerWorksheet._workbookSet)._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs((IShape)shape, ShapeChangeType.Create));

			return shape;
		}

		/// <summary>
		/// The property writes are bracketed by SuspendNotifying and ResumeNotifying, so all the
		/// text effect settings are applied as one batch. The text frame is set to auto-size and to
		/// overflow both ways, so the frame follows the text.
		/// </summary>
		private void ApplyTextEffect(Shape isp, PresetTextEffect presetTextEffect, string textFormatString, string fontName, double fontSize, bool fontBold, bool fontItalic)
		{
			isp.SuspendNotifying();
			var shape = isp as IShape;
			shape.TextEffect.Text = textFormatString;
			shape.TextEffect.PresetTextEffect = presetTextEffect;
			shape.TextEffect.FontName = fontName;
			shape.TextEffect.FontSize = fontSize;
			shape.TextEffect.FontBold = fontBold;
			shape.TextEffect.FontItalic = fontItalic;
			shape.TextFrame.AutoSize = true;
			shape.TextFrame.HorizontalOverflow = true;
			shape.TextFrame.VerticalOverflow = true;
			isp.ResumeNotifying();
		}

		/// <summary>
		/// Does nothing in modern-control mode. Otherwise it rebuilds the selection from scratch:
		/// every visible drawing object that is a Shape is marked selected and appended to
		/// selectedShapes in collection order.
		/// </summary>
		void IShapes.SelectAll()
		{
			if (this.Worksheet.Workbook.CompatibleFeatures.IsModernControl)
				return;

			selectedShapes.Clear();
			var cnt = _drawingObjects._size;

			if (cnt > 0)
			{
				var obj = _drawingObjects._innerArray;

				for (int i = 0; i < cnt; i++)
				{
					DrawingObject isp = obj[i];

					if (isp.Visible && isp is Shape shape)
					{
						shape.Selected = true;
						selectedShapes.Add(shape);

						if (!(shape is GroupShape))
							shape.Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Removes every shape, walking from the last index down to the first so that removal does
		/// not shift the entries still to be visited.
		/// </summary>
		void IShapes.Delete()
		{
			var cnt = _shapes._size;

			if (cnt > 0)
			{
				bool UIManagerAttached;
				Shape[] shps; WorkbookSet workbookSet;

				// With a UI manager attached, the inner array is cloned first, so the Delete event
				// can still list the removed shapes after Remove has changed _shapes.
				if (UIManagerAttached = (workbookSet = ownerWorksheet._workbookSet)._isUIManagerAttached)
					shps = ArrayHelper.Clone(_shapes._innerArray, cnt);
				else
					shps = _shapes._innerArray;

				// Any node editing or cropping in progress is stopped before the shapes it refers
				// to are removed.
				if (ShapeEditingData != null)
				{
					if (ShapeEditingData.IsEditingShapeNodes)
						StopEditingShape();
					else
						StopCropping(true);
				}

				for (int i = cnt - 1; i >= 0; i--)
				{
					var shp = shps[i];
					shp.NotifyUI(false, true);
					this.Remove(shp, true);
				}

				if (UIManagerAttached)
					workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shps, cnt, ShapeChangeType.Delete));
			}
		}

		/// <summary>
		/// Snapshots all shapes into a new array, so later changes to the collection do not alter
		/// the range.
		/// </summary>
		IShapeRange IShapes.Range()
		{
			return new ShapeRangeImpl(this, 0, _shapes.ToArray());
		}

		/// <summary>
		/// Indexes are zero-based positions in _shapes. A null argument gives an empty range, but a
		/// non-null array that yields no shapes gives null. For example, Range(new int[0]) returns
		/// null.
		/// </summary>
		IShapeRange IShapes.Range(params int[] index)
		{
			if (index != null)
			{
				var shapes = new DynamicArray<Shape>(0);

				for (int i = 0; i < index.Length; i++)
					shapes.Add(_shapes._innerArray[index[i]]);

				if (shapes._size != 0)
					return new ShapeRangeImpl(this, 0, shapes.ToArray());

				return null;
			}

			return new ShapeRangeImpl(this, 0, Array.Empty<Shape>());
		}

		/// <summary>
		/// Names are resolved with FindShape, and unknown names are skipped. The method returns
		/// null if none of the names match, and an empty range if the array itself is null.
		/// </summary>
		IShapeRange IShapes.Range(params string[] index)
		{
			if (index != null)
			{
				var shapes = new DynamicArray<Shape>(0);

				for (int i = 0; i < index.Length; i++)
				{
					var shp = FindShape(index[i]);
					if (shp != null)
						shapes.Add(shp);
				}

				if (shapes._size != 0)
					return new ShapeRangeImpl(this, 0, shapes.ToArray());

				return null;
			}

			return new ShapeRangeImpl(this, 0, Array.Empty<Shape>());
		}

		/// <summary>
		/// With exactly one selected shape that is composite and has a selected child, the range
		/// holds those children instead of the parent. This is the case when an item inside a group
		/// is selected.
		/// </summary>
		IShapeRange IShapes.SelectedShapes
		{
			get
			{
				var cnt = selectedShapes._size;
				if (cnt == 0)
					return new ShapeRangeImpl(this, 0, Array.Empty<Shape>());

				var arr = selectedShapes._innerArray;

				if (cnt == 1)
				{
					if (arr[0] is Shape shp)
					{
						if (shp is ICompositeShape comp && comp.ContainsSelectedChild())
							return new ShapeRangeImpl(this, 0, comp.GetSelectedChilds());

						return new ShapeRangeImpl(this, 0, new Shape[] { shp });
					}
				}
				else
				{
					// With several entries selected, only the entries that are Shape instances are
					// copied into the range.
					var shapes = new DynamicArray<Shape>(cnt);

					for (int i = 0; i < cnt; i++)
					{
						if (arr[i] is Shape shp)
							shapes.Add(shp);
					}

					return new ShapeRangeImpl(this, 0, shapes.ToArray());
				}

				return new ShapeRangeImpl(this, 0, null);
			}
		}

		/// <summary>
		/// Accepts a mix of kinds: a string is looked up by name, a Shape is used as is, a Slicer
		/// contributes its parent graphic frame, and an int indexes _shapes. Any other kind is
		/// ignored. As with the other overloads, no match gives null and a null array gives an
		/// empty range.
		/// </summary>
		IShapeRange IShapes.Range(params object[] index)
		{
			if (index != null)
			{
				var shapes = new DynamicArray<Shape>(0);

				for (int i = 0; i < index.Length; i++)
				{
					switch (index[i])
					{
						case string buf:
							var shp = FindShape(buf);

							if (shp != null)
								shapes.Add(shp);
							break;
						case Shape isp:
							shapes.Add(isp);
							break;
						case Slicers.Slicer slicer:
							shapes.Add(slicer._parent as GraphicFrame);
							break;
						case int buf:
							shapes.Add(_shapes._innerArray[buf]);
							break;
						default:
							break;
					}
				}

				if (shapes._size != 0)
					return new ShapeRangeImpl(this, 0, shapes.ToArray());

				return null;
			}

			return new ShapeRangeImpl(this, 0, Array.Empty<Shape>());
		}

		/// <summary>
		/// Rejects negative geometry, a type whose low 16 bits are zero, Unspecified, and
		/// ShapeEngine compatibility mode, returning null in each case.
		/// </summary>
		Shape CreateShape2(AutoShapeType autoShapeType, double x, double y, double width, double height, bool fireEvent)
		{
			var sheet = ownerWorksheet;
			if (!sheet._workbookSet.IsSupported(SupportedFeatures.Shape))
				return null;

			if (x < 0 || y < 0 || width < 0 || height < 0 || 0 == (short)autoShapeType ||
				autoShapeType == AutoShapeType.Unspecified || sheet._workbook.CompatibleFeatures.ShapeEngine)
			{
				return null;
			}

			Shape shape = CreateShapeInternal(autoShapeType, sheet);

			if (!this.AddShape(shape, x, y, width, height, fireEvent))
				return null;

			return shape;
		}

		/// <summary>
		/// Returns whether placement succeeded. UI notification and the Create event happen only
		/// with a UI manager attached, and the event also requires fireEvent.
		/// </summary>
		internal bool AddShape(Shape shape, double x, double y, double width, double height, bool fireEvent)
		{
			if (PlaceShape(shape, x, y, width, height))
			{
				var sheet = ownerWorksheet;
				var workbookSet = sheet._workbookSet;

				if (workbookSet._isUIManagerAttached)
				{
					shape.NotifyUI(true, true);

					if (fireEvent)
						workbookSet._uiManager.OnShapeChanged(sheet, new ShapeEventArgs((IShape)shape, ShapeChangeType.Create));
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Retrieve or Create TextFormat for Shape 
		/// </summary>
		/// <param name="shp">The shape to initialized.</param>
		/// <param name="isCreate"><c>true</c> if create a new one; or Retrieve only. <c>false</c>.</param>
		internal static TextFormat GetOrCreateTextFormat(Shape shp, bool isCreate = false)
		{
			// For a group with children, the text format is read from the first child rather than
			// from the group itself.
			Shape shp0;

			if (shp is GroupShape && (((GroupShape)shp).GetChildCount() > 0))
				shp0 = (Shape)((GroupShape)shp).GroupItems[0];
			else
				shp0 = shp;

			TextFormat tf = null;

			// With isCreate set, the text body, paragraph and properties are created first, so the
			// read below finds a format instead of null.
			if (isCreate)
				CreateEmptySetting(shp0);

			if (shp0._txBody != null)
			{
				var paraph = shp0._txBody.ParagraphCount > 0 ? shp0._txBody[0] : null;
				if (paraph != null)
				{
					// Priority order: the format of the first run, then the paragraph's default
					// format, then the run properties of its paragraph properties. The result is
					// null when there is no body or no paragraph.
					if (paraph.TextRunCount > 0)
						paraph.GetTextRun(0, out tf);

					if (tf == null)
						tf = paraph.DefaultFormat ?? paraph.ParagraphProperties?.RunProperties;
				}
			}

			return tf;
		}

		/// <summary>
		/// Rotation applies only to shapes that show rotation, or to connectors attached at neither
		/// end.
		/// </summary>
		internal void RotateTo(Shape shape, double angle, bool applyShowFormulas = false, bool isRightToLeft = false)
		{
			if (shape.ShowRotation || (shape is ConnectionShape && !((ConnectionShape)shape).IsBeginConnected() && !((ConnectionShape)shape).IsEndConnected()))
			{
				// Normalize angle
				if (angle >= 360)
					angle -= 360;
				else if (angle < 0)
					angle += 360;

				// The shape is rotated first, using the angle after the single normalization step
				// above: 370 becomes 10 and -30 becomes 330.
				shape.SetRotation(angle, true, applyShowFormulas, isRightToLeft, true);
				// A flip on exactly one axis mirrors the apparent direction. For example, 30
				// degrees with only a horizontal flip is treated as 330.
				bool reverseAngle = shape.ShapeProperties._transform2D._flipH ^ shape.ShapeProperties._transform2D._flipV;

				if (reverseAngle)
				{
					angle = 360 - GeometryHelper.ToPositiveDegree(angle);
				}

				// Dividing by 45 sorts the angle into octants. The ranges [1,3) and [5,7) cover 45
				// to 135 and 225 to 315 degrees, where the rotated box lies mostly across its
				// original orientation. There the anchors are corrected, the bounds of the
				// rectangle rotated by shape.Rotation are measured, and the shape is moved when
				// those bounds need an offset.
				double bounding = GeometryHelper.ToPositiveDegree(angle) / 45;

				// 斜めのとき補正
				if ((1 <= bounding && bounding < 3) || (5 <= bounding && bounding < 7))
				{
					this.TryCorrectAnchorPoints(shape, ref shape._startAnchorPoint, ref shape._endAnchorPoint);
					var refractedBounds = GeometryHelper.Rotate(this.GetRectangle((IDrawingContext)null, shape, false), shape.Rotation * Math.PI / 180.0);
					GeometryHelper.MinMax(refractedBounds, out var minX, out var minY, out var maxX, out var maxY);
					if (this.ShouldRefineAnchorAfterMove(minX, maxX, minY, maxY, out var offsetX, out var offsetY))
					{
						this.MoveBy(shape, offsetX, offsetY, false, false);
					}
				}
			}
		}

		/// <summary>
		/// Each part is created only if it is missing (text body, first paragraph, its properties,
		/// default run properties), so repeated calls leave existing settings in place.
		/// </summary>
		internal static void CreateEmptySetting(Shape shape)
		{
			if (shape._txBody == null)
				shape._txBody = shape.CreateTextDocument();

			if (shape._txBody.ParagraphCount == 0)
				shape._txBody.AddParagraph(shape._txBody.CreateParagraph(false));

			if (shape._txBody[0].paragraphProperties == null)
				shape._txBody[0].paragraphProperties = new global::ParagraphProperties(false);

			if (shape._txBody[0].paragraphProperties.RunProperties == null)
				shape._txBody[0].paragraphProperties.DefaultRunProperties = new TextFormat();
		}

		/// <summary>
		/// Replaces any existing text body with a new empty document, discarding the previous text.
		/// </summary>
		internal static void GenerateDefaultTextSetting(Shape shape)
		{
			shape._txBody = new TextDocument();
		}

		/// <summary>
		/// Clamps an anchor to the sheet's grid and reports whether anything changed. A row past
		/// the end moves to the last row with its offset set to that row's full size, which is the
		/// bottom edge. For example, with 100 rows, Row 150 becomes Row 99 with RowOffset equal to
		/// row 99's height. An offset larger than its own row's size is cut to that size. Columns
		/// follow the same rules.
		/// </summary>
		internal bool CorrectAnchorPoints(ref AnchorPoint anchorPoint, int rowCount, int columnCount)
		{
			var la = ownerWorksheet._layoutManager;
			bool isCorrected = false;

			if (anchorPoint.Row >= rowCount)
			{
				anchorPoint.Row = rowCount - 1;
				int sz = la._rowAxis.GetSize(anchorPoint.Row);
				anchorPoint.RowOffset = sz;

				isCorrected = true;
			}
			else
			{
				int size = la._rowAxis.GetSize(anchorPoint.Row);

				if (anchorPoint.RowOffset > size)
				{
					anchorPoint.RowOffset = size;
					isCorrected = true;
				}
			}

			if (anchorPoint.Column >= columnCount)
			{
				anchorPoint.Column = columnCount - 1;
				int sz = la._columnAxis.GetSize(anchorPoint.Column);
				anchorPoint.ColumnOffset = sz;

				isCorrected = true;
			}
			else
			{
				int size = la._columnAxis.GetSize(anchorPoint.Column);

				if (anchorPoint.ColumnOffset > size)
				{
					anchorPoint.ColumnOffset = size;
					isCorrected = true;
				}
			}

			return isCorrected;
		}

		/// <summary>
		/// For sheet types below 4, x and y are walked from the grid origin into a cell anchor.
		/// When the start anchor ends at a negative row or column, both anchors become Empty and
		/// the method returns false. The end anchor is the start moved by the width and height,
		/// then clamped. For other sheet types, the raw coordinates are stored in the offset fields
		/// with row and column zero.
		/// </summary>
		internal bool TryGetAnchorPoint(
			double x, double y, double width, double height, out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint)
		{
			var sheet = ownerWorksheet;

			if ((int)sheet.Type < 4)
			{
				AnchorPoint point;
				point = default(AnchorPoint);
				startAnchorPoint = this.MoveBy(point, x, y);
				CorrectAnchorPoints(ref startAnchorPoint, sheet._rowCount, sheet._columnCount);

				if (startAnchorPoint.Row < 0 || startAnchorPoint.Column < 0)
				{
					endAnchorPoint = point = AnchorPoint.Empty;
					startAnchorPoint = point;

					return false;
				}

				endAnchorPoint = this.MoveBy(startAnchorPoint, width, height);
				this.CorrectAnchorPoints(ref endAnchorPoint, sheet._rowCount, sheet._columnCount);
			}
			else
			{
				startAnchorPoint = new AnchorPoint(0, y, 0, x);
				endAnchorPoint = new AnchorPoint(0, y + height, 0, x + width);
			}

			return true;
		}

		/// <summary>
		/// Does nothing when no anchors can be computed for the rectangle.
		/// </summary>
		internal void PlaceTo(DrawingObject drawingObject, double x, double y, double width, double height, Placement? placement = null)
		{
			if (TryGetAnchorPoint(x, y, width, height, out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint))
				PlaceTo(drawingObject, ref startAnchorPoint, ref endAnchorPoint, false, false, placement);
		}

		/// <summary>
		/// The undo flag allows negative x and y. Width and height must always be non-negative, and
		/// zero is accepted.
		/// </summary>
		bool PlaceShape(Shape shape, double x, double y, double width, double height, bool undo = false)
		{
			if (width < 0 || height < 0 || (!undo && (x < 0 || y < 0)))
				return false;

			AnchorPoint startAnchorPoint, endAnchorPoint;
			if (!TryGetAnchorPoint(x, y, width, height, out startAnchorPoint, out endAnchorPoint))
				return false;

			// MoveAndSize keeps both anchors. Move keeps only a start anchor, recomputed from the
			// origin without clamping. Any other mode stores absolute coordinates in DefinedX and
			// DefinedY.
			switch (shape._placement)
			{
				case Placement.MoveAndSize:
					{
						shape._startAnchorPoint = startAnchorPoint;
						shape._endAnchorPoint = endAnchorPoint;
						break;
					}
				case Placement.Move:
					{
						startAnchorPoint = this.MoveBy(default(AnchorPoint), x, y);
						shape._startAnchorPoint = startAnchorPoint;
						break;
					}
				default:
					{
						shape.DefinedX = x;
						shape.DefinedY = y;
						break;
					}
			}

			// For modes other than MoveAndSize, the size is re-measured between the clamped
			// anchors. A shape that runs past the last row or column is therefore stored with its
			// clipped size, and that size also goes into the transform extents below.
			if (shape._placement != Placement.MoveAndSize)
			{
				this.GetDistance(ref startAnchorPoint, ref endAnchorPoint, out width, out height);
				shape.DefinedWidth = width;
				shape.DefinedHeight = height;
			}

			ref var pr = ref shape.ShapeProperties._transform2D;
			pr._childOffset = new Point(x, y);
			pr._extents = new Point(width, height);

			Add(shape, -1, true, true);
			return true;
		}

		/// <summary>
		/// Requires a strictly positive size. x and y are the pixel distance from the origin to the
		/// cell anchor, and they are used for absolute placement and for the transform offset.
		/// </summary>
		bool PlaceShapeInCell(Shape shape, AnchorPoint cellAddress, double width, double height)
		{
			if (width <= 0 || height <= 0)
				return false;

			double x, y;
			this.GetDistance(ref AnchorPoint.Origin, ref cellAddress, out x, out y);

			switch (shape._placement)
			{
				case Placement.MoveAndSize:
					{
						shape._startAnchorPoint = cellAddress;
						this.MoveBy(ref cellAddress, width, height, 1, false);
						shape._endAnchorPoint = cellAddress;
						break;
					}
				case Placement.Move:
					{
						shape._startAnchorPoint = cellAddress;
						break;
					}
				default:
					{
						shape.DefinedX = x;
						shape.DefinedY = y;
						break;
					}
			}

			// Outside MoveAndSize, the end anchor is only a temporary value: it is clamped to the
			// sheet so the stored width and height reflect the space actually available from the
			// cell.
			if (shape._placement != Placement.MoveAndSize)
			{
				AnchorPoint anchorPoint = cellAddress;
				this.MoveBy(ref anchorPoint, width, height, 1, false);
				this.CorrectAnchorPoints(ref anchorPoint, ownerWorksheet._rowCount, ownerWorksheet._columnCount);

				this.GetDistance(ref cellAddress, ref anchorPoint, out width, out height);
				shape.DefinedWidth = width;
				shape.DefinedHeight = height;
			}

			ref var pr = ref shape.ShapeProperties._transform2D;
			pr._childOffset = new Point(x, y);
			pr._extents = new Point(width, height);

			Add(shape, -1, true, true);
			return true;
		}

		/// <summary>
		/// Unlike shapes, form controls must have a positive width and height. The placement mode
		/// is taken from the control's AutoPlacement before the control is placed.
		/// </summary>
		internal FormControls.ControlShape AddFormControl(FormControl type, double x, double y, double width, double height, bool fireEvent = false)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape) || width <= 0 || height <= 0 || x < 0 || y < 0)
				return null;

			var cs = this.GetFormControl(type, width, height);

			if (cs != null)
			{
				var cc = cs.Control;
				cs._placement = cc.AutoPlacement;

				// On a chart sheet, the anchor offsets hold fractions of the chart sheet bounds
				// instead of cell positions. For example, with a total width of 800, x 200 and
				// width 100 give column offsets 0.25 and 0.375.
				if (ownerWorksheet.Type == _WorksheetType.Chart)
				{
					double totalWidth, totalHeight;
					GetBoundsForChartSheet(1d, out totalWidth, out totalHeight);

					cs._startAnchorPoint = new AnchorPoint(0, y / totalHeight, 0, x / totalWidth);
					cs._endAnchorPoint = new AnchorPoint(0, (y + height) / totalHeight, 0, (x + width) / totalWidth);

					AddLegacy(cs, -1);
				}
				else
				{
					if (!PlaceShape(cs, x, y, width, height))
						return null;
				}

				// Control defaults are applied after placement, on both the chart-sheet path and
				// the grid path.
				ApplyControlDefaults(cs);
			}

			if (cs == null)
				return null;

			cs.NotifyUI(true, true);

			if (fireEvent)
			{
				WorkbookSet workbookSet;

				if ((workbookSet = ownerWorksheet._workbookSet)._isUIManagerAttached)
					workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs((IShape)cs, ShapeChangeType.Create));
			}

			return cs;
		}

		/// <summary>
		/// Wraps a new control of the requested kind in a ControlShape, or returns null for an
		/// unknown kind. Button text is centered both ways.
		/// </summary>
		internal ControlShape GetFormControl(FormControl type, double width, double height)
		{
			ControlShape ctl;
			FormControls.Control fc;

			switch (type)
			{
				case FormControl.Button:
					fc = new FormControls.Button(null);
					ctl = new ControlShape(fc);

					var tf = ((IShapeBase)ctl).TextFrame;
					tf.VerticalAlignment = VerticalAlignment.Center;
					tf.HorizontalAlignment = HorizontalAlignment.Center;
					break;
				case FormControl.CheckBox:
					fc = new FormControls.CheckBox();
					ctl = new ControlShape(fc);
					break;
				case FormControl.GroupBox:
					fc = new FormControls.GroupBox();
					ctl = new ControlShape(fc);
					break;
				case FormControl.Label:
					fc = new FormControls.Label();
					ctl = new ControlShape(fc);
					break;
				case FormControl.ListBox:
					fc = new FormControls.ListBox();
					ctl = new ControlShape(fc);
					break;
				case FormControl.OptionButton:
					fc = new FormControls.OptionButton();
					ctl = new ControlShape(fc);
					break;
				case FormControl.DropDown:
					fc = new FormControls.DropDown();
					ctl = new ControlShape(fc);
					break;
				case FormControl.Spinner:
					fc = new FormControls.Spinner();
					ctl = new ControlShape(fc);
					break;
				case FormControl.ScrollBar:
					// A scroll bar is horizontal only when it is strictly wider than tall, so a
					// square one is vertical.
					fc = new FormControls.ScrollBar(width > height ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical);
					ctl = new ControlShape(fc);
					break;
				default:
					ctl = null;
					break;
			}

			return ctl;
		}

		/// <summary>
		/// Writes only the style references whose flag is set and leaves the others as they were.
		/// Outline uses style index 2 with an Accent1 luminance transform of 0.5, fill uses index
		/// 1, and effect uses index 0. The font reference is the theme's minor font in Light1.
		/// </summary>
		internal static void GenerateDefaultStyle(ref ShapeStyleData shapeStyle, bool outline, bool fill, bool effect, bool font)
		{
			if (outline)
				shapeStyle._lineRef = new StyleReference(2, SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform(ColorTransformType.LuminanceModulation | ColorTransformType.LuminanceOffset, 0.5)));

			if (fill)
				shapeStyle._fillRef = new StyleReference(1, SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));

			if (effect)
				shapeStyle._effectRef = new StyleReference(0, SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));

			if (font)
				shapeStyle._fontRef = new FontReference(ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
		}

		/// <summary>
		/// Writes the rotation value directly, with none of the normalization, flip handling or
		/// anchor correction that RotateTo performs.
		/// </summary>
		public void RotateShape(Shape shape, double angle)
		{
			shape.ShapeProperties._transform2D.Rotation = (double)angle;
		}

		public double GetRotation(Shape shape)
		{
			var rotation = shape.ShapeProperties._transform2D.Rotation;
			return (double)rotation;
		}

		/// <summary>
		/// Returns null when shapes are not supported. Otherwise the workbook set's factory creates
		/// the builder starting at the given point.
		/// </summary>
		public IFreeFormBuilder BuildFreeform(EditingType editingType, double x, double y)
		{
			var sheet = this.Worksheet;

			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape))
				return null;

			var ff = sheet._workbookSet._factory.CreateFreeFormBuilder((IShapes)this, editingType, x, y);
			return ff;
		}

		/// <summary>
		/// On a chart sheet, the builder targets the shape collection of the graphic object in the
		/// first entry of _shapes instead of this worksheet's drawing. One path is added with the
		/// given stroke and fill flags.
		/// </summary>
		public IFreeFormBuilder BuildFreeform(bool stroke, bool fill, bool fillClosedPathOnly)
		{
			IShapes shapes;

			if (this.Worksheet.Type == _WorksheetType.Chart)
				shapes = ((GraphicFrame)_shapes._innerArray[0]).GraphicObject as IShapes;
			else
				shapes = this;

			var ff = this.Worksheet._workbookSet._factory.CreateFreeFormBuilder(shapes);
			ff.AddPath(stroke, fill);
			ff.FillClosedPath = fillClosedPathOnly;
			return ff;
		}

		IPicture IPictures.this[int index]
		{
			get { return _pictures._innerArray[index]; }
		}

		/// <summary>
		/// The name is looked up among all drawing objects, so a name that belongs to something
		/// other than a Picture also yields null.
		/// </summary>
		IPicture IPictures.this[string name]
		{
			get
			{
				DrawingObject isp;

				if (!drawingObjectsByName.TryGetValue(name, out isp))
					return null;

				var pic = isp as Picture;
				return pic;
			}
		}

		int IPictures.Count
		{
			get { return _pictures._size; }
		}

		/// <summary>
		/// A null range means the picture is pasted at the active cell.
		/// </summary>
		IPicture IPictures.Paste(IRange point, bool forceLocal)
		{
			int row;
			int col;

			if (point == null)
				ownerWorksheet._view.GetActiveCell(out row, out col);
			else
			{
				row = point.Row;
				col = point.Column;
			}

			return PastePicture(row, col, forceLocal);
		}

		/// <summary>
		/// Returns null when the text does not parse as an A1 reference. The parsed reference is
		/// refined against the sheet's accessible area before its row and column are used.
		/// </summary>
		IPicture IPictures.Paste(string cellAddress, bool forceLocal)
		{
			RangeReference c;
			c = new RangeReference();

			if (!GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(cellAddress, 0, 0, ref c))
				return null;

			this.Worksheet.RefineAccessibleRangeReference(ref c);
			return PastePicture(c.Row, c.Column, forceLocal);
		}

		/// <summary>
		/// The shape must be a ConnectionShape, otherwise the cast throws. Its type is switched to
		/// Custom and both ends are detached before TransformShape runs. The ref parameter receives
		/// the replacement object when TransformShape returns a different one.
		/// </summary>
		internal void ConvertConnectorToCustomShape(ref Shape shape)
		{
			shape.ShapeProperties._autoShapeType = AutoShapeType.Custom;
			var cs = (ConnectionShape)shape;

			if (cs.BeginConnectedShape != null)
				cs.BeginConnectedShape.Detach(cs, true);

			if (cs.EndConnectedShape != null)
				cs.EndConnectedShape.Detach(cs, false);

			var transformed = TransformShape(shape);

			// When a new object comes back, it takes the old one's z-order either in the worksheet
			// drawing or inside its parent composite. Editing is stopped on the old object and
			// restarted on the new one, carrying over the selected path and node indexes.
			if (!ReferenceEquals(transformed, shape))
			{
				var data = this.ShapeEditingData;
				int selectedPathIndex, selectedNodeIndex;

				if (data != null)
				{
					selectedPathIndex = data.SelectedPathIndex;
					selectedNodeIndex = data.SelectedNodeIndex;
					this.StopEditingShape();
				}
				else
				{
					selectedPathIndex = selectedNodeIndex = 0;
				}

				if (shape.Parent == null)
				{
					var wbd = ownerWorksheet.Drawing;
					int zOrder = shape.ZOrder;
					wbd.Remove(shape, true);
					wbd.Add(transformed, zOrder, true, true);
				}
				else
				{
					var comp = (ICompositeShape)shape.Parent;
					int zOrder = shape.ZOrder;
					comp.Remove(shape, false, false);
					comp.Add(transformed, zOrder);
				}

				shape = transformed;

				if (!shape.Selected)
					Select(shape, true, true);

				if (data != null)
				{
					StartEditingShape(shape);
					data = this.ShapeEditingData;
					data.SelectedPathIndex = selectedPathIndex;
					data.SelectedNodeIndex = selectedNodeIndex;
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="Shape"/> start to edit the text.
		/// </summary>
		/// <param name="shape">The target <see cref="Shape"/>.</param>
		protected internal virtual void OnStartEditingText(Shape shape)
		{
		}

		/// <summary>
		/// Occurs when the <see cref="Shape"/> end to edit the text.
		/// </summary>
		/// <param name="shape">The target <see cref="Shape"/>.</param>
		protected internal virtual void OnStopEditingText(Shape shape)
		{
		}

		/// <summary>
		/// Scans the controls in _controlShapes order and returns the first option button that is
		/// not inside a group box.
		/// </summary>
		internal OptionButton GetFirstOptionButton()
		{
			var shapes = _controlShapes._innerArray;

			for (int i = 0, cnt = _controlShapes._size; i < cnt; i++)
			{
				var fc = shapes[i].Control;

				if (fc.FormControlType == FormControl.OptionButton)
				{
					var ob = (OptionButton)fc;

					if (ob._groupBox == null)
						return ob;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first checked option button that is not inside a group box, or null when
		/// none is checked.
		/// </summary>
		internal OptionButton SelectedOptionButton
		{
			get
			{
				var shapes = _controlShapes._innerArray;

				for (int i = 0, cnt = _controlShapes._size; i < cnt; i++)
				{
					var fc = shapes[i].Control;

					if (fc.FormControlType == FormControl.OptionButton)
					{
						var ob = (OptionButton)fc;

						if (ob._groupBox == null && ob.Checked)
							return ob;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gives the one-based position of the button among the option buttons outside group boxes.
		/// For example, with controls [OB1, CheckBox, OB2 in a group, OB3], OB3 gets 2. A button
		/// that is not found, or one inside a group box, gives -1.
		/// </summary>
		internal int GetOptionButtonValue(OptionButton button)
		{
			var shapes = _controlShapes._innerArray;
			int value = 1;

			for (int i = 0, cnt = _controlShapes._size; i < cnt; i++)
			{
				var fc = shapes[i].Control;

				if (fc is OptionButton ob && ob._groupBox == null)
				{
					if (fc == button)
						return value;

					value++;
				}
			}

			return -1;
		}

		/// <summary>
		/// Follows the same placement rules as PlaceShape, but wraps a new ChartObject in a
		/// GraphicFrame and returns the chart rather than the frame. No UI notification or Create
		/// event is raised here.
		/// </summary>
		internal Charts.ChartObject AddChartInternal(int x, int y, int width, int height, bool initAssociateObj = true)
		{
			if (width < 0 || height < 0 || x < 0 || y < 0)
				return null;

			var chartEx = new Charts.ChartObject();
			if (initAssociateObj)
				chartEx.InitChart(this.ownerWorksheet);

			var gf = new GraphicFrame(chartEx);

			if (!this.TryGetAnchorPoint(x, y, width, height, out var startAnchorPoint, out var endAnchorPoint))
				return null;

			switch (gf._placement)
			{
				case Placement.MoveAndSize:
					{
						gf._startAnchorPoint = startAnchorPoint;
						gf._endAnchorPoint = endAnchorPoint;
						break;
					}
				case Placement.Move:
					{
						startAnchorPoint = this.MoveBy(default(AnchorPoint), x, y);
						gf._startAnchorPoint = startAnchorPoint;
						break;
					}
				default:
					{
						gf.DefinedX = x;
						gf.DefinedY = y;
						break;
					}
			}

			if (gf._placement != Placement.MoveAndSize)
			{
				this.GetDistance(ref startAnchorPoint, ref endAnchorPoint, out double distWidth, out double distHeight);
				gf.DefinedWidth = distWidth;
				gf.DefinedHeight = distHeight;
			}

			ref var pr = ref gf.ShapeProperties._transform2D;
			pr._childOffset = new Point(x, y);
			pr._extents = new Point(width, height);

			// The frame is linked to this drawing only after it has been added to the collection.
			Add(gf, -1, true, false);
			gf.SetWorksheetDrawing(this);

			return chartEx;
		}
	}
}
