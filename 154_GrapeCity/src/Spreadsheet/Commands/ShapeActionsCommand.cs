/*
 * Builds shape commands for a worksheet's drawing layer. Static factories and constructors record
 * the target worksheet, the names of the affected shapes, an Actions value and the parameters that
 * action needs, such as brushes, line settings, effects, bounds, a picture file or a camera source
 * range. Shapes are mostly kept by name, and the shape objects themselves are cached only for some
 * actions. _shapeContainerName records the chart object that holds the shapes, when there is one.
 * PlaceShape and CalculateBounds fit the stored origin and size inside the container's rectangle
 * and then add the shape to a chart object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class ShapeActionsCommand : Command
    {
        #region Fields

        /// <summary>
        /// Name of the primary shape, taken from shape.Name or from the first array element's
        /// _cNvPr._name.
        /// </summary>
        private protected string _drawingObjectName;
        /// <summary>
        /// Names of every shape the command edits, produced by GetDrawingObjectNames from the shape
        /// array.
        /// </summary>
        private string[] EditingShapeNames;
        private string[] savedNames;
        private uint[] shapeIds;
        /// <summary>
        /// Shape objects held directly: set by CreateFromShapes, by the array constructor only for
        /// Delete and Add, and by the internal Add constructor only for connectors or shapes whose
        /// AutoShapeType is None.
        /// </summary>
        private Shape[] cachedShapes;
        private Actions actionType;
        internal Dictionary<uint, Shape.StateData> _shapeStateDatas;
        private ResizeAnchor resizeAnchor;
        private double horizontalChange;
        private double startTop;
        private bool inflate;
        private bool autoLayout;
        private bool isPicture;
        private double offsetX;
        private double HandleX;
        private double HandleY;
        private int HandleIndex;
        private double adjustHandleFirstValue;
        private double adjustHandleSecondValue;
        private string connectionTargetName;
        private int connectionSiteIndex;
        private ConnectorDirection connectAnchor;
        private Dictionary<string, ConnectionShape.ConnectionStateData> ConnectionStates;
        private object OriginalText;
        private string textContent;
        private RichText richText;
        private string Formula;
        private Hyperlink RemovedHyperlink;
        private uint LastDrawingObjectId;
        private uint LatestDrawingNameIndex;
        private uint LastLegacyObjectId;
        private uint LatestLegacyNameIndex;
        private ZOrderCommand zOrderCommand;
        private int[] ZOrders;
        private bool[] AutoSizes;
        private ObjectDefaults DefaultShapeTheme;
        private bool flipHorizontal;
        private bool horizontal;
        private string[] SelectedShapeNames;
        private FreeFormNode EditingNode;
        private AdjustEditingShapeTypes adjustPointType;
        private EditingType editingType;
        private SegmentType segmentType;
        private bool IsEditingShapeNodes;
        private int EditingNodeIndex;
        private int EditingPathIndex;
        private int beforeNodeIndex;
        private int afterNodeIndex;
        private Size parentLocationDelta;
        private Dictionary<uint, Shape.StateData> ContainerStateDatas;
        private AutoShapeType shapeType;
        private protected FormControl? _formControlType;
        private ArrowheadStyle? beginArrowheadStyle;
        private ArrowheadStyle? endArrowheadStyle;
        private Placement placement;
        /// <summary>
        /// originX, originY, boundsWidth and boundsHeight hold the requested placement that
        /// CalculateBounds clamps into the container rectangle; the picture constructor leaves the
        /// sizes as NaN unless they are given.
        /// </summary>
        private double originY;
        private double originX;
        private double boundsWidth;
        private double boundsHeight;
        private protected bool? _autoSize;
        private AnchorPoint[] EndAnchorPoints;
        private AlignCommand alignCommand;
        private int SelectedNodeIndex;
        private int SelectedPathIndex;
        private protected Shape _shapeData;
        private protected Shape _shapeBackup;
        private string fileName;
        private bool linkToFile;
        private bool saveWithDocument;
        /// <summary>
        /// Target cell for inserted objects: the active cell for WordArt and pictures (-1 for
        /// pictures on a chart sheet), or the camera location's cell.
        /// </summary>
        private int activeRow;
        private int activeColumn;
        private Comment DeletedComment;
        private Rectangle shapeRect;
        private Rectangle endRect;
        private Rectangle newRect;
        private Rectangle newSourceImageRect;
        private bool IsCroppingPicture;
        /// <summary>
        /// Set by the constructor that takes a TextOrientation.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.TextOrientation textOrientation;
        private GrapeCity.Spreadsheet.Drawing.TextOrientation TextOrientation;
        /// <summary>
        /// Name of the chart object that holds the shapes; AddShape(IWorksheet, IShape) sets it to
        /// an empty string, and the chart-based paths set it to the chart object's name.
        /// </summary>
        private protected string _shapeContainerName;
        private WorksheetReference sourceRange;
        private StyleFormat styleFormat;
        private Brush fillBrush;
        private bool? increaseFlag;
        private AutoShapeType[] AutoShapeTypes;
        private AutoShapeType autoShapeType;
        /// <summary>
        /// True for the text variants of the formatting factories and always true for Format; false
        /// otherwise.
        /// </summary>
        private bool PreserveUserData;
        private double? lineWeight;
        private DashStyle? lineDash;
        private Brush fillBrush2;
        private Brush lineBrush;
        private PresetTextEffect? presetTextEffect;
        private ShapeStyle? shapeStyle;
        private ShadowType? shadowType;
        private ReflectionType? reflectionType;
        private SoftEdgeType? softEdgeType;
        private ShapeGlowPreset? glowPreset;
        private Color? glowColor;
        private ShapeGradientPreset? gradientPreset;
        private double rotationAngle;
        private Rectangle CropRectangle;

        #endregion

        #region Ctors

        /// <summary>
        /// Records a text edit on one shape, keeping only the shape's name and its container's
        /// name.
        /// </summary>
        public ShapeActionsCommand(Shape shape, string text, Actions action)
            : base(shape.WorksheetDrawing.Worksheet)
        {
            actionType = action;
            _drawingObjectName = shape.Name;
            textContent = text;
            _shapeContainerName = GetContainerShapeName(shape);
        }

        /// <summary>
        /// Shared setup for the formatting factories: every shape is cached and named, and the
        /// worksheet comes from the first shape, so the array must not be empty.
        /// </summary>
        private static ShapeActionsCommand CreateFromShapes(Shape[] shapes, Actions action)
        {
            var worksheet = shapes[0].WorksheetDrawing.Worksheet;

            // The worksheet is passed to the base only when its own Drawing is the drawing that
            // owns the first shape; otherwise null is passed.
            var command = new ShapeActionsCommand((worksheet.Drawing == shapes[0].WorksheetDrawing) ? worksheet : null)
            {
                cachedShapes = shapes,
                EditingShapeNames = GetDrawingObjectNames(shapes),
                actionType = action,
                _shapeContainerName = GetContainerShapeName(shapes[0])
            };

            return command;
        }

        /// <summary>
        /// Fills the specified shape with color 
        /// </summary>
        public static ShapeActionsCommand Fill(IShape[] drawingObjects, Brush fill)
        {
            // The fill brush is stored in fillBrush2 and isText is false; TextFill below differs
            // only in setting PreserveUserData.
            return CreateWithProperties(drawingObjects, false, fill, null);
        }

        public static ShapeActionsCommand TextFill(IShape[] drawingObjects, Brush fill)
        {
            return CreateWithProperties(drawingObjects, true, fill, null);
        }

        public static ShapeActionsCommand Outline(IShape[] drawingObjects, Brush beginArrowHead)
        {
            // The brush passed as beginArrowHead becomes the command's lineBrush, and the fill
            // slot stays null.
            return CreateWithProperties(drawingObjects, false, null, beginArrowHead);
        }

        public static ShapeActionsCommand TextOutline(IShape[] drawingObjects, Brush beginArrowHead)
        {
            return CreateWithProperties(drawingObjects, true, null, beginArrowHead);
        }

        public static ShapeActionsCommand LineDash(IShape[] drawingObjects, DashStyle dashStyle)
        {
            // dashStyle is passed by name, so the weight and every other optional property stay
            // null.
            return CreateWithProperties(drawingObjects, false, null, null, dashStyle: dashStyle);
        }

        public static ShapeActionsCommand TextLineDash(IShape[] drawingObjects, DashStyle dashStyle)
        {
            return CreateWithProperties(drawingObjects, true, null, null, dashStyle: dashStyle);
        }

        public static ShapeActionsCommand LineWeight(IShape[] drawingObjects, double weight)
        {
            // The weight goes in positionally as presetTextureWeight, which CreateWithProperties
            // stores as lineWeight.
            return CreateWithProperties(drawingObjects, false, null, null, weight);
        }

        public static ShapeActionsCommand TextLineWeight(IShape[] drawingObjects, double weight)
        {
            return CreateWithProperties(drawingObjects, true, null, null, weight);
        }

        public static ShapeActionsCommand ArrowHeads(IShape[] drawingObjects, ArrowheadStyle beginArrowHead,ArrowheadStyle endArrowHead)
        {
            // Both arrowheads are set together; no brush, weight or dash is recorded.
            return CreateWithProperties(drawingObjects, false, null, null, beginArrowheadStyle: beginArrowHead, endArrowheadStyle: endArrowHead);
        }

        public static ShapeActionsCommand PresetTextEffect(IShape[] drawingObjects, PresetTextEffect presetTextEffect)
        {
            // Recorded as a text change, so PreserveUserData is true.
            return CreateWithProperties(drawingObjects, true, null, null, presetTextEffect:presetTextEffect);
        }

        public static ShapeActionsCommand Style(IShape[] drawingObjects, ShapeStyle shapeStyle)
        {
            return CreateWithProperties(drawingObjects, false, null, null, shapeStyle:shapeStyle);
        }

        /// <summary>
        /// Maps its parameters onto fields: foregroundColor to fillBrush2, backgroundColor to
        /// lineBrush, presetTextureWeight to lineWeight, dashStyle to lineDash and isText to
        /// PreserveUserData. Parameters left at null stay null on the command, and the action is
        /// always FormatShape.
        /// </summary>
        private static ShapeActionsCommand CreateWithProperties(IShape[] drawingObjects, bool isText, Brush foregroundColor,
                                                Brush backgroundColor, double? presetTextureWeight = null, 
                                                DashStyle? dashStyle = null, ShapeStyle? shapeStyle = null, 
                                                PresetTextEffect? presetTextEffect = null,
                                                ArrowheadStyle? beginArrowheadStyle = null,
                                                ArrowheadStyle? endArrowheadStyle = null)
        {
            // When the array is already a Shape[], it is used as is; otherwise a new Shape[] of
            // the same length is filled element by element.
            if (!(drawingObjects is Shape[] targetShapes))
            {
                var length = drawingObjects.Length;
                targetShapes = new Shape[length];

                for (int i = 0; i < length; i++)
                {
                    if (drawingObjects[i] is Shape shape)
                    {
                        targetShapes[i] = shape;
                    }
                    else
                    {
                        // A single element that is not a Shape makes the whole factory return
                        // null, so callers must check the result.
                        return null;
                    }
                }
            }
            
            var result = CreateFromShapes(targetShapes, Actions.FormatShape);
            result.fillBrush2 = foregroundColor;
            result.lineBrush = backgroundColor;
            result.lineWeight = presetTextureWeight;
            result.lineDash = dashStyle;
            result.PreserveUserData = isText;
            result.presetTextEffect = presetTextEffect;
            result.shapeStyle = shapeStyle;
            result.beginArrowheadStyle = beginArrowheadStyle;
            result.endArrowheadStyle = endArrowheadStyle;
            return result;
        }

        /// <summary>
        /// Formats the specified shape
        /// </summary>
        public static ShapeActionsCommand Format(Shape[] drawingObjects, StyleFormat styleFormat, Brush brush, bool? increase = null)
        {
            // When the first object is a CellNote and the style has a font, the command carries a
            // clone of the note and a clone of its rich text with the font already applied. Every
            // other case, including an empty font, falls through to CreateFromShapes. Both paths
            // then get the same style, brush and increase flag.
            ShapeActionsCommand command = null;
            if (drawingObjects[0] is CellNote cellNote)
            {
                var font = styleFormat.Font;
                if (!font.IsEmpty())
                {
                    // The clones keep the live note untouched; only the clones passed to the
                    // constructor hold the new font.
                    var cn = cellNote.Clone();
                    var richText = cellNote.Comment.RichText.Clone();
                    richText.Format(font);
                    command = new ShapeActionsCommand(cellNote, cn, richText)
                    {
                        Action = Actions.FormatShape
                    };
                }
            }

            if (command == null)
            {
                command = CreateFromShapes(drawingObjects, Actions.FormatShape);
            }

            // Format always treats the change as preserving user data, whichever path built the
            // command.
            command.PreserveUserData = true;
            command.styleFormat = styleFormat;
            command.fillBrush = brush;
            command.increaseFlag = increase;
            return command;
        }

        public static ShapeActionsCommand Effects(Shape[] drawingObjects, ShadowType? shadowType = null,
                                                  ReflectionType? reflectionType = null,
                                                  SoftEdgeType? softEdgeType = null, bool isText = false)
        {
            // Each effect argument left null stays null on the command, so one call can set any
            // subset of shadow, reflection and soft edge.
            var command = CreateFromShapes(drawingObjects, Actions.FormatShape);
            command.PreserveUserData = isText;
            command.shadowType = shadowType;
            command.reflectionType = reflectionType;
            command.softEdgeType = softEdgeType;
            return command;
        }

        public static ShapeActionsCommand Glow(Shape[] drawingObjects, ShapeGlowPreset shapeGlowPreset, bool isText = false)
        {
            // Sets a glow preset; the overload below sets a glow color instead, and each leaves
            // the other null.
            var command = CreateFromShapes(drawingObjects, Actions.FormatShape);
            command.PreserveUserData = isText;
            command.glowPreset = shapeGlowPreset;
            return command;
        }

        public static ShapeActionsCommand Gradient(Shape[] drawingObjects, ShapeGradientPreset gradientPreset, bool isText = false)
        {
            // Sets only the gradient preset; isText controls PreserveUserData as in the other
            // effect factories.
            var command = CreateFromShapes(drawingObjects, Actions.FormatShape);
            command.PreserveUserData = isText;
            command.gradientPreset = gradientPreset;
            return command;
        }
        public static ShapeActionsCommand Glow(Shape[] drawingObjects, Color glowColor, bool isText = false)
        {
            var command = CreateFromShapes(drawingObjects, Actions.FormatShape);
            command.PreserveUserData = isText;
            command.glowColor = glowColor;
            return command;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Internal setter so factories such as Format can change the action after construction.
        /// </summary>
        internal Actions Action { get => actionType; set => actionType = value; }

        #endregion

        #region Cell note

        /// <summary>
        /// Comment shapes keep the full RichText, while any other shape type keeps only its plain
        /// Text string.
        /// </summary>
        public ShapeActionsCommand(Shape shape, RichText richText, Actions action)
            : this(shape.WorksheetDrawing.Worksheet)
        {
            actionType = action;
            _drawingObjectName = shape.Name;

            if (shape.Type != ShapeType.Comment)
            {
                textContent = richText.Text;
            }
            else
            {
                this.richText = richText;
            }
            _shapeContainerName = GetContainerShapeName(shape);
        }

        #endregion

        #region AddShape

        /// <summary>
        /// Bare constructor used by the factories, which then fill in the fields themselves.
        /// </summary>
        private ShapeActionsCommand(IWorksheet worksheet)
            : base(worksheet)
        {
        }


        /// <summary>
        /// Wraps an Add of a shape that has already been created. The internal constructor reads
        /// the shape's anchor points to capture its bounds.
        /// </summary>
        public static ShapeActionsCommand AddShape(IWorksheet worksheet, IShape shape)
        {
            var shapeData = (Shape)shape;
            var worksheetDrawing = ((Worksheet)worksheet)._drawing;

            // Layout is invalidated only for a shape that already belongs to a drawing, and it
            // happens before the command is built.
            if (shapeData.WorksheetDrawing != null)
            {
                shapeData.WorksheetDrawing.InvalidateLayout(shapeData, true, false, true);
            }

            var command = new ShapeActionsCommand(shapeData, Actions.Add, (Worksheet)worksheet);

            // reset ShapeContainerName
            command._shapeContainerName = string.Empty;
            return command;
        }

        /// <summary>
        /// Reuses the worksheet overload and then replaces the emptied container name with the
        /// chart object's name.
        /// </summary>
        public static ShapeActionsCommand AddShape(IChartObject chartObject, IShape shape)
        {
            var worksheet = ((ChartObject)chartObject).WorksheetDrawing.Worksheet;
            var command = AddShape(worksheet, shape);
            command._shapeContainerName = chartObject.Name;
            return command;
        }
        #endregion
        /// <summary>
        /// Connectors on a chart sheet go straight into the composite shape at index -1 with no
        /// bounds. Everything else is placed through the chart object using the clamped bounds from
        /// CalculateBounds.
        /// </summary>
        private void PlaceShape(Shape shapeData, WorksheetDrawing wsDrawing, ICompositeShape compositeShape, ChartObject chartObject)
        {
            if (shapeData.Connector && (wsDrawing.Worksheet.Type == _WorksheetType.Chart))
            {
                compositeShape.Add(shapeData, -1);
                return;
            }
            double left, top, width, height;
            CalculateBounds(wsDrawing, compositeShape, out left, out top, out width, out height);

            switch (shapeData.Type)
            {
                case ShapeType.Picture:
                case ShapeType.Group:
                case ShapeType.Connector:
                    // Pictures, groups and connectors take corner coordinates, so the right and
                    // bottom edges are passed as left+width and top+height instead of the size.
                    chartObject.AddConnectorInternal(shapeData, left, top, left + width, top + height);
                    return;
            }
            // Other shape types take left, top, width and height.
            chartObject.AddShapeInternal(shapeData, left, top, width, height, true, true);
        }

        /// <summary>
        /// Fits the stored origin and size into the container rectangle: the chart-sheet bounds at
        /// (0,0) on a chart sheet, otherwise the group's anchor rectangle. Example with container
        /// Left=100 and Right=300: originX=250 and boundsWidth=100 give right=min(350,300)=300 and
        /// left=max(200,100)=200, so the shape moves left and keeps width 100. originX=50 gives
        /// left=100 and right=200. With boundsWidth=300, width shrinks to 200. Vertical values are
        /// clamped the same way.
        /// </summary>
        private void CalculateBounds(WorksheetDrawing wsDrawing, ICompositeShape compositeShape, out double left, out double top, out double width, out double height)
        {
            // compositeShape must be a GraphicFrame, or the cast throws.
            var groupShape = (GraphicFrame)compositeShape;
            Rectangle cellRect;
            if (wsDrawing.Worksheet.Type == _WorksheetType.Chart)
            {      
                wsDrawing.GetBoundsForChartSheet(1, out var w, out var h);
                cellRect = new Rectangle(0, 0, w, h);
            }
            else
            {
                cellRect = wsDrawing.GetRectangleFromAnchorPoints(null, groupShape, false, true, 1);
            }

            double right, bottom;
            // A start before the container's left edge is pinned to that edge; otherwise the right
            // edge is capped first and the left edge is pulled back to keep the width where there
            // is room.
            if (originX < cellRect.Left)
            {
                left = cellRect.Left;
                right = Math.Min(left + boundsWidth, cellRect.Right);
            }
            else
            {
                right = Math.Min(originX + boundsWidth, cellRect.Right);
                left = Math.Max(right - boundsWidth, cellRect.Left);
            }
            if (originY < cellRect.Top)
            {
                top = cellRect.Top;
                bottom = Math.Min(top + boundsHeight, cellRect.Bottom);
            }
            else
            {
                bottom = Math.Min(originY + boundsHeight, cellRect.Bottom);
                top = Math.Max(bottom - boundsHeight, cellRect.Top);
            }

            // Width and height come from the clamped edges, and then left and top are made
            // relative to the container's origin.
            width = right - left;
            height = bottom - top;
            left -= cellRect.Left;
            top -= cellRect.Top;
        }

        /// <summary>
        /// Records the WordArt text, the preset and the active cell. The container name is null
        /// when the worksheet has no chart container.
        /// </summary>
        public static ShapeActionsCommand InsertWordArt(IWorksheet worksheet, PresetTextEffect presetTextEffect, string text)
        {
            var command = new ShapeActionsCommand(worksheet)
            {
                actionType = Actions.InsertWordArt,
                textContent = text,
                presetTextEffect = presetTextEffect
            };
            var ws = (Worksheet)worksheet;
            ws._view.GetActiveCell(out command.activeRow, out command.activeColumn);
            command._shapeContainerName = ws.Drawing.GetChartContainer()?.Name;
            return command;
        }

        /// <summary>
        /// Splits the anchor location into a cell (activeRow and activeColumn) and offsets inside
        /// it (originY and originX), and keeps the source range to show.
        /// </summary>
        public static ShapeActionsCommand CreateCamera(ISheet worksheet, WorksheetReference range,
                                                        AnchorPoint location)
        {
            var ws = (Worksheet)worksheet;
            var command = new ShapeActionsCommand(ws)
            {
                actionType = Actions.Camera,
                activeRow = location.Row,
                activeColumn = location.Column,
                originY = location.RowOffset,
                originX = location.ColumnOffset,
                sourceRange = range
            };

            // On a chart sheet the container is the first chart object in the inner array, so at
            // least one must exist.
            if (worksheet.Type == WorksheetType.Chart)
            {
                command._shapeContainerName = ws.Drawing._chartObjects._innerArray[0].Name;
            }

            return command;
        }
        /// <summary>
        /// If any shape is a form control, the whole batch becomes a FormatControlCommand;
        /// otherwise a plain ShapeActionsCommand is built with the same arguments.
        /// </summary>
        public static ShapeActionsCommand Create(Shape[] drawingObjects, Actions action, bool flipHorizontal, Size parentLocationChange = default, IWorksheet worksheet = null)
        {
            bool bHasFormControl = false;
            foreach (var shape in drawingObjects)
            {
                if (shape.Type == ShapeType.FormControl)
                {
                    bHasFormControl = true;
                    break;
                }
            }
            if (bHasFormControl)
            {
                return new FormatControlCommand(drawingObjects, action, flipHorizontal, parentLocationChange);
            }
            return new ShapeActionsCommand(drawingObjects, action, flipHorizontal, parentLocationChange, worksheet);
        }

        /// <summary>
        /// Describes a new autoshape by type, arrowheads and requested bounds; it sets
        /// targetWorksheet directly instead of passing the worksheet to a base constructor.
        /// </summary>
        public ShapeActionsCommand(Worksheet worksheet, double x, double y, double width, double height, AutoShapeType type = AutoShapeType.Unspecified, ArrowheadStyle beginArrowheadStyle = ArrowheadStyle.None, ArrowheadStyle endArrowheadStyle = ArrowheadStyle.None) //autoshape
        {
            targetWorksheet = worksheet;
            actionType = Actions.Add;
            shapeType = type;
            this.beginArrowheadStyle = beginArrowheadStyle;
            this.endArrowheadStyle = endArrowheadStyle;
            originX = x;
            originY = y;
            boundsWidth = width;
            boundsHeight = height;
            _shapeContainerName = worksheet.Drawing.GetChartContainer()?.Name;
        }


        /// <summary>
        /// Inserts a picture linked to the file and also saved with the document. On a chart sheet
        /// there is no active cell, so -1 is used for both the row and the column.
        /// </summary>
        public static ShapeActionsCommand InsertPicture(IWorksheet worksheet, string fileName)
        {
            var ws = (Worksheet)worksheet;
            int row, column;
            if (ws.Type == _WorksheetType.Chart)
            {
                row = column = -1;
            }
            else
            {
                ws.View.GetActiveCell(out row, out column);
            }

            var command = new ShapeActionsCommand(ws, fileName, true, true, row, column);

            var wsDrawing = ((Worksheet)worksheet)._drawing;
            command._shapeContainerName = wsDrawing.GetChartContainer()?.Name;
            return command;
        }

        /// <summary>
        /// The optional formula is kept in textContent, and width and height stay NaN unless given.
        /// </summary>
        public ShapeActionsCommand(Worksheet worksheet, string fileName, bool linkToFile, bool saveWithDocument, int row, int column, string formula = null, double width = double.NaN, double height = double.NaN)
        {
            targetWorksheet = worksheet;
            actionType = Actions.AddPicture;
            this.fileName = fileName;
            this.linkToFile = linkToFile;
            this.saveWithDocument = saveWithDocument;
            textContent = formula;
            activeRow = row;
            activeColumn = column;
            boundsWidth = width;
            boundsHeight = height;
        }


        #region AddShape

        /// <summary>
        /// Keeps the supplied note data as _shapeData and the rich text to apply; Format passes a
        /// clone and the already formatted text here.
        /// </summary>
        public ShapeActionsCommand(IShape cellNote, IShape cellNoteData, RichText richTextData)
            : this(((Shape)cellNote).WorksheetDrawing.Worksheet)
        {
            _drawingObjectName = cellNote.Name;
            _shapeData = (Shape)cellNoteData;
            richText = richTextData;
        }

        /// <summary>
        /// Shortcut with no flip, no parent offset and the first shape's worksheet.
        /// </summary>
        public ShapeActionsCommand(Shape[] drawingObjects, Actions action)
            : this(drawingObjects, action, false, default(Size))
        {
        }

        /// <summary>
        /// The worksheet is the explicit one if given, otherwise the first shape's, so the array
        /// must not be empty. Shape objects are cached only for Delete and Add; every other action
        /// keeps names only.
        /// </summary>
        public ShapeActionsCommand(Shape[] drawingObjects, Actions action, bool flipHorizontal, Size parentLocationChange = default, IWorksheet worksheet = null)
            : base(worksheet ?? drawingObjects[0].WorksheetDrawing.Worksheet)
        {
            _drawingObjectName = drawingObjects[0]._cNvPr._name;
            if (action == Actions.Delete || action == Actions.Add)
            {
                cachedShapes = drawingObjects;
            }

            EditingShapeNames = GetDrawingObjectNames(drawingObjects);
            actionType = action;
            this.flipHorizontal = flipHorizontal;
            parentLocationDelta = parentLocationChange;
            _shapeContainerName = GetContainerShapeName(drawingObjects[0]);
        }

        /// <summary>
        /// Always false for this command.
        /// </summary>
        public override bool StopClipboardCopying
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Deletes a single shape; the cast throws for any IShape that is not a Shape.
        /// </summary>
        public static ShapeActionsCommand Delete(IShape shape)
        {
            return new ShapeActionsCommand(new[] { (Shape)shape }, Actions.Delete, false);
        }

        /// <summary>
        /// Array.Sort reorders the caller's array in place and needs the shapes to be comparable.
        /// The edited names and the container therefore follow the sorted order.
        /// </summary>
        public ShapeActionsCommand(Shape[] drawingObjects, GrapeCity.Spreadsheet.Drawing.TextOrientation textOrientation)
            : this(drawingObjects[0].WorksheetDrawing.Worksheet)
        {
            Array.Sort(drawingObjects);
            EditingShapeNames = GetDrawingObjectNames(drawingObjects);
            actionType = Actions.TextOrientation;
            this.textOrientation = textOrientation;
            _shapeContainerName = GetContainerShapeName(drawingObjects[0]);
        }

        /// <summary>
        /// For Add, captures the shape's current bounding box into originX, originY, boundsWidth
        /// and boundsHeight. A chart container's name is recorded for any action.
        /// </summary>
        internal ShapeActionsCommand(Shape shape, Actions action, Worksheet worksheet)
        {
            targetWorksheet = worksheet;
            _drawingObjectName = shape.Name;
            actionType = action;

            if (action == Actions.Add)
            {
                Rectangle boundingBox;
                AnchorPoint startAnchorPoint = shape._startAnchorPoint;
                AnchorPoint endAnchorPoint = shape._endAnchorPoint;

                // On a chart sheet the rectangle is computed against the chart-sheet bounds
                // through the first drawing item, which must be a composite shape.
                if (worksheet.Type == _WorksheetType.Chart)
                {
                    var wsDrawing = worksheet.Drawing;
                    var groupShape = (ICompositeShape)((IShapes)wsDrawing)[0];
                    wsDrawing.GetBoundsForChartSheet(1, out var width, out var height);
                    var cellRect = new Rectangle(0, 0, width, height);
                    boundingBox = groupShape.CalculateRect(null, shape, cellRect, 1);

                    // Start and end anchors that match in row, column and both offsets mean a
                    // zero-size shape, so the box takes the default size for its AutoShapeType.
                    if (endAnchorPoint.Row == startAnchorPoint.Row && endAnchorPoint.Column == startAnchorPoint.Column && endAnchorPoint.RowOffset == startAnchorPoint.RowOffset && endAnchorPoint.ColumnOffset == startAnchorPoint.ColumnOffset)
                    {
                        // imulate control resize
                        Size size = UIHelper.GetDefaultSize(shape.AutoShapeType);
                        boundingBox.Width = size.Width;
                        boundingBox.Height = size.Height;
                    }
                }
                else
                {
                    // On a normal sheet the box comes from the shape's own anchor points, measured
                    // from the sheet origin.
                    boundingBox = worksheet.Drawing.GetRectangle(ref shape._startAnchorPoint, ref shape._endAnchorPoint, ref AnchorPoint.Origin, 1, 1);
                }

                originX = boundingBox.Left;
                originY = boundingBox.Top;
                boundsWidth = boundingBox.Width;
                boundsHeight = boundingBox.Height;

                shapeType = shape.AutoShapeType;
                // Only connectors and shapes whose AutoShapeType is None keep the shape object;
                // other autoshapes can be described by shapeType and the bounds.
                if (shape.AutoShapeType == AutoShapeType.None || shape.Connector)
                    cachedShapes = new[] { shape };
            }

            // The container name is left unset when the worksheet has no chart container.
            var chartObject2 = worksheet.Drawing.GetChartContainer();
            if (chartObject2 != null)
            {
                _shapeContainerName = chartObject2.Name;
            }
        }
    }
}
