using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Represents the appearance of the glyph element for <see cref="C1.Win.Input.C1CheckBoxBase"/> objects.
    /// </summary>
    internal class CheckBoxGlyphStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Both glyph states are created here, so the getters and the ShouldSerialize and Reset
        /// methods can dereference them without a null check.
        /// </summary>
        internal CheckBoxGlyphStyle() : base()
        {
            this.Checked = new CheckBoxGlyphItemStyle();
            this.Unchecked = new CheckBoxGlyphItemStyle();
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the checked style for this glyph.
        /// </summary>            
        [C1Description("CheckBoxGlyphStyle.Checked", "The style containing display attributes that determine the general appearance of the glyph element in the checked state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxGlyphItemStyle Checked
        {
            // Values live in the styled property collection under the name "Checked"; the
            // unchecked item looks up its parent by this same name.
            get { return (CheckBoxGlyphItemStyle)this.GetProperty("Checked"); }
            set { this.SetProperty(value, "Checked"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Checked"/> property should be persisted.
        /// </summary>        
        protected bool ShouldSerializeChecked()
        {
            // The designer persists this nested style only when at least one of its values differs
            // from its default.
            return !this.Checked.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Checked"/> property to its default value.
        /// </summary>        
        protected void ResetChecked()
        {
            // Resets the values inside the existing item rather than replacing the object, so
            // references held elsewhere stay valid.
            this.Checked.Reset();
        }

        /// <summary>
        /// Gets or sets the unchecked style for this glyph.
        /// </summary>            
        [C1Description("CheckBoxGlyphStyle.Unchecked", "The style containing display attributes that determine the general appearance of the glyph element in the unchecked state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxGlyphItemStyle Unchecked
        {
            // The property name "Unchecked" differs from "Checked", so this item resolves the
            // checked item as its parent.
            get { return (CheckBoxGlyphItemStyle)this.GetProperty("Unchecked"); }
            set { this.SetProperty(value, "Unchecked"); }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Unchecked"/> property should be persisted.
        /// </summary>        
        protected bool ShouldSerializeUnchecked()
        {
            return !this.Unchecked.IsDefault;
        }
        /// <summary>
        /// Resets the <see cref="P:Unchecked"/> property to its default value.
        /// </summary>        
        protected void ResetUnchecked()
        {
            this.Unchecked.Reset();
        }
        #endregion //Public Properties
    }

    /// <summary>
    /// Represents the appearance of one state of the <see cref="CheckBoxGlyphStyle"/> element.
    /// </summary>
    internal class CheckBoxGlyphItemStyle : ItemStyle<StateGlyphStyle>
    {
        /// <summary>
        /// Must match the name under which CheckBoxGlyphStyle stores its checked item, or the
        /// parent lookup below finds nothing.
        /// </summary>
        static string _checkedName = "Checked";

        /// <summary>
        /// Gets the parent styled property collection.
        /// </summary>
        [Browsable(false)]
		[C1.Win.Themes.StyledPropertyCollection.ExcludeFromStyledProperty]
        protected override C1.Win.Themes.StyledPropertyCollection Parent
        {
            // Only a non-checked item gets a parent, the sibling checked item from the same owner,
            // so unset values can fall back to the checked state.
            get
            {
                var collection = this.Owner;

                object result;

                // The name test keeps the checked item from naming itself as its own parent.
                if( collection != null && this.Name != _checkedName && collection.TryGetProperty(out result, _checkedName) ){
                    // A stored value that is not a StyledPropertyCollection yields null, the same
                    // as having no parent.
                    return result as C1.Win.Themes.StyledPropertyCollection;
                }


                return null;
            }
        }
    }
}
