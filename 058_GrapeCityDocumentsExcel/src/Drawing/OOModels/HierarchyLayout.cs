/*
 * sib is 0 and the default; tree is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum HierarchyLayout
    {
        sib,
        tree
    }
}
