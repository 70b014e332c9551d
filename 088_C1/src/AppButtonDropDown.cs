/*
 * Drives the application button at the ribbon's corner: a drop-down whose check button holds an
 * icon, a text label and an arrow, all hidden when created, with a backstage pane as its drop-down
 * content. Visibility and size of those three parts change through the Text setter, CloseForm,
 * ResetLayout, ApplyLargeIconSize and ApplyStyleRecursive, which each rewrite the shared element
 * fields. UpdateStyle picks brushes and colors from the enabled, dropped-down and hot states.
 * CreatePane must run before ItemPane, PaneWidth or AddItems are used, because only it assigns the
 * pane.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// AppButton
/// </summary>
internal class AppButtonDropDown : XRibbonDropDownBase
{
	private IconElementWithStates _imageElement;
	private AccessibleProxyElement _textElement;
	private ImageElement _arrowElement;

	private RibbonBackstagePane _appPane;

	internal AppButtonDropDown(IRibbonItem item)
		: base(item)
	{ }

	#region ライフサイクル

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		// 画像
		this._imageElement = new IconElementWithStates(this.RibbonItem);
		// The three parts go into CheckButton in image, text, arrow order, and CheckButton is
		// added to Children only after all three are in place.
		CheckButton.Children.Add(this._imageElement);
		_imageElement.Visible = false;

		// テキスト
		this._textElement = new AccessibleProxyElement(null);
		CheckButton.Children.Add(this._textElement);
		_textElement.Visible = false;

		// 矢印の画像
		this._arrowElement = new ImageElement();
		CheckButton.Children.Add(this._arrowElement);
		_arrowElement.Visible = false;

		Children.Add(CheckButton);
	}

	/// <summary>
	/// 解放
	/// </summary>
	internal override void Dispose()
	{
		base.Dispose();
	}

	#endregion

	#region プロパティ

	/// <summary>
	/// 常にドラッグ可能なのかを取得
	/// </summary>
	public override bool IsDraggable
	{
		// Always false, whatever the item's state.
		get { return false; }
	}

	#endregion

	/// <summary>
	/// 画像 Property のサポートの有無
	/// </summary>
	/// <returns></returns>
	public override bool SupportsImageProperty()
	{
		return true;
	}

	internal override bool IsPopupOpen()
	{
		return true;
	}

	/// <summary>
	/// 文字列の表示位置を取得
	/// </summary>
	/// <param name="size"></param>
	/// <param name="bound"></param>
	/// <returns></returns>
	internal override Point ComputeAnchorPoint(Size size, Rectangle bound)
	{
		// Centers horizontally and places the baseline low in the bounds; all integer division.
		// Example: bound (0,0,40,48), size (20,10) gives x = 10, and y = 48*3/4 + 1 = 37 normally,
		// or 48*2/3 = 32 minus one logical unit in device pixels when compact.
		int x = (bound.Width - size.Width) / 2 + bound.X;
		int y;

		ILicenseStatus ownerRibbon = this.StyleSettings;
		// A null StyleSettings is treated the same as a non-compact menu.
		if (ownerRibbon == null || !ownerRibbon.IsCompactAppMenu)
			y = bound.Height * 3 / 4 + bound.Y + 1;
		else
			y = bound.Height * 2 / 3 + bound.Y - ((ISupportDpi)this.RibbonItem).LogicalToDeviceUnits(1);

		return new Point(x, y);
	}

	/// <summary>
	/// ツールチップに表示するアイテムを取得
	/// </summary>
	internal override void AddItems(List<IPopupLocator> list)
	{
		// Visible entries of Items are added before those of ExtraItems, so the list keeps that
		// order.
		RibbonHelpers.CollectVisibleItems(list, this.ItemPane.GetItemList(ItemListType.Items));
		RibbonHelpers.CollectVisibleItems(list, this.ItemPane.GetItemList(ItemListType.ExtraItems));
	}

	#region IAccessibleElement

	/// <summary>
	/// アクセシビリティのロールタイプ
	/// </summary>
	protected override AccessibleRole AccRole
	{
		get { return AccessibleRole.ButtonDropDownGrid; }
	}

	/// <summary>
	/// アクセシビリティ情報の取得
	/// </summary>
	protected override string AccName
	{
		get
		{
			// The accessible name is the text with accelerator markers removed, or the fixed name
			// when the text is empty.
			if (this.Text.Length > 0)
			{
				return DisplayHelpers.RemoveAccelerators(this.Text);
			}
			else
			{
				return "Application Button";
			}
		}
	}

	/// <summary>
	/// AccessibleObject の既定のアクション
	/// </summary>
	protected override string AccDefaultAction
	{
		get { return "Press"; }
	}

	#endregion

	/// <summary>
	/// アプリケーション タブ ペインを取得します。
	/// </summary>
	internal RibbonBackstagePane ItemPane
	{
		get { return this._appPane; }
		private set { this._appPane = value; }
	}

	internal void CloseForm()
	{
		// Unlike the Text setter, this also shows the arrow; ApplyStyleRecursive hides it again.
		this._textElement.Visible = (this._textElement.Text.Length > 0);
		this._arrowElement.Visible = true;
		this.ResetLayout();
	}

	/// <summary>
	/// 既定の画像から変更されているかどうか
	/// </summary>
	internal bool HasCustomImage
	{
		get { return !this._imageElement.IsDefaultImage; }
	}

	protected void NotifyPressedChanged()
	{
		// The icon is shown only when it differs from the default image, so a default icon stays
		// hidden whatever its size.
		this._imageElement.Visible = this.HasCustomImage;
	}

	/// <summary>
	/// Text プロパティ
	/// </summary>
	internal string Text
	{
		get { return this._textElement.Text; }
		set
		{
			// Null is stored as an empty string, so a null assignment hides the label just like an
			// empty one.
			if (null == value) value = String.Empty;
			// An unchanged value skips the visibility update and the text re-measurement.
			if (this.Text != value)
			{
				this._textElement.Text = value;

				this._textElement.Visible = (value.Length > 0);

				this.ResizeTextElement();
			}
		}
	}

	/// <summary>
	/// Reads and writes the pane's PaneWidth.
	/// </summary>
	internal int PaneWidth
	{
		get { return this.ItemPane.PaneWidth; }
		set { this.ItemPane.PaneWidth = value; }
	}

	internal void NotifyOpened()
	{
		// DateTime ticks are 100 ns, so 10000 ticks make one millisecond, the unit of
		// DoubleClickTime. With a 500 ms setting the layout is reset only if fewer than 5,000,000
		// ticks have passed since DropDownTick.
		if (DateTime.UtcNow.Ticks - DropDownTick < 10000L * SystemInformation.DoubleClickTime)
		{
			this.OnLayoutReset();
		}
	}

	/// <summary>
	/// DropDown のイメージを取得
	/// </summary>
	/// <returns></returns>
	internal override Image GetImage2()
	{
		// A fresh image is built from the icon element on each call.
		return this._imageElement.CreateImage();
	}

	/// <summary>
	/// DropDown のテキストを取得
	/// </summary>
	/// <returns></returns>
	internal override string GetAccessibleTextInternal()
	{
		return this.Text;
	}

	/// <summary>
	/// DropDownPane を生成
	/// </summary>
	/// <returns></returns>
	internal override XRibbonDropDownPane CreatePane()
	{
		// Storing the pane here is what makes ItemPane non-null for the rest of the class.
		this.ItemPane = new RibbonBackstagePane(this);
		return this.ItemPane;
	}

	/// <summary>
	/// DropDownControl を生成
	/// </summary>
	/// <returns></returns>
	internal override RibbonDropDownForm CreateForm()
	{
		return new RibbonDropDownPanel(this);
	}

	internal override void OnLayoutReset()
	{
		base.OnLayoutReset();
		// After the base reset, a BackstageViewHost item is sent a mouse-leave.
		this.NotifyItemChanged();
	}

	protected override bool UpdateStyle(DynamicStyle target, Element e)
	{
		RibbonThemeStyle s = ((XStyleSet)target.Owner).RibbonStyle;
		StyleColorSet set = s.ColorSet;
		switch (target.Name)
		{
			case "AppButton":
				// State order is disabled, then dropped down, then hot, then normal; a disabled
				// button never shows the pressed or hot look.
				if (!(this.IsEnabled))
				{
					target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.AppButtonDisabled);
				}
				else
				{
					if (this.IsDroppedDown)
					{
						target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.AppButtonPressed);
					}
					else if (this.IsHot)
					{
						target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.AppButtonHot);
						// Only the hot state adds a border, sized from the theme's TabLineHeight
						// constant scaled to device units on one side.
						target.Border = ((ISupportDpi)this.RibbonItem).LogicalToDeviceUnits(0, 0, 0, s.ConstSet[StyleConst.TabLineHeight]);
						target.BorderBrush = set.GetBrush(StyleColor.TabCaptionHotBorder);
					}
					else
					{
						target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.AppButton);
					}
				}
				return true;
			case "AppButtonText":
				if (!(this.IsEnabled))
				{
					target.ForeColor = set[StyleColor.AppButtonDisabledText];
				}
				else
				{
					if (this.IsDroppedDown)
						target.ForeColor = set[StyleColor.AppButtonPressedText];
					else if (this.IsHot)
						target.ForeColor = set[StyleColor.AppButtonHotText];
					else
						target.ForeColor = set[StyleColor.AppButtonText];
				}
				return true;
			case "AppButtonImage":
				target.ForeColor = set[StyleColor.AppButtonText];
				return true;
		}
		// Any other style name is not handled here.
		return false;
	}

	internal override void ResetLayout()
	{
		// Icon is 16 logical pixels square; ApplyLargeIconSize uses 32. Whichever runs last
		// decides the size, and ApplyStyleRecursive ends in ResetLayout.
		int w = ((ISupportDpi)this.RibbonItem).LogicalToDeviceUnits(16);
		this._imageElement.UpdateSize(new Size(w, w));
		this.NotifyPressedChanged();
	}

	internal virtual void OnIconChanged()
	{
	}

	internal virtual void ApplyLargeIconSize()
	{
		int w = ((ISupportDpi)this.RibbonItem).LogicalToDeviceUnits(32);
		this._imageElement.UpdateSize(new Size(w, w));
		this.NotifyPressedChanged();
	}

	/// <summary>
	/// 画像の更新
	/// </summary>
	/// <param name="baseColor"></param>
	/// <param name="palette"></param>
	protected void ApplyIconStyle(RibbonThemeStyle baseColor, StyleImagePalette palette = StyleImagePalette.RibbonItem)
	{
		System.Drawing.Color fc = System.Drawing.Color.Transparent;
		// ForeColor is reset to Transparent first, so a null theme or a transparent recolor leaves
		// no earlier color behind.
		this._imageElement.Style.ForeColor = fc;
		if (null != baseColor)
			fc = baseColor.GetImageRecolor(palette);

		// 透過でなければ設定
		if (0 != fc.A)
			this._imageElement.Style.ForeColor = fc;

		this._imageElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
		IconSet icon = this.GetIconSet();
		if (null != icon)
		{
			this._imageElement.SetIconSet(IconVisualState.Normal, icon);
			this.NotifyPressedChanged();
		}
		// Image scaling follows whether hit testing is enabled.
		this._imageElement.AllowImageScaling = this.IsHitTestEnabled;
	}

	/// <summary>
	/// テキストエレメントのサイズ調整（AppButton の表示文字列変更時にも）
	/// </summary>
	private void ResizeTextElement()
	{
		// Without a ribbon control nothing is measured and the width is left as it was.
		if (this.RibbonItem.RibbonControl != null)
		{
			XStyleSet styleSet = ((RibbonControl2)this.RibbonItem.RibbonControl).RootElement.StyleSet;

			Style style = styleSet[XAppMenuStyles.AppButtonText];
			// 非フォーカス時、フォーカス時の文字列の横幅の大きい方を採用して要素の横幅とする
			Size size = System.Windows.Forms.TextRenderer.MeasureText(this.Text, style.Font);
			Style styleHot = styleSet[XAppMenuStyles.AppButtonHotText];
			Size sizeHot = System.Windows.Forms.TextRenderer.MeasureText(this.Text, styleHot.Font);
			// The wider of the normal and hot measurements wins, so the label keeps one width when
			// hover changes its font. That style's Inflate then adds its spacing.
			if (sizeHot.Width > size.Width)
			{
				style = styleHot;
				size = sizeHot;
			}

			size = style.Inflate(size);
			this._textElement.Width = size.Width;
		}
	}

	/// <summary>
	/// スタイルの更新
	/// </summary>
	/// <param name="r"></param>
	internal override void ApplyStyleRecursive(XStyleSet r)
	{
		RibbonThemeStyle s = r.RibbonStyle;
		this.ApplyIconStyle(s, StyleImagePalette.RibbonItem);
		RibbonControl2 ribbon = (RibbonControl2)this.RibbonItem.RibbonControl;
		// Height comes from one of two theme constants, chosen by whether the tab header row is
		// hidden, then scaled to device units.
		this.Height = ((ISupportDpi)this.RibbonItem).LogicalToDeviceUnits(s.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.AppButton2HeaderRowHide : StyleConst.AppButton2HeaderRowShow]);

		this.Style = r[XCommonStyles.SpreadContents];
		this._imageElement.Style = r[XAppMenuStyles.AppButtonImage];
		this._textElement.Height = -1;
		this._textElement.Style = r[XAppMenuStyles.AppButtonText];
		// Re-measured after the text style is assigned; the measurement reads styles from the
		// ribbon's root style set.
		this.ResizeTextElement();
		this._arrowElement.Visible = false;

		this.CheckButton.Style = r[XAppMenuStyles.AppButton];
		this.CheckButton.Height = -1;
		this.CheckButton.Width = -1;

		// Only an open drop-down has its form background made opaque and its caption buttons
		// restyled.
		if (this.IsDroppedDown)
		{
			this.DropDownForm.BackColor = DisplayHelpers.MakeOpaque(s.ColorSet[StyleColor.DropDownBackground]);
			this.ItemPane?.CaptionButtons?.ApplyStyleRecursive(r);
		}
		this.ResetLayout();
	}

	/// <summary>
	/// 状態の変化時のイベント処理
	/// </summary>
	/// <param name="oldFlag"></param>
	protected override void OnStateChanged(Element.ElementFlags oldFlag)
	{
		base.OnStateChanged(oldFlag);
		// 表示・非表示が変更された場合
		if (this.RibbonItem != null && (this.GetFlags(Element.ElementFlags.Visible) != ((oldFlag & Element.ElementFlags.Visible) != 0)))
		{
			IRibbonControl ctrl = this.RibbonItem.RibbonControl;
			if (null != ctrl)
				ctrl.Update(true, true);
		}
	}

	internal virtual void NotifyItemChanged()
	{
		BackstageViewHost host = this.RibbonItem as BackstageViewHost;
		if (host != null)
		{
			host.RaiseMouseLeave();
		}
	}

	internal void CloseDropDownIfOpen()
	{
		if (this.IsDroppedDown)
		{
			// Only repositions the open form against its item; nothing is closed here, and a
			// closed drop-down is left alone.
			this.DropDownForm?.PositionToItem();
		}
	}
}
