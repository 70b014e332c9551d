using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A <see cref="RibbonSplitButton"/> through which colors can be selected.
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
	/// <description>Yes</description>
	/// <description/>
	/// <description/>
	/// </item>
	/// <item>
	/// <description>ScreenTip</description>
	/// <description/>
	/// <description>Yes</description>
	/// <description/>
	/// </item>
	/// <item>
	/// <description>KeyTip</description>
	/// <description/>
	/// <description/>
	/// <description>Yes</description>
	/// </item>
	/// </list>
	/// </remarks>
	internal class RibbonColorPicker : RibbonSplitButton
	{
		/// <summary>
		/// Colors kept between openings of the More Colors dialog. Stays null until the dialog
		/// first returns OK, and is then replaced by the dialog's array.
		/// </summary>
		int[] customColors;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonColorPicker"/> class.
		/// </summary>
		public RibbonColorPicker()
		{
		}

		public RibbonColorPicker(string text) : base(text, null, null) { }
		public RibbonColorPicker(string text, Image smallImage) : base(text, smallImage, null) { }

		/// <summary>
		/// Builds the fixed dropdown content in this order: Automatic toggle, theme label and grid,
		/// standard label and grid, separator, More Colors button. The order here is the order
		/// shown in the dropdown.
		/// </summary>
		internal override void __InitXRibbonElement()
		{
			this.XRibbonElement = new RibbonColorPickerXRibbonSplitButton(this);

			_items = new RibbonItemCollection(this, ItemListType.Items);
			// The image is copied because _UpdateCustomColor paints the automatic color onto this
			// button's bitmap, and drawing on the shared ImageUtil image would change it for every
			// picker.
			_colorPicker_automaticColorButton = new RibbonToggleButton(BitmapUtil.Copy(ImageUtil.AutomaticColorImage));
			// CanDepress is false so a second click leaves the button pressed. The Click handler
			// only acts while Pressed is true.
			_colorPicker_automaticColorButton.CanDepress = false;
			_colorPicker_automaticColorButton.Text = Strings.ColorPickerStrings.AutomaticWithHotkey;
			_colorPicker_automaticColorButton.Pressed = true;
			_colorPicker_automaticColorButton.ToolTip = Strings.ColorPickerStrings.Automatic;
			// Hidden until ShowAutomaticColor is set. Load sets that flag from XML with false as
			// the default.
			_colorPicker_automaticColorButton.Visible = false;
			_colorPicker_automaticColorButton.Click += new EventHandler(_colorPicker_automaticColorButton_Click);
			_items._Add(_colorPicker_automaticColorButton);
			_items._Add(new RibbonLabel(Strings.ColorPickerStrings.ThemeColors));
			_colorPicker_themeColorsChooser = new RibbonColorPickerItem();
			_colorPicker_themeColorsChooser.LargeButtons = false;
			_colorPicker_themeColorsChooser.ExpandColors = true;
			_colorPicker_themeColorsChooser.Click += new EventHandler(_colorPicker_themeColorsChooser_Click);
			_items._Add(_colorPicker_themeColorsChooser);
			_items._Add(new RibbonLabel(Strings.ColorPickerStrings.StandardColors));
			_colorPicker_standardColorsChooser = new RibbonColorPickerItem();
			_colorPicker_standardColorsChooser.LargeButtons = false;
			// The standard row is laid out as one row of 10 swatches instead of the item default
			// of 5.
			_colorPicker_standardColorsChooser.ColorsPerRow = 10;
			_colorPicker_standardColorsChooser.OfficeColorPalette = OfficeColorPalette.Standard;
			_colorPicker_standardColorsChooser.Click += new EventHandler(_colorPicker_standardColorsChooser_Click);
			_items._Add(_colorPicker_standardColorsChooser);
			_items._Add(new RibbonSeparator());
			RibbonButton moreColorsButton = new RibbonButton(Strings.ColorPickerStrings.MoreColorsWithHotkey, ImageUtil.MoreColorsImage);
			moreColorsButton.ToolTip = Strings.ColorPickerStrings.MoreColors;
			moreColorsButton.Click += new EventHandler(_colorPicker_moreColorsButton_Click);
			_items._Add(moreColorsButton);
		}

		internal override void __InitSharedItem()
		{
			this.SharedItem = new RibbonColorPickerSharedRibbonSplitButton(this.XRibbonSplitButton);
		}

		internal override void __RegisterRequiredElements()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
		}

		internal override void _OnItemRemoved(RibbonItem item)
		{
		}

		/// <summary>
		/// Sets up a newly added picker: empty text plus a composite small icon, which is the
		/// FontColor bitmap with a bar path over it. The path is drawn in a 24 by 24 view box.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			Text = "";
			C1CompositeIcon icon = new C1CompositeIcon() { Size = RibbonConst.Ribbon_SmallImageSize };
            C1.Framework.C1BitmapIcon source = new C1.Framework.C1BitmapIcon() { ImageList = "Preset_SmallImages", ImageKey = "FontColor", Size = RibbonConst.Ribbon_SmallImageSize };
            C1.Framework.C1PathIcon path = new C1.Framework.C1PathIcon() { AllowSmoothing = false, Data = "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z", Size = RibbonConst.Ribbon_SmallImageSize, ViewBox = new Rectangle(0, 0, 24, 24) };
			icon.Icons.Add(source);
		    icon.Icons.Add(path);
            IconSet.Add(icon);
        }

		internal override RibbonItemTypeCode _GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ColorPicker;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			return false;
		}

		/// <summary>
		/// Reads attributes in the format Save writes. A hex "...0x" attribute wins over the older
		/// decimal attribute of the same name, and "officeColorPalette" wins over the older
		/// "themes". A missing attribute resets the value to its default. Enum.Parse and int.Parse
		/// throw on values they cannot parse.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			base._Load(node);
			base._LoadDropDown(node);
			// The default matches the default Save omits, so an element without the attribute
			// loads as Office.
			string colorPalette = "Office";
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
			color = XmlUtil.Read(node, "defaultColor0x", String.Empty);
			if (color.Length > 0)
				DefaultColor = RibbonColorPalette.IntToColor(int.Parse(color, System.Globalization.NumberStyles.AllowHexSpecifier));
			else
			{
				color = XmlUtil.Read(node, "defaultColor", String.Empty);
				if (color.Length > 0)
					DefaultColor = RibbonColorPalette.IntToColor(int.Parse(color));
				else
					ResetDefaultColor();
			}
			// Cleared before AutomaticColor is loaded and set again from XML right after, so the
			// flag ends at the stored value or false.
			ShowAutomaticColor = false;
			color = XmlUtil.Read(node, "automaticColor0x", String.Empty);
			if (color.Length > 0)
				AutomaticColor = RibbonColorPalette.IntToColor(int.Parse(color, System.Globalization.NumberStyles.AllowHexSpecifier));
			else
			{
				color = XmlUtil.Read(node, "automaticColor", String.Empty);
				if (color.Length > 0)
					AutomaticColor = RibbonColorPalette.IntToColor(int.Parse(color));
				else
					ResetAutomaticColor();
			}
			ShowAutomaticColor = XmlUtil.Read(node, "showAutomaticColor", false);

			// Common attributes are read last, after all picker-specific settings.
			base._LoadCommon(node);
		}

		/// <summary>
		/// Saves the current RibbonColorPicker to the specified XmlWriter.
		/// </summary>
		/// <param name="writer">The XmlWriter to which you want to save.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("colorPicker");
			base._Save(writer);
			base._SaveSubItems(writer);
			XmlUtil.Write(writer, "officeColorPalette", OfficeColorPalette.ToString(), "Office");
			if (this.ShouldSerializeColor())
				writer.WriteAttributeString("color0x", this.Color.ToArgb().ToString("X8"));
			if (this.ShouldSerializeDefaultColor())
				writer.WriteAttributeString("defaultColor0x", this.DefaultColor.ToArgb().ToString("X8"));
			XmlUtil.Write(writer, "showAutomaticColor", ShowAutomaticColor, false);
			if (ShouldSerializeAutomaticColor())
				writer.WriteAttributeString("automaticColor0x", AutomaticColor.ToArgb().ToString("X8"));

			base._SaveCommon(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets whether the "Automatic" item appears in the dropdown.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPicker.ShowAutomaticColor", "Indicates whether the 'Automatic' item appears in the dropdown."), DefaultValue(false)]
		public bool ShowAutomaticColor
		{
			get { return _r.showAutoColor; }
			set
			{
				_r.showAutoColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color that appears on the "Automatic" item.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPicker.AutomaticColor", "The color that appears on the 'Automatic' item in the dropdown.")]
		public Color AutomaticColor
		{
			get { return _r.automatic; }
			set
			{
				// Color.Empty is not stored. It is replaced by the default automatic color, so
				// this property is never empty.
				if (value.IsEmpty) value = RibbonConst.AutomaticColorDefault;
				_r.automatic = value;
			}
		}

		/// <summary>
		/// Returns whether the <see cref="AutomaticColor"/> has changed from its default value and needs to be serialized.
		/// </summary>
		/// <returns>true if serialization is needed; otherwise, false.</returns>
		protected bool ShouldSerializeAutomaticColor()
		{
			return this.AutomaticColor != RibbonConst.AutomaticColorDefault;
		}

		/// <summary>
		/// Resets the <see cref="AutomaticColor"/> to its default value.
		/// </summary>
		protected void ResetAutomaticColor()
		{
			this.AutomaticColor = RibbonConst.AutomaticColorDefault;
		}

		/// <summary>
		/// Gets or sets the predefined color palette in this <see cref="RibbonColorPicker"/>.
		/// </summary>
		[C1Category("Appearance"), C1Description("RibbonColorPicker.OfficeColorPalette", "Specifies the predefined color palette."), DefaultValue(OfficeColorPalette.Office)]
		public OfficeColorPalette OfficeColorPalette
		{
			get { return _r.colorPalette; }
			set { _r.colorPalette = value; }
		}

		/// <summary>
		/// Gets or sets the color that appears on this <see cref="RibbonColorPicker"/>.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPicker.DefaultColor", "The color that appears on this RibbonColorPicker.")]
		public Color DefaultColor
		{
			get { return _r.defaultColor; }
			set
			{
				// As with AutomaticColor, an empty value becomes the default. The ribbon is
				// redrawn only when the value actually changes.
				if (value.IsEmpty) value = RibbonConst.RibbonColorPicker_DefaultColorDefault;
				if (_r.defaultColor != value)
				{
					_r.defaultColor = value;
					IRibbonControl rc = ((IRibbonItem)this).RibbonControl;
					if (rc != null) rc.Update(true);
				}
			}
		}

		/// <summary>
		/// Returns whether the <see cref="DefaultColor"/> has changed from its default value and needs to be serialized.
		/// </summary>
		/// <returns>true if serialization is needed; otherwise, false.</returns>
		protected virtual bool ShouldSerializeDefaultColor()
		{
			return this.DefaultColor != RibbonConst.RibbonColorPicker_DefaultColorDefault;
		}

		/// <summary>
		/// Resets the <see cref="DefaultColor"/> to its default value.
		/// </summary>
		protected virtual void ResetDefaultColor()
		{
			this.DefaultColor = RibbonConst.RibbonColorPicker_DefaultColorDefault;
		}

		/// <summary>
		/// Gets or sets the currently selected color.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPicker.Color", "The color that is currently selected in this RibbonColorPicker.")]
		public Color Color
		{
			get { return _r.color; }
			set
			{
				// The event fires only on a real change, so assigning the current color again
				// raises nothing.
				if (Color != value)
				{
					_r.color = value;
					_OnSelectedColorChanged();
				}
			}
		}

		/// <summary>
		/// Returns whether the <see cref="Color"/> has changed from its default value and needs to be serialized.
		/// </summary>
		/// <returns>true if serialization is needed; otherwise, false.</returns>
		protected virtual bool ShouldSerializeColor()
		{
			// Here the default is Color.Empty, meaning no selection yet. Any other color,
			// including the default color, is saved.
			return !this.Color.IsEmpty;
		}

		/// <summary>
		/// Resets the <see cref="Color"/> to its default value.
		/// </summary>
		protected virtual void ResetColor()
		{
			this.Color = Color.Empty;
		}

		/// <summary>
		/// The element's largeimage is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image LargeImage
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// The element's <see cref="Items"/> property is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new RibbonItemCollection Items
		{
			get { return base.Items; }
		}

		/// <summary>
		/// Returns whether the <see cref="Items"/> has changed from its default value and needs to be serialized.
		/// </summary>
		/// <returns>true if serialization is needed; otherwise, false.</returns>
		protected override bool ShouldSerializeItems()
		{
			return false;
		}

		/// <summary>
		/// The elements <see cref="TextImageRelation"/> is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			get { return TextImageRelation.Automatic; }
			set { }
		}

		/// <summary>
		/// The elements <see cref="MaxDropDownItems"/> is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int MaxDropDownItems
		{
			get { return 0; }
			set { }
		}

		/// <summary>
		/// The element's <see cref="GripHandleVisible"/> property is ignored.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool GripHandleVisible
		{
			get { return false; }
			set { }
		}

		protected override void OnClick(EventArgs e)
		{
			// Clicking the main part of the split button applies the color shown on the button and
			// then raises the normal Click.
			Color = DefaultColor;
			base.OnClick(e);
		}

		/// <summary>
		/// Occurs when the <see cref="Color"/> property has changed.
		/// </summary>
		[C1Category("Behavior"), C1Description("RibbonColorPicker.SelectedColorChanged", "Occurs when the Color property has changed.")]
		public event EventHandler SelectedColorChanged
		{
			add
			{
				_r.SelectedColorChanged += value;
			}
			remove
			{
				// Only the remove accessor guards against a missing shared item. The add accessor
				// assumes it exists.
				if(_r != null) _r.SelectedColorChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="SelectedColorChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedColorChanged(EventArgs e)
		{
			EventHandler handler = _r.SelectedColorChanged;
			if (handler != null)
				handler(this, e);
		}

		internal void _OnSelectedColorChanged()
		{
			// Does nothing after disposal, so setting Color on a disposed picker raises no events.
			if (IsDisposed) return;
			OnSelectedColorChanged(EventArgs.Empty);
			_FireEvent(RibbonEventType.SelectedColorChanged);
		}

		internal RibbonColorPickerSharedRibbonSplitButton _r
		{
			get { return (RibbonColorPickerSharedRibbonSplitButton)this.SharedItem; }
		}

		RibbonToggleButton _colorPicker_automaticColorButton;
		internal RibbonToggleButton _XautomaticColorButton
		{
			get { return _colorPicker_automaticColorButton; }
			private set { _colorPicker_automaticColorButton = value; }
		}
		RibbonColorPickerItem _colorPicker_themeColorsChooser;
		internal RibbonColorPickerItem _XthemeColorsChooser
		{
			get { return _colorPicker_themeColorsChooser; }
			private set { _colorPicker_themeColorsChooser = value; }
		}
		RibbonColorPickerItem _colorPicker_standardColorsChooser;
		internal RibbonColorPickerItem _XstandardColorsChooser
		{
			get { return _colorPicker_standardColorsChooser; }
			private set { _colorPicker_standardColorsChooser = value; }
		}

		/// <summary>
		/// The button always shows a concrete color. Choosing Automatic (Color.Empty) shows
		/// AutomaticColor while Color stays empty. DefaultColor is set first so the button is
		/// updated before SelectedColorChanged fires.
		/// </summary>
		void _DoSelectColor(Color color)
		{
			if (!color.IsEmpty)
				DefaultColor = color;
			else
				DefaultColor = AutomaticColor;
			Color = color;
		}

		void _colorPicker_automaticColorButton_Click(object sender, EventArgs e)
		{
			// Pressed stays true because CanDepress is false, so clicking Automatic selects
			// Color.Empty.
			if (_XautomaticColorButton.Pressed) _DoSelectColor(Color.Empty);
		}

		void _colorPicker_moreColorsButton_Click(object sender, EventArgs e)
		{
			using (ColorDialog cd = new ColorDialog())
			{
				Color c = Color;
				// The dialog cannot start from an empty color, so Automatic starts it on
				// AutomaticColor.
				if (c.IsEmpty) c = AutomaticColor;
				cd.Color = c;
				cd.FullOpen = true;
				cd.CustomColors = customColors;

				// On Cancel, both the selection and the saved custom colors stay as they were.
				if (CommonDialogExt.ShowLocalizedDialog(cd) == DialogResult.OK)
				{
					customColors = cd.CustomColors;
					_DoSelectColor(cd.Color);
				}
			}
		}

		void _colorPicker_themeColorsChooser_Click(object sender, EventArgs e)
		{
			_DoSelectColor(_XthemeColorsChooser.Color);
		}

		void _colorPicker_standardColorsChooser_Click(object sender, EventArgs e)
		{
			_DoSelectColor(_XstandardColorsChooser.Color);
		}

		/// <summary>
		/// Paints the automatic color into the Automatic button's small icon. The base image is
		/// drawn again first to wipe out the earlier color, then a 14 by 14 square inset 1 pixel is
		/// filled. Transparent leaves the base image as it is. Nothing happens if the icon is not a
		/// bitmap icon or has no source.
		/// </summary>
		internal void _UpdateCustomColor()
		{
			C1BitmapIcon icon = _XautomaticColorButton.IconSet[RibbonConst.Ribbon_SmallImageSize] as C1BitmapIcon;
			if (icon != null && icon.Source != null)
			{
				using (Graphics gr = Graphics.FromImage(icon.Source))
				{
					gr.DrawImage(ImageUtil.AutomaticColorImage, 0, 0);
					Color customColor = _r.automatic;
					if (customColor != Color.Transparent)
					{
						using (SolidBrush brush = new SolidBrush(customColor))
							gr.FillRectangle(brush, new Rectangle(1, 1, 14, 14));
					}
				}
			}
		}
	}
}
