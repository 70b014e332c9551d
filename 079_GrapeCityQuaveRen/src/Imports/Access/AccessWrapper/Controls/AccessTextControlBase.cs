/*
 * Shared base for labels and text boxes, adding font, color, alignment and inner margin settings
 * on top of the background members. Every property reads the wrapped control again on each get.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal abstract class AccessTextControlBase : AccessBackgroundControlBase
    {
        /// <summary>
        /// Though public, this constructor is reachable only from derived classes because the type
        /// is abstract.
        /// </summary>
        public AccessTextControlBase(object unmanagedTextControlObject) : base(unmanagedTextControlObject)
        {
        }

        /// <summary>
        /// ForeColor uses Convert, so it accepts any numeric type. The short, bool and byte
        /// properties below unbox, and each throws InvalidCastException unless the value is boxed
        /// as exactly that type.
        /// </summary>
        public int ForeColor => System.Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ForeColor"), CultureInfo.InvariantCulture);
        public short FontWeight => (short)AccessHelper.GetProperty(UnmanagedObject, "FontWeight");
        public bool FontUnderline => (bool)AccessHelper.GetProperty(UnmanagedObject, "FontUnderline");
        public string FontName => (string) AccessHelper.GetProperty(UnmanagedObject, "FontName");

        public short FontSize => (short)AccessHelper.GetProperty(UnmanagedObject, "FontSize");

        public bool FontItalic => (bool)AccessHelper.GetProperty(UnmanagedObject, "FontItalic");
        public byte TextAlign => (byte) AccessHelper.GetProperty(UnmanagedObject, "TextAlign");
        public bool Vertical => (bool)AccessHelper.GetProperty(UnmanagedObject, "Vertical");
        public short TopMargin => (short)AccessHelper.GetProperty(UnmanagedObject, "TopMargin");
        public short BottomMargin => (short)AccessHelper.GetProperty(UnmanagedObject, "BottomMargin");
        public short LeftMargin => (short)AccessHelper.GetProperty(UnmanagedObject, "LeftMargin");
        public short RightMargin => (short)AccessHelper.GetProperty(UnmanagedObject, "RightMargin");
    }
}
