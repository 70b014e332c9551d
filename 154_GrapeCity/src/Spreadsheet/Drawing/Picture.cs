using System;
using System.IO;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A picture (xdr:pic): an image fill on a rectangle. A linked picture holds a camera whose
    /// range it shows; an auto-sized one takes the size of that range.
    /// </summary>
    public sealed class Picture : Shape, IPicture
    {
        internal ImageBrush _blipFill;
        internal Camera _cameraTool;
        internal bool _autoSize;
        internal bool _isPainting;

        /// <summary>
        /// Passing null properties leaves the shape properties for later loading. The cast picks
        /// the ShapeProperties constructor overload.
        /// </summary>
        internal Picture() : base((ShapeProperties)null) { }

        internal Picture(Stream stream, string contentType) : this()
        {
            _blipFill = new ImageBrush(stream, contentType);
        }

        /// <summary>A picture between the anchor points showing the brush's image (none when null).</summary>
        internal Picture(AnchorPoint start, AnchorPoint end, ImageBrush brush) : this()
        {
            _startAnchorPoint = start;
            _endAnchorPoint = end;
            _blipFill = brush;
        }

        /// <summary>
        /// Takes the picture style off: the frame (line), shadow, glow, soft edges, reflection and the
        /// shape's outline geometry (back to a rectangle).
        /// </summary>
        internal void ClearPictureStyles()
        {
            IShapeBase shape = this;
            shape.Line.Visible = false;
            shape.Shadow.Visible = false;
            shape.Glow.Radius = 0;
            shape.SoftEdge.Type = SoftEdgeType.None;
            shape.Reflection.Type = ReflectionType.None;
            AutoShapeType = AutoShapeType.Rectangle;
        }

        /// <summary>Shows the image of the file instead (embedded); see ChangeImage(ImageBrush, AspectRatio) for the size.</summary>
        public void ChangeImage(string fileName, AspectRatio aspect = (AspectRatio)255)
        {
            ChangeImage(System.IO.File.ReadAllBytes(fileName), aspect);
        }

        /// <summary>Shows the image the stream holds instead.</summary>
        public void ChangeImage(Stream stream, AspectRatio aspect = (AspectRatio)255)
        {
            ChangeImage(new ImageBrush(stream, null, true), aspect);
        }

        /// <summary>Shows the image the data hold instead.</summary>
        public void ChangeImage(byte[] data, AspectRatio aspect = (AspectRatio)255)
        {
            ChangeImage(new ImageBrush(data, null), aspect);
        }

        /// <summary>Shows the image on the clipboard instead (as pasting gives it); nothing when it holds none.</summary>
        public void Paste(AspectRatio aspect = AspectRatio.ActualSize)
        {
            var worksheet = WorksheetDrawing?.Worksheet;
            var stream = Clipboard.GetImageStream(worksheet, out var contentType);
            if (stream != null)
                ChangeImage(new ImageBrush(stream, contentType), aspect);
        }

        /// <summary>
        /// Takes the new image. The picture keeps its size with Stretch or no aspect given (255);
        /// otherwise, when the image size is known (through the UI manager, as the picture format
        /// reads it), ActualSize takes the image's size, AtLeast grows one side and AtMost shrinks one
        /// so the image's ratio holds (the rules the PDF drawing applies to an image in a shape).
        /// </summary>
        private void ChangeImage(ImageBrush brush, AspectRatio aspect)
        {
            NotifyUI(false, true, true);
            _blipFill = brush;
            if (aspect != AspectRatio.Stretch && aspect != (AspectRatio)255)
            {
                var workbookSet = WorksheetDrawing?.Worksheet?.Workbook?.WorkbookSet;
                var size = Internals.PictureFormatImpl.GetOriginalSize(this, ref workbookSet);
                if (!size.IsEmpty && size.Width > 0 && size.Height > 0)
                {
                    double width = Width, height = Height;
                    double dw = width / size.Width, dh = height / size.Height;
                    switch (aspect)
                    {
                        case AspectRatio.AtLeast:
                            if (dw > dh) height = dw * size.Height; else width = dh * size.Width;
                            break;
                        case AspectRatio.AtMost:
                            if (dw > dh) width = dh * size.Width; else height = dw * size.Height;
                            break;
                        case AspectRatio.ActualSize:
                            width = size.Width;
                            height = size.Height;
                            break;
                    }
                    Width = width;
                    Height = height;
                }
            }
            ResetDrawingCache();
            NotifyUI(true, true, true);
        }

        /// <summary>Gets the kind: a picture with a camera is a linked picture.</summary>
        public override ShapeType Type
        {
            get { return _cameraTool != null ? ShapeType.LinkedPicture : ShapeType.Picture; }
        }

        /// <summary>Gets or sets the image the picture shows (its blip fill).</summary>
        public ImageBrush PictureBrush
        {
            get { return _blipFill; }
            set { _blipFill = value; }
        }

        /// <summary>Gets or sets the range the picture shows, as a formula; null for an unlinked picture.</summary>
        public override string Formula
        {
            get { return _cameraTool?.GetRefersTo(0, 0); }
            set { SetFormula(value, true); }
        }

        /// <summary>
        /// Links the picture to the range of the formula through a new camera on its worksheet; an
        /// empty formula unlinks it. The old camera is dropped.
        /// </summary>
        internal void SetFormula(string formula, bool isA1Reference)
        {
            Camera camera = null;
            if (!string.IsNullOrEmpty(formula))
            {
                var worksheet = WorksheetDrawing?.Worksheet;
                camera = Camera.Create(worksheet?._workbook, worksheet, formula, null, false, isA1Reference);
                if (camera == null)
                    return;
            }
            var old = _cameraTool;
            Attach(camera);
            if (old != null)
                ((IDisposable)old).Dispose();
        }

        /// <summary>Makes the camera the one whose range the picture shows, and the picture its owner.</summary>
        internal void Attach(Camera camera)
        {
            if (_cameraTool != null && _cameraTool != camera)
                _cameraTool._owner = null;
            _cameraTool = camera;
            if (camera != null)
                camera._owner = this;
        }

        /// <summary>Reads the picture's blipFill; spPr and the rest as any shape.</summary>
        private protected override void ImportElement(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, Worksheet worksheet)
        {
            if (reader.LocalName == "blipFill")
            {
                _blipFill = new ImageBrush();
                _blipFill.Import(reader, packagePart, context);
                return;
            }
            base.ImportElement(reader, packagePart, context, worksheet);
        }

        private protected override DrawingObject CreateInstance()
        {
            return new Picture();
        }

        /// <summary>
        /// The copy gets its own blip fill (direct: the same one) and keeps the camera as it is:
        /// the camera stays owned by this picture until the copier gives the copy its own
        /// (CloneCameraTool).
        /// </summary>
        internal override void CopyTo(Shape other, bool direct = false)
        {
            base.CopyTo(other, direct);
            if (other is Picture picture)
            {
                picture._blipFill = direct ? _blipFill : (ImageBrush)_blipFill?.Clone();
                picture._cameraTool = _cameraTool;
                picture._autoSize = _autoSize;
            }
        }

        /// <summary>
        /// Makes a camera on the target worksheet over the same range as this picture's camera (the
        /// range written in full, as seen from the source worksheet).
        /// </summary>
        internal Camera CloneCameraTool(Worksheet source, Worksheet target)
        {
            var formula = _cameraTool.GetRefersTo(0, 0, _cameraTool.Expression, source);
            return Camera.Create(target._workbook, target, formula, null, true, true);
        }
        /// <summary>
        /// Sizes the picture to its camera's range (the size the drawing gives that range); with
        /// <paramref name="checkAutoSize"/> only a picture that auto-sizes (the layout has checked
        /// that already), with <paramref name="calculateNow"/> after evaluating the camera. Returns
        /// whether the size changed.
        /// </summary>
        internal bool AutoSizeWithCameraTool(bool checkAutoSize, bool calculateNow)
        {
            var drawing = WorksheetDrawing;
            if (checkAutoSize && !_autoSize || _cameraTool == null || drawing == null)
                return false;
            if (calculateNow)
                _cameraTool.EnsureEvaluated();
            var range = WorksheetReference.Empty;
            if (!WorksheetReference.TryGetSourceReference(_cameraTool.Expression, ref range, drawing.Worksheet, false))
                return false;
            GrapeCity.Drawing.Size size = drawing.GetCameraAutoSize(range);
            if (size.Width == Width && size.Height == Height)
                return false;
            Width = size.Width;
            Height = size.Height;
            return true;
        }

        /// <summary>
        /// Works out whether the picture auto-sizes (a pasted one keeps no flag): a linked picture
        /// whose size is the size the drawing gives its camera's range does.
        /// </summary>
        internal void DetectAutoSize()
        {
            _autoSize = false;
            var drawing = WorksheetDrawing;
            if (_cameraTool == null || drawing == null)
                return;
            var range = WorksheetReference.Empty;
            if (!WorksheetReference.TryGetSourceReference(_cameraTool.Expression, ref range, drawing.Worksheet, false))
                return;
            GrapeCity.Drawing.Size size = drawing.GetCameraAutoSize(range);
            _autoSize = size.Width == Width && size.Height == Height;
        }

        /// <summary>Draws the picture again (NotifyUI with the layout and calc-engine flags given).</summary>
        internal void Refresh(bool layout, bool notifyCalcEngine)
        {
            NotifyUI(layout, notifyCalcEngine, true);
        }

        /// <summary>Drops the camera's captured image, so the range is pictured again when next drawn.</summary>
        internal void InvalidateCamera()
        {
            if (_cameraTool != null && _cameraTool.Image != null)
                _cameraTool.Image = null;
        }

        /// <summary>Puts the camera's new picture into the picture's fill, which keeps its crop and effects.</summary>
        internal void CopyImageBrushFromCamera(ImageBrush image)
        {
            _blipFill._x.hyperlink = image._x.hyperlink;
            ResetDrawingCache();
        }
    }
}
