using System.Collections.Generic;
using System.Drawing;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>
	/// A shape of a legacy (VML) drawing part, as it is read and written: the attributes of its
	/// v:shape element and its x:ClientData values (null where the file gives none).
	/// </summary>
	internal sealed class LegacyShapeData : ILegacyShapeData
	{
		// A twip is a twentieth of a point; a pixel at 96 dots an inch is fifteen twips.
		private const int TwipsPerPixel = 15;

		private readonly int[] _anchorData = new int[8];

		// v:shape
		internal string ShapeId { get; set; }
		internal string Type { get; set; }
		internal string Style { get; set; }
		internal string SpId { get; set; }
		internal bool? Stroked { get; set; }
		internal string StrokeColor { get; set; }
		internal ST_InsetMode? InsetMode { get; set; }
		internal bool HasShadow { get; set; }
		internal LegacyShapeLockData LockElement { get; set; }
		internal LegacyShapePathData PathElement { get; set; }
		internal UnknownStructure TextBoxCache { get; set; }
		internal string ImageId { get; set; }
		internal Excel2007.XLSX.ImageHolder ImageHolder { get; set; }

		// x:ClientData
		internal ST_ObjectType ObjectType { get; set; }
		internal bool? MoveWithCells { get; set; }
		internal bool? SizeWithCells { get; set; }
		internal bool? Visible { get; set; }
		internal int? Row { get; set; }
		internal int? Column { get; set; }
		internal bool? RowHidden { get; set; }
		internal bool? ColHidden { get; set; }
		internal bool? AutoFill { get; set; }
		internal bool? AutoLine { get; set; }
		internal bool? AutoPict { get; set; }
		internal ST_CF? CF { get; set; }
		internal int? Checked { get; set; }
		internal bool? DefaultSize { get; set; }
		internal int? DropLines { get; set; }
		internal string DropStyle { get; set; }
		internal int? Dx { get; set; }
		internal bool? FirstButton { get; set; }
		internal string FmlaLink { get; set; }
		internal Formula FmlaMacro { get; set; }
		internal string FmlaRange { get; set; }
		internal int? Inc { get; set; }
		internal string LCT { get; set; }
		internal bool? MapOCX { get; set; }
		internal int? Max { get; set; }
		internal int? Min { get; set; }
		internal bool? NoThreeD { get; set; }
		internal int? Page { get; set; }
		internal bool? PrintObject { get; set; }
		internal int Sel { get; set; }
		internal string SelType { get; set; }
		internal string TextHAlign { get; set; }
		internal string TextVAlign { get; set; }
		internal int? Val { get; set; }

		/// <summary>
		/// The x:Anchor values: left column, its offset in pixels, top row, its offset, right
		/// column, its offset, bottom row, its offset.
		/// </summary>
		internal int[] AnchorData { get { return _anchorData; } }

		/// <summary>The shape the data is written for.</summary>
		internal WorksheetShape Shape { get; private set; }

		/// <summary>False where the shape or a group it is in is hidden.</summary>
		internal bool VisibleResolved
		{
			get
			{
				for (WorksheetShape shape = this.Shape; shape != null; shape = shape.Owner as WorksheetShape)
				{
					if (shape.Visible == false)
						return false;
				}
				return true;
			}
		}

		/// <summary>Takes the anchor of the shape: its corner cells and the offsets into them.</summary>
		internal void InitializeAnchorData(WorksheetShape shape)
		{
			this.Shape = shape;
			WorksheetCellAddress topLeft = shape.TopLeftCornerCellInternal;
			WorksheetCellAddress bottomRight = shape.BottomRightCornerCellInternal;
			Point topLeftOffset = shape.TopLeftCornerOffsetInternal;
			Point bottomRightOffset = shape.BottomRightCornerOffsetInternal;
			_anchorData[0] = topLeft.ColumnIndex;
			_anchorData[1] = topLeftOffset.X / TwipsPerPixel;
			_anchorData[2] = topLeft.RowIndex;
			_anchorData[3] = topLeftOffset.Y / TwipsPerPixel;
			_anchorData[4] = bottomRight.ColumnIndex;
			_anchorData[5] = bottomRightOffset.X / TwipsPerPixel;
			_anchorData[6] = bottomRight.RowIndex;
			_anchorData[7] = bottomRightOffset.Y / TwipsPerPixel;
		}
	}

	/// <summary>The o:lock element of a legacy shape or shape type.</summary>
	internal sealed class LegacyShapeLockData
	{
		internal ST_Ext? Ext { get; set; }
		internal bool? Rotation { get; set; }
		internal bool? ShapeType { get; set; }
	}

	/// <summary>The v:path element of a legacy shape or shape type.</summary>
	internal sealed class LegacyShapePathData
	{
		internal ST_ConnectType? ConnectType { get; set; }
		internal bool? ExtrusionOk { get; set; }
		internal bool? FillOk { get; set; }
		internal bool? GradientShapeOk { get; set; }
		internal bool? ShadowOk { get; set; }
		internal bool? StrokeOk { get; set; }
	}

	/// <summary>The v:stroke element of a legacy shape type.</summary>
	internal sealed class LegacyShapeStrokeData
	{
		internal ST_StrokeJoinStyle? JoinStyle { get; set; }
	}

	/// <summary>A v:shapetype element: the shared settings the shapes of a legacy drawing name by its id.</summary>
	internal sealed class LegacyShapeTypeData
	{
		internal string Id { get; set; }
		internal string Coordsize { get; set; }
		internal float? Spt { get; set; }
		internal string Path { get; set; }
		internal LegacyShapeLockData LockElement { get; set; }
		internal LegacyShapePathData PathElement { get; set; }
		internal LegacyShapeStrokeData StrokeElement { get; set; }
	}

	/// <summary>
	/// The legacy drawing of a sheet's header and footer pictures: the part's bytes, written back
	/// as they were read, and its shapes, whose pictures are written as parts again.
	/// </summary>
	internal sealed class LegacyDrawingHFInfo
	{
		internal LegacyDrawingHFInfo(byte[] vmlDocumentContent, List<LegacyShapeData> shapeData)
		{
			this.VmlDocumentContent = vmlDocumentContent;
			this.ShapeData = shapeData;
		}

		internal byte[] VmlDocumentContent { get; private set; }

		internal List<LegacyShapeData> ShapeData { get; private set; }
	}

	/// <summary>A comment read from a comments part, with the cell it belongs to, until the legacy drawing gives its shape.</summary>
	internal sealed class WorksheetCellCommentData
	{
		internal WorksheetCellCommentData(int rowIndex, short columnIndex, WorksheetCellComment comment)
		{
			this.RowIndex = rowIndex;
			this.ColumnIndex = columnIndex;
			this.Comment = comment;
		}

		internal int RowIndex { get; private set; }

		internal short ColumnIndex { get; private set; }

		internal WorksheetCellComment Comment { get; private set; }
	}
}
