/*
 * Hosts two ordered collections of ribbon items, a left pane and a right pane, drawn by an
 * XStatusBar element tree that sits at the bottom of its parent. Changes to images, style, font,
 * RTL, enabled state or the parent are not applied at once: Update and UpdateState set pending
 * flags and invalidate, and OnPaint applies tooltip style, style reapplication, layout and height,
 * in that order, before drawing. A BeginUpdate/EndUpdate nesting counter blocks all of this, plus
 * background erasing, until the outermost EndUpdate. Load and Save read and write the settings and
 * both panes as a "statusBar" XML element, and a load in the designer runs inside a designer
 * transaction. WndProc adds sizing-grip hit testing, UI Automation root requests and popup
 * closing, and two index-aligned lists map shared items to their keyboard shortcuts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Automation.Provider;
using System.Xml;

using C1.Framework;
using C1.Util.Win;
using C1.Win.SuperTooltip;
using ISupportUia = C1.Win.Accessibility.ISupportUia;
using C1.Win.Ribbon.Localization;
using C1.Win.Themes.Shared;
using C1CategoryAttribute = C1.Win.Ribbon.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Ribbon.Localization.C1DescriptionAttribute;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Used with C1Ribbon to display status information.
	/// </summary>
	[C1Description("C1StatusBar", "Used with C1Ribbon control to display various types of status information.")]
	[ToolboxItem(true)]
	[Designer("C1.Win.Ribbon.Design.C1StatusBarDesigner")]
	[ToolboxBitmap(typeof(StatusBarControl), "C1StatusBar.png")]
	[ComVisible(true)]
	public class StatusBarControl : XView, IRibbonLayoutItem, IRibbonControl, ISupportDpi, ISupportDeserialization, IRibbonItem, ISupportInitialize, C1.Win.Accessibility.ISupportUiaContainer, IC1ThemeControl
	{
		/// <summary>
		/// Window message ids and hit-test result codes used by WndProc, BeginUpdate and EndUpdate.
		/// UiaRootObjectId is compared with the LParam of WM_GETOBJECT to spot a request for the UI
		/// Automation root.
		/// </summary>
		const int WM_SETREDRAW = 0x000B;
		const int WM_ERASEBKGND = 0x0014;
		const int WM_GETOBJECT = 0x003D;
		const int WM_NCHITTEST = 0x0084;
		const int WM_LBUTTONDOWN = 0x0201;
		const int UiaRootObjectId = -25;
		const int HTBOTTOMLEFT = 16;
		const int HTBOTTOMRIGHT = 17;
		const int HTTRANSPARENT = -1;

		/// <summary>
		/// True during the constructor, between BeginInit and EndInit, and after disposal starts.
		/// It is reported through both IRibbonControl.Initializing and IRibbonItem.Initializing.
		/// </summary>
		bool _initializing;
		/// <summary>
		/// Set by EndInit and UpdateState, even while updates are suspended. The next OnPaint
		/// clears it after it refreshes the tooltip style and the element's right-to-left setting.
		/// </summary>
		internal bool _stylesDirty;
		/// <summary>
		/// Pending-work flags. Update and UpdateState set them only while not suspended and
		/// parented, and OnPaint clears each one once it has done the work.
		/// </summary>
		bool _needUpdateState;
		bool _needResumeLayout;
		/// <summary>
		/// Set only at the end of EndInit. Before that, OnParentChanged may run the init pair
		/// itself and CreateViewAccessibility does not initialize the UIA root.
		/// </summary>
		bool _initCompleted;
		/// <summary>
		/// Owner set by AttachChild and cleared by DetachAll. When it is null the bar behaves as
		/// standalone, which affects bitRtl, bitShowSizeGrip, the Visible setter, popup closing and
		/// grip hit testing.
		/// </summary>
		IProductLicensing _ownerForm;
		/// <summary>
		/// The parent whose Resize and VisibleChanged events are currently subscribed. Every Update
		/// overload does nothing while this is null.
		/// </summary>
		Control _parent;

		RibbonThemeStyle _style;
		ImageList _smallImageList;
		ImageList _largeImageList;
		/// <summary>
		/// -1 means the right pane sizes automatically. Zero or more is an explicit width that
		/// UpdateViewAreaWidth caps to the content width.
		/// </summary>
		int _rightPaneWidth;
		Control _previousFocus;
		/// <summary>
		/// Saved position within the mnemonic matches for _mnemonicCurChar, so repeated presses of
		/// the same key step through the matches.
		/// </summary>
		IEnumerator<IMnemonicElement> _mnemonicEnumerator;
		char _mnemonicCurChar;

		/// <summary>
		/// BeginUpdate nesting depth. Any nonzero value suppresses painting, background erasing and
		/// deferred update requests. Dispose sets it very high so that none of these run again.
		/// </summary>
		int _suspendUpdateCount;

		bool _bitSizingGrip;
		bool _bitLogicalInfoChanged;
		bool _bitActGlobalMnemonic;

		/// <summary>
		/// Parallel lists: _sharedItemShortcuts[i] is the shortcut of _sharedItems[i]. AddShortcut,
		/// RemoveShortcut and ClearSharedItems always change both lists together so they keep the
		/// same length.
		/// </summary>
		List<SharedItem> _sharedItems = new List<SharedItem>();
		List<Keys> _sharedItemShortcuts = new List<Keys>();

		C1.Win.Accessibility.Items.UiaPane _uiaRoot;

		/// <summary>
		/// Initializes a new C1StatusBar instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public StatusBarControl()
			: base()
		{
			C1.Util.Licensing.ProviderInfo4.RequestLicense(typeof(StatusBarControl), this);

			// Not focusable by default; the Selectable property can change this. Double buffering
			// combined with Opaque means the element tree paints the whole client area without a
			// separate background pass.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.Opaque, true);

			// Initialization stays flagged until the last statement of the constructor, so the
			// collections and tooltip set up here are created while Initializing reports true.
			_initializing = true;
			_bitLogicalInfoChanged = true;
			ShowDropDownsOnTop = true;
			_bitSizingGrip = true;

			ScrollBars = ScrollBars.None;
			base.BorderStyle = BorderStyle.None;

			// Width follows the layout, and the starting height is 22 logical pixels scaled to the
			// device. At 144 DPI, for example, 22 becomes 33. The base setters are used because
			// the public overrides of AutoSize and Dock ignore assignments.
			base.AutoSizeElement = AutoSizeElement.Width;
			base.AutoSize = true;
			base.Dock = DockStyle.Bottom;
			base.Size = new Size(100, base.LogicalToDeviceUnits(22));

			base.TabStop = false;
			base.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			ShowToolTips = true;
			// The tooltip settings wrap InnerTooltip. Its link clicks go to StatusBar_LinkClicked,
			// and ResubscribeTooltip moves this handler whenever the tooltip object is replaced.
			ToolTipSettings = new ToolTipSettings(InnerTooltip, Font);
			InnerTooltip.LinkClicked += InnerTooltip_LinkClicked;

			// The root element becomes the view's Element. GetElements exposes its LeftPaneArea
			// and RightPaneArea children as the element lists behind the two item collections
			// created next.
			XStatusBar = new XStatusBar(this);
			this.Element = XStatusBar;

			LeftPaneItems = new RibbonItemCollection2(this, ItemListType.Items);
			RightPaneItems = new RibbonItemCollection2(this, ItemListType.RightPaneItems);
			_rightPaneWidth = -1;

			_initializing = false;
		}

		#region Superclass stuff

		/// <summary>
		/// Keeps exactly one LinkClicked subscription, on whichever tooltip is current, when the
		/// base class swaps tooltip instances.
		/// </summary>
		protected override void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
		{
			oldTooltip.LinkClicked -= InnerTooltip_LinkClicked;
			newTooltip.LinkClicked += InnerTooltip_LinkClicked;
		}

		/// <summary>
		/// The huge count makes UpdatingSuppressed true and turns OnPaint and every Update overload
		/// into no-ops during and after teardown. Items and the ribbon style are disposed only on
		/// an explicit Dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			_suspendUpdateCount = 1000000;
			if (!IsDisposed)
			{
				_initializing = true;
				if (disposing)
				{
					LeftPaneItems.ClearAndDisposeItemsDirect();
					RightPaneItems.ClearAndDisposeItemsDirect();

					DisposeRibbonStyle();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// BeginUpdate raises the nesting count, so redraw stays off until the matching EndInit
		/// calls EndUpdate.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			BeginUpdate();
			_initializing = true;
		}

		/// <summary>
		/// Registers both pane floatie owners with the designer first. It then clears _initializing
		/// before refreshing item elements, so the refresh sees initialization as finished.
		/// EndUpdate then re-enables drawing and requests a full state and layout update.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
			if (clientDesigner != null)
			{
				clientDesigner.AddStatusBarPaneFloatieOwner(false);
				clientDesigner.AddStatusBarPaneFloatieOwner(true);
			}

			_initializing = false;
			LeftPaneItems.RefreshItemElements();
			RightPaneItems.RefreshItemElements();
			EndUpdate();
			_stylesDirty = true;
			_initCompleted = true;
		}

		void IRibbonLayoutItem.AttachChild(IProductLicensing owner)
		{
			_ownerForm = owner;
		}

		void IRibbonLayoutItem.DetachAll()
		{
			_ownerForm = null;
		}

		bool IRibbonLayoutItem.Visible
		{
			get { return Visible; }
		}

		/// <summary>
		/// Non-empty only in right-to-left mode with a visible grip, where it is the grip's
		/// rectangle in screen coordinates. In every other case it returns Rectangle.Empty.
		/// </summary>
		Rectangle IRibbonLayoutItem.ClientBounds
		{
			get
			{
				if (bitRtl && XStatusBar.IsSizingGripVisible)
					return RectangleToScreen(GetBounds(XStatusBar.Grip));
				return Rectangle.Empty;
			}
		}

		void IRibbonLayoutItem.SetStyle(RibbonThemeStyle style)
		{
			RibbonStyle = style;
		}

		bool IRibbonControl.Initializing
		{
			get { return _initializing; }
		}

		/// <summary>
		/// True while any BeginUpdate is outstanding, and permanently after Dispose.
		/// </summary>
		bool IRibbonControl.UpdatingSuppressed
		{
			get { return _suspendUpdateCount != 0; }
		}

		bool IRibbonControl.DesignMode
		{
			get { return DesignMode; }
		}

		bool IRibbonControl.Rtl
		{
			get { return bitRtl; }
		}

		Font IRibbonControl.Font
		{
			get { return Font; }
		}

		RibbonThemeStyle IRibbonControl.RibbonStyle
		{
			get { return RibbonStyle; }
		}

		XStyleSet IRibbonControl.XStyleSet
		{
			get { return XStatusBar.StyleSet; }
		}

		ImageList IRibbonControl.SmallImageList
		{
			get { return _smallImageList; }
		}

		ImageList IRibbonControl.MediumImageList
		{
			get { return null; }
		}

		ImageList IRibbonControl.LargeImageList
		{
			get { return _largeImageList; }
		}

		/// <summary>
		/// Returns a designer only when the control is sited in design mode and the host's designer
		/// for it implements IRibbonClientDesigner and reports Initialized. At run time it is null,
		/// which is how EndInit and Load skip their designer steps.
		/// </summary>
		IRibbonClientDesigner IRibbonControl.ClientDesigner
		{
			get
			{
				if (Site != null && Site.DesignMode)
				{
					IDesignerHost dh = Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (dh != null)
					{
						IRibbonClientDesigner crd = dh.GetDesigner(this) as IRibbonClientDesigner;
						if (crd != null && crd.Initialized)
							return crd;
					}
				}
				return null;
			}
		}

		bool IRibbonControl.IsExternalTooltip
		{
			get { return (SuperTooltip != null); }
		}

		C1SuperTooltipBase IRibbonControl.EffectiveTooltip
		{
			get { return EffectiveTooltip; }
		}

		ToolTipSettings IRibbonControl.ToolTipSettings
		{
			get { return ToolTipSettings; }
		}

		bool IRibbonControl.PermanentIDs
		{
			get { return PermanentIDs; }
		}

		Control IRibbonControl.PreviousFocus
		{
			get { return _previousFocus; }
			set { _previousFocus = value; }
		}

		void IRibbonControl.AddShortcut(SharedItem sharedItem, Keys shortcut)
		{
			AddShortcut(sharedItem, shortcut);
		}

		void IRibbonControl.RemoveShortcut(SharedItem sharedItem)
		{
			RemoveShortcut(sharedItem);
		}

		void IRibbonControl.Update(bool stateChanged)
		{
			Update(stateChanged);
		}

		void IRibbonControl.Update(bool stateChanged, bool measureNeeded)
		{
			Update(stateChanged, measureNeeded);
		}

		void IRibbonControl.UpdateState()
		{
			UpdateState();
		}

		// RibbonEvent
		void IRibbonControl.RaiseRibbonEvent(IRibbonItem sender, RibbonEventType e)
		{
			// The sender must be a Component; the cast throws InvalidCastException for any other
			// IRibbonItem.
			OnRibbonEvent(new RibbonEventArgs((Component)sender, e));
		}

		// LinkClicked
		void IRibbonControl.RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e)
		{
			StatusBar_LinkClicked(sender, e);
		}

		void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
		{
			OnControlHostFromXmlNode(e);
		}

		void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
		{
			OnItemDeserialized(e);
		}

		void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
		{
			// do nothing
		}

		void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
		{
			// do nothing
		}

		void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
		{
			// do nothing
		}

		void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e)
		{
			OnUpdatingItemStyle(e);
		}

		/// <summary>
		/// Handlers see a clone of the item font, and the using block disposes that clone after the
		/// event, so a handler must not keep e.Font. FontPadding is always copied back. A new font
		/// is applied to a cloned style, which is then assigned, rather than by changing the
		/// existing style object.
		/// </summary>
		void IRibbonControl.RaiseUpdatingItemFont(UpdatingItemFontEventArgs e)
		{
			using (Font originalFont = e.Font.Clone() as Font)
			{
				e.Font = originalFont;
				OnUpdatingItemFont(e);
				e.HostElement.Style.FontPadding = e.FontPadding;
				if (e.NewFont != null)
				{
					Style style = e.HostElement.Style.Clone();
					style.Font = e.NewFont;
					e.HostElement.Style = style;
				}
			}
		}

		void IRibbonControl.EnsureMouseEntered()
		{
			OnMouseEnter(EventArgs.Empty);
		}

		void IRibbonControl.EnsureMouseLeaved()
		{
			OnMouseLeave(EventArgs.Empty);
		}

		/// <summary>
		/// Glyphs are rescaled from the old DPI to the new DPI before the base class rescales its
		/// own constants.
		/// </summary>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			RibbonStyle.RescaleGlyphs(deviceDpiOld, deviceDpiNew, this);
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		}
		#endregion

		#region IRibbonItem implement
		bool IRibbonItem.Initializing
		{
			get { return _initializing; }
		}

		string IRibbonItem.Name
		{
			get { return base.Name; }
		}

		/// <summary>
		/// The status bar is always its own ribbon control, so assignments are ignored.
		/// </summary>
		IRibbonControl IRibbonItem.RibbonControl
		{
			get { return this; }
			set { } // do nothing
		}

		bool IRibbonItem.ParentVisible
		{
			get { return true; }
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			// do nothing
		}

		IRibbonItem IRibbonItem.Owner
		{
			get { return null; }
		}

		void IRibbonItem.SetOwner(IRibbonItem newOwner, CollectionBase newOwnerItems)
		{
			// do nothing
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get { return RibbonItemTypeCode.StatusBar; }
		}

		C1.Framework.Element IRibbonItem.ThisElement
		{
			get { return XStatusBar; }
		}

		string IRibbonItem.TextLabel
		{
			get
			{
				return Text;
			}
		}

		/// <summary>
		/// Only the two pane list types map to collections; any other ItemListType yields null.
		/// GetElements below follows the same mapping onto the element tree.
		/// </summary>
		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType itemListType)
		{
			switch (itemListType) 
			{
				case ItemListType.Items:
					return LeftPaneItems;

				case ItemListType.RightPaneItems:
					return RightPaneItems;
			}

			return null;
		}

		ElementList IRibbonItem.GetElements(ItemListType itemListType)
		{
			switch (itemListType)
			{
				case ItemListType.Items:
					return XStatusBar.LeftPaneArea.Children;

				case ItemListType.RightPaneItems:
					return XStatusBar.RightPaneArea.Children;
			}
			return null;
		}

		/// <summary>
		/// Both panes offer the same set of item types to the collection editor; other list types
		/// get null.
		/// </summary>
		Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType itemListType)
		{
			Type[] types = null;

			if (itemListType == ItemListType.Items || itemListType == ItemListType.RightPaneItems)
			{
				types = new Type[] {
					typeof(ButtonControl),
					typeof(RibbonColorPicker2),
					typeof(ComboBoxCore),
                    typeof(DatePickerItem),
					typeof(FontComboBox2),
					typeof(RibbonGallery2),
					typeof(ColorGroupLabel),
					typeof(RibbonMenuItem),
					typeof(RibbonNumericBoxItem),					
					typeof(ProgressBarItem),
					typeof(Separator2),
					typeof(SplitButton2),
					typeof(RibbonTextBoxItem),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton2),					
					typeof(TrackBarItem),
					typeof(RibbonControlHost2)
				};
			}

			return types;
		}

		/// <summary>
		/// Validation uses the item's TypeCode. Any type code not listed, or any list type other
		/// than the two panes, is rejected.
		/// </summary>
		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
		{
			if (listType == ItemListType.Items || listType == ItemListType.RightPaneItems)
			{
				switch (item.TypeCode)
				{
					case RibbonItemTypeCode.Button:
					case RibbonItemTypeCode.ColorPicker:
					case RibbonItemTypeCode.ComboBox:
                    case RibbonItemTypeCode.DatePicker:
					case RibbonItemTypeCode.FontComboBox:
					case RibbonItemTypeCode.Gallery:
					case RibbonItemTypeCode.Label:
					case RibbonItemTypeCode.Menu:
					case RibbonItemTypeCode.NumericBox:
					case RibbonItemTypeCode.ProgressBar:
					case RibbonItemTypeCode.Separator:
					case RibbonItemTypeCode.SplitButton:
					case RibbonItemTypeCode.TextBox:
                    case RibbonItemTypeCode.TimePicker:
					case RibbonItemTypeCode.ToggleButton:
					case RibbonItemTypeCode.ToggleGroup:
					case RibbonItemTypeCode.TrackBar:
					case RibbonItemTypeCode.ControlHost:
						return true;
				}
			}

			return false;
		}

		string IRibbonItem.GetEditorCaption(ItemListType itemListType)
		{
			switch (itemListType)
			{
				case ItemListType.Items:
					return C1.Win.Ribbon.Localization.Strings.MiscStrings.SbLeftPaneItemsCE;

				case ItemListType.RightPaneItems:
					return C1.Win.Ribbon.Localization.Strings.MiscStrings.SbRightPaneItemsCE;
			}

			return null;
		}

		#endregion

		#region Public methods for serialize

		/// <summary>
		/// Loads the status bar from an XML file.
		/// </summary>
		/// <param name="fileName">The XML file.</param>
		/// <returns>True is successful, otherwise false.</returns>
		public bool Load(string fileName)
		{
			// Errors from parsing the file propagate as exceptions. Load returns false only when
			// the document has no statusBar root element.
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			return Load(doc);
		}

		/// <summary>
		/// Loads the status bar from an XML stream.
		/// </summary>
		/// <param name="stream">The XML stream.</param>
		/// <returns>True is successful, otherwise false.</returns>
		public bool Load(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			return Load(doc);
		}

		/// <summary>
		/// Loads the status bar from an XML document.
		/// </summary>
		/// <param name="doc">The XML document.</param>
		/// <returns>True is successful, otherwise false.</returns>
		public bool Load(XmlDocument doc)
		{
			// If the root is missing, nothing is changed and false is returned. Otherwise the
			// whole load runs between BeginUpdate and EndUpdate, so the control repaints once at
			// the end.
			XmlNode root = doc.SelectSingleNode("statusBar");
			if (root == null)
			{
				return false;
			}

			// In the designer, every change is made inside one transaction. The finally block
			// cancels it if an exception escapes before the commit.
			IRibbonClientDesigner designer = ((IRibbonControl)this).ClientDesigner;
			DesignerTransaction transaction = null;
			if (designer != null)
			{
				transaction = designer.DesignerHost.CreateTransaction(C1.Win.Ribbon.Localization.DesignStrings.MiscStrings.LoadSbTemplate);
			}
			BeginUpdate();
			try
			{
				// Shortcuts and designer floatie owners from the previous content are dropped
				// before any item is recreated.
				ClearSharedItems();
				if (designer != null)
				{
					designer.ClearFloatieOwners();
				}

				// Missing attributes fall back to the defaults -1, true and true, so a load
				// replaces the previous settings instead of merging into them.
				RightPaneWidth		= XmlUtil.Read(root, "rightPaneWidth", -1);
				ShowDropDownsOnTop = XmlUtil.Read(root, "showDropDownsOnTop", true);
				SizingGrip = XmlUtil.Read(root, "sizingGrip", true);

				// The font is stored as an invariant-culture converter string. If the attribute is
				// missing or empty, the font is reset to its ambient or default value.
				string font = XmlUtil.Read(root, "font", string.Empty);
				if (font.Length > 0)
				{
					TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
					Font = (Font)converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, font);
				}
				else
				{
					ResetFont();
				}

				// With no toolTipSettings child, only the tooltip maximum width is read, from a
				// toolTipMaxWidth attribute whose default is 0.
				XmlNode toolTipSettingsNode = root.SelectSingleNode("toolTipSettings");
				if (toolTipSettingsNode == null)
				{
					InnerTooltip.MaximumWidth = XmlUtil.Read(root, "toolTipMaxWidth", 0);
				}
				else
				{
					ToolTipSettings.Load(toolTipSettingsNode);
				}

				// Left Pane Items
				LeftPaneItems.ClearAndDisposeItems();
				// Existing items are disposed before each pane loads. A missing leftPane or
				// rightPane element leaves that pane empty.
				XmlNode paneNode = root.SelectSingleNode("leftPane");
				if (paneNode != null)
					LoadItems(LeftPaneItems, paneNode);

				// Right Pane Items
				RightPaneItems.ClearAndDisposeItems();
				paneNode = root.SelectSingleNode("rightPane");
				if (paneNode != null)
					LoadItems(RightPaneItems, paneNode);

				// Raised once both panes are filled, and before the commit. Changes made by
				// handlers therefore become part of the same designer transaction.
				OnStatusBarDeserialized(EventArgs.Empty);

				if (designer != null)
				{
					designer.AddStatusBarPaneFloatieOwner(false);
					designer.AddStatusBarPaneFloatieOwner(true);
				}

				if (transaction != null) // Commit only after OnStatusBarDeserialized
				{
					transaction.Commit();
					transaction = null;
				}
			}
			finally
			{
				if (transaction != null)
					transaction.Cancel();
				EndUpdate();
			}
			return true;
		}

		/// <summary>
		/// Only element children become items; comments, whitespace and text nodes are skipped.
		/// Each item is created from its node, added to the collection, and only then loaded, so it
		/// is already attached while it reads its settings. ItemDeserialized is raised per item in
		/// document order.
		/// </summary>
		private void LoadItems(RibbonItemCollection2 items, XmlNode paneNode)
		{
			foreach (XmlNode node in paneNode.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					RibbonItem2 item = RibbonItem2.Create(node, this);
					items.Add(item);
					item.Load(node, this);

					OnItemDeserialized(new ItemDeserializedEventArgs(item));
				}
			}
		}

		/// <summary>
		/// Saves the status bar to an XML file.
		/// </summary>
		/// <param name="fileName">The XML file.</param>
		public void Save(string fileName)
		{
			// Writes UTF-8 with indentation. The using block disposes the writer, which also
			// closes the file.
			using (XmlTextWriter xmlWriter = new XmlTextWriter(fileName, Encoding.UTF8))
			{
				xmlWriter.Formatting = Formatting.Indented;
				Save(xmlWriter);
			}
		}

		/// <summary>
		/// Saves the status bar to an XML stream.
		/// </summary>
		/// <param name="stream">The XML stream.</param>
		public void Save(Stream stream)
		{
			using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8))
			{
				xmlWriter.Formatting = Formatting.Indented;
				Save(xmlWriter);
			}
		}

		/// <summary>
		/// Serializes to Xml use <see cref="XmlTextWriter"/> .
		/// </summary>
		/// <param name="writer"></param>
		public void Save(XmlTextWriter writer)
		{
			// Writes the same attribute and element names that Load reads back. All attributes
			// come before ToolTipSettings.Save and the pane elements, because an XML writer
			// accepts attributes only before the element's child content.
			writer.WriteStartElement("statusBar");

			XmlUtil.Write(writer, "rightPaneWidth", RightPaneWidth, -1);
			XmlUtil.Write(writer, "showDropDownsOnTop", ShowDropDownsOnTop, true);
			XmlUtil.Write(writer, "sizingGrip", SizingGrip, true);
			// The font is written only when the nonpublic instance method ShouldSerializeFont
			// exists on the runtime type and returns true. It uses the same invariant-culture
			// converter format that Load parses.
			System.Reflection.MethodInfo shouldSerializeFont = this.GetType().GetMethod("ShouldSerializeFont", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (shouldSerializeFont != null)
			{
				object o = shouldSerializeFont.Invoke(this, null);
				if ((bool)o)
				{
					string sizerFont = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.Font);
					writer.WriteAttributeString("font", sizerFont);
				}
			}

			ToolTipSettings.Save(writer);

			// Left Pane Items
			writer.WriteStartElement("leftPane");
			foreach (RibbonItem2 item in LeftPaneItems)
				item.Save(writer);
			writer.WriteEndElement();

			// Right Pane Items
			writer.WriteStartElement("rightPane");
			foreach (RibbonItem2 item in RightPaneItems)
				item.Save(writer);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
		#endregion

		#region Serialization stuff

		/// <summary>
		/// The collection of status bar items on the left pane.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.LeftPaneItems", "Collection of status bar items on the left pane.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection2 LeftPaneItems { get; }

		/// <summary>
		/// The designer serializes a pane's collection only when it holds at least one item.
		/// </summary>
		protected bool ShouldSerializeLeftPaneItems()
		{
			return (LeftPaneItems.Count > 0);
		}

		/// <summary>
		/// The collection of status bar items on the right pane.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.RightPaneItems", "Collection of status bar items on the right pane.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection2 RightPaneItems { get; }

		protected bool ShouldSerializeRightPaneItems()
		{
			return (RightPaneItems.Count > 0);
		}

		/// <summary>
		/// The ImageList to get the small images to display on the status bar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.SmallImageList", "The ImageList to get the small images to display on the status bar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public ImageList SmallImageList
		{
			// Moves the RecreateHandle and Disposed subscriptions from the old list to the new
			// one. Removal works with freshly created delegates because delegates with the same
			// target and method compare equal. A handle recreation triggers a full state and
			// layout update, and disposal of the list clears the reference.
			get { return _smallImageList; }
			set
			{
				if (!object.ReferenceEquals(_smallImageList, value))
				{
					EventHandler OnSmallImageList_RecreateHandle = new EventHandler(SmallImageList_RecreateHandle);
					EventHandler OnSmallImageList_Disposed = new EventHandler(SmallImageList_Disposed);
					if (_smallImageList != null)
					{
						_smallImageList.RecreateHandle -= OnSmallImageList_RecreateHandle;
						_smallImageList.Disposed -= OnSmallImageList_Disposed;
					}

					_smallImageList = value;

					if (value != null)
					{
						value.RecreateHandle += OnSmallImageList_RecreateHandle;
						value.Disposed += OnSmallImageList_Disposed;
					}

					Update(true, true);
				}
			}
		}

		/// <summary>
		/// The ImageList to get the large images to display on the status bar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.LargeImageList", "The ImageList to get the large images to display on the status bar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			// Same subscription pattern as SmallImageList. Disposal is handled by
			// LargeImageList_Disposed, and handle recreation shares the small-list handler.
			get { return _largeImageList; }
			set
			{
				if (!object.ReferenceEquals(_largeImageList, value))
				{
					EventHandler OnSmallImageList_RecreateHandle = new EventHandler(SmallImageList_RecreateHandle);
					EventHandler OnSmallImageList_Disposed = new EventHandler(LargeImageList_Disposed);
					if (_largeImageList != null)
					{
						_largeImageList.RecreateHandle -= OnSmallImageList_RecreateHandle;
						_largeImageList.Disposed -= OnSmallImageList_Disposed;
					}

					_largeImageList = value;

					if (value != null)
					{
						value.RecreateHandle += OnSmallImageList_RecreateHandle;
						value.Disposed += OnSmallImageList_Disposed;
					}

					Update(true, true);
				}
			}
		}

		/// <summary>
		/// Specifies the style settings like metrics and colors of the Ribbon elements.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonThemeStyle RibbonStyle
		{
			get
			{
				// Created lazily with the current default color and lightness and scaled for the
				// device DPI. The change handler is attached only after EndUpdate, so this first
				// setup never calls OnRibbonStyleChanged.
				if ( _style == null )
				{
					_style = new RibbonThemeStyle();
					_style.BeginUpdate();
					_style.ApplyDefaults(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness);
					_style.RescaleGlyphs(GetDeviceDpi(), GetDeviceDpi(), this);
					_style.EndUpdate();
					_style.StyleChanged += OnRibbonStyleChanged;
				}
				return _style;

			}
			set
			{
				// The previous style is unsubscribed and disposed, so a style object must not be
				// reused after it is replaced. If null is assigned, the direct call to
				// OnRibbonStyleChanged reads RibbonStyle, and the getter creates a new default
				// style at once.
				if ( !object.ReferenceEquals(_style, value) )
				{
					DisposeRibbonStyle();

					_style = value;
					if ( value != null )
						_style.StyleChanged += OnRibbonStyleChanged;
					OnRibbonStyleChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The bar's height always comes from the style's StatusBarHeight constant, given in
		/// logical units. For example, a value of 22 at 120 DPI gives about 27 device pixels. A
		/// full restyle and re-layout is then requested.
		/// </summary>
		void OnRibbonStyleChanged(object sender, EventArgs e)
		{
			_bitLogicalInfoChanged = true;

			// Height changed comes from style.
			Size size = base.ClientSize;
			size.Height = base.LogicalToDeviceUnits(this.RibbonStyle.ConstSet[StyleConst.StatusBarHeight]);
			base.ClientSize = size;

			UpdateState();
		}

		/// <summary>
		/// Gets the properties of the built-in tooltip.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ToolTipSettings ToolTipSettings { get; }

		protected bool ShouldSerializeToolTipSettings()
		{
			return DisplayHelpers.HasNonDefaultProperties(this.ToolTipSettings);
		}

		/// <summary>
		/// Indicates whether the StatusBar can receive the input focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.Selectable", "Indicates whether the StatusBar can receive the input focus.")]
		[DefaultValue(false)]
		public bool Selectable
		{
			get { return GetStyle(ControlStyles.Selectable); }
			set { SetStyle(ControlStyles.Selectable, value); }
		}

		/// <summary>
		/// Width of the right pane of the status bar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.RightPaneWidth", "Width of the right pane of the status bar.")]
		[Localizable(true)]		
		public int RightPaneWidth
		{
			// At run time this returns the actual laid-out width of the right pane. At design time
			// it returns the stored setting, possibly -1, so the designer serializes the
			// configured value rather than the measured one.
			get 
			{
				if (!DesignMode)
				{
					return XStatusBar.RightPaneArea.Width;
				}
				return _rightPaneWidth;				
			}
			set
			{
				// Values below -1 collapse to -1, meaning automatic, so -5 behaves like -1. Only a
				// real change triggers a width update.
				if (value < -1) value = -1;
				if (_rightPaneWidth != value)
				{
					_rightPaneWidth = value;

					UpdateViewAreaWidth();
				}
			}
		}

		/// <summary>
		/// Serialized only when an explicit width of zero or more is set; ResetRightPaneWidth
		/// returns to automatic width.
		/// </summary>
		protected bool ShouldSerializeRightPaneWidth()
		{
			return (_rightPaneWidth >= 0);
		}

		protected void ResetRightPaneWidth()
		{
			RightPaneWidth = -1;
		}

		/// <summary>
		/// Indicates whether the drop-down windows should appear on top of the status bar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.ShowDropDownsOnTop", "Indicates whether the drop-down windows should appear on top of the status bar.")]
		[DefaultValue(true)]
		public bool ShowDropDownsOnTop { get; set; }

		/// <summary>
		/// Determines whether the status bar has a sizing grip.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.SizingGrip", "Determines whether the status bar has a sizing grip.")]
		[DefaultValue(true)]
		public bool SizingGrip
		{
			get { return _bitSizingGrip; }
			set
			{
				if (SizingGrip != value)
				{
					_bitSizingGrip = value;
					Update(true, true);
				}
			}
		}

		/// <summary>
		/// A flag that allows the users to keep the IDs persistent between changes and compilations if their values are explicitly re-assigned in the locale language.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Browsable(false)]
		public bool PermanentIDs { get; set; }

		/// <summary>
		/// Gets or sets the rendering mode for text.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new System.Drawing.Text.TextRenderingHint TextRenderingHint
		{
			get { return base.TextRenderingHint; }
			set { base.TextRenderingHint = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control and all its parent controls are displayed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
		[Localizable(true)]
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				// When the owner is a RibbonForm that is also the direct parent, the form's
				// auto-sizing is switched off during the visibility change and then restored to
				// its previous value. In every other case the base setter runs directly.
				RibbonForm form = _ownerForm as RibbonForm;
				if (form == null || !ReferenceEquals(_ownerForm, _parent))
				{
					base.Visible = value;
					return;
				}
				bool autoAdjustLayout = form.IsAutoSizing;
				form.IsAutoSizing = false;
				base.Visible = value;
				form.IsAutoSizing = autoAdjustLayout;
			}
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AutoSizeElement AutoSizeElement
		{
			get { return base.AutoSizeElement; }
			// Setters with empty bodies keep these values fixed at what the constructor set. Dock
			// stays Bottom, AutoSize stays true and BorderStyle stays None whatever the designer
			// or code assigns.
			set { }
		}

		/// <summary>
		/// Gets or sets the location of the status bar.
		/// </summary>
		[Browsable(false)]
		[Localizable(false)]
		public new Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		/// <summary>
		/// Gets or sets the size of the status bar.
		/// </summary>
		[Browsable(false)]
		[Localizable(false)]
		public new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles Anchor
		{
			get { return base.Anchor; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MaximumSize
		{
			get { return base.MaximumSize; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MinimumSize
		{
			get { return base.MinimumSize; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { }
		}

		/// <summary>
		/// Gets or sets the cursor that is displayed when the mouse pointer is over the status bar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Cursor Cursor
		{
			get { return base.Cursor; }
			set { base.Cursor = value; }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(false)]
		public new bool TabStop
		{
			// The getters ignore the base state: TabStop always reads false and TabIndex always
			// reads 0.
			get { return false; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(0)]
		public new int TabIndex
		{
			get { return 0; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ScrollBars ScrollBars
		{
			get { return base.ScrollBars; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Point ScrollPosition
		{
			get { return base.ScrollPosition; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Size ScrollSize
		{
			get { return base.ScrollSize; }
			set
			{
				// Scroll size is forwarded only once a window handle exists; earlier assignments
				// are dropped.
				if (IsHandleCreated)
					base.ScrollSize = value;
			}
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool ScrollTrack
		{
			get { return base.ScrollTrack; }
			set { }
		}
		#endregion

		#region Event
		/// <summary>
		/// Occurs before a font is applied to a ribbon item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1Ribbon.UpdatingItemFont", "Occurs before a font is applied to a ribbon item.")]
		public event EventHandler<UpdatingItemFontEventArgs> UpdatingItemFont;
		protected virtual void OnUpdatingItemFont(UpdatingItemFontEventArgs e)
		{
			if (UpdatingItemFont != null)
				UpdatingItemFont(this, e);
		}

		/// <summary>
		/// Occurs before a style is applied to a status bar item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.UpdatingItemStyle", "Occurs before a style is applied to a status bar item.")]
		public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;
		protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
		{
			if (UpdatingItemStyle != null)
				UpdatingItemStyle(this, e);
		}

		/// <summary>
		/// Occurs when other Ribbon events occur.
		/// </summary>
		[C1Category("Action")]
		[C1Description("C1StatusBar.RibbonEvent", "Occurs when other Ribbon events occur.")]
		public event EventHandler<RibbonEventArgs> RibbonEvent;
		protected virtual void OnRibbonEvent(RibbonEventArgs e)
		{
			if (RibbonEvent != null)
				RibbonEvent(this, e);
		}

		/// <summary>
		/// Occurs after the user clicks a hyperlink in the tooltip.
		/// </summary>
		[C1Category("Action")]
		[C1Description("C1StatusBar.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
		public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;
		protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
		{
			if (ToolTipLinkClicked != null)
				ToolTipLinkClicked(this, e);
		}

		/// <summary>
		/// Does nothing after disposal. Otherwise it closes any open ribbon drop-down, activates
		/// the tooltip's owner, and then raises ToolTipLinkClicked with the link's button, href and
		/// target.
		/// </summary>
		internal void StatusBar_LinkClicked(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e)
		{
			if (!IsDisposed)
			{
				if (RibbonDropDownForm.Current != null)
					RibbonDropDownForm.Current.CloseOnUiThread();
				DisplayHelpers.ActivateOwnerForTooltip(this, sender as C1.Win.SuperTooltip.C1SuperTooltipBase);

				OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
			}
		}

		/// <summary>
		/// Occurs before a RibbonControlHost starts loading from XML.
		/// </summary>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
		public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;
		protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
		{
			if (ControlHostFromXmlNode != null)
				ControlHostFromXmlNode(this, e);
		}

		/// <summary>
		/// Occurs when the C1StatusBar control is loaded from XML.
		/// </summary>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.StatusBarDeserialized", "Occurs when the C1StatusBar control is loaded from XML.")]
		public event EventHandler<EventArgs> StatusBarDeserialized;
		protected virtual void OnStatusBarDeserialized(EventArgs e)
		{
			if (StatusBarDeserialized != null)
				StatusBarDeserialized(this, e);
		}

		/// <summary>
		/// Occurs when a RibbonItem is loaded from XML.
		/// </summary>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
		public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
		protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
		{
			if (ItemDeserialized != null)
				ItemDeserialized(this, e);
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackColorChanged
		{
			// Event accessors with empty bodies discard subscriptions, so handlers attached to
			// these events are never called.
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DockChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event ControlEventHandler ControlAdded
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event ControlEventHandler ControlRemoved
		{
			add { }
			remove { }
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Suspends any update until the EndUpdate call occurs.
		/// </summary>
		public void BeginUpdate()
		{
			// Only the outermost call turns redraw off, by sending WM_SETREDRAW with a zero flag,
			// and only if a handle exists. Nested calls just count. After two BeginUpdate calls,
			// for example, the count is 2 and one EndUpdate leaves drawing suspended.
			if (_suspendUpdateCount > 0)
			{
				_suspendUpdateCount++;
				return;
			}

			_suspendUpdateCount = 1;
			if (IsHandleCreated)
			{
				Win32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Indicates the end of the update process and resumes the updating.
		/// </summary>
		public void EndUpdate()
		{
			// Calls above one only decrement. An EndUpdate at count zero does nothing. Reaching
			// zero turns redraw back on, invalidates the control and its children, and requests a
			// state and layout update, which is itself skipped while there is no parent.
			if (_suspendUpdateCount > 1)
			{
				_suspendUpdateCount--;
				return;
			}

			if (_suspendUpdateCount != 0)
			{
				_suspendUpdateCount = 0;
				if (IsHandleCreated)
				{
					Win32.SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
					Invalidate(true);
				}

				Update(true, true);
			}
		}

		/// <summary>
		/// Retrieves from the status bar the item with the specified name.
		/// </summary>
		/// <param name="name">Item name</param>
		/// <returns>An object that represents the first item with the specified name or Null if no item with the specified name can be found.</returns>
		public Component GetItemByName(string name)
		{
			// A null or empty name returns null. The left pane is searched first, so when both
			// panes hold the same name the left item is returned.
			Component item = null;

			if (!string.IsNullOrEmpty(name))
			{
				if (RibbonHelpers.FindItemByName(name, LeftPaneItems, ref item))
					return item;

				if (RibbonHelpers.FindItemByName(name, RightPaneItems, ref item))
					return item;
			}

			return null;
		}

		/// <summary>
		/// [This method is obsolete in this release and remains only for compatibility reason.]
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Component GetItemByID(string ID)
		{
			return GetItemByName(ID);
		}

		/// <summary>
		/// Returns the ribbon item at the specified position.
		/// </summary>
		/// <param name="point">The coordinates to hit test.</param>
		/// <returns>An instance of the item found at the specified position.</returns>
		public Component GetItemAt(Point point)
		{
			// Walks up from the hit element to the nearest ancestor that is an IRibbonElement, and
			// returns its item only if it is a RibbonItem2. Failing that, a point inside the
			// client rectangle returns the status bar itself, and a point outside returns null.
			// Points are in client coordinates.
			Element element = HitTest(point);
			while (element != null && !(element is IRibbonElement))
				element = element.Parent;

			Component result = null;
			if (element != null)
			{
				IRibbonItem item = ((IRibbonElement)element).RibbonItem;
				if (item is RibbonItem2)
					result = (Component)item;
			}
			if (result == null)
			{
				if (ClientRectangle.Contains(point))
					result = this;
			}

			return result;
		}

		/// <summary>
		/// Returns the ribbon item at the specified position.
		/// </summary>
		/// <param name="x">The x-coordinate to hit test.</param>
		/// <param name="y">The y-coordinate to hit test.</param>
		/// <returns>An instance of the item found at the specified position.</returns>
		public Component GetItemAt(int x, int y)
		{
			return GetItemAt(new Point(x, y));
		}

		/// <summary>
		/// Gets the bounds of the specified item.
		/// </summary>
		/// <param name="item">To retrieve the bounding rectangle for.</param>
		/// <returns>The Rectangle that represents the bounds of the specified ribbon item.</returns>
		public Rectangle GetItemBounds(Component item)
		{
			// Throws on null. Returns Rectangle.Empty when the component is not a RibbonItem2, has
			// no element, or its element is hosted by another control.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			Element element = null;
			if (item is RibbonItem2)
				element = ((RibbonItem2)item).XRibbonElement;

			if (element != null && ReferenceEquals(element.HostControl, this))
				return GetBounds(element);

			return Rectangle.Empty;
		}
		#endregion

		#region Overriding Control stuff

		// Check whether the mouse is really over this XView.
		protected override bool IsMouseInsideXView()
		{
			return DisplayHelpers.IsWindowOrChildUnderMouse(Handle);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			_bitLogicalInfoChanged = true;

			if (XStatusBar != null)
				RibbonHelpers.MarkDirty(XStatusBar);

			UpdateState();
		}

		protected override void CreateHandle()
		{
			RibbonHelpers.ResetIndent(4);
			// Handle creation runs under RibbonHelpers.SyncRoot, the same lock OnPaint takes, so
			// handle creation and painting under that lock do not overlap.
			lock (RibbonHelpers.SyncRoot)
			{
				RibbonHelpers.ResetPadding(4);
				base.CreateHandle();
			}
			RibbonHelpers.ResetMargin(4);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Nothing is painted while updates are suspended. WndProc also suppresses the
			// background erase, so the screen keeps its old contents until EndUpdate.
			if (_suspendUpdateCount != 0)
				return;

			RibbonHelpers.ResetIndent(5);
			lock (RibbonHelpers.SyncRoot)
			{
				RibbonHelpers.ResetPadding(5);

				// Pending work runs in a fixed order before drawing: tooltip style and direction,
				// then style reapplication, then layout, height and right-pane width. Each flag is
				// cleared as its step starts or finishes, so each kind of work runs at most once
				// per paint.
				if (_stylesDirty)
				{
					_stylesDirty = false;

					UpdateToolTipStyle();

					XStatusBar.RightToLeft = bitRtl;
				}

				if (_needUpdateState)
				{
					_needUpdateState = false;
					XStatusBar.ReapplyStyles();
				}

				// The flag is cleared before XStatus_HeightChanged changes ClientSize. A size
				// change that requests layout again during this call therefore sets it afresh for
				// a later paint.
				if (_needResumeLayout)
				{
					XStatusBar.Layout();

					_needResumeLayout = false;

					XStatus_HeightChanged();
				}

				base.OnPaint(e);
			}
			RibbonHelpers.ResetMargin(5);
		}

		protected override void WndProc(ref Message m)
		{
			// While suspended, the erase message reports that the background has been erased (a
			// nonzero result) without drawing anything, which avoids flicker.
			if (m.Msg == WM_ERASEBKGND && _suspendUpdateCount != 0)
			{
				m.Result = new IntPtr(1);
				return;
			}

			// A left click closes open ribbon popups and then continues to normal processing.
			if (m.Msg == WM_LBUTTONDOWN)
			{
				CloseDropDown();
			}

			if (m.Msg == WM_NCHITTEST)
			{
				// Hit-test coordinates arrive in screen coordinates, which is why the grip bounds
				// are converted with RectangleToScreen before the test.
				int x = Win32.GET_X_LPARAM(m.LParam);
				int y = Win32.GET_Y_LPARAM(m.LParam);

				if (XStatusBar.IsSizingGripVisible)
				{
					Rectangle rect = GetBounds(XStatusBar.Grip);
					if (RectangleToScreen(rect).Contains(x, y))
					{
						// Over the visible grip, the control reports a bottom-left corner in
						// right-to-left mode and a bottom-right corner otherwise, so the window
						// manager resizes the form from the grip.
						m.Result = new IntPtr(bitRtl ? HTBOTTOMLEFT : HTBOTTOMRIGHT);
						return;
					}
				}

				// When the owner form handles its own grip, a strip along the bottom of the
				// owner's bounds is reported as transparent, so the hit passes to the window
				// underneath. The strip is SizeGripHeight tall, or, when the grip auto-sizes, one
				// logical pixel if visible and zero if not. With a bottom of 600 and a height of
				// 2, for example, y values 598 and 599 match.
				if (_ownerForm != null && _ownerForm.SizeGripStyleFromParent)
				{
					Rectangle rect = ((Control)_ownerForm).Bounds;
					int height = _ownerForm.SizeGripHeight;
					if (_ownerForm.SizeGripAutoSize)
						height = _ownerForm.SizeGripVisible ? base.LogicalToDeviceUnits(1) : 0;

					rect = new Rectangle(rect.X, rect.Bottom - height, rect.Width, height);

					if (rect.Contains(x, y))
					{
						m.Result = new IntPtr(HTTRANSPARENT);
						return;
					}
				}
			}

			// At run time, a request for the UIA root creates or initializes the root pane and
			// returns it as the raw element provider. In design mode the message goes to the base
			// class.
			if (m.Msg == WM_GETOBJECT && m.LParam == (IntPtr)UiaRootObjectId && !DesignMode)
			{
				CreateViewAccessibility();
				m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, (IRawElementProviderSimple)RootUiaElement);
				return;
			}

			base.WndProc(ref m);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (IsDisposed)
				return;
			base.OnMouseUp(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// The element's enabled state is synced before the base class raises EnabledChanged,
			// so handlers see consistent state.
			XStatusBar.Enabled = base.Enabled;

			base.OnEnabledChanged(e);

			Update(false);	// The enabled state of XRibbonElement changed.
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The owner's size grip is refreshed when this bar's visibility changes, but only when
			// the owner draws the grip itself.
			if (_ownerForm != null && _ownerForm.SizeGripStyleFromParent)
			{
				_ownerForm.UpdateSizeGrip();
			}
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			UpdateState();
		}

		/// <summary>
		/// Moves the Resize and VisibleChanged subscriptions from the old parent to the new one.
		/// Removing the control from its parent leaves none, and all Update requests are then
		/// ignored.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (_parent != null)
			{
				_parent.Resize -= Parent_Resize;
				_parent.VisibleChanged -= Parent_VisibleChanged;
			}

			_parent = base.Parent;
			if (_parent != null)
			{
				_parent.Resize += Parent_Resize;
				_parent.VisibleChanged += Parent_VisibleChanged;

				// A control parented without ever running BeginInit/EndInit, as when it is created
				// in code, runs the pair here. EndInit already requests an update, so UpdateState
				// is skipped on this path.
				if (!_initCompleted && !_initializing)
				{
					((ISupportInitialize)this).BeginInit();
					((ISupportInitialize)this).EndInit();
					return;
				}
				UpdateState();
			}
		}

		/// <summary>
		/// When the containing form is minimized, any open drop-down is closed and a mouse-leave is
		/// simulated to clear hover state. Every resize then requests a re-layout without
		/// reapplying styles.
		/// </summary>
		private void Parent_Resize(object sender, EventArgs e)
		{
			Form parentForm = FindForm();
			if (parentForm != null && parentForm.WindowState == FormWindowState.Minimized)
			{
				if (RibbonDropDownForm.Current != null)
					RibbonDropDownForm.Current.CloseOnUiThread();
				OnMouseLeave(EventArgs.Empty);
			}
			Update(false, true);
		}

		private void Parent_VisibleChanged(object sender, EventArgs e)
		{
			Update(true, true);
		}

		// LinkClicked
		private void InnerTooltip_LinkClicked(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e)
		{
			StatusBar_LinkClicked(sender, e);
		}

		private void SmallImageList_RecreateHandle(object sender, EventArgs e)
		{
			Update(true, true);
		}

		/// <summary>
		/// Only drops the reference and its subscriptions; no repaint is requested, so the items
		/// keep what they last drew until the next update.
		/// </summary>
		private void SmallImageList_Disposed(object sender, EventArgs e)
		{
			if (_smallImageList != null)
			{
				_smallImageList.RecreateHandle -= SmallImageList_RecreateHandle;
				_smallImageList.Disposed -= SmallImageList_Disposed;

				_smallImageList = null;
			}
		}

		private void LargeImageList_Disposed(object sender, EventArgs e)
		{
			if (_largeImageList != null)
			{
				_largeImageList.RecreateHandle -= SmallImageList_RecreateHandle;
				_largeImageList.Disposed -= LargeImageList_Disposed;

				_largeImageList = null;
			}
		}

		/// <summary>
		/// Gets the root element of the status bar.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XStatusBar XStatusBar { get; }

		// status bar style		
		internal void DisposeRibbonStyle()
		{
			// Shared by Dispose and the RibbonStyle setter. It unsubscribes before disposing so
			// the disposed style cannot call back into this control.
			if (_style != null)
			{
				_style.StyleChanged -= OnRibbonStyleChanged;
				_style.Dispose();
				_style = null;
			}
		}

		internal bool bitLogicalInfoChanged
		{
			get { return _bitLogicalInfoChanged; }
			set { _bitLogicalInfoChanged = value; }
		}

		/// <summary>
		/// True exactly while an owner is attached through AttachChild.
		/// </summary>
		internal bool bitInternalVisible
		{
			get { return _ownerForm != null; }
		}

		internal bool KeyTipsVisible
		{
			get { return _bitActGlobalMnemonic; }
			set
			{
				_bitActGlobalMnemonic = value;
			}
		}

		internal bool bitShowSizeGrip
		{
			get
			{
				// Requires the global setting. A standalone bar then shows the grip. With an
				// owner, the grip shows only when the owner takes its grip style from the parent
				// and the owner's own grip is not visible.
				return RibbonSettings.SizeGripEnabled && (_ownerForm == null || _ownerForm.SizeGripStyleFromParent && !_ownerForm.SizeGripVisible);
			}
		}

		internal bool bitRtl
		{
			get
			{
				// Requires RightToLeft.Yes on this control. With an owner, the owner must also be
				// right-to-left.
				return RightToLeft == RightToLeft.Yes && (_ownerForm == null || _ownerForm.Rtl);
			}
		}
		#endregion

		#region Update State
		/// <summary>
		/// Requests a style reapplication only. With stateChanged false, or while suspended or
		/// unparented, it does nothing at all, not even invalidate.
		/// </summary>
		internal void Update(bool stateChanged)
		{
			if (stateChanged && _suspendUpdateCount == 0 && _parent != null)
			{
				_needUpdateState = true;
				Invalidate();
			}
		}

		/// <summary>
		/// Unlike the single-argument overload, this invalidates even when both flags are false,
		/// provided updates are not suspended and a parent exists.
		/// </summary>
		internal void Update(bool stateChanged, bool measureChanged)
		{
			if (_suspendUpdateCount == 0 && _parent != null)
			{
				if (stateChanged)
				{
					_needUpdateState = true;
				}
				if (measureChanged)
				{
					_needResumeLayout = true;
				}
				Invalidate();
			}
		}

		internal void UpdateState()
		{
			// The style flag is set even while suspended or unparented, so the tooltip and
			// direction refresh still happens on the first paint afterwards. The state and layout
			// flags are set only when a paint can follow.
			_stylesDirty = true;
			if (_suspendUpdateCount == 0 && _parent != null)
			{
				_needUpdateState = true;
				_needResumeLayout = true;
				Invalidate();
			}
		}

		/// <summary>
		/// Copies tooltip appearance from the current ribbon style. The background color is made
		/// opaque, and the tooltip font is derived from the control's font.
		/// </summary>
		private void UpdateToolTipStyle()
		{
			ToolTipSettings settings = this.ToolTipSettings;
			RibbonThemeStyle style = this.RibbonStyle;

			settings.BackgroundGradientSetting = (ToolTipGradient)style.ConstSet[StyleConst.TooltipGradient];
			settings.FontSetting = style.FontSet[StyleFont.Tooltip].GetFont(this.Font);
			settings.BackColorSetting = DisplayHelpers.MakeOpaque(style.ColorSet[StyleColor.TooltipBackground]);
			settings.ForeColorSetting = style.ColorSet[StyleColor.TooltipText];
			settings.BorderColorSetting = style.ColorSet[StyleColor.TooltipBorder];
			settings.BorderSetting = style.FlagSet[StyleFlag.TooltipBorder];
			settings.ShadowSetting = style.FlagSet[StyleFlag.TooltipShadow];
			settings.RoundedCornersSetting = style.FlagSet[StyleFlag.TooltipRoundedCorners];
			settings.UseFadingSetting = style.FlagSet[StyleFlag.TooltipUseFading];
		}

		/// <summary>
		/// Uses the same logical-height formula as OnRibbonStyleChanged. It then recomputes the
		/// right pane width, because the layout pass that preceded this call can change the
		/// available content width.
		/// </summary>
		private void XStatus_HeightChanged()
		{
			Size size = base.ClientSize;
			size.Height = base.LogicalToDeviceUnits(this.RibbonStyle.ConstSet[StyleConst.StatusBarHeight]);
			base.ClientSize = size;

			UpdateViewAreaWidth();
		}

		/// <summary>
		/// An explicit width is applied directly, capped by ContentWidth. Automatic mode either
		/// switches the pane to AutoWidth or, in the design-time case below, fixes it at a width of
		/// its own.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateViewAreaWidth()
		{
			if (_rightPaneWidth >= 0)
			{
				// An explicit width is capped by the available width (ContentWidth); for example, 300 with a cap of
				// 200 gives 200.
				XStatusBar.RightPaneArea.Width = Math.Min(_rightPaneWidth, XStatusBar.ContentWidth);
			}

			else 
			{
				// At design time, when every right-pane item is disposed or hidden, the empty pane
				// gets a fixed 50 logical pixels (75 at 144 DPI) instead of auto width. At run
				// time, or when a visible item exists, AutoWidth is turned on.
				bool bFlag = false;

				if (base.DesignMode)
				{
					bFlag = true;
					foreach (RibbonItem2 item in RightPaneItems)
					{
						if (!item.IsDisposed && item.Visible)
						{
							bFlag = false;
							break;
						}
					}
				}

				if (bFlag)
				{
					XStatusBar.RightPaneArea.Width = this.LogicalToDeviceUnits(50);
				}				
				else 
				{
					XStatusBar.RightPaneArea.SetFlags(Element.ElementFlags.AutoWidth, true);
				}
			}
		}

		#endregion 

		#region Mnemonics
		// Initiate Mnemonics functionality.
		internal void OnAltPressed()
		{
			// Redraws only when the Alt state actually changes; OnAltReleased mirrors this when
			// Alt goes up.
			if (!_bitActGlobalMnemonic)
			{
				_bitActGlobalMnemonic = true;
				Update(true);	// To redraw the mnemonic so it is shown underlined
			}
		}

		// Abort Mnemonics functionality.
		internal void OnAltReleased()
		{
			if (_bitActGlobalMnemonic)
			{
				_bitActGlobalMnemonic = false;
				Update(true);
			}
		}

		/// <summary>
		/// Handled only while the bar is visible and Alt is held. The chosen element's
		/// HandleMnemonic result decides whether the key counts as processed.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			if (!RibbonHelpers.IsVisibleControl(this))
				return false;

			if ((ModifierKeys & Keys.Alt) != 0)
			{
				IMnemonicElement item = GetMnemonicElement(XStatusBar, charCode);
				if (item != null)
					return item.HandleMnemonic();
			}

			return false;
		}

		/// <summary>
		/// Repeated presses of the same character continue the saved enumerator, while a different
		/// character starts a new one. When the matches run out, enumeration restarts from the
		/// beginning. With two visible matches A and B, for example, presses give A, B, A. Hidden
		/// matches are skipped, and null is returned if none is visible.
		/// </summary>
		private IMnemonicElement GetMnemonicElement(Element root, char charCode)
		{
			if (_mnemonicCurChar != charCode || _mnemonicEnumerator == null)
			{
				_mnemonicCurChar = charCode;
				_mnemonicEnumerator = EnumerateMnemonicElement(root, charCode);
			}

			while (_mnemonicEnumerator.MoveNext())
			{
				if (((Element)_mnemonicEnumerator.Current).IsVisible)
				{
					return _mnemonicEnumerator.Current;
				}
			}

			_mnemonicEnumerator = EnumerateMnemonicElement(root, charCode);
			while (_mnemonicEnumerator.MoveNext())
			{
				if (((Element)_mnemonicEnumerator.Current).IsVisible)
				{
					return _mnemonicEnumerator.Current;
				}
			}

			return null;
		}

		private IEnumerator<IMnemonicElement> EnumerateMnemonicElement(Element root, char charCode)
		{
			// Matches are copied into a list when enumeration starts, so elements added or removed
			// later are seen only after a restart.
			List<IMnemonicElement> items = new List<IMnemonicElement>(RibbonHelpers.FindMnemonicElements(root, charCode));
			return items.GetEnumerator();
		}
		#endregion

		#region Shortcut

		/// <summary>
		/// Checks only F10 bindings. It returns true if any shared item bound to F10 has an element
		/// that is attached to a parent and enabled.
		/// </summary>
		internal bool HasEnabledShortcut()
		{
			for (int index = 0; index < _sharedItemShortcuts.Count; index++)
			{
				if (_sharedItemShortcuts[index] == Keys.F10)
				{
					foreach (XRibbonElement element in _sharedItems[index].SyncElements)
					{
						if (element.Parent != null && element.IsEnabled)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For each entry bound to the key, only the first element attached to a parent is
		/// considered. An enabled button or split button is clicked after popups close. Any other
		/// enabled element type still returns true without acting. Disabled or unattached entries
		/// let the search continue to the next entry with the same key.
		/// </summary>
		internal bool ProcessShortcut(ref Message msg, Keys shortcut)
		{
			for (int index = 0; index < _sharedItemShortcuts.Count; index++)
			{
				if (_sharedItemShortcuts[index] == shortcut)
				{
					SharedItem sharedItem = _sharedItems[index];
					XRibbonElement xElement = null;

					foreach (XRibbonElement element in sharedItem.SyncElements)
					{
						if (element.Parent != null)
						{
							xElement = element;
							break;
						}
					}

					if (xElement != null && xElement.IsEnabled)
					{
						if (xElement is XRibbonButton)
						{
							CloseDropDown();

							((XRibbonButton)xElement).OnClickInternal();
						}
						else if (xElement is XRibbonSplitButton)
						{
							CloseDropDown();

							((XRibbonSplitButton)xElement).OnClickInternal();
						}
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Acts only when the owner is a RibbonForm whose ribbon exists and is visible.
		/// </summary>
		private void CloseDropDown()
		{
			if (_ownerForm is RibbonForm)
			{
				RibbonControl2 ribbon = ((RibbonForm)_ownerForm).Ribbon;
				if (ribbon != null && ribbon.Visible)
				{
					RibbonControl2 ribbonBase = ribbon;
					if (ribbonBase != null)
					{
						ribbonBase.CloseAllPopups();
					}
				}
			}
		}

		internal void ClearSharedItems()
		{
			_sharedItems.Clear();
			_sharedItemShortcuts.Clear();
		}

		/// <summary>
		/// Keys.None means removal. An existing entry for the same shared item has its shortcut
		/// replaced in place, so each item appears at most once. Binding Ctrl+S and then Ctrl+P to
		/// one item, for example, leaves a single Ctrl+P entry.
		/// </summary>
		internal void AddShortcut(SharedItem sharedItem, Keys shortcut)
		{
			if (shortcut == Keys.None)
			{
				RemoveShortcut(sharedItem);
			}
			else
			{
				bool found = false;
				for (int i = 0; i < _sharedItems.Count; i++)
				{
					if (_sharedItems[i] == sharedItem)
					{
						// Replace the shortcut of old SharedItem.
						_sharedItemShortcuts[i] = shortcut;
						found = true;
						break;
					}
				}
				if (!found)
				{
					_sharedItems.Add(sharedItem);
					_sharedItemShortcuts.Add(shortcut);
				}
			}
		}

		/// <summary>
		/// Removes by moving the last entry into the freed slot and trimming the end, in both lists
		/// together. Removing A from [A, B, C] gives [C, B]. Order can change, and ProcessShortcut
		/// takes the first match when several items share a key.
		/// </summary>
		internal void RemoveShortcut(SharedItem sharedItem)
		{
			int last = _sharedItems.Count - 1;
			for (int i = 0; i <= last; i++)
			{
				if (_sharedItems[i] == sharedItem)
				{
					if (i < last)
					{
						_sharedItems[i] = _sharedItems[last];
						_sharedItemShortcuts[i] = _sharedItemShortcuts[last];
					}
					_sharedItems.RemoveAt(last);
					_sharedItemShortcuts.RemoveAt(last);
					break;
				}
			}
		}
		#endregion

		#region Accessibility
		internal C1.Win.Accessibility.Items.UiaPane RootUiaElement
		{
			get { return _uiaRoot; }
			private set { _uiaRoot = value; }
		}

		/// <summary>
		/// Create the control automation object and it's peer items,
		/// it is called lazily when WM_GETOBJECT is received from a UI Automation client.
		/// </summary>
		internal void CreateViewAccessibility()
		{
			if (RootUiaElement == null)
				RootUiaElement = new C1.Win.Accessibility.Items.UiaPane(null, this, (ISupportUia)Element, this, null /*ScrollPattern*/, null /*TransformPattern*/, null /*DockPattern*/, null /*NativeClassName*/, null /*NativeControl*/);

			if (_initCompleted)
				RootUiaElement.Initialize();
		}

		/// <summary>
		/// Builds a new list on each call: left-pane UIA items first, then right-pane items, both
		/// parented to the root pane.
		/// </summary>
		IEnumerable<C1.Win.Accessibility.UiaItem> C1.Win.Accessibility.ISupportUiaContainer.InnerItems
		{
			get
			{
				List<C1.Win.Accessibility.UiaItem> lstItems = new List<C1.Win.Accessibility.UiaItem>();

				lstItems.AddRange(UiaRibbonProvider.GetItems(RootUiaElement, LeftPaneItems, null));
				lstItems.AddRange(UiaRibbonProvider.GetItems(RootUiaElement, RightPaneItems, null));
				return lstItems;
			}
		}
		#endregion

		#region Theming
		/// <summary>
		/// Applies the specified theme to the status bar.
		/// </summary>
		/// <param name="newTheme">The theme to apply, or null to restore the default style.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(object newTheme)
		{
			// A null theme restores the default colors. Otherwise the theme's styles are applied
			// inside BeginUpdate/EndUpdate, and glyphs are rescaled from the system DPI to this
			// control's DPI.
			ThemeAccessor themeDef = null;
			if (newTheme != null)
				themeDef = new ThemeAccessor(newTheme);

			// An existing style is changed in place and keeps its subscriptions. Only when none
			// exists is a new one built and then assigned through RibbonStyle, which triggers the
			// height and state update.
			RibbonThemeStyle newStyle = _style;
			bool needSetRibbonStyle = false;

			if (newStyle == null)
			{
				newStyle = new RibbonThemeStyle();
				needSetRibbonStyle = true;
			}

			
			if (themeDef == null)
			{
				newStyle.Refresh(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness, false);
			}
			else
			{
				newStyle.BeginUpdate();
				StyleApplier.ApplyStyles(newStyle, themeDef);
				newStyle.RescaleGlyphs(C1.Win.Util.DpiHelper.SystemDpi, GetDeviceDpi(), this);
				newStyle.EndUpdate();
			}
			

			if (needSetRibbonStyle)
				this.RibbonStyle = newStyle;
		}
		#endregion

		#region ISupportDpi

		IContainer IRibbonItem.Container
		{
			get
			{
				return base.Container;
			}
		}

		/// <summary>
		/// These members forward to the control's own scaling helpers, which use this control's
		/// current device DPI.
		/// </summary>
		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			return base.LogicalToDeviceUnits(value);
		}

		Size ISupportDpi.LogicalToDeviceUnits(Size value)
		{
			return base.LogicalToDeviceUnits(value);
		}

		C1.Framework.Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return base.LogicalToDeviceUnits(left, top, right, bottom);
		}

		C1.Framework.Thickness ISupportDpi.LogicalToDeviceThickness(C1.Framework.Thickness logicalThickness)
		{
			return base.LogicalToDeviceThickness(logicalThickness);
		}

		void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap logicalBitmap)
		{
			base.ScaleBitmapLogicalToDevice(ref logicalBitmap);
		}
		#endregion
	}
}
