using static GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
using Wf = System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Accessibility
{
    /// <summary>
    /// 带 子元素 一族 结构化信息
    /// </summary>
    internal class GcAccessibleObject : Wf.AccessibleObject
    {
        private object _owner;

        private Wf.AccessibleObject _parent;
        /// <summary>
        /// 名称
        /// </summary>
        private string _name;

        /// <summary>
        /// Initializes a new instance of the GcAccessibleObject class.
        /// </summary>
        public GcAccessibleObject(object owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// 获取和设置 辅助功能对象<see cref="Wf.AccessibleObject"/>的名称
        /// </summary>
        public override string Name
        {
            get 
			{
				return !string.IsNullOrEmpty(_name) ? _name : base.Name; 
			}

            set
            {
                _name = value; 
            }
        }

        /// <summary>
        /// 获取 当前 <see cref="GcAccessibleObject"/> 的所有者         
        /// </summary>
        public object Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// 获取自定义对象的父对象
        /// </summary>
        public override Wf.AccessibleObject Parent
        {
            // Without an assigned parent, this falls back to the base Parent.
            get { return _parent ?? base.Parent; }
        }


        /// <summary>
        /// internal 模式 主义 内部调用
        /// </summary>
        internal void AssignParent(Wf.AccessibleObject parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// sealed 的目的是为了强制 子覆盖 GetChildCore
        /// </summary>
        public sealed override Wf.AccessibleObject GetChild(int index)
        {
            // Children are produced only through GetChildCore, and this wrapper links each child
            // back to this object as its parent.
            Wf.AccessibleObject child = GetChildCore(index);

            var frameworkPlainChild = child as FrameworkControlAccessibleObject;
            var gcControlChild = child as GcControlAccessibleObject;
            var gcChild = child as GcAccessibleObject;

            if (frameworkPlainChild != null) frameworkPlainChild.AssignParent(this);
            else if (gcControlChild != null) gcControlChild.AssignParent(this);
            else if (gcChild != null) gcChild.AssignParent(this);

            return child;
        }

        /// <summary>
        /// 获取子元素
        /// </summary>
        protected virtual Wf.AccessibleObject GetChildCore(int index)
        {
            return null;
        }

        /// <summary>
        /// 导航
        /// </summary>
        public override Wf.AccessibleObject Navigate(Wf.AccessibleNavigation navdir)
        {
            return AccessibleTreeNavigationHelper.Navigate(navdir, this);
        }

        public override int GetChildCount()
        {
            return 0;
        }
    }
}
