using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Public wrapper over a PictureShape2. Only position, size, name, picture format and the read
    /// side of rotation are supported; most formatting members throw NotSupportedException instead
    /// of returning null.
    /// </summary>
    internal class PictureShape4 : ShapeBase2
    {
        /// <summary>
        /// Reads the shared owner slot as a PictureShape2, so it returns null when the owner is
        /// some other kind of shape.
        /// </summary>
        internal PictureShape2 PictureData
        {
            get
            {
                return owner as PictureShape2;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Created lazily by Adjustments and then reused, so every read returns the same instance.
        /// </summary>
        IAdjustments adjustments = null;

        public override IPictureFormat PictureFormat
        {
            get
            {
                return PictureData.PictureFormat;
            }
        }

        /// <summary>
        /// The type comes from the picture data, but it cannot be changed through this wrapper.
        /// </summary>
        public override AutoShapeType AutoShapeType
        {
            get 
            {
                return PictureData.AutoShapeType; 
            }
            set
            {
                // Pictures keep the auto shape type they were created with.
                throw new NotSupportedException();
            }
        }

        public override ShapeType Type
        {
            get
            {
                return ShapeType.Picture;
            }
        }

        /// <summary>
        /// Reports Picture, where the base class reports Shape, so callers can tell pictures apart
        /// by Kind alone.
        /// </summary>
        public override ShapeKind Kind => ShapeKind.Picture;

        /// <summary>
        /// Copies the picture data, then returns the wrapper for the copy through the extension
        /// cache, so a repeated lookup of the copy gives back the same object.
        /// </summary>
        public override IShape Duplicate()
        {
            return GetOrCreateExtension<PictureShape4>(PictureData.Duplicate());
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IThreeDFormat ThreeD
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IChart Chart
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IHyperlink Hyperlink
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IConnectorFormat ConnectorFormat
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override string Title
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IShape ParentGroup
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Setting always throws NotSupportedException.
        /// </summary>
        public override double Rotation
        {
            get
            {
                // Rotation can be read but not written for this shape kind.
                return base.Rotation;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Never null. It returns a placeholder instead of the shape data's adjustments, because
        /// those do not apply to this kind of picture.
        /// </summary>
        public override IAdjustments Adjustments
        {
            get
            {
                if (adjustments == null)
                    adjustments = new DefaultAdjustments();
                return adjustments;
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override ITextFrame TextFrame
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override IFillFormat Fill
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always throw NotSupportedException.
        /// </summary>
        public override ILineFormat Line
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Placeholder adjustments that report a Count of 0. Indexing or enumerating it
        /// throws, so a loop over Count reads no items.
        /// </summary>
        private class DefaultAdjustments : IAdjustments
        {
            /// <summary>
            /// always throw NotSupportedException
            /// </summary>
            public double this[int Index]
            {
                get
                {
                    throw new NotSupportedException();
                }

                set
                {
                    throw new NotSupportedException();
                }
            }

            public int Count
            {
                get
                {
                    // No adjustment handles are exposed, so no index is valid.
                    return 0;
                }
            }

            /// <summary>
            /// A foreach over this object throws at once.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                throw new NotSupportedException();
            }
        }
    }
    /// <summary>
    /// Common base for the public shape wrappers. It reads and writes through the shared owner
    /// slot, so every member needs the owner to be a ShapeBase; otherwise ShapeData is null and the
    /// members throw.
    /// </summary>
    internal abstract class ShapeBase2 : ExtensionFactory, IShape, IContainer, IBackgroundPicture
    {
        public abstract IShape Duplicate();

        /// <summary>
        /// always throw NotSupportedException
        /// </summary>
        public virtual IShapeRange Ungroup()
        {
            // Only group wrappers that override this method can ungroup.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Backing field for Type. Subclasses either set it through the protected setter or
        /// override Type.
        /// </summary>
        private ShapeType shapeType;

        internal ShapeBase ShapeData
        {
            get
            {
                return owner as ShapeBase;
            }

            set
            {
                owner = value;
            }
        }

        // Summary:
        //     Gets or sets Name of the object. 
        public virtual string Name
        {
            get
            {
                return ShapeData.Name;
            }
            set
            {
                ShapeData.Name = value;
            }
        }
        //
        // Summary:
        //     Gets the Parent Worksheet
        public IWorksheet Parent
        {
            get
            {
                // Goes through the owner sheet's bl member. When that is not an IWorksheet the
                // result is null, and TopLeftCell, BottomRightCell and Hyperlink will fail.
                return ShapeData.OwnerSheet.Loader as IWorksheet;
            }
        }


        // Summary:
        //     Gets the Top Left Cell.
        //
        public virtual IRange TopLeftCell
        {
            get
            {
                // A negative anchor index means the shape has no cell anchor, so null is returned
                // rather than an out-of-range cell.
                if (TopLeftRow >= 0 && TopLeftColumn >= 0)
                    return this.Parent.Range[TopLeftRow, TopLeftColumn];
                return null;
            }
        }

        //
        // Summary:
        //     Gets the Bottom Right Cell.
        //
        public virtual IRange BottomRightCell
        {
            get
            {
                // Same rule as TopLeftCell: returns null unless both end indices are zero or
                // greater.
                if (BottomRightRow >= 0 && BottomRightColumn >= 0)
                    return this.Parent.Range[BottomRightRow, BottomRightColumn];
                return null;
            }
        }
        //
        // Summary:
        //     Gets or sets Top position of the object in unit of point.
        //
        public double Top
        {
            get
            {
                return ShapeData.Top;
            }
            set
            {
                ShapeData.Top = value;
            }
        }
        //
        // Summary:
        //     Gets or sets Left position of the object in unit of point.
        //
        public double Left
        {
            get
            {
                return ShapeData.Left;
            }
            set
            {
                ShapeData.Left = value;
            }
        }
        //
        // Summary:
        //     Gets or sets width of the object in unit of point.
        //
        public double Width
        {
            get
            {
                // Arc shapes report half of the stored width; for example, a stored width of 200
                // reads back as 100. The setter stores the value unchanged, so for arcs writing W
                // and reading it back gives W/2.
                if (AutoShapeType == AutoShapeType.Arc)
                    return this.ShapeData.Width / 2;
                return this.ShapeData.Width;
            }
            set
            {
                ShapeData.Width = value;
            }
        }
        //
        // Summary:
        //     Gets or sets height of the object in unit of point.
        //
        public double Height
        {
            get
            {
                // Halved for arcs just like Width. A stored height of 80 reads back as 40, and the
                // setter does not double the value it is given.
                if (AutoShapeType == AutoShapeType.Arc)
                    return this.ShapeData.Height / 2;
                return this.ShapeData.Height;
            }
            set
            {
                ShapeData.Height = value;
            }
        }
        //
        // Summary:
        //     Gets or sets Top position of the object in unit of pixel.
        //
        public double TopInPixel
        {
            get
            {
                return ShapeData.TopInPixel;
            }
            set
            {
                ShapeData.TopInPixel = value;
            }
        }
        //
        // Summary:
        //     Gets or sets Left position of the object in unit of pixel.
        //
        public double LeftInPixel
        {
            get
            {
                return ShapeData.LeftInPixel;
            }
            set
            {
                ShapeData.LeftInPixel = value;
            }
        }
        //
        // Summary:
        //     Gets or sets width of the object in unit of pixel.
        //
        public double WidthInPixel
        {
            get
            {
                return ShapeData.WidthInPixel;
            }
            set
            {
                ShapeData.WidthInPixel = value;
            }
        }
        //
        // Summary:
        //     Gets or sets height of the object in unit of pixel.
        //
        public double HeightInPixel
        {
            get
            {
                return ShapeData.HeightInPixel;
            }
            set
            {
                ShapeData.HeightInPixel = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the placement of the object.
        //
        public virtual Placement Placement
        {
            get
            {
                return ShapeData.ObjectPlacement;
            }
            set
            {
                ShapeData.ObjectPlacement = value;
            }
        }
        //
        // Summary:
        //     Gets or sets alternative text as well as its title for the shapes.
        //
        public virtual string Title
        {
            get
            {
                return ShapeData.Caption;
            }
            set
            {
                ShapeData.Caption = value;
            }
        }
        //
        // Summary:
        //     Gets or sets rotation value of the Shape.
        //
        public virtual double Rotation
        {
            get
            {
                return ShapeData.Rotation;
            }
            set
            {
                ShapeData.Rotation = value;
            }
        }
        //
        // Summary:
        //     Gets or sets whether lock aspect ratio for picture.
        public virtual bool Locked
        {
            get
            {
                // Locked is mapped to the shape data's IsVisible flag. Keep this mapping as it is,
                // because the stored field is what persists.
                return ShapeData.IsVisible;
            }
            set
            {
                ShapeData.IsVisible = value;
            }
        }
        //
        // Summary:
        //     Gets Chart of the object.
        //
        public virtual IChart Chart
        {
            get
            {
                return null;
            }
        }
        //
        // Summary:
        //     Gets or sets Auto shape type of the object.
        //
        public virtual AutoShapeType AutoShapeType
        {
            get
            {
                return ShapeData.AutoShapeType;
            }
            set
            {

                ShapeData.AutoShapeType = value;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the Shape's type is ConnectorFormat.
        public virtual bool Connector
        {
            get
            {
                return false;
            }
        }
        //
        // Summary:
        //     Gets ConnectorFormat of the object.
        public virtual IConnectorFormat ConnectorFormat
        {
            get
            {
                return null;
            }
        }
        //
        // Summary:
        //     Gets FillFormat of the object.
        //
        public virtual IFillFormat Fill
        {
            get
            {
                return ShapeData.Fill;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the Shape's type is Chart.
        //
        public virtual bool HasChart
        {
            get
            {
                return false;
            }
        }
        //
        // Summary:
        //     Gets LineFormat of the object.
        //
        public virtual ILineFormat Line
        {
            get
            {
                return ShapeData.Line;
            }
        }
        //
        // Summary:
        //     Gets Parent Grouped Shape of the Shapes. It returns Null if the shape is not
        //     Grouped.
        //
        public virtual IShape ParentGroup
        {
            get
            {
                // Wraps the native parent as a GroupShape2 through the extension cache. What comes
                // back for an ungrouped shape depends on how that cache handles a null parent.
                return GetOrCreateExtension<GroupShape2>(ShapeData.Parent);
            }
        }
        //
        // Summary:
        //     Gets Collection of grouped Shapes.
        //
        public virtual IGroupShapes GroupItems
        {
            get
            {
                // Shapes that are not groups always throw here. Group wrappers override it.
                throw new InvalidOperationException(ResourceStrings.ExceptionShapeGetGroupItem2);
            }
        }
        //
        // Summary:
        //     Gets PictureFormat of the Shape.
        //
        public virtual IPictureFormat PictureFormat
        {
            get
            {
                return ShapeData.PictureFormat;
            }
        }
        //
        // Summary:
        //     Gets ThreeDFormat of the Shape.
        //
        public virtual IThreeDFormat ThreeD
        {
            get
            {
                return ShapeData.ThreeD;
            }
        }
        //
        // Summary:
        //     Gets Shape type.
        //
        public virtual ShapeType Type
        {
            get
            {
                return shapeType;
            }
            protected set
            {
                shapeType = value;
            }
        }
        //
        // Summary:
        //     Gets or sets whether the Shape is Visible.
        //
        public bool Visible
        {
            get
            {
                // Visible is mapped to the shape data's IsUnlocked flag, the counterpart of the
                // Locked mapping above.
                return ShapeData.IsUnlocked;
            }
            set
            {
                ShapeData.IsUnlocked = value;
            }
        }
        //
        // Summary:
        //     Gets Z-order of the Shape.
        //
        public int ZOrderPosition
        {
            get
            {
                return ShapeData.ZOrderPosition;
            }
        }
        //
        // Summary:
        //     It tells whether Shape will be printed or not.
        //
        public bool IsPrintable
        {
            get
            {
                // IsPrintable is backed by the IsLocked2 flag.
                return ShapeData.IsLocked2;

            }
            set
            {
                ShapeData.IsLocked2 = value;
            }
        }
        //
        // Summary:
        //     Gets TextFrame of the Shape.
        public virtual ITextFrame TextFrame
        {
            get
            {
                return ShapeData.TextFrame;
            }
        }
        //
        // Summary:
        //     Returns a new IHyperlink object that represents the hyperlink for the specified
        //     shape.
        public virtual IHyperlink Hyperlink
        {
            get
            {
                if (ShapeData.Hyperlink == null)
                    return null;
                // A new wrapper is built on every call, so two reads give two separate objects
                // over the same hyperlink data.
                return new ShapeHyperlink(this.Parent.Hyperlinks as HyperlinkCollection, ShapeData.Hyperlink, null);
            }
        }
        //
        // Summary:
        //     Gets or sets the transparency.
        public double Transparency
        {
            get
            {
                // The cast requires the concrete PictureFormat type; any other IPictureFormat
                // makes it throw InvalidCastException.
                return ((PictureFormat)ShapeData.PictureFormat).Transparency;
            }
            set
            {
                ((PictureFormat)ShapeData.PictureFormat).Transparency = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the background image layout of the background image.
        public ImageLayout BackgroundImageLayout
        {
            get
            {
                // Same cast requirement as Transparency.
                return ((PictureFormat)ShapeData.PictureFormat).Layout;
            }
            set
            {
                ((PictureFormat)ShapeData.PictureFormat).Layout = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the corner radius of the background image.
        //
        // Value:
        //     An integer indicates radius of the background image portion displayed on the
        //     container background.
        public int CornerRadius
        {
            get
            {
                // CornerRadius is stored in the picture format's Index field.
                return ((PictureFormat)ShapeData.PictureFormat).Index;
            }
            set
            {
                ((PictureFormat)ShapeData.PictureFormat).Index = value;
            }
        }

        internal TextStyleSettings ShapeDetails
        {
            get
            {
                return ShapeData.StyleReference;
            }
        }
        internal int TopLeftRow
        {
            get
            {
                return ShapeData.FromRowIndex;
            }
        }
        internal int TopLeftColumn
        {
            get
            {
                return ShapeData.FromColumnIndex;
            }
        }
        internal int BottomRightRow
        {
            get
            {
                return ShapeData.ToRowIndex;
            }
        }
        internal int BottomRightColumn
        {
            get
            {
                return ShapeData.ToColumnIndex;
            }
        }
        /// <summary>
        /// Each offset reads the native field that is wired to it here. The property names do not
        /// line up with the field names, so change both sides together.
        /// </summary>
        internal double TopOffset => ShapeData.FromRowOffset;
        internal double BottomOffset => ShapeData.FromColumnOffset;
        internal double LeftOffset => ShapeData.ToRowOffset;
        internal double RightOffset => ShapeData.ToColumnOffset;

        // Summary:
        //     This method deletes the Shape.
        public void Delete()
        {
            // Passes true to the native delete.
            ShapeData.Delete(true);
        }
        //
        // Summary:
        //     This method is used to change order of the Shape.
        public void ZOrder(ZOrderType ZOrderCmd)
        {
            ShapeData.ChangeZOrder(ZOrderCmd);
        }

        /// <summary>
        /// The Resolve methods each forward to the native position calculation wired to them, whose
        /// name does not match the property name. Given row or column size maps, they return a
        /// coordinate from the shape's anchors.
        /// </summary>
        internal double ResolveTop(RangeMap<double> values)
        {
            return ShapeData.ComputeToRowPosition(values);
        }

        internal double ResolveLeft(RangeMap<double> values)
        {
            return ShapeData.ComputeFromRowPosition(values);
        }

        internal double ResolveWidth(RangeMap<double> values)
        {
            return ShapeData.ComputeFromColumnPosition(values);
        }

        internal double ResolveHeight(RangeMap<double> values)
        {
            return ShapeData.ComputeToColumnPosition(values);
        }

        public virtual ShapeKind Kind => ShapeKind.Shape;

        public virtual IAdjustments Adjustments
        {
            get
            {
                return ShapeData.Adjustments;
            }
        }

        public virtual Forms.IControl Control
        {
            get
            {
                return null;
            }
        }

        public virtual string Formula
        {
            get 
            { 
                return ShapeData.Formula; 
            }
            set
            {
                ShapeData.Formula = value;
            }
        }

        /// <summary>
        /// Saves the shape as an image.
        /// </summary>
        /// <param name="filename">The image file path.</param>
        /// <remarks>The type of returned image is determined by the filename extension. (.jpg, .jpeg, .png, .gif, .bmp, etc.)</remarks>
        public void ToImage(string filename)
        {
            ((IImageExporter)ShapeData.OwnerWorksheet.Loader).ToImage(filename, ShapeData, null);
        }

        /// <summary>
        /// Saves the shape as an image.
        /// </summary>
        /// <param name="filename">The image file path.</param>
        /// <param name="options">Additional options specifying the image resolution and color scheme.</param>
        /// <remarks>The type of returned image is determined by the filename extension. (.jpg, .jpeg, .png, .gif, .bmp, etc.)</remarks>
        public void ToImage(string filename, ImageSaveOptions options)
        {
            ((IImageExporter)ShapeData.OwnerWorksheet.Loader).ToImage(filename, ShapeData, options);
        }

        /// <summary>
        /// Saves the shape as an image.
        /// </summary>
        /// <param name="stream">The output stream object.</param>
        /// <param name="type">The image type.</param>
        public void ToImage(System.IO.Stream stream, ImageType type)
        {
            ((IImageExporter)ShapeData.OwnerWorksheet.Loader).ToImage(stream, type, ShapeData, null);
        }

        /// <summary>
        /// Saves the shape as an image.
        /// </summary>
        /// <param name="stream">The output stream object.</param>
        /// <param name="type">The image type.</param>
        /// <param name="options">Additional options specifying the image resolution and color scheme.</param>
        public void ToImage(System.IO.Stream stream, ImageType type, ImageSaveOptions options)
        {
            ((IImageExporter)ShapeData.OwnerWorksheet.Loader).ToImage(stream, type, ShapeData, options);
        }

        /// <summary>
        /// Sets shape's properties with a JSON string. Missing properties are ignored. Extra properties will raise errors.
        /// </summary>
        /// <param name="json">The JSON string.</param>
        public void FromJson(string json)
        {
            ((IExcelSheet)ShapeData.OwnerWorksheet.Loader).FromJson(ShapeData, json);
        }

        /// <summary>
        /// Gets shape's properties as a JSON string.
        /// </summary>
        /// <returns>The JSON string.</returns>
        public string ToJson()
        {
            // JSON handling is delegated to the owner worksheet, which must implement IExcelSheet;
            // otherwise the cast throws.
            return ((IExcelSheet)ShapeData.OwnerWorksheet.Loader).ToJson(ShapeData);
        }
    }
}
