using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Interop;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Data;
using C1.WPF;


namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents WPF Hyperlink control. 
    /// </summary>
    public class C1HyperlinkButton : Button
    {
	    /// <summary>
	    /// Identifies the NavigateUri dependency property.
	    /// </summary>
	    public static readonly DependencyProperty NavigateUriProperty =
		    DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(C1HyperlinkButton), new UIPropertyMetadata(null));

	    internal const string HyperlinkElementName = "Hyperlink";
	    internal Hyperlink _elementHyperlink;
        
	    /// <summary>
	    /// Initializes a new instance of the <see cref="C1HyperlinkButton"/> class.
	    /// </summary>
	    public C1HyperlinkButton()
	    {
		    // Lets the theme look up this control's own default style instead of Button's.
		    DefaultStyleKey = typeof(C1HyperlinkButton);
	    }

	    /// <summary>
	    /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call
	    /// <see cref="M:System.Windows.FrameworkElement.ApplyTemplate"/>.
	    /// </summary>
	    public override void OnApplyTemplate()
	    {
		    base.OnApplyTemplate();

		    string errors = string.Empty;

		    // The "Hyperlink" part is required, so a template without it adds to errors and throws
		    // below.
		    _elementHyperlink = GetTemplateChild<Hyperlink>(HyperlinkElementName, true, ref errors);

		    if (_elementHyperlink != null) InitializeHyperlinkPart();
		    if (!string.IsNullOrEmpty(errors))
		    {
			    // The designer shows a broken template without throwing, so design surfaces keep
			    // loading.
			    if (!DesignerProperties.GetIsInDesignMode(this))
			    {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1HyperlinkButton.\nDetails: {0}", errors));
			    }
		    }
	    }

        /// <summary>
        /// Gets or sets the Universal Resource Identifier (URI) to navigate
        /// to when the hyperlink is clicked.
        /// </summary>
        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TargetName" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.Register("TargetName", typeof(string), typeof(C1HyperlinkButton), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the name or keyword of the browser window
        /// that displays the navigated content.
        /// </summary>
        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        /// <summary>
        /// Initializes the hyperlink part of the <see cref="C1HyperlinkButton" />.
        /// </summary>
        private void InitializeHyperlinkPart()
        {
			_elementHyperlink.SetBinding(Hyperlink.NavigateUriProperty,
				new Binding().From<C1HyperlinkButton>(this, x => x.NavigateUri));

			_elementHyperlink.SetBinding(Hyperlink.TargetNameProperty,
				new Binding().From<C1HyperlinkButton>(this, x => x.TargetName));

            // In a browser-hosted application the host carries out navigation, so no process is
            // started there.
            if (!BrowserInteropHelper.IsBrowserHosted)
            {
                _elementHyperlink.RequestNavigate += (s, e) =>
                {
                    try
                    {
                        // start a separate process to open the destination page according to the overridden e.Uniform Resource Identifier
                        Process.Start(new ProcessStartInfo(e.Uri.OriginalString));
                        // Marked handled only after a successful start; if the start fails, the
                        // exception is swallowed and the event stays unhandled.
                        e.Handled = true;
                    }
                    catch
                    {
                    }
                };
            }
        }

        /// <summary>
        ///     Gets the child instance of the type specified as the type parameter or template 
        ///     with the specified name from the current System.Windows.Controls.ControlTemplate, 
        ///     if it has been built, as determined by the asFrozen check.
        /// </summary>
        /// <param name="childName">Name of the Child.</param>
        /// <param name="required">Does the Template part is required or not.</param>
        /// <param name="errors">Error.</param>
        /// <returns>
        ///     The template child.
        ///     Returns null if the name does not exist, if it is not of type T,
        ///     if the template cannot be found, or if it exists as frozen.
        /// </returns>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject elem = base.GetTemplateChild(childName);

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, elem, required, ref errors);

            return elem as T;
        }
    }
}
