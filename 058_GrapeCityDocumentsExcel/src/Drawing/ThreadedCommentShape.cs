/*
 * Draws the box of one threaded comment and converts it to and from a VmlShape.
 * CopyFromThreadedCommentShapeModel applies the model's parts to the shape, and
 * GetThreadedCommentShapeModel writes the shape back through matching Get and Write helpers. With
 * isValue true those helpers fill the stored shapeModel and its parts; otherwise they use new
 * objects. The comment data supplies the cell address that drives default placement, overlap and
 * visibility checks, and the row and column sums used for measuring and bounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ThreadedCommentShape : ShapeBase, IConverter<ThreadedCommentEnvelope>
	{
		#region private

		/// <summary>
		/// Comment data the shape belongs to. Default sizing, overlap and visibility checks and the
		/// row and column sums all read its Address.
		/// </summary>
		private IThreadedCommentData comment;
		/// <summary>
		/// Read from and written to NoteFormat.Bold; ApplyVisibility re-shows the box only when
		/// this flag is set.
		/// </summary>
		private bool hidden;
		/// <summary>
		/// Last VmlShape applied; Get helpers called with isValue true write into it and its parts.
		/// </summary>
		private VmlShape shapeModel;
		private int anchorColumn;
		private int anchorRow;
		/// <summary>
		/// Prefix that SetName looks for in model ids.
		/// </summary>
		private readonly string commentShapeName = "_x0000_s";

		#region Accessors

		internal IThreadedCommentData ThreadedComment => comment;

		internal string Text => shapeModel.FillColor;

		internal int AnchorColumn
		{
			get { return anchorColumn; }
			set { anchorColumn = value; }
		}

		internal int AnchorRow
		{
			get { return anchorRow; }
			set { anchorRow = value; }
		}

		public override ShapeType Type => ShapeType.CommentThreaded;

		internal bool IsHidden2
		{
			get { return hidden; }
			set { hidden = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Deleting the shape also removes its comment data from the owner; shapes without comment
		/// data skip that step.
		/// </summary>
		protected override void OnDeleted()
		{
			if (comment == null)
				return;
			comment.RemoveFromOwner();
		}

		#endregion

		#endregion

		#region public

		#region Constructors

		/// <summary>
		/// Bare shape with no fill or line color; FindThreadedComment uses it to wrap an existing
		/// comment before a model is applied.
		/// </summary>
		public ThreadedCommentShape(DrawingContext worksheet, IThreadedCommentData comment)
			: base(worksheet)
		{
			this.comment = comment;

			Fill.Color.ColorType = SolidColorType.None;
			Line.Color.ColorType = SolidColorType.None;

			SetDefaultLineSize();
		}

		/// <summary>
		/// comment is assigned before SetDefaultSize, because SetDefaultSize reads
		/// ThreadedComment.Address.
		/// </summary>
		public ThreadedCommentShape(
			DrawingContext sheet,
			string name,
			IThreadedCommentData comment,
			string text)
			: base(sheet)
		{
			commentShapeName = "_x0000_s";

			PlacementMode = Placement.FreeFloating;
			RenameShape(name);
			this.comment = comment;
			IsUnlocked = false;
			Fill.Color.RGB = (System.Drawing.Color)Color2.c(16777185);
			Line.Color.RGB = (System.Drawing.Color)Color2.c(0);
			SetDefaultFont();
			SetDefaultSize();
			ClearText();
			SetDefaultLineSize();
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Counts only ranges equal to the comment's address; a larger range containing the cell
		/// does not match, unlike in ApplyVisibility.
		/// </summary>
		internal override bool OverlapsRanges(IEnumerable<CellRange4> cellRanges)
		{
			foreach (var cellRange in cellRanges)
			{
				if (cellRange.Equals(ThreadedComment.Address))
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region Private methods

		protected override void ValidateUniqueName(string value)
		{
			if (!IsNameAvailable(value))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "comment-threaded", value, Sheet.Name));
			}
		}

		private void SetDefaultFont()
		{
			IFontFormat font = TextFrame.TextRange.Font;
			font.Name = "Calibri";
			font.Size = 11;
			font.Color.RGB = (System.Drawing.Color)Color2.w;
		}

		public void ClearText()
		{
			((ShapeTextFrame)TextFrame).TextBody.SetText("");
		}

		private void FillAuthorName(string text)
		{
			TextParagraph textRange = ((ShapeTextFrame)TextFrame).TextBody.TextFormat.AddParagraph(text, -1);
			if (!string.IsNullOrEmpty(comment.DisplayName))
			{
				textRange.AddRun(comment.DisplayName + "\n", 0).Font.Bold = true;
			}
		}

		/// <summary>
		/// Places the box one row above and one column right of the comment cell. At row 5, FromRow
		/// is 4 and the offset is Sheet.SumRowHeights(4, 1) minus 7.5, floored at 0. At row 0,
		/// FromRow is -1, so the offset takes the 1.5 branch before FromRow is clamped to 0.
		/// </summary>
		private void SetDefaultSize()
		{
			FromRow = ThreadedComment.Address.Row - 1;
			FromColumn = ThreadedComment.Address.Column + 1;

			if (FromRow > 0)
			{
				FromRowOffsetPoints = Sheet.SumRowHeights(FromRow, 1) - 7.5;
			}
			else
			{
				FromRowOffsetPoints = 1.5;
			}

			FromColumnOffsetPoints = 15;

			if (FromRow < 0)
				FromRow = 0;

			if (FromRowOffsetPoints < 0)
				FromRowOffsetPoints = 0;

			UpdatePointsFromCells();

			WidthValue = 108;
			HeightValue = 59;

			FromCellsDirty = true;
			ToCellsDirty = true;
		}

		#region Connector

		private void SetDefaultLineSize()
		{
			Line.Weight = 1;
		}

		#endregion

		#endregion

		#endregion

		#region ICloneable

		/// <summary>
		/// Shifts the comment address by the paste distance. A source range at row 2, column 1
		/// pasted at row 5, column 3 gives moveRow 3 and moveCol 2. Returns null when the target
		/// sheet has no threaded comment at the shifted address.
		/// </summary>
		internal override ShapeBase CloneToSheet(CellRange4 sourceRange, int row, int column, DrawingContext sheet, int order, bool keepOriginalName = false)
		{
			CellRange4 range = ThreadedComment.Address;
			int moveRow = row - sourceRange.Row;
			int moveCol = column - sourceRange.Column;
			range.Offset(moveCol, moveRow);
			ThreadedCommentShape s = FindThreadedComment(sheet, range) as ThreadedCommentShape;

			if (s == null)
			{
				return null;
			}

			// Only the Clone is shifted. CreateAnchor stores the row in ColumnIndex and the column
			// in RowIndex, which is why moveRow is added to ColumnIndex.
			VmlShape model = GetThreadedCommentShapeModel(true).Clone();
			model.ClientInfo.Border.ColumnIndex += moveRow;
			model.ClientInfo.Border.RowIndex += moveCol;

			s.CopyFromThreadedCommentShapeModel(model);

			// Unless keepOriginalName is set, the copy takes NextCommentName from the target
			// sheet. Width and height are copied after the model is applied.
			if (!keepOriginalName)
			{
				s.Name = sheet.Shapes.NextCommentName();
			}

			s.Width = this.Width;

			s.Height = this.Height;

			return s;
		}

		/// <summary>
		/// Scans every threaded comment on the sheet, so if several share the range, the last one
		/// wins. The result wraps that comment in a new bare shape.
		/// </summary>
		internal ShapeBase FindThreadedComment(DrawingContext sheet, CellRange4 range)
		{
			IThreadedCommentData c = null;

			foreach (IThreadedCommentData threadedComment in sheet.CommentsThreaded)
			{
				if (range.Equals(threadedComment.Address))
				{
					c = threadedComment;
				}
			}

			if (c == null)
			{
				return null;
			}

			return new ThreadedCommentShape(sheet, c);
		}

		#endregion

		#region Parsing

		/// <summary>
		/// Stores the model so later writes with isValue true reuse it. ApplyClientInfo also
		/// receives the Style, because style bounds are applied after the anchor.
		/// </summary>
		private void CopyFromThreadedCommentShapeModel(VmlShape model)
		{
			shapeModel = model;

			SetName(model.Id);

			ApplyStyle(model.Style);

			ApplyFillColor(model.FillColor);

			ApplyLine(model);

			ApplyClientInfo(model.ClientInfo, model.Style);

			ApplyFillOptions(model.Protection);

			ApplyTextMargins(model.TextStyle);
		}

		/// <summary>
		/// isValue true writes into shapeModel, or into a new model if none is stored; false builds
		/// every part new. Text margins are written, and PositioningMode cleared, only when the
		/// frame's margins differ from the defaults.
		/// </summary>
		private VmlShape GetThreadedCommentShapeModel(bool isValue = true)
		{
			VmlShape model = null;

			if (isValue)
			{
				model = shapeModel != null
					? shapeModel
					: new VmlShape();
			}
			else
			{
				model = new VmlShape();
			}

			model.Id = GetName();

			model.Style = GetStyle(isValue);

			model.FillColor = GetFillColor(isValue);

			WriteLine(model, isValue);

			model.ClientInfo = GetClientInfo(isValue);

			model.Protection = GetFillOptions(isValue);

			if (TextFrame != null && !((ShapeTextFrame)TextFrame).HasDefaultMargins)
			{
				model.TextStyle = GetTextMargins();
				model.PositioningMode = null;
			}

			return model;
		}

		/// <summary>
		/// Style.Visible is carried by IsUnlocked, and GetStyle writes it back.
		/// </summary>
		private void ApplyStyle(ShapeStyle style)
		{
			IsUnlocked = style.Visible;
		}

		private ShapeStyle GetStyle(bool isValue = true)
		{
			ShapeStyle style = null;

			if (isValue)
			{
				style = shapeModel != null && shapeModel.Style != null
					? shapeModel.Style
					: new ShapeStyle();
			}
			else
			{
				style = new ShapeStyle();
			}

			style.MarginLeft.Value = Left;
			style.MarginTop.Value = Top;
			style.Width.Value = Width;
			style.Height.Value = Height;
			style.Visible = IsUnlocked;

			return style;
		}

		/// <summary>
		/// Three forms are read. "rgb(10, 20, 30)" loses its prefix and parentheses and splits into
		/// three integers passed to Color2.f; any other count throws. "#FF8000 [12]" keeps the text
		/// before the first space, drops '#' and parses 0xFF8000. Anything else keeps its first
		/// word, upper-cases the first letter and is parsed as a ColorIndex name, so Enum.Parse
		/// throws when no name matches.
		/// </summary>
		public Color2 ParseColor(string value)
		{
			if (value.StartsWith("rgb", StringComparison.Ordinal))
			{
				string[] parts = value.Trim().Replace("rgb", "").Replace("(", "").Replace(")", "").Split(',');
				if (parts.Length != 3)
				{
					throw new ArgumentException(ResourceStrings.ExceptionJsonInvalidColorString2 + value);
				}

				return Color2.f(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
			}

			if (value.StartsWith("#", StringComparison.Ordinal))
			{
				return Color2.e(Color2.b(Convert.ToInt32(value.Split(' ')[0].Replace("#", ""), 16)));
			}

			value = value.Split(' ')[0];
			return new Color2((ColorIndex)Enum.Parse(typeof(ColorIndex), value[0].ToString().ToUpperInvariant() + value.Substring(1)));
		}

		/// <summary>
		/// The "X" format gives uppercase hex with no zero padding, so an integer of 255 becomes
		/// "#FF".
		/// </summary>
		private string ToColorString(Color2 color)
		{
			return "#" + Color2.e(color).j().ToString("X");
		}

		/// <summary>
		/// Parses only strings that start with '#' or "rgb", or whose first word matches a
		/// ColorIndex name ignoring case. Null, empty and other strings get a fixed default fill.
		/// </summary>
		private void ApplyFillColor(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				if (value[0] == '#'
					|| value.StartsWith("rgb", StringComparison.Ordinal)
					|| Enum.GetNames(typeof(ColorIndex)).Any(name => name.Equals(value.Split(' ')[0], StringComparison.OrdinalIgnoreCase)))
				{
					Fill.Color.RGB = (System.Drawing.Color)ParseColor(value);
					return;
				}
			}

			Fill.Color.RGB = (System.Drawing.Color)Color2.b(16777185);
		}

		/// <summary>
		/// Subtracts the sizes of rows 0 up to the comment's row. With every size 20 and the
		/// comment in row 3, SumBeforeRow is 60, so a position of 75 gives 15.
		/// </summary>
		internal double MeasureWidth(RangeMap<double> sizes)
		{
			double position = ComputeFromRowPosition(sizes);
			double offset = SumBeforeRow(sizes);
			return position - offset;
		}

		/// <summary>
		/// Like MeasureWidth, but it subtracts columns 0 through the comment's column inclusive.
		/// </summary>
		internal double MeasureHeight(RangeMap<double> sizes)
		{
			double position = ComputeFromColumnPosition(sizes);
			double offset = SumThroughColumn(sizes);
			return position - offset;
		}

		private double SumThroughColumn(RangeMap<double> sizes)
		{
			double total = 0d;
			int index = 0;
			while (index <= comment.Address.Column)
			{
				total += sizes.ValueAt(index);
				index++;
			}

			return total;
		}

		private double SumBeforeRow(RangeMap<double> sizes)
		{
			double total = 0d;
			int index = 0;
			while (index < comment.Address.Row)
			{
				total += sizes.ValueAt(index);
				index++;
			}

			return total;
		}

		/// <summary>
		/// A live fill color takes priority; only when the fill has no color does the stored string
		/// (with isValue) or "" come back.
		/// </summary>
		private string GetFillColor(bool isValue = true)
		{
			string color = "";
			if (isValue)
			{
				color = shapeModel != null ? shapeModel.FillColor : "";
			}

			if (Fill != null && Fill.Color.ColorType != SolidColorType.None)
			{
				return ToColorString((Color2)Fill.Color.RGB);
			}

			return color;
		}

		/// <summary>
		/// A size of zero or less leaves the current weight, which the constructors set to 1.
		/// </summary>
		private void ApplyLine(VmlShape model)
		{
			ApplyLineColor(model.StrokeColor);
			if (model.Size.Value > 0d)
			{
				Line.Weight = model.Size.Value;
			}

			ApplyLineFormat(model.Hyperlink);
		}

		/// <summary>
		/// Color and weight are written only when set, so with isValue true the stored values
		/// otherwise stay as they were.
		/// </summary>
		private void WriteLine(VmlShape model, bool isValue = true)
		{
			if (Line == null)
			{
				return;
			}

			if (Line.Color.ColorType != SolidColorType.None)
			{
				model.StrokeColor = GetLineColor(isValue);
			}

			if (Line.Weight > 0d)
			{
				model.Size.Value = Line.Weight;
			}

			model.Hyperlink = CreateLineFormat(isValue);
		}

		/// <summary>
		/// Both anchor and style are optional. A missing anchor marks both cell anchors dirty, and
		/// a missing style marks position and size dirty.
		/// </summary>
		private void ApplyClientInfo(NoteFormat info, ShapeStyle style)
		{
			hidden = info.Bold;
			AnchorColumn = info.Left.GetValueOrDefault();
			AnchorRow = info.Top.GetValueOrDefault();
			IsVisible = info.Visible;
			ApplyPlacement(info);

			bool hasAnchor = info.Border != null;
			bool hasStyle = style != null;

			if (hasAnchor)
			{
				ApplyAnchor(info.Border);
			}
			else
			{
				FromCellsDirty = true;
				ToCellsDirty = true;
			}

			if (hasStyle)
			{
				ApplyStyleBounds(style);
				return;
			}

			PositionDirty = true;
			SizeDirty = true;
		}

		/// <summary>
		/// Resizable and Movable encode the placement for ApplyPlacement: MoveAndSize gives
		/// true/true, Move gives true/false and FreeFloating gives false/false.
		/// </summary>
		private NoteFormat GetClientInfo(bool isValue = true)
		{
			NoteFormat info = null;

			if (isValue)
			{
				info = shapeModel != null && shapeModel.ClientInfo != null
					? shapeModel.ClientInfo
					: new NoteFormat();
			}
			else
			{
				info = new NoteFormat();
			}

			info.Bold = hidden;
			info.Left = ThreadedComment.Address.Row;
			info.Top = ThreadedComment.Address.Column;
			info.Visible = IsVisible;
			info.Resizable = ObjectPlacement != Placement.FreeFloating;
			info.Movable = ObjectPlacement == Placement.MoveAndSize;
			info.Border = CreateAnchor();

			return info;
		}

		/// <summary>
		/// Fields are read crosswise, matching CreateAnchor: RowIndex holds the from-column and
		/// ColumnIndex the from-row. Offsets pass through PointsToPixels here and through
		/// PixelsToPoints in CreateAnchor.
		/// </summary>
		private void ApplyAnchor(AnchorRecord anchor)
		{
			FromColumn = anchor.RowIndex;
			FromColumnOffsetPoints = FormulaUtil.PointsToPixels(anchor.RowOffset, -1);
			FromRow = anchor.ColumnIndex;
			FromRowOffsetPoints = FormulaUtil.PointsToPixels(anchor.ColumnOffset, -1);
			ToColumn = anchor.EndRowIndex;
			ToColumnOffsetPoints = FormulaUtil.PointsToPixels(anchor.EndRowOffset, -1);
			ToRow = anchor.EndColumnIndex;
			ToRowOffsetPoints = FormulaUtil.PointsToPixels(anchor.EndColumnOffset, -1);
		}

		private AnchorRecord CreateAnchor()
		{
			return new AnchorRecord
			{
				RowIndex = FromColumn,
				RowOffset = FormulaUtil.PixelsToPoints(FromColumnOffsetPoints),
				ColumnIndex = FromRow,
				ColumnOffset = FormulaUtil.PixelsToPoints(FromRowOffsetPoints),
				EndRowIndex = ToColumn,
				EndRowOffset = FormulaUtil.PixelsToPoints(ToColumnOffsetPoints),
				EndColumnIndex = ToRow,
				EndColumnOffset = FormulaUtil.PixelsToPoints(ToRowOffsetPoints)
			};
		}

		private void ApplyStyleBounds(ShapeStyle style)
		{
			LeftValue = style.MarginLeft.Value;
			TopValue = style.MarginTop.Value;
			WidthValue = style.Width.Value;
			HeightValue = style.Height.Value;
		}

		/// <summary>
		/// Zero values leave the line as it is. Weight maps to Transparency through
		/// FromInternalAngle, which is paired with ToInternalAngle in CreateLineFormat.
		/// </summary>
		private void ApplyLineFormat(LineFormat2 format)
		{
			if (format.CompoundStyle != 0)
			{
				Line.Style = AutoShapeGeometryMap.ToLineStyle(format.CompoundStyle);
			}

			if (format.DashStyle != 0)
			{
				Line.DashStyle = AutoShapeGeometryMap.ToLineDashStyle(format.DashStyle);
			}

			if (format.Weight > 0)
			{
				Line.Transparency = AutoShapeGeometryMap.FromInternalAngle(format.Weight);
			}
		}

		/// <summary>
		/// Transparency is written only when above zero. DashStyle and CompoundStyle are written
		/// only where TryAdd reports true for them; when it reports false for both, the format
		/// returns early.
		/// </summary>
		private LineFormat2 CreateLineFormat(bool isValue = true)
		{
			LineFormat2 format;

			if (isValue)
			{
				format = shapeModel == null ? default(LineFormat2) : shapeModel.Hyperlink;
			}
			else
			{
				format = default(LineFormat2);
			}

			if (Line.Transparency > 0d)
			{
				format.Weight = AutoShapeGeometryMap.ToInternalAngle(Line.Transparency);
			}

			LineFormatImpl line = Line as LineFormatImpl;
			if (!line.TryAdd(FormatProperty.DashStyle, false) && !line.TryAdd(FormatProperty.Style, false))
			{
				return format;
			}

			if (line.TryAdd(FormatProperty.DashStyle, false))
			{
				format.DashStyle = AutoShapeGeometryMap.ToInternalDashStyle(Line.DashStyle);
			}

			if (line.TryAdd(FormatProperty.Style, false))
			{
				format.CompoundStyle = AutoShapeGeometryMap.ToInternalLineStyle(Line.Style);
			}

			return format;
		}

		/// <summary>
		/// Accepts the same forms as ApplyFillColor, matching names by lower-casing both sides.
		/// Anything else gets a fixed default line color.
		/// </summary>
		private void ApplyLineColor(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				if (value[0] == '#'
					|| value.StartsWith("rgb", StringComparison.Ordinal)
					|| Enum.GetNames(typeof(ColorIndex)).Any(name => name.ToLowerInvariant().Equals(value.Split(' ')[0].ToLowerInvariant())))
				{
					Line.Color.RGB = (System.Drawing.Color)ParseColor(value);
					return;
				}
			}

			Line.Color.RGB = (System.Drawing.Color)Color2.w;
		}

		/// <summary>
		/// Mirrors GetFillColor: a live line color takes priority over the stored stroke string.
		/// </summary>
		private string GetLineColor(bool isValue = true)
		{
			string color = "";
			if (isValue)
			{
				color = shapeModel != null ? shapeModel.StrokeColor : "";
			}

			if (Line != null && Line.Color.ColorType != SolidColorType.None)
			{
				return ToColorString((Color2)Line.Color.RGB);
			}

			return color;
		}

		/// <summary>
		/// Fill transparency is stored in ZOrder only when above zero; ApplyFillOptions treats a
		/// ZOrder of -1 as unset.
		/// </summary>
		private ShapeOptions GetFillOptions(bool isValue = true)
		{
			ShapeOptions options = null;

			if (isValue)
			{
				options = shapeModel != null && shapeModel.Protection != null
					? shapeModel.Protection
					: new ShapeOptions();
			}
			else
			{
				options = new ShapeOptions();
			}

			if (Fill.Transparency > 0d)
			{
				options.ZOrder = AutoShapeGeometryMap.ToInternalAngle(Fill.Transparency);
			}

			return options;
		}

		private void ApplyFillOptions(ShapeOptions options)
		{
			if (options.ZOrder != -1)
			{
				Fill.Transparency = AutoShapeGeometryMap.FromInternalAngle(options.ZOrder);
			}
		}

		/// <summary>
		/// A record that is movable but not resizable matches no branch and leaves the placement
		/// unchanged.
		/// </summary>
		private void ApplyPlacement(NoteFormat info)
		{
			if (info.Resizable && info.Movable)
			{
				ObjectPlacement = Placement.MoveAndSize;
				return;
			}

			if (info.Resizable && !info.Movable)
			{
				ObjectPlacement = Placement.Move;
				return;
			}

			if (!info.Resizable && !info.Movable)
			{
				ObjectPlacement = Placement.FreeFloating;
			}
		}

		/// <summary>
		/// Each margin gets a "pt" suffix, so 3.6 becomes "3.6pt"; ApplyTextMargins strips the last
		/// two characters to read it back.
		/// </summary>
		private LinkInfo GetTextMargins()
		{
			return new LinkInfo
			{
				Label = TextFrame.MarginBottom.ToString() + "pt",
				ScreenTip = TextFrame.MarginLeft.ToString() + "pt",
				Text = TextFrame.MarginRight.ToString() + "pt",
				SubAddress = TextFrame.MarginTop.ToString() + "pt"
			};
		}

		/// <summary>
		/// A null entry leaves that margin unchanged; each present entry must end in two unit
		/// characters and parse as a float.
		/// </summary>
		private void ApplyTextMargins(LinkInfo margins)
		{
			if (margins.Label != null)
			{
				TextFrame.MarginBottom = float.Parse(margins.Label.Remove(margins.Label.Length - 2));
			}

			if (margins.ScreenTip != null)
			{
				TextFrame.MarginLeft = float.Parse(margins.ScreenTip.Remove(margins.ScreenTip.Length - 2));
			}

			if (margins.Text != null)
			{
				TextFrame.MarginRight = float.Parse(margins.Text.Remove(margins.Text.Length - 2));
			}

			if (margins.SubAddress != null)
			{
				TextFrame.MarginTop = float.Parse(margins.SubAddress.Remove(margins.SubAddress.Length - 2));
			}
		}

		public void Apply(ThreadedCommentEnvelope envelope, WorkbookContext3 context)
		{
			CopyFromThreadedCommentShapeModel(envelope.Data);
		}

		/// <summary>
		/// Only Data is filled; Key stays null.
		/// </summary>
		ThreadedCommentEnvelope IConverter<ThreadedCommentEnvelope>.Create(WorkbookContext3 context, bool isValuesOnly)
		{
			return new ThreadedCommentEnvelope { Data = GetThreadedCommentShapeModel(isValuesOnly) };
		}

		/// <summary>
		/// An id with the prefix and a numeric tail is renumbered: "_x0000_s1025" gives "Comment 1"
		/// and "_x0000_s1030" gives "Comment 6". Otherwise "_x0020_" turns into a space, so
		/// "My_x0020_Note" becomes "My Note".
		/// </summary>
		private void SetName(string value)
		{
			int idIndex = value.IndexOf(commentShapeName, StringComparison.Ordinal);
			if (idIndex >= 0)
			{
				int id;
				if (int.TryParse(value.Substring(idIndex + commentShapeName.Length), out id))
				{
					RenameShape("Comment " + (id - 1025 + 1));
				}
				else
				{
					RenameShape(value.Replace("_x0020_", " "));
				}
			}
			else
			{
				RenameShape(value.Replace("_x0020_", " "));
			}
		}

		/// <summary>
		/// Only spaces are encoded, so "Comment 1" is written as "Comment_x0020_1", not as a
		/// prefixed id.
		/// </summary>
		private string GetName()
		{
			return Name.Replace(" ", "_x0020_");
		}

		/// <summary>
		/// left and top are shifted by SumThroughColumn or SumBeforeRow, the same sums the Measure
		/// methods subtract, before each Find call; the end values are the start plus width or
		/// height.
		/// </summary>
		internal void SetBounds(int left, int top, double width, double height, RangeMap<double> columnSizes, RangeMap<double> rowSizes)
		{
			SetFromColumn(left, columnSizes);
			SetToColumn(left + width, columnSizes);
			SetFromRow(top, rowSizes);
			SetToRow(top + height, rowSizes);
			RefreshPointsAndSize();
		}

		private void SetToRow(double value, RangeMap<double> sizes)
		{
			FindToRow(value + SumBeforeRow(sizes), sizes);
		}

		private void SetFromRow(double value, RangeMap<double> sizes)
		{
			FindFromRow(value + SumBeforeRow(sizes), sizes);
		}

		private void SetToColumn(double value, RangeMap<double> sizes)
		{
			FindToColumn(value + SumThroughColumn(sizes), sizes);
		}

		private void SetFromColumn(double value, RangeMap<double> sizes)
		{
			FindFromColumn(value + SumThroughColumn(sizes), sizes);
		}

		/// <summary>
		/// Acts only when some range contains the comment cell. Hiding clears IsUnlocked; unhiding
		/// sets it only when the hidden flag is set.
		/// </summary>
		internal void ApplyVisibility(List<CellRange4> cellRanges, EditKind displayType)
		{
			bool flag = false;
			foreach (var cellRange in cellRanges)
			{
				if (cellRange.Contains(this.comment.Address))
				{
					flag = true;
					break;
				}
			}

			if (!flag)
			{
				return;
			}

			if (displayType == EditKind.Hidden && IsUnlocked)
			{
				IsUnlocked = false;
				return;
			}

			if (displayType == EditKind.UnHidden && hidden)
			{
				IsUnlocked = true;
			}
		}

		/// <summary>
		/// MemberwiseClone copies field references, so the copy gets its own comment from
		/// comment.cl(), added to the target sheet, and InitializeComponents runs before the model
		/// is applied. Within one workbook the copy always takes NextCommentName; across workbooks
		/// it does so only when its name is already taken.
		/// </summary>
		public override ShapeBase CreateOnSheet(DrawingContext worksheet)
		{
			ThreadedCommentShape newShape = (ThreadedCommentShape)MemberwiseClone();
			newShape.Sheet = worksheet;

			if (this.comment != null)
			{
				newShape.comment = this.comment.cl();
				worksheet.CommentsThreaded.Add(newShape.comment);
			}

			newShape.InitializeComponents();
			newShape.SetDefaultLineSize();

			VmlShape model = GetThreadedCommentShapeModel(true);

			newShape.CopyFromThreadedCommentShapeModel(model);

			if (OwnerWorksheet.Workbook == worksheet.Workbook)
			{
				newShape.Name = worksheet.Shapes.NextCommentName();
			}
			else if (worksheet.Shapes.FindShapeByName(newShape.Name) != null)
			{
				newShape.Name = worksheet.Shapes.NextCommentName();
			}

			return newShape;
		}

		#endregion
	}
}
