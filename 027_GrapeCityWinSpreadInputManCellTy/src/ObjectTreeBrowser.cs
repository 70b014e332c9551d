/*
 * Designer control that lists the components of a designed form in a tri-state tree so the user
 * can tick the FieldsEditorControl instances to work on. Setting RootObject, Filter or
 * ControlClassify clears and rebuilds the tree. ByControlTree walks RootObject's child controls
 * and container components recursively, while ByList and ByType read the AllControls list, either
 * flat or grouped under one node per runtime type. Each node's Tag holds its object, and
 * SelectedObject, Objects and CheckedObjects read or set state through those tags. Ticking a node
 * or assigning a different checked set raises CheckedObjectChanged.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{ 
    /// <summary>
    /// ToolboxItem(false) keeps the control out of the toolbox; it is hosted by design-time
    /// editors.
    /// </summary>
    [ToolboxItem(false), ToolboxBitmap(typeof(TreeView))]
    internal class ObjectTreeBrowser : System.Windows.Forms.UserControl
    {
        #region -- const defination --

        #endregion

        #region -- field defination --

        private System.ComponentModel.IContainer components;
        private TriStateTreeView _treeView;
        private ImageList _imageList;

        // 缓存相同类型元素的图像Index对。键(Key)为控件类型，而值(Value)为在_imageList中的Index。
        private Hashtable _imagesTypeIndexPairs = new Hashtable();

        private IObjectTreeFilter _objectTreeFilter;

        private bool _treeLike = true;

        private object _rootObject;

        // fields for editor.
        private Dictionary<Type, List<Control>> _fieldEditorControls;
        /// <summary>
        /// Source list for the ByList and ByType views. It must be assigned before either view is
        /// chosen while RootObject is non-null, because both enumerate it directly.
        /// </summary>
        private List<Control> _allControls;

        public List<Control> AllControls
        {
            get { return _allControls; }
            set { _allControls = value; }
        }
        private FieldsEditorControlCategory _controlClassify = FieldsEditorControlCategory.ByControlTree;
        #endregion

        public event EventHandler CheckedObjectChanged;

        /// <summary>
        /// to OnCheckedObjectChanged
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCheckedObjectChanged(System.EventArgs e)
        {
            if (this.CheckedObjectChanged != null) this.CheckedObjectChanged(this, e);
        }

        #region -- ctor define --

        /// <summary>
        /// Constructor of the ObjectTreeBrowser control.
        /// </summary>	
        public ObjectTreeBrowser()
        {
            // required for design support.
            this.InitializeComponent();

            // init images.
            Image image = Image.FromStream(
                this.GetType().Assembly.GetManifestResourceStream(
                "GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.TypeImages.bmp"));
            // AddStrip cuts the resource bitmap into 16-by-16 images, the size set in
            // InitializeComponent, so InitializeComponent has to run first. The first four images
            // are the fallback icons that SetImage uses.
            _imageList.Images.AddStrip(image);

            // With sorting on, nodes at every level appear ordered by their text rather than in
            // the order they are added, so Objects and CheckedObjects also come back in that
            // order.
            _treeView.Sorted = true;
            //set events
            this.AddTreeViewEvents();
        }

        #endregion

        #region -- Methods ovrride --

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_imageList != null)
                {
                    _imageList.Dispose();
                    _imageList = null;
                }
                if (_treeView != null)
                {

                    // AfterCheck is unhooked before the tree is disposed, so the tree raises no
                    // CheckedObjectChanged from then on.
                    this.RemoveTreeViewEvents();
                    _treeView.Dispose();
                    _treeView = null;
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region -- Component Designer generated code --
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            _treeView = new TriStateTreeView();
            _imageList = new ImageList(components);
            this.SuspendLayout();
            // 
            // _treeView
            // 
            _treeView.Dock = DockStyle.Fill;
            _treeView.ImageIndex = 0;
            _treeView.ImageList = _imageList;
            _treeView.Location = new System.Drawing.Point(0, 0);
            _treeView.Name = "_treeView";
            _treeView.SelectedImageIndex = 0;
            _treeView.Size = new System.Drawing.Size(150, 150);
            _treeView.TabIndex = 0;
            // 
            // _imageList
            // 
            _imageList.ColorDepth = ColorDepth.Depth8Bit;
            _imageList.ImageSize = new System.Drawing.Size(16, 16);
            _imageList.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            // 
            // ObjectTreeBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_treeView);
            this.Name = "ObjectTreeBrowser";
            this.ResumeLayout(false);
        }
        #endregion

        #region -- Events defination --

        private void AddTreeViewEvents()
        {
            _treeView.AfterCheck += new TreeViewEventHandler(OnTreeNodeAfterCheck);
        }
        private void RemoveTreeViewEvents()
        {
            _treeView.AfterCheck -= new TreeViewEventHandler(OnTreeNodeAfterCheck);
        }
        #endregion

        #region -- Property defination --

        /// <summary>
        /// 获取或设置一个过滤被选择的对象的过滤器。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IObjectTreeFilter Filter
        {
            get
            {
                // Because the filter is created lazily, the getter never returns null. Assigning
                // null only brings back a fresh DefaultFilter on the next read, so the Filter !=
                // null checks elsewhere always pass.
                if (_objectTreeFilter == null)
                {
                    _objectTreeFilter = new DefaultFilter();
                }
                return _objectTreeFilter;
            }
            set
            {
                // Only a different reference triggers a rebuild; reassigning the same filter does
                // nothing.
                if (_objectTreeFilter != value)
                {
                    _objectTreeFilter = value;
                    this.UpdateTreeNodes();
                }
            }
        }

        /// <summary>
        /// 获或设置根对象。根对象即为树为根节点下的第一个节点对应的元素。
        /// </summary>
        [DefaultValue(null), TypeConverter(typeof(SelectedObjectConverter))]
        public object RootObject
        {
            get
            {
                return _rootObject;
            }
            set
            {
                if (value != _rootObject)
                {
                    _rootObject = value;
                    this.UpdateTreeNodes();
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指示是否显示一个层次树。如果为false，则显示一个一维列表。
        /// </summary>
        [DefaultValue(true)]
        public bool TreeLike
        {
            get
            {
                return _treeLike;
            }
            set
            {
                if (_treeLike != value)
                {
                    // No rebuild happens here; the new mode shows only after Filter, RootObject or
                    // ControlClassify next changes.
                    _treeLike = value;
                }
            }
        }

        /// <summary>
        /// 指出控件的分类方式
        /// </summary>
        public FieldsEditorControlCategory ControlClassify
        {
            get { return _controlClassify; }
            set
            {
                if (_controlClassify != value)
                {
                    _controlClassify = value;
                    UpdateTreeNodes();
                }
            }
        }

        /// <summary>
        /// 获取当前选择的对象。
        /// </summary>
        public object SelectedObject
        {
            get
            {
                // ByType group nodes carry no Tag, so selecting one also yields null.
                if (_treeView.SelectedNode == null) return null;
                return _treeView.SelectedNode.Tag;
            }
        }

        /// <summary>
        /// 获取所有对象。
        /// </summary>
        public object[] Objects
        {
            get
            {
                ArrayList list = new ArrayList();
                // Collects the Tag of every tagged node depth-first, with parents before children.
                this.GetObjects(_treeView.Nodes, list);
                return list.ToArray();
            }
        }

        /// <summary>
        /// 获取或设置被选择的所有对象。
        /// </summary>
        public object[] CheckedObjects
        {
            get
            {
                ArrayList list = new ArrayList();
                this.GetCheckObjects(_treeView.Nodes, list);
                return list.ToArray();
            }
            set
            {
                // An unchanged set returns early, so no event fires. Otherwise the nodes are
                // updated inside BeginUpdate/EndUpdate, and one CheckedObjectChanged is raised at
                // the end.
                if (!this.IsCheckedObjectChanged(value)) return;
                _treeView.BeginUpdate();
                this.SetCheckObjects(_treeView.Nodes, value);
                _treeView.EndUpdate();
                this.OnCheckedObjectChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares the current checked set with a proposed one, ignoring any object that is not a
        /// FieldsEditorControl. A null proposal counts as a change only if something is checked
        /// now. Otherwise the sets differ when their sizes differ or when a proposed item is
        /// missing from the current list; each match is removed from both lists as the loop walks
        /// backwards. Example: with current {A, B} and proposed {B, A}, i = 1 finds A and removes
        /// it from both, then i = 0 finds B, leaving both lists empty, so the result is false.
        /// Proposed {A, C} returns true at i = 1.
        /// </summary>
        private bool IsCheckedObjectChanged(object[] newCheckedObjects)
        {
            ArrayList itemsList = new ArrayList();
            this.GetCheckObjects(_treeView.Nodes, itemsList);

            if (newCheckedObjects == null)
            {
                return (itemsList.Count != 0);
            }

            List<FieldsEditorControl> oldItems = new List<FieldsEditorControl>();
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (itemsList[i] is FieldsEditorControl)
                    oldItems.Add(itemsList[i] as FieldsEditorControl);
            }

            List<FieldsEditorControl> newItems = new List<FieldsEditorControl>();
            for (int i = 0; i < newCheckedObjects.Length; i++)
            {
                if (newCheckedObjects[i] is FieldsEditorControl)
                    newItems.Add(newCheckedObjects[i] as FieldsEditorControl);
            }

            if (oldItems.Count != newItems.Count) return true;

            for (int i = newItems.Count - 1; i >= 0; i--)
            {
                if (!oldItems.Contains(newItems[i])) return true;
                oldItems.Remove(newItems[i]);
                newItems.Remove(newItems[i]);
            }
            return (oldItems.Count != newItems.Count);
        }
        #endregion

        #region -- Methods --

        private void UpdateTreeNodes()
        {
            // update treeView.
            _treeView.BeginUpdate();
            // Every change discards all old nodes and their check states before the tree is
            // refilled.
            _treeView.Nodes.Clear();
            _treeView.Scrollable = false;

            if (RootObject != null)
            {
                // ByControlTree starts at RootObject. ByList and ByType ignore RootObject and read
                // AllControls, but they still need RootObject to be non-null to show anything.
                switch (ControlClassify)
                {
                    case FieldsEditorControlCategory.ByControlTree:
                        this.AddNodes(_treeView.Nodes, RootObject);
                        break;
                    case FieldsEditorControlCategory.ByList:
                        this.AddNodesByList(_treeView.Nodes);
                        break;
                    case FieldsEditorControlCategory.ByType:
                        this.AddNodesByType(_treeView.Nodes);
                        break;
                    default:
                        break;
                }
            }

            _treeView.Scrollable = true;
            _treeView.ExpandAll();
            if (_treeView.Nodes.Count > 0)
            {
                _treeView.TopNode = _treeView.Nodes[0];
            }
            _treeView.EndUpdate();
        }

        /// <summary>
        /// Recursively adds a node for instance once the filter accepts it. Children are gathered
        /// before the node itself is decided on: in tree mode they go under the new node, and in
        /// flat mode they go straight into the caller's collection. Flat mode then keeps only
        /// FieldsEditorControl nodes. Tree mode keeps other objects as grey grouping nodes, but
        /// drops them when they have no children unless they are a Form. For example, a Panel
        /// holding one FieldsEditorControl gives a grey Panel node with one child in tree mode, and
        /// a single top-level entry in flat mode.
        /// </summary>
        private void AddNodes(TreeNodeCollection treeNodeCollection, object instance)
        {
            if (instance == null || treeNodeCollection == null) return;
            if (Filter != null && !Filter.Filter(instance)) return;

            TriStateTreeNode node = new TriStateTreeNode();

            // If component is control.
            if (instance is Control)
            {
                Control control = instance as Control;
                // The designer site name is used first, falling back to Control.Name. An empty
                // result becomes "An instance of" plus the type name further down.
                node.Text = control.Site != null ? control.Site.Name : control.Name;

                // treat sub controls recursively.
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    // A child that CanAddedSelfNode refuses is skipped together with its whole
                    // subtree.
                    if (this.CanAddedSelfNode(control.Controls[i]))
                    {
                        this.AddNodes(TreeLike ? node.Nodes : treeNodeCollection, control.Controls[i]);
                    }
                }
            }

            // If instance is a container.
            if (instance is IContainer)
            {
                IContainer container = instance as IContainer;
                for (int i = 0; i < container.Components.Count; i++)
                {
                    // Controls held by the container are left out here because they are reached
                    // only through the Controls walk above. With DefaultFilter, the remaining
                    // non-control components are then rejected at the top of AddNodes.
                    if (!(container.Components[i] is Control))
                    {
                        this.AddNodes(TreeLike ? node.Nodes : treeNodeCollection, container.Components[i]);
                    }
                }
            }

            if (!TreeLike && !(instance is FieldsEditorControl)) return;

            node.Tag = instance;

            bool visiable = true;

            if (TreeLike && !(instance is FieldsEditorControl))
            {
                node.ForeColor = SystemColors.GrayText;
                if (node.Nodes.Count == 0 && !(instance is Form))
                {
                    visiable = false;
                }
            }

            if (!visiable) return;

            if (string.IsNullOrEmpty(node.Text))
            {
                node.Text = "An instance of " + instance.GetType().Name;
            }

            this.SetImage(node, instance);

            treeNodeCollection.Add(node);
        }

        /// <summary>
        /// Builds one grey, untagged group node per exact runtime type of the filtered
        /// FieldsEditorControl instances in AllControls, each holding a tagged child per control. A
        /// subclass gets its own group rather than joining its base type's group.
        /// </summary>
        private void AddNodesByType(TreeNodeCollection treeNodeCollection)
        {
            if (treeNodeCollection == null) return;
            // The type grouping is rebuilt on each call, so changes to AllControls or Filter
            // are picked up in ByType view.
            _fieldEditorControls = null;
            if (_fieldEditorControls == null)
            {
                _fieldEditorControls = new
                    Dictionary<Type, List<Control>>();

                foreach (Control con in AllControls)
                {
                    if (this.Filter != null && !this.Filter.Filter(con)) continue;
                    if (con is FieldsEditorControl)
                    {
                        Type type = con.GetType();
                        if (_fieldEditorControls.ContainsKey(type))
                        {
                            _fieldEditorControls[type].Add(con);
                            continue;
                        }
                        List<Control> list = new List<Control>();
                        list.Add(con);
                        _fieldEditorControls.Add(type, list);
                    }
                }
            }

            foreach (Type type in _fieldEditorControls.Keys)
            {
                TriStateTreeNode node = new TriStateTreeNode();
                node.Text = type.Name;
                node.ForeColor = SystemColors.GrayText;
                List<Control> con = _fieldEditorControls[type];
                foreach (Control c in con)
                {
                    TriStateTreeNode child = new TriStateTreeNode();
                    child.Tag = c;
                    child.Text = c.Site != null ? c.Site.Name : c.Name;

                    this.SetImage(child, c);
                    node.Nodes.Add(child);
                }
                treeNodeCollection.Add(node);
            }
        }

        /// <summary>
        /// Flat list of the FieldsEditorControl instances in AllControls that pass the filter, each
        /// tagged with its control. The tree's sorting overrides the order of AllControls.
        /// </summary>
        private void AddNodesByList(TreeNodeCollection treeNodeCollection)
        {
            if (treeNodeCollection == null) return;
            foreach (Control con in AllControls)
            {
                if (this.Filter != null && !this.Filter.Filter(con)) continue;
                if (con is FieldsEditorControl)
                {
                    TriStateTreeNode node = new TriStateTreeNode();
                    node.Tag = con;
                    node.Text = con.Site != null ? con.Site.Name : con.Name;

                    this.SetImage(node, con);
                    treeNodeCollection.Add(node);
                }
            }
        }

        /// <summary>
        /// Decides whether a child control may be walked. It refuses components without a designer
        /// site, components the inheritance service marks InheritedReadOnly, MdiClient and any
        /// UserControl, so nothing inside a user control is listed. Objects that are not components
        /// pass the site checks.
        /// </summary>
        private bool CanAddedSelfNode(object instance)
        {
            IComponent component = instance as IComponent;
            if (component != null)
            {
                if (component.Site != null)
                {
                    IInheritanceService service = component.Site.GetService(typeof(IInheritanceService)) as IInheritanceService;
                    if ((service != null) && (service.GetInheritanceAttribute(component) == InheritanceAttribute.InheritedReadOnly))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (instance is System.Windows.Forms.MdiClient) return false;
            if (instance is System.Windows.Forms.UserControl) return false;
            return true;
        }

        /// <summary>
        /// Gives the node an icon by runtime type, reusing the cached index for types already seen.
        /// A non-Form type with a ToolboxBitmapAttribute has that bitmap appended once and its
        /// index cached. Otherwise strip images 0 to 3 are used for a Form, another Control,
        /// another Component or anything else. The test for Form comes first because every Form is
        /// a Control. These fallbacks are not cached, so the attribute lookup repeats for those
        /// types.
        /// </summary>
        private void SetImage(TreeNode treeNode, object instance)
        {
            if (instance == null || treeNode == null) return;

            if (_imagesTypeIndexPairs.Contains(instance.GetType()))
            {
                treeNode.SelectedImageIndex = treeNode.ImageIndex =
                    (int)this._imagesTypeIndexPairs[instance.GetType()];
                return;
            }

            ToolboxBitmapAttribute toolboxBitmapAttribute = TypeDescriptor.GetAttributes(instance)[typeof(ToolboxBitmapAttribute)] as ToolboxBitmapAttribute;

            if (toolboxBitmapAttribute == null || instance is Form)
            {
                if (instance is Form)
                {
                    treeNode.SelectedImageIndex = treeNode.ImageIndex = 0;
                }
                else if (instance is Control)
                {
                    treeNode.SelectedImageIndex = treeNode.ImageIndex = 1;
                }
                else if (instance is Component)
                {
                    treeNode.SelectedImageIndex = treeNode.ImageIndex = 2;
                }
                else
                {
                    treeNode.SelectedImageIndex = treeNode.ImageIndex = 3;
                }

                return;
            }

            this._imageList.Images.Add(toolboxBitmapAttribute.GetImage(instance));
            // The appended image sits at Count - 1; caching that index means each type's bitmap is
            // added only once.
            int index = this._imageList.Images.Count - 1;
            this._imagesTypeIndexPairs.Add(instance.GetType(), index);

            treeNode.SelectedImageIndex = treeNode.ImageIndex = index;
        }

        /// <summary>
        /// 树掘点的check状态发生改变时激发的事件。
        /// </summary>
        /// <param name="sender">激发此事件的对象。</param>
        /// <param name="e"></param>
        private void OnTreeNodeAfterCheck(object sender, TreeViewEventArgs e)
        {
            // Any tick or untick raises CheckedObjectChanged with empty event data, so handlers
            // must read CheckedObjects to get the new state.
            this.OnCheckedObjectChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 通过递归获取被选择的对象。
        /// </summary>
        /// <param name="collection">树节点列表。</param>
        /// <param name="result">被选择的对象的列表。</param>
        private void GetCheckObjects(TreeNodeCollection collection, ArrayList result)
        {
            // Children are visited whether or not their parent is checked, so a ticked child under
            // an unticked parent is still reported; untagged nodes never are.
            if ((collection == null) | (result == null)) return;
            for (int i = 0; i < collection.Count; i++)
            {
                TreeNode node = (collection[i]) as TreeNode;
                TriStateTreeNode triNode = node as TriStateTreeNode;
                if (triNode.Checked && node.Tag != null)
                {
                    result.Add(node.Tag);
                }
                this.GetCheckObjects(node.Nodes, result);
            }
        }

        /// <summary>
        /// 通过递归设置被选择的对象。
        /// </summary>
        /// <param name="collection">树节点列表。</param>
        /// <param name="checkedObjects">被选择的对象的列表。</param>
        private void SetCheckObjects(TreeNodeCollection collection, object[] checkedObjects)
        {
            if (collection == null) return;
            for (int i = 0; i < collection.Count; i++)
            {
                TreeNode node = (collection[i]) as TreeNode;
                TriStateTreeNode triNode = node as TriStateTreeNode;
                // Untagged nodes, such as the ByType group nodes, keep their current check state.
                if (node.Tag != null)
                {
                    if (checkedObjects == null)
                    {
                        triNode.Checked = false;
                    }
                    else
                    {
                        // Membership is tested with the array's IList.Contains, which uses Equals
                        // on each element. A null array unchecks every tagged node.
                        triNode.Checked = ((IList)checkedObjects).Contains(node.Tag);
                    }
                }
                this.SetCheckObjects(node.Nodes, checkedObjects);
            }
        }

        /// <summary>
        /// 通过递归获取对象。
        /// </summary>
        /// <param name="collection">树节点列表。</param>
        /// <param name="result">所有对象的列表。</param>
        private void GetObjects(TreeNodeCollection collection, ArrayList result)
        {
            if ((collection == null) | (result == null)) return;
            for (int i = 0; i < collection.Count; i++)
            {
                TreeNode node = (collection[i]) as TreeNode;
                if (node.Tag != null)
                {
                    result.Add(node.Tag);
                }
                this.GetObjects(node.Nodes, result);
            }
        }
        #endregion

        #region --private class---

        /// <summary>
        /// DefaultFilter
        /// </summary>
        private class DefaultFilter : IObjectTreeFilter
        {
            /// <summary>
            /// Filter
            /// </summary>
            /// <param name="instance"></param>
            /// <returns></returns>
            public bool Filter(object instance)
            {
                // Rejects null and any ObjectTreeBrowser and accepts only Controls, so non-control
                // components never appear.
                if (instance == null | instance is ObjectTreeBrowser) return false;
                return instance is Control;
            }
        }
        #endregion
    }
}
