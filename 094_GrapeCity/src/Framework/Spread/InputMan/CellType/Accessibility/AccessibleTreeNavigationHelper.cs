/*
 * Moves from an accessibility node to a child or a sibling using only GetChildCount, GetChild and
 * Parent, so it works on whatever tree those members describe. Sibling moves first find the node's
 * position in its parent's child list, then step one place forward or back. Returns null when the
 * move cannot be made.
 */
using Wf = System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Accessibility
{
    /// <summary>
    /// 帮助 辅助树 完成 节点 导航
    /// </summary>
    internal static class AccessibleTreeNavigationHelper
    {
        /// <summary>
        /// 基于指定的导航方式以及节点对象，导航树节点位置
        /// </summary>
        /// <param name="navdir">导航方式</param>
        /// <param name="node">节点对象</param>
        public static Wf.AccessibleObject Navigate(Wf.AccessibleNavigation navdir, Wf.AccessibleObject node)
        {
            // A null node yields null instead of throwing.
            if (node != null)
            {
                // 是否有子节点
                bool hasChildren = node.GetChildCount() > 0;
                // 父节点
                Wf.AccessibleObject parent = node.Parent;
                // Only the child and sibling directions are handled; any other
                // AccessibleNavigation value falls through to the null return.
                switch (navdir)
                {
                    // FirstChild and LastChild return null for a leaf, because hasChildren guards
                    // the GetChild call.
                    case Wf.AccessibleNavigation.FirstChild:
                    {
                        // 跳到第一个子节点
                        if (hasChildren) return node.GetChild(0);
                        break;
                    }
                    case Wf.AccessibleNavigation.LastChild:
                    {
                        // 跳到最后一个子节点
                        if (hasChildren) return node.GetChild(node.GetChildCount() - 1);
                        break;
                    }
                    // Down, Right and Next all mean the next sibling, so the siblings are treated
                    // as one linear list whatever their layout on screen.
                    case Wf.AccessibleNavigation.Down:
                    case Wf.AccessibleNavigation.Right:
                    case Wf.AccessibleNavigation.Next:
                    {
                        if (parent != null)
                        {
                            int siblingsCount = parent.GetChildCount();
                            if (siblingsCount > 0)
                            {
                                // The position comes from scanning the parent's children, which
                                // needs a parent that reports at least one child.
                                int indexInSameLevel = GetSelfIndexInParent(node, parent, siblingsCount);
                                // For a node at index 2 of 5 siblings this asks the parent for
                                // child 3.
                                return parent.GetChild(indexInSameLevel + 1);
                            }
                        }
                        break;
                    }
                    // Up, Left and Previous all mean the previous sibling; for a node at index 2
                    // this asks for child 1.
                    case Wf.AccessibleNavigation.Up:
                    case Wf.AccessibleNavigation.Left:
                    case Wf.AccessibleNavigation.Previous:
                    {
                        if (parent != null)
                        {
                            int siblingsCount = parent.GetChildCount();
                            if (siblingsCount > 0)
                            {
                                int indexInSameLevel = GetSelfIndexInParent(node, parent, siblingsCount);
                                return parent.GetChild(indexInSameLevel - 1);
                            }
                        }
                        break;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Compares each of the first fellowCount children with node by reference and returns the
        /// first match, or -1 when node is not among them.
        /// </summary>
        private static int GetSelfIndexInParent(Wf.AccessibleObject node, Wf.AccessibleObject parent, int fellowCount)
        {
            int selfIndex = -1;
            for (int i = 0; i < fellowCount; i++)
            {
                if (parent.GetChild(i) == node)
                {
                    selfIndex = i;
                    break;
                }
            }
            return selfIndex;
        }
    }
}
