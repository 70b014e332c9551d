namespace C1.Win.Input
{
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using C1.Util.Licensing;
    using C1.Win.Input.Localization;
    using C1.Win.Input.Base;
    using C1.Win.Input.UIAutomation;
    using C1.Win.Themes;
    using C1.Win.C1Themes;
    using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
    using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

    /// <summary>
    /// Represents a Windows textbox control.
    /// </summary>
    [C1Description("C1TextBox", "Represents a Windows textbox control.")]
    [ToolboxBitmap(typeof(C1TextBox), "C1TextBox.png")]
    [Designer("C1.Win.Input.Design.C1TextBoxDesigner")]
    [ToolboxItem(true)]
    internal class C1TextBox : C1TextBoxBase, IInputEditor, IEmbeddedEditor
    {
        private readonly TextBoxHelper _helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1TextBox"/> class.
        /// </summary>
        public C1TextBox()
            : base(new Internal.SimpleTextBoxBehavior())
        {
            ProviderInfo2.Validate(typeof(C1TextBox), this);
            // TextBoxHelper is the concrete helper type here. InitHelper gets it before the
            // first ApplyStyle.
            _helper = new TextBoxHelper();
            InitHelper(_helper);
            ApplyStyle();
        }

        #region IInputEditor
        #region Styles
        /// <summary>
        /// The C1TextBox styles.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.Styles", "The C1TextBox styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new Styles.TextBoxStyles Styles
        {
            get
            {
                // Null when the current theme is not a TextBoxStyles.
                return ThemeProvider.CurrentTheme as Styles.TextBoxStyles;
            }
            set
            {
                if (object.ReferenceEquals(ThemeProvider.CurrentTheme, value) == false)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes an editor after it has become embedded in a host <see cref="T:C1.Win.C1FlexGrid.C1FlexGrid"/> object.
        /// </summary>
        /// <param name="value">Row data (e.g. Row[ColumnIndex]).</param>
        /// <param name="attrs">User defined dictionary, attrs["IGridColumn"] is <see cref="T:C1.Win.C1FlexGrid.Column"/>, attrs["IGridRow"] is <see cref="T:C1.Win.C1FlexGrid.Row"/>.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Initialize(object value, System.Collections.IDictionary attrs)
        {
            // disable borders, background
            this.Styles.Border = C1.Framework.Thickness.Empty;

            // get background color from column
            if (attrs.Contains("BackColor"))
            {
                this.Styles.Default.BackColor = (System.Drawing.Color)attrs["BackColor"];
            }

            // get color from column
            if (attrs.Contains("ForeColor"))
            {
                this.Styles.Default.ForeColor = (System.Drawing.Color)attrs["ForeColor"];
            }

            // get font from column
            if (attrs.Contains("Font"))
            {
                this.Styles.Font = (System.Drawing.Font)attrs["Font"];
            }

            // The style changes above are in place before base.Initialize runs.
            base.Initialize(value, attrs);
        }

        BaseStyle IInputEditor.GetStyles()
        {
            return this.Styles;
        }

        #endregion

        protected override UiaControl CreateUiaControl() => new UiaTextBoxControl(this);
    }
}
