using GrapeCity.Win.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using FrameworkViews = GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [ToolboxBitmap(typeof(GcListBox), "GcListBox.png")]
    [ToolboxItem(true)]
    [DefaultProperty("Items")]
    [DefaultEvent("SelectedIndexChanged")]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.ListDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListBoxControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor))]
    [SRDescription("ToolboxItemDescription.GcListBox")]
    internal partial class GcListBox : GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase, ISupportInitialize
    {
        #region フィールド
        private ListFrame _listFrame = new ListFrame();
        private ListScrollableContainer _scorllableContainer = new ListScrollableContainer();
        private Sandbox _sandbox = new Sandbox();
        private ListRender _listRender = new ListRender();
        private ListData _listData = new ListData();
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        private ListController _listController;
        private SelectedItemCollection _selectedItems;
        private SelectedIndexCollection _selectedIndices;
        private int _valueSubItemIndex;
        private bool _isLeftButton;
        private ListItem? _selectedListItem;
        #endregion

        #region コンストラクタ
        public GcListBox()
        {
            this.Initialize();
            //Spread にコントロール作成イベントを送信する
            ImEvent.RaiseGcControlCreated(this);
        }
        #endregion

        #region メソッド(デザイナ)
        internal object Clone()
        {
            return this.MemberwiseClone();
        }

        private void Initialize()
        {
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.Opaque |
                ControlStyles.Selectable |
                ControlStyles.AllPaintingInWmPaint,
                true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer,
                false);

            _sandbox.Module = _listData;
            _sandbox.View = _listRender;
            _listController = new ListController(this.ListRender);
            _sandbox.Controller = _listController;

            _scorllableContainer.AssignContent(_sandbox);
            _listFrame.AssignClientControl(_scorllableContainer);

            _listFrame.Enabled = this.Enabled;

            ((FrameworkViews.IElement)this).Children.Add(_listFrame);
            ListData.BindingData.ListBindingManager.GetControlBindingContext = delegate()
            {
                return this.BindingContext;
            };

            this.BackColor = SystemColors.Window;
            this.ForeColor = SystemColors.WindowText;
            ((FrameworkViews.IElementContainer)this).Keyboard.FocusedElement = _sandbox;
            ((FrameworkViews.IElementContainer)this).Ime.ImeMode = ImeMode.Inherit;

            this.RegisterEvents();
        }

        internal GcListBox(object dummy1, object dummy2)
        {
            bool isAuthorized = GrapeCity.Win.Core.CodeAccessAuthorization.IsAuthorizationAssembly(System.Reflection.Assembly.GetCallingAssembly());
            if (!isAuthorized)
            {
                throw new System.Security.Authentication.AuthenticationException();
            }
            this.Initialize();
        }

        /// <summary>
        /// Dispose メソッド
        /// </summary>
        /// <param name="disposing">アンマネージリソースおよびマネージリソースを破棄する場合は true。アンマネージリソースだけを破棄する場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Columns.Dispose();
                SelectedListItem = null;
                Debug.Assert(_listController != null);
                if (_listController != null)
                {
                    _listController.Dispose();
                }
                Debug.Assert(_listFrame != null);
                if (_listFrame != null)
                {
                    _listFrame.Dispose();
                }
                Debug.Assert(_sandbox != null);
                if (_sandbox != null)
                {
                    _sandbox.Dispose();
                }
                Debug.Assert(_scorllableContainer != null);
                if (_scorllableContainer != null)
                {
                    _scorllableContainer.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        internal ListRender ListRender
        {
            get { return _listRender; }
        }

        internal ListData ListData
        {
            get { return _listData; }
        }

        internal ListScrollableContainer ScrollableContainer
        {
            get { return _scorllableContainer; }
        }
        internal ListFrame ListFrame
        {
            get { return _listFrame; }
        }

        /// <summary>
        /// 現在表示しているアイテム数を取得します。
        /// </summary>
        internal int VisibleItemCount
        {
            get { return ListData.VisibleItemCount; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced),
        DefaultValue(true)]
        [Browsable(false)]
        public bool AutoGenerateColumns
        {
            get
            {
                return this.ListData.BindingData.AutoGenerateColumns;
            }
            set
            {
                if (value != this.AutoGenerateColumns)
                {
                    this.ListData.BindingData.AutoGenerateColumns = value;
                    this.OnAutoGenerateColumnsChanged(EventArgs.Empty);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        public event EventHandler AutoGenerateColumnsChanged
        {
            add
            {
                if (value != null)
                {
                    Events.AddHandler(AutoGenerateColumnsChangedEventKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(AutoGenerateColumnsChangedEventKey, value);
                }
            }
        }

        protected virtual void OnAutoGenerateColumnsChanged(EventArgs e)
        {
            if (this.AutoGenerateColumns && this.DataSource != null)
            {
                this.ListData.BindingData.PerformDataBinding();
            }
            EventHandler handler = Events[AutoGenerateColumnsChangedEventKey] as EventHandler;
            if (handler != null) handler(this, e);
         }

        #region ListSkin
        /// <summary>
        /// リストのスキンを取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ListSkin")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListSkin ListSkin
        {
            get
            {
                return ListRender.CustomListSkin;
            }
            set
            {
                if (this.ListSkin != value)
                {
                    ListRender.CustomListSkin = value;
                    ChangedScrollBarTheme();
                    Refresh();
                }
            }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("List.FlatStyle")]
        [DefaultValue(FlatStyle.Standard)]
        public FlatStyle FlatStyle
        {
            get
            {
                return ListRender.FlatStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyle), value)) {
                    throw new InvalidEnumArgumentException(
                        "value", (int)value, typeof(FlatStyle));
                }
                if (ListRender.FlatStyle != value)
                {
                    ListRender.FlatStyle = value;
                    ChangedScrollBarTheme();
                    SyncBorderStyle();
                    SyncUITheme();
                    Refresh();
                }
            }
        }

        #endregion ListSkin

        #region オーバーライド、隠蔽
        /// <summary>
        /// アクセシビリティオブジェクトのインスタンスを作成します。
        /// </summary>
        /// <returns></returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GcListBoxAccessibleObject(this);
        }

        /// <summary>コントロールの作成に必要な情報を含む CreateParams オブジェクトを取得します。
        /// </summary>
        /// <returns>コントロールの作成時に使用する初期化パラメータを含む CreateParams。
        /// </returns>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= 0x40 | 0x1;
                switch (this.SelectionMode)
                {
                    case SelectionMode.None:
                        cp.Style |= 0x00004000;
                        break;
                    case SelectionMode.One:
                        break;
                    case SelectionMode.MultiSimple:
                        cp.Style |= 0x0008;
                        break;
                    case SelectionMode.MultiExtended:
                        cp.Style |= 0x00000800;
                        break;
                }
                return cp;
            }
        }
        /// <summary>
        /// データソースが変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("List.DataSourceChanged")]
        public event EventHandler DataSourceChanged
        {
            add { base.Events.AddHandler(DataSourceChangedEventKey, value); }
            remove { base.Events.RemoveHandler(DataSourceChangedEventKey, value); }
        }

        /// <summary>
        /// 選択されているアイテムのインデックスが変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("List.SelectedIndexChanged")]
        public event EventHandler SelectedIndexChanged
        {
            add { Events.AddHandler(SelectedIndexChangedEventKey, value); }
            remove { Events.RemoveHandler(SelectedIndexChangedEventKey, value); }
        }
        /// <summary>
        /// アイテムの状態が変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("List.ItemCheck")]
        public event ItemCheckEventHandler ItemCheck
        {
            add { Events.AddHandler(ItemCheckEventKey, value); }
            remove { Events.RemoveHandler(ItemCheckEventKey, value); }
        }

        /// <summary>
        /// DataPropertyNameが変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("List.DataPropertyNameChanged")]
        public event EventHandler DataPropertyNameChanged
        {
            add { Events.AddHandler(DataPropertyNameChangedEventKey, value); }
            remove { Events.RemoveHandler(DataPropertyNameChangedEventKey, value); }
        }
        /// <summary>
        /// DataMemberが変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("List.DataMemberChanged")]
        public event EventHandler DataMemberChanged
        {
            add { Events.AddHandler(DataMemberChangedEventKey, value); }
            remove { Events.RemoveHandler(DataMemberChangedEventKey, value); }
        }

        /// <summary>
        /// 列のコレクションを取得します。
        /// </summary>
        [SRCategory("Category.Data")]
        [SRDescription("List.Columns")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListColumnCollection Columns
        {
            get
            {
                return ListData.Columns;
            }
        }

        /// <summary>
        /// アイテムのコレクションを取得します。
        /// </summary>
        [MergableProperty(false)]
        [SRCategory("Category.Data")]
        [SRDescription("List.Items")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public ListItemCollection Items
        {
            get
            {
                return ListData.Items;
            }
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// バインドするアイテムの基になるデータソースを取得、設定します。
        /// </summary>
        [DefaultValue((string)null)]
        [SRCategory("Category.Data")]
        [SRDescription("List.DataSource")]
        [AttributeProvider(typeof(IListSource))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public object DataSource
        {
            get
            {
                return ListData.BindingData.DataSource;
            }
            set
            {
                ListData.BindingData.DataSource = value;
            }
        }
        /// <summary>
        /// DataSource プロパティに設定された DataTable や DataSet 内のテーブルを示す値を取得、設定します。
        /// </summary>
        [DefaultValue("")]
        [SRCategory("Category.Data")]
        [SRDescription("List.DataMember")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string DataMember
        {
            get
            {
                return ListData.BindingData.DataMember;
            }
            set
            {
                ListData.BindingData.DataMember = value;
            }
        }

        /// <summary>
        /// アイテムに表示する画像を格納する <see cref="ImageList"/> を取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.ImageList")]
        [DefaultValue(null)]
        public ImageList ImageList
        {
            get
            {
                return ListData.ImageList;
            }
            set
            {
                ListData.ImageList = value;
            }
        }

        /// <summary>
        ///  border style を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.BorderStyle")]
        [DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                {
                    throw new InvalidEnumArgumentException(
                        "value", (int)value, typeof(BorderStyle));
                }
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    OnBorderStyleChanged(EventArgs.Empty);
                    SyncBorderStyle();
                }
            }
        }
        /// <summary>
        ///  overflow tip を表示するかどうかを取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ShowOverflowTip")]
        [DefaultValue(false)]
        public bool ShowOverflowTip
        {
            get
            {
                return ListData.ShowOverflowTip;
            }
            set
            {
                ListData.ShowOverflowTip = value;
            }
        }

        /// <summary>
        /// アイテムのチップを表示するかどうかを示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ShowItemTip")]
        [DefaultValue(false)]
        public bool ShowItemTip
        {
            get
            {
                return ListData.ShowItemTip;
            }
            set
            {
                ListData.ShowItemTip = value;
            }
        }

        /// <summary>
        /// 列構造が設定されていない場合のデフォルトの列を示す値を取得、設定します。
        /// </summary>
        [MergableProperty(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("List.DefaultColumn")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DefaultListColumn DefaultColumn
        {
            get
            {
                return ListData.DefaultColumn;
            }
            set
            {
                ListData.DefaultColumn = value;
            }
        }

        /// <summary>
        /// 選択 / 非選択アイテムのグラデーション効果を示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.GradientEffect")]
        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            get
            {
                return ListData.GradientEffect;
            }
            set
            {
                ListData.GradientEffect = value;
            }
        }

        /// <summary>
        ///アイテムの値から文字を作成する際のパターンを格納している <see cref="ItemTemplateCollection"/> を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ItemTemplates")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemTemplateCollection ItemTemplates
        {
            get
            {
                return ListData.ItemTemplates;
            }
            set
            {
                ListData.ItemTemplates = value;
            }
        }

        /// <summary>
        /// アイテム間の水平、垂直方向の線を示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ListGridLines")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListGridLineEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public ListGridLines GridLines
        {
            get
            {
                return ListData.GridLines;
            }
            set
            {
                ListData.GridLines = value;
            }
        }

        /// <summary>
        /// スクロールバーの表示形式を示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.ScrollBarMode")]
        [DefaultValue(ScrollBarMode.Automatic)]
        public ScrollBarMode ScrollBarMode
        {
            get
            {
                return _scorllableContainer.ScrollBarMode;
            }
            set
            {
                _scorllableContainer.ScrollBarMode = value;
            }
        }

        /// <summary>
        /// 表示するスクロールバーを示す値を取得、設定します。
        /// </summary>
        [DefaultValue(ScrollBars.Both)]
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ScrollBars")]
        public System.Windows.Forms.ScrollBars ScrollBars
        {
            get
            {
                return _scorllableContainer.ScrollBars;
            }
            set
            {
                _scorllableContainer.ScrollBars = value;
            }
        }

        /// <summary>
        /// アイテムが選択される方法を示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.SelectionMode")]
        [DefaultValue(SelectionMode.One)]
        public System.Windows.Forms.SelectionMode SelectionMode
        {
            get
            {
                return ListData.ListSelector.SelectionMode;
            }
            set
            {
                if (value != ListData.ListSelector.SelectionMode)
                {
                    ListData.ListSelector.SelectionMode = value;
                    this.RecreateHandle();
                }
            }
        }

        /// <summary>
        /// ソートするときに、ソートの基準となる列のインデックスを取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.SortColumnIndex")]
        [DefaultValue(-1)]
        public int SortColumnIndex
        {
            get { return this.ListData.SortColumnIndex; }
            set { this.ListData.SortColumnIndex = value; }
        }

        /// <summary>
        /// 現在選択されているアイテムを示す値を取得、設定します。
        /// </summary>
        /// <remarks>
        /// 複数のアイテムが選択されている場合は SelectedIndices
        /// プロパティを使用することをお勧めします。
        /// </remarks>
        [SRDescription("List.SelectedItem")]
        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListItem SelectedItem
        {
            get
            {
                if (this.SelectedIndex == -1)
                {
                    return null;
                }
                return this.Items[this.SelectedIndex];
            }
            set
            {
                if (value == null)
                {
                    this.SelectedIndex = -1;
                }
                else
                {
                    int index = this.Items.IndexOf(value);
                    if (index != -1)
                    {
                        this.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// SelectionMode プロパティが One または MultiSimple、
        /// SelectionMode.MultiExtended に設定されている場合に現在選択されているアイテムのインデックスを取得、
        /// または最初に選択されているアイテムのインデックスを取得します。
        /// </summary>
        [Browsable(false)]
        [DefaultValue(-1)]
        [SRDescription("List.SelectedIndex")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return ListData.ListSelector.SelectedIndex; }
            set
            {
                if (this.SelectionMode == SelectionMode.None)
                {
                    throw new InvalidOperationException(SR.GetString("GcListBox.SelectedIndex"));
                }
                ListData.ListSelector.SelectedIndex = value;
            }
        }

        /// <summary>
        /// 選択されているアイテムのコレクションを取得します。
        /// </summary>
        [Browsable(false)]
        [SRDescription("List.SelectedItems")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelectedItemCollection SelectedItems
        {
            get
            {
                if (this._selectedItems == null)
                {
                    this._selectedItems = new SelectedItemCollection(ListData.ListSelector.SelectedItems);
                }
                return this._selectedItems;
            }
        }

        /// <summary>
        ///  現在選択されているインデックスを含む整数のコレクションを取得します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("List.SelectedIndices")]
        public SelectedIndexCollection SelectedIndices
        {
            get
            {
                if (this._selectedIndices == null)
                {
                    this._selectedIndices = new SelectedIndexCollection(ListData.ListSelector.SelectedIndices);
                }
                return this._selectedIndices;
            }
        }

        /// <summary>
        /// 表示領域の一番上に表示されているアイテムのインデックスを取得、設定します。
        /// </summary>
        [SRDescription("List.TopIndex")]
        [DefaultValue(-1)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopIndex
        {
            get { return ListRender.TopIndex; }
            set
            {
                ListRender.ScrollToTop(value);
            }
        }
        #endregion プロパティ

        #region オーバーライド、隠蔽
        /// <summary>
        /// 既定のサイズを取得します。
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(120, 96); }
        }

        /// <summary>
        /// 入力フォーカスを保持しているかどうかを示す値を取得します。
        /// </summary>
        public override bool Focused
        {
            get { return base.Focused; }
        }

        /// <summary>
        /// 背景色を取得、設定します。
        /// </summary>
        [DefaultValue(typeof(Color), "Window")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (ListData != null)
                {
                    ListData.BackColor = value;
                }
                base.BackColor = ListData.BackColor;
            }
        }

        /// <summary>
        /// テキストの色を取得、設定します。
        /// </summary>
        [DefaultValue(typeof(Color), "WindowText")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (value.IsEmpty)
                {
                    value = SystemColors.WindowText;
                }
                base.ForeColor = value;
                if (ListData != null)
                {
                    ListData.ForeColor = value;
                }
            }
        }

        /// <summary>
        /// 背景画像を取得、設定します。
        /// </summary>
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set
            {
                value = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageRender.NormalizeMultipleFrameImage(value);
                base.BackgroundImage = value;
                if (ListData != null)
                {
                    ListData.BackgroundImage = value;
                }
            }
        }

        /// <summary>
        /// 背景画像のレイアウトを取得、設定します。
        /// </summary>
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set
            {
                base.BackgroundImageLayout = value;
                if (ListData != null)
                {
                    ListData.BackgroundImageLayout = value;
                }
            }
        }

        #endregion オーバーライド、隠蔽

        /// <summary>
        /// 一重線の枠線の色を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.SingleBorderColor")]
        [DefaultValue(typeof(Color), "WindowFrame")]
        public Color SingleBorderColor
        {
            get
            {
                return ListFrame.ListBorder.SingleBorderColor;
            }
            set
            {
                if (ListFrame != null)
                {
                    ListFrame.ListBorder.SingleBorderColor = value;
                }
            }
        }

        /// <summary>
        /// ステータスバーに表示されるテキストの元になる値を持つSubItemのインデックスを取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.DescriptionSubItemIndex")]
        [DefaultValue(0)]
        public int DescriptionSubItemIndex
        {
            get
            {
                return ListData.DescriptionSubItemIndex;
            }
            set
            {
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException(
                        "DescriptionSubItemIndex",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "DescriptionSubItemIndex", value, -1));
                }
                if (ListData != null)
                {
                    ListData.DescriptionSubItemIndex = value;
                }
            }
        }
        /// <summary>
        /// チェックされているアイテムのインデックスのコレクションを取得します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("List.CheckedIndices")]
        public CheckedIndexCollection CheckedIndices
        {
            get
            {
                return ListData.CheckedIndices;
            }
        }
        /// <summary>
        /// チェックされているアイテムのコレクションを取得します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("List.CheckedItems")]
        public CheckedItemCollection CheckedItems
        {
            get
            {
                return ListData.CheckedItems;
            }
        }


        /// <summary>
        /// サンドボックスを取得します。
        /// </summary>
        internal Sandbox Sandbox
        {
            get
            {
                return _sandbox;
            }
        }

        #region プロパティ(再メタ化)
        #region Padding
        /// <summary>
        /// 子項目と、クライアント領域との間に入るスペースを取得、設定します。
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }
        #endregion Padding

        #endregion プロパティ(再メタ化)

        #region メソッド
        /// <summary>
        /// コントロールが適切に配置できる高さと幅を取得します。
        /// </summary>
        /// <param name="proposedSize">推奨されるサイズ</param>
        /// <returns>高さおよび幅</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Rectangle bounds = GetPreferredSizeHelper.GetSpecifiedBounds(this);

            var preferredSize = new Size(bounds.Width, this.PreferredHeight);
            GetPreferredSizeHelper.AdjustPreferredSize(this, ref preferredSize, proposedSize);
            return preferredSize;
        }

        ///<summary>
        ///枠線、ヘッダ、アイテム、スクロールバー、ステータスバーの高さの合計を取得します。
        ///</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("List.PreferredHeight")]
        public int PreferredHeight
        {
            get
            {
                //枠線の高さから計算を始める
                int preferredHeight = ListFrame.ListBorder.BorderSize.Vertical;

                if (this.ListData.ListHeaderPane.Visible)
                {
                    preferredHeight += this.ListData.ListHeaderPane.Height;
                }

                //Itemによって計算が変わる
                foreach (ListItem item in this.Items)
                {
                    preferredHeight += item.Height;
                }

                if (this.ScrollableContainer.IsHorizontalScrollBarShown)
                {
                    preferredHeight += SystemInformation.HorizontalScrollBarHeight;
                }

                if (StatusBar.Visible)
                {
                    preferredHeight += this.ListFrame.StatusBars.Height;
                }
                return preferredHeight;
            }
        }

        #endregion

        /// <summary>
        /// 描画を行う際にマウスカーソルを、
        /// 通常の形状とは異なる、コントロールが描画処理中であることを示す形状に変えるかどうかを示す値を取得、設定します。
        /// </summary>
        [DefaultValue(false)]
        public new bool UseWaitCursor
        {
            get
            {
                return base.UseWaitCursor;
            }
            set
            {
                base.UseWaitCursor = value;
                this.ListRender.UseWaitCursor = value;
            }
        }

        #region ListHeaderPane

        /// <summary>
        /// リストのヘッダを取得します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ListHeaderPane")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListHeaderPane ListHeaderPane
        {
            get
            {
                return this.ListData.ListHeaderPane;
            }
        }
        #endregion ListHeaderpane

        /// <summary>
        /// 選択されているアイテムのテキストを取得、設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string Text
        {
            get
            {
                string s = string.Empty;
                if (this.SelectionMode != SelectionMode.None
                    && this.SelectedItem != null)
                {
                    s = this.ListData.GetShowingTextOfSelectedItem();
                }
                else
                {
                    s = base.Text;
                }
                return s;
            }
            set
            {
                if (this.Text == value)
                {
                    return;
                }
                base.Text = value;

                //文字列とアイテムの値を一致するものがあるかを探す
                if (this.TextSubItemIndex > -1
                    && this.SelectionMode != SelectionMode.None)
                {
                    ListData.TryToMatchStringToItem(value);
                }
            }
        }

        /// <summary>
        /// 編集テキストの基となる値を持つ項目を含む サブアイテムのインデックスを取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.TextSubItemIndex")]
        [DefaultValue(0)]
        public int TextSubItemIndex
        {

            get
            {
                return ListData.TextSubItemIndex;

            }
            set
            {

                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException(
                        "TextSubItemIndex",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "TextSubItemIndex", value, -1));
                }

                if (ListData.TextSubItemIndex != value)
                {
                    ListData.TextSubItemIndex = value;

                    //アイテムの値をサブアイテムの値に一致させ、文字列も一致させる
                    if (value > -1
                        && this.SelectionMode != SelectionMode.None)
                    {
                        ListData.TryToMatchStringToItem(this.Text);
                    }
                }
            }
        }

        #region DisabledItemStyle

        /// <summary>
        /// 使用不可の項目のスタイルを示す値を取得します。
        /// </summary>
        [SRCategory("Category.Style")]
        [SRDescription("List.DisabledItemStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle DisabledItemStyle
        {
            get
            {
                return ListData.DisabledItemStyle;
            }
        }

        #endregion DisabledItemStyle


        #region SelectedItemStyle

        /// <summary>
        /// 選択された項目のスタイルを示す値を取得します。
        /// </summary>
        [SRCategory("Category.Style")]
        [SRDescription("List.SelectedItemStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle SelectedItemStyle
        {
            get
            {
                return ListData.SelectedItemStyle;
            }
        }

        #endregion SelectedItemStyle

        #region CheckOnClick

        /// <summary>
        /// チェックボックスの ON ／ OFF 切り替え方法を示す値を取得、設定します。
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("List.CheckOnClick")]
        public bool CheckOnClick
        {
            get
            {
                return ListData.CheckOnClick;
            }
            set
            {
                if (this.CheckOnClick != value)
                {
                    ListData.CheckOnClick = value;
                }

            }

        }

        #endregion CheckOnClick

        #region ThreeDCheckBoxes

        /// <summary>
        /// チェックボックスを 3D 表示にするかどうかを示す値を取得、設定します。
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ThreeDCheckBoxes")]
        public bool ThreeDCheckBoxes
        {
            get
            {
                return ListData.ThreeDCheckBoxes;
            }
            set
            {
                if (this.ThreeDCheckBoxes != value)
                {
                    ListData.ThreeDCheckBoxes = value;
                }

            }

        }

        #endregion ThreeDCheckBoxes

        #region ShowCheckBox

        /// <summary>
        /// リスト内の項目に表示されるチェック ボックスを表示するかどうか示す値を取得、設定します。
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("List.ShowCheckBox")]
        public bool ShowCheckBox
        {
            get
            {
                return ListData.ShowCheckBox;
            }
            set
            {
                if (this.ShowCheckBox != value)
                {
                    ListData.ShowCheckBox = value;
                }

            }

        }

        #endregion ShowCheckBox

        #region ItemImageAlign
        /// <summary>
        /// 画像の配置位置を示す値を取得、設定します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("ListItemImage.Align")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment ItemImageAlign
        {
            get
            {
                return this.ListData.ItemImageAlign;
            }
            set
            {
                if (!Enum.IsDefined(typeof(HorizontalAlignment), value))
                {
                    throw new InvalidEnumArgumentException(
                        "value", (int)value, typeof(HorizontalAlignment));
                }
                if (this.ItemImageAlign != value)
                {
                    this.ListData.ItemImageAlign = value;
                }
            }

        }

        #endregion ItemImageAlign

        #region ItemImageWidth
        /// <summary>
        /// 画像の領域の横幅を取得、設定します。
        /// </summary>
        [DefaultValue(16)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ListItemImage.Width")]
        public int ItemImageWidth
        {
            get
            {
                return this.ListData.ItemImageWidth;
            }
            set
            {
                //0未満は不正値
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        "ItemImageWidth",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "ItemImageWidth", value, 0));
                }
                //画像の横幅の制限を超える値が入力された場合は上限値に上書き
                if (value > 32767)
                {
                    value = 32767;
                }

                if (this.ItemImageWidth != value)
                {
                    this.ListData.ItemImageWidth = value;
                }
            }
        }
        #endregion ItemImageWidth

        #region ShowItemImage

        /// <summary>
        /// リストボックスに表示される項目の画像を表示するかどうかを取得、設定します。
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ListItemImage.Visible")]
        public bool ShowItemImage
        {
            get
            {
                return ListData.ShowItemImage;
            }
            set
            {
                if (this.ShowItemImage != value)
                {
                    this.ListData.ShowItemImage = value;
                }
            }

        }

        #endregion ShowItemImage

        #region StatusBar

        /// <summary>
        ///  ステータスバーを取得します。
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("List.StatusBar")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StatusBar StatusBar
        {
            get
            {
                return ListFrame.StatusBar;
            }
        }
        #endregion StatusBar
        #region RightToLeft
        /// <summary>
        /// テキストの表示方向を左から右にするか、右から左にするかを示す値を取得、設定します。
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }
        #endregion

        #region RightToLeftChanged
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public event EventHandler RightToLeftChanged
        {
            add { base.RightToLeftChanged += value; }
            remove { base.RightToLeftChanged -= value; }
        }
        #endregion

        #region PaddingChanged
        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public event EventHandler PaddingChanged
        {
            add { base.PaddingChanged += value; }
            remove { base.PaddingChanged -= value; }
        }
        #endregion

        #region AboutBox
        public void AboutBox()
        {
            SplashForm splash = new SplashForm();
            splash.ShowDialog();
        }
        #endregion

        #region BeginUpdate
        /// <summary>
        /// EndUpdate を呼び出すまで、コントロールの描画処理を抑止します。
        /// 大量データ・アイテム追加処理時のパフォーマンス向上に使います。
        /// </summary>
        public void BeginUpdate()
        {
            if (_updateCounter == 0)
            {
                ListData.IsNeedUpdate = false;
                if (IsHandleCreated)
                {
                    UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WM_SETREDRAW, new IntPtr(0), new IntPtr(0));
                }
                this.ListRender.ClearScrollToCache();
            }
            this._updateCounter++;
            ListData.SuspendLayout();
        }
        #endregion BeginUpdate

        #region EndUpdate
        /// <summary>
        /// BeginUpdate メソッド (大量データ・ アイテム追加処理時のパフォーマンス向上に使います)を
        /// 呼び出したあとに EndUpdate を呼び出して、リストボックスの再描画を開始する。
        /// </summary>
        public void EndUpdate()
        {

            _updateCounter--;
            if (_updateCounter < 0)
            {
                _updateCounter = 0;
            }
            ListData.ResumeLayout();


            if (_updateCounter == 0)
            {
                if (ListData.IsBinding)
                {
                    //リストボックスがデータバインディングされている場合は

                    //ヘッダーの値をセットしセットにより列のサイズを計算する
                    ListData.PerformLayoutForDataBinding();
                }
                else
                {

                    ListData.PerformLayout();
                }


                ListData.IsNeedUpdate = true;

                ListRender.ScrollToCachedItem();

                if (IsHandleCreated)
                {
                    UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WM_SETREDRAW, new IntPtr(-1), new IntPtr(0));
                    Refresh();
                }
            }
        }
        #endregion EndUpdate

        #region FindObject(object obj)

        /// <summary>
        /// テキスト部分に検索語である obj の値と一致する項目を検索します。
        /// </summary>
        /// <param name="obj">検索するテキスト</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値の全て</returns>
        public MatchedListItemCollection FindObject(object obj, int findTargetColumnIndex)
        {
            return ListData.Items.FindAllObject(obj, findTargetColumnIndex);
        }
        #endregion

        #region FindObject(string s, int startIndex)
        /// <summary>
        /// 指定した開始インデックスから始まるテキスト部分にて指定の文字列値と一致する最初の項目を検索し、
        /// 一致した最初の項目のインデックスを検索します。
        /// </summary>
        /// <param name="obj">検索するテキスト</param>
        /// <param name="startIndex">検索を開始する項目のインデックス</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値のindex</returns>
        public int FindObject(object obj, int startIndex, int findTargetColumnIndex)
        {
            return ListData.Items.FindObject(obj, startIndex, findTargetColumnIndex);
        }
        #endregion

        #region FindString(string s)
        /// <summary>
        /// テキスト部分に検索語の文字列である s で始まる項目を検索します
        /// </summary>
        /// <param name="s">検索するテキスト</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値の全て</returns>
        public MatchedListItemCollection FindString(string s, int findTargetColumnIndex)
        {
            return ListData.Items.FindAllString(s, findTargetColumnIndex);
        }
        #endregion

        #region FindString(string s, int startIndex)
        /// <summary>
        /// 指定した開始インデックスから始まるテキスト部分にて指定の文字列値で始まる最初の項目を検索し、
        /// 一致した最初の項目のインデックスを検索します。
        /// </summary>
        /// <param name="s">検索するテキスト</param>
        /// <param name="startIndex">検索を開始する項目のインデックス</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値のindex</returns>

        public int FindString(string s, int startIndex, int findTargetColumnIndex)

        {
            return ListData.Items.FindString(s, startIndex, findTargetColumnIndex);
        }
        #endregion

        #region FindStringExact(string s)
        /// <summary>
        /// テキスト部分に検索語の文字列である s の完全一致する項目を検索します
        /// </summary>
        /// <param name="s">検索するテキスト</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値の全て</returns>
        public MatchedListItemCollection FindStringExact(string s, int findTargetColumnIndex)
        {
            return ListData.Items.FindAllStringExact(s, findTargetColumnIndex);
        }
        #endregion

        #region FindStringExact(string s, int startIndex)
        /// <summary>
        /// 指定した開始インデックスから始まるテキスト部分にて指定の文字列値と完全一致する最初の項目を検索し、
        /// 一致した最初の項目のインデックスを検索します。
        /// </summary>
        /// <param name="s">検索するテキスト</param>
        /// <param name="startIndex">検索を開始する項目のインデックス</param>
        /// <param name="findTargetColumnIndex">検索対象のindex</param>
        /// <returns>検索でヒットした値のindex</returns>
        public int FindStringExact(string s, int startIndex, int findTargetColumnIndex)
        {
            return ListData.Items.FindStringExact(s, startIndex, findTargetColumnIndex);
        }
        #endregion

        #region ClearSelected
        /// <summary>
        /// 現在のすべての選択をクリアします。
        /// </summary>
        public void ClearSelected()
        {
            ListData.ListSelector.ClearSelected();
        }
        #endregion

        #region GetSelected
        /// <summary>
        /// 指定されたインデックスの項目が現在選択されているかどうかを示す値を
        /// 返します。
        /// </summary>
        /// <param name="index">項目の 0 から始まるインデックス。
        /// </param>
        /// <returns>現在選択されている場合は true。それ以外の場合は false。
        /// </returns>
        public bool GetSelected(int index)
        {
            return ListData.IsSelected(index);
        }
        #endregion

        #region SetSelected
        /// <summary>
        /// 現在選択されている項目とは無関係に、特定のインデックスにある項目を
        /// value に基づいて選択します。
        /// </summary>
        /// <param name="index">選択する項目の 0 から始まるインデックス。
        /// </param>
        /// <param name="value">true の場合、インデックスの項目を選択します。
        /// それ以外の場合、項目の選択を解除します。
        /// </param>
        public void SetSelected(int index, bool value)
        {
            if (index < 0 || index >= this.Items.Count)
            {
                throw new ArgumentOutOfRangeException("index",
                    SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                     "index", index.ToString()));
            }
            if (this.SelectionMode == SelectionMode.None)
            {
                throw new InvalidOperationException(
                    SR.GetString("GcListBox.SetSelected"));
            }
            ListData.ListSelector.SetSelectedByCode(index, value);
        }

        #endregion
        #region IndexFromPoint


        /// <summary>
        /// 指定された位置にあるアイテムを検索します。
        /// </summary>
        /// <param name="p">Point</param> 
        /// <returns>
        /// 指定されたポイントにあるリストの項目のインデックス番号を返します。
        /// 項目がない場合は -1 を返します。
        /// </returns>
        public int IndexFromPoint(Point p)
        {
            ListRender view = ListRender;
            if (view == null)
            {
                return -1;
            }
            Point point = _sandbox.PointToElement(p);
            if (!view.WorkArea.Contains(point))
            {
                return -1;
            }


            point = view.ViewToViewPort(point);
            point = view.ViewPortToLogicView(point);

            return view.PointToItem(point);
        }

        /// <summary>
        /// 指定したアイテムを検索します。
        /// </summary>
        /// <param name="x">指定されたポジションの水平（X） 座標。</param>
        /// <param name="y">指定されたポジションの垂直（Y） 座標。</param>
        /// <returns>
        /// 指定したポジションにある項目のインデックス。 指定したポジションにあるアイテムがない場合は -1 を返します。
        /// </returns>
        public int IndexFromPoint(int x, int y)
        {
            return IndexFromPoint(new Point(x, y));
        }
        #endregion IndexFromPoint
        #region Sort

        /// <summary>
        /// 指定された列インデックスでソートします。
        /// </summary>
        /// <param name="sortColumnIndex">列インデックス</param>
        /// <param name="sortOrder">ソート順</param>
        public void Sort(int sortColumnIndex, SortOrder sortOrder)
        {
            if (sortColumnIndex < 0
                || sortColumnIndex >= this.Columns.Count)
            {
                throw new ArgumentOutOfRangeException(
                    "sortColumnIndex",
                    SR.GetString(
                        "ArgumentOutOfRangeException.InvalidArgument",
                        "sortColumnIndex", sortColumnIndex.ToString()));
            }
            this.Columns[sortColumnIndex].Sort(sortOrder, null);
        }



        #endregion Sort
        #region IsInputChar

        /// <summary>
        /// すべての文字を入力文字として扱います。
        /// </summary>
        /// <param name="charCode">判定する文字。</param>
        /// <returns>常に true</returns>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }


        /// <summary>
        /// 要素のメッセージディスパッチの順序を取得します。
        /// </summary>
        /// <param name="elementMessage"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed override FrameworkViews.ElementMessageDispatchOrder GetElementMessageDispatchOrder(FrameworkViews.ElementMessage elementMessage)
        {
            if (FrameworkViews.MouseDevice.IsMouseMessage(elementMessage))
            {
                if (elementMessage == FrameworkViews.MouseDevice.MouseEnterMessage)
                {
                    return FrameworkViews.ElementMessageDispatchOrder.AfterContainer;
                }
            }
            else if (elementMessage == FrameworkViews.KeyboardDevice.KeyDownMessage
                || elementMessage == FrameworkViews.KeyboardDevice.KeyPressMessage
                || elementMessage == FrameworkViews.KeyboardDevice.GotFocusMessage)
            {
                return FrameworkViews.ElementMessageDispatchOrder.AfterContainer;
            }
            return base.GetElementMessageDispatchOrder(elementMessage);
        }

        /// <summary>
        /// 指定したキーが入力キーであるかどうかを判断します。
        /// </summary>
        /// <param name="keyData">Keys の値の 1 種。</param> 
        /// <returns>指定したキーが入力キーである場合は true。
        /// それ以外の場合は false。</returns> 
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Tab)
            {
                // Tabキー押下時に、次のコントロールへのフォーカスを移動する。
                return false;
            }
            else if ((keyData & Keys.KeyCode) == Keys.Enter || (keyData & Keys.KeyCode) == Keys.Escape)
            {
                return false;
            }
            return true;
        }
        #endregion IsInputChar
        #region OnBindingContextChanged

        protected override void OnBindingContextChanged(EventArgs e)
        {
            ListData.BindingData.ListBindingManager.UpdateCurrencyManager();
            base.OnBindingContextChanged(e);
        }
        #endregion OnBindingContextChanged

        #region OnSizeChanged



        /// <summary>
        /// コントロールサイズを表示域のサイズに同期する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            ListFrame.Size = this.ClientRectangle.Size;
            base.OnSizeChanged(e);
        }
        #endregion OnSizeChanged

        #region OnEnabledChanged
        /// <summary>
        /// 使用可能設定の変更
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            ScrollableContainer.Enabled = this.Enabled;
            _listRender.Enabled = this.Enabled;
            _listFrame.Enabled = this.Enabled;
            base.OnEnabledChanged(e);
        }
        #endregion OnEnabledChanged
        #region OnGotFocus

        /// <summary>
        /// フォーカスを受け取った時に発生
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            ListData.Focused = true;
            ListData.ListSelector.GotFocus();
            base.OnGotFocus(e);
        }
        #endregion OnGotFocus

        #region OnLostFocus
        /// <summary>
        /// フォーカス喪失時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            ListData.Focused = false;
            ListData.ListSelector.LostFocus();
            base.OnLostFocus(e);
        }
        #endregion OnLostFocus

        #region EventArg付Click,DoubleClick

        /// <summary>
        /// ポイントが非クライアント領域上にあるかどうかを判定し、判定値を返す。
        /// </summary>
        /// <param name="point">判定する座標</param>
        /// <returns>非クライアント領域であれば true, それ以外は false</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed override bool NonclientHitTest(System.Drawing.Point point)
        {
            if (!ClientRectangle.Contains(point))
            {
                return false;
            }

            return _listController.IsNC(_sandbox.PointToElement(point));
        }


        protected override void OnClick(EventArgs e)
        {
            if (_isLeftButton)
            {
                base.OnClick(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (_isLeftButton)
            {
                base.OnDoubleClick(e);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            ListData.Font = this.Font;
            base.OnFontChanged(e);
        }
        #endregion

        #region OnNonclientMouseMove

        internal override void OnNonclientMouseMove(MouseEventArgs e)
        {
            base.OnNonclientMouseMove(e);
            _listController.ProcessNCMouseMove(_sandbox.PointToElement(PointToClient(e.Location)), Cursor);
        }
        #endregion OnNonclientMouseMove
        internal override void OnContextMenuPopup(FrameworkViews.Windows.ContextMenuPopupEventArgs e)
        {
            base.OnContextMenuPopup(e);

            if (!e.Handled && !e.IsKeyBoardActivated && this.NonclientHitTest(e.Location))
            {
                var element = FrameworkViews.Visual.HitTest(this, e.Location);

                if (element is FrameworkViews.Controls.ScrollBar || element is FrameworkViews.Controls.ScrollBar.ArrowButton)
                {
                    e.Handled = false;
                    return;

                }

                e.Handled = true;

            }

        }
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case (int)WindowsMessage.WM_LBUTTONUP:
                case (int)WindowsMessage.WM_LBUTTONDBLCLK:
                    _isLeftButton = true;
                    base.WndProc(ref m);
                    _isLeftButton = false;
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #region Local Method

        private void SyncBorderStyle()
        {
            this.ListFrame.ListBorder.BorderStyle = this.BorderStyle;
        }

        private void SyncUITheme()
        {
            switch (this.FlatStyle)
            {
                case FlatStyle.Flat:
                    this.ListFrame.ListBorder.UITheme = new FrameworkViews.FlatUITheme();
                    break;
                case FlatStyle.Popup:

                    this.ListFrame.ListBorder.UITheme = new FrameworkViews.PopupUITheme();
                    break;
                case FlatStyle.Standard:
                    if (Application.RenderWithVisualStyles
                        && (Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled
                            || Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAreaEnabled))
                    {
                        this.ListFrame.ListBorder.UITheme = new FrameworkViews.SystemUITheme();
                    }
                    else
                    {
                        this.ListFrame.ListBorder.UITheme = new FrameworkViews.StandardUITheme();
                    }
                    break;
                case FlatStyle.System:
                    this.ListFrame.ListBorder.UITheme = new FrameworkViews.SystemUITheme();
                    break;
            }
        }

        #endregion


        private void RegisterEvents()
        {
            if (this._listController != null)
            {
                _listController.CheckController.ItemCheck += new ItemCheckEventHandler(this.OnItemCheck);
                if (ListData.ListSelector != null)
                {
                    ListData.ListSelector.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
                }
            }
            if (_listData != null)
            {
                this._listData.ItemCheck += new ItemCheckEventHandler(this.OnItemCheck);
                this._listData.DataPropertyNameChanged += new EventHandler(this.OnDataPropertyNameChanged);
                this._listData.UpdateStatusBarText += new EventHandler(this.ListData_UpdateStatusBarText);
                ((INotifyObject)this._listData).ObjectChanged += new ObjectChangedEventHandler(ListData_ObjectChanged);

                if (_listData.BindingData.ListBindingManager != null)
                {
                    this._listData.BindingData.ListBindingManager.DataMemberChanged += new EventHandler(this.OnDataMemberChanged);
                    this._listData.BindingData.ListBindingManager.DataSourceChanged += new EventHandler(this.OnDataSourceChanged);
                }
            }
        }

        private void LogoutEvents()
        {
            if (this._listController != null)
            {
                _listController.CheckController.ItemCheck -= new ItemCheckEventHandler(this.OnItemCheck);
                if (ListData.ListSelector != null)
                {
                    ListData.ListSelector.SelectedIndexChanged -= new EventHandler(this.OnSelectedIndexChanged);
                }
                _listController = null;
            }
            if (_listData != null)
            {
                this._listData.ItemCheck -= new ItemCheckEventHandler(this.OnItemCheck);
                this._listData.DataPropertyNameChanged -= new EventHandler(this.OnDataPropertyNameChanged);
                this._listData.UpdateStatusBarText -= new EventHandler(this.ListData_UpdateStatusBarText);
                ((INotifyObject)this._listData).ObjectChanged -= new ObjectChangedEventHandler(this.ListData_ObjectChanged);
                if (_listData.BindingData.ListBindingManager != null)
                {
                    this._listData.BindingData.ListBindingManager.DataMemberChanged -= new EventHandler(this.OnDataMemberChanged);
                    this._listData.BindingData.ListBindingManager.DataSourceChanged -= new EventHandler(this.OnDataSourceChanged);
                    this._listData.BindingData.ListBindingManager = null;
                }

                _listData = null;
            }
        }
#pragma warning disable CS8622 // パラメーターの型は、ターゲット デリゲートの可能な null 許容性に一致しないため、null 許容性の警告が発生します。
        private void ListData_ObjectChanged(object sender, ObjectChangedEventArgs e)
#pragma warning restore CS8622 // パラメーターの型は、ターゲット デリゲートの可能な null 許容性に一致しないため、null 許容性の警告が発生します。
        {
        }

        private void UpdateStatusText()
        {
            ListItem? fitem = this.ListData.ListSelector.FocusedItem;
            string s = string.Empty;
            if (fitem != null)
            {
                if (string.IsNullOrEmpty(this.DescriptionFormat))
                {
                    int index = this.DescriptionSubItemIndex;
                    SubItemCollection sub = fitem.SubItems;
                    if (ListHelper.CheckIfIndexValid(index, sub))
                    {
                        // Data BindingかつBindingRowIndexが格納されていないなら
                        if (this.ListData.IsBinding && fitem.BindingRowIndex == -1)
                        {
                            fitem.BindingRowIndex = this.Items.IndexOf(fitem);
                        }
                        SubItem sitem = sub[index];
                        if (sitem != null && sitem.Value != null)
                        {
                            s = sitem.Value.ToString();
                        }
                    }
                }
                else
                {
                    // Data BindingかつBindingRowIndexが格納されていないなら
                    if (this.ListData.IsBinding && fitem.BindingRowIndex == -1)
                    {
                        fitem.BindingRowIndex = this.Items.IndexOf(fitem);
                    }
                    s = ComboBaseElement.GetCustomizedText(fitem, ListData.DescriptionFormatNodeList);
                }
                this.StatusBar.Text = s;
            }
            else
            {
                this.StatusBar.Text = s;
            }
        }

        #region ChangedScrollBarTheme
        private void ChangedScrollBarTheme()
        {
            switch (this.FlatStyle)
            {
                case FlatStyle.Flat:
                    this.ScrollableContainer.UITheme = new FrameworkViews.FlatUITheme();
                    this.ListFrame.StatusBars.UITheme = new FrameworkViews.FlatUITheme();
                    break;
                case FlatStyle.Popup:
                    this.ScrollableContainer.UITheme = new FrameworkViews.PopupUITheme();
                    this.ListFrame.StatusBars.UITheme = new FrameworkViews.PopupUITheme();
                    break;
                case FlatStyle.Standard:
                case FlatStyle.System:
                    this.ScrollableContainer.UITheme = FrameworkViews.UITheme.Default;
                    this.ListFrame.StatusBars.UITheme = FrameworkViews.UITheme.Default;
                    break;

            }
        }
        #endregion ChangedScrollBarTheme

        #region ISupportInitialize 実装

        /// <summary>
        ///  デザイナによる初期化の開始を通知します。
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this.BeginUpdate();
        }

        /// <summary>
        ///  デザイナによる初期化の終了を通知します。
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            this.EndUpdate();
        }


        #endregion ISupportInitialize

        protected virtual void OnSelectedIndexChanged(object? sender, EventArgs e)
        {
            EventHandler? handler = (EventHandler)Events[SelectedIndexChangedEventKey];
            if (handler != null) handler(this, e);
            ListData.BindingData.ListBindingManager.SelectedIndex = SelectedIndex;

            int index = this.SelectedIndex;
            this.SelectedListItem = (index == -1) ? null : this.ListData.Items[index];
            this.OnSelectedValueChanged(e);
        }

        protected virtual void OnItemCheck(object? sender, ItemCheckEventArgs e)
        {
            ItemCheckEventHandler? handler
                = (ItemCheckEventHandler)Events[ItemCheckEventKey];
            if (handler != null) handler(this, e);
        }

        private void ListData_UpdateStatusBarText(object? sender, EventArgs e)
        {
            this.UpdateStatusText();
        }
        protected virtual void OnDataPropertyNameChanged(object? sender, EventArgs e)
        {
            EventHandler? handler = (EventHandler)Events[DataPropertyNameChangedEventKey];
            if (handler != null) handler(this, e);
        }
        protected virtual void OnDataMemberChanged(object? sender, EventArgs e)
        {
            EventHandler? handler = (EventHandler)Events[DataMemberChangedEventKey];
            if (handler != null) handler(this, e);
        }

        protected virtual void OnDataSourceChanged(object? sender, EventArgs e)
        {
            EventHandler? handler = (EventHandler)Events[DataSourceChangedEventKey];
            if (handler != null) handler(this, e);
        }

        #region メソッド(デザイナ)
        internal bool ShouldSerializeDefaultColumn()
        {
            return !DefaultColumn.IsDefault();
        }

        internal void ResetDefaultColumn()
        {
            this.DefaultColumn = new DefaultListColumn();
        }

        internal bool ShouldSerializeListHeaderPane()
        {
            return !ListHeaderPane.IsDefault(ListHeaderPane);
        }

        internal void ResetListHeaderPane()
        {
            ListHeaderPane.ResetListHeaderPane(ListHeaderPane);
        }
        internal bool ShouldSerializeGridLines()
        {
            return !ListGridLines.IsDefaule(this.GridLines);
        }

        internal void ResetGridLines()
        {
            this.GridLines = new ListGridLines();
        }

        internal bool ShouldSerializeSelectedItemStyle()
        {
            ItemStyle itemStyle = new ItemStyle(SystemColors.Highlight, SystemColors.HighlightText, true);
            if (this.SelectedItemStyle.BackColor != itemStyle.BackColor
                || this.SelectedItemStyle.ForeColor != itemStyle.ForeColor
                || this.SelectedItemStyle.GradientEffect != itemStyle.GradientEffect)
            {
                return true;
            }
            return false;
        }

        internal void ResetSelectedItemStyle()
        {
            ItemStyle itemStyle = new ItemStyle(SystemColors.Highlight, SystemColors.HighlightText, true);
            this.SelectedItemStyle.BackColor = itemStyle.BackColor;
            this.SelectedItemStyle.ForeColor = itemStyle.ForeColor;
            this.SelectedItemStyle.GradientEffect = itemStyle.GradientEffect;
        }

        internal bool ShouldSerializeDisabledItemStyle()
        {
            ItemStyle itemStyle = new ItemStyle(SystemColors.Control, SystemColors.GrayText, true);
            if (this.DisabledItemStyle.BackColor != itemStyle.BackColor
                || this.DisabledItemStyle.ForeColor != itemStyle.ForeColor
                || this.DisabledItemStyle.GradientEffect != itemStyle.GradientEffect)
            {
                return true;
            }
            return false;
        }

        internal void ResetDisabledItemStyle()
        {
            ItemStyle itemStyle = new ItemStyle(SystemColors.Control, SystemColors.GrayText, true);
            this.DisabledItemStyle.BackColor = itemStyle.BackColor;
            this.DisabledItemStyle.ForeColor = itemStyle.ForeColor;
            this.DisabledItemStyle.GradientEffect = itemStyle.GradientEffect;
        }

        internal bool ShouldSerializeStatusBar()
        {
            if (this.StatusBar.Text.Length > 0
                || this.StatusBar.Visible)
            {
                return true;
            }
            return false;
        }
        internal void ResetStatusBar()
        {
            this.StatusBar.Text = String.Empty;
            this.StatusBar.Visible = false;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            BufferedGraphicsContext context = BufferedGraphicsManager.Current;
            // メモリ上にレンダリングする領域を作る
            using (BufferedGraphics buffer = context.Allocate(
                e.Graphics, this.ClientRectangle))
            {
                // 現在のウィンドウの描画内容を取得する
                Graphics parentGraphics = Graphics.FromHwnd(this.Handle);
                IntPtr parentDc = parentGraphics.GetHdc();

                // メモリDCを取得
                IntPtr memDc = buffer.Graphics.GetHdc();

                // 画像を対象範囲内にコピー (SRCCOPY)
                UnsafeNativeMethods.BitBlt(
                    memDc, 0, 0, this.Width, this.Height, parentDc, 0, 0, 0x00CC0020u);

                buffer.Graphics.ReleaseHdc(memDc);
                parentGraphics.ReleaseHdc(parentDc);
                parentGraphics.Dispose();


                // コントロールをバッファに描画する
                PaintEventArgs newE =
                    new PaintEventArgs(buffer.Graphics, e.ClipRectangle);
                base.OnPaint(newE);

                // バッファに描いた内容を画面に描画する
                buffer.Render(e.Graphics);
            }
        }

        #region BorderStyleChanged
        /// <summary>
        /// ボーダーの形が変更されたときに発生するイベント。
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("EditBase.BorderStyleChanged")]
        public event EventHandler BorderStyleChanged
        {
            add { Events.AddHandler(GcListBox.EventBorderStyleChanged, value); }
            remove { Events.RemoveHandler(GcListBox.EventBorderStyleChanged, value); }
        }
        /// <summary>
        /// BorderStyleChanged イベントを発生させます。
        /// </summary>
        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            EventHandler? handler = (EventHandler)(Events[GcListBox.EventBorderStyleChanged]);
            handler?.Invoke(this, e);
        }
        #endregion

        #region SelectedValue

        /// <summary>
        /// 選択した項目の指定した ValueMember の値を取得、設定します。
        /// </summary>
        [
        Bindable(true),
        Browsable(false),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        SRCategory("Category.Data"),
        SRDescription("GcComboBox.SelectedValue"),
        ]
        public object? SelectedValue
        {
            get
            {
                object? val = null;
                if (this.SelectedItem != null)
                {
                    if ((this.ValueSubItemIndex > -1)
                        && (this.ValueSubItemIndex < this.SelectedItem.SubItems.Count))
                    {
                        val = this.SelectedItem.SubItems[this.ValueSubItemIndex].Value;
                    }
                }
                return val;
            }
            set
            {
                int index = Items.FindObject(value, -1, this.ValueSubItemIndex);
                SelectedIndex = index;
            }
        }
        #endregion

        #region ValueSubItemIndex

        /// <summary>
        /// SelectedValue の基になる値を持つ SubItem のインデックスを取得、設定します。
        /// </summary>
        [
        DefaultValue(0),
        SRCategory("Category.Behavior"),
        SRDescription("GcComboBox.ValueSubItemIndex"),
        ]
        public int ValueSubItemIndex
        {
            get
            {
                return this._valueSubItemIndex;
            }
            set
            {
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException(
                        "ValueSubItemIndex",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "ValueSubItemIndex", value, -1));
                }

                if (this._valueSubItemIndex != value)
                {
                    this._valueSubItemIndex = value;
                    this.OnSelectedValueChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region SelectedValueChanged

        /// <summary>
        /// SelectedValue プロパティが変更されたときに発生します。
        /// </summary>
        [
        SRCategory("Category.PropertyChanged"),
        SRDescription("GcComboBox.SelectedValueChanged"),
        ]
        public event EventHandler SelectedValueChanged
        {
            add { base.Events.AddHandler(GcListBox.SelectedValueChangedKey, value); }
            remove { base.Events.RemoveHandler(GcListBox.SelectedValueChangedKey, value); }
        }

        /// <summary>
        /// SelectedValue プロパティが変更されたときの処理を行います。
        /// </summary>
        /// <param name="e">イベントの EventArgs 値が格納された EventArgs。</param>
        protected virtual void OnSelectedValueChanged(EventArgs e)
        {
            EventHandler? handler = (EventHandler)Events[GcListBox.SelectedValueChangedKey];
            if (handler != null) handler(this, e);
        }

        #endregion SelectedValueChanged

        #region SelectedListItem

        //選択中のアイテムを保持し、そのSubItemsの変更を監視する
        private ListItem? SelectedListItem
        {
            get
            {
                return this._selectedListItem;
            }
            set
            {
                if (value != this._selectedListItem)
                {
                    if (this._selectedListItem != null)
                    {
                        // 一つ前に選択されていたエントリを解放
                        this._selectedListItem.SubItems.CollectionChanged -=
                            new ListCollectionChangeEventHandler(
                                this.SelectedSubItems_CollectionChanged);
                    }
                    this._selectedListItem = value;

                    if (this._selectedListItem != null)
                    {
                        // 今選択したエントリを追加
                        this._selectedListItem.SubItems.CollectionChanged +=
                            new ListCollectionChangeEventHandler(
                                this.SelectedSubItems_CollectionChanged);
                    }
                }
            }
        }

        /// <summary>
        /// SelectedSubItemsコレクションが変更された際に呼び出されるメソッド
        /// </summary>
        /// <param name="sender">イベントを起こしたオブジェクト。</param>
        /// <param name="e">イベントのEventArgs値が格納されたListCollectionChangeEventArgs。</param>
        private void SelectedSubItems_CollectionChanged(object? sender, ListCollectionChangeEventArgs e)
        {
            int selectedValueIndex = this.ValueSubItemIndex;

            switch (e.Action)
            {
                case ListCollectionChangeAction.Reset:
                case ListCollectionChangeAction.Clear:
                    this.UpdateStatusText();
                    this.OnSelectedValueChanged(EventArgs.Empty);
                    break;
                case ListCollectionChangeAction.Insert:
                case ListCollectionChangeAction.Remove:
                    // ValueSubItemIndexよりも前で操作が起こった場合
                    if (e.Index <= selectedValueIndex)
                    {
                        this.UpdateStatusText();
                        this.OnSelectedValueChanged(EventArgs.Empty);
                    }
                    break;
                case ListCollectionChangeAction.Set:
                    // ValueSubItemIndex にて操作が起こった場合
                    if (e.Index == selectedValueIndex)
                    {
                        this.UpdateStatusText();
                        this.OnSelectedValueChanged(EventArgs.Empty);
                    }
                    break;
            }
        }

        #endregion

        #region DescriptionFormat

        /// <summary>
        /// ステータスバーに表示される文字列を定義するためのプロパティを取得、設定します。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("List.DescriptionFormat")]
        [DefaultValue("")]
        public string DescriptionFormat
        {
            get { return ListData.DescriptionFormat; }
            set { ListData.DescriptionFormat = value; }
        }

        #endregion DescriptionFormat

        #region ShortCut

        protected internal virtual Dictionary<Keys, string>? GetDefaultShortcuts()
        {
            return null;
        }

        #endregion ShortCut
        #region メンバ変数

        #region EventKey
        //DataSourceChanged イベント用のキー値
        private static readonly object DataSourceChangedEventKey = new object();
        //選択されているアイテムのインデックスが変更されたときに発生するイベント用のキー値
        private static readonly object SelectedIndexChangedEventKey = new object();
        //アイテムの状態が変更されたときに発生するイベント用のキー値
        private static readonly object ItemCheckEventKey = new object();
        //DataPropertyNameが変更された時に発生するイベントのキー値
        private static readonly object DataPropertyNameChangedEventKey
            = new object();
        //DataMemberが変更された時に発生するイベントのキー値
        private static readonly object DataMemberChangedEventKey
            = new object();

        private static readonly object AutoGenerateColumnsChangedEventKey
            = new object();

#endregion EventKey

#region EventKey

        /// <summary>
        /// BorderStyleChanged イベントのキー値
        /// </summary>
        private static readonly object EventBorderStyleChanged = new object();

        /// <summary>
        /// SelectedValueChanged イベント用キー値
        /// </summary>
        private static readonly object SelectedValueChangedKey = new object();

#endregion EventKey

        #region アクセシビリティオブジェクト

        /// <summary>
        /// ヘッダ枠のアクセシビリティオブジェクトを取得します。
        /// </summary>
        internal ListHeaderPaneAccessibleObject HeaderPaneAccessibilityObject
        {
            get
            {
                if (_headerPaneAccessibilityObject == null)
                {
                    _headerPaneAccessibilityObject = new ListHeaderPaneAccessibleObject(this, this);
                }

                return _headerPaneAccessibilityObject;
            }
        }

        private ListHeaderPaneAccessibleObject? _headerPaneAccessibilityObject;

        /// <summary>
        /// リスト部分のアクセシビリティオブジェクトを取得します。
        /// </summary>
        internal ListAccessibleObject ListAccessibilityObject
        {
            get
            {
                if (_listAccessibilityObject == null)
                {
                    _listAccessibilityObject = new ListAccessibleObject(this, this);
                }

                return _listAccessibilityObject;
            }
        }

        private ListAccessibleObject? _listAccessibilityObject;

        /// <summary>
        /// ステータスバーのアクセシビリティオブジェクトを取得します。
        /// </summary>
        internal ListStatusBarAccessibleObject StatusBarAccessibilityObject
        {
            get
            {
                if (_statusBarAccessibilityObject == null)
                {
                    _statusBarAccessibilityObject = new ListStatusBarAccessibleObject(StatusBar, this);
                }

                return _statusBarAccessibilityObject;
            }
        }

        private ListStatusBarAccessibleObject? _statusBarAccessibilityObject;

#endregion アクセシビリティオブジェクト


        private int _updateCounter = 0;

#endregion メンバ変数


    }
}
