namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// The values are ordered by progress from 0 to 3. Code may compare them numerically, for
    /// example status &gt;= All meaning all content is committed.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BoxLayoutStatus
    {
        None = 0,      // the box is currently staged at the cutoff
        Some = 1,      // only some of the box has been committed
        All = 2,       // all content is committed, but box is still open
        Complete = 3,  // all content is committed, and the box is closed
        
    }
}

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BoxType
    {
        /// <summary>
        /// Block-level box.
        /// </summary>
        Block,
        /// <summary>
        /// Inline-level box.
        /// </summary>
        Inline
    }

    /// <summary>
    /// None is the last value, not 0, so a default FloatLocation is Left.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum FloatLocation
    {
        /// <summary>Float left.</summary>
        Left,
        /// <summary>Float right.</summary>
        Right,
        /// <summary>Do not float.</summary>
        None
    }


    /// <summary>
    /// Both means the box must clear floats on both sides.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum Clearance
    {
        None,
        Left,
        Right,
        Both
    }


    /// <summary>
    /// ChildSize is the space used by children. MaxSize is the space available to them.
    /// </summary>
    internal interface IContainer
    {
        System.Drawing.SizeF ChildSize { get; }
        System.Drawing.SizeF MaxSize { get; }
        IContainer Parent { get; }
        BoxCollection Children { get; }
    }

    /// <summary>
    /// A flow hands out line boxes and also tracks floats and positioned boxes. A line box must be
    /// requested, possibly resized, and then committed.
    /// </summary>
    internal interface IFlow : IContainer, IPaged
    {
        void Reset();
        GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox RequestLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox ResizeLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox linebox, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box, System.Drawing.SizeF size);
        /// <summary>
        /// isFullLine tells whether the line was filled or ended early.
        /// </summary>
        void CommitLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox lineBox, bool isFullLine);
        LineBoxCollection Lines { get; }
        void EstablishFloatBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        BoxCollection Floats { get; }
        /// <summary>
        /// The result reports whether the flow could move past floats on the requested side.
        /// </summary>
        bool RequestFloatClearance(Clearance clearance);
        void EstablishPositionedBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        BoxCollection PositionedBoxes { get; }
        /// <summary>
        /// Offsets are insets from the flow's corners that content must respect.
        /// </summary>
        System.Drawing.SizeF TopLeftOffset { get; }
        System.Drawing.SizeF BottomRightOffset { get; }
    }
}
