using GrapeCity.Win.Spread;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// The base class for the UI type editor associated with a flags enumerator(FlagsAttribute) RuntimeType/control property
    /// that provides a check combo box interface representing type T corresponding to the associated property.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FlagsEnumUITypeEditor<T> : UITypeEditor
        where T : Enum
    {
        /// <summary>
        /// One list box is created per editor instance and reused on every EditValue call.
        /// </summary>
        private FlagArrowsCheckedListBox flagEnumCB;
        /// <summary>
        /// Constructs the FlagsEnumUITypeEditor<T/> instance.
        /// </summary>
        public FlagsEnumUITypeEditor()
            : base()
        {
            this.flagEnumCB = new FlagArrowsCheckedListBox();
            flagEnumCB.BorderStyle = BorderStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Added to check if context object is null.
            //
            if (context != null && context.Instance != null && provider != null)
            {
                // Attempt to get the SCWindowsFormEditorService. This is the Windows Forms designer implementation
                // of the IWindowsFormsEditorService. It contains methods used to display an editor control in a
                // drop-down area.
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {

                    // The value arrives as an EnumProxy; it is turned into T to set the initial
                    // check marks.
                    EnumProxy proxy = value as EnumProxy;
                    T oValue = (T)(Enum)proxy.AsEnumValue<T>();
                    flagEnumCB.EnumValue = (Enum)oValue;

                    // DropDownControl blocks until the drop-down closes, so EnumValue read
                    // afterwards holds the user's choice.
                    edSvc.DropDownControl(flagEnumCB);
                    // The result is returned as a new proxy built from the unsigned 64-bit value
                    // of the checked flags.
                    return proxy.NewValue(Convert.ToUInt64(flagEnumCB.EnumValue));
                }
            }

            // Returns null when the context, instance, provider or editor service is absent.
            return null;
        }

        ///<Summary>
        /// Gets the editor style supported by this type editor.
        /// return    A UITypeEditorStyle value representing an DropDown editor style.
        /// </Summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }

    /// <Summary>
    /// This class is used for creating a custom drop-down interface for setting an enumerator property value.
    /// Use this class for creating drop-down editor windows where multiple selections are available for setting
    /// the property value of a enumarator. Defined as internal for design time use only object
    ///</Summary>
    internal class FlagArrowsItem
    {
        public int value;
        public string caption;
        public FlagArrowsItem(int v, string c)
        {
            this.value = v;
            this.caption = c;
        }
        public override string ToString()
        {
            return this.caption;
        }

        public bool IsFlag
        {
            // A value with at most one bit set counts as a flag, so 0 does too: 4 & 3 is 0, but 6
            // & 5 is 4.
            get { return (value & (value - 1)) == 0; }
        }

        public bool IsMemberFlag(FlagArrowsItem composite)
        {
            // Example: flag 2 is a member of composite 6, since 2 & 6 is 2. A zero item counts as
            // a member of every composite.
            return this.IsFlag && (this.value & composite.value) == this.value;
        }
    }
}
