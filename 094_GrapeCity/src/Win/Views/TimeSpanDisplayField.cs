/*
 * Adds a shared base for time span display fields that picks the text color from the owning
 * editor's state. InnerEditor reaches that editor through the TimeSpanDisplayFieldPanel owner, and
 * gives null for any other owner. A disabled owner always uses its DisabledForeColor. When the
 * field has no explicit ForeColor, the first match wins: negative sign state, then focus with an
 * ActiveForeColor, then read-only with a ReadOnlyForeColor. In every other case the field's own
 * ForeColor is used.
 */
namespace GrapeCity.Win.Views
{
	using System.ComponentModel;
	using System.Drawing;
	using GrapeCity.Win.Text;
	using GrapeCity.Win.Spread.InputMan.CellType;

	internal abstract class TimeSpanDisplayField : DisplayField
	{
		#region Constructors

		protected TimeSpanDisplayField()
		{
		}

		#endregion Constructors

		#region Properties

		internal TimeSpanEditor InnerEditor
		{
			get
			{
				return (this.Owner != null) ? ((this.Owner as TimeSpanDisplayFieldPanel) != null ? (this.Owner as TimeSpanDisplayFieldPanel).Owner : null) : null;
			}
		}

		#endregion Properties

		#region Methods

		protected override Color GetRenderedForeColor()
		{
			if (this.Owner != null)
			{
				if (this.Owner.Enabled)
				{
					if (!this.ShouldSerializeForeColor())
					{
						if (this.InnerEditor.SignState == SignState.Negative)
						{
							return this.InnerEditor.GetRenderedNegativeColor();
						}
						if (this.InnerEditor.ContainsFocus && this.InnerEditor.ActiveForeColor != Color.Empty)
						{
							return this.InnerEditor.ActiveForeColor;
						}
						if (this.InnerEditor.ReadOnly && this.InnerEditor.ReadOnlyForeColor != Color.Empty)
						{
							return this.InnerEditor.ReadOnlyForeColor;
						}
					}
				}
				else
				{
					return this.Owner.DisabledForeColor;
				}
			}

			return this.ForeColor;
		}

		#endregion Methods
	}
}
