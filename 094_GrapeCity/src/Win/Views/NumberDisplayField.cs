/*
 * Serves as the common base for display fields hosted in a NumberDisplayFieldPanel. It resolves
 * the panel as the owner and reaches the panel's NumberEditor through it. It also chooses the fore
 * color: disabled panels use the panel's color, and enabled fields without an explicit fore color
 * follow the editor's negative, focused and read-only colors.
 */
using System.Globalization;
using System.Threading;

namespace GrapeCity.Win.Views
{
    internal abstract class NumberDisplayField : DisplayField
    {
        internal NumberDisplayFieldPanel Owner
        {
            // Null when the field is detached or hosted by something other than a
            // NumberDisplayFieldPanel.
            get { return base.Owner as NumberDisplayFieldPanel; }
        }

        internal static NumberFormatInfo CurrentSystemNumberFormat
        {
            // Read again on each access from the current thread's culture.
            get { return System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat; }
        }

        internal NumberEditor NumberEditor
        {
            get
            {
                if (Owner == null)
                    return null;
                return Owner.NumberEditor;
            }
        }

        protected override System.Drawing.Color GetRenderedForeColor()
        {
            // The order is as follows. A disabled owner gives DisabledForeColor. An enabled owner
            // with no explicit ForeColor gives the negative color first, then ActiveForeColor
            // while focused, then ReadOnlyForeColor, skipping empty colors. Every other case uses
            // ForeColor, so an explicit ForeColor wins over the negative color.
            if (Owner != null)
            {
                if (Owner.Enabled)
                {
                    if (!ShouldSerializeForeColor())
                    {
                        if (this.NumberEditor.SignState == GrapeCity.Win.Spread.InputMan.CellType.SignState.Negative)
                        {
                            return this.NumberEditor.GetRenderedNegativeColor();
                        }
                        else if (this.NumberEditor.ContainsFocus && this.NumberEditor.ActiveForeColor != System.Drawing.Color.Empty)
                        {
                            return this.NumberEditor.ActiveForeColor;
                        }
                        else if (this.NumberEditor.ReadOnly && this.NumberEditor.ReadOnlyForeColor != System.Drawing.Color.Empty)
                        {
                            return this.NumberEditor.ReadOnlyForeColor;
                        }
                    }
                }
                else
                {
                    return Owner.DisabledForeColor;
                }
            }
            return ForeColor;
        }
    }
}
