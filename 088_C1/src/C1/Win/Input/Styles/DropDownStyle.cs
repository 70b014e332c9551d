using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Input.Localization;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;

namespace C1.Win.Input.Styles
{
	/// <summary>
	/// Represents the appearance of the drop-down element.
	/// </summary>
	internal class DropDownStyle : BaseC1FrameworkStyle
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownStyle"/> class.
        /// </summary>
        public DropDownStyle() 
		{
			// Empty colors and corners are assigned at construction, so these become the values
			// the default checks compare against.
			this.BackColor = Color.Empty;
            this.BorderColor = Color.Empty;
            this.Corners = Corners.Empty;
		}

		/// <summary>
		/// Gets the background color of the drop-down element.
		/// </summary>
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color BackColor 
		{
			get
			{
				// A brush provider takes precedence over the stored color, so the getter can
				// return a value other than the last one set.
				if (this.BackBrushProvider != null)
					return this.BackBrushProvider.BackColor;

                return (Color)this.GetProperty("BackColor");
			}
			set
			{
				// Clearing the provider first makes an explicitly set color take effect; otherwise
				// the provider would keep masking it.
				this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
			}
		}
		/// <summary>
		/// Determines whether the <see cref="P:BackColor"/> property should be persisted.
		/// </summary>
        protected bool ShouldSerializeBackColor()
		{
            // Only a non-default color is written out by the designer.
            return !IsDefaultProperty("BackColor");
		}
		/// <summary>
		/// Resets the <see cref="P:BackColor"/> property to its default value.
		/// </summary>
        protected void ResetBackColor()
		{
            ResetProperty("BackColor");
		}

		/// <summary>
		/// Gets the border color of the drop-down element.
        /// </summary>        
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)this.GetProperty("BorderColor");
            }
            set
            {
                this.SetProperty(value, "BorderColor");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:BorderColor"/> property should be persisted.
        /// </summary>        
        protected bool ShouldSerializeBorderColor()
        {
            return !IsDefaultProperty("BorderColor");
        }
        /// <summary>
        /// Resets the <see cref="P:BorderColor"/> property to its default value.
        /// </summary>        
        protected void ResetBorderColor()
        {
            ResetProperty("BorderColor");
        }

        /// <summary>
        /// Gets the radii of the drop-down element's corners.
        /// </summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get
            {
                return (Corners)this.GetProperty("Corners");
            }
            set
            {
                this.SetProperty(value, "Corners");
            }
        }
        /// <summary>
        /// Determines whether the <see cref="P:Corners"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeCorners()
        {
            return !IsDefaultProperty("Corners");
        }
        /// <summary>
        /// Resets the <see cref="P:Corners"/> property to its default value.
        /// </summary>
        protected void ResetCorners()
        {
            ResetProperty("Corners");
        }
    }
}
