using System;
using System.ComponentModel;
using System.Drawing.Design;


#pragma warning disable 1587
/// <summary>
///  Provides a masked field that displays enumerated value. It supports dropdown list. 
///  </summary>
#pragma warning restore 1587

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Wraps a view-layer enumeration field that shows one of a fixed list of strings, supports
    /// spinning through it and can show a drop-down list. Every property forwards to FieldImp, so
    /// this class holds no state of its own.
    /// </summary>
    internal class MaskEnumerationField : MaskField, ISpinable, IDropDown
    {
        #region コンストラクタ
        
        
        #pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="MaskEnumerationField"></see> class.
        /// </summary>
        #pragma warning restore 1587
        public MaskEnumerationField()
        {
            // Creation goes through the virtual CreateFieldImp so a subclass can supply a more
            // derived view field. That method runs before any subclass constructor body.
            this.FieldImp = this.CreateFieldImp();
        }

        #pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="MaskEnumerationField"></see> class.
        /// </summary>
        /// <param name="items">
        /// An array of strings containing the specified item.
        /// </param>
        #pragma warning restore 1587
        public MaskEnumerationField(string[] items)
        {
            // This overload builds the view field directly and bypasses CreateFieldImp, so a
            // subclass override does not take effect on this path.
            this.FieldImp = new GrapeCity.Win.Views.MaskEnumerationField(items);
        }

        #endregion
        /// <summary>
        /// Gets or sets whether auto conversion of.
        /// </summary>
        [
        SRDescription("MaskEnumerationField.AutoConvert"),
        ]
        public bool AutoConvert
        {
            // The value is read from and written to the view field, so it survives only as long as
            // that FieldImp instance.
            get => this.FieldImp.AutoConvert;
            set => this.FieldImp.AutoConvert = value;
        }

        /// <summary>
        /// Gets or sets the drop-down list items.
        /// </summary>
        [
        SRDescription("MaskEnumerationField.Items"),
        MergableProperty(false),
        ]
        public string[] Items
        {
            // The array is passed through as is. Whether the view field copies it or keeps the
            // caller's reference is decided there.
            get => this.FieldImp.Items;
            set => this.FieldImp.Items = value;
        }

        /// <summary>
        /// Gets or sets the prompt character.
        /// </summary>
        [
        SRDescription("MaskEnumerationField.PromptChar"),
        ]
        public char PromptChar
        {
            get => this.FieldImp.PromptChar;
            set => this.FieldImp.PromptChar = value;
        }

        /// <summary>
        /// This hides the base FieldImp with the concrete view type. The 'as' cast yields null if
        /// the base holds any other kind of field, so every forwarding member here would then throw
        /// NullReferenceException.
        /// </summary>
        internal new GrapeCity.Win.Views.MaskEnumerationField FieldImp
        {
            get => base.FieldImp as GrapeCity.Win.Views.MaskEnumerationField;
            set => base.FieldImp = value;
        }

        /// <summary>
        /// Gets or sets the value to be passed as the <see cref="Field.Text"></see> attribute in the cell type tag.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Text may only be set while the field sits inside a FieldsEditorControl. Anywhere
                // else the setter refuses before touching the value.
                if(!(this.FieldImp.Container is FieldsEditorControl))
                    throw new InvalidOperationException(SR.GetString("Field_CannotSetText"));
                // Null is rejected up front so the catch below can safely call value.ToString()
                // when building its message.
                if(value == null)
                    throw new ArgumentNullException("value");
                try
                {
                    // The write goes through base.FieldImp rather than the typed property, so it
                    // uses the base field's Text setter.
                    base.FieldImp.Text = value;
                }
                catch(ArgumentException)
                {
                    // This rethrows with a localized message that names the property and the
                    // rejected text. The original exception is not kept as the inner exception.
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value.ToString()), "value");
                }

            }
        }

        /// <summary>
        /// The designer default is a one-element array holding a single space, matching ResetItems.
        /// A null array, any other length, or a different first item is saved. For example, {" "}
        /// is not saved, while {" ", "A"} is.
        /// </summary>
        internal bool ShouldSerializeItems()
        {
            return this.Items== null || this.Items.Length != 1 || this.Items[0] != " ";
        }
        internal void ResetItems()
        {
            // This writes a new array on every reset, so ShouldSerializeItems compares contents
            // rather than references.
            this.Items = new string[]{" "};
        }
        internal bool ShouldSerializeAutoConvert()
        {
            // The default for AutoConvert is decided by the view field, not by an attribute here.
            return this.FieldImp.ShouldSerializeAutoConvert();
        }
        internal void ResetAutoConvert()
        {
            this.FieldImp.ResetAutoConvert();
        }
        internal bool ShouldSerializePromptChar()
        {
            // As with AutoConvert, the view field owns the default prompt character.
            return this.FieldImp.ShouldSerializePromptChar();
        }
        internal void ResetPromptChar()
        {
            this.FieldImp.ResetPromptChar();
        }
        internal bool ShouldSerializeSpinIncrement()
        {
            // The spin step's default is owned by the view field.
            return this.FieldImp.ShouldSerializeSpinIncrement();
        }

        internal void ResetSpinIncrement()
        {
            this.FieldImp.ResetSpinIncrement();
        }

        
        #pragma warning disable 1587
        /// <summary>
        /// Sets focus to this instance if it is ready to accept user input. 
        /// </summary>
        /// <returns>
        /// <c>true</c> if focus is set to this instance or it already has focus; otherwise, <c>false</c>.
        /// </returns>
        #pragma warning restore 1587
        public bool Focus()
        {
            // This returns false without calling the view field when the field cannot take focus.
            if(!this.CanFocus)
                return false;
            return this.FieldImp.InternalFocus();
        
        }

        /// <summary>
        /// This is the factory hook for the parameterless constructor. An override must return a
        /// fresh view field, because the constructor stores it as FieldImp.
        /// </summary>
        internal virtual GrapeCity.Win.Views.MaskEnumerationField CreateFieldImp()
        {
            return new GrapeCity.Win.Views.MaskEnumerationField();
        }

        #region ISpinable Members

        // Tag:ISpinable.SpinIncrement
        /// <summary>
        /// Gets or sets how much to increase the value of the field on each spin.
        /// </summary>
        [SRDescription("ISpinable.SpinIncrement")]
        public int SpinIncrement 
		{
			// The step is stored on the view field. Any range check on it is done there.
			get=>this.FieldImp.SpinIncrement;
			set=>this.FieldImp.SpinIncrement = value;
		}

        
        #pragma warning disable 1587
        /// <summary>
        /// Decrements the field value by the value of the <see cref="MaskEnumerationField.SpinIncrement"/>property.
        /// </summary>
        #pragma warning restore 1587
        public void SpinDown()
        {
            this.FieldImp.SpinDown();
        }

        
        #pragma warning disable 1587
        /// <summary>
        /// Decrements the field value by a specified increment.
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        #pragma warning restore 1587
        public void SpinDown(int increment)
        {
            this.FieldImp.SpinDown(increment);
        }

        
        #pragma warning disable 1587
        /// <summary>
        /// Increments the field value by the value of the <see cref="MaskEnumerationField.SpinIncrement"/>property.
        /// </summary>
        #pragma warning restore 1587
        public void SpinUp()
        {
            this.FieldImp.SpinUp();
        }

        
        #pragma warning disable 1587
        /// <summary>
        /// Increments the field value by a specified increment.
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        #pragma warning restore 1587
        public void SpinUp(int increment)
        {
            this.FieldImp.SpinUp(increment);
        }

        
        #pragma warning disable 1587
        /// <summary>
        /// Performs a spin up or spin down operation on the field value. 
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        /// <param name="wrap">
        /// <c>true</c> to wrap if the spinner is outside the minimum or maximum value; 
        /// otherwise, the default, that is <c>false</c> to stay at the minimum or 
        /// maximum value.
        /// </param>
        #pragma warning restore 1587
        void ISpinable.Spin(int increment, bool wrap)
        {
            // Spinning with an explicit wrap flag through ISpinable always throws here.
            throw new NotSupportedException();
        }

        #endregion

        #region IDropDown Members

        // Tag:IDropDown.AutoDropDown
        /// <summary>
        /// Gets or sets whether the dropdown list is displayed when the field is in edit mode.
        /// </summary>
        [SRDescription("IDropDown.AutoDropDown")]
        [DefaultValue(false)]
        public bool AutoDropDown
        {
            // DefaultValue(false) tells the designer not to save this property when it is false.
            // It assumes the view field also starts at false.
            get => this.FieldImp.AutoDropDown;
            set => this.FieldImp.AutoDropDown = value;
        }

        // Tag:IDropDown.DroppedDown
        /// <summary>
        /// Gets or sets whether the dropdown list is visible.
        /// </summary>
        [SRDescription("IDropDown.DroppedDown")]
        [DefaultValue(false)]
        [Browsable(false)]
        public bool DroppedDown
        {
            // This is a runtime state, so it is hidden from the property grid. Setting it opens or
            // closes the list through the view field.
            get => this.FieldImp.DroppedDown;
            set => this.FieldImp.DroppedDown = value;
        }

        // Tag:IDropDown.DropDownEnabled
        /// <summary>
        /// Gets or sets whether the user can open the dropdown list.
        /// </summary>
        [SRDescription("IDropDown.DropDownEnabled")]
        [DefaultValue(false)]
        public bool DropDownEnabled
        {
            // DefaultValue(false) is only a designer hint. The actual starting value comes from
            // the view field.
            get => this.FieldImp.DropDownEnabled;
            set => this.FieldImp.DropDownEnabled = value;
        }

        #endregion
    }
}
