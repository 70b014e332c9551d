/*
 * Chooses a time-span field's text color: a disabled field gets the disabled color, and an
 * explicitly set fore color wins over the owning editor's state colors.
 */
using System.Drawing;

namespace GrapeCity.Win.Views
{
	internal abstract class TimeSpanField : Field
	{
		protected override System.Drawing.Color GetRenderedForeColor()
		{
			if (Enabled)
			{
				if (!ShouldSerializeForeColor())
				{
					TimeSpanEditor editor = Owner as TimeSpanEditor;
					if (editor != null)
					{
						// The order sets priority: a negative value beats focus, and focus beats
						// read-only; an empty color falls through to the next check.
						if (editor.SignState == GrapeCity.Win.Spread.InputMan.CellType.SignState.Negative)
							return editor.GetRenderedNegativeColor();
						if (editor.ContainsFocus && editor.ActiveForeColor != Color.Empty)
							return editor.ActiveForeColor;
						if (editor.ReadOnly && editor.ReadOnlyForeColor != Color.Empty)
							return editor.ReadOnlyForeColor;
					}
				}

				return ForeColor;
			}
			return DisabledForeColor;
		}
	}
}
