using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace C1.WPF.SpreadSheet 
{
    /// <summary>
    /// Provides the ability to create hierarchical data sets with different templates per level
    /// </summary>
    public class C1HierarchicalDataTemplate : DataTemplate, INotifyPropertyChanged
    {
        private Binding _itemsSource = null;
        private DataTemplate _itemTemplate = null;
        
        /// <summary>
        /// Provides the binding of the next level children to bind to <see cref="System.Windows:HierarchicalDataTemplate.ItemsSource"/>
        /// </summary>
        public Binding ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                // Reference comparison: assigning the same instance raises no notification.
                if (_itemsSource != value)
                {
                    _itemsSource = value;
                    OnPropertyChanged("ItemsSource");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the template for providing <see cref="System.Windows:HierarchicalDataTemplate.ItemTemplate"/>
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get
            {
                return _itemTemplate;
            }
            set
            {
                if (_itemTemplate != value)
                {
                    _itemTemplate = value;
                    OnPropertyChanged("ItemTemplate");
                }
            }
        }
        #region INotifyPropertyChanged implementation

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is read twice; an unsubscribe between the check and the call could make
            // the second read null.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Private so the event is exposed only through the explicit INotifyPropertyChanged
        /// implementation.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion
    }
}
