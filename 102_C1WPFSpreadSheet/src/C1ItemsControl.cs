using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace C1.WPF.SpreadSheet
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

    #region C1ItemsControl

    [StyleTypedProperty(Property = "ItemStyle", StyleTargetType = typeof(ContentControl))]
    [System.ComponentModel.LicenseProvider]
    public class C1ItemsControl : ItemsControl
    {
        private void SetCustomDefaultValues()
        {
        }

        /// <summary>
        /// Creates or identifies the element used to display the specified item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            ContentControl r = new ContentControl();
            // The container's Style is bound to ItemStyle, so a change to ItemStyle restyles
            // containers already generated.
            r.SetBinding(FrameworkElement.StyleProperty, new Binding().From(this, p => p.ItemStyle));
            return r;
        }

        /// <summary>
        /// Applies the item template and content to the container.
        /// </summary>
        /// <param name="element">The container element.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // An item that is its own container is left as it is. The base ItemsControl
            // preparation is skipped, so ItemTemplate and Content are assigned here.
            if (element == item) { return; }
            // Assumes every container is a ContentControl, which holds for containers made by
            // GetContainerForItemOverride. Any other element gives a null here.
            ContentControl cc = element as ContentControl;
            // A selector takes precedence over ItemTemplate, even when it returns null.
            DataTemplate template = ItemTemplateSelector != null ? ItemTemplateSelector.SelectTemplate(item, element) : ItemTemplate;
            cc.ContentTemplate = template;
            cc.Content = item;
        }

        #region public

        /// <summary>
        /// Gets or sets the Style to use for the items.
        /// </summary>
        public Style ItemStyle
        {
            get { return (Style)GetValue(ItemStyleProperty); }
            set { SetValue(ItemStyleProperty, value); }
        }

        public static readonly DependencyProperty ItemStyleProperty =
            DependencyProperty.Register("ItemStyle", typeof(Style), typeof(C1ItemsControl), null);

        /// <summary>
        /// Gets or sets the DataTemplate used to display each item.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(C1ItemsControl), null);

        public C1ItemsControl()
        {
            DefaultStyleKey = typeof(C1ItemsControl);
            SetCustomDefaultValues();
        }
        #endregion public

    }

    #endregion


    [System.ComponentModel.LicenseProvider]
    public class C1HeaderedItemsControl : C1ItemsControl
    {

        #region Header related
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the HeaderTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register(
                "HeaderTemplate",
                typeof(DataTemplate),
                typeof(C1HeaderedItemsControl),
                null
            );

        /// <summary>
        /// Gets or sets the DataTemplateSelector that is used to provide an object's header template. 
        /// </summary>
        public C1DataTemplateSelector HeaderTemplateSelector
        {
            get { return (C1DataTemplateSelector)GetValue(HeaderTemplateSelectorProperty); }
            set { SetValue(HeaderTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Identifies the HeaderTemplateSelector dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateSelectorProperty =
            DependencyProperty.Register(
                "HeaderTemplateSelector",
                typeof(C1DataTemplateSelector),
                typeof(C1HeaderedItemsControl),
                null);

        #endregion

        #region ** ctor

        public C1HeaderedItemsControl()
        {
            DefaultStyleKey = typeof(C1HeaderedItemsControl);
        }
        #endregion ctor

        internal bool _isLoaded;

        /// <summary>
        /// Returns whether the item is its own container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1HeaderedContentControl;
        }


        /// <summary>
        /// Creates or identifies the element used to display the specified item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var c = new C1HeaderedContentControl();
            c.SetBinding(FrameworkElement.StyleProperty, new Binding().From(this, p => p.ItemStyle));
            return c;
        }
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The check must come before the base call; otherwise the base method would make the
            // item its own Content.
            if (element == item) { return; }
            base.PrepareContainerForItemOverride(element, item);

            C1HeaderedContentControl container = element as C1HeaderedContentControl;

            DataTemplate template = HeaderTemplateSelector != null ? HeaderTemplateSelector.SelectTemplate(item, element) : HeaderTemplate;
            container.HeaderTemplate = template;

            // A UIElement item is not set as Header because it is already the Content, and an
            // element can have only one visual parent.
            if (!(item is UIElement)) container.Header = item;
        }

    }

#pragma warning restore 1591
}
