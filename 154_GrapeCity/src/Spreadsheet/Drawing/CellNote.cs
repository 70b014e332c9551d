/*
 * Represents a cell note as a rectangle shape whose text comes from its linked Comment rather than
 * its own text body, and paints it with an optional arrow from the cell's comment indicator to the
 * note. Whether the note shows depends on three states: the saved hidden flag (PermanentVisible),
 * a temporary show flag (VisibleCore) set by selection or editing, and hovering. The Visible,
 * Selected, IsHovering and IsEditingText setters update these states and call NotifyUI around each
 * change. PaintInternal draws the border and fill, then the comment text inside margins from
 * GetTextRect and GetMargins, then the arrow whose note end is chosen by GetStartPointLocation.
 * Delete requests go through the Comment, and GetGradientStopsVml rewrites the fill's gradient
 * stops according to gradient style and variant.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Data;
namespace GrapeCity.Spreadsheet.Drawing
{
	/// <summary>
	/// Describes a note on a cell with the specified text.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class CellNote : Shape, IShapeBase, IDrawingObject
	{
		internal const int OFFSET_X = 15;

		internal const int OFFSET_Y = 10;

		/// <summary>
		/// Comment linked to this note; PaintInternal draws its rich text, and delete requests are
		/// routed to it. When null, painting stops after the rectangle, so neither text nor arrow
		/// is drawn.
		/// </summary>
		internal Comment _comment;

		/// <summary>
		/// Used for the arrow's brush when the note has no Pen.
		/// </summary>
		static internal Color DefaultBorderColor
		{
			get { return Color.WindowText; }
		}

		internal CellNote()
			: base(AutoShapeType.Rectangle)
		{
			// Creates the text document up front so its insets can be set at once; the left and
			// right insets are twice the top and bottom ones.
			ShapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
			TextDocument text = TextRangeImpl.GetOrCreateTextDocument(this, true);
			TextBodyProperties props = text.BodyProperties;
			props.InsetLeft = props.InsetRight = 9.6;
			props.InsetTop = props.InsetBottom = 4.8;
		}

		/// <summary>
		/// Gets a value indicating the type of shape.
		/// </summary>
		public override ShapeType Type
		{
			get { return ShapeType.Comment; }
		}

		/// <summary>
		/// Determines whether or not a drawing object allows to edit its sketch points. CellNote Always returns false.
		/// </summary>
		public override bool CanEditPoints
		{
			get { return false; }
		}

		/// <summary>
		/// CellNote does not support the Formula property.
		/// </summary>
		public override string Formula
		{
			// Always empty, and the setter ignores any value, so a note never holds a formula.
			get { return ""; }
			set { }
		}

		private protected override DrawingObject CopyCore(WorksheetDrawing targetWorksheetDrawing, bool copyWorksheetDrawingReferences, bool resetDefaultRTLSettings)
		{
			// After the base copy, the auto-margin flag is set on the copy so GetMargins picks the
			// same margin mode for both notes.
			var copy = (CellNote)base.CopyCore(targetWorksheetDrawing, copyWorksheetDrawingReferences, resetDefaultRTLSettings);
			copy._insetAuto = _insetAuto;
			return copy;
		}

		internal override DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
		{
			// Copies without worksheet-drawing references and with right-to-left settings reset to
			// their defaults.
			return CopyCore(targetWorksheetDrawing, copyWorksheetDrawingReferences: false, resetDefaultRTLSettings: true);
		}

		private bool _isHovering;

		public bool IsHovering
		{
			get { return _isHovering; }
			set
			{
				// Only a real change does work. A notification goes out before the flag changes if
				// the note was hovered, and one after it. While the text is being edited, only the
				// flag changes and no notification is sent.
				if (_isHovering != value)
				{
					bool editing = IsEditingText;
					if (_isHovering && !editing)
					{
						NotifyUI(false, true, true);
					}
					_isHovering = value;
					// Don't update if it is editing.
					if (!editing)
					{
						// A note that is hidden in its saved state and not temporarily shown is
						// invalidated when hover starts, so the hover display gets repainted.
						if (value && !PermanentVisible && !VisibleCore)
						{
							this.WorksheetDrawing.InvalidatePainting(this);
						}
						NotifyUI(true, true, true);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not this drawing object is visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				// A hidden note reads as visible while it is temporarily shown or hovered. A note
				// that is visible in its saved state also needs VisibleCore and a non-negative
				// _paintX2.
				if (IsHiddenCommentDisplayed || (IsHovering && !PermanentVisible))
					return true;
				return PermanentVisible && _paintX2 >= 0 && VisibleCore;
			}
			set
			{
				// Ignored while editing, so the note cannot be hidden under the editor.
				if (IsEditingText) return;
				NotifyUI(false, true, true);
				// An explicit show clears hover directly, without the hover notifications.
				if (value && _isHovering) _isHovering = false;
				VisibleCore = value;
				base.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this cell note is in editing mode.
		/// </summary>
		public override bool IsEditingText
		{
			get { return base.IsEditingText; }
			set
			{
				base.IsEditingText = value;
				// Starting to edit a hidden note turns on VisibleCore, so the note stays shown
				// while it is edited.
				if (!PermanentVisible & value)
				{
					VisibleCore = true;
				}
			}
		}

		/// <summary>
		/// Gets whether the note is shown all the time: its saved visibility (cNvPr hidden), as
		/// against a hidden note shown for a while (VisibleCore) or on hover.
		/// </summary>
		internal bool PermanentVisible
		{
			get { return !_cNvPr._hidden; }
		}

		public bool IsHiddenCommentDisplayed
		{
			// True for a note saved as hidden but shown for now, for example after it is selected
			// or edited.
			get { return !PermanentVisible && VisibleCore; }
		}

		/// <summary>
		/// Gets the associated comment of this drawing object.
		/// </summary>
		public Comment Comment
		{
			get { return _comment; }
		}

		/// <summary>
		/// Gets a value indicating if this drawing object shows selection while being processed.
		/// </summary>
		public override bool ShowSelectionOnProcessing
		{
			get { return true; }
		}

		/// <summary>
		/// Gets value indicating whether this drawing supports multiple selecting.
		/// Always returns false.
		/// </summary>
		public override bool CanMultipleSelect
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this DrawingObject is selected.
		/// </summary>
		public override bool Selected
		{
			get { return base.Selected; }
			internal set
			{
				// Deselecting ends editing and hides a temporarily shown note. Selecting a hidden
				// note shows it for now. The notification goes before the change if the note is
				// hovered, otherwise after it.
				if (value != base.Selected)
				{
					if (_isHovering)
					{
						NotifyUI(false, true, true);
					}
					if (value == false)
					{
						if (IsEditingText)
						{
							((IShape)this).IsEditingText = false;
						}
						if (IsHiddenCommentDisplayed)
						{
							VisibleCore = false;
						}
					}
					else
					{
						if (!PermanentVisible)
						{
							VisibleCore = true;
						}
					}
					base.Selected = value;
					if (!_isHovering)
					{
						NotifyUI(false, true, true);
					}
				}
			}
		}

		internal override bool RequireCompatibleBitmap
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the margins
		/// of this object's text are determined automatically. Do not call it externally.
		/// </summary>
		internal override bool AutoMargins
		{
			get { return _insetAuto; }
			set { _insetAuto = value; }
		}

		/// <summary>
		/// Paints this drawing object.
		/// </summary>
		protected internal override void PaintCore(Workbook workbook, IDrawingContext context, Rectangle rect)
		{
			PaintInternal(workbook, context, rect);
		}

		internal void PaintInternal(
			Workbook workbook, IDrawingContext context, Rectangle rect, bool showArrow = true)
		{
			// The zoom includes DPI. The pen is cloned so that zoom scaling and selection
			// colouring never alter the shape's own Pen.
			double zoom = Utils.ZoomScaleIncludeDpi(context);
			Rectangle shapeRect = rect;
			Pen drawPen = Pen;
			Brush drawBrush;
			if (drawPen != null)
			{
				drawPen = drawPen.Clone(cloneBrush: false);
				// A zero width becomes one zoomed unit; otherwise the width is scaled. For
				// example, at zoom 1.5 a width of 0 gives 1.5 and a width of 2 gives 3.
				if (drawPen.Width == 0)
				{
					drawPen.Width = zoom;
				}
				else
				{
					drawPen.Width *= zoom;
				}
				drawPen.LineJoin = LineJoin.Miter;
				drawPen.MiterLimit = drawPen.Width * 1.41;
				// In a stateful context a selected note's border takes a fixed RGB colour, and the
				// original transparency is put back on the new brush.
				if (Selected && !context.Stateless)
				{
					double t = drawPen.Brush.Transparency;
					var schColor = SchemeColor.CreateRgbColor(0x217346);
					drawPen.Brush = drawPen.Brush.WithSchemeColor(ref schColor);
					drawPen.Brush.Transparency = t;
				}
				// The arrow gets its own clone of the border brush, so the later changes to
				// visibility and transparency leave the pen untouched.
				drawBrush = drawPen.Brush.Clone();
				if (!drawPen.Visible)
				{
					drawPen = null;
				}
				else
				{
					// With a visible pen, a zero-sized side is bumped to 1 so the border still
					// draws.
					if (rect.Width == 0)
						rect.Width = 1;
					if (rect.Height == 0)
						rect.Height = 1;
				}
			}
			else
			{
				drawBrush = new SolidColorBrush(DefaultBorderColor.ToSchemeColor(workbook));
			}

			var drawShapeBrush = Brush;
			if (drawShapeBrush != null && !drawShapeBrush.Visible)
			{
				drawShapeBrush = null;
			}
			if (drawShapeBrush != null || drawPen != null)
			{
				context.DrawRectangle(drawShapeBrush, drawPen, rect);
			}
			if (_comment != null)
			{
				// The rectangle is shrunk by the part of the line that lies inside it. A centred
				// line counts half its width, an outset line counts none, and any other alignment
				// counts the full width. For example, weight 1 at zoom 2 with a centred pen
				// shrinks each side by 1.
				double lineHalfWidth = ((IShapeBase)this).Line.Weight * zoom;
				switch (drawPen?.Alignment ?? PenAlignment.Center)
				{
					case PenAlignment.Center:
						lineHalfWidth /= 2;
						break;
					case PenAlignment.Outset:
						lineHalfWidth = 0;
						break;
				}
				rect.Inflate(-lineHalfWidth, -lineHalfWidth);
				// Text is skipped while editing.
				if (!IsEditingText)
				{
					var text = _comment._richText;
					if (text != null && text.Text != null)
					{
						// The text area is the adjust rectangle evaluated against the shrunken
						// rectangle. Margins are taken off only when a text frame exists.
						var textRect = ShapeProperties._textRect.Evaluate(this, ref rect);
						var textFrame = ((IShapeBase)this).TextFrame;

						TextFormatFlags textFlags;
						if (textFrame != null)
						{
							textFlags = WindowsGraphics.ToTextFormatFlags(
								textFrame.VerticalAlignment, textFrame.HorizontalAlignment);
							textRect = GetTextRect(context, textRect, this);
						}
						else
						{
							textFlags = TextFormatFlags.Default;
						}
						var flags = WindowsGraphics.ToDGTextFormat(textFlags) | DrawingTextFormat.Wrap;
						if (textFrame != null && textFrame.Orientation == TextOrientation.HorizontalRotatedFarEast)
						{
							flags |= DrawingTextFormat.VerticalText;
						}

						// The context's default font colour is set to the default text fill for
						// DrawText and restored right after it, so other drawing keeps the old
						// font.
						var defaultFont = context.DefaultFont;
						var origDefaultFont = defaultFont;
						var color = GetDefaultTextFill().GetColor();
						color.ResolveRgb(workbook);
						defaultFont.Color = Color.FromArgb(
							(int)color.InternalAlpha, color.Component1, color.Component2, color.Component3);
						context.DefaultFont = defaultFont;

						context.DrawText(text, textRect, flags);

						context.DefaultFont = origDefaultFont;
					}
				}

				if (showArrow)
				{
					var worksheetDrawing = WorksheetDrawing;

					// The indicator position is computed relative to the note and then moved by
					// the note's original origin.
					var commentIndicatorLocation = worksheetDrawing
						.GetCommentIndicatorLocation(
							context, this, -1, worksheetDrawing.Worksheet.View.DisplayFormulas);

					// Adjust indicator's coordinates based on current cell note's location
					commentIndicatorLocation.Offset(shapeRect.X, shapeRect.Y);

					var indicatorX = commentIndicatorLocation.X;
					var indicatorY = commentIndicatorLocation.Y;

					// Calculate Hovering Comment rect
					if (_isHovering && !PermanentVisible && !IsEditingText && !VisibleCore)
					{
						shapeRect = worksheetDrawing.GetHoveringCommentRectangle(context, this);
						shapeRect.Location = new Point();
					}

					if (shapeRect.Contains(indicatorX, indicatorY))
					{
						// If cell note contains indicator's start/ending point - do not draw it at all
						return;
					}

					var startPoint = commentIndicatorLocation;
					// In right-to-left layouts this call mirrors startPoint in place, so the line
					// uses the mirrored indicator point.
					var endPoint = GetStartPointLocation(ref startPoint, shapeRect, context.RightToLeft);

					// Settings for comment Indicator
					CustomLineEnd lineEnd = new CustomLineEnd
					{
						Width = ArrowheadWidth.Medium,
						Length = ArrowheadLength.Medium,
						Type = ArrowheadStyle.Triangle,
						Transparency = 1
					};

					// The arrow is always drawn opaque and visible. A pattern brush is replaced by
					// its foreground colour, and an image brush by a fixed colour that depends on
					// selection.
					drawBrush.Visible = true;
					drawBrush.Transparency = 0;

					PatternBrush pb = drawBrush as PatternBrush;
					if (pb != null)
					{
						drawBrush = new SolidColorBrush(pb.foregroundColor);
					}
					else if (drawBrush is ImageBrush)
					{
						drawBrush = new SolidColorBrush(Selected ? SchemeColor.CreateRgbColor(0x217346) : SchemeColor.CreateRgbColor(0));
					}

					Pen pen = new Pen(drawBrush, 1);
					pen.LineEndTail = lineEnd;
					// The width is divided by the zoom scale; for example, at ZoomScale 2 the pen
					// becomes 0.5 wide.
					pen.Width = pen.Width / context.ZoomScale;

					// Draw Indicator
					bool antiAlias = context.AntiAlias;
					// Anti-aliasing is forced on for the arrow only and then restored.
					context.AntiAlias = true;
					context.DrawLine(pen, endPoint, startPoint);
					context.AntiAlias = antiAlias;
				}
			}
		}

		/// <summary>
		/// Returns the note end of the arrow. If the note's left edge is left of the indicator, it
		/// uses the top-right corner when the note's bottom lies below the indicator, otherwise the
		/// bottom-right corner; in every other case it uses the top-left corner. In right-to-left
		/// layouts both this point and indicatorLocation (by ref) are mirrored around the note's
		/// horizontal centre: with X 100 and width 50 the centre is 125, so X 150 becomes 100.
		/// </summary>
		public Point GetStartPointLocation(ref Point indicatorLocation, Rectangle cellNoteBounds,
			bool isRightToLeft)
		{
			Point linePoint;
			if (cellNoteBounds.X < indicatorLocation.X)
			{
				if (cellNoteBounds.Bottom > indicatorLocation.Y)
				{
					linePoint = new Point(cellNoteBounds.Right, cellNoteBounds.Y);
				}
				else
				{
					linePoint = new Point(cellNoteBounds.Right, cellNoteBounds.Bottom);
				}
			}
			else
			{
				linePoint = cellNoteBounds.Location;
			}

			if (isRightToLeft)
			{
				var cellNoteCenter = cellNoteBounds.X + cellNoteBounds.Width / 2;
				linePoint.X = 2 * cellNoteCenter - linePoint.X;
				indicatorLocation.X = 2 * cellNoteCenter - indicatorLocation.X;
			}

			return linePoint;
		}

		/// <summary>
		/// Shrinks the rectangle by the margins, clamping so opposite edges never cross. For
		/// example, with top 0, bottom 5 and a top margin of 10, top becomes 5 and the height
		/// becomes 0.
		/// </summary>
		internal static Rectangle GetTextRect(IDrawingContext context, Rectangle rect, Shape shape)
		{
			var margins = GetMargins(context, shape);
			rect.top = Math.Min(rect.bottom, rect.top + margins.top);
			rect.left = Math.Min(rect.right, rect.left + margins.left);
			rect.right = Math.Max(rect.left, rect.right - margins.right);
			rect.bottom = Math.Max(rect.top, rect.bottom - margins.bottom);
			return rect;
		}

		internal static Rectangle GetMargins(IDrawingContext context, Shape shape)
		{
			// In auto mode the margins come from the context for one font: the first run of the
			// first paragraph if there is one, otherwise the Normal style font.
			if (shape.AutoMargins)
			{
				var workbook = shape.WorksheetDrawing.Worksheet._workbook;
				var font = workbook._styles.GetNormalStyleRef()._font;
				if (shape._txBody != null && shape._txBody.ParagraphCount > 0)
				{
					var paragraph = shape._txBody.paragraphs._innerArray[0];
					if (paragraph.TextRunCount > 0)
					{
						font = paragraph.GetRun(0, out _, out _).ToFont(workbook);
					}
				}
				return context.GetAutoMargins(font);
			}
			else
			{
				// In manual mode the body insets are scaled by ZoomScale and returned as left,
				// top, right and bottom; for example, an inset of 9.6 at zoom 2 becomes 19.2.
				// Without a text body the margins are Rectangle.Empty.
				var textFrame = shape._txBody?.BodyProperties;
				if (textFrame != null)
				{
					var zoomScale = context.ZoomScale;
					return new Rectangle(
						textFrame.InsetLeft * zoomScale,
						textFrame.InsetTop * zoomScale,
						textFrame.InsetRight * zoomScale,
						textFrame.InsetBottom * zoomScale);
				}
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// A copy of the gradient stops: with <paramref name="revert"/> in reverse order, with
		/// <paramref name="reverseOffsets"/> each position mirrored (a position of 0.25 becomes 0.75).
		/// </summary>
		private static SchemeGradientStop[] ReverseGradientStops(SchemeGradientStop[] stops, bool revert, bool reverseOffsets)
		{
			var result = GrapeCity.CalcEngine.ArrayHelper.Clone(stops);
			if (revert)
				System.Array.Reverse(result);
			if (reverseOffsets)
			{
				for (int i = 0; i < result.Length; i++)
					result[i].Position = 1 - result[i].Position;
			}
			return result;
		}

		internal SchemeGradientStop[] GetGradientStopsVml()
		{
			IFillFormat fill = ((IShapeBase)this).Fill;
			GradientBrush gradientBrush = Brush as GradientBrush;
			SchemeGradientStop[] stops = gradientBrush.GradientStops;
			int variant = fill.GradientVariant;
			GradientStyle style = fill.GradientStyle;

			SchemeGradientStop[] newStops;
			int nstops = stops.Length;
			bool isFromCenterOrCorner = (style == GradientStyle.FromCenter || style == GradientStyle.FromCorner);
			// For FromCenter and FromCorner styles the stops are copied. Only FromCenter with
			// variant 2 mirrors the positions.
			if (isFromCenterOrCorner)
			{
				if (style == GradientStyle.FromCenter && variant == 2)
				{
					newStops = ReverseGradientStops(stops, revert: false, reverseOffsets: true);
				}
				else
				{
					newStops = GrapeCity.CalcEngine.ArrayHelper.Clone(stops);
				}
			}
			else
			{
				// Variants 3 and 4 shorten the stops to nstops/2+1 and double their positions; for
				// example, 5 stops give length 3, and a position of 0.25 becomes 0.5. Positions
				// are then mirrored for variant 3 with style 0 or DiagonalUp, for variant 4 with
				// Horizontal or Vertical, and for any other variant with DiagonalDown.
				bool shouldDuplicateArray, reverseCondition;
				switch (variant)
				{
					case 3:
						shouldDuplicateArray = true;
						reverseCondition = (style == 0 || style == GradientStyle.DiagonalUp);
						break;
					case 4:
						shouldDuplicateArray = true;
						reverseCondition = (style == GradientStyle.Horizontal || style == GradientStyle.Vertical);
						break;
					default:
						shouldDuplicateArray = false;
						reverseCondition = (style == GradientStyle.DiagonalDown);
						break;
				}
				if (shouldDuplicateArray)
				{
					int newLength = nstops / 2 + 1;
					newStops = GrapeCity.CalcEngine.ArrayHelper.Clone(stops, newLength);
					for (int i = 0; i < newLength; i++)
					{
						newStops[i].Position *= 2;
					}
				}
				else
				{
					newStops = GrapeCity.CalcEngine.ArrayHelper.Clone(stops);
				}
				if (reverseCondition)
				{
					newStops = ReverseGradientStops(newStops, revert: false, reverseOffsets: true);
				}
			}
			return newStops;
		}

		internal override void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true)
		{
			// Deleting the note deletes its comment. DeleteCore bypasses this redirect and runs
			// the base removal directly.
			_comment.Delete();
		}

		internal void DeleteCore(bool notifyUI, bool fireEvent)
		{
			base.Delete(notifyUI, fireEvent, true, true);
		}

		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			// Inflate rectangle
			Pen drawPen = Pen;
			if (drawPen != null && drawPen.Visible)
			{
				// A visible pen widens the hit area by half its width on each side; a width of 2
				// adds 1. Any point inside counts as a default hit, and any point outside is
				// transparent.
				double inflate = drawPen.Width / 2;
				rect.Inflate(inflate, inflate);
			}

			if (rect.Contains(x, y))
			{
				return new HitTestInfo((int)HitTestInfo.Hit.Default, this);
			}
			return HitTestInfo.Transparent;
		}
		private protected override void InflateBoundsForPen(ref Rectangle emptyRect)
		{
			Pen fillPen = Pen;
			if (fillPen != null)
			{
				// The pen width is taken as at least 1, rounded and halved. Left and top grow by
				// the floor of that value, right and bottom by its ceiling. Width 3 gives 1.5, so
				// left and top grow by 1 and right and bottom by 2.
				double lineWidth = Math.Round(Math.Max(1, fillPen.Width), MidpointRounding.AwayFromZero) / 2;
				double deflateBy = Math.Floor(lineWidth);
				emptyRect.left -= deflateBy;
				emptyRect.top -= deflateBy;
				double inflateBy = Math.Ceiling(lineWidth);
				emptyRect.right += inflateBy;
				emptyRect.bottom += inflateBy;
			}
		}

		/// <summary>
		/// Gets the shape's shadow.
		/// </summary>
		public override IShadowFormat Shadow => null;

		/// <summary>
		/// Gets the shape's glow effect.
		/// </summary>
		IGlowFormat IShapeBase.Glow => null;

		/// <summary>
		/// Gets the nodes of this shape.
		/// </summary>
		public override IShapeNodes Nodes => null;

		/// <summary>
		/// Gets the shape's reflection.
		/// </summary>
		IReflectionFormat IShapeBase.Reflection => null;

		/// <summary>
		/// Gets the shape's SoftEdge effect.
		/// </summary>
		ISoftEdgeFormat IShapeBase.SoftEdge => null;

		/// <summary>
		/// Determines whether this cell note can rotate. Always returns false.
		/// </summary>
		public override bool CanRotate
		{
			// Setter ignored; the note never rotates.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets the shape effect.
		/// </summary>
		ShapeStyle IShapeBase.ShapeStyle
		{
			get { return ShapeStyle.Unspecified; }
			set { }
		}

		bool IDrawingObject.Visible
		{
			get { return Visible; }
			// Setter ignored through this interface; visibility changes go through the class's own
			// Visible setter.
			set { }
		}

		/// <summary>
		/// Delete the comment.
		/// </summary>
		void IShapeBase.Delete()
		{
			((IComment)_comment).Delete();
		}

		internal override string GetPrefixName(Worksheet worksheet)
		{
			// The name prefix is the localized display text for the comment shape type.
			return worksheet._workbookSet.LanguagePackage.GetDisplayText(ShapeType.Comment);
		}

		public override bool IsClipboardSupport()
		{
			return false;
		}

		private protected override DrawingObject CreateInstance()
		{
			return new CellNote();
		}

		#region IDuplicateDrawing Members

		/// <summary>
		/// Duplicating and clipboard copying are refused, yet IsCopyEnabled is true, so Copy and
		/// CopyCore still run.
		/// </summary>
		public override bool CanDuplicate()
		{
			return false;
		}

		#endregion

		private protected override bool IsCopyEnabled()
		{
			return true;
		}

		public override bool IsSupportedFormula()
		{
			return false;
		}

		#region IShape
		public override GrapeCity.Drawing.Brush GetDefaultTextFill()
		{
			// Despite the local name, this is the Normal style's font colour; PaintInternal uses
			// it for the note text.
			Color backColor = AssociatedWorkbook._styles.NormalStyle.Font.Color;
			var schemeColor = backColor.ToSchemeColor(AssociatedWorkbook);
			return new SolidColorBrush(schemeColor);
		}
		#endregion
	}
}
