/*
 * Exposes a GcListBox to accessibility clients as a list whose children are worked out on demand
 * from what is currently shown. GetChildCount and GetChildCore must agree on one order. That order
 * is the header pane when visible, then the list part, then the shown scroll bars, then the status
 * bar when visible. Both read the owner's visibility state on every call, so the child set follows
 * scroll bars appearing and the header or status bar being toggled.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using ScrollBar = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    partial class GcListBox
    {
        /// <summary>
        /// GcListBoxに対応するユーザー補助技術によって使用するアクセシビリティオブジェクト
        /// </summary>
        /// <remarks>
        /// <para>子アクセシビリティオブジェクトは、表示されている要素に応じて
        /// ヘッダ、リスト、スクロールバー(最大2つ)、ステータスバーの順に並びます。</para>
        /// </remarks>
        internal class GcListBoxAccessibleObject : GcControlAccessibleObject
        {

            /// <summary>
            /// アクセシビリティオブジェクトの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="owner">所有する GcListBox</param>
            public GcListBoxAccessibleObject(GcListBox owner)
                : base(owner)
            {
            }

            /// <summary>
            /// このアクセシビリティオブジェクトを所有する GcListBox を取得します。
            /// </summary>
            public GcListBox ListBox
            {
                // Owner is cast with as, so this is null when the owner is not a GcListBox.
                get { return Owner as GcListBox; }
            }

            private int ShownScrollBars
            {
                get
                {
                    // Counts 0, 1 or 2 bars from the container's current shown flags. GetChildCore
                    // and GetChildCount both use this value so their indices stay aligned.
                    int barCount = 0;
                    if (ListBox.ScrollableContainer.IsHorizontalScrollBarShown)
                    {
                        barCount++;
                    }
                    if (ListBox.ScrollableContainer.IsVerticalScrollBarShown)
                    {
                        barCount++;
                    }
                    return barCount;
                }
            }

            /// <summary>
            /// アクセシビリティの役割を取得します。
            /// </summary>
            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.List;
            }

            /// <summary>
            /// 指定されたインデックスの子アクセシビリティオブジェクトの参照を取得します。
            /// </summary>
            /// <param name="index">子アクセシビリティオブジェクトの0から始まるインデックス。</param>
            protected override AccessibleObject GetChildCore(int index)
            {
                // Negative indices have no child.
                if (index < 0)
                {
                    return null;
                }
                if (ListBox.ListHeaderPane.Visible)
                {
                    if (index == 0)
                    {
                        return ListBox.HeaderPaneAccessibilityObject;
                    }
                    // Decrementing after each optional slot lets the next check treat the
                    // following element as position 0.
                    index--;
                }
                // The list part is always present, so it is child 0 without a header and child 1
                // with one.
                if (index == 0)
                {
                    return ListBox.ListAccessibilityObject;
                }
                index--;
                int barCount = ShownScrollBars;
                if (index < barCount)
                {
                    ScrollBar barForIndex = null;
                    // With both bars shown, vertical comes before horizontal; with only one,
                    // whichever is shown takes the single slot.
                    if (barCount == 2)
                    {
                        if (index == 0)
                        {
                            barForIndex = ListBox.ScrollableContainer.VerticalScrollBar;
                        }
                        else
                        {
                            barForIndex = ListBox.ScrollableContainer.HorizontalScrollBar;
                        }
                    }
                    else
                    {
                        if (ListBox.ScrollableContainer.IsHorizontalScrollBarShown)
                        {
                            barForIndex = ListBox.ScrollableContainer.HorizontalScrollBar;
                        }
                        else
                        {
                            barForIndex = ListBox.ScrollableContainer.VerticalScrollBar;
                        }
                    }
                    if (barForIndex != null)
                    {
                        return barForIndex.AccessibilityObject;
                    }
                }
                // Example: with header, both bars and status bar visible, index 4 becomes 3 after
                // the header and 2 after the list. 2 is not below barCount 2, so subtracting gives
                // 0 and the status bar is returned.
                index -= barCount;
                if (ListBox.StatusBar.Visible)
                {
                    if (index == 0)
                    {
                        return ListBox.StatusBarAccessibilityObject;
                    }
                    index--;
                }

                // Indices at or beyond GetChildCount end here with null.
                return null;
            }

            /// <summary>
            /// このアクセシビリティオブジェクトが所属する子アクセシビリティオブジェクトの数を取得します。
            /// </summary>
            public override int GetChildCount()
            {
                // Starts at 1 for the always-present list part. With header, two bars and status
                // bar all shown, the count is 5.
                int childCount = 1;
                if (ListBox.ListHeaderPane.Visible)
                {
                    childCount++;
                }
                childCount += ShownScrollBars;
                if (ListBox.StatusBar.Visible)
                {
                    childCount++;
                }
                return childCount;
            }

        }    // internal class GcListBoxAccessibleObject
    }        // partial class GcListBox
}
