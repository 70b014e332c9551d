/*
 * Read-only indexed list of TreeNode items with an owning TreeNode and IndexOf lookup.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface ChildCollection
    {
        TreeNode Owner { get; }
        int Count { get; }
        int IndexOf(TreeNode node);
        TreeNode this[int index] { get; }
    }
}
