using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Input;
using C1.WPF.SpreadSheet;

namespace C1.WPF.SpreadSheet.Toolbar
{
    /// <summary>
    /// A routed command that also exposes properties to make easly to bind 
    /// to controls.
    /// </summary>
    public class C1ToolbarCommand : RoutedCommand, INotifyPropertyChanged
    {
        private string _labelTitle;
        private ImageSource _smallImage;
        private ImageSource _largeImage;

        /// <summary>
        /// Gets or sets value of the label title.
        /// </summary>
        public string LabelTitle
        {
            // Raises PropertyChanged only when the value differs, so binding a control back to
            // this property does not loop on repeated sets of the same text.
            get { return _labelTitle; }
            set
            {
                if (_labelTitle != value)
                {
                    _labelTitle = value;
                    NotifyPropertyChanged("LabelTitle");
                }
            }
        }

        /// <summary>
        /// Gets or sets value of the small image source.
        /// </summary>
        public ImageSource SmallImageSource
        {
            get { return _smallImage; }
            set 
            {
                // Reference comparison: assigning a different ImageSource instance that shows the
                // same picture still raises SourceChanged-style notification.
                if (_smallImage != value)
                {
                    _smallImage = value;
                    NotifyPropertyChanged("SmallImageSource");
                }
            }
        }

        /// <summary>
        /// Gets or sets value of the large image source.
        /// </summary>
        public ImageSource LargeImageSource
        {
            get { return _largeImage; }
            set
            {
                if (_largeImage != value)
                {
                    _largeImage = value;
                    NotifyPropertyChanged("LargeImageSource");
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised with the property name as a string; bindings on controls listen for exactly
        /// "LabelTitle", "SmallImageSource" and "LargeImageSource".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // The null check skips raising when no listener is attached; the handler is read
            // twice, so a listener removed on another thread in between is not covered.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
