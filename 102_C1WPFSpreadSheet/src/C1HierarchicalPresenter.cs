/*
 * Builds a tree of nested item hosts in which every generated container is itself a
 * C1HierarchicalPresenter, so each node is an ItemsControl showing a Header through its
 * HeaderPresenter template part and hosting its own children. When a parent prepares a container,
 * it passes down its parent and root links, its item template or template selector and its
 * container style, so these settings reach every level. InitializeItem can also set the parent and
 * root links on demand. ForEach, First, All and ToList walk the tree depth-first, finding each
 * child through the ItemContainerGenerator of the node that hosts it. Visual states come from
 * IsEnabled and the internal ForceMouseOver flag. ItemPreparedEventArgs carries the element and
 * item for the prepared and cleared events, and the converter turns a string into a presenter with
 * that string as its Header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    #region C1HierarchicalPresenter

    /// <summary>
    /// Items control whose default containers are further C1HierarchicalPresenter instances. Its
    /// template may hold a ContentPresenter named HeaderPresenter that shows Header, and it
    /// switches between the Normal, MouseOver and Disabled states of the CommonStates group.
    /// </summary>
    [TemplatePart(Name = C1HierarchicalPresenter.HeaderPresenterElementName,
        Type = typeof(ContentPresenter))]
    [TemplateVisualState(GroupName = "CommonStates",
        Name = "MouseOver")]
    [TemplateVisualState(GroupName = "CommonStates",
        Name = "Normal")]
    [TemplateVisualState(GroupName = "CommonStates",
        Name = "Disabled")]
    public class C1HierarchicalPresenter : ItemsControl
    {
        #region constants

        /// <summary>
        /// Must match the x:Name of the ContentPresenter in the control template. OnApplyTemplate
        /// looks the part up as not required, so a template without it only leaves the header
        /// unshown.
        /// </summary>
        internal const string HeaderPresenterElementName = "HeaderPresenter";

        #endregion constants

        #region ** fields

        /// <summary>
        /// Cached root of the tree. The RootPresenter getter fills it from the parent chain on
        /// first read.
        /// </summary>
        private C1HierarchicalPresenter _rootPresenter;
        /// <summary>
        /// Stays null until a converter is assigned. The ItemConverter getter then falls back to a
        /// new default converter.
        /// </summary>
        private TypeConverter _itemConverter;
        /// <summary>
        /// Reused by GetContainers, which clears and refills it on every call, so a list returned
        /// earlier changes when GetContainers runs again.
        /// </summary>
        private IList _containers;
        /// <summary>
        /// Represents the HeaderPresenter template part.
        /// </summary>
        internal ContentPresenter _elementHeaderPresenter;
        /// <summary>
        /// Gates IsMouseOverChanged. The constructor sets it to true, and nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool _throwIsMouseOverChanged;

        #endregion '

        #region ** events

        /// <summary>
        /// Occurs when an item's container has been prepared.
        /// </summary>
        public event EventHandler<ItemPreparedEventArgs> ItemPrepared;
        /// <summary>
        /// Raises the ItemPrepared event.
        /// </summary>
        /// <param name="e">A <see cref="ItemPreparedEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnItemPrepared(ItemPreparedEventArgs e)
        {
            // The sender is the presenter that hosts the item, not the container that was
            // prepared. The container is in e.Element.
            if (ItemPrepared != null) ItemPrepared(this, e);
        }

        /// <summary>
        /// Occurs just before an item's container is cleared.
        /// </summary>
        public event EventHandler<ItemPreparedEventArgs> ItemCleared;
        /// <summary>
        /// Raises the ItemCleared event.
        /// </summary>
        /// <param name="e">A <see cref="ItemPreparedEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnItemCleared(ItemPreparedEventArgs e)
        {
            // Raised from ClearContainerForItemOverride after the base class has cleared the
            // container.
            if (ItemCleared != null) ItemCleared(this, e);
        }

        #endregion

        #region ** properties

        /// <summary>
        /// Gets or sets the converter to use for conversion.
        /// </summary>
        public TypeConverter ItemConverter
        {
            // With no converter assigned, every read creates a fresh
            // C1HierarchicalPresenterConverter instead of caching one.
            internal get { return _itemConverter ?? new C1HierarchicalPresenterConverter(); }
            set { _itemConverter = value; }
        }

        /// <summary>
        /// Gets the parent items
        /// </summary>
        public IList ParentCollection
        {
            get
            {
                // Null for a root or for a presenter whose ParentPresenter has not yet been set by
                // container preparation or InitializeItem.
                return (ParentPresenter == null)
                    ? null
                    : ParentPresenter.Items;
            }
        }

        /// <summary>
        /// Gets the items source of the parent presenter.
        /// </summary>
        public IEnumerable ParentItemsSource
        {
            get
            {
                // Like ParentCollection, this depends on ParentPresenter being set, and it is null
                // when the parent was filled through Items rather than ItemsSource.
                return (ParentPresenter == null)
                    ? null
                    : ParentPresenter.ItemsSource;
            }
        }

        #endregion

        #region ** public methods

        /// <summary>
        /// Returns true when this presenter appears among the parents that GetAllParents returns
        /// for the descendant. A presenter is not counted as its own ancestor unless that list
        /// contains it.
        /// </summary>
        public bool IsAncestorOf(C1HierarchicalPresenter descendant)
        {
            var parents = descendant.GetAllParents();
            return (parents.Contains(this));
        }

        /// <summary>
        /// Initializes the specified item.
        /// </summary>
        /// <param name="rootPresenter">The root presenter.</param>
        public void InitializeItem(C1HierarchicalPresenter rootPresenter)
        {
            // Passes this presenter as both the root and the starting node, and this presenter as
            // the target. Every node visited on the way to the target gets its links set, and the
            // root itself is left unchanged.
            InitializeBranch(rootPresenter, null, this, rootPresenter);
        }

        /// <summary>
        /// Flattens all descendants, but not this presenter, in depth-first pre-order. For example,
        /// with children A (holding A1) and B, the result is A, A1, B. Each container is added
        /// through an as-cast to T.
        /// </summary>
        public IList<T> ToList<T>()
            where T : C1HierarchicalPresenter
        {
            IList<T> items = new List<T>();
            ToList(items, this);
            return items;
        }

        #endregion

        #region ** internal properties

        /// <summary>
        /// Set only by InitializePresenter and PrepareHierarchicalPresenterForItem. Nothing clears
        /// it when a container is released.
        /// </summary>
        internal C1HierarchicalPresenter ParentPresenter { get; set; }
        internal C1HierarchicalPresenter RootPresenter
        {
            get
            {
                // Lazy lookup. A node three levels deep with no cached root asks its parent, which
                // asks its own parent, and so on. Each node caches what it finds, so a later
                // change of ParentPresenter alone does not change the cached root.
                if (_rootPresenter == null && ParentPresenter != null)
                {
                    _rootPresenter = ParentPresenter.RootPresenter;
                }
                return _rootPresenter;
            }
            set
            {
                _rootPresenter = value;
            }
        }

        #endregion

        #region ** internal methods

        internal C1HierarchicalPresenter GetContainer(object item)
        {
            C1HierarchicalPresenter presenter = ItemContainerGenerator.ContainerFromItem(item) as C1HierarchicalPresenter;
            // Prefers the generated container. When there is none, an item that is itself a
            // presenter (see IsItemItsOwnContainerOverride) serves as its own container. Any other
            // item with no generated container yields null.
            return presenter ?? (item as C1HierarchicalPresenter);
        }

        /// <summary>
        /// Visits descendants of startPresenter in pre-order, not startPresenter itself. An item
        /// with no container is skipped together with its whole subtree.
        /// </summary>
        internal void ForEach(Action<C1HierarchicalPresenter, object> action, object tag, C1HierarchicalPresenter startPresenter)
        {
            foreach (object item in startPresenter.Items)
            {
                C1HierarchicalPresenter match = startPresenter.GetContainer(item);
                if (match == null) continue;
                action(match, tag);
                ForEach(action, tag, match);
            }
        }

        /// <summary>
        /// Returns the first container in pre-order that meets the criteria, or null. It never
        /// descends below a match, and the result is a C1HierarchicalPresenter typed as object.
        /// </summary>
        internal object First(Func<C1HierarchicalPresenter, object, bool> criteria, object tag, C1HierarchicalPresenter startPresenter)
        {
            object firstItem = null;
            foreach (object item in startPresenter.Items)
            {
                C1HierarchicalPresenter match = startPresenter.GetContainer(item);
                if (match == null) continue;
                // A match ends the search at once. Otherwise this item's subtree is searched
                // before the next sibling.
                if (criteria(match, tag))
                {
                    firstItem = match;
                }
                else
                {
                    firstItem = First(criteria, tag, match);
                }
                if (firstItem != null)
                {
                    break;
                }
            }
            return firstItem;
        }

        /// <summary>
        /// Starts from an empty list, so the result holds only matches below startPresenter, in
        /// pre-order.
        /// </summary>
        internal IList<C1HierarchicalPresenter> All(Func<C1HierarchicalPresenter, object, bool> criteria, object tag, C1HierarchicalPresenter startPresenter)
        {
            List<C1HierarchicalPresenter> matchingItems = new List<C1HierarchicalPresenter>();
            All(matchingItems, criteria, tag, startPresenter);
            return matchingItems;
        }

        /// <summary>
        /// Used by InitializeBranch. The root is passed explicitly, so the lazy RootPresenter
        /// lookup is not needed for nodes initialized this way.
        /// </summary>
        internal void InitializePresenter(C1HierarchicalPresenter root, C1HierarchicalPresenter parent)
        {
            ParentPresenter = parent;
            RootPresenter = root;
        }

        /// <summary>
        /// Returns the containers of this presenter's siblings, itself included, in item order. A
        /// root gets a new empty list. Otherwise the parent's reused _containers list is returned.
        /// </summary>
        internal IList<T> GetParentContainers<T>()
        {
            return (ParentPresenter != null)
                ? ParentPresenter.GetContainers<T>()
                : new List<T>();
        }

        #endregion

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            C1HierarchicalPresenter container = element as C1HierarchicalPresenter;
            // Handlers receive the same argument type as ItemPrepared, with the released element
            // and its item.
            OnItemCleared(new ItemPreparedEventArgs
            {
                Element = element,
                Item = item,
            });
        }

        /// <summary>
        /// Chooses a preparation path by the container's runtime type, and only the first matching
        /// branch runs. Containers from GetContainerForItemOverride and items that are presenters
        /// take the C1HierarchicalPresenter branch. After the type-specific step, a style is
        /// applied and ItemPrepared is raised.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var container = element as C1HeaderedContentControl;
            if (container != null)
            {
                PrepareHeaderedContentControlForItem(container, item);
            }
            else
            {
                var container2 = element as ContentControl;
                if (container2 != null)
                {
                    PrepareContentControlForItem(container2, item);
                }
                else
                {
                    var container3 = element as ContentPresenter;
                    if (container3 != null)
                    {
                        PrepareContentPresenterForItem(container3, item);
                    }
                    else
                    {
                        var container4 = element as C1HierarchicalPresenter;
                        if (container4 != null)
                        {
                            // Runs on the child container, with this presenter as the parent and
                            // this presenter's template, selector and container styles as
                            // arguments. This is how these settings pass down level by level.
                            container4.PrepareHierarchicalPresenterForItem(this, container4, item, ItemTemplate, ItemTemplateSelector, ItemContainerStyle, ItemContainerStyleSelector);
                        }
                        else
                        {
                            var container5 = element as ItemsControl;
                            // Every other element is treated as an ItemsControl, and only
                            // ItemTemplate is copied to it.
                            PrepareItemsControlForItem(container5, item);
                        }
                    }
                }
            }
            // Sets a container style only when the element has no Style of its own.
            // ItemContainerStyle takes precedence, and the selector is asked only when that is
            // null.
            if (element.GetValue(StyleProperty) == null)
            {
                // Apply items control specific style
                Style style = ItemContainerStyle;
                if ((style == null) && (ItemContainerStyleSelector != null))
                {
                    style = ItemContainerStyleSelector.SelectStyle(item, element);
                }
                if (style != null)
                {
                    element.SetValue(StyleProperty, style);
                }
            }

            // Raised last, so handlers see the element with its template, content and style
            // already in place.
            OnItemPrepared(new ItemPreparedEventArgs
            {
                Element = element,
                Item = item,
            });
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Presenter items are used directly as containers, so no wrapper is generated for
            // them.
            return (item is C1HierarchicalPresenter);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1HierarchicalPresenter();
        }

        #region ** private methods - dp operations

        /// <summary>
        /// Called on the container itself, so "this" is the child being prepared. The item template
        /// wins over the selector, which wins over DisplayMemberPath. The DisplayMemberPath read
        /// here is the container's own, not the parent's, unlike the template and style values
        /// passed in. Header and templates are skipped when the item is the container itself.
        /// </summary>
        internal void PrepareHierarchicalPresenterForItem(C1HierarchicalPresenter parent, C1HierarchicalPresenter container, object item, DataTemplate itemTemplate, DataTemplateSelector itemTemplateSelector, Style itemContainerStyle, StyleSelector itemContainerStyleSelector)
        {
            // A null parent also clears the root. Otherwise the root comes through the parent's
            // lazy lookup.
            RootPresenter = (parent != null)
                ? parent.RootPresenter
                : null;
            ParentPresenter = parent;
            if (!object.ReferenceEquals(container, item) && !object.ReferenceEquals(this, item))
            {
                bool useItemAsHeader = true;
                if (itemTemplate != null)
                {
                    // Also wires ItemsSource and a child ItemTemplate when the template is
                    // hierarchical, so the container gets its own children.
                    SetElementTemplate(itemTemplate, this);
                    // Keeps a template already set on the container and only fills an empty one.
                    if (ItemTemplate == null)
                    {
                        ItemTemplate = itemTemplate;
                    }
                }
                else if (itemTemplateSelector != null)
                {
                    DataTemplate selectedTemplate = itemTemplateSelector.SelectTemplate(item, this);
                    SetElementTemplate(selectedTemplate, this);
                    // Always copied, so the selector goes on choosing templates for the next level
                    // down.
                    ItemTemplateSelector = itemTemplateSelector;
                }
                else if (!string.IsNullOrEmpty(DisplayMemberPath))
                {
                    var b = new Binding(DisplayMemberPath);
                    // The binding has no Source, so it resolves against the container's
                    // DataContext. Header is then not overwritten with the raw item.
                    SetBinding(HeaderProperty, b);
                    useItemAsHeader = false;
                }
                if (useItemAsHeader)
                {
                    Header = item;
                }
            }
            // Styles are passed down only when non-null, so a parent without styles never clears
            // styles set on the child.
            if (itemContainerStyle != null)
            {
                ItemContainerStyle = itemContainerStyle;
            }
            if (itemContainerStyleSelector != null)
            {
                ItemContainerStyleSelector = itemContainerStyleSelector;
            }
        }

        /// <summary>
        /// Same precedence as for the other containers: ItemTemplate, then the selector, then
        /// DisplayMemberPath. A selector that returns null leaves the existing ContentTemplate in
        /// place.
        /// </summary>
        private void PrepareContentPresenterForItem(ContentPresenter container, object item)
        {
            if (!object.ReferenceEquals(container, item))
            {
                var useItemAsHeader = true;
                if (ItemTemplate != null)
                {
                    container.ContentTemplate = ItemTemplate;
                }
                else if (ItemTemplateSelector != null)
                {
                    var itemTemplate = ItemTemplateSelector.SelectTemplate(item, container);
                    if (itemTemplate != null)
                    {
                        container.ContentTemplate = itemTemplate;
                    }
                }
                else if (!string.IsNullOrEmpty(DisplayMemberPath))
                {
                    var b = new Binding(DisplayMemberPath);
                    container.SetBinding(ContentPresenter.ContentProperty, b);
                    useItemAsHeader = false;
                }
                if (useItemAsHeader)
                {
                    container.Content = item;
                }
            }
        }

        /// <summary>
        /// Same logic as PrepareContentPresenterForItem, applied to ContentControl.ContentProperty.
        /// </summary>
        private void PrepareContentControlForItem(ContentControl container, object item)
        {
            if (!object.ReferenceEquals(container, item))
            {
                var useItemAsHeader = true;
                if (ItemTemplate != null)
                {
                    container.ContentTemplate = ItemTemplate;
                }
                else if (ItemTemplateSelector != null)
                {
                    var itemTemplate = ItemTemplateSelector.SelectTemplate(item, container);
                    if (itemTemplate != null)
                    {
                        container.ContentTemplate = itemTemplate;
                    }
                }
                else if (!string.IsNullOrEmpty(DisplayMemberPath))
                {
                    var b = new Binding(DisplayMemberPath);
                    container.SetBinding(ContentControl.ContentProperty, b);
                    useItemAsHeader = false;
                }
                if (useItemAsHeader)
                {
                    container.Content = item;
                }
            }
        }

        /// <summary>
        /// Templates go to HeaderTemplate, and DisplayMemberPath is not used here. Content and
        /// Header are set only when empty, so values assigned earlier stay. A UIElement item is not
        /// placed in Header because it is already Content, and an element can have only one visual
        /// parent.
        /// </summary>
        private void PrepareHeaderedContentControlForItem(C1HeaderedContentControl container, object item)
        {
            if (!object.ReferenceEquals(container, item))
            {
                if (ItemTemplate != null)
                {
                    container.HeaderTemplate = ItemTemplate;
                }
                else if (ItemTemplateSelector != null)
                {
                    var itemTemplate = ItemTemplateSelector.SelectTemplate(item, container);
                    if (itemTemplate != null)
                    {
                        container.HeaderTemplate = itemTemplate;
                    }
                }
                if (container.Content == null)
                {
                    container.Content = item;
                }
                if (!(item is UIElement) && (container.Header == null))
                {
                    container.Header = item;
                }
            }
        }

        /// <summary>
        /// Only ItemTemplate is passed on. Selectors, DisplayMemberPath and styles are not.
        /// </summary>
        private void PrepareItemsControlForItem(ItemsControl container, object item)
        {
            if (!object.ReferenceEquals(container, item) && !object.ReferenceEquals(this, item))
            {
                if (ItemTemplate != null)
                {
                    container.ItemTemplate = ItemTemplate;
                }
            }
        }

        /// <summary>
        /// Does nothing for a null template. For a C1HierarchicalDataTemplate or a
        /// HierarchicalDataTemplate, it binds hp.ItemsSource to the template's ItemsSource binding,
        /// which resolves against hp's DataContext, and hands its ItemTemplate down as hp's
        /// ItemTemplate. In every case the template itself becomes hp's HeaderTemplate.
        /// </summary>
        private void SetElementTemplate(DataTemplate template, C1HierarchicalPresenter hp)
        {
            if (template != null)
            {
                var dataTemplate = template;
                var template2 = template as C1HierarchicalDataTemplate;
                if (template2 != null)
                {
                    if (template2.ItemsSource != null) hp.SetBinding(ItemsSourceProperty, template2.ItemsSource);
                    if (template2.ItemTemplate != null)
                    {
                        hp.ItemTemplate = template2.ItemTemplate;
                    }
                }

                var hierarchicalDataTemplate = template as HierarchicalDataTemplate;
                if (hierarchicalDataTemplate != null)
                {
                    if (hierarchicalDataTemplate.ItemsSource != null) hp.SetBinding(ItemsSourceProperty, hierarchicalDataTemplate.ItemsSource);
                    if (hierarchicalDataTemplate.ItemTemplate != null)
                    {
                        hp.ItemTemplate = hierarchicalDataTemplate.ItemTemplate;
                    }
                }
                hp.HeaderTemplate = dataTemplate;
            }
        }

        #endregion ' dp operations

        private void SetCustomDefaultValues()
        {
        }

        #region ** private methods

        /// <summary>
        /// Collects every match in depth-first pre-order and keeps descending below a match, so
        /// nested matches are included too. Like ForEach and First, containers are looked up
        /// through startPresenter's generator.
        /// </summary>
        private void All(List<C1HierarchicalPresenter> matchingItems, Func<C1HierarchicalPresenter, object, bool> criteria, object tag, C1HierarchicalPresenter startPresenter)
        {
            foreach (object item in startPresenter.Items)
            {
                C1HierarchicalPresenter match = startPresenter.GetContainer(item);
                if (match == null) continue;
                if (criteria(match, tag))
                {
                    matchingItems.Add(match);
                }
                All(matchingItems, criteria, tag, match);
            }
        }

        /// <summary>
        /// Recursive search for the target that returns true once the target is reached, so the
        /// loops above stop early. Every node visited gets its links set, including siblings
        /// searched before the right branch. For example, with root R holding A (with A1) and B,
        /// and target B, the visit order is A (parent R), then A1 (parent A), then B (parent R).
        /// </summary>
        private bool InitializeBranch(C1HierarchicalPresenter root, C1HierarchicalPresenter parent, C1HierarchicalPresenter target, C1HierarchicalPresenter current)
        {
            bool useParent = false;
            // The root is skipped so that its own ParentPresenter and RootPresenter stay as they
            // are.
            if (root != current)
            {
                current.InitializePresenter(root, parent);
            }
            if (current == target)
            {
                useParent = true;
            }
            else
            {
                foreach (object item in current.Items)
                {
                    C1HierarchicalPresenter container = current.GetContainer(item);
                    useParent = InitializeBranch(root, current, target, container);
                    if (useParent)
                    {
                        break;
                    }
                }
            }

            return useParent;
        }

        /// <summary>
        /// Collects the containers of the direct children that are of type T, skipping items with
        /// no container. The returned list is the shared _containers instance.
        /// </summary>
        private IList<T> GetContainers<T>()
        {
            if (_containers != null)
            {
                _containers.Clear();
            }
            else
            {
                _containers = new List<T>();
            }
            foreach (object item in Items)
            {
                object container = GetContainer(item);
                if ((container != null) && (container is T))
                {
                    _containers.Add((T)container);
                }
            }
            return (IList<T>)_containers;
        }

        /// <summary>
        /// Helper for the public ToList. A null presenter returns the list unchanged, and each
        /// container is added before its own descendants.
        /// </summary>
        private IList<T> ToList<T>(IList<T> list, C1HierarchicalPresenter presenter)
            where T : C1HierarchicalPresenter
        {
            if (presenter != null)
            {
                foreach (object item in presenter.Items)
                {
                    C1HierarchicalPresenter match = presenter.GetContainer(item);
                    if (match != null)
                    {
                        list.Add(match as T);
                        ToList(list, match);
                    }
                }
            }
            return list;
        }

        #endregion '

        #region Header/HeaderTemplate

        /// <summary>
        /// A change pushes the new value into the header template part via OnHeaderChanged.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(C1HierarchicalPresenter), new PropertyMetadata(OnHeaderPropertyChanged));

        /// <summary>
        /// Gets or sets the object associated with the item.
        /// </summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as C1HierarchicalPresenter;
            Debug.Assert(o != null);
            var oldValue = e.OldValue;
            o.OnHeaderChanged(oldValue);
        }

        /// <summary>
        /// Before a template is applied there is no part to update. OnApplyTemplate copies Header
        /// into the part later.
        /// </summary>
        protected virtual void OnHeaderChanged(object oldValue)
        {
            if (_elementHeaderPresenter != null)
                _elementHeaderPresenter.Content = Header;
        }

        /// <summary>
        /// Has no change callback, so nothing in this class passes the template to the header part.
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(C1HierarchicalPresenter), null /* no callback */);

        /// <summary>
        /// Gets or sets the DataTemplate for the header of the item.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        #endregion

        #region Template / TemplateApplied Method

        /// <summary>
        /// The caller must ensure the part exists. OnApplyTemplate calls this only after a non-null
        /// lookup.
        /// </summary>
        private void InitializeHeaderPresenterPart()
        {
            _elementHeaderPresenter.Content = Header;
        }

        /// <summary>
        /// Empties the old part before the new template is built, so a Header that is a visual
        /// element is released from the old presenter before the new one shows it.
        /// </summary>
        private void OnBeforeApplyTemplate()
        {
            if (_elementHeaderPresenter != null)
                _elementHeaderPresenter.Content = null;
        }

        #endregion ' template part

        #region Visual states

        /// <summary>
        /// Exactly one state is chosen. Disabled wins, and when enabled the state depends on
        /// ForceMouseOver, not on the real pointer position.
        /// </summary>
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            if (!IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }
            if (IsEnabled && ForceMouseOver)
            {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }
            if (IsEnabled && !ForceMouseOver)
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }

        #endregion ' visual states

        #region IsMouseOver PropertyChanged Event

        /// <summary>
        /// Raised from OnPropertyChanged whenever UIElement.IsMouseOver changes and
        /// _throwIsMouseOverChanged is true.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = d as C1HierarchicalPresenter;
            Debug.Assert(source != null);
            if (source.IsMouseOverChanged != null && source._throwIsMouseOverChanged)
            {
                // Both values are unboxed from the change arguments, which hold booleans for
                // IsMouseOverProperty.
                source.IsMouseOverChanged(source, new PropertyChangedEventArgs<bool>
                {
                    OldValue = (bool)e.OldValue,
                    NewValue = (bool)e.NewValue,
                });
            }
        }

        #endregion ' ismouseover event

        #region ForceMouseOver

        /// <summary>
        /// Internal switch that shows the MouseOver state on demand. Each change re-evaluates the
        /// visual state with transitions.
        /// </summary>
        internal static readonly DependencyProperty ForceMouseOverProperty =
            DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1HierarchicalPresenter), new PropertyMetadata(OnForceMouseOverPropertyChanged));

        internal bool ForceMouseOver
        {
            get { return (bool)GetValue(ForceMouseOverProperty); }
            set { SetValue(ForceMouseOverProperty, value); }
        }

        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as C1HierarchicalPresenter;
            Debug.Assert(o != null);
            o.ChangeVisualStateCommon(true);
        }

        #endregion ' forcemouseover

        #region ** ctors

        /// <summary>
        /// The state is set without transitions when the control loads and with transitions when
        /// IsEnabled changes.
        /// </summary>
        public C1HierarchicalPresenter()
        {
            _throwIsMouseOverChanged = true;
            DefaultStyleKey = typeof(C1HierarchicalPresenter);

            base.Loaded += (s, a) => { ChangeVisualStateCommon(false); };
            base.IsEnabledChanged += (s, a) => { ChangeVisualStateCommon(true); };
            SetCustomDefaultValues();
        }

        #endregion ctors

        #region ** methods

        /// <summary>
        /// Clears the old header part, builds the template, then fetches and fills the new part.
        /// Errors throw only when a template exists and the control is not in design mode. The
        /// default state is applied only when no errors are reported.
        /// </summary>
        public override void OnApplyTemplate()
        {
            OnBeforeApplyTemplate();

            string errors = string.Empty;

            // Called when the template's tree is generated.
            base.OnApplyTemplate();

            // For each part, get it from the template and verify its type.
            _elementHeaderPresenter = GetTemplateChild<ContentPresenter>(HeaderPresenterElementName, false, ref errors);

            if (_elementHeaderPresenter != null) InitializeHeaderPresenterPart();

            // Report any errors.
            if (!string.IsNullOrEmpty(errors))
            {
                if (Template == null)
                    return;
                if (!PlatformIndependent.IsInDesignMode(this))
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1HierarchicalPresenter.\nDetails: {0}", errors));
            }
            else
            {
                // If there were no errors, activate the default visual state.
                ChangeVisualStateCommon(false);
            }
        }

        /// <summary>
        /// Wraps the framework lookup with a type check. A child of the wrong type is returned as
        /// null, and the check adds to errors as ApplyTemplateHelper decides.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors)
            where T : class
        {
            DependencyObject obj = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, obj, required, ref errors);
            return (obj as T);
        }

        /// <summary>
        /// Looks the key up only in root.Resources, not in merged or ancestor dictionaries, and
        /// returns null when the resource is missing or of another type.
        /// </summary>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            object objResource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, objResource, required, ref errors);
            return (objResource as T);
        }

        /// <summary>
        /// Storyboard shortcut for the generic resource lookup.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        /// <summary>
        /// IsMouseOverProperty belongs to UIElement, so its changes are caught here rather than
        /// through this class's own property metadata.
        /// </summary>
        protected override void OnPropertyChanged(
            DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsMouseOverProperty)
                OnIsMouseOverPropertyChanged(this, e);
        }

        #endregion
    }

    #endregion

    #region ItemPreparedEventArgs

    /// <summary>
    /// Shared by ItemPrepared and ItemCleared. Element is the container, and Item is the data it
    /// shows, which may be the container itself.
    /// </summary>
    public class ItemPreparedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        public DependencyObject Element { get; set; }
        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        /// <value>The item.</value>
        public object Item { get; set; }
    }

    #endregion

    #region C1HierarchicalPresenterConverter

    /// <summary>
    /// Converts between strings and presenters. A string becomes a new presenter that shows it as
    /// Header.
    /// </summary>
    internal class C1HierarchicalPresenterConverter : StringTypeConverter
    {
        internal C1HierarchicalPresenterConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepts a presenter type or a string as the source type.
            return typeof(C1HierarchicalPresenter).IsAssignableFrom(sourceType) ||
                    typeof(string).IsAssignableFrom(sourceType);
        }

        /// <summary>
        /// Ignores context and culture. For example, "Sheet1" becomes a new presenter whose Header
        /// is "Sheet1" and which has no children.
        /// </summary>
        public override object ConvertFromString(ITypeDescriptorContext context, CultureInfo culture, string text)
        {
            return new C1HierarchicalPresenter
                {
                    Header = text,
                };
        }

        /// <summary>
        /// A null value throws. A presenter with a Header returns Header.ToString(), and anything
        /// else, including a presenter without a Header, returns value.ToString().
        /// </summary>
        public override string ConvertToString(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            var hp = value as C1HierarchicalPresenter;
            return (hp != null && hp.Header != null)
                       ? hp.Header.ToString()
                       : value.ToString();
        }
    }

    #endregion
}
