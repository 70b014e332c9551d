using System;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon.HtmlRenderer;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a ribbon item that lists and displays the available fonts.
	/// </summary>
	internal class RibbonFontComboBox : RibbonComboBox
	{
		private static StringFormat _DrawingStringFormat;
		static RibbonFontComboBox()
		{
			// One StringFormat is shared by all instances; measure and draw each reset its
			// right-to-left flag before use because the last control to use it may have a
			// different direction.
			_DrawingStringFormat = new StringFormat();
			_DrawingStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			_DrawingStringFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonFontComboBox"/> class with the specified
		/// text and images.
		/// </summary>
		public RibbonFontComboBox()
		{
		}
		#region Internal

		internal override void CreateXElement()
		{
			// Items are built here, not in CreateCollections, because this class replaces that
			// step to create only the extra items.
			XRibbonElement = new XRibbonFontComboBox(this);

			// items
			_items = new RibbonItemCollection(this, ItemListType.Items);

			// generate default items
			_items.BeginUpdate();
			// Only families with a regular style get an entry, one owner-drawn button for each;
			// the button tag holds the family and its default hidden state.
			foreach (System.Drawing.FontFamily ff in System.Drawing.FontFamily.Families)
			{
				if (ff.IsStyleAvailable(FontStyle.Regular))
				{
					RibbonButton btn = new RibbonButton(ff.Name);
					btn.Tag = new ShouldDrawFontEventArgs(ff, IsHidden(ff.Name));
					btn.MeasureItem += measureFontItem_MeasureItem;
					btn.DrawItem += measureFontItem_DrawItem;
					btn.OwnerDraw = true;

					// visible flag will be set in OnDropDown: ((ShouldDrawFontEventArgs)btn.Tag).ShouldDraw
					_items.AddDirect(btn);
				}
			}
			_items.EndUpdate();
		}

		internal override void EnsureSharedItem()
		{
			this.SharedItem = new XRibbonFontComboBoxItem(base.Xrcbi);
		}



		/// <summary>
		/// Items is filled in CreateXElement; only the extra menu items are made here.
		/// </summary>
		internal override void CreateCollections()
		{
			// These items must be initialized in CreateXElement.
			_extraItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
		}

		/// <summary>
		/// Clears all collections.
		/// It is designed to be used by <see cref="Ribbon.RibbonClipboard"/>.
		/// </summary>
		/// <param name="cd"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			foreach (object x in _extraItems)
				((RibbonItem)x).ClearCollectionsOnDesignSurface(cd);

			// The designer change is reported on MenuItems because the font list itself is never
			// serialized.
			var prop = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
			cd.Changing(this, prop);
			_extraItems.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
		}

		internal override void Apply(RibbonItem b)
		{
			foreach (object x in ((RibbonComboBox)b).MenuItems)
			{
				RibbonItem item = ((RibbonItem)x).TryGetLocalized();
				if (item != null) _extraItems.AddDirect(item);
			}
		}


		/// <summary>
		/// Initializes the instance. Default values are passed throug a parameter.
		/// It is designed to be used by <see cref="RibbonClipboard"/>.
		/// </summary>
		/// <param name="collection">The values for the new instance.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			// A new font box starts with an empty label.
			Label = "";
		}
		#endregion
		#region Overrides



		/// <exclude/>
		protected override void OnDropDown(EventArgs e)
		{
			// this is a simple method to hide a font from the drop-down list.
			foreach (RibbonButton btn in _items)
			{
				// Each opening gives handlers a new chance to hide fonts; the hidden state
				// persists in the tag between openings.
				ShouldDrawFontEventArgs args = (ShouldDrawFontEventArgs)btn.Tag;
				OnShouldDrawFont(args);
				btn.Visible = args.ShouldDraw;
			}

			base.OnDropDown(e);
		}
		internal override RibbonItemTypeCode TypeCodeInternal()
		{
			return RibbonItemTypeCode.FontComboBox;
		}

		/// <exclude/>
		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			if (listType == ItemListType.ExtraItems)
				return base.GetEditorNewItemTypes(listType);
			return null;
		}
		/// <exclude/>
		internal override string GetEditorCaption(ItemListType listType)
		{
			if (listType == ItemListType.ExtraItems)
				return Strings.MiscStrings.FontComboBoxMenuCE;
			return null;

		}
		#endregion
		#region Ribbon config tool interface

		/// <summary>
		/// Loads the state of this instance from the specified XML node.
		/// It is designed to be used by <see cref="Ribbon.RibbonConfigTool"/>.
		/// </summary>
		/// <param name="node">The XML node to use.</param>
		/// <param name="rc">Service that can be used to resolve input types.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			LoadListItemCollection(node, rc, false);
			// A missing previewFonts value reads as true, matching the default.
			PreviewFonts = XmlUtil.Read(node, "previewFonts", true);

		}

		private bool IsHidden(string name)
		{
			// Matches the listed names, plus any name containing "_boot", "Symbol" or "Wingdings";
			// these start hidden in the list.
			return (name.Contains("_boot") ||
					name == "Cambria Math" ||
					name == "Marlett" ||
					name == "MS Outlook" ||
					name == "MS Reference Specialty" ||
					name == "MT Extra" ||
					name == "SWGamekeys MT" ||
					name.Contains("Symbol") ||
					name == "Vijaya" ||
					name == "Webdings" ||
					name.Contains("Wingdings") ||
					name == "ZWAdobeF"
					);

		}

		/// <summary>
		/// Writes the state of this instance to the specified XML writer.
		/// It is designed to be used by <see cref="Ribbon.RibbonConfigTool"/>.
		/// </summary>
		/// <param name="writer">The XML writer to use.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Only the extra items are written; the font list is rebuilt from installed fonts on
			// creation.
			writer.WriteStartElement("fontComboBox");
			SaveListItemCollection(writer, false);
			XmlUtil.Write(writer, "previewFonts", PreviewFonts, true);
			writer.WriteEndElement();

		}


		#endregion
		#region Public properties

		/// <summary>
		/// Gets or sets a value indicating whether font names are drawn using the same fonts in the drop-down list.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonFontComboBox.PreviewFonts", "Indicates whether font names are drawn using the same fonts in the drop-down list.")]
		[DefaultValue(true)]
		public bool PreviewFonts
		{
			get { return Fdi.PreviewFonts_; }
			set { Fdi.PreviewFonts_ = value; }
		}

		/// <summary>
		/// Gets the collection of items in the drop-down portion of the <see cref="RibbonFontComboBox"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new RibbonItemCollection Items
		{
			get
			{
				return base.Items;
			}
		}
		/// <exclude/>
		protected override bool ShouldSerializeItems()
		{
			// Items are generated from installed fonts, so the designer never writes them.
			return false;
		}
		#endregion
		#region Public Events

		/// <summary>
		/// Occurs when each of a <see cref="RibbonFontComboBox"/> drop-down's items is about to be drawn.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonFontComboBox.ShouldDrawFont", "Allows hiding some fonts in the drop-down list or display their names using the default font.")]
		public event EventHandler<ShouldDrawFontEventArgs> ShouldDrawFont
		{
			add { Fdi.ShouldDrawFont += value; }
			remove { if (Fdi != null) Fdi.ShouldDrawFont -= value; }
		}
		/// <exclude/>
		protected virtual void OnShouldDrawFont(ShouldDrawFontEventArgs e)
		{
			var handler = Fdi.GetShouldDrawFontHandler();
			handler?.Invoke(this, e);
		}
		#endregion
		#region Implementation

		/// <exclude/>
		private XRibbonFontComboBoxItem Fdi
		{
			get { return (XRibbonFontComboBoxItem)SharedItem; }
		}

		#region Implementation
		private void measureFontItem_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			if (!RibbonControl.Rtl)
				_DrawingStringFormat.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
			else
				_DrawingStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			// Starts above the 500 limit, so if the font cannot be made or measured the name falls
			// back to the default font.
			int width = 600;

			RibbonButton btn = (RibbonButton)sender;
			ShouldDrawFontEventArgs args = (ShouldDrawFontEventArgs)btn.Tag;
			Graphics gr = e.Graphics;

			XStyleSet styleSet = null;
			styleSet = RibbonControl.XStyleSet; ;

			if (!args.DrawUsingDefaultFont)
			{
				try
				{
					Font fnt = RibbonUtil.GetFont(args.FontFamily, styleSet != null ? styleSet.GroupFontStyleFontSize : 12);
					if (fnt != null)
					{
						SizeF len = gr.MeasureString(btn.Text, fnt, new PointF(0, 0), _DrawingStringFormat);
						fnt.Dispose();
						// Example: a 120.6 wide measurement gives a width of 124; the 4 is
						// padding.
						width = (int)len.Width + 4;
					}
				}
				catch
				{
					// Exception in GraphicsDevice.MeasureString(string, Font, Point, StringFormat)
				}
			}

			// A name wider than 500 in its own font, or one that failed, is marked to draw with
			// the default font from now on, and DrawItem honours the same flag.
			if (width > 500)
			{
				args.DrawUsingDefaultFont = true;

				SizeF size;
				if (styleSet != null)
				{
					size = gr.MeasureString(btn.Text, styleSet.GroupFontStyle,
						new PointF(0, 0), _DrawingStringFormat);
				}
				else
				{
					Font fnt = RibbonUtil.GetFont(RibbonUtil.GetFont(this).FontFamily, 12);
					size = gr.MeasureString(btn.Text, fnt, new PointF(0, 0), _DrawingStringFormat);
					fnt.Dispose();
				}
				width = (int)size.Width + 4;
			}

			// in Office12 the item height is constant becauses this control allows negative
			// values for the Y axis in styles but it seems that Office12 does not take this into account.
			e.ItemHeight = ScaleY(24);
			// The menu width only grows, so it ends up as wide as the widest name.
			if (width > e.ItemWidth) { e.ItemWidth = width; }

		}

		private void measureFontItem_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();

			RectangleF layoutRect = new RectangleF();
			// The text is inset 3 from the left edge of the item bounds.
			layoutRect.X = e.Bounds.X + 3;
			layoutRect.Width = e.Bounds.Width - 3;
			layoutRect.Y = e.Bounds.Y;
			layoutRect.Height = e.Bounds.Height;

			IRibbonControl rbc = RibbonControl;
			if (!rbc.Rtl)
				_DrawingStringFormat.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
			else
				_DrawingStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			RibbonButton btn = (RibbonButton)sender;
			ShouldDrawFontEventArgs args = (ShouldDrawFontEventArgs)btn.Tag;
			Graphics gr = e.Graphics;
			SolidBrush brush = new SolidBrush(e.ForeColor);
			// Stays true unless the preview font draws successfully, so any failure falls back to
			// the default font.
			bool itemDrawn = true;

			XStyleSet styleSet = null;
			styleSet = rbc.XStyleSet;

			if (!args.DrawUsingDefaultFont)
			{
				try
				{
					Font fnt = RibbonUtil.GetFont(args.FontFamily, styleSet != null ? styleSet.GroupFontStyleFontSize : 12);
					if (fnt != null)
					{
						gr.DrawString(btn.Text, fnt, brush, layoutRect, _DrawingStringFormat);
						fnt.Dispose();
						itemDrawn = false;
					}
				}
				catch
				{
				}
			}

			if (itemDrawn)
			{
				if (styleSet != null)
					gr.DrawString(btn.Text, styleSet.GroupFontStyle,
						brush, layoutRect, _DrawingStringFormat);
				else
				{
					Font fnt = RibbonUtil.GetFont(RibbonUtil.GetFont(this).FontFamily, 12);
					gr.DrawString(btn.Text, fnt, brush, layoutRect, _DrawingStringFormat);
					fnt.Dispose();
				}
			}
			// The brush is created for each item and disposed here; an exception in the fallback
			// draw skips this.
			brush.Dispose();

		}
		#endregion
		#endregion
	}
}
