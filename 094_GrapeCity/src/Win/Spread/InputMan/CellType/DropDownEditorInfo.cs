/*
 * Stores appearance and behavior settings for a drop-down editor and writes them onto a
 * DropDownEditor in InitializeEditingControl. Most fields start at concrete default values, not at
 * "unset" markers. The BackColor, ForeColor and SingleBorderColor setters turn Color.Empty into a
 * default, so those fields never hold Empty. ShouldSerializeSelf compares the current values with
 * the DropDownEditor defaults to decide whether anything needs saving. ResetSelf assigns those
 * defaults back through the property setters. The touch toolbar is not binary-serialized and is
 * created on first read, and Clone makes a shallow copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// 指定したテキストプロパティを持つ CellType の DropDownEditor をカスタマイズするために使用するクラスです。
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CellTypeExpandableObjectConverter))]
	public class DropDownEditorInfo
	{
		private Color _backColor = SystemColors.Window;

		private Image _backgroundImage;

		private ImageLayout _backgroundImageLayout = ImageLayout.Tile;

		private BorderStyle _borderStyle = BorderStyle.FixedSingle;

		private ContentAlignment _contentAlignment = ContentAlignment.TopLeft;

		/// <summary>
		/// Null means no font was chosen; InitializeEditingControl then calls the editor's
		/// ResetFont instead of assigning one.
		/// </summary>
		private System.Drawing.Font _font;

		private Color _foreColor = SystemColors.WindowText;

		private Padding _padding = new Padding(1, 1, 1, 1);

		private bool _readOnly;
        
		/// <summary>
		/// This field has no initializer, so it starts at the enum's zero value, while ResetSelf
		/// and ShouldSerializeSelf use ScrollBarMode.Fixed.
		/// </summary>
		private ScrollBarMode _scrollBarMode;

		private ScrollBars _scrollBars = ScrollBars.Vertical;

		private Color _singleBorderColor = SystemColors.WindowFrame;

		/// <summary>
		/// This field is excluded from binary serialization, so it is null after deserialization
		/// until the getter builds a default toolbar again.
		/// </summary>
		[NonSerialized]
		private TouchToolBar _touchToolBar;

		internal DropDownEditorInfo()
		{
		}

		/// <summary>
		/// DropDownEditor のコントロールの背景色を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[SRDescription("DropDownEditor.BackColor")]
		public Color BackColor
		{
			get
			{
				return this._backColor;
			}
			set
			{
				// Partially transparent colors throw, for example Color.FromArgb(200, Color.Blue).
				// Color.Empty has alpha 0 but passes this test and is replaced just below.
				if (!value.IsEmpty && value.A < 255)
				{
					throw new ArgumentException(global::GrapeCity.Win.SR.GetString("ArgumentException.ColorException", new object[]
					{
					"BackColor"
					}));
				}
                // Empty is mapped to the editor default here, so the stored back color is never
                // Empty and the getter needs no fallback.
                if (value.IsEmpty)
                {
                    value = DropDownEditor.DEFAULT_BACK_COLOR;
                }
				this._backColor = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールの背景イメージを取得または設定します。
		/// </summary>
		[SRDescription("DropDownEditor.BackgroundImage")]
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public Image BackgroundImage
		{
			get
			{
				return this._backgroundImage;
			}
			set
			{
				this._backgroundImage = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールの背景イメージのレイアウトを取得または設定します。
		/// </summary>
		[DefaultValue(ImageLayout.Tile)]
		[SRDescription("DropDownEditor.BackgroundImageLayout")]
		public ImageLayout BackgroundImageLayout
		{
			get
			{
				return this._backgroundImageLayout;
			}
			set
			{
				this._backgroundImageLayout = value;
			}
		}

		/// <summary>
		/// DropDownEditorのコントロールの境界線のスタイルを取得または設定します。
		/// </summary>
		[DefaultValue(BorderStyle.FixedSingle)]
		[SRDescription("DropDownEditor.BorderStyle")]
		public BorderStyle BorderStyle
		{
			get
			{
				return this._borderStyle;
			}
			set
			{
				this._borderStyle = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールのコンテンツの配置を取得または設定します。
		/// このエディタではデフォルトの配置が TopLeft になります。
		/// </summary>
		[SRDescription("DropDownEditor.ContentAlignment")]
		[DefaultValue(ContentAlignment.TopLeft)]
		public ContentAlignment ContentAlignment
		{
			get
			{
				return this._contentAlignment;
			}
			set
			{
				this._contentAlignment = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールのフォントを取得または設定します。
		/// </summary>
		[SRDescription("DropDownEditor.Font")]
		public System.Drawing.Font Font
		{
			get
			{
				return this._font;
			}
			set
			{
				this._font = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールの前景色を取得または設定します。
		/// </summary>
		[SRDescription("DropDownEditor.ForeColor")]
		[DefaultValue(typeof(Color), "WindowText")]
		public Color ForeColor
		{
			get
			{
				return this._foreColor;
			}
			set
			{
                // Empty becomes SystemColors.WindowText. ForeColor, unlike BackColor, has no alpha
                // check, so semi-transparent colors are stored as given.
                if (value.IsEmpty)
                {
                    value = SystemColors.WindowText;
                }
				this._foreColor = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールのパディングを取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Padding), "1,1,1,1")]
		[SRDescription("DropDownEditor.Padding")]
		public Padding Padding
		{
			get
			{
				return this._padding;
			}
			set
			{
				this._padding = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールのコンテンツを変更可能かどうかを指定する、およびそれを取得または設定する値を取得または設定します。
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("DropDownEditor.ReadOnly")]
		public bool ReadOnly
		{
			get
			{
				return this._readOnly;
			}
			set
			{
				this._readOnly = value;
			}
		}

		/// <summary>
		/// スクロールバーの見える場所を決定する値を取得または設定します。
		/// </summary>
		[DefaultValue(global::GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode.Fixed)]
		[SRDescription("DropDownEditor.ScrollBarMode")]
		public global::GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode ScrollBarMode
		{
			get
			{
				return this._scrollBarMode;
			}
			set
			{
				this._scrollBarMode = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールのスクロールバーを取得または設定します。
		/// </summary>
		[DefaultValue(global::System.Windows.Forms.ScrollBars.Vertical)]
		[SRDescription("DropDownEditor.ScrollBars")]
		public ScrollBars ScrollBars
		{
			get
			{
				return this._scrollBars;
			}
			set
			{
				this._scrollBars = value;
			}
		}

		/// <summary>
		/// DropDownEditor のコントロールの境界線の色を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Color), "WindowFrame")]
		[SRDescription("DropDownEditor.SingleBorderColor")]
		public Color SingleBorderColor
		{
			get
			{
				return this._singleBorderColor;
			}
			set
			{
				// The struct comparison matches only the named Color.Transparent. A color built
				// with FromArgb and alpha 0 is a different Color value and is not rejected here.
				if (value == Color.Transparent)
				{
					throw new ArgumentException(global::GrapeCity.Win.SR.GetString("ArgumentException.ColorException", new object[]
					{
						"SingleBorderColor"
					}));
				}
				if (value.IsEmpty)
				{
					value = DropDownEditor.DEFAULT_SINGLE_BORDER_COLOR;
				}
				this._singleBorderColor = value;
			}
		}

		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TouchToolBar TouchToolBar
        {
            get
            {
                // The first read creates the default toolbar and caches it in the field. From then
                // on _touchToolBar is non-null, so ShouldSerializeSelf returns true even if
                // nothing was assigned. InitializeEditingControl reads this property, so it
                // triggers the same effect.
                return (this._touchToolBar ?? (this._touchToolBar = global::GrapeCity.Win.Core.TouchToolBarHelper.CreateDefaultTouchToolBarForDropDownEditor(null)));
            }
            set
            {
                _touchToolBar = value;
            }
        }

        internal bool ShouldSerializeFont()
		{
			return this._font != null;
		}

		internal void ResetFont()
		{
			this._font = null;
		}

		/// <summary>
		/// Each value is compared with the DropDownEditor default constant, not with the field
		/// initializer. Any non-null font, image or touch toolbar, or ReadOnly being true, is
		/// enough to return true.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
			return this.ShouldSerializeFont() || (this.BackColor != DropDownEditor.DEFAULT_BACK_COLOR)  || (this.BackgroundImageLayout != ImageLayout.Tile) || (this.BorderStyle != BorderStyle.FixedSingle) || this.BackgroundImage != null || this.ForeColor != DropDownEditor.DEFAULT_FORE_COLOR || this.ScrollBarMode != ScrollBarMode.Fixed || this.ScrollBars != ScrollBars.Vertical || this.SingleBorderColor != DropDownEditor.DEFAULT_SINGLE_BORDER_COLOR || this.Padding != DropDownEditor.DEFAULT_PADDING || this.ReadOnly || this._touchToolBar != null || this.ContentAlignment != ContentAlignment.TopLeft;
		}

		/// <summary>
		/// The values are assigned through the setters, so the same Empty and alpha rules apply as
		/// for user input. The toolbar field is cleared directly, so the next read builds a fresh
		/// default.
		/// </summary>
		internal void ResetSelf()
		{
			this.ResetFont();
			this.BackColor = DropDownEditor.DEFAULT_BACK_COLOR;
			this.BackgroundImageLayout = ImageLayout.Tile;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.BackgroundImage = null;
			this.ForeColor = DropDownEditor.DEFAULT_FORE_COLOR;
			this.ScrollBarMode = ScrollBarMode.Fixed;
			this.ScrollBars = ScrollBars.Vertical;
			this.SingleBorderColor = DropDownEditor.DEFAULT_SINGLE_BORDER_COLOR;
			this.Padding = DropDownEditor.DEFAULT_PADDING;
			this.ReadOnly = false;
			this.ContentAlignment = ContentAlignment.TopLeft;
			this._touchToolBar = null;
		}

		/// <summary>
		/// The argument must be a DropDownEditor; any other object makes the cast yield null and
		/// the first assignment throw. The fields are copied directly, except TouchToolBar, which
		/// goes through its getter and so may create the default toolbar.
		/// </summary>
		internal virtual void InitializeEditingControl(object dropDownEditorValue)
		{
			DropDownEditor dropDownEditor = dropDownEditorValue as DropDownEditor;
			dropDownEditor.BackColor = this._backColor;
			dropDownEditor.BackgroundImage = this._backgroundImage;
			dropDownEditor.BackgroundImageLayout = this._backgroundImageLayout;
			dropDownEditor.BorderStyle = this._borderStyle;
			dropDownEditor.ContentAlignment = this._contentAlignment;
			// When no font is set, the editor's ResetFont is called instead of leaving its current
			// font in place.
			if (this.ShouldSerializeFont())
			{
				dropDownEditor.Font = this._font;
			}
			else
			{
				dropDownEditor.ResetFont();
			}
			dropDownEditor.ForeColor = this._foreColor;
			dropDownEditor.Padding = this._padding;
			dropDownEditor.ReadOnly = this._readOnly;
			dropDownEditor.ScrollBarMode = this._scrollBarMode;
			dropDownEditor.ScrollBars = this._scrollBars;
			dropDownEditor.SingleBorderColor = this._singleBorderColor;
			dropDownEditor.TouchToolBar = this.TouchToolBar;
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the same Font, Image and TouchToolBar
		/// instances with this object.
		/// </summary>
		internal object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
