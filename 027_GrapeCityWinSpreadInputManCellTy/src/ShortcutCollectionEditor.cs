/*
 * Runs a design-time dialog for editing a control's shortcut collection, which maps Keys values to
 * parameterless actions held as MethodInvoker delegates. Start clones the incoming collection into
 * a working copy, lists its entries, and builds an action tree by reflecting over the edited
 * control's type. The user picks a key in the key editor and an action in the tree. Add binds a
 * delegate to the control, or to the GcShortcut provider for NextControl and PreviousControl. OK
 * writes the working copy back, or null when it is empty, and can merge it into other controls of
 * the same type. Each change ends in ResetButtonStatus, which recomputes the button states from
 * the list, tree, key editor and working copy.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing;
    
    /// <summary>
    /// Dialog-based type editor whose Editor property supplies ShortcutCollectionUI as the form the
    /// base editor hosts.
    /// </summary>
    internal class ShortcutCollectionEditor : BaseUIDialogEditor
    {
        /// <summary>
        /// Modal form holding the editing state between Start and the OK or Cancel button.
        /// </summary>
        protected class ShortcutCollectionUI : FormUI
        {
            /// <summary>
            /// Working copy of the collection; Start clones the incoming value into it, so edits
            /// reach the property only when OK assigns it to Value.
            /// </summary>
            private ShortcutCollection _settings;
            /// <summary>
            /// Extender provider that owns the edited Shortcuts property; NextControl and
            /// PreviousControl delegates are bound to it instead of the control.
            /// </summary>
            private GcShortcut _shortcut;
            /// <summary>
            /// Control whose property is being edited; its type supplies the action list and
            /// ordinary actions are bound to it.
            /// </summary>
            private Control _target;
            /// <summary>
            /// Used only by ApplyToOtherInstances to find every component of the edited control's
            /// type.
            /// </summary>
            private IReferenceService _referenceService;

            private Label lblShortcuts;
            private Label lblAction;
            private Button btnClear;
            private Button btnRemove;
            private Button btnAdd;
            private Button btnOK;
            private Button btnCancel;
            private TreeView trvActions;
            private ListView lstShortcuts;
            private ShortcutKeysEditor keyEditor;
            private ImageList imgList;
            private System.ComponentModel.IContainer components;
            private ColumnHeader keyHeader;
            private ColumnHeader actionHeader;
            private CheckBox ckbApplyOtherInstances;

            # region Component Design
            /// <summary>
            /// Builds and positions the controls; most captions are assigned afterwards in the
            /// constructor from SR, and the Add button caption is set by ResetBtnAddText.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.lblShortcuts = new System.Windows.Forms.Label();
                this.lblAction = new System.Windows.Forms.Label();
                this.btnClear = new System.Windows.Forms.Button();
                this.btnRemove = new System.Windows.Forms.Button();
                this.btnAdd = new System.Windows.Forms.Button();
                this.btnOK = new System.Windows.Forms.Button();
                this.btnCancel = new System.Windows.Forms.Button();
                this.trvActions = new System.Windows.Forms.TreeView();
                this.imgList = new System.Windows.Forms.ImageList(this.components);
                this.lstShortcuts = new System.Windows.Forms.ListView();
                this.keyHeader = new System.Windows.Forms.ColumnHeader();
                this.actionHeader = new System.Windows.Forms.ColumnHeader();
                this.keyEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ShortcutKeysEditor();
                this.ckbApplyOtherInstances = new System.Windows.Forms.CheckBox();
                this.SuspendLayout();
                // 
                // lblShortcuts
                // 
                this.lblShortcuts.AutoSize = true;
                this.lblShortcuts.BackColor = System.Drawing.Color.Transparent;
                this.lblShortcuts.Location = new System.Drawing.Point(13, 9);
                this.lblShortcuts.Name = "lblShortcuts";
                this.lblShortcuts.Size = new System.Drawing.Size(52, 13);
                this.lblShortcuts.TabIndex = 0;
                this.lblShortcuts.Text = "Shortcuts";
                // 
                // lblAction
                // 
                this.lblAction.AutoSize = true;
                this.lblAction.BackColor = System.Drawing.Color.Transparent;
                this.lblAction.Location = new System.Drawing.Point(303, 153);
                this.lblAction.Name = "lblAction";
                this.lblAction.Size = new System.Drawing.Size(37, 13);
                this.lblAction.TabIndex = 1;
                this.lblAction.Text = "Action";
                // 
                // btnClear
                // 
                this.btnClear.Location = new System.Drawing.Point(207, 84);
                this.btnClear.Name = "btnClear";
                this.btnClear.Size = new System.Drawing.Size(86, 23);
                this.btnClear.TabIndex = 4;
                this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
                // 
                // btnRemove
                // 
                this.btnRemove.Location = new System.Drawing.Point(207, 55);
                this.btnRemove.Name = "btnRemove";
                this.btnRemove.Size = new System.Drawing.Size(86, 23);
                this.btnRemove.TabIndex = 3;
                this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
                // 
                // btnAdd
                // 
                this.btnAdd.Location = new System.Drawing.Point(207, 26);
                this.btnAdd.Name = "btnAdd";
                this.btnAdd.Size = new System.Drawing.Size(86, 23);
                this.btnAdd.TabIndex = 2;
                this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
                // 
                // btnOK
                // 
                this.btnOK.Location = new System.Drawing.Point(343, 297);
                this.btnOK.Name = "btnOK";
                this.btnOK.Size = new System.Drawing.Size(79, 23);
                this.btnOK.TabIndex = 7;
                this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
                // 
                // btnCancel
                // 
                this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.btnCancel.Location = new System.Drawing.Point(428, 297);
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(79, 23);
                this.btnCancel.TabIndex = 8;
                // 
                // trvActions
                // 
                this.trvActions.HideSelection = false;
                this.trvActions.ImageIndex = 0;
                this.trvActions.ImageList = this.imgList;
                this.trvActions.Location = new System.Drawing.Point(306, 170);
                this.trvActions.Name = "trvActions";
                this.trvActions.SelectedImageIndex = 0;
                this.trvActions.Size = new System.Drawing.Size(201, 121);
                this.trvActions.TabIndex = 6;
                this.trvActions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvActions_AfterSelect);
                // 
                // imgList
                // 
                this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
                this.imgList.ImageSize = new System.Drawing.Size(16, 16);
                this.imgList.TransparentColor = System.Drawing.Color.Fuchsia;
                // 
                // lstShortcuts
                // 
                this.lstShortcuts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.keyHeader,
            this.actionHeader});
                this.lstShortcuts.FullRowSelect = true;
                this.lstShortcuts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
                this.lstShortcuts.HideSelection = false;
                this.lstShortcuts.Location = new System.Drawing.Point(16, 26);
                this.lstShortcuts.MultiSelect = false;
                this.lstShortcuts.Name = "lstShortcuts";
                this.lstShortcuts.Size = new System.Drawing.Size(185, 260);
                this.lstShortcuts.TabIndex = 0;
                this.lstShortcuts.UseCompatibleStateImageBehavior = false;
                this.lstShortcuts.View = System.Windows.Forms.View.Details;
                this.lstShortcuts.SelectedIndexChanged += new System.EventHandler(this.lstShortcuts_SelectedIndexChanged);
                this.lstShortcuts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstShortcuts_KeyDown);
                // 
                // keyHeader
                // 
                this.keyHeader.Width = 90;
                // 
                // actionHeader
                // 
                this.actionHeader.Width = 91;
                // 
                // keyEditor
                // 
                this.keyEditor.Location = new System.Drawing.Point(306, 12);
                this.keyEditor.Name = "keyEditor";
                this.keyEditor.Size = new System.Drawing.Size(201, 136);
                this.keyEditor.TabIndex = 5;
                this.keyEditor.Value = System.Windows.Forms.Keys.None;
                this.keyEditor.ValueChanged += new System.EventHandler(this.keyEditor_ValueChanged);
                // 
                // ckbApplyOtherInstances
                // 
                this.ckbApplyOtherInstances.Location = new System.Drawing.Point(16, 292);
                this.ckbApplyOtherInstances.Name = "ckbApplyOtherInstances";
                this.ckbApplyOtherInstances.Size = new System.Drawing.Size(185, 20);
                this.ckbApplyOtherInstances.TabIndex = 1;
                // 
                // ShortcutCollectionUI
                // 
                this.AcceptButton = this.btnOK;
                this.CancelButton = this.btnCancel;
                this.ClientSize = new System.Drawing.Size(521, 334);
                this.Controls.Add(this.lblShortcuts);
                this.Controls.Add(this.lblAction);
                this.Controls.Add(this.lstShortcuts);
                this.Controls.Add(this.ckbApplyOtherInstances);
                this.Controls.Add(this.btnAdd);
                this.Controls.Add(this.btnRemove);
                this.Controls.Add(this.btnClear);
                this.Controls.Add(this.keyEditor);
                this.Controls.Add(this.trvActions);
                this.Controls.Add(this.btnOK);
                this.Controls.Add(this.btnCancel);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "ShortcutCollectionUI";
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.ResumeLayout(false);
                this.PerformLayout();

            }
            #endregion

            /// <summary>
            /// The list, key editor and tree handlers return immediately while this is false,
            /// skipping their syncing and button updates.
            /// </summary>
            private bool _changedByUser = true;

            public ShortcutCollectionUI()
            {
                InitializeComponent();
                this.btnClear.Text = SR.GetString("ShortcutCollectionUI.btnClear");
                this.keyHeader.Text = SR.GetString("ShortcutCollectionUI.keyHeader");

                // The image order sets the indices used by LoadShortcutAction: 0 for the All node,
                // 1 for nodes under All, 2 for the Common node and 3 for nodes under Common.
                Assembly assembly = this.GetType().Assembly;
                this.imgList.Images.AddRange(new Image[] { 
                    Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CommonCategory.png")),
                    Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.AllActions.bmp")),
                    Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.AllCategory.png")),
                    Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CommonActionMethod1.png"))
                });

                this.actionHeader.Text = SR.GetString("ShortcutCollectionUI.actionHeader");
                this.ckbApplyOtherInstances.Text = SR.GetString("ShortcutCollectionUI.ckbApplyAll");
                this.btnOK.Text = SR.GetString("ShortcutCollectionUI.btnOK");
                this.btnCancel.Text = SR.GetString("ShortcutCollectionUI.btnCancel");
                this.lblShortcuts.Text = SR.GetString("ShortcutCollectionUI.lblShortcuts");
                this.lblAction.Text = SR.GetString("ShortcutCollectionUI.lblAction");
                this.Text = SR.GetString("ShortcutCollectionUI.Title");
                this.btnRemove.Text = SR.GetString("ShortcutCollectionUI.btnRemove");
            }

            #region Property

            /// <summary>
            /// Add is allowed only with a key set and a leaf action selected, and not when it would
            /// re-add what already exists. With a row selected whose key text and action text match
            /// the key editor and the tree node, it is disabled only while focus is in the list,
            /// the Add button or the key editor. With no row selected, it is disabled when the same
            /// key and method-name pair is already in the working copy.
            /// </summary>
            private bool CanEnableBtnAdd
            {
                get
                {
                    // Keys.None means no key has been entered yet.
                    if (this.keyEditor.Value == Keys.None)
                        return false;

                    // The two category nodes are headings, not actions.
                    if (this.trvActions.SelectedNode == null || this.trvActions.SelectedNode.Text == "Common" || this.trvActions.SelectedNode.Text == "All")
                        return false;

                    if (ListViewSelectedIndex != -1 &&
                        this.lstShortcuts.SelectedItems[0].Text == ShortcutKeysEditor.KeysToString(this.keyEditor.Value))
                    {
                        if (this.trvActions.SelectedNode != null && this.trvActions.SelectedNode.Text == this.lstShortcuts.SelectedItems[0].SubItems[1].Text)
                        {
                            if (this.lstShortcuts.Focused || this.btnAdd.Focused || this.keyEditor.Focused)
                            {
                                return false;
                            }
                        }
                    }
                    else if (ListViewSelectedIndex == -1)
                    {
                        foreach (KeyValuePair<Keys, MethodInvoker> item in this._settings)
                        {
                            if (this.keyEditor.Value == item.Key && this.trvActions.SelectedNode.Text == item.Value.Method.Name)
                                return false;
                        }
                    }
                    return true;
                }
            }

            private bool CanEnableBtnRemove
            {
                get
                {
                    // The Items.Count check is implied by a non-empty selection.
                    return this.lstShortcuts.Items.Count > 0 && this.lstShortcuts.SelectedItems.Count != 0;
                }
            }

            private bool CanEnableBtnClear
            {
                get
                {
                    return this.lstShortcuts.Items.Count != 0;
                }
            }

            /// <summary>
            /// Returns -1 when nothing is selected, otherwise the first selected index; the list
            /// allows only one selection. The setter clears the selection before selecting the
            /// given index.
            /// </summary>
            private int ListViewSelectedIndex
            {
                get
                {
                    if (this.lstShortcuts.SelectedIndices.Count > 0)
                        return this.lstShortcuts.SelectedIndices[0];

                    return -1;
                }
                set
                {
                    this.lstShortcuts.SelectedIndices.Clear();
                    this.lstShortcuts.SelectedIndices.Add(value);
                }
            }

            #endregion Property

            /// <summary>
            /// Prepares the form for each editing session: it clears leftovers from earlier
            /// sessions, copies the value, fills the list and tree, then sets the buttons. It
            /// expects context.Instance to be a Control and the edited property to carry an
            /// ExtenderProvidedPropertyAttribute whose provider is the GcShortcut.
            /// </summary>
            public override void Start(ITypeDescriptorContext context, IWindowsFormsEditorService editorService, object value)
            {
                base.Start(context, editorService, value);
                
                this.keyEditor.Value = Keys.None;
                this.lstShortcuts.Items.Clear();
                this.trvActions.Nodes.Clear();
                this.ckbApplyOtherInstances.Checked = false;

                // A null value starts an empty collection, so later code can always use _settings.
                if (value == null)
                {
                    this._settings = new ShortcutCollection();
                }
                else
                {
                    // Cloning keeps Cancel from changing the original collection.
                    this._settings = (ShortcutCollection)((ShortcutCollection)value).Clone();
                }

                foreach (KeyValuePair<Keys, MethodInvoker> item in this._settings)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Text = ShortcutKeysEditor.KeysToString(item.Key);
                    lvi.SubItems.Add(item.Value.Method.Name);
                    this.lstShortcuts.Items.Add(lvi);
                }

                this._target = context.Instance as Control;
                // Needs the target type, so it must follow the _target assignment.
                this.LoadShortcutAction(this._target.GetType());

                this.ResetButtonStatus();

                this._referenceService = (IReferenceService)context.GetService(typeof(IReferenceService));
                ExtenderProvidedPropertyAttribute propertyAttribute = context.PropertyDescriptor.Attributes[typeof(ExtenderProvidedPropertyAttribute)] as ExtenderProvidedPropertyAttribute;
                this._shortcut = propertyAttribute.Provider as GcShortcut;
            }
            
            /// <summary>
            /// Switches the Add button caption to the edit text when the current key already has an
            /// entry, since Add then replaces that entry.
            /// </summary>
            internal void ResetBtnAddText()
            {
                if (this._settings != null && this._settings.ContainsKey(keyEditor.Value))
                    btnAdd.Text = SR.GetString("ShortcutCollection.btnEdit");
                else
                    btnAdd.Text = SR.GetString("ShortcutCollection.btnAdd");
            }

            /// <summary>
            /// Called after every change to the list, key editor or tree.
            /// </summary>
            internal void ResetButtonStatus()
            {
                this.btnAdd.Enabled = this.CanEnableBtnAdd;
                this.btnRemove.Enabled = this.CanEnableBtnRemove;
                this.btnClear.Enabled = this.CanEnableBtnClear;

                this.ResetBtnAddText();
            }

            /// <summary>
            /// Builds two root nodes in a fixed order that SelectTreeViewNode depends on: Nodes[0]
            /// is Common and Nodes[1] is All. All lists every public parameterless void instance
            /// method by name. Common lists NextControl, PreviousControl and the methods that pass
            /// ShortcutActionAttribute.IsShortcutAction, shown by display name with the method name
            /// kept in Tag.
            /// </summary>
            private void LoadShortcutAction(Type type)
            {
                TreeNode commonNode = new TreeNode("Common", 2, 2);
                TreeNode allNode = new TreeNode("All", 0, 0);
                this.trvActions.Nodes.AddRange(new TreeNode[] { commonNode, allNode });
                
                MethodInfo[] methods = GetAllActionMethods(type);
                List<TreeNode> tnList = new List<TreeNode>(methods.Length);
                foreach (MethodInfo mi in methods)
                {
                    tnList.Add(new TreeNode(mi.Name, 1, 1));
                }
                SortTreeNodes(tnList);
                allNode.Nodes.AddRange(tnList.ToArray());

                tnList.Clear();
                tnList.AddRange(new TreeNode[] {
                    new TreeNode("NextControl", 3, 3),
                    new TreeNode("PreviousControl", 3, 3)
                });

                methods = GetSpecifiedActionMethods(type);
                foreach (MethodInfo mi in methods)
                {
                    // Tag holds the real method name, because the node text is a display name that
                    // btnAdd_Click cannot bind to.
                    TreeNode tn = new TreeNode(ShortcutActionAttribute.GetDisplayName(mi), 3, 3);
                    tn.Tag = mi.Name;
                    tnList.Add(tn);
                }
                SortTreeNodes(tnList);
                commonNode.Nodes.AddRange(tnList.ToArray());

                commonNode.ExpandAll();
            }

            /// <summary>
            /// Orders nodes by the culture-sensitive String.CompareTo of their text.
            /// </summary>
            private static void SortTreeNodes(List<TreeNode> list)
            {
                list.Sort(delegate(TreeNode first, TreeNode second)
                {
                    return first.Text.CompareTo(second.Text);
                });
            }

            /// <summary>
            /// Narrows the candidates from GetAllActionMethods to those
            /// ShortcutActionAttribute.IsShortcutAction accepts.
            /// </summary>
            private static MethodInfo[] GetSpecifiedActionMethods(Type type)
            {
                MethodInfo[] methods = GetAllActionMethods(type);
                List<MethodInfo> actionMethods = new List<MethodInfo>();
                foreach (MethodInfo method in methods)
                    if (ShortcutActionAttribute.IsShortcutAction(method))
                        actionMethods.Add(method);

                return actionMethods.ToArray();
            }

            /// <summary>
            /// A candidate action is any public instance method, inherited ones included, that
            /// takes no parameters and returns void, which is the MethodInvoker signature. For
            /// example, Control.Hide qualifies, while Control.Focus returns bool and does not.
            /// </summary>
            private static MethodInfo[] GetAllActionMethods(Type type)
            {
                BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
                MethodInfo[] methods = type.GetMethods(flags);
                List<MethodInfo> actionMethods = new List<MethodInfo>();
                foreach (MethodInfo method in methods)
                    if (method.GetParameters().Length == 0 && method.ReturnType == typeof(void))
                        actionMethods.Add(method);

                return actionMethods.ToArray();
            }

            #region Event Registers

            /// <summary>
            /// An empty collection is stored as null, and merging into other instances happens only
            /// for a non-empty collection with the box checked. Setting DialogResult closes the
            /// modal form.
            /// </summary>
            private void btnOK_Click(object sender, EventArgs e)
            {
                if (this._settings.Count != 0)
                {
                    this.Value = this._settings;

                    if (this.ckbApplyOtherInstances.Checked)
                        this.ApplyToOtherInstances();
                }
                else
                    this.Value = null;

                this.DialogResult = DialogResult.OK;
            }

            /// <summary>
            /// Uses the node's Tag as the method name when present, otherwise its text. Any
            /// existing entry for the key is removed first so the key maps to the new action.
            /// Delegate.CreateDelegate binds the instance method by name to the chosen target and
            /// throws if the target has no matching method. Afterwards the list is rebuilt and the
            /// row for the key is reselected.
            /// </summary>
            private void btnAdd_Click(object sender, EventArgs e)
            {
                Keys key = this.keyEditor.Value;
                string method = this.trvActions.SelectedNode.Tag != null ? 
                    this.trvActions.SelectedNode.Tag.ToString() : 
                    this.trvActions.SelectedNode.Text;
                object target = this._target;

                // These two actions are bound to the GcShortcut provider instead of the control.
                if (method == "NextControl" || method == "PreviousControl")
                {
                    target = this._shortcut;
                }
                
                if (this._settings.ContainsKey(key))
                    this._settings.Remove(key);

                MethodInvoker action = (MethodInvoker)Delegate.CreateDelegate(typeof(MethodInvoker), target, method);
                this._settings.Add(key, action);
                this.UpdateEditorValues();
                this.SelectListViewItem(ShortcutKeysEditor.KeysToString(key));
            }

            private void btnRemove_Click(object sender, EventArgs e)
            {
                this.RemoveSelectedShortcut();
            }

            /// <summary>
            /// Turns the selected row's text back into Keys to find the entry, then rebuilds the
            /// list and keeps a row selected near the removed one. With three rows and index 2
            /// removed, newCount is 2, so 2 &lt; 2 fails and index 1 is selected. Removing the only
            /// row selects nothing.
            /// </summary>
            private void RemoveSelectedShortcut()
            {
                if (this.lstShortcuts.SelectedItems.Count > 0)
                {
                    int index = -1;
                    if (this.lstShortcuts.SelectedIndices.Count > 0)
                        index = this.lstShortcuts.SelectedIndices[0];
                    Keys key = ShortcutKeysEditor.StringToKeys(this.lstShortcuts.SelectedItems[0].Text);
                    this._settings.Remove(key);
                    this.UpdateEditorValues();
                    int newCount = this._settings.Count;
                    if (index != -1)
                    {
                        if (index < newCount)
                        {
                            this.lstShortcuts.SelectedIndices.Add(index);
                        }
                        else
                        {
                            if (newCount - 1 >= 0)
                                this.lstShortcuts.SelectedIndices.Add(newCount - 1);
                        }
                    }
                }
            }

            /// <summary>
            /// Empties the working copy; UpdateEditorValues then resets the key editor to Keys.None
            /// because the collection is empty.
            /// </summary>
            private void btnClear_Click(object sender, EventArgs e)
            {
                this._settings.Clear();
                this.UpdateEditorValues();
            }

            /// <summary>
            /// Copies the selected row's key into the key editor and selects the tree node named in
            /// the row's action column, so Add then edits that entry.
            /// </summary>
            private void lstShortcuts_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (!this._changedByUser)
                {
                    return;
                }

                if (this.ListViewSelectedIndex != -1)
                {
                    this.keyEditor.Value = ShortcutKeysEditor.StringToKeys(this.lstShortcuts.SelectedItems[0].Text);
                    this.SelectTreeViewNode(this.lstShortcuts.SelectedItems[0].SubItems[1].Text);
                }
                this.ResetButtonStatus();
            }

            /// <summary>
            /// Delete removes the selected entry only while the list itself has focus.
            /// </summary>
            private void lstShortcuts_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyData == Keys.Delete && this.lstShortcuts.Focused)
                {
                    this.RemoveSelectedShortcut();
                }
            }

            /// <summary>
            /// Selects the row for a key that already has an entry, otherwise clears the selection,
            /// which makes CanEnableBtnAdd check the working copy for duplicates.
            /// </summary>
            private void keyEditor_ValueChanged(object sender, EventArgs e)
            {
                if (!_changedByUser)
                {
                    return;
                }

                Keys key = this.keyEditor.Value;
                string keyString = ShortcutKeysEditor.KeysToString(key);
                if (this._settings.ContainsKey(key))
                {
                    this.SelectListViewItem(keyString);
                }
                else
                {
                    this.lstShortcuts.SelectedIndices.Clear();
                }
                this.ResetButtonStatus();
            }

            private void trvActions_AfterSelect(object sender, TreeViewEventArgs e)
            {
                if (!_changedByUser)
                {
                    return;
                }
                this.ResetButtonStatus();
            }

            #endregion

            #region Selecting Items on ListView and TreeView

            /// <summary>
            /// Selects the first row whose key text matches, and does nothing when none matches.
            /// </summary>
            private void SelectListViewItem(string text)
            {
                for (int i = 0 ; i < this.lstShortcuts.Items.Count ; ++i)
                {
                    if (this.lstShortcuts.Items[i].Text == text)
                    {
                        this.lstShortcuts.SelectedIndices.Add(i);
                        break;
                    }
                }
            }

            /// <summary>
            /// Searches the children of Common first and then All, selecting the first node whose
            /// text matches; when none matches, the tree selection stays as it was.
            /// </summary>
            private void SelectTreeViewNode(string text)
            {
                foreach (TreeNode tn in this.trvActions.Nodes[0].Nodes)
                {
                    if (tn.Text == text)
                    {
                        this.trvActions.SelectedNode = tn;
                        return;
                    }
                }

                foreach (TreeNode tn in this.trvActions.Nodes[1].Nodes)
                {
                    if (tn.Text == text)
                    {
                        this.trvActions.SelectedNode = tn;
                        return;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Rebuilds every list row from the working copy, so the list always mirrors _settings.
            /// Focus moves to the list, and CanEnableBtnAdd reads that focus. An empty collection
            /// also resets the key editor.
            /// </summary>
            private void UpdateEditorValues()
            {
                this.lstShortcuts.Items.Clear();

                foreach (KeyValuePair<Keys, MethodInvoker> item in this._settings)
                {
                    ListViewItem lvi = new ListViewItem(ShortcutKeysEditor.KeysToString(item.Key));
                    lvi.SubItems.Add(item.Value.Method.Name);
                    this.lstShortcuts.Items.Add(lvi);
                }
                this.lstShortcuts.Focus();

                if (this._settings.Count <= 0)
                    this.keyEditor.Value = Keys.None;
               
                this.ResetButtonStatus();
            }

            /// <summary>
            /// For each component of the target's type that the reference service returns, it finds
            /// the Shortcuts property from the same GcShortcut provider and merges in the working
            /// copy. A control with no collection gets a full copy. One that has a collection gains
            /// only the keys it lacks, and its existing entries are kept. The result is written
            /// through the property descriptor.
            /// </summary>
            private void ApplyToOtherInstances()
            {
                object[] siblings = this._referenceService.GetReferences(this._target.GetType());
                foreach (Control sibling in siblings)
                {
                    PropertyDescriptor pdSibling = null;
                    PropertyDescriptorCollection col = TypeDescriptor.GetProperties(sibling);
                    foreach (PropertyDescriptor pd in col)
                    {
                        if (pd.Name == "Shortcuts")
                        {
                            ExtenderProvidedPropertyAttribute epa = pd.Attributes[typeof(ExtenderProvidedPropertyAttribute)] as ExtenderProvidedPropertyAttribute;
                            if (this._shortcut == epa.Provider as GcShortcut)
                            {
                                pdSibling = pd;
                                break;
                            }
                        }
                    }

                    ShortcutCollection settings = this._shortcut.GetShortcuts(sibling);
                    if (settings == null)
                    {
                        settings = new ShortcutCollection();
                        foreach (KeyValuePair<Keys, MethodInvoker> item in this._settings)
                        {
                            // Each copied delegate is rebound by method name to the sibling,
                            // except those aimed at the GcShortcut, which keep that provider as
                            // their target.
                            object tempTarget = sibling;
                            if (item.Value.Target is GcShortcut)
                            {
                                tempTarget = item.Value.Target;
                            }
                            MethodInvoker action = (MethodInvoker)Delegate.CreateDelegate(typeof(MethodInvoker), tempTarget, item.Value.Method.Name);
                            settings.Add(item.Key, action);
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<Keys, MethodInvoker> item in this._settings)
                        {
                            if (!settings.ContainsKey(item.Key))
                            {
                                object tempTarget = sibling;
                                if (item.Value.Target is GcShortcut)
                                {
                                    tempTarget = item.Value.Target;
                                }
                                MethodInvoker action = (MethodInvoker)Delegate.CreateDelegate(typeof(MethodInvoker), tempTarget, item.Value.Method.Name);
                                settings.Add(item.Key, action);
                            }
                        }
                    }

                    pdSibling.SetValue(sibling, settings);
                }
            }

            /// <summary>
            /// Comparer that places Common before All and otherwise orders nodes by String.Compare
            /// of their text.
            /// </summary>
            private class TreeNodeSorter : IComparer
            {
                public int Compare(object x, object y)
                {
                    TreeNode tx = x as TreeNode;
                    TreeNode ty = y as TreeNode;

                    if (tx.Text == "Common" && ty.Text == "All")
                        return -1;
                    if (tx.Text == "All" && ty.Text == "Common")
                        return 1;
                    return String.Compare(tx.Text, ty.Text);
                }
            }

        }

        /// <summary>
        /// Tells the base editor which form type to show.
        /// </summary>
        public override Type Editor
        {
            get
            {
                return typeof(ShortcutCollectionUI);
            }
        }

        public override bool CreateNewForm
        {
            get { return true; }
        }
    }
}
