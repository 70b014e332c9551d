using static GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
using Wf = System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Accessibility
{
    /// <summary>
    /// 子元素 内置 结构性
    /// </summary>
    internal class GcControlAccessibleObject : Wf.Control.ControlAccessibleObject
    {
        // 子元素改造
        // 通常在 将子元素 挂到 owner 上后 调用 AssignParent() 方法
        private Wf.AccessibleObject _parent;
        public GcControlAccessibleObject(Wf.Control owner) : base(owner) { }

        /// <summary>
        /// 获取 当前元素的父元素
        /// </summary>
        public override Wf.AccessibleObject Parent
        {
            // A parent assigned by GetChild takes priority over the one that comes from the owning
            // control.
            get { return _parent ?? base.Parent; }
        }

        /// <summary>
        /// 获取 元素的角色，角色定义的 是 控件在系统中目前的状态，通常用于标识控件的行为
        /// </summary>
        public override Wf.AccessibleRole Role
        {
            get
            {
                // customer's role value set in AccessibleRole has the highest priority
                Wf.AccessibleRole exportedRole = Owner.AccessibleRole;
                // A role set on the owner control takes priority over the default role from
                // GetAccessibleRoleImpl.
                if (exportedRole != Wf.AccessibleRole.Default)
                {
                    return exportedRole;
                }

                return GetAccessibleRoleImpl();
            }
        }

        /// <summary>
        /// 获取 元素默认的角色
        /// </summary>
        protected virtual Wf.AccessibleRole GetAccessibleRoleImpl()
        {
            return base.Role;
        }

        /// <summary>
        /// 获取子元素的个数
		/// 默认子元素为 0
        /// </summary>
        public override int GetChildCount()
        {
            // Subclasses that expose children must override this together with GetChildCore.
            return 0;
        }

        /// <summary>
        /// 分配父 元素
        /// </summary>
        internal void AssignParent (Wf.AccessibleObject parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// 获取 索引从0 开始的 子元素对象
        /// </summary>
        /// <param name="index">个数值</param>
        public sealed override Wf.AccessibleObject GetChild(int index)
        {
            // 获取 子
            Wf.AccessibleObject child = GetChildCore(index);

            // Each known accessible type records this object as its parent, so that Parent and
            // sibling navigation work for nested elements.
            var frameworkPlainChild = child as FrameworkControlAccessibleObject;
            var gcControlChild = child as GcControlAccessibleObject;
            var gcChild = child as GcAccessibleObject;

            // 父 子 关系护航
            if (frameworkPlainChild != null) frameworkPlainChild.AssignParent(this);
            else if (gcControlChild != null) gcControlChild.AssignParent(this);
            else if (gcChild != null) gcChild.AssignParent(this);

            return child;
        }

        /// <summary>
		/// 获取 索引从0 开始的 子元素对象
        /// </summary>
        protected virtual Wf.AccessibleObject GetChildCore(int index)
        {
            return null;
        }
    }

}
