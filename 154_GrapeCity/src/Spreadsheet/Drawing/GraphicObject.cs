using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.Spreadsheet.Drawing
{
	/// <summary>
	/// An abstract class representing a graphic object drawing from the package stream.
	/// </summary>
	/// <remarks>Spec: 5.7 Coordinate System DrawingML</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class GraphicObject : DrawingObject, IDrawingObject
	{
		/// <summary>
		/// A unique id (UUID) for a GraphicObject class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const string EXT_URI = "{6C91F504-AF57-461F-B734-65532B94CAE0}";

		internal abstract GrapeCity.Drawing.IVisualShape DrawShape(Workbook workbook, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Size shapeSize);

		#region DrawingObject Overrides

		protected internal virtual void DeleteCore()
		{
		}

		protected internal override DrawingObject? DuplicateCore(bool autoDetectGroupBox = true)
		{
			// The copy goes into the same worksheet drawing, and both flags are passed as false.
			return this.Clone(this.WorksheetDrawing, false, false);
		}

		/// <summary>A copy of the object for the given worksheet drawing (the flags as Clone's); kinds
		/// that own more parts (a chart: its graphic and user shapes) override it.</summary>
		private protected virtual DrawingObject DuplicateWithWorksheet(WorksheetDrawing newworksheetDrawing, bool cloneStreamData, bool unassociate)
		{
			return this.Clone(newworksheetDrawing, cloneStreamData, unassociate);
		}

		internal virtual string GetExportUri(ExportContext context)
		{
			return ""; //dummy;
		}
		#endregion


		/// <summary>
		/// Gets or sets the name of the object in the WorksheetDrawing.
		/// </summary>
		public virtual string Name
		{
			get
			{
					return _cNvPr._name;
			}
			set
			{
				_cNvPr._name = value;
				// The frame's Name setter may write back into this graphic, so the inequality
				// check stops the two names from setting each other without end.
				if (this._parent is GraphicFrame frame && frame.Name != value) 
				{
					frame.Name = value;
				}
			}
		}

		protected internal virtual void LoadFormulaBindings(bool updateText)
		{
		}

		/// <summary>
		/// Reads the graphic's own data from the frame's extension element the reader is on (a
		/// chart its associated model); a graphic that keeps none passes over it.
		/// </summary>
		internal virtual void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, Worksheet worksheet)
		{
			OpenXmlHelper.IgnoreReadingElement(reader);
		}

		/// <summary>Paints the graphic's visual (DrawShape) into the rectangle.</summary>
		protected internal override void PaintCore(Workbook workbook, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle rect)
		{
			GrapeCity.Drawing.IVisualShape visualShape = DrawShape(workbook, drawingContext, rect.Size);
			if (visualShape != null)
			{
				visualShape.Bounds = rect;
				drawingContext.DrawVisualShape(visualShape, rect);
			}
		}

		/// <summary>The tool tip the frame shows for the graphic; a chart names the part under the mouse.</summary>
		internal virtual string GetToolTipInternal(HitTestResult hitTestResult)
		{
			return GetToolTip(hitTestResult);
		}

		internal sealed override void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true)
		{
			// Deleting a graphic removes its frame, so the frame's delete path runs with the same
			// flags and the graphic goes with it.
			_parent.Delete(notifyUI, fireEvent,ungroupAuto, removeComplete);
		}

		#region IDrawingObject

        /// <summary>
        /// Empty on purpose: the frame writes the graphic into the drawing part, so the graphic
        /// itself adds no XML when saved.
        /// </summary>
        internal override void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ref int rImageId, bool isRootShape, string drawingPrefix)
        {
        }

		internal sealed override void ExportCore(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ref int rImageId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
		{
		}

		internal sealed override void ExportExtensionData(XmlWriter writer, ExportContext context)
		{
		}

		#endregion

		#region IDrawingObject properties

		/// <summary>
		/// Visibility goes to the frame when there is one; otherwise the graphic's own Visible
		/// value is used.
		/// </summary>
		bool IDrawingObject.Visible
		{
			get
			{
				if (_parent is GraphicFrame frame)
					return frame.Visible;
				return Visible;
			}
			set
			{
				if (_parent is GraphicFrame frame)
					((IDrawingObject)frame).Visible = value;
				else
					Visible = value;
			}
		}

		internal virtual ShapeType ShapeType => ShapeType.Graphic;

		/// <summary>Gets whether the rotation handle is shown; on unless a kind turns it off (a form control does).</summary>
		public virtual bool ShowRotation
		{
			get { return true; }
		}

		/// <summary>Gets or sets whether the object takes the user's input; a form control keeps its own flag.</summary>
		public virtual bool Enabled { get; set; } = true;

		/// <summary>
		/// These members cast the parent to GraphicFrame and throw InvalidCastException if the
		/// graphic is held by anything else.
		/// </summary>
		IRange IDrawingObject.BottomRightCell => ((GraphicFrame)_parent).BottomRightCell;

		IRange IDrawingObject.TopLeftCell => ((GraphicFrame)_parent).TopLeftCell;


		public virtual double Top
		{
			get { return ((GraphicFrame)_parent).Top; }
			set { ((GraphicFrame)_parent).Top = value; }
		}

		public virtual double Left
		{
			get { return ((GraphicFrame)_parent).Left; }
			set { ((GraphicFrame)_parent).Left = value; }
		}

		public virtual double Width
		{
			get { return ((GraphicFrame)_parent).Width; }
			set { ((GraphicFrame)_parent).Width = value; }
		}

		public virtual double Height
		{
			get { return ((GraphicFrame)_parent).Height; }
			set { ((GraphicFrame)_parent).Height = value; }
		}

		public virtual int ZOrderPosition
		{
			get
			{
				return ((GraphicFrame)_parent).ZOrderPosition;
			}
		}

		public int ID
		{
			get
			{
				// The stored id is cast to int, so values above int.MaxValue do not fit.
				return (int)_cNvPr._id;
			}
		}

		bool IDrawingObject.PrintObject
		{
			get => ((GraphicFrame)_parent).PrintObject;
			set => ((GraphicFrame)_parent).PrintObject = value;
		}

		public override bool Locked
		{
			get => ((GraphicFrame)_parent).Locked;
			set => ((GraphicFrame)_parent).Locked = value;
		}

		Placement IDrawingObject.Placement
		{
			get => ((GraphicFrame)_parent).Placement;
			set => ((GraphicFrame)_parent).Placement = value;
		}

		#endregion

        /// <summary>
        /// By default the picture takes the display size unchanged; subclasses may return another
        /// size.
        /// </summary>
        internal virtual GrapeCity.Drawing.Size GetPictureSize(GrapeCity.Drawing.Size displaySize)
		{
			return displaySize;
		}

	}
}
