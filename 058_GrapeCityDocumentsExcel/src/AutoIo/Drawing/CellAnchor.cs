/*
 * Data holders for drawn shapes: anchor positions, name, formatting, hyperlink, text, description,
 * image reference and grouping. Each class only stores the references it is given, and unassigned
 * properties read as null. Nothing here computes positions, resolves the link or image, or checks
 * values. ShapeGroup is the only type here holding a list, pairing a root entry with child
 * containers.
 */
using System.Collections.Generic;

#pragma warning disable

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Three independent references; nothing here requires BottomRight to lie after TopLeft, or
    /// applies Offset to either.
    /// </summary>
    class ShapeAnchorSet
    {
        private PercentValue _TopLeft;
        private PercentValue _BottomRight;
        private PercentValue _Offset;
        public PercentValue TopLeft
        {
            get { return _TopLeft; }
            set { _TopLeft = value; }
        }
        public PercentValue BottomRight
        {
            get { return _BottomRight; }
            set { _BottomRight = value; }
        }
        public PercentValue Offset
        {
            get { return _Offset; }
            set { _Offset = value; }
        }
    }

    class ShapeName2
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }

    class ShapeFormatting
    {
        private IntegerValue _Fill;
        private PercentValue _Outline;
        private PercentValue _Geometry;
        public IntegerValue Fill
        {
            get { return _Fill; }
            set { _Fill = value; }
        }
        public PercentValue Outline
        {
            get { return _Outline; }
            set { _Outline = value; }
        }
        public PercentValue Geometry
        {
            get { return _Geometry; }
            set { _Geometry = value; }
        }
    }

    /// <summary>
    /// Address and Location are stored side by side; either, both or neither may be set, and
    /// nothing here resolves them.
    /// </summary>
    class ShapeHyperlink2
    {
        private string _Address;
        private string _Location;
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
    }

    class ShapeText
    {
        private string _Text;
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
    }

    class ShapeDescription
    {
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
    }

    class ShapeImageRef
    {
        private RefText _Image;
        public RefText Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
    }

    /// <summary>
    /// The group cannot be changed through the IReadOnlyList Children, but the setter keeps the
    /// caller's list object. An empty list and null are both stored as given.
    /// </summary>
    class ShapeGroup
    {
        private KeyValueEntry _Root;
        private IReadOnlyList<ShapeContainer> _Children;
        public KeyValueEntry Root
        {
            get { return _Root; }
            set { _Root = value; }
        }
        public IReadOnlyList<ShapeContainer> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }
    }
}
