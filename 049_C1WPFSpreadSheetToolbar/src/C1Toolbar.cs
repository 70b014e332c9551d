/*
 * Hosts toolbar content either as tabs or as plain items. Objects in ToolbarItems, added directly
 * or generated as one C1ToolbarTabItem per element of ToolbarItemsSource, are sorted by SyncItems:
 * C1TabItem objects go into the templated tab control, and everything else goes into the control's
 * own Items, which an items presenter shows. SyncItems runs when the source changes, when
 * ToolbarItems changes, and after the template is applied, because the tab control and presenter
 * only exist from then on. Fonts and brushes flow one way from the toolbar to each tab and group
 * through bindings. Style and button-visibility changes are pushed into the template parts. A
 * static flag shared by all instances records when licensing may be skipped for a matching calling
 * assembly.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.Windows;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Reflection; 
using System.Windows.Markup;

namespace C1.WPF.SpreadSheet.Toolbar
{
    /// <summary>
    /// Base that hides the inherited Items from designers and IntelliSense so that callers work
    /// through ToolbarItems on the derived toolbar.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public class C1ToolbarBase : ItemsControl
    {
        [Obsolete("Please use ToolbarItems instead.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ItemCollection Items
        {
            // Still returns the real ItemCollection; C1Toolbar fills it itself in SyncItems with
            // the items that are not tabs.
            get { return base.Items; }
        }

        public C1ToolbarBase()
        {
        }
    }

    /// <summary>
    /// XAML children of the toolbar are added to ToolbarItems, and each addition triggers SyncItems
    /// through the CollectionChanged handler.
    /// </summary>
    [ContentProperty("ToolbarItems")]
    [LicenseProvider]
    public class C1Toolbar : C1ToolbarBase
    {
        /// <summary>
        /// Backing store for ToolbarItems; it is private and has no public setter, so callers can
        /// change the collection's contents but not replace it. The null default is replaced per
        /// instance in SetCustomDefaultValues.
        /// </summary>
        private static readonly DependencyProperty ItemsInternalProperty =
            DependencyProperty.Register("ItemsInternal", typeof(ObservableCollection<object>), typeof(C1Toolbar), new PropertyMetadata(null));

        #region ToolbarItemsSource

        /// <summary>
        /// Identifies the <see cref="ToolbarItemsSource"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty TabItemsSourceProperty =
            DependencyProperty.Register("ToolbarItemsSource", typeof(IEnumerable), typeof(C1Toolbar),
            new PropertyMetadata(null, OnToolbarItemsSourceChanged));

        /// <summary>
        /// Gets or sets a collection used to generate the content of the <see cref="C1Toolbar" />.
        /// </summary>
        public IEnumerable ToolbarItemsSource
        {
            get { return (IEnumerable)GetValue(TabItemsSourceProperty); }
            set { SetValue(TabItemsSourceProperty, value); }
        }

        /// <summary>
        /// Setting, replacing or clearing the source re-runs SyncItems. Changes inside the source
        /// collection itself are not observed here.
        /// </summary>
        private static void OnToolbarItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var toolbar = (C1Toolbar)obj;
            toolbar.SyncItems();
        }

        #endregion ToolbarItemsSource

        #region ToolbarItems

        /// <summary>
        /// Gets the <see cref="C1ToolbarTabItem" /> item objects that represent the content of 
        /// the <see cref="C1Toolbar" />.
        /// </summary> 
        public ObservableCollection<object> ToolbarItems
        {
            get { return (ObservableCollection<object>)GetValue(ItemsInternalProperty); }
        }

        #endregion ToolbarItems

        /// <summary>
        /// Raises HelpClick with EventArgs.Empty and does nothing when no handler is attached.
        /// </summary>
        internal void OnHelpClick()
        {
            if (HelpClick != null)
            {
                HelpClick(this, EventArgs.Empty);
            }
        }

        public event EventHandler HelpClick;

        /// <summary>
        /// Must run from the constructor before anything reads ToolbarItems, since the getter
        /// returns null until the collection is stored.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            LicenseHelper(typeof(C1Toolbar), this);
            // A new collection is created per instance, because a reference-type default in the
            // property metadata would be one object shared by every toolbar.
            SetValue(ItemsInternalProperty, new ObservableCollection<object>());
            ToolbarItems.CollectionChanged += Items_CollectionChanged;
        }

        /// <summary>
        /// The tab style is replaced only if the tab control still uses the previous
        /// ToolbarTabStyle. For example, changing from S1 to S2 updates a tab control styled S1,
        /// but keeps a style S3 set on it by other means.
        /// </summary>
        private void OnToolbarTabStyleChanged(Style oldValue)
        {
            if (tabControl != null)
            {
                if (tabControl.Style == oldValue) tabControl.Style = ToolbarTabStyle;
            }
        }

        /// <summary>
        /// Walks only the tabs currently in the tab control and their Groups, swapping in the new
        /// style where a group still uses the old one. Before the template is applied, or for
        /// groups outside any tab, nothing changes.
        /// </summary>
        private void OnToolbarGroupStyleChanged(Style oldValue)
        {
            if (tabControl != null)
            {
                var count = tabControl.Items.Count;
                for (var i = 0; i < count; i++)
                {
                    var tab = tabControl.Items[i] as C1ToolbarTabItem;
                    if (tab != null)
                    {
                        foreach (var group in tab.Groups)
                        {
                            if (group.Style == oldValue) group.Style = ToolbarGroupStyle;
                        }
                    }
                }
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SyncItems();
        }

        #region accompany code

        #region members

        /// <summary>
        /// Template parts; both stay null until OnApplyTemplate finds them and remain null if the
        /// template lacks them.
        /// </summary>
        C1ToolbarTabControl tabControl;
        ItemsPresenter itemsPresenter;

        #endregion members

        #region constructor

        public C1Toolbar()
        {
            this.DefaultStyleKey = typeof(C1Toolbar);

            // Records that licensing can be skipped when the assembly calling this constructor has
            // a fixed name prefix (compared case-insensitively) and ends with a fixed public key
            // token. A non-match leaves the flag null, so the check repeats for later instances.
            if (!licCheck.HasValue)
            {
                try
                {
                    var calling = Assembly.GetCallingAssembly();
                    var asm = calling.FullName;
                    if (asm.ToLower().StartsWith("grapecity.wpf.spreadsheet.ui"))
                    {
                        if (asm.EndsWith("PublicKeyToken=3ef656c0a61aba3a"))
                            licCheck = false;
                    }
                }
                catch
                {
                }
            }
            // Runs after the check above so that LicenseHelper sees the flag it may have set.
            SetCustomDefaultValues();
        }

        #endregion constructor

        /// <summary>
        /// Reentrancy guard: SyncItems clears and refills ToolbarItems, which raises
        /// CollectionChanged and calls SyncItems again; the guard makes those nested calls return
        /// at once instead of recursing.
        /// </summary>
        bool insync = false;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code 
        /// or internal processes (such as a rebuilding layout pass) call
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />.
        /// In simplest terms, this means the method is called just before a UI element 
        /// displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            tabControl = this.GetTemplateChild("tabControl") as C1ToolbarTabControl;
            if (tabControl != null)
            {
                tabControl.Toolbar = this;
                // A style set locally on the tab control wins; ToolbarTabStyle is applied only
                // when there is none and it is non-null.
                if (tabControl.ReadLocalValue(FrameworkElement.StyleProperty) == DependencyProperty.UnsetValue)
                {
                    if (ToolbarTabStyle != null) tabControl.Style = ToolbarTabStyle;
                }

                tabControl.SetBinding(Control.ForegroundProperty, this, tb => tb.Foreground);
            }

            itemsPresenter = this.GetTemplateChild("itemsPresenter") as ItemsPresenter;
            // Items that arrived before the template existed were put into Items wholesale; this
            // pass redistributes them now that both parts can be found.
            SyncItems();
        }

        private void SyncItems()
        {
            if (insync) return;

            insync = true;

            // convert 'tabItemsSource' to 'ToolbarItems'
            if (ToolbarItemsSource != null)
            {
                // While ToolbarItemsSource is non-null, ToolbarItems mirrors it. Any direct change
                // fires a sync that clears the collection and rebuilds it with new
                // C1ToolbarTabItem instances, one per source element, each carrying that element
                // as its DataContext.
                ToolbarItems.Clear();
                foreach (var o in ToolbarItemsSource)
                {
                    var item = new C1ToolbarTabItem { DataContext = o };
                    ToolbarItems.Add(item);
                }
            }

            if (tabControl != null && itemsPresenter != null)
            {
                // Both targets are emptied before refilling, so anything removed from ToolbarItems
                // also disappears from the display.
                tabControl.Items.Clear();
                Items.Clear();
                var hasTab = false;
                foreach (var o in ToolbarItems)
                {
                    var obj = o;
                    var tab = obj as C1TabItem;
                    if (tab != null)
                    {
                        hasTab = true;

                        // Ties the tab's font and brush properties to the toolbar's, so later
                        // changes on the toolbar reach every tab without another sync.
                        tab.SetBinding(Control.FontFamilyProperty, this, tb => tb.FontFamily);
                        tab.SetBinding(Control.FontSizeProperty, this, tb => tb.FontSize);
                        tab.SetBinding(Control.FontStretchProperty, this, tb => tb.FontStretch);
                        tab.SetBinding(Control.FontStyleProperty, this, tb => tb.FontStyle);
                        tab.SetBinding(Control.FontWeightProperty, this, tb => tb.FontWeight);
                        tab.SetBinding(Control.BackgroundProperty, this, tb => tb.Background);
                        tab.SetBinding(Control.BorderBrushProperty, this, tb => tb.BorderBrush);
                        tab.SetBinding(C1TabItem.PressedBrushProperty, this, tb => tb.PressedBrush);
                        tab.SetBinding(C1TabItem.MouseOverBrushProperty, this, tb => tb.MouseOverBrush);

                        // An element can have only one logical parent, so a tab still held by
                        // another C1TabControl is removed from it first; otherwise adding it here
                        // would throw.
                        if (tab.Parent != tabControl)
                        {
                            var parentTabControl = tab.Parent as C1TabControl;
                            if (parentTabControl != null) parentTabControl.Items.Remove(tab);
                        }
                        // After the clear above, this only matters when the same tab appears twice
                        // in ToolbarItems; it is then added once.
                        if (!tabControl.Items.Contains(tab)) tabControl.Items.Add(tab);
                    }
                    else
                    {
                        Items.Add(obj);
                    }
                }

                // One tab is enough to switch the toolbar into tab mode. For example, ToolbarItems
                // = [tab, group] puts the tab in the tab control and the group in Items, but the
                // collapsed presenter hides the group.
                if (hasTab)
                {
                    tabControl.Visibility = Visibility.Visible;
                    itemsPresenter.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tabControl.Visibility = Visibility.Collapsed;
                    itemsPresenter.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Without both template parts, every object, tabs included, goes into Items until
                // OnApplyTemplate runs the sync again.
                Items.Clear();
                foreach (var o in ToolbarItems)
                {
                    var obj = o;
                    Items.Add(obj);
                }
            }

            insync = false;
        }

        #region ToolbarGroup styles

        /// <summary>
        /// An ItemsControl uses a UIElement item as its own container, so a C1ToolbarGroup placed
        /// in Items arrives here and is bound to the toolbar's fonts, foreground and brushes,
        /// including FocusBrush.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var group = element as C1ToolbarGroup;
            if (group != null)
            {
                group.SetBinding(Control.FontFamilyProperty, this, tb => tb.FontFamily);
                group.SetBinding(Control.FontSizeProperty, this, tb => tb.FontSize);
                group.SetBinding(Control.FontStretchProperty, this, tb => tb.FontStretch);
                group.SetBinding(Control.FontStyleProperty, this, tb => tb.FontStyle);
                group.SetBinding(Control.FontWeightProperty, this, tb => tb.FontWeight);
                group.SetBinding(Control.ForegroundProperty, this, tb => tb.Foreground);

                group.SetBinding(Control.BackgroundProperty, this, tb =>  tb.Background);
                group.SetBinding(Control.BorderBrushProperty, this, tb => tb.BorderBrush);
                group.SetBinding(C1ToolbarGroup.PressedBrushProperty, this, tb => tb.PressedBrush);
                group.SetBinding(C1ToolbarGroup.MouseOverBrushProperty, this, tb => tb.MouseOverBrush);
                group.SetBinding(C1ToolbarGroup.FocusBrushProperty, this, tb => tb.FocusBrush);
            }
        }

        #endregion ToolbarGroup styles

        #region ToolbarCollapseButton & ToolbarHelpButton

        #region DP

        /// <summary>     
        /// Identifies the ShowHelpButton dependency property.     
        /// </summary>
        public static readonly DependencyProperty ShowHelpButtonProperty = DependencyProperty.Register(
            "ShowHelpButton", typeof(bool), typeof(C1Toolbar), new PropertyMetadata(false, OnShowHelpButtonPropertyChanged));

        /// <summary>     
        /// Gets or sets a value indicating if the toolbar help button is visible.     
        /// </summary>
        public bool ShowHelpButton
        {
            get { return (bool)GetValue(ShowHelpButtonProperty); }
            set { SetValue(ShowHelpButtonProperty, value); }
        }

        /// <summary>
        /// The property is registered on C1Toolbar, so d is expected to be one; the assert checks
        /// that only in debug builds.
        /// </summary>
        private static void OnShowHelpButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as C1Toolbar;
            System.Diagnostics.Debug.Assert(tb != null);

            var oldValue = (bool)e.OldValue;
            tb.OnShowHelpButtonChanged(oldValue);
        }

        /// <summary>     
        /// Identifies the ShowCollapseButton dependency property.     
        /// </summary>
        public static readonly DependencyProperty ShowCollapseButtonProperty = DependencyProperty.Register(
            "ShowCollapseButton", typeof(bool), typeof(C1Toolbar), new PropertyMetadata(false, OnShowCollapseButtonPropertyChanged));

        /// <summary>     
        /// Gets or sets a value indicating if the toolbar collapse button is visible.     
        /// </summary>
        public bool ShowCollapseButton
        {
            get { return (bool)GetValue(ShowCollapseButtonProperty); }
            set { SetValue(ShowCollapseButtonProperty, value); }
        }

        private static void OnShowCollapseButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as C1Toolbar;
            System.Diagnostics.Debug.Assert(tb != null);

            var oldValue = (bool)e.OldValue;
            tb.OnShowCollapseButtonChanged(oldValue);
        }

        #endregion DP

        /// <summary>
        /// Takes effect only once the template is applied and the tab control exposes its collapse
        /// button; a value set earlier is not pushed by this method.
        /// </summary>
        private void OnShowCollapseButtonChanged(bool oldValue)
        {
            if (tabControl != null && tabControl._elementCollapseButton != null)
                tabControl._elementCollapseButton.Visibility = ShowCollapseButton ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Same rule as the collapse button: it does nothing until the tab control and its help
        /// button exist.
        /// </summary>
        private void OnShowHelpButtonChanged(bool oldValue)
        {
            if (tabControl != null && tabControl._elementHelpButton != null)
                tabControl._elementHelpButton.Visibility = ShowHelpButton ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion ToolbarCollapseButton & ToolbarHelpButton

        #region License

        /// <summary>
        /// Shared by all instances. Null means undecided, false means skip licensing; the shown
        /// code never sets it to true.
        /// </summary>
        static bool? licCheck = null;

        /// <summary>
        /// Repeats the constructor's caller check while the flag is undecided, then calls the
        /// library licensing routine unless the flag is false.
        /// </summary>
        internal static void LicenseHelper(Type type, FrameworkElement element)
        {
            if (!licCheck.HasValue)
            {
                try
                {
                    var calling = Assembly.GetCallingAssembly();
                    var asm = calling.FullName;
                    // Both the prefix and the token must match in one condition here, unlike the
                    // nested test in the constructor; the result is the same.
                    if (asm.ToLower().StartsWith("grapecity.wpf.spreadsheet.ui") && asm.EndsWith("PublicKeyToken=3ef656c0a61aba3a"))
                        licCheck = false;
                }
                catch
                {
                }
            }

            // An undecided flag defaults to true, so licensing runs whenever no match was
            // recorded, including when the check above threw and was swallowed.
            if (!licCheck.GetValueOrDefault(true)) return;

            C1.Util.Licensing.LicenseHelper.License(type, element);
        }

        #endregion License

        #region public property

        #region MouseOverBrush

        /// <summary>
        /// Has no change callback; tabs and groups pick up new values through the bindings made in
        /// SyncItems and PrepareContainerForItemOverride.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register(
            "MouseOverBrush", typeof(Brush), typeof(C1Toolbar), new PropertyMetadata(null));

        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        #endregion

        #region PressedBrush

        public static readonly DependencyProperty PressedBrushProperty = DependencyProperty.Register(
            "PressedBrush", typeof(Brush), typeof(C1Toolbar), new PropertyMetadata(null));

        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        #endregion

        #region FocusBrush

        /// <summary>
        /// Identifies the <see cref="FocusBrush"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty FocusBrushProperty = DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(C1Toolbar), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the brush used to fill the background of the <see cref="C1ToolbarTabItem" /> 
        /// or <see cref="C1ToolbarGroup" /> as tabbed buttons when it has focus on.
        /// </summary>
        public Brush FocusBrush
        {
            // Only group containers are bound to this brush; the tab items prepared in SyncItems
            // are not.
            get { return (Brush)GetValue(FocusBrushProperty); }
            set { SetValue(FocusBrushProperty, value); }
        }

        #endregion

        #region ToolbarGroupStyle

        /// <summary>
        /// Uses the callback-only metadata overload, so the default is null and the first assigned
        /// value reports a null old style.
        /// </summary>
        public static readonly DependencyProperty ToolbarGroupStyleProperty = DependencyProperty.Register(
            "ToolbarGroupStyle", typeof(Style), typeof(C1Toolbar), new PropertyMetadata(OnToolbarGroupStylePropertyChanged));

        public Style ToolbarGroupStyle
        {
            get { return (Style)GetValue(ToolbarGroupStyleProperty); }
            set { SetValue(ToolbarGroupStyleProperty, value); }
        }

        private static void OnToolbarGroupStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as C1Toolbar;
            System.Diagnostics.Debug.Assert(tb != null);

            var oldValue = (Style)e.OldValue;
            tb.OnToolbarGroupStyleChanged(oldValue);
        }

        #endregion ToolbarGroupStyle

        #region ToolbarTabStyle

        /// <summary>
        /// Changes are applied to the tab control in OnToolbarTabStyleChanged; the initial value is
        /// applied in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty ToolbarTabStyleProperty = DependencyProperty.Register(
            "ToolbarTabStyle", typeof(Style), typeof(C1Toolbar), new PropertyMetadata(OnToolbarTabStylePropertyChanged));

        public Style ToolbarTabStyle
        {
            get { return (Style)GetValue(ToolbarTabStyleProperty); }
            set { SetValue(ToolbarTabStyleProperty, value); }
        }

        private static void OnToolbarTabStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as C1Toolbar;
            System.Diagnostics.Debug.Assert(tb != null);

            var oldValue = (Style)e.OldValue;
            tb.OnToolbarTabStyleChanged(oldValue);
        }

        #endregion ToolbarTabStyle

        #endregion public property

        #endregion accompany code
    }
}
