/*
 * A dialog that maps key combinations to action method names on a given type. The constructor
 * loads the action tree by reflection. The All node holds every public, parameterless, void
 * instance method not on Blacklist. The Common node holds the subset that ShortcutActionAttribute
 * accepts. The shortcut list always mirrors _value, because every change rebuilds it through
 * UpdateEditor. The enabled state of the buttons is recomputed from the key editor, the tree
 * selection and the list selection after each change. Value returns the edited dictionary only
 * after the OK button was clicked; otherwise it returns the snapshot taken when Value was set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class ShortcutKeysForm : EditorForm
    {
        private const string HelpKeyword = "";
        /// <summary>
        /// Source of the embedded images loaded into imgList.
        /// </summary>
        private static Assembly assembly = typeof(ShortcutKeysForm).Assembly;

        /// <summary>
        /// InitializeComponent must run first because the captions, images and tree nodes are set
        /// on the controls it creates.
        /// </summary>
        internal ShortcutKeysForm(Type type)
        {
            InitializeComponent();
            this.btnAdd.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollection.btnEdit");
            this.btnClear.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.btnClear");
            this.keyHeader.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.keyHeader");
            this.actionHeader.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.actionHeader");
            this.lblShortcuts.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.lblShortcuts");
            this.lblAction.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.lblAction");
            this.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.Title");
            this.btnRemove.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollectionUI.btnRemove");
            // The order fixes the image indices used by LoadShortcutAction: 0 is the All node, 1
            // is an action under All, 2 is the Common node and 3 is an action under Common.
            this.imgList.Images.AddRange(new System.Drawing.Image[] {
                Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CommonCategory.png")),
                Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.AllActions.bmp")),
                Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.AllCategory.png")),
                Image.FromStream(assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CommonActionMethod1.png"))
            });
            LoadShortcutAction(type);
        }




        /// <summary>
        /// _value is the working copy that the buttons edit. _oldValue keeps the entries as they
        /// were passed to the setter.
        /// </summary>
        private ShortcutDictionary _value = new ShortcutDictionary();
        private ShortcutDictionary _oldValue = new ShortcutDictionary();
        public ShortcutDictionary Value
        {
            get
            {
                // _commit is set only by the OK button's click handler, so closing the dialog any
                // other way yields the untouched entries.
                if (_commit)
                {
                    return _value;
                }
                else
                {
                    return _oldValue;
                }
            }
            set
            {
                // A null input leaves the form with an empty working dictionary.
                if (value == null)
                {
                    _value = new ShortcutDictionary();
                }
                else
                {
                    // Each incoming pair is copied into both dictionaries, so later edits to
                    // _value do not reach _oldValue.
                    foreach (KeyValuePair<System.Windows.Forms.Keys, string> pair in value)
                    {
                        _value.Add(pair.Key, pair.Value);
                        _oldValue.Add(pair.Key, pair.Value);
                    }
                }

                UpdateEditor();
            }
        }

        /// <summary>
        /// Rebuilds the list with one row per entry: the key text from KeysToString, and the action
        /// name as the second column. It then refreshes the buttons.
        /// </summary>
        private void UpdateEditor()
        {
            lstShortcuts.Items.Clear();

            foreach (KeyValuePair<Keys, string> pair in _value)
            {
                Keys key = pair.Key;
                string val = pair.Value;

                ListViewItem item = new ListViewItem();
                item.Text = ShortcutKeysEditor.KeysToString(key);
                item.SubItems.Add(val);
                lstShortcuts.Items.Add(item);
            }
            lstShortcuts.Focus();
            // With no entries left, the key editor is reset to None, which also disables Add.
            if(_value.Count <= 0)
            {
                keyEditor.Value = Keys.None;                
            }            
            ResetButtonStatus();
        }

        #region Button Status
        /// <summary>
        /// Called after every edit or selection change so that the buttons and the Add/Edit caption
        /// follow the current state.
        /// </summary>
        private void ResetButtonStatus()
        {
            this.btnAdd.Enabled = this.CanEnableBtnAdd;
            this.btnRemove.Enabled = this.CanEnableBtnRemove;
            this.btnClear.Enabled = this.CanEnableBtnClear;
            ResetBtnAddText();
        }

        /// <summary>
        /// Add needs a real key and a leaf action node; the "Common" and "All" group nodes do not
        /// qualify. When the selected row already shows the editor's key, and the selected node's
        /// text matches that row's action, Add is disabled while focus is on the list, the Add
        /// button or the key editor. With focus elsewhere it stays enabled. With no row selected,
        /// Add is disabled if an entry already pairs this key with the selected node's text.
        /// </summary>
        private bool CanEnableBtnAdd
        {
            get
            {
                if (this.keyEditor.Value == Keys.None
                    || this.trvActions.SelectedNode == null
                    || this.trvActions.SelectedNode.Text == "Common"
                    || this.trvActions.SelectedNode.Text == "All")
                {
                    return false;
                }

                // The row is compared by its displayed text, so the editor's key goes through the
                // same KeysToString conversion.
                if (this.ListViewSelectedIndex != -1
                    && this.lstShortcuts.SelectedItems[0].Text == ShortcutKeysEditor.KeysToString(this.keyEditor.Value))
                {
                    if (this.trvActions.SelectedNode != null
                        && this.trvActions.SelectedNode.Text == this.lstShortcuts.SelectedItems[0].SubItems[1].Text)
                    {
                        if (this.lstShortcuts.Focused)
                        {
                            return false;
                        }

                        if (this.btnAdd.Focused)
                        {
                            return false;
                        }

                        if (this.keyEditor.Focused)
                        {
                            return false;
                        }
                    }
                }
                else if (this.ListViewSelectedIndex == -1)
                {
                    foreach (KeyValuePair<Keys, string> pair in this._value)
                    {
                        if (this.keyEditor.Value == pair.Key && this.trvActions.SelectedNode.Text == pair.Value)
                        {
                            return false;
                        }
                    }
                }


                return true;
            }
        }

        private bool CanEnableBtnRemove
        {
            get
            {
                return (this.lstShortcuts.Items.Count > 0) && (this.lstShortcuts.SelectedItems.Count != 0);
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
        /// Returns -1 when nothing is selected. The list is single-select, so index 0 of the
        /// selection is the only one.
        /// </summary>
        private int ListViewSelectedIndex
        {
            get
            {
                if (this.lstShortcuts.SelectedIndices.Count > 0)
                {
                    return this.lstShortcuts.SelectedIndices[0];
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// The caption reads Edit when the key is already mapped and Add when it is not, because
        /// clicking replaces an existing entry.
        /// </summary>
        private void ResetBtnAddText()
        {
            if (this._value != null && this._value.ContainsKey(this.keyEditor.Value))
            {
                this.btnAdd.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollection.btnEdit");
            }
            else
            {
                this.btnAdd.Text = SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "ShortcutCollection.btnAdd");
            }
        }

        #endregion

        #region GetAllActionMethods

        /// <summary>
        /// GetMethods with Public and Instance also returns inherited public methods. Only methods
        /// with no parameters and a void return qualify, so they can be invoked directly as
        /// actions.
        /// </summary>
        internal static MethodInfo[] GetAllActionMethods(Type type, bool checkBlackList)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            MethodInfo[] arr = type.GetMethods(flags);
            List<MethodInfo> list = new List<MethodInfo>();
            foreach (MethodInfo m in arr)
            {
                if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void))
                {
                    if (!checkBlackList || !ContainsInBlackList(m.Name))
                    {
                        list.Add(m);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Names are compared exactly, so the match is case-sensitive.
        /// </summary>
        private static bool ContainsInBlackList(string methodName)
        {
            foreach (string n in ShortcutKeysForm.Blacklist)
            {
                if (n == methodName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method names that are left out of both action lists even though they pass the signature
        /// test.
        /// </summary>
        private static readonly string[] Blacklist
            = new string[] {"AboutBox", "BringToFront", "CreateControl", "Dispose", "Hide", "Invalidate",
                "PerformLayout", "Refresh", "ResetBackColor", "ResetBindings", "ResetCursor", "ResetFont",
                "ResetForeColor", "ResetImeMode", "ResetRightToLeft", "ResetText", "ResumeLayout",
                "SendToBack", "Show", "SuspendLayout", "Update", "NextFieldThenControl", "PreviousFieldThenControl",
                "ResetDisabledBackColor", "ResetDisabledForeColor", "ResetSingleBorderColor", "BeginUpdate",
                "EndUpdate" };

        #endregion

        #region Events

        /// <summary>
        /// Nodes under Common store the method name in Tag while showing a display name. Nodes
        /// under All show the method name itself. Removing first keeps one action per key, so Add
        /// on a mapped key replaces its action. The tree selection is assumed non-null, which
        /// CanEnableBtnAdd requires before enabling the button.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            Keys key = this.keyEditor.Value;
            string methodName = (this.trvActions.SelectedNode.Tag != null) ? this.trvActions.SelectedNode.Tag.ToString() : this.trvActions.SelectedNode.Text;

            if (this._value.ContainsKey(key))
            {
                this._value.Remove(key);
            }
            this._value.Add(key, methodName);
            UpdateEditor();
            SelectListViewItem(ShortcutKeysEditor.KeysToString(key));
        }
        /// <summary>
        /// Selects the first row whose key text matches. If none matches, the selection is left as
        /// it is.
        /// </summary>
        private void SelectListViewItem(string text)
        {
            for (int i = 0; i < this.lstShortcuts.Items.Count; i++)
            {
                if (this.lstShortcuts.Items[i].Text == text)
                {
                    this.lstShortcuts.SelectedIndices.Add(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Nodes[0] is Common and Nodes[1] is All, per the order in LoadShortcutAction. Common is
        /// searched first, by displayed text. A method stored by name whose Common display name
        /// differs is therefore found under All.
        /// </summary>
        private void SelectTreeViewNode(string text)
        {
            foreach (TreeNode node in this.trvActions.Nodes[0].Nodes)
            {
                if (node.Text == text)
                {
                    this.trvActions.SelectedNode = node;
                    return;
                }
            }

            foreach (TreeNode node in this.trvActions.Nodes[1].Nodes)
            {
                if (node.Text == text)
                {
                    this.trvActions.SelectedNode = node;
                    return;
                }
            }
        }
        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.RemoveSelectedShortcut();
            this.lstShortcuts.Focus();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this._value.Clear();
            UpdateEditor();
            this.lstShortcuts.Focus();
        }

        /// <summary>
        /// Orders nodes by their displayed text using string.CompareTo, which compares culturally,
        /// not ordinally.
        /// </summary>
        private static void SortTreeNodes(List<TreeNode> list)
        {
            list.Sort(delegate(TreeNode first, TreeNode second)
            {
                return first.Text.CompareTo(second.Text);
            });
        }
        #endregion

        #region Load data
        /// <summary>
        /// Adding Common before All fixes the node indices that SelectTreeViewNode relies on.
        /// </summary>
        private void LoadShortcutAction(Type type)
        {
            // Add action tree nodes.
            TreeNode commonNode = new TreeNode("Common", 2, 2);
            TreeNode allNode = new TreeNode("All", 0, 0);
            this.trvActions.Nodes.AddRange(new TreeNode[] { commonNode, allNode });

            // Add all action tree node
            MethodInfo[] methods = GetAllActionMethods(type, true);
            List<TreeNode> methodNodes = new List<TreeNode>(methods.Length);
            foreach (MethodInfo action in methods)
            {
                methodNodes.Add(new TreeNode(action.Name, 1, 1));
            }
            SortTreeNodes(methodNodes);
            allNode.Nodes.AddRange(methodNodes.ToArray());
            // The list is emptied so it can be reused for the Common nodes.
            methodNodes.Clear();

            // Add common action tree node
            methods = GetSpecifiedActionMethods(type);
            foreach (MethodInfo action in methods)
            {
                TreeNode node = new TreeNode(ShortcutActionAttribute.GetDisplayName(action), 3, 3);
                node.Tag = action.Name;
                methodNodes.Add(node);
            }

            SortTreeNodes(methodNodes);
            commonNode.Nodes.AddRange(methodNodes.ToArray());
            commonNode.ExpandAll();
        }

        /// <summary>
        /// Returns the Blacklist-filtered methods that ShortcutActionAttribute.IsShortcutAction
        /// accepts.
        /// </summary>
        private static MethodInfo[] GetSpecifiedActionMethods(Type type)
        {
            MethodInfo[] methods = GetAllActionMethods(type, true);
            List<MethodInfo> list = new List<MethodInfo>();
            foreach (MethodInfo method in methods)
            {
                if (ShortcutActionAttribute.IsShortcutAction(method))
                {
                    list.Add(method);
                }
            }
            return list.ToArray();
        }
        #endregion

        /// <summary>
        /// The key is recovered by parsing the row's text with StringToKeys. The index is
        /// remembered so the same position is selected again after the rebuild. With 5 rows and row
        /// 4 removed, the count becomes 4 and row 3 is selected. With row 1 removed, row 1 (the
        /// former row 2) is selected. Removing the only row leaves nothing selected.
        /// </summary>
        private void RemoveSelectedShortcut()
        {
            if (lstShortcuts.SelectedItems.Count > 0)
            {
                int index = -1;
                if (this.lstShortcuts.SelectedIndices.Count > 0)
                {
                    index = this.lstShortcuts.SelectedIndices[0];
                }

                Keys key = ShortcutKeysEditor.StringToKeys(lstShortcuts.SelectedItems[0].Text);

                this._value.Remove(key);
                UpdateEditor();

                int count = this._value.Count;
                if (index != -1)
                {
                    if (index < count)
                    {
                        this.lstShortcuts.SelectedIndices.Add(index);
                    }
                    else
                    {
                        if ((count - 1) >= 0)
                        {
                            this.lstShortcuts.SelectedIndices.Add(count - 1);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Loads the selected row into the key editor and the tree, so that pressing Add edits that
        /// entry.
        /// </summary>
        private void lstShortcuts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ListViewSelectedIndex != -1) //You selectd something
            {
                this.keyEditor.Value = ShortcutKeysEditor.StringToKeys(lstShortcuts.SelectedItems[0].Text);
                SelectTreeViewNode(lstShortcuts.SelectedItems[0].SubItems[1].Text);
            }
            ResetButtonStatus();

        }

        /// <summary>
        /// The Delete key removes an entry only while the list itself has focus.
        /// </summary>
        private void lstShortcuts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete && this.lstShortcuts.Focused)
            {
                this.RemoveSelectedShortcut();
            }
        }

        /// <summary>
        /// Typing a key that is already mapped selects its row. Typing any other key clears the
        /// selection, so Add creates a new entry.
        /// </summary>
        private void keyEditor_ValueChanged(object sender, EventArgs e)
        {
            Keys key = this.keyEditor.Value;
            string keyString = ShortcutKeysEditor.KeysToString(key);
            if (this._value.ContainsKey(key))
            {
                SelectListViewItem(keyString);
            }
            else
            {
                lstShortcuts.SelectedIndices.Clear();
            }

            ResetButtonStatus();
        }

        private void trvActions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ResetButtonStatus();
        }

        /// <summary>
        /// False until OK is clicked, which decides what Value returns.
        /// </summary>
        private bool _commit;

        private void okButton_Click(object sender, EventArgs e)
        {
            this._commit = true;
        }
        #region Designer Codes

        protected override string GetHelpKeyword()
        {
            return HelpKeyword;
        }

        /// <summary>
        /// Disposes the container that owns imgList before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required by the Microsoft Form Designer.
        System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Microsoft Form Designer.
        // It can be modified using the Microsoft Form Designer.
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblShortcuts = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.trvActions = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.lstShortcuts = new System.Windows.Forms.ListView();
            this.keyHeader = new System.Windows.Forms.ColumnHeader();
            this.actionHeader = new System.Windows.Forms.ColumnHeader();
            this.keyEditor = new ShortcutKeysEditor();
            this.lblAction = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(358, 307);
            this.okButton.Size = new System.Drawing.Size(78, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(442, 307);
            this.cancelButton.Size = new System.Drawing.Size(78, 23);
            this.cancelButton.TabIndex = 9;
            // 
            // lblShortcuts
            // 
            this.lblShortcuts.AutoSize = true;
            this.lblShortcuts.Location = new System.Drawing.Point(12, 9);
            this.lblShortcuts.Name = "lblShortcuts";
            this.lblShortcuts.Size = new System.Drawing.Size(55, 13);
            this.lblShortcuts.TabIndex = 0;
            this.lblShortcuts.Text = "Shortcuts:";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(215, 25);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(91, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(215, 81);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(91, 23);
            this.btnClear.TabIndex = 4;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(215, 52);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(91, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // trvActions
            // 
            this.trvActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvActions.HideSelection = false;
            this.trvActions.ImageIndex = 0;
            this.trvActions.ImageList = this.imgList;
            this.trvActions.Location = new System.Drawing.Point(319, 169);
            this.trvActions.Name = "trvActions";
            this.trvActions.SelectedImageIndex = 0;
            this.trvActions.Size = new System.Drawing.Size(201, 130);
            this.trvActions.TabIndex = 7;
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
            this.lstShortcuts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstShortcuts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.keyHeader,
            this.actionHeader});
            this.lstShortcuts.FullRowSelect = true;
            this.lstShortcuts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstShortcuts.HideSelection = false;
            this.lstShortcuts.Location = new System.Drawing.Point(12, 25);
            this.lstShortcuts.MultiSelect = false;
            this.lstShortcuts.Name = "lstShortcuts";
            this.lstShortcuts.Size = new System.Drawing.Size(197, 274);
            this.lstShortcuts.TabIndex = 1;
            this.lstShortcuts.UseCompatibleStateImageBehavior = false;
            this.lstShortcuts.View = System.Windows.Forms.View.Details;
            this.lstShortcuts.SelectedIndexChanged += new System.EventHandler(this.lstShortcuts_SelectedIndexChanged);
            this.lstShortcuts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstShortcuts_KeyDown);
            // 
            // keyHeader
            // 
            this.keyHeader.Width = 96;
            // 
            // actionHeader
            // 
            this.actionHeader.Width = 97;
            // 
            // keyEditor
            // 
            this.keyEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.keyEditor.Location = new System.Drawing.Point(319, 12);
            this.keyEditor.Name = "keyEditor";
            this.keyEditor.Size = new System.Drawing.Size(201, 138);
            this.keyEditor.TabIndex = 5;
            this.keyEditor.Value = System.Windows.Forms.Keys.None;
            this.keyEditor.ValueChanged += new System.EventHandler(this.keyEditor_ValueChanged);
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(316, 153);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(40, 13);
            this.lblAction.TabIndex = 6;
            this.lblAction.Text = "Action:";
            // 
            // ShortcutKeysForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 337);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.lstShortcuts);
            this.Controls.Add(this.trvActions);
            this.Controls.Add(this.keyEditor);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblShortcuts);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MinimumSize = new System.Drawing.Size(540, 371);
            this.Name = "ShortcutKeysForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShortcutKeysForm";
            this.Controls.SetChildIndex(this.lblShortcuts, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnClear, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.keyEditor, 0);
            this.Controls.SetChildIndex(this.trvActions, 0);
            this.Controls.SetChildIndex(this.okButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.lstShortcuts, 0);
            this.Controls.SetChildIndex(this.lblAction, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.Label lblShortcuts;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnRemove;
        /// <summary>
        /// The key editor's Value is the key used by Add and the one compared against the list
        /// rows.
        /// </summary>
        private ShortcutKeysEditor keyEditor;
        private System.Windows.Forms.TreeView trvActions;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.ListView lstShortcuts;
        private System.Windows.Forms.ColumnHeader keyHeader;
        private System.Windows.Forms.ColumnHeader actionHeader;
        private System.Windows.Forms.Label lblAction;
        #endregion
    }


}
