using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Drawing
{

    /// <summary>
    /// Base data class that is used to track the shape changing status of a shape.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ShapeEditingData
    {
        /// <summary>
        /// Determines the type of the shape editing that to be performed by user.
        /// </summary>
        public enum ShapeEditingType
        {
            /// <summary>
            /// The shape nodes.
            /// </summary>
            ShapeNodes = 0,

            /// <summary>
            /// The cropping picture.
            /// </summary>
            CroppingPicture = 1,

            /// <summary>
            /// The shape resize.
            /// </summary>
            ShapeResize = 2,

            /// <summary>
            /// The shape rotate.
            /// </summary>
            ShapeRotate = 3,

            /// <summary>
            /// The shape move.
            /// </summary>
            ShapeMove = 4,

            /// <summary>
            /// The shape adjust handles.
            /// </summary>
            ShapeAdjustHandles = 5,

            /// <summary>
            /// No editing (StartAction keeps such a state).
            /// </summary>
            None = 6,

            /// <summary>
            /// A drawing object being edited (ended when that object is removed).
            /// </summary>
            DrawingObject = 7,

            /// <summary>
            /// A shape being transformed.
            /// </summary>
            TransformingShape = 8,

            // The ribbon's names for the values above.
            Crop = CroppingPicture,
            Transform = TransformingShape,

        }

        /// <summary>
        /// Values of ProcessingState while a picture is cropped: with CroppingStarted the source
        /// image is painted apart from its group (GroupShape skips it, the chart paints it over).
        /// </summary>
        internal static class CroppingPictureState
        {
            internal const int CroppingStarted = 1;
        }

        #region fields

        internal Picture _croppingSourceImage;
        internal Picture _targetPicture;

        GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder _builder;
        internal bool _editingShapeNodes;
        internal ShapeEditingType _editingType;

        // This id is the newest added drawing object's id for current tracking.
        internal uint _lastestDrawingObjectId;
        // The number identity for cross sheet paste rename.
        internal uint _latestDrawingObjectNameIndex;

        Rectangle _sourceImageRect;
        int _selectedPathIndex;
        int _selectedNodeIndex;
        int _processingState;

        Shape _shape;

        DynamicArray<Shape> _processingShapes;

        #endregion 

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeEditingData"/> class.
        /// </summary>
        /// <param name="editingType">Type of the editing.</param>
        protected internal ShapeEditingData(ShapeEditingType editingType)
        {
            _editingType = editingType;
            // Only node editing starts with no path or node selected; the other editing types keep
            // the default indices of 0.
            if (editingType == ShapeEditingType.ShapeNodes)
            {
                DeselectNode();

                // This flag, not the editing type, is what the Builder getter checks before
                // building lazily, so it must be set here for node editing to get a builder.
                _editingShapeNodes = true;
            }
        }

        #endregion ctor

        #region properties

        /// <summary>
        /// Gets or sets the source image rectangle for cropping picture operation.
        /// </summary>
        /// <value>The source image rectangle.</value>
        public Rectangle SourceImageRect
        {
            get { return _sourceImageRect; }
            set { _sourceImageRect = value; }
        }

        /// <summary>
        /// Gets the type of the editing.
        /// </summary>
        public ShapeEditingType EditingType
        {
            get { return _editingType; }
        }

        /// <summary>
        /// Gets a value indicating whether [editing shape nodes].
        /// </summary>
        /// <value>
        /// <c>true</c> if [editing shape nodes]; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditingShapeNodes
        {
            get { return _editingType == ShapeEditingType.ShapeNodes; }
        }

        /// <summary>
        /// Gets or sets the index of the currently selected path.
        /// </summary>
        /// <value>The index of the selected path.</value>
        public int SelectedPathIndex
        {
            get { return _selectedPathIndex; }
            set { _selectedPathIndex = value; }
        }

        /// <summary>
        /// Gets or sets the index of the currently selected node.
        /// </summary>
        /// <value>The index of the selected node.</value>
        public int SelectedNodeIndex
        {
            get { return _selectedNodeIndex; }
            set { _selectedNodeIndex = value; }
        }

        /// <summary>
        /// The processing state.
        /// </summary>
        public int ProcessingState
        {
            get { return _processingState; }
            set { _processingState = value; }
        }

        /// <summary>
        /// Gets the source image.
        /// </summary>
        /// <value>The source image.</value>
        public Picture SourceImage
        {
            get { return _croppingSourceImage; }
        }

        /// <summary>
        /// Gets the target picture.
        /// </summary>
        /// <value>The target picture.</value>
        public Picture TargetPicture
        {
            get { return _targetPicture; }
        }

        #endregion properties

        /// <summary>
        /// Resets both indices to -1, which means no path and no node is selected.
        /// </summary>
        internal void DeselectNode()
        {
            SelectedPathIndex = -1;
            SelectedNodeIndex = -1;
        }

        /// <summary>
        /// Gets or sets the shape.
        /// </summary>
        /// <value>The shape.</value>
        public Shape Shape
        {
            get { return _shape; }

            internal set
            {
                _shape = value;
            }
        }

        /// <summary>
        /// Gets or sets processing shapes.
        /// </summary>
        /// <value>The processing shapes.</value>
        internal DynamicArray<Shape> ProcessingShapes
        {
            get
            { return _processingShapes; }
            set
            {
                _processingShapes = value;
            }
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        /// <param name="clearBuilder">if set to <c>true</c> [clear builder].</param>
        protected internal virtual void ClearCache(bool clearBuilder)
        {
            // The builder is dropped only in node-editing mode, so the next Builder read rebuilds
            // it from the shape's current geometry.
            if (clearBuilder && _editingType == ShapeEditingType.ShapeNodes)
            {
                _builder = null;
            }
        }

        /// <summary>
        /// Gets the Free Form Builder for editing.
        /// </summary>
        /// <value>
        /// The builder.
        /// </value>
        public GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder Builder
        {
            get
            {
                // The builder is built lazily and only once per cache lifetime; it stays null when
                // there is no shape or when node editing was not set up in the constructor.
                if (_builder == null && Shape!=null && _editingShapeNodes)
                {
                    Shape shape = Shape;
                    WorksheetDrawing wsDrawing = shape.WorksheetDrawing;
                    var ws = wsDrawing.Worksheet;
                    var wb = ws.WorkbookSet;
                    // With no UI manager attached the height scale stays 1, so the rectangle is
                    // taken unscaled.
                    double heightScaling = 1;
                    if (wb._isUIManagerAttached)
                    {
                        UIManager ui = wb.UIManager;
                        heightScaling = ui.GetScaleDimension(ws).Height;
                    }
                    Rectangle rect;
                    // Chart sheets have no cell anchors, so the shape's paint rectangle is used
                    // there instead of the anchor points.
                    if (wsDrawing.Worksheet.Type == _WorksheetType.Chart)
                    {
                        rect = wsDrawing.GetPaintRect(shape, out _);
                    }
                    else
                    {
                        // The rectangle honours the sheet's formula-display mode and the UI height
                        // scale, so the builder's coordinates match what is drawn on screen.
                        rect = wsDrawing.GetRectangleFromAnchorPoints(null, shape, wsDrawing.Worksheet._view.DisplayFormulas, true, heightScaling);
                    }
                    _builder = API.Drawing.FreeFormBuilder.FromShape(shape, rect, false);
                }
                return _builder;
            }
            set
            {
                _builder = value;
            }
        }
    }
}
