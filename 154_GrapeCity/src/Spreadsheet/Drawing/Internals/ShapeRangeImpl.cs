/*
 * Lets a caller treat an array of shapes as one unit: most getters report the first shape's value,
 * or a neutral default when the array is empty, and setters and actions are passed on to each
 * shape in turn. Format properties either keep only the shapes of a matching subtype or hand the
 * whole array to a format wrapper. Align and Distribute work out new positions from rotated bounds
 * or group-local transforms. They move shapes through the owning drawing and call NotifyUI with
 * false before each move and with true after it. Group, Regroup and Ungroup move shapes between
 * the drawing, or a chart's composite shape, and GroupShape containers, and Ungroup also replaces
 * the array this range holds.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    /// <summary>
    /// Creates a ShapeRange object that represents a subset of the collection of Shape objects 
    /// in a WorksheetDrawing object.
    /// </summary>
    internal sealed class ShapeRangeImpl : IShapeRange, IShapeBase, IControlFormat, IBindings
    {
        /// <summary>
        /// Offset subtracted from the caller's index in the integer indexer: with a base of 1,
        /// this[1] reads _shapes[0] and this[3] reads _shapes[2]. Duplicate and Regroup pass it
        /// unchanged to the ranges they create.
        /// </summary>
        private int _base;
        /// <summary>
        /// The shapes this range acts on. Ungroup replaces the array, so a range that has been
        /// ungrouped refers to the former children rather than the groups.
        /// </summary>
        internal Shape[] _shapes;
        /// <summary>
        /// Drawing this range was created for; Select, the name lookups in Regroup,
        /// RevertChildrenLocation in Group and the new ranges built by Duplicate, Regroup and
        /// Ungroup use it.
        /// </summary>
        private WorksheetDrawing _worksheetDrawing;

        internal ShapeRangeImpl(WorksheetDrawing worksheetDrawing, int baseIndex, params Shape[] shapes)
        {
            this._worksheetDrawing = worksheetDrawing;
            // A null argument becomes the shared empty array, so the Length checks in the getters
            // hold. Some members read _shapes[0] with no such check (AlternativeText,
            // AutoShapeType, CanMove, CanSize, CanRotate, PickUp), so they need at least one
            // shape.
            this._shapes = shapes ?? EmptyArray<Shape>.Instance;
            this._base = baseIndex;
        }

        public IShape this[int index]
        {
            get
            {
                // Translates the caller's index by the base with no range check. An index below
                // the base or past the last shape throws IndexOutOfRangeException.
                return this._shapes[index - this._base];
            }
        }

        public IShape this[string name]
        {
            get
            {
                // Linear search that compares names with an ordinal, case-insensitive comparison.
                // When several shapes share a name, the first in array order wins; when none
                // matches, the result is null.
                Shape[] shapes = this._shapes;
                foreach (Shape shape in shapes)
                {
                    if (string.Equals(shape.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return shape;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a value that indicates the number of shapes in the specified shape range.
        /// </summary>
        public int Count
        {
            get
            {
                return this._shapes.Length;
            }
        }

        /// <summary>
        /// Gets an Adjustments object that represents the adjustments for an AutoShape object.
        /// </summary>
        public IArray<double> Adjustments
        {
            get
            {
                // Only a range of exactly one shape exposes that shape's own adjustments. An empty
                // or multi-shape range gets a fresh ShapeAdjustmentsImpl built with null, which is
                // tied to no shape.
                if (this._shapes.Length == 1)
                    return ((IShapeBase)this._shapes[0]).Adjustments;
                return new ShapeAdjustmentsImpl(null);
            }
        }

        /// <summary>
        /// Gets or sets the alternative text associated with the picture.
        /// </summary>
        public string AlternativeText
        {
            // Reads the first shape only; the setter below writes the same text to every shape.
            get { return ((IShapeBase)this._shapes[0]).AlternativeText; }
            set
            {
                foreach (IShape item in _shapes)
                {
                    item.AlternativeText = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of shape that the shape represents.
        /// </summary>
        public AutoShapeType AutoShapeType
        {
            get
            {
                int length = this._shapes.Length;
                Shape[] shapes = this._shapes;
                // The first shape's type is the baseline and the loop starts at the second shape.
                // Any mismatch reports Unspecified: for rectangle, rectangle, oval the check fails
                // at index 2 and Unspecified is returned.
                AutoShapeType autoShapeType1 = shapes[0].AutoShapeType;
                for (int index = 1; index < length; ++index)
                {
                    AutoShapeType autoShapeType2 = shapes[index].AutoShapeType;
                    if (autoShapeType2 != autoShapeType1)
                        return AutoShapeType.Unspecified;
                }
                return autoShapeType1;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                {
                    shape.AutoShapeType = value;
                }
            }
        }

        /// <summary>
        /// Gets a ControlFormat object that contains the formatting properties for a control.
        /// </summary>
        IControlFormat IShapeBase.ControlFormat
        {
            get
            {
                // The range itself serves as the control format. Its explicit IControlFormat
                // members return fixed values and ignore writes.
                return this;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the shape will be printed 
        /// when the associated worksheet is printed.
        /// </summary>
        public bool PrintObject
        {
            get
            {
                // An empty range reports false; otherwise the first shape's flag decides.
                return this._shapes.Length != 0 && this._shapes[0].PrintObject;
            }
            set
            {
                Shape[] shapes = this._shapes;
                foreach (Shape shape in shapes)
                    shape.PrintObject = value;
            }
        }

        /// <summary>
        /// Gets a CalloutFormat object that contains callout formatting properties for the specified shape.
        /// </summary>
        public ICalloutFormat Callout
        {
            get
            {
                // Keeps only the CalloutShape members, so a range of three shapes with one callout
                // yields a format over an array of one. The result is null when there is no
                // callout.
                DynamicArray<CalloutShape> calloutShapes = new DynamicArray<CalloutShape>(0);
                Shape[] shapes = this._shapes;
                foreach (Shape shape in shapes)
                {
                    CalloutShape calloutShape = shape as CalloutShape;
                    if (calloutShape != null)
                        calloutShapes.Add(calloutShape);
                }
                if (calloutShapes._size != 0)
                {
                    Shape[] array = calloutShapes.ToArray();
                    return new CalloutFormatImpl(array);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the specified shape is a child 
        /// of a shape appearing on a worksheet.
        /// </summary>
        public bool Child
        {
            get
            {
                // False for an empty range, else the first shape's Child flag.
                return this._shapes.Length != 0 && ((IShapeBase)this._shapes[0]).Child;
            }
        }

        /// <summary>
        /// Gets the number of available connection sites.
        /// </summary>
        public int ConnectionSiteCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the shape is a connector.
        /// </summary>
        public bool Connector
        {
            get
            {
                // Unlike the first-shape getters, this reports true as soon as any member is a
                // connector, and false for an empty range.
                foreach (IShape shape in this._shapes)
                {
                    if (shape.Connector)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value that represents a ConnectorFormat object 
        /// that contains information about how the shape is connected.
        /// </summary>
        public IConnectorFormat ConnectorFormat
        {
            get
            {
                // Same filtering as Callout, but for ConnectionShape members; null when the range
                // has none.
                DynamicArray<ConnectionShape> calloutShapes = new DynamicArray<ConnectionShape>(0);
                Shape[] shapes = this._shapes;
                foreach (Shape shape in shapes)
                {
                    ConnectionShape calloutShape = shape as ConnectionShape;
                    if (calloutShape != null)
                        calloutShapes.Add(calloutShape);
                }
                if (calloutShapes._size != 0)
                {
                    ConnectionShape[] array = calloutShapes.ToArray();
                    return new ConnectorFormatImpl(array);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a FillFormat object that contains fill formatting properties for the specified shape.
        /// </summary>
        public IFillFormat Fill
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // Passes the full shape array, so the fill wrapper covers every member and not
                // only the first; an empty range gets null instead.
                return new FillFormatImpl(_shapes, true, false);
            }
        }

        /// <summary>
        /// Gets a GlowFormat object that contains glow formatting properties for the specified shape.
        /// </summary>
        public IGlowFormat Glow
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // Like Fill, the glow wrapper gets every shape and an empty range yields null.
                return new GlowFormatImpl(_shapes, false);
            }
        }

        /// <summary>
        /// Gets a GroupShapes object that represents the grouped shapes of a single shape.
        /// </summary>
        public IGroupShapes GroupItems
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the height of the shape.
        /// </summary>
        public double Height
        {
            get
            {
                if (this._shapes.Length == 0)
                    return 0.0;
                // The first shape's height stands for the range; after the setter runs, every
                // member has the same height.
                return ((IDrawingObject)this._shapes[0]).Height;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Height = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the specified shape is horizontally flipped.
        /// </summary>
        public bool HorizontalFlip
        {
            get
            {
                // False for an empty range, else the first shape's flag.
                return this._shapes.Length != 0 && ((IShapeBase)this._shapes[0]).HorizontalFlip;
            }
        }

        public int ID
        {
            get
            {
                // A range reports int.MinValue rather than the ID of any member.
                return int.MinValue;
            }
        }

        /// <summary>
        /// Gets or sets the distance the shape is located from the left side of a worksheet.
        /// </summary>
        public double Left
        {
            get
            {
                if (this._shapes.Length == 0)
                    return 0.0;
                // Position of the first shape; the setter moves every member to the same left
                // edge.
                return ((IDrawingObject)this._shapes[0]).Left;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Left = value;
            }
        }

        /// <summary>
        /// Gets a LineFormat object that contains line formatting properties for the specified shape.
        /// </summary>
        public ILineFormat Line
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // The line wrapper gets the whole array; null for an empty range.
                return new LineFormatImpl(_shapes, false);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the shape is locked to its aspect ratio 
        /// while being resized in the document.
        /// </summary>
        public bool LockAspectRatio
        {
            get
            {
                // False on an empty range; the setter writes the flag to every member.
                return this._shapes.Length != 0 && ((IShapeBase)this._shapes[0]).LockAspectRatio;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.LockAspectRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        public string Name
        {
            get
            {
                // Name is not forwarded to the shapes: the getter yields null and assignments are
                // dropped.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the parent instance of the object.
        /// </summary>
        public IShape Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value that indicates the parent shape of shapes grouped together 
        /// or of child shapes appearing on slides.
        /// </summary>
        public IGroupShape ParentGroup
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a PictureFormat object that contains picture formatting properties for the specified shape.
        /// </summary>
        public IPictureFormat PictureFormat
        {
            get
            {
                // Keeps only Picture members; null when the range holds no picture.
                DynamicArray<Picture> calloutShapes = new DynamicArray<Picture>(0);
                Shape[] shapes = this._shapes;
                foreach (Shape shape in shapes)
                {
                    Picture calloutShape = shape as Picture;
                    if (calloutShape != null)
                        calloutShapes.Add(calloutShape);
                }
                if (calloutShapes._size != 0)
                {
                    Picture[] array = calloutShapes.ToArray();
                    return new PictureFormatImpl(array);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a ReflectionFormat object that contains reflection formatting properties for the specified shape.
        /// </summary>
        public IReflectionFormat Reflection
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // Reflection wrapper over all shapes; null when empty.
                return new ReflectionFormatImpl(_shapes, false);
            }
        }

        /// <summary>
        /// Gets or sets the rotation of the shape specified as the number of degrees clockwise 
        /// that the shape is rotated around the z axis.
        /// </summary>
        public double Rotation
        {
            get
            {
                if (this._shapes.Length == 0)
                    return 0.0;
                // Degrees of the first shape; 0.0 for an empty range.
                return ((IShapeBase)this._shapes[0]).Rotation;
            }
            set
            {
                // The setter assigns through the Shape type directly, giving every member the same
                // absolute rotation.
                foreach (Shape shape in this._shapes)
                    shape.Rotation = value;
            }
        }

        /// <summary>
        /// Gets a ShadowFormat object that contains shadow formatting properties for the shape.
        /// </summary>
        public IShadowFormat Shadow
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // Shadow wrapper over all shapes; null when empty.
                return new ShadowFormatImpl(_shapes, false);
            }
        }

        /// <summary>
        /// Gets or sets the shape style to the shape. 
        /// </summary>
        public ShapeStyle ShapeStyle
        {
            get
            {
                // First shape's style, or Unspecified when the range is empty.
                if (this._shapes.Length != 0)
                    return ((IShapeBase)this._shapes[0]).ShapeStyle;
                return ShapeStyle.Unspecified;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.ShapeStyle = value;
            }
        }

        /// <summary>
        /// Gets a SoftEdgeFormat object that contains soft edges properties for the specified shape.
        /// </summary>
        public ISoftEdgeFormat SoftEdge
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }

                // Soft-edge wrapper over all shapes; null when empty.
                return new SoftEdgeFormatImpl(_shapes, false);
            }
        }

        /// <summary>
        /// Gets or sets the title (caption text) associated with the picture or OLE (Object Linking and Embedding) object.
        /// </summary>
        public string Title
        {
            get
            {
                if (this._shapes.Length == 0)
                    return null;
                // Title of the first shape, or null when empty; the setter gives every member the
                // same title.
                return ((IShapeBase)this._shapes[0]).Title;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance the shape is located from the top of a worksheet.
        /// </summary>
        public double Top
        {
            get
            {
                if (this._shapes.Length == 0)
                    return 0.0;
                // Top of the first shape, or 0.0 when empty; the setter moves every member to the
                // same top.
                return ((IDrawingObject)this._shapes[0]).Top;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Top = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates the shape type of the specified shape.
        /// </summary>
        public ShapeType Type
        {
            get
            {
                // Type of the first shape, or Unspecified when the range is empty.
                if (this._shapes.Length != 0)
                    return ((IShapeBase)this._shapes[0]).Type;
                return ShapeType.Unspecified;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the specified shape is vertically flipped.
        /// </summary>
        public bool VerticalFlip
        {
            get
            {
                // False when empty, else the first shape's flag.
                return this._shapes.Length != 0 && ((IShapeBase)this._shapes[0]).VerticalFlip;
            }
        }

        /// <summary>
        /// Gets the vertices of the connection points.
        /// </summary>
        public Point[] Vertices
        {
            get
            {
                // Returns the shared empty array, so callers get zero points rather than null.
                return EmptyArray<Point>.Instance;
            }
        }

        /// <summary>
        /// Gets or sets a value that represents whether the shape is visible. 
        /// True if the object is visible; otherwise, false.
        /// </summary>
        public bool Visible
        {
            get
            {
                // False for an empty range; the setter shows or hides every member.
                return this._shapes.Length != 0 && ((IDrawingObject)this._shapes[0]).Visible;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the shape.
        /// </summary>
        public double Width
        {
            get
            {
                if (this._shapes.Length == 0)
                    return 0.0;
                // Width of the first shape, or 0.0 when empty; the setter gives every member this
                // width.
                return ((IDrawingObject)this._shapes[0]).Width;
            }
            set
            {
                foreach (IShape shape in this._shapes)
                    shape.Width = value;
            }
        }

        /// <summary>
        /// Gets the shape order if this shape range contains just one shape.
        /// </summary>
        public int ZOrderPosition
        {
            get
            {
                // Z-order of the first shape, or 0 when the range is empty.
                if (this._shapes.Length != 0)
                    return ((IDrawingObject)this._shapes[0]).ZOrderPosition;
                return 0;
            }
        }

        /// <summary>
        /// Align the shapes depending on the alignCmd.
        /// </summary>
        public void Align(AlignCommand alignCmd)
        {
            // Passes this range's array to the static routine, which works on any array of shapes.
            ShapeRangeImpl.AlignInternal(alignCmd, this._shapes);
        }

        /// <summary>
        /// Align the shapes depending on the alignCmd.
        /// </summary>
        public static void AlignInternal(AlignCommand alignCmd, Shape[] shapes)
        {
            // Every move goes through the drawing of the first shape, so the array must not be
            // empty and all shapes are assumed to share that drawing.
            WorksheetDrawing worksheetDrawing = shapes[0].WorksheetDrawing;
            // Moves one shape along one axis by a signed distance. It returns true only for
            // ordinary shapes. Every connection shape returns false, so the caller queues it to
            // have its connected ends detached after all moves.
            bool SetLocation(Shape shape, bool vertical, double distance)
            {
                shape.NotifyUI(false, true, true);
                if (shape is ConnectionShape connectionShape)
                {
                    // A connector attached at both ends is not moved, but it still returns false
                    // and is queued for detaching.
                    if (connectionShape.IsBeginConnected() && connectionShape.IsEndConnected())
                    {
                        return false;
                    }
                    if (vertical)
                    {
                        worksheetDrawing.MoveBy(shape, 0.0, distance, false, false);
                    }
                    else
                    {
                        worksheetDrawing.MoveBy(shape, distance, 0.0, false, false);
                    }
                    // A connector with at most one attached end is moved, and its NotifyUI pair is
                    // closed; it does not lay out other connectors.
                    shape.NotifyUI(true, true, true);
                    return false;
                }
                else
                {
                    if (vertical)
                    {
                        worksheetDrawing.MoveBy(shape, 0.0, distance, false, false);
                    }
                    else
                    {
                        worksheetDrawing.MoveBy(shape, distance, 0.0, false, false);
                    }
                    // After an ordinary shape moves, the connectors attached to it are laid out
                    // again so they follow it.
                    shape.AutoLayoutConnectors(false, true, false);
                    shape.NotifyUI(true, true, true);
                    return true;
                }
            }
            // The extremes start at the opposite ends of the double range, so the first shape's
            // values always replace them.
            double left = double.MaxValue;
            double top = double.MaxValue;
            double right = double.MinValue;
            double bottom = double.MinValue;
            int length = shapes.Length;
            double[] valuesUsedToSort;
            List<int> removeConnectionIndex = new List<int>();
            switch (alignCmd)
            {
                case AlignCommand.Bottoms:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            // Bounds are rotated by the shape's rotation, converted from degrees
                            // to radians (90 becomes pi/2), before taking the extreme. A rotated
                            // shape is therefore aligned by its visible extent and not by its
                            // unrotated box.
                            GeometryHelper.MinMax(GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0), out double _, out double _, out double _, out double maxY);
                            valuesUsedToSort[i] = maxY;
                            if (maxY > bottom)
                            {
                                bottom = maxY;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // Each shape moves down by its gap to the lowest bottom. Bottoms of
                            // 100, 140 and 120 give bottom 140 and moves of 40, 0 and 20. A zero
                            // distance skips SetLocation, so that shape is neither moved nor
                            // queued.
                            double distance = bottom - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], true, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
                case AlignCommand.Centers:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            GeometryHelper.MinMax(
                                GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0),
                                out double minX, out double maxX, out double _, out double _);
                            // The horizontal center of each rotated extent is kept for the second
                            // pass.
                            valuesUsedToSort[i] = (maxX + minX) / 2.0;
                            if (maxX > right)
                            {
                                right = maxX;
                            }
                            if (minX < left)
                            {
                                left = minX;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // The target is the center of the combined horizontal span. Spans
                            // 0..40 and 100..120 give left 0 and right 120, so the target is 60:
                            // the first shape (center 20) moves +40 and the second (center 110)
                            // moves -50.
                            double distance = (right + left) / 2.0 - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], false, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
                case AlignCommand.Lefts:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            GeometryHelper.MinMax(GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0), out double minX, out double _, out double _, out double _);
                            // Left edge of the rotated extent; the smallest one becomes the common
                            // target.
                            valuesUsedToSort[i] = minX;
                            if (minX < left)
                            {
                                left = minX;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // Distance is zero or negative, so shapes only move left, toward the
                            // leftmost edge.
                            double distance = left - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], false, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
                case AlignCommand.Middles:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            GeometryHelper.MinMax(GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0),
                                out double _, out double _, out double minY, out double maxY);
                            // Vertical center of each rotated extent, used with the combined top
                            // and bottom.
                            valuesUsedToSort[i] = (maxY + minY) / 2.0;
                            if (maxY > bottom)
                            {
                                bottom = maxY;
                            }
                            if (minY < top)
                            {
                                top = minY;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // Target is the middle of the overall vertical span, found the same
                            // way as in the Centers case.
                            double distance = (bottom + top) / 2.0 - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], true, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
                case AlignCommand.Rights:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            GeometryHelper.MinMax(GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0),
                                out double _, out double maxX, out double _, out double _);
                            // Right edge of the rotated extent; the largest one becomes the
                            // target.
                            valuesUsedToSort[i] = maxX;
                            if (maxX > right)
                            {
                                right = maxX;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // Distance is zero or positive, so shapes only move right.
                            double distance = right - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], false, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
                case AlignCommand.Tops:
                    {
                        valuesUsedToSort = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            GeometryHelper.MinMax(GeometryHelper.Rotate(shapes[i].Bounds, ((IShapeBase)shapes[i]).Rotation * Math.PI / 180.0),
                                out double _, out double _, out double minY, out double _);
                            // Top edge of the rotated extent; the smallest one becomes the target.
                            valuesUsedToSort[i] = minY;
                            if (minY < top)
                            {
                                top = minY;
                            }
                        }
                        for (int i = 0; i < length; i++)
                        {
                            // Distance is zero or negative, so shapes only move up.
                            double distance = top - valuesUsedToSort[i];
                            if (distance != 0 && !SetLocation(shapes[i], true, distance))
                            {
                                removeConnectionIndex.Add(i);
                            }
                        }
                    }
                    break;
            }
            // Runs after every shape has been placed. Only connection shapes are queued, so the
            // casts hold; each connected end of a queued connector is detached, including those of
            // connectors that were left in place.
            foreach (int index in removeConnectionIndex)
            {
                if (((ConnectionShape)shapes[index]).IsBeginConnected())
                {
                    ((ConnectionShape)shapes[index]).BeginDisconnect();
                }
                if (((ConnectionShape)shapes[index]).IsEndConnected())
                {
                    ((ConnectionShape)shapes[index]).EndDisconnect();
                }
            }
        }

        /// <summary>
        /// Applies the specified format to either an outlined AutoShape or a freeform.
        /// </summary>
        public void Apply()
        {
            // Each shape applies its own previously picked-up format; the range adds no logic of
            // its own.
            for (int i = 0; i < _shapes.Length; i++)
            {
                ((IShapeBase)_shapes[i]).Apply();
            }
        }

        /// <summary>
        /// Deletes the shapes.
        /// </summary>
        public void Delete()
        {
            for (int i = 0; i < _shapes.Length; i++)
            {
                // Each shape deletes itself; the range keeps its array, which still refers to the
                // deleted shapes.
                _shapes[i].Delete(true, true, true, true);
            }
        }

        /// <summary>
        /// Distributes the shapes.
        /// </summary>
        public void Distribute(bool horizontal = true)
        {
            // Defaults to horizontal spreading; the static routine does the work.
            ShapeRangeImpl.DistributeInternal(horizontal, _shapes);
        }


        /// <summary>
        /// Distributes the shapes.
        /// </summary>
        public static void DistributeInternal(bool horizontal, Shape[] shapes)
        {
            // Connectors attached at either end are dropped from the working copy first, so they
            // are neither moved nor counted in the span or gap.
            shapes = Array.FindAll(shapes, x => !(x is ConnectionShape shape && (shape.IsBeginConnected() || shape.IsEndConnected())));
            int length = shapes.Length;
            // With two or fewer movable shapes the outer ones stay fixed, so there is nothing to
            // spread.
            if (length <= 2)
                return;
            WorksheetDrawing worksheetDrawing = shapes[0].WorksheetDrawing;
            Comparison<Shape> comparison;
            double num1;
            double num2 = 0.0;
            double num3 = 0.0;
            if (horizontal)
            {
                // The sort key (position * 2 + size) / 2 equals position + size / 2, the shape's
                // center, so shapes are ordered by horizontal center.
                comparison = (x, y) => (GetShapeDistance(x, false) * 2.0 + GetShapeDistance(x, false, true)) / 2.0 > (GetShapeDistance(y, false) * 2.0 + GetShapeDistance(y, false, true)) / 2.0 ? 1 : -1;
                Array.Sort<Shape>(shapes, comparison);
                // Sum of all widths.
                for (int index = 0; index < length; ++index)
                    num2 += GetShapeDistance(shapes[index], false, true);
                // Span from the first shape's left edge to the right edge of the last shape in
                // center order.
                num3 = GetShapeDistance(shapes[length - 1], false) + GetShapeDistance(shapes[length - 1], false, true) - GetShapeDistance(shapes[0], false);
                // Equal gap = (span - total width) / (count - 1). Shapes at x 0 (w 10), x 15 (w
                // 10) and x 50 (w 20) give span 70, total 40 and gap 15. The gap is negative when
                // the widths exceed the span.
                num1 = (num3 - num2) / (length - 1);
                // A zero gap leaves the positions as they are.
                if (num1 == 0.0)
                    return;
                // The first shape stays put. Each later shape is moved by the difference between
                // its target (previous shape's right edge plus the gap) and its current left. The
                // previous shape's position is read after that shape has moved, so in the example
                // the second shape moves from 15 to 25 and the third stays at 50.
                for (int index = 1; index < length; ++index)
                {
                    shapes[index].NotifyUI(false, true, true);
                    worksheetDrawing.MoveBy(shapes[index], GetShapeDistance(shapes[index - 1], false) + GetShapeDistance(shapes[index - 1], false, true) + num1 - GetShapeDistance(shapes[index], false), 0.0, false, false);
                    shapes[index].AutoLayoutConnectors(false, true, false);
                    shapes[index].NotifyUI(true, true, true);
                }
            }
            else
            {
                // Vertical version: the same sort by center, sum, span and gap, computed on Y and
                // height.
                comparison = (x, y) => (GetShapeDistance(x, true) * 2.0 + GetShapeDistance(x, true, true)) / 2.0 > (GetShapeDistance(y, true) * 2.0 + GetShapeDistance(y, true, true)) / 2.0 ? 1 : -1;
                Array.Sort<Shape>(shapes, comparison);
                for (int index = 0; index < length; ++index)
                    num2 += GetShapeDistance(shapes[index], true, true);
                num3 = GetShapeDistance(shapes[length - 1], true) + GetShapeDistance(shapes[length - 1], true, true) - GetShapeDistance(shapes[0], true);
                num1 = (num3 - num2) / (length - 1);
                if (num1 == 0.0)
                    return;
                for (int index = 1; index < length; ++index)
                {
                    shapes[index].NotifyUI(false, true, true);
                    // Targets chain from the moved previous shape, as in the horizontal branch,
                    // and the delta is applied on Y only.
                    worksheetDrawing.MoveBy(shapes[index], 0.0, GetShapeDistance(shapes[index - 1], true) + GetShapeDistance(shapes[index - 1], true, true) + num1 - GetShapeDistance(shapes[index], true), false, false);
                    shapes[index].AutoLayoutConnectors(false, true, false);
                    shapes[index].NotifyUI(true, true, true);
                }
            }
        }

        /// <summary>
        /// Duplicates a shape.
        /// </summary>
        public IShapeRange Duplicate()
        {
            // Copies the shapes one by one in order, so the copies line up index for index with
            // the originals.
            Shape[] shapes1 = this._shapes;
            int length = shapes1.Length;
            Shape[] shapes2 = new Shape[length];
            for (int index = 0; index < length; ++index)
                shapes2[index] = shapes1[index].Duplicate();
            // Originals and copies go to ReconnectConnectors together with their shared count,
            // index-aligned.
            WorksheetDrawing.ReconnectConnectors(shapes1, shapes2, length, true);
            // The copies form a new range on the same drawing and base; this range keeps the
            // originals.
            return new ShapeRangeImpl(this._worksheetDrawing, this._base, shapes2);
        }

        /// <summary>
        /// Flips the shape.
        /// </summary>
        public void Flip(bool horizontal = true)
        {
            // All shapes are notified before any of them flips, so notification is finished before
            // the geometry changes.
            foreach (Shape shape in this._shapes)
            {
                shape.NotifyUI(false, true, true);
            }
            foreach (IShapeBase shape in this._shapes)
            {
                shape.Flip(horizontal);
            }
        }

        /// <summary>
        /// Increments the position of the shape on the page horizontally or vertically.
        /// </summary>
        public void IncrementLeft(int increment)
        {
            // Each shape moves by the same increment; the range has no shared bounding box.
            foreach (IShape obj in this._shapes)
                obj.IncrementLeft(increment);
        }

        /// <summary>
        /// Increments the rotation of the specified shape.
        /// </summary>
        public void IncrementRotation(double increment)
        {
            // Each shape turns by the same increment about itself, not about a common center.
            foreach (IShape obj in this._shapes)
                obj.IncrementRotation(increment);
        }

        /// <summary>
        /// Increments the position of the shape on the page horizontally or vertically.
        /// </summary>
        public void IncrementTop(int increment)
        {
            // Vertical counterpart of IncrementLeft, applied to each shape.
            foreach (IShape obj in this._shapes)
                obj.IncrementTop(increment);
        }

        /// <summary>
        /// Picks up the shape.
        /// </summary>
        public void PickUp()
        {
            ((IShapeBase)this._shapes[0]).PickUp();
        }

        /// <summary>
        /// Groups a range into a shape.
        /// </summary>
        public IGroupShape Group(bool horizontalFlip = false)
        {
            // Passing null for the group makes Group create a new GroupShape.
            return Group(_shapes, null, horizontalFlip);
        }

        /// <summary>
        /// Regoups a range into a shape.
        /// </summary>
        public IShapeRange Regroup(bool horizontalFlip = false)
        {
            // Every shape that records a former parent group (_oldParent) triggers a rebuild of
            // that group. Only rebuilds that yield a GroupShape go into the new range; a rebuild
            // that returns one lone shape or null is left out.
            int length = _shapes.Length;
            List<GroupShape> regroupedArray = new List<GroupShape>();
            for (int i = 0; i < length; i++)
            {
                GroupShape groupShape = _shapes[i]._oldParent as GroupShape;
                if (groupShape != null)
                {
                    Shape shape = Regroup(groupShape, horizontalFlip);
                    if (shape is GroupShape gShape)
                    {
                        regroupedArray.Add(gShape);
                    }
                }
            }
            return new ShapeRangeImpl(_worksheetDrawing, _base, regroupedArray.ToArray());
        }

        /// <summary>
        /// Rebuilds a former group from the names of its recorded children. It returns the group
        /// itself when its first child is already parented to it, the single shape when only one
        /// child is found again, a new grouping when several are found, and null when none are.
        /// </summary>
        private Shape Regroup(GroupShape groupShape, bool horizontalFlip)
        {
            int size = groupShape._childShapes._size;
            DynamicArray<Shape> groupedChildren = new DynamicArray<Shape>(0);
            Shape[] children = groupShape._childShapes._innerArray;
            // A group with no recorded children gives null.
            if (size <= 0) return null;

            // The first child is already parented to this group, so the group is treated as
            // already rebuilt.
            if (groupShape == children[0]._parent)
            {
                return groupShape;
            }
            WorksheetDrawing wsDrawing = this._worksheetDrawing;
            for (int j = 0; j < size; j++)
            {
                // A child that belongs to a chart and is not legacy is found by name among the
                // chart's composite shapes; other children are found by name in the worksheet
                // drawing.
                Shape chartShape = children[j].FindChartShape(false);
                Shape srcShape = null;
                if (chartShape != null && !children[j].IsLegacy)
                {
                    ICompositeShape cShape = chartShape as ICompositeShape;
                    for (int i = 0; i < cShape.Count; i++)
                    {
                        if (cShape[i].Name == children[j]._cNvPr._name)
                        {
                            srcShape = cShape[i] as Shape;
                            break;
                        }
                    }
                }
                else
                {
                    srcShape = wsDrawing.FindShape(children[j]._cNvPr._name, false);
                }

                // Only shapes that are still in a drawing and not yet inside a group are taken. A
                // nested former group is rebuilt recursively with flipping off.
                if (srcShape != null && srcShape.WorksheetDrawing != null && !(srcShape._parent is GroupShape))
                {
                    if (srcShape is GroupShape gShape)
                    {
                        srcShape = Regroup(gShape, false);
                    }
                    if (srcShape != null)
                    {
                        groupedChildren.Add(srcShape);
                    }
                }
            }
            // A single survivor is returned bare rather than wrapped in a one-child group.
            if (groupedChildren.Length == 1)
            {
                return groupedChildren._innerArray[0];
            }
            else if (groupedChildren.Length > 0)
            {
                // The former group object is passed in, so Group reuses it instead of creating a
                // new one.
                return Group(groupedChildren.ToArray(), groupShape, horizontalFlip);
            }
            return null;
        }

        private GroupShape Group(Shape[] shapes, GroupShape groupShape, bool horizontalFlip)
        {
            int length = shapes.Length;
            // Fewer than two shapes, or any shape already inside a group, gives null. Child
            // locations are still reverted first when flipping was requested.
            if (length < 2 || Array.Exists(shapes, x => x.Parent is GroupShape))
            {
                if (horizontalFlip)
                {
                    _worksheetDrawing.RevertChildrenLocation(shapes);
                }
                return null;
            }
            // Orders the shapes with the Shape type's default comparison; later steps use the last
            // shape's z-order and the first shape's legacy flag and chart.
            Array.Sort(shapes);
            for (int j = 0; j < shapes.Length; j++)
            {
                shapes[j].NotifyUI(false, true, true);
            }
            // Reverting child locations happens after the start notifications and before any
            // bounds are read.
            if (horizontalFlip)
            {
                _worksheetDrawing.RevertChildrenLocation(shapes);
            }

            int javaListLength = shapes.Length;
            if (groupShape == null)
            {
                // A new group gets a child list sized to the shape count and takes the legacy flag
                // from the first sorted shape.
                groupShape = new GroupShape();
                groupShape._childShapes = new DynamicArray<Shape>(javaListLength);
                groupShape.IsLegacy = shapes[0].IsLegacy;
            }
            else
            {
                // A reused group has its transform reset and its old child list cleared before the
                // shapes are added again.
                groupShape.ShapeProperties._transform2D.Reset();
                groupShape._childShapes.ClearIfNeeded(16);
            }
            // Fills in default style parts for the group in both the new and the reused case.
            WorksheetDrawing.GenerateDefaultStyle(ref groupShape.ShapeProperties._shapeStyle, true, true, true, true);
            WorksheetDrawing wsDrawing = shapes[0].WorksheetDrawing;
            // Two paths: shapes on the worksheet use anchor points, while shapes inside a chart
            // use rectangles relative to the chart.
            Shape chartShape = shapes[0].FindChartShape(false);
            if (chartShape == null)
            {
                // The union of the shapes' anchors gives the top-left and bottom-right anchors.
                // The distance from the sheet origin gives the offset, and the distance between
                // the two anchors gives the size.
                WorksheetDrawing.UnionAnchorPoints((IList<DrawingObject>)shapes, out AnchorPoint tlAnchorPoint, out AnchorPoint brAnchorPoint);
                wsDrawing.GetDistance(ref AnchorPoint.Origin, ref tlAnchorPoint, out double left, out double top, 1.0, 1.0);
                // Z-order of the last sorted shape; the group is inserted one above it.
                int zOrder = shapes[javaListLength - 1].ZOrder;
                wsDrawing.GetDistance(ref tlAnchorPoint, ref brAnchorPoint, out double width, out double height, 1.0, 1.0);
                GrapeCity.Drawing.Point extentPoint = new GrapeCity.Drawing.Point(width, height);
                ref Transform2D transform2D = ref groupShape.ShapeProperties._transform2D;
                // Extents equal child extents and offset equals child offset, so child coordinates
                // map one to one onto sheet coordinates.
                transform2D._extents = extentPoint;
                transform2D._childExtents = extentPoint;
                GrapeCity.Drawing.Point offsetPoint = new GrapeCity.Drawing.Point(left, top);
                transform2D._offset = offsetPoint;
                transform2D._childOffset = offsetPoint;
                // The group's anchors follow its placement: MoveAndSize uses both cell anchors,
                // Move keeps the top-left anchor and builds the end from the extent values, and
                // FreeFloating builds both from the offset and extent values.
                switch (groupShape._placement)
                {
                    case Placement.MoveAndSize:
                        groupShape._startAnchorPoint = tlAnchorPoint;
                        groupShape._endAnchorPoint = brAnchorPoint;
                        break;
                    case Placement.Move:
                        groupShape._startAnchorPoint = tlAnchorPoint;
                        groupShape._endAnchorPoint = new AnchorPoint(0, extentPoint.Y, 0, extentPoint.X);
                        break;
                    case Placement.FreeFloating:
                        groupShape._startAnchorPoint = new AnchorPoint(0, top, 0, left);
                        groupShape._endAnchorPoint = new AnchorPoint(0, extentPoint.Y, 0, extentPoint.X);
                        break;
                }
                wsDrawing.Add(groupShape, zOrder + 1, true, true);
                bool hasLocked = false;
                bool isAllLocked = true;
                for (int i = 0; i < javaListLength; i++)
                {
                    Shape childShape = shapes[i];
                    // Empty shape properties are replaced so that the transform below has
                    // somewhere to be written.
                    if (childShape.ShapeProperties.IsEmpty())
                    {
                        childShape.ShapeProperties = new ShapeProperties(false);
                    }
                    Rectangle rectangle0 = childShape.Bounds;
                    // Each child's transform is set to its current bounds before it leaves the
                    // drawing, so it keeps its position inside the group.
                    childShape.ShapeProperties._transform2D._offset = new GrapeCity.Drawing.Point(rectangle0.X, rectangle0.Y);
                    childShape.ShapeProperties._transform2D._extents = new GrapeCity.Drawing.Point(rectangle0.Width, rectangle0.Height);
                    // The child is deselected and removed from the drawing before it is added to
                    // the group. Its cell anchors are then cleared, because the group's anchors
                    // now position it.
                    wsDrawing.Deselect(childShape, false, false, true);
                    wsDrawing.Remove(childShape, false);
                    groupShape.Add(childShape, false, -1, false);
                    // hasLocked is true if any child is locked; isAllLocked is true only if every
                    // child is. Children with locked flags true and false give hasLocked true and
                    // isAllLocked false, which takes the interface setter branch.
                    hasLocked |= childShape.Locked;
                    isAllLocked &= childShape.Locked;
                    childShape._startAnchorPoint = AnchorPoint.Empty;
                    childShape._endAnchorPoint = AnchorPoint.Empty;
                }
                if (isAllLocked || !hasLocked)
                {
                    groupShape.Locked = hasLocked;
                }
                else
                {
                    ((IDrawingObject)groupShape).Locked = hasLocked;
                }
            }
            else
            {
                // Inside a chart, the group is added to the chart's composite shape, or to the
                // drawing when it is legacy.
                ICompositeShape cShape = chartShape as ICompositeShape;
                Worksheet worksheet = wsDrawing.Worksheet;
                bool displayFormulas = worksheet.View.DisplayFormulas;

                // The chart's rectangle is fetched with a factor of 2 when formulas are displayed,
                // otherwise 1; its location is then zeroed and only its size is kept.
                Rectangle rect = wsDrawing.GetRectangle(null, chartShape, displayFormulas ? 2 : 1, 1.0, true);
                rect.Location = default;
                // The group goes one z-step above the last sorted shape, as in the worksheet path.
                int nTop = shapes[javaListLength - 1].ZOrder;
                if (groupShape.IsLegacy)
                {
                    wsDrawing.AddLegacy(groupShape, nTop + 1);
                }
                else
                {
                    cShape.Add(groupShape, nTop + 1);
                }
                groupShape._anchor = (Placement)(-1);
                Rectangle empty = Rectangle.Empty;
                for (int j = 0; j < javaListLength; j++)
                {
                    Shape shape = shapes[j];
                    // Each child's rectangle is computed relative to the chart and halved
                    // horizontally when formulas are displayed. It is then written to the child's
                    // transform before CorrectDrawingObjectRectangle adjusts the copy used for the
                    // union.
                    Rectangle rectangle0 = cShape.CalculateRect(null, shape, rect, 1.0);
                    if (displayFormulas)
                    {
                        rectangle0.Scale(0.5, 1.0);
                    }
                    shape.ShapeProperties._transform2D._offset = new GrapeCity.Drawing.Point(rectangle0.X, rectangle0.Y);
                    shape.ShapeProperties._transform2D._extents = new GrapeCity.Drawing.Point(rectangle0.Width, rectangle0.Height);
                    wsDrawing.CorrectDrawingObjectRectangle(shape, ref rectangle0);
                    // The group's bounds start from the first child's rectangle and grow by union
                    // with each later one.
                    if (j == 0)
                    {
                        empty = rectangle0;
                    }
                    else
                    {
                        empty.Union(rectangle0);
                    }
                    // Legacy children are deselected and removed from the drawing; other children
                    // are removed from the chart's composite shape.
                    if (shape.IsLegacy)
                    {
                        wsDrawing.Deselect(shape, false, false, true);
                        wsDrawing.Remove(shape, true);
                    }
                    else
                    {
                        cShape.Remove(shape, false, true);
                    }
                    groupShape.Add(shape, false, -1, false);
                }
                GrapeCity.Drawing.Point num12 = new GrapeCity.Drawing.Point(empty.Width, empty.Height);
                ref Transform2D transform2D1 = ref groupShape.ShapeProperties._transform2D;
                // As in the worksheet path, matching extents and offsets keep child coordinates
                // unscaled.
                transform2D1._extents = num12;
                transform2D1._childExtents = num12;
                GrapeCity.Drawing.Point offsetPoint = new GrapeCity.Drawing.Point(empty.X, empty.Y);
                transform2D1._offset = offsetPoint;
                transform2D1._childOffset = offsetPoint;
                empty.Offset(-rect.X, -rect.Y);
                ChartObject cObject = ((GraphicFrame)chartShape).GraphicObject as ChartObject;
                // The chart object derives the group's anchor points from the union rectangle.
                cObject.UpdateDrawingObjectAnchorPoints(groupShape, ref empty, false, true);
            }
            // Runs on both paths after the children are in place, and the closing NotifyUI matches
            // the ones sent before grouping.
            groupShape.UpdateShowRotatable();
            groupShape.NotifyUI(true, true, true);

            return groupShape;
        }

        /// <summary>
        /// Ungroup the shapes.
        /// </summary>
        public IShapeRange Ungroup(bool horizontalFlip = false)
        {
            // Each shape is mapped to the group the drawing reports as its selection target.
            // Dictionaries keyed by the shape ID collapse duplicates, so two members of one group
            // ungroup it once, and a child ID already seen is not added again.
            int length = _shapes.Length;
            //shapes to be ungrouped
            Dictionary<uint, Shape> subShapes = new Dictionary<uint, Shape>();
            //groupshapes to be removed
            Dictionary<uint, GroupShape> groupShapes = new Dictionary<uint, GroupShape>();
            for (int i = 0; i < length; i++)
            {
                var cur = _shapes[i];
                var type = cur.WorksheetDrawing.FindTargetSelectedShape(cur);
                var gs = type as GroupShape;
                if (gs != null && !groupShapes.ContainsKey(gs._cNvPr._id))
                {
                    var array = gs._childShapes._innerArray;
                    for (int j = 0, c = gs._childShapes._size; j < c; j++)
                    {
                        if (!subShapes.ContainsKey(array[j]._cNvPr._id))
                        {
                            subShapes.Add(array[j]._cNvPr._id, array[j]);
                        }
                    }
                    groupShapes.Add(gs._cNvPr._id, gs);
                }
            }

            foreach (var item in groupShapes)
            {
                // Groups are ungrouped only after every child array has been read, so collecting
                // the children does not depend on state that ungrouping changes.
                item.Value.Ungroup(true, true, null, horizontalFlip, true);
            }

            // The children replace this range's shapes in the dictionary's enumeration order.
            // Shapes that were in no group drop out, and a range with no groups becomes empty.
            Shape[] array1 = new Shape[subShapes.Count];
            subShapes.Values.CopyTo(array1, 0);
            _shapes = array1;

            return this;
        }

        /// <summary>
        /// Reroutes a connection on a selected shape or shape range.
        /// </summary>
        public void RerouteConnections()
        {
            // Each shape reroutes its own connections.
            foreach (IShape obj in this._shapes)
                obj.RerouteConnections();
        }

        /// <summary>
        /// Scales the height.
        /// </summary>
        /// <param name="factor">The factor by which to scale the height of the shape.</param>
        /// <param name="RelativeToOriginalSize">True to scale relative to the original dimension of the shape, 
        /// or false to scale relative to the current dimension of the shape.</param>
        /// <param name="scale">The part of the shape to retain in position when the shape is scaled; 
        /// used when Scale is msoTrue. Can be one of the constants in the ScaleFrom enumeration.</param>
        public void ScaleHeight(double factor, bool RelativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
        {
            // Each shape scales about its own anchor point, not about a shared box.
            foreach (IShapeBase shape in this._shapes)
                shape.ScaleHeight(factor, RelativeToOriginalSize, scale);
        }

        /// <summary>
        /// Scales the width.
        /// </summary>
        /// <param name="factor">The factor by which to scale the width of the shape.</param>
        /// <param name="RelativeToOriginalSize">True to scale relative to the original dimension of the shape, 
        /// or false to scale relative to the current dimension of the shape.</param>
        /// <param name="scale">The part of the shape to retain in position when the shape is scaled; 
        /// used when Scale is msoTrue. Can be one of the constants in the ScaleFrom enumeration.</param>
        public void ScaleWidth(double factor, bool RelativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
        {
            foreach (IShapeBase shape in this._shapes)
                shape.ScaleWidth(factor, RelativeToOriginalSize, scale);
        }

        /// <summary>
        /// Selects the specified shapes.
        /// </summary>
        public void Select(bool replace = true)
        {
            // In modern-control mode the selection is always replaced, whatever the caller passed.
            if (this._worksheetDrawing.Worksheet.Workbook.CompatibleFeatures.IsModernControl)
            {
                replace = true;
            }
            int count = this._shapes.Length;
            if (count > 0)
            {
                // Only the first shape's call can replace the current selection; the others pass
                // false so that they are added to it. An empty range leaves the selection
                // unchanged.
                this._shapes[0].Select(replace);
                for (int i = 1; i < this._shapes.Length; i++)
                {
                    this._shapes[i].Select(false);
                }
            }
        }

        /// <summary>
        /// Unselects the specified shapes.
        /// </summary>
        public void Unselect()
        {
            for (int i = 0; i < this._shapes.Length; i++)
            {
                this._shapes[i].Unselect();
            }
        }

        /// <summary>
        /// If the shape is an autoshape, sets the autoshape's adjustments back to its default position.
        /// If the shape is a connector, sets the begin and end points back to their default positions.
        /// </summary>
        public void SetShapesDefaultProperties()
        {
            // Only the first shape that is not a group is reset; the loop stops after it, and
            // groups are skipped.
            foreach (IShape shape in this._shapes)
            {
                if (!(shape is IGroupShape))
                {
                    shape.SetShapesDefaultProperties();
                    break;
                }
            }
        }

        /// <summary>
        /// Moves the shape up or down in the z-order.
        /// </summary>
        public void ZOrder(ZOrderCommand zOrderCmd)
        {
            // Each shape gets the z-order command in array order, so later shapes act on an order
            // already changed by earlier ones.
            foreach (IShape obj in this._shapes)
                obj.ZOrder(zOrderCmd);
        }

        public IBindings Bindings
        {
            // The range is its own bindings object; additions and removals are repeated on each
            // shape's bindings.
            get { return this; }
        }

        bool IBindings.Add(string propertyName, string formula, IValueConverter converter)
        {
            bool result = true;
            foreach (Shape shape in _shapes)
            {
                // Each shape receives the same property name, formula and converter.
                result |= shape.Bindings.Add(propertyName, formula, converter);
            }
            return result;
        }

        void IBindings.Remove(string propertyName)
        {
            foreach (Shape shape in _shapes)
            {
                shape.Bindings.Remove(propertyName);
            }
        }

        /// <summary>
        /// Gets a ITextEffectFormat object that contains text effect formatting properties for the specified shape.
        /// </summary>
        public ITextEffectFormat TextEffect
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }
                // Text effect wrapper over all shapes; null when empty.
                return new TextEffectFormatImpl(_shapes);
            }
        }

        /// <summary>
        /// Gets a ITextFrame object that contains text formatting properties for the specified shape.
        /// </summary>
        public ITextFrame TextFrame
        {
            get
            {
                if (_shapes.Length == 0)
                {
                    return null;
                }
                // Text frame wrapper over all shapes; null when empty.
                return new TextFrameImpl(_shapes);
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the shapes is regroupable.
        /// </summary>
        public bool Regroupable
        {
            // True if any member is regroupable, and false for an empty range.
            get => Array.Exists(_shapes, shape => shape.Regroupable);
        }

        /// <summary>
        /// Gets or sets moving ability.
        /// </summary>
        public Moving CanMove
        {
            // Reads the first shape without a length check; the setter writes every member.
            get { return _shapes[0].CanMove; }
            set
            {
                foreach (Shape shape in _shapes)
                {
                    shape.CanMove = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets sizing settings.
        /// </summary>
        public Sizing CanSize
        {
            // First shape's sizing setting; the setter applies the value to all members.
            get { return _shapes[0].CanSize; }
            set
            {
                foreach (Shape shape in _shapes)
                {
                    shape.CanSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether rotate is enable.
        /// </summary>
        public bool CanRotate
        {
            // First shape's rotate flag; the setter applies it to every member.
            get { return _shapes[0].CanRotate; }
            set
            {
                foreach (Shape shape in _shapes)
                {
                    shape.CanRotate = value;
                }
            }
        }

        public IShapeNodes Nodes => null;

        /// <summary>
        /// The IControlFormat members below keep no state: methods do nothing, getters return fixed
        /// values and setters drop the value.
        /// </summary>
        void IControlFormat.AddItem(string text, int index)
        {
            return;
        }

        string[] IControlFormat.List(string[] entries)
        {
            return null;
        }

        string IControlFormat.List(int index, string entry)
        {
            return null;
        }

        void IControlFormat.RemoveAllItems()
        {
            return;
        }

        void IControlFormat.RemoveItem(int index, int count)
        {
            return;
        }

        int IControlFormat.DropDownLines
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        bool IControlFormat.Enabled
        {
            get { return false; }
            set
            {
                return;
            }
        }

        int IControlFormat.LargeChange
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        int IControlFormat.SmallChange
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        string IControlFormat.LinkedCell
        {
            get { return null; }
            set
            {
                return;
            }
        }

        int IControlFormat.ListCount
        {
            get { return 0; }
        }

        string IControlFormat.ListFillRange
        {
            get { return null; }
            set
            {
                return;
            }
        }

        int IControlFormat.ListIndex
        {
            // -1 reports that no list item is selected.
            get { return -1; }
            set
            {
                return;
            }
        }

        bool IControlFormat.LockedText
        {
            get { return false; }
            set
            {
                return;
            }
        }

        int IControlFormat.Max
        {
            // The reported bounds are the full int range, from int.MinValue to int.MaxValue.
            get { return int.MaxValue; }
            set
            {
                return;
            }
        }

        int IControlFormat.Min
        {
            get { return int.MinValue; }
            set
            {
                return;
            }
        }

        SelectionMode IControlFormat.MultiSelect
        {
            get { return SelectionMode.None; }
            set
            {
                return;
            }
        }

        int IControlFormat.Value
        {
            get { return 0; }
            set
            {
                return;
            }
        }
        /// <summary>
        /// Gives a shape's position (size false) or extent (size true) on one axis. A shape inside
        /// a group reads its transform offset and extents in group-local units; a top-level shape
        /// reads its Bounds. A grouped shape with offset (5, 8) and extents (20, 10) gives 20 for
        /// vertical false and size true, and 8 for vertical true and size false.
        /// </summary>
        internal static double GetShapeDistance(Shape shape, bool vertical, bool size = false)
        {
            if (shape._parent != null)
            {
                if (size)
                    return vertical ? shape.ShapeProperties._transform2D._extents.Y : shape.ShapeProperties._transform2D._extents.X;
                return vertical ? shape.ShapeProperties._transform2D._offset.Y : shape.ShapeProperties._transform2D._offset.X;
            }
            if (size)
                return vertical ? shape.Bounds.Height : shape.Bounds.Width;
            return vertical ? shape.Bounds.Y : shape.Bounds.X;
        }
    }
}
