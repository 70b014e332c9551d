/*
 * Declares the internal SmartArt model: a diagram with colour, layout and quick-style descriptors
 * and a tree of nodes. The colour, layout and quick-style interfaces each expose the same four
 * read-only strings. A node reaches its children through Nodes and its parent through ParentNode.
 * It exposes the shapes that draw it as an IShapeRange.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// AllNodes and Nodes are both ISmartArtNodes. Color, Layout and QuickStyle can be replaced,
    /// and Reset takes no arguments.
    /// </summary>
    internal interface ISmartArt
    {
        ISmartArtNodes AllNodes { get; }
        ISmartArtColor Color { get; set; }
        ISmartArtLayout Layout { get; set; }
        ISmartArtNodes Nodes { get; }
        ISmartArtQuickStyle QuickStyle { get; set; }
        bool Reverse { get; set; }
        void Reset();
    }

    internal interface ISmartArtColor
    {
        string Category { get; }
        string Description { get; }
        string Id { get; }
        string Name { get; }
    }

    internal interface ISmartArtLayout
    {
        string Category { get; }
        string Description { get; }
        string Id { get; }
        string Name { get; }
    }

    internal interface ISmartArtNode
    {
        bool Hidden { get; }
        int Level { get; }
        ISmartArtNodes Nodes { get; }
        ISmartArtNode ParentNode { get; }
        IShapeRange Shapes { get; }
        SmartArtNodeType Type { get; }
        /// <summary>
        /// Both arguments default to Default, which is the only value that SmartArtNodePosition and
        /// SmartArtNodeType declare.
        /// </summary>
        ISmartArtNode AddNode(SmartArtNodePosition position = SmartArtNodePosition.Default, SmartArtNodeType type = SmartArtNodeType.Default);
        void Delete();
        void Demote();
        void Larger();
        void Promote();
        void ReorderDown();
        void ReorderUp();
        void Smaller();
    }

    internal interface ISmartArtNodes
    {
        int Count { get; }
        ISmartArtNode this[int index] { get; }
        ISmartArtNode Add();
    }

    internal interface ISmartArtQuickStyle
    {
        string Category { get; }
        string Description { get; }
        string Id { get; }
        string Name { get; }
    }
}
