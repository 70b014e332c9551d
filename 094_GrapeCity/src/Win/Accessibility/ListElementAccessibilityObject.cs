/*
 * Accessibility objects for parts of a GcListBox: a base that keeps the owning list box and
 * reports it unavailable while it is disabled, and a header-pane object that reports a Pane role,
 * a screen rectangle for the header strip and a name built from the list box name. The header
 * object reads the list's header pane, its render size and its view-to-screen mapping, so the list
 * box must be laid out before Bounds is read.
 */
using System;
using Drawing = System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Accessibility
{
    /// <summary>
	/// List要素用のアクセシビリティオブジェクト基底クラス
	/// </summary>
    internal class ListElementAccessibleObjectBase : GrapeCity.Framework.Spread.InputMan.CellType.Accessibility.GcAccessibleObject
    {
        /// <summary>
        /// Held for the object's lifetime and may be null; the base State checks for null before
        /// using it.
        /// </summary>
        Spread.InputMan.CellType.GcListBox _listBox;

        /// <param name="owner">List本体のLeafオブジェクト</param>
        /// <param name="listBox">List</param>
        public ListElementAccessibleObjectBase(object owner, Spread.InputMan.CellType.GcListBox listBox) :
            base(owner)
        {
            _listBox = listBox;
        }

        /// <summary>
        /// List要素の持ち主であるListを取得します。
        /// </summary>
        public Spread.InputMan.CellType.GcListBox ListBox
        {
            get { return _listBox; }
        }

        public override AccessibleStates State
        {
            get
            {
                // Starts with no state bits, so an enabled list box, or a null one, reports an
                // empty state set.
                AccessibleStates states = (AccessibleStates)0;

                if (null != ListBox && !ListBox.Enabled)
                {
                    states |= AccessibleStates.Unavailable;
                }

                return states;
            }
        }
    }

    /// <summary>
    /// リストヘッダーのアクセシビリティオブジェクト
    /// </summary>
    internal class ListHeaderPaneAccessibleObject : ListElementAccessibleObjectBase
    {
        /// <summary>
        /// リストヘッダーが表示されるリストボックス
        /// </summary>
        /// <param name="owner">ListのLeafオブジェクト</param>
        /// <param name="listBox">Listオブジェクト</param>
        public ListHeaderPaneAccessibleObject(Spread.InputMan.CellType.GcListBox owner, Spread.InputMan.CellType.GcListBox listBox)
            : base(owner, listBox)
        {
        }

        public override System.Drawing.Rectangle Bounds
        {
            get
            {
                if (null != ListBox)
                {
                    // The origin and height come from the header pane but the width comes from the
                    // whole rendered list, so the header spans the full list width; for example, a
                    // pane at view point (0,0) with height 20 in a list rendered 200 wide gives a
                    // 200 by 20 rectangle.
                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(ListBox.ListData.ListHeaderPane.Bounds.Location,
                        new System.Drawing.Size(ListBox.ListRender.Size.Width, ListBox.ListData.ListHeaderPane.Height)
                        );

                    // Only the origin is mapped from view to screen coordinates; the size is kept
                    // as it is.
                    bounds.Location = ListBox.ListRender.ViewToScreen(bounds.Location);
                    return bounds;
                }
                else
                {
                    return new System.Drawing.Rectangle(
                            new System.Drawing.Point(0, 0),
                            this.ListBox.ListHeaderPane.Bounds.Size
                            );
                }
            }
        }

        public override AccessibleRole Role
        {
            get { return AccessibleRole.Pane; }
        }

        public override string Name
        {
            get
            {
                // A list box named list1 yields list1_Header; with no name the base name is used,
                // so a value stored through the setter is only seen while the list box name is
                // empty.
                if (!String.IsNullOrEmpty(this.ListBox.Name))
                {
                    return this.ListBox.Name + "_Header";
                }
                else
                {
                    return base.Name;
                }
            }
            set
            {
                base.Name = value;
            }
        }

        public override AccessibleStates State
        {
            get
            {
                AccessibleStates states = base.State;

                if (!ListBox.Enabled)
                {
                    states |= AccessibleStates.Unavailable;
                }

                return states;
            }
        }
    }
}
