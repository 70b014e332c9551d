using System;
using System.Xml;
using System.ComponentModel;
using C1.Framework;
using System.Drawing;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A container that displays colors.
	/// </summary>
	/// <remarks>
	/// <list type="table">
	/// <listheader>
	/// <description>Key</description>
	/// <description>H</description>
	/// <description>D</description>
	/// <description>M</description>
	/// </listheader>
	/// <item>
	/// <description>Access key</description>
	/// <description>No</description>
	/// <description/>
	/// <description/>
	/// </item>
	/// <item>
	/// <description>ScreenTip</description>
	/// <description/>
	/// <description>No</description>
	/// <description/>
	/// </item>
	/// <item>
	/// <description>KeyTip</description>
	/// <description/>
	/// <description/>
	/// <description>No</description>
	/// </item>
	/// </list>
	/// </remarks>
	internal class RibbonColorPickerItem : RibbonItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonColorPickerItem"/> class.
		/// </summary>
		public RibbonColorPickerItem()
		{
			// Fills the palette from the palette type at construction time. Setting
			// OfficeColorPalette to a different value later refills Palette.
			Palette = RibbonColorPalette.GetColorPalette(OfficeColorPalette);
		}

		internal override void __InitXRibbonElement()
		{
			this.XRibbonElement= new RibbonColorPickerItemXRibbonLabel(this);
		}

		internal override void __InitSharedItem()
		{
			// The shared part is built from the element created in __InitXRibbonElement, so that
			// method has to run before this one.
			this.SharedItem = new RibbonColorPickerItemSharedRibbonLabel(this._r);
		}

		internal override RibbonItemTypeCode _GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ColorPickerItem;
		}

		/// <summary>
		/// Loads the settings of this object from an XmlNode.
		/// </summary>
		/// <param name="node">The XmlNode that contains information for loading.</param>
		/// <param name="rc">ISurpportDeserialization. The object used when loading this object's child items.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			base._Load(node);
			string colorPalette = "Highlight";
			XmlAttribute attr = node.Attributes["officeColorPalette"];
			if (attr != null)
				colorPalette = attr.Value;
			else
			{
				attr = node.Attributes["themes"];
				if (attr != null)
					colorPalette = attr.Value;
			}
			OfficeColorPalette = (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette), colorPalette);
			LargeButtons = XmlUtil.Read(node, "largeButtons", true);
			// These defaults match the ones Save leaves out, so saved and loaded items round-trip
			// to the same values.
			ColorsPerRow = XmlUtil.Read(node, "colorsPerRow", 5);
			ExpandColors = XmlUtil.Read(node, "expandColors", false);
			ToolTipColorNames = XmlUtil.Read(node, "toolTipColorNames", true);
			string color = XmlUtil.Read(node, "color0x", String.Empty);
			if (color.Length > 0)
				Color = RibbonColorPalette.IntToColor(int.Parse(color, System.Globalization.NumberStyles.AllowHexSpecifier));
			else
			{
				color = XmlUtil.Read(node, "color", String.Empty);
				if (color.Length > 0)
					Color = RibbonColorPalette.IntToColor(int.Parse(color));
				else
					ResetColor();
			}
		}

		/// <summary>
		/// Saves the current RibbonColorPickerItem to the specified XmlWriter.
		/// </summary>
		/// <param name="writer">The XmlWriter to which you want to save.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("colorPickerItem");
			base._Save(writer);
			// Defaults are Highlight, true, 5, false and true. Values equal to them are left out
			// of the XML.
			XmlUtil.Write(writer, "officeColorPalette", OfficeColorPalette.ToString(), "Highlight");
			XmlUtil.Write(writer, "largeButtons", LargeButtons, true);
			XmlUtil.Write(writer, "colorsPerRow", ColorsPerRow, 5);
			XmlUtil.Write(writer, "expandColors", ExpandColors, false);
			XmlUtil.Write(writer, "toolTipColorNames", ToolTipColorNames, true);
			if (ShouldSerializeColor())
				writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets the predefined color palette in this <see cref="RibbonColorPickerItem"/>.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPickerItem.OfficeColorPalette", "Specifies the predefined color palette."), DefaultValue(OfficeColorPalette.Highlight)]
		public OfficeColorPalette OfficeColorPalette
		{
			get { return _r2.officeColorPalette; }
			set
			{
				if (_r2.officeColorPalette != value)
				{
					_r2.officeColorPalette = value;
					Palette = RibbonColorPalette.GetColorPalette(value);
				}
			}
		}

		RibbonColorPickerItemXRibbonLabel _r
		{
			get { return (RibbonColorPickerItemXRibbonLabel)this.XRibbonElement; }
		}
		RibbonColorPickerItemSharedRibbonLabel _r2
		{
			get { return (RibbonColorPickerItemSharedRibbonLabel)this.SharedItem; }
		}

		/// <summary>
		/// Gets or sets the color palette currently displayed in this <see cref="RibbonColorPickerItem"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonColorPalette Palette
		{
			get { return _r2.palette; }
			set { _r2.palette = value; }
		}

		/// <summary>
		/// Gets or sets whether the color picker buttons should be large or small.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPickerItem.LargeButtons", "Gets or sets whether the color picker buttons should be large or small."), DefaultValue(true)]
		public bool LargeButtons
		{
			get { return _r2.largeButtons; }
			set { _r2.largeButtons = value; }
		}

		/// <summary>
		/// Gets or sets the number of color elements that should be displayed per row.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPickerItem.ColorsPerRow", "Gets or sets the number of color elements that should be displayed per row."), DefaultValue(5)]
		public int ColorsPerRow
		{
			get { return _r2.colorsPerRow; }
			set { _r2.colorsPerRow = value; }
		}

		/// <summary>
		/// Gets or sets whether the palette should be expanded.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPickerItem.ExpandColors", "Gets or sets whether the palette should be expanded."), DefaultValue(false)]
		public bool ExpandColors
		{
			get { return _r2.expandColors; }
			set { _r2.expandColors = value; }
		}

		/// <summary>
		/// Gets or sets whether the color name should appear in the tool tip.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPickerItem.ToolTipColorNames", "Gets or sets whether to show the color names in tooltips."), DefaultValue(true), Localizable(true)]
		public bool ToolTipColorNames
		{
			get { return _r2.toolTipColorNames; }
			set { _r2.toolTipColorNames = value; }
		}

		/// <summary>
		/// Gets or sets the currently selected color.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPickerItem.Color", "Gets or sets the currently selected color.")]
		public Color Color
		{
			get { return _r2.color; }
			set
			{
				if (Color != value)
				{
					_r2.color = value;
					_OnSelectedColorChanged();
				}
			}
		}

		/// <summary>
		/// Returns whether the <see cref="Color"/> has changed from its default value and needs to be serialized.
		/// </summary>
		/// <returns>true if serialization is needed; otherwise, false.</returns>
		protected bool ShouldSerializeColor()
		{
			return !this.Color.IsEmpty;
		}

		/// <summary>
		/// Resets the <see cref="Color"/> to its default value.
		/// </summary>
		protected void ResetColor()
		{
			this.Color = Color.Empty;
		}
		
		/// <summary>
		/// Gets the index value of the specified <see cref="Color"/>.
		/// </summary>
		/// <param name="color">The color to get the index value of.</param>
		/// <returns>The zero-based index of the color.</returns>
		public int GetColorIndex(Color color)
		{
			int n = Palette.IndexOf(color);
			if (n == -1)
			{
				n = _r._OwnerRibbonControl.GetColorIndexOnCurrentColorPicker(color);
				if (ItemOwner.RibbonControl.Rtl)
					n = Palette.Count - n - 1;
			}
			return n;
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the element painted on the small image strip or large image strip.
		/// But <see cref="RibbonColorPickerItem"/> returns <see cref="SupportedGroupSizing.Any"/> always.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}

		/// <summary>
		/// The element's <see cref="ShowInSimplified"/> property is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowInSimplified
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Occurs when the item is clicked.
		/// </summary>
		[C1Category("Action"), C1Description("RibbonColorPickerItem.Click", "Occurs when the item is clicked.")]
		public event EventHandler Click
		{
			add
			{
				_r2.Click += value;
			}
			remove
			{
				if (_r2 != null)
					_r2.Click -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnClick(EventArgs e)
		{
			EventHandler handler = _r2.Click;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// For inner use.
		/// </summary>
		internal void _OnClick()
		{
			if (IsDisposed) return;
			// Mouse capture is released before handlers run, so a handler that opens a dialog or
			// moves focus does not leave capture with this item.
			Win32.ReleaseCapture();
			OnClick(EventArgs.Empty);
			_FireEvent(RibbonEventType.Click);
		}

		/// <summary>
		/// Occurs when the <see cref="Color"/> property has changed.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPicker.SelectedColorChanged", "Occurs when the Color property has changed.")]
		public event EventHandler SelectedColorChanged
		{
			add
			{
				_r2.SelectedColorChanged += value;
			}
			remove
			{
				if (_r2 != null) _r2.SelectedColorChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="SelectedColorChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedColorChanged(EventArgs e)
		{
			EventHandler handler = _r2.SelectedColorChanged;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// For inner use.
		/// </summary>
		internal void _OnSelectedColorChanged()
		{
			if (IsDisposed) return;
			OnSelectedColorChanged(EventArgs.Empty);
			_FireEvent(RibbonEventType.SelectedColorChanged);
		}

		/// <summary>
		/// Takes the color from the ribbon's current color picker only while _r2.hasColor is false.
		/// An item that holds its own color keeps it. Assigning Color raises SelectedColorChanged
		/// when the value differs.
		/// </summary>
		internal void _UpdatePickerColor()
		{
			if (!IsDisposed && !_r2.hasColor)
				Color = _r._OwnerRibbonControl.CurrentColorPickerColor;
		}
	}
}
