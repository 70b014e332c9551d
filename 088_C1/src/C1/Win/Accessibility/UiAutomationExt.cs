/*
 * Extension helpers shared by the automation providers. Three overloads raise plain events,
 * property-change events and structure-change events for a provider. Each returns at once when no
 * client is listening, so callers can raise events freely. The conversions move rectangles between
 * the integer System.Drawing form and the double-based WPF Rect.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

namespace C1.Win.Accessibility
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class UiAutomationExt
    {
        public static void RaiseUiaEvent(this IRawElementProviderSimple provider, AutomationEvent uiaEvent, AutomationEventArgs uiaArgs = null)
        {
            // Returning early also avoids building event arguments that nobody would receive.
            if (!AutomationInteropProvider.ClientsAreListening) return;
            // When the caller passes no arguments, default ones are built from the event itself.
            AutomationInteropProvider.RaiseAutomationEvent(uiaEvent, provider, uiaArgs ?? new AutomationEventArgs(uiaEvent));
        }

        public static void RaiseUiaEvent(this IRawElementProviderSimple provider, AutomationPropertyChangedEventArgs uiaArgs)
        {
            if (!AutomationInteropProvider.ClientsAreListening) return;
            AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(provider, uiaArgs);
        }

        public static void RaiseUiaEvent(this IRawElementProviderSimple provider, StructureChangedEventArgs uiaArgs)
        {
            if (!AutomationInteropProvider.ClientsAreListening) return;
            AutomationInteropProvider.RaiseStructureChangedEvent(provider, uiaArgs);
        }

        public static double[] ToDouble(this Rectangle value)
        {
            // The X, Y, Width, Height order is the four-number layout used for BoundingRectangle
            // property values, as in the bounds-change event.
            return new[] { (double)value.X, value.Y, value.Width, value.Height };
        }

        public static double[] ToDouble(this Rect value)
        {
            return new[] { value.X, value.Y, value.Width, value.Height };
        }

        public static Rect ToRect(this Rectangle value)
        {
            return new Rect(value.X, value.Y, value.Width, value.Height);
        }

        public static Rectangle ToRectangle(this Rect value)
        {
            // Each cast truncates toward zero, so Rect(1.9, 2.5, 10.6, 4.2) becomes Rectangle(1,
            // 2, 10, 4).
            return new Rectangle((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);
        }
    }
}
