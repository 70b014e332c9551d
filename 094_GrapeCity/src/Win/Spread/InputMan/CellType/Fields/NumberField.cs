using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
#pragma warning disable 1587
	/// <summary>
    ///   Provides the base functionality for numeric fields.
    /// </summary>
	#pragma warning restore 1587
	public abstract class NumberField : Field
	{
        /// <summary>
        /// Gets or sets the name for this field.
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        new public string Name
        {
            // Name is hidden from the property grid and from IntelliSense. It only forwards to the
            // base member.
            get => base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// This returns appearance to its defaults: a transparent background, the default font and
        /// fore color, and empty margin and padding. Each property is written only when it differs,
        /// so properties already at their default are not set again.
        /// </summary>
        internal virtual void ResetAllDefaultValue()
        {
            // BackColor is compared and set directly because a numeric field's default background
            // is Transparent, not the base default.
            if(base.BackColor != Color.Transparent)
                BackColor = Color.Transparent;
            if(this.ShouldSerializeFont())
                ResetFont();
            if(this.ShouldSerializeForeColor())
                ResetForeColor();
            if(base.Margin != Padding.Empty)
                Margin = Padding.Empty;
            if(base.Padding != Padding.Empty)
                Padding = Padding.Empty;
        }


        /// <summary>
        /// Creates <see cref="NumberField"/> class.
        /// </summary>
        protected NumberField()
	    {
	    }
	}
}
