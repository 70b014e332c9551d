/*
 * Models a worksheet picture shape: it loads image bytes from a stream or from a path opened
 * through the theme host, or stores only a reference, and wraps them in a picture format that also
 * owns effects and links. The static factories pick among constructors, and each constructor sets
 * geometry before loading the image so the line format can read the loaded image's type. When
 * writing, the shape turns itself into a ShapeChart model, reusing or cloning the model it last
 * applied. Reading applies the model back in a fixed order. It can also produce a VML shape for a
 * linked picture.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using ImageData = GrapeCity.Documents.Excel.Drawing.OOModels.ImageData; // two imported namespaces hold this name: the one this file means
    using System.Globalization;
    using System.IO;
    using GrapeCity.Documents.Excel;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Excel.Resources;

    internal class PictureShape : ShapeBase
    {
        private string imagePath;
        /// <summary>
        /// Model most recently applied by ApplyModelExtras; CreateModelExtras and CreateEffect
        /// reuse or clone its parts so unread data is kept, and ClearModel drops it.
        /// </summary>
        private ShapeChart pictureModel;
        /// <summary>
        /// Recreated by CreatePictureFormat on each image load and each model apply, so references
        /// to an older instance stop reflecting the shape.
        /// </summary>
        private PictureFormat pictureFormat;

        public override IExtendedPictureFormat PictureFormat => this.pictureFormat;
        
        public override AutoShapeType AutoShapeType
        {
            get => this.autoShapeType;
            set => this.autoShapeType = value;
        }

        public override ShapeType Type => ShapeType.Picture;

        public override ShapeKind Kind => ShapeKind.Picture;

        internal static PictureShape Create(DrawingContext a)
        {
            return new PictureShape(a);
        }

        /// <summary>
        /// The row and column are whole cell indices, and the two offsets are points inside those
        /// cells.
        /// </summary>
        internal static PictureShape CreateFromStreamWithOffsets(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          int e,
          int f,
          double g,
          double h,
          double i,
          double j)
        {
            return new PictureShape(a, b, c, d, e, f, g, h, i, j);
        }

        internal static PictureShape CreateFromStream(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          double e,
          double f,
          double g,
          double h,
          bool i = false)
        {
            return new PictureShape(a, b, c, d, e, f, g, h, i);
        }

        internal static PictureShape CreateFromReference(
          DrawingContext a,
          string b,
          string c,
          double d,
          double e,
          double f,
          double g,
          bool h = false)
        {
            return new PictureShape(a, b, c, d, e, f, g, h);
        }

        /// <summary>
        /// The literal 0 selects the int overload, so the path is stored only as the picture
        /// reference and no file is opened, unlike CreateFromReference, whose bool selects the
        /// overload that loads the file.
        /// </summary>
        internal static PictureShape CreateFromPath(
          DrawingContext a,
          string b,
          string c,
          double d,
          double e,
          double f,
          double g)
        {
            return new PictureShape(a, b, c, d, e, f, g, 0);
        }

        internal static PictureShape CreateFromStreamWithBounds(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          double e,
          double f,
          double g,
          double h,
          RangeMap<double> i,
          RangeMap<double> j)
        {
            return new PictureShape(a, b, c, d, e, f, g, h, i, j);
        }

        /// <summary>
        /// The default Rectangle is the geometry written by CreateModelExtras unless a caller
        /// changes it.
        /// </summary>
        private AutoShapeType autoShapeType = AutoShapeType.Rectangle;

        protected PictureShape(DrawingContext a)
          : base(a)
        {
        }

        protected PictureShape(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          int e,
          int f,
          double g,
          double h,
          double i,
          double j)
          : base(a)
        {
            // Order matters: the start anchor must be turned into points before the size is
            // applied, and UpdateToCells then derives the end cell from start plus size.
            this.Name = b;
            this.FromRow = e;
            this.FromRowOffsetPoints = g;
            this.FromColumn = f;
            this.FromColumnOffsetPoints = h;
            this.UpdatePointsFromCells();
            this.WidthValue = i;
            this.HeightValue = j;
            this.UpdateToCells();
            this.InitializeImage(c, d);
        }

        protected PictureShape(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          double e,
          double f,
          double g,
          double h,
          bool i = false)
          : base(a, b, e, f, g, h)
        {
            this.InitializeImage(c, d);
            // Set after InitializeImage, because the picture format only exists once LoadImage has
            // run.
            this.pictureFormat.HasPictureEffects = i;
        }

        public PictureShape(
          DrawingContext a,
          ChartObject b,
          string c,
          Stream d,
          ImageType e,
          double f,
          double g,
          double h,
          double i,
          bool j)
          : base(a, b, c, f, g, h, i, j)
        {
            this.InitializeImage(d, e);
            this.pictureFormat.HasPictureEffects = false;
        }

        protected PictureShape(
          DrawingContext a,
          string b,
          string c,
          double d,
          double e,
          double f,
          double g,
          bool h = false)
          : base(a, b, d, e, f, g)
        {
            // The bool forces loading even with an empty path and becomes the format's
            // HasPictureEffects flag.
            this.LoadImageFromPath(c, h);
        }

        public PictureShape(DrawingContext a, ChartObject b, string c, string d, double e, double f, double g, double h, bool i)
          : base(a, b, c, e, f, g, h, i)
        {
            this.LoadImageFromPath(d, false);
        }

        /// <summary>
        /// Resets the fill colour, placement and text frame before any early return, so a shape
        /// with no path or no theme host still looks like an empty picture; this method creates no
        /// picture format on those two return paths.
        /// </summary>
        private void LoadImageFromPath(string a, bool b)
        {
            this.Fill.Color.ColorType = SolidColorType.None;
            this.imagePath = a;
            this.PlacementMode = Placement.Move;
            this.TextFrameFormat = null;
            // With an empty path and no forcing flag nothing is loaded; with the flag set the
            // empty path falls through to load a null stream.
            if (!b && (a == null || a == ""))
                return;

            ActiveHost cj = this.GetThemeInfo();
            if (cj == null)
                return;
            ImageType ck = ImageType.PNG;
            if (!string.IsNullOrEmpty(a))
            {
                // The image type comes from the path, and the file is opened through the theme
                // host and closed by the using block after its bytes are read.
                ck = AutoShapeGeometryMap.GetImageType(a);
                using (Stream cl = cj.OpenFile(a))
                {
                    this.LoadImage(cl, ck);
                }
            }
            else
            {
                // A null stream still creates an empty picture format, so the HasPictureEffects
                // assignment below has an object to write to.
                this.LoadImage((Stream)null, ck);
            }

            this.pictureFormat.HasPictureEffects = b;
        }
        
        /// <summary>
        /// The int parameter only tells this overload apart from the bool one; it is ignored, and
        /// the picture keeps a reference string instead of image bytes.
        /// </summary>
        protected PictureShape(
          DrawingContext a,
          string b,
          string c,
          double d,
          double e,
          double f,
          double g,
          int h)
          : base(a, b, d, e, f, g)
        {
            this.Fill.Color.ColorType = SolidColorType.None;
            this.PlacementMode = Placement.Move;
            // The format must exist before Reference is set, and before CreateLineFormat reads
            // PictureFormat to choose a line weight.
            this.CreatePictureFormat();
            this.pictureFormat.Reference = c;
            this.LineFormat = this.CreateLineFormat();
        }

        protected PictureShape(
          DrawingContext a,
          string b,
          Stream c,
          ImageType d,
          double e,
          double f,
          double g,
          double h,
          RangeMap<double> i,
          RangeMap<double> j)
          : base(a, b, e, f, g, h, i, j)
        {
            this.InitializeImage(c, d);
        }

        /// <summary>
        /// Moves and resizes the existing shape through the base overload, then replaces its image
        /// and rebuilds fill and line formats.
        /// </summary>
        public void Reinitialize(DrawingContext a, string b, Stream c, ImageType d, DoubleRect e, RangeMap<double> f, RangeMap<double> g)
        {
            this.Reinitialize(a, b, e.X, e.Y, e.Width, e.Height, f, g);
            this.InitializeImage(c, d);
        }

        /// <summary>
        /// The image is loaded first because CreateLineFormat checks the loaded image type.
        /// </summary>
        private void InitializeImage(Stream a, ImageType b)
        {
            this.LoadImage(a, b);
            this.PlacementMode = Placement.Move;
            this.FillFormat = this.CreateFillFormat();
            this.LineFormat = this.CreateLineFormat();
        }

        private void LoadImage(Stream a, ImageType b)
        {
            this.CreatePictureFormat();
            if (a != null)
            {
                // Rewinds seekable streams so one already read elsewhere still yields all its
                // bytes; a non-seekable stream is read from its current position.
                if (a.CanSeek)
                    a.Seek(0L, SeekOrigin.Begin);

                this.pictureFormat.SetImage(ChartPartHelpers.ReadAllBytes(a), b, PictureFillKind.PictureShape);
            }
        }

        private void CreatePictureFormat()
        {
            // A parent group's picture format is passed as parent only if it is a PictureFormat;
            // otherwise the new format has no parent.
            this.pictureFormat = new PictureFormat(PictureFillKind.PictureShape, this.ParentGroup != null ? this.ParentGroup.PictureFormat as PictureFormat : null);
            this.pictureFormat.Shape = this;
        }

        /// <summary>
        /// Builds a VML linked-picture shape whose size and margins are this shape's points; the
        /// shape id chosen for the drawing is also stored as the picture's alt text, and the
        /// relationship number becomes the image data's "rId" encoding.
        /// </summary>
        public VmlShape CreateLinkedPictureShape(int a, VmlDrawing3 b, int c)
        {
            // The VML client data marks the picture movable only when it moves and sizes with
            // cells.
            bool cj = this.ObjectPlacement == Placement.MoveAndSize;
            string cl = PictureShape.GenerateShapeId(b, c);
            this.pictureFormat.AltText = cl;
            VmlShape cm = new VmlShape()
            {
                Id = GetEscapedName(),
                Name = cl,
                ShapeKind = VmlDrawingKind.LinkedPictureVmlDrawing,
                Style = new ShapeStyle()
                {
                    Height = new CssLength()
                    {
                        Value = this.Height,
                        Unit = "pt"
                    },
                    Width = new CssLength()
                    {
                        Value = this.Width,
                        Unit = "pt"
                    },
                    MarginTop = new CssLength()
                    {
                        Value = this.Top,
                        Unit = "pt"
                    },
                    MarginLeft = new CssLength()
                    {
                        Value = this.Left,
                        Unit = "pt"
                    },
                    ZIndex = 1,
                    Position = "absolute",
                    Visible = this.IsUnlocked,
                    WrapStyle = "square"
                },
                PositioningMode = null,
                FillColor = null,
                ImageData = new ShapeImageData()
                {
                    encoding = "rId" + (a).ToString(),
                    fileName = string.Empty,
                    picture = new ImageData()
                    {
                        Bytes = this.CombineBytes(this.pictureFormat.Fill, System.Text.Encoding.ASCII.GetBytes("VmlEmfDrawing")),
                        Format = ImageFileFormat.emf
                    }
                },
                ClientInfo = new NoteFormat()
                {
                    Text = "Pict",
                    Movable = cj,
                    Hint = "Pict",
                    Border = new AnchorRecord()
                    {
                        RowIndex = this.FromColumn,
                        RowOffset = FormulaUtil.PixelsToPoints(this.FromColumnOffsetPoints),
                        ColumnIndex = this.FromRow,
                        ColumnOffset = FormulaUtil.PixelsToPoints(this.FromRowOffsetPoints),
                        EndRowIndex = this.ToColumn,
                        EndRowOffset = FormulaUtil.PixelsToPoints(this.ToColumnOffsetPoints),
                        EndColumnIndex = this.ToRow,
                        EndColumnOffset = FormulaUtil.PixelsToPoints(this.ToRowOffsetPoints)
                    },
                    Title = this.pictureFormat.Reference,
                    Focused = true
                }
            };
            return cm;
        }

        /// <summary>
        /// Returns a new array holding the first array then the second; for lengths 10 and 13 it is
        /// 23 bytes with the second starting at index 10.
        /// </summary>
        private byte[] CombineBytes(byte[] a, byte[] b)
        {
            byte[] cj = new byte[a.Length + b.Length];
            System.Buffer.BlockCopy((System.Array)a, 0, (System.Array)cj, 0, a.Length);
            System.Buffer.BlockCopy((System.Array)b, 0, (System.Array)cj, a.Length, b.Length);
            return cj;
        }

        private string GetEscapedName()
        {
            // Each space in the name becomes the literal token shown, so the id contains no
            // spaces.
            return this.Name.Replace(" ", "_x0020_");
        }

        /// <summary>
        /// Candidate ids start at 1026 times the drawing number plus one, so drawing 2 tries
        /// suffixes 2053, 2054 and so on, returning the first one the drawing cannot find by name;
        /// a GUID suffix is used only if the numeric range runs out.
        /// </summary>
        public static string GenerateShapeId(VmlDrawing3 a, int b)
        {
            for (int cj = 1026 * b + 1; cj < int.MaxValue - 1; ++cj)
            {
                string ck = "_x0000_s" + (cj).ToString();
                if (a.FindByName(ck) == null)
                    return ck;
            }
            return "_x0000_s" + System.Guid.NewGuid().ToString();
        }

        public override AnchoredShape Create(WorkbookContext3 a, bool b = true)
        {
            // The base builds the anchored shape; the picture-specific model is attached as its
            // chart part.
            AnchoredShape cj = base.Create(a, b);
            cj.Chart = this.CreateModelExtras(a, b) as ShapeChart;
            return cj;
        }

        public override void Apply(AnchoredShape a, WorkbookContext3 b)
        {
            // A null model is ignored; otherwise base properties are applied before the
            // picture-specific extras.
            if (a == null)
                return;

            base.Apply(a, b);
            this.ApplyModelExtras(a.Chart, b);
        }

        private void ApplyEffect(ShapeEffect a)
        {
            if (a == null)
                return;

            // Non-visual properties are read from the effect base and link data from the effect
            // body.
            this.ApplyNonVisualProperties(a.EffectBase);
            this.pictureFormat.ApplyLinkModel(a.EffectBody);
        }

        /// <summary>
        /// When the flag is true, parts of the stored model are reused and written into in place;
        /// when false they are deep-cloned, so the stored model stays unchanged while a copy is
        /// built.
        /// </summary>
        private ShapeEffect CreateEffect(bool a = true)
        {
            ShapeEffect cj = null;
            if (this.pictureModel != null && this.pictureModel.Effect != null)
                cj = a ? this.pictureModel.Effect : this.pictureModel.Effect.Clone();
            else
                cj = new ShapeEffect();

            ImageOptions ck = null;
            if (this.pictureModel != null && this.pictureModel.Effect != null && this.pictureModel.Effect.EffectBase != null)
                ck = a ? this.pictureModel.Effect.EffectBase : this.pictureModel.Effect.EffectBase.DeepClone();
            else
                ck = new ImageOptions();

            cj.EffectBase = this.WriteNonVisualProperties(ck);
            
            if (this.pictureModel != null && this.pictureModel.Effect != null && this.pictureModel.Effect.EffectBody != null)
                cj.EffectBody = a ? this.pictureModel.Effect.EffectBody : this.pictureModel.Effect.EffectBody.DeepClone();
            else
                cj.EffectBody = new ChartAxisOptions();

            // Link data is written into the body before Flags is assigned, and an existing Flags
            // object is reused or cloned; a new one is made only when none exists, with Focusable
            // set.
            this.pictureFormat.WriteLinkModel(cj.EffectBody);

            if (this.pictureModel != null && this.pictureModel.Effect != null && this.pictureModel.Effect.EffectBody != null && this.pictureModel.Effect.EffectBody.Flags != null)
                cj.EffectBody.Flags = a ? this.pictureModel.Effect.EffectBody.Flags : this.pictureModel.Effect.EffectBody.Flags.DeepClone();
            else
                cj.EffectBody.Flags = new ShapeFlagsC()
                {
                    Focusable = true
                };

            return cj;
        }

        internal override void ClearModel()
        {
            base.ClearModel();
            this.pictureModel = null;
        }

        internal override void ApplyModelExtras(ShapeBase3 a, WorkbookContext3 b)
        {
            // The as-cast keeps a null when the model is not a ShapeChart, but the direct cast on
            // the next line then throws, so only ShapeChart models can be applied.
            this.pictureModel = a as ShapeChart;
            ShapeChart cj = (ShapeChart) a;
            // A fresh format is created so nothing from a previous image survives; shape
            // properties are applied before it because the transparency test below reads the fill.
            this.CreatePictureFormat();
            this.ApplyShapeProperties(cj.LayoutInfo, b);
            this.pictureFormat.Apply(cj.Effects, b);
            this.ApplyEffect(cj.Effect);
            // The background counts as transparent only when the fill colour type is None and the
            // fill type is Solid.
            this.pictureFormat.SetTransparentBackground(this.FillFormat.Color.ColorType == SolidColorType.None && this.Fill.Type == FillType.Solid);
        }

        internal override ShapeBase3 CreateModelExtras(WorkbookContext3 a, bool b = true)
        {
            ShapeChart cj = null;
            if (this.pictureModel != null)
                cj = b ? this.pictureModel : this.pictureModel.Clone();
            else
                cj = new ShapeChart();

            cj.Effect = this.CreateEffect(b);
            cj.Effects = this.pictureFormat.Create(a, b);
            ChartOptions3 ck = null;
            if (this.pictureModel != null && this.pictureModel.LayoutInfo != null)
                ck = b ? this.pictureModel.LayoutInfo : this.pictureModel.LayoutInfo.Clone();
            else
                ck = new ChartOptions3();
            
            // The geometry written is the one mapped from AutoShapeType, Rectangle unless changed.
            cj.LayoutInfo = this.WriteShapeProperties(AutoShapeGeometryMap.ToShapeGeometry(this.AutoShapeType), ck, a, true, b);
            return cj;
        }

        private FillFormat CreateFillFormat()
        {
            return new FillFormat(this, StyleReference.FillFormat, null, this);
        }

        private LineFormatImpl CreateLineFormat()
        {
            LineFormatImpl cj = new LineFormatImpl(this, StyleReference.LineFormat, null);
            // Non-SVG pictures get a 0.75 weight for their line; SVG pictures and shapes without a
            // format keep the line format's default.
            if (this.PictureFormat != null && this.PictureFormat.Type != ImageType.SVG)
                cj.Weight = 0.75;
            return cj;
        }

        internal override ShapeBase CreateClone(DrawingContext a, int b = 0, int c = 0)
        {
            // Returns a bare shape; the offsets are ignored here.
            return new PictureShape(a);
        }

        protected override void ValidateUniqueName(string a)
        {
            if (!this.IsNameAvailable(a))
            {
                // The message is formatted with the invariant culture from the word "picture", the
                // rejected name and the sheet name.
                throw new System.ArgumentException(string.Format((System.IFormatProvider) CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, (object) "picture", (object) a, (object) this.Sheet.Name));
            }
        }
        
        public override ShapeBase CreateOnSheet(DrawingContext a)
        {
            var shape = new PictureShape(a);
            // Writing with false clones the stored model parts, so the new shape does not share
            // model objects with this one.
            var shapeModel = this.Create(this.OwnerWorksheet.Workbook, false);

            // The model is applied against the target context's workbook, not the workbook it was
            // written from.
            shape.Apply(shapeModel, a.Workbook);

            return shape;
        }
        
        internal override void OnCloned()
        {
            ShapeCollection2 cj = this.Sheet.Shapes;
            // Nothing is renamed when the sheet has no shape collection or when the name is still
            // free.
            if (cj == null || cj.FindShapeByName(this.ShapeName) == null)
                return;
            // The new name comes from the collection's picture naming, with a flag telling it
            // whether the image is SVG.
            this.RenameShape(cj.NextPictureName(this.PictureFormat != null && this.PictureFormat.Type == ImageType.SVG));
        }
    }
}
