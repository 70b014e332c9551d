/*
 * Keeps the drop-down settings for a cell type and copies them onto a drop-down editing control.
 * Defaults come from the field initializers. ShouldSerializeSelf reports whether any value differs
 * from them, and ResetSelf restores them, so the initializers, the DefaultValue attributes and
 * both methods must agree. InitializeEditingControl pushes the values to a DropDown; for size and
 * resize at their defaults it calls the control's reset instead. DateTimeDropDownInfo adds the
 * drop-down type and extends each of these three methods.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System;
  using System.Drawing;
  using System.ComponentModel;

  /// <summary>
  /// ドロップダウンを管理するクラスです。
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
  public class DropDownInfo {
    /// <summary>
    /// Drop-down starts allowed and the touch keyboard starts on AutoHide; the other flags start
    /// false and the animations None.
    /// </summary>
    private Boolean _allowDrop = true;
    private Boolean _allowResize;
    private Boolean _autoDropDown;
    private DropDownAnimation _closingAnimation = DropDownAnimation.None;
    private DropDownDirection _direction = DropDownDirection.Default;
    private DropDownAnimation _openingAnimation = DropDownAnimation.None;
    private Boolean _showShadow;
    /// <summary>
    /// Starts as Size.Empty, which counts as no size set; see ShouldSerializeSize.
    /// </summary>
    private Size _size;
    private AutoHideTouchKeyboard _autoHideTouchKeyboard = AutoHideTouchKeyboard.AutoHide;

    internal DropDownInfo() { }

    /// <summary>
    /// ドロップダウンを許可するかどうかを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.Enabled")]
    [DefaultValue(true)]
    public Boolean AllowDrop {
      get { return this._allowDrop; }
      set { this._allowDrop = value; }
    }

    /// <summary>
    /// ドロップダウンリストのサイズ変更を許可するかどうかを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.AllowResize")]
    public Boolean AllowResize {
      // Has no DefaultValue attribute; ShouldSerializeAllowResize decides whether it is serialized
      // and returns true only when the value is true.
      get { return this._allowResize; }
      set { this._allowResize = value; }
    }

    /// <summary>
    /// カーソルの移動、またはテキストの編集での自動的なドロップダウンリストの表示をするかどうかを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.AutoDropDown")]
    [DefaultValue(false)]
    public Boolean AutoDropDown {
      get { return this._autoDropDown; }
      set { this._autoDropDown = value; }
    }

    /// <summary>
    /// ドロップダウンリストが閉じる際の表示の仕方を取得または設定します。
    /// </summary>
    [SRDescription("DropDown.ClosingAnimation")]
    [DefaultValue(DropDownAnimation.None)]
    public DropDownAnimation ClosingAnimation {
      get { return this._closingAnimation; }
      set { this._closingAnimation = value; }
    }

    /// <summary>
    /// ドロップダウンリストが表示される方向を取得または設定します。
    /// </summary>
    [SRDescription("DropDown.Direction")]
    [DefaultValue(DropDownDirection.Default)]
    public DropDownDirection Direction {
      get { return this._direction; }
      set { this._direction = value; }
    }

    /// <summary>
    /// ドロップダウンリストが開く際の表示の仕方を取得または設定します。
    /// </summary>
    [SRDescription("DropDown.OpeningAnimation")]
    [DefaultValue(DropDownAnimation.None)]
    public DropDownAnimation OpeningAnimation {
      get { return this._openingAnimation; }
      set { this._openingAnimation = value; }
    }

    /// <summary>
    /// ドロップダウンリストに影を表示するかどうかを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.ShowShadow")]
    [DefaultValue(false)]
    public Boolean ShowShadow {
      get { return this._showShadow; }
      set { this._showShadow = value; }
    }

    /// <summary>
    /// ドロップダウンリストのサイズを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.Size")]
    public virtual Size Size {
      // Has no DefaultValue attribute; ShouldSerializeSize decides whether it is serialized.
      get { return this._size; }
      set { this._size = value; }
    }

    /// <summary>
    /// タッチキーボードを自動的に非表示にするかどうかを取得または設定します。
    /// </summary>
    [SRDescription("DropDown.AutoHideTouchKeyboard")]
    [DefaultValue(AutoHideTouchKeyboard.AutoHide)]
    public AutoHideTouchKeyboard AutoHideTouchKeyboard {
      get { return this._autoHideTouchKeyboard; }
      set { this._autoHideTouchKeyboard = value; }
    }

    #region Shouldの定義

    /// <summary>
    /// An empty size counts as unset, so a width and height of 0 is never serialized.
    /// </summary>
    internal virtual Boolean ShouldSerializeSize() {
      return !this._size.IsEmpty;
    }

    internal void ResetSize() {
      this._size = Size.Empty;
    }

    internal virtual Boolean ShouldSerializeAllowResize() {
      return this._allowResize;
    }

    internal void ResetAllowResize() {
      this._allowResize = false;
    }

    /// <summary>
    /// True when at least one property differs from its default, for example ShowShadow = true
    /// alone; a new property must be added here and in ResetSelf together.
    /// </summary>
    internal virtual Boolean ShouldSerializeSelf() {
      return this.ShouldSerializeAllowResize() || this.AutoDropDown || this.ClosingAnimation != DropDownAnimation.None || this.Direction != DropDownDirection.Default
      || !this.AllowDrop || this.OpeningAnimation != DropDownAnimation.None || this.ShowShadow || this.ShouldSerializeSize()
      || this.AutoHideTouchKeyboard != AutoHideTouchKeyboard.AutoHide;
    }

    #endregion

    #region リセット

    /// <summary>
    /// Restores every value that ShouldSerializeSelf compares, so ShouldSerializeSelf returns false
    /// right after this call.
    /// </summary>
    internal virtual void ResetSelf() {
      this.ResetAllowResize();
      this.AutoDropDown = false;
      this.ClosingAnimation = DropDownAnimation.None;
      this.Direction = DropDownDirection.Default;
      this.AllowDrop = true;
      this.OpeningAnimation = DropDownAnimation.None;
      this.ShowShadow = false;
      this.ResetSize();
      this.AutoHideTouchKeyboard = AutoHideTouchKeyboard.AutoHide;
    }

    #endregion

    internal virtual void InitializeEditingControl(object dropDownValue) {
      // The argument is expected to be a DropDown, and the values are copied onto it field by
      // field.
      DropDown dropDown = dropDownValue as DropDown;
      dropDown.AllowDrop = this._allowDrop;

      // At their defaults, AllowResize and Size are not copied; the control's own Reset methods
      // run so it keeps its own defaults instead of receiving false or Size.Empty.
      if (this.ShouldSerializeAllowResize()) {
        dropDown.AllowResize = this._allowResize;
      } else {
        dropDown.ResetAllowResize();
      }
      dropDown.AutoDropDown = this._autoDropDown;
      dropDown.ClosingAnimation = this._closingAnimation;
      dropDown.Direction = this._direction;
      dropDown.OpeningAnimation = this._openingAnimation;
      dropDown.ShowShadow = this._showShadow;
      if (this.ShouldSerializeSize()) {
        dropDown.Size = this._size;
      } else {
        dropDown.ResetSize();
      }
      dropDown.AutoHideTouchKeyboard = this._autoHideTouchKeyboard;
    }

    #region ICloneable メンバ

    /// <summary>
    /// MemberwiseClone gives an independent copy because every field is a value type: bools, enums
    /// and Size.
    /// </summary>
    internal Object Clone() {
      return base.MemberwiseClone();
    }

    #endregion
  }

  /// <summary>
  /// 日付のドロップダウンを管理するクラスです。
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
  public class DateTimeDropDownInfo : DropDownInfo {
    private DateDropDownType _dropDowntype = DateDropDownType.Calendar;

    internal DateTimeDropDownInfo() : base() { }

    /// <summary>
    /// ドロップダウンリストの種類を取得または設定します。
    /// </summary>
    [SRDescription("DropDown.DropDownType")]
    [DefaultValue(DateDropDownType.Calendar)]
    public DateDropDownType DropDownType {
      get { return this._dropDowntype; }
      set { this._dropDowntype = value; }
    }

    internal override Boolean ShouldSerializeSelf() {
      // Adds the drop-down type to the base check, with Calendar as its default.
      return base.ShouldSerializeSelf() || this.DropDownType != DateDropDownType.Calendar;
    }

    internal override void ResetSelf() {
      base.ResetSelf();
      this.DropDownType = DateDropDownType.Calendar;
    }

    /// <summary>
    /// The base values are applied first, and then the argument is treated as a DateTimeDropDown to
    /// receive the drop-down type.
    /// </summary>
    internal override void InitializeEditingControl(object dropDownValue) {
      base.InitializeEditingControl(dropDownValue);
      DateTimeDropDown dropDown = dropDownValue as DateTimeDropDown;
      dropDown.DropDownType = this._dropDowntype;
    }
  }
}
