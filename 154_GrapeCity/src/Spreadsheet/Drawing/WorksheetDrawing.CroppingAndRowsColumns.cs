/*
 * Runs picture cropping sessions and keeps drawing objects anchored correctly when cells, rows or
 * columns are inserted, removed, moved, copied or cleared. StartCropping makes a faded grey copy
 * of the target picture to act as a backdrop. It records the target, the backdrop and the object
 * id and name counters in a ShapeEditingData record, and StopCropping restores those counters and
 * discards the record. AdjustPicture turns the dragged frame and backdrop rectangles into crop
 * fractions on the picture's image brush. Each row, column or range handler passes one callback
 * (AdjustFor*, CopyDrawingObject or DeleteClearedObject) to ManipulateDrawingObjects; these
 * callbacks rewrite anchor rows or columns according to the object's placement and re-register it
 * in the spatial index.
 */
namespace GrapeCity.Spreadsheet.Drawing {
using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using _ = GrapeCity.CalcEngine;

/// <summary>
/// Provides the properties that specify the attributes of a Worksheet Drawing.
/// </summary>
public partial class WorksheetDrawing: GrapeCity.Spreadsheet.Charts.IChartObjects, IShapes, IPictures,
GrapeCity.Spreadsheet.FormControls.IButtons, GrapeCity.Spreadsheet.FormControls.IDropDowns, GrapeCity.Spreadsheet.FormControls.ICheckBoxes, GrapeCity.Spreadsheet.FormControls.ISpinners,
GrapeCity.Spreadsheet.FormControls.IListBoxes, GrapeCity.Spreadsheet.FormControls.IOptionButtons, GrapeCity.Spreadsheet.FormControls.IGroupBoxes, GrapeCity.Spreadsheet.FormControls.ILabels, GrapeCity.Spreadsheet.FormControls.IScrollBars,
 GrapeCity.Spreadsheet.Slicers.ISlicers
{
    /// <summary>
    /// Starts cropping.
    /// </summary>
    /// <param name="picture">Specifies the target picture.</param>
    /// <param name="isRightToLeft">Specifies the right-to-left painting.</param>
    public void StartCropping(IPicture picture, bool isRightToLeft = false) {
            // Calling this while a crop session is already active returns at once, so the current
            // backdrop and editing data are kept rather than rebuilt.
            if (this.ShapeEditingData != null && this.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.CroppingPicture) {
                return;
            }
            Picture targetPicture = ((Picture)(picture));
            // Cropping works on a selected picture, so an unselected target first becomes the only
            // selected shape.
            if (!targetPicture.Selected) {
                Shape[] shapes = new Picture[] {targetPicture};
                this.Select(shapes);
            }
            targetPicture.NotifyUI(false, true);
            // The object id and name-index counters are saved here because making the backdrop
            // below can use up new ids and names; StopCropping copies these saved values back,
            // which undoes that use when the session ends.
            ShapeEditingData shapeEditingData = this.ShapeEditingData = this.CreateShapeEditingData(GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.CroppingPicture);
            shapeEditingData._lastestDrawingObjectId = _lastestDrawingObjectId;
            shapeEditingData._latestDrawingObjectNameIndex = _latestDrawingObjectNameIndex;
            shapeEditingData._targetPicture = targetPicture;
            shapeEditingData.Shape = targetPicture;

            //Check if targetPicture is a Chart Picture.
            Shape chartShape = targetPicture.FindChartShape(false);
            Picture sourceImage;
            if (chartShape != null) {
                Charts.ChartObject chartObject = (Charts.ChartObject)(((GraphicFrame)(object)chartShape).GraphicObject);
                sourceImage = chartObject.CropPicture(targetPicture);
            } else {
                sourceImage = (Picture)Clone(targetPicture, this.Worksheet, false);
            }
            shapeEditingData._croppingSourceImage = sourceImage;

            // The backdrop becomes a plain rectangle with no fill, no outline and rotation turned
            // off. Only the image is drawn, and the user cannot rotate it while cropping.
            sourceImage.ChangeAutoShapeType(AutoShapeType.Rectangle, true);
            sourceImage.ShapeProperties._fill = null;
            sourceImage.ShapeProperties._lineProperties = null;
            sourceImage.ShapeProperties.CanRotate = false;

            ImageBrush blipFill = sourceImage._blipFill;
            if (chartShape == null) {
                // For a non-chart picture that sits inside a parent shape or already has a crop
                // (non-empty _y), the clone's geometry does not yet match the full image. It takes
                // the target's flips and rotation, is anchored to the target's rectangle, and is
                // then re-anchored to the full-image painting rectangle.
                if (targetPicture._parent != null || !blipFill._y.IsEmpty) {
                    ref Transform2D sourceImageTransform2D = ref sourceImage.ShapeProperties._transform2D;
                    sourceImageTransform2D._flipH = targetPicture.HorizontalFlip;
                    sourceImageTransform2D._flipV = targetPicture.VerticalFlip;
                    sourceImageTransform2D.Rotation = targetPicture.Rotation;
                    
                    // The target's rectangle is corrected and applied as the clone's anchors
                    // first, so that GetPaintingPictureSourceImageRectangle works from the clone's
                    // current placement.
                    Rectangle shapeRect = this.GetRectangleFromAnchorPoints(null, targetPicture, false, true);
                    CorrectDrawingObjectRectangle(sourceImage, ref shapeRect);
                    this.UpdateDrawingObjectAnchorPoints(sourceImage, ref shapeRect);
                    
                    // Right-to-left painting only applies to a top-level picture; a picture with a
                    // parent always uses left-to-right here.
                    Rectangle paintingSourceImageRect = GetPaintingPictureSourceImageRectangle(sourceImage, isRightToLeft && targetPicture._parent == null);
                    this.UpdateDrawingObjectAnchorPoints(sourceImage, ref paintingSourceImageRect);
                    sourceImage.WorksheetDrawing.InvalidateLayout(sourceImage, true, false, true);
                }
            }
            
            // Clearing _y removes any crop from the backdrop so it shows the whole image.
            // AdjustPicture later writes the new crop into this same field on the target picture.
            blipFill._y = Rectangle.Empty;
            // High transparency, raised contrast and lowered brightness fade the backdrop, so the
            // uncropped part reads as background next to the live cropped picture.
            blipFill.Transparency = 0.85;
            blipFill._x.offset.Contrast = 20000;
            blipFill._x.offset.Brightness = -40000;

            // A saturation effect with value 0.0 replaces the backdrop's picture effects so that
            // it renders without colour.
            var colorEffect = global::PictureEffect.CreateEffect(PictureEffectType.Saturation);
            colorEffect.SetValue(0, 0.0);
            ((GrapeCity.Spreadsheet.Drawing.Internals.PictureEffectsImpl)(object)sourceImage.Fill.PictureEffects).Replace(colorEffect);

            // SourceImageRect is kept relative to the picture's own top-left corner. For example,
            // an image rectangle at (90,40) with the picture at (100,50) becomes (-10,-10): the
            // full image reaches 10 units left of and above the visible crop.
            Rectangle sourceImageRect = GetPictureSourceImageRectangle(targetPicture);
            Rectangle pictureLocation = GetRectangle(null, targetPicture, 1, 1, true);
            sourceImageRect.Offset(-pictureLocation.X, -pictureLocation.Y);
            shapeEditingData.SourceImageRect = sourceImageRect;

            // The backdrop's drawing can differ from this one (for a chart picture it comes from
            // CropPicture). The editing data and the selection are therefore set on that drawing.
            WorksheetDrawing worksheetDrawing = sourceImage.WorksheetDrawing;
            worksheetDrawing.ShapeEditingData = shapeEditingData;
            worksheetDrawing.Select(sourceImage, true, false, false, true, false);
            sourceImage.NotifyUI(true, true);
            // Tells the UI manager, if one is attached, that shape editing state changed.
            this.FireShapeStateChanged();
            
            // ProcessingShapes holds only the backdrop. It is assigned after the target's painting
            // cache is cleared.
            var selectedShape = new _.DynamicArray<Shape>(0);
            selectedShape.Add(sourceImage);

            this.ClearCachePaintingLayout(targetPicture, true);
            shapeEditingData.ProcessingShapes = selectedShape;
    }

    /// <summary>
    /// Raises a state-changed event only when a UI manager is attached and its
    /// ShouldFireStateChanged agrees. EditingState is set to true on both the start and stop paths.
    /// </summary>
    private void FireShapeStateChanged() {
            WorkbookSet workbookSet = this.ownerWorksheet._workbookSet;
            if (workbookSet._isUIManagerAttached) {
                GrapeCity.Spreadsheet.UI.UIManager uiManager = workbookSet._uiManager;
                if (uiManager.ShouldFireStateChanged()) {
                    var stateEventArgs = new GrapeCity.Spreadsheet.UI.ShapeStateEventArgs();
                    stateEventArgs.EditingState = true;
                    uiManager.OnStateChanged(stateEventArgs);
                }
            }
    }
    
    /// <summary>
    /// Stops cropping.
    /// </summary>
    /// <param name="selectShape">Specifies whether to select the cropped picture shape.</param>
    public void StopCropping(bool selectShape = true) {
            var shapeEditingData = this.ShapeEditingData;
            // This does nothing unless a picture-cropping session is active, so it can be called
            // at any time.
            if (shapeEditingData == null || shapeEditingData._editingType != GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.CroppingPicture) {
                return;
            }

            var targetPicture = shapeEditingData.TargetPicture;
            targetPicture.NotifyUI(false, true);
            shapeEditingData.SourceImage.NotifyUI(true, true);

            // The editing data's caches are cleared before the saved id and name counters are
            // restored and the session record is dropped. Setting ShapeEditingData to null is what
            // ends the session.
            shapeEditingData.ClearCache(false);
            this._lastestDrawingObjectId = shapeEditingData._lastestDrawingObjectId;
            this._latestDrawingObjectNameIndex = shapeEditingData._latestDrawingObjectNameIndex;
            this.ShapeEditingData = null;

            // By default the cropped target picture, not the backdrop, becomes the selection
            // again.
            if (selectShape) {
                this.Select(new Shape[]{targetPicture}, false, true);
            }
            this.ClearCachePaintingLayout(targetPicture, true);
            this.FireShapeStateChanged();
    }
    
    /// <summary>
    /// Applies a crop drag. shapeRect is the new visible frame and sourceImageRect is the full
    /// image. The picture is first placed at shapeRect, then the distance from each image edge to
    /// the matching frame edge is stored in _y as a fraction of the image size.
    /// </summary>
    internal void AdjustPicture(Picture croppingPicture, Rectangle shapeRect, Rectangle sourceImageRect) {
            croppingPicture.NotifyUI(false, true);
            ImageBrush blipFill =  croppingPicture._blipFill;
            // A picture with a camera tool stops auto-sizing, so the new frame is not overridden.
            if (croppingPicture._cameraTool != null) {
                croppingPicture._autoSize = false;
            }
            // Pictures nested under a composite root are handled two ways. On a chart sheet,
            // outside a group, the rectangle is corrected, pulled inside the layout and anchored
            // through the owning chart object. Otherwise ResizeChild resizes the picture within
            // its parent.
            if (croppingPicture._parent != null && croppingPicture.Root is ICompositeShape) {
                bool isInsideGroupShape = croppingPicture._parent is GroupShape;
                if (this.Worksheet.Type == _WorksheetType.Chart && !isInsideGroupShape) {
                    Shape chartShape = croppingPicture.FindChartShape(false);
                    Charts.ChartObject chartObject = (Charts.ChartObject)(((GraphicFrame)(object)chartShape).GraphicObject);
                    Rectangle shapeRectLayout = shapeRect;
                    CorrectDrawingObjectRectangle(croppingPicture, ref shapeRectLayout);
                    PullRectangleInsideLayout(ref shapeRectLayout);
                    chartObject.UpdateDrawingObjectAnchorPoints(croppingPicture, ref shapeRectLayout, false, true);
                } else {
                    this.ResizeChild(croppingPicture, shapeRect);
                }
                // After resizing a child inside a group, the group recalculates its anchor so its
                // bounds follow the child's new size.
                if (isInsideGroupShape) {
                    var shape = FindTargetSelectedShape(croppingPicture);
                    var groupShape = shape as GroupShape;
                    groupShape.RecalculateAnchorPoint(true, false, true);
                }
            } else {
                Rectangle shapeRect2 = shapeRect;
                // A top-level picture needs its rectangle corrected only when it is rotated. The
                // unrotated rectangle is applied directly.
                if (croppingPicture.Rotation != 0.0) {
                    CorrectDrawingObjectRectangle(croppingPicture, ref shapeRect2);
                }
                this.UpdateDrawingObjectAnchorPoints(croppingPicture, ref shapeRect2);
            }

            // A zero width or height is replaced by 1 so the fractions below never divide by zero.
            double sourceWidth = sourceImageRect.Width == 0? 1 : sourceImageRect.Width;
            double srouceHeight = sourceImageRect.Height == 0? 1 : sourceImageRect.Height;
            // Worked example: the image spans Left 0 to Right 200 and the frame spans 20 to 180,
            // so left = 20/200 = 0.1 and right = (200-180)/200 = 0.1. If the frame extends past
            // the image edge, the fraction goes negative.
            double left = (shapeRect.Left - sourceImageRect.Left) / sourceWidth;
            double top = (shapeRect.Top - sourceImageRect.Top) / srouceHeight;
            double right = (sourceImageRect.Right - shapeRect.Right) / sourceWidth;
            double bottom = (sourceImageRect.Bottom - shapeRect.Bottom) / srouceHeight;

            // The four fractions go through ToExportPercentageValue before being stored in _y, so
            // _y holds values in that converted form, not raw fractions.
            blipFill._y.left = Spreadsheet.IO.OpenXml.OpenXmlHelper.ToExportPercentageValue(left);
            blipFill._y.top = Spreadsheet.IO.OpenXml.OpenXmlHelper.ToExportPercentageValue(top);
            blipFill._y.right = Spreadsheet.IO.OpenXml.OpenXmlHelper.ToExportPercentageValue(right);
            blipFill._y.bottom = Spreadsheet.IO.OpenXml.OpenXmlHelper.ToExportPercentageValue(bottom);
            
            // The painting cache is cleared so the next paint uses the new anchors and crop
            // values.
            this.ClearCachePaintingLayout(croppingPicture, true);
            croppingPicture.NotifyUI(true, true);
    }
    
        
    /// <summary>
    /// Gets the selected drawing objects.
    /// </summary>
    public Shape[] SelectedDrawingObjects {
        // Returns null, not an empty array, when nothing is selected. Otherwise it returns a fresh
        // array of the selected shapes.
        get {
            int selectedDrawingObjectCount = this.selectedShapes._size;
            if (selectedDrawingObjectCount == 0) {
                return null;
            }
            return this.selectedShapes.ToArray();
        }
    }
    
    /// <summary>
    /// Copies every non-comment shape to another drawing in ascending z-order, so the copies stack
    /// the same way as the originals.
    /// </summary>
    internal void CopyTo(WorksheetDrawing targetWorksheetDrawing) {
        var array = this._drawingObjects;
        int size = array._size;
        if (size == 0) {
            return;
        }
        size = array._size;
        var sources = new _.DynamicArray<Shape>(0);
        var targets = new _.DynamicArray<Shape>(0);
        var sortedArray = (DrawingObject[])array.ToArray();
        // The sorted array replaces the source list's inner array, so this drawing's own object
        // list is also left in z-order. The comparison d1.ZOrder - d2.ZOrder sorts lowest first.
        array._innerArray = sortedArray;        
        Array.Sort(sortedArray, (DrawingObject d1, DrawingObject d2) =>
            {
                return (d1.ZOrder - d2.ZOrder);
            });
        for (int i = 0; i < size; i++) {
            var drawingObject = sortedArray[i];
            // Objects that are not shapes, comment shapes and objects whose Copy returns null are
            // all skipped and are not recorded in the source and target lists.
            if (drawingObject is Shape shape && shape.Type != ShapeType.Comment) {
                var copiedDrawingObject = drawingObject.Copy(targetWorksheetDrawing);
                if (copiedDrawingObject != null){
                    targetWorksheetDrawing.Add(copiedDrawingObject);
                    sources.Add(shape);
                    targets.Add((Shape)(object)copiedDrawingObject);
                }
            }
        }
        // Formula bindings and group-box/option-button state are refreshed once, after all copies
        // have been added to the target.
        LoadFormulaBindings(ref targetWorksheetDrawing._shapes);
        targetWorksheetDrawing.OnGroupBoxOrOptionButtonChanged();
        // sources and targets are filled in step, so index i pairs an original with its copy.
        // ReconnectConnectors receives both arrays and the shared count to rewire connectors
        // between the copies.
        size = sources._size;
        if (size != 0) {
            
            var sourceArray = sources._innerArray;
            var targetArray = targets._innerArray;
            ReconnectConnectors(sourceArray, targetArray, size);
        }
    }
    
        /// <summary>
        /// True when the drawing holds at least one object, whether or not it is selected.
        /// </summary>
        public bool IsAvailable() {
            return this._drawingObjects._size != 0;
        }

    public int SelectedDrawingObjectCount {
        get {
            // Returns 0 when nothing is selected.
            return this.selectedShapes._size;
        }
    }
    
    public Shape GetSelectedShape(int index) {
        // The index must be below SelectedDrawingObjectCount, because the inner array can be
        // longer than the number of selected shapes.
        return this.selectedShapes._innerArray[index];
    }
        

    /// <summary>
    /// Runs after rows or columns are removed to settle objects that are not reshaped by the
    /// removal callbacks. A value of -1 for rowInserted or columnInserted marks the dimension that
    /// was not removed, and that dimension is queried over 0..int.MaxValue. Example: removing 3
    /// rows at row 5 queries rows 5 to 8 across all columns.
    /// </summary>
    private void AdjustAnchorsAfterRemoval(Worksheet worksheet, int rowInserted, int columnInserted, int rowCountRemoved, int columnCountRemoved) {
            var arr = GetDrawingObjectsInCells(rowInserted == -1? 0:rowInserted, columnInserted == -1? 0:columnInserted, 
                           rowInserted==-1? int.MaxValue:rowInserted + rowCountRemoved, 
                           columnInserted==-1? int.MaxValue: columnInserted + columnCountRemoved, 
                           false, true);
            int size = arr._size;
            bool anchorPointsChanged = false;
            if (size != 0) {
                // rowCount and columnCount are the sheet's sizes after removal, and anchors are
                // clamped against them.
                int rowCount = rowInserted == -1? worksheet._rowCount : worksheet._rowCount - rowCountRemoved;
                int columnCount = columnInserted == -1? worksheet._columnCount : worksheet._columnCount - columnCountRemoved;
                var drawingObjects = arr._innerArray;
                for (int i = 0; i < size; i++) {
                    var drawingObject = drawingObjects[i];
                    AnchorPoint newStart;
                    switch (drawingObject._placement) {
                        // A Move object keeps its size; only its start anchor is clamped into the
                        // shrunken sheet.
                        case Placement.Move: {
                            anchorPointsChanged = CorrectAnchorPoints(ref drawingObject._startAnchorPoint, rowCount, columnCount);
                            newStart = drawingObject._startAnchorPoint;
                            break;
                        }
                        // A FreeFloating object's start is recomputed from the origin using its
                        // stored offsets. If it now lands at or beyond the last remaining row or
                        // column, the object is deleted and skipped.
                        case Placement.FreeFloating: {
                            newStart = MoveBy(AnchorPoint.Origin, drawingObject._startAnchorPoint.ColumnOffset, drawingObject._startAnchorPoint.RowOffset);
                            if (rowInserted != -1 && newStart.Row >= worksheet._rowCount - rowCountRemoved || columnInserted != -1 && newStart.Column >= worksheet._columnCount - columnCountRemoved){
                                drawingObject.Delete(false, true, true, true);
                                if (anchorPointsChanged) {
                                    InvalidateLayout(drawingObject, true, false, true);
                                }
                                continue;
                            }
                            break;
                        }
                        // Other placements, such as MoveAndSize, already had their anchors
                        // rewritten by the removal callbacks, so they are only re-laid out when
                        // flagged.
                        default: {
                            if (anchorPointsChanged) {
                                InvalidateLayout(drawingObject, true, false, true);
                            }
                            continue;
                        }
                    }
                    // The end is found by moving from the new start by the end anchor's offsets,
                    // then clamped. It is stored back as a pure height/width pair (row and column
                    // 0) measured from the origin rectangle.
                    var endAnchorPoint = MoveBy(newStart, drawingObject._endAnchorPoint.ColumnOffset, drawingObject._endAnchorPoint.RowOffset);
                    anchorPointsChanged |= CorrectAnchorPoints(ref endAnchorPoint, rowCount, columnCount);
                    
                    var rect = GetRectangle(ref newStart, ref endAnchorPoint, ref AnchorPoint.Origin);
                    drawingObject._endAnchorPoint = new AnchorPoint(0, rect.Height, 0, rect.Width);
                    if (anchorPointsChanged) {
                        InvalidateLayout(drawingObject, true, false, true);
                    }
                }
                
            }
    }

    
    internal void OnRowRemoved(int row, int count, ref ActionData actionData) {
        Worksheet worksheet = actionData._worksheet;
        // The affected area begins at the removed row and covers all rows below it. The callback
        // adjusts each object, then anchors are settled and pinned free-floating comments move up
        // by the removed height.
        ManipulateDrawingObjects(row, 0, row + count, 0, worksheet._rowCount - row, worksheet._columnCount, ref actionData, true, false, this.AdjustForRemovedRow);
        AdjustAnchorsAfterRemoval(worksheet, row, -1, count, int.MaxValue);
        this.ShiftFreeFloatingComments(row, count, true, true);
    }
    
    
        /// <summary>
        /// startRow..endRow is the removed band, with endRow exclusive. Example for an object on
        /// rows 10..20: removing rows 3..5 shifts it to 7..17; removing rows 8..12 gives start 8
        /// (offset 0) and end 15; removing rows 15..25 cuts the end back to row 15; removing rows
        /// 5..25 deletes it, or only hides a CellNote.
        /// </summary>
        private Shape AdjustForRemovedRow(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            var rTree = this.spatialIndex;
            InvalidateLayout(drawingObject, true, false, true);
            switch (drawingObject._placement) {
                case Placement.MoveAndSize: {
                    // Auto-sized pictures keep their size, so they are treated like Move objects.
                    if ((drawingObject as Picture)?._autoSize == true){
                        goto case Placement.Move;
                    }
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    int column = drawingObject._startAnchorPoint.Column;
                    int oldEndRow = drawingObject._endAnchorPoint.Row;
                    int endColumn2 = drawingObject._endAnchorPoint.Column;
                    // The spatial index is keyed by the old bounds, so the object must be removed
                    // before its anchor rows change and inserted again under the new rows
                    // afterwards.
                    rTree.Remove(column, oldStartRow, endColumn2, oldEndRow, ref drawingObject);
                    int deletedOrHiddenRows = endRow - startRow;
                    
                if (endRow <= oldStartRow) {
                    oldStartRow -= deletedOrHiddenRows;
                    oldEndRow -= deletedOrHiddenRows;
                    //no need to change row offsets
                } else if (endRow <= oldEndRow) {
                    if (startRow <= oldStartRow) {
                        oldStartRow = startRow;
                        drawingObject._startAnchorPoint.RowOffset = 0;
                    }
                    oldEndRow -= deletedOrHiddenRows;
                } else if (startRow <= oldStartRow) {
                    if (!(drawingObject is CellNote)) {
                        drawingObject.Delete(false, true, true, true);
                        // This break leaves the switch, so a deleted object skips the anchor
                        // writes and reinsertion below.
                        break;
                    }
                    drawingObject.Visible = false;
                } else {
                    // When the removed band starts at or past the target sheet's row count minus
                    // rowCount, the end moves to the row before that limit and its offset becomes
                    // that row's full height. Otherwise the object ends at the top of startRow.
                    int subtractResult = targetWorksheetDrawing.ownerWorksheet._rowCount - rowCount;
                    if (startRow >= subtractResult) {
                        oldEndRow = subtractResult - 1;
                        drawingObject._endAnchorPoint.RowOffset = targetWorksheetDrawing.ownerWorksheet._layoutManager.GetRowHeight(oldEndRow);
                    } else {
                        oldEndRow = startRow;
                        drawingObject._endAnchorPoint.RowOffset = 0;
                    }
                }
                drawingObject._startAnchorPoint.Row = oldStartRow;
                drawingObject._endAnchorPoint.Row = oldEndRow;
                // The sheet keeps rowCount - (endRow - startRow) rows. An object whose start falls
                // at or beyond that is deleted instead of reinserted, except for cell notes.
                if (oldStartRow < ownerWorksheet._rowCount - endRow + startRow || drawingObject is CellNote) {
                    rTree.Insert(column, oldStartRow, endColumn2, oldEndRow, drawingObject);
                } else {
					//should not insert in case of deletion
                    drawingObject.Delete(false, true, true, true);
                }
                    break;
                }
                case Placement.Move: {
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    // A Move object starting above the removed band is unaffected. One starting
                    // inside the band snaps to startRow with offset 0; one starting below shifts
                    // up by the band's height.
                    if (startRow <= oldStartRow) {
                        int column = drawingObject._startAnchorPoint.Column;
                        rTree.Remove(column, oldStartRow, column, oldStartRow, ref drawingObject);
                        if (endRow > oldStartRow) {
                            oldStartRow = startRow;
                            drawingObject._startAnchorPoint.RowOffset = 0;
                        } else {
                            int deletedOrHiddenRows = endRow - startRow;
                            oldStartRow -= deletedOrHiddenRows;
                        }
                        drawingObject._startAnchorPoint.Row = oldStartRow;
                        if (oldStartRow >= ownerWorksheet._rowCount - endRow + startRow && !(drawingObject is CellNote)) {
                            drawingObject.Delete(false, true, true, true);
                        } else {
                            rTree.Insert(column, oldStartRow, column, oldStartRow, drawingObject);
                        }
                    }
                    break;
                }
                case Placement.FreeFloating: {
                    AnchorPoint newStart = MoveBy(AnchorPoint.Origin, drawingObject._startAnchorPoint.ColumnOffset, drawingObject._startAnchorPoint.RowOffset);
                    // Free-floating objects keep their pixel position. They are deleted only when
                    // that position now maps past the rows that remain, and cell notes are exempt.
                    if (newStart.Row >= ownerWorksheet._rowCount - endRow + startRow && !(drawingObject is CellNote)) {
                        drawingObject.Delete(false, true, true, true);
                    }
                    break;
                }
            }
            return null;
        }

    internal void OnRowInserted(int row, int count, ref ActionData actionData) {
        Worksheet worksheet = actionData._worksheet;
        ManipulateDrawingObjects(row, 0, row + count, 0, worksheet._rowCount - row, worksheet._columnCount, ref actionData, true, false, this.AdjustForInsertedRow);
        this.ShiftFreeFloatingComments(row, count, true, false);
    }
    
    /// <summary>
    /// Moves pinned, always-visible free-floating comments that lie at or after the changed
    /// position by the pixel size of the inserted or removed band. For example, two 20-unit rows
    /// inserted give offsetY 40; a removal makes the shift negative.
    /// </summary>
    private void ShiftFreeFloatingComments(int rowOrColumn, int rowCountOrColumnCount, bool isRow, bool deleted) {
            Worksheet worksheet = this.Worksheet;
            if (!worksheet.IsCommentStorageAvailable()) {
                return;
            }
            int startRow = isRow? rowOrColumn : 0;
            int endRow = int.MaxValue;
            int startColumn = isRow? 0 : rowOrColumn;
            int endColumn = int.MaxValue;
            var commentStorage= worksheet.CommentStorage;
            foreach (var cellNoteEntry in commentStorage.EnumerateNonEmptyItems(startRow, startColumn, endRow, endColumn)) {
                var comment = cellNoteEntry.Value;
                if (comment is Comment cmt) {
                    // Only comments whose note is permanently visible and free-floating are moved;
                    // other notes follow their cells through the anchor logic.
                    if (cmt._cellNote.PermanentVisible && cmt._cellNote._placement == Placement.FreeFloating) {
                        var startAnchorPoint = new AnchorPoint(isRow? rowOrColumn : 0, 0, isRow? 0 : rowOrColumn, 0);
                        var endAnchorPoint = new AnchorPoint(isRow? rowOrColumn + rowCountOrColumnCount : 0, 0, isRow? 0 : rowOrColumn + rowCountOrColumnCount, 0);
                        GetDistance(ref startAnchorPoint, ref endAnchorPoint, out double offsetX, out double offsetY);
                        if (deleted) {
                            offsetX = -offsetX;
                            offsetY = -offsetY;
                        }
                        this.MoveBy(cmt._cellNote, offsetX, offsetY, false, false);
                        this.InvalidatePainting(cmt._cellNote);
                    }
                }
            }
    }

        /// <summary>
        /// Insertion mirrors removal without any deletion. For MoveAndSize objects the start shifts
        /// only when the insertion is at or above it, while the end always shifts, so an insertion
        /// inside the object makes it taller. Example: rows 10..20 with 2 rows inserted at 15
        /// become 10..22; inserted at 5 they become 12..22.
        /// </summary>
        private Shape AdjustForInsertedRow(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            var rTree = this.spatialIndex;
            InvalidateLayout(drawingObject, true, false, true);
            switch (drawingObject._placement) {
                case Placement.MoveAndSize: {
                    if ((drawingObject as Picture)?._autoSize == true){
                        goto case Placement.Move;
                    }
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    int column = drawingObject._startAnchorPoint.Column;
                    int oldEndRow = drawingObject._endAnchorPoint.Row;
                    int endColumn2 = drawingObject._endAnchorPoint.Column;
                    rTree.Remove(column, oldStartRow, endColumn2, oldEndRow, ref drawingObject);
                    int insertedRows = endRow - startRow;
                    if (startRow <= oldStartRow) {
                        oldStartRow += insertedRows;
                    }
                    oldEndRow += insertedRows;
                    
                    drawingObject._startAnchorPoint.Row = oldStartRow;
                    drawingObject._endAnchorPoint.Row = oldEndRow;
                    rTree.Insert(column, oldStartRow, endColumn2, oldEndRow, drawingObject);
                    break;
                }
                // A Move object shifts down only when rows are inserted at or above its start row;
                // its size is unchanged. FreeFloating objects have no case here and keep their
                // position.
                case Placement.Move: {
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    if (startRow <= oldStartRow) {
                        int column = drawingObject._startAnchorPoint.Column;
                        rTree.Remove(column, oldStartRow, column, oldStartRow, ref drawingObject);
                        int insertedRows = endRow - startRow;
                       
                        oldStartRow += insertedRows;
                        drawingObject._startAnchorPoint.Row = oldStartRow;
                        rTree.Insert(column, oldStartRow, column, oldStartRow, drawingObject);
                    }
                    break;
                }
            }
            return null;
        }

    internal void OnColumnRemoved(int column, int count, ref ActionData actionData) {
        Worksheet worksheet = actionData._worksheet;
        // The column counterpart of OnRowRemoved: the affected area begins at the removed column
        // and covers all columns to its right, with the same callback, settle and comment-shift
        // steps.
        ManipulateDrawingObjects(0, column, 0, column + count, worksheet._rowCount, worksheet._columnCount - column, ref actionData, true, false, this.AdjustForRemovedColumn);
        AdjustAnchorsAfterRemoval(worksheet, -1, column, int.MaxValue, count);
        this.ShiftFreeFloatingComments(column, count, false, true);
    }

    
        /// <summary>
        /// Same rules as AdjustForRemovedRow applied to columns: shift when the band is left of the
        /// object, trim the start or end when the band overlaps one edge, and delete (or hide a
        /// CellNote) when the band covers the object.
        /// </summary>
        private Shape AdjustForRemovedColumn(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            var rTree = this.spatialIndex;
            InvalidateLayout(drawingObject, true, false, true);
            switch (drawingObject._placement) {
                case Placement.MoveAndSize: {
                    if ((drawingObject as Picture)?._autoSize == true){
                        goto case Placement.Move;
                    }
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    int oldStartColumn = drawingObject._startAnchorPoint.Column;
                    int oldEndRow = drawingObject._endAnchorPoint.Row;
                    int oldEndColumn = drawingObject._endAnchorPoint.Column;
                    rTree.Remove(oldStartColumn, oldStartRow, oldEndColumn, oldEndRow, ref drawingObject);
                    int deletedOrHiddenColumns = endColumn - startColumn;
        
                if (endColumn <= oldStartColumn){
                    oldStartColumn -= deletedOrHiddenColumns;
                    oldEndColumn -= deletedOrHiddenColumns;
                    //no need to change column offsets
                } else if (endColumn <= oldEndColumn){
                    if (startColumn <= oldStartColumn) {
                        oldStartColumn = startColumn;
                        drawingObject._startAnchorPoint.ColumnOffset = 0;
                    }
                    oldEndColumn -= deletedOrHiddenColumns;
                } else {
                    // A band covering the whole object hides a CellNote but deletes any other
                    // object; the break then leaves the switch before any anchor writes.
                    if (startColumn <= oldStartColumn){
                        if (drawingObject is CellNote){
                            drawingObject.Visible = false;
                        } else {
                            drawingObject.Delete(false, true, true, true);
                            break;
                        }
                    } else {
                        // When the band starts at or past the target sheet's column count minus
                        // columnCount, the end snaps to the column before that limit at its full
                        // width. Otherwise it snaps to the left edge of startColumn.
                        int subtractResult = targetWorksheetDrawing.ownerWorksheet._columnCount - columnCount;
                        if (startColumn >= subtractResult) {
                            oldEndColumn = subtractResult - 1;
                            drawingObject._endAnchorPoint.ColumnOffset = targetWorksheetDrawing.ownerWorksheet._layoutManager.GetColumnWidth(oldEndColumn);
                        } else {
                            oldEndColumn = startColumn;
                            drawingObject._endAnchorPoint.ColumnOffset = 0;
                        }
                    }
                }
        
                drawingObject._startAnchorPoint.Column = oldStartColumn;
                drawingObject._endAnchorPoint.Column = oldEndColumn;
                // An object whose start lies at or beyond the remaining column count is deleted
                // rather than reinserted, except for cell notes.
                if (oldStartColumn >= ownerWorksheet._columnCount - endColumn + startColumn && !(drawingObject is CellNote)) {
                    //should not insert in case of deletion
                    drawingObject.Delete(false, true, true, true);
                } else {
                    rTree.Insert(oldStartColumn, oldStartRow, oldEndColumn, oldEndRow, drawingObject);
                }
                    break;
                }
                case Placement.Move: {
                    int oldStartColumn = drawingObject._startAnchorPoint.Column;
                    // Only Move objects starting at or right of the band change. A start inside
                    // the band snaps to startColumn with offset 0; a start beyond it shifts left
                    // by the band's width.
                    if (startColumn <= oldStartColumn) {
                        int row = drawingObject._startAnchorPoint.Row;
                        rTree.Remove(oldStartColumn, row, oldStartColumn, row, ref drawingObject);
                        if (endColumn > oldStartColumn) {
                            oldStartColumn = startColumn;
                            drawingObject._startAnchorPoint.ColumnOffset = 0;
                        } else {
                            int result = endColumn - startColumn;
                            oldStartColumn -= result;
                        }
                        drawingObject._startAnchorPoint.Column = oldStartColumn;
                        if (oldStartColumn >= ownerWorksheet._columnCount - endColumn + startColumn && !(drawingObject is CellNote)) {
                            drawingObject.Delete(false, true, true, true);
                        } else {
                            rTree.Insert(oldStartColumn, row, oldStartColumn, row, drawingObject);
                        }
                    }
                    break;
                }
                case Placement.FreeFloating: {
                    AnchorPoint newStart = MoveBy(AnchorPoint.Origin, drawingObject._startAnchorPoint.ColumnOffset, drawingObject._startAnchorPoint.RowOffset);
                    if (newStart.Column >= ownerWorksheet._columnCount - endColumn + startColumn && !(drawingObject is CellNote)) {
                        drawingObject.Delete(false, true, true, true);
                    }
                    break;
                }
            }
            return null;
        }

    internal void OnColumnInserted(int column, int count, ref ActionData actionData) {
        Worksheet worksheet = actionData._worksheet;
        ManipulateDrawingObjects(0, column, 0, column + count, worksheet._rowCount, worksheet._columnCount - column, ref actionData, true, false, this.AdjustForInsertedColumn);
        this.ShiftFreeFloatingComments(column, count, false, false);
    }
    
    
        /// <summary>
        /// Column insertion mirrors row insertion. MoveAndSize objects grow when columns are
        /// inserted inside them and shift when columns are inserted at or before their start; Move
        /// objects only shift.
        /// </summary>
        private Shape AdjustForInsertedColumn(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            var rTree = this.spatialIndex;
            InvalidateLayout(drawingObject, true, false, true);
            switch (drawingObject._placement) {
                case Placement.MoveAndSize: {
                    if ((drawingObject as Picture)?._autoSize == true){
                        goto case Placement.Move;
                    }
                    int oldStartRow = drawingObject._startAnchorPoint.Row;
                    int oldStartColumn = drawingObject._startAnchorPoint.Column;
                    int oldEndRow = drawingObject._endAnchorPoint.Row;
                    int oldEndColumn = drawingObject._endAnchorPoint.Column;
                    rTree.Remove(oldStartColumn, oldStartRow, oldEndColumn, oldEndRow, ref drawingObject);
                    int insertedColumns = endColumn - startColumn;
                    if (startColumn <= oldStartColumn) {
                        oldStartColumn += insertedColumns;
                    }
                    oldEndColumn += insertedColumns;
                    
                    drawingObject._startAnchorPoint.Column = oldStartColumn;
                    drawingObject._endAnchorPoint.Column = oldEndColumn;
                    rTree.Insert(oldStartColumn, oldStartRow, oldEndColumn, oldEndRow, drawingObject);
                    break;
                }
                case Placement.Move: {
                    int oldStartColumn = drawingObject._startAnchorPoint.Column;
                    if (startColumn <= oldStartColumn) {
                        int row = drawingObject._startAnchorPoint.Row;
                        rTree.Remove(oldStartColumn, row, oldStartColumn, row, ref drawingObject);
                        int insertedColumns = endColumn - startColumn;
                        oldStartColumn += insertedColumns;
                        drawingObject._startAnchorPoint.Column = oldStartColumn;
                        rTree.Insert(oldStartColumn, row, oldStartColumn, row, drawingObject);
                    }
                    break;
                }
            }
            return null;
        }
    
    
    internal bool OnMoved(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ref ActionData actionData) {
        // Moving cells relocates the objects in the range, including free-floating ones, and
        // returns ManipulateDrawingObjects' result.
        return ManipulateDrawingObjects(row, column, toRow, toColumn, rowCount, columnCount, ref actionData, false, true, this.AdjustForMovedObject);
    }

        private Shape AdjustForMovedObject(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            
            // Cell notes are left to the comment storage; every other object is placed at the
            // destination, possibly in another drawing.
            if (!(drawingObject is CellNote)) {
                drawingObject.NotifyUI(false, true, true);
                InvalidateLayout(drawingObject, true, false, true);
                PlaceTo(drawingObject, startRow, startColumn, endRow, endColumn, targetWorksheetDrawing, true);
                // Control shapes moved to another drawing are recorded in the action data, but not
                // when the move only saves state.
                if (actionData._copyType != Worksheet.CopyType.SaveState && actionData._copyType != Worksheet.CopyType.SaveStateMoving && targetWorksheetDrawing != this) {
                    if (drawingObject is GrapeCity.Spreadsheet.FormControls.ControlShape controlShape) {
                        actionData.AddControlData(controlShape);
                    }
                }
                if (drawingObject is Shape shape) {
                    shape.LoadFormulaBindings();
                }
                actionData.AddMoveOrCopyDrawingObject(drawingObject, null);
                drawingObject.NotifyUI(true, true, true);
                
            }
            return null;
    }

    /// <summary>
    /// Only objects whose placement equals the enum's zero value are removed from this drawing's
    /// spatial index before their anchors are rewritten. The target drawing's PlaceTo then places
    /// the object using the adjusted anchors.
    /// </summary>
    internal void PlaceTo(DrawingObject drawingObject, int row, int column, int toRow, int toColumn, WorksheetDrawing targetWorksheetDrawing, bool rangeAction = false) {
        var anchorPoint1 = drawingObject._startAnchorPoint;
        var anchorPoint2 = drawingObject._endAnchorPoint;
        if (drawingObject._placement == 0) {
            int row2 = anchorPoint1.Row;
            int column2 = anchorPoint1.Column;
            int row3 = anchorPoint2.Row;
            int column3 = anchorPoint2.Column;
            this.spatialIndex.Remove(column2, row2, column3, row3, ref drawingObject);
        }
        AdjustAnchorPoints(drawingObject, row, column, toRow, toColumn, targetWorksheetDrawing, ref anchorPoint1, ref anchorPoint2);
        targetWorksheetDrawing.PlaceTo(drawingObject, ref anchorPoint1, ref anchorPoint2, false, rangeAction);
    }

    internal void AdjustAnchorPoints(DrawingObject drawingObject, int row, int column, int toRow, int toColumn, WorksheetDrawing targetWorksheetDrawing, ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint) {
        // The shift is the distance between source and destination cells. For example, moving from
        // row 3 to row 10 adds 7 to the affected anchor rows.
        int rowShift = toRow - row;
        int columnShift = toColumn - column;
        switch (drawingObject._placement) {
            // MoveAndSize shifts both anchors so the object keeps its cells; Move shifts only the
            // start, leaving the end anchor as is.
            case Placement.MoveAndSize: {
                startAnchorPoint.Row += rowShift;
                startAnchorPoint.Column += columnShift;
                endAnchorPoint.Row += rowShift;
                endAnchorPoint.Column += columnShift;
                break;
            }
            case Placement.Move: {
                startAnchorPoint.Row += rowShift;
                startAnchorPoint.Column += columnShift;
                break;
            }
            case Placement.FreeFloating: {
                // A free-floating start is rebuilt from DefinedX/DefinedY and shifted by whole
                // cells. Its offsets are clamped to the destination cell's width and height, then
                // converted back to a pixel distance from the origin of the target sheet. The end
                // anchor is taken unchanged from the object.
                startAnchorPoint = MoveBy(AnchorPoint.Origin, drawingObject.DefinedX, drawingObject.DefinedY);
                startAnchorPoint.Row += rowShift;
                startAnchorPoint.Column += columnShift;
                LayoutManager layoutManager = targetWorksheetDrawing.ownerWorksheet._layoutManager;
                int columnWidth = layoutManager.GetColumnWidth(startAnchorPoint.Column);
                if (startAnchorPoint.ColumnOffset > columnWidth) {
                    startAnchorPoint.ColumnOffset = columnWidth;
                }
                int rowHeight = layoutManager.GetRowHeight(startAnchorPoint.Row);
                if (startAnchorPoint.RowOffset > rowHeight) {
                    startAnchorPoint.RowOffset = rowHeight;
                }
                targetWorksheetDrawing.GetDistance(ref AnchorPoint.Origin, ref startAnchorPoint, out double distanceX, out double distanceY);
                startAnchorPoint = new AnchorPoint(0, distanceY, 0, distanceX);
                endAnchorPoint = drawingObject._endAnchorPoint;
                break;
            }
        }
    }
    
    internal bool OnCopied(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ref ActionData actionData) {
            // Copying includes free-floating objects unless the action data asks to exclude them.
            return ManipulateDrawingObjects(row, column, toRow, toColumn, rowCount, columnCount, ref actionData, false, !actionData._excludeFreeFloating, this.CopyDrawingObject);
    }
    
    internal void OnCleared(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ref ActionData actionData) {
        // Clearing a range deletes its drawing objects through DeleteClearedObject, with
        // free-floating objects included.
        ManipulateDrawingObjects(row, column, toRow, toColumn, rowCount, columnCount, ref actionData, false, true, this.DeleteClearedObject);
    }
        
        private Shape CopyDrawingObject(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            
            // During undo, an object already in the target with the same name is removed first, so
            // restoring the clone does not leave two objects under one name.
            if (actionData._isUndoing) {
                DrawingObject oldDrawingObject = targetWorksheetDrawing.FindDrawingObject(drawingObject._cNvPr._name);
                if (oldDrawingObject != null){
                    oldDrawingObject.OnBeforeUndoing();
                    oldDrawingObject.Delete(false, false, true, true);
                }
            }
            // Cell notes are never copied as drawing objects; returning null reports that no shape
            // was produced.
            if (drawingObject is CellNote) {
                return null;
            }
            int arrayIndex = drawingObject._arrayIndex;
            var oldParent = drawingObject._oldParent;
            var clonedObject = drawingObject.Clone(targetWorksheetDrawing, false, actionData._isUndoing);
            if (clonedObject == null) {
                return null;
            }
            // A copy that does not come from the clipboard gets a fresh name and id, so it does
            // not clash with its source.
            if (!fromClipboard) {
                clonedObject.ResetNameId();
            }
            // Undo puts the clone back at its original list index. Save-state copies are appended
            // but remember that index and the old parent, so a later undo can put them back in
            // place.
            if (actionData._copyType == Worksheet.CopyType.Undoing){
                targetWorksheetDrawing.Add(clonedObject, arrayIndex);
                clonedObject._oldParent = oldParent;
            }else if (actionData._copyType == Worksheet.CopyType.SaveState || actionData._copyType == Worksheet.CopyType.SaveStateMoving){
                targetWorksheetDrawing.Add(clonedObject);
                clonedObject._arrayIndex = arrayIndex;
                clonedObject._oldParent = oldParent;
            }else{
                targetWorksheetDrawing.Add(clonedObject);
            }
            // Connector state is collected by the source object's name for every copy except an
            // undo.
            if (actionData._copyType != Worksheet.CopyType.Undoing) {
                CollectConnectorStateData(ref actionData._relativeConnectorsStateData, drawingObject._cNvPr._name);
            }
            // Objects are placed at the destination cells only when the target worksheet's type is
            // the enum's zero value.
            if (targetWorksheetDrawing.Worksheet.Type == 0) {
                targetWorksheetDrawing.PlaceTo(clonedObject, startRow, startColumn, endRow, endColumn, targetWorksheetDrawing, true);
            }
            Shape shape = clonedObject as Shape;
            if (targetWorksheetDrawing != this) {
                if (shape is GrapeCity.Spreadsheet.FormControls.ControlShape controlShape) {
                    actionData.AddControlData(controlShape);
                }
            }
            if (shape != null) {
                // Formula bindings are loaded with a flag that is true unless the copy is a
                // clipboard operation. The clone is returned as a Shape, or null when it is not
                // one.
                shape.LoadFormulaBindings((actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) == 0);
            }
            actionData.AddMoveOrCopyDrawingObject(clonedObject, drawingObject);
            return shape;
        }
    
    private Shape DeleteClearedObject(DrawingObject drawingObject, int startRow, int startColumn, int endRow, int endColumn, int rowCount, int columnCount, WorksheetDrawing targetWorksheetDrawing, double columnOffsetSum, double rowOffsetSum, bool fromClipboard, ref ActionData actionData) {
            // Clearing a range deletes every object in it except cell notes, which stay with their
            // cells.
            if (!(drawingObject is CellNote)) {
                drawingObject.Delete(false, false, true, true);
            }
            return null;
    }
}
}
