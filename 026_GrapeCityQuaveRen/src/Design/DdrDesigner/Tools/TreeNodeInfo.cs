namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Stores the name of the node along with its separator. Used by TreeNodeManager to return newly created nodes.
    /// </summary>
    internal struct TreeNodeInfo
    {
        /// <summary>
        /// Name of the tree node.
        /// </summary>
        public string Name;

        /// <summary>
        /// If this node is actually a part of a split string from the TreeNodeManager this will store the separator to show.
        /// </summary>
        public string Separator;
    }
}
