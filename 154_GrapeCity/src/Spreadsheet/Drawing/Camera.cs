/*
 * Implements a camera data source that mirrors a worksheet cell range as an image for an owning
 * picture. The range comes from a formula registered as an external variable in the workbook's
 * names. When that range changes, the calc engine dirties the camera, which then drops its cached
 * image or resizes and relays out the owner. The image is taken lazily as a screenshot of the
 * range the first time it is read through ICamera.Image. The dirtying, expression-change and
 * screenshot paths share the _processing flag, which keeps them from re-entering one another while
 * the camera updates the image or the owner itself.
 */
using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Drawing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Camera : CellRangeDataSource<object>, IExpressionRangeContainer, ICamera, IDisposable
    {
        internal const string EXT_URI = "{84589F7E-364E-4C9E-8A38-B11213B215E9}";
        /// <summary>
        /// The picture that displays this camera's image. It may be null, so the dirtying and image
        /// paths test it before use.
        /// </summary>
        internal Picture _owner;
        ImageBrush _image;
        /// <summary>
        /// Re-entrancy guard. While it is true, OnDirtying refuses dirtying, and OnDirtied,
        /// ChangeExpression, SetDirty and the lazy screenshot do nothing.
        /// </summary>
        bool _processing;
        /// <summary>
        /// Keeps the last image that was cleared, so ICamera.Image still has something to return
        /// when no fresh screenshot exists.
        /// </summary>
        ImageBrush _offlineImage;
        bool _disposed;

        internal Camera(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        internal bool Processing { get { return _processing; }set { _processing = value; } }

        internal override bool AdjustExpression(ref AdjustExpressionData adjustData)
        {
            // For range data, the cell source is swapped to this camera's worksheet only for the
            // base call and then restored, so the caller's adjust data comes back unchanged in
            // that field.
            if (adjustData.Type == AdjustType.RangeData)
            {
                var cellSource = adjustData.CellSource;
                adjustData.CellSource = _worksheet as ICalcWorksheet;
                var r = base.AdjustExpression(ref adjustData);
                adjustData.CellSource = cellSource;
                return r;
            }
            return base.AdjustExpression(ref adjustData);
        }

        internal override string AutoGenerateNamePrefix
        {
            get { return "_gcCameraDs_"; }
        }

        protected override IWorksheet ContextWorksheet
        {
            get { return _worksheet as IWorksheet; }
        }

        public ImageBrush Image
        {
            get { return _image; }
            // Setting a new image clears OfflineImage unless that same brush is being set.
            // Clearing the image moves the current image into OfflineImage. For example, setting
            // null over image A stores A as offline, and setting A again later keeps it there.
            set
            {
                if (_image != value)
                {
                    if (value != null)
                    {
                        if (OfflineImage != value)
                            OfflineImage = null;
                    }
                    else if (_image != null)
                    {
                        OfflineImage = _image;
                    }
                    _image = value;
                    // Only an image that carries data is pushed to the owner. It is copied into an
                    // existing blip fill, or used as the blip fill when the owner has none.
                    if (value != null && value.Data != null && _owner != null)
                    {
                        if (_owner._blipFill != null)
                            _owner.CopyImageBrushFromCamera(value);   
                        else
                            _owner._blipFill = value;
                    }
                }
            }
        }

        public ImageBrush OfflineImage
        {
            get { return _offlineImage; }
            internal set { _offlineImage = value; }
        }

        internal override void RaiseDefinedNameChanged(WorkbookBase workbookBase)
        { }

        /// <summary>
        /// With a workbook, the formula is registered as an external variable at context cell 0,0,
        /// and null is returned if registration fails. Without a workbook, the formula text is only
        /// stored in _refersTo and is not parsed.
        /// </summary>
        internal static Camera Create(Workbook workbook, Worksheet worksheet, String formula, Expression expression = null, bool ignoreVerifying = false,  bool isA1Reference = true)
        {
            var camera = new Camera(worksheet);
            if (workbook != null)
            {
                var names = workbook._names;
                var success = names.AddExternalVariable(worksheet, 0, 0, null, camera, formula, isA1Reference, expression, ignoreVerifying);
                return success ? camera : null;
            }
            camera._refersTo = formula;
            return camera;
        }

        protected override bool OnDirtying()
        {
            // Dirtying is refused while the camera is processing, so changes the camera makes
            // itself do not loop back into it.
            return !_processing;
        }

        protected internal override void OnDirtied()
        {
            // The flag stays set for the whole body and is cleared at the end, so nested
            // notifications caused by refreshing or resizing the owner are ignored.
            if (!_processing)
            {
                _processing = true;
                var owner = _owner;
                // A cached image is dropped and the owner refreshed, so the next read of
                // ICamera.Image takes a new screenshot.
                if (Image != null)
                {
                    Image = null;
                    owner?.Refresh(false, false);
                }
                else if(owner != null)
                {
                    // Nothing is done while the owner is calculating its layout.
                    if ((owner._state & DrawingObjectState.CalculatingLayout) == 0)
                    {
                        var wsDrawing = owner.WorksheetDrawing;
                        if (wsDrawing != null)
                        {
                            // When the owner resizes to fit the camera range, the blip fill's
                            // cached rectangle is reset so that it is recomputed for the new size.
                            if (owner.AutoSizeWithCameraTool(true, true))
                            {
                                if (owner._blipFill != null)
                                    owner._blipFill._y = Rectangle.Empty;
                                var worksheet = wsDrawing.Worksheet;
                                var workbookSet = worksheet._workbookSet;
                                if (workbookSet._isUIManagerAttached)
                                {
                                    // The guard is lowered before the resize event is raised, so
                                    // handlers that read or change the camera are not blocked.
                                    _processing = false;
                                    workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(owner, ShapeChangeType.Resize));
                                }
                            }
                            else if(!owner._isPainting)
                            {
                                // When no resize happens, only the cached painting layout is
                                // cleared, and this is skipped while the owner is being painted.
                                wsDrawing.ClearCachePaintingLayout(owner, true, false, false);
                            }
                        }
                    }
                     
                }
                _processing = false;
            }
        }

        internal override bool SkipContextCellAdjust { get { return true; } }

        public override bool SetRefersTo(int contextRow, int contextColumn, String refersTo)
        {
            // OnDirtied runs after the base call, whatever its result, so the owner reacts to the
            // new reference.
            var r = base.SetRefersTo(contextRow, contextColumn, refersTo);
            OnDirtied();
            return r;
        }

        internal protected override void ChangeExpression(Expression newExpression)
        {
            // The camera is marked dirty before the base swaps the expression. Any cached image is
            // then discarded under the guard so that the refresh does not re-enter.
            SetDirty(true, true);
            base.ChangeExpression(newExpression);
            if (!_processing)
            {
                if (Image != null)
                {
                    _processing = true;
                    Image = null;
                    _owner?.Refresh(false, false);
                    _processing = false;
                }
            }
        }

        private protected override bool SetDirty(ref GrapeCity.Spreadsheet.CalcEngine.DependentCellsData a)
        {
            if (!_processing)
            {
                // This branch is reached only when no calculation is under way. In it, only
                // changes flagged Layout, such as row or column size, queue a recalculation.
                // Status stays calculating (STATUS_CALCULATING) only while queuing so that OnDirtying sees a consistent
                // state.
                if (_calculateStatus != STATUS_CALCULATE_NONE)
                    base.SetDirty(ref a);
                else
                {
                    var processingIndex = a.ProcessingIndex;
                    // The range checked is the one at ProcessingIndex plus one, so an index of -1
                    // reads ProcessingRanges[0].
                    if (processingIndex >= -1 && 
                        (a.ProcessingRanges[processingIndex + 1].Flags & GrapeCity.Spreadsheet.CalcEngine.DependentRangeTypes.Layout) != 0)
                    {
                        _calculateStatus = STATUS_CALCULATING;
                        if (OnDirtying())
                        {
                            _workbook._workbookSet._calcEngine.QueueDirtyingExternalVariable(this);
                        }
                        _calculateStatus = STATUS_CALCULATE_NONE;
                    }
                }
            }
            // True is returned in every case, including while the camera is processing and nothing
            // is queued.
            return true;
        }

        protected override bool IsAutoCorrectPreferred()
        {
            return false;
        }

        internal override bool IsPaintingExternalVariable
        {
            get
            {
                return true;
            }
        }

        internal override PrecedentFlags GetPrecedentFlags()
        {
            return PrecedentFlags.Paint | PrecedentFlags.ContextRow | PrecedentFlags.IgnoreError | PrecedentFlags.IgnoreName;
        }

        Worksheet IExpressionRangeContainer.GetWorksheet()
        {
            // The worksheet comes from the owner's drawing, so the result is null when there is no
            // owner or the owner has no worksheet drawing.
            return _owner?.WorksheetDrawing?.Worksheet;
        }

        int IExpressionRangeContainer.GetColumnIndex()
        {
            return 0;
        }

        string ICamera.Formula
        {
            get
            {
                // The formula is read and written in A1 or R1C1 notation to match the calc
                // engine's current reference style, relative to cell 0,0.
                return _worksheet._workbookSet._calcEngine.IsA1Reference ? GetRefersTo(0, 0) : RefersToR1C1;
            }
            set
            {
                if (_worksheet._workbookSet._calcEngine.IsA1Reference)
                    SetRefersTo(0, 0, value);
                else
                    RefersToR1C1 = value;
            }
        }

        internal ImageBrush TakeScreenshot(CopyPictureFormat format, int width = 0, int height = 0)
        {
            // A width of zero or less means the size is taken from the referenced range. p2 sits
            // one row and one column past the range's end, so the last cell is covered in full.
            if (width <= 0)
            {
                var reference = this.Reference;
                var range = reference.Range;
                var p1 = new AnchorPoint(range.Row, 0, range.Column, 0); 
                var p2 = new AnchorPoint(range.Row2 + 1, 0, range.Column2 + 1, 0); 

                // Zoom is a percentage, so 150 gives a scale of 1.5. When formulas are displayed,
                // the first scale passed to GetDistance is doubled to 3.0.
                var scale = reference.WorksheetInternal._view.ZoomScale / 100.0;
                var scale2 = (reference.WorksheetInternal._view.DisplayFormulas ? scale * 2 : scale);
                reference.WorksheetInternal.Drawing.GetDistance(ref p1, ref p2, out var w, out var h, scale2, scale);
                // Distances are truncated to integers. A caller that passes a positive width has
                // its height used as given.
                width =(int)w;
                height = (int)h;
            }
            var worksheet = (Worksheet)_worksheet;
            var workbookSet = worksheet._workbookSet;
            // A 1 by 1 visual is enough to open a drawing context. DrawCamera renders at the
            // requested size, and the context is disposed before the visual.
            var visual = workbookSet._factory.CreateDrawingVisual(1, 1, format, false, _owner, false);
            var context = visual.RenderOpen(worksheet._workbook, 0);
            var screenshot = context.DrawCamera(this, width, height);
            context.Dispose();
            visual.Dispose();
            return screenshot;
        }

        ImageBrush ICamera.Image
        {
            get
            {
                var result = Image;
                // The screenshot is taken lazily and under the guard, so storing it through Image
                // cannot trigger dirtying. When no image results, OfflineImage is returned.
                if (result == null && !_processing)
                {
                    _processing = true;
                    Image = result = TakeScreenshot(CopyPictureFormat.Bitmap);
                    _processing = false;
                }
                return result ?? OfflineImage;
            }
        }

        void CheckDelete(bool dispose)
        {
            // _disposed makes this idempotent: only the first call can delete the camera, and a
            // first call with dispose false only marks it as disposed.
            if (!_disposed)
            {
                if (dispose)
                    DeleteInternal(false);
                _disposed = true;
            }
        }

        void IDisposable.Dispose()
        {
            CheckDelete(true);
            System.GC.SuppressFinalize(this);
        }

        private protected override object[] OnCollectValues(EvaluationContext ctx, Value refValue, object argValue, bool cloneValues)
        {
            // The camera collects no cell values, so this returns null.
            return null;
        }
    }
}
