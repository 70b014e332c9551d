using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Used to store a user preferences used for displaying of hyperlinks.
	/// </summary>
	public class UserPreferences
	{
		/// <summary>
		/// Hyperlinks default to blue, underlined text on a transparent background, with the
		/// hyperlink settings switched on.
		/// </summary>
		Color _hyperLinkForeColor = Color.Blue;
		Color _hyperLinkBackColor = Color.Transparent;
		bool _hyperLinkUnderline = true;
		Color _searchResultsForeColor = Color.White;
		Color _searchResultsBackColor = Color.Blue;
		bool _useHyperLinkSettings = true;

		[Obsolete("Search highlighting now is viewer responsibility, not document.")]
		public Color SearchResultsForeColor
		{
			get
			{
				return _searchResultsForeColor;
			}
			set
			{
				// The event fires only on an actual change, so assigning the current value raises
				// nothing.
				if (_searchResultsForeColor != value)
				{
					_searchResultsForeColor = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SearchResultsForeColor"));
				}
			}
		}

		[Obsolete("Search highlighting now is viewer responsibility, not document.")]
		public Color SearchResultsBackColor
		{
			get
			{
				return _searchResultsBackColor;
			}
			set
			{
				if (_searchResultsBackColor != value)
				{
					_searchResultsBackColor = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SearchResultsBackColor"));
				}
			}
		}

		/// <summary>
		/// Specifies a hyperlink substring fore text color, that will be used if:
		/// UseHyperLinkSettings = true
		/// </summary>
		public Color HyperLinkForeColor
		{
			get
			{
				return _hyperLinkForeColor;
			}
			set
			{
				if (_hyperLinkForeColor != value)
				{
					_hyperLinkForeColor = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HyperLinkForeColor"));
				}
			}
		}


		/// <summary>
		/// Specifies a hyperlink substring background color, that will be used if:
		/// UseHyperLinkSettings = true
		/// </summary>
		public Color HyperLinkBackColor
		{
			get
			{
				return _hyperLinkBackColor;
			}
			set
			{
				if (_hyperLinkBackColor != value)
				{
					_hyperLinkBackColor = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HyperLinkBackColor"));
				}
			}
		}
		/// <summary>
		/// Specifies whether hyperlink substring will be underlined, if:
		/// UseHyperLinkSettings = true
		/// </summary>
		public bool HyperLinkUnderline
		{
			get
			{
				return _hyperLinkUnderline;
			}
			set
			{
				if (_hyperLinkUnderline != value)
				{
					_hyperLinkUnderline = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HyperLinkUnderline"));
				}
			}
		}

		/// <summary>
		/// Set true to use hyperlink display settings -> HyperLink(Foreground/Background)Color, HyperLinkUnderline.
		/// </summary>
		public bool UseHyperLinkSettings
		{
			get
			{
				return _useHyperLinkSettings;
			}
			set
			{
				// Turning this off keeps the three hyperlink values stored; they are just not to
				// be applied while it is false.
				if (_useHyperLinkSettings != value)
				{
					_useHyperLinkSettings = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UseHyperLinkSettings"));
				}
			}
		}

		/// <summary>
		/// Event raised then UserPreferences property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
    }
}
