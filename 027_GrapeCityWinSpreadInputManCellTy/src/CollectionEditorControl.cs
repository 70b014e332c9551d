/*
 * Provides a design-time editor for an ordered collection of T. A list box on the left holds one
 * FieldTypeItem<T> per element, a property grid on the right edits the selected elements, and a
 * toolbar adds, inserts, clones, moves, deletes, clears, or replaces elements from templates.
 * Content is loaded with SetUpContent, and the list box order is the collection order that Fields
 * reads back. Each toolbar edit goes through InsertNewFields, RemoveFields or SwapOrder, which
 * raise a cancellable FieldsCollectionChanging event before touching the list and
 * FieldsCollectionChanged after it; property grid edits raise FieldsChanged. The types builder
 * supplies the menu types and templates and says which operations are allowed, while the Editor
 * supplies the descriptor context and creates and destroys instances, so both should be set before
 * OnLoad builds the menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using GrapeCity.Win.Spread.InputMan.CellType;



namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// T is limited to reference types so that the as-casts, the null checks and the null entries
    /// used to mark failed clones all work.
    /// </summary>
    internal class CollectionEditorControl<T> : UserControl where T : class
    {
        /// <summary>
        /// Raised before an add, remove or reorder, while the list is unchanged. Handlers can set
        /// Cancel to stop the change, and on removal they can replace ChangeFields, because
        /// RemoveFields deletes whatever ChangeFields holds after the handlers run.
        /// </summary>
        public event FieldsCollectionChangeHandler<T> FieldsCollectionChanging;

        /// <summary>
        /// Raised after an add, remove or reorder, with Fields reloaded from the list so that it
        /// shows the new order and contents.
        /// </summary>
        public event FieldsCollectionChangeHandler<T> FieldsCollectionChanged;

        /// <summary>
        /// Raised after a property grid edit, with the whole collection in Fields and the edited
        /// elements in ChangeFields.
        /// </summary>
        public event FieldsChangeHandler<T> FieldsChanged;

        /// <summary>
        /// Raised every time an Add or Insert dropdown entry paints, passing the entry's type, the
        /// edited instance and the current fields.
        /// </summary>
        public event UpdateMenuHandler UpdateMenu;
        
        /// <summary>
        /// Supplies the menu types, the templates and the ability flags; its Target is also the
        /// starting point for finding the designer host.
        /// </summary>
        private ITypesBuilder _typesBuilder;

        /// <summary>
        /// Supplies the context and the creation, destruction and Items sync of elements; most
        /// paths check it for null and fall back or skip.
        /// </summary>
        private BaseCollectionEditor<T> _editor;

        /// <summary>
        /// Lazily filled cache; see the DesignerHost getter.
        /// </summary>
        private IDesignerHost _designHost;

        private System.Windows.Forms.PropertyGrid propertyGrid1;

        private System.Windows.Forms.ToolStrip toolStrip2;

        private System.Windows.Forms.ToolStripDropDownButton newToolStripDropDownButton;
      
        private System.Windows.Forms.ToolStripDropDownButton insertToolStripDropDownButton;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        private System.Windows.Forms.ToolStripButton upToolStripButton;
      
        private System.Windows.Forms.ToolStripButton downToolStripButton;

        private System.Windows.Forms.ToolStripButton deleteToolStripButton;
      
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
      
        private System.Windows.Forms.ToolStripMenuItem allTypesWithIconToolStripMenuItem;
       
        private System.Windows.Forms.GroupBox groupBox1;
      
        private System.Windows.Forms.GroupBox groupBox2;
      
        private System.Windows.Forms.ToolStripButton clearToolStripButton;
      
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        private System.Windows.Forms.ToolStripDropDownButton pattenToolStripDropDownButton;

        private System.Windows.Forms.ToolStripButton cloneToolStripButton;

        private System.Windows.Forms.ToolStripMenuItem postal1ToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem postal2ToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem postal3ToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem phoneNumber1ToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem phoneNumber2ToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem phoneNumber3ToolStripMenuItem;

        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;

        private System.Windows.Forms.ToolStripMenuItem createByFormatToolStripMenuItem;

        private SplitContainer splitContainer1;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// A ListBox in spite of its name. Every item must be a FieldTypeItem&lt;T&gt;, since
        /// Fields, GetSelectedFields and RemoveFields cast each item to that type.
        /// </summary>
        private ListBox listView1;
        
        /// <summary>
        /// Takes the types builder registered for T from TypesBuilderContainer.
        /// </summary>
        public CollectionEditorControl() : this(TypesBuilderContainer.GetTypesBuilder<T>())
        {
        }

        public CollectionEditorControl(ITypesBuilder typesBuilder)
        {
            _typesBuilder = typesBuilder;
            this.InitializeComponent();
            try
            {
                // The finally block makes sure the event wiring, images and captions are set up
                // even if the split container rejects these minimum sizes; such an exception still
                // leaves the constructor. With the designed width of 544, the two panels need 200
                // + 200 pixels plus the splitter, which fits.
                splitContainer1.Panel1MinSize = 200;
                splitContainer1.Panel2MinSize = 200;
            }
            finally
            {
                // MultiExtended lets Shift and Ctrl select several elements; delete, clone and the
                // property grid then work on all of them, while moving needs exactly one
                // selection.
                listView1.Items.Clear();
                listView1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
                this.WireEvent();
                this.LoadImageResource();

                groupBox1.Text = SR.GetString("CollectionEditorControl.Members");
                groupBox2.Text = SR.GetString("CollectionEditorControl.Properties");
            }
        }

        /// <summary>
        /// ディターコンテキスト
        /// </summary>
        public ITypeDescriptorContext Context
        {
            // Null when no Editor is set, so callers such as NotifyComponentChanged skip their
            // notification.
            get
            {
                if (Editor != null)
                {
                    return Editor.Context;
                }
                return null;
            }
        }

        /// <summary>
        /// ディター
        /// </summary>
        public BaseCollectionEditor<T> Editor
        {
            get
            {
                return _editor;
            }

            // Assigning an editor with a context also hosts the property grid in that context and
            // points the types builder at the edited instance, which DesignerHost and the template
            // handlers later read.
            set
            {
                _editor = value;
                //変更時にPropertyGridのSiteを変更する
                if (value != null && value.Context != null)
                {
                    // Giving the grid a site built from the editor context lets the grid reach the
                    // services of that context while editing elements.
                    propertyGrid1.Site = new InternalPropertyGridSite(value.Context, propertyGrid1);
                    _typesBuilder.Target = value.Context.Instance;
                }
            }
        }

        internal ITypesBuilder TypesBuilder
        {
            get
            {
                return _typesBuilder;
            }

            // Only stores the new builder; menus and button states are rebuilt from it the next
            // time OnLoad, SetUpMenu or UpdateToolStripButtonStatus runs.
            set
            {
                if (value != _typesBuilder)
                {
                    _typesBuilder = value;
                }
            }
        }

        /// <summary>
        /// コントロールフィールド
        /// </summary>
        public T[] Fields
        {
            get
            {
                // Builds a new array on each call, in list order, so callers get a snapshot that
                // later list changes do not alter.
                T[] result = new T[listView1.Items.Count];
                for (int i = 0; i < listView1.Items.Count; i++)
                {
                    result[i] = (listView1.Items[i] as FieldTypeItem<T>).Instance;
                }
                return result;
            }
        }

        /// <summary>
        /// プロパティが変更される寸前に
        /// </summary>
        /// <param name="sender">The list that is being changed.</param>
        /// <param name="e">An <see cref="T:CollectionChangeEventArgs"/> that contains the event data.</param>
        private void OnCollectionChanging(object sender, FieldsCollectionChangeEventArgs<T> e)
        {
            if (FieldsCollectionChanging != null)
            {
                FieldsCollectionChanging(sender, e);
            }
        }

        /// <summary>
        /// メニュー更新時のイベント
        /// </summary>
        /// <param name="menu">更新するメニュー</param>
        /// <param name="e">引数</param>
        private void OnUpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
        {
            if (UpdateMenu != null)
            {
                UpdateMenu(menu, e);
            }
        }

        /// <summary>
        /// 属性值变更之后触发该事件
        /// </summary>
        /// <param name="sender">The list that is being changed.</param>
        /// <param name="e">An <see cref="FieldsChangeEventArgs{T}"/> that contains the event data.</param>
        private void OnFieldsChanged(object sender, FieldsChangeEventArgs<T> e)
        {
            if (this.FieldsChanged != null)
            {
                FieldsChanged(sender, e);
            }
        }
        /// <summary>
        /// 在插入、删除、变更、移动操作之后触发的事件
        /// </summary>
        /// <param name="sender">The list that is being changed.</param>
        /// <param name="e">An <see cref="FieldsCollectionChangeEventArgs{T}"/> that contains the event data.</param>
        private void OnCollectionChanged(object sender, FieldsCollectionChangeEventArgs<T> e)
        {
            if (FieldsCollectionChanged != null)
            {
                FieldsCollectionChanged(sender, e);
            }
        }

        /// <summary>
        /// 加载工具栏图像
        /// </summary>
        private void LoadImageResource()
        {
            // Each image is read from a resource embedded in this assembly; a missing resource
            // name would make GetManifestResourceStream return null and Image.FromStream fail.
            newToolStripDropDownButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.AddNewType.png"));
            insertToolStripDropDownButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.InsertNewType.png"));
            upToolStripButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.Moveup.bmp"));
            downToolStripButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.Movedown.bmp"));
            deleteToolStripButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.Delete.png"));
            clearToolStripButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.clearToolStripButton.Image.png"));
            pattenToolStripDropDownButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.PatternAndTemplate.png"));
            cloneToolStripButton.Image = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CloneSelectedItem.png"));

            // Button captions come from the localized strings and replace the designer defaults;
            // with DisplayStyle set to Image they show as tooltips.
            newToolStripDropDownButton.Text = SR.GetString("CollectionEditorControl.newToolStripDropDownButton");
            insertToolStripDropDownButton.Text = SR.GetString("CollectionEditorControl.insertToolStripDropDownButton");
            upToolStripButton.Text = SR.GetString("CollectionEditorControl.upToolStripButton");
            downToolStripButton.Text = SR.GetString("CollectionEditorControl.downToolStripButton");
            deleteToolStripButton.Text = SR.GetString("CollectionEditorControl.deleteToolStripButton");
            clearToolStripButton.Text = SR.GetString("CollectionEditorControl.clearToolStripButton");
            pattenToolStripDropDownButton.Text = SR.GetString("CollectionEditorControl.pattenToolStripDropDownButton");
            cloneToolStripButton.Text = SR.GetString("CollectionEditorControl.cloneToolStripButton");
        }

        /// <summary>
        /// 设置工具栏
        /// </summary>
        public void SetUpMenu()
        {
            // Rebuilds both the Add and Insert menus from the same type list. Add handlers append
            // at the end and Insert handlers insert at the selection, so the two differ only in
            // their handler.
            CreateMenu(newToolStripDropDownButton, GetNewTypes(),
                    new EventHandler(newToolStripDropDownButton_Click));
            CreateMenu(insertToolStripDropDownButton, GetNewTypes(),
                    new EventHandler(insertToolStripDropDownButton_Click));
        }

        /// <summary>
        /// Rebuilds only the Add menu; its signature lets it serve as an EventHandler.
        /// </summary>
        private void createNewToolStripItems(object sender, EventArgs e)
        {
            CreateMenu(newToolStripDropDownButton, GetNewTypes(),
                    new EventHandler(newToolStripDropDownButton_Click));
        }

        /// <summary>
        /// Rebuilds only the Insert menu; its signature lets it serve as an EventHandler.
        /// </summary>
        private void createInsertToolStripItems(object sender, EventArgs e)
        {
            CreateMenu(insertToolStripDropDownButton, GetNewTypes(),
                  new EventHandler(insertToolStripDropDownButton_Click));
        }

        /// <summary>
        /// Prefers the types the designer's ITypeDiscoveryService reports for T. If there is no
        /// designer host, no such service or no result, it falls back to the types builder's own
        /// list, and it returns null when there is no builder either, which makes CreateMenu throw.
        /// </summary>
        private List<FieldTypeItem<T>> GetNewTypes()
        {
            if (this.DesignerHost != null)
            {
                ITypeDiscoveryService tds = DesignerHost.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
                if (tds != null)
                {
                    // The false argument keeps global assembly cache types in the result as well.
                    ICollection typesObj = tds.GetTypes(typeof(T), false);
                    if (typesObj != null)
                    {
                        List<Type> types = new List<Type>(typesObj.Count);
                        foreach (Type t in typesObj)
                        {
                            // Open generic types cannot be instantiated, so they are left out of
                            // the menu.
                            if (!t.ContainsGenericParameters)
                            {
                                types.Add(t);
                            }
                        }
                        return BaseTypesBuilder<T>.GetFieldTypeItemsFromTypes<T>(types.ToArray());
                    }
                }
            }

            if (this.TypesBuilder != null)
            {
                return this.TypesBuilder.BuildItems<T>();
            }

            return null;
        }

        [DefaultValue(null)]
        public IDesignerHost DesignerHost
        {
            get
            {
                // Resolved on first read from the site of the builder's Target when that target is
                // a sited Component; a null result is not cached, so later reads try again.
                if (_designHost == null)
                {
                    if (TypesBuilder != null && TypesBuilder.Target != null)
                    {
                        Component component = TypesBuilder.Target as Component;
                        if (component != null && component.Site != null)
                        {
                            _designHost = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        }
                    }
                }
                return _designHost;
            }

            set
            {
                _designHost = value;
            }
        }

        /// <summary>
        /// The dropdown shape depends on the number of types. With two or more, each type becomes a
        /// dropdown entry that runs the handler. With exactly one, the entry is kept in the
        /// button's Tag and the button itself runs the handler. With zero, the dropdown is simply
        /// emptied.
        /// </summary>
        private void CreateMenu(ToolStripDropDownButton menu, List<FieldTypeItem<T>> fieldsTypeItem, EventHandler handler)
        {
            if (menu == null)
            {
                throw new ArgumentNullException("menu");
            }

            if (fieldsTypeItem == null)
            {
                throw new ArgumentNullException("fieldsTypeItem");
            }

            // Clearing first keeps repeated SetUpMenu calls from piling up duplicate entries.
            menu.DropDownItems.Clear();
            if (fieldsTypeItem.Count > 1)
            {
                foreach (FieldTypeItem<T> item in fieldsTypeItem)
                {
                    FieldToolStripMenuItem<T> toolMenu = item.BuildToolStripMenuItem();
                    // The paint hook is what raises UpdateMenu for each entry.
                    toolMenu.Paint += new PaintEventHandler(stripItem_Paint);
                    toolMenu.Click += handler;
                    menu.DropDownItems.Add(toolMenu);
                }
            }

            if (fieldsTypeItem.Count == 1)
            {
                FieldToolStripMenuItem<T> toolMenu = fieldsTypeItem[0].BuildToolStripMenuItem();
                menu.Tag = toolMenu;
                // Removing before adding keeps at most one subscription of this handler on the
                // button, however often the menu is rebuilt.
                menu.Click -= handler;
                menu.Click += handler;
            }
        }

        private void stripItem_Paint(object sender, PaintEventArgs e)
        {
            FieldToolStripMenuItem<T> fieldMenu = sender as FieldToolStripMenuItem<T>;
            if (fieldMenu != null)
            {
                // The instance passed along is the context's instance when there is a context,
                // else the types builder's Target, else null.
                OnUpdateMenu(fieldMenu, new UpdateMenuEventArgs(fieldMenu.FieldTypeItem.Type, (this.Context == null ? (TypesBuilder == null ? (object)null : TypesBuilder.Target) : this.Context.Instance), this.Fields));
            }
        }

        /// <summary>
        /// 设置内容
        /// </summary>
        /// <param name="fields">字段数组</param>
        public void SetUpContent(CollectionBase<T> fields)
        {
            if (fields == null)
            {
                return;
            }

            // Copies the collection into an array and reuses the array overload, so both entry
            // points load the same way.
            T[] values = new T[fields.Count];
            fields.CopyTo(values, 0);
            SetUpContent(values);
        }

        public void SetUpContent(T[] fields)
        {
            // A null or empty input returns at once and leaves the current list and its instances
            // untouched.
            if (fields == null || fields.Length == 0)
            {
                return;
            }

            listView1.SuspendLayout();
            // The existing instances are passed to Editor.DestroyInstance before the wrappers are
            // dropped from the list.
            ClearContent();
            listView1.Items.Clear();
            foreach (T item in fields)
            {
                listView1.Items.Add(new FieldTypeItem<T>(item));
            }

            if (listView1.Items.Count > 0)
            {
                // Selecting the first element raises SelectedIndexChanged, which loads it into the
                // property grid and updates the buttons.
                listView1.SelectedIndices.Add(0);
                listView1.Focus();
            }
            listView1.ResumeLayout();
        }

        private void ClearContent()
        {
            // Only the instances are handled here; the list items themselves are removed by the
            // caller.
            if (listView1.Items != null && listView1.Items.Count != 0)
            {
                foreach (FieldTypeItem<T> item in listView1.Items)
                {
                    if (item.Instance != null && Editor != null)
                    {
                        Editor.DestroyInstance(item.Instance);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in a fixed order: type menus unless the builder reports ReadOnly, template menus
        /// when it supports templates, then button states and focus. The buttons are computed last
        /// so that they see the final abilities.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.TypesBuilder != null)
            {
                if (!this.TypesBuilder.Support(CollecitonAbility.ReadOnly))
                {
                    this.SetUpMenu();
                }
                if (this.TypesBuilder.Support(CollecitonAbility.SupportTemplates))
                {
                    //建立自动模板
                    SetUpTemplates(this.TypesBuilder.BuildTemplates<T>());
                }
            }
            UpdateToolStripButtonStatus();
            // Making the toolbar the active control means its GotFocus handler selects the first
            // toolbar button.
            this.ActiveControl = this.toolStrip2;
        }

        /// <summary>
        /// Any focus the user control itself receives is handed on to the toolbar.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            if (!this.toolStrip2.Focused)
            {
                this.toolStrip2.Select();
            }
        }

        /// <summary>
        /// A null template list hides the pattern button, which InitializeComponent already leaves
        /// hidden; any list, even an empty one, shows it.
        /// </summary>
        internal void SetUpTemplates(List<TemplateItem<T>> tempales)
        {

            if (tempales == null)
            {
                pattenToolStripDropDownButton.Visible = false;
                return;
            }
            pattenToolStripDropDownButton.Visible = true;
            CreateTemplatMenu(pattenToolStripDropDownButton, tempales, new EventHandler(pattenToolStripDropDownButton_Click));
        }

        /// <summary>
        /// Replaces the designer's placeholder entries with one entry per template, all sharing the
        /// given handler. When the builder supports SupportFormat, a separator and a custom pattern
        /// entry that opens the builder's format dialog are added at the end.
        /// </summary>
        private void CreateTemplatMenu(ToolStripDropDownButton pattenMenu, List<TemplateItem<T>> tempales, EventHandler handler)
        {
            if (pattenMenu == null)
            {
                throw new ArgumentNullException("pattenMenu");
            }

            if (tempales == null)
            {
                throw new ArgumentNullException("tempales");
            }

            pattenMenu.DropDownItems.Clear();
            foreach (TemplateItem<T> item in tempales)
            {
                FieldTemplateMenuItem<T> menu = item.BuildToolStripMenuItem();
                menu.Click += handler;
                pattenMenu.DropDownItems.Add(menu);
            }

            if (this.TypesBuilder != null && this.TypesBuilder.Support(CollecitonAbility.SupportFormat))
            {
                pattenMenu.DropDownItems.Add(new ToolStripSeparator());
                ToolStripMenuItem customPattern = new ToolStripMenuItem(SR.GetString("CollectionEditorUserControl.CustomPattern"));
                // When the dialog is confirmed, the new fields come from the dialog's Result
                // strings if the builder supports BuildFromResult, and otherwise from its Format
                // string. An all-empty Result or an empty Format builds nothing and leaves the
                // list as it is.
                customPattern.Click += (e, eventArgs) =>
                {
                    FormatEditorForm formatEditor = TypesBuilder.CreateCustomPatternForm();
                    if (DialogResult.OK == formatEditor.ShowDialog())
                    {
                        T[] newFields = null;
                        if (TypesBuilder.Support(CollecitonAbility.BuildFromResult))
                        {
                            // isEmpty stays true only when every Result string is null or empty;
                            // for example {"", null} builds nothing, while {"", "x"} builds.
                            bool isEmpty = true;
                            var result = formatEditor.Result;
                            foreach (var r in result)
                            {
                                if (!string.IsNullOrEmpty(r))
                                {
                                    isEmpty = false;
                                    break;
                                }
                            }
                            if (!isEmpty)
                            {
                                newFields = TypesBuilder.BuildTemplatesFromResult<T>(result);
                            }
                        }
                        else if (!string.IsNullOrEmpty(formatEditor.Format))
                        {
                            newFields = TypesBuilder.BuildTemplatesFrom<T>(formatEditor.Format);
                        }

                        if (newFields != null)
                        {
                            // Replaces the whole list: every current field is removed and the new
                            // ones are appended, each step raising its own Changing and Changed
                            // events.
                            RemoveFields(customPattern, this.Fields);
                            InsertNewFields(customPattern, newFields);
                            if (listView1.Items.Count > 0)
                            {
                                listView1.SelectedIndices.Add(0);
                                listView1.Focus();
                            }
                        }

                    }
                };
                pattenMenu.DropDownItems.Add(customPattern);
            }

        }


        /// <summary>
        /// On disposal the events are unwired, then the entries of both the Add and Insert
        /// dropdowns are collected into one list and handed to the types builder to dispose of.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnWireEvent();

                if (_typesBuilder != null)
                {
                    // The entries are copied into a separate list so the builder gets a single
                    // collection that does not depend on the live DropDownItems.
                    List<ToolStripItem> items = new List<ToolStripItem>();
                    foreach (ToolStripItem item in newToolStripDropDownButton.DropDownItems)
                    {
                        items.Add(item);
                    }
                    foreach (ToolStripItem item in insertToolStripDropDownButton.DropDownItems)
                    {
                        items.Add(item);
                    }
                    _typesBuilder.DestroyCollectionMenus(items);
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Builds the fixed layout: a split container with the toolbar and list box in the left
        /// group box and the property grid in the right one. The Add dropdown and the pattern
        /// dropdown start with placeholder entries that CreateMenu and CreateTemplatMenu clear, and
        /// the pattern button starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.propertyGrid1 = new PropertyGrid();
            this.toolStrip2 = new ToolStrip();
            this.newToolStripDropDownButton = new ToolStripDropDownButton();
            this.allTypesWithIconToolStripMenuItem = new ToolStripMenuItem();
            this.insertToolStripDropDownButton = new ToolStripDropDownButton();
            this.cloneToolStripButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.upToolStripButton = new ToolStripButton();
            this.downToolStripButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.deleteToolStripButton = new ToolStripButton();
            this.clearToolStripButton = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.pattenToolStripDropDownButton = new ToolStripDropDownButton();
            this.postal1ToolStripMenuItem = new ToolStripMenuItem();
            this.postal2ToolStripMenuItem = new ToolStripMenuItem();
            this.postal3ToolStripMenuItem = new ToolStripMenuItem();
            this.phoneNumber1ToolStripMenuItem = new ToolStripMenuItem();
            this.phoneNumber2ToolStripMenuItem = new ToolStripMenuItem();
            this.phoneNumber3ToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.createByFormatToolStripMenuItem = new ToolStripMenuItem();
            this.groupBox1 = new GroupBox();
            this.listView1 = new ListBox();
            this.groupBox2 = new GroupBox();
            this.splitContainer1 = new SplitContainer();
            this.toolStrip2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.CommandsVisibleIfAvailable = false;
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.Location = new Point(10, 23);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new Size(269, 351);
            this.propertyGrid1.TabIndex = 0;
            // 
            // toolStrip2
            // 
            this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
            this.newToolStripDropDownButton,
            this.insertToolStripDropDownButton,
            this.cloneToolStripButton,
            this.toolStripSeparator1,
            this.upToolStripButton,
            this.downToolStripButton,
            this.toolStripSeparator2,
            this.deleteToolStripButton,
            this.clearToolStripButton,
            this.toolStripSeparator3,
            this.pattenToolStripDropDownButton});
            this.toolStrip2.Location = new Point(10, 23);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = ToolStripRenderMode.System;
            this.toolStrip2.Size = new Size(231, 25);
            this.toolStrip2.TabIndex = 0;
            this.toolStrip2.TabStop = true;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // newToolStripDropDownButton
            // 
            this.newToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.newToolStripDropDownButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.allTypesWithIconToolStripMenuItem});
            this.newToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
            this.newToolStripDropDownButton.Name = "newToolStripDropDownButton";
            this.newToolStripDropDownButton.Size = new Size(13, 22);
            this.newToolStripDropDownButton.Text = "Add";
            // 
            // allTypesWithIconToolStripMenuItem
            // 
            this.allTypesWithIconToolStripMenuItem.Name = "allTypesWithIconToolStripMenuItem";
            this.allTypesWithIconToolStripMenuItem.Size = new Size(171, 22);
            this.allTypesWithIconToolStripMenuItem.Text = "All types with icon";
            // 
            // insertToolStripDropDownButton
            // 
            this.insertToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.insertToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
            this.insertToolStripDropDownButton.Name = "insertToolStripDropDownButton";
            this.insertToolStripDropDownButton.Size = new Size(13, 22);
            this.insertToolStripDropDownButton.Text = "Insert";
            // 
            // cloneToolStripButton
            // 
            this.cloneToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cloneToolStripButton.ImageTransparentColor = Color.Magenta;
            this.cloneToolStripButton.Name = "cloneToolStripButton";
            this.cloneToolStripButton.Size = new Size(23, 22);
            this.cloneToolStripButton.Text = "Clone";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // upToolStripButton
            // 
            this.upToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.upToolStripButton.ImageTransparentColor = Color.Magenta;
            this.upToolStripButton.Name = "upToolStripButton";
            this.upToolStripButton.Size = new Size(23, 22);
            this.upToolStripButton.Text = "Up";
            // 
            // downToolStripButton
            // 
            this.downToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.downToolStripButton.ImageTransparentColor = Color.Magenta;
            this.downToolStripButton.Name = "downToolStripButton";
            this.downToolStripButton.Size = new Size(23, 22);
            this.downToolStripButton.Text = "Down";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // deleteToolStripButton
            // 
            this.deleteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.deleteToolStripButton.ImageTransparentColor = Color.Magenta;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.Size = new Size(23, 22);
            this.deleteToolStripButton.Text = "Delete";
            // 
            // clearToolStripButton
            // 
            this.clearToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.clearToolStripButton.ImageTransparentColor = Color.Magenta;
            this.clearToolStripButton.Name = "clearToolStripButton";
            this.clearToolStripButton.Size = new Size(23, 22);
            this.clearToolStripButton.Text = "Clear";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // pattenToolStripDropDownButton
            // 
            this.pattenToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.pattenToolStripDropDownButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.postal1ToolStripMenuItem,
            this.postal2ToolStripMenuItem,
            this.postal3ToolStripMenuItem,
            this.phoneNumber1ToolStripMenuItem,
            this.phoneNumber2ToolStripMenuItem,
            this.phoneNumber3ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.createByFormatToolStripMenuItem});
            this.pattenToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
            this.pattenToolStripDropDownButton.Name = "pattenToolStripDropDownButton";
            this.pattenToolStripDropDownButton.Size = new Size(13, 22);
            this.pattenToolStripDropDownButton.Text = "Pattern";
            this.pattenToolStripDropDownButton.Visible = false;
            // 
            // postal1ToolStripMenuItem
            // 
            this.postal1ToolStripMenuItem.Name = "postal1ToolStripMenuItem";
            this.postal1ToolStripMenuItem.Size = new Size(174, 22);
            this.postal1ToolStripMenuItem.Text = "Postal1";
            // 
            // postal2ToolStripMenuItem
            // 
            this.postal2ToolStripMenuItem.Name = "postal2ToolStripMenuItem";
            this.postal2ToolStripMenuItem.Size = new Size(174, 22);
            this.postal2ToolStripMenuItem.Text = "Postal2";
            // 
            // postal3ToolStripMenuItem
            // 
            this.postal3ToolStripMenuItem.Name = "postal3ToolStripMenuItem";
            this.postal3ToolStripMenuItem.Size = new Size(174, 22);
            this.postal3ToolStripMenuItem.Text = "Postal3";
            // 
            // phoneNumber1ToolStripMenuItem
            // 
            this.phoneNumber1ToolStripMenuItem.Name = "phoneNumber1ToolStripMenuItem";
            this.phoneNumber1ToolStripMenuItem.Size = new Size(174, 22);
            this.phoneNumber1ToolStripMenuItem.Text = "PhoneNumber1";
            // 
            // phoneNumber2ToolStripMenuItem
            // 
            this.phoneNumber2ToolStripMenuItem.Name = "phoneNumber2ToolStripMenuItem";
            this.phoneNumber2ToolStripMenuItem.Size = new Size(174, 22);
            this.phoneNumber2ToolStripMenuItem.Text = "PhoneNumber2";
            // 
            // phoneNumber3ToolStripMenuItem
            // 
            this.phoneNumber3ToolStripMenuItem.Name = "phoneNumber3ToolStripMenuItem";
            this.phoneNumber3ToolStripMenuItem.Size = new Size(174, 22);
            this.phoneNumber3ToolStripMenuItem.Text = "PhoneNumber3";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(171, 6);
            // 
            // createByFormatToolStripMenuItem
            // 
            this.createByFormatToolStripMenuItem.Name = "createByFormatToolStripMenuItem";
            this.createByFormatToolStripMenuItem.Size = new Size(174, 22);
            this.createByFormatToolStripMenuItem.Text = "Create by Format...";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listView1);
            this.groupBox1.Controls.Add(this.toolStrip2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(10, 10, 10, 10);
            this.groupBox1.Size = new Size(251, 384);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Members:";
            // 
            // listView1
            // 
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.FormattingEnabled = true;
            this.listView1.IntegralHeight = false;
            this.listView1.Location = new Point(10, 48);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(231, 326);
            this.listView1.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.propertyGrid1);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Location = new Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(10, 10, 10, 10);
            this.groupBox2.Size = new Size(289, 384);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Properties:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.MinimumSize = new Size(160, 200);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new Size(544, 384);
            this.splitContainer1.SplitterDistance = 251;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // CollectionEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "CollectionEditorControl";
            this.Size = new Size(544, 384);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Every subscription made here is undone in UnWireEvent, which Dispose calls, so the two
        /// lists must be kept in step.
        /// </summary>
        private void WireEvent()
        {
            toolStrip2.ItemClicked += new ToolStripItemClickedEventHandler(toolStrip2_ItemClicked);
            this.upToolStripButton.Click += new EventHandler(upToolStripButton_Click);
            this.downToolStripButton.Click += new EventHandler(downToolStripButton_Click);
            this.deleteToolStripButton.Click += new EventHandler(deleteToolStripButton_Click);
            this.clearToolStripButton.Click += new EventHandler(clearToolStripButton_Click);
            this.cloneToolStripButton.Click += new EventHandler(cloneToolStripButton_Click);
            this.listView1.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
            this.propertyGrid1.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            this.toolStrip2.GotFocus += new EventHandler(this.OnToolStrop2_GotFocus);
        }

        /// <summary>
        /// Moves keyboard focus straight to the first toolbar button once the toolbar gains focus.
        /// </summary>
        private void OnToolStrop2_GotFocus(object sender, EventArgs e)
        {
            if (toolStrip2.Items.Count > 0)
            {
                toolStrip2.Items[0].Select();
            }
        }

        /// <summary>
        /// Recomputes the button states after any toolbar click, so they match the list after the
        /// action.
        /// </summary>
        private void toolStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            UpdateToolStripButtonStatus();
        }

        /// <summary>
        /// The -= calls work with freshly created delegates because delegates for the same method
        /// and target compare equal.
        /// </summary>
        private void UnWireEvent()
        {
            this.upToolStripButton.Click -= new EventHandler(upToolStripButton_Click);
            this.downToolStripButton.Click -= new EventHandler(downToolStripButton_Click);
            this.deleteToolStripButton.Click -= new EventHandler(deleteToolStripButton_Click);
            this.clearToolStripButton.Click -= new EventHandler(clearToolStripButton_Click);
            this.cloneToolStripButton.Click -= new EventHandler(cloneToolStripButton_Click);
            this.listView1.SelectedIndexChanged -= new EventHandler(listView1_SelectedIndexChanged);
            this.propertyGrid1.PropertyValueChanged -= new PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            this.toolStrip2.ItemClicked -= new ToolStripItemClickedEventHandler(toolStrip2_ItemClicked);
            this.toolStrip2.GotFocus -= OnToolStrop2_GotFocus;
        }

        /// <summary>
        /// Reads back the objects the grid is editing and reports them as changed elements; an
        /// empty grid selection throws an ArgumentException instead of raising the event.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            T[] result = (T[])propertyGrid1.SelectedObjects;
            if (result == null || result.Length == 0)
            {
                throw new System.ArgumentException("No item selected in property grid.");
            }

            FieldsChangeEventArgs<T> eventArgs = new FieldsChangeEventArgs<T>();
            eventArgs.Fields = this.Fields;
            eventArgs.ChangeFields = result;
            OnFieldsChanged(sender, eventArgs);
        }

        /// <summary>
        /// With no selection the grid is emptied. Otherwise every selected element goes to the grid
        /// at once, so the grid shows the properties they share.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                propertyGrid1.SelectedObject = null;
                UpdateToolStripButtonStatus();
                return;
            }
            // GetSelectedFields returns a T[], and because T is a reference type, array covariance
            // lets the as-cast to object[] succeed.
            object[] values = GetSelectedFields() as object[];
            if (values != null)
            {
                propertyGrid1.SelectedObjects = values;
            }
            UpdateToolStripButtonStatus();
        }

        /// <summary>
        /// States are applied in layers, each able to override the last: everything is enabled,
        /// then the selection rules apply, then ReadOnly disables everything, then NoClone, then
        /// the CloneableTypes check.
        /// </summary>
        private void UpdateToolStripButtonStatus()
        {
            cloneToolStripButton.Enabled = deleteToolStripButton.Enabled = downToolStripButton.Enabled = upToolStripButton.Enabled =
            clearToolStripButton.Enabled = insertToolStripDropDownButton.Enabled = newToolStripDropDownButton.Enabled = true;
            // Without a selection, clone, move, delete and clear are off, while new and insert
            // stay on.
            if (listView1.SelectedItems.Count > 0)
            {
                //多个选择时，就不能移动
                if (listView1.SelectedItems.Count == 1)
                {
                    // For a single selection in a list of 3, index 0 disables Up, index 2 disables
                    // Down, and index 1 enables both.
                    upToolStripButton.Enabled = !listView1.SelectedIndices.Contains(0);
                    downToolStripButton.Enabled = !listView1.SelectedIndices.Contains(listView1.Items.Count - 1);
                }
                else
                {
                    upToolStripButton.Enabled = downToolStripButton.Enabled = false;
                }
            }
            else
            {
                cloneToolStripButton.Enabled = upToolStripButton.Enabled = downToolStripButton.Enabled = deleteToolStripButton.Enabled = clearToolStripButton.Enabled = false;
            }

            // The builder's abilities take priority over the selection rules.
            if (this.TypesBuilder != null)
            {
                //只读
                if (this.TypesBuilder.Support(CollecitonAbility.ReadOnly))
                {
                    // A read-only collection disables every edit button, including new and insert,
                    // and skips the clone checks.
                    cloneToolStripButton.Enabled = deleteToolStripButton.Enabled = downToolStripButton.Enabled = upToolStripButton.Enabled =
                    clearToolStripButton.Enabled = insertToolStripDropDownButton.Enabled = newToolStripDropDownButton.Enabled = false;
                    return;
                }

                if (cloneToolStripButton.Enabled)
                {
                    cloneToolStripButton.Enabled = !this.TypesBuilder.Support(CollecitonAbility.NoClone);
                }

                //检查支持的ICloneable类型
                if (this.TypesBuilder.CloneableTypes != null && this.listView1.SelectedIndices != null)
                {
                    // When CloneableTypes is given, cloning ends up enabled only if every selected
                    // element's Type is in it; the first type not in it disables cloning and stops
                    // the loop.
                    foreach (FieldTypeItem<T> item in listView1.SelectedItems)
                    {
                        if (this.TypesBuilder.CloneableTypes.Contains(item.Type))
                        {
                            cloneToolStripButton.Enabled = true;
                        }
                        else
                        {
                            cloneToolStripButton.Enabled = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each selected element and appends the copies at the end of the list. Copies that
        /// could not be made are dropped, and if none succeed the list is left unchanged.
        /// </summary>
        private void cloneToolStripButton_Click(object sender, EventArgs e)
        {
            T[] values = GetSelectedFields();
            if (values != null)
            {
                T[] newFields = new T[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    // ICloneable gives the first copy; if the serializer can also encode the
                    // element, its decoded round trip replaces that copy.
                    ICloneable item = values[i] as ICloneable;
                    if (item != null)
                    {
                        newFields[i] = (T)item.Clone();
                    }
                    if (Serializer.CanSerializeObject(values[i]))
                    {
                        string encodeString = Serializer.EncodeObject(values[i]);
                        Type type = values[i].GetType();
                        newFields[i] = Serializer.DecodeObject(encodeString, type) as T;
                    }

                    // Copies that are components are added to the container of the types builder's
                    // Target when that Target is a Control inside a container.
                    if (newFields[i] is IComponent && this.TypesBuilder != null && this.TypesBuilder.Target != null)
                    {
                        Control ctr = this.TypesBuilder.Target as Control;
                        if (ctr != null && ctr.Container != null)
                        {
                            ctr.Container.Add((IComponent)newFields[i]);
                        }
                    }
                }

                // Null entries mark elements that yielded no copy. For example, three selected
                // elements with one failure give two copies to insert.
                if (Array.IndexOf<T>(newFields, null) >= 0)
                {
                    List<T> cNewFields = new List<T>();
                    for (int i = 0; i < newFields.Length; i++)
                    {
                        if (newFields[i] != null)
                        {
                            cNewFields.Add(newFields[i]);
                        }
                    }

                    //コピー全体に失敗したら
                    if (cNewFields.Count == 0)
                    {
                        return;
                    }
                    newFields = cNewFields.ToArray();
                }

                InsertNewFields(sender, newFields);
            }
        }

        /// <summary>
        /// Appends at the end by passing the current item count as the index.
        /// </summary>
        private void InsertNewFields(object sender, T[] newFields)
        {
            InsertNewFields(sender, newFields, listView1.Items.Count);
        }

        /// <summary>
        /// Inserts the new fields one after another from the given index and leaves only them
        /// selected. For example, with [A,B,C], index 1 and new [X,Y], the list becomes [A,X,Y,B,C]
        /// with X and Y selected. A null or empty input does nothing and raises no events.
        /// </summary>
        private void InsertNewFields(object sender, T[] newFields, int index)
        {
            //1.エラー处理
            if (newFields == null || newFields.Length == 0)
            {
                return;
            }

            // Fields holds the list before the insert; it is reloaded after the insert, before the
            // Changed event.
            FieldsCollectionChangeEventArgs<T> eventArgs = new FieldsCollectionChangeEventArgs<T>();
            eventArgs.Fields = this.Fields;
            eventArgs.ChangeFields = newFields;
            eventArgs.Action = CollectionChangeAction.Add;
            OnCollectionChanging(sender, eventArgs);

            // A cancelled insert leaves the list and the selection as they were.
            if (eventArgs.Cancel)
            {
                return;
            }

            // The old selection is cleared so that the new elements end up as the only selected
            // ones.
            listView1.SelectedItems.Clear();
            foreach (T item in newFields)
            {
                // Raising the index after each insert keeps the new fields in their given order
                // rather than reversed.
                listView1.Items.Insert(index, new FieldTypeItem<T>(item));
                listView1.SelectedIndices.Add(index);
                index++;
            }

            // The editor's item list is reassigned from the list box after an insert.
            if (Editor != null)
            {
                Editor.Items = this.Fields;
            }

            eventArgs.Fields = this.Fields;
            OnCollectionChanged(sender, eventArgs);

            // Refreshing updates the grid, since the selection change may already have loaded the
            // new elements.
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Only template entries trigger this. The current list is replaced by the fields the
        /// builder derives from that template's Format, and the first element is then selected.
        /// </summary>
        private void pattenToolStripDropDownButton_Click(object sender, EventArgs e)
        {
            FieldTemplateMenuItem<T> patternMenu = sender as FieldTemplateMenuItem<T>;
            if (patternMenu != null)
            {
                RemoveFields(sender, this.Fields);
                InsertNewFields(sender, TypesBuilder.BuildTemplatesFrom<T>(patternMenu.Template.Format));
                if (listView1.Items.Count > 0)
                {
                    listView1.SelectedIndices.Add(0);
                    listView1.Focus();
                }
            }
        }

        //删除所有项目
        private void clearToolStripButton_Click(object sender, EventArgs e)
        {
            // Removes every element, whatever the selection.
            RemoveFields(sender, this.Fields);
        }

        private void deleteToolStripButton_Click(object sender, EventArgs e)
        {
            // Removes only the selected elements; with none selected the array is empty and
            // RemoveFields returns at once.
            T[] deladdingFields = GetSelectedFields();
            RemoveFields(sender, deladdingFields);
        }

        private void downToolStripButton_Click(object sender, EventArgs e)
        {
            //2.处理下标数据，防止越界
            int index = listView1.SelectedIndex;
            // The last index cannot move down; for a list of 3, index 2 returns at once.
            if (index < 0 || index >= listView1.Items.Count - 1)
            {
                return;
            }
            SwapOrder(sender, index, index + 1);
            listView1.SelectedItems.Clear();
            listView1.SelectedIndices.Clear();
            // The selection follows the moved element to its new place.
            listView1.SelectedIndex = index + 1;
        }

        private void upToolStripButton_Click(object sender, EventArgs e)
        {
            //3.处理下标数据，防止越界
            int index = listView1.SelectedIndex;
            // Index 0 cannot move up, and -1 means nothing is selected.
            if (index <= 0 || index > listView1.Items.Count - 1)
            {
                return;
            }
            SwapOrder(sender, index, index - 1);
            listView1.SelectedItems.Clear();
            listView1.SelectedIndices.Clear();
            listView1.SelectedIndex = index - 1;
        }

        /// <summary>
        /// When the click comes from the dropdown button itself, which happens in the single-type
        /// case, the menu entry is taken from the button's Tag. New elements go in at the selected
        /// index, or at 0 when nothing is selected.
        /// </summary>
        private void insertToolStripDropDownButton_Click(object sender, EventArgs e)
        {
            object menuSobj = sender;

            if (sender == newToolStripDropDownButton)
            {
                menuSobj = newToolStripDropDownButton.Tag;
            }
            else if (sender == insertToolStripDropDownButton)
            {
                menuSobj = insertToolStripDropDownButton.Tag;
            }
            InsertNewField(menuSobj, listView1.SelectedIndex >= 0 ? listView1.SelectedIndex : 0);
        }

        //4.Add按钮
        private void newToolStripDropDownButton_Click(object sender, EventArgs e)
        {
            // Same resolution of the menu entry as the insert handler, but new elements always go
            // at the end of the list.
            object menuSobj = sender;

            if (sender == newToolStripDropDownButton)
            {
                menuSobj = newToolStripDropDownButton.Tag;
            }
            else if (sender == insertToolStripDropDownButton)
            {
                menuSobj = insertToolStripDropDownButton.Tag;
            }
            InsertNewField(menuSobj, listView1.Items.Count);
        }

        #region Helpers

        /// <summary>
        /// Returns the selected instances in the list box's selected-item order, and an empty array
        /// when nothing is selected.
        /// </summary>
        private T[] GetSelectedFields()
        {
            List<T> fields = new List<T>(listView1.SelectedItems.Count);
            object[] items = new object[listView1.SelectedItems.Count];
            if (items.Length > 0)
            {
                // The selection is copied into an array first so that the following loop does not
                // run over the live selection collection.
                listView1.SelectedItems.CopyTo(items, 0);
            }

            foreach (FieldTypeItem<T> item in items)
            {
                if (item != null)
                {
                    fields.Add(item.Instance);
                }
            }
            return fields.ToArray();
        }

        /// <summary>
        /// Swaps two list positions. The Changing event carries the two swapped elements with the
        /// Refresh action, and Cancel leaves the order unchanged.
        /// </summary>
        private void SwapOrder(object sender, int index, int index2)
        {
            FieldsCollectionChangeEventArgs<T> eventArgs = new FieldsCollectionChangeEventArgs<T>();
            T[] values = this.Fields;
            eventArgs.Fields = values;
            eventArgs.ChangeFields = new T[] { values[index], values[index2] };
            eventArgs.Action = CollectionChangeAction.Refresh;
            OnCollectionChanging(sender, eventArgs);
            if (eventArgs.Cancel)
            {
                return;
            }

            // Assigning by index swaps the wrapper objects in place without touching the wrapped
            // instances.
            object tmp = listView1.Items[index];
            listView1.Items[index] = listView1.Items[index2];
            listView1.Items[index2] = tmp;

            eventArgs.Fields = this.Fields;
            OnCollectionChanged(sender, eventArgs);
        }

        /// <summary>
        /// Removes the given instances, matched by reference, and passes each one to
        /// Editor.DestroyInstance first. It tries to keep the selection index: for example, with 5
        /// items and index 4 selected, removing that item leaves 4 items, so index 3 is selected.
        /// </summary>
        private void RemoveFields(object sender, T[] deleteFields)
        {
            if (deleteFields == null || deleteFields.Length == 0)
            {
                return;
            }

            FieldsCollectionChangeEventArgs<T> eventArgs = new FieldsCollectionChangeEventArgs<T>();
            eventArgs.Fields = this.Fields;
            eventArgs.ChangeFields = deleteFields;
            eventArgs.Action = CollectionChangeAction.Remove;
            OnCollectionChanging(sender, eventArgs);

            // The handlers' ChangeFields is used from here on, so a handler that empties it stops
            // the removal much as Cancel does.
            if (eventArgs.Cancel || eventArgs.ChangeFields == null || eventArgs.ChangeFields.Length == 0)
                return;

            // Component change notifications bracket the removal so that the designer sees a
            // single change.
            NotifyCommponentChanging();

            int lastIndex = listView1.SelectedIndex;

            listView1.SuspendLayout();

            for (int i = 0; i < eventArgs.ChangeFields.Length; i++)
            {
                for (int j = 0; j < listView1.Items.Count; j++)
                {
                    // Matching compares references, so equal but distinct instances are not
                    // removed; the break removes at most one list entry per given instance.
                    if ((listView1.Items[j] as FieldTypeItem<T>).Instance == eventArgs.ChangeFields[i])
                    {
                        if (Editor != null)
                        {
                            Editor.DestroyInstance(eventArgs.ChangeFields[i]);
                        }
                        listView1.Items.RemoveAt(j);
                        break;
                    }
                }

            }
            // If the old index is still within the list it stays selected; otherwise the last item
            // is selected, or -1 when the list is empty.
            if (listView1.Items.Count > lastIndex)
            {
                listView1.SelectedIndex = lastIndex;
            }
            else
            {
                listView1.SelectedIndex = listView1.Items.Count - 1;
            }

            listView1.ResumeLayout();
            NotifyComponentChanged();
            eventArgs.Fields = this.Fields;
            OnCollectionChanged(sender, eventArgs);
        }

        private void NotifyComponentChanged()
        {
            if (this.Context != null)
            {
                Context.OnComponentChanged();
            }
        }

        private void NotifyCommponentChanging()
        {
            if (this.Context != null)
            {
                Context.OnComponentChanging();
            }
        }

        /// <summary>
        /// Uses the Editor to create an instance of the item's type when there is one; otherwise it
        /// uses the type's parameterless constructor, and it returns null when there is neither.
        /// </summary>
        private T CreateNewFrom(FieldTypeItem<T> fieldTypeItem)
        {
            if (fieldTypeItem == null)
            {
                return null;
            }

            T newField = null;
            if (Editor != null)
            {
                newField = Editor.CreateInstance(fieldTypeItem.Type) as T;
            }
            else if (fieldTypeItem.Type.GetConstructor(new Type[0]) != null)
            {
                newField = Activator.CreateInstance(fieldTypeItem.Type) as T;
            }
            else
            {
                return null;
            }

            // A null result means creation failed. When the item is marked NeedClone, the created
            // instance is set aside below and a serializer copy of the item's stored Instance is
            // returned in its place.
            if (newField == null)
            {
                return null;
            }

            //需要复制
            if (fieldTypeItem.NeedClone)
            {
                //参照資料なしは複製できません。
                if (fieldTypeItem.Instance == null)
                {
                    return null;
                }

                if (Serializer.CanSerializeObject(fieldTypeItem.Instance))
                {
                    string value = Serializer.EncodeObject(fieldTypeItem.Instance);
                    // Passing null as the type lets the decoder work out the type from the encoded
                    // value.
                    newField = Serializer.DecodeObject(value, null) as T;
                }
                else
                {
                    //シリアル化のサポートなしの場合
                    return null;
                }
            }

            return newField;
        }

        /// <summary>
        /// Creates one instance from the clicked type entry and inserts it at the index. It throws
        /// ArgumentException when the entry has no type, when the type has no parameterless
        /// constructor (checked even when an Editor creates instances), or when nothing is created.
        /// </summary>
        private void InsertNewField(object sender, int index)
        {
            //5.新しいインスタンス
            FieldToolStripMenuItem<T> fieldMenu = sender as FieldToolStripMenuItem<T>;

            if (fieldMenu == null || fieldMenu.FieldTypeItem == null || fieldMenu.FieldTypeItem.Type == null)
            {
                throw new ArgumentException("No menu item.");
            }

            if (fieldMenu.FieldTypeItem.Type.GetConstructor(new Type[0]) == null)
            {
                throw new ArgumentException("No default constructor.");
            }

            T newField = CreateNewFrom(fieldMenu.FieldTypeItem);

            if (newField == null)
            {
                throw new ArgumentException("No item is created.");
            }

            // The insert still raises the cancellable Changing event, so a handler can discard the
            // new instance.
            InsertNewFields(sender, new T[] { newField }, index);
        }
        #endregion helpers
    }
}
