using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using C1.Framework;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Contains information about an item in a <see cref="C1Combo"/>.
	/// </summary>
	internal class ComboBoxItem
	{
		private IComboBox _owner;
		private string _displayText = string.Empty;	
		private C1Icon _icon = null;
		private int _imageIndex = -1;
		private string _imageKey = string.Empty;
		private object _value;
		private object _cacheValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComboBoxItem"/> class.
		/// </summary>
		public ComboBoxItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComboBoxItem"/> class with new owner.
		/// </summary>
		/// <param name="owner">New owner of combobox item.</param>
		internal ComboBoxItem(IComboBox owner)
		{
			_owner = owner;
		}

		internal void SetOwner(IComboBox owner)
		{
			_owner = owner;
		}

		internal bool HasOwner
		{
			get
			{
				return (_owner != null);
			}
		}

		/// <summary>
		/// Gets or sets the value associated with an item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ComboBoxItem.Value", "The value of combobox item.")]
		[TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		public object Value
		{
			get
			{
				return _value;
			}

			set
			{
				// Values are frozen while the owning collection is locked; display text and images
				// stay editable.
				if (IsFixed)
				{
					throw new ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItem);
				}
				_value = value;
			}
		}

		/// <summary>
		/// Holds a cached value for the owner; it is not checked against the lock.
		/// </summary>
		internal object Tag
		{
			get
			{
				return _cacheValue;
			}
			set
			{
				_cacheValue = value;
			}
		}

		/// <summary>
		/// Gets or sets text that is displayed on an item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ComboBoxItem.DisplayText", "The text that is displayed on an item.")]
		public string DisplayText
		{
			get
			{
				// An empty or null display text falls back to the value's text, and to null when
				// the value is null too.
				if (string.IsNullOrEmpty(_displayText))
				{
					return Value?.ToString();					
				}
				return _displayText;
			}
			set
			{				
				_displayText = value;
			}
		}

		internal string PlainText
		{
			get
			{
				// With no owner the text is treated as a plain list entry, so markup is kept as
				// typed.
				var itemMode = _owner != null ? _owner.ItemMode : ComboBoxItemMode.Default;
				if (itemMode == ComboBoxItemMode.Html ||
					itemMode == ComboBoxItemMode.HtmlPattern)
				{
					// Strips anything between angle brackets, non-greedy, so "<b>Red</b> car"
					// becomes "Red car"; entities such as &amp; are left as they are.
					return string.Concat(Regex.Replace(DisplayText, @"<.*?>", string.Empty));
				}
				return DisplayText;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="DisplayText"/> property should be persisted.
		/// </summary>
		/// <returns>true if the <see cref="DisplayText"/> property should be persisted; otherwise, false. </returns>
		/// <summary>
		/// Whether the drop-down shows this item as markup (the owner's Html and HtmlPattern modes).
		/// </summary>
		internal bool ShowedHtml => _owner != null && (_owner.ItemMode == ComboBoxItemMode.Html || _owner.ItemMode == ComboBoxItemMode.HtmlPattern);

		protected bool ShouldSerializeDisplayText()
		{
			// Only an explicitly set text is persisted, so the fallback to the value is never
			// written out.
			return !string.IsNullOrEmpty(_displayText);
		}

		/// <summary>
		/// Resets the <see cref="DisplayText"/> property to its default value.
		/// </summary>
		protected void ResetDisplayText()
		{
			_displayText = string.Empty;
		}

		/// <summary>
		/// Gets or sets the <see cref="C1Icon"/> that is displayed on an item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ComboBoxItem.Icon", "The C1Icon that is displayed on an item.")]
		[DefaultValue(null)]
		public C1Icon Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				// Icon, image index and image key are mutually exclusive; setting one clears the
				// other two, and only when the new value differs.
				if (!ReferenceEquals(_icon, value))
				{
					_icon = value;
					_imageIndex = -1;
					_imageKey = string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the image list index value of the image displayed on an item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ComboBoxItem.ImageIndex", "The image list index value of the image displayed on an item.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(-1)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ImageIndexConverter))]
		public int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
			set
			{
				if (_imageIndex != value)
				{
					_imageIndex = value;
					_icon = null;
					_imageKey = string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the key accessor for the image in the <see cref="ImageList"/> property.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ImageKeyConverter))]
		public string ImageKey
		{
			get
			{
				return _imageKey;
			}
			set
			{
				if (_imageKey != value)
				{
					_imageKey = value;
					_icon = null;
					_imageIndex = -1;
				}
			}
		}

		/// <summary>
		/// Gets the image list used to display the image in the <see cref="ImageIndex"/> property.
		/// </summary>
		[Browsable(false)]
		public ImageList ImageList
		{
			get
			{
				return _owner?.ItemsImageList;
			}
		}

		/// <summary>
		/// An item without an owner is never locked, so it can be edited freely before being added.
		/// </summary>
		private bool IsFixed
		{
			get
			{
				if (_owner == null)
				{
					return false;
				}
				return _owner.Items.IsLocked;
			}
		}
	}
}
