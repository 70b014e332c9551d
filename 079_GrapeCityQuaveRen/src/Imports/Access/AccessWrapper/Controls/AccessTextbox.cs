/*
 * Wraps a text box control, adding its data binding, running sum setting, grow and shrink flags
 * and number format; AccessControlFactory creates it for ControlId.TextBox.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessTextbox : AccessTextControlBase
    {
        public AccessTextbox(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        /// <summary>
        /// A null ControlSource passes through as null, since casting null to string does not
        /// throw.
        /// </summary>
        public string ControlSource => (string) AccessHelper.GetProperty(UnmanagedObject, "ControlSource");
        public byte RunningSum => (byte) AccessHelper.GetProperty(UnmanagedObject, "RunningSum");
        public bool CanGrow => (bool) AccessHelper.GetProperty(UnmanagedObject, "CanGrow");
        public bool CanShrink => (bool)AccessHelper.GetProperty(UnmanagedObject, "CanShrink");
        public string Format => (string)AccessHelper.GetProperty(UnmanagedObject, "Format");
        public byte DecimalPlaces => (byte)AccessHelper.GetProperty(UnmanagedObject, "DecimalPlaces");
    }
}
