/*
 * Wraps one graphic object, such as a chart, slicer, form control or other composite content, in a
 * worksheet drawing frame. The frame keeps its anchor, placement, name and id in step with that
 * object and passes most behaviour on to it. Lifecycle calls (delete, dispose, undo, moves between
 * drawings, name and id generation, layout) act on both the frame's base state and the wrapped
 * object, in a set order. Import reads the DrawingML frame's transform and its graphicData child,
 * whose slicer or chart element picks or builds the wrapped object; export writes the same
 * structure and lets the wrapped object fill graphicData. Painting, hit testing, sizing and
 * composite-shape calls mostly go to the wrapped object; the frame itself draws only its outline
 * and a placeholder visual while measuring.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Slicers;

using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Drawing
{
	/// <summary>
	/// Represents a chart or a table graphical object.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GraphicFrame : Shape
		, IShapeBase, IDrawingObjectContainer, GrapeCity.Spreadsheet.Drawing.ICompositeShape
	{
		/// <summary>
		/// The wrapped content. Most members use it without a null check, so it must be set through
		/// the GraphicObject property, import or a move before the frame is laid out, painted or
		/// exported.
		/// </summary>
		GraphicObject _graphicObject;
		/// <summary>Cleared when the frame is removed for good (Delete); no file reads it yet.</summary>
		internal bool IsAlive = true;

		/// <summary>
		/// The wrapped object alone decides whether a compatible bitmap is needed.
		/// </summary>
		internal override bool RequireCompatibleBitmap
		{
			get { return _graphicObject.RequireCompatibleBitmap; }
		}

		/// <summary>
		/// A null spPr is replaced with a fresh ShapeProperties(true), so every frame owns shape
		/// properties before its four connection sites are added to them.
		/// </summary>
		internal GraphicFrame(ShapeProperties spPr = null)
			: base(spPr ?? new ShapeProperties(true))
		{
			SetupConnectionSites();
		}

		/// <summary>
		/// Anchor points, anchor, placement and name are taken from the object first, so the frame
		/// starts where the object sits. The property setter then reconciles ids, and the parent
		/// link lets the object reach back to this frame.
		/// </summary>
		internal GraphicFrame(GraphicObject graphicObject, ShapeProperties spPr = null)
			: this(spPr)
		{
			_startAnchorPoint = graphicObject._startAnchorPoint;
			_endAnchorPoint = graphicObject._endAnchorPoint;
			_anchor = graphicObject._anchor;
			_placement = graphicObject._placement;
			_cNvPr._name = graphicObject._cNvPr._name;

			GraphicObject = graphicObject;
			GraphicObject._parent = this;
		}

		/// <summary>
		/// The ref local makes each Add act on the stored _connectionSites field itself rather than
		/// on a copy, which matters if its type is a value type.
		/// </summary>
		void SetupConnectionSites()
		{
			ref var sites = ref ShapeProperties._connectionSites;
			sites.Add(new ConnectionSite(
				(ushort)65526,
				(ushort)65527,
				(ushort)65531));
			sites.Add(new ConnectionSite(
				(ushort)65522,
				(ushort)65532,
				(ushort)65528));
			sites.Add(new ConnectionSite(
				(ushort)65520,
				(ushort)65527,
				(ushort)65529));
			sites.Add(new ConnectionSite(
				0d,
				(ushort)65530,
				(ushort)65528));
		}

		/// <summary>
		/// The frame's own bindings load first, then the wrapped object's, with the same updateText
		/// flag.
		/// </summary>
		internal override void LoadFormulaBindings(bool updateText)
		{
			base.LoadFormulaBindings(updateText);
			GraphicObject.LoadFormulaBindings(updateText);
		}

		public override bool IsSupportedText()
		{
			return false;
		}

		/// <summary>
		/// Gets the type of this shape.
		/// </summary>
		public override ShapeType Type
		{
			// The shape type is read from the wrapped object, so a frame reports itself as a
			// chart, slicer and so on; DeleteExternalVariables depends on this.
			get { return GraphicObject.ShapeType; }
		}

		/// <summary>Gets the worksheet of the frame's drawing.</summary>
		internal Worksheet Worksheet => WorksheetDrawing.Worksheet;

		public GraphicObject GraphicObject
		{
			get { return _graphicObject; }
			// Reconciles names and ids between the frame and the new object. For the name, an
			// empty object name takes the frame's Name; otherwise the frame adopts the object's
			// name through the Name setter. For the id, a nonzero object id wins, and a zero id is
			// filled from the frame. Example: a frame "Chart 1", id 5, given an object with name
			// "" and id 0 leaves both as "Chart 1", id 5; an object "Slicer A", id 9, renames the
			// frame to "Slicer A" with id 9.
			internal set
			{
				_graphicObject = value;
				if (Name != _graphicObject._cNvPr._name)
				{
					if (string.IsNullOrEmpty(_graphicObject._cNvPr._name))
						_graphicObject._cNvPr._name = Name;
					else
						Name = _graphicObject._cNvPr._name;
				}

				if (_cNvPr._id != _graphicObject._cNvPr._id)
				{
					if (_graphicObject._cNvPr._id != 0)
						_cNvPr._id = _graphicObject._cNvPr._id;
					else
						_graphicObject._cNvPr._id = _cNvPr._id;
				}
			}
		}

		/// <summary>
		/// The frame accepts any placement, whatever the wrapped content.
		/// </summary>
		internal override bool AcceptPlacement(Placement placement)
		{
			return true;
		}

		DrawingObject IDrawingObjectContainer.Object
		{
			get { return _graphicObject; }
		}

		/// <summary>
		/// Undo reaches the content only when the wrapped object is itself composite; otherwise the
		/// call does nothing.
		/// </summary>
		void ICompositeShape.Undo(object undoItem)
		{
			if (_graphicObject is ICompositeShape cs)
				cs.Undo(undoItem);
		}

		/// <summary>
		/// A slicer with a non-empty caption uses that caption as the prefix for generated names;
		/// every other case uses the base prefix.
		/// </summary>
		internal override string GetPrefixName(Worksheet worksheet)
		{
			if (_graphicObject is Slicer slicer && !string.IsNullOrEmpty(slicer.Caption))
			{
				return slicer.Caption;
			}

			return base.GetPrefixName(worksheet);
		}

		/// <summary>
		/// Renames the wrapped object, not the frame. For a slicer in a workbook that has slicer
		/// caches, a name rejected by CanCreateSlicerName aborts with no change, and an accepted
		/// name goes through slicer.Name. When the workbook has no caches, the name falls through
		/// to the final raw assignment. A chart also renames its associated object.
		/// </summary>
		void IDrawingObjectContainer.UpdateName(WorksheetDrawing sender, string name)
		{
			bool success = false;

			if (_graphicObject is Slicer slicer)
			{
				var slicerCaches = sender.Worksheet._workbook._slicerCaches;
				if (slicerCaches != null)
				{
					if (!slicerCaches.CanCreateSlicerName(name))
						return;

					slicer.Name = name;
					success = true;
				}
			}
			else if (_graphicObject is ChartObject co)
			{
				co._cNvPr._name = name;
				if (co.AssociatedObject != null)
					co.AssociatedObject.UpdateName(name);
			}

			// success is set only on the accepted-slicer path, so charts and every other kind end
			// with the raw name assignment.
			if (!success)
				_graphicObject._cNvPr._name = name;
		}

		/// <summary>
		/// Gets or sets the name of the drawing.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "value", Justification = "Fine with keyword names.")]
		public override string Name
		{
			get { return base.Name; }
			// Writes the name to both the frame and the wrapped object, which keeps the two names
			// equal after any rename through this property.
			set
			{
				base.Name = value;
				_graphicObject._cNvPr._name = value;
			}
		}

		internal override void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
		{
			// Runs only on a real change of drawing: the frame's base first, then the wrapped
			// object, with the same group-box flag.
			if (WorksheetDrawing != value)
			{
				base.SetWorksheetDrawing(value, autoDetectGroupBox);
				GraphicObject.SetWorksheetDrawing(value, autoDetectGroupBox);
			}
		}

		/// <summary>
		/// Determines whether the rotation of shape is displayed.
		/// </summary>
		public override bool ShowRotation
		{
			get { return false; }
		}

		/// <summary>
		/// Determines whether the shape can be rotated.
		/// </summary>
		public override bool CanRotate
		{
			// Rotation is never offered for a frame; the setter discards any value.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Determines whether the text editing is enabled in shape.
		/// </summary>
		public override bool? CanEditText
		{
			// Text editing is likewise fixed off, and assignments are ignored.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets whether it is supported to interact with the selection.
		/// </summary>
		public override bool IsSelectedInteractionSupported
		{
			get { return true; }
		}

		internal override void Dispose()
		{
			// Base resources are released before the wrapped object's.
			base.Dispose();

			_graphicObject.Dispose();
		}

		internal override void OnBeforeUndoing()
		{
			// Only the wrapped object is prepared for undo; the base hook is not called.
			this._graphicObject.OnBeforeUndoing();
		}

		internal override void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true)
		{
			// Only a complete removal marks the frame as no longer alive; a partial one leaves it
			// alive.
			if (removeComplete)
			{
				IsAlive = false;
			}

			// The UI is notified before the content is torn down, which is why the base Delete
			// below is later called with notifyUI false.
			if (notifyUI)
				NotifyUI(false, true, true);

			// A form control deletes itself; every other object except the auto-ungroup chart case
			// goes through DeleteCore.
			if (_graphicObject is Control control)
				control.Delete(true, true);
			else if (_graphicObject is ChartObject chart && ungroupAuto == false
				&& chart.AssociatedObject == null)
			{
				// This is autoungroup case for which we do not delete external variables of defined names.
				chart.DetachFromCalcEngine();
			}
			else
				this._graphicObject.DeleteCore();

			// The base removal runs only while the frame is still attached to a drawing.
			if (WorksheetDrawing != null)
				base.Delete(false, fireEvent, ungroupAuto, removeComplete);
		}

		internal override void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
		{
			var type = Type;
			// Only chart frames hold external variables. The cast is valid because Type comes from
			// the wrapped object's ShapeType.
			if (type == ShapeType.Chart)
				((ChartObject)this._graphicObject).DeleteExternalVariables(keepFormula, removeComplete);
		}

		internal override void Remove(DrawingObject drawingObject)
		{
			_graphicObject.Remove(drawingObject);
		}

		void ICompositeShape.Remove(IShape shape, bool keepName, bool checkDependency)
		{
			if (_graphicObject is ICompositeShape cs)
				cs.Remove(shape, keepName, checkDependency);
		}

		internal override void OnBeforeMoveToOtherWorkbook(Workbook workbook)
		{
			_graphicObject.OnBeforeMoveToOtherWorkbook(workbook);
		}

		internal override DrawingObject OnBeforeMoveTo(WorksheetDrawing targetWorksheetDrawing)
		{
			// The base prepares first. The wrapped object may return a replacement, which is
			// stored directly in the field, so the setter's name and id reconciliation and the
			// parent assignment do not run here.
			base.OnBeforeMoveTo(targetWorksheetDrawing);
			_graphicObject = (GraphicObject)GraphicObject.OnBeforeMoveTo(targetWorksheetDrawing);
			return this;
		}

		internal override void GenerateNameID(WorksheetDrawing targetWorksheetDrawing)
		{
			// The wrapped object generates the name and id, and the frame then copies both, so the
			// object is the source for the pair.
			_graphicObject.GenerateNameID(targetWorksheetDrawing);

			_cNvPr._name = _graphicObject.Name;
			_cNvPr._id = _graphicObject._cNvPr._id;
		}

		internal override void ResetNameId(bool includeId = true)
		{
			// The wrapped object is reset before the frame's base.
			_graphicObject.ResetNameId(includeId);
			base.ResetNameId(includeId);
		}

		internal override void ResetId()
		{
			_graphicObject.ResetId();
			base.ResetId();
		}
        #region Import/Export

        /// <summary>
        /// Handles one child element of the frame. An xfrm element goes to the transform and
        /// returns at once. A graphic element falls through to the loop below. Any other element
        /// returns without reading further.
        /// </summary>
        private protected override void ImportCore(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet sheet)
        {
            var name = reader.LocalName;
            if (name == "xfrm")
            {
                ShapeProperties._transform2D.Import(reader, context.UnitConverter);
                return;
            }
            else if (name == "graphic")
            {
            }
            else return;

            // Scans the children of graphic. A graphicData element with content is read; any other
            // child is skipped whole. The first EndElement at this level is graphic's own end and
            // finishes the import.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "graphicData")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                // The graphicData uri is read before its children, because it
                                // decides which kind of chart a chart child becomes.
                                var uri = reader.GetAttribute("uri");
                                bool endOfGraphicData = false;
                                // Each child handler leaves the reader at its element's end, so
                                // the first EndElement seen here closes graphicData.
                                while (!endOfGraphicData && reader.Read())
                                {
                                    switch (reader.NodeType)
                                    {
                                        case XmlNodeType.Element:
                                            switch (reader.LocalName)
                                            {
                                                case "slicer":
                                                    // Only a slicer in the 2010 slicer namespace is
                                                    // taken; one in any other namespace is skipped.
                                                    if (reader.NamespaceURI !=
                                                        "http://schemas.microsoft.com/office/drawing/2010/slicer")
                                                    {
                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                        break;
                                                    }

                                                    // A slicer already known to the workbook's caches by
                                                    // this name is reused. Otherwise a new slicer is
                                                    // imported and kept only if it resolved a cache or a
                                                    // cache name. If neither is found, the frame keeps
                                                    // whatever object it already had.
                                                    string slicerName = reader.GetAttribute("name");
                                                    SlicerCaches slicerCaches = sheet._workbook._slicerCaches;
                                                    Slicer slicer = slicerCaches == null ? null : slicerCaches.GetSlicer(slicerName);
                                                    GraphicObject drawing = slicer;
                                                    if (drawing == null)
                                                    {
                                                        Slicer chartSlicer = new Slicer();
                                                        chartSlicer.Import(reader, context.UnitConverter, sheet);
                                                        if (chartSlicer._slicerCache != null || chartSlicer._slicerCacheName != null)
                                                            drawing = chartSlicer;
                                                    }
                                                    if (drawing != null)
                                                    {
                                                        drawing._parent = this;
                                                        GraphicObject = drawing;
                                                    }
                                                    break;
                                                case "chart":
                                                    {
                                                        // The flag is read now because importing the chart
                                                        // moves the reader.
                                                        var isEmptyElement = reader.IsEmptyElement;

                                                        // When graphicData had no uri, the chart element's
                                                        // own namespace decides the kind: the 2014 chartex
                                                        // namespace builds a ChartObjectEx, the 2006 chart
                                                        // namespace a ChartObject, and any other namespace
                                                        // builds nothing.
                                                        if (uri == null)
                                                            uri = reader.NamespaceURI;
                                                        var isChartEx = uri == "http://schemas.microsoft.com/office/drawing/2014/chartex";
                                                        if (isChartEx ||
                                                            uri == "http://schemas.openxmlformats.org/drawingml/2006/chart")
                                                        {
                                                            string relId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
                                                            // With no relationship id, the chart is defined
                                                            // inline. It is set up on the given sheet, or on the
                                                            // context's worksheet when sheet is null, filled
                                                            // from the element's content if there is any, and
                                                            // adopted only if it ended with an associated
                                                            // object.
                                                            if (string.IsNullOrEmpty(relId))
                                                            {
                                                                ChartObject chartObject = new ChartObject();
                                                                chartObject._parent = this;
                                                                chartObject.InitChart(sheet == null
                                                                    ? context.Worksheet
                                                                    : sheet);
                                                                if (!isEmptyElement)
                                                                    chartObject.Import(reader, packagePart, context,
                                                                        sheet);
                                                                chartObject.Data = relId;
                                                                if (chartObject.AssociatedObject != null)
                                                                {
                                                                    GraphicObject = chartObject;
                                                                }
                                                                break;
                                                            }

                                                            // With a relationship id, the chart's package part
                                                            // is resolved from the drawing part's relationships
                                                            // and loaded by the shared chart reader into a new
                                                            // chart object, which is then adopted.
                                                            var chartReader =
                                                                context._xlsxReader
                                                                    .GetExplicitPackagePartReader<ChartReader>();
                                                            var chartPart =
                                                                PackagePartReaderBase.GetPackagePartFromRelationship(
                                                                    packagePart, relId);
                                                            var chartObject2 = isChartEx
                                                                ? (ChartObject)new ChartObjectEx()
                                                                : new ChartObject();
                                                            chartObject2._parent = this;
                                                            chartReader.Load(chartPart, context, chartObject2);
                                                            GraphicObject = chartObject2;
                                                        }

                                                        // After the chart is handled, a non-empty chart
                                                        // element is skipped to its end so the loop stays at
                                                        // the graphicData level.
                                                        if (isEmptyElement)
                                                            break;

                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                    }
                                                    break;
                                                case "extLst":
                                                    ImportExtLst(reader, packagePart, context, sheet);
                                                    break;
                                                default:
                                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                            }
                                            break;
                                        case XmlNodeType.EndElement:
                                            endOfGraphicData = true;
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        }

                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }


        private void ImportExtLst(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet sheet)
        {
            // Passes the one extension with the matched uri to the wrapped object's Import and
            // skips every other ext. It therefore needs a wrapped object created by an earlier
            // slicer or chart child. It returns at the first EndElement it meets.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (reader.LocalName != "ext")
                                break;

                            string uri = reader.GetAttribute("uri");
                            if (uri == "{6C91F504-AF57-461F-B734-65532B94CAE0}")
                            {
                                _graphicObject.Import(reader, packagePart, context, sheet);
                            }
                            else
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// The wrapped object answers when present; the base answers only for an empty frame.
        /// </summary>
        internal override bool IsAlternatingContentSupported(out string nsPrefix, out string @namespace)
        {
            var graphicObject = GraphicObject;
            if (graphicObject != null)
                return graphicObject.IsAlternatingContentSupported(out nsPrefix, out @namespace);

            return base.IsAlternatingContentSupported(out nsPrefix, out @namespace);
        }

        /// <summary>
        /// Whether the frame is written at all is left entirely to the wrapped object.
        /// </summary>
        internal override bool CanExport(ExportContext context)
        {
            return GraphicObject.CanExport(context);
        }

        // Sample from ECMA/29500-1:3 Standardization Effort July 2008
        // <xdr:graphicFrame macro="">
        //<xdr:nvGraphicFramePr>
        //<xdr:cNvPr id="11" name="Chart 10"/>
        //<xdr:cNvGraphicFramePr/>
        //<xdr:xfrm>
        //<a:off y="0" x="0"/>
        //<a:ext cx="0" cy="0"/>
        //</xdr:xfrm>
        //<a:graphic>
        //<a:graphicData
        //uri="http://schemas.openxmlformats.org/drawingml/2006/chart">
        //<c:chart r:id="rId1"/>
        //</a:graphicData>
        //</a:graphic>
        //</xdr:graphicFrame>
        internal override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context,
            ref int rId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
        {
            // A clipboard copy that may go out as a picture is written through the base shape
            // export as a rectangle. The auto shape type is swapped only for that call and
            // restored afterwards, so the caller's shape properties are unchanged.
            if (context._clipboard && ClipboardCutShapeCommand.CanExportAsPicture(this))
            {
                // Causes the chart as a picture
                var prevValue = shapeProperties._autoShapeType;
                shapeProperties._autoShapeType = AutoShapeType.Rectangle;
                base.ExportCore(writer, packagePart, context, ref rId, shapeProperties, isRootShape, drawingPrefix);
                shapeProperties._autoShapeType = prevValue;
                return;
            }

            // Writes graphicFrame with its optional macro and published attributes, then the
            // non-visual properties, the transform and the graphic element.
            writer.WriteStartElement(drawingPrefix, "graphicFrame", null);
            
            if (!string.IsNullOrEmpty(_macro))
                writer.WriteAttributeString("macro", _macro);

            if (_published)
                writer.WriteAttributeString("fPublished", "1");

            writer.WriteStartElement(drawingPrefix, "nvGraphicFramePr", null);

            _cNvPr.Export(writer, packagePart, this, ref rId, drawingPrefix);

            writer.WriteStartElement(drawingPrefix, "cNvGraphicFramePr", null);
            // The locks value is cast for the test; any nonzero flag writes a graphicFrameLocks
            // element, and zero writes an empty cNvGraphicFramePr.
            if ((ushort)(_locks) != 0)
            {
                ExportLocks(writer, "graphicFrameLocks", _locks);
            }

            writer.WriteEndElement();
            writer.WriteEndElement();

            // The transform comes from the shapeProperties argument, not from the frame's own
            // properties, so the caller chooses which transform is written.
            shapeProperties._transform2D.Export(writer, context.UnitConverter, drawingPrefix);

            writer.WriteStartElement("a", "graphic", null);
            writer.WriteStartElement("a", "graphicData", null);

            // A null or empty uri from the wrapped object leaves graphicData without a uri
            // attribute. The wrapped object then writes its own content, and rId advances by
            // reference as it adds relationships.
            string uri = GraphicObject.GetExportUri(context);
            if (!string.IsNullOrEmpty(uri))
                writer.WriteAttributeString("uri", uri);
            this.GraphicObject.Export(writer, packagePart, context, ref rId, isRootShape, drawingPrefix);
            // Three end elements close graphicData, graphic and graphicFrame, in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Calculates the layout.
        /// </summary>
        /// <param name="childDrawingObj">The drawing object for which the rect is to be calculated</param>
        public override Rectangle CalculateRect(IDrawingContext context, DrawingObject childDrawingObj, Rectangle rect, double zoomFactor = 1d)
        {
            var go = GraphicObject;
            // The wrapped object gets the frame's rectangle unchanged; any deeper child's
            // rectangle is computed by the wrapped object.
            if (go == childDrawingObj)
                return rect;

            return go.CalculateRect(context, childDrawingObj, rect, zoomFactor);
        }


        internal override void Select(Shape shape)
        {
            // A composite object selects the given child; otherwise the base selection runs. In
            // both cases the frame is marked selected.
            if (_graphicObject is ICompositeShape mc)
                mc.Select(shape);
            else
                base.Select(shape);

            Selected = true;
        }

        void ICompositeShape.Select(IShape shape)
        {
            Select((Shape)shape);
        }

        /// <summary>
        /// Paints the shape.
        /// </summary>
        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // The content is painted first. The frame draws its own outline only when the wrapped
            // object reports that it drew no border.
            _graphicObject.PaintCore(workbook, drawingContext, rect);

            if (!_graphicObject.PaintBorder(workbook, drawingContext, rect))
                PaintBorder(workbook, drawingContext, rect);
        }

        internal override bool PaintBorder(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // Draws an outline only, with no fill, using the pen from the frame's shape properties
            // and the workbook theme. This needs the frame to be attached to a worksheet drawing,
            // and the method always reports that a border was drawn.
            var worksheetShapes = WorksheetDrawing;
            var theme = worksheetShapes.Worksheet._workbook.Theme;
            var pen = ShapeProperties.GetOutlinePen(this, theme);

            drawingContext.DrawRectangle(null, pen, rect);
            return true;
        }

        internal override Size GetPictureSize(Size displaySize)
        {
            return _graphicObject.GetPictureSize(displaySize);
        }

        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            // A stale layout is rebuilt for this frame before the wrapped object hit-tests, so the
            // test uses current positions.
            if (!IsCachedLayout)
                WorksheetDrawing.PerformLayout(false, this);
            return _graphicObject.HitTest(context, x, y, rect, zoomFactor);
        }

        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            // The base layout update runs first and refreshes the frame's anchors. Those anchors
            // are copied to the wrapped object before it recomputes its own layout.
            base.OnLayoutChanged(applyDisplayFormulas, changeByRowColumn);
            UpdateGraphicObjectInfo();
            _graphicObject.OnLayoutChanged(applyDisplayFormulas, changeByRowColumn);
        }

        /// <summary>
        /// Copies the frame's anchor points, anchor and placement onto the wrapped object, the
        /// reverse of the copy made in the constructor.
        /// </summary>
        internal void UpdateGraphicObjectInfo()
        {
            _graphicObject._endAnchorPoint = _endAnchorPoint;
            _graphicObject._startAnchorPoint = _startAnchorPoint;
            _graphicObject._anchor = _anchor;
            _graphicObject._placement = _placement;
        }

        internal override void DuplicateShareObjects()
        {
            // Shared objects are duplicated for the wrapped object before the frame's base.
            _graphicObject.DuplicateShareObjects();
            base.DuplicateShareObjects();
        }

        protected internal override DrawingObject DuplicateCore(bool autoDetectGroupBox = true)
        {
            // A null duplicate of the wrapped object aborts the whole duplicate.
            var graphicObject = (GraphicObject)_graphicObject.Duplicate();
            if (graphicObject == null)
                return null;


            var wd = WorksheetDrawing;
            // The constructor first takes the duplicate's anchor and name. CopyToBase then
            // overwrites them with this frame's anchor, naming data, shape properties and client
            // data. ResetNameId and GenerateNameID then give the result a fresh name and id in the
            // same drawing.
            var result = new GraphicFrame(graphicObject);
            CopyToBase(result);
            result.ResetNameId();
            result.GenerateNameID(wd);
            // A frame inside a group is added to the same parent. Otherwise it is appended to the
            // drawing (-1) and bound to it. Formula bindings are loaded only after the result is
            // placed.
            if (_parent != null)
            {
                _parent.AddChild(result, -1);
            }
            else
            {
                wd.Add(result, -1, autoDetectGroupBox: false);
                result.SetWorksheetDrawing(wd, true);
            }
            result.LoadFormulaBindings(true);
            return result;
        }

        internal override void CopyTo(Shape other, bool direct = false)
        {
            // After the base copy, a frame target also receives a copy of the wrapped object, made
            // against this frame's own drawing.
            base.CopyTo(other, direct);
            if (other is GraphicFrame gf)
                CopyToCore(gf, WorksheetDrawing);
        }

        internal override DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
        {
            var result = new GraphicFrame();

            // Returns null when the wrapped object cannot be copied into the target drawing.
            return CopyToCore(result, targetWorksheetDrawing) ? result : null;
        }

        bool CopyToCore(GraphicFrame target, WorksheetDrawing targetWorksheetDrawing)
        {
            CopyToBase(target);

            // Assigning through the property reconciles name and id with the copy. A null copy
            // returns false and leaves the target with only its base state.
            target.GraphicObject = (GraphicObject)_graphicObject.Copy(targetWorksheetDrawing);
            if (target.GraphicObject == null)
                return false;

            // The frame's name is then forced to the copy's name, and the copy's parent is pointed
            // at the new frame.
            target._cNvPr._name = target.GraphicObject.Name;
            target.GraphicObject._parent = target;
            return true;
        }

        private protected override DrawingObject CloneCore(WorksheetDrawing sheetDrawings, bool forSheetCopy, bool forAddInsert)
        {
            GraphicFrame target = new GraphicFrame();
            CopyToBase(target);
            // Same pattern as CopyToCore, but uses Clone with the sheet-copy and insert flags; a
            // failed clone of the wrapped object makes the whole clone null.
            target.GraphicObject = (GraphicObject)_graphicObject.Clone(sheetDrawings, forSheetCopy, forAddInsert);
            if (target.GraphicObject == null)
                return null;

            target._cNvPr._name = target.GraphicObject.Name;
            target.GraphicObject._parent = target;
            return target;
        }

        void CopyToBase(GraphicFrame target)
        {
            // Copies position and naming data as they are, while the shape properties are cloned,
            // so the target's later style changes do not edit this frame's properties.
            target._endAnchorPoint = _endAnchorPoint;
            target._startAnchorPoint = _startAnchorPoint;
            target._anchor = _anchor;
            target._placement = _placement;

            target._cNvPr = _cNvPr;
            target.ShapeProperties = (ShapeProperties)ShapeProperties.Clone(false);
            target._clientData = _clientData;
        }

        private protected override void InflatePaintingRectangleCore(ref Rectangle r)
        {
            // The frame always allows inflation, but the amount is decided by the wrapped object.
            _graphicObject.InflatePaintingRectangle(ref r);
        }

        private protected override bool CanInflatePaintingRectangle()
        {
            return true;
        }

        int GrapeCity.Spreadsheet.Drawing.ICompositeShape.Count
        {
            // When the wrapped object is not composite, the frame acts as an empty composite:
            // Count is 0, the indexer returns null, ContainsSelectedChild is false,
            // GetSelectedChilds returns null, and Add, Resize, Move and Deselect do nothing.
            get { return (_graphicObject as ICompositeShape)?.Count ?? 0; }
        }

        IShape GrapeCity.Spreadsheet.Drawing.ICompositeShape.this[int index]
        {
            get { return (_graphicObject as ICompositeShape)?[index]; }
        }

        bool GrapeCity.Spreadsheet.Drawing.ICompositeShape.ContainsSelectedChild()
        {
            return (_graphicObject as ICompositeShape)?.ContainsSelectedChild() == true;
        }

        Shape[] GrapeCity.Spreadsheet.Drawing.ICompositeShape.GetSelectedChilds()
        {
            return (_graphicObject as ICompositeShape)?.GetSelectedChilds();
        }

        void GrapeCity.Spreadsheet.Drawing.ICompositeShape.Paint(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // The content is clipped to the rectangle, and the clip is restored before the border
            // is drawn, so the border is not cut by it. The PaintBorder result is ignored here, so
            // unlike PaintCore no fallback frame outline is drawn.
            var save = drawingContext.IntersectClip(rect);
            var mc = _graphicObject as ICompositeShape;
            if (mc != null)
                mc.Paint(workbook, drawingContext, rect);
            else
                _graphicObject.PaintCore(workbook, drawingContext, rect);
            drawingContext.RestoreClip(save);
            _graphicObject.PaintBorder(workbook, drawingContext, rect);
        }

        void GrapeCity.Spreadsheet.Drawing.ICompositeShape.Add(IShape shape, int zOrder)
        {
            if (_graphicObject is ICompositeShape cs)
                cs.Add(shape, zOrder);
        }

        void GrapeCity.Spreadsheet.Drawing.ICompositeShape.Resize(Shape shape, Rectangle r, bool skipValidation)
        {
            if (_graphicObject is ICompositeShape cs)
                cs.Resize(shape, r, skipValidation);
        }

        void GrapeCity.Spreadsheet.Drawing.ICompositeShape.Move(IShape shape, double dx, double dy, bool skipValidation)
        {
            if (_graphicObject is ICompositeShape cs)
                cs.Move(shape, dx, dy, skipValidation);
        }

        string GrapeCity.Spreadsheet.Drawing.ICompositeShape.Name
        {
            get { return Name; }
        }

        void GrapeCity.Spreadsheet.Drawing.ICompositeShape.Deselect(bool remove, bool recursive)
        {
            if (_graphicObject is ICompositeShape cs)
                cs.Deselect(remove, recursive);
        }

        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size controlSize)
        {
            // An empty or negative size draws nothing.
            if (controlSize.Width <= 0 || controlSize.Height <= 0) return null;

            // While measuring, a kept visual of the same size that suits this context is reused.
            // Otherwise a new one is made with a plain rectangle geometry, filled and stroked from
            // the frame's painting properties when shape properties exist. The wrapped content
            // itself is drawn only outside measurement.
            if (drawingContext.IsMeasuring)
            {
                var shp = GetKeptVisualShape(drawingContext, controlSize);
                if (shp == null)
                {
                    var vs = CreateEmptyVisualShape(drawingContext, controlSize);
                    if (_shapeProperties != null)
                    {
                        Brush fill;
                        Pen stroke;
                        GrapeCity.Drawing.Effects.Effect[] effects;
                        GetPaintingProperties(workbook, out fill, out stroke, out effects);

                        vs.Fill = fill;
                        vs.Stroke = stroke;
                        vs.Effects = effects;

                        var geometry = vs.CreateGeometry(true);
                        GrapeCity.Spreadsheet.Helpers.DrawingHelper.DrawRectangle(geometry, 0, 0, controlSize.Width, controlSize.Height);
                    }
                    shp = vs;
                }

                return shp;
            }

            return _graphicObject.DrawShape(workbook, drawingContext, controlSize);
        }

        /// <summary>The kept visual while its size and the context still fit it (GetOrDrawShape's test), else null.</summary>
        private IVisualShape GetKeptVisualShape(IDrawingContext drawingContext, Size size)
        {
            var visualShape = VisualElement;
            if (visualShape != null && visualShape.Bounds.Width == size.Width && visualShape.Bounds.Height == size.Height && visualShape.IsCompatible(drawingContext))
                return visualShape;
            return null;
        }

        /// <summary>A new, empty visual of the frame at <paramref name="size"/>.</summary>
        private IVisualShape CreateEmptyVisualShape(IDrawingContext drawingContext, Size size)
        {
            return drawingContext.CreateVisualShape(this, size);
        }

        /// <summary> 
        /// Indicates whether an optional, visual representation of the resized shape should be rendered. 
        /// </summary> 
        public override bool ShowResizingPreview() => true;

        internal override void ResetDrawingCache()
        {
            // Both the frame's cache and the wrapped object's cache are cleared.
            base.ResetDrawingCache();
            _graphicObject.ResetDrawingCache();
        }

        /// <summary>
        /// Gets a <see cref="String"/> containing the tool tip for this drawing object.
        /// </summary>
        /// <returns>
        /// The <see cref="String"/> containing the tool tip for the drawing object.
        /// </returns>
        public override string GetToolTip(HitTestResult hitTestResult)
        {
            return _graphicObject.GetToolTipInternal(hitTestResult);
        }

        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            // Style matching works on the chart-area element. With keepCustomSettingsOnly the
            // result is used as is, even when null. Otherwise a null result is replaced by the
            // chart's applied style for the frame. The text body follows the same call, with no
            // fallback.
            var spPr = chartObject.ClearToMatchStyle(_shapeProperties, ChartElement.ChartArea, keepCustomSettingsOnly);
            if (keepCustomSettingsOnly)
            {
                _shapeProperties = spPr;
            }
            else
            {
                // Delete all custom settings and apply the applied style.
                _shapeProperties = (spPr != null) ? spPr : chartObject.GetAppliedChartStyleGraphicFrame();
            }
            _txBody = chartObject.ClearToMatchStyle(_txBody, ChartElement.ChartArea, keepCustomSettingsOnly);
        }

        internal void ReplaceChartStyleColor(ChartObject chartObject)
        {
            // Colours are replaced only when the frame has shape properties of its own.
            if (_shapeProperties != null)
                ChartHelper.ReplaceChartStyleColor(_shapeProperties,
                    chartObject.GetChartElementSpPr(ChartElement.ChartArea), chartObject.ColorStyle);
        }

        internal void ApplyChartStyle(ChartObject chartObject)
        {
            // Replaces the frame's shape properties and its text body with the chart's applied
            // chart-area style.
            ShapeProperties = chartObject.GetAppliedChartStyleGraphicFrame();
            _txBody = chartObject.GetChartElementTextDocument(ChartElement.ChartArea);
        }

        public override Shape[] GetSelectionShapes()
        {
            // Only chart frames report selection shapes. A chart's main shape takes priority over
            // its sub-shapes, and null means nothing is selected.
            var co = _graphicObject as ChartObject;
            if (co != null)
            {
                Shape mainShape;
                Shape[] subShapes;
                co.GetSelectionShapes(co.SelectedElement, out mainShape, out subShapes);
                if (mainShape != null)
                    return new Shape[] { mainShape };
                else if (subShapes != null)
                    return subShapes;
            }

            return null;
        }
    }
}
