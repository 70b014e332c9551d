/*
 * Declares layout contracts for formatted text. A container knows its child and maximum sizes, its
 * parent and its child boxes. A flow is also paged and can be reset. Its line boxes can be
 * requested for a box, resized and committed as full or partial lines. It registers floated and
 * positioned boxes, handles float clearance requests, and reports its top-left and bottom-right
 * offsets.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal interface IContainer
    {
        System.Drawing.SizeF ChildSize { get; }
        System.Drawing.SizeF MaxSize { get; }
        /// <summary>
        /// Parent has the same interface type, so containers form a tree that can be walked upward
        /// until Parent is null.
        /// </summary>
        IContainer Parent { get; }
        BoxCollection Children { get; }
    }

    internal interface IFlow : IContainer, IPaged
    {
        void Reset();
        GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox RequestLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        /// <summary>
        /// Returns a LineBox, so callers should keep the returned instance and not assume the one
        /// passed in is kept.
        /// </summary>
        GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox ResizeLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox linebox, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box, System.Drawing.SizeF size);
        void CommitLineBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.LineBox lineBox, bool isFullLine);
        LineBoxCollection Lines { get; }
        void EstablishFloatBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        BoxCollection Floats { get; }
        /// <summary>
        /// Returns bool, so the caller learns whether the clearance request could be met.
        /// </summary>
        bool RequestFloatClearance(Clearance clearance);
        void EstablishPositionedBox(GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Box box);
        BoxCollection PositionedBoxes { get; }
        System.Drawing.SizeF TopLeftOffset { get; }
        System.Drawing.SizeF BottomRightOffset { get; }
    }
}
